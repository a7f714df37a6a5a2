/*
 * Handles a touch on one seed in the pot list. It closes the detail view, loads the icon bundle
 * for the seed's mandrake group when the seed has one, and then asks the detail view to show the
 * seed.
 */
using UnityEngine;

public class Shop_PotList_Item : MonoBehaviour
{
	public string item_id;
	public int pot_id;
	public bool m_Event;
	private string mand_group;
	private GameObject detail_view;

	private void Awake()
	{
		detail_view = UnityEngine.GameObject.Find("Shop_PotList(Clone)").GetComponent<Shop_PotList_Main>().Object_Detail_view;
	}

	public void TouchedItem()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		detail_view.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
		mand_group = msystem.LoadSeedDataTypeDictionaryFromID(item_id)["item_id"];

		if (mand_group != "0")
		{
            // Unload(true) drops the previous group's bundle and its loaded assets before the next
            // one is requested. The new bundle is kept in Memory so the next touch can release it.
            if(Memory.Instance.get_AssetBundle_IconPotInfo != null)
            {
				Memory.Instance.get_AssetBundle_IconPotInfo.Unload(true);
            }

			PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("icon_mand_group{0}.unity3d", mand_group), GetAssetBundleMandrakeIcon);
		}
		else
		{
			detail_view.GetComponent<Shop_PotList_Detail>().ShowInfo(pot_id, item_id, m_Event);
		}
	}

	private void GetAssetBundleMandrakeIcon(AssetBundle tmp_AssetBundle)
	{
		Memory.Instance.Asset_icon_mand_group_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("atlas_icon_mand_group{0}", mand_group));
		detail_view.GetComponent<Shop_PotList_Detail>().ShowInfo(pot_id, item_id, m_Event);
		Memory.Instance.get_AssetBundle_IconPotInfo = tmp_AssetBundle;
	}
}
