/*
 * Builds a house screen where the player's owned mix characters walk across a wide background and
 * a grid of blocks shows owned objects. ShowHouse starts a chain of asset bundle callbacks, each
 * storing its result and requesting the next bundle: mix icons, house objects, house blocks, then
 * each chosen animation group one at a time, then voice bundles unless quality is low. The chain
 * ends in SettingBuilding, which lays out the scene and closes the loading screen. Bundles kept in
 * Memory.Instance are released by UnLoadAsset, which CloseWin calls and OnDestroy calls again.
 */
using UnityEngine;
using System.Collections.Generic;
using Syderex.CodeExtensions;
using OwlDataAssetComponent;

public class House_Panel_Mix : MonoBehaviour
{
	public int temp_house_count=0;
	public GameObject obj_chara;
	public tk2dTiledSprite obj_map;
	public GameObject obj_blocks;
	public UIWidget obj_drag_area;
	public tk2dTextMesh obj_gradeText;

	#region objecyInstance
	/// <summary>
	/// Sprite collections from the house object and house block bundles, stored as object and cast
	/// back to tk2dSpriteCollectionData in SettingBuilding.
	/// </summary>
	object load_object_col;
	object load_block_col;


	/// <summary>
	/// Distinct anime_asset names from attribute-1 rows whose id has a count above zero.
	/// </summary>
	List<string> getGroupList;
	/// <summary>
	/// The groups actually loaded and shown, at most limit_load_group of them.
	/// </summary>
	List<string> setShowGroupList;
	/// <summary>
	/// Index into setShowGroupList and Asset_ani_group_col of the group bundle now loading;
	/// LoadAniGroup advances it.
	/// </summary>
	int now_load_group=0;

	object[] Asset_ani_group_col;
	string getLoadMixMandrakeGroup;
	List<List<object>> Asset_ani_group_asset_atlas = new List<List<object>>();
	List<List<object>> Asset_ani_group_asset_mat = new List<List<object>>();
	/// <summary>
	/// Animation library named "clip" from each group bundle, keyed by group name so
	/// SettingBuilding can give each character its group's library.
	/// </summary>
	Dictionary<string, object> Asset_ani_group_clip = new Dictionary<string, object>();
	/// <summary>
	/// Caps how many animation groups load; ShowHouse lowers it to 1 in low quality mode.
	/// </summary>
	int limit_load_group = 3;

	#endregion

	/// <summary>
	/// After unloading and reopening the house main scene, Destroy triggers OnDestroy, which runs
	/// UnLoadAsset a second time.
	/// </summary>
	void CloseWin()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		UnLoadAsset();
		PublicControl.m_SceneControl.Open_House_Main();
		Destroy(gameObject);
	}

	public void ShowHouse()
	{
		// A fresh map, so LoadAniGroup's Add calls start from empty on each showing.
		Memory.Instance.get_AniAssetBundleMix = new Dictionary<string, AssetBundle>();

		PublicManager.m_MainController.ShowLoading();
		now_load_group=0;

		if(Memory.Instance.TownLowQuality==true)
			limit_load_group = 1;
		
		// InitFocus caches the focus markers only once; ResetFocus hides them all.
		InitFocus();
		ResetFocus();

		// First link of the load chain; each callback requests the next bundle.
		PublicManager.m_AssetLoader.GetSingleAssetBundle("icon_mix.unity3d", GetAssetBundleIconMix);
	}

	void GetAssetBundleIconMix(AssetBundle tmp_AssetBundle)
	{
		Memory.Instance.Asset_icon_mix_asset_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_mix");
		Memory.Instance.get_AssetBundle_MixIcon = tmp_AssetBundle;	
		PublicManager.m_AssetLoader.GetSingleAssetBundle("house_object.unity3d", LoadHouseObject);	
	}

	void LoadHouseObject(AssetBundle tmp_AssetBundle)
	{
		load_object_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_house_object");
		Memory.Instance.get_AssetBundle_HouseBG = tmp_AssetBundle;
		PublicManager.m_AssetLoader.GetSingleAssetBundle("house_block.unity3d", LoadHouseBlocks);	
	}

	void LoadHouseBlocks(AssetBundle tmp_AssetBundle)
	{
		load_block_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_house_block");
		Memory.Instance.get_AssetBundle_HouseBlock = tmp_AssetBundle;
		GetLoadSettingData();
	}

	#region load_character

	/// <summary>
	/// Chooses which animation groups to load. Example: owned groups A, B, C, D, E with a limit of
	/// 3 yields three distinct groups drawn at random; with only A and B, both are taken in order.
	/// The rows are read by keys 0 to Count-1.
	/// </summary>
	void GetLoadSettingData()
	{
		Dictionary<int, Dictionary<string,string>> dic_tmp = OwlDataAssetManager.Instance.FindData("db_mand_list_mix", "attribute", "1");

		getGroupList = new List<string>();
		for(int i =0; i < dic_tmp.Count; i++)
		{
			if(msystem.GetMandCount(2, dic_tmp[i]["id"].ToInt()) > 0 && !getGroupList.Contains(dic_tmp[i]["anime_asset"]))
				getGroupList.Add(dic_tmp[i]["anime_asset"]);
		}

		setShowGroupList = new List<string>();

		if(getGroupList.Count <= limit_load_group)
		{
			for(int i =0; i < getGroupList.Count; i++)
			{
				setShowGroupList.Add(getGroupList[i]);
			}
		}
		else 
		{
			// Ends because getGroupList holds distinct names and has more of them than the limit,
			// so enough distinct picks exist.
			while(setShowGroupList.Count < limit_load_group)
			{
				string get_tmp = getGroupList[Random.Range(0, getGroupList.Count)];
				if(!setShowGroupList.Contains(get_tmp))
					setShowGroupList.Add(get_tmp);
			}
		}
		// One slot per chosen group, filled by LoadAniGroup at index now_load_group.
		Asset_ani_group_col = new object[setShowGroupList.Count];
		LoadGroupAsset();

	}

	/// <summary>
	/// Loop driven by callbacks: requests the bundle for now_load_group, and LoadAniGroup
	/// increments it and calls back here. Once all are loaded, low quality skips voice loading.
	/// </summary>
	void LoadGroupAsset()
	{
		if(now_load_group < setShowGroupList.Count)
		{
			PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("{0}.unity3d",setShowGroupList[now_load_group]), LoadAniGroup);
		}
		else
		{
			if(Memory.Instance.TownLowQuality==true)
			{
				SettingBuilding();
			}
			else
			{
				LoadVoiceDotAsset();
			}
		}
	}

	/// <summary>
	/// The sprite collection inside each group bundle shares the group's name.
	/// </summary>
	void LoadAniGroup(AssetBundle tmp_AssetBundle)
	{
		Asset_ani_group_col[now_load_group] = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("{0}",setShowGroupList[now_load_group]));
		Asset_ani_group_clip.Add( setShowGroupList[now_load_group], Memory.LoadAsset<tk2dSpriteAnimation>(tmp_AssetBundle, "clip") );
		// At most three groups are loaded, so only indexes 0 to 2 are reached; each case registers
		// the bundle by group name so UnLoadAsset can release it.
		switch(now_load_group)
		{
		case 0:
			Memory.Instance.get_AniAssetBundleMix.Add(setShowGroupList[now_load_group], tmp_AssetBundle );
			break;
		case 1:
			Memory.Instance.get_AniAssetBundleMix.Add(setShowGroupList[now_load_group], tmp_AssetBundle );
			break;
		case 2:
			Memory.Instance.get_AniAssetBundleMix.Add(setShowGroupList[now_load_group], tmp_AssetBundle );
			break;	
		case 3:
			Memory.Instance.get_AniAssetBundleMix.Add(setShowGroupList[now_load_group], tmp_AssetBundle );
			break;
		}
		now_load_group++;
		LoadGroupAsset();
	}

	/// <summary>
	/// Distinct voice bundle names to load, the cursor into them, and their total.
	/// </summary>
	List<string> load_voice_dot_id;
	int load_voice_dot_index=0;
	int load_voice_dot_count=0;

	/// <summary>
	/// Gathers voice bundle names from every row of each shown group, owned or not, skipping "-".
	/// Example: rows naming v1, v1, -, v2 give the list v1, v2 and a count of 2.
	/// </summary>
	void LoadVoiceDotAsset()
	{
		Memory.Instance.VoiceDot.Clear();
		load_voice_dot_id = new List<string>();
		load_voice_dot_index = 0;
		load_voice_dot_count = 0;
		for(int i = 0; i < setShowGroupList.Count; i ++)
		{
			Dictionary<int, Dictionary<string,string>> dic_tmp = OwlDataAssetManager.Instance.FindData("db_mand_list_mix", "anime_asset", setShowGroupList[i]);
			for(int j = 0; j < dic_tmp.Count; j++)
			{
				if( !load_voice_dot_id.Contains( dic_tmp[j]["voice_dot_asset"] ) )
				{
					if( dic_tmp[j]["voice_dot_asset"] != "-")
						load_voice_dot_id.Add( dic_tmp[j]["voice_dot_asset"] );
				}
			}
		}

		load_voice_dot_count = load_voice_dot_id.Count;
		CheckVoiceHarvestAsset();
	}

	/// <summary>
	/// Same callback loop as LoadGroupAsset; LoadVoiceDot advances the index and calls back here,
	/// and SettingBuilding runs once the list is exhausted.
	/// </summary>
	void CheckVoiceHarvestAsset()
	{
		if(load_voice_dot_index < load_voice_dot_count)
		{
			PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("{0}.unity3d",load_voice_dot_id[load_voice_dot_index]), LoadVoiceDot);
		}
		else
		{
			SettingBuilding();
		}
	}

	void LoadVoiceDot(AssetBundle tmp_AssetBundle)
	{
		// A null bundle is skipped, but the index still advances so the chain reaches
		// SettingBuilding.
		if(tmp_AssetBundle != null)
		{
			Dictionary<int, Dictionary<string,string>> dic_tmp = OwlDataAssetManager.Instance.FindData("db_mand_list_mix", "voice_dot_asset", load_voice_dot_id[load_voice_dot_index]);
			
			if(dic_tmp != null)
			{
				for(int i =0; i < dic_tmp.Count; i++)
				{
					// The first clip loaded for a voice_dot name is kept; later rows with the same
					// name are skipped.
					if(!Memory.Instance.VoiceDot.ContainsKey( dic_tmp[i]["voice_dot"]))
					{
						Memory.Instance.VoiceDot.Add( dic_tmp[i]["voice_dot"], Memory.LoadAsset(tmp_AssetBundle, dic_tmp[i]["voice_dot"]));		
					}

				}
			}
			// Unload(false) frees the bundle file but keeps the clips already loaded into
			// VoiceDot.
			tmp_AssetBundle.Unload(false);
		}
		load_voice_dot_index ++;
		CheckVoiceHarvestAsset();
	}

	

	#endregion


	/// <summary>
	/// Lays out background, drag area, characters and blocks, then shows the window and ends
	/// loading.
	/// </summary>
	void SettingBuilding()
	{
		// Daytime is day_start_time <= hour < night_start_time; with 6 and 18, hour 6 is day and
		// hour 18 is night.
		if(msystem.SettingLoad("day_start_time").ToInt()<=Memory.Instance.SeverTimeHour && Memory.Instance.SeverTimeHour < msystem.SettingLoad("night_start_time").ToInt())
		{
			Memory.Instance.MainBGM_Play_ID = (int)BGM_MAIN.HOUSE_NORMAL;
			obj_map.SetSprite("house_bg_0");
		}
		else
		{
			Memory.Instance.MainBGM_Play_ID = (int)BGM_MAIN.HOUSE_NIGHT;
			obj_map.SetSprite("house_bg_1");
		}	


		// The setting divided by 2 and scaled by 2.12, so a setting of 1000 gives 1060. Results
		// below 680 are raised to 680 (600 gives 636, becomes 680).
		float house_display_width = msystem.SettingLoad("mix_house_width").ToSingle()/2*2.12f;

		if(house_display_width<680)
			house_display_width = 680;

		obj_drag_area.width = Mathf.RoundToInt(house_display_width);
		// The background extends 560 units past the drag area and is 510 high.
		obj_map.dimensions = new Vector2(obj_drag_area.width+560, 510);
		BoxCollider2D LimitArea = obj_drag_area.GetComponent<BoxCollider2D>();
		// The collider spans the whole display width from x 0 and runs 1152 down from the top
		// edge.
		LimitArea.offset = new Vector2(house_display_width/2, -576);
		LimitArea.size = new Vector2(house_display_width, 1152);
		
		// Parallel lists sharing one index: attribute (always 2), id, and the group the character
		// came from.
		List<int> getAttribute = new List<int>();
		List<string> getMandID = new List<string>();
		List<string> getMandCategory = new List<string>();

		for(int i =0; i < setShowGroupList.Count; i++)
		{
			Dictionary<int, Dictionary<string,string>> dic_tmp = OwlDataAssetManager.Instance.FindData("db_mand_list_mix", "anime_asset", setShowGroupList[i]);

			for(int j = 0; j < dic_tmp.Count; j++)
			{
				if(msystem.GetMandCount(2, dic_tmp[j]["id"].ToInt()) > 0 && !getMandID.Contains(dic_tmp[j]["id"]))
				{
					getMandID.Add(dic_tmp[j]["id"]);
					getAttribute.Add(2);	
					getMandCategory.Add(setShowGroupList[i]);
				}
			}
		}	


		// Spaces characters evenly over width minus 80. Example: width 1060 and four characters
		// give 245 apart, centred at 122.5, 367.5, 612.5 and 857.5. With no characters the
		// division is unused, since every child is deactivated.
		float distance = (house_display_width-80) / getMandID.Count;
		float half_distance = distance / 2;

		// The characters are existing children; children beyond the character count are hidden,
		// and characters beyond the child count are not shown.
		for(int i = 0; i < obj_chara.transform.childCount; i++)
		{
			GameObject createObject = obj_chara.transform.GetChild(i).gameObject;

			if(i < getMandID.Count)
			{	
				createObject.transform.localPosition = new Vector3(distance * i + half_distance, createObject.transform.localPosition.y, createObject.transform.localPosition.z);
				createObject.GetComponent<House_Chara>().house_size = house_display_width -80;
				createObject.GetComponent<House_Chara>().mandrake_type = getAttribute[i];
				createObject.GetComponent<House_Chara>().mandrake_id = getMandID[i];
				Dictionary<string,string> dic_tmp = msystem.GetMandrakeData(getAttribute[i].ToString(), getMandID[i]);

				createObject.GetComponent<tk2dSpriteAnimator>().Library = Asset_ani_group_clip[getMandCategory[i]] as tk2dSpriteAnimation;

				// The animation clips for stop, move and touch are the row's anime_clip plus _1,
				// _2 and _3.
				createObject.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmString("ani_lib").Value = string.Format("{0}",getMandCategory[i]);
				createObject.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmString("ani_stop").Value = string.Format("{0}_1",dic_tmp["anime_clip"]);
				createObject.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmString("ani_move").Value = string.Format("{0}_2",dic_tmp["anime_clip"]);
				createObject.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmString("ani_touch").Value = string.Format("{0}_3",dic_tmp["anime_clip"]);
				createObject.GetComponent<House_Chara>().mandrake_voice = dic_tmp["voice_dot"];
				createObject.GetComponent<House_Chara>().PlayAction();
				createObject.name = string.Format("house_chara_{0}",dic_tmp["anime_clip"]);
			}
			else
			{
				createObject.SetActive(false);
			}
		}


		// Only blocks whose "get" column is "1" are shown, in row order, on the existing block
		// children.
		Dictionary<int, Dictionary<string,string>> block_data = OwlDataAssetManager.Instance.FindData("db_house_block", "get", "1");

		for(int i = 0; i < obj_blocks.transform.childCount; i++)
		{
			GameObject createObject = obj_blocks.transform.GetChild(i).gameObject;
			tk2dBaseSprite					Block_Sprite = createObject.transform.Find("mix_block").GetComponent<tk2dBaseSprite>();


			if(i < block_data.Count)
			{		
				createObject.GetComponent<House_Mix_Block>().block_id = block_data[i]["id"];
				// Example: grid_x 2 and layer 3 give x = 528, y = 530 and z = -0.002 + -0.006 =
				// -0.008, so higher columns and lower layers sit nearer the camera.
				float x_tmp = (block_data[i]["grid_x"].ToSingle() -1)*328 +200;
				float y_tmp = (block_data[i]["layer"].ToSingle() -1)*108 +314;
				float z_tmp = block_data[i]["grid_x"].ToSingle()*-0.001f + (5-block_data[i]["layer"].ToSingle())*-0.003f;
				createObject.transform.localPosition = new Vector3(x_tmp, y_tmp, z_tmp);



				Block_Sprite.SetSprite( load_block_col as tk2dSpriteCollectionData, block_data[i]["sprite_name"] );

				if(Block_Sprite.transform.childCount > 0)
				{
					for(int j = 0; j < Block_Sprite.transform.childCount; j++)
					{
						// Child j of the block sprite maps to column mix_id_{j+1}; it stays
						// visible only when that id is set and owned, otherwise it is hidden.
						string mand_item_id = block_data[i][ string.Format("mix_id_{0}",(j+1)) ];
						
						if(mand_item_id != "-")
						{
							if( msystem.GetMandCount(2, mand_item_id.ToInt()) >0 )
							{	
								tk2dBaseSprite tmp_Sprite = Block_Sprite.transform.GetChild(j).GetComponent<tk2dBaseSprite>();
								tmp_Sprite.SetSprite( load_object_col as tk2dSpriteCollectionData, OwlDataAssetManager.Instance.GetDataById("db_mand_list_mix", "object_name",  mand_item_id) );
							}
							else 
								Block_Sprite.transform.GetChild(j).gameObject.SetActive(false);
						}
						else				
							Block_Sprite.transform.GetChild(j).gameObject.SetActive(false);	


					}
				}

							
			}
			else
			{
				createObject.SetActive(false);
			}
		}


		// Shows owned count over total count, for example "12/40".
		obj_gradeText.text = string.Format("{0}/{1}", msystem.GetMixMandrakeHaveCount(), msystem.GetMixMandrakeTotalCount());


		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
		PublicManager.m_MainController.CloseLoading();
	}


	#region ResetChoice	

	List<GameObject> BlockFocus = new List<GameObject>();

	/// <summary>
	/// The guard stops repeated ShowHouse calls from adding duplicate entries; each block child
	/// must have a child named "Focus".
	/// </summary>
	void InitFocus()
	{
		if(BlockFocus.Count >  0)
			return;

		for(int i = 0 ; i < obj_blocks.transform.childCount ; i ++ )
		{
			BlockFocus.Add( obj_blocks.transform.GetChild(i).transform.Find("Focus").gameObject );
		}
	}
	public void ResetFocus()
	{
		for(int i = 0 ; i < BlockFocus.Count ; i ++ )
		{
			BlockFocus[i].SetActive(false);
		}
	}

	#endregion 

	#region Click for UI

	/// <summary>
	/// Chooses the collection book page by the pressed button's name; other names only play the
	/// sound.
	/// </summary>
	public void TouchedMenu(GameObject arg_Btn)
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		switch(arg_Btn.name)
		{
			case "Menu_Icon_1":
				PublicControl.m_SceneControl.Open_CollectionBook_Mand("1",null, null);
				break;
			case "Menu_Icon_2":
				PublicControl.m_SceneControl.Open_CollectionBook_Illust(null, null);
				break;
			case "Menu_Icon_3":
				PublicControl.m_SceneControl.Open_CollectionBook_Story("0");
				break;
		}
	}
		
	#endregion

	/// <summary>
	/// Unload(true) also destroys assets loaded from these bundles, so anything still using them
	/// loses them.
	/// </summary>
	public void UnLoadAsset()
	{
		Memory.Instance.VoiceDot.Clear();
		if(Memory.Instance.get_AssetBundle_MixIcon != null)
			Memory.Instance.get_AssetBundle_MixIcon.Unload(true);

		if(Memory.Instance.get_AssetBundle_HouseBG != null)
			Memory.Instance.get_AssetBundle_HouseBG.Unload(true);	

		if(Memory.Instance.get_AssetBundle_HouseBlock != null)
			Memory.Instance.get_AssetBundle_HouseBlock.Unload(true);	
		

		// Stops every character's action while the character parent is active.
		for(int i = 0; i < obj_chara.transform.childCount; i++)
		{
			if(!obj_chara.activeSelf)
				break;
			obj_chara.transform.GetChild(i).GetComponent<House_Chara>().StopAction();
		}

		if(Memory.Instance.get_AniAssetBundleMix .Count > 0)
		{
			// The map is cleared only after the loop, because changing it during foreach would
			// throw.
			foreach(KeyValuePair<string, AssetBundle> _KV in Memory.Instance.get_AniAssetBundleMix)
			{
				Memory.Instance.get_AniAssetBundleMix[_KV.Key].Unload(true);
			}
			Memory.Instance.get_AniAssetBundleMix.Clear();
		}

		// The voice bundles loaded by this class are not kept in this list; LoadVoiceDot unloads
		// each one right after reading it.
		if(Memory.Instance.get_AssetBundle_VoiceDot .Count > 0)
		{
			for(int i = 0; i < Memory.Instance.get_AssetBundle_VoiceDot.Count; i++)
			{
				Memory.Instance.get_AssetBundle_VoiceDot[i].Unload(true);
			}
			Memory.Instance.get_AssetBundle_VoiceDot.Clear();
			Memory.Instance.VoiceDot.Clear();
		}
	}


	void OnDestroy()
	{

		UnLoadAsset();
	}

}
