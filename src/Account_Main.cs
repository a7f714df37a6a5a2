/*
 * Shows a popup that offers Facebook login or the game's own account, with text and follow-up set
 * by whether it was opened with "title" or "menu". ShowWindow registers ResultFacebook for all
 * three FaceBook_Manager events and stores the type. Each login button hides the popup and opens a
 * confirm whose buttons call methods on this object by name, and CancelLogin brings the popup
 * back. The own-account path instantiates a password-reset panel from the title or an
 * account-creation panel from the menu. The Facebook result returns through ResultFacebook, which
 * forwards the two parts of the result string to the title or menu panel.
 */
using UnityEngine;

public class Account_Main : MonoBehaviour 
{	
	public GameObject obj_ChangePass_Panel;
	public GameObject obj_CreateAccount_Panel;

	public RPGTextMesh label_alert;
	
	/// <summary>
	/// Only "title" and "menu" have effects; any other value leaves the label unchanged, makes the
	/// confirm load text 0, and makes ConfirmLoginOWL and the success branch of ResultFacebook do
	/// nothing.
	/// </summary>
	private string get_type = null;
	
	/////////////////////////////////////////////////////////////////////////////////
	// 팝업 보이기
	
	public void ShowWindow( string a_type ) 
	{
		// Plain assignment replaces any handler set earlier, so whichever popup called ShowWindow
		// last receives the Facebook results.
		FaceBook_Manager.m_eventhandler_LoginSuccessed = new FaceBook_Manager.EventHandler( ResultFacebook );
		FaceBook_Manager.m_eventhandler_LoginFailed = new FaceBook_Manager.EventHandler( ResultFacebook );
		FaceBook_Manager.m_eventhandler_Logout = new FaceBook_Manager.EventHandler( ResultFacebook );	
		
		get_type = a_type;
		
		if(get_type == "title")
		{
			label_alert.Text = msystem.TextLoad(178);		
		}
		else if(get_type == "menu")
		{
			label_alert.Text = msystem.TextLoad(207);
		}
		
		PublicManager.m_SoundController.PlaySE_ID(9);
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}
	
	/////////////////////////////////////////////////////////////////////////////////
	// 팝업 닫기
	
	public void CloseWin()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");		
	}
	
	void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;
	}
	
	void CancelLogin()
	{
		// The login buttons fire "hide_win" rather than "close_win", which is why cancelling the
		// confirm can bring the same popup back here.
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}
	/////////////////////////////////////////////////////////////////////////////////
	// 페이스북 로그인
	
	public void Login_Facebook()
	{
		GetComponent<PlayMakerFSM>().Fsm.Event("hide_win");
		PublicManager.m_SoundController.PlaySE_ID(2);
		
		int msg = 0;
		if(get_type == "title")
		{
			msg = 180;
		}
		else if(get_type == "menu")
		{
			msg = 206;
		}
		
		PublicManager.m_MainController.Confirm(msystem.TextLoad(msg), msystem.TextLoad(3), this.gameObject, 
		                                       "ConfirmLoginFB", "CancelLogin");
	}
	
	void ConfirmLoginFB()
	{
		PublicManager.m_MainController.ShowLoading();
		FaceBook_Manager.Login();
	}
	
	/////////////////////////////////////////////////////////////////////////////////
	// 자체계정
	public void Login_Syderex()
	{
		GetComponent<PlayMakerFSM>().Fsm.Event("hide_win");
		PublicManager.m_SoundController.PlaySE_ID(2);
		
		int msg = 0;
		if(get_type == "title")
		{
			msg = 179;
		}
		else if(get_type == "menu")
		{
			msg = 205;
		}
		
		PublicManager.m_MainController.Confirm(msystem.TextLoad(msg), msystem.TextLoad(3), this.gameObject, 
		                                       "ConfirmLoginOWL", "CancelLogin");
	}
	
	void ConfirmLoginOWL()
	{
		// The popup closes for good before the next panel is spawned at z = 80 and kept in
		// Memory.Instance.UI_Layer_2.
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
		
		if(get_type == "title")
		{
			Memory.Instance.UI_Layer_2 = Instantiate(obj_ChangePass_Panel, new Vector3(0,0, 80), Quaternion.identity) as GameObject;
			Memory.Instance.UI_Layer_2.GetComponent<Account_ResetPass>().ShowWindow();	
		}
		else if(get_type == "menu")
		{
			Memory.Instance.UI_Layer_2 = Instantiate(obj_CreateAccount_Panel, new Vector3(0,0, 80), Quaternion.identity) as GameObject;
			Memory.Instance.UI_Layer_2.GetComponent<Account_CreateAccount>().ShowWindow();	
		}
	}
	
	/////////////////////////////////////////////////////////////////////////////////
	
	void ResultFacebook( string result )
	{
		if(result == "LoginFailed")
		{
			PublicManager.m_MainController.CloseLoading();
			PublicManager.m_MainController.Alert(msystem.TextLoad(181), msystem.TextLoad(3), 0, "");
			CloseWin();
		}
		else if(result == "Logout")
		{
			PublicManager.m_MainController.CloseLoading();
			PublicManager.m_MainController.Alert(msystem.TextLoad(182), msystem.TextLoad(3), 0, "");
			CloseWin();
		}
		else 
		{
			// Any string other than the two named results counts as success; it is split on '?'
			// and the first two pieces are passed on, so "a?b" yields "a" and "b".
			string[] result_SP =  result.Split('?');
			
			if(get_type == "title")
			{
				GameObject.Find("TitlePanel").GetComponent<title_gamestart>().LoadDataFacebook(result_SP[0], result_SP[1], 1);
				CloseWin();			
			}
			else if(get_type == "menu")
			{
				GameObject.Find("Menu_Panel(Clone)").GetComponent<Menu_Panel>().RegistFacebook(result_SP[0], result_SP[1]);
				CloseWin();
			}
		}		
	}
	
	void Facebook_Logout()
	{
		FaceBook_Manager.Logout();
	}
}
