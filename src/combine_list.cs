/*
 * Builds the scrollable list of combinable entries for one of three categories and fills a fixed
 * pool of grid slots with them. Start only picks the first category. Each call to
 * SetListCombineMand, from a category button or from combine_main, highlights the buttons,
 * refreshes the count label, filters table rows into getDB, fills the slots from getDB and opens
 * the window through a PlayMaker event. m_cate and getDB are the state these methods share.
 * SlotUpdateHandler reads getDB, so it has to run after the list is rebuilt.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using OwlDataAssetComponent;
using Syderex.CodeExtensions;

public class combine_list : MonoBehaviour
{
	public RPGTextMesh List_Count;
	public UIScrollView DragPanel;
	public UIGrid grid_List;
	public GameObject CategoriMenu;
	/// <summary>
	/// Filtered rows keyed 0, 1, 2… in table order, rebuilt on each SetListCombineMand; slot i
	/// shows getDB[i].
	/// </summary>
	Dictionary<int,Dictionary<string, string>> getDB ;

	/// <summary>
	/// Holds "mix", "event" or "special"; ChangeCategori and CheckCategori both compare against it.
	/// </summary>
	string m_cate;
	public tk2dSlicedSprite CateButton_Mix;
	public tk2dSlicedSprite CateButton_Event;
	public tk2dSlicedSprite CateButton_Special;
	const string button_normal = "UI_btn_combine_categori" ;
	const string button_select = "UI_btn_combine_categori_sel" ;

	void Start()
	{
        // Only the category is chosen here; the list itself is built when SetListCombineMand is
        // called.
        m_cate = FirstCategori();
	}

    string FirstCategori()
    {
        // In review mode the category menu is scaled to zero so it cannot be seen, and the list
        // always opens on "mix".
        if (Memory.Instance.ReviewMode)
        {
            CategoriMenu.transform.localScale = new Vector3(0f,0f,0f);
            return "mix";
        }
        // Reads the "no" field of the type "2" mandrake whose id is the result_id of row 0 of the
        // combine table; "event" or "special" opens that category, and any other value falls back
        // to "mix".
        string checkCate = msystem.GetMandrakeData("2", OwlDataAssetManager.Instance.GetStringData("db_combine_mand_list", "result_id", 0))["no"];
        if (checkCate == "event" || checkCate == "special") return checkCate;
        return "mix";
    }

	/// <summary>
	/// カテゴリボタンClick_mix.
	/// </summary>
	public void OnClick_Categori_mix()
	{
        PublicManager.m_SoundController.PlaySE_ID(2);
		m_cate = "mix";
		SetListCombineMand();
	}

	/// <summary>
	/// カテゴリボタンClick_event.
	/// </summary>
	public void OnClick_Categori_event()
	{
        PublicManager.m_SoundController.PlaySE_ID(2);
		m_cate = "event";
		SetListCombineMand();
	}

	/// <summary>
	/// カテゴリボタンClick_special.
	/// </summary>
	public void OnClick_Categori_special()
	{
        PublicManager.m_SoundController.PlaySE_ID(2);
		m_cate = "special";
		SetListCombineMand();
	}

	/// <summary>
	/// カテゴリ画像変更.
	/// </summary>
	void ChangeCategori()
	{
		// All three buttons are reset first so that only the matching one shows as selected; a
		// value of m_cate that matches no case leaves all three normal.
		CateButton_Mix.SetSprite( button_normal );
		CateButton_Event.SetSprite( button_normal );
		CateButton_Special.SetSprite( button_normal );
		switch(m_cate)
		{
			case "mix":
				CateButton_Mix.SetSprite( button_select );
				break;
			case "event":
				CateButton_Event.SetSprite( button_select );
				break;
			case "special":
				CateButton_Special.SetSprite( button_select );
				break;
		}
	}

	/// <summary>
	/// カテゴリチェック.
	/// </summary>
	bool CheckCategori(Dictionary<string,string> MixMandDB)
	{
        // "mix" catches every row whose "no" is neither "event" nor "special", so each row belongs
        // to exactly one of the three categories; the other two need an exact match.
        if (m_cate == "mix")
        {
            if (MixMandDB["no"] != "event" && MixMandDB["no"] != "special")
            {
                return true;
            }
        }
        else
        {
            if (MixMandDB["no"] == m_cate)
            {
                return true;
            }
        }
        return false;
	}

	public void SetListCombineMand()
	{
		ChangeCategori();
		// The owned and total counts come from msystem, not from the filtered list, so the label
		// does not change with the category.
		List_Count.Text = string.Format(msystem.TextLoad(376), msystem.GetMixMandrakeHaveCount(), msystem.GetMixMandrakeTotalCount());
        Dictionary<int, Dictionary<string, string>> mixMandDB = OwlDataAssetManager.Instance.FindData("db_combine_mand_list", "list_get", "1");
        getDB = new Dictionary<int, Dictionary<string, string>>();
        int getDB_Count = 0;
        // The loop reads keys 0 to Count-1. A row is kept when it passes the category check and
        // either its "get" is "1", or its "get" is "0" and the player already owns at least one of
        // its result; "get" "0" with a count of 0 is skipped.
        for (int j = 0; j < mixMandDB.Count; j++)
        {
            Dictionary<string, string> nowMix = msystem.GetMandrakeData("2", mixMandDB[j]["result_id"]);
            // Same rule as the branch below, plus the result's group must not exceed
            // ReviewGroupLimit.
            if (Memory.Instance.ReviewMode)
            {
                if (nowMix["group"].ToInt() <= Memory.Instance.ReviewGroupLimit && CheckCategori(nowMix))
                {
                    if (mixMandDB[j]["get"] == "0" && msystem.GetMandCount(2, mixMandDB[j]["result_id"].ToInt()) > 0)
                    {
                        getDB.Add(getDB_Count, mixMandDB[j]);
                        getDB_Count++;
                    }
                    else if (mixMandDB[j]["get"] == "1")
                    {
                        getDB.Add(getDB_Count, mixMandDB[j]);
                        getDB_Count++;
                    }
                }
            }
            else if (CheckCategori(nowMix))
            {
                if (mixMandDB[j]["get"] == "0" && msystem.GetMandCount(2, mixMandDB[j]["result_id"].ToInt()) > 0)
                {
                    getDB.Add(getDB_Count, mixMandDB[j]);
                    getDB_Count++;
                }
                else if (mixMandDB[j]["get"] == "1")
                {
                    getDB.Add(getDB_Count, mixMandDB[j]);
                    getDB_Count++;
                }
            }
        }
		// Slots are filled before the window is shown, so it opens with the new content.
		SlotUpdateHandler();
		ShowCombine();
	}

	void ShowCombine()
	{
		// Scrolls back to the start so a shorter list after a category change is not left scrolled
		// out of view.
		DragPanel.ResetPosition();
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	/// <summary>
	/// Uses only the grid's existing children; none are created, so entries beyond childCount get
	/// no slot, and slots beyond getDB.Count are deactivated.
	/// </summary>
	public void SlotUpdateHandler()
	{
		for(int i=0; i<grid_List.transform.childCount; i++)
		{
			GameObject Slot = grid_List.transform.GetChild(i).gameObject;
			if(i < getDB.Count)
			{
				Slot.SetActive(true);
				tk2dBaseSprite item_icon = Slot.transform.Find("0_icon").GetComponent<tk2dBaseSprite>();
                item_icon.SetSprite(Memory.Instance.Asset_icon_mix_asset_col, OwlDataAssetManager.Instance.GetDataById("db_mand_list_mix", "sprite", getDB[i]["result_id"]));
				Slot.GetComponent<combine_list_slot>().item_id = getDB[i]["id"];
				// Cleared only in the "mandrake_nai" case; combine_list_slot then shows the row's
				// "dis" text instead of opening a panel.
				Slot.GetComponent<combine_list_slot>().touched = true;
				// An owned result makes the slot open the mandrake detail panel, with no state
				// badge.
				if(msystem.GetMandCount(2, getDB[i]["result_id"].ToInt()) > 0)
				{
					Slot.GetComponent<combine_list_slot>().have_check = true;
					Slot.GetComponent<combine_list_slot>().mand_id = getDB[i]["result_id"].ToInt();
					Slot.transform.Find("state").gameObject.SetActive(false);
				}
				else
				{
					Slot.GetComponent<combine_list_slot>().have_check = false;
					// Not owned: the state string picks the badge, and "mandrake_nai" swaps the
					// icon for an empty sprite chosen by whether the result's attribute is "-".
					string state_ = CheckComineListState(getDB[i]);
					switch(state_)
					{
						case "mandrake_nai":
							Slot.transform.Find("state").gameObject.SetActive(false);
							Slot.GetComponent<combine_list_slot>().touched = false;
							if(msystem.GetMandrakeData("2",getDB[i]["result_id"])["attribute"] == "-")
							{
							    item_icon.SetSprite("mandrake_n_empty");
							}
							else
							{
							    item_icon.SetSprite("mandrake_r_empty");
							}
							break;
						case "material_boojok":
							Slot.transform.Find("state").gameObject.SetActive(true);
							Slot.transform.Find("state").GetComponent<tk2dBaseSprite>().SetSprite("UI_mate_icon_1");
							break;
						case "combine_dekiru":
							Slot.transform.Find("state").gameObject.SetActive(true);
							Slot.transform.Find("state").GetComponent<tk2dBaseSprite>().SetSprite("UI_mate_icon_2");
							break;
					}
				}
			}
			else
			{
				Slot.SetActive(false);
			}
		}
	}

    /// <summary>
    /// The row's required mandrake (mand_type, mand_id) is checked first; without it the answer is
    /// "mandrake_nai" whatever the materials. With it, up to three material slots are checked in
    /// order, a "-" id meaning the slot is unused, and the first shortfall returns
    /// "material_boojok". Example: mate1 needs 3 and 2 are held, so "material_boojok"; all met
    /// gives "combine_dekiru".
    /// </summary>
    string CheckComineListState(Dictionary<string, string> a_data)
    {
        if (msystem.GetMandCount(a_data["mand_type"].ToInt(), a_data["mand_id"].ToInt()) > 0)
        {
            if (a_data["mate1_id"] != "-" && Memory.Instance.MaterialData.Get(a_data["mate1_id"].ToInt()) < a_data["mate1_cnt"].ToInt()) 
            {
                return "material_boojok";
            }
            if (a_data["mate2_id"] != "-" && Memory.Instance.MaterialData.Get(a_data["mate2_id"].ToInt()) < a_data["mate2_cnt"].ToInt())
            {
                return "material_boojok";
            }
            if (a_data["mate3_id"] != "-" && Memory.Instance.MaterialData.Get(a_data["mate3_id"].ToInt()) < a_data["mate3_cnt"].ToInt())
            {
                return "material_boojok";
            }
            return "combine_dekiru";
        }
        else
        {
            return "mandrake_nai";
        }
    }
}
