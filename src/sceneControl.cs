/*
 * Sets up the garden scene on Start and acts as the hub that creates the game's UI panels from
 * prefab fields. Start reads settings, registers the user key with two SDK managers and lays out
 * the pots. It also starts a chain of server calls: user properties, then login-reward state, then
 * the reward list, then the daily panel. Opened panels are held either in the shared
 * Memory.Instance.UI_Layer_1..3 slots or in the private _get_ fields, and CloseAllWin destroys the
 * three slots and most of those fields. Show_PotInfo must fill get_flower_list before
 * SettingFlowerData reads it by index.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Syderex.CodeExtensions;

/// <summary>
/// Most public GameObject fields are prefabs set in the Inspector; each Open_ method instantiates
/// one of them and calls a show method on its component, so every prefab must carry the component
/// that method asks for.
/// </summary>
public class sceneControl : MonoBehaviour {
    // Main Object
    public GameObject[] obj_LaydBugs;

    public GameObject obj_FlowerWaitFx;
    public GameObject obj_FlowerJabchoFx;

    public GameObject obj_Shop_PotList;

    public GameObject obj_Garden_ItemInfo;
    public GameObject obj_Garden_DorongInfo;
    public GameObject obj_Garden_DorongInfo_V2;
    public GameObject obj_Menu_Panel;
    public GameObject obj_InGameNotice;
    public GameObject obj_CollectionBoolMand;
    public GameObject obj_CollectionBoolIllust;
    public GameObject obj_CollectionBoolStory;
    public GameObject obj_CollectionReward;
    public GameObject obj_GameOption;
    public GameObject obj_GameHelp;

    public GameObject obj_FlowerInfo;
    public GameObject obj_Garden_PotInfo;
    public GameObject obj_StaffInfo;

    // Daily-Reward Moudle
    public GameObject obj_DailyRewardPanel;

    // Mail-Box Moudle
    public GameObject obj_MailPanel;

    // New find.....
    public GameObject obj_NewFindMandPanel;

    // Shop-Store Moudle
    public GameObject obj_Shop_Store;

    // Friend Moudle
    public GameObject obj_FriendPanel;
    public GameObject obj_FriendFindPanel;
    public GameObject obj_FriendRequestPanel;
    public GameObject obj_FriendEditPanel;

    // House
    public GameObject obj_HouseMain;
    public GameObject obj_HousePanelMix;
    public GameObject obj_HouseInfo;
    public GameObject obj_HouseInfoMix;

    // Story
    public GameObject obj_StoryPanel;

    // Collection Book
    public GameObject obj_DetailIllustPanel;
    public GameObject obj_DetailMandrakePanel;
    public GameObject obj_DetailMandrakeMixPanel;

    // Account
    public GameObject obj_RegistAccount;

    // Tamhum
    public GameObject obj_Tamhum_Main;
    public GameObject obj_Tamhum_List;
    public GameObject obj_Tamhum_Gogo;
    public GameObject obj_Tamhum_Goguma_result;

    // Change Pass
    public GameObject obj_ChangePass_Panel;

    // Mixxing
    public GameObject obj_Combine_Panel;
    public GameObject obj_Combine_Info;
    public GameObject obj_Combine_Inven;
    public GameObject obj_Meterial_Combine;
    public GameObject obj_Meterial_Sell;

    // OffWall
    public GameObject obj_SelectOfferwall;

    // Sub Story
    public GameObject obj_SubStory;
    
    // Garden Tamhum
    public GameObject obj_Tamhum_Goguma;
    /// <summary>
    /// Handles to panels this class opens itself, as opposed to the shared UI_Layer slots; Unity's
    /// overloaded null check reports a destroyed panel as null, which is how CloseAllWin and
    /// Open_HouseInfo tell whether one is still alive.
    /// </summary>
    GameObject _get_StaffInfo = null;
    GameObject _get_InGameNotice = null;
    GameObject _get_Menu_Panel = null;
    GameObject _get_FlowerInfo = null;
    GameObject _get_Garden_PotInfo = null;
    GameObject _get_FriendPanel = null;
    GameObject _get_DailyRewardPanel = null;
    GameObject _get_HouseInfo = null;
    GameObject _get_StoryPanel = null;
    GameObject _get_Tamhum_Main = null;
    GameObject _get_Tamhum_Gogo = null;
    GameObject _get_Tamhum_Goguma_result = null;
    GameObject _get_Combine_Panel = null;
    GameObject _get_Combine_Info = null;
    GameObject _get_HouseMain = null;
    GameObject _get_HousePanelMix = null;

    // House Edit //
    public GameObject obj_House_EditPanel;
    // Tamhum Check...
    main_tamhum_check m_TamhumCheck;
    // Flower Pot State Wall
    public GameObject obj_Garden_Pot_List;
    // Garden BackGround List
    public GameObject obj_GardenBG_List;
    // Garden Item Prev
    public GameObject obj_GardenItem_Prev;
    public GameObject obj_FriendChangeBadge;
    // Emoticon
    public GameObject obj_FriendChangeEmoticon;

    // MoonBanGoo
    public GameObject obj_MoonBanGoo;
    /// <summary>
    /// Set once in Start from the "Dorong_v2_Use_android" setting and read only in GetUserData; any
    /// value other than exactly "0", including an empty string, turns it on.
    /// </summary>
    bool UseDorong;

    /// <summary>
    /// Filled only by Show_PotInfo, four flowers per open pot in pot order, so the index
    /// SettingFlowerData uses means "nth flower among open pots": with pots 1 and 3 open, pot 3's
    /// flowers sit at 4 through 7. Show_PotInfo appends without clearing, so each call adds another
    /// set of entries.
    /// </summary>
    public List<GameObject> get_flower_list = new List<GameObject>();


    // Friend Invite
    public GameObject obj_FriendInvitePanel;

    void Start() {
        string strTemp = string.Empty;
        // A "0" disables the Dorong feature; any other result enables it.
        strTemp = msystem.GetUnityAdsDB("Dorong_v2_Use_android");
        if (strTemp == "0") {
            UseDorong = false;
        }
        else {
            UseDorong = true;
        }

        // GameObject.Find only sees active objects, so "Garden_Tamhum_Time" must be active when
        // Start runs or the GetComponent call throws; CheckGardenTamhum relies on this reference.
        m_TamhumCheck = GameObject.Find("Garden_Tamhum_Time").GetComponent<main_tamhum_check>();

        // The same user key goes to both SDK managers before any promotion or first-run event is
        // reported through them.
        IGAWorksManager.IGAW_SetUserID(Memory.Instance.userkey);
        TapjoyManager.Tapjoy_SetUserID(Memory.Instance.userkey);

        string Temp = string.Empty;
        string TempKey = string.Empty;

        // The promotion is shown only when the show setting is exactly "1"; the key setting is
        // passed through unchanged.
        Temp = msystem.SettingLoad("cross_promotion_main_show_android");
        TempKey = msystem.SettingLoad("cross_promotion_main_key_android");
        if (Temp == "1") {
            IGAWorksManager.IGAW_ShowPromotion(TempKey);
        }
        
        // Starts the request chain that ends in ResultDailyLoginEventState and possibly the daily
        // reward panel; the remaining setup below does not wait for it.
        CheckMandrakeCount();
        GetComponent<assetbundleControl>().SetAssetBundleFx();
        
        // The saved flag makes the first-run event fire once per saved state: the event is
        // reported, then the flag is stored as true.
        if (!Load.LoadBool("TutorialEnd_GameStart")) {
            IGAWorksManager.IGAW_SetFirst("TutorialEnd_GameStart");
            Save.SaveBool("TutorialEnd_GameStart", true);
        }
        
        // Runs synchronously, so get_flower_list is complete by the time any later SyncFlowerData
        // response arrives.
        Show_PotInfo();
        CheckDayNight();
        
        // The event list is fetched through the shared EventManager; its result is not handled in
        // this class.
        PublicManager.m_obj_EventManager.GetComponent<EventManager>().GetEventListFromServer();
        
        // Each prefab in the array gets its own copy parented under "Garden_Item", placed at local
        // (-1000, -800, 0) with unit scale; where they move afterward is up to their own
        // components.
        if (obj_LaydBugs != null) {
            Transform parent = GameObject.Find("Garden_Item").transform;
            for (int i = 0; i < obj_LaydBugs.Length; i++) {
                GameObject asset = Instantiate(obj_LaydBugs[i]) as GameObject;
                asset.transform.SetParent(parent);
                asset.transform.localPosition = new Vector3(-1000, -800, 0f);
                asset.transform.localScale = Vector3.one;
            }
        }
    }// Start..

    /// <summary>
    /// The edit panel goes into the shared layer-2 slot at z 50; the slot keeps only the latest
    /// panel, and that is the one CloseAllWin will destroy.
    /// </summary>
    public void Open_HouseEditPanel() {
        Memory.Instance.UI_Layer_2 = Instantiate(obj_House_EditPanel, new Vector3(0, 0f, 50), Quaternion.identity) as GameObject;
        Memory.Instance.UI_Layer_2.GetComponent<House_EditPanel>().ShowHouseEditPanel();
    }

    /// <summary>
    /// The back-button flag is cleared first, then the three shared layers and most private panels
    /// are destroyed. _get_DailyRewardPanel, _get_StoryPanel, _get_InGameNotice, _get_StaffInfo and
    /// _get_Combine_Info are not touched here; the daily panel has its own Close_DailyReward.
    /// </summary>
    public void CloseAllWin() {
        Memory.Instance.BackButton = false;
        if (Memory.Instance.UI_Layer_1 != null) {
            Destroy(Memory.Instance.UI_Layer_1);
        }

        if (Memory.Instance.UI_Layer_2 != null) {
            Destroy(Memory.Instance.UI_Layer_2);
        }

        if (Memory.Instance.UI_Layer_3 != null) {
            Destroy(Memory.Instance.UI_Layer_3);
        }

        if (_get_Combine_Panel != null) {
            Destroy(_get_Combine_Panel);
        }

        // The Gogo window is closed, and main BGM resumed, only when the Tamhum main panel also
        // exists; a Gogo window opened on its own is left alone.
        if (_get_Tamhum_Main != null) {
            Destroy(_get_Tamhum_Main);
            if (_get_Tamhum_Gogo != null) {
                PublicManager.m_SoundController.PlayBGM_ResumeMain();
                _get_Tamhum_Gogo.GetComponent<Tamhum_Gogo>().CloseWin();
            }
        }

        if (_get_Menu_Panel != null) {
            Destroy(_get_Menu_Panel);
        }

        // Flower and pot info panels both release the main controller's event focus before being
        // destroyed, so the scene does not stay focused on the closed item.
        if (_get_FlowerInfo != null) {
            PublicManager.m_MainController.CloseEventFocus();
            Destroy(_get_FlowerInfo);
        }

        if (_get_Garden_PotInfo != null) {
            PublicManager.m_MainController.CloseEventFocus();
            Destroy(_get_Garden_PotInfo);
        }

        if (_get_HouseMain != null) {
            Destroy(_get_HouseMain);
        }

        if (_get_HousePanelMix != null) {
            Destroy(_get_HousePanelMix);
        }

        if (_get_FriendPanel != null) {
            Destroy(_get_FriendPanel);
        }

        if (_get_HouseInfo != null) {
            Destroy(_get_HouseInfo);
        }

        // The result window unloads its asset before its GameObject is destroyed; Destroy alone
        // would skip that call.
        if (_get_Tamhum_Goguma_result != null) {
            _get_Tamhum_Goguma_result.GetComponent<Tamhum_goguma_result>().UnLoadAsset();
            Destroy(_get_Tamhum_Goguma_result);
        }
    }

    //------------------------------------------------------------//
    /// <summary>
    /// Daily-Reward...
    /// </summary>
    
    void Fail_Connect(int result, string error) {
        // Error handler for CheckDayNight: it only hides the loading indicator, so
        // Memory.Instance.SeverTimeHour and the background keep their previous state and no retry
        // is made.
        PublicManager.m_MainController.CloseLoading();
    }

    /// <summary>
    /// Error handler for CheckMandrakeCount: the chain stops, but the daily panel is still offered
    /// using whatever DRewardRecv and DailyRewardResult Memory already holds.
    /// </summary>
    void Fail_Connect_DailyReward() {
        ShowDailyPanel();
    }

    /// <summary>
    /// Same fallback for the structured login-reward requests, whose error callback also carries a
    /// result code and message that are ignored here.
    /// </summary>
    void Fail_Connect_DailyReward2(int result, string error) {
        ShowDailyPanel();
    }

    /// <summary>
    /// Error handler for SyncFlowerData; the code and message are dropped and handled the same way
    /// as the cool-time failure below.
    /// </summary>
    void Fail_ReStart(int result, string error) {
        Fail_ReStart_NoneResult();
    }

    /// <summary>
    /// Shared failure path: hides loading, then raises an alert built from text 270 with tag text
    /// 3, type 1 and the key "1_update".
    /// </summary>
    void Fail_ReStart_NoneResult() {
        PublicManager.m_MainController.CloseLoading();
        string StrTmp = msystem.TextLoad(270);
        string StrTag = msystem.TextLoad(3);
        PublicManager.m_MainController.Alert(StrTmp, StrTag, 1, "1_update");
    }

    /// <summary>
    /// Asks the server for the user's flower list. Loading is shown here and hidden either in
    /// SettingFlowerData or in Fail_ReStart, so both callbacks must keep calling CloseLoading.
    /// </summary>
    public void SyncFlowerData() {
        PublicManager.m_MainController.ShowLoading();

        string url = Memory.Instance.serverUrl + "/ajax_GetFlowerList.aspx";
        Dictionary<string, string> Params = new Dictionary<string, string>();
        Params.Add("user_key", Memory.Instance.userkey);
        Params.Add("uuid", Memory.Instance.uuid);
        HttpRequester_ForStructure httpRequester_ForStructure = PublicManager.m_HttpRequester;
        // The structured requester deserializes the response into FlowerDataList2 before
        // SettingFlowerData runs.
        httpRequester_ForStructure.Request_For_Structured<FlowerDataList2>(url, Params, SettingFlowerData, new HttpRequester_ForStructure.Response_Error_Function(Fail_ReStart));
    }

    void SettingFlowerData(FlowerDataList2 flowerData) {
        // The loop count comes from the "use_flower_count" setting, not from the response length.
        // Both flowerDatas and get_flower_list must therefore hold at least that many entries, or
        // the index goes out of range.
        for (int i = 0; i < msystem.SettingLoad("use_flower_count").ToInt(); i++) {
            string StrPodKey = flowerData.flowerDatas[i].pod_key.ToString();
            string StrPodId = flowerData.flowerDatas[i].podid.ToString();
            int intMandId = flowerData.flowerDatas[i].mandrakeid;
            int intRareId = flowerData.flowerDatas[i].rare;
            int intSeedType = flowerData.flowerDatas[i].seedtype;
            int intEndtimeScalar = flowerData.flowerDatas[i].endtime_scalar;
            string StrOriginEndtimeScalar = flowerData.flowerDatas[i].endtime_scalar_origin.ToString();
            int intRestTime = flowerData.flowerDatas[i].resttime;

            // The stored time is the current local time minus resttime seconds: with resttime 120,
            // it is two minutes before now.
            System.DateTime setTimeEnd = System.DateTime.Now.AddSeconds(intRestTime * -1);
            // The time is saved as DateTime.ToString(), so it uses the device's current culture
            // format.
            msystem.ChangeFlowerTime(StrPodKey, StrPodId, setTimeEnd.ToString(), intEndtimeScalar, intMandId, intRareId, intSeedType, StrOriginEndtimeScalar);
            
            // Each flower reloads from the values just saved, which is why the save comes before
            // LoadFlower in every iteration.
            get_flower_list[i].GetComponent<Garden_Flower>().LoadFlower();
        }
        
        PublicManager.m_MainController.CloseLoading();
    }
    
    /// <summary>
    /// Fetches cool-time data as XML through the GET-form requester, a different requester from the
    /// structured one used for flowers.
    /// </summary>
    public void SyncCooltimeData() {
        Debug.Log("SyncCooltimeData");
        PublicManager.m_MainController.ShowLoading();

        string url = Memory.Instance.serverUrl + "/ajax_GetCooltimeData_v2.aspx";
        Dictionary<string, string> Params = new Dictionary<string, string>();
        Params.Add("UUID", Memory.Instance.uuid);
        Params.Add("user_key", Memory.Instance.userkey);
        HttpRequester httpRequester = PublicManager.m_HttpRequesterGet;
        httpRequester.Request_Form(url, Params, LoadCooltimeData, new HttpRequester.delegate_ErrorHandler(Fail_ReStart_NoneResult));
    }
    
    void LoadCooltimeData(XmlDocument xmldata) {
        // Every row element in the document is processed. Each row must carry the four attributes
        // read below, since GetNamedItem returns null for a missing one and reading .Value then
        // throws.
        XmlNodeList List = xmldata.SelectNodes("//row");
        for (int i = 0; i < List.Count; i++) {
            string Id = List.Item(i).Attributes.GetNamedItem("id").Value;
            string OrginEndTimeScalar = List.Item(i).Attributes.GetNamedItem("endtime_scalar_origin").Value;
            string ResttimeScalar = List.Item(i).Attributes.GetNamedItem("resttime_scalar").Value;
            string StrItemIdx = List.Item(i).Attributes.GetNamedItem("item_id").Value;
            // Only the id is converted to an int; the other three values are passed on as the raw
            // attribute strings.
            msystem.SaveCoolTimeFromServer(Id.ToInt(), ResttimeScalar, OrginEndTimeScalar, StrItemIdx);
        }

        PublicManager.m_MainController.CloseLoading();
        // After all rows are saved, loading is hidden and an alert with text 105 and title text 3
        // (type 0, no key) confirms completion.
        PublicManager.m_MainController.Alert(msystem.TextLoad(105), msystem.TextLoad(3), 0, string.Empty);
    }

    // Day-Night
    public void CheckDayNight() {
        // Sends no parameters; success goes to SetDayNight, failure to Fail_Connect.
        string url = Memory.Instance.serverUrl + "/ajax_GetServerTime.aspx";
        Dictionary<string, string> Params = new Dictionary<string, string>();
        HttpRequester_ForStructure httpRequester_ForStructure = PublicManager.m_HttpRequester;
        httpRequester_ForStructure.Request_For_Structured<GetServerTimeResult>(url, Params, SetDayNight, new HttpRequester_ForStructure.Response_Error_Function(Fail_Connect));
    }

    void SetDayNight(GetServerTimeResult result) {
        // Only the hour of the server time is kept; the background change is requested after it is
        // stored.
        Memory.Instance.SeverTimeHour = result.server_datetime.Hour;
        GameObject.Find("Garden_MainBg").GetComponent<Garden_Background>().ChangeBackground();
    }

    public void CheckMandrakeCount() {
        // Besides the identity fields, the counts are sent only when they differ from the last
        // values the server accepted. For example, with LastSentMandrakeCount 10 and a current
        // count of 12, cnt_Mandrake=12 is added; at 10 it is left out.
        string url = Memory.Instance.serverUrl + "/ajax_GetUserProperties_v2.aspx";
        Dictionary<string, string> Params = new Dictionary<string, string>();
        Params.Add("uuid", Memory.Instance.uuid);
        Params.Add("user_key", Memory.Instance.userkey);
        int int_allMand = msystem.GetAllMandrakeCount();
        if (Memory.Instance.LastSentMandrakeCount != int_allMand) {
            Params.Add("cnt_Mandrake", int_allMand.ToString());
        }

        int int_allIllust = msystem.GetIllustHaveCount();
        if (Memory.Instance.LastSentIllustCount != int_allIllust) {
            Params.Add("cnt_Illust", int_allIllust.ToString());
        }

        HttpRequester httpRequester = PublicManager.m_HttpRequesterGet;
        httpRequester.Request_Form(url, Params, GetUserData, new HttpRequester.delegate_ErrorHandler(Fail_Connect_DailyReward));
    }
    
    void GetUserData(XmlDocument xmldata) {
        // The "last sent" values are updated only on success and are recounted at response time,
        // so a failed request leaves them unchanged and the next call sends the counts again.
        Memory.Instance.LastSentMandrakeCount = msystem.GetAllMandrakeCount();
        Memory.Instance.LastSentIllustCount = msystem.GetIllustHaveCount();

        // The Dorong object is looked up by name only when the feature is enabled, so a scene
        // without it works while the setting is "0".
        if (UseDorong) {
            GameObject.Find("Garden_Dorongi_v2").GetComponent<Garden_Dorong_v2>().ShowDorong();
        }
        
        // Continues the chain; the login-reward check starts only after user properties succeed,
        // and on failure Fail_Connect_DailyReward is called instead.
        CheckDailyLoginEventState();
    }
    
    void CheckDailyLoginEventState() {
        string url = Memory.Instance.serverUrl + "/ajax_GetLoginRewardState.aspx";
        Dictionary<string, string> Params = new Dictionary<string, string>();
        Params.Add("uuid", Memory.Instance.uuid);
        Params.Add("user_key", Memory.Instance.userkey);
        HttpRequester_ForStructure httpRequester_ForStructure = PublicManager.m_HttpRequester;
        httpRequester_ForStructure.Request_For_Structured<LoginRewardState>(url, Params, ResultDailyLoginEventState, new HttpRequester_ForStructure.Response_Error_Function(Fail_Connect_DailyReward2));
    }

    void ResultDailyLoginEventState(LoginRewardState result) {
        // Memory is updated only when result is 0; any other code keeps the previous DRewardRecv
        // and DDayCount.
        if (result.result == 0) {
            // Recv-Reward...
            if (result.leftNextLoginRewardSecond > 0) {
                // Time left until the next reward means it is not yet available: 3600 seconds
                // gives 1, while 0 or less gives 0.
                Memory.Instance.DRewardRecv = 1;
            }
            else {
                Memory.Instance.DRewardRecv = 0;
            }
            // Recv-Day...
            Memory.Instance.DDayCount = result.nextLoginRewardDay;
        }

        // A value of 0 means a reward can be claimed: the treasure reset flag is raised and the
        // reward list is fetched. Otherwise the chain ends here and no panel opens.
        if (Memory.Instance.DRewardRecv == 0) {
            Memory.Instance.ResetTreasureMandrake = true;

            string url = Memory.Instance.serverUrl + "/ajax_GetLoginRewardInfoList.aspx";
            Dictionary<string, string> Params = new Dictionary<string, string>();
            Params.Add("uuid", Memory.Instance.uuid);
            Params.Add("user_key", Memory.Instance.userkey);
            HttpRequester_ForStructure httpRequester_ForStructure = PublicManager.m_HttpRequester;
            httpRequester_ForStructure.Request_For_Structured<LoginRewardInfoList>(url, Params, ResultGetDailyRewardList, new HttpRequester_ForStructure.Response_Error_Function(Fail_Connect_DailyReward2));
        }
    }

    /// <summary>
    /// The dictionary is rebuilt on every successful response and keyed by the 0-based list
    /// position, not the day. Each value maps "day", "item_id", "item_type" and "item_count" to
    /// strings.
    /// </summary>
    void ResultGetDailyRewardList(LoginRewardInfoList result) {
        if (result.result == 0) {
            Memory.Instance.DailyRewardResult = new Dictionary<int, Dictionary<string, string>>();
            for (int i = 0; i < result.loginRewardList.Count; i++) {
                Dictionary<string, string> AssetItem = new Dictionary<string, string>();
                AssetItem.Add("day", result.loginRewardList[i].loginDay.ToString());
                AssetItem.Add("item_id", result.loginRewardList[i].itemID.ToString());
                AssetItem.Add("item_type", result.loginRewardList[i].itemType.ToString());
                AssetItem.Add("item_count", result.loginRewardList[i].itemCount.ToString());
                Memory.Instance.DailyRewardResult.Add(i, AssetItem);
            }
        }
        
        // The panel is offered even when result is not 0, in which case the previous
        // DailyRewardResult is passed on.
        ShowDailyPanel();
    }
    
    /// <summary>
    /// Opens only while DRewardRecv is 0; every call creates a new panel and overwrites
    /// _get_DailyRewardPanel.
    /// </summary>
    void ShowDailyPanel() {
        if (Memory.Instance.DRewardRecv == 0) {
            _get_DailyRewardPanel = Instantiate(obj_DailyRewardPanel, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
            _get_DailyRewardPanel.GetComponent<daily_reward_main>().StartWindow(Memory.Instance.DailyRewardResult);
        }
    }

    /// <summary>
    /// The only place the daily panel is destroyed, since CloseAllWin does not include it.
    /// </summary>
    public void Close_DailyReward() {
        if (_get_DailyRewardPanel != null) {
            Destroy(_get_DailyRewardPanel);
        }
    }

    //-----------------------------------------------------------------------//
    //-----------------------------------------------------------------------//
    /// <summary>
    /// Garden Tamhum
    /// </summary>

    public void CheckGardenTamhum() {
        // Delegates to the component found in Start, so this must not be called before Start has
        // run.
        m_TamhumCheck.ShowWindow();
    }

    /// <summary>
    /// Pots 1 to 5 are found by the names "Pot{i}" and "Pot{i}_buy". They are hidden by zero scale
    /// rather than deactivation, which keeps them findable by GameObject.Find on later calls.
    /// </summary>
    public void Show_PotInfo() {
        for (int i = 1; i <= 5; i++) {
            GameObject pot_obj = GameObject.Find(string.Format("Pot{0}", i)).gameObject;
            GameObject pot_obj_Buy = GameObject.Find(string.Format("Pot{0}_buy", i)).gameObject;
            // A pot is usable only when its "pot{i}_system_open" setting is exactly "1"; otherwise
            // both the pot and its buy button are scaled to zero.
            if (msystem.SettingLoad(string.Format("pot{0}_system_open", i)) == "1") {
                pot_obj.GetComponent<Garden_Pot>().StartCheck();
                // A stored cool time for Memory.Instance.pot_id[i] means the pot is owned, so the
                // pot is shown and the buy button hidden. Without one, the buy button is shown
                // with text 48 formatted with the pot number. pot_id must be indexable with 1
                // through 5.
                if (msystem.LoadCoolTime(Memory.Instance.pot_id[i]) != null) {
                    pot_obj.transform.localScale = new Vector3(1, 1, 1);
                    pot_obj_Buy.transform.localScale = new Vector3(0, 0, 0);
                }
                else {
                    pot_obj_Buy.transform.Find("PotBuy_Text").GetComponent<RPGTextMesh>().Text = string.Format(msystem.TextLoad(48), i);
                    pot_obj.transform.localScale = new Vector3(0, 0, 0);
                    pot_obj_Buy.transform.localScale = new Vector3(1, 1, 1);
                }

                // Four flowers are added for every open pot, even when only its buy button is
                // visible, so list positions stay fixed per open pot.
                for (int f_cnt = 1; f_cnt <= 4; f_cnt++) {
                    get_flower_list.Add(pot_obj.transform.Find(string.Format("Flower{0}", f_cnt)).gameObject);
                }
            }
            else {
                pot_obj.transform.localScale = new Vector3(0, 0, 0);
                pot_obj_Buy.transform.localScale = new Vector3(0, 0, 0);
            }
        }

        // The parent "Garden_Pot" is scaled to full size only after every child pot has been set.
        GameObject.Find("Garden_Pot").gameObject.transform.localScale = new Vector3(1, 1, 1);
    }

    //-----------------------------------------------------------------------//
    //-----------------------------------------------------------------------//
    /// <summary>
    /// Change Pass //
    /// </summary>
    public void Open_ChangePass(string a_question) {
        // The panel is held only in a local variable, so CloseAllWin cannot reach it.
        GameObject changePassPanel = Instantiate(obj_ChangePass_Panel, new Vector3(0, 0f, 50), Quaternion.identity) as GameObject;
        changePassPanel.GetComponent<Menu_ChangePass>().ShowWindow(a_question);
    }

    //-----------------------------------------------------------------------//
    //-----------------------------------------------------------------------//
    /// <summary>
    /// Combine Moudle...
    /// </summary>    
    public void Open_Combine_Main() {
        // Any existing combine panel is destroyed first, so at most one is tracked at a time.
        if (_get_Combine_Panel != null) {
            Destroy(_get_Combine_Panel);
        }

        _get_Combine_Panel = Instantiate(obj_Combine_Panel, new Vector3(0, 0f, 200), Quaternion.identity) as GameObject;
        _get_Combine_Panel.GetComponent<combine_main>().ShowCombineMain();
    }
    //------------------------------------------------------------
    public void Open_Combine_Info(string item_id) {
        // Combine info and inventory share layer 1 at z 150; opening one replaces the other in the
        // slot.
        Memory.Instance.UI_Layer_1 = Instantiate(obj_Combine_Info, new Vector3(0f, 0f, 150), Quaternion.identity) as GameObject;
        Memory.Instance.UI_Layer_1.GetComponent<combine_info>().ShowCombineInfo(item_id);
    }
    //------------------------------------------------------------
    public void Open_Combine_Inven() {
        Memory.Instance.UI_Layer_1 = Instantiate(obj_Combine_Inven, new Vector3(0f, 0f, 150), Quaternion.identity) as GameObject;
        Memory.Instance.UI_Layer_1.GetComponent<combine_inven>().ShowMaterialInven();
    }
    //------------------------------------------------------------
    public void Open_Material_Combine(string material_id) {
        // Material combine and sell share layer 2 at z 0.
        Memory.Instance.UI_Layer_2 = Instantiate(obj_Meterial_Combine, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
        Memory.Instance.UI_Layer_2.GetComponent<combine_mate_combine>().ShowMaterialCombine(material_id);
    }

    public void Open_Material_Sell(string material_id) {
        Memory.Instance.UI_Layer_2 = Instantiate(obj_Meterial_Sell, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
        Memory.Instance.UI_Layer_2.GetComponent<combine_mate_sell>().ShowMaterialSell(material_id);
    }

    //-----------------------------------------------------------------------//
    //-----------------------------------------------------------------------//
    /// <summary>
    /// Tamhum
    /// </summary>    
    public void Open_Tamhum_Main() {
        // Tracked privately so CloseAllWin can destroy it and decide whether to close the Gogo
        // window as well.
        _get_Tamhum_Main = Instantiate(obj_Tamhum_Main, new Vector3(0f, 0f, 200), Quaternion.identity) as GameObject;
        _get_Tamhum_Main.GetComponent<Tamhum_Main>().ShowWindow();
    }

    public void Open_Tamhum_List(string area_id) {
        // The list takes layer 1 at z 70, in front of the main panel at z 200.
        Memory.Instance.UI_Layer_1 = Instantiate(obj_Tamhum_List, new Vector3(0f, 0f, 70), Quaternion.identity) as GameObject;
        Memory.Instance.UI_Layer_1.GetComponent<Tamhum_List>().ShowWindow(area_id);
    }

    public void Open_Tamhum_Gogo(GetRunningExploreResult result) {
        // The handle is kept so CloseAllWin can call CloseWin on it and resume the main BGM.
        _get_Tamhum_Gogo = Instantiate(obj_Tamhum_Gogo, new Vector3(0f, 0f, 150), Quaternion.identity) as GameObject;
        _get_Tamhum_Gogo.GetComponent<Tamhum_Gogo>().ShowWindow(result);
    }

    // Garden_Tamhum
    
    public void Open_Tamhum_Goguma() {
        // Shares layer 1 at z 70 with the Tamhum list.
        Memory.Instance.UI_Layer_1 = Instantiate(obj_Tamhum_Goguma, new Vector3(0f, 0f, 70), Quaternion.identity) as GameObject;
        Memory.Instance.UI_Layer_1.GetComponent<Tamhum_goguma_main>().ShowWindow();
    }

    public void Open_Tamhum_Goguma_Result(List<Dictionary<string, string>> a_result, int select_id, int move_count_max, List<string> temp_box_layer, List<string> temp_box_info, List<Dictionary<string, string>> EquipSkill_Box) {
        // Tracked privately so CloseAllWin can unload its asset before destroying it; all six
        // arguments are passed straight to ShowWindow.
        _get_Tamhum_Goguma_result = Instantiate(obj_Tamhum_Goguma_result, new Vector3(0f, 0f, 50), Quaternion.identity) as GameObject;
        _get_Tamhum_Goguma_result.GetComponent<Tamhum_goguma_result>().ShowWindow(a_result, select_id, move_count_max, temp_box_layer, temp_box_info, EquipSkill_Box);
    }

    //-----------------------------------------------------------------------//
    //-----------------------------------------------------------------------//
    /// <summary>
    /// Account
    /// </summary>    

    public void Open_RegistAccount() {
        // The account panel is told it was opened from "menu".
        Memory.Instance.UI_Layer_2 = Instantiate(obj_RegistAccount, new Vector3(0f, 0f, 50), Quaternion.identity) as GameObject;
        Memory.Instance.UI_Layer_2.GetComponent<Account_Main>().ShowWindow("menu");
    }

    //-----------------------------------------------------------------------//
    //-----------------------------------------------------------------------//
    /// <summary>
    /// Collectioni Book
    /// </summary>
    public void Open_CollectionBook_Mand(string a_cate = "1", GameObject return_obj = null, string send_msg = null) {
        // Loading is shown here but not hidden by this method.
        PublicManager.m_MainController.ShowLoading();
        Memory.Instance.UI_Layer_2 = Instantiate(obj_CollectionBoolMand, new Vector3(0f, 0f, 50), Quaternion.identity) as GameObject;
        Memory.Instance.UI_Layer_2.GetComponent<CollectionBook_Mandrake>().ShowCollectionList_Mandrake(a_cate, return_obj, send_msg);
    }

    public void Open_CollectionBook_Illust(GameObject return_obj = null, string send_msg = null) {
        // Illust
        Memory.Instance.UI_Layer_2 = Instantiate(obj_CollectionBoolIllust, new Vector3(0f, 0f, 50), Quaternion.identity) as GameObject;
        // Layer 2 at z 50, the same slot and depth as the mandrake and story books, so opening one
        // book replaces the others in the slot.
        Memory.Instance.UI_Layer_2.GetComponent<CollectionBook_Illust>().ShowCollectionList_Illust(return_obj, send_msg);
    }

    public void Open_CollectionBook_Story(string a_cate) {
        Memory.Instance.UI_Layer_2 = Instantiate(obj_CollectionBoolStory, new Vector3(0f, 0f, 50), Quaternion.identity) as GameObject;
        // Only the category is passed, with no return object or message.
        Memory.Instance.UI_Layer_2.GetComponent<CollectionBook_Story>().ShowCollectionList_Story(a_cate);
    }

    public void Open_CollectionReward_Panel(string a_cate = "0") {
        // Default category "0"; the reward panel goes into layer 1, behind nothing else in this
        // class at z 50.
        Memory.Instance.UI_Layer_1 = Instantiate(obj_CollectionReward, new Vector3(0f, 0f, 50), Quaternion.identity) as GameObject;
        Memory.Instance.UI_Layer_1.GetComponent<CollectionReward_Panel>().ShowCollectionReward(a_cate);
    }

    /// <summary>
    /// mandrake_type 2 selects the mix prefab and any other value the regular one. Both are placed
    /// in layer 3 and must carry a mandrakeDetail component.
    /// </summary>
    public void Open_DetailMandrakePanel(int mandrake_type, int mandrake_id) {
        // 2: mix...
        if (mandrake_type == 2) {
            Memory.Instance.UI_Layer_3 = Instantiate(obj_DetailMandrakeMixPanel, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
        }
        else {
            Memory.Instance.UI_Layer_3 = Instantiate(obj_DetailMandrakePanel, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
        }

        Memory.Instance.UI_Layer_3.GetComponent<mandrakeDetail>().ViewMandrakeStart(mandrake_type, mandrake_id);
    }
    public void Open_DetailIllustPanel(string item_id, bool illust_first = false) {
        // The illustration detail also goes into layer 3 and replaces a mandrake detail held
        // there.
        Memory.Instance.UI_Layer_3 = Instantiate(obj_DetailIllustPanel, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
        Memory.Instance.UI_Layer_3.GetComponent<illustscene>().IllustViewStart(item_id, illust_first);
    }

    //-----------------------------------------------------------------------//
    //-----------------------------------------------------------------------//
    /// <summary>
    /// Story
    /// </summary>
    public void Open_StoryPanel(int item_id, int after_illust_id = 0, bool illust_first = false) {         
        // Placed at z -11, in front of most panels here; CloseAllWin does not destroy it.
        _get_StoryPanel = Instantiate(obj_StoryPanel, new Vector3(0f, 0f, -11f), Quaternion.identity) as GameObject;
        _get_StoryPanel.GetComponent<Story_Panel>().ShowStory(item_id, after_illust_id, illust_first);
    }

    //-----------------------------------------------------------------------//
    //-----------------------------------------------------------------------//
    /// <summary>
    /// Friend
    /// </summary>

    public void Open_FriendRequest_Panel() {
        // Request, find and edit panels share layer 1 at z 150.
        Memory.Instance.UI_Layer_1 = Instantiate(obj_FriendRequestPanel, new Vector3(0f, 0f, 150f), Quaternion.identity) as GameObject;
        Memory.Instance.UI_Layer_1.GetComponent<Friend_Request>().ShowRequestFriend();
    }

    public void Open_FriendFind_Panel() {
        Memory.Instance.UI_Layer_1 = Instantiate(obj_FriendFindPanel, new Vector3(0f, 0f, 150f), Quaternion.identity) as GameObject;
        Memory.Instance.UI_Layer_1.GetComponent<Friend_Find>().ShowFindFriend();
    }

    public void Open_FriendEdit_Panel() {
        Memory.Instance.UI_Layer_1 = Instantiate(obj_FriendEditPanel, new Vector3(0f, 0f, 150f), Quaternion.identity) as GameObject;
        Memory.Instance.UI_Layer_1.GetComponent<Friend_Edit>().ShowWindow();
    }

    public void Open_Friend_Panel() {
        // Tracked privately at z 200 so CloseAllWin can destroy it.
        _get_FriendPanel = Instantiate(obj_FriendPanel, new Vector3(0f, 0f, 200f), Quaternion.identity) as GameObject;
        _get_FriendPanel.GetComponent<Friend_GetList>().ShowList();
    }

    //-----------------------------------------------------------------------//
    //-----------------------------------------------------------------------//
    /// <summary>
    /// House
    /// </summary>
    public void Open_HouseInfo(GameObject a_toggle, string group_id) {
        // Instantiated only when no live instance exists; otherwise the same panel is reused and
        // refreshed with the new toggle and group.
        if (_get_HouseInfo == null) {
            _get_HouseInfo = Instantiate(obj_HouseInfo, new Vector3(0f, 576f, 200f), Quaternion.identity) as GameObject;
        }

        _get_HouseInfo.GetComponent<House_Info>().ShowHouseInfo(a_toggle, group_id);
    }

    public void Open_HouseInfoMix(GameObject a_toggle, string mix_id) {
        // Shares _get_HouseInfo with Open_HouseInfo, so whichever prefab was created first is
        // reused by both methods until it is destroyed.
        if (_get_HouseInfo == null) {
            _get_HouseInfo = Instantiate(obj_HouseInfoMix, new Vector3(0f, 576f, 200f), Quaternion.identity) as GameObject;
        }

        _get_HouseInfo.GetComponent<House_Info_Mix>().ShowHouseInfoMix(a_toggle, mix_id);
    }

    public void Open_House_Main() {
        // Tracked privately at z 300, behind the other panels.
        _get_HouseMain = Instantiate(obj_HouseMain, new Vector3(0f, 0f, 300f), Quaternion.identity) as GameObject;
        _get_HouseMain.GetComponent<House_Panel>().ShowHouse();
    }

    public void Open_House_Mix() {
        // Every window is closed before the mix house opens, so it starts alone.
        CloseAllWin();
        _get_HousePanelMix = Instantiate(obj_HousePanelMix, new Vector3(0f, 0f, 300f), Quaternion.identity) as GameObject;
        _get_HousePanelMix.GetComponent<House_Panel_Mix>().ShowHouse();
    }

    //-----------------------------------------------------------------------//
    //-----------------------------------------------------------------------//
    /// <summary>
    /// Shop Store
    /// </summary>
    public void Open_Shop_Store(int categori = 0) {
        // Instantiated copies get the suffix "(Clone)", so a store already open is found by name
        // and only switched to the new category.
        if (GameObject.Find("Shop_Store(Clone)")) {
            GameObject.Find("Shop_Store(Clone)").GetComponent<Shop_Store_Main>().ShowList(categori);
        }
        else {
            // A new store goes into layer 2 at z 30.
            Memory.Instance.UI_Layer_2 = Instantiate(obj_Shop_Store, new Vector3(0f, 0f, 30f), Quaternion.identity) as GameObject;
            Memory.Instance.UI_Layer_2.GetComponent<Shop_Store_Main>().ShowList(categori);
        }
    }

    // Mail-Box Moudle
    public void Open_Mail_List() {
        // Layer 1 at z 50.
        Memory.Instance.UI_Layer_1 = Instantiate(obj_MailPanel, new Vector3(0f, 0f, 50), Quaternion.identity) as GameObject;
        Memory.Instance.UI_Layer_1.GetComponent<mail_main>().ShowList();
    }
    //-----------------------------------------------------------------------//
    //-----------------------------------------------------------------------//

    // New Find...
    public void Open_NewFindItem(string item_type, string item_id, string get_count = "1") {
        // The panel is not tracked. The type "mail_mandrake" selects the mail view; every other
        // type uses the generic item view, and get_count defaults to "1".
        GameObject tObj = Instantiate(obj_NewFindMandPanel, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
        if (item_type == "mail_mandrake") {
            tObj.GetComponent<NewFind_Mandrake>().ShowMandrakeMail(item_type, item_id, get_count);
        }
        else {
            tObj.GetComponent<NewFind_Mandrake>().ShowGetItem(item_type, item_id, get_count);
        }
    }

    public void Open_NewFind(int item_type, int item_id, int type) {
        GameObject tObj = Instantiate(obj_NewFindMandPanel, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
        // item_type 2 selects the mix view; any other value selects the plain mandrake view.
        if (item_type == 2) {
            tObj.GetComponent<NewFind_Mandrake>().ShowMandrakeMix(item_type, item_id, type);
        }
        else {
            tObj.GetComponent<NewFind_Mandrake>().ShowMandrake(item_type, item_id, type);
        }
    }

    public void Open_Shop_PotList(int pot_id) {
        Memory.Instance.UI_Layer_1 = Instantiate(obj_Shop_PotList, new Vector3(0f, 0f, 150f), Quaternion.identity) as GameObject;
        // The second argument is always "0".
        Memory.Instance.UI_Layer_1.GetComponent<Shop_PotList_Main>().ShowWindow(pot_id, "0");
    }

    public void Open_Garden_PotInfo(int pot_id) {
        // Pot and flower info panels are placed at y 576 and tracked so CloseAllWin can release
        // event focus.
        _get_Garden_PotInfo = Instantiate(obj_Garden_PotInfo, new Vector3(0f, 576f, 200f), Quaternion.identity) as GameObject;
        _get_Garden_PotInfo.GetComponent<Garden_Pot_info>().ShowWindow(pot_id);
    }

    public void Open_Garden_PotChange(string a_pot_id, string a_pot_sprite) {
        // Pot list and background list share layer 1 at z 50.
        Memory.Instance.UI_Layer_1 = Instantiate(obj_Garden_Pot_List, new Vector3(0f, 0f, 50f), Quaternion.identity) as GameObject;
        Memory.Instance.UI_Layer_1.GetComponent<Garden_Pot_List>().ShowWin(a_pot_id, a_pot_sprite);
    }

    public void Open_GardenBG_Change() {
        Memory.Instance.UI_Layer_1 = Instantiate(obj_GardenBG_List, new Vector3(0f, 0f, 50f), Quaternion.identity) as GameObject;
        Memory.Instance.UI_Layer_1.GetComponent<GardenBG_List>().ShowWin();
    }

    public void Open_FlowerInfo(GameObject get_flower, int flower_id) {
        _get_FlowerInfo = Instantiate(obj_FlowerInfo, new Vector3(0f, 576f, 200f), Quaternion.identity) as GameObject;
        _get_FlowerInfo.GetComponent<Garden_Flower_info>().ShowFlowerInfo(get_flower, flower_id);
    }

    public void Open_Garden_ItemInfo(GameObject get_obj, int item_id) {
        // Item and Dorong info share layer 1 at z 200.
        Memory.Instance.UI_Layer_1 = Instantiate(obj_Garden_ItemInfo, new Vector3(0f, 0f, 200f), Quaternion.identity) as GameObject;
        Memory.Instance.UI_Layer_1.GetComponent<Garden_item_info>().ShowWindow(get_obj, item_id);
    }

    public void Open_Garden_DorongInfo(Garden_Dorong_v2 a_Dorong) {
        Memory.Instance.UI_Layer_1 = Instantiate(obj_Garden_DorongInfo_V2, new Vector3(0f, 0f, 200f), Quaternion.identity) as GameObject;
        Memory.Instance.UI_Layer_1.GetComponent<Garden_DorongInfo_v2>().ShowDorongInfo(a_Dorong);
    }

    public void Open_Menu_Panel() {
        // Tracked privately so CloseAllWin can destroy it.
        _get_Menu_Panel = Instantiate(obj_Menu_Panel, new Vector3(0f, 0f, 200f), Quaternion.identity) as GameObject;
        _get_Menu_Panel.GetComponent<Menu_Panel>().ShowMenu();
    }

    public void Open_InGameNotice() {
        // Tracked in _get_InGameNotice, which CloseAllWin does not destroy; ViewStart is called
        // with true.
        _get_InGameNotice = Instantiate(obj_InGameNotice, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
        _get_InGameNotice.GetComponent<title_notice>().ViewStart(true);
    }

    public void Open_GameOption() {
        // Options and help share layer 1 at z 50.
        Memory.Instance.UI_Layer_1 = Instantiate(obj_GameOption, new Vector3(0f, 0f, 50f), Quaternion.identity) as GameObject;
        Memory.Instance.UI_Layer_1.GetComponent<Menu_Config>().ShowConfig();
    }

    public void Open_GameHelp() {
        Memory.Instance.UI_Layer_1 = Instantiate(obj_GameHelp, new Vector3(0f, 0f, 50f), Quaternion.identity) as GameObject;
        Memory.Instance.UI_Layer_1.GetComponent<Menu_Help>().ShowHelp();
    }

    private string MyEscapeURL(string url) {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    public void Open_WhoMakedGame() {
        // Only instantiated, at z -60 in layer 1; no component method is called.
        Memory.Instance.UI_Layer_1 = Instantiate(obj_StaffInfo, new Vector3(0f, 0f, -60f), Quaternion.identity) as GameObject;
    }

    public void Open_FriendChangeBadge(object asset_clip) {
        // Badge and emoticon panels are untracked; the asset object is handed to ShowList
        // unchanged.
        GameObject tObj = Instantiate(obj_FriendChangeBadge, new Vector3(0f, 0f, 50f), Quaternion.identity) as GameObject;
        tObj.GetComponent<Friend_ChangeBadge>().ShowList(asset_clip);
    }

    public void Open_FriendChangeEmoticon(object asset_clip) {
        GameObject tObj = Instantiate(obj_FriendChangeEmoticon, new Vector3(0f, 0f, 50f), Quaternion.identity) as GameObject;
        tObj.GetComponent<Friend_ChangeEmoticon>().ShowList(asset_clip);
    }

    public void Open_ShopMoonBanGoo(int type, object asset_clip) {
        // Layer 1 at z 70; the type and asset are passed to InitMoonBanGoo unchanged.
        Memory.Instance.UI_Layer_1 = Instantiate(obj_MoonBanGoo, new Vector3(0f, 0f, 70f), Quaternion.identity) as GameObject;
        Memory.Instance.UI_Layer_1.GetComponent<Shop_Moonbangoo>().InitMoonBanGoo(type, asset_clip);
    }

    public void Open_GardenItem_Prev(string a_item_id, string a_item_name, int a_type = 0) {
        // Both branches use the same prefab in layer 2. A type of 0 previews a background, and any
        // other value previews a table.
        if (a_type == 0) {
            Memory.Instance.UI_Layer_2 = Instantiate(obj_GardenItem_Prev, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
            Memory.Instance.UI_Layer_2.GetComponent<GardenBG_Prev>().ShowPrevGardenBG(a_item_id, a_item_name);
        }
        else {
            Memory.Instance.UI_Layer_2 = Instantiate(obj_GardenItem_Prev, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
            Memory.Instance.UI_Layer_2.GetComponent<GardenBG_Prev>().ShowPrevGardenTable(a_item_id, a_item_name);
        }
    }

    // Open-SubStory //
    public void Open_SubStory(string a_sub_story_id, tk2dSpriteCollectionData a_mand_col) {
        // Layer 2 at z 0; the sprite collection is passed through for the sub-story.
        Memory.Instance.UI_Layer_2 = Instantiate(obj_SubStory, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
        Memory.Instance.UI_Layer_2.GetComponent<Story_SubStory>().ShowSubStory(a_sub_story_id, a_mand_col);
    }

    // Open-OfferWall //
    public void Open_SelectOfferwall() {
        // Only instantiated into layer 3; no component method is called.
        Memory.Instance.UI_Layer_3 = Instantiate(obj_SelectOfferwall, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
    }

    // Open-Friend-Invite... //
    public void Open_Friend_Invite_Panel() {
        // Layer 1 at z 50, so CloseAllWin will destroy it along with the other layer-1 panels.
        Memory.Instance.UI_Layer_1 = Instantiate(obj_FriendInvitePanel, new Vector3(0f, 0f, 50f), Quaternion.identity) as GameObject;
        Memory.Instance.UI_Layer_1.GetComponent<Friend_Invite>().ShowWindow();
    }
}
