/*
 * Shows the daily login reward list and claims today's entry. StartWindow fills one grid slot per
 * reward row, marks the days already passed and keeps the list in DRewardList. GetRewardItem
 * checks the material limit for today's row, then triggers the slot's "get" state. SetDailyReward
 * posts today's row, and DailyResultComplete credits the reward by type, builds the message and
 * sets DRewardRecv. Today's row is always found at index DDayCount - 1, so DDayCount is taken as
 * 1-based.
 */
using System.Collections.Generic;
using Syderex.CodeExtensions;
using UnityEngine;

public class daily_reward_main : MonoBehaviour
{
	public GameObject grid;

	public GameObject msg;
	public GameObject ok_btn;

	/// <summary>
	/// Keyed by 0-based day index, matching the grid child order.
	/// </summary>
	private Dictionary<int, Dictionary<string, string>> DRewardList = new Dictionary<int, Dictionary<string, string>>();

	public void StartWindow(Dictionary<int, Dictionary<string, string>> getList)
	{
		// An empty list closes the window without showing anything.
		if (getList.Count <= 0)
		{
			PublicControl.m_SceneControl.Close_DailyReward();
		}
		else
		{
			DRewardList = getList;
			msg.GetComponent<RPGTextMesh>().Text = msystem.TextLoad(84).Replace("/d", Memory.Instance.DDayCount.ToString());
			for (int i = 0; i < grid.transform.childCount; i++)
			{
				GameObject gameObject = grid.transform.GetChild(i).gameObject;
				if (i < getList.Count)
				{
					gameObject.SetActive(value: true);
					gameObject.transform.Find("day").GetComponent<RPGTextMesh>().Text = $"{(i + 1).ToString()} Day";
					gameObject.transform.Find("item_count").GetComponent<tk2dTextMesh>().text = DRewardList[i]["item_count"];
					tk2dBaseSprite component = gameObject.transform.Find("item_icon").GetComponent<tk2dBaseSprite>();
					// Sets the icon collection together with a default sprite. The switch below
					// only swaps the sprite name within that collection.
					component.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "icon_coin_01");
					// Type 1 is currency by id, type 2 is an item by id, and type 6 is a material
					// whose icon comes from db_combine_mate_list_v2. Unknown types use the present
					// icon. A type 1 or 2 row with an unmatched id keeps the coin icon.
					switch (DRewardList[i]["item_type"])
					{
					case "1":
						switch (DRewardList[i]["item_id"])
						{
						case "1":
							component.SetSprite("icon_coin_04");
							break;
						case "2":
							component.SetSprite("icon_star_04");
							break;
						}
						break;
					case "2":
						switch (DRewardList[i]["item_id"])
						{
						case "140":
							component.SetSprite("icon_water_01");
							break;
						case "141":
							component.SetSprite("icon_ticket_141");
							break;
						case "142":
							component.SetSprite("icon_ticket_142");
							break;
						}
						break;
					case "6":
						component.SetSprite(OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_combine_mate_list_v2", "id", DRewardList[i]["item_id"])[0]["icon"]);
						break;
					default:
						component.SetSprite("UI_present_icon");
						break;
					}
					// Only days before today get the "aready" event. With DDayCount 3, slots 0 and
					// 1 are marked and slot 2 is today's.
					if (i < Memory.Instance.DDayCount - 1)
					{
						gameObject.transform.Find("check").GetComponent<PlayMakerFSM>().Fsm.Event("aready");
					}
				}
				else
				{
					// Slots without a reward row are hidden, not destroyed.
					gameObject.SetActive(value: false);
				}
			}
		}
	}

	private void GetRewardItem()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		// A material reward is refused when the held count has already reached
		// combine_getmate_limit. The window closes without a claim.
		if (DRewardList[Memory.Instance.DDayCount - 1]["item_type"] == "6" && Memory.Instance.MaterialData.Get(DRewardList[Memory.Instance.DDayCount - 1]["item_id"].ToInt()) >= msystem.SettingLoad("combine_getmate_limit").ToInt())
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(474), msystem.TextLoad(3), 0);
			PublicControl.m_SceneControl.Close_DailyReward();
			return;
		}
		GameObject gameObject = grid.transform.GetChild(Memory.Instance.DDayCount - 1).gameObject;
		gameObject.transform.Find("check").GetComponent<PlayMakerFSM>().Fsm.Event("get");
		ok_btn.SetActive(value: false);
	}

	private void SetDailyReward()
	{
		PublicManager.m_MainController.ShowLoading();
		string url = Memory.Instance.serverUrl + "/ajax_AcquireLoginReward.aspx";
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("user_key", Memory.Instance.userkey);
		dictionary.Add("uuid", Memory.Instance.uuid);
		// Sends the 1-based day together with the id, type and count from today's row.
		dictionary.Add("rewardLoginDay", Memory.Instance.DDayCount.ToString());
		dictionary.Add("rewardItemID", DRewardList[Memory.Instance.DDayCount - 1]["item_id"]);
		dictionary.Add("rewardItemType", DRewardList[Memory.Instance.DDayCount - 1]["item_type"]);
		dictionary.Add("rewardItemCount", DRewardList[Memory.Instance.DDayCount - 1]["item_count"]);
		PublicManager.m_HttpRequester.Request_For_Structured<LoginRewardAcquireResponse>(url, dictionary, DailyResultComplete, Fail_connect);
	}

	/// <summary>
	/// Closes the whole window on failure, so a retry means opening the window again.
	/// </summary>
	private void Fail_connect(int result, string message)
	{
		Debug.Log(result + " / " + message);
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0);
		PublicControl.m_SceneControl.Close_DailyReward();
	}

	private void DailyResultComplete(LoginRewardAcquireResponse result)
	{
		if (result.result == 0)
		{
			// Message template 85 uses /d for the day, /t for the reward name and /c for the
			// count.
			string text = msystem.TextLoad(85).Replace("/d", result.rewardLoginDay.ToString());
			string rewardName = string.Empty;
			switch (result.rewardItemType.ToString())
			{
			case "1":
				switch (result.rewardItemID.ToString())
				{
				case "1":
					rewardName = msystem.TextLoad(87);
					break;
				case "2":
					rewardName = msystem.TextLoad(88);
					break;
				}
				// For type 1, the item id is used as the user data index, which is 1 for money and
				// 2 for star, and the count is added.
				msystem.ChangeUserData(result.rewardItemID, result.rewardItemCount, a_plus_type: true);
				break;
			case "2":
				switch (result.rewardItemID.ToString())
				{
				case "140":
					rewardName = msystem.TextLoad(90);
					break;
				case "141":
					rewardName = msystem.TextLoad(345);
					break;
				case "142":
					rewardName = msystem.TextLoad(346);
					break;
				}
				msystem.ChangeItemCount(result.rewardItemID, buy: true, result.rewardItemCount);
				break;
			case "3":
				// Types 3, 4 and 5 map to mandrake groups 0, 1 and 2. The name is built from
				// character_title and character_name.
				msystem.SaveMandrakeCount(0, result.rewardItemID, result.rewardItemCount);
				rewardName = string.Format("{0} {1}", msystem.GetMandrakeData("0", result.rewardItemID.ToString())["character_title"], msystem.GetMandrakeData("0", result.rewardItemID.ToString())["character_name"]);
				break;
			case "4":
				msystem.SaveMandrakeCount(1, result.rewardItemID, result.rewardItemCount);
				rewardName = string.Format("{0} {1}", msystem.GetMandrakeData("1", result.rewardItemID.ToString())["character_title"], msystem.GetMandrakeData("1", result.rewardItemID.ToString())["character_name"]);
				break;
			case "5":
				msystem.SaveMandrakeCount(2, result.rewardItemID, result.rewardItemCount);
				rewardName = string.Format("{0} {1}", msystem.GetMandrakeData("2", result.rewardItemID.ToString())["character_title"], msystem.GetMandrakeData("2", result.rewardItemID.ToString())["character_name"]);
				break;
			case "6":
				Memory.Instance.MaterialData.Inc(result.rewardItemID, result.rewardItemCount);
				rewardName = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_combine_mate_list_v2", "id", result.rewardItemID.ToString())[0]["name"];
				break;
			}
			GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
			text = text.Replace("/t", rewardName);
			text = text.Replace("/c", result.rewardItemCount.ToString());
			// Marks today's reward as received.
			Memory.Instance.DRewardRecv = 1;
			PublicManager.m_MainController.CloseLoading();
			PublicManager.m_MainController.MsgBox(text, msystem.TextLoad(3), 0);
			PublicControl.m_SceneControl.Close_DailyReward();
		}
		else
		{
			// Passes the server's result code through to the shared failure handler.
			Fail_connect(result.result, "Result.Failed!");
		}
	}
}
