/*
 * Runs a three-step password reset window: step 1 takes a user id, step 2 shows that account's
 * security question and checks the answer, and step 3 sets a new password. Each button handler
 * copies UIInput text into private fields, validates it, then posts a form with "type" set to "2"
 * to a page under Memory.Instance.serverUrl through PublicManager.m_HttpRequester. The completion
 * callbacks switch which step panel is active. The id from step 1 and the uuid returned by a
 * correct answer stay in fields and are sent with later requests, so the steps must run in order.
 * LoginSyderex is a separate path that hands an id and password to title_gamestart on the
 * TitlePanel object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Account_ResetPass : MonoBehaviour
{
	public GameObject Step_1_Login;

	public GameObject Step_2_Answer;

	public GameObject Step_3_Reset;

	public UIInput input_userid;

	public UIInput input_userpw;

	public UIInput input_answer;

	public UIInput input_resetpw1;

	public UIInput input_resetpw2;

	public RPGTextMesh label_question;

	private string get_userid;

	private string get_userpw;

	private string get_answer;

	private string get_reserpw1;

	private string get_reserpw2;

	/// <summary>
	/// Set from result_text when the answer is accepted and sent as "uuid" by ChangePassword, so it
	/// stays null until step 2 succeeds.
	/// </summary>
	private string get_temp_uuid;

	/// <summary>
	/// Always opens on step 1 with the other two panels hidden, whatever step was last shown.
	/// </summary>
	public void ShowWindow()
	{
		PublicManager.m_SoundController.PlaySE_ID(9);
		Step_1_Login.SetActive(true);
		Step_2_Answer.SetActive(false);
		Step_3_Reset.SetActive(false);
		GetComponent<PlayMakerFSM>().Fsm.Event("ShowWin");
	}

	public void CloseWin()
	{
		PublicManager.m_SoundController.PlaySE_ID(1);
		// Destroys the whole window object rather than hiding it, so reopening needs a new
		// instance.
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// The TypeInput methods are called by the button handlers right before validation, so the
	/// fields hold the text present at the moment of the click.
	/// </summary>
	public void TypeInputUserID()
	{
		get_userid = input_userid.GetComponent<UIInput>().value;
	}

	public void TypeInputUserPass()
	{
		get_userpw = input_userpw.GetComponent<UIInput>().value;
	}

	public void TypeInputAnswer()
	{
		get_answer = input_answer.GetComponent<UIInput>().value;
	}

	public void TypeInputResetPass1()
	{
		get_reserpw1 = input_resetpw1.GetComponent<UIInput>().value;
	}

	public void TypeInputResetPass2()
	{
		get_reserpw2 = input_resetpw2.GetComponent<UIInput>().value;
	}

	public void ChangePass()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		TypeInputUserID();
		if (string.IsNullOrEmpty(get_userid))
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(17), msystem.TextLoad(3));
			return;
		}
		// An id shorter than 4 characters, e.g. "abc", gets alert 192 and no request is sent.
		if (get_userid.Length < 4)
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(192), msystem.TextLoad(3));
			return;
		}
		GetQuestion();
	}

	private void GetQuestion()
	{
		// Every ShowLoading here is matched by CloseLoading in both the completion callback and
		// Fail_Connect, so the overlay closes on success or failure.
		PublicManager.m_MainController.ShowLoading();
		LoadDataUserQuestion();
	}

	private void LoadDataUserQuestion()
	{
		string address = Memory.Instance.serverUrl + "/ajax_GetQuestion.aspx";
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("id", get_userid);
		dictionary.Add("type", "2");
		PublicManager.m_HttpRequester.Request_For_Structured<SimpleResult>(address, dictionary, GetQuestion_Complete, Fail_Connect);
	}

	/// <summary>
	/// Shows the same alert 38 whatever result and msg hold; ResetPass_Complete reuses it for a
	/// change the server rejected.
	/// </summary>
	private void Fail_Connect(int result, string msg)
	{
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3));
	}

	private void GetQuestion_Complete(SimpleResult result)
	{
		PublicManager.m_MainController.CloseLoading();
		if (!result.is_success)
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(191), msystem.TextLoad(3));
			return;
		}
		PublicManager.m_SoundController.PlaySE_ID(9);
		Step_1_Login.SetActive(false);
		Step_2_Answer.SetActive(true);
		Step_3_Reset.SetActive(false);
		// The server's result_text is the question shown to the user.
		label_question.Text = result.result_text;
	}

	public void LoginSyderex()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		TypeInputUserID();
		TypeInputUserPass();
		// Checks stop at the first failure: id empty or shorter than 4 (193), id rejected by
		// IsEnableString with an empty second argument (196), password empty or shorter than 4
		// (194), password rejected by IsEnableString with "!@#$%^&*" as second argument (195).
		if (string.IsNullOrEmpty(get_userid))
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(193), msystem.TextLoad(3));
			return;
		}
		if (get_userid.Length < 4)
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(193), msystem.TextLoad(3));
			return;
		}
		if (!msystem.IsEnableString(get_userid, string.Empty))
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(196), msystem.TextLoad(3));
			return;
		}
		if (string.IsNullOrEmpty(get_userpw))
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(194), msystem.TextLoad(3));
			return;
		}
		if (get_userpw.Length < 4)
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(194), msystem.TextLoad(3));
			return;
		}
		if (!msystem.IsEnableString(get_userpw, "!@#$%^&*"))
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(195), msystem.TextLoad(3));
			return;
		}
		// Passes 2 and this window's object to LoadDataFacebook; Account_StartGame calls the same
		// method with 1 and null.
		UnityEngine.GameObject.Find("TitlePanel").GetComponent<title_gamestart>().LoadDataFacebook(get_userid, get_userpw, 2, base.gameObject);
	}

	public void ConfirmAnswer()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		TypeInputAnswer();
		if (string.IsNullOrEmpty(get_answer))
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(194), msystem.TextLoad(3));
			return;
		}
		PublicManager.m_MainController.ShowLoading();
		IsCorrectAnswer();
	}

	private void IsCorrectAnswer()
	{
		string address = Memory.Instance.serverUrl + "/ajax_IsItCorrectAnswer.aspx";
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("id", get_userid);
		dictionary.Add("type", "2");
		// The answer is sent through scr_PasswordEnc.GetEncPassword rather than as typed.
		dictionary.Add("Answer", scr_PasswordEnc.GetEncPassword(get_answer));
		PublicManager.m_HttpRequester.Request_For_Structured<SimpleResult>(address, dictionary, CheckAnswer_Complete, Fail_Connect);
	}

	private void CheckAnswer_Complete(SimpleResult result)
	{
		PublicManager.m_MainController.CloseLoading();
		if (!result.is_success)
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(213), msystem.TextLoad(3));
			return;
		}
		PublicManager.m_SoundController.PlaySE_ID(9);
		get_temp_uuid = result.result_text;
		Step_1_Login.SetActive(false);
		Step_2_Answer.SetActive(false);
		Step_3_Reset.SetActive(true);
	}

	public void ResetPassword()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		TypeInputResetPass1();
		TypeInputResetPass2();
		if (string.IsNullOrEmpty(get_reserpw1))
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(194), msystem.TextLoad(3));
			return;
		}
		if (get_reserpw1.Length < 4)
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(194), msystem.TextLoad(3));
			return;
		}
		if (!msystem.IsEnableString(get_reserpw1, "!@#$%^&*"))
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(195), msystem.TextLoad(3));
			return;
		}
		// Only the first entry gets the length and character checks, so the second must match it
		// exactly; "abcd" against "abcd " fails with alert 208.
		if (get_reserpw1 != get_reserpw2)
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(208), msystem.TextLoad(3));
			return;
		}
		PublicManager.m_MainController.ShowLoading();
		ChangePassword();
	}

	private void ChangePassword()
	{
		string address = Memory.Instance.serverUrl + "/ajax_ChangePassword.aspx";
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("id", get_userid);
		dictionary.Add("type", "2");
		dictionary.Add("uuid", get_temp_uuid);
		dictionary.Add("Password", scr_PasswordEnc.GetEncPassword(get_reserpw1));
		PublicManager.m_HttpRequester.Request_For_Structured<SimpleResult>(address, dictionary, ResetPass_Complete, Fail_Connect);
	}

	private void ResetPass_Complete(SimpleResult result)
	{
		PublicManager.m_MainController.CloseLoading();
		if (result.is_success)
		{
			// On success shows message 214, then destroys the window through CloseWin.
			PublicManager.m_MainController.MsgBox(msystem.TextLoad(214), msystem.TextLoad(3));
			CloseWin();
		}
		else
		{
			Fail_Connect(0, "error");
		}
	}
}
