/*
 * Lets the player pick one owned badge for equip slot 1 from a paged grid and sends the choice to
 * the server. ShowList builds setList from the type "1" rows of db_equip_item that pass
 * CheckEquipItemState, sizes pages from the grid's child count and opens the window. The page
 * buttons move NowPage, and UpdateList refills the same slot objects. Touching a slot or the reset
 * button goes through SetBadgeItem. ResultChangeBadgeItem then writes the server's answer into
 * Memory, refreshes the friend panel found in ShowList and closes the window.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Syderex;
using OwlDataAssetComponent;

public class Friend_ChangeBadge : MonoBehaviour {
    public UIGrid obj_Grid;
    public GameObject m_btn_reset;
    public GameObject m_btn_buy;

    public RPGTextMesh lbl_Page;

    private Friend_GetList m_friend_panel;
    /// <summary>
    /// Animation library passed in by the opener. SlotUpdateHandler casts it to tk2dSpriteAnimation
    /// for every slot, and OpenMoonbangoo hands it on to the shop.
    /// </summary>
    private object m_asset_clip;

    private int NowPage = 1;
    private int ListCount;
    private int MaxPage;

    /// <summary>
    /// Keys run from 0 in filter order with no gaps, so a page maps straight onto a key range.
    /// </summary>
    private Dictionary<int, Dictionary<string, string>> setList = new Dictionary<int, Dictionary<string, string>>();

    public void ShowList(object asset_clip) {
        this.m_asset_clip = asset_clip;
        this.m_friend_panel = UnityEngine.Object.FindObjectOfType<Friend_GetList>();

        // When this setting is "0" the buy button is hidden.
        if (msystem.SettingLoad("friend_moonbangoo_open_android") == "0") {
            m_btn_buy.SetActive(false);
        }

        // With no badge equipped ("0") there is nothing to reset, so the reset button is hidden.
        if (Memory.Instance.user_Equip_slot_1_badge == "0") {
            m_btn_reset.SetActive(false);
        }

        Dictionary<int, Dictionary<string, string>> myItemDB = OwlDataAssetManager.Instance.FindData("db_equip_item", "type", "1"); 
		int new_id = 0; 
		// Kept rows are renumbered from 0, so items filtered out leave no holes in setList.
		for (int i = 0; i < myItemDB.Count; i++) { 
			if(msystem.CheckEquipItemState(myItemDB[i])) {
				setList.Add(new_id, myItemDB[i]); 
				new_id++; 
			} 
		} 

        // One page holds as many entries as the grid has slot children. Example: 6 slots and 14
        // badges give MaxPage = ceil(14 / 6) = 3.
        this.ListCount = obj_Grid.transform.childCount;
        this.MaxPage = Mathf.CeilToInt((float)setList.Count / (float)ListCount);

        UpdateList();

        GetComponent<PlayMakerFSM>().Fsm.Event("show_win"); 
	} 

    private void OnClick_PagePrev() {
        if (NowPage == 1) { return; }

        PublicManager.m_SoundController.PlaySE_ID(2);
        this.NowPage--;

        UpdateList();
    }

    private void OnClick_PageNext() {
        if (NowPage == MaxPage) { return; }

        PublicManager.m_SoundController.PlaySE_ID(2);
        this.NowPage++;

        UpdateList();
    }

    private void UpdateList() {
        // Page 3 with 6 slots covers indices 12 to 17. With 14 badges, the slots for 12 and 13 are
        // filled and the other four are hidden by SlotUpdateHandler.
        int StartIdx = (NowPage - 1) * ListCount;
        int EndIdx = NowPage * ListCount;

        lbl_Page.Text = string.Format("{0}/{1}", NowPage, MaxPage);

        int slot_index = 0;
        for (int i = StartIdx; i < EndIdx; i++)
        {
            SlotUpdateHandler(obj_Grid.transform.GetChild(slot_index).gameObject, i);
            slot_index++;
        }

        // Lets the grid lay itself out again after slots were shown or hidden.
        obj_Grid.Reposition();
    }

    public void SlotUpdateHandler(GameObject itemSlot, int i)
    {
        // Indices past the end of the list belong to a partly filled last page.
        if (i >= setList.Count) {
            itemSlot.SetActive(false);
            return;
        }

        itemSlot.SetActive(true);
        // The slot's name carries the item id, and TouchedItem reads it back from the touched
        // button's parent.
        itemSlot.name = setList[i]["item_id"];

        tk2dSpriteAnimator m_itemClip = itemSlot.transform.Find("item_clip").GetComponent<tk2dSpriteAnimator>();
        m_itemClip.Library = m_asset_clip as tk2dSpriteAnimation;
        m_itemClip.Play(setList[i]["clip_name"]);

        itemSlot.transform.Find("name").GetComponent<RPGTextMesh>().Text = setList[i]["item_name"];

        RPGTextMesh m_itemText = itemSlot.transform.Find("skill").GetComponent<RPGTextMesh>();
        // The data text marks line breaks with the literal two characters "/n", which are turned
        // into real newlines here.
        m_itemText.Text = setList[i]["text"].Replace("/n", Environment.NewLine); ;

        GameObject m_chk = itemSlot.transform.Find("checked").gameObject;

        // The check mark shows only on the badge currently held in slot 1.
        if (setList[i]["item_id"] == Memory.Instance.user_Equip_slot_1_badge) {
            m_chk.SetActive(true);
        } else {
            m_chk.SetActive(false);
        }
    }

    private void ResetItem() {
        PublicManager.m_SoundController.PlaySE_ID(2);
        // Badge id "0" in slot "1" clears the badge, and the reply then leads to message 530.
        SetBadgeItem("0", "1");
    }

    private void OpenMoonbangoo() {
        PublicControl.m_SceneControl.Open_ShopMoonBanGoo(0, m_asset_clip);
        CloseWin();
    }

    private void CloseWin()
    {
        PublicManager.m_SoundController.PlaySE_ID(1);
        GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }

    private void TouchedItem(GameObject a_btn) {
        PublicManager.m_SoundController.PlaySE_ID(2);

        string tmp_item_id = a_btn.transform.parent.name;

        // Picking the badge that is already equipped only shows alert 528 and sends no request.
        if (tmp_item_id == Memory.Instance.user_Equip_slot_1_badge) { 
            PublicManager.m_MainController.Alert(msystem.TextLoad(528), msystem.TextLoad(3), 0, string.Empty); 
            return;
        }

        SetBadgeItem(tmp_item_id, "1");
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

        // The reply is parsed as ChangeBadgeResponse and routed to ResultChangeBadgeItem.
        // Connection failures go to Fail_Connect with a code and a message.
        PublicManager.m_HttpRequester.Request_For_Structured<ChangeBadgeResponse>(server_uri, 
                                                                                  server_values,
                                                                                  ResultChangeBadgeItem,
                                                                                  Fail_Connect); 

    }

    /// <summary>
    /// Serves both connection failures and, through ResultChangeBadgeItem, a non-zero result code.
    /// Either way it logs, hides the loading overlay, shows alert 38 and closes the window.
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
            // Memory is updated from the slot number the server sent back, not the one requested,
            // so either slot's field can change here.
            if (result.badgeSlotNumber == GlobalConsts.BadgeSlotNumber.BadgeSlot1)
            {
                Memory.Instance.user_Equip_slot_1_badge = result.badgeId.ToString();
            }
            else if (result.badgeSlotNumber == GlobalConsts.BadgeSlotNumber.BadgeSlot2)
            {
                Memory.Instance.user_Equip_slot_2_emoti = result.badgeId.ToString();
            }

            // Has the friend panel found in ShowList rebuild its list from the values just stored.
            this.m_friend_panel.ViewFriendList();

            this.CloseWin();

            // Badge id 0 is what ResetItem sends, so a zero id in the reply shows the reset
            // message 530; any other id shows 531.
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
 
}
