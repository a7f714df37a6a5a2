/*
 * Lets the player choose an emoticon for equip slot 2 from a paged grid that shows both owned and
 * unowned entries. ShowList gathers type "2" rows of db_equip_item and pages them the same way as
 * the badge window. SlotUpdateHandler names each slot "have=ID" or "none=ID" and dims the unowned
 * ones. TouchedItem parses that name: "none" entries may offer the shop, and other entries send
 * the choice through SetBadgeItem. The server reply updates Memory, refreshes the friend panel and
 * closes the window.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Syderex;
using OwlDataAssetComponent;

public class Friend_ChangeEmoticon : MonoBehaviour {
    public UIGrid obj_Grid;
    public GameObject m_btn_reset;
    public GameObject m_btn_buy; 

    public RPGTextMesh lbl_Page;

    private Friend_GetList m_friend_panel;
    private object m_asset_clip;

    private int NowPage = 1;
    private int ListCount;
    private int MaxPage;

    /// <summary>
    /// Keys run from 0 in the order rows passed the filter. Entries that fail CheckEquipItemState
    /// still appear here, drawn dimmed.
    /// </summary>
    private Dictionary<int, Dictionary<string, string>> setList = new Dictionary<int, Dictionary<string, string>>();

    public void ShowList(object asset_clip)
    {
        this.m_asset_clip = asset_clip;

        // Setting "0" hides the buy button. TouchedItem checks the same setting for "1" before
        // offering the shop.
        if (msystem.SettingLoad("friend_moonbangoo_open_android") == "0") {
            m_btn_buy.SetActive(false);
        }

        m_friend_panel = UnityEngine.Object.FindObjectOfType<Friend_GetList>();

        // Nothing to reset when no emoticon is equipped ("0").
        if (Memory.Instance.user_Equip_slot_2_emoti == "0")
        {
            m_btn_reset.SetActive(false);
        }

        Dictionary<int, Dictionary<string, string>> myItemDB = OwlDataAssetManager.Instance.FindData("db_equip_item", "type", "2"); 
        int new_id = 0; 
		for (int i = 0; i < myItemDB.Count; i++) { 
			// A "get" value of "1" lists the item unconditionally. "2" lists it only when
			// LoadEquipInven returns true for its item_id. Any other value leaves it out.
			if(myItemDB[i]["get"] == "1") {
				setList.Add(new_id, myItemDB[i]); 
				new_id++; 
            } else if (myItemDB[i]["get"] == "2") { 
                if (msystem.LoadEquipInven(myItemDB[i]["item_id"]) == true) {
				    setList.Add(new_id, myItemDB[i]); 
				    new_id++; 
                }
			} 
		} 

        this.ListCount = obj_Grid.transform.childCount;
        // Same paging as the badge window: 6 slots and 9 entries give MaxPage = ceil(9 / 6) = 2.
        this.MaxPage = Mathf.CeilToInt((float)setList.Count / (float)ListCount);

        UpdateList();

        GetComponent<PlayMakerFSM>().Fsm.Event("show_win"); 
	} 

    private void OnClick_PagePrev()
    {
        // Stops at the first page, just as OnClick_PageNext stops at MaxPage.
        if (NowPage == 1) { return; }

        PublicManager.m_SoundController.PlaySE_ID(2);
        this.NowPage--; 
 
        UpdateList();
    }

    private void OnClick_PageNext()
    {
        if (NowPage == MaxPage) { return; }

        PublicManager.m_SoundController.PlaySE_ID(2);
        this.NowPage++;

        UpdateList();
    }

    private void UpdateList()
    {
        // Page 2 with 6 slots covers indices 6 to 11. With 9 entries, the last three grid slots
        // are hidden.
        int StartIdx = (NowPage - 1) * ListCount;
        int EndIdx = NowPage * ListCount;

        lbl_Page.Text = string.Format("{0}/{1}", NowPage, MaxPage);

        int slot_index = 0;
        for (int i = StartIdx; i < EndIdx; i++)
        {
            SlotUpdateHandler(obj_Grid.transform.GetChild(slot_index).gameObject, i);
            slot_index++;
        }

        obj_Grid.Reposition();
    } 

    public void SlotUpdateHandler(GameObject itemSlot, int i)
    {
        // An index past the last entry on a partly filled final page hides its slot.
        if (i >= setList.Count) {
            itemSlot.SetActive(false);
            return; 
        }

        itemSlot.SetActive(true);

        tk2dSpriteAnimator m_itemClip = itemSlot.transform.Find("item_clip").GetComponent<tk2dSpriteAnimator>();
        m_itemClip.Library = m_asset_clip as tk2dSpriteAnimation;
        m_itemClip.Play(setList[i]["clip_name"]);

        GameObject m_chk = itemSlot.transform.Find("checked").gameObject;

        // Marks the emoticon currently held in slot 2.
        if (setList[i]["item_id"] == Memory.Instance.user_Equip_slot_2_emoti) {
            m_chk.SetActive(true);
        } else {
            m_chk.SetActive(false);
        }

        // The "have=" or "none=" prefix is how TouchedItem later tells owned entries from unowned
        // ones. Unowned entries are drawn at 40% alpha.
        if (msystem.CheckEquipItemState(setList[i]) == true) {
            itemSlot.name = string.Format("have={0}", setList[i]["item_id"]);
            m_itemClip.Sprite.color = new Color(1.0f,1.0f,1.0f,1.0f); 
        } else {
            itemSlot.name = string.Format("none={0}", setList[i]["item_id"]);
            m_itemClip.Sprite.color = new Color(1.0f,1.0f,1.0f,0.4f); 
        }
    }

    private void ResetItem() {
        PublicManager.m_SoundController.PlaySE_ID(2);
        // Id "0" with slot "2" clears the emoticon.
        SetBadgeItem("0", "2");
    }

    private void CloseWin()
    {
        PublicManager.m_SoundController.PlaySE_ID(1);
        GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }

    private void OpenMoonbangoo() {
        // Runs as the Confirm callback named in TouchedItem. It passes 1 and the current library
        // to the shop opener, then closes this window.
        PublicControl.m_SceneControl.Open_ShopMoonBanGoo(1, m_asset_clip);
        CloseWin();
    }

    private void TouchedItem(GameObject a_btn) {
        PublicManager.m_SoundController.PlaySE_ID(2);
        string tmp_parent_name = a_btn.transform.parent.name;

        // Splitting "none=15" gives ["none", "15"]. In both forms, index 1 is the item id.
        string[] tmp_result = tmp_parent_name.Split(new char[] { '=' });
        if (tmp_result[0] == "none") {
            string tmp_no_buy = string.Empty;
            tmp_no_buy = msystem.SettingLoad("friend_moonbangoo_open_android"); 
            // With the setting at "1", a confirm dialog names the item (looked up by its id) and
            // calls OpenMoonbangoo or CancelBuy by name on this object. With any other value the
            // touch does nothing further.
            if (tmp_no_buy == "1") {
                string tmp_item_name = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", tmp_result[1])[0]["item_name"]; 
                PublicManager.m_MainController.Confirm(string.Format(msystem.TextLoad(525), tmp_item_name), msystem.TextLoad(3), base.gameObject, "OpenMoonbangoo", "CancelBuy"); 
            }

            return;
        }

        string tmp_item_id = tmp_result[1];
        // Touching the emoticon already equipped only shows alert 528.
        if (tmp_item_id == Memory.Instance.user_Equip_slot_2_emoti) { 
            PublicManager.m_MainController.Alert(msystem.TextLoad(528), msystem.TextLoad(3), 0, string.Empty); 
            return;
        }

        SetBadgeItem(tmp_item_id, "2");
    }

    public void SetBadgeItem(string a_item_id, string a_slot_number)
    {
        PublicManager.m_MainController.ShowLoading();

        string server_uri = Memory.Instance.serverUrl + "/ajax_ChangeBadge.aspx";

        Dictionary<string, string> server_values = new Dictionary<string, string>();
        server_values.Add("user_key", Memory.Instance.userkey);
        server_values.Add("uuid", Memory.Instance.uuid);
        server_values.Add("badge_id", a_item_id);
        server_values.Add("badge_slot_number", a_slot_number);

        // Replies go to ResultChangeBadgeItem as ChangeBadgeResponse, and failures go to
        // Fail_Connect.
        PublicManager.m_HttpRequester.Request_For_Structured<ChangeBadgeResponse>(server_uri, 
                                                                                  server_values,
                                                                                  ResultChangeBadgeItem,
                                                                                  Fail_Connect); 
    }

    /// <summary>
    /// Handles both connection failures and a non-zero result code. It logs the code and message,
    /// hides the loading overlay, shows alert 38 and closes the window.
    /// </summary>
    private void Fail_Connect(int result, string message) {
        Debug.Log(string.Format ("{0}/{1}", result, message));

        PublicManager.m_MainController.CloseLoading();
        PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);

        this.CloseWin();
    }

    private void ResultChangeBadgeItem(ChangeBadgeResponse result)
    {
        if (result.result == 0)
        {
            // Which Memory field is updated depends on the slot number in the reply.
            if (result.badgeSlotNumber == GlobalConsts.BadgeSlotNumber.BadgeSlot1)
            {
                Memory.Instance.user_Equip_slot_1_badge = result.badgeId.ToString();
            }
            else if (result.badgeSlotNumber == GlobalConsts.BadgeSlotNumber.BadgeSlot2)
            {
                Memory.Instance.user_Equip_slot_2_emoti = result.badgeId.ToString();
            }

            this.m_friend_panel.ViewFriendList();

            this.CloseWin();

            // A zero badge id in the reply matches a reset and shows 530; any other id shows 531.
            if (result.badgeId.ToString() == "0") {
                PublicManager.m_MainController.MsgBox(msystem.TextLoad(530), msystem.TextLoad(3), 0, string.Empty);
            } else {
                PublicManager.m_MainController.MsgBox(msystem.TextLoad(531), msystem.TextLoad(3), 0, string.Empty); 
            }
        }
        else
        {
            this.Fail_Connect(result.result, "result error");
        }
    }

    /// <summary>
    /// Named as the cancel callback in TouchedItem, so declining the purchase does nothing.
    /// </summary>
    private void CancelBuy () {}
}
