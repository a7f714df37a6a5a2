/*
 * Builds the friend window through a chain of server requests and asset-bundle loads, each started
 * from the previous step's callback. ShowList trims the top menu and asks for the player's own
 * profile; that reply is stored in Memory and triggers the friend-list request, whose XML is kept
 * in loadXmlData. From it the avatar icon groups are collected and their bundles are loaded one at
 * a time into load_icon_col, then the badge animation bundle, and only then does ListSlot fill the
 * slots. The pending friend-request count is fetched last, and any explore-help rewards flagged
 * while filling slots are claimed before the loading overlay closes and the window opens.
 */
using System.Collections.Generic;
using System.Xml;
using Syderex.CodeExtensions;
using UnityEngine;
using UnityEngine.Assertions;

/// <summary>
/// Friend_getlist.
/// フレンド一覧の取得と表示
/// </summary>
public class Friend_GetList : MonoBehaviour
{
	#region EXPORT
	public GameObject Object_Friend_Grid;     // マンドレイクリストスロットを自動移動配置するオブジェクト
	public GameObject Object_Request_Badge;
	public tk2dTextMesh Object_Request_Count;
	public RPGTextMesh Object_Friend_Count;
	public RPGTextMesh Object_Water_Count;
  public tk2dBaseSprite Object_Btn_RemoveToggle;
	public GameObject Btn_PresentTake;
	public GameObject Btn_PresentGive;
  public UIGrid Object_MenuGrid;

  public GameObject Btn_MoonBanGoo;
  #endregion

  #region PRIVATE

  /// <summary>
  /// Friend-list reply kept from GetFriendList so CreateFriendList and ViewFriendList can reread
  /// it, including when delete mode rebuilds the list without a new request.
  /// </summary>
  private System.Xml.XmlDocument loadXmlData;
	/// <summary>
	/// When true, ListSlot hides the present buttons and shows each friend's delete button;
	/// ShowFriendList resets it to false on every fresh load.
	/// </summary>
	private bool Mode_delete = false;
	/// <summary>
	/// Pending friend requests from GetRequestCount; Button_1 opens the inbox only when this is
	/// above zero.
	/// </summary>
	private int requestCount = 0;
  /// <summary>
  /// Position in load_group_list of the next icon bundle to load. It is never reset, so a later
  /// CreateFriendList pass loads only groups added since the last pass and keeps the collections
  /// already in load_icon_col.
  /// </summary>
  private int load_group_index = 0;
  private int load_group_count = 0;
  /// <summary>
  /// Badge and emoticon animation library from icon_badge.unity3d, held as object and cast to
  /// tk2dSpriteAnimation where used; it is also handed to the shop and badge panels.
  /// </summary>
  private object Asset_EquipItem_clip;
  
  /// <summary>
  /// fuuids of friends flagged with is_explore_help_reward; only its count is read, to decide
  /// whether GetRequestCount claims the rewards.
  /// </summary>
  private List<string> SetTamhumPresent = new List<string>();
  /// <summary>
  /// Distinct icon groups, each either "mix" or a mandrake group number as text.
  /// </summary>
  private List<string> load_group_list = new List<string>();
  /// <summary>
  /// Icon sprite collections keyed by the same group strings; ListSlot looks avatars up here, so
  /// every group it asks for must have been loaded first.
  /// </summary>
  private Dictionary<string, tk2dSpriteCollectionData> load_icon_col = new Dictionary<string, tk2dSpriteCollectionData>();

  #endregion

  /// <summary>
  /// The overlay shown here is closed by GetRequestCount, TamhumPresentGetComplete or
  /// Fail_Connect_List at the end of the load chain.
  /// </summary>
  private void Awake()
  {
    PublicManager.m_MainController.ShowLoading();
  }

  /// <summary>
  /// FriendMenuListを表示
  /// </summary>
  public void ShowList()
  {
    //トップメニューを出す
    string moonGoo = string.Empty;
    // A setting value of "0" removes the Btn_MoonBanGoo button; review mode also removes both
    // present buttons.
    moonGoo = msystem.SettingLoad("friend_moonbangoo_open_android");
    int menu_count = Object_MenuGrid.transform.childCount;

    if (moonGoo == "0")
    {
      //ムーンバンググーは非表示
      Btn_MoonBanGoo.SetActive(false);
      menu_count -= 1;
    }
    if (Memory.Instance.ReviewMode)
    {
      Btn_PresentTake.SetActive(false);
      Btn_PresentGive.SetActive(false);
      menu_count -= 2;
    }
    Object_MenuGrid.repositionNow = true;
    // The grid is offset left by 58 for each visible button beyond the first; e.g. 6 buttons with
    // both removals leave 3, giving x = (3 - 1) * -58 = -116.
    this.Object_MenuGrid.transform.localPosition = new Vector3((menu_count - 1) * -58, 300, -30);
    
    // Starts the load chain; the window is not shown until it finishes.
    SetUserState();
  }

  private void CloseWin()
  {
    PublicManager.m_SoundController.PlaySE_ID(1);

    GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
  }

  /// <summary>
  /// メニューボタン押したとき
  /// </summary>
  /// <param name="a_btn"></param>
  private void TouchMenuBtn(GameObject a_btn)
  {
    PublicManager.m_SoundController.PlaySE_ID(2);

    // Buttons are told apart by GameObject name, so renaming a button in the scene disconnects it
    // here.
    switch (a_btn.name)
    {
      case "Button_0":
        //フレンド検索
        PublicControl.m_SceneControl.Open_FriendFind_Panel();
        break;
      case "Button_1":
        //フレンドリクエストーー＞受信箱開く
        if (requestCount <= 0) // 受信箱がないとき
        {
          PublicManager.m_MainController.Alert(msystem.TextLoad(133), msystem.TextLoad(3), 0, string.Empty);
        }
        else
        {
          PublicControl.m_SceneControl.Open_FriendRequest_Panel();
        }
        break;
      case "Button_2":
        // Delete mode only changes how slots are drawn, so the list is rebuilt from loadXmlData
        // without a new server request.
        tk2dBaseSprite btn_text = a_btn.GetComponent<tk2dBaseSprite>();

        //フレンド削除モードの切り替え
        if (!Mode_delete)
        {
          //削除モードへ
          Mode_delete = true;
          btn_text.SetSprite("UI_Btn_Menu_del_on");
        }
        else
        {
          //通常モードへ
          Mode_delete = false;
          btn_text.SetSprite("UI_Btn_Menu_del_off");
        }

        // ListSlot counts pending presents into WaterGetCount as it redraws, so the count must
        // start at zero before the rebuild or the Button_4 check would see it doubled.
        Memory.Instance.WaterGetCount = 0;
        CreateFriendList();
        break;
      case "Button_3":
        //プレゼントをまとめて贈る
        GetComponent<Friend_Present>().PresentSendAll();
        break;
      // Taking all presents is refused when pending presents plus water already held would exceed
      // the limit; e.g. limit 10, 8 held and 3 pending gives 11 > 10, so the alert is shown
      // instead.
      case "Button_4":
        //プレゼントをまとめて受け取る
        //水ボトルの容量チェック
        if (Memory.Instance.WaterGetCount + msystem.GetItemHaveCount(Memory.Instance.WateringPotSlotID) > msystem.SettingLoad("water_limit_from_friend").ToInt())
        {
          PublicManager.m_MainController.Alert(msystem.TextLoad(145), msystem.TextLoad(3), 0, string.Empty);
        }
        else
        {
          GetComponent<Friend_Present>().PresentTakeAll();
        }
        break;
      // Passes the badge animation library, which is null until GetComplete_EquilItem has run.
      case "Button_5":
        //ムーンバンググー
        PublicControl.m_SceneControl.Open_ShopMoonBanGoo(0, Asset_EquipItem_clip);
        break;
    }
  }

  private void SetUserState()
  {
    // Sends the current mandrake and illustration counts with the request; the reply goes to
    // GetUserData, a failure to Fail_Connect_List.
    string url = Memory.Instance.serverUrl + "/ajax_GetUserProperties_v2.aspx";

    Dictionary<string, string> param_data = new Dictionary<string, string>();
    param_data.Add("uuid", Memory.Instance.uuid);
    param_data.Add("user_key", Memory.Instance.userkey);
    param_data.Add("cnt_Mandrake", msystem.GetAllMandrakeCount().ToString());
    param_data.Add("cnt_Illust", msystem.GetIllustHaveCount().ToString());

    PublicManager.m_HttpRequesterGet.Request_Form(url, param_data,
      GetUserData,
      Fail_Connect_List);
  }

  private void GetUserData(XmlDocument xmlUserData)
  {
    // Each field is read from the first match of its element anywhere in the reply; a missing
    // element makes Item(0) return null and the read throws.
    Memory.Instance.user_nick = xmlUserData.SelectNodes("//nickname").Item(0).InnerText;
    Memory.Instance.user_comment = xmlUserData.SelectNodes("//comment").Item(0).InnerText;
    Memory.Instance.user_avataid = xmlUserData.SelectNodes("//avata").Item(0).InnerText;
    Memory.Instance.user_illustid = xmlUserData.SelectNodes("//avataillust").Item(0).InnerText;
    Memory.Instance.user_cntmandrake = xmlUserData.SelectNodes("//cntmandrake").Item(0).InnerText;
    Memory.Instance.user_cntillust = xmlUserData.SelectNodes("//cntillust").Item(0).InnerText;
    Memory.Instance.user_Equip_slot_1_badge = xmlUserData.SelectNodes("//badge_slot_1").Item(0).InnerText;
    Memory.Instance.user_Equip_slot_2_emoti = xmlUserData.SelectNodes("//badge_slot_2").Item(0).InnerText;
    Memory.Instance.user_Equip_slot_3_pet = xmlUserData.SelectNodes("//badge_slot_3").Item(0).InnerText;

    // Avatar id "0" is treated as "1", the same mapping CreateFriendList and ListSlot apply, so
    // the icon table lookup and the loaded group agree.
    if (Memory.Instance.user_avataid == "0") Memory.Instance.user_avataid = "1";

    ShowFriendList();
  }

  /// <summary>
  /// フレンドリストを取得する
  /// </summary>
  public void ShowFriendList()
  {
    // Resets delete mode, its button sprite and the pending-present count before every fresh load,
    // since ListSlot recounts presents.
    Mode_delete = false;
    Memory.Instance.WaterGetCount = 0;
    Object_Btn_RemoveToggle.SetSprite("UI_Btn_Menu_del_off");

    string url = Memory.Instance.serverUrl + "/ajax_GetFriendList_v2.aspx";

    Dictionary<string, string> param = new Dictionary<string, string>();
    param.Add("uuid", Memory.Instance.uuid);
    param.Add("user_key", Memory.Instance.userkey);

    PublicManager.m_HttpRequesterGet.Request_Form(url, param,
      GetFriendList,
      Fail_Connect_List);
  }

  /// <summary>
  /// フレンド数もとる
  /// </summary>
  /// <param name="xmlFriendList"></param>
  private void GetFriendList(XmlDocument xmlFriendList)
  {
    loadXmlData = xmlFriendList;

    // Friend count and limit come from the reply and are shown as "count / max"; water shows items
    // held against the water_limit_from_friend setting.
    Memory.Instance.friendcount = System.Convert.ToInt32(loadXmlData.SelectNodes("//friend_count").Item(0).InnerText);
    Memory.Instance.friendMax = System.Convert.ToInt32(xmlFriendList.SelectNodes("//maxfriend_count").Item(0).InnerText);

    Object_Friend_Count.Text = string.Format("{0} / {1}", Memory.Instance.friendcount, Memory.Instance.friendMax);
    Object_Water_Count.Text = string.Format("{0} / {1}", msystem.GetItemHaveCount(Memory.Instance.WateringPotSlotID), msystem.SettingLoad("water_limit_from_friend"));
    
    CreateFriendList();
  }

  /// <summary>
  /// 読み込むアイコングループを集める
  /// </summary>
  private void CreateFriendList()
  {
    // The player's own avatar group is added first; a row with m_type "2" uses the shared "mix"
    // atlas, any other is resolved to its mandrake group.
    Dictionary<string, string> dictionary = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", Memory.Instance.user_avataid)[0];
		if (dictionary["m_type"] == "2")
		{
		  if(!load_group_list.Contains("mix")) load_group_list.Add("mix");
		}
		else
    {
      string tmp_group = msystem.GetMandrakeData(dictionary["m_type"], dictionary["m_id"])["group"];
		  if(!load_group_list.Contains(tmp_group)) load_group_list.Add(tmp_group);
		}
		
		XmlNodeList xmlNodeList = ((XmlNode) loadXmlData).SelectNodes("//friend");
		for (int i = 0; i < xmlNodeList.Count; i++)
		{
		  // Each friend's avatar goes through the same "0" to "1" mapping and group choice as
		  // ListSlot, so the group ListSlot later looks up is collected here.
		  string avata = ((XmlNamedNodeMap) xmlNodeList.Item(i).Attributes).GetNamedItem("friendavata").Value;
		  if (avata == "0") avata = "1";

		  Dictionary<string, string> tmp_dic = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", avata)[0];
		  string tmp_group_name = null;
		  if (tmp_dic["m_type"]=="2")
		  {
		    tmp_group_name = "mix";
		  }
		  else
		  {
        tmp_group_name = msystem.GetMandrakeData(tmp_dic["m_type"], tmp_dic["m_id"])["group"];
        
        // In review mode, groups above ReviewGroupLimit are replaced by group "1", matching the
        // substitute icon ListSlot uses for friends; the player's own avatar above is not
        // replaced, as ListSlot also leaves it.
        if (Memory.Instance.ReviewMode && tmp_group_name.ToInt() > Memory.Instance.ReviewGroupLimit)
        {
          //審査用の簡易バージョンで、それ以上の符号はだめ
          tmp_group_name = "1";
        }
      }

		  // Contains keeps each group once, so each bundle is fetched at most once.
		  if(!load_group_list.Contains(tmp_group_name)) load_group_list.Add(tmp_group_name);
		}

		// The count is fixed here; CheckFriendIconLoad and LoadFriendsIcon walk from
		// load_group_index up to it.
		load_group_count = load_group_list.Count;
		CheckFriendIconLoad();
  }
  
  /// <summary>
  /// アイコンのアセットバンドルを順に読み込む
  /// </summary>
  private void CheckFriendIconLoad()
  {
    // Loads one bundle at a time: LoadFriendsIcon advances the index and calls back here, so the
    // loop ends when the index reaches the count and the badge bundle is requested. Group "3", for
    // example, maps to icon_mand_group3.unity3d.
    if (load_group_index < load_group_count)
    {
      if(load_group_list[load_group_index]=="mix") PublicManager.m_AssetLoader.GetSingleAssetBundle("icon_mix.unity3d", LoadFriendsIcon);
      else PublicManager.m_AssetLoader.GetSingleAssetBundle("icon_mand_group"+load_group_list[load_group_index]+".unity3d", LoadFriendsIcon);
    }
    else
    {
      GetAssetBundle_EquipItem();
    }
  }

  private void LoadFriendsIcon(AssetBundle tmp_AssetBundle)
  {
    tk2dSpriteCollectionData tmp_tk2dSpriteCollectionData = null;
    // The atlas name follows the bundle name: "mix" gives atlas_icon_mix, and group "3" gives
    // atlas_icon_mand_group3.
    if (load_group_list[load_group_index] == "mix")
    {
      tmp_tk2dSpriteCollectionData = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_mix");
    }
    else
    {
      tmp_tk2dSpriteCollectionData = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_mand_group" + load_group_list[load_group_index]);
    }

    // Dictionary.Add throws on a repeated key, which the unique list and the never-reset index
    // avoid.
    load_icon_col.Add(load_group_list[load_group_index], tmp_tk2dSpriteCollectionData);
    
    // Unload(false) frees the bundle but keeps the loaded collection usable.
    tmp_AssetBundle.Unload(false);

    load_group_index ++;
    CheckFriendIconLoad();
  }

  /// <summary>
  /// アイテムアセットバンドルをとる
  /// </summary>
  private void GetAssetBundle_EquipItem()
  {
    //アイテムのアイコン読み込み
    Asset_EquipItem_clip = null;

    // The library is cleared before the request, so until the callback it is null for ListSlot and
    // the panels.
    PublicManager.m_AssetLoader.GetSingleAssetBundle("icon_badge.unity3d", GetComplete_EquilItem);
  }

  private void GetComplete_EquilItem(AssetBundle tmp_AssetBundle)
  {
    // The animation library is read before the bundle is unloaded; unloading with false leaves it
    // valid for the animators.
    Asset_EquipItem_clip = Memory.LoadAsset<tk2dSpriteAnimation>(tmp_AssetBundle, "clip");

    tmp_AssetBundle.Unload(false);

    //ビュー
    ViewFriendList();
  }

  /// <summary>
  /// フレンド一覧見せる
  /// </summary>
  public void ViewFriendList()
  {
    // The player's "0_user" child is filled first and passes the text "null" for login and present
    // fields, which makes ListSlot skip those parts; friend i - 1 in the XML then fills grid child
    // i.
    XmlNodeList xmlNodeList = loadXmlData.SelectNodes("//friend");

    //はじめにユーザー情報ごとつくっとく
    ListSlot(
      true,
      Object_Friend_Grid.transform.Find("0_user").gameObject,
      Memory.Instance.user_nick,
      Memory.Instance.user_comment,
      Memory.Instance.user_avataid,
      Memory.Instance.user_cntmandrake, Memory.Instance.user_cntillust,
      Memory.Instance.user_illustid,
      "null",	"null", "null",
      Memory.Instance.user_Equip_slot_1_badge,
      Memory.Instance.user_Equip_slot_2_emoti

    );

    // Rebuilt on every pass so each friend is counted once per list.
    SetTamhumPresent.Clear();
    // Children beyond the friend count are hidden, and friends beyond the children are not shown;
    // e.g. 31 children and 12 friends show children 1 to 12 and hide 13 to 30.
    for (int i = 1; i < Object_Friend_Grid.transform.childCount; i++)
    {
      GameObject mand_slot = Object_Friend_Grid.transform.GetChild(i).gameObject;

      if (i <= xmlNodeList.Count)
      {
        mand_slot.SetActive(true);

        //まず情報取り
        string fuuid = ((XmlNamedNodeMap)xmlNodeList.Item(i - 1).Attributes).GetNamedItem("fuuid").Value;
        string name = ((XmlNamedNodeMap)xmlNodeList.Item(i - 1).Attributes).GetNamedItem("friendname").Value;
        string comment = ((XmlNamedNodeMap)xmlNodeList.Item(i - 1).Attributes).GetNamedItem("comment").Value;
        string avata_id = ((XmlNamedNodeMap)xmlNodeList.Item(i - 1).Attributes).GetNamedItem("friendavata").Value;
        string illust_id = ((XmlNamedNodeMap)xmlNodeList.Item(i - 1).Attributes).GetNamedItem("avataillust").Value;

        string cntmandrake = ((XmlNamedNodeMap)xmlNodeList.Item(i - 1).Attributes).GetNamedItem("cntmandrake").Value;
        string cntillust = ((XmlNamedNodeMap)xmlNodeList.Item(i - 1).Attributes).GetNamedItem("cntillust").Value;

        string present_send = ((XmlNamedNodeMap)xmlNodeList.Item(i - 1).Attributes).GetNamedItem("didisendapresent").Value;
        string present_take = ((XmlNamedNodeMap)xmlNodeList.Item(i - 1).Attributes).GetNamedItem("istheremypresent").Value;
        string lastLogin = ((XmlNamedNodeMap)xmlNodeList.Item(i - 1).Attributes).GetNamedItem("logintime").Value;

        string badgeid_1 = ((XmlNamedNodeMap)xmlNodeList.Item(i - 1).Attributes).GetNamedItem("badge_slot_1").Value;
        string badgeid_2 = ((XmlNamedNodeMap)xmlNodeList.Item(i - 1).Attributes).GetNamedItem("badge_slot_2").Value;
        string badgeid_3 = ((XmlNamedNodeMap)xmlNodeList.Item(i - 1).Attributes).GetNamedItem("badge_slot_3").Value;


        string is_explore_help_reward = ((XmlNamedNodeMap)xmlNodeList.Item(i - 1).Attributes).GetNamedItem("is_explore_help_reward").Value;
        // Only friends with the flag "1" are added; the rewards are claimed later in one request,
        // not per friend.
        if(is_explore_help_reward=="1") SetTamhumPresent.Add(fuuid);
        ListSlot(
          false,
          mand_slot,
          name,
          comment,
          avata_id,
          cntmandrake, cntillust, illust_id,
          lastLogin,
          present_send, present_take, 
          badgeid_1,
          badgeid_2
        );

        // Friend_Slot keeps the key, avatar and illustration for later actions on that slot.
        mand_slot.GetComponent<Friend_Slot>().friend_key = fuuid;
        mand_slot.GetComponent<Friend_Slot>().friend_avata = avata_id;
        mand_slot.GetComponent<Friend_Slot>().friend_illust = illust_id;
      }
      else
      {
        mand_slot.SetActive(false);
      }

    }

    // Asks the grid to lay out its children again after slots were shown or hidden.
    Object_Friend_Grid.GetComponent<UIGrid>().repositionNow = true;

    // The request count comes last; its callback opens the window.
    ShowRequestFriendCount();
  }

  /// <summary>
  /// フレンドリストのスロット設定
  /// </summary>
  /// <param name="a_me"></param>
  /// <param name="Slot"></param>
  /// <param name="nickname"></param>
  /// <param name="comment"></param>
  /// <param name="avata_id"></param>
  /// <param name="cntmandrake"></param>
  /// <param name="cntillust"></param>
  /// <param name="illust_id"></param>
  /// <param name="lastLogin"></param>
  /// <param name="present_send"></param>
  /// <param name="present_take"></param>
  /// <param name="badge_id1"></param>
  /// <param name="badge_id2"></param>
  private void ListSlot(
    bool a_me, GameObject Slot, 
    string nickname, string comment, string avata_id,
    string cntmandrake, string cntillust, string illust_id, 
    string lastLogin, 
    string present_send, string present_take, 
    string badge_id1,
    string badge_id2
    )
  {
    // With the social item setting "0", the emoticon is forced to "0" and so hidden, while the
    // badge still shows.
    if (msystem.SettingLoad("social_item_system_android") == "0")
    {
      //バッジは使わせない
      badge_id2 = "0";
    }

    tk2dBaseSprite tmp_tk2dBaseSprite_user_avata = Slot.transform.Find("user_avata").GetComponent<tk2dBaseSprite>();

    // Names and comments arrive URL-escaped and are unescaped for display.
    Slot.transform.Find("user_name").GetComponent<RPGTextMesh>().Text = WWW.UnEscapeURL(nickname);
    Slot.transform.Find("user_comment").GetComponent<RPGTextMesh>().Text = WWW.UnEscapeURL(comment);

    Slot.transform.Find("user_mand_count").GetComponent<tk2dTextMesh>().text = cntmandrake;
    Slot.transform.Find("user_illust_count").GetComponent<tk2dTextMesh>().text = cntillust;

    //バッジは表示する
    if (a_me)
    {
      // On the player's own slot with the setting "1", an empty badge or emoticon slot plays
      // "0_add_button", which OpenBadgeItem answers with the selection panel.
      string tmp_only_item_view = msystem.SettingLoad("social_item_system_android");

      if (badge_id1 == "0" && tmp_only_item_view == "1")
      {
        Slot.transform.Find("user_effect").gameObject.SetActive(false);
        tk2dSpriteAnimator tmp_tk2dSpriteAnimator = Slot.transform.Find("user_badge").GetComponent<tk2dSpriteAnimator>();
        tmp_tk2dSpriteAnimator.gameObject.SetActive(true);

        tmp_tk2dSpriteAnimator.Library = Asset_EquipItem_clip as tk2dSpriteAnimation;
        tmp_tk2dSpriteAnimator.Play("0_add_button");
      }
      else
      {
        ShowBadgeIcon(Slot, badge_id1);
      }

      if (badge_id2 == "0" && tmp_only_item_view == "1")
      {
        tk2dSpriteAnimator tmp_tk2dSpriteAnimator = Slot.transform.Find("user_emoticon").GetComponent<tk2dSpriteAnimator>();
        tmp_tk2dSpriteAnimator.gameObject.SetActive(true);

        tmp_tk2dSpriteAnimator.Library = Asset_EquipItem_clip as tk2dSpriteAnimation;
        tmp_tk2dSpriteAnimator.Play("0_add_button");
        // ShowBadgeEmoticon shrinks this animator to 0.8, so the add button sets the scale back to
        // 1.
        tmp_tk2dSpriteAnimator.Sprite.scale = new Vector2(1, 1);

      }
      else
      {
        ShowBadgeEmoticon(Slot, badge_id2);
      }
    }
    else
    {
      ShowBadgeIcon(Slot, badge_id1);
      ShowBadgeEmoticon(Slot, badge_id2);
    }

    //アバターID
    if (avata_id == "0") avata_id = "1";
    // The icon table row decides which loaded collection to use; its group must already be a key
    // in load_icon_col or the indexer throws.
    Dictionary<string, string> tmp_tex = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", avata_id)[0];
    
    //テクスチャ読み込みを1個にまとめたので
    if (tmp_tex["type"] == "mand")
    {
      string tmp_group = msystem.GetMandrakeData(tmp_tex["m_type"], tmp_tex["m_id"])["group"];
      string tmp_icon = tmp_tex["icon"];
      
      // For friends only: in review mode, a group above the limit shows icon mandrake_n_1 from
      // group "1", the group CreateFriendList loaded for it.
      if (!a_me && Memory.Instance.ReviewMode && tmp_group.ToInt() > Memory.Instance.ReviewGroupLimit)
      {
        //自分のものは変更をだめ。それ以外は表示自身が安定しない時の対処
        //審査用の簡易バージョンで、それ以上の符号はだめ
        tmp_group = "1";
        tmp_icon = "mandrake_n_1";
      }

      tmp_tk2dBaseSprite_user_avata.SetSprite(load_icon_col[tmp_group], tmp_icon);
    }
    else if (tmp_tex["type"] == "mix")
    {
      tmp_tk2dBaseSprite_user_avata.SetSprite(load_icon_col["mix"], tmp_tex["icon"]);
    }
    
    // Each slot's illustration is loaded by its own Friend_Illust, which caches per id.
    Slot.transform.Find("user_illust").GetComponent<Friend_Illust>().LoadTextureIllustFriend(illust_id);

    //最終ログイン時間
    if (lastLogin != "null")
    {
      int tmp_goto_day = 0;
      // lastLogin is treated as minutes: dividing by 60 and 24 gives days, e.g. 3000 gives 2.08,
      // floored to 2. Under one day uses text 116, 1 to 7 days fill text 117 with the number, and
      // 8 or more show "7".
      var login_now = System.Convert.ToSingle(lastLogin);
      string str_login_text = string.Empty;

      //初ログインから・・・・「0日」とする
      tmp_goto_day = Mathf.FloorToInt(login_now / 60 / 24);
      if (tmp_goto_day < 1) str_login_text = msystem.TextLoad(116);
      else if (tmp_goto_day >= 1 && tmp_goto_day < 8) str_login_text = string.Format(msystem.TextLoad(117), tmp_goto_day);
      else str_login_text = string.Format(msystem.TextLoad(117), "7");

      Slot.transform.Find("user_time").GetComponent<RPGTextMesh>().Text = str_login_text;
    }

    // Only friend slots reach this part; the player's slot passes "null".
    if (present_send != "null")
    {
      GameObject Obj_present_send = Slot.transform.Find("present_send").gameObject;
      GameObject Obj_present_take = Slot.transform.Find("present_take").gameObject;

      //審査用
      if (Memory.Instance.ReviewMode)
      {
        Obj_present_send.SetActive(false);
        Obj_present_take.SetActive(false);
      } 
      else
      {
        tk2dBaseSprite tmp_tk2dBaseSprite = Obj_present_send.GetComponent<tk2dBaseSprite>();
        if (present_send == "0")
        {
          //プレゼント送信可能
          tmp_tk2dBaseSprite.SetSprite("UI_Btn_present_send");
          tmp_tk2dBaseSprite.GetComponent<BoxCollider2D>().size = new Vector2(70, 70);
        }
        else
        {
          //すでにプレゼントは送ってある
          tmp_tk2dBaseSprite.SetSprite("UI_Btn_present_sended");
          // The sprite stays visible but the collider is shrunk to zero so the button can no
          // longer be tapped.
          tmp_tk2dBaseSprite.GetComponent<BoxCollider2D>().size = new Vector2(0, 0);  //クリック判定最大化の文、0にしてしまう
        }
        // The send and take buttons give way to the delete button in delete mode.
        Obj_present_send.SetActive(!this.Mode_delete);

        //プレゼント受信可能
        if (present_take == "0")
        {
          Obj_present_take.SetActive(false);
        }
        else
        {
          // Each friend with a present waiting adds one to WaterGetCount, also in delete mode;
          // Button_4 compares this against the water limit.
          Memory.Instance.WaterGetCount++;
          Obj_present_take.SetActive(true);
          Obj_present_take.SetActive(!this.Mode_delete);
        }
      }
      //削除
      Slot.transform.Find("user_del").gameObject.SetActive(this.Mode_delete);
    }
  }
  /// <summary>
  /// バッジつける時
  /// </summary>
  /// <param name="Slot"></param>
  /// <param name="badge_id"></param>
  private void ShowBadgeIcon(GameObject Slot, string badge_id)
  {
    // Badge "0" hides both the badge and its effect.
    if (badge_id == "0")
    {
      Slot.transform.Find("user_badge").gameObject.SetActive(false);
      Slot.transform.Find("user_effect").gameObject.SetActive(false);
    }
    else
    {
      // The item's clip_name is played from the shared library; an effect_clip of "-" means no
      // effect animation.
      Dictionary<string, string> tmp_EqipData = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", badge_id)[0];
      tk2dSpriteAnimator tmp_tk2dSpriteAnimator = Slot.transform.Find("user_badge").GetComponent<tk2dSpriteAnimator>();
      tmp_tk2dSpriteAnimator.gameObject.SetActive(true);

      tmp_tk2dSpriteAnimator.Library = Asset_EquipItem_clip as tk2dSpriteAnimation;
      tmp_tk2dSpriteAnimator.Play(tmp_EqipData["clip_name"]);


      //エフェクトつけれるやつだけバッジエフェクトあり
      if (tmp_EqipData["effect_clip"] == "-")
      {
        Slot.transform.Find("user_effect").gameObject.SetActive(false);
      }
      else
      {
        tk2dSpriteAnimator tmp_tk2dSpriteAnimator_EF = Slot.transform.Find("user_effect").GetComponent<tk2dSpriteAnimator>();
        tmp_tk2dSpriteAnimator_EF.gameObject.SetActive(true);

        tmp_tk2dSpriteAnimator_EF.Library = Asset_EquipItem_clip as tk2dSpriteAnimation;
        tmp_tk2dSpriteAnimator_EF.Play(tmp_EqipData["effect_clip"]);

      }
    }
  }


  /// <summary>
  /// 表情アイテムつける時
  /// </summary>
  private void ShowBadgeEmoticon(GameObject Slot, string badge_id2)
  {
    if (badge_id2 == "0")
    {
      Slot.transform.Find("user_emoticon").gameObject.SetActive(false);
    }
    else
    {
      tk2dSpriteAnimator tmp_tk2dSpriteAnimator = Slot.transform.Find("user_emoticon").GetComponent<tk2dSpriteAnimator>();
      tmp_tk2dSpriteAnimator.gameObject.SetActive(true);

      tmp_tk2dSpriteAnimator.Library = Asset_EquipItem_clip as tk2dSpriteAnimation;

      Dictionary<string, string> tmp_EqipData = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", badge_id2)[0];
      tmp_tk2dSpriteAnimator.Play(tmp_EqipData["clip_name"]);
      // Emoticons play at 0.8 scale, which the add button in ListSlot undoes.
      tmp_tk2dSpriteAnimator.Sprite.scale = new Vector2(0.8f, 0.8f);
    }
  }

  /// <summary>
  /// フレンド申請数チェック・とりだし
  /// </summary>
  public void ShowRequestFriendCount()
  {
    // Only the first page is requested; its reply supplies the count.
    string url = Memory.Instance.serverUrl + "/ajax_GetRequestedFriendList.aspx";

    Dictionary<string, string> param = new Dictionary<string, string>();
    param.Add("uuid", Memory.Instance.uuid);
    param.Add("user_key", Memory.Instance.userkey);
    param.Add("CurrentPage", "1");

    PublicManager.m_HttpRequesterGet.Request_Form(url, param,
      GetRequestCount,
      Fail_Connect_List);
  }

  /// <summary>
  /// A failed list request closes the loading overlay and the window, and tells the user.
  /// </summary>
  private void Fail_Connect_List()
  {
    PublicManager.m_MainController.CloseLoading();
    PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
    CloseWin();
  }
	
	private void GetRequestCount(XmlDocument xmlData)
	{
		// The count is read by position: the document's second child, then that node's second
		// child; a reply with another layout would read the wrong node or throw.
		XmlNode xmlNode = xmlData.ChildNodes[1];
		requestCount = System.Convert.ToInt32((xmlNode.ChildNodes[1]).InnerText);

		if (requestCount > 0)
		{
			Object_Request_Badge.SetActive(true);
			Object_Request_Count.text = requestCount.ToString();
		}
		else
		{
			Object_Request_Badge.SetActive(false);
		}

    // When any friend had an explore-help reward, the overlay stays up until
    // TamhumPresentGetComplete; otherwise the window opens now.
    if (SetTamhumPresent.Count > 0)
    {
      TamhumPresentGet();
    }
    else
    {
      PublicManager.m_MainController.CloseLoading();

      GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }
	}

  private void TamhumPresentGet()
  {
    // One request claims all flagged rewards; the reply is parsed into
    // RecvHelpExploreRewardResult.
    string url = Memory.Instance.serverUrl + "/ajax_RecvHelpExploreReward.aspx";

    Dictionary<string, string> param = new Dictionary<string, string>();
    param.Add("uuid", Memory.Instance.uuid);
    param.Add("user_key", Memory.Instance.userkey);

    PublicManager.m_HttpRequester.Request_For_Structured<RecvHelpExploreRewardResult>(url, param,
      TamhumPresentGetComplete,
      Fail_Connect);
  }

  /// <summary>
  /// On failure the user may retry: the confirm calls TamhumPresentGet by name on this object, or
  /// ConfirmCancel, which does nothing.
  /// </summary>
  private void Fail_Connect(int result, string message)
  {
    PublicManager.m_MainController.Confirm(msystem.TextLoad(278), msystem.TextLoad(279),
        gameObject, "TamhumPresentGet", "ConfirmCancel", 0);
  }
  private void ConfirmCancel()
  {
    
  }

  private void TamhumPresentGetComplete(RecvHelpExploreRewardResult result)
  {
    // The window opens whatever the result; money is granted only when result is 0.
    PublicManager.m_MainController.CloseLoading();

    GetComponent<PlayMakerFSM>().Fsm.Event("show_win");

    // reward_money is added through ChangeUserData type 1, the top menu refreshes, and text 238
    // reports the reward count and amount.
    if (result.result == 0)
    {
      //エラーじゃないよ
      msystem.ChangeUserData(1, result.reward_money, true);
      FindObjectOfType<Menu_Top>().ShowUserInfo();
      string tmp_text_msg = string.Format(msystem.TextLoad(238), result.recv_reward_count, result.reward_money);
      PublicManager.m_MainController.MsgBox(tmp_text_msg, msystem.TextLoad(3), 0, string.Empty);
    }
  }

  /// <summary>
  /// バッジ開く
  /// </summary>
  /// <param name="a_btn"></param>
  public void OpenBadgeItem(GameObject a_btn)
  {
    // Badge selection opens only when the social item setting is "1"; the tapped object's name
    // picks the badge or emoticon panel.
    string tmp_only_item_view = msystem.SettingLoad("social_item_system_android");
    if (tmp_only_item_view == "1")
    { 
      PublicManager.m_SoundController.PlaySE_ID(2);

      switch (a_btn.name)
      {
        case "user_badge":
          //バッジ選択開く
          PublicControl.m_SceneControl.Open_FriendChangeBadge(Asset_EquipItem_clip);
          break;
        case "user_emoticon":
          PublicControl.m_SceneControl.Open_FriendChangeEmoticon(Asset_EquipItem_clip);
          break;
      }
    }
  }
}
