/*
 * Lets the player pick seeds from their owned list and arrange them into a saved house list of
 * seed ids. ShowHouseEditPanel loads the saved list and draws both lists. Touching a seed or a
 * house slot sets one selection and clears the other, and that decides which of the four buttons
 * show. HouseIn, HouseOut and the move handlers change load_house_list in memory and redraw it
 * through ShowHouseList. Nothing is stored until HouseConfigConfirm saves the list (five or more
 * entries) or deletes it (no entries).
 */
using Syderex.CodeExtensions;
using System.Collections.Generic;
using UnityEngine;

public class House_EditPanel : MonoBehaviour
{
    public UIGrid grid_List;
    public UIWrapContent wrap_List;
    public UIGrid GridSetHouse;
    public GameObject SeedListGrid;
    public GameObject HouseListText;

    public RPGTextMesh Label_Subtitle_Seed;
    public RPGTextMesh Label_Subtitle_House;
    /// <summary>
    /// Owned seed rows from msystem.CreateHaveSeedList. A slot for index i shows row i, using its
    /// "item_id", "sprite", "name" and "group_name".
    /// </summary>
    List<Dictionary<string, string>> setList;
    public GameObject Button_House_In;
    public GameObject Button_House_Out;
    public GameObject Button_House_Up;
    public GameObject Button_House_Down;

    /// <summary>
    /// Seed id taken from the touched seed slot's name. It is reset to "0" when a house slot is
    /// touched or a seed is added.
    /// </summary>
    string select_seed_id = "0";
    /// <summary>
    /// Position in load_house_list, kept as the text of a house slot's name. It is cleared when a
    /// seed is touched.
    /// </summary>
    string select_house_id = "0";
    /// <summary>
    /// Seed ids in house order; ConfirmComplete saves them in this order.
    /// </summary>
    List<string> load_house_list;
    /// <summary>
    /// Shown in the subtitle and compared against 20 in SeedListTouch. Only ShowHouseList refreshes
    /// it, so every edit to the list must be followed by a redraw.
    /// </summary>
    int load_house_count;

    /// <summary>
    /// Parent of the last touched house toggle. Its name is that slot's index, and ReSelectMove
    /// steps from it to the neighbour.
    /// </summary>
    GameObject select_house_list_slot;

    private void Awake()
    {
        // Both list layouts start switched off. ShowSeedList turns on the wrap component only when
        // there are more seeds than prebuilt slots.
        this.wrap_List.enabled = false;
        this.grid_List.enabled = false;
    }

    void CloseWin()
    {
        PublicManager.m_SoundController.PlaySE_ID(1);
        GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }

    void ResetBackbutton()
    {
        Memory.Instance.BackButton = false;
    }

    public void ShowHouseEditPanel()
    {
        // Nothing is selected yet, so every action button starts hidden.
        Button_House_In.SetActive(false);
        Button_House_Out.SetActive(false);
        Button_House_Up.SetActive(false);
        Button_House_Down.SetActive(false);

        // The house list must be loaded first, because SlotUpdateHandler (run from ShowSeedList)
        // checks load_house_list to mark seeds already in the house.
        LoadHouseListFromLocal();
        ShowSeedList();
    }

    void ShowSeedList()
    {
        this.setList = msystem.CreateHaveSeedList(false);
        this.Label_Subtitle_Seed.Text = string.Format(msystem.TextLoad(428), this.setList.Count);


        // When there are no more seeds than prebuilt children, the first Count slots are filled
        // and the rest destroyed. For example, 12 children and 8 seeds fill slots 0 to 7 and
        // remove 8 to 11.
        if (setList.Count <= this.grid_List.transform.childCount)
        {
            for (int i = 0; i < this.grid_List.transform.childCount; i++)
            {
                if (i < this.setList.Count)
                {
                    SlotUpdateHandler(this.grid_List.transform.GetChild(i).gameObject, i);
                }
                else
                {
                    GameObject.Destroy(this.grid_List.transform.GetChild(i).gameObject);
                }
            }
            this.grid_List.repositionNow = true;
        }
        else
        {
            // Otherwise the wrap content recycles slots. Its real indexes run from 0 down to
            // minIndex, so 30 seeds give minIndex -29.
            this.wrap_List.enabled = true;

            this.wrap_List.minIndex = -(setList.Count - 1);
            this.wrap_List.onInitializeItem = InitSlotUpdateSlot;
        }
    }

    void InitSlotUpdateSlot(GameObject get_list, int wrapindex, int realindex)
    {
        // Negating maps the non-positive real index back onto setList, so real index -5 draws seed
        // 5.
        int idx = -realindex;
        this.SlotUpdateHandler(get_list, idx);
    }

    public void SlotUpdateHandler(GameObject target, int i)
    {
        string get_item_id = this.setList[i]["item_id"];
        // The slot is named by item id so that SeedListTouch and ChangeStateSeed can find it by
        // id.
        target.name = this.setList[i]["item_id"];

        target.transform.Find("seed_icon").GetComponent<tk2dBaseSprite>().SetSprite(Memory.Instance.Asset_icon_mand_asset_col,
                                                                            this.setList[i]["sprite"]);

        target.transform.Find("seed_name").GetComponent<RPGTextMesh>().Text = setList[i]["name"];
        target.transform.Find("seed_group").GetComponent<RPGTextMesh>().Text = setList[i]["group_name"];

        // The selection mark follows select_seed_id, so a recycled slot shows it only on the seed
        // actually chosen.
        if (this.select_seed_id == get_item_id)
        {
            target.transform.Find("select").gameObject.SetActive(true);
        }
        else
        {
            target.transform.Find("select").gameObject.SetActive(false);
        }

        // contains check
        target.transform.Find("disable").gameObject.SetActive(this.load_house_list.Contains(get_item_id));
    }

    void LoadHouseListFromLocal()
    {
        this.load_house_list = new List<string>();

        // A null saved array leaves the list empty. Empty entries are skipped, so they never count
        // as seeds.
        if (Load.LoadStringArray("HOUSELIST") != null)
        {
            foreach (var item in Load.LoadStringArray("HOUSELIST"))
            {
                if (!string.IsNullOrEmpty(item))
                {
                    this.load_house_list.Add(item);
                }
            }
        }
        ShowHouseList();
    }

    void ShowHouseList()
    {
        this.load_house_count = msystem.StringArrayCount(load_house_list.ToArray());

        // An empty house has nothing to select, so the placeholder text shows and all buttons
        // hide.
        if (this.load_house_count == 0)
        {
            HouseListText.SetActive(true);
            this.Button_House_In.SetActive(false);
            this.Button_House_Out.SetActive(false);
            this.Button_House_Up.SetActive(false);
            this.Button_House_Down.SetActive(false);
        }
        else
        {
            HouseListText.SetActive(false);
        }

        this.Label_Subtitle_House.Text = string.Format(msystem.TextLoad(429), load_house_count);
        for (int i = 0; i < this.GridSetHouse.transform.childCount; i++)
        {
            GameObject get_target = this.GridSetHouse.transform.GetChild(i).gameObject;

            if (i < this.load_house_count)
            {
                get_target.SetActive(true);
                // The slot name is its list index. HouseListTouch reads it as select_house_id, and
                // ReSelectMove uses it to find the neighbour. Slots beyond the count are hidden,
                // and entries beyond the number of children get no slot.
                get_target.name = i.ToString();

                Dictionary<string, string> get_Seed = msystem.LoadSeedDataTypeDictionary(this.load_house_list[i]);


                get_target.transform.Find("seed_icon").GetComponent<tk2dBaseSprite>().SetSprite(Memory.Instance.Asset_icon_mand_asset_col,
                                                                                    get_Seed["sprite"]);
                get_target.transform.Find("seed_name").GetComponent<RPGTextMesh>().Text = get_Seed["name"];
                get_target.transform.Find("seed_group").GetComponent<RPGTextMesh>().Text = get_Seed["group_name"];
            }
            else
            {
                get_target.SetActive(false);
            }
        }
        this.GridSetHouse.repositionNow = true;
    }

    void SeedListTouch(GameObject a_SeedList)
    {
        PublicManager.m_SoundController.PlaySE_ID(2);

        // The touched object sits under the seed slot, whose name SlotUpdateHandler set to the
        // seed id.
        this.select_seed_id = a_SeedList.transform.parent.name;
        this.select_house_id = string.Empty;

        // Adding is offered only while the house holds fewer than 20 entries. The house entry's
        // buttons go either way, as its selection was just cleared.
        if (this.load_house_count < 20)
        {
            this.Button_House_In.SetActive(true);
        }
        this.Button_House_Out.SetActive(false);
        this.Button_House_Up.SetActive(false);
        this.Button_House_Down.SetActive(false);
    }

    public void HouseListTouch_v2()
    {
        Debug.Log("HouseListTouch_v2");
    }

    public void HouseListTouch(GameObject a_ngui)
    {
        PublicManager.m_SoundController.PlaySE_ID(2);

        // The touched toggle's parent is the house slot; its name is the index ShowHouseList gave
        // it.
        this.select_house_list_slot = a_ngui.transform.parent.gameObject;

        // Selecting a house entry drops any seed selection, so only Out, Up and Down apply.
        this.select_seed_id = "0";
        this.select_house_id = this.select_house_list_slot.name;

        this.Button_House_In.SetActive(false);
        this.Button_House_Out.SetActive(true);
        this.Button_House_Up.SetActive(true);
        this.Button_House_Down.SetActive(true);
    }

    void HouseIn()
    {
        PublicManager.m_SoundController.PlaySE_ID(2);
        // A seed already in the house is refused with alert 420, and the list stays unchanged.
        if (this.load_house_list.Contains(select_seed_id) == false)
        {
            this.load_house_list.Add(select_seed_id);

            ShowHouseList();
        }
        else
        {
            PublicManager.m_MainController.Alert(msystem.TextLoad(420), msystem.TextLoad(3));
        }

        // Runs in both cases, so the seed slot's selection mark clears and its disabled mark
        // matches the list.
        ChangeStateSeed(select_seed_id, this.load_house_list.Contains(select_seed_id));
        select_seed_id = "0";
        this.Button_House_In.SetActive(false);
    }

    void HouseOut()
    {
        PublicManager.m_SoundController.PlaySE_ID(2);

        // Removing an entry shifts later entries down one index, and the redraw renames slots to
        // match. The same select_house_id then points at the next entry.
        if (this.load_house_list.Count > 0 && this.load_house_list.Contains(this.load_house_list[this.select_house_id.ToInt()]))
        {
            this.ChangeStateSeed(this.load_house_list[this.select_house_id.ToInt()], false);
            this.load_house_list.RemoveAt(this.select_house_id.ToInt());
            this.ShowHouseList();
        }

        // If the removed entry was the last one, the index now equals Count and points past the
        // end, so the buttons hide and the slot's mark clears. Example: with 6 entries and index 5
        // removed, Count becomes 5, which equals the index.
        if (this.select_house_id.ToInt() == this.load_house_list.Count)
        {
            this.Button_House_Out.SetActive(false);
            this.Button_House_Up.SetActive(false);
            this.Button_House_Down.SetActive(false);

            this.DisableSelectHouse();
        }
    }

    void ChangeStateSeed(string seed_id, bool a_contains)
    {
        // Skipped when the seed grid has no child with that id as its name, because a null
        // Transform converts to false.
        if (this.SeedListGrid.transform.Find(seed_id))
        {
            GameObject get_slot = this.SeedListGrid.transform.Find(seed_id).gameObject;
            get_slot.transform.Find("select").gameObject.SetActive(false);
            get_slot.transform.Find("disable").gameObject.SetActive(a_contains);
        }
    }

    void DisableSelectHouse()
    {
        GameObject get_house_slot_parent = this.select_house_list_slot.transform.parent.gameObject;
        GameObject get_house_slot = get_house_slot_parent.transform.Find(this.select_house_list_slot.name).gameObject;
        get_house_slot.transform.Find("select").gameObject.SetActive(false);
    }

    /// <summary>
    /// Swaps the selected entry with the one a_move away, turns on the neighbour's toggle and
    /// reselects it, so select_house_id follows the moved entry. With index 3 and a_move -1,
    /// entries 3 and 2 swap and select_house_id becomes "2". Callers redraw afterwards.
    /// </summary>
    void ReSelectMove(int a_move)
    {
        GameObject get_house_slot_parent = this.select_house_list_slot.transform.parent.gameObject;
        GameObject get_house_slot = get_house_slot_parent.transform.Find((this.select_house_list_slot.name.ToInt() + a_move).ToString()).gameObject;

        GameObject get_house_slot_ngui = get_house_slot.transform.Find("ngui").gameObject;

        string temp_value = this.load_house_list[this.select_house_id.ToInt()];

        get_house_slot.transform.Find("ngui").GetComponent<UIToggle>().value = true;
        this.load_house_list[this.select_house_id.ToInt()] = this.load_house_list[this.select_house_id.ToInt() + a_move];
        this.load_house_list[this.select_house_id.ToInt() + a_move] = temp_value;
        this.HouseListTouch(get_house_slot_ngui);
    }

    void HouseMoveUp()
    {
        // Index 0 is first in the list and cannot move up, so alert 425 shows instead.
        if (this.select_house_id != "0")
        {
            ReSelectMove(-1);
            ShowHouseList();
        }
        else
        {
            PublicManager.m_MainController.Alert(msystem.TextLoad(425), msystem.TextLoad(3));
        }
    }

    void HouseMoveDown()
    {
        // The last index cannot move down, so the same alert shows.
        if (this.select_house_id.ToInt() != this.load_house_list.Count - 1)
        {
            ReSelectMove(1);
            ShowHouseList();
        }
        else
        {
            PublicManager.m_MainController.Alert(msystem.TextLoad(425), msystem.TextLoad(3));
        }
    }

    void HouseConfigConfirm()
    {
        PublicManager.m_SoundController.PlaySE_ID(2);

        // An empty list asks through a confirm box. The call passes this object and the names of
        // ResetHouseData and ContinueEdit as the two outcomes.
        if (this.load_house_list.Count <= 0)
        {
            // 하우스로서 저장하지 않으시겠습니까?
            PublicManager.m_MainController.Confirm(msystem.TextLoad(426),
                msystem.TextLoad(3),
                gameObject,
                nameof(ResetHouseData),
                nameof(ContinueEdit));
        }
        else
        {
            if (this.load_house_list.Count > 0 && this.load_house_list.Count < 5)
            {
                // 하우스 설정시 최소 5개 이상의 열매나무를 설정해야합니다.
                PublicManager.m_MainController.Alert(msystem.TextLoad(427), msystem.TextLoad(3));
            }
            else
            {
                // With five or more entries, message 422 shows and the list is saved and the
                // window closed.
                PublicManager.m_MainController.MsgBox(msystem.TextLoad(422), msystem.TextLoad(3));
                ConfirmComplete();
            }
        }
    }

    // 해제 처리
    void ResetHouseData()
    {
        // Deleting the key leaves no saved list, so the next LoadHouseListFromLocal starts empty.
        Save.Delete("HOUSELIST");
        GameObject.Find("main_bottom").GetComponent<Menu_Bottom>().ShowMainMenu("menu4", true);
        CloseWin();
    }

    void ConfirmComplete()
    {
        // Stored as a string array under the same key that LoadHouseListFromLocal reads.
        Save.SaveStringArray("HOUSELIST", this.load_house_list.ToArray());
        GameObject.Find("main_bottom").GetComponent<Menu_Bottom>().ShowMainMenu("menu4", true);
        CloseWin();
    }

    void ContinueEdit()
    {
        // Redraws the in-memory list, which is still intact, when editing continues.
        this.ShowHouseList();
    }
}
