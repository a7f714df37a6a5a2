/*
 * Shows one house block's mixed mandrakes from the first db_house_block row whose id matches. It
 * fills up to four slots from mix_id_1 to mix_id_4 and writes the owned and total counts into text
 * 376. Slots marked "-" hide and are not counted. The grid must hold at least four children.
 */
using Syderex.CodeExtensions;
using System.Collections.Generic;
using UnityEngine;

public class House_Info_Mix : MonoBehaviour
{
    public RPGTextMesh Object_titleTxt;
    public RPGTextMesh Object_CountTxt;
    public UIGrid Object_Mand_Grid;

    GameObject get_Toggle;

    public void ShowHouseInfoMix(GameObject a_toggle, string a_id)
    {
        this.get_Toggle = a_toggle;
        Dictionary<int, Dictionary<string, string>> tmp_DataList;
        tmp_DataList = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_house_block", "id", a_id);

        Object_titleTxt.Text = tmp_DataList[0]["name"];

        int total = 0;
        int have = 0;
        // Example: ids "5", "-", "7", "-" with only 5 owned show two slots, with have 1 and total
        // 2.
        for (int i = 0; i < 4; i++)
        {
            GameObject tmp_G = Object_Mand_Grid.transform.GetChild(i).gameObject;
            string mix_id = tmp_DataList[0]["mix_id_" + (i + 1)];
            if (mix_id != "-")
            {
                tmp_G.SetActive(true);
                tk2dBaseSprite tmp_Sp = tmp_G.GetComponent<tk2dBaseSprite>();
                // The collection is set first so that the name-only SetSprite calls below look up
                // sprites in it.
                tmp_Sp.SetSprite(Memory.Instance.Asset_icon_mix_asset_col, 0);
                CollectionBook_Icon tmp_Icon = tmp_G.GetComponent<CollectionBook_Icon>();
                // Mix mandrakes are looked up with type 2.
                int have_mand_count = msystem.GetMandCount(2, mix_id.ToInt());
                if (have_mand_count > 0)
                {
                    tmp_Sp.SetSprite(msystem.LoadMandrakeSpriteName(2, mix_id.ToInt()));
                    tmp_Icon.item_id = mix_id.ToInt();
                    tmp_Icon.mandrake_id = mix_id.ToInt();
                    tmp_Icon.mandrake_type = 2;
                    tmp_Icon.item_type = "mand";
                    tmp_Icon.touched = true;
                    have++;
                }
                else
                {
                    tmp_Sp.SetSprite("mandrake_n_empty");
                    tmp_Icon.touched = false;

                }
                total++;
            }
            else
            {
                tmp_G.SetActive(false);
            }
        }
        Object_Mand_Grid.Reposition();
        Object_CountTxt.Text = string.Format(msystem.TextLoad(376), have, total);
        this.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }

    void CloseWin()
    {
        // Hides the focus object from the touched block, so the block no longer appears selected.
        this.get_Toggle.SetActive(false);
        PublicManager.m_SoundController.PlaySE_ID(1);
        this.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }
}
