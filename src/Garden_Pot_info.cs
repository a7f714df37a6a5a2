/*
 * Window for one pot: its seed, its mandrake grid and the time left. ShowWindow reads the cooldown
 * record (1 start, 2 end, 3 seed id, 4 timer flag) and fills the header. It then loads the seed
 * group's icon bundle asynchronously. The callback fills the grid, shows the timed or untimed
 * panel, fires "show_win" and closes the loading overlay. While time remains, Update refreshes the
 * text and a bar that shrinks as time runs out.
 */
using System;
using System.Collections.Generic;
using tk2dRuntime.TileMap;
using Syderex.CodeExtensions;
using UnityEngine;

public class Garden_Pot_info : MonoBehaviour
{
	public GameObject Object_titleTxt;

	public GameObject Object_Sinsundo_nai;

	public GameObject Object_Sinsundo_aru;

	public GameObject Object_timebar;

	public GameObject Object_timeTxt;

	public GameObject Object_timeState;

	public GameObject Object_Mand_Grid;

	public tk2dBaseSprite Object_SeedIcon;

	public tk2dBaseSprite Object_SeedGrade;

	private string[] get_pot = new string[5];

	private Dictionary<string, string> SeedDB = new Dictionary<string, string>();

	private RPGTextMesh _timeTxt;

	private RPGTextMesh _timeState;

	private tk2dSlicedSprite _timebar;

	public int Pot_id;

	private DateTime coolTime;

	private TimeSpan cTime;

	/// <summary>
	/// Full duration (end minus start), the divisor for the bar width.
	/// </summary>
	private TimeSpan totalT;

	/// <summary>
	/// Bar width in pixels, 20..450.
	/// </summary>
	private int totalTime;

	private bool UpdateTime;

	public void ShowWindow(int a_id)
	{
		PublicManager.m_SoundController.PlaySE_ID(9);
		Pot_id = a_id;
		get_pot = msystem.LoadCoolTime(Memory.Instance.pot_id[Pot_id]);
		coolTime = DateTime.Parse(get_pot[2]);
		totalT = coolTime - DateTime.Parse(get_pot[1]);
		_timeTxt = Object_timeTxt.GetComponent<RPGTextMesh>();
		_timeState = Object_timeState.GetComponent<RPGTextMesh>();
		_timebar = Object_timebar.GetComponent<tk2dSlicedSprite>();
		SeedDB = msystem.LoadSeedDataTypeDictionary(get_pot[3]);
		Object_titleTxt.GetComponent<RPGTextMesh>().Text = string.Format(msystem.TextLoad(83), SeedDB["name"]);
		Object_SeedIcon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, SeedDB["sprite"]);
		// Grade "0" or "-" hides the star badge.
		if (SeedDB["seed_grade"] == "0" || SeedDB["seed_grade"] == "-")
		{
			Object_SeedGrade.gameObject.SetActive(false);
		}
		else
		{
			Object_SeedGrade.gameObject.SetActive(true);
			Object_SeedGrade.SetSprite($"UI_grade_star_{SeedDB["seed_grade"]}");
		}
		GetComponent<Garden_Pot_rare>().SettingSeedInfo(SeedDB, get_pot[4]);
		PublicManager.m_MainController.ShowLoading();
		// The loading overlay opened here is closed only at the end of the callback.
		PublicManager.m_AssetLoader.GetSingleAssetBundle($"icon_mand_group{SeedDB["item_id"]}.unity3d", GetAssetBundleMandrakeIcon);
	}

	private void GetAssetBundleMandrakeIcon(AssetBundle tmp_AssetBundle)
	{
		tk2dSpriteCollectionData tmp_Asset = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, $"atlas_icon_mand_group{SeedDB["item_id"]}");
		// Unloading with false frees the bundle but keeps tmp_Asset, which is used below.
		tmp_AssetBundle.Unload(unloadAllLoadedObjects: false);
		Dictionary<int, Dictionary<string, string>> dictionary = msystem.MandrakeListCreate(get_pot[3]);
		for (int i = 0; i < Object_Mand_Grid.transform.childCount; i++)
		{
			GameObject gameObject = Object_Mand_Grid.transform.GetChild(i).gameObject;
			// Child i shows list entry i; extra children are hidden. An owned mandrake gets its
			// real icon and a touchable CollectionBook_Icon; otherwise an empty icon is shown,
			// normal for type "0" and rare for other types.
			if (i < dictionary.Count)
			{
				tk2dBaseSprite component = gameObject.GetComponent<tk2dBaseSprite>();
				int mandCount = msystem.GetMandCount(dictionary[i]["type"].ToInt(), dictionary[i]["id"].ToInt());
				if (mandCount > 0)
				{
					component.SetSprite(tmp_Asset, msystem.LoadMandrakeSpriteName(dictionary[i]["type"].ToInt(), dictionary[i]["id"].ToInt()));
					gameObject.GetComponent<CollectionBook_Icon>().item_id = dictionary[i]["id"].ToInt();
					gameObject.GetComponent<CollectionBook_Icon>().mandrake_id = dictionary[i]["id"].ToInt();
					gameObject.GetComponent<CollectionBook_Icon>().mandrake_type = dictionary[i]["type"].ToInt();
					gameObject.GetComponent<CollectionBook_Icon>().item_type = "mand";
					gameObject.GetComponent<CollectionBook_Icon>().touched = true;
				}
				else if (dictionary[i]["type"] == "0")
				{
					component.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_n_empty");
				}
				else
				{
					component.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_r_empty");
				}
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
		// Lays the grid out again after children are hidden.
		Object_Mand_Grid.GetComponent<UIGrid>().repositionNow = true;
		if (get_pot[4] == "0")
		{
			Object_Sinsundo_aru.SetActive(false);
			Object_Sinsundo_nai.SetActive(true);
		}
		else
		{
			Object_Sinsundo_aru.SetActive(true);
			Object_Sinsundo_nai.SetActive(false);
			ShowTimeValue();
		}
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
		PublicManager.m_MainController.CloseLoading();
	}

	private void ShowTimeValue()
	{
		cTime = coolTime - DateTime.Now;
		if (cTime.TotalSeconds <= 0.0)
		{
			UpdateTime = false;
			Object_timebar.SetActive(false);
			Object_timeTxt.SetActive(false);
			_timeState.Text = msystem.TextLoad(82);
		}
		else
		{
			// Hours is the hour component of the span (0..23); days are not shown.
			_timeTxt.Text = $"{cTime.Hours:D2}:{cTime.Minutes:D2}:{cTime.Seconds:D2}";
			// Example: 3 h total with 1.5 h left gives 0.5 × 450 = 225. With 2% left the result is
			// 9, which is raised to 20 so the bar stays visible.
			totalTime = Mathf.FloorToInt(Convert.ToSingle(cTime.TotalSeconds / totalT.TotalSeconds) * 450f);
			if (totalTime <= 20)
			{
				totalTime = 20;
			}
			_timeState.Text = msystem.TextLoad(80);
			_timebar.dimensions = new Vector2(totalTime, 20f);
			UpdateTime = true;
		}
	}

	private void Update()
	{
		if (UpdateTime)
		{
			// Same computation as ShowTimeValue, run every frame until the time runs out.
			cTime = coolTime - DateTime.Now;
			if (cTime.TotalSeconds <= 0.0)
			{
				Object_timebar.SetActive(false);
				Object_timeTxt.SetActive(false);
				_timeState.Text = msystem.TextLoad(82);
				UpdateTime = false;
			}
			else
			{
				_timeTxt.Text = $"{cTime.Hours:D2}:{cTime.Minutes:D2}:{cTime.Seconds:D2}";
				totalTime = Mathf.FloorToInt(Convert.ToSingle(cTime.TotalSeconds / totalT.TotalSeconds) * 450f);
				if (totalTime <= 20)
				{
					totalTime = 20;
				}
				_timeState.Text = msystem.TextLoad(80);
				_timebar.dimensions = new Vector2(totalTime, 20f);
			}
		}
	}

	public void CloseWin()
	{
		PublicManager.m_MainController.CloseEventFocus();
		PublicManager.m_SoundController.PlaySE_ID(1);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	public void OpenSeedList()
	{
		PublicControl.m_SceneControl.Open_Shop_PotList(Pot_id);
		PublicManager.m_MainController.CloseEventFocus();
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}
}
