/*
 * Shows the pot-change button only when its setting isn't "0". A tap closes the pot info window
 * and opens the change screen with the pot's id and current sprite name.
 */
using UnityEngine;

public class Garden_Pot_change : MonoBehaviour
{
	public GameObject m_btn_PotChange;

	private void Start()
	{
		if (msystem.SettingLoad("PotImageChange_System") == "0")
		{
			m_btn_PotChange.SetActive(false);
		}
		else
		{
			m_btn_PotChange.SetActive(true);
		}
	}

	public void ChangePotImage()
	{
		Garden_Pot_info component = GetComponent<Garden_Pot_info>();
		component.CloseWin();
		// Reads the sprite from the scene object named "Pot" plus the id.
		string name = GameObject.Find($"Pot{component.Pot_id.ToString()}").GetComponent<tk2dSprite>().CurrentSprite.name;
		PublicControl.m_SceneControl.Open_Garden_PotChange(component.Pot_id.ToString(), name);
	}
}
