/*
 * Shows the window that opens a pot and passes the chosen price back to whoever asked for it.
 * ShowWin reads the pot's unlock count from settings and compares it with the number of illusts
 * the player owns. If the count is 0 or has been reached, the "open" price and coin button are
 * shown; otherwise the "buy" price and star button are shown. The chosen type and price are stored
 * in Set_Price. After the confirm dialog, ConfirmedItem sends Set_Price to the caller's object and
 * message name given to ShowWin.
 */
using System;
using System.Collections.Generic;
using Syderex.CodeExtensions;
using UnityEngine;

public class Garden_Pot_Open : MonoBehaviour {
    /// <summary>
    /// Holds keys "type" and "price" for the price last shown. The same instance is sent to the
    /// receiver.
    /// </summary>
    private Dictionary<string, string> Set_Price = new Dictionary<string, string>();

    public tk2dBaseSprite buy_now_price_icon;
    public tk2dTextMesh buy_now_price_label;

    public tk2dBaseSprite buy_unlock_price_icon;
    public tk2dTextMesh buy_unlock_price_label;

    public RPGTextMesh label_title;
    public RPGTextMesh label_condition;

    public GameObject button_buy_coin;
    public GameObject button_buy_star;

    GameObject get_send_obj;
    string get_send_msg;

    //============================================================================
    //	ShowWin
    //============================================================================
    public void ShowWin(string pot_id, GameObject send_obj, string send_msg)
    {
        get_send_obj = send_obj;
        get_send_msg = send_msg;
        // Clearing is required because Add throws on the existing keys when ShowWin runs again.
        Set_Price.Clear();

        int unlockCnt = msystem.SettingLoad(string.Format("pot{0}_unlock_condition_1", pot_id)).ToInt();

        label_title.Text = string.Format(msystem.TextLoad(48), pot_id);
        label_condition.Text = string.Format(msystem.TextLoad(275), unlockCnt);

        // For example, an unlock count of 3 with 2 illusts owned shows the buy-now price on the
        // star button, while 3 or more owned shows the open price on the coin button.
        if (unlockCnt == 0) {
            buy_unlock_price_icon.SetSprite(
                msystem.GetIconFromPriceType(msystem.SettingLoad(string.Format("pot{0}_open_price_type", pot_id))));
            buy_unlock_price_label.text = msystem.SettingLoad(string.Format("pot{0}_open_price_value", pot_id));
            button_buy_coin.SetActive(true);
            button_buy_star.SetActive(false);
            Set_Price.Add("type", msystem.SettingLoad(string.Format("pot{0}_open_price_type", pot_id)));
            Set_Price.Add("price", msystem.SettingLoad(string.Format("pot{0}_open_price_value", pot_id)));
        }
        else {
            if (msystem.GetIllustHaveCount() >= unlockCnt) {
                buy_unlock_price_icon.SetSprite(
                    msystem.GetIconFromPriceType(msystem.SettingLoad(string.Format("pot{0}_open_price_type", pot_id))));
                buy_unlock_price_label.text = msystem.SettingLoad(string.Format("pot{0}_open_price_value", pot_id));
                button_buy_coin.SetActive(true);
                button_buy_star.SetActive(false);
                Set_Price.Add("type", msystem.SettingLoad(string.Format("pot{0}_open_price_type", pot_id)));
                Set_Price.Add("price", msystem.SettingLoad(string.Format("pot{0}_open_price_value", pot_id)));
            }
            else {
                buy_now_price_icon.SetSprite(
                    msystem.GetIconFromPriceType(msystem.SettingLoad(string.Format("pot{0}_buy_price_type", pot_id))));
                buy_now_price_label.text = msystem.SettingLoad(string.Format("pot{0}_buy_price_value", pot_id));
                button_buy_coin.SetActive(false);
                button_buy_star.SetActive(true);
                Set_Price.Add("type", msystem.SettingLoad(string.Format("pot{0}_buy_price_type", pot_id)));
                Set_Price.Add("price", msystem.SettingLoad(string.Format("pot{0}_buy_price_value", pot_id)));
            }
        }

        //▶ SE
        PublicManager.m_SoundController.PlaySE_ID(9);

        this.gameObject.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }

    /// <summary>
    /// Both buttons raise the same confirmation. Confirming calls ConfirmedItem, and cancelling
    /// calls CloseWin through the dialog's callback names.
    /// </summary>
    private void OpenCoin() {
        PublicManager.m_MainController.Confirm(msystem.TextLoad(325), msystem.TextLoad(3), gameObject, "ConfirmedItem", "CloseWin", 0.0f);
    }
    private void OpenStar() {
        PublicManager.m_MainController.Confirm(msystem.TextLoad(325), msystem.TextLoad(3), gameObject, "ConfirmedItem", "CloseWin", 0.0f);
    }
    private void ConfirmedItem() {

        //▶ SE
        PublicManager.m_SoundController.PlaySE_ID(2);	// button click

        // With DontRequireReceiver, a target object without the named method gets no error, and
        // the window still closes.
        get_send_obj.SendMessage(get_send_msg, Set_Price, SendMessageOptions.DontRequireReceiver);

        CloseWin();
    }

    private void CloseWin()
    {
        //▶ SE
        PublicManager.m_SoundController.PlaySE_ID(1);	// button click

        this.gameObject.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }

    // 백버튼
    private void ResetBackbutton() {
        Memory.Instance.BackButton = false;
    }
}
