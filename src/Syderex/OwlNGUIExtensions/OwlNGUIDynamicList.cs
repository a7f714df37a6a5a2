/*
 * Recycles a fixed pool of row objects to show Capacity entries inside a clipped NGUI panel. Start
 * runs init once, which sorts the pool into reading order, records the page end and the recycle
 * thresholds, and calls RefreshListItems. Each frame, Update compares the panel's clip offset with
 * the last frame's and calls one of four scroll handlers. Each handler moves rows that left the
 * visible band to the opposite end and raises OnListItemUpdated with the entry they now show.
 * upperContentsIndex and lowerContentsIndex bound the entries held by the pool and are shared by
 * every handler.
 */
using System;
using System.Linq;
using UnityEngine;





namespace Syderex.OwlNGUIExtensions
{
	[RequireComponent(typeof(UIPanel))]
	[AddComponentMenu("Syderex/OwlNGUIExtensions/OwlNGUIDynamicList")]
	
	public sealed class OwlNGUIDynamicList : MonoBehaviour
	{
	    /// <summary>
	    /// Number of logical entries; it may exceed ListItems.Length, the size of the reused pool.
	    /// </summary>
	    public int Capacity;
	    /// <summary>
	    /// Measured in cells; init adds half of it beyond the clip area on each side before a row
	    /// is recycled.
	    /// </summary>
	    public float DragMargin;
	    public GameObject[] ListItems;
	    public UIGrid ListItemGrid;
	    public UIScrollBar ScrollBar;
	    public float ScrollBarMargin;
		private float clipPosX;
		private float clipPosY;
		/// <summary>
		/// Recycle thresholds compared with each row's world position: x is the top and y the
		/// bottom limit for vertical scrolling, z the left and w the right limit for horizontal
		/// scrolling.
		/// </summary>
		private Vector4 listBounds;
		private float pageHeight;
		private float PageStartHere;
		private float pageWidth;
		/// <summary>
		/// Inclusive range of entries bound to pool rows; every handler moves both ends together,
		/// so the width stays ListItems.Length - 1.
		/// </summary>
		private int upperContentsIndex;
		private int lowerContentsIndex;

		public delegate void OnListInitialisedHandler();
		public delegate void OnListItemUpdatedHandler(GameObject target, int index);

		public UIPanel ListPanel { get{return gameObject.GetComponent<UIPanel>();}}

		public bool IsInited { get; private set; }

		public event OnListInitialisedHandler OnListInitialised;
		public event OnListItemUpdatedHandler OnListItemUpdated;

		public bool IsListItemVisible(int index)
		{
			if(upperContentsIndex <= index && lowerContentsIndex >= index)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Valid only while IsListItemVisible(index) is true; otherwise the returned row is
		/// bound to a different entry.
		/// </summary>
		public GameObject GetListItemAt(int index)
		{
			// Assumes entry i sits in pool slot i modulo the pool size; with 8 rows, entry 19 maps
			// to slot 3.
			return ListItems[index % ListItems.Length];
		}

	    public void RefreshListItems()
	    {
			// Only the first Capacity rows are shown; with 8 rows and Capacity 5, rows 5 to 7 are
			// hidden.
			for(int i = 0; i < ListItems.Length; i++)
			{
				if(i < Capacity)
				{
					ListItems[i].SetActive(true);
				}
				else
				{
					ListItems[i].SetActive(false);
				}
			}
			
			// Resets the window to the start without moving rows back or raising
			// OnListItemUpdated.
			upperContentsIndex = 0;
			lowerContentsIndex = ListItems.Length - 1;

			var maxPerLine = (float)ListItemGrid.maxPerLine;
			var cellHeight = ListItemGrid.cellHeight;
			var cellWidth = ListItemGrid.cellWidth;

			if(ScrollBar != null)
			{
				if(ListItemGrid.arrangement == UIGrid.Arrangement.Horizontal)
				{
					// Bar size is the visible fraction of the list: Capacity 20, maxPerLine 2 and
					// cellHeight 100 give a list 1000 high, so a clip 400 high yields 0.4.
					var listHeight = (Capacity / maxPerLine) * cellHeight;
					var clipHeight = ListPanel.clipRange.w;

					ScrollBar.barSize = clipHeight / listHeight;
				
				}
				else if (ListItemGrid.arrangement == UIGrid.Arrangement.Vertical) 
				{
					var listWidth = (Capacity / maxPerLine) * cellWidth;
					var clipWidth = ListPanel.clipRange.z;
					
					ScrollBar.barSize = clipWidth / listWidth;
				}
				
			}
			
			
	    }

        private static readonly float kOffsetX = 8.0f;
        private static readonly float kOffsetY = 8.0f;
	    

		private void Start ()
		{
			if (!IsInited)
			{
				init();
			}
		}
		
		private void Update()
		{
			if(!IsInited)
			{
				return;
			}

			// The clip offset changes as the panel is dragged, so its change since the last frame
			// gives the scroll direction.
			var clipX = ListPanel.clipRange.x;
			var clipY = ListPanel.clipRange.y;

			// Horizontal arrangement fills across and scrolls along Y, so only Y is checked here;
			// Vertical scrolls along X.
			if(ListItemGrid.arrangement == UIGrid.Arrangement.Horizontal)
			{
				if(clipY < clipPosY)
				{
					scrolledUp();
				}
				else if(clipY > clipPosY)
				{
					scrolledDown();
				}
			}

			if(ListItemGrid.arrangement == UIGrid.Arrangement.Vertical)
			{
				if(clipX < clipPosX)
				{
					scrolledRight();
				}
				else if(clipX > clipPosX)
				{
					scrolledLeft();
				}
			}
			
			// Stored after handling so the next frame compares against this one; both start at 0,
			// so a nonzero offset on the first initialised frame counts as a scroll.
			clipPosX = clipX;
			clipPosY = clipY;
		}

		private void init()
		{
			if(IsInited)
			{
				return;
			}

			// On a maxPerLine below 1, init logs and leaves IsInited false, so Update skips every
			// frame and Start does not retry.
			if(ListItemGrid.maxPerLine < 1)
			{
				Debug.LogError("ListItemGrid.maxPerline must be greater than 0.");
				return;
			}

			IsInited = true;

            float max_per_line = ListItemGrid.maxPerLine;
		    
		    if(ListItemGrid.arrangement == UIGrid.Arrangement.Horizontal)
		    {
                // Sorts rows top to bottom, then left to right, by the key -y * maxPerLine + x;
                // with maxPerLine 3, a row at (200, 0) gets 200 and one at (0, -100) gets 300, so
                // it comes later.
                Array.Sort(ListItems, delegate (GameObject p, GameObject q) {                   
                    //Need to multiply y-position with maxPerLine to have a broader value.
                    var p_x = p.transform.position.x;
                    var p_y = -1 * p.transform.position.y;
                    var q_x = q.transform.position.x;
                    var q_y = -1 * q.transform.position.y;
                    
                    var p_cumulativePosition = ((p_y * max_per_line) + p_x);
                    var q_cumulativePosition = ((q_y * max_per_line) + q_x);
                     
                    return p_cumulativePosition.CompareTo(q_cumulativePosition);
                });                
            }
            else if (ListItemGrid.arrangement == UIGrid.Arrangement.Vertical)
            {
                // Column order: the key x * maxPerLine - y sorts columns left to right and rows
                // top to bottom within each column.
                Array.Sort(ListItems, delegate (GameObject p, GameObject q) {                   
                    //Need to multiply x-position with maxPerLine to have a broader value.
                    var p_x = p.transform.position.x;
                    var p_y = -1 * p.transform.position.y;
                    var q_x = q.transform.position.x;
                    var q_y = -1 * q.transform.position.y; 
                    
                    var p_cumulativePosition = p_y + (p_x * max_per_line);
                    var q_cumulativePosition = q_y + (q_x * max_per_line);
                    
                    return p_cumulativePosition.CompareTo(q_cumulativePosition);
                });   
		    }             
			var lastValue = ListItems[ListItems.Length - 1].transform.localPosition;
			pageHeight = lastValue.y;
			pageWidth = lastValue.x;
			var cellWidth = ListItemGrid.cellWidth;
			var cellHeight = ListItemGrid.cellHeight;
			
			// With a clip 400 high, cellHeight 100 and DragMargin 1, x is 250 and y is -450; z and
			// w follow the same pattern with the clip width and cellWidth.
			listBounds = new Vector4((ListPanel.clipRange.w / 2) + (cellHeight * (DragMargin / 2)), -1 * (ListPanel.clipRange.w + (cellHeight * (DragMargin / 2))), -1 * ((ListPanel.clipRange.z / 2) + (cellWidth * (DragMargin / 2))), (ListPanel.clipRange.z + (cellWidth * (DragMargin / 2))));
			
			// Runs before OnListInitialised, so listeners see the window reset and the scroll bar
			// sized.
			RefreshListItems();

			if(OnListInitialised != null)
			{
				OnListInitialised();
			}
		}
		
		private void movePosX(GameObject target, float pos)
		{
			target.transform.position = new Vector3(pos, target.transform.position.y, target.transform.position.z);
		}

		private void moveLocalPosX(GameObject target, float pos)
		{
			target.transform.localPosition = new Vector3(pos, target.transform.localPosition.y, target.transform.localPosition.z);
		}
		
		private void movePosY(GameObject target, float pos)
		{           
			target.transform.position = new Vector3(target.transform.position.x, pos, target.transform.position.z);
		}

		private void moveLocalPosY(GameObject target, float pos)
		{
			target.transform.localPosition = new Vector3(target.transform.localPosition.x, pos, target.transform.localPosition.z);
		}
		
		private void scrolledUp()
		{
			var cellHeight = ListItemGrid.cellHeight;
			if(ScrollBar != null)
			{
				var maxPerLine = (float)ListItemGrid.maxPerLine;
				var listHeight = Mathf.Ceil(Capacity / maxPerLine) * cellHeight;
				var clipHeight = ListPanel.clipRange.w;
				// The value is the root's world y plus ScrollBarMargin over the scrollable length;
				// Capacity 21 with maxPerLine 2 gives Mathf.Ceil(10.5) = 11 lines.
				var scroll = transform.position.y + ScrollBarMargin;

				ScrollBar.value = scroll / (listHeight - clipHeight);
			}

			// Once the window reaches past the last entry, nothing more is recycled downward.
			if(lowerContentsIndex >= Capacity)
			{
				return;
			}

			var list = new System.Collections.Generic.List<GameObject>();
			for(var i = 0; i < ListItems.Length; i++)
			{
				if(ListItems[i].transform.position.y > listBounds.x)
				{
					list.Add(ListItems[i]);
				}
			}

		    // Rows above the top threshold are moved highest first, so they keep their current
		    // order at the new end.
		    var _listFinal = list.OrderByDescending(x => x.transform.localPosition.y).ToList();
            for(var i = 0; i < _listFinal.Count; i++)
			{
				// Each moved row goes one cell below the current end: with pageHeight -300,
				// cellHeight 100 and upperContentsIndex 0, it lands at -400.
				_listFinal[i].transform.localPosition = new Vector3(_listFinal[i].transform.localPosition.x, pageHeight - ((upperContentsIndex + 1) * cellHeight), _listFinal[i].transform.localPosition.z);

				upperContentsIndex++;
				lowerContentsIndex++;
				// The row now shows entry lowerContentsIndex; past Capacity it is hidden instead
				// of rebound.
				if(lowerContentsIndex < Capacity)
				{
					_listFinal[i].SetActive(true);

					if(OnListItemUpdated != null)
					{
						OnListItemUpdated(_listFinal[i], lowerContentsIndex);
					}
				}
				else
				{
					_listFinal[i].SetActive(false);
				}
			}
		}

		private void scrolledDown()
		{
			var cellHeight = ListItemGrid.cellHeight;
			if(ScrollBar != null)
			{
				var maxPerLine = (float)ListItemGrid.maxPerLine;
				var listHeight = Mathf.Ceil(Capacity / maxPerLine) * cellHeight;
				var clipHeight = ListPanel.clipRange.w;
				var scroll = transform.position.y + ScrollBarMargin;

				ScrollBar.value = scroll / (listHeight - clipHeight);
			}

			if(upperContentsIndex <= 0)
			{
				return;
			}

			var list = new System.Collections.Generic.List<GameObject>();
			for(var i = 0; i < ListItems.Length; i++)
			{
				if(ListItems[i].transform.position.y < listBounds.y)
				{
					list.Add(ListItems[i]);
				}
			}

            // Rows below the bottom threshold are moved lowest first.
            var _listFinal = list.OrderBy(x => x.transform.localPosition.y).ToList();
            for(var i = 0; i < _listFinal.Count; i++)
			{
				// Uses the index before the decrement: with upperContentsIndex 5 and cellHeight
				// 100, the row lands at -400 and then shows entry 4.
				_listFinal[i].transform.localPosition = new Vector3(_listFinal[i].transform.localPosition.x, -((upperContentsIndex - 1) * cellHeight), _listFinal[i].transform.localPosition.z);

				upperContentsIndex--;
				lowerContentsIndex--;
				_listFinal[i].SetActive(true);

				// The loop goes on after the window reaches 0, so a row whose index drops below 0
				// is hidden.
				if(upperContentsIndex < Capacity && upperContentsIndex >= 0)
				{
					if(OnListItemUpdated != null)
					{
						OnListItemUpdated(_listFinal[i], upperContentsIndex);
					}
				}
				else
				{
					_listFinal[i].SetActive(false);
				}
			}
		}

		private void scrolledLeft()
		{
			var cellWidth = ListItemGrid.cellWidth;
			if(ScrollBar != null)
			{
				var maxPerLine = (float)ListItemGrid.maxPerLine;
				var listWidth = Mathf.Ceil(Capacity / maxPerLine) * cellWidth;
				var clipWidth = ListPanel.clipRange.z;
				var scroll = -1 * (transform.position.x + ScrollBarMargin);

				ScrollBar.value = scroll / (listWidth - clipWidth);
			}

			if(lowerContentsIndex >= Capacity)
			{
				return;
			}

			for(var i = 0; i < ListItems.Length; i++)
			{
				if(ListItems[i].transform.position.x < listBounds.z)
				{
					// Jumps the row right by one page plus a cell, past the far end of the pool.
					moveLocalPosX(ListItems[i], ListItems[i].transform.localPosition.x + pageWidth + cellWidth);
					
					upperContentsIndex++;
					lowerContentsIndex++;
					if(lowerContentsIndex < Capacity)
					{
						ListItems[i].SetActive(true);

						if(OnListItemUpdated != null)
						{
							OnListItemUpdated(ListItems[i], lowerContentsIndex);
						}
					}
					else
					{
						ListItems[i].SetActive(false);
					}
				}
			}
		}

		private void scrolledRight()
		{
			var cellWidth = ListItemGrid.cellWidth;
			if(ScrollBar != null)
			{
				var maxPerLine = (float)ListItemGrid.maxPerLine;
				var listWidth = Mathf.Ceil(Capacity / maxPerLine) * cellWidth;
				var clipWidth = ListPanel.clipRange.z;
				var scroll = -1 * (transform.position.x + ScrollBarMargin);

				ScrollBar.value = scroll / (listWidth - clipWidth);
			}

			// Walks the pool from the right and stops once the window is back at entry 0; unlike
			// scrolledLeft, there is no Capacity check.
			for(var i = ListItems.Length - 1; i >= 0; i--)
			{
				if(upperContentsIndex <= 0)
				{
					break;
				}

				if(ListItems[i].transform.position.x > listBounds.w)
				{
					moveLocalPosX(ListItems[i], ListItems[i].transform.localPosition.x - pageWidth - cellWidth);
					
					upperContentsIndex--;
					lowerContentsIndex--;
					ListItems[i].SetActive(true);

					if(OnListItemUpdated != null)
					{
						OnListItemUpdated(ListItems[i], upperContentsIndex);
					}
				}
			}
		}
	}
}
