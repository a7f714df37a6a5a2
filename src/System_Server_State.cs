/*
 * Shows a notice image loaded from a URL in a PlayMaker window. Closing the window either reloads
 * the "1_update" scene or calls a method on a target given by the caller.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class System_Server_State : MonoBehaviour 
{
	public GameObject load_texture_images;
	public GameObject btn_gamequit;
	
	private PlayMakerFSM m_FSM;

	#region 공지 출력 - 종료 버튼 넣으면 종료, 안 넣으면 이전창으로

	public GameObject m_Target;
	public string m_Method;


	private void Awake()
	{
		m_FSM = GetComponent<PlayMakerFSM>();
	}

	/// <summary>
	/// isCloseButton shows or hides the quit button. Without a_Target, closing later loads the
	/// "1_update" scene.
	/// </summary>
	public void ShowImage(string url, bool isCloseButton = true, GameObject a_Target = null, string a_Method = null)//load notice texture
	{
		m_Target = a_Target;
		m_Method = a_Method;

		PublicManager.m_WebImageLoader.Load(url, dlg_Complete, dlg_Fail);
		btn_gamequit.SetActive(isCloseButton);
	}

	void dlg_Fail(string arg_error)
	{
		// A failed load closes at once, following the same target-or-reload rule.
		CloseWin();
	}

	void dlg_Complete(Texture2D arg_Texture)
	{
		m_FSM.Fsm.Variables.GetFsmTexture("Texture").Value = arg_Texture; 
		m_FSM.Fsm.Event("set_texture");
		m_FSM.Fsm.Event("show_win");
	}
	#endregion
	
	#region CloseButton
	public void CloseWin()
	{
		m_FSM.Fsm.Event("close_win");
		
		// SendMessage without options requires a receiver, so m_Method must exist on m_Target.
		if (m_Target == null)
		{
			PublicManager.m_MainController.ShowLoading();
			Application.LoadLevelAsync("1_update");
		}
		else
		{
			m_Target.SendMessage(m_Method);
		}
	}
	#endregion
	
	#region 종료
	public void GameShutdown()
	{
		Application.Quit();
	}
	#endregion
}
