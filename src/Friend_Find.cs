/*
 * Fills a friend-finding window with either a server-recommended user list or a paged nickname
 * search. On open, the badge animation bundle loads first, then the server sends recommended
 * users, then one sprite-atlas bundle is loaded per avatar icon group those users need, and only
 * then are the list slots filled. Search follows a parallel chain with its own group queue and
 * index. Both chains share the load_icon_col cache, so an atlas loaded by either path is reused.
 * ShowFindFriend must run before any paging because it caches the page buttons that ShowPageInfo
 * toggles.
 */
using Syderex.CodeExtensions;
using OwlDataAssetComponent;using System.Collections;
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class Friend_Find : MonoBehaviour
{
    /// <summary>
    /// Queue of icon groups for the recommended path. Entries are only appended and
    /// load_group_index is never reset, so a later open resumes loading after the groups already
    /// fetched.
    /// </summary>
    private List<string> load_group_list = new List<string>();
    /// <summary>
    /// Atlas cache keyed by "mix" or a mandrake group number string. ListSlot indexes it directly,
    /// so every key a slot needs must be loaded before ShowUserList or ShowFindedUserList runs.
    /// </summary>
    private Dictionary<string, tk2dSpriteCollectionData> load_icon_col = new Dictionary<string, tk2dSpriteCollectionData>();
    public GameObject inputnickPanel;
    public RPGTextMesh InfoLabel;
    public GameObject PagePanel;
    public GameObject ListGrid;
    private string inputnickname;
    private int currentpage;
    private GameObject listpageNext;
    private GameObject listpagePrev;
    /// <summary>
    /// Root node of the recommended response; user entries start at its child 1.
    /// </summary>
    private XmlNode getXmlData;
    private int load_group_index;
    private int load_group_count;
    /// <summary>
    /// Total matches across all search pages, while getcount_page counts only the users on the
    /// current page.
    /// </summary>
    private int getcount_total;
    private int getcount_page;
    /// <summary>
    /// Root node of the search response; user entries start at its child 2.
    /// </summary>
    private XmlNode getXmlDataFinded;
    /// <summary>
    /// Index, count and queue for the search path, kept apart from the recommended path but checked
    /// against the same cache.
    /// </summary>
    private int load_group_index_add;
    private int load_group_count_add;
    private List<string> load_group_list_add = new List<string>();
    /// <summary>
    /// Holds the tk2dSpriteAnimation from the badge bundle as object; the badge methods cast it
    /// back when assigning it as a library.
    /// </summary>
    private object Asset_EquipItem_clip;

    private void CloseWin()
    {
        PublicManager.m_SoundController.PlaySE_ID(1);
        base.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }

    private void ResetBackbutton()
    {
        Memory.Instance.BackButton = false;
    }

    /// <summary>
    /// Entry point and reload point. It resets to page 1, hides the pager and starts the chain:
    /// badge bundle, then LoadRecommand, then GetRecommanded, then icon loads, then ShowUserList.
    /// </summary>
    public void ShowFindFriend()
    {
        InfoLabel.Text = msystem.TextLoad(128);
        currentpage = 1;
        listpageNext = PagePanel.transform.Find("friend_page_next").gameObject;
        listpagePrev = PagePanel.transform.Find("friend_page_prev").gameObject;
        PagePanel.SetActive(false);
        PublicManager.m_MainController.ShowLoading();
        GetAssetBundle_EquipItem();
    }

    private void LoadRecommand()
    {
        string url = Memory.Instance.serverUrl + "/ajax_GetRecommandedUsers.aspx";
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("UUID_Player", Memory.Instance.uuid);
        dictionary.Add("user_key", Memory.Instance.userkey);
        // Asks the server for five recommended users; ShowUserList fills at most as many slots as
        // ListGrid has children.
        dictionary.Add("count", "5");
        PublicManager.m_HttpRequesterGet.Request_Form(url, dictionary, new HttpRequester.delegate_RecProc(GetRecommanded), new HttpRequester.delegate_ErrorHandler(Fail_ConnectRecomand));
    }

    /// <summary>
    /// Unlike Fail_Connect, this handler also closes the window, because without the recommended
    /// list there is nothing to show.
    /// </summary>
    private void Fail_ConnectRecomand()
    {
        PublicManager.m_MainController.CloseLoading();
        PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
        CloseWin();
    }

    private void GetRecommanded(XmlDocument xmlData)
    {
        // Takes the document's second child as the response root; all later positional indexing
        // assumes this layout.
        getXmlData = xmlData.ChildNodes[1];
        XmlNodeList xmlNodeList = getXmlData.SelectNodes("//recommandeduser");
        for (int i = 0; i < xmlNodeList.Count; i++)
        {
            // Child 2 of each user is the avatar id, and "0" is treated as avatar 1, the same rule
            // ListSlot applies, so the group computed here matches the one looked up there.
            string text = xmlNodeList.Item(i).ChildNodes[2].InnerText;
            if (text == "0")
            {
                text = "1";
            }
            Dictionary<string, string> dictionary = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", text)[0];
            string text2 = null;
            // An m_type of "2" maps to the shared mix atlas. ListSlot chooses by the type column
            // instead, so the table must keep the two consistent for the cache key to exist.
            if (dictionary["m_type"] == "2")
            {
                text2 = "mix";
            }
            else
            {
                text2 = msystem.GetMandrakeData(dictionary["m_type"], dictionary["m_id"])["group"];
                // In review mode, groups above ReviewGroupLimit fall back to group 1; with a limit
                // of 3, group "5" becomes "1", matching the substitution ListSlot makes.
                if (Memory.Instance.ReviewMode && text2.ToInt() > Memory.Instance.ReviewGroupLimit)
                {
                    text2 = "1";
                }
            }
            // Skips groups already cached or already queued, so each bundle is requested once.
            if (!load_icon_col.ContainsKey(text2) && !load_group_list.Contains(text2))
            {
                Debug.Log("Add Group : " + text2);
                load_group_list.Add(text2);
            }
        }
        // The count covers every queued entry, including ones loaded earlier. For example, a first
        // open queues "1" and "mix" (index ends at 2), and a later open adding "3" sets the count
        // to 3, so only index 2 is fetched.
        load_group_count = load_group_list.Count;
        CheckFriendIconLoad();
    }

    /// <summary>
    /// Loads one bundle at a time: each completion goes to LoadFriendsIcon, which advances the
    /// index and calls back here, until the index reaches the count and the list is shown. An empty
    /// queue shows the list immediately.
    /// </summary>
    private void CheckFriendIconLoad()
    {
        if (load_group_index < load_group_count)
        {
            if (load_group_list[load_group_index] == "mix")
            {
                PublicManager.m_AssetLoader.GetSingleAssetBundle("icon_mix.unity3d", LoadFriendsIcon);
            }
            else
            {
                // Bundle and atlas names are built from the group; group "4" gives
                // icon_mand_group4.unity3d containing atlas_icon_mand_group4.
                PublicManager.m_AssetLoader.GetSingleAssetBundle($"icon_mand_group{load_group_list[load_group_index]}.unity3d", LoadFriendsIcon);
            }
        }
        else
        {
            ShowUserList();
        }
    }

    private void LoadFriendsIcon(AssetBundle tmp_AssetBundle)
    {
        tk2dSpriteCollectionData value = default(tk2dSpriteCollectionData);
        if (load_group_list[load_group_index] == "mix")
        {
            value = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_mix");
        }
        else
        {
            value = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, $"atlas_icon_mand_group{load_group_list[load_group_index]}");
        }
        load_icon_col.Add(load_group_list[load_group_index], value);
        // Unloading with false releases the bundle but keeps the loaded atlas alive for the cache.
        tmp_AssetBundle.Unload(false);
        load_group_index++;
        CheckFriendIconLoad();
    }

    private void ShowUserList()
    {
        // Child 0 of the root is not a user, so six children mean five users. These fill slots 0
        // to 4 from children 1 to 5, and the remaining slots are hidden.
        int user_count = getXmlData.ChildNodes.Count - 1;
        int child_index = 0;
        for (int i = 0; i < ListGrid.transform.childCount; i++)
        {
            GameObject gameObject = ListGrid.transform.GetChild(i).gameObject;
            child_index = i + 1;
            if (i < user_count)
            {
                gameObject.SetActive(true);
                // Fields are read by position: 0 key, 1 nickname, 2 avatar id, 3 mandrake count, 5
                // comment, 6 and 7 badges. Child 4 is not read.
                string user_key = getXmlData.ChildNodes[child_index].ChildNodes[0].InnerText;
                string nickname = getXmlData.ChildNodes[child_index].ChildNodes[1].InnerText;
                string avata_id = getXmlData.ChildNodes[child_index].ChildNodes[2].InnerText;
                string cntmandrake = getXmlData.ChildNodes[child_index].ChildNodes[3].InnerText;
                string comment = getXmlData.ChildNodes[child_index].ChildNodes[5].InnerText;
                string badge_id_1 = getXmlData.ChildNodes[child_index].ChildNodes[6].InnerText;
                string badge_id_2 = getXmlData.ChildNodes[child_index].ChildNodes[7].InnerText;
                ListSlot(gameObject, nickname, comment, avata_id, cntmandrake, user_key, badge_id_1, badge_id_2);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        // Asks the UIGrid to lay out again after slots were shown or hidden.
        ListGrid.GetComponent<UIGrid>().repositionNow = true;
        // The window opens only now, after every needed atlas is cached and the slots are filled.
        base.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
        PublicManager.m_MainController.CloseLoading();
    }

    private void ListSlot(GameObject Slot, string nickname, string comment, string avata_id, string cntmandrake, string user_key, string badge_id_1, string badge_id_2)
    {
        tk2dBaseSprite component = Slot.transform.Find("user_avata").GetComponent<tk2dBaseSprite>();
        // Nickname and comment arrive URL-escaped and are decoded for display.
        Slot.transform.Find("user_name").GetComponent<RPGTextMesh>().Text = WWW.UnEscapeURL(nickname);
        Slot.transform.Find("user_comment").GetComponent<RPGTextMesh>().Text = WWW.UnEscapeURL(comment);
        Slot.transform.Find("user_mand_count").GetComponent<tk2dTextMesh>().text = cntmandrake;
        if (avata_id == "0")
        {
            avata_id = "1";
        }
        Dictionary<string, string> dictionary = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", avata_id)[0];
        // If the type is neither "mand" nor "mix", the avatar sprite is left as it was from the
        // slot's previous use.
        if (dictionary["type"] == "mand")
        {
            string text = msystem.GetMandrakeData(dictionary["m_type"], dictionary["m_id"])["group"];
            string spriteName = dictionary["icon"];
            // The review-mode fallback also swaps the sprite to mandrake_n_1, so the name exists
            // in the group 1 atlas.
            if (Memory.Instance.ReviewMode && text.ToInt() > Memory.Instance.ReviewGroupLimit)
            {
                text = "1";
                spriteName = "mandrake_n_1";
            }
            Debug.Log("Load Icon Group " + text);
            component.SetSprite(load_icon_col[text], spriteName);
        }
        else if (dictionary["type"] == "mix")
        {
            component.SetSprite(load_icon_col["mix"], dictionary["icon"]);
        }
        // When this setting is "0", the second badge is forced to "0", which hides the emoticon.
        if (msystem.SettingLoad("social_item_system_android") == "0")
        {
            badge_id_2 = "0";
        }
        ShowBadgeIcon(Slot, badge_id_1);
        ShowBadgeEmoticon(Slot, badge_id_2);
        // Records the user's key on the slot's Friend_Slot component.
        Slot.GetComponent<Friend_Slot>().friend_key = user_key;
    }

    /// <summary>
    /// FindFriend reads only this cached copy, so the input value must be copied here before a
    /// search is started.
    /// </summary>
    public void TypeNickName()
    {
        inputnickname = inputnickPanel.GetComponent<UIInput>().value;
    }

    private void FindFriend()
    {
        PublicManager.m_SoundController.PlaySE_ID(2);
        // A null or empty nickname shows an alert and sends no request.
        if (!string.IsNullOrEmpty(inputnickname))
        {
            PublicManager.m_MainController.ShowLoading();
            currentpage = 1;
            GetFindPage();
        }
        else
        {
            PublicManager.m_MainController.Alert(msystem.TextLoad(17), msystem.TextLoad(3), 0, string.Empty);
        }
    }

    private void GetFindPage()
    {
        string url = Memory.Instance.serverUrl + "/ajax_GetFoundedUsers.aspx";
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("UUID_Player", Memory.Instance.uuid);
        dictionary.Add("user_key", Memory.Instance.userkey);
        // The nickname is URL-escaped as UTF-8, and the page number is sent 1-based.
        dictionary.Add("NickName", WWW.EscapeURL(inputnickname, System.Text.Encoding.UTF8));
        dictionary.Add("CurrentPage", currentpage.ToString());
        PublicManager.m_HttpRequesterGet.Request_Form(url, dictionary, new HttpRequester.delegate_RecProc(GetFindFriend), new HttpRequester.delegate_ErrorHandler(Fail_Connect));
    }

    /// <summary>
    /// Shared by search and friend request; it leaves the window open.
    /// </summary>
    private void Fail_Connect()
    {
        PublicManager.m_MainController.CloseLoading();
        PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
    }

    private void GetFindFriend(XmlDocument xmlData)
    {
        getXmlDataFinded = xmlData.ChildNodes[1];
        // The total comes from the first totalfoundeduser node; a non-numeric value makes
        // Convert.ToInt32 throw a FormatException.
        getcount_total = Convert.ToInt32(xmlData.SelectNodes("//totalfoundeduser").Item(0).InnerText);
        getcount_page = xmlData.SelectNodes("//recommandeduser").Count;
        XmlNodeList xmlNodeList = xmlData.SelectNodes("//recommandeduser");
        for (int i = 0; i < xmlNodeList.Count; i++)
        {
            string text = xmlNodeList.Item(i).ChildNodes[2].InnerText;
            if (text == "0")
            {
                text = "1";
            }
            Dictionary<string, string> dictionary = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", text)[0];
            string text2 = null;
            if (dictionary["m_type"] == "2")
            {
                text2 = "mix";
            }
            else
            {
                text2 = msystem.GetMandrakeData(dictionary["m_type"], dictionary["m_id"])["group"];
                if (Memory.Instance.ReviewMode && text2.ToInt() > Memory.Instance.ReviewGroupLimit)
                {
                    text2 = "1";
                }
            }
            // Uses its own queue but the shared cache, so groups already loaded by the recommended
            // path are not fetched again.
            if (!load_icon_col.ContainsKey(text2) && !load_group_list_add.Contains(text2))
            {
                load_group_list_add.Add(text2);
            }
        }
        load_group_count_add = load_group_list_add.Count;
        CheckFriendIconLoadFind();
    }

    /// <summary>
    /// Same one-at-a-time chain as CheckFriendIconLoad, ending in ShowFindedUserList.
    /// </summary>
    private void CheckFriendIconLoadFind()
    {
        if (load_group_index_add < load_group_count_add)
        {
            if (load_group_list_add[load_group_index_add] == "mix")
            {
                PublicManager.m_AssetLoader.GetSingleAssetBundle("icon_mix.unity3d", LoadFriendsIconAdd);
            }
            else
            {
                PublicManager.m_AssetLoader.GetSingleAssetBundle($"icon_mand_group{load_group_list_add[load_group_index_add]}.unity3d", LoadFriendsIconAdd);
            }
        }
        else
        {
            ShowFindedUserList();
        }
    }

    private void LoadFriendsIconAdd(AssetBundle tmp_AssetBundle)
    {
        tk2dSpriteCollectionData value = default(tk2dSpriteCollectionData);
        if (load_group_list_add[load_group_index_add] == "mix")
        {
            value = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_mix");
        }
        else
        {
            value = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, $"atlas_icon_mand_group{load_group_list_add[load_group_index_add]}");
        }
        load_icon_col.Add(load_group_list_add[load_group_index_add], value);
        tmp_AssetBundle.Unload(false);
        load_group_index_add++;
        CheckFriendIconLoadFind();
    }

    private void ShowFindedUserList()
    {
        // No results on page 1 only shows an alert; the slots and the pager keep their previous
        // state.
        if (getcount_total == 0 && currentpage == 1)
        {
            PublicManager.m_MainController.Alert(msystem.TextLoad(130), msystem.TextLoad(3), 0, string.Empty);
        }
        else
        {
            InfoLabel.Text = string.Format(msystem.TextLoad(129), getcount_total);
            ShowPageInfo(getcount_total);
            int child_index = 0;
            for (int i = 0; i < ListGrid.transform.childCount; i++)
            {
                GameObject gameObject = ListGrid.transform.GetChild(i).gameObject;
                // Offset 2 assumes two non-user nodes precede the users in the search response,
                // one more than in the recommended response.
                child_index = i + 2;
                if (i < getcount_page)
                {
                    gameObject.SetActive(true);
                    string user_key = getXmlDataFinded.ChildNodes[child_index].ChildNodes[0].InnerText;
                    string nickname = getXmlDataFinded.ChildNodes[child_index].ChildNodes[1].InnerText;
                    string avata_id = getXmlDataFinded.ChildNodes[child_index].ChildNodes[2].InnerText;
                    string cntmandrake = getXmlDataFinded.ChildNodes[child_index].ChildNodes[3].InnerText;
                    string comment = getXmlDataFinded.ChildNodes[child_index].ChildNodes[5].InnerText;
                    string badge_id_1 = getXmlDataFinded.ChildNodes[child_index].ChildNodes[6].InnerText;
                    string badge_id_2 = getXmlDataFinded.ChildNodes[child_index].ChildNodes[7].InnerText;
                    ListSlot(gameObject, nickname, comment, avata_id, cntmandrake, user_key, badge_id_1, badge_id_2);
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }
        ListGrid.GetComponent<UIGrid>().repositionNow = true;
        PublicManager.m_MainController.CloseLoading();
    }

    /// <summary>
    /// No bounds check here; paging relies on ShowPageInfo hiding the next and previous buttons at
    /// the ends.
    /// </summary>
    private void PageNext()
    {
        PublicManager.m_MainController.ShowLoading();
        currentpage++;
        GetFindPage();
    }

    private void PagePrev()
    {
        PublicManager.m_MainController.ShowLoading();
        currentpage--;
        GetFindPage();
    }

    private void ShowPageInfo(int getcount)
    {
        if (getcount > 0)
        {
            PagePanel.SetActive(true);
            listpageNext.SetActive(true);
            listpagePrev.SetActive(true);
            // Page count is the total divided by five, rounded up; 12 matches give 3 pages.
            int num = Mathf.CeilToInt(Convert.ToSingle(getcount) / 5f);
            PagePanel.transform.Find("friend_page").GetComponent<RPGTextMesh>().Text = string.Format("{0} / {1}", currentpage, num);
            // Next is hidden on the last page or when there is a single page, and previous is
            // hidden on page 1. With 3 pages on page 3, only previous shows.
            if (num <= 1 || num == currentpage)
            {
                listpageNext.SetActive(false);
            }
            if (currentpage == 1)
            {
                listpagePrev.SetActive(false);
            }
        }
        else
        {
            PagePanel.SetActive(false);
        }
    }

    /// <summary>
    /// Sends a friend request from the current user to friend_uuid, with a loading screen shown
    /// until the reply or failure arrives.
    /// </summary>
    public void FriendKudasai(string friend_uuid)
    {
        PublicManager.m_MainController.ShowLoading();
        string url = Memory.Instance.serverUrl + "/ajax_RequestFriend.aspx";
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("user_key", Memory.Instance.userkey);
        dictionary.Add("uuid_sender", Memory.Instance.uuid);
        dictionary.Add("uuid_receiver", friend_uuid);
        PublicManager.m_HttpRequesterGet.Request_Form(url, dictionary, new HttpRequester.delegate_RecProc(FriendKudasaiCalled), new HttpRequester.delegate_ErrorHandler(Fail_Connect));
    }

    private void FriendKudasaiCalled(XmlDocument xmlData)
    {
        // Reads the code attribute of the first error node. Codes 0 to 3 pick a message; any other
        // code shows nothing but still reloads.
        string value = xmlData.SelectNodes("//error").Item(0).Attributes.GetNamedItem("code").Value;
        PublicManager.m_MainController.CloseLoading();
        switch (value)
        {
            case "0":
                PublicManager.m_MainController.MsgBox(msystem.TextLoad(131), msystem.TextLoad(3), 0, string.Empty);
                break;
            case "1":
                PublicManager.m_MainController.MsgBox(msystem.TextLoad(132), msystem.TextLoad(3), 0, string.Empty);
                break;
            case "2":
                PublicManager.m_MainController.MsgBox(msystem.TextLoad(159), msystem.TextLoad(3), 0, string.Empty);
                break;
            case "3":
                PublicManager.m_MainController.MsgBox(msystem.TextLoad(160), msystem.TextLoad(3), 0, string.Empty);
                break;
        }
        // Rerunning ShowFindFriend resets to the recommended list on page 1 and fetches the badge
        // bundle again.
        ShowFindFriend();
    }

    /// <summary>
    /// The badge bundle is loaded first so Asset_EquipItem_clip is set before any slot plays a
    /// badge animation.
    /// </summary>
    private void GetAssetBundle_EquipItem()
    {
        Asset_EquipItem_clip = null;
        PublicManager.m_AssetLoader.GetSingleAssetBundle("icon_badge.unity3d", GetComplete_EquilItem);
    }

    private void GetComplete_EquilItem(AssetBundle tmp_AssetBundle)
    {
        Asset_EquipItem_clip = Memory.LoadAsset<tk2dSpriteAnimation>(tmp_AssetBundle, "clip");
        tmp_AssetBundle.Unload(false);
        LoadRecommand();
    }

    private void ShowBadgeIcon(GameObject Slot, string badge_id)
    {
        Debug.Log(badge_id);
        // A badge id of "0" means no badge, so both the badge and its effect are hidden.
        if (badge_id == "0")
        {
            Slot.transform.Find("user_badge").gameObject.SetActive(false);
            Slot.transform.Find("user_effect").gameObject.SetActive(false);
        }
        else
        {
            Dictionary<string, string> dictionary = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", badge_id)[0];
            tk2dSpriteAnimator component = Slot.transform.Find("user_badge").GetComponent<tk2dSpriteAnimator>();
            component.gameObject.SetActive(true);
            component.Library = (Asset_EquipItem_clip as tk2dSpriteAnimation);
            component.Play(dictionary["clip_name"]);
            // An effect_clip of "-" marks a badge without an effect animation.
            if (dictionary["effect_clip"] == "-")
            {
                Slot.transform.Find("user_effect").gameObject.SetActive(false);
            }
            else
            {
                tk2dSpriteAnimator component2 = Slot.transform.Find("user_effect").GetComponent<tk2dSpriteAnimator>();
                component2.gameObject.SetActive(true);
                component2.Library = (Asset_EquipItem_clip as tk2dSpriteAnimation);
                component2.Play(dictionary["effect_clip"]);
            }
        }
    }

    private void ShowBadgeEmoticon(GameObject Slot, string badge_id2)
    {
        Debug.Log(badge_id2);
        // A second badge id of "0" means no emoticon, including when ListSlot forced it by
        // setting.
        if (badge_id2 == "0")
        {
            Slot.transform.Find("user_emoticon").gameObject.SetActive(false);
        }
        else
        {
            tk2dSpriteAnimator component = Slot.transform.Find("user_emoticon").GetComponent<tk2dSpriteAnimator>();
            component.gameObject.SetActive(true);
            component.Library = (Asset_EquipItem_clip as tk2dSpriteAnimation);
            component.Play(OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", badge_id2)[0]["clip_name"]);
        }
    }
}
