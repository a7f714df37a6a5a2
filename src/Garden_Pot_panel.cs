/*
 * Places the five pots and their buy objects when the garden panel starts, and answers whether any
 * open pot still has a crop in progress. When use_flower_count is above 16, positions come from
 * the "x, y, z" strings pot_pos_1 to pot_pos_5 and the drag area width from settings. Otherwise
 * only the pot at index 1 is placed at a fixed spot, in a narrower table.
 */
using System;
using Syderex.CodeExtensions;
using UnityEngine;

public class Garden_Pot_panel : MonoBehaviour {
    public GameObject[] Pot_System_List = new GameObject[5];
    public GameObject[] Pot_System_List_Buy = new GameObject[5];
    public Garden_Harvest_All[] Pot_Harvest_List = new Garden_Harvest_All[5];
    public UIWidget Pot_Drag;

    private void Start() {
        Garden_Background tableControl = UnityEngine.Object.FindObjectOfType<Garden_Background>();

        if (msystem.SettingLoad("use_flower_count").ToInt()>16)
        {
            tableControl.obj_table_2.dimensions = new Vector2(1080, 184);
            for (int i = 1; i <= 5; i++) {
                // Each setting must contain at least three comma-separated numbers, or indexing
                // pos[2] throws.
                string[] pos = msystem.SettingLoad(string.Format("pot_pos_{0}", i)).Split(',');
                pos[0] = pos[0].Trim();
                pos[1] = pos[1].Trim();
                pos[2] = pos[2].Trim();

                int idx = i - 1;

                Pot_System_List[idx].transform.localPosition = new Vector3(
                    pos[0].ToSingle(),
                    pos[1].ToSingle(), 
                    pos[2].ToSingle());

                // Each buy object is placed 50 units above its pot.
                Pot_System_List_Buy[idx].transform.localPosition = new Vector3(
                    pos[0].ToSingle(),
                    pos[1].ToSingle()+50, 
                    pos[2].ToSingle());
            }
            Pot_Drag.width = msystem.SettingLoad("pot_area_size").ToInt();
        }
        else {
            tableControl.obj_table_2.dimensions = new Vector2(360, 184);
            Pot_System_List[1].transform.localPosition = new Vector3(180, -100, 0);
            Pot_System_List_Buy[1].transform.localPosition = new Vector3(180, -50, 0);
            Pot_Drag.width = 720;
        }
    }

    /// <summary>
    /// Pots are numbered 1–5, while the harvest arrays are 0-based, hence i - 1. A pot counts as
    /// growing when it is open, has a cool time record and any of the first four harvest_check
    /// flags is false.
    /// </summary>
    public bool CheckPotAnyFlowerGrowing() {
        for (int i=1; i<=5; i++) {
            if (msystem.SettingLoad(string.Format("pot{0}_system_open", i)) == "1") {
                if (msystem.LoadCoolTime(Memory.Instance.pot_id[i]) != null) {
                    bool[] now_compli = Pot_Harvest_List[i - 1].harvest_check;

                    for(int j=0;j<4;j++) {
                        if (now_compli[j] == false) return true;
                    }
                }
            }
        }
        return false;
    }
}
