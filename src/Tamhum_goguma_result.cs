/*
 * Replays a finished treasure walk from a precomputed list of steps. ShowWindow stores the step
 * list, lays out the box objects on a grid and starts loading the character's animation bundle.
 * LoadAniGroup, the load callback, sets the clip names on the character's PlayMaker FSM and fires
 * its start event. After that, NextMoveDirect sends the step at move_count to the FSM, and
 * ChageTile applies that step's coin, box and tile changes before advancing move_count. Once every
 * step is used, ViewBoxReward fills the reward grid, and CloseWin unloads the bundle and returns
 * to the main screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Syderex.CodeExtensions;
using OwlDataAssetComponent;

public class Tamhum_goguma_result : MonoBehaviour {

	public PlayMakerFSM							EventBanner;
	public tk2dSpriteAnimator					player_chara;
	public GameObject							TileGroup;
	public GameObject							ObjectGroup;
	public tk2dTextMesh							GetCoinCount;
	public tk2dTextMesh							RestWalkCount;
	public tk2dTextMesh							GetBoxCount;
	public GameObject							Fx_Box;
	public GameObject							Fx_Coin;
	public GameObject							ResultWindow;
	public GameObject							ResultGrid;
	public GameObject							ResultViewButton;
	public UIScrollBar							ResultViewScrollBar;
	public GameObject							ResultBoxNaiText;
	
	/// <summary>
	/// Filled from TileGroup's children, each renamed to its index; ChageTile takes one tile per
	/// step by move_count, so there must be at least as many children as steps.
	/// </summary>
	private GameObject[]						Tiles;
	/// <summary>
	/// Holds at most 20 box objects, one per temp_box_layer entry, taken from ObjectGroup's
	/// children in order.
	/// </summary>
	private GameObject[]						Objects;
	/// <summary>
	/// One dictionary per step, read at move_count with keys such as move_dir, box, box_pos,
	/// item_type, item_id, item_cnt and tile_index.
	/// </summary>
	private List<Dictionary<string,string>>		MoveList = new List<Dictionary<string, string>>();
	/// <summary>
	/// Holds the tile_index values already animated, so each tile index gets the scale pop only the
	/// first time it is stepped on.
	/// </summary>
	private List<string>						ChangeTileList = new List<string>();
	/// <summary>
	/// Counts completed steps; it indexes MoveList and Tiles and multiplies the per-step coin
	/// amount.
	/// </summary>
	private int									move_count;
	private int									origin_walk_count;
	private float								move_speed = 1.0f;
	/// <summary>
	/// Gates both effect spawns; ShowResult turns it off.
	/// </summary>
	private bool								sound_play = true;
	/// <summary>
	/// Rewards in display order: boxes opened during the walk, then the coin entry and the
	/// equip/skill boxes that ViewBoxReward appends.
	/// </summary>
	private List<Dictionary<string,string>>		getBoxResult = new List<Dictionary<string, string>>();

	private PlayMakerFSM						player_fsm;
	private List<Dictionary<string,string>>		getEquipSkill_Box = new List<Dictionary<string, string>>();
	private int									select_id;
	private object								LoadCollectionData;
	private object								LoadSpriteAnimation;
	private int									get_move_coin;
	private int									get_box_index;
	/// <summary>
	/// Chooses which collection name LoadAniGroup loads; LoadCharaAsset may replace it with the
	/// parent's mandType.
	/// </summary>
	private string								load_mand_type;

	
	public void UnLoadAsset()
	{
		if(Memory.Instance.get_AssetBundle_AniGroup_1 != null)
		{
			// Unload(true) also destroys objects already loaded from the bundle, so this must run
			// only after the character is done with its library.
			Memory.Instance.get_AssetBundle_AniGroup_1.Unload(true);
		}
		
		LoadCollectionData		= null;
		LoadSpriteAnimation		= null;
	}

	void CloseWin()
	{
		PublicManager.m_SoundController.PlaySE_ID(1);
		// Find returns null when the main screen instance is absent, so the label refresh only
		// happens if it exists.
		if(GameObject.Find("Tamhum_Main(Clone)"))
		{
			GameObject.Find("Tamhum_Main(Clone)").gameObject.GetComponent<Tamhum_goguma>().SetNewLabel();
		}
		this.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
		UnLoadAsset();
		PublicManager.m_SoundController.PlayBGM_ResumeMain();
		GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
	}

	void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;
	}

	public void ShowWindow(List<Dictionary<string,string>> a_result, int a_select_id, int a_origin_walk_count, List<string> temp_box_layer, List<string> temp_box_info, List<Dictionary<string,string>> EquipSkill_Box)
	{
		PublicManager.m_SoundController.SetVolume(Memory.Instance.MainBGM_Chanel,0.0001f,0.0f);
		PublicManager.m_SoundController.PlayBGM_ID(4);
		
		MoveList = a_result;
		origin_walk_count = a_origin_walk_count;
		select_id = a_select_id;
		// The caller's list is kept by reference and only read later by ViewBoxReward.
		getEquipSkill_Box = EquipSkill_Box;
		ResultBoxNaiText.SetActive(false);
		player_fsm=player_chara.GetComponent<PlayMakerFSM>();
		ShowEventBanner();
		// The window's show_win is fired from LoadAniGroup, not here, so the window appears only
		// once the bundle callback runs.
		LoadCharaAsset();

		Tiles = new GameObject[TileGroup.transform.childCount];
		for(int i=0; i<TileGroup.transform.childCount; i++) {
			Tiles[i] = TileGroup.transform.GetChild(i).gameObject;
			// Renaming tiles to their index makes them findable by number.
			Tiles[i].name = i.ToString();
		}

		Objects = new GameObject[20];
		for(int i=0; i<temp_box_layer.Count; i++)
		{
			// Each entry is split on commas; field 0 drives y and depth, field 1 drives x.
			string[] artTxt = temp_box_layer[i].Split(',');
			Objects[i] = ObjectGroup.transform.GetChild(i).gameObject;
			// The name "field1_field0" must match the box_pos values ChageTile passes to Find.
			Objects[i].name = string.Format("{0}_{1}",artTxt[1],artTxt[0]);
			// Grid cells are 40 wide and 32 tall, with depth shrinking 0.01 per row; for example
			// "2,3" gives name "3_2" and position (120, -64, -0.02).
			Objects[i].transform.localPosition = new Vector3(artTxt[1].ToInt()*40,artTxt[0].ToInt()*-32,artTxt[0].ToInt()* -0.01f);
			Objects[i].transform.localScale = new Vector3(1.0f,1.0f,1.0f);
		}

		GetCoinCount.text = "0";
		get_move_coin = msystem.SettingLoad("treasure_move_get_coin").ToInt();
		// move_count and get_box_index are not reset here, so the counters show their current
		// values, which are zero on a fresh instance.
		RefrashCount();
		
	}


	void ShowEventBanner()
	{
		if(Memory.Instance.TreasuerEventBanner != null)
		{
			EventBanner.Fsm.Variables.GetFsmTexture("Texture").Value = Memory.Instance.TreasuerEventBanner;
			EventBanner.Fsm.Event("show_win");
		}
	}

	/// <summary>
	/// Picks the bundle to load from the selected entry and writes any fields taken from the parent
	/// back into that shared entry, where LoadAniGroup reads them.
	/// </summary>
	void LoadCharaAsset()
	{
		load_mand_type = Memory.Instance.TreasureMandrakeList[select_id]["mandType"];
		if(load_mand_type == "2")
		{
			if(Memory.Instance.TreasureMandrakeList[select_id]["attribute"]=="1")
			{
				// With attribute "1", the entry's own anime_asset names the bundle.
				PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("{0}.unity3d",Memory.Instance.TreasureMandrakeList[select_id]["anime_asset"]),LoadAniGroup);
			}
			else if(Memory.Instance.TreasureMandrakeList[select_id]["attribute"]!="1")
			{
				// Otherwise the parent's data supplies the asset fields.
				Dictionary<string,string> tmp_list = msystem.GetMandrakeData(Memory.Instance.TreasureMandrakeList[select_id]["parent_type"],Memory.Instance.TreasureMandrakeList[select_id]["parent_id"]);
				if(Memory.Instance.TreasureMandrakeList[select_id]["parent_type"]=="2")
				{
					// With parent_type "2", the parent's anime_asset and anime_clip are copied in
					// and that bundle is loaded.
					Memory.Instance.TreasureMandrakeList[select_id]["anime_asset"] = tmp_list["anime_asset"];
					Memory.Instance.TreasureMandrakeList[select_id]["anime_clip"] = tmp_list["anime_clip"];
					PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("{0}.unity3d",Memory.Instance.TreasureMandrakeList[select_id]["anime_asset"]),LoadAniGroup);
				}
				else
				{
					// Any other parent type takes the parent's mandType, group and clip, and the
					// bundle is loaded by group name.
					load_mand_type =tmp_list["mandType"];
					Memory.Instance.TreasureMandrakeList[select_id]["group"] = tmp_list["group"];
					Memory.Instance.TreasureMandrakeList[select_id]["anime_clip"] = tmp_list["anime_clip"];
					PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("ani_group_{0}.unity3d",Memory.Instance.TreasureMandrakeList[select_id]["group"]),LoadAniGroup);
				}
			}
			
		}
		else
		{
			// Any mandType other than "2" loads the group bundle "ani_group_{group}".
			PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("ani_group_{0}.unity3d",Memory.Instance.TreasureMandrakeList[select_id]["group"]),LoadAniGroup);
		}
	}

	void LoadAniGroup(AssetBundle tmp_AssetBundle)
	{
		// Stop, move and touch clips are the anime_clip name with suffixes 1, 2 and 3; for
		// example, clip "m05" gives "m05_1", "m05_2" and "m05_3".
		player_fsm.Fsm.Variables.GetFsmString("ani_stop").Value		= string.Format("{0}_1",Memory.Instance.TreasureMandrakeList[select_id]["anime_clip"]);
		player_fsm.Fsm.Variables.GetFsmString("ani_move").Value		= string.Format("{0}_2",Memory.Instance.TreasureMandrakeList[select_id]["anime_clip"]);
		player_fsm.Fsm.Variables.GetFsmString("ani_touch").Value	= string.Format("{0}_3",Memory.Instance.TreasureMandrakeList[select_id]["anime_clip"]);
		// The collection asset and library name follow load_mand_type, which may be the parent's
		// value set in LoadCharaAsset.
		if( load_mand_type == "2" )
		{
			LoadCollectionData		= Memory.LoadAsset<tk2dSpriteCollectionData>( tmp_AssetBundle, string.Format( "{0}", Memory.Instance.TreasureMandrakeList[select_id]["anime_asset"]));
			player_fsm.Fsm.Variables.GetFsmString("ani_lib").Value	= string.Format("{0}",Memory.Instance.TreasureMandrakeList[select_id]["anime_asset"]);
		}
		else
		{
			LoadCollectionData		= Memory.LoadAsset<tk2dSpriteCollectionData>( tmp_AssetBundle, string.Format( "ani_group_{0}", Memory.Instance.TreasureMandrakeList[select_id]["group"]) );
			player_fsm.Fsm.Variables.GetFsmString("ani_lib").Value	= string.Format("ani_group_{0}",Memory.Instance.TreasureMandrakeList[select_id]["group"]);
		}

		// The animation library is always the asset named "clip" in the bundle.
		LoadSpriteAnimation		= Memory.LoadAsset<tk2dSpriteAnimation>( tmp_AssetBundle, "clip");

		// Keeping the bundle in Memory is what lets UnLoadAsset release it later.
		Memory.Instance.get_AssetBundle_AniGroup_1 = tmp_AssetBundle;
		
		// The as-cast yields null if the loaded asset is not a tk2dSpriteAnimation.
		player_chara.Library = LoadSpriteAnimation as tk2dSpriteAnimation;

		PublicManager.m_SoundController.PlaySE_ID(9);
		
		this.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
		player_fsm.Fsm.Event("start");
		
	}

	void ShowResult()
	{
		ResultViewButton.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
		PublicManager.m_SoundController.PlaySE_ID(2);
		// Later NextMoveDirect calls pass 0 as the FSM speed, and the effect methods stop spawning
		// effects and sounds.
		move_speed = 0.0f;
		sound_play = false;
	}

	void ViewBoxReward()
	{
		Dictionary<string,string>		get_coin_list = new Dictionary<string,string>();
		get_coin_list.Add("item_type","0");
		get_coin_list.Add("item_id","1");
		// The coin amount is read from the label that RefrashCount set to move_count times the
		// per-step coin amount.
		get_coin_list.Add("item_cnt",GetCoinCount.text);
		get_coin_list.Add("box_type","0");
		getBoxResult.Add(get_coin_list);

		if(getEquipSkill_Box.Count > 0)
		{
			for(var i= 0; i < getEquipSkill_Box.Count; i++)
			{
				getBoxResult.Add(getEquipSkill_Box[i]);
			}
		}

		if(getBoxResult.Count <= 0)
		{
			ResultBoxNaiText.SetActive(true);
		}

		// Grid children beyond the result count are hidden, and results beyond the child count are
		// not shown.
		for(var i = 0; i < ResultGrid.transform.childCount; i++)
		{
			GameObject tmp_obj = ResultGrid.transform.GetChild(i).gameObject;
			if(i < getBoxResult.Count)
			{
				// Only types "0", "1", "2" and "6" with the listed ids set an icon and name; any
				// other combination leaves the child's existing icon and name as they were.
				switch (getBoxResult[i]["item_type"])
				{
					case "0" :
						tmp_obj.transform.Find("name_label").GetComponent<RPGTextMesh>().Text = msystem.TextLoad(452);
						tmp_obj.transform.Find("icon_item").GetComponent<tk2dSprite>().SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "icon_coin_04");
						break;
					case "1" :
						switch (getBoxResult[i]["item_id"])
						{
						case "1" :
							tmp_obj.transform.Find("icon_item").GetComponent<tk2dSprite>().SetSprite(Memory.Instance.Asset_icon_mand_asset_col,"icon_coin_04");
							tmp_obj.transform.Find("name_label").GetComponent<RPGTextMesh>().Text = msystem.TextLoad(87);
							break;
						case "2" :
							tmp_obj.transform.Find("icon_item").GetComponent<tk2dSprite>().SetSprite(Memory.Instance.Asset_icon_mand_asset_col,"icon_star_04");
							tmp_obj.transform.Find("name_label").GetComponent<RPGTextMesh>().Text = msystem.TextLoad(88);
							break;
						}
						break;
					case "2" :
						switch (getBoxResult[i]["item_id"])
						{
						case "140" :
							tmp_obj.transform.Find("icon_item").GetComponent<tk2dSprite>().SetSprite(Memory.Instance.Asset_icon_mand_asset_col,"icon_water_01");
							tmp_obj.transform.Find("name_label").GetComponent<RPGTextMesh>().Text = msystem.TextLoad(90);
							break;
						case "141" :
							tmp_obj.transform.Find("icon_item").GetComponent<tk2dSprite>().SetSprite(Memory.Instance.Asset_icon_mand_asset_col,"icon_ticket_141");
							tmp_obj.transform.Find("name_label").GetComponent<RPGTextMesh>().Text = msystem.TextLoad(387);
							break;
						case "142" :
							tmp_obj.transform.Find("icon_item").GetComponent<tk2dSprite>().SetSprite(Memory.Instance.Asset_icon_mand_asset_col,"icon_ticket_142");
							tmp_obj.transform.Find("name_label").GetComponent<RPGTextMesh>().Text = msystem.TextLoad(388);
							break;
						}
						break;
					case "6" :
						// Type 6 looks up the icon and name by item_id in the
						// db_combine_mate_list_v2 data table.
						tmp_obj.transform.Find("icon_item").GetComponent<tk2dSprite>().SetSprite(Memory.Instance.Asset_icon_mand_asset_col, OwlDataAssetManager.Instance.GetDataById("db_combine_mate_list_v2", "icon", getBoxResult[i]["item_id"]));
						tmp_obj.transform.Find("name_label").GetComponent<RPGTextMesh>().Text = OwlDataAssetManager.Instance.GetDataById("db_combine_mate_list_v2", "name", getBoxResult[i]["item_id"]);
						break;

				}


				tmp_obj.transform.Find("count_label").GetComponent<tk2dTextMesh>().text = getBoxResult[i]["item_cnt"];
				
				tk2dSlicedSprite tmp_icon_sp = tmp_obj.transform.Find("icon_frame").GetComponent<tk2dSlicedSprite>();
				tk2dSlicedSprite tmp_main_sp = tmp_obj.transform.Find("main_frame").GetComponent<tk2dSlicedSprite>();
				// box_type "1" gets one frame color pair; the coin and walk entries are tagged "0"
				// and get the other.
				if(getBoxResult[i]["box_type"] == "1")
				{
					tmp_icon_sp.color = msystem.SetColor(135,200,214,1.0f);
					tmp_main_sp.color = msystem.SetColor(155,243,251,1.0f);

				}
				else
				{
					tmp_icon_sp.color = msystem.SetColor(228,144,156,1.0f);
					tmp_main_sp.color = msystem.SetColor(255,214,221,1.0f);
				}
			}
			else
			{
				tmp_obj.SetActive(false);
			}
		}
		ResultGrid.GetComponent<UIGrid>().repositionNow = true;
		ResultViewScrollBar.value = 1.0f;
		Hashtable args = new Hashtable();	
		args.Add("x",1);
		args.Add("y",1);
		args.Add("delay",4.0f);
		args.Add("time",0.3f);
		args.Add("easetype","easeInOutQuad");
		args.Add("onstart","ViewResultSoundPlay");
		args.Add("onstarttarget",gameObject);
		// After a 4 s delay the window scales to 1 over 0.3 s; iTween then calls
		// ViewResultSoundPlay on this object by name, which is why it is public.
		iTween.ScaleTo(ResultWindow, args);
	}

	public void ViewResultSoundPlay()
	{
		PublicManager.m_SoundController.PlaySE_ID(7);
	}

	void ShowFxBox(float x,float y ,float z)
	{
		if(sound_play)
		{
			PublicManager.m_SoundController.PlaySE_ID(6);
			GameObject go_skill = (GameObject)Instantiate(Fx_Box,new Vector3(x,y,z),Quaternion.identity);
			go_skill.GetComponent<PlayMakerFSM>().Fsm.Event("start_move");
		}
	}

	void ShowFxCoin(float x,float y ,float z)
	{
		if(sound_play)
		{
			PublicManager.m_SoundController.PlaySE_ID(4);
			GameObject go_skill = (GameObject)Instantiate(Fx_Coin,new Vector3(x,y,z),Quaternion.identity);
			go_skill.GetComponent<PlayMakerFSM>().Fsm.Event("start_move");
		}
	}

	void NextMoveDirect()
	{
		// move_count only advances in ChageTile, so ChageTile must run between calls or the same
		// step is sent again.
		if(move_count < MoveList.Count)
		{
			// Speed is set before the event so the move that follows uses it.
			player_fsm.Fsm.Variables.GetFsmFloat("speed").Value = move_speed;
			// The step's move_dir value is used directly as the FSM event name.
			player_fsm.Fsm.Event(MoveList[move_count]["move_dir"]);
		}
		else
		{
			player_fsm.Fsm.Event("play_end");
			
			ResultViewButton.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
			// Ends the walk by filling the reward grid.
			ViewBoxReward();
		}
	}

	void RefrashCount()
	{
		// Coins are steps times the per-step setting; for example, 7 steps at 10 coins show "70"
		// and "7 / 20" for a 20-step walk.
		GetCoinCount.text = (move_count*get_move_coin).ToString();
		RestWalkCount.text = string.Format("{0} / {1}",move_count,origin_walk_count);
		GetBoxCount.text = get_box_index.ToString();
		
	}

	void ChageTile()
	{
		// A coin effect plays on every step at the character's position.
		ShowFxCoin(player_chara.transform.position.x,player_chara.transform.position.y,-50.0f);
		// Any box value other than "0" opens the box whose name matches box_pos and records its
		// reward with box_type "0".
		if(MoveList[move_count]["box"] != "0")
		{
			get_box_index++;
			tk2dSpriteAnimator box_anim = ObjectGroup.transform.Find(MoveList[move_count]["box_pos"]).GetComponent<tk2dSpriteAnimator>();
			Vector3 pos = box_anim.transform.position;
			ShowFxBox(pos.x,pos.y,-50.0f);

			Dictionary<string,string> get_box_list = new Dictionary<string,string>();
			get_box_list.Add("item_type",MoveList[move_count]["item_type"]);
			get_box_list.Add("item_id",MoveList[move_count]["item_id"]);
			get_box_list.Add("item_cnt",MoveList[move_count]["item_cnt"]);
			get_box_list.Add("box_type","0");
			getBoxResult.Add(get_box_list);

			box_anim.Play("box_1");
		}
		
		// Tiles are consumed in step order, one per step, and placed under the character;
		// tile_index only decides whether the pop animation plays.
		Tiles[move_count].transform.localPosition = player_chara.transform.localPosition;
		if(!ChangeTileList.Contains(MoveList[move_count]["tile_index"]))
		{
			ChangeTileList.Add(MoveList[move_count]["tile_index"]);
			Hashtable args = new Hashtable();	
			args.Add("x",1);
			args.Add("y",1);
			args.Add("time",0.6f);
			args.Add("easetype","easeOutElastic");
			iTween.ScaleTo(Tiles[move_count], args);
		}

		// Advancing here moves the next NextMoveDirect call to the following step.
		move_count++;
		
		RefrashCount();
	}
}
