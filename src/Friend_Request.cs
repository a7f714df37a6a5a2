/*
 * Shows one page of incoming friend requests and lets the player accept or decline each one.
 * Opening the window resets to page 1 and fetches that page as XML. The response is kept in
 * getXmlData while the avatar groups it needs are collected. Icon bundles for those groups then
 * load one after another, followed by the badge animation bundle, and only then are the slots
 * filled and the window shown. Accept and decline call the same endpoint with YES or NO and then
 * re-fetch the current page. A flag they set makes OnDestroy refresh the main friend list when
 * this window goes away.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Syderex.CodeExtensions;
using UnityEngine;

public class Friend_Request : MonoBehaviour
{
	public RPGTextMesh Label_Request_Count, Label_Friend_Count;
	public GameObject PagePanel, ListGrid;
	private int currentpage;
	private GameObject listpageNext, listpagePrev;
	/// <summary>
	/// Set after an accept succeeds or after any decline response; read only in OnDestroy.
	/// </summary>
	private bool isRefreshList;

	/// <summary>
	/// Group names to load, in order and without duplicates. This list and load_group_index are
	/// never reset, so a later page only loads groups not seen before, and each group is added to
	/// load_icon_col just once.
	/// </summary>
	private List<string> load_group_list = new List<string> ();
	private XmlNode getXmlData;
	private int getcount_total, getcount_page, load_group_index, load_group_count;

	Dictionary<string, tk2dSpriteCollectionData> load_icon_col = new Dictionary<string, tk2dSpriteCollectionData>();

	/// <summary>
	/// Holds the tk2dSpriteAnimation from the badge bundle; badge slots cast it back when assigning
	/// animator libraries, so it must be loaded before ShowFriendList runs.
	/// </summary>
	object Asset_EquipItem_clip;

	void CloseWin()
	{
		PublicManager.m_SoundController.PlaySE_ID(1);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	void OnDestroy()
	{
		// Uses FindObjectOfType, so whichever Friend_GetList is in the scene gets refreshed after
		// requests were accepted or declined.
		if (isRefreshList) {
			FindObjectOfType<Friend_GetList> ().ShowFriendList ();
		}
	}

	public void ShowRequestFriend()
	{
		currentpage = 1;

		// The page buttons are looked up here, so ShowPageInfo depends on this method having run
		// first; the panel stays hidden until a non-empty page arrives.
		listpageNext = PagePanel.transform.Find ("friend_page_next").gameObject;
		listpagePrev = PagePanel.transform.Find ("friend_page_prev").gameObject;

		PagePanel.SetActive (false);
		PublicManager.m_MainController.ShowLoading ();

		GetRequestList ();
	}

	void GetRequestList()
	{
		string ConnectUrl = Memory.Instance.serverUrl + "/ajax_GetRequestedFriendList.aspx";
		Dictionary<string, string> ConnectForm = new Dictionary<string, string> ();
		ConnectForm.Add ("uuid", Memory.Instance.uuid);
		ConnectForm.Add ("user_key", Memory.Instance.userkey);
		ConnectForm.Add ("CurrentPage", currentpage.ToString());
		PublicManager.m_HttpRequesterGet.Request_Form (ConnectUrl, ConnectForm, GetRecommanded, Fail_ConnectRequest);
	}

	void Fail_ConnectRequest()
	{
		PublicManager.m_MainController.CloseLoading ();
		PublicManager.m_MainController.Alert (msystem.TextLoad (38), msystem.TextLoad (3), 0, string.Empty);
		CloseWin ();
	}

	//서버에서 받아온 데이터 등록
	void GetRecommanded(XmlDocument xmlData)
	{
		// The second top-level node of the response is kept as the root whose children
		// ShowFriendList later reads by position.
		getXmlData = xmlData.ChildNodes [1];

		Debug.Log (getXmlData.InnerXml);

		XmlNodeList tagname = xmlData.SelectNodes ("//requestedusers");
		getcount_page = tagname.Count;
		// The total across all pages is the text of the first totalrequestedusers element; it
		// drives both the count label and the paging.
		getcount_total = Convert.ToInt32 (xmlData.SelectNodes ("//totalrequestedusers").Item (0).InnerText);
		Label_Request_Count.Text = string.Format (msystem.TextLoad(134), getcount_total );
		Label_Friend_Count.Text = string.Format (msystem.TextLoad(135), Memory.Instance.friendcount, Memory.Instance.friendMax);

		for (int i = 0; i < tagname.Count; i++)
		{
			// The avatar ID is the third child of each entry; "0" is treated as avatar "1", here
			// and in ListSlot, so both pick the same icon data.
			string friend_avatar = tagname.Item (i).ChildNodes [2].InnerText;
			if (friend_avatar == "0")
				friend_avatar = "1";

			// 아이콘이 속한 그룹 정보를 찾기 위함임.
			Dictionary<string, string>  Data = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list","id", friend_avatar)[0];
			string load_check_name = null;

			// Avatars with m_type "2" share the "mix" bundle, and the others use their mandrake
			// group; in review mode any group above ReviewGroupLimit becomes group 1. For example,
			// avatars in groups 3, 3 and mix give the list [3, mix] and two bundle loads.
			if (Data ["m_type"] == "2")
				load_check_name = "mix";
			else
			{
				load_check_name = msystem.GetMandrakeData (Data ["m_type"], Data ["m_id"]) ["group"];
				if(Memory.Instance.ReviewMode && load_check_name.ToInt() > Memory.Instance.ReviewGroupLimit)
					load_check_name = "1";
			}

			if (!load_group_list.Contains (load_check_name)) {
				load_group_list.Add (load_check_name);
			}
		}

		load_group_count = load_group_list.Count;

		CheckFriendIconLoad ();
	}

	void CheckFriendIconLoad()
	{
		// Loads one bundle per call; LoadFriendsIcon advances the index and calls back here, so
		// groups load strictly in sequence, and once the index reaches the count the badge bundle
		// is fetched instead.
		if (load_group_index < load_group_count) {
			if (load_group_list [load_group_index] == "mix")
				PublicManager.m_AssetLoader.GetSingleAssetBundle("icon_mix.unity3d", LoadFriendsIcon);
			else
				PublicManager.m_AssetLoader.GetSingleAssetBundle("icon_mand_group"+load_group_list[load_group_index]+".unity3d", LoadFriendsIcon);

		} else {
			GetAssetBundle_EquipItem ();
		}
	}

	void LoadFriendsIcon(AssetBundle tmp_AssetBundle)
	{
		tk2dSpriteCollectionData data = null;
		if (load_group_list [load_group_index] == "mix")
			data = Memory.LoadAsset<tk2dSpriteCollectionData> (tmp_AssetBundle, "atlas_icon_mix");
		else
			data = Memory.LoadAsset<tk2dSpriteCollectionData> (tmp_AssetBundle, "atlas_icon_mand_group" + load_group_list [load_group_index]);

		// Keyed by the same group name ListSlot looks up; Unload(false) frees the bundle but keeps
		// the loaded atlas usable.
		load_icon_col.Add (load_group_list[load_group_index], data);
		tmp_AssetBundle.Unload (false);
		load_group_index++;
		CheckFriendIconLoad ();
	}

	//프렌드 리스트 갱신
	void ShowFriendList()
	{
		// An empty total closes the window instead of showing it; the loading indicator is closed
		// in both cases.
		if (getcount_total > 0) 
		{
			ShowPageInfo (getcount_total);
			int getCountIndex = 0;

			for (int i = 0; i < ListGrid.transform.childCount; i++) 
			{
				GameObject Slot = ListGrid.transform.GetChild(i).gameObject;
				// Slot i reads child i+2 of the kept root, so the root's first two children are
				// not request entries; slots past the page's entry count are hidden.
				getCountIndex = i + 2;
				if (i < getcount_page) 
				{
					Slot.SetActive(true);
					// 친구 키
					string _friend_userkey = getXmlData.ChildNodes [getCountIndex].ChildNodes [0].InnerText;
					// 친구 닉네임
					string _friendNick = getXmlData.ChildNodes [getCountIndex].ChildNodes [1].InnerText;
					//친구 그림
					string _friendAvata = getXmlData.ChildNodes [getCountIndex].ChildNodes [2].InnerText;
					string _friend_Mand_cnt = getXmlData.ChildNodes [getCountIndex].ChildNodes [3].InnerText;

					// Child 4 of each entry is skipped; child 5 is the comment and children 6 and
					// 7 are the two badge IDs.
					string _friendComment = getXmlData.ChildNodes [getCountIndex].ChildNodes [5].InnerText;
					string _friend_badge_id_1 = getXmlData.ChildNodes [getCountIndex].ChildNodes [6].InnerText;
					string _friend_badge_id_2 = getXmlData.ChildNodes [getCountIndex].ChildNodes [7].InnerText;

					ListSlot(Slot, _friendNick, _friendComment, _friendAvata, _friend_Mand_cnt, _friend_userkey, _friend_badge_id_1, _friend_badge_id_2);

				} 
				else 
				{
					Slot.SetActive(false);
				}
			} 
			// Asks the grid to lay out its slots again after their activation changed.
			ListGrid.GetComponent<UIGrid> ().repositionNow = true;
			GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
		} 
		else 
		{
			CloseWin ();
		}
		PublicManager.m_MainController.CloseLoading ();
	}

	void ListSlot(GameObject Slot, string nickname, string comment, string avata_id, string cntmandrake, string user_key, string badge_id_1, string badge_id_2)
	{
		tk2dBaseSprite SetimgObject = Slot.transform.Find ("user_avata").GetComponent<tk2dBaseSprite>();

		Slot.transform.Find ("user_name").GetComponent<RPGTextMesh> ().Text = WWW.UnEscapeURL(nickname);
		Slot.transform.Find ("user_comment").GetComponent<RPGTextMesh> ().Text = WWW.UnEscapeURL(comment);
		Slot.transform.Find ("user_mand_count").GetComponent<tk2dTextMesh> ().text = cntmandrake;
		if(avata_id == "0")
			avata_id = "1";

		Dictionary<string, string> getData = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list","id",avata_id)[0];
		// The avatar row's type picks the atlas. "mand" uses its mandrake group, and review mode
		// forces group 1 with a fixed sprite; "mix" uses the mix atlas; any other type leaves the
		// sprite as it was.
		if(getData["type"] == "mand"){
			string m_group = msystem.GetMandrakeData(getData["m_type"], getData["m_id"])["group"];
			string m_icon = getData["icon"];
			if(Memory.Instance.ReviewMode && m_group.ToInt() > Memory.Instance.ReviewGroupLimit){
				m_group = "1";
				m_icon = "mandrake_n_1";
			}
			SetimgObject.SetSprite(load_icon_col[m_group], m_icon);

		} else if (getData["type"] == "mix")
			SetimgObject.SetSprite(load_icon_col["mix"], getData["icon"]);

		// When this setting is "0", the second badge is treated as absent, which hides the
		// emoticon.
		if (msystem.SettingLoad ("social_item_system_android") == "0")
			badge_id_2 = "0";

		ShowBadgeIcon (Slot, badge_id_1);
		ShowBadgeEmoticon (Slot, badge_id_2);

		// Stored on the slot so that Friend_Slot's accept and decline handlers send this key.
		Slot.GetComponent<Friend_Slot> ().friend_key = user_key;
	}

	void PageNext()
	{
		PublicManager.m_MainController.ShowLoading ();
		// Only the page number changes before the re-fetch; the arrows that ShowPageInfo hides
		// keep it within 1 to the last page.
		currentpage = currentpage + 1;
		GetRequestList ();
	}

	void PagePrev()
	{
		PublicManager.m_MainController.ShowLoading ();
		currentpage = currentpage - 1;
		GetRequestList ();
	}

	void ShowPageInfo(int getcount)
	{
		if (getcount > 0) {
			PagePanel.SetActive (true);
			listpageNext.SetActive(true);
			listpagePrev.SetActive(true);
			// Five entries per page: 12 requests give ceil(12/5) = 3 pages. The count is converted
			// to float so the division isn't truncated before rounding up.
			int lastpage = Mathf.CeilToInt(Convert.ToSingle(getcount) / 5);
			PagePanel.transform.Find ("friend_page").GetComponent<RPGTextMesh> ().Text = string.Format ("{0} / {1}", currentpage, lastpage);
			// Next is hidden on a single page or on the last page, and Prev is hidden on page 1.
			if (lastpage <= 1 || lastpage == currentpage) {
				listpageNext.SetActive (false);
			}
			if (currentpage == 1) {
				listpagePrev.SetActive (false);
			}
		} else {
			PagePanel.SetActive (false);
		}
	}

	void Fail_Connect()
	{
		// Unlike Fail_ConnectRequest, this leaves the window open, because it serves accept and
		// decline.
		PublicManager.m_MainController.CloseLoading ();
		PublicManager.m_MainController.Alert (msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
	}

	#region 친구 수락
	public void ConfirmFriendYes(string friend_userkey)
	{
		PublicManager.m_MainController.ShowLoading ();
		// 서버 통신 준비
		string ConnectUrl = Memory.Instance.serverUrl + "/ajax_ConfirmFriendRequest.aspx";
		Dictionary<string, string> ConnectForm = new Dictionary<string, string> ();
		ConnectForm.Add ("user_key", Memory.Instance.userkey);
		ConnectForm.Add ("UUID_Player", Memory.Instance.uuid);
		ConnectForm.Add ("UUID_Friend", friend_userkey);
		ConnectForm.Add ("Confirm", "YES");
		PublicManager.m_HttpRequesterGet.Request_Form (ConnectUrl, ConnectForm, AcceptActionYES, Fail_Connect);
	}

	void AcceptActionYES(XmlDocument xmlData)
	{
		// The response's whole text is compared with fixed status strings. Only SUCCESS marks the
		// main list for refresh, and the current page is re-fetched in every case so the handled
		// request drops out.
		string success_check = xmlData.InnerText;
		if (success_check == "SUCCESS")
		{
			PublicManager.m_MainController.MsgBox (msystem.TextLoad (136), msystem.TextLoad (3), 0, string.Empty);
			isRefreshList = true;

		}
		else if (success_check == "FRIEND_FULL")
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(137), msystem.TextLoad(3), 0, string.Empty);
		}
		else if (success_check == "FRIEND_TARGET_FULL")
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(138), msystem.TextLoad(3), 0, string.Empty);
		}
		else
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
		}

		GetRequestList ();
	}
	#endregion

	#region 친구 삭제
	public void AcceptFriend_CANCEL(string friend_userkey)
	{
		PublicManager.m_MainController.ShowLoading ();
		// 서버 통신 준비
		string ConnectUrl = Memory.Instance.serverUrl + "/ajax_ConfirmFriendRequest.aspx";
		Dictionary<string, string> ConnectForm = new Dictionary<string, string> ();
		ConnectForm.Add ("user_key", Memory.Instance.userkey);
		ConnectForm.Add ("UUID_Player", Memory.Instance.uuid);
		ConnectForm.Add ("UUID_Friend", friend_userkey);
		ConnectForm.Add ("Confirm", "NO");
		PublicManager.m_HttpRequesterGet.Request_Form (ConnectUrl, ConnectForm, AcceptActionNO, Fail_Connect);
	}

	void AcceptActionNO(XmlDocument xmlData)
	{
		// The decline response isn't inspected; any response marks the main list for refresh and
		// reloads the page.
		isRefreshList = true;
		GetRequestList ();
	}
	#endregion

	void GetAssetBundle_EquipItem()
	{
		
		Asset_EquipItem_clip = null;
		// The badge bundle is reloaded on every fetch, and its completion is what finally calls
		// ShowFriendList.
		PublicManager.m_AssetLoader.GetSingleAssetBundle ("icon_badge.unity3d", GetComplete_EquilItem);
	}

	void GetComplete_EquilItem(AssetBundle tmp_AssetBundle)
	{
		Asset_EquipItem_clip = Memory.LoadAsset<tk2dSpriteAnimation> (tmp_AssetBundle , "clip");
		tmp_AssetBundle.Unload (false);

		ShowFriendList ();
	}

	void ShowBadgeIcon(GameObject Slot, string badge_id)
	{

		// "0" means no badge and hides both the badge and its effect. Otherwise the db_equip_item
		// row supplies the clip, and an effect_clip of "-" means there is no effect animation.
		if (badge_id == "0") {
			Slot.transform.Find ("user_badge").gameObject.SetActive(false);
			Slot.transform.Find ("user_effect").gameObject.SetActive(false);
		} else {
			Dictionary<string, string> clipData = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_equip_item","item_id", badge_id)[0];

			tk2dSpriteAnimator itemAni = Slot.transform.Find("user_badge").GetComponent<tk2dSpriteAnimator> ();
			
			itemAni.gameObject.SetActive (true);
			itemAni.Library = Asset_EquipItem_clip as tk2dSpriteAnimation;
			itemAni.Play(clipData["clip_name"]);
			
			if (clipData ["effect_clip"] == "-") {
				Slot.transform.Find ("user_effect").gameObject.SetActive(false);
			} else {
				tk2dSpriteAnimator itemAni2 = Slot.transform.Find("user_effect").GetComponent<tk2dSpriteAnimator> ();
				
				itemAni2.gameObject.SetActive (true);
				itemAni2.Library = Asset_EquipItem_clip as tk2dSpriteAnimation;
				itemAni2.Play(clipData["effect_clip"]);
			}
		}
	}

	void ShowBadgeEmoticon(GameObject Slot,string badge_id2)
	{
		// Same rule as ShowBadgeIcon, but for the single emoticon animator.
		if (badge_id2 == "0") {
			Slot.transform.Find ("user_emoticon").gameObject.SetActive(false);
		} else {
			Dictionary<string, string> clipData = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_equip_item","item_id", badge_id2)[0];
			tk2dSpriteAnimator itemAni = Slot.transform.Find ("user_emoticon").GetComponent<tk2dSpriteAnimator> ();
			
			itemAni.gameObject.SetActive (true);
			itemAni.Library = Asset_EquipItem_clip as tk2dSpriteAnimation;
			itemAni.Play(clipData["clip_name"]);
		}
	}
}
