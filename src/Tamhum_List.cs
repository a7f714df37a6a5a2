/*
 * Builds the list window for one exploration area and starts an exploration from it. ShowWindow
 * filters the area's rows from db_tamhum_list, flags each kept row with a "JoGun" value, and fills
 * sort_DB with available rows first and locked event rows after. It then loads the mandrake icon
 * bundles one group at a time through a callback chain: LoadMandrakeIconGroup, LoadMandrakeIcon,
 * CheckLoadMixIcon, and finally SetListDB, which fills the slots and shows the window. StartTamhum
 * checks the price against the user's balance and then either opens friend selection, which
 * answers through SetFriendList, or sends the start request at once. Both request paths end in
 * TamhumStartResult or Fail_Connect.
 */
using UnityEngine;
using System.Collections.Generic;
using Syderex.CodeExtensions;

public class Tamhum_List : MonoBehaviour {

	public GameObject List_Grid;
	public RPGTextMesh Label_AreaTitle;
	public RPGTextMesh Label_AreaCount;
	public UIGrid grid_List;
	/// <summary>
	/// Used only when sort_DB has more rows than grid_List has child slots; see SetListDB.
	/// </summary>
	public UIWrapContent wrap_List;
	/// <summary>
	/// Seconds until arrival. The request builders set it, and TamhumStartResult reads it for the
	/// local push.
	/// </summary>
	private int push_time;
	private string area_id;
	/// <summary>
	/// Rows that passed CheckJoGun. They are shown first and counted as available in the area count
	/// label.
	/// </summary>
	private List<Dictionary<string, string>> set_trueDB;
	/// <summary>
	/// Failing rows kept only outside the exploration area and only for event rows. They are
	/// appended after the available rows.
	/// </summary>
	private List<Dictionary<string, string>> set_falseDB;
	/// <summary>
	/// Area rows read by key i for i from 0 to Count-1, so the keys are treated as positions.
	/// </summary>
	private Dictionary<int,Dictionary<string, string>> get_list;
	/// <summary>
	/// Display order: every set_trueDB row, then every set_falseDB row. Slot index i shows
	/// sort_DB[i].
	/// </summary>
	private List<Dictionary<string, string>> sort_DB;
	/// <summary>
	/// Row picked in StartTamhum. The condition checks and both request builders share it, and its
	/// "time" entry holds the badge-reduced minutes.
	/// </summary>
	private Dictionary<string, string> m_db_SelectedExploringSlot;
	
	/// <summary>
	/// Distinct icon group names to load, in first-seen order. "mix" is never added because it has
	/// its own bundle.
	/// </summary>
	private List<string> LoadMandGroupList = new List<string>();
	/// <summary>
	/// One sprite collection per group, filled by LoadMandrakeIcon. SlotUpdateHandler reads it
	/// through each row's "go_mand_group" entry.
	/// </summary>
	private Dictionary<string, tk2dSpriteCollectionData> LoadMandGroupCol = new Dictionary<string, tk2dSpriteCollectionData>();
	/// <summary>
	/// Set when an available avatar row has m_type "2"; CheckLoadMixIcon then loads the mix bundle.
	/// </summary>
	private bool load_mix_check;
	/// <summary>
	/// Position in LoadMandGroupList of the bundle being loaded. It is advanced after each load.
	/// </summary>
	private int load_group_index;
	private int load_group_count;
	
	/// <summary>
	/// Loaded from the icon_mix bundle and used only for avatar rows whose m_type is "2".
	/// </summary>
	private tk2dSpriteCollectionData LoadMixIconCol;
	
	/// <summary>
	/// Cached in ShowWindow. They tint the time and price labels in every slot.
	/// </summary>
	private bool IsTamhumTimeReduceSkill = false;
	private bool IsTamhumPriceSkill = false;

	private void Awake () {
	
		// Both layout components start disabled. SetListDB enables wrap_List only when the list
		// outgrows the pre-built slots.
		wrap_List.enabled = false;
		grid_List.enabled = false;

		
	}
	
	/// <summary>
	/// Also called after an empty list and after a successful start, so the window closes through
	/// the PlayMaker "close_win" event.
	/// </summary>
	public void CloseWin(){
		
		PublicManager.m_SoundController.PlaySE_ID(1);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
		
	}
	
	public void ResetBackbutton(){
	
		Memory.Instance.BackButton = false;
		
	}
	
	/// <summary>
	/// The loading indicator shown here stays up until SetListDB or the empty-list branch closes
	/// it.
	/// </summary>
	public void ShowWindow(string a_area_id){
		PublicManager.m_MainController.ShowLoading();
		
		area_id = a_area_id;
		
		sort_DB = new List<Dictionary<string, string>>();
		set_trueDB = new List<Dictionary<string, string>>();
		set_falseDB = new List<Dictionary<string, string>>();
		
		get_list = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tamhum_list", "area_id", area_id);
		
		IsTamhumTimeReduceSkill = Equip_Skill.IsTamhumTimeReduceType ();
		IsTamhumPriceSkill = Equip_Skill.IsTamhumPriceSkill ();
		
		Label_AreaTitle.Text = OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDataById("db_tamhum_map", "area_name", area_id);
		
		// Keys of rows to drop. In the exploration area these are rows the current event does not
		// enable. Elsewhere they are non-repeatable rows (limit "0") already completed at least
		// once.
		List<int> def_id = new List<int>();
		for(int i = 0; i < get_list.Count; i++){
			
			int list_id = get_list[i]["id"].ToInt();
			
			// 지역이 탐색일 경우
			if( area_id.ToInt () == msystem.AREA_ID_EXPLORATION )
			{
				// 이벤트 중 사용할 수 있을 때만
				if( PublicManager.m_EventManager.IsItEnabledExploration( list_id ) )
				{
					
				}
				else
				{
					def_id.Add(i);
				}
			}
			else
			{
				// 반복탐색이 아니면서
				if( get_list[i]["limit"] == "0" )
				{
					if ( msystem.LoadTamhumData( list_id ) > 0 )
					{
						// 한번이라도 성공한적이 있다.
						def_id.Add(i);
					}
				}
			}
			
		}
		
		// Removal is deferred because removing inside the first loop would shrink get_list.Count
		// and end that loop before the higher keys were checked.
		for(int i = 0; i < def_id.Count; i++){
			
			get_list.Remove(def_id[i]);
		
		}
		
		// Only rows with get "1" are kept. A row passing CheckJoGun is flagged "true". A failing
		// row is flagged "false" only when it is an event row outside the exploration area, and
		// every other failing row is dropped.
		foreach(KeyValuePair<int,Dictionary<string, string>> a_list in get_list){
			if( a_list.Value["get"] == "1" ){
				
				if( msystem.CheckJoGun( a_list.Value)){
					a_list.Value.Add("JoGun", "true");
					set_trueDB.Add(a_list.Value);
				}else{
					if( area_id.ToInt () == msystem.AREA_ID_EXPLORATION )
					{
						// 이벤트 탭에선 실패한 항목 필요 없음
					}
					else if(a_list.Value["event"] == "1" ){
						a_list.Value.Add("JoGun", "false");
						set_falseDB.Add(a_list.Value);
					}
				}
				
			}
		}
		
		// For each available row, find the icon group that holds its mandrake sprite so the bundle
		// is loaded before slots are drawn. Avatar rows use the group of the user's avatar icon,
		// except m_type "2", which uses the mix atlas and gets no "go_mand_group" entry.
		if(set_trueDB.Count > 0){
			for(int i = 0; i < set_trueDB.Count; i ++){
				sort_DB.Add(set_trueDB[i]);
				
				string get_group = null;
				if( sort_DB[i]["go_mand_id"] == "avata" )
				{
					// 아바타가 만드라고 태우기입니당 
					Dictionary<string, string> avata_data = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", Memory.Instance.user_avataid)[0];
					
					if( avata_data["m_type"] == "2" )
					{
						get_group = "mix";
						load_mix_check = true;
					}
					else
					{
						Dictionary<string, string> avata_mand_data = msystem.GetMandrakeData( avata_data["m_type"], avata_data["m_id"] );
						get_group = avata_mand_data["group"];
						sort_DB[i].Add("go_mand_group",get_group);
					}
				}
				else
				{
					// Non-avatar rows are looked up as type "0" mandrakes by go_mand_id.
					Dictionary<string, string> go_mand_data = msystem.GetMandrakeData("0", sort_DB[i]["go_mand_id"]);
					get_group = go_mand_data["group"];
					sort_DB[i].Add("go_mand_group",get_group);
				}
				
				// 로드리스트에 들어있지 않다면 추가
				if( get_group != "mix" && !LoadMandGroupList.Contains( get_group ) )
				{
					LoadMandGroupList.Add(get_group);
				}
			}
		}
		
		// Fixed before loading starts. LoadMandrakeIconGroup stops when load_group_index reaches
		// it.
		load_group_count = LoadMandGroupList.Count;
		
		if(set_falseDB.Count > 0){
			for(int i = 0; i < set_falseDB.Count; i ++){
				sort_DB.Add(set_falseDB[i]);
			}
		}
		
		// Nothing to show, so close the loading indicator, alert, and close the window without
		// loading any icons.
		if( sort_DB.Count <= 0 )
		{
			
			PublicManager.m_MainController.CloseLoading();
			
			PublicManager.m_MainController.Alert( msystem.TextLoad(478), msystem.TextLoad(3), 0, string.Empty );
			
			CloseWin();
			return;
		}
		
		// Receives the available count and the total; for example, 3 available rows plus 2 locked
		// event rows give the arguments 3 and 5.
		Label_AreaCount.Text =  string.Format(msystem.TextLoad(221), set_trueDB.Count, sort_DB.Count);
		
		// Starts the asynchronous load chain. The window appears only when SetListDB runs at its
		// end.
		LoadMandrakeIconGroup();
		
	}
	
	/// <summary>
	/// Loads one group bundle per call, and LoadMandrakeIcon calls back here after each, so the
	/// bundles load one after another. With groups A and B it fetches icon_mand_groupA.unity3d,
	/// then icon_mand_groupB.unity3d, then moves on to CheckLoadMixIcon.
	/// </summary>
	private void LoadMandrakeIconGroup()
	{
		if( load_group_index < load_group_count && LoadMandGroupList.Count > 0)
		{
			string get_pack = "icon_mand_group" + LoadMandGroupList[load_group_index] + ".unity3d";
			
			PublicManager.m_AssetLoader.GetSingleAssetBundle(get_pack,new AssetBundleLoader.dlg_LoadAB(LoadMandrakeIcon));
		}
		else
		{
			CheckLoadMixIcon();
		}
		
	}
	
	/// <summary>
	/// Takes the atlas named after the same group, then unloads the bundle with false so the loaded
	/// collection stays usable, advances the index and continues the chain.
	/// </summary>
	private void LoadMandrakeIcon(AssetBundle tmp_AssetBundle)
	{
		string get_atlas = "atlas_icon_mand_group" + LoadMandGroupList[load_group_index];
		
		LoadMandGroupCol.Add(LoadMandGroupList[load_group_index], Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, get_atlas));
		
		tmp_AssetBundle.Unload(false);
		load_group_index++;
		
		LoadMandrakeIconGroup();
	}
	
	/// <summary>
	/// Loads the mix atlas only if an avatar row needed it; either way the chain ends in SetListDB.
	/// </summary>
	private void CheckLoadMixIcon(){
		if(load_mix_check)
		{
			PublicManager.m_AssetLoader.GetSingleAssetBundle("icon_mix.unity3d",new AssetBundleLoader.dlg_LoadAB(GetAssetBundleIconMix));
		}
		else
		{
			SetListDB();
		}
	}

	private void GetAssetBundleIconMix(AssetBundle tmp_AssetBundle){

		LoadMixIconCol = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_mix");
		
		tmp_AssetBundle.Unload(false);
		
		SetListDB();
		
	}
	
	
	/// <summary>
	/// If the pre-built grid children are enough, the first sort_DB.Count children are filled and
	/// the rest destroyed. For example, 5 children and 3 rows fill children 0 to 2 and destroy 3
	/// and 4. Otherwise the wrap content recycles children and fills them on demand through
	/// InitSlotUpdateSlot.
	/// </summary>
	private void SetListDB(){
		PublicManager.m_MainController.CloseLoading();
		
		if( sort_DB.Count <= grid_List.transform.childCount )
		{
			for( int i = 0; i < grid_List.transform.childCount; i ++ )
			{
				if( i < sort_DB.Count )
				{
					SlotUpdateHandler(grid_List.transform.GetChild(i).gameObject, i);
				}
				else
				{
					Destroy(grid_List.transform.GetChild(i).gameObject);
				}
			}
			
			grid_List.repositionNow = true;
		}
		else
		{
			wrap_List.enabled = true;
			// With 10 rows this gives minIndex -9. InitSlotUpdateSlot negates realindex to reach
			// sort_DB rows 0 to 9.
			wrap_List.minIndex = -(sort_DB.Count -1);
			wrap_List.onInitializeItem = InitSlotUpdateSlot;
		}
		
		// Sent only after the slots have been filled or the wrap content has been set up.
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}
	
	private void InitSlotUpdateSlot(GameObject get_list, int wrapindex, int realindex)
	{
		// A realindex of 0, -1 or -2 maps to sort_DB row 0, 1 or 2.
		int i = -realindex;
    	SlotUpdateHandler(get_list, i);
		
	}
	
	/// <summary>
	/// Fills one slot from sort_DB[i]. It passes JoGun and id to Tamhum_Slot, sets the texts, then
	/// the mandrake sprite and colors by availability, then the time and price fields. Child
	/// objects are found by name, so the slot prefab must keep these names.
	/// </summary>
	private void SlotUpdateHandler(GameObject obj_list, int i){
		
		obj_list.GetComponent<Tamhum_Slot>().list_check = sort_DB[i]["JoGun"];
		obj_list.GetComponent<Tamhum_Slot>().list_id = sort_DB[i]["id"];
		
		obj_list.transform.Find("Label_title").GetComponent<RPGTextMesh>().Text = sort_DB[i]["name"];
		
		// Row text stores line breaks as the two characters "/n", which are replaced with the
		// platform newline.
		obj_list.transform.Find("Label_reward").GetComponent<RPGTextMesh>().Text = sort_DB[i]["reward_text"].Replace("/n", System.Environment.NewLine);
		
		if( sort_DB[i]["go_mand_id"] == "avata" )
		{
			// Avatar rows put the user's URL-unescaped nickname into the localized sentence.
			obj_list.transform.Find("Label_text").GetComponent<RPGTextMesh>().Text = string.Format( msystem.TextLoad(267), WWW.UnEscapeURL(Memory.Instance.user_nick));
		}
		else
		{
			
			Dictionary<string, string> get_mand_data = msystem.GetMandrakeData("0", sort_DB[i]["go_mand_id"]);
			string get_title = get_mand_data["character_title"] + " "+ get_mand_data["character_name"];
			obj_list.transform.Find("Label_text").GetComponent<RPGTextMesh>().Text = string.Format( msystem.TextLoad(267), get_title);
		}
		
		
		tk2dBaseSprite isMan = obj_list.transform.Find("Sprite_Mandrake").GetComponent<tk2dBaseSprite>();
		GameObject btn_start = obj_list.transform.Find("Button_Start").gameObject;
		
		// Available rows use the atlases prepared during loading, and the lookup relies on the
		// "go_mand_group" entry that ShowWindow adds. Locked rows use the shared lock sprite
		// instead.
		if(sort_DB[i]["JoGun"] == "true"){
			
			if( sort_DB[i]["go_mand_id"] == "avata" )
			{
				Dictionary<string, string> avata_data = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", Memory.Instance.user_avataid)[0];
				
				
				// 아바타가 만드라고 태우기입니당 
				if( avata_data["m_type"] == "2" )
				{
					isMan.SetSprite(LoadMixIconCol, msystem.LoadMandrakeSpriteName(avata_data["m_type"].ToInt(), avata_data["m_id"].ToInt()));
				}
				else
				{
					isMan.SetSprite(LoadMandGroupCol[sort_DB[i]["go_mand_group"]], msystem.LoadMandrakeSpriteName(avata_data["m_type"].ToInt(), avata_data["m_id"].ToInt()));
				}
			}
			else
			{
				isMan.SetSprite(LoadMandGroupCol[sort_DB[i]["go_mand_group"]], msystem.LoadMandrakeSpriteName(0, sort_DB[i]["go_mand_id"].ToInt()));
			}
			
			btn_start.transform.Find("Label").GetComponent<RPGTextMesh>().Text = msystem.TextLoad(219);
			obj_list.transform.Find("Condition_Frame").GetComponent<tk2dBaseSprite>().color = msystem.SetColor(231,144,156,1.0f);
			obj_list.transform.Find("Sprite_BG").GetComponent<tk2dBaseSprite>().color = msystem.SetColor(255,214,221,1.0f);
		}else{
			
			isMan.SetSprite(Memory.Instance.Asset_icon_mand_asset_col,"mandrake_lock" );
			
			btn_start.transform.Find("Label").GetComponent<RPGTextMesh>().Text = msystem.TextLoad(220);
			obj_list.transform.Find("Condition_Frame").GetComponent<tk2dBaseSprite>().color = msystem.SetColor(144,144,144,1.0f);
			obj_list.transform.Find("Sprite_BG").GetComponent<tk2dBaseSprite>().color = msystem.SetColor(201,201,201,1.0f);
		}
		
		GameObject condition_frame_tr = obj_list.transform.Find("Condition_Frame").gameObject;
		
		tk2dBaseSprite UI_time = condition_frame_tr.transform.Find("Icon_time").GetComponent<tk2dBaseSprite>();
		tk2dTextMesh Label_time = condition_frame_tr.transform.Find("Label_time").GetComponent<tk2dTextMesh>();
		int GetTime = sort_DB[i]["time"].ToInt();
		// The badge reduces the duration first. Above 60 it is shown in hours rounded up,
		// otherwise in minutes; for example, 61 shows 2 with the hour icon, and 60 shows 60 with
		// the minute icon.
		GetTime = Equip_Skill.GetTamhumTimeReduceFromBadgeItem (GetTime, Memory.Instance.user_Equip_slot_1_badge);

		if( GetTime > 60 ){
			int GetH = Mathf.CeilToInt( GetTime / 60f);
			Label_time.text = GetH.ToString();
			UI_time.SetSprite("UI_time_h");
		}else{
			Label_time.text = GetTime.ToString();
			UI_time.SetSprite("UI_time_m");
		}
		
		Label_time.color = (IsTamhumTimeReduceSkill) ? msystem.SetColor(151,255,143,1.0f) : Color.white;
		
		condition_frame_tr.transform.Find("Label_friend").GetComponent<tk2dTextMesh>().text = sort_DB[i]["friend"];
		
		tk2dBaseSprite Icon_price = condition_frame_tr.transform.Find("Icon_price").GetComponent<tk2dBaseSprite>();
		Icon_price.SetSprite(msystem.GetIconFromPriceType( sort_DB[i]["start_price_type"] ));
		
		
		
		tk2dTextMesh Label_price = condition_frame_tr.transform.Find("Label_price").GetComponent<tk2dTextMesh>();
		
		// Makes the same GetTamhumPrice call as HaveIProperCondition and the request builders.
		Label_price.text = Equip_Skill.GetTamhumPrice(sort_DB[i]["start_price_type"], sort_DB[i]["start_price"].ToInt(), Memory.Instance.user_Equip_slot_1_badge).ToString();
		Label_price.color = (IsTamhumPriceSkill) ? msystem.SetColor(151,255,143,1.0f) : Color.white;
		
	}
	
	/// <summary>
	/// Shared failure handler for both HTTP requests and for a non-zero start result.
	/// </summary>
	private void Fail_Connect(int result, string message) {
		
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
	}
	
	/// <summary>
	/// Reached by name from the selection opened in SelectFriendToTripTogether. An empty choice
	/// falls back to the request without friends.
	/// </summary>
	private void SetFriendList(List<Dictionary<string, string>> GetList)
	{
		
		if( GetList.Count == 0 )
		{
			StartExploreNoneFriend();
		}
		else
		{
			StartExplore(GetList);
		}
	}
	
	/// <summary>
	/// On result 0 it schedules the local push from push_time, removes the used event, deducts the
	/// reported money and star amounts, refreshes the top menu, confirms, reopens Tamhum_Main's
	/// window and closes this one. Tamhum_Main is found by its clone object name.
	/// </summary>
	private void TamhumStartResult(RequestStartExploreResult result){
		if (result.result == 0) {
			// 로컬 푸시 설정
			PushNotification_Manager.SetLocalPush (ClientConsts.PushType.TAMHUM, msystem.TextLoad(294), msystem.TextLoad(295), push_time);
			PublicManager.m_EventManager.RemoveEvent(EventManager.TYPE.Explore, result.event_key);
			
			PublicManager.m_MainController.CloseLoading();		
			msystem.ChangeUserData(1, result.use_money, false);
			msystem.ChangeUserData(2, result.use_star, false);
			GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
			PublicManager.m_MainController.MsgBox(msystem.TextLoad(235), msystem.TextLoad(3), 0 ,  string.Empty);
			GameObject.Find("Tamhum_Main(Clone)").GetComponent<Tamhum_Main>().ShowWindow();
			CloseWin();
		}
		else 
		{
			Fail_Connect(0, "error");
		}
	}
	
	/// <summary>
	/// First overwrites "time" in the passed row with the badge-reduced minutes, so friend
	/// selection and the arrival time both use the reduced value. Without enough balance the shop
	/// opens. Otherwise rows that allow friends open friend selection, and the rest start at once.
	/// </summary>
	public void StartTamhum(Dictionary<string, string> getDB)
	{
		m_db_SelectedExploringSlot = getDB;
		
		m_db_SelectedExploringSlot["time"] = Equip_Skill.GetTamhumTimeReduceFromBadgeItem (m_db_SelectedExploringSlot["time"].ToInt (), Memory.Instance.user_Equip_slot_1_badge).ToString ();

		string group_id;
		
		group_id = GetGroupID();
		
		if(HaveIProperCondition()){
			if(CanIExploreWithMyFriends()){
				
				SelectFriendToTripTogether (group_id);
				
				
			}else{
				
				StartExploreNoneFriend();
				
			}
		}else{
			GoToShopFirst();
		}
	}
	
	/// <summary>
	/// Sends every friend field as "0". The arrival time is the row's minutes minus the avatar
	/// reduction, floored at 0 and sent in seconds; for example, 90 minutes and a reduction of 10
	/// give 4800.
	/// </summary>
	private void StartExploreNoneFriend()
	{
		PublicManager.m_MainController.ShowLoading();
		string Server_URL = Memory.Instance.serverUrl + "/ajax_StartExplore.aspx";
		Dictionary<string, string> dic = new Dictionary<string, string>();
		
		dic.Add("user_key", Memory.Instance.userkey);
		dic.Add("uuid", Memory.Instance.uuid);
		dic.Add("explore_id",m_db_SelectedExploringSlot["id"]);
		int get_price = Equip_Skill.GetTamhumPrice(m_db_SelectedExploringSlot["start_price_type"], m_db_SelectedExploringSlot["start_price"].ToInt(), Memory.Instance.user_Equip_slot_1_badge);
		// Price type "1" is sent as money, and any other type as stars.
		if(m_db_SelectedExploringSlot["start_price_type"] == "1")
		{
			dic.Add("use_money",get_price.ToString());
			dic.Add("use_star","0");
		}
		else
		{
			dic.Add("use_money","0");
			dic.Add("use_star",get_price.ToString());
		}
		dic.Add("is_unlimited_type",m_db_SelectedExploringSlot["limit"]);
		// Rows without a reward ("-") send zeros for all three reward fields.
		if(m_db_SelectedExploringSlot["reward_type"] == "-")
		{
			dic.Add("reward_item_type","0");
			dic.Add("reward_item_id","0");
			dic.Add("reward_item_count","0");
		}
		else
		{
			dic.Add("reward_item_type",m_db_SelectedExploringSlot["reward_type"]);
			dic.Add("reward_item_id",m_db_SelectedExploringSlot["reward_id"]);
			dic.Add("reward_item_count",m_db_SelectedExploringSlot["reward_count"]);
		}
		
		int regArriveTime = m_db_SelectedExploringSlot["time"].ToInt() - msystem.GetMyAvataTamhumReduce();
		if (regArriveTime < 0) { regArriveTime = 0; }
		
		// 로컬 푸시에 쓸 시간
		push_time = regArriveTime * 60;
		dic.Add("explore_deltatime_second", (regArriveTime * 60).ToString());
		
		dic.Add("user_key_friend_1","0");
		dic.Add("user_avata_friend_1","0"); 
		dic.Add("user_key_friend_2","0");
		dic.Add("user_avata_friend_2","0");
		dic.Add("user_key_friend_3","0");
		dic.Add("user_avata_friend_3","0");
		dic.Add("user_key_friend_4","0");
		dic.Add("user_avata_friend_4","0");
		dic.Add("user_key_none_friend","0");
		dic.Add("user_avata_none_friend","0");
		

		// An event key is sent only when the current event enables this exploration.
		if ( PublicManager.m_EventManager.IsItEnabledExploration( m_db_SelectedExploringSlot["id"].ToInt() ) )
		{
			dic.Add("event_key", PublicManager.m_EventManager.GetEventKey_Explore( m_db_SelectedExploringSlot["id"].ToInt() ).ToString());
		}
		else
		{
			dic.Add("event_key", "0");
		}
		
		PublicManager.m_HttpRequester.Request_For_Structured<RequestStartExploreResult>(Server_URL, dic, TamhumStartResult, Fail_Connect);
		
	}
	
	
	/// <summary>
	/// Builds the same request as StartExploreNoneFriend, but fills the four friend fields and the
	/// none_friend fields from the selection.
	/// </summary>
	private void StartExplore(List<Dictionary<string, string>> GetList)
	{
		PublicManager.m_MainController.ShowLoading();
		string Server_URL = Memory.Instance.serverUrl + "/ajax_StartExplore.aspx";
		Dictionary<string, string> dic = new Dictionary<string, string>();
		
		dic.Add("user_key", Memory.Instance.userkey);
		dic.Add("uuid", Memory.Instance.uuid);
		dic.Add("explore_id",m_db_SelectedExploringSlot["id"]);
		
		int get_price = Equip_Skill.GetTamhumPrice(m_db_SelectedExploringSlot["start_price_type"], m_db_SelectedExploringSlot["start_price"].ToInt(), Memory.Instance.user_Equip_slot_1_badge);
		
		if(m_db_SelectedExploringSlot["start_price_type"] == "1")
		{
			dic.Add("use_money",get_price.ToString());
			dic.Add("use_star","0");
		}
		else
		{
			dic.Add("use_money","0");
			dic.Add("use_star",get_price.ToString());
		}
		dic.Add("is_unlimited_type",m_db_SelectedExploringSlot["limit"]);
		
		
		// 리스트중 선택된 것들을 다시 뽑아내자!!
		List<Dictionary<string, string>> refineList = new List<Dictionary<string, string>>();
		string get_user_key = "0";
		string get_avata_id = "0";
		int reduce_amount = msystem.GetMyAvataTamhumReduce();
			
		// Always yields exactly four entries: selected friends in order, blank entries for missing
		// positions, and a blank in place of each recommended ("choochun" "1") entry. A
		// recommended entry's key and avatar go to the none_friend fields instead, and the last
		// one wins if several are recommended. Entries past the fourth are ignored.
		for(int i = 0 ; i < 4 ; ++ i)
		{
			Dictionary<string, string> oneDic = new Dictionary<string, string>();
			oneDic.Add("friend_key","0");
			oneDic.Add("avata_id","0");
			oneDic.Add("reduce_time","0");
			oneDic.Add("choochun","0");
			
			
			if(i < GetList.Count)
			{
				if(GetList[i]["choochun"] == "1")
				{
					get_user_key = GetList[i]["friend_key"];
					get_avata_id = GetList[i]["avata_id"];
					
					// Added here because the recommended entry's place in refineList holds a blank
					// with reduce_time "0".
					reduce_amount += GetList[i]["reduce_time"].ToInt();
					refineList.Add(oneDic);
				}
				else
				{
					refineList.Add(GetList[i]);
				}
				
			}
			else
			{
				refineList.Add(oneDic);
			}
		}

		dic.Add("user_key_none_friend",get_user_key);
		dic.Add("user_avata_none_friend",get_avata_id);
			
		for( int i = 0 ; i < refineList.Count ; ++ i )
		{
			// Sums the reductions over the four entries. For example, an avatar reduction of 5,
			// friends with 10 and 15, and a recommended 20 give 5 + 20 + 10 + 15 = 50.
			reduce_amount += refineList[i]["reduce_time"].ToInt();
			dic.Add("user_key_friend_" + (i+1).ToString(), refineList[i]["friend_key"] );
			dic.Add("user_avata_friend_" + (i+1).ToString(), refineList[i]["avata_id"] );
		}
		
		int regArriveTime = m_db_SelectedExploringSlot["time"].ToInt() - reduce_amount;
		if (regArriveTime < 0) { regArriveTime = 0; }
		
		// 로컬 푸시에 쓸 시간
		push_time = regArriveTime * 60;
		dic.Add("explore_deltatime_second", (regArriveTime * 60).ToString());
		
		if(m_db_SelectedExploringSlot["reward_type"] == "-")
		{
			dic.Add("reward_item_type","0");
			dic.Add("reward_item_id","0");
			dic.Add("reward_item_count","0");
		}
		else
		{
			dic.Add("reward_item_type",m_db_SelectedExploringSlot["reward_type"]);
			dic.Add("reward_item_id",m_db_SelectedExploringSlot["reward_id"]);
			dic.Add("reward_item_count",m_db_SelectedExploringSlot["reward_count"]);
		}
		
		if ( PublicManager.m_EventManager.IsItEnabledExploration( m_db_SelectedExploringSlot["id"].ToInt() ) )
		{
			dic.Add("event_key", PublicManager.m_EventManager.GetEventKey_Explore( m_db_SelectedExploringSlot["id"].ToInt() ).ToString());
		}
		else
		{
			dic.Add("event_key", "0");
		}
		
		
		PublicManager.m_HttpRequester.Request_For_Structured<RequestStartExploreResult>(Server_URL, dic, TamhumStartResult, Fail_Connect);
	}
	
	/// <summary>
	/// Group passed to friend selection. Avatar rows use "0", and other rows use the mandrake group
	/// of go_mand_id.
	/// </summary>
	private string GetGroupID()
	{
		string group_id;
		
		if(m_db_SelectedExploringSlot["go_mand_id"] == "avata")
		{
			group_id = "0";
		}
		else
		{
			group_id = msystem.GetMandrakeData("0", m_db_SelectedExploringSlot["go_mand_id"])["group"];
		}
		return group_id;
	}
	
	
	private bool HaveIProperCondition()
	{
		int tmp_price;
		
		tmp_price = Equip_Skill.GetTamhumPrice(m_db_SelectedExploringSlot["start_price_type"], m_db_SelectedExploringSlot["start_price"].ToInt(), Memory.Instance.user_Equip_slot_1_badge);

		// The balance is read at index start_price_type from LoadUserData. A balance equal to the
		// price counts as enough.
		if(msystem.LoadUserData()[m_db_SelectedExploringSlot["start_price_type"].ToInt()] >= tmp_price )
		{
			return true;
		}
		return false;
	}	

	private bool CanIExploreWithMyFriends()
	{
		// A friend count of "-" or "0" means the row allows no friends.
		if(m_db_SelectedExploringSlot["friend"] == "-" || m_db_SelectedExploringSlot["friend"] == "0")
		{
			return false;
		}

		return true;
	}
	
	private void SelectFriendToTripTogether(string get_group_id)
	{
		// Passes this GameObject and the method name "SetFriendList" as the callback. The row's
		// "friend" value is the allowed count.
		PublicManager.m_MainController.SelectFriend(get_group_id, m_db_SelectedExploringSlot["id"], m_db_SelectedExploringSlot["time"], gameObject, m_db_SelectedExploringSlot["friend"].ToInt(),1, "SetFriendList");
	}
	
	private void GoToShopFirst()
	{
		// The message text id is start_price_type plus 30, and the same type is passed to the
		// shop.
		PublicManager.m_MainController.GoShop(msystem.TextLoad(m_db_SelectedExploringSlot["start_price_type"].ToInt()+30),msystem.TextLoad(3), m_db_SelectedExploringSlot["start_price_type"].ToInt());
	}	
}
