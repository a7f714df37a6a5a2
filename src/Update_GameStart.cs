/*
 * Runs the startup sequence of the game: it loads text and settings, checks whether asset
 * downloads were agreed to, downloads the listed asset bundles, then preloads databases, account
 * state, server time and shared art and sound before opening the title scene. Both phases use the
 * fields process_step and process_max_count. Each step starts an asynchronous request whose
 * callback re-enters the same dispatcher (CheckUpdateScene or InitPreloadData), and that call
 * advances the step. The flow only continues when the callback chain reaches the next dispatcher
 * call, so a callback that never fires stops the sequence. Loaded results are stored on
 * Memory.Instance for later scenes.
 */
using System.Collections.Generic;
using Facebook.Unity;
using Syderex.CodeExtensions;
using OwlDataAssetComponent;
using UnityEngine;

public class Update_GameStart : MonoBehaviour
{
    /// <summary>
    /// Indexed by row position in the intro story set in SettingLocalDB, so it needs at least as
    /// many clips as that set has rows.
    /// </summary>
    public AudioClip[] voice_story_01_01 = new AudioClip[0];
    public GameObject LoadingStatePanel;
    public RPGTextMesh DownLoad_PrograssText;
    public tk2dSlicedSprite DownLoad_PrograssBar;
    public GameObject GRB_Icon;
    /// <summary>
    /// Server version status received in CheckDownloadAgree; 0 means the player must agree to a
    /// download first.
    /// </summary>
    public int set_versionStat = 0;
    private bool patchStart = false;
    private bool download_voice_file = false;
    private bool check = false;
    private bool voice_check = false;
    private int process_max_count;
    /// <summary>
    /// Version string from the same check, saved as the agreed version when the player accepts.
    /// </summary>
    private string set_versionStr;
    /// <summary>
    /// Current step of whichever phase is running, raised by ShowProgressBar before each dispatch;
    /// both phases reset it to 0.
    /// </summary>
    private int process_step = 0;
    /// <summary>
    /// Index into Memory.Instance.AssetBundlesUpdateList of the bundle currently being downloaded.
    /// </summary>
    private int load_assetbundle_step = 0;
	private PushNotification_Manager PushManager;

	public void ContactUS ()
	{
		// The setting is a format template filled with svkey, the escaped operating system and the
		// escaped device model.
		string url = string.Empty;

		url = string.Format (msystem.SettingLoad ("question_send_url"), Memory.Instance.svkey, WWW.EscapeURL (SystemInfo.operatingSystem), WWW.EscapeURL (SystemInfo.deviceModel));

		InAppBrowser.DisplayOptions options = new InAppBrowser.DisplayOptions ();
		options.displayURLAsPageTitle = false;
		options.pageTitle = msystem.TextLoad (69);
		InAppBrowser.OpenURL(url, options);

		// After the browser opens, the logo scene is loaded so startup begins again from the top.
		Application.LoadLevelAsync ("0_logo");
	}

	void LocalDataReset_And_NewStart ()
	{
		// Wipes all saved data, then clears the in-memory copies so nothing from the old account
		// is left when the logo scene restarts startup.
		Save.DeleteAll ();

		Memory.Instance.userid = null;
		Memory.Instance.userkey = null;
		Memory.Instance.user_nick = null;
		Memory.Instance.Account = 0;
		Save.SaveInt ("TITLEILLUST", 0);

		Memory.Instance.LoadUserData = null;
		// Fresh 51-slot arrays take the place of the cleared data.
		Memory.Instance.LoadCoolTime = new string[51];
		Memory.Instance.LoadFlowerData = new string[51];
		Memory.Instance.LoadBookDataNormal = new DataSlotList ();
		Memory.Instance.LoadBookDataRare = new DataSlotList ();
		Memory.Instance.LoadShopItem = new DataSlotList ();
		Memory.Instance.LoadTutoData = new DataSlotList ();
		Memory.Instance.MaterialData = new DataSlotList ();
		Memory.Instance.LoadIllustData = null;
		Memory.Instance.LoadMandrake3 = null;
		Memory.Instance.LoadTamhumData = null;

		Application.LoadLevelAsync ("0_logo");
	}

	void QuitGame ()
	{
		Application.Quit();
	}

    void TextDBLoad()
    {
        // 텍스트 DB
        Memory.Instance.LocalDB_Text.Clear();
        Dictionary<int, Dictionary<string, string>> local_list_text = OwlDataAssetManager.Instance.FindData("db_text");
        // Assumes rows are keyed 0 to Count-1, because rows are fetched by loop index and not by
        // enumerating the keys.
        for (int i = 0; i < local_list_text.Count; i++)
        {
            // The literal "/n" in stored text becomes a real line break.
            Memory.Instance.LocalDB_Text.Add(local_list_text[i]["id"].ToInt(), local_list_text[i]["text"].Replace("/n", System.Environment.NewLine));
        }
    }

	void OnOfferwallClosed()
	{
		// If the menu panel clone exists, mail is checked through it behind a loading indicator;
		// otherwise the main_top object's Menu_Top is used.
		if (GameObject.Find ("Menu_Panel(Clone)")) 
		{
			PublicManager.m_MainController.ShowLoading ();

			GameObject.Find ("Menu_Panel(Clone)").GetComponent<Menu_Panel>().MainCheckMail ();
		} else 
		{
			GameObject.Find ("main_top").gameObject.GetComponent<Menu_Top>().MainCheckMail ();
		}
	}

    void ShowProgressBar()
    {
        // Raises the step before drawing, so the first call shows step 1. Example: step 3 of 10
        // shows 30 % and a bar 120 of 400 units wide.
        process_step++;

        DownLoad_PrograssText.Text = Mathf.CeilToInt(((float)process_step / (float)process_max_count) * 100) + " %";
        DownLoad_PrograssBar.dimensions = new Vector2(((float)process_step / (float)process_max_count) * 400, 20f);
    }

    void Awake()
    {
        // The text DB is loaded again in SettingLocalDB once the downloaded databases replace the
        // built-in ones.
        TextDBLoad();       // 텍스트 DB 먼저 로드 (다른 DB 의 텍스트 에러메시지 위해)

        Memory.Instance.userid = null;
        Memory.Instance.userkey = null;
        Memory.Instance.user_nick = null;
        Memory.Instance.Account = 0;

		Application.targetFrameRate = 60;


		FaceBook_Manager.Initialize ();

		// With no stored UUID the device counts as a first run, and sound, push and help defaults
		// are written.
		if (!msystem.CheckUUID ()) 
		{
			Save.SaveBool ("SET_BGM", true);
			Save.SaveBool ("SET_SE", true);
			Save.SaveBool ("SET_PUSH", true);

			Storage.Save ("SET_VOICE", true);

			// VolumeBGM is replaced a few lines below by the stored BGM volume, which is 0.5 on a
			// first run.
			Memory.Instance.VolumeBGM = 1f;
			Memory.Instance.VolumeSE = 1f;

			Storage.Save ("SET_BGM_VOLUME", 0.5f);

			bool[] haveBeenLoaded = new bool[50];
			Save.SaveBoolArray ("HELPCHECKED", haveBeenLoaded);
		}

		// Voice defaults to on when nothing is stored; when on, the value is saved again and voice
		// volume goes to full.
		if ((bool)Storage.Load ("SET_VOICE", true)) {
			Storage.Save ("SET_VOICE", true);
			Memory.Instance.VolumeVOICE = 1f;
		}


		Memory.Instance.VolumeBGM = (float)Storage.Load ("SET_BGM_VOLUME", 0.5f);

		if (Load.LoadBool ("SET_SE")) {
			Memory.Instance.VolumeSE = 1f;
		}

		// A PushNotification_Manager must be in the scene; FindObjectOfType returns null otherwise
		// and InitPush would throw.
		PushManager = GameObject.FindObjectOfType<PushNotification_Manager> ();
		PushManager.InitPush ();

		LoadingStatePanel.SetActive (false);
	}


    void Start()
    {
		// Start runs after Awake, so text, settings and PushManager are ready here.
		msystem.ResetGameData ();

		process_step = 0;
		// Four steps for the update phase: push token, a pass-through step, download agreement,
		// then the bundle downloads.
		process_max_count = 4;      // 프로세스 단계
		LoadingStatePanel.SetActive (true);

		CheckUpdateScene ();
	}

	void CheckUpdateScene ()
	{
		ShowProgressBar ();

		switch (process_step) 
		{
            // 푸쉬토큰 가져오기
		case 1:
			// CheckUpdateScene is passed as the callback, so receiving the token moves on to step
			// 2.
			PushManager.GetPushtoken (CheckUpdateScene);
			break;
        case 2:
			// Step 2 does nothing and goes straight on to step 3.
			CheckUpdateScene ();
			break;
		case 3:	// 어셋 다운로드 동의 체크(맨처음 or 버전업)

			string assetUrl = string.Empty;

			// The asset path is built with the Android folder whatever the platform.
			assetUrl = string.Format ("{0}/{1}/Android/", Memory.Instance.serverUrl_Resource, Memory.Instance.AssetBundlesFolder);

			// Compares the server's Con_Version.cfg with the version the player last agreed to and
			// reports the result to CheckDownloadAgree.
			PublicManager.m_VersionChecker.IsAvailableConVersion (assetUrl, "Con_Version.cfg", Load.LoadString ("AgreeAssetDownloadVersion"), CheckDownloadAgree);
            break;
        default:
            LoadingStatePanel.SetActive(false);

            // 어셋번들 내역 다운로드
            load_assetbundle_step = 0;
            LoadAssetBundleUpdateList();
            break;
        }
    }

    void CheckReviewModeOnlyIOS(int versionStat, string versionStr)
    {

        // Status 1 switches on review mode and replaces the update list with the single review
        // list, then continues the update phase.
        if (versionStat == 1)       // 버전이 같음 (IOS버전 - 리뷰모드 체크)
        {
            Memory.Instance.ReviewMode = true;
            Memory.Instance.AssetBundlesUpdateList = new string[]{ Memory.Instance.AssetBundlesUpdateListReview };
        }

		CheckUpdateScene ();
    }

    void CheckDownloadAgree(int versionStat, string versionStr)
    {
        set_versionStat = versionStat;
        set_versionStr = versionStr;

        // These flags are cleared for each new agreement check.
        patchStart = false;
        check = false;
        download_voice_file = false;
        voice_check = false;

        if (set_versionStat == 0)
        {
            // Progress resumes only through the "AgreeFirstDownLoad" callback; the other button
            // routes to "QuitGame".
            PublicManager.m_MainController.Confirm(msystem.TextLoad(6), msystem.TextLoad(3), gameObject, "AgreeFirstDownLoad", "QuitGame", 0);
        }
        else
        {
            // Any nonzero status skips the prompt and continues to the downloads.
            CheckUpdateScene();
        }
    }

    void AgreeFirstDownLoad()
    {
        // Saving the version means the next launch's step 3 compares against it, so the prompt
        // shows again only when the server version changes.
        Save.SaveString("AgreeAssetDownloadVersion", set_versionStr);

        CheckUpdateScene();
    }

    void LoadAssetBundleUpdateList ()
	{
		// 클라이언트 업데이트 리스트 체크
		if (load_assetbundle_step >= Memory.Instance.AssetBundlesUpdateList.Length) 
		{
			process_step = 0;
			process_max_count = 10;		// 프로세스 단계
			LoadingStatePanel.SetActive (true);

			// 클라이언트 업데이트 완료 - 게임 로드
			InitPreloadData ();
		} else 
		{
			// Downloads one bundle and shows a label such as "2/5"; Update_Complete receives the
			// result and advances the loop.
			base.GetComponent<AssetbundleDownloadControl> ().
				AssetDownloadStart (Memory.Instance.AssetBundlesUpdateList [load_assetbundle_step], Update_Complete, string.Format ("{0}/{1}", (load_assetbundle_step + 1), Memory.Instance.AssetBundlesUpdateList.Length));
		}
	}

    public void Update_Complete (bool result)
	{
		if (result) 
		{
			// 클라이언트 업데이트 완료 - index 증가
			load_assetbundle_step++;

			// Calls back into the loop for the next bundle, so downloads run one at a time in list
			// order.
			LoadAssetBundleUpdateList ();
		} else 
		{
			// 다운로드 중 에러 발생
			Fail_Connect (-1000, "Fail Asset Download");
		}
	}

    void InitPreloadData()
    {
        ShowProgressBar();

        string getServerUrl = string.Empty;
        Dictionary<string, string> clearParams = new Dictionary<string, string>();

        switch (process_step)
        {
        // DB 리스트 가져오기
        case 1:
			// Step 1 loads the database bundle; SetDatabase reaches the next step through
			// SettingLocalDB.
			PublicManager.m_AssetLoader.GetSingleAssetBundle ("database_v2.unity3d", SetDatabase);
            break;
 
        // 백단 버전 체크
        case 2:
            // Continues only when CheckVersionEnd gets status 1.
            PublicManager.m_VersionChecker.IsAvailableVersion(Memory.Instance.Check_Version, CheckVersionEnd);
            break;
        // 로그인 체크
        case 3:

			// Without a stored UUID there is no account to check, and the step is skipped by
			// calling straight into step 4.
			if (msystem.CheckUUID ()) 
			{
				msystem.LoadUUID ();

				// 서버에 uuid 계정 정보 체크
				getServerUrl = Memory.Instance.serverUrl + "/" + "ajax_GetAccountInfo_v2.aspx";
				clearParams.Add ("uuid", Memory.Instance.uuid);
				clearParams.Add ("user_key", Memory.Instance.userkey);
				// CheckedAccount continues the sequence when the lookup succeeds; a failed request
				// goes to Fail_Connect.
				PublicManager.m_HttpRequester.Request_For_Structured<AccountInfo_v2> (getServerUrl, clearParams, CheckedAccount, Fail_Connect);
			} else 
			{
				InitPreloadData ();
			}
            break;
        // 서버 주야 체크
        case 4:
            // 서버 주야 체크
            getServerUrl = Memory.Instance.serverUrl + "/" + "ajax_GetServerTime.aspx";
			// Sends the empty parameter set; SetDayNight stores the server hour.
			PublicManager.m_HttpRequester.Request_For_Structured<GetServerTimeResult>(getServerUrl, clearParams, SetDayNight, Fail_Connect);
            break;

        // 만드라고라 아이콘
        case 5:
			PublicManager.m_AssetLoader.GetSingleAssetBundle ("icon_default.unity3d", GetAssetBundleIconDefault);
            break;

        // 정원배경
        case 6:
            // Both the key and the stored value are encrypted; with nothing stored the background
            // id falls back to "0", which gives garden_bg_0.unity3d.
            Memory.Instance.garden_bg_id = Load.LoadString(msystem.EncryptString("KEY-GardenBG_ID"));

            if(!string.IsNullOrEmpty(Memory.Instance.garden_bg_id))
            {
                Memory.Instance.garden_bg_id = msystem.DecryptString(Memory.Instance.garden_bg_id);
            }
            else
            {
                Memory.Instance.garden_bg_id = "0";
            }

			PublicManager.m_AssetLoader.GetSingleAssetBundle (string.Format ("garden_bg_{0}.unity3d", Memory.Instance.garden_bg_id), GetAssetBundleGardenBG);
            break;
        // 정원무늬
        case 7:

            // As in step 6, but the fallback id is "100", which gives garden_table_100.unity3d.
            Memory.Instance.garden_table_id = Load.LoadString(msystem.EncryptString("KEY-GardenTable_ID"));

            if (!string.IsNullOrEmpty(Memory.Instance.garden_table_id))
            {
                Memory.Instance.garden_table_id = msystem.DecryptString(Memory.Instance.garden_table_id);
            }
            else
            {
                Memory.Instance.garden_table_id = "100";
            }

			PublicManager.m_AssetLoader.GetSingleAssetBundle (string.Format ("garden_table_{0}.unity3d", Memory.Instance.garden_table_id), GetAssetBundleGardenTable);
            break;

        case 8: // 무당벌레
			PublicManager.m_AssetLoader.GetSingleAssetBundle ("ladybug_v2.unity3d", GetComplete_Ladybug);
			break;

		case 9: // 타이틀 사운드

			// 타이틀 사운드 필요없으면 패스
			if (msystem.SettingLoad ("title_bgm") == "-" && msystem.SettingLoad ("title_start_voice") == "-") 
			{
				InitPreloadData ();
			} else 
			{
				PublicManager.m_AssetLoader.GetSingleAssetBundle ("title_sound.unity3d", GetComplete_TitleSound);
			}
			break;

        // 타이틀 화면으로
        default:
            // Reached at step 10 after all nine preload steps have finished.
            LoadTitle();
            break;
        }
    }

    void SetDatabase(AssetBundle getDBList)
    {
        OwlDataAssetManager DBManager = OwlDataAssetManager.Instance;

        // db_list is loaded first because it names the other databases loaded below.
        DBManager.UpdateDB(getDBList, "db_list");

        List<string> databaseList = OwlDataAssetManager.Instance.GetStringDataAll("db_list", "db_name");
        int progress                 = 0;
        foreach (string db_name in databaseList)
        {
            progress++;
            DBManager.UpdateDB(getDBList, db_name);

        }
        // Passing false unloads the bundle but keeps the assets already loaded from it.
        getDBList.Unload(false);

        // SettingLocalDB ends by calling InitPreloadData, which moves on to step 2.
        SettingLocalDB();
    }

    void SettingLocalDB()
    {
        // 셋팅 DB
        Memory.Instance.LocalDB_Setting.Clear();
        Dictionary<int, Dictionary<string, string>> local_list_setting = OwlDataAssetManager.Instance.FindData("db_setting");
        for (int i = 0; i < local_list_setting.Count; i++)
        {
            Memory.Instance.LocalDB_Setting.Add(local_list_setting[i]["name"], local_list_setting[i]["value"]);
        }

        // 텍스트 DB
        TextDBLoad();

		Memory.Instance.IAPID_List = new List<string> ();

		// product_count is the product count from settings; keys are read as iap_product_key_0 to
		// iap_product_key_{count-1}.
		for (int product_count = msystem.SettingLoad("iap_product_count").ToInt (), i = 0; i < product_count; i++) 
		{
			Memory.Instance.IAPID_List.Add (msystem.SettingLoad (string.Format ("iap_product_key_{0}", i)));
		}

		// The intro story is the row with id 1; its db_set and key columns select the voice rows
		// in another database.
		Dictionary<string, string> intro_story = OwlDataAssetManager.Instance.FindData ("db_story_list", "id", "1") [0];
		Dictionary<int, Dictionary<string, string>> intro_story_set = OwlDataAssetManager.Instance.FindData (intro_story ["db_set"], "key", intro_story ["key"]);

		Memory.Instance.VoiceStory01 = new Dictionary<string, AudioClip>();

		for (int i = 0; i < intro_story_set.Count; i++) 
		{
			// Only the first clip for each voice name is kept, though the clip index still follows
			// the row position.
			if (Memory.Instance.VoiceStory01.ContainsKey (intro_story_set [i] ["voice"]) == false) 
			{
				Memory.Instance.VoiceStory01.Add(intro_story_set [i] ["voice"], voice_story_01_01[i]);
			}
		}

		// ng 리스트 셋팅
		Memory.Instance.NGWords.Clear ();
		Dictionary<int, Dictionary<string, string>> list_ng_word = OwlDataAssetManager.Instance.FindData ("db_ng_word");
		for (int i = 0; i < list_ng_word.Count; i++) 
		{
			// Words are compared without spaces and in upper case, and duplicates after this step
			// are dropped.
			string ng_word = list_ng_word [i] ["word"].ToReplaceNoneSpace ().Trim ().ToUpper ();

			if (Memory.Instance.NGWords.Contains (ng_word) == false) 
			{
				Memory.Instance.NGWords.Add (ng_word);
			}
		}

		Memory.Instance.LocalDB_Unity.Clear ();
		Dictionary<int, Dictionary<string, string>> list_unity_ads = OwlDataAssetManager.Instance.FindData ("db_unityads");
		for (int i = 0; i < list_unity_ads.Count; i++) 
		{
			// Only the first value for an id is kept.
			if (Memory.Instance.LocalDB_Unity.ContainsKey (list_unity_ads [i] ["id"]) == false) 
			{
				Memory.Instance.LocalDB_Unity.Add (list_unity_ads [i] ["id"], list_unity_ads [i] ["value"]);
			}

		}

		// The all-contents setting applies only in the "Test" mode; otherwise it is forced off.
		if (Memory.Instance.TestMode == "Test") {
			Memory.Instance.IsAllConctent = msystem.SettingLoad ("all_contents_show").ToBoolean ();
		} else
		{
			Memory.Instance.IsAllConctent = false;
		}

		Memory.Instance.InitDataSettingByOS ();

        InitPreloadData();
    }

    void CheckVersionEnd(int versionStat)
    {
        // Only status 1 continues the preload; statuses 0, 2 and 3 show a message, and any other
        // value leaves the sequence where it is.
        if (versionStat == 1)          // 버전이 같음
        {
            InitPreloadData();
        }
        else if (versionStat == 0)     // 버전이 낮음 (업데이트 필요)
        {
            string updateLink = string.Empty;
            // Picks the store link by market code; an unknown code leaves the link empty.
            switch (Memory.Instance.MarketInfo)
            {
            case "A":
                updateLink = msystem.SettingLoad("UpdateLink_IOS");
                break;

            case "G":
                updateLink = msystem.SettingLoad("UpdateLink_ANDROID");
                break;

            case "O":
                updateLink = msystem.SettingLoad("UpdateLink_TSTORE");
                break;
            } 
            PublicManager.m_MainController.Alert(msystem.TextLoad(1), msystem.TextLoad(2), 2, updateLink);
        }
        else if (versionStat == 2)     // 점검 (메인)
        {


            // Status 2 shows the main maintenance image, status 3 the event one.
            PublicManager.m_MainController.ShowServerState(string.Format("{0}/{1}/Notice/check_1.png", Memory.Instance.serverUrl_Resource, Memory.Instance.AssetBundlesFolder));
        }
        else if (versionStat == 3)     // 점검 (이벤트)
        {   
            PublicManager.m_MainController.ShowServerState(string.Format("{0}/{1}/Notice/check_2.png", Memory.Instance.serverUrl_Resource, Memory.Instance.AssetBundlesFolder));
        }

    }

    void Fail_Connect (int result, string message)
    {
        // The error code and message are not used; every failure shows the same alert with
        // "1_update" as its last argument.
        PublicManager.m_MainController.Alert (
            msystem.TextLoad (270),
            msystem.TextLoad (3),
            1,
            "1_update");
    }

    void CheckedAccount(AccountInfo_v2 playerType)
    {
        if (playerType.result == 0)
        {
            // Account types 1 and 2 store the account id; any other type counts as no linked
            // account.
            if (playerType.accountType == 1)
            {
                Memory.Instance.userid = playerType.accountID;
                Memory.Instance.Account = 1;
            }
            else if (playerType.accountType == 2)
            {
                Memory.Instance.userid = playerType.accountID;
                Memory.Instance.Account = 2;
            }
            else
            {
                Memory.Instance.userid = null;
                Memory.Instance.Account = 0;
            }

            InitPreloadData();
        }
        else if (playerType.result == (int)GlobalConsts.ErrorNumber.NotExistAccountFromUUID)
        {
            string strErrorSvkey = "[" + Memory.Instance.svkey + "]" + System.Environment.NewLine;

            // Offers three buttons whose names the controller calls: ContactUS,
            // LocalDataReset_And_NewStart and QuitGame, with the svkey shown above the message.
            PublicManager.m_MainController.ConfirmTypeTowBtn(strErrorSvkey + msystem.TextLoad(268), msystem.TextLoad(69), msystem.TextLoad(320), gameObject, "ContactUS", "LocalDataReset_And_NewStart", "QuitGame", 0);
        }
        else
        {
            PublicManager.m_MainController.Alert(msystem.TextLoad(269), msystem.TextLoad(4), 4, string.Empty);
        }
    }

    void SetDayNight(GetServerTimeResult result)
    {
        // Only the hour of the server time is kept.
        Memory.Instance.SeverTimeHour = result.server_datetime.Hour;
        InitPreloadData();
    }

    void GetAssetBundleIconDefault(AssetBundle tmp_AssetBundle)
    {
        Memory.Instance.Asset_icon_mand_asset_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_default");

        // The bundle is kept, not unloaded, so its atlas stays usable later.
        Memory.Instance.get_AssetBundle_MandIcon = tmp_AssetBundle;

        InitPreloadData();
    }

    void GetAssetBundleGardenBG(AssetBundle tmp_AssetBundle)
    {
        Memory.Instance.get_AssetBundle_Garden_BG = tmp_AssetBundle;
        // The atlas name uses the same id as the bundle, for example atlas_garden_bg_0.
        Memory.Instance.Asset_garden_bg_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("atlas_garden_bg_{0}", Memory.Instance.garden_bg_id));

        InitPreloadData();
    }

    void GetAssetBundleGardenTable(AssetBundle tmp_AssetBundle)
    {
        Memory.Instance.get_AssetBundle_Garden_Table = tmp_AssetBundle;
        Memory.Instance.Asset_garden_table_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("atlas_garden_table_{0}", Memory.Instance.garden_table_id));

        InitPreloadData();
    }

    void GetComplete_Ladybug(AssetBundle tmp_AssetBundle)
	{ 
		UnityEngine.Object[] NowAssetBundle = tmp_AssetBundle.LoadAllAssets ();

		// The "as" cast gives null if the named asset is not a SkeletonDataAsset.
		Memory.Instance.Asset_SekData_Ladybug = tmp_AssetBundle.LoadAsset ("ladybug_SkeletonData") as Spine.Unity.SkeletonDataAsset;

		Memory.Instance.get_AssetBundle_Ladybug = tmp_AssetBundle;

		InitPreloadData();
    }

    void GetComplete_TitleSound(AssetBundle tmp_AssetBundle)
    {
        AudioClip[] NowAssetBundle = tmp_AssetBundle.LoadAllAssets<AudioClip>();

        Memory.Instance.Asset_TitleSound.Clear();

        for (int i = 0; i < NowAssetBundle.Length; i++)
        {
            // Clips are stored under their asset names.
            Memory.Instance.Asset_TitleSound.Add(NowAssetBundle[i].name, NowAssetBundle[i]);
        }

        Memory.Instance.get_AssetBundle_TitleSound = tmp_AssetBundle;

        InitPreloadData();
    }

    void LoadTitle()
	{
		Application.LoadLevelAsync ("2_title");
	}
}
