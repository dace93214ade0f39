/*
 * Shows a long grid list of ItemCount entries using only enough pooled copies of TemplatePrefab to
 * fill the clip region plus one spare row or column. Init sizes the pool, gives it indices from 0
 * and calls the index callback for each item. Afterwards the scroll paths (drag, MoveRelative,
 * spring updates) call UpdateCurrentPosition. It turns the offset from mFirstPosition into a new
 * head or tail index, moves only the items whose index leaves the window onto the entering
 * indices, re-sorts the pool and re-places items from their indices. Two hidden template copies at
 * the first and last cell supply the scroll bounds for the whole list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIReuseScrollView : UIScrollView
{
	public delegate void OnUpdateDelegate(UIListItem item);
	/// <summary>
	/// Called with a pooled item and the data index it now shows, from Init, Refresh, RemoveItem
	/// and every reindex; the callee fills the item's content.
	/// </summary>
	public delegate void ChangeIndexDelegate(UIListItem item, int index);
	/// <summary>
	/// Called when scrolling rests at an end: true at the last index, false at index 0.
	/// </summary>
	public delegate void EndBoundDelegate(bool isLast);
	public enum SelectFrom
	{
		Init,
		Click,
		/// <summary>
		/// The selection follows the list snapping onto an item.
		/// </summary>
		SnapScroll,
		/// <summary>
		/// Alias with the same value as Init, so the two compare equal.
		/// </summary>
		Initialize = Init,
	}

    public enum EArrangement
    {
        Vertical,
        Horizontal
    }

    /// <summary>
    /// Vertical fills LineCount columns per row and scrolls along y; Horizontal fills LineCount
    /// rows per column and scrolls along x.
    /// </summary>
    public EArrangement Arrangement;

    /// <summary>
    /// Unscaled cell size; all spacing and offsets use ScaledCellWidth and ScaledCellHeight
    /// instead.
    /// </summary>
    public float CellWidth;

    /// <summary>
    /// Applied to each item clone and to both templates when it is not one.
    /// </summary>
    public Vector3 CellLocalScale = Vector3.one;

    public float CellHeight;
    /// <summary>
    /// A negative value marks the cache as not yet computed.
    /// </summary>
    float scaledCellWidth = -1;
    float scaledCellHeight = -1;

    public float ScaledCellWidth
    {
        get
        {
            // Computed on the first read only, so later edits to CellWidth or CellLocalScale are
            // not picked up; for example 100 × 1.2 gives 120 for the life of the object.
            if (scaledCellWidth < 0)
            {
                scaledCellWidth = CellWidth * CellLocalScale.x;
            }
            return scaledCellWidth;
        }
    }

    public float ScaledCellHeight
    {
        get
        {
            if (scaledCellHeight < 0)
            {
                scaledCellHeight = CellHeight * CellLocalScale.y;
            }
            return scaledCellHeight;
        }
    }

    /// <summary>
    /// Number of columns in vertical arrangement, or rows in horizontal arrangement.
    /// </summary>
    public int LineCount;

    /// <summary>
    /// Only shifts the hidden bound templates in SetTemplate, so it changes the scroll range but
    /// not where items sit.
    /// </summary>
    public float borderpadding = 5;


    public GameObject TemplatePrefab;

    /// <summary>
    /// Set by Init and cleared by RemoveAll.
    /// </summary>
    [System.NonSerialized]
    [HideInInspector]
    public bool init = false;

    int itemCount = 0;
	public int ItemCount
	{
		get
		{
			return itemCount;
		}
		set
		{
			itemCount = value;
            // Every assignment reruns SetTemplate, which moves the templates, recomputes bounds
            // and snaps the panel into them; RemoveItem relies on this after decrementing.
            SetTemplate(itemCount);
			
		}
	}

    /// <summary>
    /// Hidden, inactive prefab copies at the first and last cell, created once by SetTemplate and
    /// never pooled; they alone give the bounds.
    /// </summary>
    Transform mFirstTemplate;
    Transform mLastTemplate;

    // for init to calculate the containers bounds
    /// <summary>
    /// Bounds used by the scroll view.
    /// </summary>

    public override Bounds bounds
    {
        get
        {
            // Bounds come from the two templates rather than from child widgets, so they span all
            // ItemCount cells even though only the pooled items exist; cached in mBounds until
            // mCalculatedBounds is cleared.
            if (!mCalculatedBounds)
            {
                mCalculatedBounds = true;
                mBounds = CalculateRelativeWidgetBounds2(mTrans, mFirstTemplate, mLastTemplate);
            }
            return mBounds;
        }
    }

    /// <summary>
    /// Pool of reused items, kept in ascending Index order by SortListItem so Head holds the
    /// smallest index and Tail the largest.
    /// </summary>
    [HideInInspector]
    public List<UIListItem> mList = new List<UIListItem>();

    UIListItem Head { get { return mList.Count > 0 ? mList[0] : null; } }//begin with HeadIndex
    UIListItem Tail { get { return mList.Count > 0 ? mList[mList.Count - 1] : null; } }

    /// <summary>
    /// Columns on screen: LineCount when vertical, otherwise clip width over cell width rounded up,
    /// e.g. 500 / 120 gives 5; 1 without a panel.
    /// </summary>
    int maxCol
    {
        get
        {
            if (Arrangement == EArrangement.Vertical)
            {
                return LineCount;
            }
            return panel == null ? 1 : Mathf.CeilToInt(panel.baseClipRegion.z / (ScaledCellWidth));
        }
    }
    /// <summary>
    /// Rows on screen: clip height over cell height rounded up when vertical, e.g. 400 / 100 gives
    /// 4; otherwise LineCount.
    /// </summary>
    int maxRow
    {
        get
        {
            if (Arrangement == EArrangement.Vertical)
            {
                return panel == null ? 1 : Mathf.CeilToInt(panel.baseClipRegion.w / (ScaledCellHeight));
            }
            return LineCount;
        }
    }


	ChangeIndexDelegate mCallback;
	EndBoundDelegate mCallback2;
    protected bool initPosition = false;
    /// <summary>
    /// Local position taken by InitPosition; every scroll offset is measured as mFirstPosition
    /// minus the current local position.
    /// </summary>
    Vector3 mFirstPosition = Vector3.zero;
    /// <summary>
    /// Last offset seen by UpdateCurrentPosition or MoveByIndex; comparing against it gives the
    /// scroll direction.
    /// </summary>
    Vector3 mPrevPosition = Vector3.zero;
    
    //这个需求为了动态改变 隐藏item 的RecycledListItem 组件需要的值
    public bool UnReuseWhenInit = true;
    [HideInInspector]
    bool updateShowState = false;
    /// <summary>
    /// Turns on UpdateShowState, which passes the visible index range to each item after each late
    /// update.
    /// </summary>
    public bool IsUpdateShowState
    {
        set
        {
            updateShowState = value;
        }
        get
        {
            return updateShowState;
        }
    }
    /// <summary>
    /// Smallest pooled index, written by SortListItem and reset to 0 by RemoveAll.
    /// </summary>
    int mHeadIndex = 0;

    
    public override void Awake()
    {
        // Makes sure a SpringPanel exists on this object for the spring calls in SetTemplate and
        // RemoveItem.
        base.Awake();
        var panel = gameObject.GetComponent<SpringPanel>();
        if (panel == null)
        {
            gameObject.AddComponent<SpringPanel>();
        }
        
    }   
    
	public override void Start()
	{
        base.Start();
        InitPosition();
		
	}
    private void InitPosition()
    {
        // Records the origin only once; Init clears initPosition first when asked to take it again
        // from the current position.
        if (!initPosition)
        {
            mFirstPosition = mTrans.localPosition;
            mPrevPosition = mTrans.localPosition;
            initPosition = true;
        }
    }

	public override void OnDestroy()
	{
		base.OnDestroy();
	}
	
	
	/// <summary>
	/// Must run before Refresh, RemoveItem or scrolling, since those call mCallback without a null
	/// check.
	/// </summary>
	public void Init(int count, ChangeIndexDelegate callback, EndBoundDelegate callback2 = null, bool _initPosition = false)
	{
        // Drops leftover scratch indices so the first reindex starts from empty lists.
        oldIdxs.Clear();
        newIdxs.Clear();
         
        init = true;
		mCallback = callback;
		mCallback2 = callback2;
		// Setting ItemCount places the templates and bounds before the pool is built.
		ItemCount = count;
	    if (UnReuseWhenInit)
	    {
           // Destroys the existing clones so UpdateListCount builds fresh ones.
           RemoveAll();
        }
		UpdateListCount();
		// The pool restarts at indices 0..n-1 here, whatever the current scroll offset.
		for (int i = 0; i < mList.Count; ++i)
		{
			UIListItem item = mList[i];
			item.SetIndex(i);
			mCallback(item, i);
		}
        if (_initPosition)
        {
            initPosition = false;
        }
        InitPosition();
        // Places items at their start cells before ResetPosition(true).
        UpdatePosition();
        ResetPosition(true);
	}

    /// <summary>
    /// Rebuilds the pool for the current clip size and reindexes it from the present scroll offset.
    /// </summary>
    public void Resize()
    {
        UpdateListCount();
        if (mList.Count >0)
        {
            Vector3 dest = mFirstPosition - mTrans.localPosition;
            int nextHead = 0;
            if (Arrangement == EArrangement.Vertical)
            {
                // Whole rows scrolled past times columns; e.g. an offset of 250 with 100-high rows
                // and 3 columns gives head 6.
                nextHead = ((int)(-dest.y / (ScaledCellHeight))) * maxCol;
            }
            else 
            {
                nextHead = ((int)(dest.x / (ScaledCellWidth))) * maxRow;
            }
            // Keeps the whole pool inside the list: with 20 items and 15 pooled the head is at
            // most 5.
            nextHead = Mathf.Clamp(nextHead, 0, ItemCount - mList.Count);
            SetIndexHeadtoTail(nextHead);
        }
        UpdatePosition();
        LateChangedIndexToListItems();
    }
	/// <summary>
	/// Adds one spare row (vertical) or column (horizontal) beyond what the clip shows, so a partly
	/// scrolled line still has items; e.g. 3 columns × (4 + 1) rows gives 15, capped by itemCount
	/// so 10 items make 10.
	/// </summary>
	private int GetMakeCount()
	{
        int cellCount = 0;
        if (Arrangement == EArrangement.Vertical)
        {
            cellCount = maxCol * (maxRow + 1);
        }
        else
        {
            cellCount = (maxCol+1) * maxRow;
        }
		return Mathf.Min(itemCount, cellCount);
	}
	
	/// <summary>
	/// Grows or shrinks the pool to GetMakeCount, trimming from the end and destroying those
	/// clones; returns the target count.
	/// </summary>
	int UpdateListCount()
	{
		int makeCount = GetMakeCount();
		if (mList.Count > makeCount)
		{
			int removeCount = mList.Count - makeCount;
			for (int i = 0; i < removeCount; ++i)
			{
				GameObject.DestroyImmediate(mList[mList.Count - i - 1].Target);
			}
			mList.RemoveRange(mList.Count - removeCount, removeCount);
		}
		else if (mList.Count < makeCount)
		{
			while (mList.Count < makeCount)
			{
				// New clones join as children and take the view's layer and scale. They get a
				// UIDragScrollView pointing at this view unless they already carry a drag
				// component, so dragging an item scrolls the list.
				GameObject targetGo = NGUITools.AddChild(gameObject, TemplatePrefab);
				if (CellLocalScale != Vector3.one)
				{
					targetGo.transform.localScale = CellLocalScale;
				}
				NGUITools.SetLayer(targetGo, gameObject.layer);
				if (targetGo.GetComponent<UIDragScrollView>() == null
					&& targetGo.GetComponent<UIDragScrollViewList>() == null)
				{
					targetGo.AddComponent<UIDragScrollView>().scrollView = this;
				}
				UIListItem item = new UIListItem();
				item.Target = targetGo;
				
				mList.Add(item);
			}
		}
        return makeCount;
	}

    public void SelectItem(int index, SelectFrom from)
    {
        // Forwards the index and source to each pooled item's Select; entries outside the pool
        // receive nothing.
        int count = mList.Count;
        for (int i = 0; i < count; i++)
        {
            mList[i].Select(index, from);
        }
    }

	public void UpdateItem(OnUpdateDelegate onUpdate)
	{
        int count = mList.Count;
        for (var i = 0; i < count; ++i)
        {
            onUpdate(mList[i]);
        }
	}
    
    
	
	public void Refresh()
	{
		// Redraws pooled items through mCallback with their current indices, without moving or
		// reindexing them.
		for (int i = 0; i < mList.Count; ++i)
		{
			UIListItem item = mList[i];
			mCallback(item, item.Index);
		}
	}

	public override void SetDragAmount(float x, float y, bool updateScrollbars)
	{
        base.SetDragAmount(x, y, updateScrollbars);
	    // After the base moves the content, the pool is reindexed to match the new offset.
	    UpdateCurrentPosition();
	}
    // 一次滚动几个Item
    public override void ScrollByItemCount(int itemCount)
    {
        // Distance is one scaled cell per item along the base movement axis, e.g. 3 items of 120
        // gives 360, stored in mScrollMoveOffset before ResetPosition(true).
        if (movement == Movement.Horizontal)
        {
            mScrollMoveOffset = ScaledCellWidth * itemCount;
        }
        else if (movement == Movement.Vertical)
        {
            mScrollMoveOffset = ScaledCellHeight * itemCount;
        }

        ResetPosition(true);
    }

    //平滑滚动到某个位置
    public override void MoveRelative(Vector3 relative)
    {
        base.MoveRelative(relative);
        // Keeps the pool in step with the content after each relative move.
        UpdateCurrentPosition();
    }

    //直接移动ScrollView 里Scrollview的 几行（列）
    public void MoveByIndex(int index, float pos = 0)
    {
        // Jumps the view so the row (or column) of index starts the clip, clamped to the scroll
        // range, then reindexes the pool there. It returns early when itemCount is at most maxRow
        // (vertical) or maxCol (horizontal).
        InitPosition();
        if (Arrangement == EArrangement.Vertical)
        {
            if (itemCount <= maxRow)
            {
                return;
            }

            float moveValue = 0;
            // Rows rounded up: 10 items in 3 columns need 4.
            int needrow = itemCount / maxCol + ((itemCount % maxCol) == 0 ? 0 : 1);
            if (pos != 0)
            {
                // A non-zero pos is taken as a target local y; the move is its difference from the
                // current y, clamped to [0, content height minus clip height].
                pos -= mTrans.localPosition.y;
                moveValue = Mathf.Clamp(pos, 0, Mathf.Max(0, ScaledCellHeight * needrow - panel.baseClipRegion.w));
            }
            else
            {

                // This is the item's own row. With 3 columns, index 4 gives row 1.
                int thisrow = index / maxCol;
                // Target offset from mFirstPosition, clamped: 100-high rows, 4 rows and a 250 clip
                // allow at most 150, so row 2 (200) gives 150. Adding first minus current y turns
                // it into a relative move.
                moveValue = Mathf.Clamp(ScaledCellHeight * (thisrow), 0, Mathf.Max(0, ScaledCellHeight * needrow - panel.baseClipRegion.w)) + mFirstPosition.y - mTrans.localPosition.y;

            }

            // The base MoveRelative is called, not the override, so UpdateCurrentPosition does not
            // run; the pool is reindexed below instead.
            base.MoveRelative(new Vector3(0, moveValue, 0));
        }
        else
        {
            if (itemCount <= maxCol)
            {
                return;
            }

            float moveValue = 0;
            int needcol = itemCount / maxRow + ((itemCount % maxRow) == 0 ? 0 : 1);
            if (pos != 0)
            {
                pos -= mTrans.localPosition.x;
                // Horizontal offsets are negative because content moves left; the range is [min(0,
                // clip width minus content width), 0].
                moveValue = Mathf.Clamp(pos, Mathf.Min(0, -ScaledCellWidth * needcol + panel.baseClipRegion.z), 0);
            }
            else
            {

                int thisrow = index / maxRow;
                moveValue = Mathf.Clamp(ScaledCellWidth * (-thisrow), Mathf.Min(0, -ScaledCellWidth * needcol + panel.baseClipRegion.z), 0) + mFirstPosition.x - mTrans.localPosition.x;

            }

            base.MoveRelative(new Vector3(moveValue, 0, 0));
        }


        // Near the end the pool is filled backwards from the last index so no slot passes
        // itemCount - 1; otherwise it starts at index itself.
        if (index > itemCount - mList.Count)
        {
            SetIndexTailtoHead(itemCount - 1);
        }
        else
        {
            SetIndexHeadtoTail(index);
        }

        UpdatePosition();
        // Stores the new offset so the next UpdateCurrentPosition measures direction from here.
        mPrevPosition = mFirstPosition - mTrans.localPosition;
        LateChangedIndexToListItems();

    }

    /// <summary>
    /// Places the two bound templates at the first and last cell for count items, recomputes the
    /// bounds and moves the panel straight into them.
    /// </summary>
    void SetTemplate(int count)
    {

        if (mFirstTemplate == null)
        {
            GameObject go = NGUITools.AddChild(gameObject, TemplatePrefab);

            if (CellLocalScale != Vector3.one)
            {
                go.transform.localScale = CellLocalScale;
            }
            go.SetActive(false);
            mFirstTemplate = go.transform;
            mFirstTemplate.name = "first rect";
        }
        if (mLastTemplate == null)
        {
            GameObject go = NGUITools.AddChild(gameObject, TemplatePrefab);

            if (CellLocalScale != Vector3.one)
            {
                go.transform.localScale = CellLocalScale;
            }
            go.SetActive(false);
            mLastTemplate = go.transform;
            mLastTemplate.name = "last rect";
        }

        // Fetched here when not yet set, because the positions below need both.
        if (null == panel)
        {
            mPanel = GetComponent<UIPanel>();
        }

        if (null == mTrans)
        {
            mTrans = this.transform;
        }

        // set template position
        float baseLeft = panel.baseClipRegion.x - (panel.baseClipRegion.z - ScaledCellWidth) * 0.5f;
        // Centre of the top-left cell: left clip edge plus half a cell, and top clip edge minus
        // half a cell, raised by half the vertical clip softness.
        float baseTop = panel.baseClipRegion.y + (panel.baseClipRegion.w - ScaledCellHeight + panel.clipSoftness.y) * 0.5f;
        if (Arrangement == EArrangement.Vertical)
        {
            baseTop -= borderpadding;
            mFirstTemplate.localPosition = new Vector3(baseLeft, baseTop, 0);
            // Last template sits in column LineCount - 1 and row (count - 1) / LineCount, e.g. 10
            // items over 3 columns give row 3; integer division counts a partial row as whole.
            mLastTemplate.localPosition = new Vector3(baseLeft + ((LineCount - 1) * ScaledCellWidth), baseTop - ScaledCellHeight * (Mathf.Max(0, (count - 1)) / LineCount) + borderpadding*2, 0);
        }
        else
        {
            baseLeft -= borderpadding;
            mFirstTemplate.localPosition = new Vector3(baseLeft, baseTop, 0);
            // Same as vertical with axes swapped: column (count - 1) / LineCount and row LineCount
            // - 1.
            mLastTemplate.localPosition = new Vector3(baseLeft + ((ScaledCellWidth) * (Mathf.Max(0, (count - 1)) / LineCount) + borderpadding * 2), baseTop - ((LineCount - 1) * ScaledCellHeight),0);
        }



        // calculate bound
        mCalculatedBounds = true;
        // Bounds are set directly here so the getter's cache matches the new count.
        mBounds = CalculateRelativeWidgetBounds2(mTrans, mFirstTemplate, mLastTemplate);

        // Snaps the content back inside the new bounds without a spring, e.g. when the count
        // shrinks below the scrolled position.
        Vector3 constraint = panel.CalculateConstrainOffset(bounds.min, bounds.max);
        SpringPanel.MoveImmediate(panel.gameObject, mTrans.localPosition+ constraint);
    }

    public override void OnFinishedLateUpate()
    {
        UpdateShowState();
    }

    //通过 滚动条滚动到底不能再滚后 才触发的事件，所以没有加roundPanel
    public override void OnUpdateBySpringPanel()
    {
        // Keeps the pool in step while a spring animation moves the content.
        UpdateCurrentPosition();
    }
    /// <summary>
    /// Reindexes the pool for the current offset, looping until the head or tail index stops
    /// changing, and reports a reached end through mCallback2.
    /// </summary>
    public void UpdateCurrentPosition()
    {
        Vector3 dest = mFirstPosition - mTrans.localPosition;

        if (Arrangement == EArrangement.Vertical) {
            {
                // dest.y growing means the content moved back toward the first item, so the head
                // is recomputed; otherwise the tail is.
                bool movedown = dest.y > mPrevPosition.y;
                int reuseCol = maxCol;
                // Items in a full clip: visible rows rounded up times columns, e.g. 400 / 100 and
                // 3 columns give 12.
                int showColCount = Mathf.CeilToInt(panel.baseClipRegion.w / (ScaledCellHeight)) * reuseCol;

                while (true)
                {
                    if (movedown)
                    {
                        // With 3 columns and an offset of 250 over 100-high rows, the head is row
                        // 2, index 6.
                        int nextHead = ((int)(-dest.y / (ScaledCellHeight))) * reuseCol;
                        nextHead = Mathf.Clamp(nextHead, 0, Mathf.Max(0, ItemCount - reuseCol));
                        // Shifts only when the head changes and the pool still fits before
                        // itemCount; after the shift Head matches, so the next pass breaks.
                        if (Head != null && Head.Index != nextHead && nextHead <= ItemCount - mList.Count)
                        {
                            SetIndexHeadtoTail(nextHead);
                            UpdatePosition();
                            LateChangedIndexToListItems();
                        }
                        else
                        {
                            // Fires on each such call while resting at the top, not just once.
                            if (nextHead == 0)
                            {
                                if (mCallback2 != null)
                                {
                                    mCallback2(false);
                                }
                            }
                            break;
                        }
                    }
                    else
                    {
                        // Last visible index: rows scrolled rounded up times columns, minus 1,
                        // plus the visible count. With offset 250, 3 columns and 12 visible,
                        // ceil(2.5) = 3 gives 3·3 - 1 + 12 = 20, and 15 items then hold 6..20.
                        int nextTail = (Mathf.CeilToInt((-dest.y / (ScaledCellHeight))) * reuseCol) - 1 + showColCount;
                        nextTail = Mathf.Clamp(nextTail, 0, Mathf.Max(0, ItemCount - 1));

                        if (Tail != null && Tail.Index != nextTail && nextTail >= mList.Count)
                        {
                            SetIndexTailtoHead(nextTail);
                            UpdatePosition();
                            LateChangedIndexToListItems();
                        }
                        else
                        {
                            if (nextTail == ItemCount - 1)
                            {
                                if (mCallback2 != null)
                                {
                                    mCallback2(true);
                                }
                            }
                            break;
                        }
                    }
                }


            }

        }else
        {
            {
                // dest.x growing means content moved back toward the first column; the rest
                // mirrors the vertical case with rows per column.
                bool moveleft = dest.x > mPrevPosition.x;
                int reuseRow = maxRow;
                int showRowCount = Mathf.CeilToInt(panel.baseClipRegion.z / (ScaledCellWidth)) * reuseRow;

                while (true)
                {
                    if (moveleft)
                    {
                        int nextHead = ((int)(dest.x / (ScaledCellWidth))) * reuseRow;
                        nextHead = Mathf.Clamp(nextHead, 0, ItemCount - mList.Count);
                        if (Head != null && Head.Index != nextHead && nextHead <= ItemCount - mList.Count)
                        {
                            SetIndexHeadtoTail(nextHead);
                            UpdatePosition();
                            LateChangedIndexToListItems();
                        }
                        else
                        {
                            if (nextHead == 0)
                            {
                                if (mCallback2 != null)
                                {
                                    mCallback2(false);
                                }
                            }
                            break;
                        }
                    }
                    else
                    {
                        int nextTail = (Mathf.CeilToInt((dest.x / (ScaledCellWidth))) * reuseRow) - 1 + showRowCount;
                        nextTail = Mathf.Clamp(nextTail, 0, ItemCount - 1);

                        if (Tail != null && Tail.Index != nextTail && nextTail >= mList.Count - 1)
                        {
                            SetIndexTailtoHead(nextTail);
                            UpdatePosition();
                            LateChangedIndexToListItems();
                        }
                        else
                        {
                            if (ItemCount - 1 == nextTail)
                            {
                                if (mCallback2 != null)
                                {
                                    mCallback2(true);
                                }
                            }
                            break;
                        }
                    }
                }


            }

        }



       

        // Saved after the loops so the next call compares direction against this offset.
        mPrevPosition = dest;
        
      
    }
    /// <summary>
    /// Scratch lists shared by SetIndexHeadtoTail, SetIndexTailtoHead and RefreshChangedIndex,
    /// which empties them after each use.
    /// </summary>
    List<int> oldIdxs = new List<int>();
    List<int> newIdxs = new List<int>();
	/// <summary>
	/// Moves the pool onto headIndex..headIndex + n - 1. oldIdxs ends with the indices leaving and
	/// newIdxs with those entering, and only leaving items are reassigned and redrawn; e.g. pool
	/// 0..14 with head 6 moves items 0..5 onto 15..20.
	/// </summary>
	public void SetIndexHeadtoTail(int headIndex)
	{
        int newIdx = -1;
        for (int i = 0; i < mList.Count; ++i)
        {
            oldIdxs.Add(mList[i].Index);
        }
        
		for (int i = 0; i < mList.Count; ++i)
		{
			newIdx = i + headIndex;
            if (!oldIdxs.Contains(newIdx))
            {
                newIdxs.Add(newIdx);
            }
            else
            {
                oldIdxs.Remove(newIdx);
            }
		}

        RefreshChangedIndex();
        SortListItem();

	}
    //只要跟SortListItem函数配合用就没问题
	public int HeadIndex { get { return mHeadIndex; } set { mHeadIndex = value; } }

    //改这个方法时，只要保证SortListItem函数正确就可以
	public void SetIndexTailtoHead(int tailIndex)
	{
        // Mirrors SetIndexHeadtoTail but targets tailIndex - n + 1..tailIndex, collecting entering
        // indices from the tail downward.
        int newIdx = -1;
        for (int i = 0; i < mList.Count; ++i)
        {
            oldIdxs.Add(mList[i].Index);
        }
        
		for (int i = 0; i < mList.Count; ++i)
		{
			newIdx = tailIndex - i;
            if (!oldIdxs.Contains(newIdx))
            {
                newIdxs.Add(newIdx);
            }
            else
            {
                oldIdxs.Remove(newIdx);
            }
		}
		RefreshChangedIndex();
        SortListItem();
	}
	

	
	/// <summary>
	/// Places each pooled item from its index alone, so it must follow every reindex. E.g. vertical
	/// with 3 columns, index 7 is row 2, column 1 at (posX + w, posY - 2h). Objects are renamed
	/// after their index.
	/// </summary>
	void UpdatePosition()
	{

        float posX = panel.baseClipRegion.x - (panel.baseClipRegion.z - ScaledCellWidth) * 0.5f;
        float posY = panel.baseClipRegion.y + (panel.baseClipRegion.w - ScaledCellHeight + panel.clipSoftness.y) * 0.5f;
        if (Arrangement == EArrangement.Vertical)
        {
            int reuseCol = maxCol;
            for (int i = 0; i < mList.Count; ++i)
            {
                Transform t = mList[i].Target.transform;
                Vector3 pos = Vector3.zero;
                int rowIndex = mList[i].Index / reuseCol;
                int colIndex = (mList[i].Index - reuseCol * rowIndex);

                pos.x += posX + colIndex * (ScaledCellWidth);
                pos.y -= (-posY + (rowIndex * ScaledCellHeight));
                t.localPosition = pos;
                t.name = string.Format("item index:{0}", mList[i].Index);
            }
        }
        else
        {
            int reuseRow = maxRow;
            for (int i = 0; i < mList.Count; ++i)
            {
                Transform t = mList[i].Target.transform;
                Vector3 pos = Vector3.zero;
                // Horizontal fills down a column first: index / rows is the column and the
                // remainder the row.
                int colIndex = mList[i].Index / reuseRow;
                int rowIndex = (mList[i].Index- reuseRow*colIndex);

                pos.x += posX + colIndex * (ScaledCellWidth);
                pos.y -= (-posY + rowIndex * ScaledCellHeight);
                t.localPosition = pos;
                t.name = string.Format("item index:{0}", mList[i].Index);
            }
        }
	}
	
	/// <summary>
	/// Takes one item out of the data, shrinks ItemCount and reindexes the pool as one contiguous
	/// run; every pooled item is redrawn.
	/// </summary>
	public void RemoveItem(UIListItem item)
	{
        if (item == null)
        {
            return;
        }

	    var lastTail = Tail;
		mList.Remove(item);
        // Decrementing reruns SetTemplate, so the bounds shrink before the pool is checked.
        ItemCount--;

		// If the smaller list still needs this many clones, the removed item's object is reused at
		// the end instead of destroyed.
		bool needKeep = mList.Count < GetMakeCount();
        if (needKeep)
        {
            mList.Add(item);
        }
        else
        {
            GameObject.DestroyImmediate(item.Target);
        }
        
        // An empty pool has nothing left to reindex.
        if (Head == null)
        {
            return;
        }

		// The run starts at the earlier of the old head and the removed index, pulled back so it
		// ends at the last item; e.g. head 6, 15 pooled and 20 items left gives 5.
		int newhead = Mathf.Min(Head.Index, item.Index);
		if (newhead + mList.Count >= itemCount)
		{
			newhead = itemCount - mList.Count;
		}
		for (int i=0; i<mList.Count; ++i)
		{
			UIListItem tempItem = mList[i];
			tempItem.Index = i + newhead;
			mCallback(tempItem, tempItem.Index);
		}
		
		if (needKeep)
		{
            // When the end of the list was on screen, springs the content back inside the smaller
            // bounds and reindexes again once it settles.
            if (item == lastTail || Tail.Index>=ItemCount-1)
            {
                Vector3 constraint = panel.CalculateConstrainOffset(bounds.min, bounds.max);
                SpringPanel.Begin(panel.gameObject, mTrans.localPosition + constraint, 13f).onFinished = UpdateCurrentPosition;
            }
		}
        
        UpdatePosition();
        LateChangedIndexToListItems();
	}

    public void RemoveAll()
    {
        init = false;
		UIListItem item = null;
		for (int i = 0; i < mList.Count; ++i)
		{
		    item = mList[i];
			GameObject.DestroyImmediate(item.Target);
		}
		
		mList.Clear();
		mHeadIndex = 0;
    }

    public void AddItem(int idx)
    {
    }

	/// <summary>
	/// Box in root's local space around every UIWidget under the two templates, or around their
	/// BoxCollider2D shapes when a template has no widgets. Returns zero bounds if either template
	/// is missing or has neither.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds2(Transform root, Transform firstTemplate, Transform lastTemplate)
	{
		if (firstTemplate == null || lastTemplate == null)
		{
			return new Bounds(Vector3.zero, Vector3.zero);
		}
		// true includes inactive children, needed because SetTemplate deactivates the templates.
		UIWidget[] widgets = firstTemplate.GetComponentsInChildren<UIWidget>(true);
		UIWidget[] widgets2 = lastTemplate.GetComponentsInChildren<UIWidget>(true);

		BoxCollider2D[] colliders = null;
		BoxCollider2D[] colliders2 = null;
		if (widgets.Length == 0)
		{
			colliders = firstTemplate.GetComponentsInChildren<BoxCollider2D>(true);
			if (colliders.Length == 0)
			{
				return new Bounds(Vector3.zero, Vector3.zero);
			}
		}
		if (widgets2.Length == 0)
		{
			colliders2 = lastTemplate.GetComponentsInChildren<BoxCollider2D>(true);
			if (colliders2.Length == 0)
			{
				return new Bounds(Vector3.zero, Vector3.zero);
			}
		}

		// Starts inverted so the first point sets both min and max.
		Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		Matrix4x4 toLocal = root.worldToLocalMatrix;

		int widgetsLength = widgets.Length;
		for (int i = 0; i < widgetsLength; ++i)
		{
			UIWidget w = widgets[i];
			Vector3[] corners = w.worldCorners;
			for (int j = 0; j < 4; ++j)
			{
				Vector3 v = toLocal.MultiplyPoint3x4(corners[j]);
				max = Vector3.Max(v, max);
				min = Vector3.Min(v, min);
			}
		}

		if (colliders != null)
		{
			for (int i = 0; i < colliders.Length; ++i)
			{
				// Collider corners are taken as center ± half size in the template's space, then
				// brought into root's space.
				Vector3 maxB = firstTemplate.transform.TransformPoint(colliders[i].center + colliders[i].size * 0.5f);
				Vector3 minB = firstTemplate.transform.TransformPoint(colliders[i].center - colliders[i].size * 0.5f);
				Vector3 v = toLocal.MultiplyPoint3x4(maxB);
				max = Vector3.Max(v, max);
				min = Vector3.Min(v, min);
				v = toLocal.MultiplyPoint3x4(minB);
				max = Vector3.Max(v, max);
				min = Vector3.Min(v, min);
			}
		}

		int widgetsLength2 = widgets2.Length;
		for (int i = 0; i < widgetsLength2; ++i)
		{
			UIWidget w = widgets2[i];
			Vector3[] corners = w.worldCorners;
			for (int j = 0; j < 4; ++j)
			{
				Vector3 v = toLocal.MultiplyPoint3x4(corners[j]);
				max = Vector3.Max(v, max);
				min = Vector3.Min(v, min);
			}
		}
		
		if (colliders2 != null)
		{
			for (int i = 0; i < colliders2.Length; ++i)
			{
				Vector3 maxB = lastTemplate.transform.TransformPoint(colliders2[i].center + colliders2[i].size * 0.5f);
				Vector3 minB = lastTemplate.transform.TransformPoint(colliders2[i].center - colliders2[i].size * 0.5f);
				Vector3 v = toLocal.MultiplyPoint3x4(maxB);
				max = Vector3.Max(v, max);
				min = Vector3.Min(v, min);
				v = toLocal.MultiplyPoint3x4(minB);
				max = Vector3.Max(v, max);
				min = Vector3.Min(v, min);
			}
		}

        // Built from the extremes only, so the result spans both templates and the gap between
        // them.
        Bounds b = new Bounds(min, Vector3.zero);
		b.Encapsulate(max);
		return b;
	}

	private void SortListItem()
	{
        // Keeps Head and Tail meaningful; HeadIndex ends equal to mList[0].Index, or 9999999 for
        // an empty pool.
        mList.Sort((UIListItem lhs, UIListItem rhs) =>
        {
            return lhs.Index.CompareTo(rhs.Index);
        });
        int headIdx = 9999999;
        foreach (var item in mList)
        {
            if (headIdx > item.Index)
            {
                headIdx = item.Index;
            }
        }
        HeadIndex = headIdx;
	}
	
	
	public UIListItem GetItem(int idx)
	{
		// Linear search of the pool; returns the first item showing idx, or null when that index
		// is not pooled.
		for (int i = 0; i < mList.Count; ++i)
		{
			if (mList[i].Index == idx)
			{
				return mList[i];
			}
		}
		return null;
	}
	
	void RefreshChangedIndex()
	{
        // Pairs leaving and entering indices by position. With distinct pool indices both lists
        // have the same length; otherwise the surplus is dropped, and items whose old index is not
        // found are skipped.
        int min = Mathf.Min(oldIdxs.Count, newIdxs.Count);
        for (int i = 0; i < min; ++i)
        {
            int newIndex = newIdxs[i];
            UIListItem item = GetItem(oldIdxs[i]);
            if (item == null)
            {
                continue;
            }
            item.SetIndex(newIndex);
            if (mCallback != null)
            {
                mCallback(item, newIndex);
            }
        }
        // Clearing here lets the next reindex start from empty lists.
        oldIdxs.Clear();
        newIdxs.Clear();
	}

    public bool EnableScroll(int count)
    {
        // True when count reaches the rows (vertical) or columns (horizontal) the clip shows, e.g.
        // 4 visible rows and count 5 gives true.
        if (Arrangement == EArrangement.Vertical)
        {
            return maxRow <= count;
        }
        else
        {
            return maxCol <= count;
        }
    }

	void LateChangedIndexToListItems()
	{
		// Notifies each item once indices and positions are final for this change.
		for (int i = 0; i < mList.Count; ++i)
		{
			mList[i].OnLateChangedIndexToListItems();
		}
	}
    void UpdateShowState()
    {
        // Computes the visible head and tail with the same formulas as UpdateCurrentPosition and
        // passes them to each item.
        if (!IsUpdateShowState) { return; }
        Vector3 dest = mFirstPosition - mTrans.localPosition;
        if (Arrangement == EArrangement.Vertical)
        {
            int reuseCol = maxCol;
            int showColCount = Mathf.CeilToInt(panel.baseClipRegion.w / (ScaledCellHeight)) * reuseCol;

            int crrHead = ((int)(-dest.y / (ScaledCellHeight))) * reuseCol;
            crrHead = Mathf.Clamp(crrHead, 0, Mathf.Max(0, ItemCount - reuseCol));
            int crrTail = (Mathf.CeilToInt((-dest.y / (ScaledCellHeight))) * reuseCol) - 1 +
                          showColCount;
            crrTail = Mathf.Clamp(crrTail, 0, Mathf.Max(0, ItemCount - 1));
            UpdateShowState(crrHead, crrTail);
        }
        else
        {
            int reuseRow = maxRow;
            int showRowCount = Mathf.CeilToInt(panel.baseClipRegion.z / (ScaledCellWidth)) * reuseRow;
            int crrHead = ((int)(dest.x / (ScaledCellWidth))) * reuseRow;
            crrHead = Mathf.Clamp(crrHead, 0, ItemCount - reuseRow);
            int crrTail = (Mathf.CeilToInt((dest.x / (ScaledCellWidth))) * reuseRow) - 1 + showRowCount;
            crrTail = Mathf.Clamp(crrTail, 0, ItemCount - 1);
            UpdateShowState(crrHead, crrTail);
        }
    }

    void UpdateShowState(int showen_HeadIndex, int showen_TailIndex)
    {
        for (int i = 0; i < mList.Count; i++)
        {
            if (mList[i] != null)
            {
                mList[i].OnUpdateShowState(showen_HeadIndex, showen_TailIndex);
            }
        }
    }
}
