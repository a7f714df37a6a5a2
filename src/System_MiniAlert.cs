/*
 * Shows a short message with a sound; OnComplete then sends the stored method name to the target
 * and destroys the alert's GameObject.
 */
using UnityEngine;
using CustomLitJson;//區分大小寫



public class System_MiniAlert : MonoBehaviour {

	private GameObject m_target;
	private string m_method;

	public RPGTextMesh label_text;

	public void ShowWin(string a_msg,GameObject a_target,string a_method)
	{

		m_target = a_target;
		m_method = a_method;

		label_text.Text =  a_msg;

		PublicManager.m_SoundController.PlaySE_ID(9);//播放電梯結束音

		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	public void CloseWin()
	{
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	void OnComplete()
	{
		// A null target skips the callback, but the GameObject is still destroyed.
		if (m_target != null) {
			m_target.SendMessage(m_method,SendMessageOptions.DontRequireReceiver);
		}

		Destroy(gameObject);
	}
}
