/*
 * Shows details for a selected seed by choosing a Seed object and forwarding show, buy, plant and
 * per-frame update calls to it. ShowInfo must run first; until then m_CurrentSeed is null and the
 * buy and plant forwarders throw.
 */
using System.Collections.Generic;
using Syderex.CodeExtensions;
using UnityEngine;

public class Shop_PotList_Detail : MonoBehaviour
{
	public GameObject Parent_panel;
	public UIScrollView mandlist_scroll;
	public GameObject groupseedlist;
	public GameObject mandlist_grid;
	public GameObject buy_seed_btn;
	public GameObject buy_seed_price_icon;
	public GameObject buy_seed_price_value;
	public GameObject random_seeding_btn;
	public GameObject random_seeding_price_icon;
	public GameObject random_seeding_price_value;
	public GameObject have_label_1;
	public GameObject have_label_2;
	public tk2dBaseSprite seed_grade;
	public GameObject complete_icon;

	private Seed m_CurrentSeed;

    private void Update()
    {
        if (m_CurrentSeed != null)
        {
			m_CurrentSeed.Update();
        }
    }

	public void ShowInfo(int arg_PotID, string arg_SeedID, bool arg_Event = false)
	{
		// This replaces the previous seed, so only the latest selection receives Update calls.
		m_CurrentSeed = GetProperSeed(base.gameObject, arg_PotID, arg_SeedID, arg_Event);
		m_CurrentSeed.ShowInfo();
	}

	private void BuyItem()
	{
		m_CurrentSeed.BuyItem();
	}

	public void CancelConfirm()
	{
	}

	private void PlantSeed()
	{
		m_CurrentSeed.PlantSeed();
	}

	private void PlantSeedError()
	{
		m_CurrentSeed.PlantSeedError();
	}

	/// <summary>
	/// Event seeds take priority regardless of id. Otherwise a seed whose row has item_id "0" is
	/// treated as random, and any other seed as normal.
	/// </summary>
	private Seed GetProperSeed(GameObject arg_obj_DetailView, int arg_PotID, string arg_SeedID, bool arg_Event)
    {
		if (arg_Event)
			return new EventSeed(arg_obj_DetailView, arg_PotID, arg_SeedID, arg_Event);

		if (IsItRandomSeed(arg_SeedID.ToInt()))
		{
			return new RandomSeed(arg_obj_DetailView, arg_PotID, arg_SeedID, arg_Event);
		}
		else
		{
			return new NormalSeed(arg_obj_DetailView, arg_PotID, arg_SeedID, arg_Event);
		}
    }

	private bool IsItRandomSeed(int arg_SeedID)
    {
		Dictionary<string, string> seedData = msystem.LoadSeedDataTypeDictionaryFromID(arg_SeedID.ToString());

		if (seedData["item_id"] == "0")
		{
			return true;
		}

		return false;
    }
}
