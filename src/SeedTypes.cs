/*
 * Three kinds of seed for a pot's seed detail view, each built on Seed: an event seed, a normal
 * seed that is bought once and then planted at no charge, and a random seed that rolls its id and
 * charges for each planting. Each ShowInfo runs base.ShowInfo first and Closing last, and switches
 * detail-view objects and texts in between. Planting goes through BuyItem, then a Confirm naming
 * "PlantSeed" for paid or unbought seeds, then PlantSeed, a server request and a result handler.
 * That handler saves the reply's cooltime and money/star, refreshes header and pot, and closes the
 * shop window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Syderex.CodeExtensions;
using Veltalor.Common;
using Veltalor;

/// <summary>
/// An event seed is planted without a confirmation. Its request sends use_money and use_star as
/// "0".
/// </summary>
public class EventSeed : Seed
{
	#region Constructor
	public EventSeed (GameObject arg_obj_DetailView, int arg_PotID, string arg_SeedID, bool arg_Event) : base (arg_obj_DetailView, arg_PotID, arg_SeedID, arg_Event)
	{}
	#endregion
	
	public override void ShowInfo ()
	{
		base.ShowInfo ();
		
		UpdateTime = false;

		// A grade of "-" or "0" hides the stars. Any other value picks the sprite UI_grade_star_
		// followed by that value, e.g. "3" gives UI_grade_star_3.
		if (getDB["seed_grade"] == "-" || getDB["seed_grade"] == "0") {
			m_DetailView.seed_grade.gameObject.SetActive(false);
		} else {
			m_DetailView.seed_grade.gameObject.SetActive(true);
			m_DetailView.seed_grade.SetSprite(string.Format("UI_grade_star_{0}",getDB["seed_grade"]));	
		}
		
		m_DetailView.buy_seed_btn.SetActive(false);
		// These objects always visible in this bookmark
		m_DetailView.random_seeding_btn.SetActive(true);
		m_DetailView.have_label_1.SetActive(true);
		m_DetailView.have_label_2.SetActive(true);
		m_DetailView.random_seeding_price_icon.SetActive(false);
		m_DetailView.random_seeding_price_value.SetActive(false);

		// localization
		m_DetailView.have_label_1.GetComponent<RPGTextMesh>().Text = msystem.TextLoad(374);
		m_DetailView.have_label_2.GetComponent<RPGTextMesh>().Text = msystem.TextLoad(374);

		// Show seed type
		_discript2.Text = string.Format (msystem.TextLoad (408), getDB ["discript_2"].Replace ("/n", Environment.NewLine));

		Closing ();
	}

	public override void BuyItem ()
	{
		PlantSeed();
	}
	
	public override void PlantSeed ()
	{
		// A random_set of "-" rolls a seed between get_min and get_max through GetRandomSeedID and
		// uses that row's "item_id". Any other value plants m_ItemID as it stands.
		int itemID = 0;
		
		// Random Seed...
		if (getDB["random_set"].Equals("-")) {
			// 1. get a random (effective, code...) seed id
			// level, plant id depend to random_set
			Dictionary<string, string> seedData = GetRandomSeedID (getDB ["get_min"], getDB ["get_max"]);
			itemID = seedData["item_id"].ToInt();

		} else {
			itemID = m_ItemID;
		}
		// cooltime_item_id is EVENT_SEED_PREFIX added to the chosen id, and
		// complete_ChangeCoolTimeForEvent subtracts it again for the name lookup. The current coin
		// and star balances (user data slots 1 and 2) go along with zero spending.
		NetworksUtility.QueryToServer<ChangeCoolTimeForEventResult> (
			"ajax_ChangeCoolTimeForEvent.aspx",
			complete_ChangeCoolTimeForEvent,
			fail_ChangeCoolTimeForEvent,
			new string[]{
				"user_key", Memory.Instance.userkey,
				"uuid", Memory.Instance.uuid,
				"event_key", PublicManager.m_EventManager.GetEventKey_Seed(getDB["item_id"].ToInt()).ToString(),
				"cooltime_id", Memory.Instance.pot_id[pot_id].ToString(),
				"cooltime_item_id", (EVENT_SEED_PREFIX + itemID).ToString(),
				"cooltime_interval", getDB["sinsundo"],
				"use_money", "0",
				"use_star", "0",
				"current_money", msystem.LoadUserData()[1].ToString(),
				"current_star", msystem.LoadUserData()[2].ToString()
			} 
		);
		ShowLoading (true);
	}

	void complete_ChangeCoolTimeForEvent (ChangeCoolTimeForEventResult arg_Result)
	{
		// A result of 0 is success. Anything else reports a failure and resynchronises the
		// cooltimes.
		if (arg_Result.result == 0) {
			msystem.SaveCoolTimeFromServer (arg_Result.cooltime_id, arg_Result.cooltime_interval.ToString (), 
			    arg_Result.cooltime_interval.ToString (), arg_Result.cooltime_item_id.ToString ());
			
			// ShowUserInfo reads the saved user data, so it comes after the ChangeUserData calls
			// that take the reply's use_money and use_star for slots 1 and 2.
			msystem.ChangeUserData (1, arg_Result.use_money, false);
			msystem.ChangeUserData (2, arg_Result.use_star, false);
			GameObject.Find ("main_top").GetComponent<Menu_Top> ().ShowUserInfo ();
			PublicControl.m_SceneControl.Show_PotInfo ();
			PublicManager.m_MainController.CloseLoading ();
			PublicManager.m_MainController.MsgBox (string.Format (msystem.TextLoad (37), msystem.LoadSeedDataString ((arg_Result.cooltime_item_id - EVENT_SEED_PREFIX).ToString (), "name")), msystem.TextLoad (3));
			// The event is removed only on this success path; on failure this code leaves it in
			// EventManager.
			PublicManager.m_EventManager.RemoveEvent (EventManager.TYPE.Seed, arg_Result.event_key);
			PublicControl.m_SceneAssetControl.SetAssetBundleFx ();
		} else {
			Fail_Connect ();
			PublicControl.m_SceneControl.SyncCooltimeData ();
		}
		// This runs after both branches, so the shop window closes on success and failure alike.
		m_DetailView.Parent_panel.GetComponent<Shop_PotList_Main> ().CloseWin ();
		
	}
	
	void fail_ChangeCoolTimeForEvent (int arg_Result, string arg_Msg)
	{
		Fail_Connect ();
		PublicControl.m_SceneControl.SyncCooltimeData ();
		m_DetailView.Parent_panel.GetComponent<Shop_PotList_Main> ().CloseWin ();
	}
}

/// <summary>
/// A normal seed has two states, read from the seed shop data. While unbought, BuyItem buys it
/// through ajax_BuyIllust; once bought, planting sends no money or star.
/// </summary>
public class NormalSeed : Seed
{
	#region Constructor
	public NormalSeed (GameObject arg_obj_DetailView, int arg_PotID, string arg_SeedID, bool arg_Event) : base (arg_obj_DetailView, arg_PotID, arg_SeedID, arg_Event)
	{}
	#endregion
	
	public override void ShowInfo ()
	{
		base.ShowInfo ();
		
		UpdateTime = false;

		if (getDB["seed_grade"] == "-" || getDB["seed_grade"] == "0") {
			m_DetailView.seed_grade.gameObject.SetActive(false);
		} else {
			m_DetailView.seed_grade.gameObject.SetActive(true);
			m_DetailView.seed_grade.SetSprite(string.Format("UI_grade_star_{0}",getDB["seed_grade"]));	
		}

		// The seed shop data is indexed by this row's item_id, and "0" there means not bought. In
		// that case the buy button shows with the icon for buy_type and the buy_price text.
		if (msystem.LoadSeedShopData () [getDB["item_id"].ToInt()] == "0") {
			m_DetailView.buy_seed_btn.SetActive(true);
			m_DetailView.random_seeding_btn.SetActive(false);
			m_DetailView.have_label_1.SetActive(false);
			m_DetailView.have_label_2.SetActive(false);
			
			tk2dBaseSprite	PriceIcon	= m_DetailView.buy_seed_price_icon.GetComponent<tk2dBaseSprite>();
			PriceIcon.SetSprite (msystem.GetIconFromPriceType( getDB["buy_type"] ) );
			
			m_DetailView.buy_seed_price_value.GetComponent<tk2dTextMesh>().text = getDB["buy_price"];
			
		} else {
			m_DetailView.buy_seed_btn.SetActive(false);
			m_DetailView.random_seeding_price_icon.SetActive(false);
			m_DetailView.random_seeding_price_value.SetActive(false);
			// If seed is already grown, buttons should disappear
			if ( LoadPotCoolTimeData[4] == "0" && LoadPotCoolTimeData[3] == getDB["item_id"]) {
				m_DetailView.random_seeding_btn.SetActive(false);
				m_DetailView.have_label_1.SetActive(false);
				m_DetailView.have_label_2.SetActive(false);
			} else {
				m_DetailView.random_seeding_btn.SetActive(true);
				// localization
				m_DetailView.have_label_1.GetComponent<RPGTextMesh>().Text = msystem.TextLoad(34);
				m_DetailView.have_label_2.GetComponent<RPGTextMesh>().Text = msystem.TextLoad(34);
				m_DetailView.have_label_1.SetActive(true);
				m_DetailView.have_label_2.SetActive(true);
			}
		}
		
		_discript2.Text = getDB ["discript_2"].Replace ("/n", Environment.NewLine);
		Closing ();
	}
	public override void BuyItem ()
	{
		// A bought seed plants at once. An unbought one first asks with text 46 naming the seed,
		// handing Confirm the detail-view object with "PlantSeed" and "PlantSeedError".
		if (PurchasedAlready()) {
			PlantSeed();
		} else {
			PublicManager.m_MainController.Confirm (string.Format (msystem.TextLoad (46), getDB["name"]), msystem.TextLoad (30), m_obj_DetailView, "PlantSeed", "PlantSeedError");
		}

	}

	public override void PlantSeed ()
	{
		// PurchasedAlready is checked again because PlantSeed is also reached after the Confirm.
		// Bought seeds are planted; unbought ones are bought.
		if (PurchasedAlready()) {
			PlantSeedItem();
		} else {
			UnlockSeedItem();
		}
	}

	#region plant item
	/// <summary>
	/// Money, star and endtime all go as "0", and key_category is ITEM_ID_ONLY with the row's
	/// item_id sent unchanged.
	/// </summary>
	protected void PlantSeedItem ()
	{
		PublicManager.m_MainController.ShowLoading ();
		string url = Memory.Instance.serverUrl + "/ajax_ChangeCoolTimeInfo_v2.aspx";
		Dictionary<string, string> urlParam = new Dictionary<string, string>();
		urlParam.Add ("user_key", Memory.Instance.userkey);
		urlParam.Add ("uuid", Memory.Instance.uuid);
		urlParam.Add ("id", Memory.Instance.pot_id [pot_id].ToString ());
		urlParam.Add ("item_id", getDB["item_id"]);
		urlParam.Add ("key_category", ((int)GlobalConsts.ChangeCoolTimeKeyCategoryType.ITEM_ID_ONLY).ToString ());
		urlParam.Add ("money", "0");
		urlParam.Add ("star", "0");
		urlParam.Add ("endtime", "0");
		
		PublicManager.m_HttpRequester.Request_For_Structured<ChangeCoolTimeInfoResult> (
			url,
			urlParam,
			PlantSeedResult,
			Fail_ConnectSeeding
		);
				
	}
	#endregion
	#region buy item
	protected void UnlockSeedItem ()
	{
		// buy_type is both the user-data slot checked and the currency: "1" is coin, "2" is star.
		// For example, buy_type "2" with buy_price "30" needs at least 30 in slot 2 and sends
		// money "0", star "30".
		if (msystem.LoadUserData () [getDB["buy_type"].ToInt()] >= getDB["buy_price"].ToInt()) {
			PublicManager.m_SoundController.PlaySE_ID (5);
			PublicManager.m_MainController.ShowLoading ();

			string url = Memory.Instance.serverUrl + "/ajax_BuyIllust.aspx";

			Dictionary<string, string> urlParam = new Dictionary<string, string>();
			urlParam.Add ("user_key", Memory.Instance.userkey);
			urlParam.Add ("uuid", Memory.Instance.uuid);
			urlParam.Add ("current_money", msystem.LoadUserData () [1].ToString ());
			urlParam.Add ("current_star", msystem.LoadUserData () [2].ToString ());
			urlParam.Add ("illust_id", getDB["item_id"]);
			if (getDB["buy_type"] == "1") {
				urlParam.Add ("money", getDB["buy_price"]);
				urlParam.Add ("star", "0");
			} else if (getDB["buy_type"] == "2") {
				urlParam.Add ("money", "0");
				urlParam.Add ("star", getDB["buy_price"]);
			}

			PublicManager.m_HttpRequester.Request_For_Structured<BuyIllustResult> (
				url,
				urlParam,
				BuySeedResult,
				Fail_Connect
			);
		} else { // Not enough money
			// With too little balance, GoShop gets text buy_type + 30 (31 for coin, 32 for star)
			// and the buy_type itself.
			PublicManager.m_MainController.GoShop (msystem.TextLoad (getDB["buy_type"].ToInt() + 30), msystem.TextLoad (3), getDB["buy_type"].ToInt());
		}
	}
	#endregion
	

	protected void PlantSeedResult (ChangeCoolTimeInfoResult result)
	{
		if (result.is_success) {
			msystem.SaveCoolTimeFromServer (result.id, 
			                                result.endtime.ToString(), 
			                                result.endtime.ToString(), 
			                                result.item_id.ToString());
			msystem.ChangeUserData (1, result.money, false);
			msystem.ChangeUserData (2, result.star, false);
			GameObject.Find ("main_top").GetComponent<Menu_Top> ().ShowUserInfo ();
			PublicControl.m_SceneControl.Show_PotInfo ();
			PublicManager.m_MainController.CloseLoading ();
			
			// A reply item_id above RANDOM_SEED_PREFIX comes from a random pick, so the prefix is
			// taken off before the name lookup. A plain id is looked up as it stands.
			if (result.item_id > RANDOM_SEED_PREFIX) {
				PublicManager.m_MainController.MsgBox (string.Format (msystem.TextLoad (37), msystem.LoadSeedDataString ((result.item_id - RANDOM_SEED_PREFIX).ToString (), "name")), msystem.TextLoad (3));
			} else {
				PublicManager.m_MainController.MsgBox (string.Format (msystem.TextLoad (37), msystem.LoadSeedDataString (result.item_id.ToString (), "name")), msystem.TextLoad (3));
			}			
			PublicControl.m_SceneAssetControl.SetAssetBundleFx ();
		} else {
			Fail_Connect ();
			PublicControl.m_SceneControl.SyncCooltimeData ();
		}
		
		m_DetailView.Parent_panel.GetComponent<Shop_PotList_Main> ().CloseWin ();
	}
}

/// <summary>
/// A random seed charges buy_price for every planting and is refused while the pot's cooltime is
/// running. Its seed id is rolled on the client before sending.
/// </summary>
public class RandomSeed : Seed
{
	#region Constructor
	public RandomSeed (GameObject arg_obj_DetailView, int arg_PotID, string arg_SeedID, bool arg_Event) : base (arg_obj_DetailView, arg_PotID, arg_SeedID, arg_Event)
	{}
	#endregion

	public override void ShowInfo ()
	{
		base.ShowInfo ();

		// UpdateTime starts on and is turned off only for a group seed whose pot is ready.
		UpdateTime = true;
		
		// Show correct items
		m_DetailView.buy_seed_btn.SetActive(false);
		m_DetailView.have_label_1.SetActive(false);
		m_DetailView.have_label_2.SetActive(false);
		m_DetailView.random_seeding_price_icon.SetActive(true);
		m_DetailView.random_seeding_price_value.SetActive(true);
		
		// Hide this element always referring to original source
		m_DetailView.seed_grade.gameObject.SetActive(false);
		
		UpdateGroupSeedString = getDB["discript_2"].Replace ("/n", Environment.NewLine);
		
		// While the remaining wait in cTime is positive, the seeding button is hidden and
		// load_show_str gets its hours, minutes and seconds parts. Otherwise the price and the
		// description are shown.
		if (cTime.TotalSeconds > 0) {
			m_DetailView.random_seeding_btn.SetActive(false);
			_discript2.Text = string.Format (load_show_str, cTime.Hours, cTime.Minutes, cTime.Seconds);
		} else {
			
			m_DetailView.random_seeding_btn.SetActive(true);
			
			tk2dBaseSprite	PriceIcon	= m_DetailView.random_seeding_price_icon.GetComponent<tk2dBaseSprite>();
			PriceIcon.SetSprite (msystem.GetIconFromPriceType( getDB["buy_type"] ) );
			
			m_DetailView.random_seeding_price_value.GetComponent<tk2dTextMesh>().text = getDB["buy_price"];
			_discript2.Text = UpdateGroupSeedString;
			if (getDB["seed_type"] == "group") {
				UpdateTime = false;
			}
		}

		Closing ();
	}

	public override void BuyItem ()
	{
		// A buy_price of "0" plants without asking. Otherwise the question is text 36 with name,
		// get_min and get_max. Group seeds use text 480 with the names of mid_1 to mid_3, and
		// equal get_min and get_max use text 259 with the name and that value.
		if (getDB["buy_price"] != "0") {
			string confString = string.Format (msystem.TextLoad (36), getDB["name"], getDB["get_min"], getDB["get_max"]);
			if (getDB["seed_type"] == "group") {
				confString = string.Format (msystem.TextLoad (480), 
				                            msystem.LoadSeedDataString(getDB["mid_1"], "name"),
				                            msystem.LoadSeedDataString(getDB["mid_2"], "name"),
				                            msystem.LoadSeedDataString(getDB["mid_3"], "name")
				                            );
			} else if (getDB["get_min"] == getDB["get_max"]) {
				confString = string.Format (msystem.TextLoad (259), getDB["name"], getDB["get_max"]);
			} 
			
			PublicManager.m_MainController.Confirm (confString, msystem.TextLoad (30), m_obj_DetailView, "PlantSeed", "PlantSeedError");
		} else {
			PlantSeed();
		}
		
	}
	
	public override void PlantSeed ()
	{
		RandomSeedItem();	
	}

	#region random item
	protected void RandomSeedItem ()
	{
		// Entry 2 of the pot's saved cooltime is parsed as a date and compared with local time;
		// DateTime.Parse throws FormatException when that entry is not a date. While that date
		// lies ahead, text 97 is shown and nothing is sent.
		DateTime leftTime = DateTime.Parse (msystem.LoadCoolTime (Memory.Instance.pot_id [pot_id]) [2]);

		if ((leftTime - DateTime.Now).TotalSeconds > 0) {
			PublicManager.m_MainController.Alert (msystem.TextLoad (97), msystem.TextLoad (3));
		} else {
			
			if (msystem.LoadUserData () [getDB["buy_type"].ToInt()] >= getDB["buy_price"].ToInt()) {
				PublicManager.m_SoundController.PlaySE_ID (5);
				PublicManager.m_MainController.ShowLoading ();
				string url = Memory.Instance.serverUrl + "/ajax_ChangeCoolTimeInfo_v2.aspx";
				Dictionary<string, string> urlParam = new Dictionary<string, string>();
				Dictionary<string, string> dictIDInfo = new Dictionary<string, string>();
				
				// Select the ID for random seed
				if (getDB["seed_type"] == "group") {
					// Group seeds pick one of mid_1 to mid_3, weighted by mid_prob_1 to
					// mid_prob_3, through GetGroupSeedID. Other seeds roll between get_min and
					// get_max.
					dictIDInfo = GetGroupSeedID (
						getDB["mid_1"],getDB["mid_2"],getDB["mid_3"],
						getDB["mid_prob_1"].ToInt(),getDB["mid_prob_2"].ToInt(),getDB["mid_prob_3"].ToInt()
					);
				} else {
					dictIDInfo = GetRandomSeedID (getDB ["get_min"], getDB ["get_max"]);
				}
				
				urlParam.Add ("user_key", Memory.Instance.userkey);
				urlParam.Add ("uuid", Memory.Instance.uuid);
				urlParam.Add ("id", Memory.Instance.pot_id [pot_id].ToString ());
				
				// The pick goes out as its id plus RANDOM_SEED_PREFIX with key_category
				// EXPIRE_TIME and endtime from sinsundo. SetRandomSeed takes the prefix off again
				// for its message.
				urlParam.Add ("item_id", (dictIDInfo["item_id"].ToInt () + RANDOM_SEED_PREFIX).ToString ());
				urlParam.Add ("key_category", ((int)GlobalConsts.ChangeCoolTimeKeyCategoryType.EXPIRE_TIME).ToString ());
				if (getDB["buy_type"] == "1") {
					urlParam.Add ("money", getDB["buy_price"]);
					urlParam.Add ("star", "0");
				} else if (getDB["buy_type"] == "2") {
					urlParam.Add ("money", "0");
					urlParam.Add ("star", getDB["buy_price"]);
				}
				urlParam.Add ("endtime", getDB["sinsundo"]);
				
				// send now
				PublicManager.m_HttpRequester.Request_For_Structured<ChangeCoolTimeInfoResult> (
				url,
				urlParam,
				SetRandomSeed,
				Fail_ConnectSeeding
					);
			} else { // Not enough money
				PublicManager.m_MainController.GoShop (msystem.TextLoad (getDB["buy_type"].ToInt() + 30), msystem.TextLoad (3), getDB["buy_type"].ToInt());
			}
		}
		
	}


	/// <summary>
	/// This handles the reply like NormalSeed.PlantSeedResult: a failure resynchronises the
	/// cooltimes, and the shop window closes either way.
	/// </summary>
	protected void SetRandomSeed (ChangeCoolTimeInfoResult result)
	{
		if (result.is_success) {
			msystem.SaveCoolTimeFromServer (result.id, 
			                                result.endtime.ToString(), 
			                                result.endtime.ToString(), 
			                                result.item_id.ToString());
			msystem.ChangeUserData (1, result.money, false);
			msystem.ChangeUserData (2, result.star, false);
			GameObject.Find ("main_top").GetComponent<Menu_Top> ().ShowUserInfo ();
			PublicControl.m_SceneControl.Show_PotInfo ();
			PublicManager.m_MainController.CloseLoading ();
			
			if (result.item_id > RANDOM_SEED_PREFIX) {
				PublicManager.m_MainController.MsgBox (string.Format (msystem.TextLoad (37), msystem.LoadSeedDataString ((result.item_id - RANDOM_SEED_PREFIX).ToString (), "name")), msystem.TextLoad (3));
			} else {
				PublicManager.m_MainController.MsgBox (string.Format (msystem.TextLoad (37), msystem.LoadSeedDataString (result.item_id.ToString (), "name")), msystem.TextLoad (3));
			}

			PublicControl.m_SceneAssetControl.SetAssetBundleFx ();
		} else {
			Fail_Connect ();
			PublicControl.m_SceneControl.SyncCooltimeData ();
		}
		
		m_DetailView.Parent_panel.GetComponent<Shop_PotList_Main> ().CloseWin ();
	}
	#endregion
}
