/*
 * Handles unlocking the combine feature. CheckOpenCondition shows the price from settings and
 * shows the open button once enough illustrations are owned. OpenCombineSystem asks for
 * confirmation through ConfirmMoney, which calls back ConfirmCombineSystemOpen with the price
 * list. That method checks the balance and posts an AddNewCoolTime request, and its reply either
 * stores the unlock and opens the combine main screen or falls back to combine_main.CheckCoolTime.
 */
using System;
using System.Collections.Generic;
using Syderex.CodeExtensions;
using UnityEngine;
public class combine_open : MonoBehaviour
{
	public GameObject Btn_OpenBtn;
	public tk2dBaseSprite Open_Price_Type;
	public tk2dTextMesh Open_Price_Value;

	public void CheckOpenCondition()
	{
		Open_Price_Type.SetSprite(msystem.GetIconFromPriceType(msystem.SettingLoad("combine_open_price_type")));
		Open_Price_Value.text = msystem.SettingLoad("combine_open_price_value");
		// The button shows only when the owned illustration count reaches combine_open_illust.
		if (msystem.GetIllustHaveCount() >= msystem.SettingLoad("combine_open_illust").ToInt())
		{
			Btn_OpenBtn.SetActive(value: true);
		}
		else
		{
			Btn_OpenBtn.SetActive(value: false);
		}
	}

	private void OpenCombineSystem()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		List<string> list = new List<string>();
		// The list holds price type then price value. ConfirmCombineSystemOpen reads them back at
		// indices 0 and 1.
		list.Add(msystem.SettingLoad("combine_open_price_type"));
		list.Add(msystem.SettingLoad("combine_open_price_value"));
		// The callbacks are passed by method name together with this GameObject.
		PublicManager.m_MainController.ConfirmMoney(list, msystem.TextLoad(353), msystem.TextLoad(3), base.gameObject, "ConfirmCombineSystemOpen", "CancelCombineSystemOpen");
	}

	private void CancelCombineSystemOpen()
	{
		Debug.Log("Confirm Cancel...");
	}

	private void ConfirmCombineSystemOpen(List<string> setPriceList)
	{
		Debug.Log("ConfirmCombineSystemOpen");
		// The balance index is the price type. A shortfall opens the shop with text id type + 30.
		if (msystem.LoadUserData()[setPriceList[0].ToInt()] >= setPriceList[1].ToInt())
		{
			PublicManager.m_MainController.ShowLoading();
			SetCombineCooltime();
		}
		else
		{
			PublicManager.m_MainController.GoShop(msystem.TextLoad(setPriceList[0].ToInt() + 30), msystem.TextLoad(3), setPriceList[0].ToInt());
		}
	}

	private void SetCombineCooltime()
	{
		string url = Memory.Instance.serverUrl + "/ajax_AddNewCoolTime.aspx";
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("user_key", Memory.Instance.userkey);
		dictionary.Add("uuid", Memory.Instance.uuid);
		dictionary.Add("id", "4");
		dictionary.Add("item_id", "0");
		// Type "1" charges money. Any other type charges stars.
		if (msystem.SettingLoad("combine_open_price_type") == "1")
		{
			dictionary.Add("star", "0");
			dictionary.Add("money", msystem.SettingLoad("combine_open_price_value"));
		}
		else
		{
			dictionary.Add("star", msystem.SettingLoad("combine_open_price_value"));
			dictionary.Add("money", "0");
		}
		dictionary.Add("endtime", "0");
		PublicManager.m_HttpRequester.Request_For_Structured<AddNewCoolTimeResult>(url, dictionary, SetCombineCoolTimeAccept, Fail_SetCoolTime);
	}

	private void Fail_SetCoolTime(int result, string msg)
	{
		// Needs a combine_main component on the same GameObject.
		GetComponent<combine_main>().CheckCoolTime();
	}

	private void SetCombineCoolTimeAccept(AddNewCoolTimeResult result)
	{
		// On success, the returned money and star values are applied with a_plus_type false before
		// the combine main screen opens.
		if (result.is_success)
		{
			msystem.SaveCoolTimeFromServer(result.id, "0", "0", result.item_id.ToString());
			msystem.ChangeUserData(1, result.money, false);
			msystem.ChangeUserData(2, result.star, false);
			GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
			PublicManager.m_SoundController.PlaySE_ID(5);
			PublicManager.m_SoundController.PlaySE_ID(11);
			PublicManager.m_MainController.CloseLoading();
			PublicManager.m_MainController.MsgBox(msystem.TextLoad(354), msystem.TextLoad(3), 0);
			PublicControl.m_SceneControl.Open_Combine_Main();
		}
		else
		{
			Fail_SetCoolTime(0, "error");
		}
	}
}
