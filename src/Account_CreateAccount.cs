/*
 * Collects account-creation input from six UIInput fields, checks it in a fixed order, and once
 * the player confirms, either posts it to the server or hands it to another object. ShowWindow
 * stores an optional target and fires a PlayMakerFSM event to show the popup. RegistAccount copies
 * every field into a private string and stops at the first failing check with one alert. If all
 * checks pass, it opens a confirm dialog whose buttons call CreateUserDataYes or CreateUserDataNo
 * on this object by name. CreateUserData builds the request dictionary, and New_Start chooses
 * between the HTTP request, answered in CreateAccount, and a SendMessage to the target saved by
 * ShowWindow.
 */
using UnityEngine;
using System.Collections.Generic;

public class Account_CreateAccount : MonoBehaviour 
{	
	/// <summary>
	/// When true, CreateUserData passes the finished dictionary to title_NewGame instead of calling
	/// the server, so ShowWindow must have been given that target.
	/// </summary>
	public bool New_Start = false;
	/// <summary>
	/// Set only by ShowWindow and read only on the New_Start branch; Account_Main opens this popup
	/// with no argument, leaving it null.
	/// </summary>
	private GameObject title_NewGame;
	public UIInput input_userid;
	public UIInput input_resetpw1;
	public UIInput input_resetpw2;
	public UIInput input_question; 
	public UIInput input_answer;
	public UIInput input_answer2;
	
	/// <summary>
	/// Snapshots of the inputs, refreshed by the TypeInput methods and read later by CreateUserData
	/// and CreateAccount after the confirm dialog returns.
	/// </summary>
	private string get_userid;
	private string get_reserpw1;
	private string get_reserpw2;
	private string get_question;
	private string get_answer;
	private string get_answer2;
		
	/////////////////////////////////////////////////////////////////////////////////
	// 팝업 보이기
	
	public void ShowWindow(GameObject a_target = null)
	{
		title_NewGame = a_target;

		PublicManager.m_SoundController.PlaySE_ID(9);
		// The popup's show and close animations live in the attached PlayMakerFSM, which must
		// define the "show_win" and "close_win" events.
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}
	
	/////////////////////////////////////////////////////////////////////////////////
	// 팝업 닫기
	
	public void CloseWin()
	{
		PublicManager.m_SoundController.PlaySE_ID(1);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");		
	}
	
	void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;
	}
	
	/////////////////////////////////////////////////////////////////////////////////
		
	public void TypeInputUserID()
		{
			get_userid = input_userid.GetComponent<UIInput>().value;
		}
	
	public void TypeInputResetPass1()
		{
			get_reserpw1 = input_resetpw1.GetComponent<UIInput>().value;
		}
		
	public void TypeInputResetPass2()
		{
			get_reserpw2 = input_resetpw2.GetComponent<UIInput>().value;
		}
		
	public void TypeInputQuestion()
		{
			get_question = input_question.GetComponent<UIInput>().value;
		}
		
	public void TypeInputAnswer()
		{
			get_answer = input_answer.GetComponent<UIInput>().value;
		}
		
	public void TypeInputAnswer2()
		{
			get_answer2 = input_answer2.GetComponent<UIInput>().value;
		}
		
	public void RegistAccount()
		{
			PublicManager.m_SoundController.PlaySE_ID(2);
			
			// All six fields are re-read here, so validation uses the text as it stands at submit
			// time.
			TypeInputUserID();
			TypeInputResetPass1();
			TypeInputResetPass2();
			TypeInputQuestion();
			TypeInputAnswer();
			TypeInputAnswer2();
			
			// Checks stop at the first failure, so the user sees one alert at a time; for example,
			// an ID of "ab" fails the length check (2 < 4) before its characters are checked.
			if(string.IsNullOrEmpty(get_userid))
			{
				PublicManager.m_MainController.Alert(msystem.TextLoad(193), msystem.TextLoad(3), 0, "");
				return;	
			}
			if(get_userid.Length < 4)
			{
				PublicManager.m_MainController.Alert(msystem.TextLoad(193), msystem.TextLoad(3), 0, "");
				return;	
			}
			
			// The ID is checked with an empty second argument, while the password check below
			// passes "!@#$%^&*".
			if(msystem.IsEnableString( get_userid, "") == false )
			{
				PublicManager.m_MainController.Alert(msystem.TextLoad(196), msystem.TextLoad(3), 0, "");
				return;	
			}
			
			if(msystem.IsCheckEnglish( get_userid, "") == false )
			{
				PublicManager.m_MainController.Alert(msystem.TextLoad(339), msystem.TextLoad(3), 0, "");
				return;	
			}
				
			if(string.IsNullOrEmpty(get_reserpw1))
			{
				PublicManager.m_MainController.Alert(msystem.TextLoad(194), msystem.TextLoad(3), 0, "");
				return;	
			}
			if(get_reserpw1.Length < 4)
			{
				PublicManager.m_MainController.Alert(msystem.TextLoad(194), msystem.TextLoad(3), 0, "");
				return;	
			}
			if(msystem.IsEnableString( get_reserpw1, "!@#$%^&*") == false )
			{
				PublicManager.m_MainController.Alert(msystem.TextLoad(195), msystem.TextLoad(3), 0, "");
				return;	
			}
			// The repeat is never checked on its own; it only has to equal the first password
			// exactly, case included.
			if(get_reserpw1 != get_reserpw2)
			{
				PublicManager.m_MainController.Alert(msystem.TextLoad(208), msystem.TextLoad(3), 0, "");
				return;	
			}
			
			// The question only needs to be non-empty; the answer must also be non-empty and match
			// its repeat, with no length or character rules.
			if(string.IsNullOrEmpty(get_question))
			{
				PublicManager.m_MainController.Alert(msystem.TextLoad(209), msystem.TextLoad(3), 0, "");
				return;	
			}
			if(string.IsNullOrEmpty(get_answer))
			{
				PublicManager.m_MainController.Alert(msystem.TextLoad(258), msystem.TextLoad(3), 0, "");
				return;	
			}
			if(get_answer != get_answer2)
			{
				PublicManager.m_MainController.Alert(msystem.TextLoad(324), msystem.TextLoad(3), 0, "");
				return;	
			}
			
			// The summary shows the ID and question in full but only the lengths of the password
			// and answer, so a password "abcd" appears as 4; the buttons reach CreateUserDataYes
			// and CreateUserDataNo by name, so renaming them breaks the dialog.
			PublicManager.m_MainController.Confirm(
				string.Format(msystem.TextLoad(327), get_userid, get_reserpw1.Length, get_question, get_answer.Length),
				msystem.TextLoad(3), this.gameObject, 
				"CreateUserDataYes", "CreateUserDataNo");
		}
		
	void CreateUserDataYes()
	{
		PublicManager.m_MainController.ShowLoading();
		CreateUserData();
	}
	
	/// <summary>
	/// Declining does nothing here; the entered values stay in the fields.
	/// </summary>
	void CreateUserDataNo()
	{
	}
		
	/////////////////////////////////////////////////////////////
	// 새로생성
	#region CreateUserData
		void CreateUserData()
		{	
			// The password and answer go through GetEncPassword, the question is URL-escaped, and
			// the ID is sent as typed.
			Dictionary<string, string> JsonData = new Dictionary<string, string>();
			JsonData.Add("id", get_userid);
			JsonData.Add("type", "2");			// 계정방식
			JsonData.Add("uuid", Memory.Instance.uuid);
			JsonData.Add("user_key", Memory.Instance.userkey);
			
			JsonData.Add("Password", scr_PasswordEnc.GetEncPassword(get_reserpw1));
			JsonData.Add("Question", WWW.EscapeURL(get_question));
			JsonData.Add("Answer", scr_PasswordEnc.GetEncPassword(get_answer));
			
			if(New_Start == false)
			{
				string ServerURL = Memory.Instance.serverUrl + "/ajax_RegistAccount.aspx";
				
				PublicManager.m_HttpRequester.Request_None_Data(ServerURL, JsonData, CreateAccount );
			}
			else
			{
				// The receiver gets the same dictionary the server request would use;
				// DontRequireReceiver keeps SendMessage silent when no component handles the
				// method.
				title_NewGame.SendMessage("SetNewAccountInfo", JsonData, SendMessageOptions.DontRequireReceiver);
				CloseWin();
			}
		}

		/// <summary>
		/// Callback for Request_None_Data: result 0 records the new ID and account type in Memory
		/// and refreshes the menu, 500 shows its own alert, and any other code shows a generic one;
		/// the window closes only on success, so the user can retry after an error.
		/// </summary>
		void CreateAccount( int result, string message )
		{
			PublicManager.m_MainController.CloseLoading();
			if( result == 0 )
			{
				PublicManager.m_MainController.MsgBox(msystem.TextLoad(212), msystem.TextLoad(3), 0, "");
				
				Memory.Instance.userid = get_userid;
				Memory.Instance.Account = (int)GlobalConsts.AccountType.SYDEREX;
				
				// Find looks up the instantiated name with the "(Clone)" suffix, so a panel
				// spawned or renamed differently is not found.
				GameObject.Find("Menu_Panel(Clone)").GetComponent<Menu_Panel>().ShowMenu();
			CloseWin();
			}
			else if( result == 500 )
			{
				PublicManager.m_MainController.Alert(msystem.TextLoad(210), msystem.TextLoad(3), 0, "");
			}
			else
			{
				
				PublicManager.m_MainController.Alert(msystem.TextLoad(211), msystem.TextLoad(3), 0, "");
			}
		}
		#endregion
}
