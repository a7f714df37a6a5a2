/*
 * Drives the title screen. Awake fills the version labels, picks a day or night background and BGM
 * from the server hour, may open the notice panel and the privacy panel, loads a saved title
 * illustration through the web image cache, and sets up the start-voice toggle. Start, which Unity
 * runs after Awake, hides buttons whose settings are off and fires ShowLoginBtn. The illustration
 * load reports back through dlg_ReloadTexture or dlg_Fail, which pass the result to this object's
 * PlayMaker state machine. The remaining public methods are UI handlers that mostly play a sound
 * and open a page or a panel.
 */
using UnityEngine;
using System.Collections.Generic;
using Syderex.CodeExtensions;


public class title_main : MonoBehaviour
{
	public GameObject NoticeUrlBtn;
	public GameObject NoticePanel;
	public GameObject PrivacyObj;
    public GameObject connectServer;
    public RPGTextMesh connectServerText;

    public GameObject loginBtn;
	public GameObject tipPanel;
	
	public RPGTextMesh ClientVersionObj;
	public RPGTextMesh ContentVersionObj;
	public GameObject gamestartBtn;
	public GameObject gameTitle;
	public tk2dBaseSprite obj_bg;
	public GameObject Obj_Account_Login;
	public GameObject GRB_Icon;

    private string userid;
	private string userpw;
    private string todaynotice;
    private bool todaycheck;

	private bool tutorial;

	private GameObject prograss;

	public GameObject Button_Moregames;

	public GameObject StartVoiceButton;
	public GameObject ToggleStartVoice;

	/// <summary>
	/// Mirrors the STARTVOICE local setting, where "1" is on and "0" is off.
	/// </summary>
	private bool isStartVoice;

	// Use this for initialization
	void Start()
	{
		// Attaches this thread to the Android Java VM so JNI calls can be made from it.
		AndroidJNI.AttachCurrentThread();

		if(msystem.SettingLoad("notice_site_open") == "0")
		{
			NoticeUrlBtn.SetActive(false);
		}

		if(Memory.Instance.URL_MoreGames == "-")
		{
			Button_Moregames.SetActive(false);
		}

		GetComponent<PlayMakerFSM>().Fsm.Event("ShowLoginBtn");
    }
	
	void Awake()
	{
		// Joins app version, market info and test mode with dots, then inserts the result into a
		// localized format string.
		string VersionCheck = string.Format("{0}.{1}.{2}",Application.version,Memory.Instance.MarketInfo,Memory.Instance.TestMode);
		ClientVersionObj.Text = string.Format(msystem.TextLoad(20),VersionCheck);
		ContentVersionObj.Text = string.Format(msystem.TextLoad(243),msystem.SettingLoad("Version_contents"));

		bool useTitleBGM = false;

		// The title track is chosen only when the setting is not "-" and its name is a key of
		// Asset_TitleSound, so the later dictionary lookup cannot miss.
		if(msystem.SettingLoad("title_bgm") != "-" && Memory.Instance.Asset_TitleSound.ContainsKey(msystem.SettingLoad("title_bgm")))
		{
			useTitleBGM = true;
		}

		
		// Day is the half-open range from day_start_time up to, but not including,
		// night_start_time. Example: with 6 and 18, hour 17 gives Garden_BG_0 and hour 18 gives
		// Garden_BG_1. If the day start is not below the night start, every hour counts as night.
		if(msystem.SettingLoad("day_start_time").ToInt() <= Memory.Instance.SeverTimeHour &&
		   Memory.Instance.SeverTimeHour < msystem.SettingLoad("night_start_time").ToInt() )
		{
			Memory.Instance.MainBGM_Play_ID = (int)BGM_MAIN.HOUSE_NORMAL;
			obj_bg.SetSprite(Memory.Instance.Asset_garden_bg_col,"Garden_BG_0");
		}else{
			Memory.Instance.MainBGM_Play_ID = (int)BGM_MAIN.HOUSE_NIGHT;
			obj_bg.SetSprite(Memory.Instance.Asset_garden_bg_col,"Garden_BG_1");
		}

		if(useTitleBGM)
		{
			Memory.Instance.MainBGM_Prev = -1;
			PublicManager.m_SoundController.PlayBGM_Main(Memory.Instance.Asset_TitleSound[msystem.SettingLoad("title_bgm")]);
		}else{
			Memory.Instance.MainBGM_Prev = Memory.Instance.MainBGM_Play_ID;
			PublicManager.m_SoundController.PlayBGM_Main(Memory.Instance.MainBGM_Play_ID);
		}


		PublicManager.m_SoundController.PlaySE_ID(2);

		GameObject sNotice = null;

		// Review mode shows no notice. Otherwise the panel opens when nothing is stored under
		// todaynotice, or when the stored text differs from today's date formatted year-month-day
		// with no zero padding.
		if(!Memory.Instance.ReviewMode)
		{
            
			if(!string.IsNullOrEmpty(Load.LoadString("todaynotice")))
			{
				string today = string.Format("{0}-{1}-{2}",System.DateTime.Now.Year, 
											System.DateTime.Now.Month,
											System.DateTime.Now.Day);
				todaynotice = Load.LoadString("todaynotice");
				if(todaynotice != today)
				{
				  	sNotice = (GameObject)Instantiate(NoticePanel,new Vector3(0,0,10),Quaternion.identity);
				    sNotice.GetComponent<title_notice>().ViewStart();
				}
			}else{
				sNotice = (GameObject)Instantiate(NoticePanel,new Vector3(0,0,10),Quaternion.identity);
				sNotice.GetComponent<title_notice>().ViewStart();
			}
		}


		// The privacy panel opens whenever the stored agreed version is not equal to privacy_ver.
		if(Load.LoadString("PrivacyAgreed") != msystem.SettingLoad("privacy_ver"))
		{
			Instantiate(PrivacyObj,new Vector3(0,0,20),Quaternion.identity);
		}
		
		if(Memory.Instance.Account != 0)
		{
			loginBtn.transform.localScale = new Vector3(0,0,0);
		}
		
		// Only stored ids from 1 through 999 start the illustration load; any other value skips
		// it.
		if(Load.LoadInt("TITLEILLUST") > 0 && Load.LoadInt("TITLEILLUST") < 1000)
		{
			
			Dictionary<int,Dictionary<string,string>> illust_item;
			illust_item = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_illust_list_v2","id", Load.LoadInt("TITLEILLUST").ToString());
			
			string file_name = illust_item[0]["file_name"];
			
            var LocalFileUri = string.Format("file://{0}/{1}.png", Application.persistentDataPath,
				                                 file_name);
			
            var RemoteFileUri = string.Format("{0}/{1}/Illust/{2}.png?RKey={3}", Memory.Instance.serverUrl_Resource,Memory.Instance.AssetBundlesFolder,
				                                  file_name,
				                                  Random.Range(0,100000));
			
            string LocalTextureUri = string.Format("{0}.png", file_name);
			
			PublicManager.m_WebImageLoader.Load_Cache(LocalTextureUri, LocalFileUri,RemoteFileUri,
			                                          new WebImageDownLoader.delegate_RecProc(dlg_ReloadTexture),
			                                          new WebImageDownLoader.delegate_Fail(dlg_Fail));
		}


		// The toggle exists only when title_start_voice is set. STARTVOICE defaults to "1", so the
		// voice stays on until the player turns it off.
		if(msystem.SettingLoad("title_start_voice") == "-")
		{
			StartVoiceButton.SetActive(false);
		}else{
			
			if(msystem.LoadLocal_String("STARTVOICE","1") == "1")
			{
				ToggleStartVoice.SetActive(true);
				isStartVoice = true;
			}else{
				ToggleStartVoice.SetActive(false);
				isStartVoice = false;
			}
		}
	}
	
	/// <summary>
	/// The error text is ignored; the state machine's del_texture event handles the failure.
	/// </summary>
	private void dlg_Fail(string arg_error)
	{
		GetComponent<PlayMakerFSM>().Fsm.Event("del_texture");
	}
	/// <summary>
	/// Stores the texture in the Texture variable before firing set_texture, so the state machine
	/// can read it when the event runs.
	/// </summary>
	private void dlg_ReloadTexture(Texture2D arg_Texture)
	{
		GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmTexture("Texture").Value = arg_Texture;
		GetComponent<PlayMakerFSM>().Fsm.Event("set_texture");
	}
	
    /// <summary>
    /// Passes no and max as the format arguments of localized text entry txt.
    /// </summary>
    public void ShowDownloadData(int no, int max, int txt)
    {
        connectServer.SetActive(true);
        connectServerText.Text = string.Format(msystem.TextLoad(txt), no, max);
    }
    public void HideDownloadData()
    {
        connectServer.SetActive(false);
    }
    /// <summary>
    /// GameObject.Find searches by name on every call and finds only active objects, so
    /// GameStart_User must exist and be active.
    /// </summary>
    private void ShowStartBtn()
    {
        GameObject.Find("GameStart_User").gameObject.GetComponent<PlayMakerFSM>().Fsm.Event("Show");
    }

    private void HideStartBtn()
    {
        GameObject.Find("GameStart_User").gameObject.GetComponent<PlayMakerFSM>().Fsm.Event("Hide");
    }

	public void Open_Account_Panel()
	{
		GameObject login = (GameObject)Instantiate(Obj_Account_Login,new Vector3(0,0,100),Quaternion.identity);
		login.GetComponent<Account_Main>().ShowWindow("title");
	}

    /// <summary>
    /// Fills the question_send_url format with svkey and the URL-escaped OS and device model, then
    /// opens the result in the in-app browser with a localized title.
    /// </summary>
    public void ContactUS()
    {
		PublicManager.m_SoundController.PlaySE_ID(2);
        string url = string.Empty;
        url = string.Format(msystem.SettingLoad("question_send_url"), Memory.Instance.svkey, WWW.EscapeURL(SystemInfo.operatingSystem),
                                        WWW.EscapeURL(SystemInfo.deviceModel));

       	InAppBrowser.DisplayOptions option;
		option = new InAppBrowser.DisplayOptions();
		option.displayURLAsPageTitle = false;
		option.pageTitle = msystem.TextLoad(69);
		InAppBrowser.OpenURL(url,option);

    }

    public void OpenNotice()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		Application.OpenURL(msystem.SettingLoad("notice_site_url"));
	}

	public void MoreGames()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		Application.OpenURL( Memory.Instance.URL_MoreGames);
	}

	public void ShowHelp()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		InAppBrowser.DisplayOptions option;
		option = new InAppBrowser.DisplayOptions();
		option.displayURLAsPageTitle = false;
		option.pageTitle = msystem.TextLoad(68);
		InAppBrowser.OpenURL(msystem.SettingLoad("HelpURL"),option);
	}

	/// <summary>
	/// Saves "1" or "0" under STARTVOICE, which Awake reads the next time it runs.
	/// </summary>
	public void OnClick_StartVoiceOnOff()
	{
		isStartVoice = !isStartVoice;
		PublicManager.m_SoundController.PlaySE_ID(2);
		ToggleStartVoice.SetActive(isStartVoice);

		if(isStartVoice)
		{
			msystem.SaveLocal_String("STARTVOICE","1");
		}else{
			msystem.SaveLocal_String("STARTVOICE","0");
		}
	}
	

}
