/*
 * Builds the story collection-book window as one list that mixes group title rows with icon rows
 * of up to eight story slots. ShowCollectionList_Story stores the category and marks its button.
 * Then UpdateList reads the story rows for that category, drops locked ones, and builds the
 * entries in getDB. It shows them either in the grid's existing children or through the wrap
 * content callback. UpdateSlot draws one entry, and a story counts as unlocked when its linked
 * tamhum value is positive or all content is enabled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using OwlDataAssetComponent;
using Syderex.CodeExtensions;

public class CollectionBook_Story : MonoBehaviour {

	public RPGTextMesh Object_Title_Label;
	public tk2dTextMesh Object_Count_Label;

	public GameObject CategoriMenu;
	/// <summary>
	/// Category id; it is also the exact name of the category button under CategoriMenu.
	/// </summary>
	private string set_cate;
	private GameObject CategoriSelect;

	public UIGrid grid_List;
	public UIWrapContent wrap_List;
	private Dictionary<int, Dictionary<string, string>> getDB;
	/// <summary>
	/// Entries keyed 0..n-1; each has "type" set to "title" or "icon".
	/// </summary>
	private Dictionary<int, List<string>> set_getDB = new Dictionary<int, List<string>>();

	void Awake() {
		wrap_List.enabled = false;
		grid_List.enabled = false;
	}

	public void ShowCollectionList_Story(string a_cate) {
		set_cate = a_cate;
		CategoriSelect = CategoriMenu.transform.Find(set_cate).transform.Find("select").gameObject;
		UpdateList();
	}

	public void CloseWin() {
		PublicManager.m_SoundController.PlaySE_ID(2);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	void ResetBackbutton() {
		Memory.Instance.BackButton = false;
	}

	/// <summary>
	/// The click sound plays even when the current category is chosen again; only a different
	/// category destroys and reopens the window.
	/// </summary>
	void ViewCate(GameObject btn_name) {
		PublicManager.m_SoundController.PlaySE_ID(2);
		if (set_cate != btn_name.name) {
			Destroy(gameObject);
			PublicControl.m_SceneControl.Open_CollectionBook_Story(btn_name.name);
		}
	}

	void UpdateList() {
		getDB = new Dictionary<int, Dictionary<string, string>>();

		Dictionary<int, Dictionary<string, string>> story_book = new Dictionary<int, Dictionary<string, string>>();
		// Category "0" reads every row flagged "get"; any other reads rows of that category.
		if (set_cate == "0") {
			story_book = OwlDataAssetManager.Instance.FindData("db_dogam_story_list_v3", "get", "1");
		} else {
			story_book = OwlDataAssetManager.Instance.FindData("db_dogam_story_list_v3", "cate", set_cate);
		}

		// Group of the last unlocked row; starting empty makes the first unlocked row always get a
		// title entry.
		string get_chang_num = string.Empty;
		int num_index = 0;
		for (int i = 0; i < story_book.Count; i++) {
			bool is_unlock = false;
			// A row with show_type "1" is shown only if at least one of its eight stories is
			// unlocked; rows of other types are always shown.
			if (story_book[i]["show_type"] == "1") {
				for (int j = 1; j <= 8; j++) {
					if (story_book[i][j.ToString()] != "-") {
						Dictionary<string, string> story_data = OwlDataAssetManager.Instance.FindData("db_story_list", "id", story_book[i][j.ToString()])[0];
						if (msystem.LoadTamhumData(story_data["check_tamhurm"].ToInt()) > 0 || Memory.Instance.IsAllConctent) {
							is_unlock = true;
						}
					}
				}
			} else {
				is_unlock = true;
			}

			if (is_unlock) {
				Dictionary<string, string> add_data = new Dictionary<string, string>();
				// A title entry precedes a row whenever its group differs from the previous
				// unlocked row's, e.g. unlocked rows in groups A, A, B give title, icon, icon,
				// title, icon.
				if (get_chang_num != story_book[i]["group"]) {
					add_data.Add("type", "title");
					add_data.Add("title", story_book[i]["name"]);
					if (!Memory.Instance.ReviewMode) {
						getDB.Add(num_index, add_data);
						num_index += 1;
					} else {
						// In review mode, entries of groups above ReviewGroupLimit are skipped.
						if (story_book[i]["group"].ToInt() <= Memory.Instance.ReviewGroupLimit) {
							getDB.Add(num_index, add_data);
							num_index += 1;
						}
					}

					add_data = new Dictionary<string, string>();
					add_data.Add("type", "icon");
					add_data.Add("show_type", story_book[i]["show_type"]);
					for (int j = 1; j <= 8; j++) {
						// For show_type "1", locked story ids are replaced by "-" so UpdateSlot
						// hides those slots; other rows keep every id and show locked stories with
						// the locked sprite.
						if (story_book[i]["show_type"] == "1") {
							if (story_book[i][j.ToString()] != "-") {
								Dictionary<string, string> story_data = OwlDataAssetManager.Instance.FindData("db_story_list", "id", story_book[i][j.ToString()])[0];
								if (msystem.LoadTamhumData(story_data["check_tamhurm"].ToInt()) > 0 || Memory.Instance.IsAllConctent) {
									add_data.Add(j.ToString(), story_book[i][j.ToString()]);
								} else {
									add_data.Add(j.ToString(), "-");
								}
							} else {
								add_data.Add(j.ToString(), story_book[i][j.ToString()]);
							}
						} else {
							add_data.Add(j.ToString(), story_book[i][j.ToString()]);
						}
					}
				} else {
					add_data.Add("type", "icon");
					add_data.Add("show_type", story_book[i]["show_type"]);
					for (int j = 1; j <= 8; j++) {
						if (story_book[i]["show_type"] == "1") {
							if (story_book[i][j.ToString()] != "-") {
								Dictionary<string, string> story_data = OwlDataAssetManager.Instance.FindData("db_story_list", "id", story_book[i][j.ToString()])[0];
								if (msystem.LoadTamhumData(story_data["check_tamhurm"].ToInt()) > 0 || Memory.Instance.IsAllConctent) {
									add_data.Add(j.ToString(), story_book[i][j.ToString()]);
								} else {
									add_data.Add(j.ToString(), "-");
								}
							} else {
								add_data.Add(j.ToString(), story_book[i][j.ToString()]);
							}
						} else {
							add_data.Add(j.ToString(), story_book[i][j.ToString()]);
						}
					}
				}
				if (!Memory.Instance.ReviewMode) {
					getDB.Add(num_index, add_data);
					num_index += 1;
				} else {
					if (story_book[i]["group"].ToInt() <= Memory.Instance.ReviewGroupLimit) {
						getDB.Add(num_index, add_data);
						num_index += 1;
					}
				}

				// Updated even when review mode skipped the entries, so a later row of the same
				// group still gets no title.
				get_chang_num = story_book[i]["group"];
			}
		}
		
		Object_Title_Label.Text = msystem.TextLoad(57);
		Object_Count_Label.text = string.Format("{0}/{1}", msystem.GetStoryCount(), msystem.GetFullStoryCount());
		
		// If entries fit in the grid's existing children, those are filled and extras destroyed;
		// otherwise the wrap content reuses children while scrolling.
		if (getDB.Count <= grid_List.transform.childCount) {
			for (int j = 0; j < grid_List.transform.childCount; j++) {
				if (j < getDB.Count) {
					UpdateSlot(grid_List.transform.GetChild(j).gameObject, j);
				} else {
					Destroy(grid_List.transform.GetChild(j).gameObject);
				}
			}
			grid_List.repositionNow = true;
		} else {
			wrap_List.enabled = true;
			// The wrap content counts downward, so 12 entries give minIndex -11.
			wrap_List.minIndex = -(getDB.Count-1);
			wrap_List.onInitializeItem = new UIWrapContent.OnInitializeItem(InitSlotUpdateSlot);
		}

		CategoriSelect.transform.localScale = new Vector2(1f, 1f);
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	void InitSlotUpdateSlot(GameObject get_list, int wrapindex, int realindex) {
		// Negating the real index gives the entry key, e.g. -3 gives 3.
		int index = -realindex;
		UpdateSlot(get_list, index);
	}

	// 리스트 설정
	void UpdateSlot(GameObject get_list, int i) {
		// A title entry hides all eight slots, because one child object serves as either a title
		// or an icon row.
		if (getDB[i]["type"] == "title") {
			get_list.transform.Find("title").gameObject.SetActive(true);
			get_list.transform.Find("title").GetComponent<RPGTextMesh>().Text = getDB[i]["title"];
			for (int j = 1; j <= 8; j++) {
				get_list.transform.Find("grid").transform.Find(j.ToString()).gameObject.SetActive(false);
			}
		} else if (getDB[i]["type"] == "icon") {
			get_list.transform.Find("title").gameObject.SetActive(false);
			for (int j = 1; j <= 8; j++) {
				GameObject story_slot = get_list.transform.Find("grid").transform.Find(j.ToString()).gameObject;
				if (getDB[i][j.ToString()] != "-") {
					Dictionary<string, string> story_data = OwlDataAssetManager.Instance.FindData("db_story_list", "id", getDB[i][j.ToString()])[0];

					CollectionBook_Icon cook_icon = story_slot.GetComponent<CollectionBook_Icon>();
					tk2dBaseSprite story_icon = story_slot.GetComponent<tk2dBaseSprite>();

					// Sets the sprite collection first so the name-only SetSprite calls below look
					// up sprites in it.
					story_icon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, 0);
					cook_icon.touched = false;

					cook_icon.item_id = story_data["id"].ToInt();
					cook_icon.item_type = "story";

					if (msystem.LoadTamhumData(story_data["check_tamhurm"].ToInt()) > 0 || Memory.Instance.IsAllConctent) {
						cook_icon.touched = true;
						// Story type picks the sprite prefix; the suffix "_1" marks unlocked and
						// "_0" locked.
						switch (story_data["type"]) {
							case "0": story_icon.SetSprite("story_n_1"); break;
							case "1": story_icon.SetSprite("story_r_1"); break;
							case "2": story_icon.SetSprite("story_a_1"); break;
							case "3": story_icon.SetSprite("story_b_1"); break;
							case "4": story_icon.SetSprite("story_c_1"); break;
						}
						// The "cnt" label shows the icon title only for unlocked stories.
						story_slot.transform.Find("cnt").gameObject.SetActive(true);
						story_slot.transform.Find("cnt").GetComponent<tk2dTextMesh>().text = story_data["icon_title"];
					} else {
						switch (story_data["type"]) {
							case "0": story_icon.SetSprite("story_n_0"); break;
							case "1": story_icon.SetSprite("story_r_0"); break;
							case "2": story_icon.SetSprite("story_a_0"); break;
							case "3": story_icon.SetSprite("story_b_0"); break;
							case "4": story_icon.SetSprite("story_c_0"); break;
						}
						story_slot.transform.Find("cnt").gameObject.SetActive(false);
					}

					story_slot.SetActive(true);
				} else {
					story_slot.SetActive(false);
				}
			}
			get_list.transform.Find("grid").GetComponent<UIGrid>().repositionNow = true;
		}
	}
}
