/*
 * Shows one running exploration in a window. It builds a table of participants from the server
 * result, loads the background, the character animations and the voice assets one after another
 * through callbacks, counts down to the finish time, and sends cancel or complete requests.
 * ShowWindow fills setUserList and requests the background. LoadBGAssetComplete starts a chain in
 * which LoadGroupAsset, the load callbacks and the two Set…AniGroupAsset methods call each other,
 * moving now_load_index forward once per participant, until LoadVoiceDotAsset and then
 * ShowRestTime run. A successful completion sets tamhum_process_end, which turns ShowRestTime off
 * and makes UnloadAsset open a story or illust panel when the window closes.
 */
using Syderex.CodeExtensions;
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class Tamhum_Gogo : MonoBehaviour {
	/// <summary>
	/// The reward type, id and count are copied from the server result in ShowWindow and sent back
	/// unchanged as form fields in TamhumComplete.
	/// </summary>
	private int get_reward_item_type;
	private int get_reward_item_id;
	private int get_reward_item_count;
	private int get_explored_count;
	/// <summary>
	/// Stored as 1 or 0 rather than a bool because it goes out as the form string "1" or "0".
	/// </summary>
	private int get_is_unlimited_type;
	/// <summary>
	/// Rows from db_tamhum_list that match the explore id; only row 0 is ever read.
	/// </summary>
	private Dictionary<int, Dictionary<string, string>> getTamhumDB;
	/// <summary>
	/// Key 0 is the player and keys 1..n are the helper friends in list order. A key is also the
	/// slot in CharaList and CharaFocus, and the name of a tapped character object minus one.
	/// </summary>
	private Dictionary<int, Dictionary<string, string>> setUserList;
	/// <summary>
	/// Set only by GetRewardItem after the server confirms completion.
	/// </summary>
	private bool tamhum_process_end;
	/// <summary>
	/// Computed from the local clock in ShowWindow; Update, ShowRestTime and TamhumNowComplete all
	/// measure the remaining time against it.
	/// </summary>
	private DateTime Finish_Time;
	private TimeSpan Check_Time;
	private bool ShowTamhumTime;
	/// <summary>
	/// Seconds component of the span last drawn, so the label is rewritten only when that digit
	/// changes.
	/// </summary>
	private int PrevTamhumTime;
	/// <summary>
	/// Participants are drawn into these arrays by setUserList key, so the number of participants
	/// must not exceed the array length.
	/// </summary>
	public GameObject[] CharaList = new GameObject[5];
	public GameObject[] CharaFocus = new GameObject[5];
	public tk2dBaseSprite Main_Sprite_BG;
	public tk2dBaseSprite FriendInfo_AvataIcon;
	public tk2dTextMesh FriendInfo_MandCount;
	public tk2dTextMesh FriendInfo_IllustCount;
	public RPGTextMesh FriendInfo_UserName;
	public RPGTextMesh FriendInfo_UserComment;
	public GameObject FriendInfo_RequestButton;
	public tk2dBaseSprite FriendInfo_InfoIcon;
	public tk2dTextMesh Main_Label_RestTime;
	public RPGTextMesh Main_Label_TitleText;
	public RPGTextMesh Main_Label_RewardText;
	public RPGTextMesh Main_Label_DisableCanceling;
	public GameObject Main_Button_Cancel;
	public GameObject Main_Button_Instance;
	public GameObject Main_Button_Complete;
	/// <summary>
	/// Cursor of the asset chain: the setUserList key being loaded and the animation group chosen
	/// for it.
	/// </summary>
	private int now_load_index;
	private string now_load_group;
	/// <summary>
	/// Groups already handled in the current chain. A later participant from the same group goes
	/// straight to the setter and reuses the clip cached in Asset_Tamhum_Group_clip.
	/// </summary>
	private List<string> Tamhum_Load_Check;
	private Dictionary<string, object> Asset_Tamhum_Group_col;
	private Dictionary<string, object> Asset_Tamhum_Group_clip;
	private int load_voice_dot_index;
	/// <summary>
	/// Parallel lists: the voice asset id and the table type ("normal" or "mix") share an index. A
	/// repeated id is skipped, so the type recorded is that of the first participant who used the
	/// asset.
	/// </summary>
	private List<string> load_voice_dot_id = new List<string>();
	private List<string> load_voice_type = new List<string>();
	/// <summary>
	/// Written by TouchedChara and read by the LoadMandrakeIcon callback; set_load_avata is also
	/// used by ShowFriendAvataInfo.
	/// </summary>
	private string load_mandrake_type;
	private string load_mandrake_icon;
	private string load_mandrake_group;
	private string set_load_avata;

	private void Start() {
		// Takes the stored push id, or 0 if none is stored.
		Memory.Instance.Push_ID = (int)Storage.Load("PUSHID", 0);
		// Brings the main BGM channel almost to silence; LoadBGAssetComplete starts this window's
		// own BGM.
		PublicManager.m_SoundController.SetVolume(Memory.Instance.MainBGM_Chanel, 0.0001f);
		CharaFocusOff();
		// The action buttons stay hidden until the load chain finishes and ShowRestTime picks
		// which ones to show.
		Main_Button_Cancel.SetActive(false);
		Main_Button_Instance.SetActive(false);
		Main_Button_Complete.SetActive(false);
		Main_Label_DisableCanceling.gameObject.SetActive(false);
	}

	/// <summary>
	/// Unloads before destroying so the bundles kept in the shared Memory collections are released.
	/// UnloadAsset may also open the reward story panel.
	/// </summary>
	public void CloseWin() {
		PublicManager.m_SoundController.PlaySE_ID(9);
		UnloadAsset();
		Destroy(gameObject);
	}

	/// <summary>
	/// Unloads every bundle this window keeps in Memory. After a completed exploration it also
	/// opens the reward panel. ShowWindow calls it first to drop anything left from an earlier use.
	/// </summary>
	private void UnloadAsset() {
		Memory.Instance.VoiceDot.Clear();
		if (Memory.Instance.get_AniAssetBundle.Count > 0) {
			// Unload(true) also destroys the objects loaded from each bundle. The dictionary is
			// cleared only after the loop, because changing it inside the foreach would throw.
			foreach (KeyValuePair<string, AssetBundle> keyValuePair in Memory.Instance.get_AniAssetBundle) {
				Memory.Instance.get_AniAssetBundle[keyValuePair.Key].Unload(true);
			}
			Memory.Instance.get_AniAssetBundle.Clear();
		}
		if (Memory.Instance.get_AniAssetBundleMix.Count > 0) {
			foreach (KeyValuePair<string, AssetBundle> keyValuePair2 in Memory.Instance.get_AniAssetBundleMix) {
				Memory.Instance.get_AniAssetBundleMix[keyValuePair2.Key].Unload(true);
			}
			Memory.Instance.get_AniAssetBundleMix.Clear();
		}
		// LoadBGAssetComplete creates these three lookups in the same pass that stores the
		// background bundle, so they are cleared together with it.
		if (Memory.Instance.get_AssetBundle_TamhumBG != null) {
			Memory.Instance.get_AssetBundle_TamhumBG.Unload(true);
			Asset_Tamhum_Group_col.Clear();
			Asset_Tamhum_Group_clip.Clear();
			Tamhum_Load_Check.Clear();
		}
		if (Memory.Instance.get_AssetBundle_VoiceDot.Count > 0) {
			for (int i = 0; i < Memory.Instance.get_AssetBundle_VoiceDot.Count; i++) {
				Memory.Instance.get_AssetBundle_VoiceDot[i].Unload(true);
			}
			Memory.Instance.get_AssetBundle_VoiceDot.Clear();
			Memory.Instance.VoiceDot.Clear();
		}
		// "-" marks an empty field. A story plus an illust opens the story panel with the illust
		// id and true. A story alone opens it with 0 and false. An illust alone opens the illust
		// detail panel.
		if (tamhum_process_end) {
			if (getTamhumDB[0]["reward_story"] != "-") {
				if (getTamhumDB[0]["reward_illust"] != "-") {
					PublicControl.m_SceneControl.Open_StoryPanel(getTamhumDB[0]["reward_story"].ToInt(), getTamhumDB[0]["reward_illust"].ToInt(), true);
					return;
				}
				PublicControl.m_SceneControl.Open_StoryPanel(getTamhumDB[0]["reward_story"].ToInt(), 0, false);
				return;
			} else if (getTamhumDB[0]["reward_illust"] != "-") {
				PublicControl.m_SceneControl.Open_DetailIllustPanel(getTamhumDB[0]["reward_illust"], true);
			}
		}
	}

	/// <summary>
	/// Hides every highlight marker; TouchedChara calls it before turning one on, so that only one
	/// marker is visible.
	/// </summary>
	private void CharaFocusOff() {
		for (int i = 0; i < CharaFocus.Length; i++) {
			CharaFocus[i].SetActive(false);
		}
	}

	/// <summary>
	/// Entry point. It stores the result, builds setUserList and requests the background bundle;
	/// each later step runs from the callback of the step before it.
	/// </summary>
	public void ShowWindow(GetRunningExploreResult result) {
		UnloadAsset();
		getTamhumDB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tamhum_list", "id", result.explore_id.ToString());
		if (Memory.Instance.ReviewMode) {
			// Review mode overrides the background number in the fetched row.
			getTamhumDB[0]["tamhum_bg_no"] = "1";
		}
		Main_Label_TitleText.Text = ((getTamhumDB[0]["name"]));
		string DataById = OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDataById("db_tamhum_map", "area_name", getTamhumDB[0]["area_id"]);
		// "avata" as go_mand_id means the player's avatar was sent out. The reward text then uses
		// the unescaped nickname; otherwise it uses the title and name of the type "0" mandrake.
		if (getTamhumDB[0]["go_mand_id"] == "avata") {
			Main_Label_RewardText.Text = string.Format(msystem.TextLoad(266), WWW.UnEscapeURL(Memory.Instance.user_nick), DataById);
		} else {
			Dictionary<string, string> mandrakeData = msystem.GetMandrakeData("0", getTamhumDB[0]["go_mand_id"]);
			string str = string.Format("{0} {1}", mandrakeData["character_title"], mandrakeData["character_name"]);
			Main_Label_RewardText.Text = string.Format(msystem.TextLoad(266), str, DataById);
		}
		// Example: left_complete_in_second = 5400 puts the finish 1.5 hours from now, and Update
		// first draws "01:30:00".
		Finish_Time = DateTime.Now.AddSeconds(result.left_complete_in_second);
		ShowTamhumTime = true;
		get_reward_item_type = result.reward_item_type;
		get_reward_item_id = result.reward_item_id;
		get_reward_item_count = result.reward_item_count;
		get_explored_count = result.explred_count;
		if (result.is_unlimited_type) {
			get_is_unlimited_type = 1;
		} else {
			get_is_unlimited_type = 0;
		}
		setUserList = new Dictionary<int, Dictionary<string, string>>();
		// Runs Count + 1 times: i == 0 is the player and i >= 1 reads helper i - 1. With two
		// helpers the keys are 0, 1 and 2.
		for (int i = 0; i <= result.helper_friend_list.Count; i++) {
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			if (i == 0) {
				dictionary.Add("user_type", "player");
				dictionary.Add("user_key", Memory.Instance.userkey);
				dictionary.Add("user_nick", Memory.Instance.user_nick);
				if (getTamhumDB[0]["go_mand_id"] == "avata") {
					dictionary.Add("user_avata", Memory.Instance.user_avataid);
					Dictionary<string, string> dictionary5 = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", Memory.Instance.user_avataid)[0];
					Dictionary<string, string> mandrakeData4 = msystem.GetMandrakeData(dictionary5["m_type"], dictionary5["m_id"]);
					// A mix avatar stores the id of the mandrake data row; a normal avatar maps
					// the avatar id to its normal mandrake id.
					if (dictionary5["type"] == "mix") {
						dictionary.Add("user_chara", mandrakeData4["id"]);
						dictionary.Add("user_avata_type", "mix");
					} else {
						dictionary.Add("user_chara", msystem.GetNormalMandIDfromAvata(Memory.Instance.user_avataid));
						dictionary.Add("user_avata_type", "normal");
					}
				} else {
					// A named mandrake was sent out. The loop keeps the last avatar row of type
					// "mand" with m_type "0" for that m_id, and "1" stays if no row matches.
					Dictionary<int, Dictionary<string, string>> dictionary6 = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "m_id", getTamhumDB[0]["go_mand_id"]);
					string value = "1";
					for (int j = 0; j < dictionary6.Count; j++) {
						if (dictionary6[j]["type"] == "mand" && dictionary6[j]["m_type"] == "0") {
							value = dictionary6[j]["id"];
						}
					}
					dictionary.Add("user_avata", value);
					dictionary.Add("user_chara", getTamhumDB[0]["go_mand_id"]);
					dictionary.Add("user_avata_type", "normal");
				}
				dictionary.Add("user_mand_count", msystem.GetAllMandrakeCount().ToString());
				dictionary.Add("user_illust_count", msystem.GetIllustHaveCount().ToString());
				dictionary.Add("user_comment", Memory.Instance.user_comment);
				// TouchedChara shows the friend-request button only for the exact string "False",
				// so the player's "0" never shows it.
				dictionary.Add("user_is_friend", "0");
			} else {
				dictionary.Add("user_type", "friend");
				dictionary.Add("user_key", result.helper_friend_list[i - 1].user_key.ToString());
				dictionary.Add("user_nick", result.helper_friend_list[i - 1].nick);
				dictionary.Add("user_avata", result.helper_friend_list[i - 1].avata.ToString());
				// An avatar of 0 is looked up as 1; user_avata keeps the raw value, and
				// TouchedChara applies the same mapping later.
				int num2 = result.helper_friend_list[i - 1].avata;
				if (num2 == 0) {
					num2 = 1;
				}
				Dictionary<string, string> dictionary7 = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", num2.ToString())[0];
				Dictionary<string, string> mandrakeData5 = msystem.GetMandrakeData(dictionary7["m_type"], dictionary7["m_id"]);
				if (dictionary7["type"] == "mix") {
					dictionary.Add("user_chara", mandrakeData5["id"]);
					dictionary.Add("user_avata_type", "mix");
				} else {
					if (Memory.Instance.ReviewMode && OwlStringExtensions.ToInt(dictionary7["group"]) > Memory.Instance.ReviewGroupLimit) {
						mandrakeData5 = msystem.GetMandrakeData(dictionary7["m_type"], "1");
					}
					dictionary.Add("user_chara", msystem.GetNormalMandIDfromAvata(result.helper_friend_list[i - 1].avata.ToString()));
					dictionary.Add("user_avata_type", "normal");
				}
				dictionary.Add("user_mand_count", result.helper_friend_list[i - 1].cnt_mandrake.ToString());
				dictionary.Add("user_illust_count", result.helper_friend_list[i - 1].cnt_illust.ToString());
				dictionary.Add("user_comment", result.helper_friend_list[i - 1].comment);
				dictionary.Add("user_is_friend", result.helper_friend_list[i - 1].is_my_friend.ToString());
			}
			setUserList.Add(i, dictionary);
		}
		// The bundle name comes from tamhum_bg_no, for example "3" gives story_bg_3.unity3d. Its
		// callback starts the rest of the loading.
		PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("story_bg_{0}.unity3d", getTamhumDB[0]["tamhum_bg_no"]), new AssetBundleLoader.dlg_LoadAB(LoadBGAssetComplete));
	}

	private void LoadBGAssetComplete(AssetBundle tmp_AssetBundle) {
		// The atlas and the sprite use the same number as the bundle name.
		tk2dSpriteCollectionData tk2dSpriteCollectionData = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("atlas_story_bg_{0}", getTamhumDB[0]["tamhum_bg_no"]));
		Main_Sprite_BG.SetSprite(tk2dSpriteCollectionData, string.Format("story_bg_{0}", getTamhumDB[0]["tamhum_bg_no"]));
		Main_Sprite_BG.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
		// Kept in Memory so UnloadAsset can release the bundle when the window closes or is
		// reused.
		Memory.Instance.get_AssetBundle_TamhumBG = tmp_AssetBundle;
		PublicManager.m_SoundController.PlaySE_ID(9);
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
		PublicManager.m_SoundController.PlayBGM_ID(4);
		// Resets the chain cursor and starts new lookups for this run before the first participant
		// is loaded.
		now_load_index = 0;
		Tamhum_Load_Check = new List<string>();
		Asset_Tamhum_Group_col = new Dictionary<string, object>();
		Asset_Tamhum_Group_clip = new Dictionary<string, object>();
		LoadGroupAsset();
	}

	/// <summary>
	/// One step per participant. Each branch either starts an async load whose callback reaches a
	/// setter, or reaches a setter directly; the setter moves now_load_index forward and calls back
	/// here. When the index reaches setUserList.Count, voice loading begins.
	/// </summary>
	private void LoadGroupAsset() {
		if (now_load_index < setUserList.Count) {
			// Chooses the bundle dictionary, the file name pattern and the setter. It stays
			// "normal" for normal avatars and for mix avatars whose parent type is not "2".
			string key = "normal";
			if ((setUserList[now_load_index]["user_avata_type"]) == "normal") {
				Dictionary<string, string> mandrakeData = msystem.GetMandrakeData("0", (setUserList[now_load_index]["user_chara"]));
				now_load_group = mandrakeData["group"];
				if (!load_voice_dot_id.Contains(mandrakeData["voice_dot_asset"])) {
					load_voice_dot_id.Add(mandrakeData["voice_dot_asset"]);
					load_voice_type.Add("normal");
				}
			} else if ((setUserList[now_load_index]["user_avata_type"]) == "mix") {
				Dictionary<string, string> mandrakeData2 = msystem.GetMandrakeData("2", (setUserList[now_load_index]["user_chara"]));
				if (!load_voice_dot_id.Contains(mandrakeData2["voice_dot_asset"])) {
					load_voice_dot_id.Add(mandrakeData2["voice_dot_asset"]);
					load_voice_type.Add("mix");
				}
				// A mix with attribute "1" uses its own anime asset. Any other mix borrows its
				// parent's asset and overwrites user_chara with the parent's id, so the setter
				// reads anime_clip from the parent's row.
				if (mandrakeData2["attribute"] == "1") {
					now_load_group = mandrakeData2["anime_asset"];
					key = "mix";
				} else if (mandrakeData2["attribute"] != "1") {
					Dictionary<string, string> mandrakeData3 = msystem.GetMandrakeData(mandrakeData2["parent_type"], mandrakeData2["parent_id"]);
					if (mandrakeData2["parent_type"] == "2") {
						now_load_group = mandrakeData3["anime_asset"];
						setUserList[now_load_index]["user_chara"] = mandrakeData3["id"];
						key = "mix";
					} else {
						now_load_group = mandrakeData3["group"];
						setUserList[now_load_index]["user_chara"] = mandrakeData3["id"];
					}
				}
			}
			if (key == "normal") {
				// The first time a group appears in this chain, a bundle already in Memory is
				// passed to the callback synchronously, and a missing one is requested. A group
				// seen before skips straight to the setter.
				if (!Tamhum_Load_Check.Contains(now_load_group)) {
					Tamhum_Load_Check.Add(now_load_group);
					if (!Memory.Instance.get_AniAssetBundle.ContainsKey(now_load_group)) {
						PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("ani_group_{0}.unity3d", now_load_group), new AssetBundleLoader.dlg_LoadAB(LoadAssetAnimation));
						return;
					}
					LoadAssetAnimation(Memory.Instance.get_AniAssetBundle[now_load_group]);
					return;
				} else {
					SetAniGroupAsset();
					return;
				}
			} else if (key == "mix") {
				if (!Tamhum_Load_Check.Contains(now_load_group)) {
					Tamhum_Load_Check.Add(now_load_group);
					if (!Memory.Instance.get_AniAssetBundleMix.ContainsKey(now_load_group)) {
						PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("{0}.unity3d", now_load_group), new AssetBundleLoader.dlg_LoadAB(LoadMixMandAssetEnd));
						return;
					}
					LoadMixMandAssetEnd(Memory.Instance.get_AniAssetBundleMix[now_load_group]);
					return;
				} else {
					SetMixAniGroupAsset();
					return;
				}
			}
		} else {
			LoadVoiceDotAsset();
		}
	}

	/// <summary>
	/// The Add throws on a duplicate key, so Tamhum_Load_Check must allow only one call per group
	/// in each chain. The bundle goes into Memory only if it is new there.
	/// </summary>
	private void LoadAssetAnimation(AssetBundle tmp_AssetBundle) {
		Asset_Tamhum_Group_clip.Add(now_load_group, Memory.LoadAsset<tk2dSpriteAnimation>(tmp_AssetBundle, "clip"));
		if (!Memory.Instance.get_AniAssetBundle.ContainsKey(now_load_group)) {
			Memory.Instance.get_AniAssetBundle.Add(now_load_group, tmp_AssetBundle);
		}
		SetAniGroupAsset();
	}

	/// <summary>
	/// Same as LoadAssetAnimation for the mix dictionary; here the bundle file is named after the
	/// anime asset itself.
	/// </summary>
	private void LoadMixMandAssetEnd(AssetBundle tmp_AssetBundle) {
		Asset_Tamhum_Group_clip.Add(now_load_group, Memory.LoadAsset<tk2dSpriteAnimation>(tmp_AssetBundle, "clip"));
		if (!Memory.Instance.get_AniAssetBundleMix.ContainsKey(now_load_group)) {
			Memory.Instance.get_AniAssetBundleMix.Add(now_load_group, tmp_AssetBundle);
		}
		SetMixAniGroupAsset();
	}

	/// <summary>
	/// Walks load_voice_dot_id by index. "-" means no asset and is skipped by a direct recursive
	/// call. Any other id starts an async load whose callback moves the index forward. When every
	/// id is done, the loading overlay closes and the buttons are chosen.
	/// </summary>
	private void LoadVoiceDotAsset() {
		if (load_voice_dot_index < load_voice_dot_id.Count) {
			if (load_voice_dot_id[load_voice_dot_index] != "-") {
				PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("{0}.unity3d", load_voice_dot_id[load_voice_dot_index]), new AssetBundleLoader.dlg_LoadAB(LoadVoiceDot));
				return;
			}
			load_voice_dot_index++;
			LoadVoiceDotAsset();
			return;
		} else {
			PublicManager.m_MainController.CloseLoading();
			ShowRestTime();
		}
	}

	/// <summary>
	/// A null bundle is skipped without loading any clips. Normal rows load only when "get" is not
	/// "0"; mix rows all load. ContainsKey keeps the first clip stored under each voice_dot name.
	/// </summary>
	private void LoadVoiceDot(AssetBundle tmp_AssetBundle) {
		if (tmp_AssetBundle != null) {
			if (load_voice_type[load_voice_dot_index] == "normal") {
				Dictionary<int, Dictionary<string, string>> dictionary = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_mand_list_normal", "voice_dot_asset", load_voice_dot_id[load_voice_dot_index]);
				for (int i = 0; i < dictionary.Count; i++) {
					if (dictionary[i]["get"] != "0" && !Memory.Instance.VoiceDot.ContainsKey(dictionary[i]["voice_dot"])) {
						Memory.Instance.VoiceDot.Add(dictionary[i]["voice_dot"], Memory.LoadAsset(tmp_AssetBundle, dictionary[i]["voice_dot"]));
					}
				}
			} else {
				Dictionary<int, Dictionary<string, string>> dictionary2 = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_mand_list_mix", "voice_dot_asset", load_voice_dot_id[load_voice_dot_index]);
				if (dictionary2 != null) {
					for (int j = 0; j < dictionary2.Count; j++) {
						if (!Memory.Instance.VoiceDot.ContainsKey(dictionary2[j]["voice_dot"])) {
							Memory.Instance.VoiceDot.Add(dictionary2[j]["voice_dot"], Memory.LoadAsset(tmp_AssetBundle, dictionary2[j]["voice_dot"]));
						}
					}
				}
			}
			// Unload(false) releases the bundle but keeps the clips already loaded into
			// Memory.VoiceDot alive.
			tmp_AssetBundle.Unload(false);
		}
		load_voice_dot_index++;
		LoadVoiceDotAsset();
	}

	/// <summary>
	/// Binds the cached animation to this participant's slot and passes the clip names to the
	/// slot's FSM. Example: anime_clip "m12" in group "4" gives ani_lib "ani_group_4", move "m12_2"
	/// and touch "m12_3".
	/// </summary>
	private void SetAniGroupAsset() {
		CharaList[now_load_index].GetComponent<tk2dSpriteAnimator>().Library = (Asset_Tamhum_Group_clip[now_load_group] as tk2dSpriteAnimation);
		string value = msystem.GetMandrakeData("0", (setUserList[now_load_index]["user_chara"]))["anime_clip"];
		PlayMakerFSM component = CharaList[now_load_index].GetComponent<PlayMakerFSM>();
		component.Fsm.Variables.GetFsmString("ani_lib").Value = string.Format("ani_group_{0}", now_load_group);
		component.Fsm.Variables.GetFsmString("ani_move").Value = string.Format("{0}_2", value);
		component.Fsm.Variables.GetFsmString("ani_touch").Value = string.Format("{0}_3", value);
		component.Fsm.Event("asset_load");
		now_load_index++;
		LoadGroupAsset();
	}

	/// <summary>
	/// Differs from SetAniGroupAsset in two ways: it reads the type "2" table, and ani_lib is the
	/// group name with no prefix.
	/// </summary>
	private void SetMixAniGroupAsset() {
		CharaList[now_load_index].GetComponent<tk2dSpriteAnimator>().Library = (Asset_Tamhum_Group_clip[now_load_group] as tk2dSpriteAnimation);
		string value = msystem.GetMandrakeData("2", (setUserList[now_load_index]["user_chara"]))["anime_clip"];
		PlayMakerFSM component = CharaList[now_load_index].GetComponent<PlayMakerFSM>();
		component.Fsm.Variables.GetFsmString("ani_lib").Value = string.Format("{0}", now_load_group);
		component.Fsm.Variables.GetFsmString("ani_move").Value = string.Format("{0}_2", value);
		component.Fsm.Variables.GetFsmString("ani_touch").Value = string.Format("{0}_3", value);
		component.Fsm.Event("asset_load");
		now_load_index++;
		LoadGroupAsset();
	}

	/// <summary>
	/// Runs when the load chain ends and again from Update when time runs out; after completion it
	/// does nothing. While time remains, the instant button shows and cancel is allowed unless this
	/// is the event exploration area. After that, only the complete button shows.
	/// </summary>
	private void ShowRestTime() {
		if (!tamhum_process_end) {
			Check_Time = Finish_Time - DateTime.Now;
			if (Check_Time.TotalSeconds >= 0.0) {
				if (IsItEventExploring()) {
					EnableCancelButton(false);
					Main_Button_Instance.SetActive(true);
					Main_Button_Complete.SetActive(false);
					return;
				}
				EnableCancelButton(true);
				Main_Button_Instance.SetActive(true);
				Main_Button_Complete.SetActive(false);
				return;
			} else {
				Main_Label_DisableCanceling.gameObject.SetActive(false);
				Main_Button_Cancel.SetActive(false);
				Main_Button_Instance.SetActive(false);
				Main_Button_Complete.SetActive(true);
			}
		}
	}

	protected bool IsItEventExploring() {
		return getTamhumDB[0]["area_id"].ToInt() == msystem.AREA_ID_EXPLORATION;
	}

	/// <summary>
	/// Exactly one of the cancel button and the "cancel disabled" label is visible afterwards.
	/// </summary>
	protected void EnableCancelButton(bool arg_Flag) {
		if (arg_Flag) {
			Main_Label_DisableCanceling.gameObject.SetActive(false);
			Main_Button_Cancel.SetActive(true);
			return;
		}
		Main_Label_DisableCanceling.gameObject.SetActive(true);
		Main_Button_Cancel.SetActive(false);
	}

	/// <summary>
	/// Each frame it recomputes the remaining span. When the span goes negative it switches the
	/// buttons once and stops the countdown.
	/// </summary>
	private void Update() {
		if (ShowTamhumTime) {
			Check_Time = Finish_Time - DateTime.Now;
			if (Check_Time.TotalSeconds < 0.0) {
				ShowRestTime();
				ShowTamhumTime = false;
				return;
			}
			// Redraws only when the seconds digit changes, for example when 01:30:05 becomes
			// 01:30:04.
			if (PrevTamhumTime != Check_Time.Seconds) {
				Main_Label_RestTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", Check_Time.Hours, Check_Time.Minutes, Check_Time.Seconds);
				PrevTamhumTime = Check_Time.Seconds;
			}
		}
	}

	/// <summary>
	/// Shared error path for the cancel and complete requests and for nonzero server results; both
	/// arguments are ignored.
	/// </summary>
	private void Fail_Connect(int result, string message) {
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3), MainCtrl.WindowResult.NONE, string.Empty);
	}

	/// <summary>
	/// Only logs; its name is given as the "no" outcome of the confirm dialogs.
	/// </summary>
	private void ConfirmCancel() {
		Debug.Log("Confirm Cancel...");
	}

	/// <summary>
	/// Passes this object with the method names TamhumCancelConfirm and ConfirmCancel for the
	/// dialog's two outcomes, which is how those private methods are reached.
	/// </summary>
	private void TamhumCancel() {
		PublicManager.m_MainController.Confirm(msystem.TextLoad(239), msystem.TextLoad(3), gameObject, "TamhumCancelConfirm", "ConfirmCancel", 0f);
	}

	/// <summary>
	/// Shows the loading overlay; TamhumCancelComplete or Fail_Connect closes it.
	/// </summary>
	private void TamhumCancelConfirm() {
		PublicManager.m_MainController.ShowLoading();
		string fullAddress = Memory.Instance.serverUrl + "/ajax_CancelExplore.aspx";
		Dictionary<string, string> parameter = new Dictionary<string, string>
		{
			{
				"user_key",
				Memory.Instance.userkey
			},
			{
				"uuid",
				Memory.Instance.uuid
			},
			{
				"explore_id",
				getTamhumDB[0]["id"]
			},
			{
				"explored_count",
				get_explored_count.ToString()
			}
		};
		PublicManager.m_HttpRequester.Request_For_Structured<RequestCancelExploreResult>(fullAddress, parameter, new HttpRequester_ForStructure.Response_Success_Function<RequestCancelExploreResult>(TamhumCancelComplete), new HttpRequester_ForStructure.Response_Error_Function(Fail_Connect));
	}

	/// <summary>
	/// Result 0 removes the scheduled local notification, refreshes the main exploration window
	/// found by its clone name, resumes the main BGM and closes this one. Any other value shows the
	/// generic error.
	/// </summary>
	private void TamhumCancelComplete(RequestCancelExploreResult result) {
		if (result.result == 0) {
			PushNotification_Manager.DelLocalPush(ClientConsts.PushType.TAMHUM);
			PublicManager.m_MainController.MsgBox(msystem.TextLoad(240), msystem.TextLoad(3), MainCtrl.WindowResult.NONE, string.Empty);
			PublicManager.m_MainController.CloseLoading();
			GameObject.Find("Tamhum_Main(Clone)").GetComponent<Tamhum_Main>().ShowWindow();
			PublicManager.m_SoundController.PlayBGM_ResumeMain();
			CloseWin();
			return;
		}
		Fail_Connect(0, "error");
	}

	/// <summary>
	/// The price is one unit per started 30 minutes left, multiplied by the tamhum_complete_price
	/// setting. Example: 2700 s left gives 2700/60/30 = 1.5, rounded up to 2; with a setting of 3
	/// the price is 6. If a little time has already passed, a value such as -0.2 rounds up to 0.
	/// </summary>
	private void TamhumNowComplete() {
		Check_Time = Finish_Time - DateTime.Now;
		float value = Convert.ToSingle(Check_Time.TotalSeconds);
		int num = Mathf.CeilToInt(value / 60f / 30f) * msystem.SettingLoad("tamhum_complete_price").ToInt();
		List<string> list = new List<string>();
		// The list is [user data slot, price]; TamhumNowCompleteConfirm receives it back and
		// checks the balance of that slot.
		list.Add("2");
		list.Add(num.ToString());
		PublicManager.m_MainController.ConfirmMoney(list, msystem.TextLoad(241), msystem.TextLoad(3), gameObject, "TamhumNowCompleteConfirm", "ConfirmCancel");
	}

	/// <summary>
	/// With enough balance it completes and sends the price as use_star. Otherwise it opens the
	/// shop with text id slot + 30, for example slot 2 gives text 32.
	/// </summary>
	private void TamhumNowCompleteConfirm(List<string> setPriceList) {
		if (msystem.LoadUserData()[(setPriceList[0]).ToInt()] >= (setPriceList[1]).ToInt()) {
			PublicManager.m_MainController.ShowLoading();
			TamhumComplete(setPriceList[1]);
			return;
		}
		PublicManager.m_MainController.GoShop(msystem.TextLoad((setPriceList[0]).ToInt() + 30), msystem.TextLoad(3), (setPriceList[0]).ToInt());
	}

	/// <summary>
	/// Completion after the timer ends, which costs nothing, so use_star is "0".
	/// </summary>
	private void TamhumCompleteTouched() {
		PublicManager.m_SoundController.PlaySE_ID(9);
		PublicManager.m_MainController.ShowLoading();
		TamhumComplete("0");
	}

	/// <summary>
	/// Sends back the reward values stored by ShowWindow together with use_star; GetRewardItem
	/// handles success and Fail_Connect handles a transport error.
	/// </summary>
	private void TamhumComplete(string use_star = "0") {
		string fullAddress = Memory.Instance.serverUrl + "/ajax_CompleteExplore.aspx";
		Dictionary<string, string> parameter = new Dictionary<string, string>
		{
			{
				"user_key",
				Memory.Instance.userkey
			},
			{
				"uuid",
				Memory.Instance.uuid
			},
			{
				"explore_id",
				getTamhumDB[0]["id"]
			},
			{
				"explored_count",
				get_explored_count.ToString()
			},
			{
				"is_unlimited_type",
				get_is_unlimited_type.ToString()
			},
			{
				"use_star",
				use_star
			},
			{
				"reward_item_type",
				get_reward_item_type.ToString()
			},
			{
				"reward_item_id",
				get_reward_item_id.ToString()
			},
			{
				"reward_item_count",
				get_reward_item_count.ToString()
			}
		};
		PublicManager.m_HttpRequester.Request_For_Structured<RequestCompleteExploreResult>(fullAddress, parameter, new HttpRequester_ForStructure.Response_Success_Function<RequestCompleteExploreResult>(this.GetRewardItem), new HttpRequester_ForStructure.Response_Error_Function(this.Fail_Connect));
	}

	/// <summary>
	/// On result 0, applies the reward by type: 1 is user data (ids 1 and 2 add a text line), 2 is
	/// an item count, and 3, 4 and 5 are mandrake counts for tables 0, 1 and 2 with a find popup.
	/// An unknown type adds no line. Each line starts with a newline and is placed into text 245.
	/// </summary>
	private void GetRewardItem(RequestCompleteExploreResult result) {
		if (result.result != 0) {
			Fail_Connect(0, "error");
			return;
		}
		PushNotification_Manager.DelLocalPush(ClientConsts.PushType.TAMHUM);
		string str = string.Empty;
		Dictionary<string, string> mandrakeData = new Dictionary<string, string>();
		switch (result.reward_item_type) {
		case 1:
			msystem.ChangeUserData(result.reward_item_id, result.reward_item_count, true);
			if (result.reward_item_id == 1) {
				str = str + Environment.NewLine + string.Format(msystem.TextLoad(246), result.reward_item_count);
			} else if (result.reward_item_id == 2) {
				str = str + Environment.NewLine + string.Format(msystem.TextLoad(247), result.reward_item_count);
			}
			break;
		case 2:
			msystem.ChangeItemCount(result.reward_item_id, true, result.reward_item_count);
			if (result.reward_item_id == (int)GlobalConsts.ItemType_2_ItemNumber.Watering) {
				str = str + Environment.NewLine + string.Format(msystem.TextLoad(249), result.reward_item_count);
			}
			break;
		case 3:
			msystem.SaveMandrakeCount(0, result.reward_item_id, result.reward_item_count);
			mandrakeData = msystem.GetMandrakeData("0", result.reward_item_id.ToString());
			str = str + Environment.NewLine + string.Format(msystem.TextLoad(248), mandrakeData["character_title"], mandrakeData["character_name"]);
			PublicControl.m_SceneControl.Open_NewFindItem("mail_mandrake", result.reward_item_id.ToString(), "0");
			break;
		case 4:
			msystem.SaveMandrakeCount(1, result.reward_item_id, result.reward_item_count);
			mandrakeData = msystem.GetMandrakeData("1", result.reward_item_id.ToString());
			str = str + Environment.NewLine + string.Format(msystem.TextLoad(248), mandrakeData["character_title"], mandrakeData["character_name"]);
			PublicControl.m_SceneControl.Open_NewFindItem("mail_mandrake", result.reward_item_id.ToString(), "1");
			break;
		case 5:
			msystem.SaveMandrakeCount(2, result.reward_item_id, result.reward_item_count);
			mandrakeData = msystem.GetMandrakeData("2", result.reward_item_id.ToString());
			str = str + Environment.NewLine + string.Format(msystem.TextLoad(248), mandrakeData["character_title"], mandrakeData["character_name"]);
			PublicControl.m_SceneControl.Open_NewFindItem("mail_mandrake", result.reward_item_id.ToString(), "2");
			break;
		}
		if (getTamhumDB[0]["reward_story"] != "-") {
			str = str + Environment.NewLine + msystem.TextLoad(250);
		}
		if (getTamhumDB[0]["reward_illust"] != "-") {
			str = str + Environment.NewLine + msystem.TextLoad(251);
		}
		// Passes result.use_star for user data slot 2, the slot whose balance
		// TamhumNowCompleteConfirm checked, with the flag false while rewards pass true.
		msystem.ChangeUserData(2, result.use_star, false);
		msystem.SaveTamhumData(result.explore_id);
		GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
		PublicManager.m_MainController.CloseLoading();
		GameObject.Find("Tamhum_Main(Clone)").GetComponent<Tamhum_Main>().ShowWindow();
		PublicManager.m_MainController.CompConfirm(string.Format(msystem.TextLoad(245), str), msystem.TextLoad(3), gameObject, "TamhumCompleteConfirm", "TamhumCompleteConfirm", 0f);
		int num = msystem.GetIllustHaveCount();
		// For illust counts 1 through 10, each count sends its checkpoint event once; the saved
		// flag stops it from repeating.
		if (0 < num && num <= 10 &&
		    !Load.LoadBool(string.Format("CheckPoint_GetIllust_{0}", num))) {
			IGAWorksManager.IGAW_SetFirst(string.Format("CheckPoint_GetIllust_{0}", num));
			Save.SaveBool(string.Format("CheckPoint_GetIllust_{0}", num), true);
		}
		// Removes the stored entry whose key name msystem encrypts.
		PlayerPrefs.DeleteKey(msystem.EncryptString("LOCAL_RECOMMEND_FRIEND"));
		// From here ShowRestTime does nothing and closing the window opens the reward story or
		// illust; all action buttons are hidden.
		tamhum_process_end = true;
		Main_Button_Cancel.SetActive(false);
		Main_Button_Instance.SetActive(false);
		Main_Button_Complete.SetActive(false);
	}

	/// <summary>
	/// The completion dialog names this method for both outcomes, so either choice resumes the main
	/// BGM and closes the window.
	/// </summary>
	private void TamhumCompleteConfirm() {
		PublicManager.m_SoundController.PlayBGM_ResumeMain();
		CloseWin();
	}

	private void CloseFriend() {
		PublicManager.m_SoundController.PlaySE_ID(1);
		CharaFocusOff();
		GetComponent<PlayMakerFSM>().Fsm.Event("close_friend");
	}

	/// <summary>
	/// Character objects are named "1" to "5". The name minus one gives the slot and the
	/// setUserList key, so "3" is key 2, the second helper.
	/// </summary>
	private void TouchedChara(GameObject chara_obj) {
		PublicManager.m_SoundController.PlaySE_ID(2);
		CharaFocusOff();
		CharaFocus[chara_obj.name.ToInt() - 1].SetActive(true);
		CharaList[chara_obj.name.ToInt() - 1].GetComponent<PlayMakerFSM>().Fsm.Event("touched_anime");
		set_load_avata = setUserList[chara_obj.name.ToInt() - 1]["user_avata"];
		if (set_load_avata == "0") {
			set_load_avata = "1";
		}
		FriendInfo_MandCount.text = (setUserList[chara_obj.name.ToInt() - 1]["user_mand_count"]);
		FriendInfo_IllustCount.text = (setUserList[chara_obj.name.ToInt() - 1]["user_illust_count"]);
		FriendInfo_UserName.Text = WWW.UnEscapeURL((setUserList[chara_obj.name.ToInt() - 1]["user_nick"]));
		Dictionary<string, string> dictionary = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", set_load_avata)[0];
		string text = dictionary["m_id"];
		load_mandrake_type = dictionary["type"];
		load_mandrake_icon = dictionary["icon"];
		Dictionary<string, string> mandrakeData = msystem.GetMandrakeData(dictionary["m_type"], text);
		// In review mode a normal avatar above the group limit is shown with the first mandrake's
		// icon and data.
		if (load_mandrake_type == "mand" &&
			Memory.Instance.ReviewMode && (mandrakeData["group"]).ToInt() > Memory.Instance.ReviewGroupLimit) {
			load_mandrake_icon = "mandrake_n_1";
			mandrakeData = msystem.GetMandrakeData(dictionary["m_type"], "1");
		}
		load_mandrake_group = mandrakeData["group"];
		FriendInfo_UserComment.Text = (mandrakeData["character_title"] + " " + mandrakeData["character_name"]);
		if (mandrakeData["voice_dot"] != "-") {
			PublicManager.m_SoundController.PlaySE_VoiceDot(mandrakeData["voice_dot"]);
		}
		// The request button shows only for the exact string "False". The row's id goes to the
		// button component so that it can call RequestFriend back with it.
		if ((setUserList[chara_obj.name.ToInt() - 1]["user_is_friend"]) == "False") {
			FriendInfo_RequestButton.SetActive(true);
			FriendInfo_RequestButton.GetComponent<Tamhum_FriendYoChung>().select_chara_no = chara_obj.name;
			FriendInfo_InfoIcon.gameObject.SetActive(true);
			FriendInfo_InfoIcon.SetSprite("UI_tamhum_info_choochun");
		} else {
			FriendInfo_RequestButton.SetActive(false);
			FriendInfo_InfoIcon.gameObject.SetActive(false);
			if ((setUserList[chara_obj.name.ToInt() - 1]["user_type"]) == "player") {
				FriendInfo_InfoIcon.gameObject.SetActive(true);
				FriendInfo_InfoIcon.SetSprite("UI_tamhum_info_me");
			}
		}
		PublicManager.m_MainController.ShowLoading();
		// The icon bundle depends on the avatar type: "mix" loads icon_mix and "mand" loads
		// icon_mand_group followed by the group.
		if (load_mandrake_type == "mix") {
			PublicManager.m_AssetLoader.GetSingleAssetBundle("icon_mix.unity3d", new AssetBundleLoader.dlg_LoadAB(LoadMandrakeIcon));
			return;
		}
		if (load_mandrake_type == "mand") {
			PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("icon_mand_group{0}.unity3d", load_mandrake_group), new AssetBundleLoader.dlg_LoadAB(LoadMandrakeIcon));
		}
	}

	/// <summary>
	/// Reads the type, group and icon name that TouchedChara stored before the async load.
	/// Unload(false) keeps the loaded atlas usable for the sprite.
	/// </summary>
	private void LoadMandrakeIcon(AssetBundle tmp_AssetBundle) {
		object obj = null;
		if (load_mandrake_type == "mix") {
			obj = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_mix");
		} else {
			obj = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("atlas_icon_mand_group{0}", load_mandrake_group));
		}
		tmp_AssetBundle.Unload(false);
		FriendInfo_AvataIcon.SetSprite((obj as tk2dSpriteCollectionData), load_mandrake_icon);
		PublicManager.m_MainController.CloseLoading();
		GetComponent<PlayMakerFSM>().Fsm.Event("show_friend");
	}

	/// <summary>
	/// Uses the avatar of the character tapped last, always with the type "mand".
	/// </summary>
	private void ShowFriendAvataInfo() {
		PublicManager.m_MainController.FriendAvataInfo(set_load_avata, "mand");
	}

	/// <summary>
	/// chara_no is the 1-based object name from TouchedChara; the receiver is that participant's
	/// user_key.
	/// </summary>
	public void RequestFriend(string chara_no) {
		PublicManager.m_MainController.ShowLoading();
		string address = Memory.Instance.serverUrl + "/ajax_RequestFriend.aspx";
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("user_key", Memory.Instance.userkey);
		dictionary.Add("uuid_sender", Memory.Instance.uuid);
		dictionary.Add("uuid_receiver", setUserList[chara_no.ToInt() - 1]["user_key"]);
		PublicManager.m_HttpRequesterGet.Request_Form(address, dictionary, new HttpRequester.delegate_RecProc(FriendKudasaiCalled), new HttpRequester.delegate_ErrorHandler(Fail_FriendKudasai));
	}

	private void Fail_FriendKudasai() {
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3), MainCtrl.WindowResult.NONE, string.Empty);
	}

	/// <summary>
	/// Reads the code attribute of the first error node. Codes 0 to 3 each show their own message,
	/// any other code shows nothing, and the overlay closes in every case.
	/// </summary>
	private void FriendKudasaiCalled(XmlDocument xmlData) {
		string value = xmlData.SelectNodes("//error").Item(0).Attributes.GetNamedItem("code").Value;
		switch (value) {
			case "0": {
				PublicManager.m_MainController.MsgBox(msystem.TextLoad(131), msystem.TextLoad(3), MainCtrl.WindowResult.NONE, string.Empty);
				break;
			}
			case "1": {
				PublicManager.m_MainController.MsgBox(msystem.TextLoad(132), msystem.TextLoad(3), MainCtrl.WindowResult.NONE, string.Empty);
				break;
			}
			case "2": {
				PublicManager.m_MainController.MsgBox(msystem.TextLoad(159), msystem.TextLoad(3), MainCtrl.WindowResult.NONE, string.Empty);
				break;
			}
			case "3": {
				PublicManager.m_MainController.MsgBox(msystem.TextLoad(160), msystem.TextLoad(3), MainCtrl.WindowResult.NONE, string.Empty);
				break;
			}
		}
		PublicManager.m_MainController.CloseLoading();
	}
}
