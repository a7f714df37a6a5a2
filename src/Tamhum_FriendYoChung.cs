/*
 * Plays a sound effect, then forwards the stored character number to the panel's friend request.
 */
using UnityEngine;

public class Tamhum_FriendYoChung : MonoBehaviour {

	public Tamhum_Gogo			main_panel;
	public string				select_chara_no;

	void RequestFriend()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		main_panel.RequestFriend(select_chara_no);
	}
}
