/*
 * Builds the pot-skin picker grid from the db_item_skins rows of type 1 and lets the player apply
 * a skin to one pot or buy a locked one. ShowWin fills the grid and records in m_unlock_slot_check
 * whether each shown id is unlocked. TouchedItem reads that record, using the button's name as the
 * skin id, and opens an apply, buy or alert dialog. The dialog calls back ConfirmTouchedItem,
 * ConfirmBuyItem or CancelTouchedItem by name. A purchase goes to the server; success refreshes
 * currency and rebuilds the grid, and a sync error code starts a currency or illust resync.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using OwlDataAssetComponent;
using Syderex.CodeExtensions;

public class Garden_Pot_List : MonoBehaviour {
    public UIGrid m_grid;
    private string m_set_btn_Name;

    /// <summary>
    /// Pot id and current sprite name are kept so that ConfirmTouchedItem and the post-purchase
    /// ShowWin can reuse them.
    /// </summary>
    private string m_set_potID;
    private string m_set_SpriteName;
    /// <summary>
    /// Skin id mapped to whether its unlock condition is met. It is rebuilt on every ShowWin, and
    /// TouchedItem indexes it by button name, so only buttons built by the latest ShowWin can be
    /// looked up.
    /// </summary>
    private Dictionary<string, bool> m_unlock_slot_check;

    //============================================================================
    //	ShowWin
    //============================================================================
    public void ShowWin(string pot_id, string a_GetItemImage) {
        m_set_potID = pot_id;
        m_set_SpriteName = a_GetItemImage;
        m_unlock_slot_check = new Dictionary<string, bool>();
        // FindData returns rows keyed 0..Count-1, which the loop below relies on.
        Dictionary<int, Dictionary<string, string>> illustList = OwlDataAssetManager.Instance.FindData("db_item_skins", "type", "1");
        Dictionary<int, Dictionary<string, string>> unlockIllustList = new Dictionary<int, Dictionary<string, string>>();
        // Kept rows are packed under consecutive keys 0..count-1 so that the grid loop can index
        // them by child position. Rows with get "1" are always listed, and rows with get "2" are
        // listed only once their slot condition is met.
        int count = 0;
        for (int i=0; i<illustList.Count; i++) {
            if (illustList[i]["get"] == "1") {
                unlockIllustList[count] = illustList[i];
                count++;
            }
            else if(illustList[i]["get"] == "2") {
                if (msystem.CheckSlotUnLock(illustList[i]["condition"], illustList[i]["value"])) {
                    unlockIllustList[count] = illustList[i];
                    count++;
                }
            }
        }

        // Each grid child must carry a tk2dSlicedSprite and the child objects item, item_name,
        // lock/buy_item, lock/lock_text and state_icon. With 6 children and 4 listed rows,
        // children 0–3 are filled and children 4–5 are hidden.
        for (int i = 0; i < m_grid.transform.childCount; i++) {

            tk2dSlicedSprite m_CurrentObject = m_grid.transform.GetChild(i).GetComponent<tk2dSlicedSprite>();

            if (i<unlockIllustList.Count) {
                m_CurrentObject.gameObject.SetActive(true);
                m_CurrentObject.transform.Find("item").GetComponent<tk2dSprite>().SetSprite(
                     Memory.Instance.Asset_icon_mand_asset_col, unlockIllustList[i]["sprite"]);
                // The button is renamed to the skin id so that TouchedItem can recover the id from
                // the touched GameObject's name.
                m_CurrentObject.name = string.Format("{0}", unlockIllustList[i]["id"]);
                // Data text marks line breaks with the literal "/n", which is swapped for a real
                // newline.
                m_CurrentObject.transform.Find("item_name").GetComponent<RPGTextMesh>().Text
                     = unlockIllustList[i]["name"].Replace("/n", Environment.NewLine);
                // Unlocked slots hide the whole lock overlay. Locked slots with condition "5" show
                // a price and icon to buy with, and other locked slots show the unlock condition
                // text.
                bool isUnlock = msystem.CheckSlotUnLock(unlockIllustList[i]["condition"], unlockIllustList[i]["value"]);
                GameObject lockObj = m_CurrentObject.transform.Find("lock").gameObject;
                GameObject buyObj = lockObj.transform.Find("buy_item").gameObject;
                GameObject textObj = lockObj.transform.Find("lock_text").gameObject;
                if (isUnlock) {
                    lockObj.SetActive(false);
                }
                else if (unlockIllustList[i]["condition"] == "5") {
                    buyObj.SetActive(true);
                    buyObj.transform.Find("price_icon").GetComponent<tk2dSprite>().SetSprite(
                         msystem.GetIconFromPriceType(unlockIllustList[i]["price_type"]));
                    buyObj.transform.Find("price").GetComponent<tk2dTextMesh>().text
                        = unlockIllustList[i]["price"];
                    textObj.SetActive(false);
                }
                else {
                    buyObj.SetActive(false);
                    textObj.SetActive(true);
                    textObj.GetComponent<RPGTextMesh>().Text = msystem.SlotUnlockConditionString(unlockIllustList[i]["condition"], unlockIllustList[i]["value"]);
                }
                // A repeated id among the listed rows would make Add throw and stop the grid from
                // being built.
                m_unlock_slot_check.Add(unlockIllustList[i]["id"], isUnlock);

                string hot_icon_name = msystem.Hot_icon_name(unlockIllustList[i]["state"]);
                // A hot icon name of "-" means the row has no state badge, so the icon is hidden.
                if (hot_icon_name == "-") {
                    m_CurrentObject.transform.Find("state_icon").gameObject.SetActive(false);
                }
                else {
                    m_CurrentObject.transform.Find("state_icon").gameObject.SetActive(true);
                          m_CurrentObject.transform.Find("state_icon").GetComponent<tk2dBaseSprite>().SetSprite(hot_icon_name);
                }

                // The skin currently used by the pot gets the "UI_seed_growing" frame, and every
                // other button gets "UI_seed_select".
                if (m_set_SpriteName == unlockIllustList[i]["sprite"]) {
                    m_CurrentObject.SetSprite("UI_seed_growing");
                }
                else {
                    m_CurrentObject.SetSprite("UI_seed_select");
                }
            }
            else {
                m_CurrentObject.gameObject.SetActive(false);
            }
        }

        //▶ SE
        PublicManager.m_SoundController.PlaySE_ID(9);
        // The window is then shown by the PlayMakerFSM on this object, driven by its show_win
        // event.
        this.gameObject.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }
    private void CloseWin() {
        //▶ SE
        PublicManager.m_SoundController.PlaySE_ID(1);	// button click

        this.gameObject.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }

    private void ResetBackbutton() {
        Memory.Instance.BackButton = false;
    }

  //============================================================================
  //	터치
  //============================================================================
    public void TouchedItem(GameObject item_id) {
        m_set_btn_Name = item_id.name;
        // Row 0 of the id lookup is used, so each skin id is expected to match exactly one row.
        Dictionary<string, string> illustData = OwlDataAssetManager.Instance.FindData("db_item_skins", "id", m_set_btn_Name)[0];
        if (!m_unlock_slot_check[item_id.name]) {
            // Condition "5" leads to a currency purchase through ConfirmMoney, and any other
            // locked condition only raises an alert. Unlocked skins ask for confirmation before
            // ConfirmTouchedItem applies them.
            if (illustData["condition"] == "5") {
                // The price list is laid out as [price type, amount], the layout ConfirmBuyItem
                // indexes.
                List<string> price = new List<string>();
                price.Add(illustData["price_type"]);
                price.Add(illustData["price"]);

                PublicManager.m_MainController.ConfirmMoney(price, msystem.TextLoad(498), 
                    msystem.TextLoad(3), gameObject, "ConfirmBuyItem", "CancelTouchedItem");
            }
            else {
                PublicManager.m_MainController.Alert(msystem.TextLoad(488), msystem.TextLoad(3), 0, string.Empty);
            }
        }
        else {
            PublicManager.m_MainController.Confirm(msystem.TextLoad(494), msystem.TextLoad(3), gameObject, "ConfirmTouchedItem", "CancelTouchedItem", 0.0f);
        }
    }

    private void ConfirmTouchedItem() {
        // Both the sprite name and the save key "KEY-PotImage-{pot id}" are encrypted before
        // saving. The pot object named "Pot{id}" then re-reads its image through PotImageInit.
        string save_pot_image = msystem.EncryptString(OwlDataAssetManager.Instance.FindData("db_item_skins", "id", m_set_btn_Name)[0]["sprite"]);
        Save.SaveString(msystem.EncryptString(string.Format("KEY-PotImage-{0}", m_set_potID)), save_pot_image);

        PublicManager.m_MainController.MsgBox(string.Format(msystem.TextLoad(492), m_set_potID), msystem.TextLoad(3), 0, string.Empty);

        GameObject.Find(string.Format("Pot{0}", m_set_potID)).GetComponent<Garden_Pot>().PotImageInit();

        CloseWin();
    }

    private void CancelTouchedItem() {
        m_set_btn_Name = null;
    }

    private void ConfirmBuyItem(List<string> a_price) {
        if (msystem.LoadUserData()[a_price[0].ToInt()] >= a_price[1].ToInt()) {
            //▶ SE
            PublicManager.m_SoundController.PlaySE_ID(5);

            PublicManager.m_MainController.ShowLoading();
            string url = Memory.Instance.serverUrl + "/ajax_BuyIllust.aspx";

            Dictionary<string, string> form = new Dictionary<string, string>();

            form.Add("user_key", Memory.Instance.userkey);
            form.Add("uuid", Memory.Instance.uuid);
            form.Add("current_money", msystem.LoadUserData()[1].ToString());
            form.Add("current_star", msystem.LoadUserData()[2].ToString());
            // The server receives the row's "value" field as illust_id, not the skin id.
            form.Add("illust_id", OwlDataAssetManager.Instance.FindData("db_item_skins", "id", m_set_btn_Name)[0]["value"]);

            // Only one currency carries the price, and the other is sent as "0".
            if (a_price[0] == "1") {
                form.Add("money", a_price[1]);
                form.Add("star", "0");
            }
            else if (a_price[0] == "2") {
                form.Add("money", "0");
                form.Add("star", a_price[1]);
            }

            PublicManager.m_HttpRequester.Request_For_Structured<BuyIllustResult>(url, form, ResultBuySeedItem, Fail_Connect);
        }
        else {
            PublicManager.m_MainController.GoShop(msystem.TextLoad(a_price[0].ToInt() + 30), 
                msystem.TextLoad(3), a_price[0].ToInt());
        }
    }

    //============================================================================
    //	구입처리
    //============================================================================
    private void ResultBuySeedItem(BuyIllustResult result) {
        // A result of 0 is success. The local illust record and money and star values come from
        // the server's reply. ShowWin then runs again with the stored pot id and sprite, so the
        // bought skin now shows as unlocked.
        if (result.result == 0) {
            msystem.SaveSeedShopData(result.illust_id);
            msystem.ChangeUserData(1, result.money, false);
            msystem.ChangeUserData(2, result.star, false);
            GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
            PublicManager.m_MainController.CloseLoading();

            ShowWin(m_set_potID, m_set_SpriteName);
        }
        else if (result.result == (int)GlobalConsts.ErrorNumber.NEED_SYNC_CURRENCY) {
            SyncDataNow();
        }
        else if (result.result == (int)GlobalConsts.ErrorNumber.NEED_SYNC_ILLUST) {
            SyncIllustData();
        }
        else {
            Fail_Connect(0, "error");
        }
    }
    private void SyncDataNow() {
        string url = Memory.Instance.serverUrl + "/ajax_GetCurrency.aspx";

        Dictionary<string, string> form = new Dictionary<string, string>();

        form.Add("user_key", Memory.Instance.userkey);
        form.Add("uuid", Memory.Instance.uuid);

        PublicManager.m_HttpRequester.Request_For_Structured<GetCurrencyResult>(url, form, GetUserDataResult, Fail_Connect);
    }
    private void SyncIllustData() {
        string url = Memory.Instance.serverUrl + "/ajax_GetIllust.aspx";

        Dictionary<string, string> form = new Dictionary<string, string>();

        form.Add("user_key", Memory.Instance.userkey);
        form.Add("uuid", Memory.Instance.uuid);

        PublicManager.m_HttpRequester.Request_For_Structured<GetIllustResult>(url, form, this.GetIllustResult, Fail_Connect);
    }

    /// <summary>
    /// User data slots 1, 2 and 8 are overwritten with the server's money, star and heart before
    /// saving and redrawing the top bar.
    /// </summary>
    private void GetUserDataResult(GetCurrencyResult result) {
        int[] user_data = msystem.LoadUserData();
        user_data[1] = result.money;
        user_data[2] = result.star;
        user_data[8] = result.heart;
        msystem.SaveUserData(user_data);

        GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();

        PublicManager.m_MainController.CloseLoading();
        PublicManager.m_MainController.Alert(
            msystem.TextLoad(105),
            msystem.TextLoad(3), 0, string.Empty
        );
        // The Garden_item_info component on this same GameObject is what gets closed after a
        // resync.
        GetComponent<Garden_item_info>().CloseWin();
    }
    private void GetIllustResult(GetIllustResult result) {
        Memory.Instance.LoadIllustData = result.illust;
        PublicManager.m_MainController.CloseLoading();
        PublicManager.m_MainController.Alert(
            msystem.TextLoad(105),
            msystem.TextLoad(3), 0, string.Empty
        );
        GetComponent<Garden_item_info>().CloseWin();
    }
    /// <summary>
    /// Every network failure, and any unrecognised result code from the purchase, ends here.
    /// Loading is cleared, an error is shown, and the item info window is closed.
    /// </summary>
    private void Fail_Connect(int result, string message) {
        PublicManager.m_MainController.CloseLoading();
        PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
        gameObject.GetComponent<Garden_item_info>().CloseWin();
    }
}
