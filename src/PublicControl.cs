/*
 * On Awake, finds the children named "sceneControl" and "effectControl" under this object and
 * publishes them and their components through static fields, so other code can reach the scene,
 * effect and asset bundle controls without holding a reference. If a child is missing, its fields
 * keep whatever they held before, and each instance that wakes overwrites them.
 */
using UnityEngine;


public class PublicControl : MonoBehaviour 
{

    public static GameObject m_obj_sceneControl;     // 화면 컨트롤
    public static GameObject m_obj_effectControl;     // 이펙트 컨트롤

    public static sceneControl m_SceneControl;          // 화면 컨트롤
    public static effectControl m_EffectControl;          // 이펙트 컨트롤

    public static assetbundleControl m_SceneAssetControl;   // 씬 에셋번들 컨트롤
    public static AssetbundleDownloadControl m_DownloadAssetControl;    // 다운로드 에셋번들 컨트롤

    private void Awake()
    {
        // 씬 컨트롤
        if (this.transform.Find("sceneControl"))
        {
            m_obj_sceneControl = this.transform.Find("sceneControl").gameObject;
            m_SceneControl = m_obj_sceneControl.GetComponent<sceneControl>();
            // GetComponent returns null when the component is absent, so these fields can be null
            // even though the child exists.
            m_SceneAssetControl = m_obj_sceneControl.GetComponent<assetbundleControl>();
            m_DownloadAssetControl = m_obj_sceneControl.GetComponent<AssetbundleDownloadControl>();
        }
        
        // 이펙트 컨트롤
        if (this.transform.Find("effectControl"))
        {
            m_obj_effectControl = this.transform.Find("effectControl").gameObject;
            m_EffectControl = m_obj_effectControl.GetComponent<effectControl>();
        }
    }
}
