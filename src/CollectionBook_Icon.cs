/*
 * Handles a tap on one collection icon and does nothing unless touched is true. When return_object
 * and return_sendmsg are both set, it sends item_id as a string to return_object and fires
 * "close_win" on close_win's PlayMakerFSM. Otherwise it opens the detail panel that matches
 * item_type, and any other item_type does nothing.
 */
using UnityEngine;

public class CollectionBook_Icon : MonoBehaviour
{
	public int item_id;

	public int mandrake_id;

	public int mandrake_type;

	public string item_type;

	public bool touched;

	public GameObject return_object;

	public string return_sendmsg;

	public GameObject close_win;

	private void ShowDetail()
	{
		if (touched)
		{
			PublicManager.m_SoundController.PlaySE_ID(2);
			if (return_object != null && return_sendmsg != null)
			{
				Confirm();
				return;
			}
			switch (item_type)
			{
			case "mand":
				PublicControl.m_SceneControl.Open_DetailMandrakePanel(mandrake_type, mandrake_id);
				break;
			case "illust":
				PublicControl.m_SceneControl.Open_DetailIllustPanel(item_id.ToString(), false);
				break;
			case "story":
				PublicControl.m_SceneControl.Open_StoryPanel(item_id, 0, false);
				break;
			}
		}
	}

	private void Confirm()
	{
		return_object.SendMessage(return_sendmsg, item_id.ToString(), SendMessageOptions.DontRequireReceiver);
		close_win.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}
}
