/*
 * Buys a random badge the player does not yet own. GetBadgeItem filters the badge table, picks one
 * badge locally through PickWeightedIndex, and posts it with the configured price to the purchase
 * endpoint. On success, ResultBuyBadgeItem records the badge and the price in local user data and
 * then starts a gacha effect. FX_Gacha_End, whose name is passed to that effect, refreshes the top
 * bar and shows the result using the clip and text saved before the request. Transport errors and
 * non-zero result codes both end in Fail_Connect, which closes the loading screen and the shop
 * window.
 */
using System;
using System.Collections.Generic;
using Syderex.CodeExtensions;
using UnityEngine;

public class Shop_Moonbangoo_buybadge : MonoBehaviour
{
	private Shop_Moonbangoo ShopMoonBanGoo;
	private string m_result_clip;
	private string m_result_text;

	private void Start()
	{
		ShopMoonBanGoo = base.GetComponent<Shop_Moonbangoo>();
	}

	/// <summary>
	/// setList must be keyed 0..Count-1 with no gaps. Each position is paired, as a string, with
	/// its random_prob, and the string ProbCalc2 returns is parsed back to an int and used as a key
	/// into setList.
	/// </summary>
	private int PickWeightedIndex(Dictionary<int, Dictionary<string, string>> setList)
	{
		string[] indexes = new string[setList.Count];
		int[] weights = new int[setList.Count];

		for (int i = 0; i < setList.Count; i++)
		{
			indexes[i]  = i.ToString();
			weights[i] = setList[i]["random_prob"].ToInt();
		}

		ProbCalc2 probCalc2 = new ProbCalc2(indexes, weights);
		
		return probCalc2.GetNext().ToInt();
	}

	//뱃지 1,2번값으로 구매
	public void GetBadgeItem()
	{
		string priceType = msystem.SettingLoad("social_item_badge_price_type");
		string priceValue = msystem.SettingLoad("social_item_badge_price_value");

		Dictionary<int, Dictionary<string, string>> badgeList = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_equip_item", "type", "1");
		// Rows are re-keyed densely from 0 so PickWeightedIndex can address them by position; for
		// example, if rows 0, 3 and 5 qualify, they become keys 0, 1 and 2.
		Dictionary<int, Dictionary<string, string>> unownedBadges = new Dictionary<int, Dictionary<string, string>>();

		int unownedCount = 0;
		for (int i = 0; i < badgeList.Count; i++)
		{
			//소유하고 있지 않은 뱃지
			if (badgeList[i]["item_id"].ToInt() < 1000 && badgeList[i]["get"] == "1" && badgeList[i]["random_prob"] != "0" && !msystem.LoadEquipInven(badgeList[i]["item_id"]))
			{
				unownedBadges.Add(unownedCount, badgeList[i]);
				unownedCount++;
			}
		}

		//모으지 않은 뱃지가 없을때
		if (unownedCount <= 0)
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(527), msystem.TextLoad(3), 0, string.Empty);
			return;
		}

		PublicManager.m_SoundController.PlaySE_ID(5);
		PublicManager.m_MainController.ShowLoading();

		int selectNum = PickWeightedIndex(unownedBadges);

		m_result_clip = unownedBadges[selectNum]["clip_name"];
		m_result_text = string.Format(msystem.TextLoad(524), unownedBadges[selectNum]["item_name"]);

		string url = Memory.Instance.serverUrl + "/ajax_BuyBadge.aspx";

		Dictionary<string, string> form = new Dictionary<string, string>();

		form.Add("user_key"    , Memory.Instance.userkey);
		form.Add("uuid"        , Memory.Instance.uuid);
		// Indices 1 and 2 of the user data are the same slots that ResultBuyBadgeItem later
		// changes by useMoney and useStar.
		form.Add("current_money", msystem.LoadUserData()[1].ToString());
		form.Add("current_star" , msystem.LoadUserData()[2].ToString());

		form.Add("badge_id", unownedBadges[selectNum]["item_id"]);

		// A price type other than "1" or "2" sends neither use_money nor use_star.
		if (priceType == "1")
		{
			form.Add("use_money", priceValue);
			form.Add("use_star" , "0");
		}
		else if (priceType == "2")
		{
			form.Add("use_money", "0");
			form.Add("use_star" , priceValue);
		}

		PublicManager.m_HttpRequester.Request_For_Structured<BuyBadgeResponse>(url, form, new HttpRequester_ForStructure.Response_Success_Function<BuyBadgeResponse>(ResultBuyBadgeItem), new HttpRequester_ForStructure.Response_Error_Function(Fail_Connect));
	}

	private void Fail_Connect(int result, string message)
	{
		Debug.Log(string.Format("{0}/{1}", result, message));
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
		ShopMoonBanGoo.CloseWin();
	}

	private void ResultBuyBadgeItem(BuyBadgeResponse result)
	{
		if (result.result == 0)
		{
			msystem.SaveEquipInven(result.badgeId.ToString());
			msystem.ChangeUserData(1, result.useMoney, false);
			msystem.ChangeUserData(2, result.useStar, false);

			List<string> list = new List<string>();

			list.Add(result.badgeId.ToString());

			// The loading screen stays open here; FX_Gacha_End closes it and reads a_arg[0] as the
			// badge id put in this list.
			PublicControl.m_EffectControl.Fx_GachaWaitShow("1",       base.gameObject, list, "FX_Gacha_End");
		}
		else
		{
			Fail_Connect(result.result, "result error");
		}
	}

	private void FX_Gacha_End(List<string> a_arg)
	{
		UnityEngine.GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
		PublicManager.m_MainController.CloseLoading();
		ShopMoonBanGoo.ShowBadgeList(a_arg[0]);
		ShopMoonBanGoo.ShowResultWindow(m_result_clip, m_result_text);
	}
}
