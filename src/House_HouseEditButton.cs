/*
 * Opens the house edit panel only when have_seed_count is at least 20, closing any open House_Info
 * window first. Otherwise message 417 shows the current count.
 */
using UnityEngine;

public class House_HouseEditButton : MonoBehaviour
{
    public int have_seed_count;

    void TouchedHouseEdit()
    {
        PublicManager.m_SoundController.PlaySE_ID(2);
        if (this.have_seed_count >= 20)
        {
            if (GameObject.Find("House_Info(Clone)"))
            {
                GameObject.Find("House_Info(Clone)").GetComponent<House_Info>().CloseWin();
            }

            PublicControl.m_SceneControl.Open_HouseEditPanel();
        }
        else
        {
            PublicManager.m_MainController.ViewMsg(string.Format(msystem.TextLoad(417), this.have_seed_count), msystem.TextLoad(3), 0);
        }
    }
}
