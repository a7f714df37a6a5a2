/*
 * On Start, replaces the RPGTextMesh text with the string msystem.TextLoad returns for text_id.
 */
using UnityEngine;


public class System_LoadText : MonoBehaviour {
	public int text_id;

	void Start()
	{
		this.GetComponent<RPGTextMesh>().Text = msystem.TextLoad(text_id);
	}
}
