/*
 * Shows an info window for one garden item, read by id from the db_garden_items table, with its
 * name, description, a live cooldown countdown and a progress bar. ShowWindow picks one of two
 * offers. When the row's upgrade column is "0" it offers a paid cooldown reduction; otherwise it
 * offers an upgrade to the item whose id that column holds, and it stores the matching price for
 * the purchase step. Each offer runs from button tap to confirm dialog, then a balance check
 * against local user data, then a server request. That request's success handler saves the
 * returned money and star balances and the cooldown, refreshes the top menu and tells the item
 * that opened the window to reload. ShowWindow has to run first, since Update redraws the
 * countdown every frame from the row, times and bar sprite it loads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Syderex.CodeExtensions;

public class Garden_item_info : MonoBehaviour {
	public GameObject btn_upgrade, btn_use_eru, btn_upgrade_price_icon, btn_upgrade_price_value, btn_use_eru_price_icon, btn_use_eru_price_value;
	public GameObject Object_info_win, Object_complete;

	public GameObject Object_name, Object_discript, Object_discript_prev, Object_discript_next;
	public GameObject Object_timeText;
	public GameObject Object_timebar;
	public GameObject Object_BadgeSkill;
	/// <summary>
	/// Start and end of the item's cooldown, parsed from the saved record; the time remaining is
	/// the end minus now.
	/// </summary>
	private System.DateTime coolTimeStart, coolTime;
	private TimeSpan cTime;

	private int totalTime;
	private tk2dSlicedSprite _timebar;
	private int now_totalTime;
	/// <summary>
	/// Whole seconds left at the last redraw; ShowTimeValue only redraws when this differs, so the
	/// text and bar change about once per second.
	/// </summary>
	private int prev_totalTime;
	private int price_type;
	private int price;
	/// <summary>
	/// The object that opened the window; it is sent LoadGardenItem after a successful purchase.
	/// </summary>
	private GameObject get_garden_item_obj;
	
	/// <summary>
	/// Rows of db_garden_items matching the shown id; only row 0 is read.
	/// </summary>
	private Dictionary<int, Dictionary<string, string>> getIniItemDB = new Dictionary<int, Dictionary<string, string>>();
	/// <summary>
	/// Row 0 of the upgrade target, kept between the request and its reply so the reply handler can
	/// save the new item id.
	/// </summary>
	private Dictionary<int, Dictionary<string, string>> nextIniItem = new Dictionary<int, Dictionary<string, string>>();
	
	public void CloseWin() {
		PublicManager.m_SoundController.PlaySE_ID(1);
		GetComponent<PlayMakerFSM>().Fsm.Event ("close_win");
	}

	private void ResetBackbutton(){
		Memory.Instance.BackButton = false;
	}
	
	public void ShowWindow(GameObject get_obj, int ini_id) {
		Object_BadgeSkill.SetActive(Equip_Skill.IsSprinklerSkill(Memory.Instance.user_Equip_slot_1_badge));
		get_garden_item_obj = get_obj;
		btn_upgrade.SetActive(false);
		btn_use_eru.SetActive(false);
		getIniItemDB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_garden_items", "id", ini_id.ToString());
		_timebar = Object_timebar.GetComponent<tk2dSlicedSprite>();
		LoadCoolTimeData();
		
		Object_name.GetComponent<RPGTextMesh>().Text = getIniItemDB[0]["name"];
		// The data marks line breaks with the two characters /n, which are replaced here with real
		// line breaks.
		Object_discript.GetComponent<RPGTextMesh>().Text = getIniItemDB[0]["discript"].Replace("/n", Environment.NewLine);
		Object_discript_prev.GetComponent<RPGTextMesh>().Text = getIniItemDB[0]["discript"].Replace("/n", Environment.NewLine);
		
		if(getIniItemDB[0]["upgrade"] == "0") {
			// Object_complete is hidden only for item 1 here and for upgradable items below;
			// otherwise it keeps its previous state, which ShowSkinList then receives as its
			// unlock flag.
			if (getIniItemDB[0]["id"] == "1"){
				Object_complete.SetActive(false);
			}
			Object_info_win.SetActive(false);
			btn_use_eru.SetActive(true);
	
			// price_type and price serve both flows, so whichever branch runs
			// decides what UseUpgrade and UseReduceCoolTime charge.
			price_type = getIniItemDB[0]["reduce_price_type"].ToInt();
			price = getIniItemDB[0]["reduce_price"].ToInt();
			btn_use_eru_price_value.GetComponent<tk2dTextMesh>().text = getIniItemDB[0]["reduce_price"];
			tk2dBaseSprite _btn_use_eru_price_icon = btn_use_eru_price_icon.GetComponent<tk2dBaseSprite>();
			_btn_use_eru_price_icon.SetSprite(msystem.GetIconFromPriceType (getIniItemDB[0]["reduce_price_type"]));
		}
		else {
			Object_discript.gameObject.SetActive(false);
			Object_complete.SetActive(false);
			btn_upgrade.SetActive(true);
			// The upgrade column holds the next item's id, so that item's description is shown as
			// the next-level text.
			string __discript = OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDataById("db_garden_items", "discript", getIniItemDB[0]["upgrade"]);
			Object_discript_next.GetComponent<RPGTextMesh>().Text = __discript.Replace("/n", Environment.NewLine);
			
			price_type = getIniItemDB[0]["up_price_type"].ToInt();
			price = getIniItemDB[0]["up_price"].ToInt();
			btn_upgrade_price_value.GetComponent<tk2dTextMesh>().text = getIniItemDB[0]["up_price"];
			tk2dBaseSprite _btn_upgrade_price_icon = btn_upgrade_price_icon.GetComponent<tk2dBaseSprite>();
			_btn_upgrade_price_icon.SetSprite(msystem.GetIconFromPriceType (getIniItemDB[0]["up_price_type"]));
		}
		GetComponent<Garden_item_skin>().ShowSkinList(Object_complete.activeSelf);
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	/// <summary>
	/// Record fields 1 and 2 are the cooldown start and end; when no record exists the previous
	/// times are left as they were.
	/// </summary>
	void LoadCoolTimeData() {
		String[] ini_data = msystem.LoadCoolTime(getIniItemDB[0]["cooltimeid"].ToInt());
		if (ini_data != null){
			coolTimeStart = DateTime.Parse(ini_data[1]);
			coolTime = DateTime.Parse(ini_data[2]);
			ShowTimeValue();
		}
	}
	
	void Update() {
		ShowTimeValue();
	}
	
	void ShowTimeValue() {
		cTime = coolTime - System.DateTime.Now;
		if(prev_totalTime != (int)cTime.TotalSeconds) {
			// Once the cooldown has run out the window closes instead of drawing.
			if(cTime.TotalSeconds <= 0) {
				CloseWin();
			}
			else {
				TimeSpan eTime = coolTime - coolTimeStart; 
				now_totalTime = Convert.ToInt32(eTime.TotalSeconds);
				Object_timeText.GetComponent<RPGTextMesh>().Text = string.Format("{0:D2}:{1:D2}:{2:D2}", cTime.Hours, cTime.Minutes, cTime.Seconds);
				// The bar width grows from 24 to 450 with the elapsed share. For a 3600 s cooldown
				// with 900 s left, 2700 / 3600 × 426 = 319.5, floored to 319, plus 24 gives 343.
				totalTime = Mathf.FloorToInt((Convert.ToSingle(eTime.TotalSeconds - cTime.TotalSeconds) / Convert.ToSingle(eTime.TotalSeconds) * 426)) + 24;
				if(totalTime > 450) totalTime = 450;
				_timebar.dimensions = new Vector2(totalTime,24);
			}
			prev_totalTime = (int)cTime.TotalSeconds;
		}
	}
	
	private void TouchedUpgradeBtn() {
		PublicManager.m_SoundController.PlaySE_ID(2);
		PublicManager.m_MainController.Confirm(msystem.TextLoad(53), msystem.TextLoad(30), gameObject, "UseUpgrade", "CancelItem");
	}
	
	/// <summary>
	/// User data is indexed by price type (1 money, 2 star, as the reply handlers write them).
	/// Short funds open the shop with text id price_type + 30, so type 2 shows text 32.
	/// </summary>
	private void UseUpgrade() {
		int[] _user_data = msystem.LoadUserData();
		int user_price = _user_data[price_type];
		if(user_price >= price) {
			PublicManager.m_SoundController.PlaySE_ID(5);

			PublicManager.m_MainController.ShowLoading();
			SetUpgradeSaveUser();
		}
		else {
			PublicManager.m_MainController.GoShop(msystem.TextLoad(price_type+30), msystem.TextLoad(3), price_type);
		}
	}
	
	private void SetUpgradeSaveUser() {
		nextIniItem = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_garden_items", "id", getIniItemDB[0]["upgrade"]);
		string url = Memory.Instance.serverUrl + "/ajax_ChangeCoolTimeInfo_v2.aspx";
		Dictionary<string, string> _form = new Dictionary<string, string>();
		_form.Add("user_key", Memory.Instance.userkey);
		_form.Add("uuid", Memory.Instance.uuid);
		_form.Add("id", nextIniItem[0]["cooltimeid"]);
		_form.Add("item_id", nextIniItem[0]["id"]);
		_form.Add("key_category", "1");
		
		// Only types "1" and "2" add money and star fields; any other type sends neither.
		if (getIniItemDB [0] ["up_price_type"] == "1") {
			_form.Add ("money", getIniItemDB [0] ["up_price"]);
			_form.Add ("star", 0.ToString ());
		} else if (getIniItemDB [0] ["up_price_type"] == "2") {
			_form.Add ("money", 0.ToString ());
			_form.Add ("star", getIniItemDB [0] ["up_price"]);
		}
		_form.Add("endtime", "0");
		PublicManager.m_HttpRequester.Request_For_Structured<ChangeCoolTimeInfoResult>(url, _form, SetUpgradeItem, Fail_Connect);
	}

	private void SetUpgradeItem(ChangeCoolTimeInfoResult result) {
		if(result.is_success) {
			PublicManager.m_MainController.CloseLoading();
			msystem.ChangeUserData(1, result.money, false);
			msystem.ChangeUserData(2, result.star, false);
			
			// The new item's cooldown is saved with start and end "0", under the id the server
			// returns.
			msystem.SaveCoolTimeFromServer(result.id, "0", "0", nextIniItem[0]["id"]);
			
			GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();	
			ShowCompleteFx();
		}
		else {
			Fail_Connect (0, "error");
		}
	}
	
	private void TouchedReduceCooltimeBtn() {
		PublicManager.m_SoundController.PlaySE_ID(2);
		PublicManager.m_MainController.Confirm(msystem.TextLoad(54), msystem.TextLoad(30), gameObject, "UseReduceCoolTime", "CancelItem");
	}
	
	private void UseReduceCoolTime() {
		int[] _user_data = msystem.LoadUserData();
		int user_price = _user_data[price_type];
		if(user_price >= price) {
			PublicManager.m_SoundController.PlaySE_ID(5);

			PublicManager.m_MainController.ShowLoading();
			ChangeCoolTimeData();
		}
		else {
			PublicManager.m_MainController.GoShop(msystem.TextLoad(price_type+30), msystem.TextLoad(3), price_type);
		}
	}
	
	private void ChangeCoolTimeData() {
		string url = Memory.Instance.serverUrl + "/ajax_ReduceCoolTime.aspx";
		Dictionary<string, string> _form = new Dictionary<string, string>();
		_form.Add("user_key", Memory.Instance.userkey);
		_form.Add("uuid", Memory.Instance.uuid);
		_form.Add("id", getIniItemDB[0]["cooltimeid"]);
		_form.Add("item_id", getIniItemDB[0]["id"]);
		
		// Any type other than 1 is charged as stars here.
		if(price_type == 1) {
			_form.Add("money", price.ToString());
			_form.Add("star", "0");
		}
		else {
			_form.Add("money", "0");
			_form.Add("star", price.ToString());
		}

		PublicManager.m_HttpRequester.Request_For_Structured<ReduceCoolTimeResult>(url, _form, ChangeCoolTimeDataComplete, Fail_Connect);
	}
	
	private void ChangeCoolTimeDataComplete(ReduceCoolTimeResult result) {
		if(result.is_success){
			PublicManager.m_MainController.CloseLoading();
			msystem.ChangeUserData(1, result.money, false);
			msystem.ChangeUserData(2, result.star, false);			
			msystem.SetCoolTime(result.id, result.item_id.ToString());
			
			GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();	
			ShowCompleteFx();
		}
		else {
			Fail_Connect (0, "error");
		}
	}
	
	/// <summary>
	/// The opener reloads before the window closes, so it shows the new level or cooldown.
	/// </summary>
	void ShowCompleteFx() {
		get_garden_item_obj.SendMessage("LoadGardenItem");
		CloseWin();
	}
	
	/// <summary>
	/// Empty target for the confirm dialog's cancel name.
	/// </summary>
	public void CancelItem(){}
	
	/// <summary>
	/// Hides the loading overlay and shows error text 38; the window stays open.
	/// </summary>
	void Fail_Connect(int result, string msg) {
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3));
	}
}
