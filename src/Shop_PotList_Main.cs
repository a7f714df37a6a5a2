/*
 * Builds the pot's seed grid and its initial detail view. ShowWindow resets the slot counter,
 * loads the pot's cooldown data and calls CreateSeedBoard. CreateSeedBoard appends random, then
 * event, then normal seeds to pre-made grid children and hides the rest, so that order fixes each
 * seed's grid position. Each AddSeed fills the next child's growing, grade, complete, owned and
 * state markers and writes the seed and pot ids into its Shop_PotList_Item for touches. Review
 * mode narrows each source, and CloseWin stores the scroll position that InitScrollView restores.
 */
using System.Collections.Generic;
using System;
using Syderex.CodeExtensions;
using UnityEngine;

public class Shop_PotList_Main : MonoBehaviour
{
	public GameObject Object_Grid;
	public GameObject Object_Detail_view;
	public UIScrollView Panel_Drag;
	public int Set_Pot_ID;
	private string Select_slot_id;
	private string[] LoadPotCoolTimeData;
	/// <summary>
	/// Next free grid child; AddSeed also compares this position with Select_slot_id.
	/// </summary>
	private int m_SeedCounter;

	public void ShowWindow(int pot_id, string select_id = "0")
	{
		m_SeedCounter = 0;
		Set_Pot_ID = pot_id;
		Select_slot_id = select_id;
		LoadPotCoolTimeData = msystem.LoadCoolTime(Memory.Instance.pot_id[Set_Pot_ID]);
		CreateSeedBoard();
	}

	public void CloseWin()
	{
		Memory.Instance.ScrollValue_SeedList = Panel_Drag.horizontalScrollBar.value;
		PublicManager.m_SoundController.PlaySE_ID(1);
		base.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	private void CreateSeedBoard()
	{
		AddRandomSeed();
		AddEventSeed();
		AddNormalSeed();
		HideUnusedSlots();

		Object_Grid.GetComponent<UIGrid>().repositionNow = true;
		// Select_slot_id is passed as the seed id for the first detail view, with the event flag
		// left false.
		Object_Detail_view.GetComponent<Shop_PotList_Detail>().ShowInfo(Set_Pot_ID, Select_slot_id);
		base.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	private void InitScrollView()
	{
		Panel_Drag.ResetPosition();
		Panel_Drag.horizontalScrollBar.value = Memory.Instance.ScrollValue_SeedList;
	}

	private void AddRandomSeed()
	{
		// Takes rows of seed type "0" with show "1"; in review mode only rows with seed_type
		// "random" are kept.
		Dictionary<int, Dictionary<string, string>> database = msystem.LoadSeedDataTypeDictionaryAllLows("0");

		if (database != null && database.Count > 0)
		{
			for (int i = 0; i < database.Count; i++)
			{
				if (database[i]["show"].Equals("1"))
				{
					if (Memory.Instance.ReviewMode)
					{
						if (database[i]["seed_type"] == "random")
						{
							AddSeed(database[i]);
						}
					}
					else
					{
						AddSeed(database[i]);
					}
				}
			}
		}
	}

	private void AddEventSeed()
	{
		List<EventState> list_evtstate_Seed = PublicManager.m_obj_EventManager.GetComponent<EventManager>().m_list_evtstate_Seed;

		for(int i = 0; i < list_evtstate_Seed.Count; i++)
		{
			// In review mode no event seeds are added at all.
			if (!Memory.Instance.ReviewMode)
			{
				Dictionary<string, string> arg_SeedInfo = msystem.LoadSeedDataTypeDictionary(list_evtstate_Seed[i].excute_id.ToString());
				AddSeed(arg_SeedInfo, true);
			}
		}
	}

	private void AddNormalSeed()
	{
		int SeedDB_Count = OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDBDataCount("db_seed_list_v2");

		for(int i = 0; i < SeedDB_Count; i++)
		{
			Dictionary<string, string> arg_SeedInfo = OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDataRow("db_seed_list_v2", i.ToString());

			// Review mode keeps groups up to ReviewGroupLimit whatever show says. Otherwise, show
			// "1" always lists the seed, and show "2" lists it only when the seed shop entry for
			// the group is not "0".
			if (!arg_SeedInfo["item_id"].Equals("0"))
			{
				if (Memory.Instance.ReviewMode)
				{
					if (arg_SeedInfo["item_id"].ToInt() <= Memory.Instance.ReviewGroupLimit)
					{
						AddSeed(arg_SeedInfo);
					}
				}
				else
				{
					if (arg_SeedInfo["show"].Equals("1"))
					{
						AddSeed(arg_SeedInfo);
					}

					if (arg_SeedInfo["show"].Equals("2"))
					{
						if (msystem.LoadSeedShopData()[arg_SeedInfo["item_id"].ToInt()] != "0")
						{
							AddSeed(arg_SeedInfo);
						}
					}
				}
			}
		}
	}

	private void HideUnusedSlots()
	{
		for(int i = 0; i < Object_Grid.transform.childCount; i++)
		{
			// Children past the filled count are hidden; for example, with 12 children and 9
			// seeds, children 9 to 11 are hidden.
			if (i >= m_SeedCounter)
			{
				Object_Grid.transform.GetChild(i).gameObject.SetActive(false);
			}
		}
	}

	private void AddSeed(Dictionary<string, string> arg_SeedInfo, bool arg_Event = false)
	{
		// Throws if there are more seeds than grid children, since GetChild then receives an index
		// beyond its range.
		GameObject gameObject = Object_Grid.transform.GetChild(m_SeedCounter).gameObject;
		gameObject.SetActive(true);

		if (Select_slot_id.ToInt() == m_SeedCounter)
		{
			gameObject.transform.Find("ngui_slot").GetComponent<UIToggle>().value = true;
		}

		// The slot is marked growing when cooldown field 4 is "0" and field 3 equals this seed's
		// item_id.
		if (LoadPotCoolTimeData[4] == "0" && LoadPotCoolTimeData[3] == arg_SeedInfo["item_id"])
		{
			gameObject.transform.Find("now_growing").gameObject.SetActive(true);
		}
		else
		{
			gameObject.transform.Find("now_growing").gameObject.SetActive(false);
		}

		if (arg_SeedInfo["seed_grade"] == "-" || arg_SeedInfo["seed_grade"] == "0")
		{
			gameObject.transform.Find("grade").gameObject.SetActive(false);
		}
		else
		{
			gameObject.transform.Find("grade").gameObject.SetActive(true);
			gameObject.transform.Find("grade").GetComponent<tk2dBaseSprite>().SetSprite(string.Format("UI_grade_star_{0}", arg_SeedInfo["seed_grade"]));
		}

		gameObject.transform.Find("complete").gameObject.SetActive(false);

		if (arg_SeedInfo["item_id"] == "0")
		{
			gameObject.transform.Find("have_bg").gameObject.SetActive(false);
		}
		else
		{
			Dictionary<int, Dictionary<string, string>> dictionary = msystem.MandrakeListCreate(arg_SeedInfo["item_id"]);
			int num = 0;

			for (int i = 0; i < dictionary.Count; i++)
			{
				int mandCount = msystem.GetMandCount(dictionary[i]["type"].ToInt(), dictionary[i]["id"].ToInt());

				if (mandCount > 0)
				{
					num++;
				}
			}

			// The slot is complete when every mandrake in the group has a count above zero. An
			// empty list also counts as complete, since 0 equals 0.
			if (dictionary.Count == num)
			{
				gameObject.transform.Find("complete").gameObject.SetActive(true);
			}

			// The seed shop entry indexed by item_id decides the owned background; "0" hides it.
			if (msystem.LoadSeedShopData()[arg_SeedInfo["item_id"].ToInt()] == "0")
			{
				gameObject.transform.Find("have_bg").gameObject.SetActive(false);
			}
			else
			{
				gameObject.transform.Find("have_bg").gameObject.SetActive(true);

				if (arg_Event)
				{
					gameObject.transform.Find("have_bg").GetComponent<tk2dBaseSprite>().SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "seed_event");
				}
				else
				{
					gameObject.transform.Find("have_bg").GetComponent<tk2dBaseSprite>().SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "seed_have");
				}
			}
		}

		// The event icon overrides the row's hot value. Otherwise, Hot_icon_name returning "-"
		// hides the icon.
		if (arg_Event)
		{
			gameObject.transform.Find("state_icon").gameObject.SetActive(true);
			gameObject.transform.Find("state_icon").GetComponent<tk2dBaseSprite>().SetSprite(msystem.Hot_icon_name("event"));
		}
		else if (msystem.Hot_icon_name(arg_SeedInfo["hot"]) == "-")
		{
			gameObject.transform.Find("state_icon").gameObject.SetActive(false);
		}
		else
		{
			gameObject.transform.Find("state_icon").gameObject.SetActive(true);
			gameObject.transform.Find("state_icon").GetComponent<tk2dBaseSprite>().SetSprite(msystem.Hot_icon_name(arg_SeedInfo["hot"]));
		}

		tk2dBaseSprite tk2dBaseSprite = gameObject.transform.Find("0_icon").GetComponent<tk2dBaseSprite>();
		tk2dBaseSprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, arg_SeedInfo["sprite"]);
		// TouchedItem uses these fields to open the detail view for this slot.
		gameObject.GetComponent<Shop_PotList_Item>().item_id = arg_SeedInfo["id"];
		gameObject.GetComponent<Shop_PotList_Item>().pot_id = Set_Pot_ID;
		gameObject.GetComponent<Shop_PotList_Item>().m_Event = arg_Event;
		m_SeedCounter++;
	}

	/// <summary>
	/// Releases the icon bundle kept by Shop_PotList_Item and clears Memory's BackButton flag.
	/// </summary>
	private void ResetBackbutton()
	{
		if (Memory.Instance.get_AssetBundle_IconPotInfo != null)
		{
			Memory.Instance.get_AssetBundle_IconPotInfo.Unload(true);
		}

		Memory.Instance.BackButton = false;
	}
}
