using Syderex.CodeExtensions;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Slot button for one exploration; list_check is the string "false" when it is locked, and any
/// other value starts it.
/// </summary>
public class Tamhum_Slot : MonoBehaviour
{
	public string list_id;

	public string list_check;

	public void TamhumStart()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		if (list_check == "false")
		{
			// Only the first row matching list_id is used, so list_id must exist in db_tamhum_list
			// or this indexing throws.
			Dictionary<string, string> dictionary = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tamhum_list", "id", list_id)[0];
			string text = string.Empty;
			// A "-" in either column means no character requirement; types "0", "1" and any other
			// value each pick a different message text.
			if (dictionary["check_mand_type"] != "-" && dictionary["check_mand_id"] != "-")
			{
				if (dictionary["check_mand_type"] == "0")
				{
					if (msystem.GetMandCount(dictionary["check_mand_type"].ToInt(), dictionary["check_mand_id"].ToInt()) <= 0)
					{
						Dictionary<string, string> mandrakeData = msystem.GetMandrakeData(dictionary["check_mand_type"], dictionary["check_mand_id"]);
						text = string.Format(msystem.TextLoad(227), mandrakeData["character_title"], mandrakeData["character_name"], mandrakeData["no"]);
					}
				}
				else if (dictionary["check_mand_type"] == "1")
				{
					if (msystem.GetMandCount(dictionary["check_mand_type"].ToInt(), dictionary["check_mand_id"].ToInt()) <= 0)
					{
						Dictionary<string, string> mandrakeData2 = msystem.GetMandrakeData(dictionary["check_mand_type"], dictionary["check_mand_id"]);
						text = string.Format(msystem.TextLoad(256), mandrakeData2["character_title"], mandrakeData2["character_name"], mandrakeData2["no"]);
					}
				}
				else if (msystem.GetMandCount(dictionary["check_mand_type"].ToInt(), dictionary["check_mand_id"].ToInt()) <= 0)
				{
					Dictionary<string, string> mandrakeData3 = msystem.GetMandrakeData(dictionary["check_mand_type"], dictionary["check_mand_id"]);
					text = string.Format(msystem.TextLoad(257), mandrakeData3["character_title"], mandrakeData3["character_name"], mandrakeData3["no"]);
				}
			}
			// num counts unfinished prerequisite explorations and text2 collects their names, each
			// on its own line.
			int num = 0;
			string text2 = null;
			if (dictionary["check_tam_1"] != "-" && msystem.LoadTamhumData(dictionary["check_tam_1"].ToInt()) <= 0)
			{
				 num++;
				// Appending to a null string yields just the new part, so text2 always starts with
				// a newline before the first name.
				text2 =  text2 + Environment.NewLine + OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tamhum_list", "id", dictionary["check_tam_1"])[0]["name"];
			}
			if (dictionary["check_tam_2"] != "-" && msystem.LoadTamhumData(dictionary["check_tam_2"].ToInt()) <= 0)
			{
				num++;
				text2 = text2 + Environment.NewLine +OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tamhum_list", "id", dictionary["check_tam_2"])[0]["name"];
			}
			if (dictionary["check_tam_3"] != "-" && msystem.LoadTamhumData(dictionary["check_tam_3"].ToInt()) <= 0)
			{
				num++;
				text2 = text2 + Environment.NewLine +OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tamhum_list", "id", dictionary["check_tam_3"])[0]["name"];
			}
			// With no character message, the prerequisite list starts the text; otherwise a blank
			// line separates the two parts.
			if (num > 0)
			{
				if (text == string.Empty)
				{
					text += string.Format(msystem.TextLoad(228), num);
					text += text2;
				}
				else
				{
					text =  text + Environment.NewLine + Environment.NewLine +  string.Format(msystem.TextLoad(228), num);
					text += text2;
				}
			}
			// If every requirement is met while still locked, text stays empty and the message
			// shows with no body.
			PublicManager.m_MainController.ViewMsg(text, msystem.TextLoad(3), 0, string.Empty);
		}
		else
		{
			// Needs a live "Tamhum_List(Clone)" object in the scene; Find returns null otherwise.
			GameObject.Find("Tamhum_List(Clone)").GetComponent<Tamhum_List>().StartTamhum(OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tamhum_list", "id", list_id)[0]);
		}
	}
}
