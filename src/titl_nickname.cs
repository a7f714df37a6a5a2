/*
 * Runs the new-player nickname window. The player types a nickname and checks it against a word
 * filter and the server, then picks guest, Facebook or account sign-up; each path ends by passing
 * the nickname to title_gamestart.GetNewUUID. check_nick_result is 0 for unchecked, 1 for accepted
 * and 2 for rejected. Every start button rereads the field first and proceeds only on 1, so the
 * nickname sent is always the one that passed the check.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class titl_nickname : MonoBehaviour
{
	public GameObject inputnickPanel;

	public GameObject CreateSyderexAccount;

	public tk2dBaseSprite Icon_CheckNick;

	private title_gamestart _gamestart;

	private string inputnickname;

	private int check_nick_result;

	private void Start()
	{
		_gamestart = GameObject.Find("TitlePanel").GetComponent<title_gamestart>();
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	public void CloseWin()
	{
		PublicManager.m_SoundController.PlaySE_ID(1);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	public void TypeNickName()
	{
		// Read again before each action; a changed field text clears an earlier check result.
		string checked_nickname = inputnickname;
		inputnickname = inputnickPanel.GetComponent<UIInput>().value;
		if (inputnickname != checked_nickname)
		{
			check_nick_result = 0;
		}
	}

	private void CancelConfirm()
	{
	}

	public void Check_NickName()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		TypeNickName();
		// Empty input gives text 336 and a disallowed word gives 1034. Only a nickname passing
		// both goes to the server, URL-escaped as UTF-8 in the nick parameter.
		if(string.IsNullOrEmpty(inputnickname))
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(336), msystem.TextLoad(3), 0, string.Empty);
		}
		else if (!msystem.IsApprovedWord(inputnickname))
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(1034), msystem.TextLoad(3), 0, string.Empty);
		}
		else
		{
			PublicManager.m_MainController.ShowLoading();
			string url = Memory.Instance.serverUrl + "/ajax_IsExistNick.aspx";
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("nick", WWW.EscapeURL(inputnickname, Encoding.UTF8));
			// Both callbacks close the loading screen shown here, including on an unexpected
			// result code.
			PublicManager.m_HttpRequester.Request_For_Structured<IsExistNickResponse>(url, dictionary, Check_NickName_Result, Fail_CheckNickname);
		}
	}

	private void Fail_CheckNickname(int result, string message)
	{
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
	}

	private void Check_NickName_Result(IsExistNickResponse result)
	{
		// Result 0 means the nickname is free. The duplicate error code marks it taken and shows
		// text 173. Any other code also marks it rejected and then shows the generic failure text
		// 38.
		if (result.result == 0)
		{
			PublicManager.m_MainController.CloseLoading();
			check_nick_result = 1;
			Icon_CheckNick.SetSprite("UI_check_nick_1");
		}
		else if (result.result == (int)GlobalConsts.ErrorNumber.Duplicated_Nick_Name)
		{
			PublicManager.m_MainController.CloseLoading();
			check_nick_result = 2;
			Icon_CheckNick.SetSprite("UI_check_nick_2");
			PublicManager.m_MainController.Alert(msystem.TextLoad(173), msystem.TextLoad(3), 0, string.Empty);
		}
		else
		{
			check_nick_result = 2;
			Icon_CheckNick.SetSprite("UI_check_nick_2");
			Fail_CheckNickname(0, "error");
		}
	}

	public void Start_Facebook()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		// All three login outcomes go to ResultFacebook. They are set before the confirm dialog,
		// so they are in place when ConfirmStartFB calls Login.
		FaceBook_Manager.m_eventhandler_LoginSuccessed = ResultFacebook;
		FaceBook_Manager.m_eventhandler_LoginFailed = ResultFacebook;
		FaceBook_Manager.m_eventhandler_Logout = ResultFacebook;
		TypeNickName();
		if (check_nick_result != 1)
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(337), msystem.TextLoad(3), 0, string.Empty);
		}
		else if(string.IsNullOrEmpty(inputnickname))
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(336), msystem.TextLoad(3), 0, string.Empty);
		}
		else
		{
			PublicManager.m_SoundController.PlaySE_ID(2);
			// Confirm receives this GameObject and the names ConfirmStartFB and CancelConfirm as
			// strings, so these must match the private method names.
			PublicManager.m_MainController.Confirm(msystem.TextLoad(332), msystem.TextLoad(3), base.gameObject, "ConfirmStartFB", "CancelConfirm", 0f);
		}
	}

	public void Start_Syderex()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		TypeNickName();
		if (check_nick_result != 1)
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(337), msystem.TextLoad(3), 0, string.Empty);
		}
		else if(string.IsNullOrEmpty(inputnickname))
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(336), msystem.TextLoad(3), 0, string.Empty);
		}
		else
		{
			PublicManager.m_SoundController.PlaySE_ID(2);
			PublicManager.m_MainController.Confirm(msystem.TextLoad(333), msystem.TextLoad(3), base.gameObject, "ConfirmStartOWL", "CancelConfirm", 0f);
		}
	}

	public void Start_Guest()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		TypeNickName();
		if (check_nick_result != 1)
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(337), msystem.TextLoad(3), 0, string.Empty);
		}
		else if(string.IsNullOrEmpty(inputnickname))
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(336), msystem.TextLoad(3), 0, string.Empty);
		}
		else
		{
			PublicManager.m_SoundController.PlaySE_ID(2);
			PublicManager.m_MainController.Confirm(msystem.TextLoad(334), msystem.TextLoad(3), base.gameObject, "ConfirmStartGuest", "CancelConfirm", 0f);
		}
	}

	private void ConfirmStartGuest()
	{
		Dictionary<string, string> set_userdb = new Dictionary<string, string>()
		
		 {
            { "nick", inputnickname }
        };
		// The first GetNewUUID argument selects the sign-up kind: 0 for guest here, 1 for Facebook
		// and 2 for a new account.
		_gamestart.GetNewUUID(0, set_userdb);
		CloseWin();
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
			PublicManager.m_MainController.Alert(msystem.TextLoad(181), msystem.TextLoad(3), 0, string.Empty);
		}
		else if (result == "Logout")
		{
			PublicManager.m_MainController.CloseLoading();
			PublicManager.m_MainController.Alert(msystem.TextLoad(182), msystem.TextLoad(3), 0, string.Empty);
		}
		else
		{
			// A successful login string must hold the email and the token separated by '?', as in
			// "mail?token"; without a '?', reading array[1] throws.
			string[] array = result.Split('?');
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("nick", inputnickname);
			dictionary.Add("fb_email", array[0]);
			dictionary.Add("fb_token", array[1]);
			_gamestart.GetNewUUID(1, dictionary);
		}
		// The window closes after every login outcome, including failure and logout.
		CloseWin();
	}

	private void ConfirmStartOWL()
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(CreateSyderexAccount, new Vector3(0f, 0f, 0f), Quaternion.identity);
		gameObject.GetComponent<Account_CreateAccount>().ShowWindow(base.gameObject);
	}

	private void SetNewAccountInfo(Dictionary<string, string> set_userdb)
	{
		// The nick is added to the caller's dictionary, which must not already hold a nick key,
		// because Dictionary.Add throws on duplicates. Kind 2 then requests the new UUID and the
		// window closes.
		set_userdb.Add("nick", inputnickname);
		_gamestart.GetNewUUID(2, set_userdb);
		CloseWin();
	}
}
