/*
 * Fills the help window's list from db_help rows whose show column is "1", reusing the existing
 * children of Obj_List_Grid as slots. Each used slot receives the row's title and id, and its
 * "new" marker is shown unless the HELPCHECKED flag at index id − 1 is set; slots beyond the row
 * count are hidden.
 */
using CodeExtensions = Syderex.CodeExtensions;
using System.Collections.Generic;
using UnityEngine;

public class Menu_Help : MonoBehaviour
{
	public RPGTextMesh Obj_Title_Text;

	public UIGrid Obj_List_Grid;

	public void ShowHelp()
	{
		PublicManager.m_SoundController.PlaySE_ID(9);
		LoadList();
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	public void LoadList()
	{
		// Rows are read back using the loop index i as the key.
		Dictionary<int, Dictionary<string, string>> dictionary = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_help", "show", "1");
		for (int i = 0; i < Obj_List_Grid.transform.childCount; i++)
		{
			GameObject gameObject = Obj_List_Grid.transform.GetChild(i).gameObject;
			if (i < dictionary.Count)
			{
				// Help ids start at 1 while the flag array starts at 0, so id "3" reads element 2.
				gameObject.transform.Find("new").gameObject.SetActive(!Load.LoadBoolArray("HELPCHECKED")[CodeExtensions.OwlStringExtensions.ToInt(dictionary[i]["id"]) - 1]);
				gameObject.transform.Find("title").GetComponent<RPGTextMesh>().Text = dictionary[i]["title"];
				gameObject.GetComponent<Menu_Help_Slot>().item_id = dictionary[i]["id"];
			}
			else
			{
				// Nothing in this method reactivates a slot, so a slot hidden here stays hidden on
				// later calls.
				gameObject.SetActive(value: false);
			}
		}
		Obj_Title_Text.Text = string.Format(msystem.TextLoad(162), msystem.GetHelpCount());
	}

	private void CloseWin()
	{
		PublicManager.m_SoundController.PlaySE_ID(1);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	private void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;
	}

	private void RevivalTutorial()
	{
		PublicManager.m_MainController.Confirm(msystem.TextLoad(312), msystem.TextLoad(3), base.gameObject, "RevivalTutorialConfirm", "RevivalTutorialCancel");
	}

	private void ShowStaff()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		PublicControl.m_SceneControl.Open_WhoMakedGame();
	}

	private void RevivalTutorialCancel()
	{
	}

	private void RevivalTutorialConfirm()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		PublicManager.m_MainController.ShowLoading();
		// After confirmation, the tutorial restarts by loading the "3_tutorial" scene.
		Application.LoadLevelAsync("3_tutorial");
	}
}
