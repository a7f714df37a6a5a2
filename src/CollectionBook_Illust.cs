/*
 * Builds the illustration collection list. ShowCollectionList_Illust stores an optional return
 * target, fills the title and count labels, and loads the icon_illust bundle. LoadIllustIcon then
 * filters rows of db_illust_list_v2 into getDB, groups their indices six to a row, and either
 * fills the grid's existing children or lets UIWrapContent recycle them. Icons receive the return
 * target, so a tap can report back instead of opening a detail panel. Awake hides
 * Scroll_Bar_CombinePanel while this window exists, and OnDestroy restores it and unloads the
 * bundle.
 */
using System;
using System.Collections.Generic;
using Syderex.CodeExtensions;
using OwlDataAssetComponent;
using UnityEngine;

public class CollectionBook_Illust : MonoBehaviour
{
	public GameObject Object_Grid;

	public RPGTextMesh Object_Title_Label;

	public tk2dTextMesh Object_Count_Label;

	public UIGrid grid_List;

	public UIWrapContent wrap_List;

	/// <summary>
	/// Keys run 0 to Count-1 with no gaps, because entries are added with a running counter;
	/// setList indexes into it by those keys.
	/// </summary>
	private Dictionary<int, Dictionary<string, string>> getDB;

	private Dictionary<int, List<int>> setList;

	private GameObject set_return_obj;

	private string set_send_msg;

	private tk2dSpriteCollectionData icon_illust_col;

	private GameObject get_prev_scroll_bar;

	/// <summary>
	/// Makes CloseWin fire the close sound and FSM event only once, however often it is called.
	/// </summary>
	private bool isCloseWin;

	private void Awake()
	{
		wrap_List.enabled = false;
		grid_List.enabled = false;
		if ((bool)GameObject.Find("Scroll_Bar_CombinePanel"))
		{
			get_prev_scroll_bar = GameObject.Find("Scroll_Bar_CombinePanel").gameObject;
			get_prev_scroll_bar.SetActive(false);
		}
	}

	private void OnDestroy()
	{
		if (get_prev_scroll_bar != null)
		{
			get_prev_scroll_bar.SetActive(true);
			get_prev_scroll_bar = null;
		}
		UnloadAssets();
	}

	private void UnloadAssets()
	{
		if (Memory.Instance.get_AssetBundle_IconIllust != null)
		{
			Memory.Instance.get_AssetBundle_IconIllust.Unload(true);
		}
	}

	public void CloseWin()
	{
		if (!isCloseWin)
		{
			isCloseWin = true;
			Object_Grid.SetActive(false);
			PublicManager.m_SoundController.PlaySE_ID(2);
			GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
		}
	}

	private void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;
	}

	public void ShowCollectionList_Illust(GameObject return_obj = null, string send_msg = null)
	{
		set_return_obj = return_obj;
		set_send_msg = send_msg;
		Object_Title_Label.Text = msystem.TextLoad(56);
		Object_Count_Label.text = string.Format("{0}/{1}", msystem.GetIllustHaveCount(), msystem.GetFullIllustCount());
		UnloadAssets();
		PublicManager.m_MainController.ShowLoading();
		PublicManager.m_AssetLoader.GetSingleAssetBundle("icon_illust.unity3d", LoadIllustIcon);
	}

	private void LoadIllustIcon(AssetBundle tmp_AssetBundle)
	{
		icon_illust_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_illust");
		Memory.Instance.get_AssetBundle_IconIllust = tmp_AssetBundle;
		Dictionary<int, Dictionary<string, string>> content = OwlDataAssetManager.Instance.FindData("db_illust_list_v2", "show", "1");
		getDB = new Dictionary<int, Dictionary<string, string>>();
		int num = 0;
		for (int i = 0; i < content.Count; i++)
		{
			// A row is kept if LoadTamhumData of its check_tamhurm is above 0 or IsAllConctent is
			// set; otherwise it is kept only if show_type is "-".
			if (msystem.LoadTamhumData(content[i]["check_tamhurm"].ToInt()) > 0 || Memory.Instance.IsAllConctent)
			{
				getDB.Add(num, content[i]);
				num++;
			}
			else if (content[i]["show_type"] == "-")
			{
				getDB.Add(num, content[i]);
				num++;
			}
		}
		setList = new Dictionary<int, List<int>>();
		List<int> list = new List<int>();
		num = 0;
		for (int j = 0; j < getDB.Count; j++)
		{
			list.Add(j);
			// A row closes after every sixth index: 14 entries give rows {0..5}, {6..11}, {12,13}.
			// The Add after the loop always appends the current list, which is empty when the
			// count is a multiple of 6; 12 entries give three rows, the last one empty.
			if (j % 6 == 5)
			{
				setList.Add(num, list);
				list = new List<int>();
				num++;
			}
		}
		setList.Add(num, list);
		// If every row has a child, the first setList.Count children are filled and the rest
		// destroyed. Otherwise the wrap content recycles the children, with minIndex negative
		// because it counts realindex downward from 0; 20 rows give minIndex -19.
		if (setList.Count <= grid_List.transform.childCount)
		{
			for (int k = 0; k < grid_List.transform.childCount; k++)
			{
				if (k < setList.Count)
				{
					UpdateContentStory(grid_List.transform.GetChild(k).gameObject, k);
				}
				else
				{
					UnityEngine.Object.Destroy(grid_List.transform.GetChild(k).gameObject);
				}
			}
			grid_List.repositionNow = true;
		}
		else
		{
			wrap_List.enabled = true;
			wrap_List.minIndex = -(setList.Count - 1);
			wrap_List.onInitializeItem = InitSlotUpdateSlot;
		}
		PublicManager.m_MainController.CloseLoading();
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	private void InitSlotUpdateSlot(GameObject get_list, int wrapindex, int realindex)
	{
		// realindex runs 0, -1, -2 and so on, so negating it gives the setList row; -3 shows row
		// 3.
		int i = -realindex;
		UpdateContentStory(get_list, i);
	}

	private void UpdateContentStory(GameObject target, int i)
	{
		for (int j = 0; j < target.transform.childCount; j++)
		{
			GameObject gameObject = target.transform.GetChild(j).gameObject;
			if (j < setList[i].Count)
			{
				gameObject.SetActive(true);
				CollectionBook_Icon component = gameObject.GetComponent<CollectionBook_Icon>();
				tk2dBaseSprite component2 = gameObject.GetComponent<tk2dBaseSprite>();
				// Unlocked icons get tap data and their sprite. Locked ones stay untouchable and
				// get a placeholder picked by info2, and an info2 outside 1 to 3 leaves the sprite
				// unchanged.
				if (msystem.LoadTamhumData(getDB[setList[i][j]]["check_tamhurm"].ToInt()) > 0 || Memory.Instance.IsAllConctent)
				{
					component.touched = true;
					component.item_id = getDB[setList[i][j]]["id"].ToInt();
					component.item_type = "illust";
					component.return_object = set_return_obj;
					component.return_sendmsg = set_send_msg;
					component.close_win = base.gameObject;
					component2.SetSprite(icon_illust_col, getDB[setList[i][j]]["file_name"]);
				}
				else
				{
					component.touched = false;
					if (getDB[setList[i][j]]["info2"] == "1")
					{
						component2.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_n_empty");
					}
					else if (getDB[setList[i][j]]["info2"] == "2")
					{
						component2.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_r_empty");
					}
					else if (getDB[setList[i][j]]["info2"] == "3")
					{
						component2.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_n_empty");
					}
				}
			}
			else
			{
				// Children past the row's length are hidden, so a final row of 2 shows only its
				// first two children.
				gameObject.SetActive(false);
			}
		}
	}
}
