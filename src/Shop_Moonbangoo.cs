/*
 * Runs a shop window with a badge tab and an emoticon tab, filling pre-placed grid slots from rows
 * of the "db_equip_item" table and routing buy and equip taps to dialogs and sibling components.
 * InitMoonBanGoo must run first, because it loads the badge price settings and the animation
 * library that every slot and the result window reuse. It then picks the tab and fires the
 * "show_win" FSM event. Tab changes go through CompleteSubMenu, which swaps panels and rebuilds
 * the chosen list. A purchase takes two steps: a Buy method hands ConfirmMoney a [price type,
 * price] list and names a Confirm method as its callback, and that method checks the user's
 * balance before it either delegates to a sibling component or opens the shop.
 */
using UnityEngine;
using System.Collections.Generic;
using OwlDataAssetComponent;
using Syderex.CodeExtensions;

public class Shop_Moonbangoo : MonoBehaviour {

	public GameObject panel_BadgeItem;
	
	public tk2dSprite obj_GachaMachine;
	public tk2dTextMesh lbl_BadgeItemCount;
	
	public tk2dSprite obj_BadgePriceIcon;
	public tk2dTextMesh lbl_BadgePriceValue;
	public UIGrid grid_BadgeItemList;
	public GameObject lbl_BadgeSaleValue;
	public GameObject lbl_NoBadge;
	public GameObject obj_HaveListPanel;
	
	public GameObject Panel_EmoticonItem;
	public UIGrid grid_EmoticonItemList;

	public tk2dSpriteAnimator obj_Result_Item;
	public RPGTextMesh lbl_Result_text;
	public GameObject btn_GetBadgeItem;

	/// <summary>
	/// Stored untyped and cast to tk2dSpriteAnimation wherever it is assigned to an animator, so a
	/// value of any other type gives those animators a null library.
	/// </summary>
	private object m_set_asset_clip;
	/// <summary>
	/// Holds "badge" or "emoticon"; any other value makes CompleteSubMenu do nothing.
	/// </summary>
	private string m_set_categori;
	private string m_set_badgebuy_type;
	private string m_set_badgebuy_price;

	/// <summary>
	/// item_count counts get "1" badges whose random_prob is not "0" and serves as the count
	/// label's denominator, while have_item counts the slots actually shown.
	/// </summary>
	private int item_count;
	private int have_item;
	/// <summary>
	/// BuyEmotionItem sets this and ConfirmBuyEmoticonItem reads it later, so a confirm always acts
	/// on the most recently chosen emoticon.
	/// </summary>
	private Dictionary <string, string> buy_emoticon_item;

    public PlayMakerFSM ResultWindow;    

    public void InitMoonBanGoo( int a_categori, object asset_clip)
	{
		m_set_badgebuy_type = msystem.SettingLoad("social_item_badge_price_type");
		m_set_badgebuy_price = msystem.SettingLoad("social_item_badge_price_value");
		
		m_set_asset_clip = asset_clip;
		
		// A value other than 0 or 1 leaves the previous category in place, which is null on the
		// first call, so no panel is switched.
		if( a_categori == 0 )
		{
			m_set_categori = "badge";
		}
		else if( a_categori == 1 )
		{
			m_set_categori = "emoticon";
		}
				
		CompleteSubMenu();
		
		gameObject.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	//sub menu change
	private void ChangeSubMenu(GameObject a_SubMenu)
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		// The tapped button's GameObject name becomes the category key, so it must be exactly
		// "badge" or "emoticon".
		m_set_categori = a_SubMenu.name;
		CompleteSubMenu();
	}
	
	//sub menu complete
	private void CompleteSubMenu()
	{
		switch( m_set_categori )
		{
		case "badge":
			
			panel_BadgeItem.SetActive(true);
			Panel_EmoticonItem.SetActive(false);
			// Passing null means no slot gets its "new" marker.
			ShowBadgeList(null);
			
			break;
			
		case "emoticon":
			
			panel_BadgeItem.SetActive(false);
			Panel_EmoticonItem.SetActive(true);
			ShowEmoticonList();
			
			break;
		}
	}
	
	public void ShowBadgeList(string NewBadgeID)
	{
		obj_GachaMachine.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "UI_badge_machine");
		lbl_NoBadge.SetActive(false);
		obj_HaveListPanel.SetActive(true);
		
		#region 리스트 세팅
		
		// The loop below reads keys 0 to Count-1, so it relies on the returned rows being keyed
		// contiguously from 0.
		Dictionary<int , Dictionary<string, string>> badge_list = OwlDataAssetManager.Instance.FindData("db_equip_item", "type", "1");
		List<Dictionary<string, string>> badge_list_main = new List<Dictionary<string, string>>();
		
		have_item = 0;
		item_count = 0;
		
		int c = 0;
		
		// Get "1" rows are always listed but count toward the total only when random_prob is not
		// "0". Get "2" rows are listed only if the user's equip inventory holds them, and rows
		// with other get values are dropped.
		for (int i = 0; i < badge_list.Count; i++)
		{
			if( badge_list[i]["get"] == "1" )
			{
				if( badge_list[i]["random_prob"] != "0" )
				{
					item_count++;
				}
				
				badge_list_main.Add( badge_list[i] );
			}
			else if( badge_list[i]["get"] == "2" )
			{
				if (msystem.LoadEquipInven(badge_list[i]["item_id"]) == true)
				{
					badge_list_main.Add( badge_list[i] );
				}
			}
		}
		
		// The slots are fixed grid children. Entries beyond childCount are never shown, and spare
		// slots are hidden.
		for (int i = 0; i < grid_BadgeItemList.transform.childCount; i++)
		{
			GameObject slot = grid_BadgeItemList.transform.GetChild(i).gameObject;
			
			if( i < badge_list_main.Count )
			{
				// A row that fails this check hides its slot but keeps its position, so later rows
				// are not moved up.
				if(msystem.CheckEquipItemState(badge_list_main[i]) == true)
				{
					slot.SetActive(true);
					slot.name = badge_list_main[i]["item_id"];

					if( NewBadgeID == badge_list_main[i]["item_id"] ) 
					{
						// The "new" marker is shown by scale rather than active state, and
						// ApplyBadgeItem scales it back to zero.
						slot.transform.Find("new").transform.localScale = Vector3.one;
					}
					
					// asset clip select
					tk2dSpriteAnimator iconPanel = slot.transform.Find("item").GetComponent<tk2dSpriteAnimator>();
					iconPanel.Library = m_set_asset_clip as tk2dSpriteAnimation;
					iconPanel.Play(badge_list_main[i]["clip_name"]);

					// change txt settings			
					RPGTextMesh badge_name = slot.transform.Find("name").GetComponent<RPGTextMesh>();
					badge_name.Text = badge_list_main[i]["item_name"];
					
					RPGTextMesh badge_skill = slot.transform.Find("skill1").GetComponent<RPGTextMesh>();
					// Data text marks line breaks with a literal "/n".
					badge_skill.Text = badge_list_main[i]["text"].Replace("/n", System.Environment.NewLine);

					RPGTextMesh badge_skill2 = slot.transform.Find("skill2").GetComponent<RPGTextMesh>();
					
					if(badge_list_main[i].ContainsKey("possession_text") == false)
					{
						badge_skill2.gameObject.SetActive(false);
					}
					else
					{
						if(badge_list_main[i]["possession_text"] == "-")
						{
							badge_skill2.gameObject.SetActive(false);
						}
						else
						{
							badge_skill2.Text = badge_list_main[i]["possession_text"];
						}
					}

					tk2dSlicedSprite apply = slot.transform.Find("apply").GetComponent<tk2dSlicedSprite>();
					GameObject applied = slot.transform.Find("checker").gameObject;

					// For the equipped badge, the checker is shown, the apply button is dimmed to
					// 0.4 alpha and the frame turns a darker colour.
					if (badge_list_main[i]["item_id"] == Memory.Instance.user_Equip_slot_1_badge)
					{
						applied.SetActive(true);
						apply.color = msystem.SetColor(255, 255, 255, 0.4f);				
						slot.transform.Find("frame_0").GetComponent<tk2dSlicedSprite>().color = msystem.SetColor(132, 48, 86, 1f);				
					}
					else
					{
						applied.SetActive(false);
						apply.color = msystem.SetColor(255, 255, 255, 1f);	
						slot.transform.Find("frame_0").GetComponent<tk2dSlicedSprite>().color = msystem.SetColor(236, 110, 162, 1f);				
					}
					
					// c counts shown badges with a positive probability; a value of "-" is skipped
					// here but still counts toward item_count.
					if(badge_list_main[i]["random_prob"] != "-")
					{
						int randomProb = badge_list_main[i]["random_prob"].ToInt();
						if(randomProb > 0)
						{
							c++;
						}
					}
					
					have_item++;
				}
				else
				{
					slot.SetActive(false);
				}
			}
			else
			{
				slot.SetActive(false);
			}
		}		
		// When no slot is shown, the "no badge" label replaces the list.
		if(have_item == 0)
		{
			lbl_NoBadge.SetActive(true);
			obj_HaveListPanel.SetActive(false);
		}
		//badge count
		lbl_BadgeItemCount.text = string.Format("{0}/{1}", have_item, item_count);
		#endregion

		#region 가격 세팅

		//상점 구매 시 할인 여부 체크
		
		string str_badge_sale = msystem.SettingLoad("social_item_badge_price_sale");
		lbl_BadgeSaleValue.SetActive(false);
		// Any sale setting other than "0" shows the sale label.
		if(str_badge_sale != "0") lbl_BadgeSaleValue.SetActive(true);
		
		obj_BadgePriceIcon.SetSprite(msystem.GetIconFromPriceType(m_set_badgebuy_type));
		lbl_BadgePriceValue.text = m_set_badgebuy_price;
		
		#endregion
		
		grid_BadgeItemList.repositionNow = true;
		
		// The gacha button hides once c reaches item_count; for example, c 4 and item_count 4 hide
		// it, while c 3 shows it.
		if(c >= item_count)
		{
			btn_GetBadgeItem.SetActive(false);
		}
		else
		{
			btn_GetBadgeItem.SetActive(true);	
		}
	}

	public void ShowEmoticonList()
	{
		Debug.Log("ShowEmoticonList");

		Dictionary<int , Dictionary<string, string>> emoticon_list = OwlDataAssetManager.Instance.FindData("db_equip_item", "type", "2");
		List<Dictionary<string, string>> emoticon_list_main = new List<Dictionary<string, string>>();


		for (int i = 0; i < emoticon_list.Count; i++)
		{
			// Only emoticons whose set_id is "-" are listed.
			if( emoticon_list[i]["get"] == "1" && emoticon_list[i]["set_id"] == "-")
			{
				emoticon_list_main.Add( emoticon_list[i] );
			}
			else if( emoticon_list[i]["get"] == "2" && emoticon_list[i]["set_id"] == "-")
			{
				if (msystem.LoadEquipInven(emoticon_list[i]["item_id"]) == true)
				{
					emoticon_list_main.Add( emoticon_list[i] );
				}
			}
		}

		int emoticon_count = emoticon_list_main.Count;
		
		for (int i = 0; i < grid_EmoticonItemList.transform.childCount; i++)
		{
			GameObject slot = grid_EmoticonItemList.transform.GetChild(i).gameObject;
			
			// Unlike badges, emoticon slots take rows in order with no state check, and
			// Shop_Moonbangoo_slotemoticon fills each one.
			if( i < emoticon_count )
			{
				slot.SetActive(true);
				slot.name = emoticon_list_main[i]["item_id"];
				
				slot.GetComponent<Shop_Moonbangoo_slotemoticon>().InitSlot( emoticon_list_main[i], m_set_asset_clip );
			}
			else
			{
				slot.SetActive(false);
			}
		}
		
		grid_EmoticonItemList.repositionNow = true;
	}

	public void CloseWin()
	{
		PublicManager.m_SoundController.PlaySE_ID(1);
		gameObject.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	private void ResetBackbutton()
	{
		// Nothing in this class calls this; it only clears the shared back-button flag.
		Memory.Instance.BackButton = false;
	}

	private void TouchedItem(GameObject a_btn)
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		
		// Only plays a sound and logs the slot name.
		Debug.Log(a_btn.name);
	}

	private void BuyBadgeItem()
	{
		List<string> temp;
		List<string> temp_price = new List<string>();
		// The order matters: the Confirm methods read index 0 as the price type and index 1 as the
		// amount.
		temp_price.Add( m_set_badgebuy_type );
		temp_price.Add( m_set_badgebuy_price );
		temp = temp_price;
		PublicManager.m_MainController.ConfirmMoney( temp , msystem.TextLoad(517), msystem.TextLoad(3), gameObject, "ConfirmBuyBadgeItem", "CancelTouchedItem");
	}
	
	private void ConfirmBuyBadgeItem(List<string> a_price)
	{
		// The price type, read as an int, indexes the user's balances. For example, type "1" with
		// price "300" needs the value at index 1 to be at least 300; otherwise GoShop opens with
		// text id 31.
		if (msystem.LoadUserData()[a_price[0].ToInt()] >= a_price[1].ToInt())
		{
			gameObject.GetComponent<Shop_Moonbangoo_buybadge>().GetBadgeItem();
		}
		else
		{
			PublicManager.m_MainController.GoShop(msystem.TextLoad(a_price[0].ToInt()+30), msystem.TextLoad(3), a_price[0].ToInt());
		}
	}

	private void BuyEmotionItem(GameObject a_btn)
	{
		// The parent slot was renamed to its item id when the list was built.
		string item_id = (a_btn.transform.parent).name;
		
		buy_emoticon_item = new Dictionary <string, string>();
		// Only the first matching row is used.
		buy_emoticon_item = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", item_id)[0];
		string a = string.Format(msystem.TextLoad(525), buy_emoticon_item["item_name"]);
		
		List<string> temp;
		List<string> temp_price = new List<string>();
		temp_price.Add( buy_emoticon_item["price_type"] );
		temp_price.Add( buy_emoticon_item["price"] );
		temp = temp_price;
		PublicManager.m_MainController.ConfirmMoney( temp , a, msystem.TextLoad(3), gameObject, "ConfirmBuyEmoticonItem", "CancelTouchedItem");
	}

	private void ConfirmBuyEmoticonItem(List<string> a_price)
	{
		if (msystem.LoadUserData()[a_price[0].ToInt()] >= a_price[1].ToInt())
		{
			gameObject.GetComponent<Shop_Moonbangoo_buyemoticon>().GetEmoticonItem( buy_emoticon_item );
		}
		else
		{
			PublicManager.m_MainController.GoShop(msystem.TextLoad(a_price[0].ToInt()+30), msystem.TextLoad(3), a_price[0].ToInt());
		}
	}
	
	public void ShowResultWindow(string a_clip_name, string a_result_text)
	{		
		// Plays the awarded clip from the same library the slots use, then fires the result
		// window's "show" event.
		obj_Result_Item.Library = m_set_asset_clip as tk2dSpriteAnimation;
		obj_Result_Item.Play(a_clip_name);
		lbl_Result_text.Text = a_result_text;
        PublicManager.m_SoundController.PlaySE_ID(11);
        ResultWindow.Fsm.Event("show");				
	}

	private void ApplyBadgeItem(GameObject a_btn)
	{
		GameObject parent = (a_btn.transform.parent).gameObject;
		// Tapping apply clears the slot's "new" marker before any other check.
		parent.transform.Find("new").transform.localScale = Vector3.zero;
		
		string item_id = parent.name;
		PublicManager.m_SoundController.PlaySE_ID(2);
		// If the badge is already equipped, text 528 is shown and no change request is sent.
		if (item_id == Memory.Instance.user_Equip_slot_1_badge)
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(528), msystem.TextLoad(3), 0, string.Empty);
		}
		else
		{
			gameObject.GetComponent<Shop_Moonbangoo_changebadge>().SetBadgeItem(item_id, "1");
		}
	}

	private void ApplyEmotionItem(GameObject a_btn)
	{
		string item_id = (a_btn.transform.parent).name;
		
		PublicManager.m_SoundController.PlaySE_ID(2);
		
		if (item_id == Memory.Instance.user_Equip_slot_2_emoti)
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(528), msystem.TextLoad(3), 0, string.Empty);
		}
		else
		{
			// Emoticons also go through Shop_Moonbangoo_changebadge, with slot type "2" where
			// badges use "1".
			gameObject.GetComponent<Shop_Moonbangoo_changebadge>().SetBadgeItem(item_id, "2");
		}
	}
}
