/*
 * Holds the material id set by combine_inven and, with a click sound, opens the combine or sell
 * screen for that material.
 */
using UnityEngine;

public class combine_inven_slot : MonoBehaviour {

    public string material_id;

    void CombineMaterial() {
        PublicManager.m_SoundController.PlaySE_ID(2);
        PublicControl.m_SceneControl.Open_Material_Combine(material_id);
    }

    void SellingMaterial()
    {
        PublicManager.m_SoundController.PlaySE_ID(2);
        PublicControl.m_SceneControl.Open_Material_Sell(material_id);
    }
}
