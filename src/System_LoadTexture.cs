/*
 * Loads a texture from a URL through the shared web image loader and puts it on this object's
 * UITexture when the download succeeds; a failure is only logged.
 */
using UnityEngine;


public class System_LoadTexture : MonoBehaviour {
	//載入圖片設定
	int set_image_w = 0;
	/// <summary>
	/// Zero keeps the UITexture's current size, so SetTexture(url, 128, 0) sets the width to 128
	/// and leaves the height unchanged.
	/// </summary>
	int set_image_h = 0;

	public void SetTexture(string url,int wight,int height)
	{
		set_image_w = wight;
		set_image_h = height;

        PublicManager.m_WebImageLoader.Load(url, new WebImageDownLoader.delegate_RecProc(dlg_Complete), new WebImageDownLoader.delegate_Fail(dlg_Fail));
	}

	void dlg_Complete(Texture2D loadTexture)
	{
		this.GetComponent<UITexture>().mainTexture = loadTexture;
		if (set_image_w != 0)
			this.GetComponent<UITexture>().width = set_image_w;
		if (set_image_h != 0)
			this.GetComponent<UITexture>().height = set_image_h;
	}

	void dlg_Fail(string str)
	{
		Debug.Log(str);

	}

}
