/*
 * Shows a one-button message window and, when the button closes it, performs the action chosen by
 * set_type. The three single-action entry points differ only in sound effect (0, 7 or 9) and clear
 * any callback target. The ShowText overload with a target uses type 0 and stores a method name in
 * set_url instead of a link.
 */
using UnityEngine;

public class alertWin : MonoBehaviour
{
	public GameObject Label_Btn;
	public GameObject Label_Content;

	GameObject	GetSendObject = null;

	int	set_type;
	string set_url;

	public void ShowWin( string caption, string btn_str, int type, string link_url ) 
	{
		GetSendObject = null;

		PublicManager.m_SoundController.PlaySE_ID(0);
        ViewWin(caption, btn_str, type, link_url);
    }

    public void ShowMsg(string caption, string btn_str, int type, string link_url)
    {
		GetSendObject = null;

        PublicManager.m_SoundController.PlaySE_ID(7);
        ViewWin(caption, btn_str, type, link_url);
    }
	public void ShowText( string caption, string btn_str, int type, string link_url )
	{
		GetSendObject = null;

		PublicManager.m_SoundController.PlaySE_ID(9);
		ViewWin( caption, btn_str, type, link_url );
	}
	public void ShowText( string caption, string btn_str,  GameObject m_target, string m_Method )
	{
		GetSendObject = m_target;

		PublicManager.m_SoundController.PlaySE_ID(9);
		ViewWin( caption, btn_str, 0, m_Method );
	}
	void ViewWin( string caption, string btn_str, int type, string link_url )
	{
		set_type = type;
		set_url = link_url;

        Label_Content.GetComponent<RPGTextMesh>().Text = caption;
        Label_Btn.GetComponent<RPGTextMesh>().Text = btn_str;
        GetComponent<PlayMakerFSM> ().Fsm.Event ("show_win");
	}

	public void CloseWin()
	{
		PublicManager.m_SoundController.PlaySE_ID(1);

		// 0 closes the window, 1 shows loading and loads the scene named by set_url, 2 opens
		// set_url, 3 opens the bottom menu with it, 4 quits; other values only notify the broker.
		// Only type 0 sends close_win.
		switch( set_type )
		{
		case 0:
			GetComponent<PlayMakerFSM> ().Fsm.Event ("close_win");
			break;
		case 1:
			// 씬전환 - 로딩바 표시
			PublicManager.m_MainController.ShowLoading();
			Application.LoadLevelAsync(set_url);
			break;
		case 2:
			Application.OpenURL(set_url);
			break;
		case 3:
			// 하단 메뉴 열기
			GameObject.Find( "main_bottom" ).GetComponent<Menu_Bottom>().ShowMainMenu(set_url);
			break;
        case 4:
            Application.Quit();
            break;
        }

        MessageBoxBroker.GetInstance().SetMessageBoxClosed();

        // 전송 오브젝트, 전송 함수가 있으면 전송.
        if( GetSendObject != null )
        {
			GetSendObject.SendMessage( set_url );

		}
    }

	void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;
	}
}
