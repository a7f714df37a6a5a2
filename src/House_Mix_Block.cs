/*
 * On touch, clears focus in the open House_Panel_Mix, shows this block's focus object and opens
 * the mix info window for block_id.
 */
using UnityEngine;

public class House_Mix_Block : MonoBehaviour
{
    public string block_id;
    public GameObject obj_Focus;
    void TouchedBlock()
    {
        GameObject.Find("House_Panel_Mix(Clone)").gameObject.GetComponent<House_Panel_Mix>().ResetFocus();
        obj_Focus.SetActive(true);
        PublicManager.m_SoundController.PlaySE_ID(9);
        PublicControl.m_SceneControl.Open_HouseInfoMix(obj_Focus, block_id);
    }
}
