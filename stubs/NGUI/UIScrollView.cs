// Stand-in for NGUI's UIScrollView, SpringPanel and UIWrapContent: no dragging here; the spring moves its object to target, the wrap lays out its children and calls onInitializeItem for each.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom,
	}

	public Movement movement = Movement.Horizontal;
	public UIProgressBar horizontalScrollBar;

	// Back to the start of the content (top left), as NGUI does with the default content pivot.
	public void ResetPosition()
	{
		if (horizontalScrollBar != null) horizontalScrollBar.value = 0f;
	}
}

public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	void Update()
	{
		float delta = Time.deltaTime;
		if (delta > 1f) delta = 1f;
		float k = 1f - (float)Math.Exp(-strength * delta);
		Vector3 p = transform.localPosition;
		Vector3 after = new Vector3(p.x + (target.x - p.x) * k, p.y + (target.y - p.y) * k, p.z + (target.z - p.z) * k);
		float dx = after.x - target.x, dy = after.y - target.y, dz = after.z - target.z;
		if (dx * dx + dy * dy + dz * dz < 0.01f)
		{
			after = target;
			enabled = false;
		}
		transform.localPosition = after;
	}
}

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public int minIndex = 0;
	public int maxIndex = 0;
	public OnInitializeItem onInitializeItem;

	protected virtual void Start()
	{
		SortBasedOnScrollMovement();
	}

	// As NGUI: needs a UIScrollView above it for the direction; lines the children up one itemSize
	// apart and asks onInitializeItem to fill each (realIndex counts down from 0 when vertical).
	public void SortBasedOnScrollMovement()
	{
		UIScrollView scroll = null;
		for (Transform t = transform; t != null && scroll == null; t = t.parent) scroll = t.GetComponent<UIScrollView>();
		if (scroll == null) return;
		bool horizontal = scroll.movement == UIScrollView.Movement.Horizontal;

		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i) children.Add(transform.GetChild(i));
		children = horizontal ? children.OrderBy(t => t.localPosition.x).ToList() : children.OrderByDescending(t => t.localPosition.y).ToList();

		for (int i = 0; i < children.Count; ++i)
		{
			Transform t = children[i];
			t.localPosition = horizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			if (onInitializeItem != null)
			{
				int realIndex = horizontal ? Mathf.RoundToInt(t.localPosition.x / itemSize) : Mathf.RoundToInt(t.localPosition.y / itemSize);
				onInitializeItem(t.gameObject, i, realIndex);
			}
		}
	}
}
