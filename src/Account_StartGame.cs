/*
 * Lets the player choose to start with Facebook, with Syderex or as a guest. Each choice hides the
 * window and opens a Confirm dialog that calls back by method name on this object, either a
 * ConfirmStart method or CancelLogin, which shows the window again. Facebook results arrive
 * asynchronously in ResultFacebook.
 */
using UnityEngine;

public class Account_StartGame : MonoBehaviour
{
	private GameObject get_target_obj;

	public void ShowWindow(GameObject a_target)
	{
		// The assignments replace any earlier handlers, and all three events go to ResultFacebook,
		// which tells them apart by the result string.
		FaceBook_Manager.m_eventhandler_LoginSuccessed = ResultFacebook;
		FaceBook_Manager.m_eventhandler_LoginFailed = ResultFacebook;
		FaceBook_Manager.m_eventhandler_Logout = ResultFacebook;
		get_target_obj = a_target;
		PublicManager.m_SoundController.PlaySE_ID(9);
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	private void CloseWin()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	private void CancelLogin()
	{
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	private void Start_Facebook()
	{
		GetComponent<PlayMakerFSM>().Fsm.Event("hide_win");
		PublicManager.m_SoundController.PlaySE_ID(2);
		PublicManager.m_MainController.Confirm(msystem.TextLoad(332), msystem.TextLoad(3), base.gameObject, "ConfirmStartFB", "CancelLogin");
	}

	private void Start_Syderex()
	{
		GetComponent<PlayMakerFSM>().Fsm.Event("hide_win");
		PublicManager.m_SoundController.PlaySE_ID(2);
		PublicManager.m_MainController.Confirm(msystem.TextLoad(333), msystem.TextLoad(3), base.gameObject, "ConfirmStartOWL", "CancelLogin");
	}

	private void Start_Guest()
	{
		GetComponent<PlayMakerFSM>().Fsm.Event("hide_win");
		PublicManager.m_SoundController.PlaySE_ID(2);
		PublicManager.m_MainController.Confirm(msystem.TextLoad(334), msystem.TextLoad(3), base.gameObject, "ConfirmStartGuest", "CancelLogin");
	}

	private void ConfirmStartFB()
	{
		PublicManager.m_MainController.ShowLoading();
		FaceBook_Manager.Login();
	}

	private void ResultFacebook(string result)
	{
		if (result == "LoginFailed")
		{
			PublicManager.m_MainController.CloseLoading();
			PublicManager.m_MainController.Alert(msystem.TextLoad(181), msystem.TextLoad(3));
			CloseWin();
		}
		else if (result == "Logout")
		{
			PublicManager.m_MainController.CloseLoading();
			PublicManager.m_MainController.Alert(msystem.TextLoad(182), msystem.TextLoad(3));
			CloseWin();
		}
		else
		{
			// Any result other than the two failure strings is split on '?'; "a?b" gives "a" and
			// "b", passed with mode 1 and no return object.
			string[] array = result.Split('?');
			UnityEngine.GameObject.Find("TitlePanel").GetComponent<title_gamestart>().LoadDataFacebook(array[0], array[1], 1, null);
			CloseWin();
		}
	}

	private void Facebook_Logout()
	{
		FaceBook_Manager.Logout();
	}

	private void ConfirmStartOWL()
	{
	}

	private void ConfirmStartGuest()
	{
		// Sends to the object given to ShowWindow; DontRequireReceiver means nothing fails if no
		// script there handles "Start_Guest".
		get_target_obj.SendMessage("Start_Guest", SendMessageOptions.DontRequireReceiver);
		CloseWin();
	}
}
