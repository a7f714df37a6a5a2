/*
 * Builds the garden background and table pickers and handles a tapped cell: applying an unlocked
 * skin, previewing it, or buying it. ShowWin fills both grids from db_item_skins rows of type "2"
 * (backgrounds) and "3" (tables). It names each cell after its row id and records that id's unlock
 * state in m_unlock_slot_check, which TouchedItem later reads. A tap stores the id in
 * m_set_btn_Name and opens a dialog whose callbacks are named by string and read that field back.
 * Applying saves the encrypted item_id, reloads it and swaps the asset bundle; buying posts to the
 * server, then rebuilds the list on success or resyncs currency or illust data on the two known
 * error codes.
 */
using OwlDataAssetComponent;
using UnityEngine;
using System.Collections.Generic;
using Syderex.CodeExtensions;

public class GardenBG_List : MonoBehaviour {

	//--物件註冊處--
	public UIGrid m_grid_bg;
	public UIGrid m_grid_table;

	//--區域變數--
	UIGrid m_grid;

	/// <summary>
	/// Row id of the cell last tapped; set by TouchedItem and read by the apply, buy and preview
	/// callbacks, so it must be set before any of those dialogs answers.
	/// </summary>
	string m_set_btn_Name;
	string m_installed_id;
	/// <summary>
	/// True when the pending apply targets the background, false for the table; chosen in
	/// TouchedItem and consumed by ConfirmTouchedItem.
	/// </summary>
	bool m_item_type_bg;
	/// <summary>
	/// Maps row id to unlock state for every cell shown in either grid.
	/// </summary>
	Dictionary<string, bool> m_unlock_slot_check;

	#region 產生種子圖示
	public void ShowWin()
	{
		// A fresh dictionary lets the Add calls below run again after a purchase without meeting
		// ids from the previous fill.
		m_unlock_slot_check = new Dictionary<string,bool>();
		Generate_BG_List("2");
		Generate_BG_List("3");
		PublicManager.m_SoundController.PlaySE_ID(9);
		this.GetComponent<PlayMakerFSM>().SendEvent("show_win");
	}

	/// <summary>
	/// Type "2" fills the background grid and marks the cell matching garden_bg_id; any other type
	/// fills the table grid against garden_table_id.
	/// </summary>
	private void Generate_BG_List(string a_type)
	{
		if (a_type == "2"){
			m_installed_id = Memory.Instance.garden_bg_id;
			m_grid = m_grid_bg;
		}else{
			m_installed_id = Memory.Instance.garden_table_id;
			m_grid = m_grid_table;
		}
		
		Dictionary<int, Dictionary<string, string>> All_bg = OwlDataAssetManager.Instance.FindData ("db_item_skins", "type", a_type);//全部背景道具資料
		Dictionary<int, Dictionary<string, string>> All_bg_all_can_select = new Dictionary<int, Dictionary<string, string>> ();//一般+入手過的背景
		int tmp_count = 0;
		// Rows are read by index 0..Count-1, so FindData's keys are expected to run densely from
		// 0. Rows with get "1" are always listed, rows with get "2" only once CheckSlotUnLock
		// passes, and any other get value is dropped; kept rows are renumbered densely from 0.
		for (int i = 0; i < All_bg.Count; i++) {
			if (All_bg[i]["get"] == "1"){//一般
				All_bg_all_can_select [tmp_count] = All_bg [i];
				tmp_count ++;
			}else if (All_bg[i]["get"] == "2"){//需解鎖之道具
				if (msystem.CheckSlotUnLock(All_bg[i]["condition"], All_bg[i]["value"])){//已解鎖
					All_bg_all_can_select [tmp_count] = All_bg [i];
					tmp_count ++;
				}
			}
		}

		// Cells are matched to rows by position: with 5 child cells and 3 selectable rows, cells
		// 0–2 show rows 0–2 and cells 3–4 are hidden.
		for (int i = 0; i< m_grid.transform.childCount;i++)//將清單依畫面的欄位找出來做顯示
		{
			tk2dSlicedSprite each_child = m_grid.transform.GetChild(i).GetComponent<tk2dSlicedSprite>();
			if(i< All_bg_all_can_select.Count)
			{
				each_child.gameObject.SetActive(true);
				each_child.transform.Find("item").GetComponent<tk2dSprite>().SetSprite(Memory.Instance.Asset_icon_mand_asset_col,All_bg_all_can_select[i]["sprite"]);
				each_child.transform.Find("item_name").GetComponent<RPGTextMesh>().Text = All_bg_all_can_select[i]["name"].Replace("/n", System.Environment.NewLine);
				// The cell is renamed to the row id; TouchedItem and the preview handlers read
				// this name back to find the row.
				each_child.name = All_bg_all_can_select[i]["id"];
				//解鎖設定
				bool is_unlock = msystem.CheckSlotUnLock(All_bg_all_can_select[i]["condition"], All_bg_all_can_select[i]["value"]);
				GameObject prices = each_child.transform.Find("lock").gameObject;
				GameObject buy_item = prices.transform.Find("buy_item").gameObject;
				GameObject lock_text = prices.transform.Find("lock_text").gameObject;
				if (is_unlock)	{
					prices.SetActive (false);
				}else if (All_bg_all_can_select[i]["condition"] == "5")	{
					buy_item.SetActive (true);
					buy_item.transform.Find("price_icon").GetComponent<tk2dSprite>().SetSprite(msystem.GetIconFromPriceType(All_bg_all_can_select[i]["price_type"]));
					buy_item.transform.Find("price").GetComponent<tk2dTextMesh>().text = All_bg_all_can_select[i]["price"];
					lock_text.SetActive (false);
				}else{
					buy_item.SetActive (false);
					lock_text.SetActive (true);
					lock_text.GetComponent<RPGTextMesh>().Text = msystem.SlotUnlockConditionString(All_bg_all_can_select[i]["condition"], All_bg_all_can_select[i]["value"]);
				}
				// Add throws on a repeated id, so each id must appear only once across both grids
				// in a single fill.
				m_unlock_slot_check.Add(All_bg_all_can_select[i]["id"], is_unlock);
				//狀態圖
				string state_icon_name = msystem.Hot_icon_name(All_bg_all_can_select[i]["state"]);
				if (state_icon_name == "-")	{
					each_child.transform.Find("state_icon").gameObject.SetActive (false);
				}else{
					each_child.transform.Find("state_icon").gameObject.SetActive (true);
					each_child.transform.Find("state_icon").GetComponent<tk2dBaseSprite> ().SetSprite (state_icon_name);
				}
				//判斷選擇的格子是否為裝設中
				if (m_installed_id == All_bg_all_can_select[i]["item_id"])
				{
					each_child.SetSprite("UI_seed_growing");
				}else{
					each_child.SetSprite("UI_seed_select");
				}
			}
			else
			{
				each_child.gameObject.SetActive(false);
			}
		}
	}
	#endregion

	#region 關閉背景選單
	void CloseWin()
	{
		PublicManager.m_SoundController.PlaySE_ID(1);
		this.GetComponent<PlayMakerFSM>().SendEvent("close_win");
	}

	void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;	
	}
	#endregion

	#region 點到道具按鈕事件
	/// <summary>
	/// Receives the tapped cell, whose name is the row id. An already installed item is ignored; an
	/// unlocked one gets an apply/preview/cancel dialog; a locked one with condition "5" gets a
	/// purchase dialog; any other locked one gets an alert.
	/// </summary>
	public void TouchedItem(GameObject item_id)
	{
		m_set_btn_Name = item_id.name;	
		Dictionary<string, string> tmp_item = OwlDataAssetManager.Instance.FindData ("db_item_skins", "id", m_set_btn_Name)[0];
		// Compared with the installed id of the item's own type because a background and a table
		// share this one handler.
		string tmp_installed_id = (tmp_item ["type"] == "3") ? Memory.Instance.garden_table_id : Memory.Instance.garden_bg_id;
		if (tmp_installed_id == tmp_item ["item_id"]) {//若選到已裝設之道具則不做動作
			return;
		}

		// The indexer throws for an id that ShowWin did not record, so this handler relies on the
		// list having been generated first.
		if (m_unlock_slot_check [item_id.name]) {
			string tmp_message = msystem.TextLoad (503);
			m_item_type_bg = true;
			if (tmp_item["type"] == "3"){
				tmp_message = msystem.TextLoad (508);
				m_item_type_bg = false;
			}
			// Callbacks are passed by name against this GameObject: ConfirmTouchedItem,
			// ConfirmPrevViewItem and CancelTouchedItem.
			PublicManager.m_MainController.ConfirmTypeTowBtn(string.Format(tmp_message, tmp_item ["name"].Replace ("/n", System.Environment.NewLine)), msystem.TextLoad (3), msystem.TextLoad (523),
				this.gameObject, "ConfirmTouchedItem", "ConfirmPrevViewItem", "CancelTouchedItem");
		}else {
			if (tmp_item ["condition"] == "5") {//需購買解鎖，由代幣跳出確認。
				// The order, price type then price, is what ConfirmBuyItem reads as a_price[0] and
				// a_price[1].
				List<string> tmp_price_message = new List<string> ();
				tmp_price_message.Add (tmp_item ["price_type"]);
				tmp_price_message.Add (tmp_item ["price"]);
				PublicManager.m_MainController.ConfirmMoney (tmp_price_message,
					string.Format (msystem.TextLoad (504), tmp_item ["name"].Replace ("/n", System.Environment.NewLine)),
					msystem.TextLoad (3), this.gameObject, "ConfirmBuyItem", "CancelTouchedItem");
			}else{
				PublicManager.m_MainController.Alert(msystem.TextLoad (488),msystem.TextLoad (3),0,string.Empty);
			}


		}
	
	}

	/// <summary>
	/// Saves the chosen item_id encrypted under the background or table key; the reload step then
	/// reads it back from storage, so the applied id is the persisted one.
	/// </summary>
	void ConfirmTouchedItem()
	{
		PublicManager.m_MainController.MsgBox(msystem.TextLoad (502),msystem.TextLoad (3),0,string.Empty);
		PublicManager.m_MainController.ShowLoading();
		string m_chenge_skin_id = msystem.EncryptString(OwlDataAssetManager.Instance.FindData("db_item_skins","id",m_set_btn_Name)[0]["item_id"]);
		if(m_item_type_bg){
			Save.SaveString(msystem.EncryptString("KEY-GardenBG_ID"),m_chenge_skin_id);
			GetAssetBundleGardenBG();
		}else{
			Save.SaveString(msystem.EncryptString("KEY-GardenTable_ID"),m_chenge_skin_id);
			GetAssetBundleGardenTable();
		}

	}

	/// <summary>
	/// Reads and decrypts the saved id, falling back to "0" when nothing is saved, then unloads the
	/// previous bundle together with its loaded assets before requesting
	/// garden_bg_&lt;id&gt;.unity3d.
	/// </summary>
	void GetAssetBundleGardenBG()
	{
		Memory.Instance.garden_bg_id = Load.LoadString(msystem.EncryptString("KEY-GardenBG_ID"));
		if(!string.IsNullOrEmpty(Memory.Instance.garden_bg_id))
		{
			Memory.Instance.garden_bg_id = msystem.DecryptString(Memory.Instance.garden_bg_id);
		}
		else{
			Memory.Instance.garden_bg_id = "0";
		}
		
		if(Memory.Instance.get_AssetBundle_Garden_BG != null){//解除已存在AssetBundle
			Memory.Instance.get_AssetBundle_Garden_BG.Unload(true);
		}
		PublicManager.m_AssetLoader.GetSingleAssetBundle("garden_bg_" + Memory.Instance.garden_bg_id + ".unity3d",GetAssetBundleGardenBG);
	}
	/// <summary>
	/// Loads atlas_garden_bg_&lt;id&gt;, keeps the bundle in Memory so the next change can unload
	/// it, refreshes Garden_MainBg, then closes the loading view and this window.
	/// </summary>
	void GetAssetBundleGardenBG(AssetBundle tmp_AssetBundle)
	{
		Memory.Instance.Asset_garden_bg_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_garden_bg_" + Memory.Instance.garden_bg_id);
		Memory.Instance.get_AssetBundle_Garden_BG = tmp_AssetBundle;
		GameObject.Find ("Garden_MainBg").GetComponent <Garden_Background> ().ChangeBackground ();
		PublicManager.m_MainController.CloseLoading();
		CloseWin ();
	}


	/// <summary>
	/// Same sequence as the background path, using the table key, bundle name and atlas name.
	/// </summary>
	void GetAssetBundleGardenTable()
	{
		Memory.Instance.garden_table_id = Load.LoadString(msystem.EncryptString("KEY-GardenTable_ID"));
		if(!string.IsNullOrEmpty(Memory.Instance.garden_table_id))
		{
			Memory.Instance.garden_table_id = msystem.DecryptString(Memory.Instance.garden_table_id);
		}
		else{
			Memory.Instance.garden_table_id = "0";
		}

		if(Memory.Instance.get_AssetBundle_Garden_Table != null){//解除已存在AssetBundle
			Memory.Instance.get_AssetBundle_Garden_Table.Unload(true);
		}
		PublicManager.m_AssetLoader.GetSingleAssetBundle("garden_table_" + Memory.Instance.garden_table_id + ".unity3d",GetAssetBundleGardenTable);
	}
	void GetAssetBundleGardenTable(AssetBundle tmp_AssetBundle)
	{
		Memory.Instance.Asset_garden_table_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_garden_table_" + Memory.Instance.garden_table_id);
		Memory.Instance.get_AssetBundle_Garden_Table = tmp_AssetBundle;
		GameObject.Find ("Garden_MainBg").GetComponent <Garden_Background> ().ChangeBackground ();
		PublicManager.m_MainController.CloseLoading();
		CloseWin ();
	}

	/// <summary>
	/// Clears the pending id left by TouchedItem.
	/// </summary>
	void CancelTouchedItem()
	{
		m_set_btn_Name = null;
	}

	/// <summary>
	/// a_price[0] is the price type, used both as an index into the user data array and to choose
	/// the money or star field; a_price[1] is the price. Example: type "2" and price "300" compare
	/// user data [2] with 300, then post money 0 and star 300.
	/// </summary>
	void ConfirmBuyItem(List<string> a_price)
	{
		if (msystem.LoadUserData ()[a_price[0].ToInt()] >= a_price[1].ToInt ()) {
			PublicManager.m_SoundController.PlaySE_ID(5);
			PublicManager.m_MainController.ShowLoading();
			string url = Memory.Instance.serverUrl + "/ajax_BuyIllust.aspx";
			Dictionary<string, string> prams = new Dictionary<string, string>();
			prams.Add ("user_key", Memory.Instance.userkey);
			prams.Add ("uuid", Memory.Instance.uuid);
			prams.Add ("current_money", msystem.LoadUserData()[1].ToString());
			prams.Add ("current_star", msystem.LoadUserData()[2].ToString());

			// The server receives the row's value field, not its id.
			prams.Add ("illust_id", OwlDataAssetManager.Instance.FindData("db_item_skins","id",m_set_btn_Name)[0]["value"]);

			if (a_price[0] == "1")//代幣1.現金
			{
				prams.Add ("money", a_price[1]);
				prams.Add ("star", "0");
			}
			else if (a_price[0] == "2")//代幣2.學習ROM
			{
				prams.Add ("money", "0");
				prams.Add ("star", a_price[1]);
			}

			PublicManager.m_HttpRequester.Request_For_Structured<BuyIllustResult> (url, prams, this.ResultBuySeedItem, this.Fail_Connect);
		}
		else//代幣不足，去商店！
		{
			// On a shortfall the shop opens with text number price type + 30, so type 1 uses text
			// 31 and type 2 uses text 32.
			PublicManager.m_MainController.GoShop(msystem.TextLoad(a_price[0].ToInt() + 30),msystem.TextLoad(3),a_price[0].ToInt ());
		}
		
	}
	/// <summary>
	/// On result 0 the purchase is recorded, the server's balances replace the local money and star
	/// values, the top bar is refreshed and ShowWin rebuilds both grids so the item shows as
	/// unlocked. The two sync codes refetch data from the server; any other code is handled as a
	/// connection failure.
	/// </summary>
	void ResultBuySeedItem(BuyIllustResult result)
	{
		if (result.result == 0)
		{
			msystem.SaveSeedShopData(result.illust_id);//存入道具入手資訊

			msystem.ChangeUserData(1 ,result.money , false);//現金
			msystem.ChangeUserData(2 ,result.star , false);//記憶點
			GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();

			PublicManager.m_MainController.CloseLoading();
			ShowWin();

		}
		else if (result.result == (int)GlobalConsts.ErrorNumber.NEED_SYNC_CURRENCY)//代幣不足 正常情況下不會發生
		{
			SyncDataNow();
		}
		else if (result.result == (int)GlobalConsts.ErrorNumber.NEED_SYNC_ILLUST)//已購買過 正常情況下不會發生
		{
			SyncIllustData();
		}
		else
		{
			Fail_Connect (0 ,"error");
		}
	}

	#region 購買失敗資料同步
	/// <summary>
	/// The reply goes to GetUserDataResult, which writes money, star and heart into user data slots
	/// 1, 2 and 8.
	/// </summary>
	void SyncDataNow()
	{
		string url = Memory.Instance.serverUrl + "/ajax_GetCurrency.aspx";
		Dictionary<string, string> prams = new Dictionary<string, string>();
		prams.Add ("user_key", Memory.Instance.userkey);
		prams.Add ("uuid", Memory.Instance.uuid);
		PublicManager.m_HttpRequester.Request_For_Structured<GetCurrencyResult> (url, prams, this.GetUserDataResult, this.Fail_Connect);
	}
	void SyncIllustData()
	{
		string url = Memory.Instance.serverUrl + "/ajax_GetIllust.aspx";
		Dictionary<string, string> prams = new Dictionary<string, string>();
		prams.Add ("user_key", Memory.Instance.userkey);
		prams.Add ("uuid", Memory.Instance.uuid);
		PublicManager.m_HttpRequester.Request_For_Structured<GetIllustResult> (url, prams, this.GetIllustResult, this.Fail_Connect);
	}


	void GetUserDataResult(GetCurrencyResult result)
	{
		int[] PlayerData = msystem.LoadUserData ();
		PlayerData [1] = result.money;
		PlayerData [2] = result.star;
		PlayerData [8] = result.heart;
		msystem.SaveUserData (PlayerData);
		GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();

		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(105),msystem.TextLoad(3),0,string.Empty);
		CloseWin();
	}

	void GetIllustResult(GetIllustResult result)
	{
		// Replaces the stored illust data with the server's list before alerting and closing.
		Memory.Instance.LoadIllustData = result.illust;
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(105),msystem.TextLoad(3),0,string.Empty);
		CloseWin();
	}

	/// <summary>
	/// Shared failure handler for the purchase and both syncs; it closes the loading view and the
	/// whole window.
	/// </summary>
	void Fail_Connect(int result ,string message)
	{
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(38),msystem.TextLoad(3),0,string.Empty);
		CloseWin();
	}
	#endregion


	/// <summary>
	/// Type "2" previews as a background (mode 0) and type "3" as a table (mode 1); any other type
	/// opens nothing.
	/// </summary>
	void ConfirmPrevViewItem()
	{
		Dictionary<string, string> tmp_item = OwlDataAssetManager.Instance.FindData ("db_item_skins", "id", m_set_btn_Name)[0];
		if (tmp_item["type"] == "2"){
			PublicControl.m_SceneControl.Open_GardenItem_Prev(tmp_item ["item_id"], tmp_item ["name"].Replace ("/n", System.Environment.NewLine),0);
		}else if (tmp_item["type"] == "3"){
			PublicControl.m_SceneControl.Open_GardenItem_Prev(tmp_item ["item_id"], tmp_item ["name"].Replace ("/n", System.Environment.NewLine),1);
		}
	}

	void PrevViewBG(GameObject a_btn)
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		// The button sits two levels below its grid cell, whose name is the row id set in
		// Generate_BG_List.
		string click_btn_name = a_btn.transform.parent.transform.parent.name;
		Dictionary<string, string> tmp_item = OwlDataAssetManager.Instance.FindData ("db_item_skins", "id", click_btn_name)[0];
		PublicControl.m_SceneControl.Open_GardenItem_Prev(tmp_item ["item_id"], tmp_item ["name"].Replace ("/n", System.Environment.NewLine),0);
	}

	void PrevViewTable(GameObject a_btn)
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		string click_btn_name = a_btn.transform.parent.transform.parent.name;
		Dictionary<string, string> tmp_item = OwlDataAssetManager.Instance.FindData ("db_item_skins", "id", click_btn_name)[0];
		PublicControl.m_SceneControl.Open_GardenItem_Prev(tmp_item ["item_id"], tmp_item ["name"].Replace ("/n", System.Environment.NewLine),1);
	}
	#endregion
}
