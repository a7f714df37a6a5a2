/*
 * Handles a click on one exploration slot. If the slot is locked, it gathers every unmet
 * requirement into one message box; otherwise it hands the slot's row to the exploration list to
 * start it. Requirements come from the db_tamhum_list row whose id is list_id: an optional
 * mandrake that must be owned, and up to three prerequisite explorations that must have a positive
 * saved value. A "-" in any requirement column means that requirement is absent.
 */
using Syderex.CodeExtensions;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Tamhum_Slot : MonoBehaviour
{
	public string list_id;

	public string list_check;

	public void TamhumStart()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		// Only the exact string "false" takes the locked path; any other value, empty included,
		// starts the exploration.
		if (list_check == "false")
		{
			Dictionary<string, string> tamhum_row = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tamhum_list", "id", list_id)[0];
			string message = string.Empty;
			// The mandrake text is picked by type: 0 uses text 227, 1 uses 256 and any other type
			// uses 257. Each is filled with the mandrake's title, name and number, and a count of
			// zero or below counts as not owned.
			if (tamhum_row["check_mand_type"] != "-" && tamhum_row["check_mand_id"] != "-")
			{
				if (tamhum_row["check_mand_type"] == "0")
				{
					if (msystem.GetMandCount(tamhum_row["check_mand_type"].ToInt(), tamhum_row["check_mand_id"].ToInt()) <= 0)
					{
						Dictionary<string, string> mandrakeData = msystem.GetMandrakeData(tamhum_row["check_mand_type"], tamhum_row["check_mand_id"]);
						message = string.Format(msystem.TextLoad(227), mandrakeData["character_title"], mandrakeData["character_name"], mandrakeData["no"]);
					}
				}
				else if (tamhum_row["check_mand_type"] == "1")
				{
					if (msystem.GetMandCount(tamhum_row["check_mand_type"].ToInt(), tamhum_row["check_mand_id"].ToInt()) <= 0)
					{
						Dictionary<string, string> mandrakeData2 = msystem.GetMandrakeData(tamhum_row["check_mand_type"], tamhum_row["check_mand_id"]);
						message = string.Format(msystem.TextLoad(256), mandrakeData2["character_title"], mandrakeData2["character_name"], mandrakeData2["no"]);
					}
				}
				else if (msystem.GetMandCount(tamhum_row["check_mand_type"].ToInt(), tamhum_row["check_mand_id"].ToInt()) <= 0)
				{
					Dictionary<string, string> mandrakeData3 = msystem.GetMandrakeData(tamhum_row["check_mand_type"], tamhum_row["check_mand_id"]);
					message = string.Format(msystem.TextLoad(257), mandrakeData3["character_title"], mandrakeData3["character_name"], mandrakeData3["no"]);
				}
			}
			// missing_prereq_count counts unfinished prerequisite explorations and
			// missing_prereq_names collects their names, each on its own line.
			int missing_prereq_count = 0;
			string missing_prereq_names = null;
			// A LoadTamhumData value of zero or below means that prerequisite is unfinished; its
			// display name is looked up by the same id in db_tamhum_list.
			if (tamhum_row["check_tam_1"] != "-" && msystem.LoadTamhumData(tamhum_row["check_tam_1"].ToInt()) <= 0)
			{
				 missing_prereq_count++;
				// Appending to a null string yields just the new part, so missing_prereq_names always
				// starts with a newline before the first name.
				missing_prereq_names =  missing_prereq_names + Environment.NewLine + OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tamhum_list", "id", tamhum_row["check_tam_1"])[0]["name"];
			}
			if (tamhum_row["check_tam_2"] != "-" && msystem.LoadTamhumData(tamhum_row["check_tam_2"].ToInt()) <= 0)
			{
				missing_prereq_count++;
				missing_prereq_names = missing_prereq_names + Environment.NewLine +OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tamhum_list", "id", tamhum_row["check_tam_2"])[0]["name"];
			}
			if (tamhum_row["check_tam_3"] != "-" && msystem.LoadTamhumData(tamhum_row["check_tam_3"].ToInt()) <= 0)
			{
				missing_prereq_count++;
				missing_prereq_names = missing_prereq_names + Environment.NewLine +OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tamhum_list", "id", tamhum_row["check_tam_3"])[0]["name"];
			}
			// Example: if the mandrake is owned and prerequisites 1 and 3 are unfinished, the
			// message is text 228 formatted with 2, then a newline and the first name, then a
			// newline and the third. If there is a mandrake message as well, a blank line
			// separates it from this part.
			if (missing_prereq_count > 0)
			{
				if (message == string.Empty)
				{
					message += string.Format(msystem.TextLoad(228), missing_prereq_count);
					message += missing_prereq_names;
				}
				else
				{
					message =  message + Environment.NewLine + Environment.NewLine +  string.Format(msystem.TextLoad(228), missing_prereq_count);
					message += missing_prereq_names;
				}
			}
			// If every requirement is met while still locked, message stays empty and the message
			// box shows with no body.
			PublicManager.m_MainController.ViewMsg(message, msystem.TextLoad(3), 0, string.Empty);
		}
		else
		{
			// Looks the row up again by list_id and passes it to the Tamhum_List component on the
			// object named Tamhum_List(Clone), which must exist in the scene.
			GameObject.Find("Tamhum_List(Clone)").GetComponent<Tamhum_List>().StartTamhum(OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tamhum_list", "id", list_id)[0]);
		}
	}
}
