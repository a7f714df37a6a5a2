/*
 * Runs the combine window for one material: ShowMaterialCombine loads its row from
 * db_combine_mate_list_v2 into getDB, works out the main-result chance and fills the window.
 * ConfirmCombineItem checks that enough of the material and currency are held, picks the reward
 * into setRewardMate, and posts it with AcquireMaterialForMaterial.
 * AcquireMaterialForMaterial_complete applies the server's reply and updates the saved try count
 * that raises the chance next time. ShowMaterialCombine must run before a confirm, since getDB,
 * main_mate_prob_max and main_mate_try_count come only from it.
 */
using System;
using System.Collections.Generic;
using Syderex.CodeExtensions;
using UnityEngine;
public class combine_mate_combine : MonoBehaviour
{
	public tk2dBaseSprite Sprite_Icon;
	public tk2dBaseSprite Sprite_Price_Type;
	public RPGTextMesh Text_Info;
	public RPGTextMesh Text_Info2;
	public RPGTextMesh Text_Name;
	public tk2dTextMesh Text_Price;
	public tk2dTextMesh Text_Have_Count;
	public UIGrid Grid_Result;
	/// <summary>
	/// Holds the chosen reward as material id then count, as strings. ConfirmCombineItem or
	/// GetRewardMaterial fills it before the request reads it.
	/// </summary>
	public string[] setRewardMate = new string[2];
	public Dictionary<string, string> getDB;
	/// <summary>
	/// Chance of the main result, scaled by 1000, so 2.5 is stored as 2500.
	/// </summary>
	private int main_mate_prob_max;
	private float main_mate_prob_view;
	private int main_mate_try_count;

	public void ShowMaterialCombine(string material_id)
	{
		PublicManager.m_SoundController.PlaySE_ID(9);
		// Takes the first matching row and keeps it in getDB, which every later step reads.
		getDB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_combine_mate_list_v2", "id", material_id)[0];
		Text_Name.Text = getDB["name"];
		Sprite_Icon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, getDB["icon"]);
		Sprite_Price_Type.SetSprite(msystem.GetIconFromPriceType(getDB["price_type"]));
		Text_Price.text = getDB["price_value"];
		Text_Info.Text = string.Format(msystem.TextLoad(372), getDB["combine_cnt"]);
		// A "-" in either column means the material has no main result, so no chance line is shown
		// and the value is not computed.
		if (getDB["result_text"] == "-" || getDB["main_result_item"] == "-")
		{
			Text_Info2.gameObject.SetActive(value: false);
		}
		else
		{
			// Worked example: main_result_prob "2.5" gives 2500. With 3 saved tries and
			// combine_mate_prob_up at 1, the next line adds 3000, giving 5500. Any badge bonus is
			// then added, and the text shows 5.5.
			main_mate_prob_max = (int)(getDB["main_result_prob"].ToSingle() * 1000f);
			main_mate_try_count = msystem.LoadCombineMateTryCount(material_id.ToInt());
			main_mate_prob_max += main_mate_try_count * (msystem.SettingLoad("combine_mate_prob_up").ToInt() * 1000);
			main_mate_prob_max += Equip_Skill.GetCombineMaterialID1Prob(getDB["id"], Memory.Instance.user_Equip_slot_1_badge);
			Text_Info2.Text = string.Format(getDB["result_text"], (float)main_mate_prob_max / 1000f);
		}
		UpdateContent();
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	private void CloseWin()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	private void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;
	}

	/// <summary>
	/// Fills the result grid from the rows of db_combine_mate_result that share this material's
	/// result_random_key, and shows the held count against the required count.
	/// </summary>
	private void UpdateContent()
	{
		Dictionary<int, Dictionary<string, string>> dictionary = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_combine_mate_result", "key", getDB["result_random_key"]);
		int num = 0;
		for (int i = 0; i < Grid_Result.transform.childCount; i++)
		{
			GameObject gameObject = Grid_Result.transform.GetChild(i).gameObject;
			// Slots past the number of result rows are destroyed rather than hidden. num counts
			// the slots that were filled.
			if (i < dictionary.Count)
			{
				gameObject.transform.Find("count").GetComponent<tk2dTextMesh>().text = dictionary[i]["mate_count"];
				tk2dBaseSprite component = gameObject.transform.Find("icon").GetComponent<tk2dBaseSprite>();
				component.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDataById("db_combine_mate_list_v2", "icon", dictionary[i]["mate_id"]));
				num++;
			}
			else
			{
				UnityEngine.Object.Destroy(gameObject);
			}
		}
		// Shifts the grid left by 40 for each filled slot after the first, so 3 results put it at
		// x = -80.
		float x = (float)(num - 1) * -40f;
		Grid_Result.transform.localPosition = new Vector3(x, -90f, -1f);
		Text_Have_Count.text = $"{Memory.Instance.MaterialData.Get(getDB["id"].ToInt())} / {getDB["combine_cnt"]}";
		// The held count turns red when fewer than combine_cnt are held.
		if (Memory.Instance.MaterialData.Get(getDB["id"].ToInt()) < getDB["combine_cnt"].ToInt())
		{
			Text_Have_Count.color = msystem.SetColor(255, 30, 35, 1f);
		}
		Text_Price.text = getDB["price_value"];
	}

	private void ConfirmCombineItem()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		// The material check comes first. The currency is then read from LoadUserData at the index
		// given by price_type. If the currency is short, GoShop gets the text id price_type + 30.
		if (Memory.Instance.MaterialData.Get(getDB["id"].ToInt()) < getDB["combine_cnt"].ToInt())
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(375), msystem.TextLoad(3), 0);
		}
		else if (msystem.LoadUserData()[getDB["price_type"].ToInt()] >= getDB["price_value"].ToInt())
		{
			PublicManager.m_MainController.ShowLoading();
			if (getDB["main_result_item"] != "-")
			{
				// Range with int bounds excludes the upper bound, so the roll is 1 to 99999. A
				// roll at or below main_mate_prob_max gives the main item; otherwise a weighted
				// pick from the random table is made.
				int num = UnityEngine.Random.Range(1, 100000);
				Debug.Log(main_mate_prob_max);
				if (num <= main_mate_prob_max)
				{
					setRewardMate[0] = getDB["main_result_item"];
					setRewardMate[1] = getDB["main_result_count"];
				}
				else
				{
					GetRewardMaterial(getDB["result_random_key"]);
				}
			}
			else
			{
				GetRewardMaterial(getDB["result_random_key"]);
			}
			// The loading overlay shown above stays up until the success or failure callback
			// closes it.
			AcquireMaterialForMaterial();
		}
		else
		{
			PublicManager.m_MainController.GoShop(msystem.TextLoad(getDB["price_type"].ToInt() + 30), msystem.TextLoad(3), getDB["price_type"].ToInt());
		}
	}

	/// <summary>
	/// Collects the ids and prob weights of every row under keyValue into parallel arrays for
	/// ProbCalc2. It then looks up the mate_id and mate_count of the id it returns.
	/// </summary>
	private void GetRewardMaterial(string keyValue)
	{
		Dictionary<int, Dictionary<string, string>> dictionary = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_combine_mate_result", "key", keyValue);
		string[] array = new string[dictionary.Count];
		int[] array2 = new int[dictionary.Count];
		for (int i = 0; i < dictionary.Count; i++)
		{
			array[i] = dictionary[i]["id"];
			array2[i] = dictionary[i]["prob"].ToInt();
		}
		ProbCalc2 probCalc = new ProbCalc2(array, array2);
		string next = probCalc.GetNext();
		setRewardMate[0] = OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDataById("db_combine_mate_result", "mate_id", next);
		setRewardMate[1] = OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDataById("db_combine_mate_result", "mate_count", next);
	}

	/// <summary>
	/// Handles both a transport failure and a non-zero server result, closing the loading overlay
	/// and showing a generic alert.
	/// </summary>
	private void Fail_Connect(int result, string message)
	{
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0);
	}

	private void AcquireMaterialForMaterial()
	{
		string url = Memory.Instance.serverUrl + "/ajax_AcquireMaterialForMaterial.aspx";
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("user_key", Memory.Instance.userkey);
		dictionary.Add("uuid", Memory.Instance.uuid);
		// Sends the current held count and table keys together with the requested change.
		dictionary.Add("current_use_material_count", Memory.Instance.MaterialData.Get(getDB["id"].ToInt()).ToString());
		dictionary.Add("use_material_table_key", Memory.Instance.MaterialData.GetTableKey(getDB["id"].ToInt()).ToString());
		dictionary.Add("use_material_id", getDB["id"]);
		dictionary.Add("use_material_count", getDB["combine_cnt"]);
		dictionary.Add("material_table_key", Memory.Instance.MaterialData.GetTableKey(setRewardMate[0].ToInt()).ToString());
		dictionary.Add("material_id", setRewardMate[0]);
		dictionary.Add("material_count", setRewardMate[1]);
		dictionary.Add("current_money", msystem.LoadUserData()[1].ToString());
		dictionary.Add("current_star", msystem.LoadUserData()[2].ToString());
		// A price_type of "1" charges money. Any other value charges stars, and the unused field
		// is sent as "0".
		if (getDB["price_type"] == "1")
		{
			dictionary.Add("money", getDB["price_value"]);
			dictionary.Add("star", "0");
		}
		else
		{
			dictionary.Add("money", "0");
			dictionary.Add("star", getDB["price_value"]);
		}
		PublicManager.m_HttpRequester.Request_For_Structured<AcquireMaterialForMaterialResult>(url, dictionary, AcquireMaterialForMaterial_complete, Fail_Connect);
	}

	/// <summary>
	/// A result of 0 means success. Counts and balances are then taken from the reply, not from
	/// local values.
	/// </summary>
	private void AcquireMaterialForMaterial_complete(AcquireMaterialForMaterialResult result)
	{
		if (result.result == 0)
		{
			PublicManager.m_SoundController.PlaySE_ID(5);
			PublicManager.m_MainController.CloseLoading();
			Memory.Instance.MaterialData.Inc(result.use_material_id, result.use_material_count * -1);
			Memory.Instance.MaterialData.Inc(result.material_id, result.material_count);
			// Money is index 1 and star is index 2, matching the LoadUserData indices sent in the
			// request. a_plus_type is false here, unlike the sell reply.
			msystem.ChangeUserData(1, result.money, false);
			msystem.ChangeUserData(2, result.star, false);
			GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
			PublicControl.m_SceneControl.Open_NewFindItem("material", result.material_id.ToString(), result.material_count.ToString());
			GameObject.Find("Combine_Inven(Clone)").GetComponent<combine_inven>().ShowMaterialInven();
			CloseWin();
			// Any result other than the main item raises the saved try count by one. Getting the
			// main item resets it to 0. ShowMaterialCombine reads this count to raise the chance.
			// The value used is the one captured when the window opened.
			if (getDB["main_result_item"] != "-")
			{
				int num = getDB["main_result_item"].ToInt();
				if (num != result.material_id)
				{
					msystem.SaveCombineMateTryCount(getDB["id"].ToInt(), main_mate_try_count + 1);
				}
				else
				{
					msystem.SaveCombineMateTryCount(getDB["id"].ToInt(), 0);
				}
			}
		}
		else
		{
			Fail_Connect(0, "0");
		}
	}
}
