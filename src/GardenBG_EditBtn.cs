/*
 * Shows the garden background edit button unless the GardenBGChange_System setting is "0" or
 * review mode is on; tapping it closes every window and opens the background change screen.
 */
using UnityEngine;
using Kryz.CharacterStats;
using System;
using OwlDataAssetComponent;
using Syderex.CodeExtensions;

public class GardenBG_EditBtn : MonoBehaviour {


	void Start()
	{
		if (msystem.SettingLoad("GardenBGChange_System") == "0" || Memory.Instance.ReviewMode)
		{
			this.gameObject.SetActive(false);
		}
		else
		{
			this.gameObject.SetActive(true);
		}
	}
	#region 編輯介面按鈕事件

	public void ChangeGardenBG()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		PublicControl.m_SceneControl.CloseAllWin();
		PublicControl.m_SceneControl.Open_GardenBG_Change();
	}
	#endregion
}
