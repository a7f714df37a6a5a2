/*
 * ShowFocus stores a target, a message name and a tutorial id. TouchedFocus then plays a sound,
 * sends that message with the id to the target, and destroys this object.
 */
using UnityEngine;

public class Tutorial_Focus : MonoBehaviour {

	private string get_send_tuto_id;
	private string get_send_msg;
	private GameObject get_send_obj;
	
	public void ShowFocus(GameObject send_obj,string send_msg,string send_tuto_id)
	{
		get_send_msg = send_msg;
		get_send_obj = send_obj;
		get_send_tuto_id = send_tuto_id;
	}

	public void TouchedFocus()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		get_send_obj.SendMessage(get_send_msg,get_send_tuto_id,SendMessageOptions.DontRequireReceiver);

		Destroy(this.gameObject);
	}
}
