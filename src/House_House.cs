/*
 * Fills one house entry with its group name and a line for each member of the group's normal list.
 * An owned member shows its character name; otherwise text 226 shows with the member's number.
 * Touching the entry moves focus here and opens the info window for group_id.
 */
using Syderex.CodeExtensions;
using System.Collections.Generic;
using UnityEngine;

public class House_House : MonoBehaviour
{
    public string group_id;
    public GameObject obj_Focus;
    public RPGTextMesh label_group;
    public RPGTextMesh label_chr_name;
    public House_Panel m_HousePanel;

    public void ViewInfo(string group, Color str_color)
    {
        this.group_id = group;
        this.label_group.Text = msystem.LoadSeedDataString(group, "group_name");

        Dictionary<int, Dictionary<string, string>> GuestList = msystem.GetMandGroupList(group, "normal");
        string inputString = string.Empty;
        for (int i = 0; i < GuestList.Count; i++)
        {
            // A member counts as owned when the count for its type and id is above zero.
            if (msystem.GetMandCount(GuestList[i]["m_type"].ToInt(), GuestList[i]["id"].ToInt()) > 0)
            {
                inputString += GuestList[i]["character_name"] + System.Environment.NewLine;
            }
            else
            {
                inputString += string.Format(msystem.TextLoad(226), GuestList[i]["no"]) + System.Environment.NewLine;
            }
        }

        this.label_chr_name.SetColor(str_color);
        this.label_chr_name.Text = inputString;
    }

    void TouchedHouse()
    {
        // Clearing focus on the panel first keeps only this entry's focus shown.
        this.m_HousePanel.ResetFocus();
        this.obj_Focus.SetActive(true);
        PublicManager.m_SoundController.PlaySE_ID(9);
        PublicControl.m_SceneControl.Open_HouseInfo(obj_Focus, this.group_id);
    }
}
