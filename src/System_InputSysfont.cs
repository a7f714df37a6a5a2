/*
 * Copies the text of an NGUI UIInput's label into an RPGTextMesh when SetValue is called; on Start
 * it first loads default text when DefaultTextIndex is above zero.
 */
using UnityEngine;
using CustomLitJson;//區分大小寫
using Facebook.MiniJSON;


public class System_InputSysfont : MonoBehaviour {
	public int DefaultTextIndex;
	public RPGTextMesh SysFont;
	UIInput m_uiinput;

	void Awake()
	{
		m_uiinput = this.GetComponent<UIInput>();
	}

	void Start()
	{
		//設定預設的輸入命名
		if (DefaultTextIndex > 0) {
			SysFont.Text = msystem.TextLoad(DefaultTextIndex);
		}
	}

	public void SetValue()
	{
		SysFont.Text = m_uiinput.label.text;
	}
}
