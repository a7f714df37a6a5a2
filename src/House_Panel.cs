/*
 * Builds the garden screen. It picks which mandrake groups to show, loads their animation bundles
 * and, outside low-quality mode, their voice bundles, then lays out the house buildings and the
 * walking characters. ShowHouse starts a chain of asynchronous bundle loads in which each callback
 * starts the next request, so the loads run one after another: background, then
 * GetLoadSettingData, then each group through LoadGroupAsset and LoadAniGroup, then each voice
 * asset through CheckVoiceHarvestAsset and LoadVoiceDot, and finally SettingBuilding. Loaded
 * bundles are kept in shared Memory.Instance fields so that UnLoadAsset can release them; it runs
 * at the start of each showing and on destroy. The group lists and now_load_group are state that
 * the chain reads and advances, so ShowHouse must run first.
 */
using UnityEngine;
using System.Collections.Generic;
using OwlDataAssetComponent;
using Syderex.CodeExtensions;

public class House_Panel : MonoBehaviour {

    public UIGrid obj_build;
    public GameObject obj_chara;
    public tk2dTiledSprite obj_map;
    public UIWidget obj_drag_area;
    public GameObject obj_Menu;
    public RPGTextMesh lbl_set_house_count;

	string LoadGroupGrade; //グレードアルファベット
	/// <summary>
	/// Sprite collection from the day or night house bundle; SettingBuilding uses it for every
	/// building sprite.
	/// </summary>
	object load_house_col;
	List<string> getGroupList;
	/// <summary>
	/// Parallel to setShowGroupType, so entry i of each list describes the same group; this order
	/// also fixes the load order and the slot used in Asset_ani_group_col.
	/// </summary>
	List<string> setShowGroupList;
	List<string> setShowGroupType;
	/// <summary>
	/// Index of the group being loaded; ShowHouse resets it to 0 and LoadAniGroup advances it after
	/// each bundle arrives.
	/// </summary>
	int now_load_group;
    object[] Asset_ani_group_col;
    List<List<object>> Asset_ani_group_asset_atlas = new List<List<object>>();
    List<List<object>> Asset_ani_group_asset_mat = new List<List<object>>();
    /// <summary>
    /// Animation libraries keyed by group name; SettingBuilding looks characters up here by their
    /// group (normal) or by their anime_asset value (mix).
    /// </summary>
    Dictionary<string, object> Asset_ani_group_clip = new Dictionary<string, object>();
	string getLoadMixMandrakeGroup;

	List<string> load_voice_dot_id; //必要なザワー音声のID別アセット名格納
	/// <summary>
	/// Position in load_voice_dot_id of the bundle currently requested; LoadVoiceDot advances it
	/// even when a bundle comes back null, so the chain always reaches its end.
	/// </summary>
	int load_voice_dot_index;
	int load_voice_dot_count;

	/// <summary>
	/// This initial value only applies until ShowHouse overwrites it from the saved setting.
	/// </summary>
	int limit_load_group = 4; //表示する箱庭に登場するマンドレイクのグループ最大数

    //箱庭表示
    public void ShowHouse()
    {
		// Releases bundles from any earlier showing before new ones are requested; the dictionary
		// is then replaced so that LoadAniGroup's Add calls start from an empty map.
		UnLoadAsset();
        Memory.Instance.get_AniAssetBundle = new Dictionary<string, AssetBundle>();

		/*--クオリティ設定--*/
		Memory.Instance.TownLowQuality = Load.LoadBool("SET_TOWN");
		limit_load_group = Load.LoadInt("HouseGroupCount");
		// Saved values outside 1..4, such as 0 or 7, fall back to 4; low quality then forces a
		// single group.
		if (limit_load_group < 1 || 4 < limit_load_group) {
			limit_load_group = 4;
		}
		if (Memory.Instance.TownLowQuality) {
			limit_load_group = 1;
		}
		/*---------------*/
		
		/*--表示箱庭のマンドレイク読み込み--*/
		PublicManager.m_MainController.ShowLoading();
		now_load_group = 0;
		// InitFocus collects the Focus objects only the first time, while ResetFocus hides them on
		// every showing.
		InitFocus();
		ResetFocus();

        Set_SubMenu();

		// The background bundle is only requested while the shared field is null; otherwise the
		// chain goes straight to group selection. The day branch applies when day_start_time <=
		// server hour < night_start_time, so a start of 6 and a night of 18 give day for hours 6
		// through 17.
		if(Memory.Instance.get_AssetBundle_HouseBG == null){
			//昼夜の判定
			if (OwlStringExtensions.ToInt(msystem.SettingLoad("day_start_time")) <= Memory.Instance.SeverTimeHour  &&  Memory.Instance.SeverTimeHour < OwlStringExtensions.ToInt(msystem.SettingLoad("night_start_time"))) {
                Memory.Instance.MainBGM_Play_ID = (int)BGM_MAIN.HOUSE_NORMAL;
                PublicManager.m_AssetLoader.GetSingleAssetBundle("house_hiru.unity3d", LoadHouseHiru);
			} else {
                Memory.Instance.MainBGM_Play_ID = (int)BGM_MAIN.HOUSE_NIGHT;
                PublicManager.m_AssetLoader.GetSingleAssetBundle("house_yoru.unity3d", LoadHouseYoru);
			}
		}else{
			GetLoadSettingData();
		}
	}

    /// <summary>
    /// Hides each submenu icon whose open setting is "0" and shifts the menu to match. count starts
    /// at 3, drops by one per hidden icon and is clamped at 0, and x = count * -80. With all four
    /// icons shown x is -240, with two hidden it is -80, and with all hidden count reaches -1, is
    /// clamped, and gives 0.
    /// </summary>
    void Set_SubMenu()
    {
        int count = 3;
        if (msystem.SettingLoad("house_submenu_mand_open") == "0")
        {
            obj_Menu.transform.Find("Menu_Icon_1").gameObject.SetActive(false);
            count--;
        }
        if (msystem.SettingLoad("house_submenu_illust_open") == "0")
        {
            obj_Menu.transform.Find("Menu_Icon_2").gameObject.SetActive(false);
            count--;
        }
        if (msystem.SettingLoad("house_submenu_story_open") == "0")
        {
            obj_Menu.transform.Find("Menu_Icon_3").gameObject.SetActive(false);
            count--;
        }
        if (msystem.SettingLoad("house_submenu_mix_open") == "0")
        {
            obj_Menu.transform.Find("Menu_Icon_4").gameObject.SetActive(false);
            count--;
        }
        // Asks the UIGrid to lay out the icons that are still active.
        obj_Menu.GetComponent<UIGrid>().repositionNow = true;
        if (count < 0) count = 0;
        obj_Menu.transform.localPosition = new Vector3(count * -80, 450, -5);
    }

	/// <summary>
	/// Callback for the day bundle. Storing the bundle in Memory.Instance lets UnLoadAsset release
	/// it later. load_house_col must be set before GetLoadSettingData, because the chain ends in
	/// SettingBuilding, which reads it.
	/// </summary>
	void LoadHouseHiru(AssetBundle tmp_AssetBundle){
		load_house_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_house_hiru");
		Memory.Instance.get_AssetBundle_HouseBG = tmp_AssetBundle;
		GetLoadSettingData();
	}

	/// <summary>
	/// Night counterpart of LoadHouseHiru; it differs only in the atlas name.
	/// </summary>
	void LoadHouseYoru(AssetBundle tmp_AssetBundle){
		load_house_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_house_yoru");
		Memory.Instance.get_AssetBundle_HouseBG = tmp_AssetBundle;
		GetLoadSettingData();
	}

	/// <summary>
	/// Chooses the groups to show. Candidates come from the saved HOUSELIST when one exists.
	/// Otherwise they come from rows of the normal table with get "1" whose id the player owns at
	/// least one of, with each group taken once, and in review mode only groups up to
	/// SEED.HALLOWEEN count. The avatar's own group goes first unless its m_type is "2". If there
	/// are fewer candidates than limit_load_group, every new one is added in order; otherwise
	/// distinct random picks are drawn until the list reaches the limit. Example: with limit 4,
	/// candidates A and B and avatar group A, the result is [A, B].
	/// </summary>
	void GetLoadSettingData(){
		//呼び出すグループ格納リストの作成
		string[] setGroupList = Load.LoadStringArray("HOUSELIST");
		getGroupList = new List<string>();
		if (setGroupList == null) {
			//グループリストをDBから作成する
			Dictionary<int, Dictionary<string, string>> allMand = OwlDataAssetManager.Instance.FindData("db_mand_list_normal", "get", "1");
			for (int Count = 0; Count < allMand.Count; Count++) {
				if (Memory.Instance.ReviewMode) {
					if (OwlStringExtensions.ToInt(allMand[Count]["group"]) <= (int)SEED.HALLOWEEN && msystem.GetMandCount((int)GlobalConsts.MandrakeType.MANDRAKE_TYPE_NORMAL, OwlStringExtensions.ToInt(allMand[Count]["id"])) > 0){
						if(!getGroupList.Contains(allMand[Count]["group"])){
							getGroupList.Add(allMand[Count]["group"]);
						}
					}
				} else {
					if (msystem.GetMandCount((int)GlobalConsts.MandrakeType.MANDRAKE_TYPE_NORMAL, OwlStringExtensions.ToInt(allMand[Count]["id"])) > 0){
						if(!getGroupList.Contains(allMand[Count]["group"])){
							getGroupList.Add(allMand[Count]["group"]);
						}
					}
				}
			}
		} else {
			//いつもの読み込みを行う
			foreach(string getGroupName in setGroupList){
				if(!string.IsNullOrEmpty(getGroupName)){
					// Saved names are added as stored, with empty entries dropped and no duplicate
					// check.
					getGroupList.Add(getGroupName);
				}
			}
		}
		//実際に表示するグループリストの作成
		setShowGroupList = new List<string>();
		setShowGroupType = new List<string>();
		//先頭グループを自分の種で固定化させる
		Dictionary<string, string> getAvata = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", Memory.Instance.user_avataid)[0];
		Dictionary<string, string> getMand = msystem.GetMandrakeData(getAvata["m_type"], getAvata["m_id"]);
		//混合獲得体数表示でレアが出てこない時の対款
		if(getAvata["m_type"] != "2"){
			setShowGroupList.Add(getMand["group"]);
			setShowGroupType.Add("normal");
		}
		//被らないグループ格納ループ
		if (getGroupList.Count < limit_load_group) {
			for (int Count = 0; Count < getGroupList.Count; Count++) {
				if (!setShowGroupList.Contains(getGroupList[Count])) {
					setShowGroupList.Add(getGroupList[Count]);
					setShowGroupType.Add("normal");
				}
			}
		} else {
			// Ends only once limit_load_group distinct names are in the list; neither branch grows
			// the list past the limit, so at most four groups are shown.
			while (setShowGroupList.Count < limit_load_group) {
				string random_group_name = getGroupList[Random.Range(0, getGroupList.Count)];
				if (!setShowGroupList.Contains(random_group_name)) {
					setShowGroupList.Add(random_group_name);
					setShowGroupType.Add("normal");
				}
			}
		}
		/*----------------------------*/

		/*-----呼び出せるマンドレイクのグループ格納------*/
		Asset_ani_group_col = new object[setShowGroupList.Count + 1]; //+ 混合種用にひとつ多く
		LoadGroupAsset();
	}
		
	//表示するマンドレイクのアセットを呼ぶ
	void LoadGroupAsset() {
		if (now_load_group < setShowGroupList.Count) {
			PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("ani_group_{0}.unity3d", setShowGroupList[now_load_group]), LoadAniGroup);
		}else{
            if (!Memory.Instance.TownLowQuality)
            {
                LoadVoiceDotAsset();
            }
            else
            {
                SettingBuilding();
            }
		}
	}
	//マンドレイクグループのアセットコード
	void LoadAniGroup(AssetBundle tmp_AssetBundle) {
		Asset_ani_group_col[now_load_group] = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("ani_group_{0}", setShowGroupList[now_load_group]));
        Asset_ani_group_clip[setShowGroupList[now_load_group]] = Memory.LoadAsset<tk2dSpriteAnimation>(tmp_AssetBundle, "clip");
		// The index only runs from 0 to 3 because the show list holds at most four groups.
		// Registering the bundle in get_AniAssetBundle is what lets UnLoadAsset unload it;
		// Dictionary.Add throws if the same group name appears twice.
		switch(now_load_group){
		case 0:Memory.Instance.get_AniAssetBundle.Add(setShowGroupList[now_load_group], tmp_AssetBundle);break;
		case 1:Memory.Instance.get_AniAssetBundle.Add(setShowGroupList[now_load_group], tmp_AssetBundle);break;
		case 2:Memory.Instance.get_AniAssetBundle.Add(setShowGroupList[now_load_group], tmp_AssetBundle);break;
		case 3:Memory.Instance.get_AniAssetBundle.Add(setShowGroupList[now_load_group], tmp_AssetBundle);break;
		}
		now_load_group += 1;
		LoadGroupAsset();
	}

	//箱庭に表示されているマンドレイクに必要なザワー音声だけを抜き出す
	void LoadVoiceDotAsset() {
		Memory.Instance.VoiceDot.Clear();
		load_voice_dot_id = new List<string>();
		load_voice_dot_index = 0;
		load_voice_dot_count = 0;
		for (int Count = 0; Count < setShowGroupList.Count; Count++) {
			//取得している通常種
			Dictionary<int, Dictionary<string, string>> new_data_type_0 = OwlDataAssetManager.Instance.FindData("db_mand_list_normal", "group", setShowGroupList[Count]);
			for (int in_Count = 0; in_Count < new_data_type_0.Count; in_Count++) {
				if (new_data_type_0[in_Count]["get"] != "0") {
					if (!load_voice_dot_id.Contains(new_data_type_0[in_Count]["voice_dot_asset"]) && new_data_type_0[in_Count]["voice_dot_asset"] != "-") {
						load_voice_dot_id.Add(new_data_type_0[in_Count]["voice_dot_asset"]);
					}
				}
			}
			//レア正規種
			Dictionary<int, Dictionary<string, string>> new_data_type_3 = OwlDataAssetManager.Instance.FindData("db_mand_list_rare", "group", setShowGroupList[Count]);
			for (int in_Count = 0; in_Count < new_data_type_3.Count; in_Count++) {
				if (new_data_type_3[in_Count]["get"] != "0") {
					if (!load_voice_dot_id.Contains(new_data_type_3[in_Count]["voice_dot_asset"]) && new_data_type_3[in_Count]["voice_dot_asset"] != "-") {
						load_voice_dot_id.Add(new_data_type_3[in_Count]["voice_dot_asset"]);
					}
				}
			}
		}
		load_voice_dot_count = load_voice_dot_id.Count;

		//リストに格納されている音声アセットを順次呼び出す
		CheckVoiceHarvestAsset();
	}
	/// <summary>
	/// Requests the next voice bundle, or finishes with SettingBuilding once load_voice_dot_index
	/// reaches the count, which happens at once when the list is empty.
	/// </summary>
	void CheckVoiceHarvestAsset() {
		//順次呼び出し
		if (load_voice_dot_index < load_voice_dot_count) {
			PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("{0}.unity3d", load_voice_dot_id[load_voice_dot_index]), LoadVoiceDot);
		}else{
			SettingBuilding();
		}
	}
	/// <summary>
	/// For the bundle just loaded, finds every normal and rare row that uses it with get not "0"
	/// and caches each voice_dot asset once in Memory.Instance.VoiceDot; for a repeated key the
	/// first row wins. A null bundle is skipped, but the index still advances.
	/// </summary>
	void LoadVoiceDot(AssetBundle tmp_AssetBundle) {
		if (tmp_AssetBundle != null) {
			Dictionary<int, Dictionary<string, string>> new_data_type_0 = OwlDataAssetManager.Instance.FindData("db_mand_list_normal", "voice_dot_asset", load_voice_dot_id[load_voice_dot_index]);
			for (int in_Count = 0; in_Count < new_data_type_0.Count; in_Count++) {
				if (new_data_type_0[in_Count]["get"] != "0") {
					//取得済している場合のみ
					if (!Memory.Instance.VoiceDot.ContainsKey(new_data_type_0[in_Count]["voice_dot"])) {
						Memory.Instance.VoiceDot.Add(new_data_type_0[in_Count]["voice_dot"], Memory.LoadAsset(tmp_AssetBundle, new_data_type_0[in_Count]["voice_dot"]));
					}
				}
			}
			Dictionary<int, Dictionary<string, string>> new_data_type_3 = OwlDataAssetManager.Instance.FindData("db_mand_list_rare", "voice_dot_asset", load_voice_dot_id[load_voice_dot_index]);
			for (int in_Count = 0; in_Count < new_data_type_3.Count; in_Count++) {
				if (new_data_type_3[in_Count]["get"] != "0") {
					//取得済している場合のみ
					if (!Memory.Instance.VoiceDot.ContainsKey(new_data_type_3[in_Count]["voice_dot"])) {
						Memory.Instance.VoiceDot.Add(new_data_type_3[in_Count]["voice_dot"], Memory.LoadAsset(tmp_AssetBundle, new_data_type_3[in_Count]["voice_dot"]));
					}
				}
			}
			// Unload(false) frees the bundle while the clips already cached in VoiceDot stay
			// usable.
			tmp_AssetBundle.Unload(false);
		}
		load_voice_dot_index += 1;
		CheckVoiceHarvestAsset();
	}

	//箱庭の建築部とマンドレイクを配置（設定処理）
	public void SettingBuilding() {
		/*---建築物表示設定--*/
        string[] setHouseList = Load.LoadStringArray("HOUSELIST");
        List<Dictionary<string, string>> have_seedlist_v100 = msystem.CreateHaveSeedList(true);
        // Count of all owned seeds, handed to the edit button; housecount_v100 below counts the
        // listed houses instead and is capped at 20.
        int housecount = have_seedlist_v100.Count;

        List<Dictionary<string, string>> setHouseList_v100 = new List<Dictionary<string, string>>();
        if (setHouseList == null)
        {
            setHouseList_v100 = have_seedlist_v100;
        }
        else
        {
            foreach (string house in setHouseList)
            {
                if (!string.IsNullOrEmpty(house))
                {
                    setHouseList_v100.Add(msystem.LoadSeedDataTypeDictionary(house));
                }
            }
        }
        int housecount_v100 = setHouseList_v100.Count;
        if (20 <= housecount_v100)
        {
            housecount_v100 = 20;
        }

		//箱庭サイズを拡大する処理が呼ばれている可能性があるので、更新しておく
		int nextsize1 = (housecount_v100 + 1) * 170 + 100;
        if (nextsize1 < 720) nextsize1 = 720;
		Color setColor = msystem.SetColor(47, 47, 47, 1.0f);
		if (OwlStringExtensions.ToInt(msystem.SettingLoad("day_start_time")) <= Memory.Instance.SeverTimeHour && Memory.Instance.SeverTimeHour < OwlStringExtensions.ToInt(msystem.SettingLoad("night_start_time")))
        {
            Memory.Instance.MainBGM_Play_ID = (int)BGM_MAIN.HOUSE_NORMAL;
            obj_map.SetSprite("house_bg_0");
		}else{
            Memory.Instance.MainBGM_Play_ID = (int)BGM_MAIN.HOUSE_NIGHT;
            obj_map.SetSprite("house_bg_1");
			// At night the buildings are tinted with this color; the day branch keeps the grey set
			// above.
			setColor = msystem.SetColor(253, 255, 133, 1.0f);
		}
		obj_drag_area.width = nextsize1;
		obj_map.dimensions = new Vector2(obj_drag_area.width + 560, 510);
        BoxCollider2D bsize = obj_drag_area.GetComponent<BoxCollider2D>();
        // With an x offset of half the width and a y offset of -576, the collider's box spans x
        // 0..width and y -1152..0 in local space.
        bsize.offset = new Vector2(nextsize1 / 2f, -1 * (1152 / 2));
        bsize.size = new Vector2(nextsize1, 1152);

		// Building children with an index below housecount_v100 show house Count, and the rest are
		// hidden; the EditMenu child is not a building and receives the owned seed count instead.
		for (int Count = 0; Count < obj_build.transform.childCount; Count++) {
			GameObject tmp_go = obj_build.transform.GetChild(Count).gameObject;
			if (tmp_go.name != "EditMenu") {
				tk2dBaseSprite sprite = tmp_go.GetComponent<tk2dBaseSprite>();
				if (Count < housecount_v100) {
                    //房の背景色もここで変更する
                    sprite.GetComponent<House_House>().ViewInfo(setHouseList_v100[Count]["item_id"], setColor);

					// The sprite name is house_<house>_<level>, with the level taken from
					// msystem.GetHouseLevel for that item.
					sprite.SetSprite(load_house_col as tk2dSpriteCollectionData, 
                                     string.Format("house_{0}_{1}", setHouseList_v100[Count]["house"], msystem.GetHouseLevel(setHouseList_v100[Count]["item_id"])));
				}else{
					sprite.gameObject.SetActive(false);
				}
			}else{
				//房建設数登録
				tmp_go.GetComponent<House_HouseEditButton>().have_seed_count = housecount;
			}
		}
		lbl_set_house_count.Text = string.Format(msystem.TextLoad(446), housecount_v100);
		obj_build.repositionNow = true;

		//モデルビルド
		List<int> getChara_2_mandrake_type = new List<int>();
		List<string> getChara_2_mandrake_id = new List<string>();
		List<string> getGroup = new List<string>();
		for (int Count = 0; Count < setShowGroupList.Count; Count++) {
			if (setShowGroupType[Count] == "normal") {
				Dictionary<int, Dictionary<string, string>> all_normal_list = msystem.LoadSeedDataTypeDictionaryAllLows(setShowGroupList[Count]);
                //update v3.0
                for (int index = 1; index <= 3; index++)
                {
                    if (all_normal_list[0] [ string.Format("mid_{0}", index)] != "0" && msystem.GetMandCount((int)GlobalConsts.MandrakeType.MANDRAKE_TYPE_NORMAL,
                                                                                   OwlStringExtensions.ToInt(all_normal_list[0][ string.Format("mid_{0}", index)])) > 0 
                        && !getChara_2_mandrake_id.Contains(all_normal_list[0][ string.Format("mid_{0}", index)]))
                    {
                            getChara_2_mandrake_id.Add(all_normal_list[0][string.Format("mid_{0}", index)]);
                            getChara_2_mandrake_type.Add((int)GlobalConsts.MandrakeType.MANDRAKE_TYPE_NORMAL);
                            getGroup.Add(setShowGroupList[Count]);
                        }
                }
			}else if(setShowGroupType[Count] == "mix"){
				// Mix entries need getLoadMixMandrakeGroup to be set; then every owned mix
				// mandrake from the rows with that anime_asset is added.
				if(getLoadMixMandrakeGroup != null){
					Dictionary<int, Dictionary<string, string>> all_mix_list = OwlDataAssetManager.Instance.FindData("db_mand_list_mix", "anime_asset", getLoadMixMandrakeGroup);
					for(int Count2 = 0; Count2 < all_mix_list.Count; Count2++){
						if(msystem.GetMandCount((int)GlobalConsts.MandrakeType.MANDRAKE_TYPE_MIX, OwlStringExtensions.ToInt(all_mix_list[Count2]["id"])) > 0){
							getChara_2_mandrake_id.Add(all_mix_list[Count2]["id"]);
							getChara_2_mandrake_type.Add((int)GlobalConsts.MandrakeType.MANDRAKE_TYPE_MIX);
							getGroup.Add("0");
						}
					}
				}
			}
		}
		
		//キャラを箱庭に表示
		for(int Count = 0; Count < obj_chara.transform.childCount; Count++){
			GameObject tmp_chara = obj_chara.transform.GetChild(Count).gameObject;
			if(Count < getChara_2_mandrake_id.Count){
				tmp_chara.transform.localPosition = new Vector3(((nextsize1 - 80f) / getChara_2_mandrake_id.Count) * Count, tmp_chara.transform.localPosition.y, tmp_chara.transform.localPosition.z);
				tmp_chara.GetComponent<House_Chara>().house_size = nextsize1 - 80;
				tmp_chara.GetComponent<House_Chara>().mandrake_type = getChara_2_mandrake_type[Count];
				tmp_chara.GetComponent<House_Chara>().mandrake_id = getChara_2_mandrake_id[Count];
				Dictionary<string, string> data = msystem.GetMandrakeData(getChara_2_mandrake_type[Count].ToString(), getChara_2_mandrake_id[Count]);
				if(getChara_2_mandrake_type[Count] == (int)GlobalConsts.MandrakeType.MANDRAKE_TYPE_NORMAL){
					// The FSM gets the library name and three clip names built from anime_clip:
					// suffix _1 for stop, _2 for move and _3 for touch. Normal types use the group
					// name and mix types the anime_asset value.
					tmp_chara.GetComponent<tk2dSpriteAnimator>().Library = Asset_ani_group_clip[getGroup[Count]] as tk2dSpriteAnimation;
					tmp_chara.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmString("ani_lib").Value = string.Format("ani_group_{0}", getGroup[Count]);
					tmp_chara.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmString("ani_stop").Value = string.Format("{0}_1", data["anime_clip"]);
					tmp_chara.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmString("ani_move").Value = string.Format("{0}_2", data["anime_clip"]);
					tmp_chara.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmString("ani_touch").Value = string.Format("{0}_3", data["anime_clip"]);
				}else if(getChara_2_mandrake_type[Count] == (int)GlobalConsts.MandrakeType.MANDRAKE_TYPE_MIX){
					tmp_chara.GetComponent<tk2dSpriteAnimator>().Library = Asset_ani_group_clip[data["anime_asset"]] as tk2dSpriteAnimation;
					tmp_chara.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmString("ani_lib").Value = string.Format("{0}", data["anime_asset"]);
					tmp_chara.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmString("ani_stop").Value = string.Format("{0}_1", data["anime_clip"]);
					tmp_chara.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmString("ani_move").Value = string.Format("{0}_2", data["anime_clip"]);
					tmp_chara.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmString("ani_touch").Value = string.Format("{0}_3", data["anime_clip"]);
				}
				// This key matches the keys that LoadVoiceDot caches in Memory.Instance.VoiceDot.
				tmp_chara.GetComponent<House_Chara>().mandrake_voice = data["voice_dot"];
                tmp_chara.GetComponent<House_Chara>().PlayAction();
			}else{
				tmp_chara.SetActive(false);
			}
		}
		// show_win fires on this object's FSM only after every slot and character has been set.
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");

		PublicManager.m_MainController.CloseLoading();
	}

	/*---メニュータッチ滴---*/
	public void TouchedMenu(GameObject arg_Btn) {
		PublicManager.m_SoundController.PlaySE_ID(2);
		switch (arg_Btn.name) {
		case "Menu_Icon_1":
            PublicControl.m_SceneControl.Open_CollectionBook_Mand("1", null, null); //マンドレイク図鑑
			break;
		case "Menu_Icon_2":
            PublicControl.m_SceneControl.Open_CollectionBook_Illust(null, null);
			break;
		case "Menu_Icon_3":
            PublicControl.m_SceneControl.Open_CollectionBook_Story("0" /*通常種:固定*/);
			break;
		case "Menu_Icon_4":
            PublicControl.m_SceneControl.Open_House_Mix();
			break;
		}
	}

	/*---房編集---*/
	//強化時のフォーカスメソッド用
	List<GameObject> HouseFocus = new List<GameObject>();
	/// <summary>
	/// Its loop runs only while HouseFocus is empty, so repeated ShowHouse calls add no duplicates.
	/// Every non-EditMenu child of obj_build needs a child named Focus.
	/// </summary>
	void InitFocus(){
		if(HouseFocus.Count > 0){
			return;
		}
		for(int in_house_count = 0; in_house_count < obj_build.transform.childCount; in_house_count++){
			GameObject get_house = obj_build.transform.GetChild(in_house_count).gameObject;
			if(get_house.name != "EditMenu"){
				HouseFocus.Add(get_house.transform.Find("Focus").gameObject);
			}
		}
	}

	public void ResetFocus(){
		for(int in_house_count = 0; in_house_count < HouseFocus.Count; in_house_count++){
			HouseFocus[in_house_count].SetActive(false);
		}
	}

	/*---アセットアンロード処理---*/
	public void UnLoadAsset(){
		Memory.Instance.VoiceDot.Clear();
		/*アセットのアンロード処理*/
		if(Memory.Instance.get_AssetBundle_HouseBG != null){
			Memory.Instance.get_AssetBundle_HouseBG.Unload(true);
		}
		for(int Count = 0; Count < obj_chara.transform.childCount; Count++){
			if(obj_chara.activeSelf == false){
				break;
			}
			obj_chara.transform.GetChild(Count).GetComponent<House_Chara>().StopAction();
		}
		//Dictionary方式
		if(Memory.Instance.get_AniAssetBundle.Count > 0){
			foreach(KeyValuePair<string, AssetBundle> item in Memory.Instance.get_AniAssetBundle){
				Memory.Instance.get_AniAssetBundle[item.Key].Unload(true);
			}
			Memory.Instance.get_AniAssetBundle.Clear();
		}
		//ザワー音声のunload
		if(Memory.Instance.get_AssetBundle_VoiceDot.Count > 0){
			for(int child_voice_count = 0; child_voice_count < Memory.Instance.get_AssetBundle_VoiceDot.Count; child_voice_count++){
				Memory.Instance.get_AssetBundle_VoiceDot[child_voice_count].Unload(true);
			}
			Memory.Instance.get_AssetBundle_VoiceDot.Clear();
			Memory.Instance.VoiceDot.Clear();
		}
	}

	/*---破棄だめ絶対だよ---*/
	void OnDestroy(){
        // Releases the bundles when the panel is destroyed, even if ShowHouse is never called
        // again.
        UnLoadAsset();
	}
}
