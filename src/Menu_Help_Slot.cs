/*
 * Shows one help entry's text, with "/n" turned into line breaks, and marks it read at HELPCHECKED
 * index id − 1. It then refreshes the help list and menu panel, found by their clone names, so the
 * "new" marker updates.
 */
using CodeExtensions = Syderex.CodeExtensions;
using System;
using UnityEngine;

public class Menu_Help_Slot : MonoBehaviour
{
	public string item_id;

	private void ShowDetail()
	{
		PublicManager.m_MainController.TextBox(OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDataById("db_help", "text", item_id).Replace("/n", Environment.NewLine), msystem.TextLoad(3));
		bool[] array = Load.LoadBoolArray("HELPCHECKED");
		array[CodeExtensions.OwlStringExtensions.ToInt(item_id) - 1] = true;
		Save.SaveBoolArray("HELPCHECKED", array);
		GameObject.Find("Menu_Help(Clone)").GetComponent<Menu_Help>().ShowHelp();
		GameObject.Find("Menu_Panel(Clone)").GetComponent<Menu_Panel>().ShowMenu();
	}
}
