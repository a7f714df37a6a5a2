/*
 * Shows one illustration with its description, artist credit, optional voice clip, and screenshot
 * and share actions. IllustViewStart reads the illustration's row, fills the texts, then either
 * loads the voice bundle first or goes straight to ReloadTexture. ReloadTexture reads the image
 * from cache when the saved version matches the row's version, and otherwise downloads it and
 * records the version. Display steps are sent as events to the PlayMakerFSM on the same object,
 * and dialogs call back methods here by name. Screenshot and share go through CheckPermissions,
 * which holds the requested action until storage write permission is granted.
 */
using UnityEngine;
using System.Collections.Generic;
using OwlDataAssetComponent;

public class illustscene : MonoBehaviour {

	public RPGTextMesh info_text1;
	public RPGTextMesh info_text2;

	public GameObject					VoiceActor;
	public RPGTextMesh					VoiceActorName;
	public RPGTextMesh ResultText;
	private bool						ui_state;
	private string						m_str_FileName;
	private string						m_str_UpdateListConfingPath;

	private Dictionary<int, Dictionary<string,string>>  getDB;
	private AudioClip voice_clip;
	private bool first_open;
	private AssetBundle m_AssetBundle;


	#region NP
	[SerializeField]
	[Header("Share Sheet Properties")]
	private VoxelBusters.NativePlugins.eShareOptions[]		m_excludedOptions 					= new VoxelBusters.NativePlugins.eShareOptions[0];
	public delegate void delegate_ResultHandler();
	private delegate_ResultHandler m_ResultHandler;
	#endregion

	/// <summary>
	/// Info2 codes 1, 2 and 3 are replaced with loaded text, overwriting the value in the row
	/// returned by FindData.
	/// </summary>
	public void IllustViewStart(string illust_id, bool fopen)
	{
		first_open = fopen;
		ui_state = false;

		getDB = OwlDataAssetManager.Instance.FindData("db_illust_list_v2", "id", illust_id);

		if(getDB[0]["info2"] == "1")
			getDB[0]["info2"] = msystem.TextLoad(174);
		else if(getDB[0]["info2"] == "2")
			getDB[0]["info2"] = msystem.TextLoad(175);
		else if(getDB[0]["info2"] == "3")
			getDB[0]["info2"] = msystem.TextLoad(392);


		// The data marks line breaks with the literal "/n".
		info_text1.Text = getDB[0]["info1"].Replace("/n", System.Environment.NewLine);
		info_text2.Text = getDB[0]["info2"].Replace("/n", System.Environment.NewLine) + System.Environment.NewLine +  string.Format( msystem.TextLoad(146), getDB[0]["artist"]);;

		// A voice_detail of "-" means the illustration has no voice, so the voice panel is hidden.
		if(getDB[0]["voice_detail"] != "-")
		{
			VoiceActorName.Text = getDB[0]["voice_actor"];
			UpdateStart_VoiceFiles();
		}
		else
		{
			VoiceActor.SetActive(false);
			ReloadTexture();
		}

	}

	void Illust_ReDownload()
	{
		// Confirm calls ReDownConfirm or ReDownCancel on this object by name.
		PublicManager.m_MainController.Confirm(msystem.TextLoad(317), msystem.TextLoad(3), gameObject, "ReDownConfirm", "ReDownCancel", 0);
	}

	void ReDownConfirm()
	{
		ReloadTexture();
	}

	void ReDownCancel()
	{
		

	}



	public void ReloadTexture()
	{
		
		// The RKey query takes a random value from 0 to 99999, so the request URL differs between
		// calls.
		string fullPath = "file://"+Application.persistentDataPath + "/" + getDB[0]["file_name"]+".png";
		string url = Memory.Instance.serverUrl_Resource + "/" +Memory.Instance.AssetBundlesFolder+"/Illust/"+getDB[0]["file_name"] +".png" + "?RKey="+Random.Range(0, 100000);
		string file_name = getDB[0]["file_name"]+".png";
		// A stored version equal to the row's ver means the cached file is current; otherwise it
		// downloads and saves anew.
		if(getDB[0]["ver"] == Load.LoadString( string.Format("DOWNLOADILLUSTVER{0}", getDB[0]["id"])))
		{
			PublicManager.m_WebImageLoader.Load_Cache(file_name, fullPath, url, dlg_ReloadTexture, dlg_Fail);	
		}
		else 
		{
			PublicManager.m_WebImageLoader.LoadToSave(file_name, fullPath, url, dlg_ReloadTexture_NewDownload, dlg_Fail);
		}
	}

	/// <summary>
	/// Any load failure closes the window by destroying it.
	/// </summary>
	void dlg_Fail(string arg_error)
	{
		Destroy(gameObject);
	}

	void dlg_ReloadTexture(Texture2D arg_Texture)
	{
		PublicManager.m_SoundController.PlaySE_ID(9);
		GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmTexture("Texture").Value = arg_Texture;
		GetComponent<PlayMakerFSM>().Fsm.Event("set_texture");
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	void dlg_ReloadTexture_NewDownload(Texture2D arg_Texture)
	{
		// The version is saved only after a successful download, so a failed one is tried again
		// next time.
		Save.SaveString(string.Format("DOWNLOADILLUSTVER{0}", getDB[0]["id"]), getDB[0]["ver"]);

		PublicManager.m_SoundController.PlaySE_ID(9);
		GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmTexture("Texture").Value = arg_Texture;
		GetComponent<PlayMakerFSM>().Fsm.Event("set_texture");
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}


	/// <summary>
	/// Voice plays automatically only when the view was opened with fopen true.
	/// </summary>
	void VoicePlay()
	{
		if(first_open)
			VoicePlayNow();
	}


	void VoicePlayNow()
	{
		if(voice_clip)
		{
			int clipID = SoundManager.GetSingleton().PlayClip(voice_clip, false, 0);

			SoundManager.GetSingleton().SetVolume(clipID, Memory.Instance.VolumeVOICE); 
		}
	}


	void CloseWin()
	{
		PublicManager.m_SoundController.PlaySE_ID(1);
		// Unload(true) also destroys voice_clip, which came from this bundle.
		if(m_AssetBundle!= null)
			m_AssetBundle.Unload(true);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;
	}

	/// <summary>
	/// Toggles the interface, sending ui_on or ui_off to match the flag.
	/// </summary>
	void showInterface()
	{
		PublicManager.m_SoundController.PlaySE_ID(9);
		if(!ui_state)
		{
			GetComponent<PlayMakerFSM>().Fsm.Event("ui_on");
			ui_state=true;
		}
		else
		{
			GetComponent<PlayMakerFSM>().Fsm.Event("ui_off");
			ui_state=false;
		}
	}

	void UpdateStart_VoiceFiles()
	{
		PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("{0}.unity3d",getDB[0]["voice_asset"]), LoadVoiceAssetComplete);
	}

	/// <summary>
	/// The texture loads only after the voice bundle is in hand, so the voice is ready when the
	/// window shows.
	/// </summary>
	void LoadVoiceAssetComplete(AssetBundle tmp_AssetBundle)
	{
        voice_clip = Memory.LoadAsset(tmp_AssetBundle, getDB[0]["voice_detail"]);		
        m_AssetBundle = tmp_AssetBundle;

        ReloadTexture();
        
	}

	#region NP
	public void OnClick_TakeScreenshot()
	{
		CheckPermissions(TakeScreenshotProcess);
	}
	void TakeScreenshotProcess()
	{
		GetComponent<PlayMakerFSM>().Fsm.Event("screenshot");

	}

	void ScreenSave()
	{
		PublicManager.m_ScreenShot.SaveScreenShot(this.gameObject, "SuccessSaveScreenshot", "FailSaveScreenshot");
		PublicManager.m_SoundController.PlaySE_ID(3);
	}

	void SuccessSaveScreenshot()
	{
		ResultText.Text = msystem.TextLoad(556);
		GetComponent<PlayMakerFSM>().Fsm.Event("saveok");
	}
	void FailSaveScreenshot()
	{
		ResultText.Text = msystem.TextLoad(557);
		GetComponent<PlayMakerFSM>().Fsm.Event("saveok");
	}


	public void OnClick_SharaSNS()
	{
		CheckPermissions(ShareSNSPorcess);
	}

	void ShareSNSPorcess()
	{
		PublicManager.m_SoundController.PlaySE_ID(3);
		string fullPath = "file://"+Application.persistentDataPath + "/" + getDB[0]["file_name"]+".png";
		string url = Memory.Instance.serverUrl_Resource + "/" +Memory.Instance.AssetBundlesFolder+"/Illust/"+getDB[0]["file_name"] +".png" + "?RKey="+Random.Range(0, 100000);
		string file_name = getDB[0]["file_name"]+".png";

		PublicManager.m_WebImageLoader.Load_Cache(file_name, fullPath, url, Complete_SNSFile, dlg_Fail);
	}

	void Complete_SNSFile(Texture2D load_texture)
	{
		string snsComment = string.Empty;
		// Share text is text 456 formatted with the UpdateLink_ANDROID setting.
		snsComment = string.Format( msystem.TextLoad(456), msystem.SettingLoad("UpdateLink_ANDROID"));


		VoxelBusters.NativePlugins.ShareSheet _shareSheet			= new VoxelBusters.NativePlugins.ShareSheet();
		_shareSheet.ExcludedShareOptions							= m_excludedOptions;
		_shareSheet.Text											= snsComment;

		_shareSheet.AttachImage(load_texture);


		// Set starting position
		NPBinding.UI.SetPopoverPointAtLastTouchPosition();


		NPBinding.Sharing.ShowView(_shareSheet, FinishedSharing);
	}
	private void FinishedSharing(VoxelBusters.NativePlugins.eShareResult _result)
	{
		Debug.Log("Finished sharing");
		Debug.Log("Share Result = " + _result);
	}


	void ShowGetAccountPermissionConfirm()
	{
		// Both refusal callbacks lead to the cancel alert, which drops the stored action.
		UniAndroidPermission.RequestPermission(AndroidPermission.WRITE_EXTERNAL_STORAGE, HandleActionPermissionsRequestCompleted, ShowGetAccountPermissionCancel, ShowGetAccountPermissionCancel);
	}
	private void HandleActionPermissionsRequestCompleted()
	{
		m_ResultHandler();
	}

	//Permission Alert Default Event
	void ShowGetAccountPermissionCancel()
	{
		PublicManager.m_MainController.Alert(msystem.TextLoad(561), msystem.TextLoad(3), 0, string.Empty);
		m_ResultHandler = null;
	}

	/// <summary>
	/// Runs the action right away and clears it when permission exists; otherwise the confirm
	/// dialog calls ShowGetAccountPermissionConfirm, which runs it once granted.
	/// </summary>
	public void CheckPermissions(delegate_ResultHandler a_ResultHandler)
	{
		m_ResultHandler = a_ResultHandler;
		bool _isPermitted = UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE);
		if (!_isPermitted)
		{
			PublicManager.m_MainController.Confirm(msystem.TextLoad(560), msystem.TextLoad(3), gameObject, "ShowGetAccountPermissionConfirm", "ShowGetAccountPermissionCancel", 0);
		}
		else
		{
			m_ResultHandler();
			m_ResultHandler = null;
		}
	}
	#endregion

}
