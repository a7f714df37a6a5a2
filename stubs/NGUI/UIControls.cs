// Stand-in for NGUI's UIToggle, UIProgressBar, UISlider and UIScrollBar: headless, they keep their values (toggles of one group switch each other off; a tap, OnClick, flips a toggle).
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
	static List<UIToggle> list = new List<UIToggle>();

	public int group = 0;
	public bool startsActive = false;

	bool mIsActive = true;
	bool mStarted = false;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || !mStarted) Set(value);
		}
	}

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }

	void OnDisable() { list.Remove(this); }

	// A tap (NGUI sends OnClick to the touched collider's object) flips the toggle.
	void OnClick()
	{
		if (enabled) value = !value;
	}

	void Start()
	{
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	void Set(bool state)
	{
		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
		}
		else if (mIsActive != state)
		{
			if (group != 0 && state)
			{
				foreach (UIToggle cb in list.ToArray())
					if (cb != this && cb.group == group) cb.Set(false);
			}
			mIsActive = state;
		}
	}
}

public class UIProgressBar : UIWidgetContainer
{
	float mValue = 1f;

	public float value { get { return mValue; } set { Set(value); } }

	public void Set(float val, bool notify = true)
	{
		mValue = val < 0f ? 0f : (val > 1f ? 1f : val);
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
	float mSize = 1f;

	public float barSize { get { return mSize; } set { mSize = value < 0f ? 0f : (value > 1f ? 1f : value); } }
}
