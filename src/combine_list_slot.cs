/*
 * Keeps the values that combine_list fills in for one slot and handles a tap on it. A tap opens
 * the mandrake detail panel when the result is owned, or the combine info panel when it is not;
 * when touched is false it only shows the row's "dis" text.
 */
using UnityEngine;
using OwlDataAssetComponent;

public class combine_list_slot : MonoBehaviour
{
	public bool have_check;
	public bool touched;
	public string item_id;
	public int mand_id;

	// スロットのタッチ処理
	void TouchedItem()
	{
		if(touched)
		{
            PublicManager.m_SoundController.PlaySE_ID(2);
			if(have_check)
			{
				PublicControl.m_SceneControl.Open_DetailMandrakePanel(2, mand_id);
            }
			else
			{
				PublicControl.m_SceneControl.Open_Combine_Info(item_id);
			}
		}
		else
		{
			// The literal "/n" in the table text is turned into a real line break.
			PublicManager.m_MainController.ViewMsg(OwlDataAssetManager.Instance.GetDataById("db_combine_mand_list", "dis", item_id).Replace("/n", System.Environment.NewLine), msystem.TextLoad(3), 0, string.Empty);
        }
    }
}
