/*
 * Sets up a window for choosing an offerwall. On Start it hides the Adpopcorn button, and hides
 * the Tapjoy button when that platform's saved setting is "0". It then re-lays out the grid, plays
 * a sound and sends "show_win" to the attached PlayMaker FSM; the button handlers open the
 * matching offerwall.
 */
using System;
using UnityEngine;

public class Select_Offerwall : MonoBehaviour
{
	public UIGrid Button_Grid;

	public GameObject Button_Adpopcorn;

	public GameObject Button_Tapjoy;

	private PlayMakerFSM m_FSM;

	private void Start()
	{
		m_FSM = GetComponent<PlayMakerFSM>();
		Button_Adpopcorn.SetActive(false);
		if (Application.platform == RuntimePlatform.Android)
		{
			if (msystem.SettingLoad("tapjoy_view_android") == "0")
			{
				Button_Tapjoy.SetActive(false);
			}
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer && msystem.SettingLoad("tapjoy_view_ios") == "0")
		{
			Button_Tapjoy.SetActive(false);
		}
		// Repositioning after the visibility changes lets the grid close the gaps left by hidden
		// buttons.
		Button_Grid.Reposition();
		PublicManager.m_SoundController.PlaySE_ID(9);
		m_FSM.Fsm.Event("show_win");
	}

	public void CloseWin()
	{
		PublicManager.m_SoundController.PlaySE_ID(1);
		m_FSM.Fsm.Event("close_win");
	}

	private void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;
	}

	public void OnClick_OpenAdpopcorn()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		IGAWorksManager.IGAW_ShowOfferwall();
	}

	public void OnClick_OpenTapjoy()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		TapjoyManager.Tapjoy_ShowPlacement("Store_Offerwall");
	}
}
