/*
 * Drives a two-stage password reset window: the user first answers a security question, then
 * enters and repeats a new password. Check_Answer reads the answer field, rejects empty input and
 * posts the encoded answer with the user id; CheckAnswer_Complete stores the outcome in
 * check_answer and swaps the check icon. ResetPassword goes on only while check_answer is true,
 * validates the new password and asks for confirmation, after which ChangePassword posts the
 * encoded password with the id and uuid. ShowWindow clears check_answer, so the answer has to be
 * verified again each time the window opens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Menu_ChangePass : MonoBehaviour
{
	public tk2dBaseSprite Icon_Check;

	public RPGTextMesh Question_Text;

	public RPGTextMesh UserId_Text;

	public UIInput input_answer;

	public UIInput input_resetpw1;

	public UIInput input_resetpw2;

	private string get_answer;

	private string get_reserpw1;

	private string get_reserpw2;

	/// <summary>
	/// Set to true only by a successful answer check. It gates ResetPassword and is cleared by
	/// ShowWindow and by a failed check.
	/// </summary>
	private bool check_answer;

	private void Awake()
	{
		// Masks the last two characters of the user id, e.g. "player42" is shown as "player**".
		UserId_Text.Text = Memory.Instance.userid.Substring(0, Memory.Instance.userid.Length - 2) + "**";
	}

	public void ShowWindow(string a_questring)
	{
		Question_Text.Text = a_questring;
		PublicManager.m_SoundController.PlaySE_ID(9);
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
		check_answer = false;
	}

	private void CloseWin()
	{
		PublicManager.m_SoundController.PlaySE_ID(1);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	public void TypeInputAnswer()
	{
		// The Type* methods copy a field's current text into the cached strings. Check_Answer and
		// ResetPassword call them before validating, so the checks use the text present at
		// submission.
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

	/// <summary>
	/// This failure handler serves both requests and is also reused by ResetPass_Complete when the
	/// server reports failure. The code and message arguments are ignored; it closes the loading
	/// indicator and shows the connection alert.
	/// </summary>
	private void Fail_Connect(int result, string msg)
	{
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3));
	}

	private void Check_Answer()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		TypeInputAnswer();
		if (string.IsNullOrEmpty(get_answer))
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(194), msystem.TextLoad(3));
			return;
		}
		// The loading indicator stays up until CheckAnswer_Complete or Fail_Connect closes it.
		PublicManager.m_MainController.ShowLoading();
		IsCorrectAnswer();
	}

	private void IsCorrectAnswer()
	{
		string url = Memory.Instance.serverUrl + "/ajax_IsItCorrectAnswer.aspx";
		Dictionary<string, string> formData = new Dictionary<string, string>();
		formData.Add("id", Memory.Instance.userid);
		formData.Add("type", "2");
		// The answer goes through scr_PasswordEnc.GetEncPassword before sending, the same
		// treatment the new password gets in ChangePassword.
		formData.Add("Answer", scr_PasswordEnc.GetEncPassword(get_answer));
		PublicManager.m_HttpRequester.Request_For_Structured<SimpleResult>(url, formData, CheckAnswer_Complete, Fail_Connect);
	}

	private void CheckAnswer_Complete(SimpleResult result)
	{
		PublicManager.m_MainController.CloseLoading();
		if (!result.is_success)
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(213), msystem.TextLoad(3));
			// Clearing the flag here means a wrong answer entered after a correct one withdraws
			// permission to reset.
			check_answer = false;
			Icon_Check.SetSprite("UI_check_nick_2");
		}
		else
		{
			PublicManager.m_SoundController.PlaySE_ID(9);
			check_answer = true;
			Icon_Check.SetSprite("UI_check_nick_1");
		}
	}

	private void ResetPassword()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		if (check_answer)
		{
			TypeInputResetPass1();
			TypeInputResetPass2();
			// The checks run in order and only the first failure alerts: empty, shorter than 4
			// characters (same message), failing msystem.IsEnableString with "!@#$%^&*", then a
			// mismatch with the repeated field. For example, "ab1" stops at the length check,
			// while "abcd" against "abce" reaches the mismatch.
			if (string.IsNullOrEmpty(get_reserpw1))
			{
				PublicManager.m_MainController.Alert(msystem.TextLoad(194), msystem.TextLoad(3));
			}
			else if (get_reserpw1.Length < 4)
			{
				PublicManager.m_MainController.Alert(msystem.TextLoad(194), msystem.TextLoad(3));
			}
			else if (!msystem.IsEnableString(get_reserpw1, "!@#$%^&*"))
			{
				PublicManager.m_MainController.Alert(msystem.TextLoad(195), msystem.TextLoad(3));
			}
			else if (get_reserpw1 != get_reserpw2)
			{
				PublicManager.m_MainController.Alert(msystem.TextLoad(208), msystem.TextLoad(3));
			}
			else
			{
				// The caption is filled with the user id and the password's length, not the
				// password itself; a 6-character password puts 6 into the second placeholder.
				string caption = string.Format(msystem.TextLoad(344), Memory.Instance.userid, get_reserpw1.Length);
				// This object and the method names ConfirmPassword and CancelPassword are handed
				// to the dialog as its callbacks.
				PublicManager.m_MainController.Confirm(caption, msystem.TextLoad(3), base.gameObject, "ConfirmPassword", "CancelPassword", 0f);
			}
		}
		else
		{
			PublicManager.m_MainController.Alert(msystem.TextLoad(340), msystem.TextLoad(3));
		}
	}

	/// <summary>
	/// Cancelling keeps check_answer and the typed fields, so the user can submit again without
	/// re-answering.
	/// </summary>
	private void CancelPassword()
	{
	}

	private void ConfirmPassword()
	{
		PublicManager.m_MainController.ShowLoading();
		ChangePassword();
	}

	private void ChangePassword()
	{
		string url = Memory.Instance.serverUrl + "/ajax_ChangePassword.aspx";
		Dictionary<string, string> formData = new Dictionary<string, string>();
		formData.Add("id", Memory.Instance.userid);
		formData.Add("type", "2");
		formData.Add("uuid", Memory.Instance.uuid);
		// Only get_reserpw1 is sent, because ResetPassword has already required it to equal
		// get_reserpw2.
		formData.Add("Password", scr_PasswordEnc.GetEncPassword(get_reserpw1));
		PublicManager.m_HttpRequester.Request_For_Structured<SimpleResult>(url, formData, ResetPass_Complete, Fail_Connect);
	}

	private void ResetPass_Complete(SimpleResult result)
	{
		PublicManager.m_MainController.CloseLoading();
		if (result.is_success)
		{
			PublicManager.m_MainController.MsgBox(msystem.TextLoad(341), msystem.TextLoad(3));
			// The window closes only on success. On failure it stays open with check_answer still
			// set.
			CloseWin();
		}
		else
		{
			Fail_Connect(0, "error");
		}
	}
}
