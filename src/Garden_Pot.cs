/*
 * Controls one garden pot slot. Pot_id indexes Memory.Instance.pot_id to find the pot's cooldown
 * record. StartCheck loads that record and arms Update, which tells the sibling Garden_Harvest_All
 * whether a timed period has ended. TouchedPot reads the same record to pick harvest, the info
 * window or the seed shop. A purchase goes from TouchedPotBuy through OpenPot, which names
 * "BuyNewPot" as its callback, to a balance check, a server request and SetPotCoolTimeAccept,
 * which applies the server's values.
 */
using System;
using System.Collections.Generic;
using Syderex.CodeExtensions;

using tk2dRuntime.TileMap;
using UnityEngine;

public class Garden_Pot : MonoBehaviour
{
	public int Pot_id;

	public string FxCollectionAssetName;

	/// <summary>
	/// Record cached by StartCheck; Update reads element 2 (end time) and element 4 (timer flag).
	/// </summary>
	private string[] get_potdata;

	private TimeSpan calcTime;

	private bool check_start;

	private tk2dSprite m_Sprite;

	private Garden_Harvest_All m_harvest_all;

	private Menu_Top m_MainTop;

	private void Awake()
	{
		m_Sprite = GetComponent<tk2dSprite>();
		m_harvest_all = GetComponent<Garden_Harvest_All>();
		m_MainTop = GameObject.Find("main_top").GetComponent<Menu_Top>();
	}

	public void StartCheck()
	{
		PotImageInit();
		// A null record leaves check_start false, so Update does nothing for this pot.
		if (msystem.LoadCoolTime(Memory.Instance.pot_id[Pot_id]) != null)
		{
			get_potdata = msystem.LoadCoolTime(Memory.Instance.pot_id[Pot_id]);
			m_harvest_all.changed = true;
			check_start = true;
		}
		else
		{
			check_start = false;
		}
	}

	private void Update()
	{
		if (!check_start)
		{
			return;
		}
		// Counts down only while the flag is "1". Once time is up it reports the end once and
		// stops until StartCheck runs again.
		if (get_potdata[4] == "1")
		{
			calcTime = DateTime.Parse(get_potdata[2]) - DateTime.Now;
			if (calcTime.TotalSeconds <= 0.0)
			{
				m_harvest_all.pot_cooltime_end = true;
				check_start = false;
			}
			else
			{
				m_harvest_all.pot_cooltime_end = false;
			}
		}
		else
		{
			m_harvest_all.pot_cooltime_end = false;
		}
	}

	public void TouchedPot()
	{
		PublicControl.m_SceneControl.CloseAllWin();
		string[] array = msystem.LoadCoolTime(Memory.Instance.pot_id[Pot_id]);
		// Flag "0" means no countdown: harvest if Garden_Harvest_All allows it, otherwise show the
		// info window.
		if (array[4] == "0")
		{
			if (GetComponent<Garden_Harvest_All>().CheckHarvest())
			{
				PublicManager.m_SoundController.PlaySE_ID(2);
				GetComponent<PlayMakerFSM>().Fsm.Event("harvest_all");
				return;
			}
			PublicManager.m_MainController.ShowEventFocus(base.gameObject, base.transform.position, 0f, 0f, -50f);
			PublicControl.m_SceneControl.Open_Garden_PotInfo(Pot_id);
			return;
		}
		TimeSpan timeSpan = DateTime.Parse(array[2]) - DateTime.Now;
		// A finished countdown opens the seed shop for this pot instead of harvesting.
		if (timeSpan.TotalSeconds <= 0.0)
		{
			PublicControl.m_SceneControl.Open_Shop_PotList(Pot_id);
		}
		else if (GetComponent<Garden_Harvest_All>().CheckHarvest())
		{
			PublicManager.m_SoundController.PlaySE_ID(2);
			GetComponent<PlayMakerFSM>().Fsm.Event("harvest_all");
		}
		else
		{
			PublicManager.m_MainController.ShowEventFocus(base.gameObject, base.transform.position, 0f, 0f, -50f);
			PublicControl.m_SceneControl.Open_Garden_PotInfo(Pot_id);
		}
	}

	public void TouchedPotBuy()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		PublicManager.m_MainController.OpenPot(Pot_id.ToString(), base.gameObject, "BuyNewPot");
	}

	public void BuyNewPot(Dictionary<string, string> Set_Price)
	{
		// "type" is both the index into LoadUserData for the balance and the offset for the
		// shortage message, TextLoad(type + 30).
		if (msystem.LoadUserData()[Set_Price["type"].ToInt()] >= Set_Price["price"].ToInt())
		{
			PublicManager.m_MainController.ShowLoading();
			SetPotCoolTime(Set_Price);
		}
		else
		{
			PublicManager.m_MainController.GoShop(msystem.TextLoad(Set_Price["type"].ToInt() + 30), msystem.TextLoad(3), Set_Price["type"].ToInt());
		}
	}

	private void SetPotCoolTime(Dictionary<string, string> Get_Price)
	{
		string text = Memory.Instance.serverUrl + "/ajax_AddNewCoolTime.aspx";
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("user_key", Memory.Instance.userkey);
		dictionary.Add("uuid", Memory.Instance.uuid);
		dictionary.Add("id", Memory.Instance.pot_id[Pot_id].ToString());
		dictionary.Add("item_id", "1001");
		// Type "1" pays with money; any other type pays the price in stars.
		dictionary.Add("endtime", msystem.LoadSeedDataString("0", "sinsundo"));
		if (Get_Price["type"] == "1")
		{
			dictionary.Add("star", "0");
			dictionary.Add("money", Get_Price["price"]);
		}
		else
		{
			dictionary.Add("star", Get_Price["price"]);
			dictionary.Add("money", "0");
		}
		PublicManager.m_HttpRequester.Request_For_Structured<AddNewCoolTimeResult>(text, dictionary, SetPotCoolTimeAccept, Fail_SetCoolTime);
	}

	private void Fail_SetCoolTime(int result, string msg)
	{
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
	}

	private void SetPotCoolTimeAccept(AddNewCoolTimeResult result)
	{
		if (result.is_success)
		{
			PublicManager.m_MainController.CloseLoading();
			PublicManager.m_SoundController.PlaySE_ID(11);
			msystem.SaveCoolTimeFromServer(result.id, result.endtime.ToString(), result.endtime.ToString(), result.item_id.ToString());
			msystem.ChangeUserData(1, result.money, false);
			msystem.ChangeUserData(2, result.star, false);
			PublicControl.m_SceneControl.Show_PotInfo();
			m_MainTop.ShowUserInfo();
			PublicControl.m_EffectControl.Fx_OpenNewPot();
		}
		else
		{
			Fail_SetCoolTime(0, "error");
		}
	}

	public void PotImageInit()
	{
		// The settings key is encrypted and the stored value decrypted; a missing value falls back
		// to "pot_01_1".
		string potImage = Load.LoadString(msystem.EncryptString($"KEY-PotImage-{Pot_id}"));
		potImage = ((!string.IsNullOrEmpty(potImage)) ? msystem.DecryptString(potImage) : "pot_01_1");
		m_Sprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, potImage);
	}
}
