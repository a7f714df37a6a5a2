/*
 * Builds a friend-selection window that lists one recommended friend and the player's friends,
 * then returns the friends the player picks to a caller. ShowSelectFriend starts a chain of
 * callbacks: it loads the badge animation bundle, shows the player's own avatar, fetches the
 * server time, and fetches the friend list. It then either reuses a locally saved recommendation
 * or requests a new one, loads every avatar atlas group the slots need, and fills the grid.
 * SendList is shared state: AddFriend and RemoveFriend edit it, and ConfirmSelect copies it into
 * SetList. SendConfirmMsg then passes SetList to the target object.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Veltalor;
using HutongGames.PlayMaker;
using Syderex.CodeExtensions;
using OwlDataAssetComponent;
using UnityEngine;

public class System_SelectFriend : MonoBehaviour {
	public GameObject obj_Grid;
	public RPGTextMesh Friend_Count_Max;
	public GameObject obj_NoList;
	public RPGTextMesh my_nickname;
	public RPGTextMesh my_mandname;
	public tk2dBaseSprite my_avataicon;
	public tk2dTextMesh my_reducetime;
	public GameObject my_Info_Slot;
	
	
	//string=>"friend_key"/"avata_id"/"reduce_time"/"choochun"
	Dictionary<string, Dictionary<string,string>> SendList = new Dictionary<string, Dictionary<string,string>>();
	/// <summary>
	/// Snapshot of SendList's entries taken in ConfirmSelect; this is the list that SendConfirmMsg
	/// sends to the target.
	/// </summary>
	List<Dictionary<string,string>> SetList;
	
	string my_avataiconsprite;
	/// <summary>
	/// The player's own reduction value from their mandrake data; ConfirmSelect adds the selected
	/// friends' values to it.
	/// </summary>
	int my_time;
	
	string select_id;
	/// <summary>
	/// Mandrake group of the current selection; ListSlot gives the friend bonus to regular friends
	/// whose group matches it.
	/// </summary>
	string select_group;
	
	GameObject target_obj;
	string target_send_msg;
	/// <summary>
	/// Recommendation count, kept as a string because it is sent directly as the "count" form
	/// field.
	/// </summary>
	string osusume;
	
	/// <summary>
	/// Upper limit on selections; ConfirmSelect refuses to continue while SendList holds more
	/// entries than this.
	/// </summary>
	int select_count_max;
	
	XmlDocument GetFriendXml;
	
	DateTime get_server_time;
	
	/// <summary>
	/// Groups already queued or handled by GenerateFriendIconList, so each group's bundle is queued
	/// only once.
	/// </summary>
	List<string> LoadGroup = new List<string>();
	/// <summary>
	/// Loaded sprite atlases keyed by group name or "mix"; ListSlot looks up each avatar's atlas
	/// here, so every group a slot uses must already be stored.
	/// </summary>
	Dictionary<string, tk2dSpriteCollectionData> LoadMandGroupCol = new Dictionary<string, tk2dSpriteCollectionData>();
	
	[Serializable]
	class SettingFriendData
	{
		public string friend_key;
		public string friend_nick;
		public string friend_avata;
		public string friend_cntmandrake;
		public string get_time;
		public string friend_badge_1;
		public string friend_badge_2;
	}
	
	/// <summary>
	/// Recommended friend saved from an earlier session; its get_time decides whether it is reused
	/// or replaced.
	/// </summary>
	SettingFriendData LoadFriendDataFromLocal;

	/// <summary>
	/// Data of the recommended friend shown in grid slot 0, filled from the saved record or from
	/// the server response.
	/// </summary>
	string O_friend_key;
	string O_nickname;
	string O_avata;
	string O_cntmandrake;
	string O_badge_1;
	string O_badge_2;
	
	#region Intro
	/// <summary>
	/// Entry point: stores the caller's target and message name, and the selection limits, then
	/// starts the loading chain. select_count goes into the limit text together with
	/// sel_tamhum_time.
	/// </summary>
	public void ShowSelectFriend(string sel_mand_group, string sel_tamhum_id, string sel_tamhum_time, GameObject target,int select_count, int osusume_count, string send_msg)
	{
		
		#region 중복 알림 패치 땜에 저장
		LoadFriendDataFromLocal = Storage.Load( msystem.EncryptString("LOCAL_RECOMMEND_FRIEND"),null) as SettingFriendData;
		#endregion
		
		select_id = sel_tamhum_id;
		select_group = sel_mand_group;
		target_obj = target;
		select_count_max = select_count;
		osusume = osusume_count.ToString();
		target_send_msg = send_msg;

		Friend_Count_Max.Text = string.Format(msystem.TextLoad(229), select_count,sel_tamhum_time);

		PublicManager.m_MainController.ShowLoading();
		
		// The badge clip must be loaded before ShowMyInfo, because ShowBadgeIcon and
		// ShowBadgeEmoticon assign Asset_EquipItem_clip to the animators.
		GetAssetBundle_EquipItem();
	}
	#endregion

	#region 장비 에셋번들로.. 로딩하기

	/// <summary>
	/// Badge animation library shared by every slot's badge and emoticon animators.
	/// </summary>
	object Asset_EquipItem_clip;
	
	void GetAssetBundle_EquipItem()
	{
		Asset_EquipItem_clip = null;
		PublicManager.m_AssetLoader.GetSingleAssetBundle("icon_badge.unity3d", GetComplete_EquilItem);
	}
	
	void GetComplete_EquilItem(AssetBundle tmp_AssetBundle)
	{
		Asset_EquipItem_clip = Memory.LoadAsset<tk2dSpriteAnimation>(tmp_AssetBundle, "clip");
		// Unload(false) frees the bundle but keeps the clip already loaded from it, so the badges
		// can still use it.
		tmp_AssetBundle.Unload(false);
		ShowMyInfo();
	}

	#endregion

	/// <summary>
	/// Drops a friend from the pending selection; an unknown key does nothing.
	/// </summary>
	public void RemoveFriend(string friend_key)
	{
		if(SendList.ContainsKey(friend_key))
		{
			SendList.Remove(friend_key);
		}
	}
	
	#region 확인버튼
	void CloseWin()
	{
		PublicManager.m_SoundController.PlaySE_ID(1);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}
	#endregion
	
	void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;
	}
	
	//보낼때 확인
	void ConfirmSelect()
	{
		// Example: with limit 3 and four friends selected, the alert is shown and nothing is sent.
		// With my_time 10 and selected reductions 3 and 8, the confirm text shows 2 friends and
		// 21. The confirm dialog calls back SendConfirmMsg or CancelConfirm on this object by
		// name.
		if(SendList.Count > select_count_max)
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(233),msystem.TextLoad(3),0,string.Empty);	
			
		}
		else
		{
			SetList = new List<Dictionary<string, string>>();
			int tmp_Time = 0;
			
			foreach (var Item in SendList)
			{
				tmp_Time += SendList[Item.Key]["reduce_time"].ToInt();
				SetList.Add(SendList[Item.Key]);
			}
			int tmp_ResultTime = my_time + tmp_Time;
			
			PublicManager.m_MainController.Confirm(string.Format(msystem.TextLoad(232), SendList.Count,tmp_ResultTime), msystem.TextLoad(3), gameObject, "SendConfirmMsg", "CancelConfirm",0f);
		}
	}
	
	void Fail_Connect()
	{
		// Any failed request ends here: the loading indicator is removed, an alert is shown, and
		// the window closes.
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3),0,string.Empty);
		CloseWin();
	}
		
	/// <summary>
	/// A failed server time request ends the chain through Fail_Connect like the other requests.
	/// </summary>
	void Fail_GetServerTime(int result, string message)
	{
		Fail_Connect();
	}
	
	void SetDayNight(GetServerTimeResult result)
	{
		// The server clock, not the device clock, is used to decide how old the saved
		// recommendation is.
		get_server_time = result.server_datetime;
		GetFriendList();
	}
	
	#region 대충 분류

	void GetFriendListComplete(XmlDocument xmlFriendList)
	{
		// The friend XML is kept, because GenerateFriendIconList and SettingIlBanFriend both read
		// it later.
		GetFriendXml = xmlFriendList;
		
		if (LoadFriendDataFromLocal == null)
		{
			LoadRecommand();
		}
		else
		{
			// get_time is written with DateTime.ToString() and read back with DateTime.TryParse,
			// both using the current culture; an unreadable value requests a new recommendation.
			DateTime time_in;
			
			// Example: saved at 10:00, server time 13:00, setting 6 hours, so 3 is below 6 and the
			// saved friend is reused; at 17:00 the gap is 7 hours and a new recommendation is
			// requested.
			if( DateTime.TryParse(LoadFriendDataFromLocal.get_time, out time_in) && (get_server_time - time_in).TotalHours  < msystem.SettingLoad("change_choochun_friend_time").ToDouble() )
			{
				//기록된 친구
				O_friend_key = LoadFriendDataFromLocal.friend_key;
				O_nickname = LoadFriendDataFromLocal.friend_nick;
				O_avata = LoadFriendDataFromLocal.friend_avata;
				O_cntmandrake = LoadFriendDataFromLocal.friend_cntmandrake;
				O_badge_1 = LoadFriendDataFromLocal.friend_badge_1;
				O_badge_2 = LoadFriendDataFromLocal.friend_badge_2;

				SetChooChunFriendIcon(O_avata);
			}
			else
			{
				LoadRecommand();
			}
		}
	}
	
	void GetRecommanded(XmlDocument OsusumeXml)
	{
		// Reads the second top-level node of the response; a count of zero means it has only one
		// child, so no user was recommended.
		XmlNode xmlResult = OsusumeXml.ChildNodes[1];

		int tmp_Count = xmlResult.ChildNodes.Count-1;
		
		GameObject Slot = obj_Grid.transform.GetChild(0).gameObject;
		
		if (tmp_Count == 0)
		{
			// Slot 0 is the recommended friend's slot; it is hidden and the icon step is skipped
			// by passing null.
			Slot.SetActive(false);
			SetChooChunFriendIcon(null);
		}
		else
		{
			XmlNodeList UserList = OsusumeXml.SelectNodes("//recommandeduser");
			
			// Fields are read by child position (0 to 3, then 6 and 7), so the order of elements
			// in the response must stay fixed.
			O_friend_key = UserList.Item(0).ChildNodes[0].InnerText;
			O_nickname = UserList.Item(0).ChildNodes[1].InnerText;
			O_avata = UserList.Item(0).ChildNodes[2].InnerText;
			O_cntmandrake = UserList.Item(0).ChildNodes[3].InnerText;
			O_badge_1 = UserList.Item(0).ChildNodes[6].InnerText;
			O_badge_2 = UserList.Item(0).ChildNodes[7].InnerText;
			
			// Only Android writes the SettingFriendData record that ShowSelectFriend reads back.
			// iPhone saves separate strings under other keys, and other platforms save nothing.
			switch(ConstructingUtility.GetPlatform())
			{
			case RuntimePlatform.Android:			
				LoadFriendDataFromLocal = new SettingFriendData();
				
				LoadFriendDataFromLocal.friend_key = O_friend_key;
				LoadFriendDataFromLocal.friend_nick = O_nickname;
				LoadFriendDataFromLocal.friend_avata= O_avata;
				LoadFriendDataFromLocal.friend_cntmandrake = O_cntmandrake;
				LoadFriendDataFromLocal.get_time = get_server_time.ToString();
				LoadFriendDataFromLocal.friend_badge_1 = O_badge_1;
				LoadFriendDataFromLocal.friend_badge_2 = O_badge_2; 
			
				Storage.Save(msystem.EncryptString("LOCAL_RECOMMEND_FRIEND"), LoadFriendDataFromLocal);
				break;

			case RuntimePlatform.IPhonePlayer:

				Save.SaveString(msystem.EncryptString("LOCAL_RECOMMEND_FRIEND"), O_friend_key);
				Save.SaveString(msystem.EncryptString("LOCAL_FRIENDDATA_NICKNAME"), O_nickname);
				Save.SaveString(msystem.EncryptString("LOCAL_FRIENDDATA_AVATAR"), O_avata);
				Save.SaveString(msystem.EncryptString("LOCAL_FRIENDDATA_MANDRAKE_COUNT"), O_cntmandrake);
				Save.SaveString(msystem.EncryptString("LOCAL_FRIENDDATA_TIME_IN"), get_server_time.ToString());
				Save.SaveString(msystem.EncryptString("LOCAL_FRIENDDATA_BADGE_1"), O_badge_1);
				Save.SaveString(msystem.EncryptString("LOCAL_FRIENDDATA_BADGE_2"), O_badge_2);
				break;
			}


			SetChooChunFriendIcon(O_avata);
		}
	}
	#endregion

	void CancelConfirm()
	{
	}
	
	//최종 전송
	void SendConfirmMsg()
	{
		// DontRequireReceiver means no error is raised if the target has no method with that name.
		target_obj.SendMessage(target_send_msg, SetList, SendMessageOptions.DontRequireReceiver);
		CloseWin();
	}
	
	#region 내 아바타와 이름, 이름표 읽기
	void ShowMyInfo()
	{
		// Takes the first avatar row matching the user's avatar id, then reads that avatar's
		// mandrake data for names, reduction value and icon group.
		Dictionary<string, string> AvataData = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", Memory.Instance.user_avataid)[0];
		Dictionary<string, string> MandrakeData = msystem.GetMandrakeData(AvataData["m_type"], AvataData["m_id"]);
		
		ShowBadgeIcon(my_Info_Slot, Memory.Instance.user_Equip_slot_1_badge);
		ShowBadgeEmoticon(my_Info_Slot, Memory.Instance.user_Equip_slot_2_emoti);
		
		my_nickname.Text = WWW.UnEscapeURL(Memory.Instance.user_nick);
		my_mandname.Text = MandrakeData["character_title"] + " " +MandrakeData["character_name"];
		my_time = MandrakeData["tamhum_reduce"].ToInt();
		my_reducetime.text = string.Format("-{0}",my_time);
		my_avataiconsprite = AvataData["icon"];
		// The next step of the chain: loading the icon bundle continues into LoadMandrakeIcon and
		// then GetServerTime.
		LoadMyIconLoad(MandrakeData["mandType"], MandrakeData["group"]);
	}
	
	
	/// <summary>
	/// Set before the bundle request so that LoadMandrakeIcon knows which atlas name to load from
	/// the returned bundle.
	/// </summary>
	string MyAvataGroup;
	
	void LoadMyIconLoad(string my_type, string group)
	{
		// Mandrake type "2" uses the shared "mix" bundle; any other type uses the bundle of its
		// numbered group.
		if(my_type == "2")
		{
			MyAvataGroup = "mix"; 
			PublicManager.m_AssetLoader.GetSingleAssetBundle("icon_mix.unity3d",LoadMandrakeIcon);	
		}
		else
		{
			MyAvataGroup = group;
			PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("icon_mand_group{0}.unity3d",group), LoadMandrakeIcon);
		}
	}
	
	void LoadMandrakeIcon(AssetBundle tmp_AssetBundle)
	{
		if(MyAvataGroup == "mix")
		{
			my_avataicon.SetSprite(Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_mix"), my_avataiconsprite);
		}
		else
		{
			my_avataicon.SetSprite(Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("atlas_icon_mand_group{0}",MyAvataGroup)), my_avataiconsprite);
		}
		tmp_AssetBundle.Unload(false);
		// Only once the player's icon is set does the chain go on to the server time request.
		GetServerTime();
	}
	#endregion
	
	//낮밤 갱신 - Get server time
	public void GetServerTime()
	{
		string tmp_url = Memory.Instance.serverUrl + "/ajax_GetServerTime.aspx";
		Dictionary<string, string> tmp_noData = new Dictionary<string, string>();
				
		// Sends an empty form; SetDayNight continues the chain on success.
		PublicManager.m_HttpRequester.Request_For_Structured<GetServerTimeResult>(tmp_url, tmp_noData, SetDayNight, Fail_GetServerTime);
	}
	
	void GetFriendList()
	{
		string tmp_url = Memory.Instance.serverUrl + "/ajax_GetFriendList_v2.aspx";
		Dictionary<string, string> tmp_value = new Dictionary<string, string>();
		
		
		tmp_value.Add("uuid", Memory.Instance.uuid);
		tmp_value.Add("user_key", Memory.Instance.userkey);
		
		// Sends the user's uuid and key; GetFriendListComplete continues the chain on success and
		// Fail_Connect on failure.
		PublicManager.m_HttpRequesterGet.Request_Form(tmp_url, tmp_value, GetFriendListComplete, Fail_Connect);
	}
	#region 추천&친구
	
	void LoadRecommand()
	{
		string tmp_url = Memory.Instance.serverUrl + "/ajax_GetRecommandedUsers.aspx";
		Dictionary<string, string> tmp_value = new Dictionary<string, string>();
		
		tmp_value.Add("UUID_Player", Memory.Instance.uuid);
		tmp_value.Add("user_key", Memory.Instance.userkey);
		tmp_value.Add("count", osusume);
		
		// GetRecommanded continues the chain on success, with the same Fail_Connect on failure.
		PublicManager.m_HttpRequesterGet.Request_Form(tmp_url, tmp_value, GetRecommanded, Fail_Connect);
	}
	
	
	
	/// <summary>
	/// Groups whose bundles CheckFriendIconLoad still has to load, in order; load_group_index walks
	/// through them.
	/// </summary>
	List<string> load_group_list = new List<string>();
	/// <summary>
	/// Chooses the atlas group for the recommended friend's avatar. It loads that group's bundle if
	/// the group is not already in LoadGroup, and always ends in GenerateFriendIconList. Avatar id
	/// "0" is treated as "1". In review mode, groups above ReviewGroupLimit become "1".
	/// </summary>
	void SetChooChunFriendIcon(string Osusume_no_avata_id)
	{
		if(Osusume_no_avata_id != null)
		{
			if(Osusume_no_avata_id == "0")
			{
				Osusume_no_avata_id = "1"; 
			}
			
			Dictionary<string, string> AvataData = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", Osusume_no_avata_id)[0];
		
			Dictionary<string, string> MandInfo = msystem.GetMandrakeData(AvataData["m_type"], AvataData["m_id"]);
			ChooChunMandType = MandInfo["mandType"];

			if(ChooChunMandType == "2")
			{
				ChooChunMandGroup = "mix";
			}
			else
			{
				ChooChunMandGroup =  MandInfo["group"];
				if(Memory.Instance.ReviewMode == true && ChooChunMandGroup.ToInt() > Memory.Instance.ReviewGroupLimit) 
				{
					ChooChunMandGroup = "1"; 
				}
			}
			
			// This check does not add the group to LoadGroup, so GenerateFriendIconList may queue
			// the same group again; the ContainsKey guards where atlases are stored handle that
			// case.
			if(LoadGroup.Contains(ChooChunMandGroup) == false)
			{
				if(ChooChunMandType == "2")
				{
					PublicManager.m_AssetLoader.GetSingleAssetBundle("icon_mix.unity3d",LoadChooChunIcon);
				}
				else
				{
					PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("icon_mand_group{0}.unity3d",ChooChunMandGroup), LoadChooChunIcon);
				}
			}
			else
			{
				GenerateFriendIconList();
			}
		}
		else 
		{
			GenerateFriendIconList();
		}
	}
	
	string ChooChunMandType;
	string ChooChunMandGroup;
	
	void LoadChooChunIcon(AssetBundle tmp_AssetBundle)
	{
		tk2dSpriteCollectionData tk2dSpriteCollectionData_mand = null;
		if(ChooChunMandGroup == "mix") 
		{
			
			tk2dSpriteCollectionData_mand = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_mix");
						
		}
		else
		{
			tk2dSpriteCollectionData_mand = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("atlas_icon_mand_group{0}",ChooChunMandGroup));
		}
		
		// The guard stops Dictionary.Add from throwing when the group's atlas is already stored.
		if(LoadMandGroupCol.ContainsKey(ChooChunMandGroup) == false )
		{
			LoadMandGroupCol.Add(ChooChunMandGroup, tk2dSpriteCollectionData_mand);
		}
		
		tmp_AssetBundle.Unload(false);
		GenerateFriendIconList();
	}

	/// <summary>
	/// Position in load_group_list; LoadFriendsIcon advances it after each bundle.
	/// </summary>
	int load_group_index = 0;
	int load_group_count = 0;
	
	/// <summary>
	/// Collects every distinct atlas group used by the friends' avatars, with the same "0" to "1"
	/// and review-mode remapping as the recommended friend. Only groups not yet in LoadGroup are
	/// queued, so each group's bundle is queued once.
	/// </summary>
	void GenerateFriendIconList()
	{
		XmlNodeList FriendNodeList = GetFriendXml.SelectNodes("//friend");
		
		for(int index = 0; index < FriendNodeList.Count; index++)
		{
			string tmp_avata = FriendNodeList.Item(index).Attributes.GetNamedItem("friendavata").Value;
			
			if(tmp_avata == "0")
			{
				tmp_avata = "1";
			}
			
			Dictionary<string, string> AvataData = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", tmp_avata)[0];
			
			string friend_group = null;
			
			if(AvataData["m_type"] == "2")
			{
				friend_group = "mix";
			}
			else
			{
				Dictionary<string, string> FriendMandInfo = msystem.GetMandrakeData(AvataData["m_type"], AvataData["m_id"]);
				friend_group = FriendMandInfo["group"];
				
				if(Memory.Instance.ReviewMode == true && friend_group.ToInt() > Memory.Instance.ReviewGroupLimit) 
				{
					friend_group = "1"; 
				}
			}
			
			if(!LoadGroup.Contains(friend_group))
			{
				
				LoadGroup.Add(friend_group);
				load_group_list.Add(friend_group);
			}
		}
		
		load_group_count = load_group_list.Count;
		
		CheckFriendIconLoad();
		
	}
	
	/// <summary>
	/// Loads the queued bundles one at a time: each LoadFriendsIcon callback stores an atlas, moves
	/// the index on, and calls back here. When the queue is empty, the slots are filled.
	/// </summary>
	void CheckFriendIconLoad()
	{
		if(load_group_index < load_group_count)
		{
			if(load_group_list[load_group_index] == "mix")
			{
				PublicManager.m_AssetLoader.GetSingleAssetBundle("icon_mix.unity3d",LoadFriendsIcon);
			}
			else
			{
				PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("icon_mand_group{0}.unity3d",load_group_list[load_group_index]), LoadFriendsIcon);
			}
		}
		else
		{
			SettingIlBanFriend();
		}
	}
	
	void LoadFriendsIcon(AssetBundle tmp_AssetBundle)
	{
		tk2dSpriteCollectionData tk2dSpriteCollectionData_mand = null;
		
		if(load_group_list[load_group_index] == "mix") 
		{
			
			tk2dSpriteCollectionData_mand = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_mix");
			
		}
		else
		{
			tk2dSpriteCollectionData_mand = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("atlas_icon_mand_group{0}",load_group_list[load_group_index]));
		}
		
		// The same group may already be stored by LoadChooChunIcon, so Add is only called when the
		// key is missing.
		if(LoadMandGroupCol.ContainsKey(load_group_list[load_group_index]) == false )
		{
			LoadMandGroupCol.Add(load_group_list[load_group_index], tk2dSpriteCollectionData_mand);
		}
		
		
		tmp_AssetBundle.Unload(false);
		load_group_index++;
		CheckFriendIconLoad();
	}
	
	
	
	/// <summary>
	/// Fills grid slot 0 with the recommended friend, then slot i with friend node i-1. Example:
	/// with 5 slots and 2 friends, slots 1 and 2 are filled and slots 3 and 4 are hidden. Friends
	/// beyond the number of slots are not shown. A friend is listed only when
	/// left_explore_help_second is 0 or less and is_there_explore_reward is 0. addcount counts
	/// regular friends only, so the empty-list notice can show even when a recommendation is
	/// present.
	/// </summary>
	void SettingIlBanFriend() // 일반친구
	{
		//추천 친구를 먼저
		
		ListSlot(obj_Grid.transform.GetChild(0).gameObject, O_nickname, O_avata, O_cntmandrake, O_friend_key, "1",O_badge_1, O_badge_2);
	
		XmlNodeList FriendNodeList = GetFriendXml.SelectNodes("//friend");
		int addcount = 0;
		for(int index = 1; index < obj_Grid.transform.childCount; index++)
		{			
			GameObject Slot = obj_Grid.transform.GetChild(index).gameObject;
	
			if(index <= FriendNodeList.Count)
			{
				int left_help_second = FriendNodeList.Item(index-1).Attributes.GetNamedItem("left_explore_help_second").Value.ToInt();
				int is_there_explore_reward =  FriendNodeList.Item(index-1).Attributes.GetNamedItem("is_there_explore_reward").Value.ToInt();
				//친구의 안녕도우미가 유효시간이 지나지 않았으면, 또는 탐험 보상이 있으면 친구 선택대상에서 제거, 보유탐험 개수가 없어도 표시
				if((left_help_second <=0) && (is_there_explore_reward == 0))
				{
					string tmp_FUUID = FriendNodeList.Item(index-1).Attributes.GetNamedItem("fuuid").Value;
					string tmp_FriendName = FriendNodeList.Item(index-1).Attributes.GetNamedItem("friendname").Value;
					string tmp_FriendAvata = FriendNodeList.Item(index-1).Attributes.GetNamedItem("friendavata").Value;
					string tmp_CntManDrake = FriendNodeList.Item(index-1).Attributes.GetNamedItem("cntmandrake").Value;
					
					string tmp_badge_1 = FriendNodeList.Item(index-1).Attributes.GetNamedItem("badge_slot_1").Value;
					string tmp_badge_2 = FriendNodeList.Item(index-1).Attributes.GetNamedItem("badge_slot_2").Value;
					
					ListSlot(Slot, tmp_FriendName, tmp_FriendAvata, tmp_CntManDrake, tmp_FUUID, "0",tmp_badge_1, tmp_badge_2);
					addcount++;
				}
				else
				{
					//친구 선택대상에서 제거
					Slot.SetActive(false);
				}
			}
			else
			{
				Slot.SetActive(false);
			}	
		}
		
		if(addcount == 0)
		{
			obj_NoList.SetActive(true);
		}
		else
		{
			obj_NoList.SetActive(false);
		}
		
		// The grid is repositioned after slots are shown or hidden so that no gaps are left; the
		// window is opened only after this.
		obj_Grid.GetComponent<UIGrid>().repositionNow = true;
		
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_SoundController.PlaySE_ID(9);
		
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	
	#endregion
	
	#region 슬롯만들기
	/// <summary>
	/// Writes one friend's data into a slot's Friend_Slot component and child objects; a null
	/// avatar id hides the slot. friend_avata keeps the original id, even "0", because it is
	/// assigned before "0" is turned into "1".
	/// </summary>
	void ListSlot(GameObject Slot, string nickname, string avata_id, string cntmandrake, string user_key, string choochun, string badge_id_1, string badge_id_2)
	{
		Debug.Log("ChooChun " + choochun);
		if(avata_id == null)
		{
			Slot.SetActive(false);	
		}
		else
		{
			Friend_Slot SetSlot = Slot.GetComponent<Friend_Slot>();
			SetSlot.friend_key = user_key;
			SetSlot.friend_avata = avata_id;
			SetSlot.friend_choochun = choochun; 
		
			if(avata_id=="0")
			{
				avata_id="1";
			}
		
			Dictionary<string, string> AvataData = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", avata_id)[0];
		
			Dictionary<string, string> MandInfo = msystem.GetMandrakeData(AvataData["m_type"], AvataData["m_id"]);
			
			if( AvataData["type"] == "mand")
			{
				// In review mode, mand avatars above the group limit show the mandrake data for id
				// "1", in line with the group remap used when the atlases were loaded.
				if(Memory.Instance.ReviewMode == true && MandInfo["group"].ToInt() > Memory.Instance.ReviewGroupLimit) 
				{
					MandInfo = msystem.GetMandrakeData(AvataData["m_type"], "1"); 
				}
			}
		
			tk2dBaseSprite AvataSprite = Slot.transform.Find("user_avata").GetComponent<tk2dBaseSprite>();
		
			if( AvataData["type"] == "mand")
			{
				// Throws if this group's atlas was never stored in LoadMandGroupCol, so the
				// loading steps must cover every group used here.
				AvataSprite.SetSprite(LoadMandGroupCol[MandInfo["group"]], AvataData["icon"]);
			}
			else if(AvataData["type"] == "mix")
			{
				AvataSprite.SetSprite(LoadMandGroupCol["mix"], AvataData["icon"]); 
			}
			
			
			
			Slot.transform.Find("user_name").GetComponent<RPGTextMesh>().Text = WWW.UnEscapeURL(nickname);
			Slot.transform.Find("value_m_name").GetComponent<RPGTextMesh>().Text = MandInfo["character_title"] + " " +MandInfo["character_name"];
			Slot.transform.Find("value_m_count").GetComponent<tk2dTextMesh>().text = cntmandrake;
			
			// Example: a reduction of 5 shows "-3" for the recommended friend (CeilToInt(5 / 2)).
			// For a regular friend in the selected group with a bonus setting of 2, a reduction of
			// 4 shows "-8". Mix type "2" with attribute "1" always keeps the base value.
			if(choochun=="1")
			{
				Slot.transform.Find("value_time").GetComponent<tk2dTextMesh>().text = "-" + Mathf.CeilToInt(MandInfo["tamhum_reduce"].ToSingle() / 2).ToString();
				SetSlot.reduce_time = Mathf.CeilToInt(MandInfo["tamhum_reduce"].ToSingle() / 2).ToString();
			}
			else
			{
				Slot.transform.Find("icon_time_bonus").gameObject.SetActive(false);
				
				if(AvataData["m_type"] == "2" && MandInfo["attribute"] == "1")
				{
					Slot.transform.Find("value_time").GetComponent<tk2dTextMesh>().text = "-" + MandInfo["tamhum_reduce"];
					SetSlot.reduce_time = MandInfo["tamhum_reduce"];
				}
				else if(MandInfo["group"] == select_group)
				{
					Slot.transform.Find("value_time").GetComponent<tk2dTextMesh>().text = "-" +(MandInfo["tamhum_reduce"].ToInt() * msystem.SettingLoad("tamhum_friend_bonus").ToInt()).ToString();
					SetSlot.reduce_time = (MandInfo["tamhum_reduce"].ToInt() * msystem.SettingLoad("tamhum_friend_bonus").ToInt()).ToString();
					Slot.transform.Find("icon_time_bonus").gameObject.SetActive(true);
				}
				else
				{
					Slot.transform.Find("value_time").GetComponent<tk2dTextMesh>().text = "-" + MandInfo["tamhum_reduce"];					
					SetSlot.reduce_time = MandInfo["tamhum_reduce"];
				}
			}
			
			// When the setting social_item_system_android is "0", the emoticon is hidden by
			// treating its id as "0".
			if (msystem.SettingLoad("social_item_system_android") == "0")
			{
				badge_id_2 = "0";
			}
			
			ShowBadgeIcon(Slot, badge_id_1);
			ShowBadgeEmoticon(Slot, badge_id_2);
		}
	}
	#endregion

	/// <summary>
	/// Adds a friend to the pending selection, keyed by friend key; a key that is already present
	/// is ignored and its first entry is kept.
	/// </summary>
	public void AddFriend(string friend_key, string friend_avata, string reduce_time, string choochun)
	{
		if (!SendList.ContainsKey(friend_key))
		{
			Dictionary<string, string> Info = new Dictionary<string, string>();
			
			Info.Add("friend_key", friend_key);
			Info.Add("avata_id", friend_avata);
			Info.Add("reduce_time", reduce_time);
			Info.Add("choochun", choochun);
			
			SendList.Add(friend_key, Info);
		}
	}
	
	private void ShowBadgeIcon(GameObject Slot, string badge_id)
	{
		// Badge id "0" means nothing is equipped, so both the badge and its effect are hidden.
		if (badge_id == "0") 
		{
			Slot.transform.Find("user_badge").gameObject.SetActive(false);
			Slot.transform.Find("user_effect").gameObject.SetActive(false);
		}
		else 
		{
			Dictionary<string, string> EquipData = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", badge_id)[0];
			
			GameObject badge = Slot.transform.Find("user_badge").gameObject;
			
			tk2dSpriteAnimator animator_Badge = badge.GetComponent<tk2dSpriteAnimator>();
			
			badge.SetActive(true);
			animator_Badge.Library = Asset_EquipItem_clip as tk2dSpriteAnimation;
			animator_Badge.Play(EquipData["clip_name"]);
			
			//이펙트
			if(EquipData["effect_clip"] == "-")
			{
				Slot.transform.Find("user_effect").gameObject.SetActive(false);
			}
			else
			{
				GameObject effect = Slot.transform.Find("user_effect").gameObject;
					
				tk2dSpriteAnimator animator_effect = effect.GetComponent<tk2dSpriteAnimator>();
				effect.SetActive(true);
				animator_effect.Library = Asset_EquipItem_clip as tk2dSpriteAnimation;
				animator_effect.Play(EquipData["effect_clip"]);
			}
		}
	}
	
	private void ShowBadgeEmoticon(GameObject Slot, string badge_id2)
	{
		if (badge_id2 == "0") 
		{
			Slot.transform.Find("user_emoticon").gameObject.SetActive(false);
		}
		else 
		{
			GameObject badge = Slot.transform.Find("user_emoticon").gameObject;
			
			tk2dSpriteAnimator animator_Badge = badge.GetComponent<tk2dSpriteAnimator>();
			
			badge.SetActive(true);
			animator_Badge.Library = Asset_EquipItem_clip as tk2dSpriteAnimation;
			animator_Badge.Play(OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", badge_id2)[0]["clip_name"]);		
		}
	}
}
