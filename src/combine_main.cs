/*
 * Runs the main panel of the combine screen and its material gacha. CheckCoolTime fetches the
 * cooldown rows and saves them. ShowCombineMain then loads the mix icon bundle, and its callback
 * shows either the unlock panel or the main panel with ticket counts, the combine list and the
 * cooldown timer. Each gacha button first checks the material inventory, then opens a confirm
 * dialog. The confirm callback draws a material locally, and the request posts it to the server;
 * the result handler applies the returned values, plays the effect, and FX_Gacha_End reopens the
 * screen. set_result_mate_id, set_result_mate_count and fx_type are set before a request and read
 * afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;
using OwlDataAssetComponent;
using Syderex.CodeExtensions;

public class combine_main : MonoBehaviour {

	public GameObject Panel_Main;
	public GameObject Panel_Unlock;
	public RPGTextMesh Label_gacha1_time;
	public tk2dBaseSprite Gacha1_Price_Icon;
	public tk2dTextMesh Gacha1_Price_Text;
	public tk2dBaseSprite Gacha2_Price_Icon;
	public tk2dTextMesh Gacha2_Price_Text;
	public GameObject Ticket_B_Icon;
	public tk2dTextMesh Ticket_B_Count;
	public GameObject Ticket_S_Icon;
	public tk2dTextMesh Ticket_S_Count;
    public tk2dSprite Ticket_B_Icon_Sprite;
    public tk2dSprite Ticket_S_Icon_Sprite;

	/// <summary>
	/// True only while the end time of cooldown record 4 is still ahead; Update counts down while
	/// it is set.
	/// </summary>
	private bool update_cooltime;
	/// <summary>
	/// End time parsed from the cooldown record; cTime is the time left, and check_time adds up
	/// frame time so the label changes about once a second.
	/// </summary>
	private System.DateTime coolTime;
	private System.TimeSpan cTime;
	private float check_time; // 1秒ずつの予定
	private string get_check_time_text;

	/// <summary>
	/// Set by PPOPKI_Material and put into the request form, so each draw has to happen before its
	/// request is built.
	/// </summary>
	int set_result_mate_id;
	int set_result_mate_count;
	/// <summary>
	/// "1" or "2", set when a button is chosen and passed to the effect by every result handler.
	/// </summary>
	string fx_type;

	/// <summary>
	/// Returns false as soon as any obtainable material (get "1") has reached the
	/// combine_getmate_limit setting. Example: with a limit of 99 and one material at 99, the gacha
	/// is blocked. An empty table gives true.
	/// </summary>
	bool Check_MateInven()
	{
		Dictionary<int,Dictionary<string,string>> MateDB = OwlDataAssetManager.Instance.FindData("db_combine_mate_list_v2", "get", "1");
		for(int i=0; i<MateDB.Count; i++)
		{
			if(Memory.Instance.MaterialData.Get(MateDB[i]["id"].ToInt()) >= msystem.SettingLoad("combine_getmate_limit").ToInt())
			{
				return false;
			}
		}
		return true;
	}

    public void ShowCombineMain()
    {
        Ticket_B_Icon_Sprite.SetSprite( Memory.Instance.Asset_icon_mand_asset_col, "icon_ticket_141");
        Ticket_S_Icon_Sprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "icon_ticket_142");
        // Unload(true) also frees assets already loaded from the old bundle, so
        // Asset_icon_mix_asset_col is only valid again once the callback reassigns it.
        if (Memory.Instance.get_AssetBundle_MixIcon != null) Memory.Instance.get_AssetBundle_MixIcon.Unload(true);
        PublicManager.m_AssetLoader.GetSingleAssetBundle("icon_mix.unity3d", GetAssetBundleIconMix);
	}

    void GetAssetBundleIconMix(AssetBundle tmp_AssetBundle)
    {
        Memory.Instance.Asset_icon_mix_asset_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_mix");
        Memory.Instance.get_AssetBundle_MixIcon = tmp_AssetBundle;
		// Without cooldown record 4 the unlock panel is shown and combine_open checks the opening
		// conditions; the main panel appears only once the record exists.
		if(msystem.LoadCoolTime(4) == null)
		{
			// Each tutorial runs once: GetTutorialEnd stores TUTO_ID_<id> as 1 and later visits
			// skip it.
			if((int)Storage.Load("TUTO_ID_20", 0) == 0)
			{
				PublicManager.m_MainController.Tutorial(20, gameObject, "GetTutorialEnd", 30);
			}
			Panel_Main.SetActive(false);
			Panel_Unlock.SetActive(true);
			GetComponent<combine_open>().CheckOpenCondition();
		}
		else
		{
			if((int)Storage.Load("TUTO_ID_21", 0) == 0)
			{
				PublicManager.m_MainController.Tutorial(21, gameObject, "GetTutorialEnd", 30);
			}
			// Format text with hours, minutes and seconds placeholders that Update fills in.
			get_check_time_text = msystem.TextLoad(359);
			Panel_Unlock.SetActive(false);
			Panel_Main.SetActive(true);
			// Items 141 and 142 are the B and S tickets that Confirm_Ticket_B and Confirm_Ticket_S
			// spend; an icon is hidden when its count is 0.
			int item_count1 = msystem.GetItemHaveCount(141);
			if( item_count1 > 0)
			{
				Ticket_B_Icon.SetActive(true);
				Ticket_B_Count.text = item_count1.ToString();
			}
			else
			{
				Ticket_B_Icon.SetActive(false);
			}
			int item_count2 = msystem.GetItemHaveCount(142);
			if( item_count2 > 0)
			{
				Ticket_S_Icon.SetActive(true);
				Ticket_S_Count.text = item_count2.ToString();
			}
			else
			{
				Ticket_S_Icon.SetActive(false);
			}
			// Runs after the icon collection is assigned above, because the slot icons are drawn
			// from it.
			GetComponent<combine_list>().SetListCombineMand();
			ShowCombineCooltime();
		}
    }

	void GetTutorialEnd(int tuto_id)
	{
		Storage.Save("TUTO_ID_"+tuto_id.ToString(), 1);
	}

	/// <summary> 合成クール時間確認 </summary>
	public void CheckCoolTime()
	{
		// On success LoadCooltimeData saves every row and then calls ShowCombineMain, so opening
		// the screen this way refreshes the cooldowns first.
		string url = Memory.Instance.serverUrl + "/ajax_GetCooltimeData_v2.aspx";
		Dictionary<string, string> form = new Dictionary<string, string>();
		form.Add("UUID", Memory.Instance.uuid);
		form.Add("user_key", Memory.Instance.userkey);
		PublicManager.m_HttpRequesterGet.Request_Form(url, form, LoadCooltimeData, Fail_CooltimeData);
	}

	void Fail_CooltimeData()
	{
		Fail_Connect(0, "0");
	}

	void LoadCooltimeData(XmlDocument xmldata)
	{
		// Each row's id, endtime_scalar_origin, resttime_scalar and item_id are handed to
		// SaveCoolTimeFromServer.
		XmlNodeList xnl = xmldata.SelectNodes("//row");
		
		for(int i=0; i<xnl.Count; i++)
		{
			string times_id = xnl.Item(i).Attributes.GetNamedItem("id").Value;
			string dAmount = xnl.Item(i).Attributes.GetNamedItem("endtime_scalar_origin").Value;
			string spdAmount = xnl.Item(i).Attributes.GetNamedItem("resttime_scalar").Value;
			string item_id = xnl.Item(i).Attributes.GetNamedItem("item_id").Value;
			msystem.SaveCoolTimeFromServer(times_id.ToInt(), spdAmount, dAmount, item_id);
		}

		PublicManager.m_MainController.CloseLoading();
		ShowCombineMain();
	}

	/// <summary>
	/// The time left is recomputed every frame, but the label is written only after a second has
	/// built up. Once no time is left, ShowCombineCooltime switches to the free state and the
	/// countdown stops.
	/// </summary>
	void Update()
	{
		if(update_cooltime)
		{
			check_time += Time.deltaTime;
			cTime = coolTime - System.DateTime.Now;
			if( cTime.TotalSeconds > 0 )
			{
				if(check_time >= 1)
				{
					Label_gacha1_time.Text = string.Format(get_check_time_text, cTime.Hours, cTime.Minutes, cTime.Seconds);
					check_time = 0;
				}
			}
			else
			{
				ShowCombineCooltime();
				update_cooltime = false;
			}
		}
	}

	void ShowCombineCooltime()
	{
		// Element 2 is parsed as the end time. With no record the label is cleared and the prices
		// stay as they were.
		string[] CoolTime = msystem.LoadCoolTime(4);
		if(CoolTime == null)
		{
            Label_gacha1_time.Text = string.Empty;
		}
		else
		{
			coolTime = System.DateTime.Parse(CoolTime[2]);
			cTime = coolTime - System.DateTime.Now;
			// Once the cooldown has expired the first gacha shows text 358 with a price of 0;
			// while it runs, the setting price is shown and the countdown starts.
			if( cTime.TotalSeconds <= 0 )
			{
				Label_gacha1_time.Text = msystem.TextLoad(358);
				Gacha1_Price_Text.text = "0";
				update_cooltime = false;
			}
			else
			{
				Gacha1_Price_Text.text = msystem.SettingLoad("combine_gacha1_price");
				update_cooltime = true;
			}

			Gacha1_Price_Icon.SetSprite( msystem.GetIconFromPriceType(msystem.SettingLoad("combine_gacha1_type")) );
			Gacha2_Price_Icon.SetSprite( msystem.GetIconFromPriceType(msystem.SettingLoad("combine_gacha2_type")) );
			Gacha2_Price_Text.text = msystem.SettingLoad("combine_gacha2_price");
		}
	}

	// 素材スキル効果画面
	void OpenMaterialInven()
	{
        PublicManager.m_SoundController.PlaySE_ID(2);
		PublicControl.m_SceneControl.Open_Combine_Inven();
	}

    /// <summary>
    /// 素材ガチャスイッチ
    /// </summary>
    void GetMaterialItemTicket(GameObject arg_Btn)
    {
        PublicManager.m_SoundController.PlaySE_ID(2);
        // 素材が満タンか確認
        if (!Check_MateInven())
        {
            PublicManager.m_MainController.Alert(msystem.TextLoad(395), msystem.TextLoad(3), 0, string.Empty);
        }
        else
        {
            GetMaterialItemRunFromTicket(arg_Btn.name);
        }
    }

	/// <summary>
	/// The button's name picks the ticket. fx_type is set before the count check, and a count of 0
	/// shows alert 389. The dialog calls back by method name, so renaming Confirm_Ticket_B,
	/// Confirm_Ticket_S or CancelCombineGacha breaks the dialog.
	/// </summary>
	void GetMaterialItemRunFromTicket(string menu)
	{
		switch(menu)
		{
			case "Ticket_B":
				fx_type = "1"; 
				if(msystem.GetItemHaveCount(141) > 0)
				{
					PublicManager.m_MainController.Confirm(msystem.TextLoad(390), msystem.TextLoad(3), 
					gameObject, "Confirm_Ticket_B", "CancelCombineGacha");
				}
				else
				{
					PublicManager.m_MainController.Alert(msystem.TextLoad(389), msystem.TextLoad(3), 0, string.Empty);
				}
				break;
			case "Ticket_S":
				fx_type = "2"; 
				if(msystem.GetItemHaveCount(142) > 0)
				{
					PublicManager.m_MainController.Confirm(msystem.TextLoad(391), msystem.TextLoad(3), 
					gameObject, "Confirm_Ticket_S", "CancelCombineGacha");
				}
				else
				{
					PublicManager.m_MainController.Alert(msystem.TextLoad(389), msystem.TextLoad(3), 0, string.Empty);
				}
				break;
		}
	}

	void Confirm_Ticket_B()
	{
        // The draw comes first because ConfirmGachaItem reads the fields it sets.
        PPOPKI_Material("1");
		ConfirmGachaItem("141");
	}

	void Confirm_Ticket_S()
	{
		PPOPKI_Material("2");
		ConfirmGachaItem("142");
	}

	/// <summary>
	/// 素材ガチャスイッチ
	/// </summary>
	/// <param name="arg_Btn">Argu button.</param>
	void GetMaterialItem(GameObject arg_Btn)
	{
        PublicManager.m_SoundController.PlaySE_ID(2);
		// 素材が満タンか確認
		if(!Check_MateInven())
		{
			PublicManager.m_MainController.Alert( msystem.TextLoad(395), msystem.TextLoad(3), 0, string.Empty);
		}
		else
		{
			GetMaterialItemRun(arg_Btn.name);
		}
	}

	void GetMaterialItemRun(string menu)
	{
		List<string> getPriceList = new List<string>();
		switch(menu)
		{
			case "Gacha_1":
				fx_type = "1"; 
				// Relies on coolTime from the last ShowCombineCooltime: time left means a paid
				// draw, otherwise a free one.
				cTime = coolTime - System.DateTime.Now;
				if( cTime.TotalSeconds > 0 )
				{
					// 合成ガチャ課金
					if(msystem.LoadUserData()[msystem.SettingLoad("combine_gacha1_type").ToInt()] >= msystem.SettingLoad("combine_gacha1_price").ToInt())
					{
						getPriceList.Add(msystem.SettingLoad("combine_gacha1_type"));
						getPriceList.Add(msystem.SettingLoad("combine_gacha1_price"));
						// The third element is the draw type that ConfirmGachaPrice passes to
						// PPOPKI_Material.
						getPriceList.Add("1");
						PublicManager.m_MainController.ConfirmMoney( getPriceList, msystem.TextLoad(361), msystem.TextLoad(3), 
                            gameObject, "ConfirmGachaPrice",  "CancelCombineGacha");
					}
					else
					{
						PublicManager.m_MainController.GoShop(msystem.TextLoad(msystem.SettingLoad("combine_gacha1_type").ToInt()+30), msystem.TextLoad(3),msystem.SettingLoad("combine_gacha1_type").ToInt());
					}
				}
				else
				{
					getPriceList.Add(msystem.SettingLoad("combine_gacha1_type"));
					// The free list has only two elements; ConfirmGachaFree ignores it and always
					// draws type "1".
					getPriceList.Add("0");
					PublicManager.m_MainController.ConfirmMoney( getPriceList, msystem.TextLoad(360), msystem.TextLoad(3), 
                        gameObject, "ConfirmGachaFree", "CancelCombineGacha");
				}
				break;
			case "Gacha_2":
				// 合成ガチャ課金
				if(msystem.LoadUserData()[msystem.SettingLoad("combine_gacha2_type").ToInt()] >= msystem.SettingLoad("combine_gacha2_price").ToInt())
				{
					fx_type = "2"; 
					getPriceList.Add(msystem.SettingLoad("combine_gacha2_type"));
					getPriceList.Add(msystem.SettingLoad("combine_gacha2_price"));
					getPriceList.Add("2");
					PublicManager.m_MainController.ConfirmMoney( getPriceList, msystem.TextLoad(362), msystem.TextLoad(3), 
                        gameObject, "ConfirmGachaPrice", "CancelCombineGacha");
				}
				else
				{
					PublicManager.m_MainController.GoShop(msystem.TextLoad(msystem.SettingLoad("combine_gacha2_type").ToInt()+30), msystem.TextLoad(3),msystem.SettingLoad("combine_gacha2_type").ToInt());
				}
				break;
		}
	}

	void CancelCombineGacha()
	{
	}

    /// <summary>
    /// Builds parallel id and mate_prob weight arrays from rows 0 to Count-1, and ProbCalc2 picks
    /// one id.
    /// </summary>
    string GetProbId(Dictionary<int, Dictionary<string, string>> getGachaDB)
    {
        string[] ids = new string[getGachaDB.Count];
        int[] probs = new int[getGachaDB.Count];
        for (int j = 0; j < getGachaDB.Count; j++)
        {
            ids[j] = getGachaDB[j]["id"];
            probs[j] = getGachaDB[j]["mate_prob"].ToInt();
        }
        ProbCalc2 pc = new ProbCalc2(ids, probs);
        return pc.GetNext();
    }

	void PPOPKI_Material(string a_type)
	{
        // Draws among the rows of the given type, then stores the chosen row's mate_id and
        // mate_cnt.
        string result_id = GetProbId(OwlDataAssetManager.Instance.FindData("db_combine_mate_ppopki", "type",a_type));

        set_result_mate_id = OwlDataAssetManager.Instance.GetDataById("db_combine_mate_ppopki", "mate_id", result_id).ToInt();
        set_result_mate_count = OwlDataAssetManager.Instance.GetDataById("db_combine_mate_ppopki", "mate_cnt", result_id).ToInt();
	}

	/// <summary>
	/// Both parameters are ignored; every failure closes the loading screen and shows text 38.
	/// </summary>
	void Fail_Connect(int result, string message)
	{
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert( msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
	}

	void ConfirmGachaFree(List<string> setPriceList)
	{
		PPOPKI_Material("1");
		PublicManager.m_MainController.ShowLoading();
		
		string url = Memory.Instance.serverUrl + "/ajax_GainMaterialForCooltime.aspx";
		Dictionary<string, string> form = new Dictionary<string, string>();
		form.Add("user_key", Memory.Instance.userkey);
		form.Add("uuid", Memory.Instance.uuid);
		form.Add("material_table_key", Memory.Instance.MaterialData.GetTableKey(set_result_mate_id).ToString());
		form.Add("material_id", set_result_mate_id.ToString());
		form.Add("material_count", set_result_mate_count.ToString());
        // The end time starts from the cooldown setting, adjusted through Equip_Skill by the badge
        // in equip slot 1.
        int runtime = Equip_Skill.GetMaterialGachaTime(msystem.SettingLoad("combine_gacha_cooltime").ToInt(), Memory.Instance.user_Equip_slot_1_badge);
		form.Add("endtime", runtime.ToString());
		PublicManager.m_HttpRequester.Request_For_Structured<GainMaterialForCoolTimeResult> (url, form, ConfirmGachaFreeResult, Fail_Connect);
	}

	void ConfirmGachaPrice(List<string> setPriceList)
	{
		PPOPKI_Material(setPriceList[2]);
		PublicManager.m_MainController.ShowLoading();
		
		string url = Memory.Instance.serverUrl + "/ajax_AcquireMaterialForCurrency.aspx";
		Dictionary<string, string> form = new Dictionary<string, string>();
		form.Add("user_key", Memory.Instance.userkey);
		form.Add("uuid", Memory.Instance.uuid);
		// Balances are sent as star (index 2) and money (index 1). Price type "1" charges money,
		// "2" charges star, and any other type adds neither field.
		form.Add("current_star", msystem.LoadUserData()[2].ToString());
		form.Add("current_money", msystem.LoadUserData()[1].ToString());
		if(setPriceList[0] == "1")
		{
			form.Add("star", "0");
			form.Add("money", setPriceList[1]);
		}
		else if(setPriceList[0] == "2")
		{
			form.Add("star", setPriceList[1]);
			form.Add("money", "0");
		}
		form.Add("material_table_key", Memory.Instance.MaterialData.GetTableKey(set_result_mate_id).ToString());
		form.Add("material_id", set_result_mate_id.ToString());
		form.Add("material_count", set_result_mate_count.ToString());
        int runtime = Equip_Skill.GetMaterialGachaTime(msystem.SettingLoad("combine_gacha_cooltime").ToInt(), Memory.Instance.user_Equip_slot_1_badge);
        form.Add("endtime", runtime.ToString());

		PublicManager.m_HttpRequester.Request_For_Structured<AcquireMaterialForCurrencyResult> (url, form, ConfirmGachaPaidResult, Fail_Connect);
	}

	void ConfirmGachaItem(string USE_ITEM_ID)
	{
		PublicManager.m_MainController.ShowLoading();
		
		string url = Memory.Instance.serverUrl + "/ajax_AcquireMaterialForItem.aspx";
		Dictionary<string, string> form = new Dictionary<string, string>();
		form.Add("user_key", Memory.Instance.userkey);
		form.Add("uuid", Memory.Instance.uuid);
        // Sends the current ticket count and table key, and spends exactly one ticket.
        form.Add("current_item_count", msystem.GetItemHaveCount(USE_ITEM_ID.ToInt()).ToString());
        form.Add("item_table_key", msystem.GetItemKey(USE_ITEM_ID.ToInt()).ToString());
        form.Add("item_id", USE_ITEM_ID.ToString());
        form.Add("item_count", "1");
        form.Add("material_table_key", Memory.Instance.MaterialData.GetTableKey(set_result_mate_id).ToString());
		form.Add("material_id", set_result_mate_id.ToString());
		form.Add("material_count", set_result_mate_count.ToString());

		PublicManager.m_HttpRequester.Request_For_Structured<AcquireMaterialForItemResult> (url, form, ConfirmGachaItemResult, Fail_Connect);
	}

	void ConfirmGachaFreeResult(GainMaterialForCoolTimeResult result)
	{
		// Any result other than 0 gets the same alert as a network failure. Convert.ToUInt16
		// throws for a count below 0 or above 65535.
		if(result.result == 0)
		{	
			Memory.Instance.MaterialData.Inc(result.material_id, Convert.ToUInt16(result.material_count));
			// The returned end time is saved as both values of cooldown 4, and a local push is
			// scheduled for that time.
			msystem.SaveCoolTimeFromServer(4, result.endtime.ToString(), result.endtime.ToString(), "0");
            PushNotification_Manager.SetLocalPush(ClientConsts.PushType.GACHA, msystem.TextLoad(554), msystem.TextLoad(555), result.endtime);
			List<string> fx_Result_Value = new List<string>();
			fx_Result_Value.Add(result.material_id.ToString()); // 素材 ID
			fx_Result_Value.Add(result.material_count.ToString()); // 素材 個数
            PublicControl.m_EffectControl.Fx_GachaWaitShow(fx_type, gameObject, fx_Result_Value, "FX_Gacha_End");
		}
		else
		{
			Fail_Connect(0, "0");
		}
	}

	void ConfirmGachaPaidResult(AcquireMaterialForCurrencyResult result)
	{
		if(result.result == 0)
		{	
			Memory.Instance.MaterialData.Inc(result.material_id, Convert.ToUInt16(result.material_count));
			// Balances are taken from the server: money at index 1, star at index 2.
			msystem.ChangeUserData(1, result.money, false);
			msystem.ChangeUserData(2, result.star, false);
			List<string> fx_Result_Value = new List<string>();
			fx_Result_Value.Add(result.material_id.ToString()); // 素材 ID
			fx_Result_Value.Add(result.material_count.ToString()); // 素材 個数
            PublicControl.m_EffectControl.Fx_GachaWaitShow(fx_type, gameObject, fx_Result_Value, "FX_Gacha_End");
		}
		else
		{
			Fail_Connect(0, "0");
		}
	}

	void ConfirmGachaItemResult(AcquireMaterialForItemResult result)
	{
		if(result.result == 0)
		{	
			Memory.Instance.MaterialData.Inc(result.material_id, Convert.ToUInt16(result.material_count));
			msystem.ChangeItemCount(result.item_id, false, result.item_count);
			List<string> fx_Result_Value = new List<string>();
			fx_Result_Value.Add(result.material_id.ToString()); // 素材 ID
			fx_Result_Value.Add(result.material_count.ToString()); // 素材 個数
            PublicControl.m_EffectControl.Fx_GachaWaitShow(fx_type, gameObject, fx_Result_Value, "FX_Gacha_End");
		}
		else
		{
			Fail_Connect(0, "0");
		}
	}

	// ギャチャアイテム獲得演出終了後
	void FX_Gacha_End(List<string> a_Result_Value)
	{
		// Runs after the effect: refreshes the top bar, closes the loading screen opened before
		// the request, shows the gained material, then reopens the combine main screen.
		GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
		PublicManager.m_MainController.CloseLoading();
		PublicControl.m_SceneControl.Open_NewFindItem("material", a_Result_Value[0], a_Result_Value[1]);
		PublicControl.m_SceneControl.Open_Combine_Main();
	}
}
