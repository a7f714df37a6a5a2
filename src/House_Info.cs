/*
 * Shows a seed group's detail window with three grids: mandrakes, illustrations and stories.
 * ShowHouseInfo stores the group id and focus object, shows loading and requests the illustration
 * icon bundle. LoadIllustIcon keeps that bundle's atlas and then requests the group's mandrake
 * icon bundle. GetAssetBundleMandrakeIcon fills all grids, hides loading and shows the window.
 * This chain order makes sure icon_illust_col is set before illustrations are drawn.
 */
using Syderex.CodeExtensions;
using System.Collections.Generic;
using UnityEngine;

public class House_Info : MonoBehaviour
{
    public RPGTextMesh Object_titleTxt;
    public UIGrid Object_Mand_Grid;
    public UIGrid Object_Illust_Grid;
    public UIGrid Object_Story_Grid;

    /// <summary>
    /// Focus object from the touched house entry; CloseWin hides it.
    /// </summary>
    GameObject get_Toggle;
    string get_id;

    /// <summary>
    /// Set by LoadIllustIcon and read when the illustration grid is filled.
    /// </summary>
    tk2dSpriteCollectionData icon_illust_col;

    public void ShowHouseInfo(GameObject a_toggle, string a_id)
    {
        this.GetComponent<PlayMakerFSM>().Fsm.Event("reset_pos");
        this.get_id = a_id;
        this.get_Toggle = a_toggle;

        PublicManager.m_MainController.ShowLoading();
        PublicManager.m_AssetLoader.GetSingleAssetBundle("icon_illust.unity3d", LoadIllustIcon);
    }

    void LoadIllustIcon(AssetBundle tmp_AssetBundle)
    {
        this.icon_illust_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_illust");
        // Unload(false) frees the bundle but keeps the assets already loaded from it, so the atlas
        // stays usable.
        tmp_AssetBundle.Unload(false);

        // The bundle and atlas names are built from the group id; for example, id 3 gives
        // icon_mand_group3.unity3d and atlas_icon_mand_group3.
        PublicManager.m_AssetLoader.GetSingleAssetBundle("icon_mand_group" + get_id + ".unity3d", GetAssetBundleMandrakeIcon);
    }

    void GetAssetBundleMandrakeIcon(AssetBundle tmp_AssetBundle)
    {
        tk2dSpriteCollectionData mandrake_icon_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, $"atlas_icon_mand_group{get_id}");
        tmp_AssetBundle.Unload(false);

        //만드라고라 리스트
        Object_titleTxt.Text = msystem.LoadSeedDataString(get_id, "discript_1");
        Dictionary<int, Dictionary<string, string>> tmp_DataList;
        tmp_DataList = msystem.MandrakeListCreate(get_id);

        // Each grid is filled the same way: children up to the data count are shown, the rest are
        // hidden, and rows beyond the number of children are not drawn.
        for (int i = 0; i < Object_Mand_Grid.transform.childCount; i++)
        {
            GameObject grid_child = Object_Mand_Grid.transform.GetChild(i).gameObject;
            if (i < tmp_DataList.Count)
            {
                grid_child.SetActive(true);
                tk2dBaseSprite tmp_Sp = grid_child.GetComponent<tk2dBaseSprite>();

                int have_mand_count = msystem.GetMandCount(tmp_DataList[i]["type"].ToInt(), tmp_DataList[i]["id"].ToInt());
                // An owned mandrake gets its real sprite and its icon data, with touched set.
                // Otherwise touched is cleared and an empty sprite is chosen by whether the type
                // is "0".
                if (have_mand_count > 0)
                {
                    tmp_Sp.SetSprite(mandrake_icon_col, msystem.LoadMandrakeSpriteName(tmp_DataList[i]["type"].ToInt(), tmp_DataList[i]["id"].ToInt()));
                    grid_child.GetComponent<CollectionBook_Icon>().item_id = tmp_DataList[i]["id"].ToInt();
                    grid_child.GetComponent<CollectionBook_Icon>().mandrake_id = tmp_DataList[i]["id"].ToInt();
                    grid_child.GetComponent<CollectionBook_Icon>().mandrake_type = tmp_DataList[i]["type"].ToInt();
                    grid_child.GetComponent<CollectionBook_Icon>().item_type = "mand";
                    grid_child.GetComponent<CollectionBook_Icon>().touched = true;
                }
                else
                {
                    grid_child.GetComponent<CollectionBook_Icon>().touched = false;

                    if (tmp_DataList[i]["type"] == "0")
                    {
                        tmp_Sp.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_n_empty");
                    }
                    else
                    {
                        tmp_Sp.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_r_empty");
                    }
                }
            }
            else
            {
                grid_child.SetActive(false);
            }
        }
        Object_Mand_Grid.GetComponent<UIGrid>().repositionNow = true;

        //삽화 리스트
        Dictionary<int, Dictionary<string, string>> tmp_DataList_Illust;
        tmp_DataList_Illust = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_illust_list_v2", "group", get_id);

        for (int i = 0; i < Object_Illust_Grid.transform.childCount; i++)
        {
            GameObject grid_child = Object_Illust_Grid.transform.GetChild(i).gameObject;
            if (i < tmp_DataList_Illust.Count)
            {
                grid_child.SetActive(true);
                tk2dBaseSprite tmp_Sp = grid_child.GetComponent<tk2dBaseSprite>();
                //스프라이트 추가
                if (msystem.LoadTamhumData(tmp_DataList_Illust[i]["check_tamhurm"].ToInt()) > 0)
                {
                    grid_child.GetComponent<CollectionBook_Icon>().item_id = tmp_DataList_Illust[i]["id"].ToInt();
                    grid_child.GetComponent<CollectionBook_Icon>().item_type = "illust";
                    grid_child.GetComponent<CollectionBook_Icon>().touched = true;
                    tmp_Sp.SetSprite(icon_illust_col, tmp_DataList_Illust[i]["file_name"]);
                }
                else
                {
                    grid_child.GetComponent<CollectionBook_Icon>().touched = false;

                    // info2 picks the locked placeholder. Any other value leaves whatever sprite
                    // the child already had.
                    if (tmp_DataList_Illust[i]["info2"] == "1")
                    {
                        tmp_Sp.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_n_empty");
                    }
                    else if (tmp_DataList_Illust[i]["info2"] == "2")
                    {
                        tmp_Sp.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_r_empty");
                    }
                    else if (tmp_DataList_Illust[i]["info2"] == "3")
                    {
                        tmp_Sp.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_n_empty");
                    }
                }
            }
            else
            {
                grid_child.SetActive(false);
            }
        }

        //에피소드 리스트
        Dictionary<int, Dictionary<string, string>> tmp_DataList_Story;
        tmp_DataList_Story = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_story_list", "group", get_id);

        for (int i = 0; i < Object_Story_Grid.transform.childCount; i++)
        {
            GameObject grid_child = Object_Story_Grid.transform.GetChild(i).gameObject;
            if (i < tmp_DataList_Story.Count)
            {
                grid_child.SetActive(true);
                tk2dBaseSprite tmp_Sp = grid_child.GetComponent<tk2dBaseSprite>();

                // Setting the shared collection first makes the name-only SetSprite calls below
                // look up story sprites in it. A type outside "0" to "4" keeps sprite 0.
                tmp_Sp.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, 0);
                if (msystem.LoadTamhumData(tmp_DataList_Story[i]["check_tamhurm"].ToInt()) > 0)
                {
                    grid_child.transform.Find("title").gameObject.SetActive(true);
                    grid_child.GetComponent<CollectionBook_Icon>().item_id = tmp_DataList_Story[i]["id"].ToInt();
                    grid_child.GetComponent<CollectionBook_Icon>().item_type = "story";
                    grid_child.GetComponent<CollectionBook_Icon>().touched = true;
                    grid_child.transform.Find("title").GetComponent<tk2dTextMesh>().text = tmp_DataList_Story[i]["icon_title"];
                    // Unlocked stories use the _1 sprites and show their title; locked ones use _0
                    // and hide the title.
                    switch (tmp_DataList_Story[i]["type"])
                    {
                        case "0":
                            tmp_Sp.SetSprite("story_n_1");
                            break;
                        case "1":
                            tmp_Sp.SetSprite("story_r_1");
                            break;
                        case "2":
                            tmp_Sp.SetSprite("story_a_1");
                            break;
                        case "3":
                            tmp_Sp.SetSprite("story_b_1");
                            break;
                        case "4":
                            tmp_Sp.SetSprite("story_c_1");
                            break;
                    }
                }
                else
                {
                    grid_child.transform.Find("title").gameObject.SetActive(false);
                    grid_child.GetComponent<CollectionBook_Icon>().touched = false;
                    switch (tmp_DataList_Story[i]["type"])
                    {
                        case "0":
                            tmp_Sp.SetSprite("story_n_0");
                            break;
                        case "1":
                            tmp_Sp.SetSprite("story_r_0");
                            break;
                        case "2":
                            tmp_Sp.SetSprite("story_a_0");
                            break;
                        case "3":
                            tmp_Sp.SetSprite("story_b_0");
                            break;
                        case "4":
                            tmp_Sp.SetSprite("story_c_0");
                            break;

                    }
                }
            }
            else
            {
                grid_child.SetActive(false);
            }
        }


        // Loading stays on screen until all three grids are drawn.
        PublicManager.m_MainController.CloseLoading();
        this.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }


    public void CloseWin()
    {
        // Hides the focus object from the house entry, so no house stays marked after closing.
        this.get_Toggle.SetActive(false);
        PublicManager.m_SoundController.PlaySE_ID(1);
        this.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }
}
