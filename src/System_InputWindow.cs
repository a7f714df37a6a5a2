/*
 * Runs a text input dialog: ShowInputWin stores the target and callback names, fills the labels,
 * hides the confirm button and fires "show_win". TypeValue shows the button only while the field
 * holds text. Confirm sends the typed string to the stored confirm method, and CloseWin sends the
 * cancel method with no argument.
 */
using UnityEngine;
using CustomLitJson;//區分大小寫


public class System_InputWindow : MonoBehaviour {
	public UIInput inputPanel;
	public RPGTextMesh Label_Title;
	public RPGTextMesh Label_Content;
	public RPGTextMesh Label_Btn;

	private string inputvalue;
	private GameObject GetSendObject;
	private string m_confirm;
	private string m_cancel;

	public void ShowInputWin(string title,string caption,string btn_str,GameObject send_obj,string m_name_confirm,string m_name_cancel)
	{
		PublicManager.m_SoundController.PlaySE_ID(9);//播放電梯結束音

		GetSendObject = send_obj;
		m_confirm = m_name_confirm;
		m_cancel = m_name_cancel;

		Label_Title.Text = title;
		Label_Content.Text = caption;
		Label_Btn.Text = btn_str;

		//預設關閉按鈕
		Label_Btn.transform.parent.gameObject.SetActive (false);
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}

	public void TypeValue()
	{
		//讀取輸入的數據, 檢查是否為空
		SetValue();

		// For example, an empty field gives Length 0 and keeps the button's parent inactive, and
		// one typed character makes it active again.
		if (inputvalue.Length > 0) {
			//解鎖按鈕
			Label_Btn.transform.parent.gameObject.SetActive(true);
		} else {
			//鎖定按鈕
			Label_Btn.transform.parent.gameObject.SetActive(false);
		}
	}

	void SetValue()
	{
		inputvalue = inputPanel.value;
	}

	public void Confirm()
	{
		PublicManager.m_SoundController.PlaySE_ID (2);//播放打字音效

		// The field is read again after closing, so the callback gets its current text and not the
		// value from the last TypeValue call.
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
		//讀取輸入的數據
		SetValue();

		if (m_confirm != null) {
			GetSendObject.SendMessage (m_confirm,inputvalue,SendMessageOptions.DontRequireReceiver);
		} else {
			Destroy (this);
		}
	}

	public void CloseWin()
	{
		PublicManager.m_SoundController.PlaySE_ID (1);//播放確認音效

		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
		if (m_cancel != null) {
			GetSendObject.SendMessage (m_cancel,SendMessageOptions.DontRequireReceiver);
		} else {
			Destroy (this);
		}
	}

	void ResetBackbutton()
	{
		//允許開啟退出鍵
		Memory.Instance.BackButton = false;
	}
}
