using UnityEngine;

/// <summary>
/// Bottom menu bar of the main scene (object "main_bottom"). Switching tabs closes the open
/// windows and records the tab in Memory.SetMenu ("menu1" is the garden, where new finds and
/// harvest effects are shown; "menu4" is the house).
/// </summary>
public class Menu_Bottom : MonoBehaviour {

	/// <summary>
	/// Opens the tab a_menu. The tab already shown is left alone unless a_reload is set, which
	/// opens it again (e.g. the house after its layout was edited).
	/// </summary>
	public void ShowMainMenu(string a_menu, bool a_reload = false)
	{
		if (Memory.Instance.SetMenu == a_menu && !a_reload)
		{
			return;
		}

		PublicControl.m_SceneControl.CloseAllWin();
		Memory.Instance.SetMenu = a_menu;

		switch (a_menu)
		{
		case "menu1":
			// The garden is the scene itself; nothing more to open.
			break;
		case "menu4":
			PublicControl.m_SceneControl.Open_House_Main();
			break;
		default:
			Debug.Log("ShowMainMenu : no such menu " + a_menu);
			break;
		}
	}
}
