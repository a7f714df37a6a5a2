/*
 * Previews one garden background or table by loading its asset bundle, setting a sprite from its
 * atlas and opening the window through PlayMaker. Both preview kinds share m_get_AssetBundle, so
 * each request unloads the previous preview bundle first, and ResetBackbutton unloads it on close.
 */
using UnityEngine;

using Syderex.CodeExtensions;

public class GardenBG_Prev : MonoBehaviour {
	public tk2dSprite m_Image_bg;
	public tk2dSprite m_Image_table;
	public RPGTextMesh m_item_name;

	string m_item_id;
	AssetBundle m_get_AssetBundle;
	

	public void ShowPrevGardenBG(string a_item_id, string a_item_name)
	{
		PublicManager.m_MainController.ShowLoading();
		m_item_name.Text = a_item_name;
		m_item_id = a_item_id;
		if(m_get_AssetBundle != null){//解除已存在AssetBundle
			m_get_AssetBundle.Unload(true);
			m_get_AssetBundle = null;
		}
		PublicManager.m_AssetLoader.GetSingleAssetBundle("garden_bg_" + m_item_id + ".unity3d",GetAssetBundleGardenBG);
	}
	/// <summary>
	/// The loading view closes and the window opens only when the bundle arrives; m_item_id still
	/// holds the id set by the matching Show call, which names the atlas.
	/// </summary>
	void GetAssetBundleGardenBG(AssetBundle tmp_AssetBundle)
	{
		tk2dSpriteCollectionData tmp_asset = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_garden_bg_" + m_item_id);
		m_get_AssetBundle = tmp_AssetBundle;

		PublicManager.m_MainController.CloseLoading();
		m_Image_bg.SetSprite(tmp_asset,"Garden_BG_0");
		m_Image_bg.gameObject.SetActive(true);
		PublicManager.m_SoundController.PlaySE_ID(9);
		this.GetComponent<PlayMakerFSM>().SendEvent("show_win");
	}



	public void ShowPrevGardenTable(string a_item_id, string a_item_name)
	{
		PublicManager.m_MainController.ShowLoading();
		m_item_name.Text = a_item_name;
		m_item_id = a_item_id;
		if(m_get_AssetBundle != null){//解除已存在AssetBundle
			m_get_AssetBundle.Unload(true);
			m_get_AssetBundle = null;
		}
		PublicManager.m_AssetLoader.GetSingleAssetBundle("garden_table_" + m_item_id + ".unity3d",GetAssetBundleGardenTable);
	}
	void GetAssetBundleGardenTable(AssetBundle tmp_AssetBundle)
	{
		object tmp_asset = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_garden_table_" + m_item_id);
		m_get_AssetBundle = tmp_AssetBundle;

		PublicManager.m_MainController.CloseLoading();
		// The table preview uses sprite Garden_BG_Table, while the background preview uses
		// Garden_BG_0.
		m_Image_table.SetSprite(tmp_asset as tk2dSpriteCollectionData,"Garden_BG_Table");
		m_Image_table.gameObject.SetActive(true);
		PublicManager.m_SoundController.PlaySE_ID(9);
		this.GetComponent<PlayMakerFSM>().SendEvent("show_win");
	}


	#region 關閉預覽視窗
	void CloseWin()
	{
		PublicManager.m_SoundController.PlaySE_ID(1);
		this.GetComponent<PlayMakerFSM>().SendEvent("close_win");
	}

	void ResetBackbutton()
	{
		// Unload(true) also releases the atlas shown in the preview sprites.
		if(m_get_AssetBundle != null)//解除已存在AssetBundle
		{
			m_get_AssetBundle.Unload(true);
		}
		Memory.Instance.BackButton = false;	
	}
	#endregion

}
