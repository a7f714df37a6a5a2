// Stand-in for NGUI's UIGrid: Reposition orders the active children by name and lays them out in cells into localPosition.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	bool mReposition = false;

	// As in NGUI: asks for a Reposition on the grid's next Update.
	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	protected virtual void Start()
	{
		Reposition();
		enabled = false;
	}

	protected virtual void Update()
	{
		if (mReposition) Reposition();
		enabled = false;
	}

	public virtual void Reposition()
	{
		mReposition = false;
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (t != null && t.gameObject.activeSelf) list.Add(t);
		}
		// NGUI's SortByName; a stable sort keeps equal names in child order.
		Transform[] sorted = list.ToArray();
		int[] order = new int[sorted.Length];
		for (int i = 0; i < order.Length; ++i) order[i] = i;
		Array.Sort(order, (a, b) =>
		{
			int c = string.Compare(sorted[a].name, sorted[b].name);
			return c != 0 ? c : a.CompareTo(b);
		});

		int x = 0;
		int y = 0;
		for (int i = 0; i < order.Length; ++i)
		{
			Transform t = sorted[order[i]];
			float depth = t.localPosition.z;
			t.localPosition = (arrangement == Arrangement.Horizontal) ?
				new Vector3(cellWidth * x, -cellHeight * y, depth) :
				new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
