/*
 * Keeps a virtualised list of rectangles of varying height and holds live GameObjects only for
 * items inside the panel's clip region. Init, InsertCell, PushBack and PopFrontPushBack build
 * cellDataList, with one rectangle per item sized from its prefab. Scroll calls end in
 * OnUpdatePosition, which computes the visible [head, tail) range and swaps cells in and out.
 * Cells come from per-prefab stacks in cellPool and return there through RecycleCell. Two hidden
 * template cells on the first and last items give the bounds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMultiPrefabReuseScrollView : UIScrollView {
	/// <summary>
	/// Called with a newly spawned cell and its item index so the caller can fill in its content.
	/// </summary>
	public delegate void RefreshCellDelegate(UIMultiPrefabReuseCell cell, int index);
	/// <summary>
	/// Maps an item index to an entry of prefabs; it is queried when an item's data entry is
	/// created.
	/// </summary>
	public delegate int GetPrefabIndexDelegate(int index);
	
	public enum Arrangement
	{
		Vertical,
		Horizontal,
	}
	
	[System.Serializable]
	public class PrefabInfo {
		public GameObject obj;
		public Vector2 size;
	}

	public Arrangement arrangement;
	public PrefabInfo[] prefabs;
	
	/// <summary>
	/// Visible range [preHead, preTail) from the last update; OnUpdatePosition rebuilds cells only
	/// when the new range differs.
	/// </summary>
	int preHead;
	int preTail;
	
	RefreshCellDelegate refreshCellDelegate;
	GetPrefabIndexDelegate getPrefabIndexDelegate;
	
	/// <summary>
	/// Inactive cells keyed by prefab index; SpawnCell creates a stack the first time it meets a
	/// prefab index.
	/// </summary>
	Dictionary<int, Stack<UIMultiPrefabReuseCell>> cellPool = new Dictionary<int, Stack<UIMultiPrefabReuseCell>>();
	List<UIMultiPrefabReuseCell> cellList = new List<UIMultiPrefabReuseCell>(); // usage cell list.
	List<UIMultiPrefabReuseCellData> cellDataList = new List<UIMultiPrefabReuseCellData>(); // total cell (datas) list.
	
	int itemCount;
	
	/// <summary>
	/// Hidden cells on the first and last items, so the bounds span the whole list rather than only
	/// the live cells.
	/// </summary>
	UIMultiPrefabReuseCell firstRect;
	UIMultiPrefabReuseCell lastRect;

	public override Bounds bounds {
		get {
			// With no templates the bounds are empty at the origin.
			if (!mCalculatedBounds) {
				if (firstRect != null && lastRect != null)
					mBounds = UIReuseScrollView.CalculateRelativeWidgetBounds2(this.mTrans, firstRect.transform, lastRect.transform);
				else
					mBounds = new Bounds(Vector3.zero, Vector3.zero);
				mCalculatedBounds = true;
			}
			return mBounds;
		}
	}
	
	public int ItemCount { get { return itemCount; } }
	
	/// <summary>
	/// After the base move, the visible range is recomputed so the live cells follow the new clip
	/// position.
	/// </summary>
	public override void MoveRelative(Vector3 relative) {
		base.MoveRelative (relative);
		
		OnUpdatePosition();
	}
	
	public override void SetDragAmount(float x, float y, bool updateScrollbars) {
		base.SetDragAmount (x, y, updateScrollbars);
		
		OnUpdatePosition();
	}
	
	/// <summary>
	/// Takes a cell from its prefab's pool, instantiating one under this transform if the stack is
	/// empty. A new cell is pushed and then popped, so both paths share the activation and
	/// SetCellIndex steps. The caller puts the result in cellList or keeps it as a template.
	/// </summary>
	public UIMultiPrefabReuseCell SpawnCell(int index) {
		if (cellDataList.Invalid(index)) {
			return null;
		}

		var data = cellDataList[index];
		int prefabIndex = data.prefabIndex;
		Stack<UIMultiPrefabReuseCell> pool = null;
		if (!cellPool.ContainsKey(prefabIndex)) {
			pool = new Stack<UIMultiPrefabReuseCell>();
			cellPool.Add(prefabIndex, pool);
		} else {
			pool = cellPool[prefabIndex];
		}

		UIMultiPrefabReuseCell cell = null;
		if (pool.Count <= 0) {		
			GameObject obj = Instantiate(prefabs[prefabIndex].obj, Vector3.zero, Quaternion.identity) as GameObject;
			obj.transform.parent = transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			obj.transform.localRotation = Quaternion.identity;
			
			
			cell = obj.GetComponent<UIMultiPrefabReuseCell>();
			if (cell == null) {
				cell = obj.AddComponent<UIMultiPrefabReuseCell>();
			}
			
			// Gives the cell drag forwarding so that dragging on it scrolls this view.
			if (obj.GetComponent<UIDragScrollView>() == null) {
				obj.AddComponent<UIDragScrollView>();
			}

			cell.prefabIndex = prefabIndex;
			
			pool.Push(cell);
		}
		cell = pool.Pop();
		cell.gameObject.SetActive(true);	
		SetCellIndex(cell, index);

		return cell;
	}
	
	/// <summary>
	/// Binds a live cell to the entry at index; its name and position follow the entry.
	/// </summary>
	void SetCellIndex(UIMultiPrefabReuseCell cell, int index) {
		cell.index = index;
		cell.name = string.Format("index : {0}", index);
		cell.transform.localPosition = cellDataList[index].center;
	}
	
	public void RecycleCell(UIMultiPrefabReuseCell cell) {
		if (cell == null) {
			return;
		}

		// Cells whose prefab index has no pool are left as they are.
		if (cellPool.ContainsKey(cell.prefabIndex)) {
			Stack<UIMultiPrefabReuseCell> pool = cellPool[cell.prefabIndex];
			cell.gameObject.SetActive(false);
			cell.name = "recycle";
			pool.Push(cell);
		}
	}
	
	/// <summary>
	/// An unknown prefab index yields zero size, which gives a zero-height rectangle.
	/// </summary>
	Vector2 GetPrefabSize(int prefabIndex) {
		if (prefabs.Invalid(prefabIndex)) {
			return Vector2.zero;
		}
		return prefabs[prefabIndex].size;
	}
	
	public int GetPrefabIndex(int index) {
		// Without a delegate, every item uses prefabs[0].
		if (getPrefabIndexDelegate == null) {
			return 0;
		}
		return getPrefabIndexDelegate(index);
	}
	
	UIMultiPrefabReuseCell FindCell(int index) {
		// Linear search of the live cells; returns null if the item has no live cell.
		return cellList.Find(d =>d.index == index);
	}
	
	void RefreshCell(UIMultiPrefabReuseCell cell) {
		if (refreshCellDelegate != null) {
			refreshCellDelegate(cell, cell.index);
		}
	}
	
	#region cell data
	void UpdateCellPosition(int from, int to) {
		for (int i = from; i < to; ++i) {
			UpdateCellPosition(i);
		}
	}

	void UpdateCellPosition() {
		UpdateCellPosition(0, cellDataList.Count);
	}

	/// <summary>
	/// Each rectangle stacks below its predecessor, so entry index-1 must already be placed. x puts
	/// the cell's left edge on the clip's left edge. Example: clip y=0, height 400, softness 0 and
	/// a first prefab 100 high give center y=150, spanning 100..200; a next item 50 high gets
	/// center 100-25=75.
	/// </summary>
	void UpdateCellPosition(int index) {
		Vector2 prefabSize = GetPrefabSize(cellDataList[index].prefabIndex);
		
		Vector2 position = Vector2.zero;
		if (arrangement == Arrangement.Vertical) {
			position.x = mPanel.baseClipRegion.x - (mPanel.baseClipRegion.z - prefabSize.x) * 0.5f;
			if (index == 0) {
				position.y = mPanel.baseClipRegion.y + (mPanel.baseClipRegion.w - prefabSize.y + panel.clipSoftness.y) * 0.5f;
			} else {
				position.y = cellDataList[index - 1].min.y - prefabSize.y * 0.5f;
			}
		}
		cellDataList[index].SetCenterSize(position, prefabSize);
	}
	#endregion
	
	/// <summary>
	/// Recycles the live cells, rebuilds the entries in index order because each one's position
	/// needs the one before it, respawns the templates and resets the panel position.
	/// </summary>
	public void Init(RefreshCellDelegate refreshCellDelegate, GetPrefabIndexDelegate getPrefabIndexDelegate, int itemCount) {
		this.refreshCellDelegate = refreshCellDelegate;
		this.getPrefabIndexDelegate = getPrefabIndexDelegate;
		this.itemCount = itemCount;
		
		// A zeroed range makes the next OnUpdatePosition rebuild unless the new range is also
		// [0,0).
		preHead = 0;
		preTail = 0;
		
		// clear
		while (cellList.Count > 0) {
			var cell = cellList[0];
			RecycleCell(cell);
			cellList.Remove(cell);
		}		
		cellDataList.Clear();

		for (int i = 0; i < itemCount; ++i) {
			UIMultiPrefabReuseCellData cellData = new UIMultiPrefabReuseCellData();
			cellData.prefabIndex = GetPrefabIndex(i);
			cellDataList.Add(cellData);
			
			UpdateCellPosition(i);
		}
		SetTemplate(itemCount);
		
		ResetPosition(true);
	}
	
	/// <summary>
	/// Recycles live cells outside [head, tail) and spawns missing ones inside it. Only newly
	/// spawned cells get the refresh delegate; cells that stay visible are not refreshed.
	/// </summary>
	void OnUpdatePosition() {
		int head = 0;
		int tail = 0;
		GetHeadTail(ref head, ref tail);
		
		if (head != preHead || tail != preTail) {
			// remove old
			for (int i = cellList.Count - 1; i >= 0; --i) {
				var cell = cellList[i];
				int index = cell.index;

				if (head > index || index >= tail) {
					RecycleCell(cell);
					cellList.Remove(cell);
				}
			}
			
			for (int i = head; i < tail; ++i) {
				var cell = FindCell(i);
				if (cell == null) {
					cell = SpawnCell(i);
					RefreshCell(cell);
					cellList.Add(cell);
				}
			}
						
			preHead = head;
			preTail = tail;
		}
	}
	
	void GetHeadTail(ref int head, ref int tail) {
		// For an empty list head and tail are left untouched, so the caller's zeros give an empty
		// range; only the vertical arrangement assigns them.
		int count = cellDataList.Count;
		if (count == 0) {
			return;
		}

		var clip = mPanel.finalClipRegion;
		var clipPosition = new Vector2(clip.x, clip.y);
		var clipSize = new Vector2(clip.z, clip.w);
		
		var clipMin = clipPosition - clipSize * 0.5f;
		var clipMax = clipPosition + clipSize * 0.5f;
		
		if (arrangement == Arrangement.Vertical) {
			// special case
			// adjust top and bottom while clip is out of dataList range
			if (clipMax.y > cellDataList[0].max.y) {
				float t = clipMax.y - cellDataList[0].max.y;
				clipMax.y -= t;
				clipMin.y -= t;
			} else if (clipMin.y < cellDataList[count - 1].min.y) {
				float t = cellDataList[count - 1].min.y - clipMin.y;
				clipMax.y += t;
				clipMin.y += t;
			}
			
			// head is the first item whose bottom lies below the clip top; y falls as the index
			// rises.
			for (int i = 0; i<count; ++i) {
				if (clipMax.y >= cellDataList[i].min.y) {
					head = i;
					break;
				}
			}
			
			tail = head;
			// tail is one past the last item whose top reaches the clip bottom; if none does, tail
			// equals head and the range is empty.
			for (int j = count - 1; j >= head; --j) {
				if (clipMin.y <= cellDataList[j].max.y) {
					tail = j + 1;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Templates are recycled and respawned because the first and last items can change. They are
	/// spawned like normal cells, then hidden and renamed. The panel then jumps by the constrain
	/// offset so the view stays inside the new bounds.
	/// </summary>
	void SetTemplate(int count) {
		if (count == 0) {
			return;
		}
		
		if (firstRect != null) {
			RecycleCell(firstRect);
			firstRect = null;
		}
		if (lastRect != null) {
			RecycleCell(lastRect);
			lastRect = null;
		}
		
		if (firstRect == null) {
			firstRect = SpawnCell(0);
			firstRect.gameObject.SetActive(false);
			firstRect.name = "first rect";
		}
		if (lastRect == null) {
			lastRect = SpawnCell(count - 1);
			lastRect.gameObject.SetActive(false);
			lastRect.name = "last rect";
		}

		// to rebuild bounds
		mCalculatedBounds = true;
		mBounds = UIReuseScrollView.CalculateRelativeWidgetBounds2(this.mTrans, firstRect.transform, lastRect.transform);
		
		var constraint = panel.CalculateConstrainOffset(bounds.min, bounds.max);
		SpringPanel.MoveImmediate(panel.gameObject, mTrans.localPosition + constraint);
	}	
	
	/// <summary>
	/// Positions are recomputed from index onward and itemCount grows by one. The bounds templates
	/// are not updated here.
	/// </summary>
	public void InsertCell(int prefabIndex, int index) {
		
		UIMultiPrefabReuseCellData cellData = new UIMultiPrefabReuseCellData();
		cellData.prefabIndex = prefabIndex;
		cellDataList.Insert(index, cellData);
		itemCount++;
		
		UpdateCellPosition(index, cellDataList.Count);
		
		// Live cells at or after the inserted entry move down by one index.
		for (int k = 0; k < cellList.Count; ++k) {
			var liveCell = cellList[k];
			if (liveCell.index >= index) {
				SetCellIndex(liveCell, liveCell.index + 1);
			}
		}
		
		// Forces the visible range to be rebuilt so the inserted entry gets a cell.
		preTail = -1;
		
		OnUpdatePosition();
	}
	
	/// <summary>
	/// Appends an item with the delegate's prefab choice, rebuilds the templates and shifts the
	/// content up by the new item's height.
	/// </summary>
	public void PushBack() {
		UIMultiPrefabReuseCellData cellData = new UIMultiPrefabReuseCellData();		
		cellDataList.Add(cellData);
		
		int i = itemCount;
		itemCount++;
		cellData.prefabIndex = GetPrefabIndex(i);
		
		UpdateCellPosition(i);
		
		SetTemplate(itemCount);
		
		if (arrangement == Arrangement.Vertical) {
			Vector2 prefabSize = GetPrefabSize(cellData.prefabIndex);
			Vector3 offset = new Vector3(0, prefabSize.y, 0.0f);	
			// base.MoveRelative skips this class's OnUpdatePosition, so the range update runs
			// once, below.
			base.MoveRelative(offset);		
		}
		
		OnUpdatePosition();
	}
	
	/// <summary>
	/// Drops the first item and appends a new one, so itemCount is unchanged overall. Every entry
	/// is repositioned because each position depends on the one before it.
	/// </summary>
	public void PopFrontPushBack() {
		int oldindex = 0;
		UIMultiPrefabReuseCellData cellData = cellDataList[oldindex];
		UIMultiPrefabReuseCell cell = FindCell(oldindex);
		Vector2 prefabSize = GetPrefabSize(cellData.prefabIndex);
		if (cell != null) {
			RecycleCell(cell);
			cellList.Remove(cell);	
		}
		
		itemCount--;
		cellDataList.RemoveAt(oldindex);
		
		// push back
		int i = itemCount;
		UIMultiPrefabReuseCellData cellDataLatest = new UIMultiPrefabReuseCellData();
		cellDataLatest.prefabIndex = GetPrefabIndex(i);
		itemCount++;
		cellDataList.Add(cellDataLatest);
		
		UpdateCellPosition();
		
		SetTemplate(itemCount);
		
		// update index
		for (int index = 0; index < cellList.Count; ++index) {
			// Live cells drop one index to match the removed entry and move onto their new
			// rectangles.
			var cell1 = cellList[index];
			SetCellIndex(cell1, cell1.index - 1);
		}
		
		// The stored range shifts with the indices and is clamped at zero.
		preHead = Mathf.Max(0, preHead - 1);
		preTail = Mathf.Max(0, preTail - 1);
		
		if (arrangement == Arrangement.Vertical) {
			Vector2 prefabLatestSize = GetPrefabSize(cellDataLatest.prefabIndex);
			// Example: removing an item 100 high and adding one 60 high moves the content by -40.
			Vector3 offset = new Vector3(0, prefabLatestSize.y - prefabSize.y, 0);
			base.MoveRelative(offset);
		}
		
		OnUpdatePosition();
	}
}
