/*
 * Runs the treasure-hunt selection window. It fetches the friend count, shows an event banner, can
 * reset the six hunt slots on the server, loads icon atlases one group at a time and then fills
 * the slot grid. Each step continues from the previous step's callback, so the order is
 * ShowWindow, GetFriendList, ViewListWindow, then either ResetTreasureHunt or
 * ShowMandrakeIconLoad, CheckFriendIconLoad and ShowMandrakeList. Choosing a slot opens a confirm
 * dialog whose callbacks are found by method name, and ConfirmSelect then simulates the whole walk
 * locally on a 15 by 15 grid, totals the box rewards and posts them. On success the server's
 * reward values are applied to local data, and the window hands the walk record to the result
 * scene and destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using Syderex.CodeExtensions;
using OwlDataAssetComponent;

public class Tamhum_goguma_main : MonoBehaviour
{
    public PlayMakerFSM EventBanner;
    public GameObject MandrakeGrid;

    /// <summary>
    /// Index of the chosen slot, read from the grid child's name, which ShowMandrakeList sets to
    /// the child's position; 0 is the player's own slot.
    /// </summary>
    int select_id = 0;
    /// <summary>
    /// Star price sent as use_star; it stays "0" unless ConfirmSelectUseStar approved a paid retry.
    /// </summary>
    string use_star = "0";

    /// <summary>
    /// One entry per step of the simulated walk, built by ConfirmSelect and handed to the result
    /// scene.
    /// </summary>
    List<Dictionary<string, string>> move_direction = new List<Dictionary<string, string>>();
    /// <summary>
    /// Step limit for the current hunt: the base moves plus the badge bonus.
    /// </summary>
    int move_count_max = 0;

    /// <summary>
    /// "x,y" strings of the cells that got a box, in the order items were assigned to them.
    /// </summary>
    List<string> get_random_box_pos = new List<string>();
    /// <summary>
    /// Readable text for each placed box, in the same order as get_random_box_pos.
    /// </summary>
    List<string> temp_random_box_item = new List<string>();

    /// <summary>
    /// Entry point of the chain; the friend count it requests feeds slot 0's move count.
    /// </summary>
    public void ShowWindow()
    {
        string url = Memory.Instance.serverUrl + "/ajax_GetFriendList_v2.aspx";
        Dictionary<string, string> dataForm = new Dictionary<string, string>();
        dataForm.Add("uuid", Memory.Instance.uuid);
        dataForm.Add("user_key", Memory.Instance.userkey);

        // The no-argument Fail_Connect overload handles failure of this GET request.
        PublicManager.m_HttpRequesterGet.Request_Form(url, dataForm, GetFriendList, Fail_Connect);
    }

    void GetFriendList(XmlDocument xmlFriendList)
    {
        // Only the first friend_count node is read, and its text must parse as an integer or
        // Convert throws.
        Memory.Instance.friendcount = System.Convert.ToInt32(xmlFriendList.SelectNodes("//friend_count").Item(0).InnerText);

        // The banner texture is cached in Memory, so it is downloaded once and later openings go
        // straight to the window.
        if (Memory.Instance.TreasuerEventBanner == null)
        {
            string WebUrl = string.Format("{0}/{1}/Logo/{2}.png", Memory.Instance.serverUrl_Resource, Memory.Instance.AssetBundlesFolder, "treasure_banner_1");
            PublicManager.m_WebImageLoader.Load(WebUrl, dlg_ReloadTexture, dlg_Fail);
        }
        else
        {
            ViewListWindow();
        }
    }

    /// <summary>
    /// Caches the downloaded banner before showing the window, so the next ShowWindow skips the
    /// download.
    /// </summary>
    void dlg_ReloadTexture(Texture2D arg_Texture)
    {
        Memory.Instance.TreasuerEventBanner = arg_Texture;

        ViewListWindow();
    }

    void ViewListWindow()
    {
        // The texture goes into the FSM variable before show_win fires, so the banner appears with
        // its image.
        EventBanner.Fsm.Variables.GetFsmTexture("Texture").Value = Memory.Instance.TreasuerEventBanner;
        EventBanner.Fsm.Event("show_win");

        // When the reset flag is set, the slot list is rebuilt and sent to the server first, and
        // the icons load only after SetTreasureHuntResult gets a success.
        if (Memory.Instance.ResetTreasureMandrake)
        {
            PublicManager.m_MainController.ShowLoading();
            ResetTreasureHunt();
        }
        else
        {
            ShowMandrakeIconLoad();
        }
    }

    /// <summary>
    /// A failed banner download does not block the hunt: the window still opens, and only the
    /// banner object is hidden afterwards.
    /// </summary>
    void dlg_Fail(string arg_error)
    {
        ViewListWindow();
        EventBanner.gameObject.SetActive(false);
    }

    /// <summary>
    /// Handles failure of the friend-list request by showing an alert with text entries 38 and 3
    /// before closing.
    /// </summary>
    void Fail_Connect()
    {
        PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);

        CloseWin();
    }

    /// <summary>
    /// Handles failure of the structured requests and explicit failures; it only logs the code
    /// before closing.
    /// </summary>
    void Fail_Connect(int result, string error)
    {
        Debug.Log(string.Format("error {0}", result));
        CloseWin();
    }
    
    void ResetTreasureHunt()
    {
        // The slot list is replaced before the request is sent, so the local slots hold the new
        // entries whatever the server answers.
        Memory.Instance.TreasureMandrakeList = msystem.TreasureMandrakeList();

        string _url = Memory.Instance.serverUrl + "/ajax_ResetTreasureHunt.aspx";
        Dictionary<string, string> dataForm = new Dictionary<string, string>();
        dataForm.Add("uuid", Memory.Instance.uuid);
        dataForm.Add("user_key", Memory.Instance.userkey);

        // Slots 1 to 5 come from list entries 0 to 4 and send the local mandType plus 3 as the
        // server type, so mandType 2 is sent as 5. The list needs at least six entries.
        for (int i = 1; i <= 5; i++)
        {
            dataForm.Add(string.Format("slot_{0}_mandrake_type", i), (Memory.Instance.TreasureMandrakeList[i - 1]["mandType"].ToInt() + 3).ToString());
            dataForm.Add(string.Format("slot_{0}_mandrake_id", i), Memory.Instance.TreasureMandrakeList[i - 1]["id"]);
        }
        // The sixth slot always sends type 5, whatever its local mandType is.
        dataForm.Add("slot_6_mandrake_type", "5");
        dataForm.Add("slot_6_mandrake_id", Memory.Instance.TreasureMandrakeList[5]["id"]);

        PublicManager.m_HttpRequester.Request_For_Structured<ResetTreasureHuntResponse>(_url, dataForm, SetTreasureHuntResult, Fail_Connect);
    }
    /// <summary>
    /// Any non-zero result counts as a failure and closes the window, and the reset flag is left
    /// set.
    /// </summary>
    void SetTreasureHuntResult(ResetTreasureHuntResponse result)
    {
        PublicManager.m_MainController.CloseLoading();

        if (result.result == 0)
        {
            Memory.Instance.ResetTreasureMandrake = false;

            ShowMandrakeIconLoad();
        }
        else
        {
            Fail_Connect(0, "error");
        }
    }
    /// <summary>
    /// The icon atlas groups to load, each listed once, and the atlases loaded for them, keyed by
    /// group name.
    /// </summary>
    List<string> load_icon_group = new List<string>();
    Dictionary<string, tk2dSpriteCollectionData> load_icon_col = new Dictionary<string, tk2dSpriteCollectionData>();

    /// <summary>
    /// Collects the distinct atlas groups over all slots, with every mandType "2" entry sharing the
    /// "mix" atlas instead of its own group. For groups "3", "mix", "3" the load list becomes "3",
    /// "mix".
    /// </summary>
    void ShowMandrakeIconLoad()
    {
        for (int i = 0; i < Memory.Instance.TreasureMandrakeList.Count; i++)
        {
            string group = string.Empty;
            if (Memory.Instance.TreasureMandrakeList[i]["mandType"] == "2")
            {
                group = "mix";
            }
            else
            {
                group = Memory.Instance.TreasureMandrakeList[i]["group"];
            }

            if (!load_icon_group.Contains(group))
            {
                load_icon_group.Add(group);
                Debug.Log("Add Group : " + group);
            }
        }

        load_icon_count = load_icon_group.Count;
        CheckFriendIconLoad();
    }

    /// <summary>
    /// Position in load_icon_group of the bundle being loaded, and the number of groups in total.
    /// </summary>
    int load_icon_index = 0;
    int load_icon_count = 0;

    /// <summary>
    /// Loads the bundles one at a time. Each LoadFriendsIcon callback advances load_icon_index and
    /// calls back here, and once the index reaches the count the grid is filled.
    /// </summary>
    void CheckFriendIconLoad()
    {
        if (load_icon_index < load_icon_count)
        {
            if (load_icon_group[load_icon_index] == "mix")
            {
                PublicManager.m_AssetLoader.GetSingleAssetBundle("icon_mix.unity3d", LoadFriendsIcon);
            }
            else
            {
                // Bundle names are icon_mand_group followed by the group name, and the atlas
                // inside is atlas_icon_mand_group followed by the same name.
                PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("icon_mand_group{0}.unity3d", load_icon_group[load_icon_index]), LoadFriendsIcon);
            }
        }
        else
        {
            ShowMandrakeList();
        }
    }

    void LoadFriendsIcon(AssetBundle tmp_AssetBundle)
    {
        tk2dSpriteCollectionData set_col = null;

        if (load_icon_group[load_icon_index] == "mix")
        {
            set_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_mix");
        }
        else
        {
            set_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("atlas_icon_mand_group{0}", load_icon_group[load_icon_index]));
        }

        // Keyed by the same group string that ShowMandrakeList uses to pick a slot's atlas. Add
        // throws on a repeated key, which the de-duplicated group list prevents.
        load_icon_col.Add(load_icon_group[load_icon_index], set_col);

        // Unload(false) frees the bundle but keeps the loaded atlas, which the sprites still use.
        tmp_AssetBundle.Unload(false);

        load_icon_index++;
        CheckFriendIconLoad();
    }

    /// <summary>
    /// Fills each grid child from the slot with the same index, so the grid must not have more
    /// children than the slot list has entries.
    /// </summary>
    void ShowMandrakeList()
    {
        for (int i = 0; i < MandrakeGrid.transform.childCount; i++)
        {
            GameObject tmp = MandrakeGrid.transform.GetChild(i).gameObject;
            // The child's name becomes its index, which TouchStartSelect and TouchReStartSelect
            // read back to know which slot was pressed.
            tmp.name = i.ToString();

            // All three state markers are hidden first, and only the one that applies is turned
            // back on.
            tmp.transform.Find("button_reuse").gameObject.SetActive(false);
            tmp.transform.Find("Label_aleady_use").gameObject.SetActive(false);
            tmp.transform.Find("Label_no_have").gameObject.SetActive(false);

            if (Memory.Instance.TreasureMandrakeList[i]["mandType"] == "2")
            {
                tmp.transform.Find("icon_mandrake").GetComponent<tk2dBaseSprite>().SetSprite(load_icon_col["mix"], Memory.Instance.TreasureMandrakeList[i]["sprite"]);   

                // A slot whose mandrake the player does not own gets "no have" and no use button.
                // This check comes before is_complete, so it wins when both hold.
                if (msystem.GetMandCount(2, Memory.Instance.TreasureMandrakeList[i]["id"].ToInt()) <= 0)
                {
                    tmp.transform.Find("button_use").gameObject.SetActive(false);
                    tmp.transform.Find("Label_no_have").gameObject.SetActive(true);
                }
                else if (Memory.Instance.TreasureMandrakeList[i]["is_complete"] == "True")
                {
                    tmp.transform.Find("button_use").gameObject.SetActive(false);
                    // A finished slot may offer a paid retry, but never slot 0 and only when the
                    // treasure_try_again_use setting is "1"; otherwise it shows "already used".
                    if (i != 0 && msystem.SettingLoad("treasure_try_again_use") == "1")
                    {
                        tmp.transform.Find("button_reuse").gameObject.SetActive(true);
                    }
                    else
                    {
                        tmp.transform.Find("Label_aleady_use").gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                Debug.Log(Memory.Instance.TreasureMandrakeList[i]["group"]);
                tmp.transform.Find("icon_mandrake").GetComponent<tk2dBaseSprite>().SetSprite(load_icon_col[Memory.Instance.TreasureMandrakeList[i]["group"]], Memory.Instance.TreasureMandrakeList[i]["sprite"]);

                if (msystem.GetMandCount(Memory.Instance.TreasureMandrakeList[i]["mandType"].ToInt(), Memory.Instance.TreasureMandrakeList[i]["id"].ToInt()) <= 0)
                {
                    tmp.transform.Find("button_use").gameObject.SetActive(false);
                    tmp.transform.Find("Label_no_have").gameObject.SetActive(true);
                }
                else if (Memory.Instance.TreasureMandrakeList[i]["is_complete"] == "True")
                {
                    tmp.transform.Find("button_use").gameObject.SetActive(false);
                    if (i != 0 && msystem.SettingLoad("treasure_try_again_use") == "1")
                    {
                        tmp.transform.Find("button_reuse").gameObject.SetActive(true);
                    }
                    else
                    {
                        tmp.transform.Find("Label_aleady_use").gameObject.SetActive(true);
                    }
                }
            }

            // Extra moves granted by the badge in equip slot 1. They are added to every slot's
            // displayed count and later to move_count_max.
            var move_done = Equip_Skill.GetGogumaWalkCount(i, Memory.Instance.user_Equip_slot_1_badge);

            if (i == 0)
            {
                tmp.transform.Find("slot_name").Find("label_mandname").GetComponent<RPGTextMesh>().Text = UnityEngine.WWW.UnEscapeURL(Memory.Instance.user_nick);
                // Slot 0 belongs to the player: moves are the friend count plus 10 plus the badge
                // bonus, so 7 friends and a bonus of 2 show 19.
                tmp.transform.Find("slot_count").Find("label_count").GetComponent<RPGTextMesh>().Text = string.Format(msystem.TextLoad(430), Memory.Instance.friendcount + 10 + move_done);
            }
            else
            {
                tmp.transform.Find("slot_name").Find("label_mandname").GetComponent<RPGTextMesh>().Text = string.Format("{0} {1}", Memory.Instance.TreasureMandrakeList[i]["character_title"], Memory.Instance.TreasureMandrakeList[i]["character_name"]);
                // Other slots take their base moves from the treasure_move_count_grade setting for
                // the slot's grade.
                tmp.transform.Find("slot_count").Find("label_count").GetComponent<RPGTextMesh>().Text = string.Format(msystem.TextLoad(430), msystem.SettingLoad(string.Format("treasure_move_count_grade{0}", Memory.Instance.TreasureMandrakeList[i]["grade"])).ToInt() + move_done);
            }
        }

        gameObject.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }

    /// <summary>
    /// The touched object sits two levels below its grid child, whose name gives the slot index.
    /// The count shown here must match what ConfirmSelect computes.
    /// </summary>
    void TouchStartSelect(GameObject touch)
    {
        select_id = touch.transform.parent.transform.parent.gameObject.name.ToInt(); 

        var move_done = Equip_Skill.GetGogumaWalkCount(select_id, Memory.Instance.user_Equip_slot_1_badge);

        if (select_id == 0)
        {
            // Confirm calls ConfirmSelect or CancelConfirm by name on this object, so those method
            // names must not change.
            PublicManager.m_MainController.Confirm(string.Format(msystem.TextLoad(437), Memory.Instance.friendcount + 10 + move_done), msystem.TextLoad(3), gameObject, "ConfirmSelect", "CancelConfirm");
        }
        else
        {
            PublicManager.m_MainController.Confirm(string.Format(msystem.TextLoad(432), msystem.SettingLoad(string.Format("treasure_move_count_grade{0}", Memory.Instance.TreasureMandrakeList[select_id]["grade"])).ToInt() + move_done), msystem.TextLoad(3), gameObject, "ConfirmSelect", "CancelConfirm");
        }
    }

    /// <summary>
    /// Paid retry: the price list holds the currency index "2" and the retry cost for the slot's
    /// grade from settings.
    /// </summary>
    void TouchReStartSelect(GameObject touch)
    {
        select_id = touch.transform.parent.transform.parent.gameObject.name.ToInt();

        List<string> setPriceList = new List<string>();
        setPriceList.Add("2");
        setPriceList.Add(msystem.SettingLoad(string.Format("treasure_try_again_cost_grade{0}", Memory.Instance.TreasureMandrakeList[select_id]["grade"])));

        PublicManager.m_MainController.ConfirmMoney(setPriceList, msystem.TextLoad(440), msystem.TextLoad(3), gameObject, "ConfirmSelectUseStar", "CancelConfirm");
    }

    /// <summary>
    /// Named cancel target for the dialogs; it needs no action.
    /// </summary>
    void CancelConfirm()
    {

    }

    /// <summary>
    /// Compares the value LoadUserData holds at the given currency index with the price. On success
    /// the price is kept in use_star for the completion request; otherwise the shop opens with text
    /// entry 30 plus the index.
    /// </summary>
    void ConfirmSelectUseStar(List<string> setPriceList)
    {
        if (msystem.LoadUserData()[setPriceList[0].ToInt()] >= setPriceList[1].ToInt())
        {
            use_star = setPriceList[1];

            ConfirmSelect();
        }
        else
        {
            PublicManager.m_MainController.GoShop(msystem.TextLoad(setPriceList[0].ToInt() + 30), msystem.TextLoad(3), setPriceList[0].ToInt());
        }
    }

    /// <summary>
    /// Runs the whole hunt on the client: it places the season's boxes at random, walks a random
    /// path, totals the rewards and posts everything to the server.
    /// </summary>
    void ConfirmSelect()
    {
        if (select_id == 0)
        {
            move_count_max = Memory.Instance.friendcount + 10;
        }
        else
        {
            move_count_max = msystem.SettingLoad(string.Format("treasure_move_count_grade{0}", Memory.Instance.TreasureMandrakeList[select_id]["grade"])).ToInt();            
        }

        move_count_max += Equip_Skill.GetGogumaWalkCount(select_id, Memory.Instance.user_Equip_slot_1_badge);

        // The playable area is 15 by 15. The table is 17 by 17, so a ring of blocked border cells
        // surrounds it and neighbour lookups stay inside the lists.
        int max_x = 15;
        int max_y = 15;

        int cell_x = max_x + 2;
        int cell_y = max_y + 2;
        int get_count = 0;
        // Boxes come from the db_treasure_item rows of the current season whose get column is "1",
        // renumbered from 0 so that getItems and get_count agree.
        var getItemsDB = OwlDataAssetManager.Instance.FindData("db_treasure_item", "season_v2", msystem.SettingLoad("treasure_now_season"));
        var getItems = new Dictionary<int, Dictionary<string, string>>();
        for (int i = 0; i < getItemsDB.Count; i++)
        {
            if (getItemsDB[i]["get"] == "1")
            {
                getItems.Add(get_count, getItemsDB[i]);
                get_count++;
            }
        }

        // Both operands are ints, so 17 / 2 is already 8 and the walk starts at cell (8, 8), the
        // centre of the playable area.
        int tmp_start = Mathf.FloorToInt(cell_x / 2);
        int tmp_x = tmp_start;
        int tmp_y = tmp_start;

        List<List<int>> tmp_next_move = new List<List<int>>();
        List<List<int>> tmp_box_table = new List<List<int>>();
        List<string> tmp_move_road = new List<string>();

        string tmp_road = string.Empty;

        // In tmp_next_move, 0 is blocked, 1 is walkable and 2 is the start cell. tmp_move_road
        // collects every walkable cell as an "x,y" box candidate, leaving out the start and the
        // border, which gives 224 cells.
        for (int j = 0; j < cell_y; j++)
        {
            string tmp_string = string.Empty;
            List<int> tmp_list = new List<int>();
            List<int> tmp_box_list = new List<int>();

            if (j == 0 || j == cell_y - 1)
            {
                for (int l = 0; l < cell_x; l++)
                {
                    tmp_list.Add(0);
                    tmp_box_list.Add(0);
                    tmp_string += "X";
                }
            }
            else if (j == tmp_start)
            {                
                for (int l = 0; l < cell_x; l++)
                {
                    if (l == 0 || l == cell_x - 1)
                    {
                        tmp_list.Add(0);
                        tmp_string += "X";
                    }
                    else if (l == tmp_start)
                    {
                        tmp_list.Add(2);
                        tmp_box_list.Add(0);
                        tmp_string += "S";
                    }
                    else
                    {
                        tmp_string += "O";
                        tmp_list.Add(1);

                        tmp_road = string.Format("{0},{1}", l, j);
                        if (!tmp_move_road.Contains(tmp_road))
                        {
                            tmp_move_road.Add(tmp_road);
                        }
                    }

                    tmp_box_list.Add(0);
                }
            }
            else
            {
                for (int l = 0; l < cell_x; l++)
                {
                    if (l == 0 || l == cell_x - 1)
                    {
                        tmp_list.Add(0);
                        tmp_string += "X";
                    }
                    else
                    {
                        tmp_road = string.Format("{0},{1}", l, j);
                        if (!tmp_move_road.Contains(tmp_road))
                        {
                            tmp_move_road.Add(tmp_road);
                        }
                        tmp_string += "O";
                        tmp_list.Add(1);
                    }

                    tmp_box_list.Add(0);
                }
            }

            tmp_next_move.Add(tmp_list);
            tmp_box_table.Add(tmp_box_list);
        }

        get_random_box_pos = new List<string>();
        temp_random_box_item = new List<string>();

        // Draws cells until get_count distinct ones are found; a repeated draw is simply drawn
        // again.
        int random_count = 0;
        while (random_count < get_count)
        {
            string tmp_pos = tmp_move_road[Random.Range(0, tmp_move_road.Count)];
            if (!get_random_box_pos.Contains(tmp_pos))
            {
                get_random_box_pos.Add(tmp_pos);
                random_count++;
            }
        }

        // Boxes are assigned in getItems order, so the i-th chosen cell gets the i-th eligible
        // item.
        int get_item_index = 0;
        for (int i = 0; i < get_random_box_pos.Count; i++)
        {
            string[] pos_xy = get_random_box_pos[i].Split(','); 
            
            tmp_box_table[pos_xy[0].ToInt()][pos_xy[1].ToInt()] = getItems[get_item_index]["id"].ToInt();

            temp_random_box_item.Add(string.Format("[id:{0} item:{1}/{2}/{3}]", getItems[get_item_index]["id"], getItems[get_item_index]["type"], getItems[get_item_index]["item_id"], getItems[get_item_index]["item_cnt"]));
            get_item_index++;
        }

        // The walk begins at step 1 and runs for at most move_count_max steps, so
        // move_direction.Count ends up as the number of steps actually taken.
        int tmp_move = 1;
        move_direction = new List<Dictionary<string, string>>();

        // The reward totals are reset before the walk because ResultAddBoxItems only adds to them.
        get_box_result_coin = 0;
        get_box_result_star = 0;

        get_box_result_item_id = "0";
        get_box_result_item_count = 0;

        get_box_result_item_id_2 = "0";
        get_box_result_item_count_2 = 0;

        get_box_result_matt_id = "0";
        get_box_result_matt_count = 0;

        get_box_result_matt_id_2 = "0";
        get_box_result_matt_count_2 = 0;
        List<string> pre_move_road = new List<string>();

        for ( ; tmp_move <= move_count_max; tmp_move++)
        {
            List<string> next_move = new List<string>();

            // pre_move_road holds at most the current cell and the one before it, newest first, as
            // "yx" strings.
            if (pre_move_road.Count >= 2)
            {
                pre_move_road.RemoveAt(pre_move_road.Count - 1);
            }
            pre_move_road.Insert(0, string.Format("{0}{1}", tmp_y, tmp_x));

            // The first choice is any neighbour still marked 1, meaning walkable and not yet
            // stepped on. Visited cells are set to 0 below and the start cell is 2, so the walk
            // avoids both.
            if (tmp_next_move[tmp_y - 1][tmp_x] == 1 && tmp_y - 1 > 0)
            {
                next_move.Add("up");
            }

            if (tmp_next_move[tmp_y + 1][tmp_x] == 1 && tmp_y + 1 <= max_y)
            {
                next_move.Add("down");
            }

            if (tmp_next_move[tmp_y][tmp_x - 1] == 1 && tmp_x - 1 > 0)
            {
                next_move.Add("left");
            }

            if (tmp_next_move[tmp_y][tmp_x + 1] == 1 && tmp_x + 1 <= max_x)
            {
                next_move.Add("right");
            }

            // When no unvisited neighbour is left, the treasure_move_joongbok setting decides. "1"
            // allows stepping onto visited cells other than the last two positions; any other
            // value ends the walk early.
            if (next_move.Count == 0)
            {
                if (msystem.SettingLoad("treasure_move_joongbok") == "1")
                {
                    if (!pre_move_road.Contains(string.Format("{0}{1}", tmp_y - 1, tmp_x)) && tmp_y - 1 > 0)
                    {
                        next_move.Add("up");
                    }

                    if (!pre_move_road.Contains(string.Format("{0}{1}", tmp_y + 1, tmp_x)) && tmp_y + 1 <= max_y)
                    {
                        next_move.Add("down");
                    }

                    if (!pre_move_road.Contains(string.Format("{0}{1}", tmp_y, tmp_x - 1)) && tmp_x - 1 > 0)
                    {
                        next_move.Add("left");
                    }

                    if (!pre_move_road.Contains(string.Format("{0}{1}", tmp_y, tmp_x + 1)) && tmp_x + 1 <= max_x)
                    {
                        next_move.Add("right");
                    }
                }
                else
                {
                    break;
                }
            }

            // Last fallback under the same setting: any in-bounds neighbour at all.
            if (next_move.Count == 0)
            {
                if (msystem.SettingLoad("treasure_move_joongbok") == "1")
                {
                    if (tmp_y - 1 > 0)
                    {
                        next_move.Add("up");
                    }

                    if (tmp_y + 1 <= max_y)
                    {
                        next_move.Add("down");
                    }

                    if (tmp_x - 1 > 0)
                    {
                        next_move.Add("left");
                    }

                    if (tmp_x + 1 <= max_x)
                    {
                        next_move.Add("right");
                    }
                }
                else
                {
                    break;
                }
            }
            
            string tmp_way = next_move[UnityEngine.Random.Range(0, next_move.Count)];

            switch (tmp_way)
            {
                case "up":
                    tmp_y--;
                    break;
                case "down":
                    tmp_y++;
                    break;
                case "left":
                    tmp_x--;
                    break;
                case "right":
                    tmp_x++;
                    break;
            }

            // Marks the new cell as visited so the first check above skips it.
            tmp_next_move[tmp_y][tmp_x] = 0;

            var tmp = new Dictionary<string, string>();
            tmp.Add("move_dir", tmp_way);
            // box_pos is "x_y" with an underscore, while tile_index joins x and y with no
            // separator.
            tmp.Add("box_pos", string.Format("{0}_{1}", tmp_x, tmp_y));
            tmp.Add("box", tmp_box_table[tmp_y][tmp_x].ToString());
            tmp.Add("tile_index", string.Format("{0}{1}", tmp_x, tmp_y));

            // The item is added to the totals before its fields are copied because
            // ResultAddBoxItems may rewrite item_id. Clearing the box afterwards stops a later
            // visit from collecting it again.
            if (tmp_box_table[tmp_y][tmp_x] != 0)
            {
                var itemValue = OwlDataAssetManager.Instance.FindData("db_treasure_item", "id", tmp_box_table[tmp_y][tmp_x].ToString())[0];
                ResultAddBoxItems(itemValue);
                tmp.Add("item_type", itemValue["type"]);
                tmp.Add("item_id", itemValue["item_id"]);
                tmp.Add("item_cnt", itemValue["item_cnt"]);
                tmp_box_table[tmp_y][tmp_x] = 0;
            }

            move_direction.Add(tmp);
        }
        // Bonus boxes from the badge are drawn after the walk and also go through
        // ResultAddBoxItems, so they are in the totals posted below.
        EqiupSkillBox = GetEquipSkillBox(Equip_Skill.GetGogumaBoxCount(Memory.Instance.user_Equip_slot_1_badge), getItems);

        PublicManager.m_MainController.ShowLoading();

        string _url = Memory.Instance.serverUrl + "/ajax_CompleteTreasureHunt_v2.aspx";
        Dictionary<string, string> dataForm = new Dictionary<string, string>();
        dataForm.Add("uuid", Memory.Instance.uuid);
        dataForm.Add("user_key", Memory.Instance.userkey);
        dataForm.Add("treasure_hunt_slot_idx", Memory.Instance.TreasureMandrakeList[select_id]["slot_idx"]);
        // The type sent is mandType plus 3, as in ResetTreasureHunt.
        dataForm.Add("treasure_hunt_mandrake_type", (Memory.Instance.TreasureMandrakeList[select_id]["mandType"].ToInt() + 3).ToString());
        dataForm.Add("treasure_hunt_mandrake_id", Memory.Instance.TreasureMandrakeList[select_id]["id"]);
        dataForm.Add("use_star", use_star);
        // Money is the box coins plus a fixed amount per step taken: 50 from boxes, 20 steps and a
        // treasure_move_get_coin of 5 send 150.
        dataForm.Add("reward_money", string.Format("{0}", get_box_result_coin + (move_direction.Count * msystem.SettingLoad("treasure_move_get_coin").ToInt())));
        dataForm.Add("reward_star", get_box_result_star.ToString());
        dataForm.Add("reward_inventory_item_id", get_box_result_item_id);
        dataForm.Add("reward_inventory_item_count", get_box_result_item_count.ToString());
        dataForm.Add("reward_inventory_item_id_2", get_box_result_item_id_2);
        dataForm.Add("reward_inventory_item_count_2", get_box_result_item_count_2.ToString());
        dataForm.Add("reward_material_item_id", get_box_result_matt_id);
        dataForm.Add("reward_material_item_count", get_box_result_matt_count.ToString());
        dataForm.Add("reward_material_item_id_2", get_box_result_matt_id_2);
        dataForm.Add("reward_material_item_count_2", get_box_result_matt_count_2.ToString());
        dataForm.Add("reward_mandrake_composite_id", "0");

        PublicManager.m_HttpRequester.Request_For_Structured<CompleteTreasureHuntResponse_v2>(_url, dataForm, ResultTreasureHunt, Fail_Connect);
    }

    /// <summary>
    /// Adds one box item to the running totals. Type "1" is currency, where item_id "1" adds coins
    /// and "2" adds stars. Type "2" fills two inventory slots; a third distinct id is rewritten to
    /// slot 2's id and its count added there. Other types are ignored.
    /// </summary>
    void ResultAddBoxItems(Dictionary<string, string> getItemData)
    {
        switch (getItemData["type"])
        {
            case "1":
                switch (getItemData["item_id"])
                {
                    case "1":
                        get_box_result_coin += getItemData["item_cnt"].ToInt();
                        break;
                    case "2":
                        get_box_result_star += getItemData["item_cnt"].ToInt();
                        break;
                }
                break;
            case "2":
                if (get_box_result_item_id == "0")
                {
                    get_box_result_item_id = getItemData["item_id"];
                    get_box_result_item_count += getItemData["item_cnt"].ToInt();
                }
                else if (get_box_result_item_id == getItemData["item_id"])
                {
                    get_box_result_item_count += getItemData["item_cnt"].ToInt();
                }
                else if (get_box_result_item_id_2 == "0")
                {
                    get_box_result_item_id_2 = getItemData["item_id"];
                    get_box_result_item_count_2 += getItemData["item_cnt"].ToInt();
                }
                else
                {
                    if (get_box_result_item_id_2 != getItemData["item_id"])
                    {
                        getItemData["item_id"] = get_box_result_item_id_2;
                    }
                    get_box_result_item_count_2 += getItemData["item_cnt"].ToInt();
                }
                break;
            // Materials also use two slots, but a count is added only while the player's stock of
            // that material, as held before this hunt, is under combine_getmate_limit. The id is
            // recorded even when no count is added.
            case "6":
                if (get_box_result_matt_id == "0")
                {
                    get_box_result_matt_id = getItemData["item_id"];
                    if (Memory.Instance.MaterialData.Get(get_box_result_matt_id.ToInt()) < msystem.SettingLoad("combine_getmate_limit").ToInt())
                    {
                        get_box_result_matt_count += getItemData["item_cnt"].ToInt();
                    }
                }
                else if (get_box_result_matt_id == getItemData["item_id"])
                {
                    if (Memory.Instance.MaterialData.Get(get_box_result_matt_id.ToInt()) < msystem.SettingLoad("combine_getmate_limit").ToInt())
                    {
                        get_box_result_matt_count += getItemData["item_cnt"].ToInt();
                    }
                }
                else if (get_box_result_matt_id_2 == "0")
                {
                    get_box_result_matt_id_2 = getItemData["item_id"];
                    if (Memory.Instance.MaterialData.Get(get_box_result_matt_id_2.ToInt()) < msystem.SettingLoad("combine_getmate_limit").ToInt())
                    {
                        get_box_result_matt_count_2 += getItemData["item_cnt"].ToInt();
                    }
                }
                else if (get_box_result_matt_id_2 != getItemData["item_id"])
                {
                    // A third distinct material is folded into whichever stored id is smaller.
                    // With 12 in slot 1 and 7 in slot 2, a new 20 is rewritten to 7 and counted in
                    // slot 2.
                    if (get_box_result_matt_id.ToInt() < get_box_result_matt_id_2.ToInt())
                    {
                        getItemData["item_id"] = get_box_result_matt_id;

                        if (Memory.Instance.MaterialData.Get(get_box_result_matt_id.ToInt()) < msystem.SettingLoad("combine_getmate_limit").ToInt())
                        {
                            get_box_result_matt_count += getItemData["item_cnt"].ToInt();
                        }
                    }
                    else
                    {
                        getItemData["item_id"] = get_box_result_matt_id_2;

                        if (Memory.Instance.MaterialData.Get(get_box_result_matt_id_2.ToInt()) < msystem.SettingLoad("combine_getmate_limit").ToInt()){
                            get_box_result_matt_count_2 += getItemData["item_cnt"].ToInt();
                        }
                    }

                }
                break;
        }
    }

    /// <summary>
    /// Totals filled by ResultAddBoxItems; "0" marks an unused item slot.
    /// </summary>
    string get_box_result_item_id = "0";
    string get_box_result_item_id_2 = "0";
    string get_box_result_matt_id = "0";
    string get_box_result_matt_id_2 = "0";
    int get_box_result_coin = 0;
    int get_box_result_star = 0;
    int get_box_result_item_count = 0;
    int get_box_result_item_count_2 = 0;
    int get_box_result_matt_count = 0;
    int get_box_result_matt_count_2 = 0;

    /// <summary>
    /// Applies the server's returned values, not the locally computed totals, to the player's data.
    /// </summary>
    void ResultTreasureHunt(CompleteTreasureHuntResponse_v2 result)
    {
        PublicManager.m_MainController.CloseLoading();

        if (result.result == 0)
        {
            // Stars spent on a retry are taken off first, and then the top bar is refreshed.
            msystem.ChangeUserData(2, result.use_star, false);

            GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();

            msystem.ChangeUserData(1, result.reward_money, true);
            msystem.ChangeUserData(2, result.reward_star, true);

            // An id of 0 means the server awarded nothing in that slot.
            if (result.reward_inventory_item_id != 0)
            {
                msystem.ChangeItemCount(result.reward_inventory_item_id, true, result.reward_inventory_item_count);
            }

            if (result.reward_inventory_item_id_2 != 0)
            {
                msystem.ChangeItemCount(result.reward_inventory_item_id_2, true, result.reward_inventory_item_count_2);
            }

            if (result.reward_material_item_id != 0)
            {
                Memory.Instance.MaterialData.Inc(result.reward_material_item_id, result.reward_material_item_count);
            }

            if (result.reward_material_item_id_2 != 0)
            {
                Memory.Instance.MaterialData.Inc(result.reward_material_item_id_2, result.reward_material_item_count_2);
            }

            // Destroy takes effect only after the current frame's update, so the line after
            // ShowResultWindow still runs and marks the slot finished.
            ShowResultWindow();

            Memory.Instance.TreasureMandrakeList[select_id]["is_complete"] = "True";
        }
        else
        {
            Fail_Connect(result.result, "error");
        }
    }


    /// <summary>
    /// Passes the walk steps, the slot, the move limit, the box positions and descriptions, and the
    /// bonus boxes to the result scene.
    /// </summary>
    void ShowResultWindow()
    {
        Destroy(gameObject);
		GameObject.Find("sceneControl").GetComponent<sceneControl>().Open_Tamhum_Goguma_Result(move_direction, select_id, move_count_max, get_random_box_pos, temp_random_box_item, EqiupSkillBox);
    }

    bool isCloseWin = false;

    /// <summary>
    /// Several failure paths can call this, and the flag makes the sound, the label refresh and
    /// close_win run only once.
    /// </summary>
    void CloseWin()
    {
        if (isCloseWin) { return; }
        isCloseWin = true;
        PublicManager.m_SoundController.PlaySE_ID(1);

        // Refreshes the label on the main hunt window when that window exists.
        if (GameObject.Find("Tamhum_Main(Clone)"))
        {
            GameObject.Find("Tamhum_Main(Clone)").gameObject.GetComponent<Tamhum_goguma>().SetNewLabel();
        }

        gameObject.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }

    void ResetBackbutton()
    {
        Memory.Instance.BackButton = false;
    }

    List<Dictionary<string, string>> EqiupSkillBox = new List<Dictionary<string, string>>();

    /// <summary>
    /// Returns an empty list when the badge grants no boxes. Otherwise, for each box it passes
    /// every eligible item's id and equip_skill_prob to ProbCalc2, takes the id from GetNext, adds
    /// that item to the totals and records it with box_type "1".
    /// </summary>
    List<Dictionary<string, string>> GetEquipSkillBox(int a_box_count, Dictionary<int, Dictionary<string, string>> a_getDB)
    {
        List<Dictionary<string, string>> temp_EquipSkillBox = new List<Dictionary<string, string>>();

        if (a_box_count == 0)
        {
            return temp_EquipSkillBox;
        }

        for (int i = 0; i < a_box_count; i++)
        {
            string[] temp_id = new string[a_getDB.Count];
            int[] temp_prob = new int[a_getDB.Count];

            for (int j = 0; j < a_getDB.Count; j++)
            {
                temp_id[j] = a_getDB[j]["id"];
                temp_prob[j] = a_getDB[j]["equip_skill_prob"].ToInt();
            }

            var temp_probCalc = new ProbCalc2(temp_id, temp_prob);
            var getItemValues = OwlDataAssetManager.Instance.FindData("db_treasure_item", "id", temp_probCalc.GetNext())[0];
            ResultAddBoxItems(getItemValues);

            var tmp = new Dictionary<string, string>();
            tmp.Add("item_type", getItemValues["type"]);
            tmp.Add("item_id", getItemValues["item_id"]);
            tmp.Add("item_cnt", getItemValues["item_cnt"]);
            tmp.Add("box_type", "1");
            temp_EquipSkillBox.Add(tmp);
        }

        return temp_EquipSkillBox;
    }
}
