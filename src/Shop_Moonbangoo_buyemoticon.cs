/*
 * Buys one specific emoticon through the same endpoint and response type as badges, sending its
 * item_id as badge_id and taking price_type and price from the row itself. The result clip and
 * text are saved before the request so ResultBuyEmoticonItem can show them. Unlike the badge
 * purchase, success refreshes the top bar, the emoticon list and the result window immediately,
 * with no effect. Transport errors and non-zero result codes both go to Fail_Connect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Shop_Moonbangoo_buyemoticon : MonoBehaviour
{
	private Shop_Moonbangoo ShopMoonBanGoo;
	private string m_result_clip;
	private string m_result_text;

	private void Start()
	{
		ShopMoonBanGoo = base.GetComponent<Shop_Moonbangoo>();
	}

	//이모티콘 구매
	public void GetEmoticonItem(Dictionary<string, string> a_buy_emoticon)
	{
		PublicManager.m_SoundController.PlaySE_ID(5);
		PublicManager.m_MainController.ShowLoading();

		m_result_clip = a_buy_emoticon["clip_name"];
		m_result_text = string.Format(msystem.TextLoad(524), a_buy_emoticon["item_name"]);

		string url = Memory.Instance.serverUrl + "/ajax_BuyBadge.aspx";

		Dictionary<string, string> dictionary = new Dictionary<string, string>();

		dictionary.Add("user_key"    , Memory.Instance.userkey);
		dictionary.Add("uuid"        , Memory.Instance.uuid);
		dictionary.Add("current_money", msystem.LoadUserData()[1].ToString());
		dictionary.Add("current_star" , msystem.LoadUserData()[2].ToString());

		dictionary.Add("badge_id", a_buy_emoticon["item_id"]);

		if (a_buy_emoticon["price_type"] == "1")
		{
			dictionary.Add("use_money", a_buy_emoticon["price"]);
			dictionary.Add("use_star" , "0");
		}
		else if (a_buy_emoticon["price_type"] == "2")
		{
			dictionary.Add("use_money", "0");
			dictionary.Add("use_star" , a_buy_emoticon["price"]);
		}

		PublicManager.m_HttpRequester.Request_For_Structured<BuyBadgeResponse>(url, dictionary, new HttpRequester_ForStructure.Response_Success_Function<BuyBadgeResponse>(ResultBuyEmoticonItem), new HttpRequester_ForStructure.Response_Error_Function(Fail_Connect));
	}

	/// <summary>
	/// Closes the loading screen opened in GetEmoticonItem, shows a generic error alert and closes
	/// the shop window.
	/// </summary>
	private void Fail_Connect(int result, string message)
	{
		Debug.Log(string.Format("{0}/{1}", result, message));
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
		ShopMoonBanGoo.CloseWin();
	}

    private void ResultBuyEmoticonItem(BuyBadgeResponse result)
	{
		if (result.result == 0)
		{
			msystem.SaveEquipInven(result.badgeId.ToString());
			msystem.ChangeUserData(1, result.useMoney, false);
			msystem.ChangeUserData(2, result.useStar, false);

			UnityEngine.GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
			ShopMoonBanGoo.ShowEmoticonList();
			ShopMoonBanGoo.ShowResultWindow(m_result_clip, m_result_text);
			PublicManager.m_MainController.CloseLoading();
		}
		else
		{
			Fail_Connect(result.result, "result error");
		}
	}
}
