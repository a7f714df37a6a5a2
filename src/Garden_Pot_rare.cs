/*
 * Controls the rare-mandrake button for one seed and performs the star-paid request for a rare
 * mandrake. SettingSeedInfo keeps the seed row, collects the rare list rows whose group is the
 * seed's item_id and whose get is not "0", and computes a button state. The button group and
 * button look are then set from that state. GetRareMandrake reacts to the stored state. State 5
 * asks for star payment, and the confirm callback sends the server request; a successful reply
 * records the new mandrake and closes the pot info window.
 */
using System;
using System.Collections.Generic;
using Syderex.CodeExtensions;
using OwlDataAssetComponent;
using UnityEngine;

public class Garden_Pot_rare : MonoBehaviour {
    /// <summary>
    /// The two groups are shown one at a time: index 0 when the rare system is open for this seed
    /// type, index 1 otherwise.
    /// </summary>
    public GameObject[] Object_Button_Group = new GameObject[2];

    public RPGTextMesh Object_Disable_Text;

    public GameObject Object_Button;
    public tk2dBaseSprite Object_Button_BG;

    private Dictionary<string, string> SeedDB;
    private Dictionary<int, Dictionary<string, string>> MandDB;
    /// <summary>
    /// Button state from GetRareButtonState, 1 to 5, cached here because GetRareMandrake branches
    /// on it later.
    /// </summary>
    private int Check_button_state;

    public void SettingSeedInfo(Dictionary<string, string> a_seedDB, string a_shinsundo)
    {
        SeedDB = a_seedDB;

        Dictionary<int, Dictionary<string, string>> mandList = OwlDataAssetManager.Instance.FindData(
            "db_mand_list_rare", "group", this.SeedDB["item_id"]);

        // Kept rows are packed under keys 0..n-1 so that GetRareMandrakeId can walk them in order.
        this.MandDB = new Dictionary<int, Dictionary<string, string>>();
        int index = 0;
        for (int i=0; i<mandList.Count; i++) {
            if (mandList[i]["get"] != "0") {
                this.MandDB.Add(index, mandList[i]);
                index++;
            }
        }

        Check_button_state = GetRareButtonState();

        Object_Disable_Text.gameObject.SetActive(false);
        
        // Freshness "0" and "1" each check their own open setting. Any other value leaves both
        // groups as they were.
        if (a_shinsundo == "0") {
            if (msystem.SettingLoad("get_rare_system_open") == "0") {
                Object_Button_Group[0].SetActive(false);
                Object_Button_Group[1].SetActive(true);

            }
            else {
                Object_Button_Group[0].SetActive(true);
                Object_Button_Group[1].SetActive(false);
            }
        }
        else if (a_shinsundo == "1") {
            if (msystem.SettingLoad("get_rare_system_open_sinsundo") == "0") {
                Object_Button_Group[0].SetActive(false);
                Object_Button_Group[1].SetActive(true);

            }
            else {
                Object_Button_Group[0].SetActive(true);
                Object_Button_Group[1].SetActive(false);
            }
        }

        // States 2 and 3 keep the button visible but drawn as disabled, so a tap still explains
        // why. State 4 hides it behind text 416. State 1 forces the closed group with text 415.
        switch (Check_button_state) {
            case 1:
                Object_Disable_Text.gameObject.SetActive(true);
                Object_Disable_Text.Text = msystem.TextLoad(415);
                Object_Button_Group[0].SetActive(false);
                Object_Button_Group[1].SetActive(true);
                break;

            case 2:
                Object_Button.SetActive(true);
                this.Object_Button_BG.SetSprite("UI_Btn_disable");
                break;

            case 3:
                Object_Button.SetActive(true);
                this.Object_Button_BG.SetSprite("UI_Btn_disable");
                break;

            case 4:
                Object_Disable_Text.gameObject.SetActive(true);
                Object_Disable_Text.Text = msystem.TextLoad(416);
                Object_Button.SetActive(false);
                break;

            case 5:
                Object_Button.SetActive(true);
                this.Object_Button_BG.SetSprite("UI_Btn_normal");
                break;

        }
    }

    /// <summary>
    /// Checks run in order and the first failure wins. For example, with rare_count "5", mid_1 = 10
    /// holding 3, mid_2 = 0 skipped and mid_3 = 12 holding 1, all ingredients are mastered and the
    /// total of 4 is below 5, so the state is 3.
    /// </summary>
    private int GetRareButtonState() {
        if (SeedDB["rare_count"] == "0") return 1;

        for (int i=1; i<=3; i++) {
            int mandId = this.SeedDB[string.Format("mid_{0}", i)].ToInt();
            if (mandId != 0) {
                if (!msystem.GetMandMasterCheck(mandId)) {
                    return 2;
                }
            }
        }

        if (GetIngredientMandrakeCount() < SeedDB["rare_count"].ToInt()) return 3;

        if (GetRareMandrakeId() == "0") return 4;
        else return 5;

    }

    /// <summary>
    /// Sums type-0 counts of the non-zero ingredient ids mid_1 to mid_3.
    /// </summary>
    private int GetIngredientMandrakeCount() {
        int mandCount = 0;
        for (int i=1; i<=3; i++) {
            int mandId = this.SeedDB[string.Format("mid_{0}", i)].ToInt();
            if (mandId != 0) {
                mandCount += msystem.GetMandCount(0, mandId);
            }
        }

        return mandCount;
    }

    private void GetRareMandrake() {
        switch(Check_button_state) {
            case 2:
                PublicManager.m_MainController.ViewMsg(msystem.TextLoad(411), msystem.TextLoad(3), 0, string.Empty);
                break;

            case 3:
                PublicManager.m_MainController.ViewMsg(
                    string.Format(msystem.TextLoad(412), this.SeedDB["rare_count"], GetIngredientMandrakeCount()),
                    msystem.TextLoad(3), 0, string.Empty
                );
                break;

            // Price type "2" is stars, with the amount from get_rare_system_price.
            case 5:
                List<string> setPrice = new List<string>();
                setPrice.Add("2");
                setPrice.Add(msystem.SettingLoad("get_rare_system_price"));

                PublicManager.m_MainController.ConfirmMoney(setPrice, msystem.TextLoad(413), msystem.TextLoad(3), 
                    gameObject, "ConfirmGetRareMandrake", "CancelGetRareMandrake");

                break;

        }
    }
    private void CancelGetRareMandrake() {
        UnityEngine.Debug.Log("Canceled.");
    }

    /// <summary>
    /// Returns the id of the first listed rare mandrake with a type-1 count of 0, or "0" if all are
    /// owned.
    /// </summary>
    private string GetRareMandrakeId() {
        for (int i=0; i<this.MandDB.Count; i++) {
            if (msystem.GetMandCount(1, this.MandDB[i]["id"].ToInt()) == 0) {
                return this.MandDB[i]["id"];
            }
        }

        return "0";
    }

    private void ConfirmGetRareMandrake(List<string> setPriceList) {
        PublicManager.m_MainController.ShowLoading();

        // The target is recomputed at confirm time, not taken from the earlier state check.
        string getMandakeId = GetRareMandrakeId();
        UnityEngine.Debug.Log("GetRareMandrake " + getMandakeId);

        string url = Memory.Instance.serverUrl + "/ajax_IncMandrakeForCurrency.aspx";

        Dictionary<string, string> form = new Dictionary<string, string>();
        form.Add("user_key", Memory.Instance.userkey);
        form.Add("uuid", Memory.Instance.uuid);
        form.Add("mandrake_type", "1");
        form.Add("mandrake_table_key", msystem.GetMandrakeTableKey(1, getMandakeId.ToInt()));
        form.Add("mandrake_id", getMandakeId);
        form.Add("use_money", "0");
        // Only the star amount is charged, taken from slot 1 of the price list.
        form.Add("use_star", setPriceList[1]);
        form.Add("current_money", msystem.LoadUserData()[1].ToString());
        form.Add("current_star", msystem.LoadUserData()[2].ToString());

        PublicManager.m_HttpRequester.Request_For_Structured<IncMandrakeCurrencyResult>(url, form, ResultGetRareMandrake, Fail_Connect);
    }

    private void Fail_Connect(int result, string message) {
        PublicManager.m_MainController.CloseLoading();
        PublicManager.m_MainController.Alert(
            msystem.TextLoad(38),
            msystem.TextLoad(3), 0, string.Empty
        );
    }
    /// <summary>
    /// On success the find is queued for display, the count of that rare mandrake is saved, stars
    /// are updated from use_star, and the Garden_Pot_info window on this object closes. Any
    /// non-zero result goes to Fail_Connect.
    /// </summary>
    private void ResultGetRareMandrake(IncMandrakeCurrencyResult result) {
        if (result.result == 0) {
            PublicManager.m_MainController.CloseLoading();
            Dictionary<string, int> findPack = new Dictionary<string, int>();
            findPack.Add("mand_type", 1);
            findPack.Add("mand_id", result.mandrake_id);
            findPack.Add("info_type", 0);
            PublicManager.m_MainController.PendingNewFinds.Push(findPack);

            msystem.SaveMandrakeCount(1, result.mandrake_id, 1);
            msystem.ChangeUserData(2, result.use_star, false);
            GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();

            GetComponent<Garden_Pot_info>().CloseWin();
        }
        else {
            Fail_Connect(0, "error");
        }
    }
}
