/*
 * Fills the sprinkler skin list in the item info window and handles choosing or buying a skin.
 * ShowSkinList keeps db_item_skins rows of type "0" whose get column is "1", or "2" with its
 * unlock condition met. It lays these rows over m_grid's existing child buttons in order, renaming
 * each button to its skin id and recording whether the skin is unlocked. Tapping a button reads
 * that record: an unlocked skin is confirmed and saved as the sprinkler image, a locked skin with
 * condition "5" can be bought through the server, and any other locked skin only raises an alert.
 * m_set_btn_Name carries the tapped id from TouchedItem to the confirm or cancel callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Syderex.CodeExtensions;

public class Garden_item_skin : MonoBehaviour {
	public UIScrollView m_panel_list;
	public UIGrid m_grid;
	public GameObject m_panel_lock;
	/// <summary>
	/// The last unlock flag, reused when the list is rebuilt after a purchase.
	/// </summary>
	bool m_unlock;
	string m_set_btn_Name;
	/// <summary>
	/// Maps skin id to an unlocked flag for the current list; rebuilt on each ShowSkinList and read
	/// by TouchedItem.
	/// </summary>
	Dictionary<string, bool> m_unlock_slot_check;
	/// <summary>
	/// Kept rows renumbered from 0 with no gaps, so slot i shows setDB[i].
	/// </summary>
	Dictionary<int, Dictionary<string, string>> setDB;
	
	public void ShowSkinList(bool a_unlock) {
		// Name of the sprite now on the sprinkler, compared with each skin's sprite to mark the
		// one in use.
		string curr_skin = GameObject.Find("Garden_Sprinkler").GetComponent<tk2dSprite>().CurrentSprite.name;

		m_unlock = a_unlock;
		bool is_lock_mand = !a_unlock;
		m_unlock_slot_check = new Dictionary<string, bool>();
		// The lock panel covers the list whenever skins cannot be picked.
		m_panel_lock.SetActive(is_lock_mand);
		
		Dictionary<int, Dictionary<string, string>> sprinkler_db = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_item_skins", "type", "0");
		setDB = new Dictionary<int, Dictionary<string, string>>();
		int __count = 0;
		// Example: rows with get "1", "2" still locked, and "2" unlocked give setDB entries 0 and
		// 1 from the first and third rows; other get values are skipped.
		for(int i = 0 ; i < sprinkler_db.Count ; i++) {
			if(sprinkler_db[i]["get"] == "1") {
				setDB[__count] = sprinkler_db[i];
				__count++;
			}
			else if(sprinkler_db[i]["get"] == "2" && msystem.CheckSlotUnLock(sprinkler_db[i]["condition"], sprinkler_db[i]["value"])) {
				setDB[__count] = sprinkler_db[i];
				__count++;
			}
		}
		
		// Buttons beyond the kept rows are hidden; rows beyond the button count get no button.
		for(int i = 0 ; i < m_grid.transform.childCount ; i++) {
			tk2dSlicedSprite btn_tk2d = m_grid.transform.GetChild(i).GetComponent<tk2dSlicedSprite>();
			
			bool is_unlock = false;
			if(i < setDB.Count) {
				btn_tk2d.gameObject.SetActive(true);
				btn_tk2d.transform.Find("item").GetComponent<tk2dSprite>().SetSprite(Memory.Instance.Asset_icon_mand_asset_col, setDB[i]["sprite"]);
				// The button's name becomes the skin id, which TouchedItem and the confirm
				// callbacks look up.
				btn_tk2d.name = setDB[i]["id"];
				is_unlock = msystem.CheckSlotUnLock(setDB[i]["condition"], setDB[i]["value"]);
				GameObject lock_panel = btn_tk2d.transform.Find("lock").gameObject;
				GameObject buy_item_obj = lock_panel.transform.Find("buy_item").gameObject;
				GameObject lock_text = lock_panel.transform.Find("lock_text").gameObject;
				if(is_unlock) {
					lock_panel.SetActive(false);
				}
				else if(setDB[i]["condition"] == "5") {
					buy_item_obj.SetActive(true);
					buy_item_obj.transform.Find("price_icon").GetComponent<tk2dSprite>().SetSprite(msystem.GetIconFromPriceType(setDB[i]["price_type"]));
					buy_item_obj.transform.Find("price").GetComponent<tk2dTextMesh>().text = setDB[i]["price"];
					lock_text.SetActive(false);
				}
				else {
					buy_item_obj.SetActive(false);
					lock_text.SetActive(true);
					lock_text.GetComponent<RPGTextMesh>().Text = msystem.SlotUnlockConditionString(setDB[i]["condition"], setDB[i]["value"]);
				}
				
				string state_icon_name = msystem.Hot_icon_name(setDB[i]["state"]);
				// A "-" from Hot_icon_name means the skin has no state badge.
				if(state_icon_name == "-") {
					btn_tk2d.transform.Find("state_icon").gameObject.SetActive(false);
				}
				else {
					btn_tk2d.transform.Find("state_icon").gameObject.SetActive(true);
					btn_tk2d.transform.Find("state_icon").GetComponent<tk2dBaseSprite>().SetSprite(state_icon_name);
				}
				// Buttons only take touches when the window unlocked skins.
				btn_tk2d.GetComponent<BoxCollider2D>().enabled = a_unlock;
				// Add throws if two kept rows share an id.
				m_unlock_slot_check.Add(setDB[i]["id"], is_unlock);
				// The growing sprite marks the skin currently in use; the others show the select
				// frame.
				if(curr_skin == setDB[i]["sprite"])
					btn_tk2d.SetSprite("UI_seed_growing");
				else
					btn_tk2d.SetSprite("UI_seed_select");
			}
			else {
				btn_tk2d.gameObject.SetActive(false);
			}
		}
	}
	
	public void ResetScroll(){
		m_panel_list.ResetPosition();
	}
	
	public void TouchedItem(GameObject item_id) {
		m_set_btn_Name = item_id.name;
		Dictionary<string, string> __list = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_item_skins",	"id", m_set_btn_Name)[0];
		if(m_unlock_slot_check[item_id.name] == false) {
			if(__list["condition"] == "5") {
				List<string> price_list = new List<string> { __list["price_type"], __list["price"] };
				// ConfirmBuyItem reads the same two-item layout: price type, then price.
				PublicManager.m_MainController.ConfirmMoney(price_list, msystem.TextLoad(497), msystem.TextLoad(3), gameObject, "ConfirmBuyItem", "CancelTouchedItem");
			}
			else {
				PublicManager.m_MainController.Alert(msystem.TextLoad(488), msystem.TextLoad(3));
			}
		}
		else {
			PublicManager.m_MainController.Confirm(msystem.TextLoad(493), msystem.TextLoad(3), gameObject, "ConfirmTouchedItem", "CancelTouchedItem");
		}
	}
	
	void ConfirmTouchedItem() {
		// The sprite name and its key are both encrypted; Garden_item_sprinker.LoadGardenItem
		// decrypts this value before applying it.
		string sprite_name = msystem.EncryptString(OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_item_skins",	"id", m_set_btn_Name)[0]["sprite"]);
		Save.SaveString (msystem.EncryptString("KEY-SprinkerImage"), sprite_name);
		PublicManager.m_MainController.MsgBox(msystem.TextLoad(487), msystem.TextLoad(3));
		GameObject.Find("Garden_Sprinkler").GetComponent<Garden_item_sprinker>().LoadGardenItem();	
		GetComponent<Garden_item_info>().CloseWin();
	}
	
	void CancelTouchedItem() {
		m_set_btn_Name = null;
	}
	
	
	void ConfirmBuyItem(List<string> a_price) {
		// User data is indexed by price type, as in the info window.
		bool can_buy = (msystem.LoadUserData()[a_price[0].ToInt()] >= a_price[1].ToInt());
		if(can_buy) {
			PublicManager.m_SoundController.PlaySE_ID(5);
			PublicManager.m_MainController.ShowLoading();
			string url = Memory.Instance.serverUrl + "/ajax_BuyIllust.aspx";
			Dictionary<string, string> _ini_data = new Dictionary<string, string>();
			_ini_data.Add("user_key", Memory.Instance.userkey);
			_ini_data.Add("uuid", Memory.Instance.uuid);
			_ini_data.Add("current_money", msystem.LoadUserData()[1].ToString());
			_ini_data.Add("current_star", msystem.LoadUserData()[2].ToString());
			// The skin's value column is sent as the illust id.
			_ini_data.Add("illust_id", OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_item_skins", "id", m_set_btn_Name)[0]["value"]);
			// Only types "1" and "2" add money and star fields.
			if(a_price[0] == "1") {
				_ini_data.Add("money", a_price[1]);
				_ini_data.Add("star", "0");
			}
			else if(a_price[0] == "2") {
				_ini_data.Add("money", "0");
				_ini_data.Add("star", a_price[1]);
			}
			PublicManager.m_HttpRequester.Request_For_Structured<BuyIllustResult>(url, _ini_data, ResultBuySeedItem, Fail_Connect);
		}
		else {
			PublicManager.m_MainController.GoShop(msystem.TextLoad(a_price[0].ToInt() + 30), msystem.TextLoad(3), a_price[0].ToInt());
		}
	}

	void ResultBuySeedItem(BuyIllustResult result){
		if(result.result == 0){
 			msystem.SaveSeedShopData(result.illust_id);
			msystem.ChangeUserData(1, result.money, false);
			msystem.ChangeUserData(2, result.star, false);
			GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();	
			PublicManager.m_MainController.CloseLoading();
			// Rebuilding with the same unlock flag shows the bought skin as unlocked.
			ShowSkinList(m_unlock);
		}
		else if(result.result == (int)GlobalConsts.ErrorNumber.NEED_SYNC_CURRENCY) {            // 재화가 서로 맞지 않음 다시걸러라
			SyncDataNow();
		}
		else if(result.result == (int)GlobalConsts.ErrorNumber.NEED_SYNC_ILLUST) {            // 잠김배지 체크다시 걸러라
			SyncIllustData();
		}
		else {
			Fail_Connect(0, "error");
		}
	}
	
	private void SyncDataNow() {
		string url = Memory.Instance.serverUrl + "/ajax_GetCurrency.aspx";
		Dictionary<string, string> _ini_data = new Dictionary<string, string>();
		_ini_data.Add("user_key", Memory.Instance.userkey);
		_ini_data.Add("uuid", Memory.Instance.uuid);
		PublicManager.m_HttpRequester.Request_For_Structured<GetCurrencyResult>(url, _ini_data, GetUserDataResult, Fail_Connect);
	}

	private void SyncIllustData() {
		string url = Memory.Instance.serverUrl + "/ajax_GetIllust.aspx";
		Dictionary<string, string> _ini_data = new Dictionary<string, string>();
		_ini_data.Add("user_key", Memory.Instance.userkey);
		_ini_data.Add("uuid", Memory.Instance.uuid);
		PublicManager.m_HttpRequester.Request_For_Structured<GetIllustResult>(url, _ini_data, GetIllustResult, Fail_Connect);
	}
	
	/// <summary>
	/// Overwrites money, star and slot 8 (heart) with the server values, saves them, and closes the
	/// window after alert 105.
	/// </summary>
	void GetUserDataResult(GetCurrencyResult result) {
		int[] _user_data = msystem.LoadUserData();
		_user_data[1] = result.money;
		_user_data[2] = result.star;
		_user_data[8] = result.heart;
		msystem.SaveUserData(_user_data);
		GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();	
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(105), msystem.TextLoad(3));
		GetComponent<Garden_item_info>().CloseWin();
	}

	/// <summary>
	/// Replaces the cached illust data with the server's, then alerts and closes the window.
	/// </summary>
	void GetIllustResult(GetIllustResult result) {
		Memory.Instance.LoadIllustData = result.illust;
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(105), msystem.TextLoad(3));
		GetComponent<Garden_item_info>().CloseWin();
	}
	
	/// <summary>
	/// Unlike the info window's handler, this one also closes the window.
	/// </summary>
	void Fail_Connect(int result, String message) {
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3));
		GetComponent<Garden_item_info>().CloseWin();
	}
}
