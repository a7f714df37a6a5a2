// Stand-in for NGUI (Tasharen) widgets UIRect, UIWidget, UIBasicSprite, UILabel, UITexture, UIPanel: headless, they keep their values, nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
}

public class UIWidget : UIRect
{
	int mWidth = 100;
	int mHeight = 100;
	int mDepth = 0;

	public int width { get { return mWidth; } set { mWidth = value; } }

	public int height { get { return mHeight; } set { mHeight = value; } }

	public int depth { get { return mDepth; } set { mDepth = value; } }
}

public abstract class UIBasicSprite : UIWidget
{
}

public class UILabel : UIWidget
{
	string mText = "";

	// No font here: height keeps the value it was given, it is not measured from the text.
	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UITexture : UIBasicSprite
{
	Texture mTexture;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

public class UIPanel : UIRect
{
	Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	int mDepth = 0;

	public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }

	public int depth { get { return mDepth; } set { mDepth = value; } }
}
