/*
 * Drives a modal confirm dialog: each Show method plays a sound, stores the target object and the
 * method names to call back, fills the labels and fires the PlayMaker event "show_win". The
 * handlers Confirm, Confirm2 and CloseWin fire "close_win" and then report the choice by
 * SendMessage on the stored object, so a Show method must run before any handler. ShowMoneyWin
 * also stores a price list and sets a flag that makes the confirm handlers pass that list as the
 * message argument. Callbacks use DontRequireReceiver, so a target without the named method is
 * skipped without error.
 */
using UnityEngine;
using CustomLitJson;//區分大小寫
using System.Collections.Generic;


public class System_Confirm : MonoBehaviour {
	public GameObject Label_Btn;
	public GameObject Label_Btn2;
	public GameObject Label_Content;
	public tk2dTextMesh price_value;
	public tk2dBaseSprite price_icon;

	/// <summary>
	/// Receives every callback; each Show method sets it and the three handlers read it.
	/// </summary>
	private GameObject GetSendObject;
	private string m_confirm;
	private string m_confirm2;
	private string m_cancel;
	/// <summary>
	/// Price entries from ShowMoneyWin: index 0 is the price type, turned into an icon, and index 1
	/// is the text shown as the amount.
	/// </summary>
	private List<string> get_price;
	/// <summary>
	/// Set by ShowMoneyWin; while true, Confirm and Confirm2 send get_price as the callback
	/// argument instead of sending no argument.
	/// </summary>
	private bool check_money = false;

	public void ShowWin(string caption,string btn_str,GameObject send_obj,string m_name_confirm,string m_name_cancel)
	{
		PublicManager.m_SoundController.PlaySE_ID(9);//播放電梯結束音

		GetSendObject = send_obj;
		m_confirm = m_name_confirm;
		m_cancel = m_name_cancel;

		Label_Content.GetComponent<RPGTextMesh> ().Text = caption;
		Label_Btn.GetComponent<RPGTextMesh> ().Text = btn_str;


		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	public void ShowWin2(string caption,string btn_str,GameObject send_obj,string m_name_confirm,string m_name_cancel)
	{
		PublicManager.m_SoundController.PlaySE_ID(7);//播放升級音

		GetSendObject = send_obj;
		m_confirm = m_name_confirm;
		m_cancel = m_name_cancel;

		Label_Content.GetComponent<RPGTextMesh> ().Text = caption;
		Label_Btn.GetComponent<RPGTextMesh> ().Text = btn_str;

        GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	public void ShowMoneyWin(List<string> price,string caption,string btn_str,GameObject send_obj,string m_name_confirm,string m_name_cancel)
	{
		PublicManager.m_SoundController.PlaySE_ID(9);//播放電梯結束音

		get_price = price;

		// Both index 0 and index 1 are read, so the list needs at least two items or indexing
		// throws.
		price_icon.SetSprite(msystem.GetIconFromPriceType(get_price[0]));
		price_value.text = get_price[1];
		check_money = true;

		GetSendObject = send_obj;
		m_confirm = m_name_confirm;
		m_cancel = m_name_cancel;

        Label_Content.GetComponent<RPGTextMesh>().Text = caption;
		Label_Btn.GetComponent<RPGTextMesh>().Text = btn_str;

        GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
		

    }

	//雙按鈕
	public void ShowWinTypeTowBtn(string caption,string btn_str1,string btn_str2,GameObject send_obj,string m_name_confirm1,string m_name_confirm2,string m_name_cancel)
	{
		PublicManager.m_SoundController.PlaySE_ID(9);//播放電梯結束音

		GetSendObject = send_obj;
		m_confirm = m_name_confirm1;
		// m_confirm2 is set only here, and Confirm2 sends this name, so the second button's
		// callback depends on this method having run.
		m_confirm2 = m_name_confirm2;
		m_cancel = m_name_cancel;

		Label_Content.GetComponent<RPGTextMesh> ().Text = caption;
		Label_Btn.GetComponent<RPGTextMesh> ().Text = btn_str1;
		Label_Btn2.GetComponent<RPGTextMesh> ().Text = btn_str2;


        GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	public void Confirm()
	{
		PublicManager.m_SoundController.PlaySE_ID (2);//播放打字音效

		// The close event goes out first; the callback then takes the price list as its argument
		// when check_money is set, or no argument otherwise.
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");

		// With no cancel name stored, no callback is sent and only this component is removed,
		// while its GameObject stays.
		if (m_cancel != null) {
			if(check_money)//代表有帶參數 價格
			{
				GetSendObject.SendMessage (m_confirm, get_price,SendMessageOptions.DontRequireReceiver);
			}else{
				GetSendObject.SendMessage (m_confirm,SendMessageOptions.DontRequireReceiver);
			}
		} else {
			Destroy (this);
		}
	}

	public void Confirm2()
	{
		PublicManager.m_SoundController.PlaySE_ID (2);//播放打字音效

		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");

		if (m_cancel != null) {
			if(check_money)//代表有帶參數 價格
			{
				GetSendObject.SendMessage (m_confirm2,get_price,SendMessageOptions.DontRequireReceiver);
			}else{
				GetSendObject.SendMessage (m_confirm2,SendMessageOptions.DontRequireReceiver);
			}
		} else {
			Destroy (this);
		}
	}

	public void CloseWin()
	{
		PublicManager.m_SoundController.PlaySE_ID (1);//播放確認音效

		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
		// The cancel name is always sent without an argument, even after ShowMoneyWin.
		if (m_cancel != null) {
			GetSendObject.SendMessage (m_cancel,SendMessageOptions.DontRequireReceiver);
		} else {
			Destroy (this);
		}
	}

	void ResetBackbutton()
	{
		//允許開啟退出鍵
		Memory.Instance.BackButton = false;
	}
}
