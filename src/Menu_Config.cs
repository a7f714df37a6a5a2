/*
 * Backs the settings window: it fills the version label, syncs toggles and sliders from stored
 * preferences, and each handler flips or writes one preference and then calls ResetToggle so the
 * controls show the stored state again. Preferences are split between the Save/Load store (SET_SE,
 * SET_BGM, SET_TOWN, SET_PUSH, HouseGroupCount) and the Storage store (SET_VOICE, SET_BGM_VOLUME,
 * VOICE_PLAY_STATE), with the matching Memory.Instance values updated alongside. The push option
 * is changed on the server first, and the local flag flips only in the success callback. Account
 * deletion needs a random four-digit key typed back before the request is sent; on success it
 * wipes saved data and user state and reloads the logo scene.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class Menu_Config : MonoBehaviour
{
	public RPGTextMesh Version_Label;

	public GameObject Btn_Quit;

	public UIToggle Toggle_SE;

	public UIToggle Toggle_PUSH;

	public UIToggle Toggle_VOICE_PLAY;

	public UISlider Slider_BGM;

	public UISlider Slider_GroupCount;

	public RPGTextMesh GroupCount_Label;

	/// <summary>
	/// Holds the key generated by DeleteAccountConfirm1 so DeleteAccountConfirm2 can compare the
	/// typed input against it.
	/// </summary>
	private string set_delete_key;

	public void ShowConfig()
	{
		msystem.TextLoad(22);
		msystem.LoadUUID();
		string text = Memory.Instance.svkey;
		// The version text is filled with Check_Version, the Version_contents setting and svkey,
		// in that order.
		Version_Label.Text = string.Format(msystem.TextLoad(244), Memory.Instance.Check_Version, msystem.SettingLoad("Version_contents"), text);
		ResetToggle();
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	private void ResetToggle()
	{
		// Any stored value outside 1 to 4 is treated as 4.
		int num = Load.LoadInt("HouseGroupCount");
		if (num < 1 || num > 4)
		{
			num = 4;
		}
		// Maps counts 1..4 onto the slider's 0..1 range in steps of thirds: 1 gives 0, 2 gives
		// 0.333 and 4 gives 1. Config_GroupCount applies the inverse.
		Slider_GroupCount.Set(((float)num - 1f) / 3f);
		Toggle_SE.value = Load.LoadBool("SET_SE");
		Toggle_PUSH.value = Load.LoadBool("SET_PUSH");
		// The volume defaults to 0.5 when nothing is stored. The result is unboxed as float, which
		// matches the float that Config_BGM_Volume saves.
		Slider_BGM.Set((float)Storage.Load("SET_BGM_VOLUME", 0.5f));
		Toggle_VOICE_PLAY.value = (bool)Storage.Load("SET_VOICE");
	}

	private void Config_VOICE_Confirm()
	{
		// If voice playback is already on, it is switched off at once. Switching it on first asks
		// for confirmation, and cancelling resyncs the controls through Config_VOICE_Cancel.
		if (Memory.Instance.VoicePlayState)
		{
			Config_VOICE_DOWN();
		}
		else
		{
			PublicManager.m_SoundController.PlaySE_ID(2);
			PublicManager.m_MainController.Confirm(msystem.TextLoad(307), msystem.TextLoad(10), base.gameObject, "Config_VOICE_DOWN", "Config_VOICE_Cancel", 0f);
		}
	}

	private void Config_VOICE_Cancel()
	{
		ResetToggle();
	}

	private void Config_VOICE_DOWN()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		// The toggle decision is based on the Memory value, and the Storage key and the Memory
		// field are written together.
		if (!Memory.Instance.VoicePlayState)
		{
			Storage.Save("VOICE_PLAY_STATE", true);
			Memory.Instance.VoicePlayState = true;
		}
		else
		{
			Storage.Save("VOICE_PLAY_STATE", false);
			Memory.Instance.VoicePlayState = false;
		}
		ResetToggle();
	}

	/// <summary>
	/// Config_TOWN, Config_VOICE, Config_BGM and Config_SE share one pattern: read the stored flag,
	/// store its inverse, set the matching Memory value, then resync the controls.
	/// </summary>
	private void Config_TOWN()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		if (!Load.LoadBool("SET_TOWN"))
		{
			Save.SaveBool("SET_TOWN", value: true);
			Memory.Instance.TownLowQuality = true;
		}
		else
		{
			Save.SaveBool("SET_TOWN", value: false);
			Memory.Instance.TownLowQuality = false;
		}
		ResetToggle();
	}

	private void Config_VOICE()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		if (!(bool)Storage.Load("SET_VOICE"))
		{
			Storage.Save("SET_VOICE", true);
			Memory.Instance.VolumeVOICE = 1f;
		}
		else
		{
			Storage.Save("SET_VOICE", false);
			Memory.Instance.VolumeVOICE = 0f;
		}
		ResetToggle();
	}

	public void Config_BGM_Volume()
	{
		// The low end is clamped to 0.0001 rather than 0, so a slider at 0 both saves and applies
		// 0.0001.
		if (Slider_BGM.value <= 0.0001f)
		{
			Memory.Instance.VolumeBGM = 0.0001f;
		}
		else
		{
			Memory.Instance.VolumeBGM = Slider_BGM.value;
		}
		Storage.Save("SET_BGM_VOLUME", Memory.Instance.VolumeBGM);
		PublicManager.m_SoundController.SetVolume(Memory.Instance.MainBGM_Chanel, Memory.Instance.VolumeBGM);
	}

	private void Config_BGM()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		if (!Load.LoadBool("SET_BGM"))
		{
			Save.SaveBool("SET_BGM", value: true);
			Memory.Instance.VolumeBGM = 1f;
			// Switching music on restarts the main track by its id. Switching it off only sets the
			// channel volume to 0.
			PublicManager.m_SoundController.PlayBGM_Main(Memory.Instance.MainBGM_Play_ID);
		}
		else
		{
			Save.SaveBool("SET_BGM", value: false);
			Memory.Instance.VolumeBGM = 0f;
			PublicManager.m_SoundController.SetVolume(Memory.Instance.MainBGM_Chanel, Memory.Instance.VolumeBGM);
		}
		ResetToggle();
	}

	private void Config_SE()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		if (!Load.LoadBool("SET_SE"))
		{
			Save.SaveBool("SET_SE", value: true);
			Memory.Instance.VolumeSE = 1f;
		}
		else
		{
			Save.SaveBool("SET_SE", value: false);
			Memory.Instance.VolumeSE = 0f;
		}
		ResetToggle();
	}

	private void Config_PUSH()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		PublicManager.m_MainController.ShowLoading();
		string url = Memory.Instance.serverUrl + "/ajax_SetOption.aspx";
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("SenderUUID", Memory.Instance.uuid);
		dictionary.Add("user_key", Memory.Instance.userkey);
		// The request asks for the opposite of the stored flag. SetPushOption flips the local flag
		// only after the server responds, while errorHandle leaves it unchanged and just resyncs
		// the toggle.
		if (!Load.LoadBool("SET_PUSH"))
		{
			dictionary.Add("Push", "Enable");
		}
		else
		{
			dictionary.Add("Push", "Disable");
		}
		PublicManager.m_HttpRequesterGet.Request_Form(url, dictionary, SetPushOption, errorHandle);
	}

	public void Config_GroupCount()
	{
		// This is the inverse of the mapping in ResetToggle. For example, a slider at 0.7 gives 3
		// × 0.7 + 1 = 3.1, which rounds to 3, and 0.333 gives 1.999, which rounds to 2.
		int num = Mathf.RoundToInt(3f * Slider_GroupCount.value + 1f);
		Save.SaveInt("HouseGroupCount", num);
		GroupCount_Label.Text = string.Format(msystem.TextLoad(450), num);
	}

	private void errorHandle()
	{
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(161), msystem.TextLoad(3));
		ResetToggle();
	}

	private void SetPushOption(XmlDocument xmldata)
	{
		PublicManager.m_MainController.CloseLoading();
		// The response body is not inspected; any successful reply flips the stored flag.
		if (!Load.LoadBool("SET_PUSH"))
		{
			Save.SaveBool("SET_PUSH", value: true);
		}
		else
		{
			Save.SaveBool("SET_PUSH", value: false);
		}
		ResetToggle();
	}

	private void ContactUS()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		string text = string.Empty;
		// The OS name and device model are URL-escaped before they are placed into the
		// question_send_url template together with svkey.
		string arg = WWW.EscapeURL(SystemInfo.operatingSystem);
		string arg2 = WWW.EscapeURL(SystemInfo.deviceModel);
		text = string.Format(msystem.SettingLoad("question_send_url"), Memory.Instance.svkey, arg, arg2);
		InAppBrowser.DisplayOptions options = new InAppBrowser.DisplayOptions
		{
			displayURLAsPageTitle = false,
			pageTitle = msystem.TextLoad(69)
		};
		InAppBrowser.OpenURL(text, options);
	}

	private void CloseWin()
	{
		PublicManager.m_SoundController.PlaySE_ID(1);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	private void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;
	}

	private void GoToExit()
	{
		PublicManager.m_MainController.ShowLoading();
		GetComponent<PlayMakerFSM>().Fsm.Event("exit_game");
	}

	private void GoToTitle()
	{
		// Asset bundles are released and the user identity fields cleared before the "1_update"
		// scene is loaded.
		PublicControl.m_SceneAssetControl.DestroyAssetBundle();
		PublicManager.m_MainController.ShowLoading();
		Memory.Instance.userid = null;
		Memory.Instance.userkey = null;
		Memory.Instance.user_nick = null;
		Memory.Instance.Account = 0;
		Application.LoadLevelAsync("1_update");
	}

	private void ConfirmDownloadFullVoice()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		PublicManager.m_MainController.Confirm(msystem.TextLoad(308), msystem.TextLoad(10), base.gameObject, "DownloadFullVoice", "ConfrimCancel");
	}

	private void DownloadFullVoice()
	{
		// The flag is stored before GoToTitle leaves the scene.
		Storage.Save("VOICE_FILE_FULL_DOWN", true);
		GoToTitle();
	}

	private void DeleteAccount()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		PublicManager.m_MainController.Confirm(msystem.TextLoad(252), msystem.TextLoad(10), base.gameObject, "DeleteAccountConfirm1", "ConfrimCancel");
	}

	private void ConfrimCancel()
	{
		Debug.Log("ConfrimCancel");
	}

	private void DeleteAccountConfirm1()
	{
		// With int arguments, Random.Range excludes the upper bound, so the key is a four-digit
		// number from 1000 to 9999.
		set_delete_key = $"{UnityEngine.Random.Range(1000, 10000)}";
		string caption = string.Format(msystem.TextLoad(253), set_delete_key);
		PublicManager.m_MainController.InputWin(msystem.TextLoad(254), caption, msystem.TextLoad(254), base.gameObject, "DeleteAccountConfirm2", "ConfrimCancel");
	}

	private void DeleteAccountConfirm2(string get_key)
	{
		// This is an exact string comparison, so " 1234" does not match "1234".
		if (get_key == set_delete_key)
		{
			PublicManager.m_MainController.ShowLoading();
			string url = Memory.Instance.serverUrl + "/ajax_DeleteAccount.aspx";
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("uuid", Memory.Instance.uuid);
			dictionary.Add("user_key", Memory.Instance.userkey);
			PublicManager.m_HttpRequester.Request_For_Structured<DeleteAccountResult>(url, dictionary, DeleteUserAccount, Fail_Delaccount);
		}
		else
		{
			PublicManager.m_MainController.CloseLoading();
			PublicManager.m_MainController.Alert(msystem.TextLoad(293), msystem.TextLoad(3));
		}
	}

	private void Fail_Delaccount(int result, string msg)
	{
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3));
	}

	private void DeleteUserAccount(DeleteAccountResult result)
	{
		// Only a result of 0 counts as success. Any other value shows the same alert as a
		// connection failure.
		if (result.result == 0)
		{
			// Clears every saved preference, then writes TITLEILLUST back as 0. It also resets the
			// in-memory user data, including fresh 51-slot arrays of null strings for cool time
			// and flower data.
			Save.DeleteAll();
			Memory.Instance.userid = null;
			Memory.Instance.userkey = null;
			Memory.Instance.user_nick = null;
			Memory.Instance.Account = 0;
			Save.SaveInt("TITLEILLUST", 0);
			Memory.Instance.LoadUserData = null;
			Memory.Instance.LoadCoolTime = new string[51];
			Memory.Instance.LoadFlowerData = new string[51];
			Memory.Instance.LoadBookDataNormal = default(DataSlotList);
			Memory.Instance.LoadBookDataRare = default(DataSlotList);
			Memory.Instance.LoadShopItem = default(DataSlotList);
			Memory.Instance.LoadTutoData = default(DataSlotList);
			Memory.Instance.MaterialData = default(DataSlotList);
			Memory.Instance.LoadIllustData = null;
			Memory.Instance.LoadMandrake3 = null;
			Memory.Instance.LoadTamhumData = null;
			// Returns to the "0_logo" scene rather than to "1_update" as GoToTitle does.
			Application.LoadLevelAsync("0_logo");
		}
		else
		{
			Fail_Delaccount(0, "0");
		}
	}

	private void showPrivacy1()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		Application.OpenURL(msystem.SettingLoad("privacy_link1"));
	}

	private void showPrivacy2()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		Application.OpenURL(msystem.SettingLoad("privacy_link2"));
	}

	private void OpenNotice()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		Application.OpenURL(msystem.SettingLoad("notice_site_url"));
	}
}
