/*
 * Runs the shop screen: it fetches the item list from the server, fills a fixed grid of item slots
 * for the chosen category, and carries a purchase from the confirm dialog through payment to the
 * server and back. ShowList starts the chain, ConnectDB loads the list into getShopDB, and
 * ShowShopList draws it once the store connection (or, on OneStore, the list alone) is ready. A
 * purchase goes TouchBuyItem, ConfirmBuyItem, either a store payment callback or a direct currency
 * check, then ProcessChangeMoney, BuyItemComplete and CheckBlockUser. The nowBuying flag blocks a
 * second purchase until a closing callback clears it, and when the server rejects a purchase
 * SyncDataNow and GetItemData reload currency and the watering item from the server. Select_id,
 * setIAPID and the other purchase fields are shared between these steps, so they must not be
 * changed while a purchase is in flight.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Syderex.CodeExtensions;

using Tapjoy;

/// <summary>
/// ShopStore<br/>
/// 상점.
/// </summary>
public class Shop_Store_Main : MonoBehaviour
{
    /// <summary>
    /// Its children are the reusable item slots; ShowShopList fills, names and hides them in child
    /// order, so the number of children caps how many items a category can show.
    /// </summary>
    public UIGrid ItemListGrid;

    public GameObject Categori_Group;

    public RPGTextMesh Object_Water_Count;

    #region 서버상점상품 관련

    /// <summary>
    /// Last shop list returned by the server; the purchase steps index its shopInfos with
    /// Select_id, so it must be loaded before any buy button is handled.
    /// </summary>
    private ShopList_v2 getShopDB;

    #endregion

    #region 일반 상점 상품 관련

    //Toggle category of main item list.
    private int NowCategori;
    //Order of select Item
    private int Select_id;
    //Get item order_id from purchase request.
    string setOrderID;
    //Get iap_id on item.
    string setIAPID;
    //GooglePlayStore IAP_ID
    string setPRODUCTID;
    //Get IAP_USD_Price.
    string tempPayvalue;

    //Shop_top price text.
    tk2dTextMesh _cointext;
    tk2dTextMesh _erutext;
    tk2dSpriteCollectionData col_wf;

    #endregion

    /// <summary>
    /// Fetched in ShowList; CloseWin, CloseFreeStarShop and ShowShopList send events to it, so
    /// ShowList must run before them.
    /// </summary>
    private PlayMakerFSM m_FSM;
    /// <summary>
    /// Items of the current category keyed 0, 1, 2... in server order, rebuilt on every
    /// ShowShopList call; each key equals the index of the grid slot that shows it.
    /// </summary>
    private Dictionary<int, Dictionary<string, string>> ShopDataALL;
    private Dictionary<string, string> ShopData;
    #region In-app purchase Code.
    //IAP Manager
    public IAPManager InAppManager;
    //OneStore Manager
    OneStoreIapManager OneStore;

    //Buying item check.
    private bool nowBuying = false;

    /// <summary>
    /// Tracking data handed over by the IAP manager on a successful purchase, later passed to
    /// Tapjoy in ResultBlockUser.
    /// </summary>
    Dictionary<ClientConsts.TapjoyTrackIAP, string> TrackData;
    /// <summary>
    /// When true, BuyItemComplete sends a Tapjoy purchase event using setPRODUCTID and
    /// tempPayvalue; ProcessChangeMoney sets it false whenever a receipt token is sent.
    /// </summary>
    bool IsTracking = false;
    #endregion

    private string SetIAPID = string.Empty;

    /// <summary>
    /// Opens the shop at a given category: it resets the price remembered from the previous
    /// purchase, refreshes the side buttons and watering count, shows the loading overlay and
    /// starts the server request whose callbacks end by drawing the list.
    /// </summary>
    public void ShowList(int categori)
    {
        tempPayvalue = null;
        NowCategori = categori;

        ///서비스 종료에 따른 버튼 컨트롤
        CheckServiceButtons();

        UpdateWaterCount();

        PublicManager.m_MainController.ShowLoading ();

        // Must be set before any FSM event is sent; ShowShopList fires show_win at the end of this
        // chain.
        m_FSM = this.gameObject.GetComponent<PlayMakerFSM> ();

        SetCategoriMenu(categori);
        ConnectDB ();
    }

    void CheckServiceButtons()
    {
        // A setting of "0" hides the button; any other value leaves it in its current state, and
        // nothing here turns it back on.
        if (msystem.SettingLoad("offerwall_menu_android") == "0")
        {
            this.Categori_Group.transform.Find("Button_FreeStar").gameObject.SetActive(false);
        }

        if (msystem.SettingLoad("pointpark_view_android") == "0")
        {
            this.Categori_Group.transform.Find("Button_PointPark").gameObject.SetActive(false);
        }
    }

    void UpdateWaterCount()
    {
        this.Object_Water_Count.Text = msystem.GetItemHaveCount(Memory.Instance.WateringPotSlotID).ToString();
    }

    void SetCategoriMenu(int cate)
    {
        // Sets the toggle named Button_<cate>, e.g. Button_1 for category 1, to on; this only
        // marks the tab, the list itself is drawn later by ShowShopList.
        this.Categori_Group.transform.Find(string.Format("Button_{0}",cate)).GetComponent<UIToggle>().value = true;
    }

    void CloseWin(){
        PublicManager.m_SoundController.PlaySE_ID (1);
        m_FSM.Fsm.Event("close_win");
    }

    void ResetBackbutton(){
        Memory.Instance.BackButton = false;
    }

    void CloseFreeStarShop()
    {
        PublicManager.m_SoundController.PlaySE_ID(1);
        m_FSM.Fsm.Event("close_FreeStarShop");
    }

    void OpenStarShop()
    {
        PublicManager.m_SoundController.PlaySE_ID(2);

        PublicControl.m_SceneControl.Open_SelectOfferwall();
    }

    void OpenPointPark()
    {
        ///오픈 플랫폼에 차이에 따른 URL 변경
        if (Application.platform == RuntimePlatform.Android)
        {
            // Only Android and iOS open a page; on other platforms this does nothing.
            Application.OpenURL(msystem.SettingLoad("pointpark_url_android"));
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL(msystem.SettingLoad("pointpark_url_ios"));
        }
    }

    private void ConnectDB()
    {
        string _url = Memory.Instance.serverUrl + "/ajax_GetShopInfo_v2.aspx";

        Dictionary<string, string> _param = new Dictionary<string, string>();

        _param.Add("UserKey", Memory.Instance.userkey);

        // Market code sent to the server: 1 for Google Play, 2 for OneStore, and 0 for iOS and for
        // any other market or platform.
        string _mkType = "0";

        if (Application.platform == RuntimePlatform.Android)
        {
            if (Memory.Instance.MarketInfo == "G")
            {
                _mkType = "1";
            }
            else if (Memory.Instance.MarketInfo == "O")
            {
                // The OneStore manager is only looked up here, so ConfirmBuyItem can use it only
                // after a OneStore shop list request has been made.
                OneStore = this.GetComponent<OneStoreIapManager>();
                _mkType = "2";
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _mkType = "0";
        }

        _param.Add("market_type", _mkType);

        // Asynchronous; GetShopInfo or Fail_GetShopInfo continues the flow, and the loading
        // overlay stays up until one of them closes it.
        PublicManager.m_HttpRequester.Request_For_Structured<ShopList_v2>(_url, _param, GetShopInfo, Fail_GetShopInfo);
    }

    void Fail_GetShopInfo(int result, string msg)
    {
        Fail_Connection(result, msg);
    }

    void GetShopInfo(ShopList_v2 result)
    {
        this.getShopDB = result;

        // OneStore payments go through OneStoreIapManager, so the list is drawn at once; other
        // markets first connect the IAP manager and draw the list in IAPConnectComplete.
        if (Memory.Instance.MarketInfo == "O")
        {
            ShowShopList();
        }
        else
        {
            InAppManager = this.GetComponent<IAPManager>();
            InAppManager.Connect(IAPConnectComplete);
        }
    }

    void IAPConnectComplete(bool result)
    {
        // The list is drawn whether or not the connection succeeded, since the result is not
        // checked.
        ShowShopList();
    }

    /// <summary>
    /// View category to change category.
    /// </summary>
    /// <param name="btn_name">Btn_name.</param>
    void ViewCate(GameObject btn_name){

        PublicManager.m_SoundController.PlaySE_ID (2);

        // Button names other than Button_0 to Button_2 leave the current category unchanged and
        // just redraw it.
        switch (btn_name.name) {
        case "Button_0": this.NowCategori = 0;
            break;
        case "Button_1": this.NowCategori = 1;
            break;
        case "Button_2": this.NowCategori = 2;
            break;
        }

        ShowShopList ();
    }

    /// <summary>
    /// Shows the shop list view.
    /// </summary>
    void ShowShopList(){
	
        // Maps the tab to the server get_type it lists: tab 0 shows get_type 2, tab 1 shows
        // get_type 1, tab 2 shows get_type 140. Any other tab keeps 0, so only items with get_type
        // 0 would match.
        int check_num = 0;

        switch (NowCategori) {
            case 0:
                check_num = 2;
                break;
            case 1:
                check_num = 1;
                break;
            case 2:
                check_num = 140;
                break;
        }

        int _currentNumber = 0;

        ShopDataALL = new Dictionary<int, Dictionary<string, string>>();

        for (int i = 0; i < getShopDB.shopInfos.Count; i++)
        {
            // A fresh dictionary per item keeps entries already stored in ShopDataALL from being
            // overwritten; it is left unused when the item does not match.
            ShopData = new Dictionary<string, string>();

            if (check_num == getShopDB.shopInfos[i].get_type)
            {
                ShopData.Add("id", getShopDB.shopInfos[i].id.ToString());
                ShopData.Add("icon", getShopDB.shopInfos[i].icon);
                ShopData.Add("get_type", getShopDB.shopInfos[i].get_type.ToString());
                ShopData.Add("get_value", getShopDB.shopInfos[i].get_value.ToString());
                ShopData.Add("discript", getShopDB.shopInfos[i].description);
                ShopData.Add("price_type", getShopDB.shopInfos[i].price_type.ToString());

                // iOS builds show price_ios, all others price_android.
                if(Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    ShopData.Add("price_value", getShopDB.shopInfos[i].price_ios.ToString());
                }
                else
                {
                    ShopData.Add("price_value", getShopDB.shopInfos[i].price_android.ToString());
                }

                ShopData.Add("dc", getShopDB.shopInfos[i].dc.ToString());
                ShopData.Add("show_new", getShopDB.shopInfos[i].show_new.ToString());
                ShopData.Add("iap_id", getShopDB.shopInfos[i].iap_id);
                ShopData.Add("product_id", getShopDB.shopInfos[i].product_id);

                this.ShopDataALL.Add(_currentNumber, ShopData);

                _currentNumber++;
            }
        }

        for(int i = 0; i < this.ItemListGrid.transform.childCount; i++)
        {
            GameObject _item = this.ItemListGrid.transform.GetChild(i).gameObject;

            ///물품상자가 상품 불러온 내용보다 많으면 비
            if (i < this.ShopDataALL.Count)
            {
                // Slot i shows ShopDataALL[i]; e.g. with 5 matching items and 8 slots, slots 0 to
                // 4 are filled and 5 to 7 hidden, while items beyond the slot count are never
                // shown.
                _item.SetActive(true);
                
                tk2dBaseSprite _ticon = _item.transform.Find("get_icon").GetComponent<tk2dBaseSprite>();

                _ticon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, ShopDataALL[i]["icon"]);

                _item.transform.Find("get_count").GetComponent<tk2dTextMesh>().text = ShopDataALL[i]["get_value"];
                // The server marks line breaks as the two characters /n, which are turned into
                // real newlines for display.
                _item.transform.Find("item_text").GetComponent<RPGTextMesh>().Text = ShopDataALL[i]["discript"].Replace("/n", System.Environment.NewLine);

                tk2dBaseSprite _ticon_price = _item.transform.Find("price_icon").GetComponent<tk2dBaseSprite>();

                _ticon_price.SetSprite(msystem.GetIconFromPriceType(ShopDataALL[i]["price_type"]));
                // The #,### format adds group separators, so 12000 prints as 12,000; a price of 0
                // prints as an empty string.
                _item.transform.Find("price_value").GetComponent<RPGTextMesh>().Text = String.Format("{0:#,###}", OwlStringExtensions.ToInt(ShopDataALL[i]["price_value"]));
                _item.transform.Find("price_value_shadow").GetComponent<RPGTextMesh>().Text = String.Format("{0:#,###}", OwlStringExtensions.ToInt(ShopDataALL[i]["price_value"]));

                // A dc of "0" hides the sale badge; any other value is shown as the badge text as
                // received.
                if (ShopDataALL[i]["dc"] == "0")
                {
                    _item.transform.Find("sale").gameObject.SetActive(false);
                }
                else
                {
                    _item.transform.Find("sale").gameObject.SetActive(true);
                    _item.transform.Find("sale").GetComponent<tk2dTextMesh>().text = ShopDataALL[i]["dc"];
                }
                // show_new values 1, 2 and 3 pick the new, hot and best badges; any value outside
                // 0 to 3 leaves the badge as the slot last had it, since slots are reused between
                // redraws.
                switch (ShopDataALL[i]["show_new"])
                {
                    case "0":
                        _item.transform.Find("hot_icon").gameObject.SetActive(false);
                        break;
                    case "1":
                        _item.transform.Find("hot_icon").gameObject.SetActive(true);
                        _item.transform.Find("hot_icon").GetComponent<tk2dBaseSprite>().SetSprite("UI_shop_new");
                        break;
                    case "2":
                        _item.transform.Find("hot_icon").gameObject.SetActive(true);
                        _item.transform.Find("hot_icon").GetComponent<tk2dBaseSprite>().SetSprite("UI_shop_hot");
                        break;
                    case "3":
                        _item.transform.Find("hot_icon").gameObject.SetActive(true);
                        _item.transform.Find("hot_icon").GetComponent<tk2dBaseSprite>().SetSprite("UI_shop_best");
                        break;
                }

                // The slot's name carries the item id so TouchBuyItem can recover which item was
                // pressed.
                _item.name = ShopDataALL[i]["id"];
            }
            else
            {
                _item.SetActive(false);
            }
        }

        // Reposition lays out the grid again after slots were shown or hidden.
        this.ItemListGrid.Reposition();

        PublicManager.m_MainController.CloseLoading();

        PublicManager.m_SoundController.PlaySE_ID(9);

        // Fires show_win on every call, including tab switches from ViewCate.
        m_FSM.Fsm.Event("show_win");
    }

    /// <summary>
    /// Touched the buy buile.
    /// </summary>
    /// <param name="a_obj">A_obj.</param>
    public void TouchBuyItem(GameObject a_obj){

        // Ignores taps while a purchase is running; the cancel, failure and completion callbacks
        // clear the flag.
        if (nowBuying) {
            return;
        }

        // The slot name holds the item id; subtracting one gives the index into the full
        // getShopDB.shopInfos list, not into the filtered ShopDataALL, so an item with id 7 is
        // read from shopInfos[6].
        this.Select_id = ((GameObject)a_obj).name.ToInt () - 1;
        this.nowBuying = true;

        // The confirm dialog calls ConfirmBuyItem or CancelBuyItem on this object by name, so
        // those method names must not change.
        PublicManager.m_MainController.Confirm(String.Format(msystem.TextLoad(29), getShopDB.shopInfos[Select_id].description.Replace("/n", System.Environment.NewLine)), msystem.TextLoad (3), gameObject, "ConfirmBuyItem", "CancelBuyItem");
    }

    void CancelBuyItem()
    {
        nowBuying = false;
    }

    /// <summary>
    /// Touched to buy item when price is IAP(Real money).
    /// </summary>
    void ConfirmBuyItem(){
        // Kept for ProcessChangeMoney, which sends it as IAPID, and cleared again in
        // ResultBlockUser.
        this.setIAPID = getShopDB.shopInfos[Select_id].iap_id.ToString();

        // price_type 0 sends the purchase to the store; other price types index the user data
        // array holding the currency to pay with.
        if (getShopDB.shopInfos[Select_id].price_type == 0)
        {
            this.setPRODUCTID = getShopDB.shopInfos[Select_id].product_id.ToString();

            PublicManager.m_MainController.ShowLoading();

            // The Android price is remembered on every platform, for the Tapjoy tracking in
            // BuyItemComplete.
            tempPayvalue = getShopDB.shopInfos[Select_id].price_android.ToString();

            if (Memory.Instance.MarketInfo == "G")
            {
                this.InAppManager.Purchase(getShopDB.shopInfos[Select_id].iap_id, OnComplete_Purchase);
            }
            else if (Memory.Instance.MarketInfo == "O")
            {
                // The payment title uses the description with /n turned into a colon.
                this.OneStore.RequestPaymenet(setPRODUCTID, getShopDB.shopInfos[Select_id].description.Replace("/n", ":"), OnComplete_StoreIAP);
            }
        }
        else if (msystem.LoadUserData()[getShopDB.shopInfos[Select_id].price_type] >= getShopDB.shopInfos[Select_id].price_value && msystem.LoadUserData()[getShopDB.shopInfos[Select_id].price_type] > 0)
        {
            // Reached only when the held amount of the price currency is at least the price and
            // above zero; e.g. price_type 2 with price_value 300 passes with 500 held and fails
            // with 200. Nothing is charged locally here, since BuyItemComplete deducts from the
            // server's answer.
            PublicManager.m_MainController.ShowLoading();

            ProcessChangeMoney();
        }
        else
        {
            nowBuying = false;
            // Not enough currency: the flag is cleared and the player is offered the shop for
            // more.
            PublicManager.m_MainController.GoShop(msystem.TextLoad(32), msystem.TextLoad(3), 2);
        }
    }

    void OnComplete_StoreIAP(bool result, string OrderId, string SignData)
    {
        Debug.Log("OnComplete_StoreIAP " + result);
        Debug.Log(OrderId);
        Debug.Log(SignData);

        if (result)
        {
            // The signature and order id are joined with a semicolon, which ProcessChangeMoney
            // splits back into ReceiptToken and OrderId.
            ProcessChangeMoney(SignData + ";" + OrderId);
        }
        else
        {
            nowBuying = false;
            PublicManager.m_MainController.CloseLoading();
            PublicManager.m_MainController.Alert(msystem.TextLoad(114), msystem.TextLoad(3));
        }
    }

    void OnComplete_Purchase(bool result, string IAPToken, Dictionary<ClientConsts.TapjoyTrackIAP, string> arg_TrackData = null)
    {
        // A failed or cancelled store payment just closes the overlay and unlocks buying, with no
        // message.
        if (!result)
        {
            PublicManager.m_MainController.CloseLoading();
            nowBuying = false;
            return;
        }

        TrackData = arg_TrackData;

        ProcessChangeMoney(IAPToken);
    }

    void CancelIAP(string result)
    {
        PublicManager.m_MainController.CloseLoading();

        if (result == "2")
        {
            PublicManager.m_MainController.Alert(msystem.TextLoad(114), msystem.TextLoad(3));
        }
        else
        {
            PublicManager.m_MainController.Alert(msystem.TextLoad(114), msystem.TextLoad(3));
        }
    }


    /// <summary>
    /// Asks the server to apply the purchase, sending the locally held money, star and heart values
    /// (user data slots 1, 2 and 8) with the item's IAP id and the shop version. Currency purchases
    /// call it with no token; store purchases pass the receipt.
    /// </summary>
    void ProcessChangeMoney(string token = null)
    {
        string _url = Memory.Instance.serverUrl + "/ajax_Purchase_v3.aspx";

        Dictionary<string, string> _param = new Dictionary<string, string>();

        _param.Add("ID", Memory.Instance.userid);
        _param.Add("UUID", Memory.Instance.uuid);
        _param.Add("UserKey", Memory.Instance.userkey);
        _param.Add("Star", msystem.LoadUserData()[2].ToString());
        _param.Add("Heart", msystem.LoadUserData()[8].ToString());
        _param.Add("Money", msystem.LoadUserData()[1].ToString());
		_param.Add("MarketType", getShopDB.market_type.ToString());
		_param.Add("IAPID", setIAPID);
        _param.Add("ShopVersion", getShopDB.m_Version);

        if (!string.IsNullOrEmpty(token))
        {
            // The token is read as receipt;orderId: the part before the first semicolon is escaped
            // for the URL, the part after it becomes OrderId.
            string[] _temp = token.Split(';');

            _param.Add("ReceiptToken", WWW.EscapeURL(_temp[0]));
            _param.Add("OrderId", _temp[1]);
            IsTracking = false;
        }

		PublicManager.m_HttpRequester.Request_For_Structured<PurchaseInfo>(_url, _param, BuyItemComplete, Fail_ProcessChangeMoney);
    }

    void BuyItemComplete(PurchaseInfo result)
    {
        // m_Result 0 is success; any other result alerts the player and resynchronises balances
        // from the server.
        if (result.m_Result == 0)
        {
            if (IsTracking)
            {
                TapjoyManager.Tapjoy_TrackIAP(this.setPRODUCTID, int.Parse(this.tempPayvalue));
                IsTracking = false;
            }

            PublicManager.m_SoundController.PlaySE_ID(5);
            PublicManager.m_MainController.MsgBox(msystem.TextLoad(111), msystem.TextLoad(3));

            //소모 대상 처리
            if (result.m_PaymentType == (int)GlobalConsts.ItemType_2_ItemNumber.Watering)
            {
                // Watering items live in the inventory rather than the user data array, so they
                // are changed with ChangeItemCount; a payment type of 0 skips the deduction.
                msystem.ChangeItemCount(result.m_PaymentType, false, result.m_PaymentAmount);
            }
            else if(result.m_PaymentType != 0)
            {
                msystem.ChangeUserData(result.m_PaymentType, result.m_PaymentAmount, false);
                GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
            }
            //소모처리 끝

            //보상 처리
            if (result.m_MerchandiseType == (int)GlobalConsts.ItemType_2_ItemNumber.Watering)
            {
                // The reward is added the same way, by item count for watering items and to the
                // user data slot otherwise.
                msystem.ChangeItemCount(result.m_MerchandiseType, true, result.m_MerchandiseAmount);
            }
            else
            {
                msystem.ChangeUserData(result.m_MerchandiseType, result.m_MerchandiseAmount, true);
                GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
            }
            //보상처리 끝

            CheckBlockUser ();

        }
        else
        {
            PublicManager.m_MainController.Alert(msystem.TextLoad(112), msystem.TextLoad(3));

            SyncDataNow();
        }
    }

    void CheckBlockUser(){
        // After a successful purchase the account is checked again; ResultBlockUser finishes the
        // purchase whatever the answer.
        string _url = Memory.Instance.serverUrl + "/ajax_CheckValidate.aspx";

        Dictionary<string, string> _param = new Dictionary<string, string>();

        _param.Add("uuid", Memory.Instance.uuid);
        _param.Add("user_key", Memory.Instance.userkey);

        PublicManager.m_HttpRequester.Request_None_Data(_url, _param, ResultBlockUser);
    }

    void ResultBlockUser(int result, string message)
    {
        this.nowBuying = false;

        // Status 201 clears the user key and loads the 1_update scene instead of returning to the
        // shop.
        if (result == 201)
        {
            Memory.Instance.userkey = null;
            Application.LoadLevelAsync ("1_update");
        }
        else
        {
            PublicManager.m_MainController.CloseLoading ();
            UpdateWaterCount();

            if (getShopDB.shopInfos[Select_id].price_type == 0)
            {
                // For real-money items the purchase is reported to Tapjoy and IGAWorks, with the
                // description's /n turned into underscores as the item id.
                string _item_id = getShopDB.shopInfos[Select_id].description.Replace("/n", "_");

                if (string.IsNullOrEmpty(this.setOrderID))
                {
                    this.setOrderID = "unknown";
                }

                TapjoyManager.Tapjoy_TrackIAP(TrackData);
                IGAWorksManager.IGAW_SetBuy(this.setOrderID, this.setIAPID, _item_id, getShopDB.shopInfos[Select_id].price_android);
            }
        }

        // Clearing the IAP id here ends the purchase; the next ConfirmBuyItem sets it again.
        this.setIAPID = null;
    }

    void Fail_ProcessChangeMoney(int result, string msg)
    {
        this.nowBuying = false;

        // Result 1 alerts the player and reloads the shop list; other failures resynchronise
        // currency and the watering item instead.
        if (result == 1)
        {
            PublicManager.m_MainController.Alert(msystem.TextLoad(105), msystem.TextLoad(3));
            ConnectDB();
        }
        else
        {
            SyncDataNow();
        }
    }

    /// <summary>
    /// Shared failure handler for the shop list, currency and inventory requests; it unlocks buying
    /// and closes the overlay so the screen is usable again.
    /// </summary>
    public void Fail_Connection(int result, string msg)
    {
        this.nowBuying = false;
        PublicManager.m_MainController.CloseLoading ();
        PublicManager.m_MainController.Alert (msystem.TextLoad (38), msystem.TextLoad (3));
    }

    /// <summary>
    /// Syncs the date now.
    /// </summary>
    void SyncDataNow()
    {
        // First step of resynchronising after a rejected purchase: it loads currency, then
        // GetUserDataResult chains to GetItemData.
        string _url = Memory.Instance.serverUrl + "/ajax_GetCurrency.aspx";

        Dictionary<string, string> _param = new Dictionary<string, string>();

        _param.Add("user_key", Memory.Instance.userkey);
        _param.Add("uuid", Memory.Instance.uuid);

        PublicManager.m_HttpRequester.Request_For_Structured<GetCurrencyResult>(_url, _param, GetUserDataResult, Fail_Connection);
    }

    void GetUserDataResult(GetCurrencyResult result)
    {
        int[] _getdata = msystem.LoadUserData();

        // Only money, star and heart are replaced; the rest of the saved user data array is
        // written back unchanged.
        _getdata[1] = result.money;
        _getdata[2] = result.star;
        _getdata[8] = result.heart;

        //게임 디비 저장.
        msystem.SaveUserData(_getdata);

        GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();

        GetItemData();
    }

    /// <summary>
    /// Gets the item data.
    /// </summary>
    void GetItemData(){

        // Fetches the server's count of the watering pot item so the local inventory matches it.
        string _url = Memory.Instance.serverUrl + "/ajax_GetInventoryValue.aspx";

        Dictionary<string, string> _param = new Dictionary<string, string>();

        _param.Add("user_key", Memory.Instance.userkey);
        _param.Add("uuid", Memory.Instance.uuid);
        _param.Add("item_table_key", msystem.GetItemKey(Memory.Instance.WateringPotSlotID));
        _param.Add("item_id", Memory.Instance.WateringPotSlotID.ToString());

        PublicManager.m_HttpRequester.Request_For_Structured<GetInventoryResult>(_url, _param, GetItemDataResult, Fail_Connection);
    }

    void GetItemDataResult(GetInventoryResult result)
    {
        // Ends the resync chain: the server count replaces the local one, an alert is shown and
        // buying is unlocked.
        msystem.SetInventory(result.item_id, result.item_count);
        PublicManager.m_MainController.Alert(msystem.TextLoad(105), msystem.TextLoad(3));

        PublicManager.m_MainController.CloseLoading();
        this.nowBuying = false;
    }
}
