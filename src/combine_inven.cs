/*
 * Lists combine materials in a fixed grid. Rows of db_combine_mate_list_v2 with get = 1 are kept
 * when show_type is "0", or when it is "1" and at least one is owned; other show_type values are
 * skipped. Kept rows fill the grid children in order, extra children are hidden, and each slot
 * receives its material id for combine_inven_slot.
 */
using UnityEngine;
using System.Collections.Generic;
using Syderex.CodeExtensions;

public class combine_inven : MonoBehaviour {
    
    public UIGrid Object_Grid;

    public void ShowMaterialInven()
    {
        Dictionary<int, Dictionary<string, string>> material_db = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_combine_mate_list_v2", "get", "1");
        Dictionary<int, Dictionary<string, string>> material_use_db = new Dictionary<int, Dictionary<string, string>>();
        int use_material_db_cnt = 0;
        // Reads rows by keys 0 to Count-1. Kept rows are re-keyed from 0 so that index i lines up
        // with grid child i.
        for (int i = 0; i < material_db.Count; i++)
        {
            if (material_db[i]["show_type"] == "0")
            {
                material_use_db.Add(use_material_db_cnt, material_db[i]);
                use_material_db_cnt++;
            }
            else if (material_db[i]["show_type"] == "1")
            {
                if (Memory.Instance.MaterialData.Get(material_db[i]["id"].ToInt()) > 0)
                {
                    material_use_db.Add(use_material_db_cnt, material_db[i]);
                    use_material_db_cnt++;
                }
            }
        }

        // Kept materials beyond the number of grid children are not shown.
        for (int i = 0; i < Object_Grid.transform.childCount; i++)
        {
            GameObject uigrid_each = Object_Grid.transform.GetChild(i).gameObject;
            if (i < material_use_db.Count)
            {
                uigrid_each.SetActive(true);
                tk2dBaseSprite tk2d_icon = uigrid_each.transform.Find("icon").GetComponent<tk2dBaseSprite>();
                tk2d_icon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, material_use_db[i]["icon"]);
                uigrid_each.transform.Find("count").GetComponent<tk2dTextMesh>().text = Memory.Instance.MaterialData.Get(material_use_db[i]["id"].ToInt()).ToString();
                // A count at or above the combine_getmate_limit setting is shown in red.
                if (Memory.Instance.MaterialData.Get(material_use_db[i]["id"].ToInt()) >= msystem.SettingLoad("combine_getmate_limit").ToInt())
                {
                    uigrid_each.transform.Find("count").GetComponent<tk2dTextMesh>().color = msystem.SetColor(255, 0, 0);
                }
                else
                {
                    uigrid_each.transform.Find("count").GetComponent<tk2dTextMesh>().color = msystem.SetColor(255, 255, 255);
                }
                uigrid_each.transform.Find("title").GetComponent<RPGTextMesh>().Text = material_use_db[i]["name"];
                uigrid_each.transform.Find("dis").GetComponent<RPGTextMesh>().Text = material_use_db[i]["comment"];
                uigrid_each.GetComponent<combine_inven_slot>().material_id = material_use_db[i]["id"];
            }
            else
            {
                uigrid_each.SetActive(false);
            }
        }

        GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }

    void CloseWin() {
        PublicManager.m_SoundController.PlaySE_ID(2);
        // Reopens the combine main before closing this window.
        PublicControl.m_SceneControl.Open_Combine_Main();
        GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }

    void ResetBackbutton() {
        Memory.Instance.BackButton = false;
    }
}
