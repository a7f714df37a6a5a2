/*
 * Builds the mandrake collection-book window: it filters collection rows for the chosen category,
 * loads the icon atlases those rows need, and fills a list of six-slot rows.
 * ShowCollectionList_Mandrake stores the category and the optional return target, then calls
 * InitCollectionData. InitCollectionData keeps the rows with at least one visible slot and lists
 * each distinct icon group an owned mandrake needs. LoadMandrakeIconGroup and LoadMandrakeIcon
 * then load one asset bundle per group, in turn, through the loader callback. When the last group
 * is loaded, ViewList fills the rows. That happens either directly in the grid or through the wrap
 * content's item callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using OwlDataAssetComponent;
using Syderex.CodeExtensions;

public class CollectionBook_Mandrake : MonoBehaviour {

	public GameObject Object_Grid;
	public RPGTextMesh Object_Title_Label;
	public tk2dTextMesh Object_Count_Label;

	/// <summary>
	/// Return target and message, passed on to every icon and to a reopened window; a non-null
	/// target also switches InitCollectionData to the rows flagged "friend" instead of "get".
	/// </summary>
	private GameObject set_return_obj;
	private string set_send_msg;

	public GameObject CategoriMenu;
	private string set_cate;
	private GameObject CategoriSelect;
	public UIGrid grid_List;
	public UIWrapContent wrap_List;
	private Dictionary<int, Dictionary<string, string>> getDB;
	private Dictionary<int, List<string>> set_getDB = new Dictionary<int, List<string>>();

	/// <summary>
	/// Cursor over LoadMandGroupList for the chained bundle loads; the index starts at 0 and
	/// advances once per loaded group.
	/// </summary>
	private int load_group_index, load_group_count;
	private List<string> LoadMandGroupList = new List<string>();
	/// <summary>
	/// Sprite collections keyed by group name or "mix", read by UpdateContentMand when it sets
	/// owned icons.
	/// </summary>
	private Dictionary<string, tk2dSpriteCollectionData> LoadMandGroupCol = new Dictionary<string, tk2dSpriteCollectionData>();
	private GameObject get_prev_scroll_bar;

	private bool isCloseWin;

	/// <summary>
	/// Hides the combine panel's horizontal scroll bar while this window exists; OnDestroy shows it
	/// again.
	/// </summary>
	void Awake() {
        if (GameObject.Find("Combine_Panel(Clone)")) {
			get_prev_scroll_bar = GameObject.Find("Combine_Panel(Clone)").GetComponent<combine_list>().DragPanel.horizontalScrollBar.gameObject;
			get_prev_scroll_bar.SetActive(false);
		}

		// Both list components stay off until ViewList decides which one drives the rows.
		wrap_List.enabled = false;
		grid_List.enabled = false;
	}

	void OnDestroy() {
		if (get_prev_scroll_bar != null) {
			get_prev_scroll_bar.SetActive(true);
			get_prev_scroll_bar = null;
		}
	}

	public void CloseWin() {
		// Repeated close requests are ignored, so the sound and the "close_win" event fire only
		// once.
		if (isCloseWin) {
			return;
		}
		isCloseWin = true;
		Object_Grid.SetActive(false);
		PublicManager.m_SoundController.PlaySE_ID(2);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	void ResetBackbutton() {
		Memory.Instance.BackButton = false;
	}

	void ViewCate(GameObject btn_name) {
		// Category buttons are named with an underscore before the category, e.g. "Button_3" gives
		// "3".
		string[] get_name = btn_name.name.Split('_');

		// Choosing the category already shown does nothing; any other destroys this window and
		// reopens it for the new category with the same return target.
		if (set_cate != get_name[1]) {
			PublicManager.m_SoundController.PlaySE_ID(2);
			Destroy (gameObject);
			PublicManager.m_MainController.ShowLoading ();
			PublicControl.m_SceneControl.Open_CollectionBook_Mand(get_name[1], set_return_obj, set_send_msg);
		}
	}

	public void ShowCollectionList_Mandrake(string a_cate = "1", GameObject return_obj = null, string send_msg = null) {
		set_return_obj = return_obj;
		set_send_msg = send_msg;
		set_cate = a_cate;
		// Requires a child "Button_{category}" with a "select" child under CategoriMenu; its scale
		// is set in ViewList to mark the active button.
		CategoriSelect = CategoriMenu.transform.Find(string.Format("Button_{0}", set_cate)).transform.Find("select").gameObject;
		InitCollectionData();
	}

	void InitCollectionData() {
		getDB = new Dictionary<int, Dictionary<string, string>>();
		Dictionary<int, Dictionary<string, string>> get_list_db = new Dictionary<int, Dictionary<string, string>>();
		if (set_return_obj == null) {
			get_list_db = OwlDataAssetManager.Instance.FindData("db_dogam_mand_list_v2", "get", "1");
		} else {
			get_list_db = OwlDataAssetManager.Instance.FindData("db_dogam_mand_list_v2", "friend", "1");
		}

		// num_index gives the kept rows consecutive keys 0..n-1, which the list index arithmetic
		// relies on.
		int num_index = 0;
		for (int i = 0; i < get_list_db.Count; i++) {
			// This counts visible slots: blank-type slots always count, type "1"
			// slots only once owned. A row with zero such slots is dropped.
			int num_visible = 0;
			for (int j = 1; j <= 6; j++) {
				if (get_list_db[i][string.Format("a_id_{0}", j)] != "-") {
					Dictionary<string, string> icon_data = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", get_list_db[i][string.Format("a_id_{0}", j)])[0];
					if (get_list_db[i][string.Format("s_type_{0}", j)] == "-") {
						num_visible += 1;
					} else if(get_list_db[i][string.Format("s_type_{0}", j)] == "1") {
						if (msystem.GetMandCount(icon_data["m_type"].ToInt(), icon_data["m_id"].ToInt()) > 0 || Memory.Instance.IsAllConctent) {
							num_visible += 1;
						}
					}
				}
			}

			if (num_visible > 0) {
				// Category "0" keeps rows of every category.
				if (set_cate == "0" || get_list_db[i]["categori"] == set_cate) {
					getDB.Add(num_index, get_list_db[i]);
					num_index += 1;
				}
			}
		}

		// Second pass over the kept rows lists each distinct atlas group needed by an owned (or
		// all-content) mandrake; unowned slots use a shared placeholder collection and need no
		// load.
		for (int c = 0; c < getDB.Count; c++) {
			for (int j = 1; j <= 6; j++) {
				if (getDB[c][string.Format("a_id_{0}", j)] != "-") {
					Dictionary<string, string> icon_data = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", getDB[c][string.Format("a_id_{0}", j)])[0];
					if (msystem.GetMandCount(icon_data["m_type"].ToInt(), icon_data["m_id"].ToInt()) > 0 || Memory.Instance.IsAllConctent) {
						// Mandrakes of m_type "2" all share the "mix" atlas; other types use the
						// group given by their mandrake data.
						if (icon_data["m_type"] == "2") {
							if (!LoadMandGroupList.Contains("mix")) {
								LoadMandGroupList.Add("mix");
							}
						} else {
							Dictionary<string, string> mandrake_data = msystem.GetMandrakeData(icon_data["m_type"], icon_data["m_id"]);
							if (!LoadMandGroupList.Contains(mandrake_data["group"])) {
								LoadMandGroupList.Add(mandrake_data["group"]);
							}
						}
					}
				}
			}
		}

		load_group_count = LoadMandGroupList.Count;
		LoadMandrakeIconGroup();
	}

	void LoadMandrakeIconGroup() {
		// With no groups to load, this goes straight to ViewList.
		if (load_group_index < load_group_count && LoadMandGroupList.Count > 0) {
			if (LoadMandGroupList[load_group_index] == "mix") {
				// A mix bundle already held in Memory is used without loading.
				if (Memory.Instance.get_AssetBundle_MixIcon != null) {
					LoadMandrakeIcon(Memory.Instance.get_AssetBundle_MixIcon);
				} else {
					PublicManager.m_AssetLoader.GetSingleAssetBundle("icon_mix.unity3d", new AssetBundleLoader.dlg_LoadAB(LoadMandrakeIcon));
				}
			} else {
				PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("icon_mand_group{0}.unity3d", LoadMandGroupList[load_group_index]), new AssetBundleLoader.dlg_LoadAB(LoadMandrakeIcon));
			}
		} else {	//모든 그룹을 읽어왔음
			ViewList();
		}
	}

	/// <summary>
	/// Loader callback; it stores the atlas for the current group, advances the cursor and starts
	/// the next load, so groups load strictly one after another.
	/// </summary>
	void LoadMandrakeIcon(AssetBundle tmp_AssetBundle) {
		object load_prefs;
		if (LoadMandGroupList[load_group_index] == "mix") {
			load_prefs = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("atlas_icon_mix"));
		} else {
			load_prefs = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("atlas_icon_mand_group{0}", LoadMandGroupList[load_group_index]));
		}

		tk2dSpriteCollectionData load_col = load_prefs as tk2dSpriteCollectionData;
		// The group list holds no duplicates, so Add never meets an existing key here.
		LoadMandGroupCol.Add(LoadMandGroupList[load_group_index], load_col);

		// Unload(false) releases the bundle while keeping the sprite collection just loaded from
		// it.
		tmp_AssetBundle.Unload(false);
		load_group_index += 1;
		LoadMandrakeIconGroup();
	}

	void ViewList() {
		Object_Title_Label.Text = msystem.TextLoad(55);
		Object_Count_Label.text = string.Format("{0}/{1}", msystem.GetAllMandrakeCount(), msystem.GetAllMandrakeTotalCount());

		// If the rows fit in the grid's existing children, those children are filled and the
		// extras destroyed; otherwise the wrap content reuses children as the list scrolls.
		if (getDB.Count <= grid_List.transform.childCount) {
			for (int j = 0; j < grid_List.transform.childCount; j++) {
				if (j < getDB.Count) {
					UpdateContentMand(grid_List.transform.GetChild(j).gameObject, j);
				} else {
					Destroy(grid_List.transform.GetChild(j).gameObject);
				}
			}
			grid_List.repositionNow = true;
		} else {
			wrap_List.enabled = true;
			// The wrap content counts indices downward, so 10 rows give minIndex -9 and real
			// indices 0 to -9.
			wrap_List.minIndex = -(getDB.Count - 1);
			wrap_List.onInitializeItem = new UIWrapContent.OnInitializeItem(InitSlotUpdateSlot);
		}

		CategoriSelect.transform.localScale = new Vector2(1f, 1f);
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
		PublicManager.m_MainController.CloseLoading();
	}

	void InitSlotUpdateSlot(GameObject get_list, int wrapindex, int realindex) {
		// Negating the real index maps it back to a row key, e.g. -4 gives row 4.
		int index = -realindex;
		UpdateContentMand(get_list, index);
	}

	// 리스트 설정
	void UpdateContentMand(GameObject get_list, int i) {
		for (int j = 1; j <= 6; j++) {
			// Each row object must have children named "1" to "6", one per slot.
			GameObject mand_slot = get_list.transform.Find(j.ToString()).gameObject;
			if (getDB[i][string.Format("a_id_{0}", j)] != "-") {
				mand_slot.SetActive(true);

				Dictionary<string, string> icon_data = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", getDB[i][string.Format("a_id_{0}", j)])[0];
				Dictionary<string, string> mandrake_data = msystem.GetMandrakeData(icon_data["m_type"], icon_data["m_id"]);
				CollectionBook_Icon cook_icon = mand_slot.GetComponent<CollectionBook_Icon>();
				tk2dBaseSprite mand_icon = mand_slot.GetComponent<tk2dBaseSprite>();

				cook_icon.item_id = getDB[i][string.Format("a_id_{0}", j)].ToInt();
				cook_icon.mandrake_id = icon_data["m_id"].ToInt();
				cook_icon.mandrake_type = icon_data["m_type"].ToInt();
				cook_icon.item_type = "mand";
				cook_icon.return_object = set_return_obj;
				cook_icon.return_sendmsg = set_send_msg;
				cook_icon.close_win = gameObject;

				// Same ownership test as InitCollectionData, so the group key used below has a
				// loaded atlas.
				if (msystem.GetMandCount(icon_data["m_type"].ToInt(), icon_data["m_id"].ToInt()) > 0 || Memory.Instance.IsAllConctent) {
					cook_icon.touched = true;
					if (icon_data["m_type"] == "2") {
						mand_icon.SetSprite(LoadMandGroupCol["mix"], icon_data["icon"]);
					} else {
						mand_icon.SetSprite(LoadMandGroupCol[mandrake_data["group"]], icon_data["icon"]);
					}
				} else {
					cook_icon.touched = false;
					// Slots of s_type "1" stay hidden until owned; other unowned slots show an
					// empty placeholder chosen by m_type.
					if (getDB[i][string.Format("s_type_{0}", j)] == "1") {
						mand_slot.SetActive(false);
					} else {
						if (icon_data["m_type"] == "0") {
							mand_icon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_n_empty");
						} else if (icon_data["m_type"] == "1") {
							mand_icon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_r_empty");
						} else if (icon_data["m_type"] == "2") {
							mand_icon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_n_empty");
						}
					}
				}
			} else {
				mand_slot.SetActive(false);
			}
		}
		// Reposition the row's inner grid so hidden slots leave no gaps.
		get_list.GetComponent<UIGrid>().repositionNow = true;
	}
}
