/*
 * Runs the sell window for one material. ShowMaterialSell loads its row into getDB and resets the
 * chosen count. ITEM_SELL_ADD and ITEM_SELL_REMOVE step the count within the number held, and
 * UpdateContent shows the count and total price. ConfirmSellItem posts the sale through
 * SellMaterialConnect, and the completion handler applies the server's figures and refreshes the
 * inventory.
 */
using System;
using System.Collections.Generic;
using Syderex.CodeExtensions;
using UnityEngine;
public class combine_mate_sell : MonoBehaviour
{
	public tk2dBaseSprite Sprite_Icon;
	public RPGTextMesh Text_Name;
	public tk2dTextMesh Text_Price;
	public tk2dTextMesh Text_Have_Count;
	private string set_mate_id;
	/// <summary>
	/// Always kept between 0 and the number held by the two step methods.
	/// </summary>
	private int set_sell_count;
	private Dictionary<string, string> getDB;

	public void ShowMaterialSell(string material_id)
	{
		PublicManager.m_SoundController.PlaySE_ID(9);
		getDB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_combine_mate_list_v2", "id", material_id)[0];
		set_sell_count = 0;
		Text_Name.Text = getDB["name"];
		Sprite_Icon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, getDB["icon"]);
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

	private void ITEM_SELL_ADD()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		set_sell_count++;
		// Clamps to the held count. With 5 held and the count at 5, adding gives 6, which is set
		// back to 5.
		if (set_sell_count >= Memory.Instance.MaterialData.Get(getDB["id"].ToInt()))
		{
			set_sell_count = Memory.Instance.MaterialData.Get(getDB["id"].ToInt());
		}
		UpdateContent();
	}

	private void ITEM_SELL_REMOVE()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		set_sell_count--;
		if (set_sell_count < 0)
		{
			set_sell_count = 0;
		}
		UpdateContent();
	}

	private void UpdateContent()
	{
		Text_Have_Count.text = $"{set_sell_count} / {Memory.Instance.MaterialData.Get(getDB["id"].ToInt())}";
		// Total price is count times sell_price, so 3 units at 20 show 60.
		Text_Price.text = (set_sell_count * getDB["sell_price"].ToInt()).ToString();
	}

	private void ConfirmSellItem()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		// A count of 0 shows an alert and sends nothing.
		if (set_sell_count > 0)
		{
			PublicManager.m_MainController.ShowLoading();
			SellMaterialConnect();
		}
		else
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(370), msystem.TextLoad(3), 0);
		}
	}

	private void Fail_Connect(int result, string message)
	{
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0);
	}

	private void SellMaterialConnect()
	{
		string url = Memory.Instance.serverUrl + "/ajax_SellMaterial.aspx";
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("user_key", Memory.Instance.userkey);
		dictionary.Add("uuid", Memory.Instance.uuid);
		dictionary.Add("current_use_material_count", Memory.Instance.MaterialData.Get(getDB["id"].ToInt()).ToString());
		dictionary.Add("use_material_table_key", Memory.Instance.MaterialData.GetTableKey(getDB["id"].ToInt()).ToString());
		dictionary.Add("use_material_id", getDB["id"]);
		dictionary.Add("use_material_count", set_sell_count.ToString());
		// The money field is the same count times sell_price figure the window shows.
		dictionary.Add("money", (set_sell_count * getDB["sell_price"].ToInt()).ToString());
		PublicManager.m_HttpRequester.Request_For_Structured<SellMaterialResult>(url, dictionary, SellMaterialConnect_complete, Fail_Connect);
	}

	private void SellMaterialConnect_complete(SellMaterialResult result)
	{
		if (result.result == 0)
		{
			PublicManager.m_SoundController.PlaySE_ID(5);
			PublicManager.m_MainController.CloseLoading();
			// The decrease uses the server's material_count. The money is added to the current
			// balance, since a_plus_type is true.
			Memory.Instance.MaterialData.Inc(result.material_id, result.material_count * -1);
			msystem.ChangeUserData(1, result.money, a_plus_type: true);
			GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
			PublicManager.m_MainController.MsgBox(string.Format(msystem.TextLoad(373), result.material_count), msystem.TextLoad(3), 0);
			GameObject.Find("Combine_Inven(Clone)").GetComponent<combine_inven>().ShowMaterialInven();
			CloseWin();
		}
		else
		{
			Fail_Connect(0, "0");
		}
	}
}
