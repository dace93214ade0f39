/*
 * One icon in a horizontal item strip that uses an item on tap or repeatedly while held.
 * OnPressItem ignores presses on icons not fully inside the scroll view, then starts
 * UseItemRoutine, which after startPressTime uses one item every pressTime until the view starts
 * dragging. OnRelease scrolls a partly hidden icon into view, counts a single use if the hold
 * never fired, and ends the press. Each use goes through callBackUseItem, which can refuse it, and
 * the labels show the running count and the stock minus that count.
 */
using UnityEngine;
using System.Collections;

public class UIListItemItemUseMini : MonoBehaviour
{
	public delegate void OnPress(UIListItemItemUseMini listItem);
	public delegate bool OnUseItem(UIListItemItemUseMini listItem, MyItem itemInfo);

	OnPress callBackPress;
	OnUseItem callBackUseItem;

	public UITexture itemIcon;
	public UILabel lbUseCount;
	public UILabel lbOriginCount;

	[HideInInspector]
	public int useCount;

	UIScrollView scrollView;
	UIGrid grid;
	/// <summary>
	/// Reset to false at the start of each hold routine.
	/// </summary>
	bool flag;
	bool isPress;

	MyItem itemInfo;
	float startPressTime = 0.3f;
	float pressTime = 0.1f;

	public void SetData(MyItem itemInfo, OnPress callBackPress = null, OnUseItem callBackUseItem = null)
	{
		this.itemInfo = itemInfo;
		this.callBackPress = callBackPress;
		this.callBackUseItem = callBackUseItem;

		var drag = GetComponent<UIDragScrollView>();
		if (drag)
		{
			this.scrollView = drag.scrollView;
		}

		// IsInRangeCompletely reads both grid and scrollView, so the icon needs a UIGrid parent
		// and a UIDragScrollView.
		this.grid = transform.parent.GetComponent<UIGrid>();

		if (null != itemInfo)
		{
			CommonUtil.SetExtendTexture(itemIcon, itemInfo.Data.Icon, itemInfo.Data.Icon_Alpha, false);
			lbOriginCount.text = itemInfo.itemCount.ToString();
		}
		else
		{
			itemIcon.mainTexture = null;
			lbOriginCount.text = string.Empty;
		}

		lbUseCount.text = string.Empty;
		useCount = 0;
		isPress = false;
	}

	public void OnPressItem()
	{
		if (null == itemInfo)
			return;

		// A second press is ignored until release or drag-out clears isPress.
		if (isPress)
			return;

		if (0 > IsInRangeCompletely())
			return;

		if (null != callBackPress)
			callBackPress(this);

		// Stopping by name first ensures only one hold routine runs at a time.
		StopCoroutine("UseItemRoutine");
		StartCoroutine("UseItemRoutine");
		isPress = true;
	}

	// 스크롤 경계와 별 1개 넓이 정도의 간격을 남긴다
	int IsInRangeCompletely()
	{
		// centerPos is the cell's left edge: cellWidth 100 at index 3 gives 300. With clipOffset.x
		// 320, 310 < 320 returns -1; -2 means the cell's right side, less 10, passes the right
		// clip edge.
		float centerPos = grid.cellWidth * grid.GetIndex(transform);
		float leftPos = scrollView.panel.clipOffset.x;
		float rightPos = scrollView.panel.clipOffset.x + scrollView.panel.baseClipRegion.z;
		float adjustPos = 10;
		if (centerPos + adjustPos < leftPos)
			return -1;
		else if (centerPos + (grid.cellWidth - adjustPos) > rightPos)
			return -2;
		return 1;
	}

	public void OnRelease()
	{
		if (null == itemInfo)
			return;

		if (!scrollView.isDragging)
		{
			int rangeResult = IsInRangeCompletely();
			if (rangeResult < 0)
			{
				int index = grid.GetIndex(transform);
				// For right-edge overflow the scroll target is two items before the icon, so icon
				// 7 scrolls by 5.
				if (rangeResult == -2)
				{
					index -= 2;
				}
				scrollView.ScrollByItemCount(index);
			}
		}

		StopCoroutine("UseItemRoutine");
		// flag is set once the hold routine has used an item, so release does not add another tap
		// use.
		if (isPress && !flag && !scrollView.isDragging)
		{
			UseItem();
		}
		// isPress is cleared on every release, even after a drag.
		CanelPress();
	}

	public void OnDragOut()
	{
		if (null == itemInfo)
			return;

		StopCoroutine("UseItemRoutine");
		CanelPress();
	}

	void CanelPress()
	{
		isPress = false;
	}

	IEnumerator UseItemRoutine()
	{
		flag = false;
		yield return new WaitForSeconds(startPressTime);
		var time = new WaitForSeconds(pressTime);
		while (true)
		{
			yield return time;
			// Starting to drag the strip ends the hold.
			if (scrollView.isDragging)
				break;

			UseItem();
			flag = true;
		}
	}

	void UseItem()
	{
		if (null != callBackUseItem)
		{
			// A false result leaves the count and labels unchanged.
			if (!callBackUseItem(this, itemInfo))
				return;
		}

		useCount++;
        lbUseCount.text = string.Format(Localization.Get("MULTIPLICATION_COUNT"), useCount);

		// 수치표시 추가 : 기존 값 - 사용 값
		int curCount = itemInfo.itemCount - useCount;
		lbOriginCount.text = curCount.ToString();
	}
}
