/*
 * Shows the combine window for one row of db_combine_mand_list and sends the combine request.
 * ShowCombineInfo loads the row and the required mandrake and shows the loading screen. It then
 * either loads the icon bundle asynchronously or calls GetAssetBundleMandrakeIcon directly with
 * null. That callback fills the texts and up to three material slots, hides the combine button if
 * any material is short, and opens the window. CombineMandrake checks the balance,
 * CombineMandrakeProcess posts materials and prices to the server, and CombineMandrakeResult
 * applies the reply to local data.
 */
using UnityEngine;
using System.Collections.Generic;
using Syderex.CodeExtensions;
using OwlDataAssetComponent;

public class combine_info : MonoBehaviour {

    public GameObject[] Slot_Mate = new GameObject[3];

    public GameObject Button_Combine;
    public tk2dBaseSprite Price_Icon;
    public tk2dTextMesh Price_Value;

    public RPGTextMesh Result_Mand_title;
    public RPGTextMesh Result_Mand_name;
    public tk2dBaseSprite Condition_Mand_icon;

    public RPGTextMesh Result_text;

    private Dictionary<string, string> getDB;
    /// <summary>
    /// Set to true on each show and cleared by any short material.
    /// </summary>
    private bool process_ok;    //진행가능여부
    /// <summary>
    /// Index into LoadUserData. As CombineMandrakeProcess sends it, 1 is money and 2 is star.
    /// </summary>
    private int set_price_type;
    private int set_price_value;


    private Dictionary<string, string> getCondiMandDB;
    
    /// <summary>
    /// Bundle from the last icon load, kept so its atlas stays usable while the window is open.
    /// Unload(true) also destroys assets loaded from it.
    /// </summary>
    private AssetBundle LoadIconAsset;

    void UnloadAssets() {
        if (LoadIconAsset != null) {
            LoadIconAsset.Unload(true);
        }
    }

    public void ShowCombineInfo(string item_id)
    {
        PublicManager.m_SoundController.PlaySE_ID(9);
        // Frees the previous bundle before requesting a new one.
        UnloadAssets();
        getDB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_combine_mand_list", "id", item_id)[0];

        getCondiMandDB = msystem.GetMandrakeData(getDB["mand_type"], getDB["mand_id"]);

        set_price_type  = getDB["price_type"].ToInt();
        set_price_value = getDB["price_value"].ToInt();

        PublicManager.m_MainController.ShowLoading();
        
        // mandType "2" icons come from the already loaded mix atlas, so no bundle is fetched.
        if(getCondiMandDB["mandType"] == "2") {
            GetAssetBundleMandrakeIcon(null);
        }
        else {
            PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("icon_mand_group{0}.unity3d", getCondiMandDB["group"]), GetAssetBundleMandrakeIcon);
        }
    }

    /// <summary>
    /// 만드레이크 아이콘 로드
    /// </summary>
    void GetAssetBundleMandrakeIcon(AssetBundle tmp_AssetBundle) {

        //-- 조건만드레이크 설정
        Dictionary<string, string> mdr = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_mand_list_mix", "id", getDB["result_id"])[0];

        Result_Mand_title.Text = mdr["category_name"];
        Result_Mand_name.Text = string.Format("{0} {1}", mdr["character_title"], mdr["character_name"]);

        if (tmp_AssetBundle != null) {

            var myTK2DICD = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("atlas_icon_mand_group{0}", getCondiMandDB["group"]));
            Condition_Mand_icon.SetSprite(myTK2DICD, getCondiMandDB["sprite"]);
        }
        else {
            Condition_Mand_icon.SetSprite(Memory.Instance.Asset_icon_mix_asset_col, getCondiMandDB["sprite"]);
        }
        LoadIconAsset = tmp_AssetBundle;

        // The row text uses the literal "/n" as its line-break marker.
        Result_text.Text        = getDB["dis"].Replace("/n", System.Environment.NewLine);

        process_ok = true;

        //-- 재료 설정
        for (int i = 0; i < 3; i++)
        {
            if (getDB[string.Format("mate{0}_id", i + 1)] == "-")
            {
                Slot_Mate[i].SetActive(false);
            }
            else
            {
                // Owned versus required count. For example, 2 owned of 3 shows "2 / 3" in red and
                // blocks combining.
                int check_cnt = Memory.Instance.MaterialData.Get(getDB[string.Format("mate{0}_id", i + 1)].ToInt());
                int need_cnt = getDB[string.Format("mate{0}_cnt", i + 1 )].ToInt();

                Slot_Mate[i].transform.Find("need_cnt").GetComponent<tk2dTextMesh>().text =
                    string.Format("{0} / {1}", check_cnt, need_cnt);


                Slot_Mate[i].transform.Find("need_item_name").GetComponent<RPGTextMesh>().Text =
                    OwlDataAssetManager.Instance.GetDataById("db_combine_mate_list_v2", "name", getDB[string.Format("mate{0}_id", i + 1)]);

                Slot_Mate[i].GetComponent<tk2dBaseSprite>().SetSprite(
                    Memory.Instance.Asset_icon_mand_asset_col, 
                    OwlDataAssetManager.Instance.GetDataById("db_combine_mate_list_v2", "icon", getDB[string.Format("mate{0}_id", i + 1)])
                    );

                if (check_cnt < need_cnt) {
                    Slot_Mate[i].transform.Find("need_cnt").GetComponent<tk2dTextMesh>().color
                        = msystem.SetColor(255, 30, 35);
                    process_ok = false;
                }
            }
        }

        if (!process_ok) {
            Button_Combine.SetActive(false);
        }
        else {

            // The price is filled only when combining is possible.
            Price_Icon.SetSprite(msystem.GetIconFromPriceType(getDB["price_type"]));
            Price_Value.text = getDB["price_value"];

        }

        PublicManager.m_MainController.CloseLoading();
        GetComponent<PlayMakerFSM>().Fsm.Event("show_win");

    }
    
    void CloseWin() {
        PublicManager.m_SoundController.PlaySE_ID(2);
        GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }

    void ResetBackbutton()
    {
        UnloadAssets();
        Memory.Instance.BackButton = false;
    }

    ///////////////////////////////////////////////////////////////

    void CombineMandrake() {

        PublicManager.m_SoundController.PlaySE_ID(2);

        // Not enough of the price currency leads to the shop for that currency instead of the
        // request.
        if (msystem.LoadUserData()[set_price_type] >= set_price_value) {
            PublicManager.m_MainController.ShowLoading();
            CombineMandrakeProcess();
        }
        else {
            PublicManager.m_MainController.GoShop(msystem.TextLoad(set_price_type+30), msystem.TextLoad(3), set_price_type);
        }
    }

    void CombineMandrakeProcess() {

        string url = string.Format("{0}/ajax_CompositeMandrake.aspx", Memory.Instance.serverUrl);

        Dictionary<string, string> pDict = new Dictionary<string, string>();
        pDict.Add("user_key", Memory.Instance.userkey);
        pDict.Add("uuid", Memory.Instance.uuid);

        //재료가 null인 경우 "0"으로 넘어간다.
        for (int lmd = 1; lmd <= 3; lmd++) {
            // Each used material sends its table key, id, required count and current owned count.
            if (getDB[string.Format("mate{0}_id", lmd)] != "-") {
                pDict.Add(string.Format("use{0}_material_table_key", lmd), Memory.Instance.MaterialData.GetTableKey(getDB[string.Format("mate{0}_id", lmd)].ToInt()).ToString());
                pDict.Add(string.Format("use{0}_material_id", lmd), getDB[string.Format("mate{0}_id", lmd)]);
                pDict.Add(string.Format("use{0}_material_count", lmd), getDB[string.Format("mate{0}_cnt", lmd)]);
                pDict.Add(string.Format("current_use{0}_material_count", lmd), Memory.Instance.MaterialData.Get(getDB[string.Format("mate{0}_id", lmd)].ToInt()).ToString());
            } else {
                pDict.Add(string.Format("use{0}_material_table_key", lmd), "0");
                pDict.Add(string.Format("use{0}_material_id", lmd), "0");
                pDict.Add(string.Format("use{0}_material_count", lmd), "0");
                pDict.Add(string.Format("current_use{0}_material_count", lmd), "0");
            }
        }

        pDict.Add("current_star", msystem.LoadUserData()[2].ToString());
        pDict.Add("current_money", msystem.LoadUserData()[1].ToString());

        // price_type "1" charges money; any other value charges star.
        if (getDB["price_type"] == "1") {
            pDict.Add("star", "0");
            pDict.Add("money", getDB["price_value"]);
        }
        else {
            pDict.Add("star", getDB["price_value"]);
            pDict.Add("money", "0");
        }

        pDict.Add("mandrake_composite_id", getDB["result_id"]);

        PublicManager.m_HttpRequester.Request_For_Structured<CompositeMandrakeResult>(url, pDict, CombineMandrakeResult, Fail_Connect);

    }

    void Fail_Connect(int result, string message) {
        PublicManager.m_MainController.CloseLoading();
        PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3));
    }

    void CombineMandrakeResult(CompositeMandrakeResult result) {
        // Only result 0 is success; any other value is handled like a connection failure.
        if (result.result == 0) {
            msystem.SaveMandrake3(result.mandrake_composite_id, 1);
            // Stores the returned money and star, then subtracts the used counts locally. A
            // material id of 0 marks an unused slot.
            msystem.ChangeUserData(1, result.money, false);
            msystem.ChangeUserData(2, result.star, false);

            if (result.use1_material_id > 0) {
                Memory.Instance.MaterialData.Inc(result.use1_material_id, result.use1_material_count * -1);
            }

            if (result.use2_material_id > 0) {
                Memory.Instance.MaterialData.Inc(result.use2_material_id, result.use2_material_count * -1);
            }

            if (result.use3_material_id > 0) {
                Memory.Instance.MaterialData.Inc(result.use3_material_id, result.use3_material_count * -1);
            }

            PublicManager.m_MainController.CloseLoading();
            GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();

            // Shows the new-find screen for the result and reopens the combine main before closing
            // this window.
            PublicControl.m_SceneControl.Open_NewFind(2, result.mandrake_composite_id, 0);
            PublicControl.m_SceneControl.Open_Combine_Main();

            CloseWin();

        }
        else {
            Fail_Connect(0, "error");
        }
    }
    ///////////////////////////////////////////////////////////////

}
