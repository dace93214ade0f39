/*
 * Wraps an InvenSlot in a scroll list row with a selection highlight. The slot is filled from a
 * MyItem, and the highlight lights when the slot's index matches the current one.
 */
using System;

using UnityEngine;


public class InvenScrollItem : cUIScrollListBase
{
	public InvenSlot slot;
	public GameObject select;

	public void Init()
	{
		this.slot.InitData();
		this.select.SetActive(false);
	}

	public void Init(int index, MyItem myItem, InvenSlot.CHECK_STATE state, bool select, InvenSlot.ClickInvenSlotCallback onClickCallBack, InvenSlot.CheckClickUseableDelegate onCheckClickUseableDelegate)
	{
		this.slot.Init(index, onClickCallBack, onCheckClickUseableDelegate);
		this.slot.SetData(myItem.itemId, myItem.itemType, myItem.EnchantLv, myItem.Quality, myItem.itemCount, state, 0);
		this.select.SetActive(select);
	}

	public void UpdateSelect(int curIndex)
	{
		// A value of -1 means no selection, so every row's highlight goes off.
		this.select.SetActive(curIndex != -1 && this.slot.Index == curIndex);
	}
}
