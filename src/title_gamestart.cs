/*
 * Starts the game from the title screen. With no saved UUID it only opens the nickname window.
 * Otherwise, or after an account request succeeds, it runs a chain of server requests that fills
 * Memory. Each success handler stores its part and sends the next request, so the steps run one at
 * a time in a fixed order. The last handler closes the loading display and loads next_scene, which
 * the entry point set. Any failure in the chain closes loading, shows the connection alert, and
 * sends no further requests.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Syderex.CodeExtensions;
using OwlDataAssetComponent;

/// <summary>
/// Title start (on "TitlePanel"): makes or logs in the account, reads the player's state from the
/// server into Memory, then opens the tutorial for a new player or the garden.
/// </summary>
public class title_gamestart : MonoBehaviour
{
	/// <summary>
	/// The new player's nickname window (titl_nickname).
	/// </summary>
	public GameObject obj_NickName;

	/// <summary>
	/// Set only by LoadDataFacebook, and may be null. AccountDone tells it to close after a
	/// successful login.
	/// </summary>
	private GameObject get_caller;
	/// <summary>
	/// Written by each entry point before its first request. Read only at the end of the chain, by
	/// SetCollectQuests.
	/// </summary>
	private string next_scene;

	/// <summary>
	/// The start button: a saved account is logged in again, a new player picks a nickname first.
	/// </summary>
	public void GameStart()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		// An empty or missing saved UUID counts as no account on this device. Only the nickname
		// window opens, and no request is sent from here.
		if (string.IsNullOrEmpty(Load.LoadString("UUID")))
		{
			Instantiate(obj_NickName, new Vector3(0, 0, 80), Quaternion.identity);
			return;
		}
		// The saved UUID is reloaded and the state chain starts at once, with no login request.
		// The chain's forms read Memory.Instance.uuid and userkey.
		msystem.LoadUUID();
		PublicManager.m_MainController.ShowLoading();
		next_scene = "4_main";
		LoadUserState();
	}

	/// <summary>
	/// accountType: 0 guest, 1 Facebook, 2 own id. userInfo holds "nick" and the account's fields.
	/// </summary>
	public void GetNewUUID(int accountType, Dictionary<string, string> userInfo)
	{
		// Working on a copy leaves the caller's dictionary unchanged while "type" is added and
		// "nick" is replaced by its escaped form.
		Dictionary<string, string> form = new Dictionary<string, string>(userInfo);
		form["type"] = accountType.ToString();
		// Nicknames travel and are kept URL-escaped as UTF-8, as titl_nickname checks them.
		form["nick"] = WWW.EscapeURL(userInfo["nick"], Encoding.UTF8);
		// Set before the request, so a newly created account opens the tutorial once the whole
		// chain has finished.
		next_scene = "3_tutorial";
		RequestAccount("/ajax_CreateAccount_v2.aspx", form);
	}

	/// <summary>
	/// loginType 1: id and token of the social login; 2: own id and password.
	/// </summary>
	public void LoadDataFacebook(string id, string pwOrToken, int loginType, GameObject caller = null)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		form.Add("type", loginType.ToString());
		form.Add("id", id);
		// Only type 2 sends a password, and it is sent as the scr_PasswordEnc hash. Any other type
		// sends the second argument unchanged under "token".
		if (loginType == 2)
		{
			form.Add("Password", scr_PasswordEnc.GetEncPassword(pwOrToken));
		}
		else
		{
			form.Add("token", pwOrToken);
		}
		// Kept for AccountDone. Null skips the close message.
		get_caller = caller;
		next_scene = "4_main";
		RequestAccount("/ajax_Login_v2.aspx", form);
	}

	private void RequestAccount(string page, Dictionary<string, string> form)
	{
		// The loading display shown here stays up through the whole chain. Only CloseLoading in
		// AccountDone's error path, in Fail_Connect or in SetCollectQuests takes it down.
		PublicManager.m_MainController.ShowLoading();
		PublicManager.m_HttpRequester.Request_For_Structured<AccountResult>(Memory.Instance.serverUrl + page, form, AccountDone, Fail_Connect);
	}

	private void AccountDone(AccountResult result)
	{
		// Any nonzero result stops the flow here and leaves Memory and the saved UUID unchanged.
		// Example: 504 or 500 picks text 1100, 545 picks 173, 501 picks 210, and any other code
		// falls back to 38, the same text Fail_Connect shows.
		if (result.result != 0)
		{
			PublicManager.m_MainController.CloseLoading();
			// 500 no such id, 504 wrong password, 545 nickname taken, 501 id taken.
			int text_id = (result.result == (int)GlobalConsts.ErrorNumber.NotExistAccountFromID || result.result == (int)GlobalConsts.ErrorNumber.WrongPassword) ? 1100 : (result.result == (int)GlobalConsts.ErrorNumber.Duplicated_Nick_Name ? 173 : (result.result == (int)GlobalConsts.ErrorNumber.IsExistAccountFromID ? 210 : 38));
			PublicManager.m_MainController.Alert(msystem.TextLoad(text_id), msystem.TextLoad(3), 0, string.Empty);
			return;
		}
		// The keys go both to local save and to Memory. Every later request builds its form from
		// Memory through UserForm.
		msystem.SaveUUID(result.uuid, result.user_key, result.sv_key);
		Memory.Instance.uuid = result.uuid;
		Memory.Instance.userkey = result.user_key;
		Memory.Instance.svkey = result.sv_key;
		Memory.Instance.userid = result.accountID;
		Memory.Instance.Account = result.accountType;
		// With DontRequireReceiver, a caller that has no CloseWin method raises no error.
		if (get_caller != null)
		{
			get_caller.SendMessage("CloseWin", SendMessageOptions.DontRequireReceiver);
		}
		LoadUserState();
	}

	/// <summary>
	/// A new form is built on each call, so one request cannot change another request's fields.
	/// </summary>
	private Dictionary<string, string> UserForm()
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		form.Add("uuid", Memory.Instance.uuid);
		form.Add("user_key", Memory.Instance.userkey);
		return form;
	}

	// The state comes in this order: profile, currency, illustrations, flowers, cool-times, the rest, badges, collect quests.
	private void LoadUserState()
	{
		// This requester hands back an XmlDocument. Its failure callback takes no arguments, so
		// Fail_Connect_Form adapts it.
		PublicManager.m_HttpRequesterGet.Request_Form(Memory.Instance.serverUrl + "/ajax_GetUserProperties_v2.aspx", UserForm(), SetProperties, Fail_Connect_Form);
	}

	private void SetProperties(XmlDocument xml)
	{
		// The reply must contain each of these nodes. SelectSingleNode returns null for a missing
		// node, and reading InnerText on it throws before the next request is sent.
		Memory.Instance.user_nick = xml.SelectSingleNode("//nickname").InnerText;
		Memory.Instance.user_comment = xml.SelectSingleNode("//comment").InnerText;
		Memory.Instance.user_avataid = xml.SelectSingleNode("//avata").InnerText;
		if (Memory.Instance.user_avataid == "0") Memory.Instance.user_avataid = "1"; // no avatar chosen yet: avatar 1, as Friend_Edit reads it
		Memory.Instance.user_illustid = xml.SelectSingleNode("//avataillust").InnerText;
		Memory.Instance.user_cntmandrake = xml.SelectSingleNode("//cntmandrake").InnerText;
		Memory.Instance.user_cntillust = xml.SelectSingleNode("//cntillust").InnerText;
		Memory.Instance.user_Equip_slot_1_badge = xml.SelectSingleNode("//badge_slot_1").InnerText;
		Memory.Instance.user_Equip_slot_2_emoti = xml.SelectSingleNode("//badge_slot_2").InnerText;
		Memory.Instance.user_Equip_slot_3_pet = xml.SelectSingleNode("//badge_slot_3").InnerText;
		PublicManager.m_HttpRequester.Request_For_Structured<GetCurrencyResult>(Memory.Instance.serverUrl + "/ajax_GetCurrency.aspx", UserForm(), SetCurrency, Fail_Connect);
	}

	private void SetCurrency(GetCurrencyResult result)
	{
		// Only indexes 1, 2 and 8 get server values; the other six slots are passed to
		// SaveUserData as 0.
		int[] user_data = new int[9];
		user_data[1] = result.money;
		user_data[2] = result.star;
		user_data[8] = result.heart;
		msystem.SaveUserData(user_data);
		PublicManager.m_HttpRequester.Request_For_Structured<GetIllustResult>(Memory.Instance.serverUrl + "/ajax_GetIllust.aspx", UserForm(), SetIllust, Fail_Connect);
	}

	private void SetIllust(GetIllustResult result)
	{
		Memory.Instance.LoadIllustData = result.illust;
		PublicManager.m_HttpRequester.Request_For_Structured<FlowerDataList2>(Memory.Instance.serverUrl + "/ajax_GetFlowerList.aspx", UserForm(), SetFlowers, Fail_Connect);
	}

	private void SetFlowers(FlowerDataList2 result)
	{
		foreach (FlowerDataList2.FlowerData flower in result.flowerDatas)
		{
			// As sceneControl.SettingFlowerData: the start time is back-dated by the rest time.
			string start = System.DateTime.Now.AddSeconds(flower.resttime * -1).ToString();
			msystem.ChangeFlowerTime(flower.pod_key.ToString(), flower.podid.ToString(), start, flower.endtime_scalar, flower.mandrakeid, flower.rare, flower.seedtype, flower.endtime_scalar_origin.ToString());
		}
		// This request names its key "UUID" rather than UserForm's "uuid", so the form is built by
		// hand.
		Dictionary<string, string> form = new Dictionary<string, string>();
		form.Add("UUID", Memory.Instance.uuid);
		form.Add("user_key", Memory.Instance.userkey);
		PublicManager.m_HttpRequesterGet.Request_Form(Memory.Instance.serverUrl + "/ajax_GetCooltimeData_v2.aspx", form, SetCoolTimes, Fail_Connect_Form);
	}

	private void SetCoolTimes(XmlDocument xml)
	{
		System.Array.Clear(Memory.Instance.LoadCoolTime, 0, Memory.Instance.LoadCoolTime.Length); // only the cool-times this account has on the server
		foreach (XmlNode row in xml.SelectNodes("//row"))
		{
			// Each row must carry id, resttime_scalar, endtime_scalar_origin and item_id
			// attributes. id is converted with the ToInt extension.
			msystem.SaveCoolTimeFromServer(row.Attributes["id"].Value.ToInt(), row.Attributes["resttime_scalar"].Value, row.Attributes["endtime_scalar_origin"].Value, row.Attributes["item_id"].Value);
		}
		PublicManager.m_HttpRequester.Request_For_Structured<UserStateResult>(Memory.Instance.serverUrl + "/ajax_GetUserState_v2.aspx", UserForm(), SetUserState, Fail_Connect);
	}

	private void SetUserState(UserStateResult result)
	{
		Memory memory = Memory.Instance;
		// Each list is replaced rather than merged, so running the chain again starts every list
		// from empty.
		memory.LoadShopItem = new DataSlotList();
		foreach (UserStateResult.Count item in result.inventory)
		{
			memory.LoadShopItem.Set(item.item_id, item.item_count);
		}
		memory.MaterialData = new DataSlotList();
		foreach (UserStateResult.Count material in result.materials)
		{
			memory.MaterialData.Set(material.material_id, material.material_count);
		}
		memory.LoadBookDataNormal = new DataSlotList();
		memory.LoadBookDataRare = new DataSlotList();
		// Mix counts are collected in a tag-led slot array instead of a DataSlotList. Any
		// mandrake_type other than 0 or 1 writes here at index mandrake_id, so such ids must lie
		// between 1 and the table count. Example: a table of 3 and mix id 2 with count 5 gives
		// "MANDRAKE3_0_5_0".
		string[] mix = NewSlots("MANDRAKE3", OwlDataAssetManager.Instance.GetDBDataCount("db_mand_list_mix"));
		foreach (UserStateResult.Count mandrake in result.mandrakes)
		{
			if (mandrake.mandrake_type == 0)
			{
				memory.LoadBookDataNormal.Set(mandrake.mandrake_id, mandrake.count);
			}
			else if (mandrake.mandrake_type == 1)
			{
				memory.LoadBookDataRare.Set(mandrake.mandrake_id, mandrake.count);
			}
			else
			{
				mix[mandrake.mandrake_id] = mandrake.count.ToString();
			}
		}
		memory.LoadMandrake3 = string.Join("_", mix);
		// An explored id sets its slot to "1". Example: a table of 5 with id 4 explored gives
		// "TAMHUM_0_0_0_1_0".
		string[] tamhum = NewSlots("TAMHUM", OwlDataAssetManager.Instance.GetDBDataCount("db_tamhum_list"));
		foreach (UserStateResult.Count explored in result.explored)
		{
			tamhum[explored.explore_id] = "1";
		}
		memory.LoadTamhumData = string.Join("_", tamhum);
		// The day's treasure-hunt slots as the reset sent them (type 3/4/5 is mandrake type 0/1/2); none yet: the hunt resets on opening.
		memory.TreasureMandrakeList = new List<Dictionary<string, string>>();
		foreach (UserStateResult.Count slot in result.treasure)
		{
			Dictionary<string, string> mandrake = msystem.GetMandrakeData((slot.mandrake_type - 3).ToString(), slot.mandrake_id.ToString());
			// Dictionary.Add throws if the returned dictionary already holds either key.
			mandrake.Add("is_complete", slot.is_complete.ToString());
			mandrake.Add("slot_idx", slot.slot_idx.ToString());
			memory.TreasureMandrakeList.Add(mandrake);
		}
		memory.ResetTreasureMandrake = memory.TreasureMandrakeList.Count == 0;
		memory.Ads_PlayCount_Today = result.playCount;
		memory.Ads_PlayCount_Left = result.leftPlayCount;
		memory.Ads_PlayCount_Total = result.totalPlayCount;
		// The cooldown is given in seconds from now. Example: 90 gives a time one and a half
		// minutes after this call.
		memory.Ads_CoolTime = System.DateTime.Now.AddSeconds(result.cooldownExpireLeftTime);
		memory.LoadTutoData = new DataSlotList();
		// A new bool array is all false, so each list starts with one false per row of its table.
		memory.SNSResultNormal = new List<bool>(new bool[OwlDataAssetManager.Instance.GetDBDataCount("db_mand_list_normal")]);
		memory.SNSResultRare = new List<bool>(new bool[OwlDataAssetManager.Instance.GetDBDataCount("db_mand_list_rare")]);
		memory.SNSResultMix = new List<bool>(new bool[OwlDataAssetManager.Instance.GetDBDataCount("db_mand_list_mix")]);
		PublicManager.m_HttpRequester.Request_For_Structured<BadgeInventoryListResponse>(Memory.Instance.serverUrl + "/ajax_GetBadgeInventoryList.aspx", UserForm(), SetBadges, Fail_Connect);
	}

	private void SetBadges(BadgeInventoryListResponse result)
	{
		Memory.Instance.LoadBadgeInventory = result.ToListFromBadgeInventory();
		PublicManager.m_HttpRequester.Request_For_Structured<CompleteCollectQuestList>(Memory.Instance.serverUrl + "/ajax_GetCompleteCollectQuestList.aspx", UserForm(), SetCollectQuests, Fail_Connect);
	}

	private void SetCollectQuests(CompleteCollectQuestList result)
	{
		Memory.Instance.LoadCollectionReward = result.ToListFromCompleteChunk();
		PublicManager.m_MainController.CloseLoading();
		// Loading is closed first, then the scene chosen by the entry point loads asynchronously.
		Application.LoadLevelAsync(next_scene);
	}

	// The "_"-joined slot strings: the tag, then one "0" per id from 1.
	private static string[] NewSlots(string tag, int count)
	{
		// One extra slot puts the tag at index 0, so ids 1 to count index directly. A count of 0
		// gives only the tag.
		string[] slots = new string[count + 1];
		slots[0] = tag;
		for (int i = 1; i < slots.Length; i++)
		{
			slots[i] = "0";
		}
		return slots;
	}

	/// <summary>
	/// Both arguments are ignored, so every failure shows text 38 and the chain stops.
	/// </summary>
	private void Fail_Connect(int result, string message)
	{
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
	}

	private void Fail_Connect_Form()
	{
		Fail_Connect(0, string.Empty);
	}

	public class AccountResult
	{
		public int result;
		public string uuid;
		public string user_key;
		public string sv_key;
		public int accountType;
		public string accountID;
	}

	public class UserStateResult
	{
		/// <summary>
		/// One shape serves all five lists. Each loop reads only its own fields, for example
		/// inventory reads item_id and item_count.
		/// </summary>
		public class Count
		{
			public int item_id;
			public int item_count;
			public int material_id;
			public int material_count;
			public int mandrake_type;
			public int mandrake_id;
			public int count;
			public int explore_id;
			public int slot_idx;
			public bool is_complete;
		}

		public List<Count> inventory;
		public List<Count> materials;
		public List<Count> mandrakes;
		public List<Count> explored;
		public List<Count> treasure;
		// The Dorong videos, as UnityAdsRequestRewardResponse gives them.
		public int playCount;
		public int leftPlayCount;
		public int totalPlayCount;
		public double cooldownExpireLeftTime;
	}
}
