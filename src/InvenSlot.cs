/*
 * Inventory slot built on EquipSlot that adds a count label, a quality badge and a check box for
 * multiple choice. Init gives it a list index and callbacks, and SetData fills the icon, count,
 * check state and quality. A click toggles the check box, then reports the index.
 */
using System;


using UnityEngine;


public class InvenSlot : EquipSlot
{
	/// <summary>
	/// None and NoneNoTouch both hide the box, and NoneNoTouch also ignores clicks. CheckFalse
	/// shows an empty box and CheckTrue a ticked one.
	/// </summary>
	public enum CHECK_STATE
	{
		None,
		NoneNoTouch,
		CheckFalse,
		CheckTrue
	}

	public delegate void ClickInvenSlotCallback(InvenSlot slot, int index);

	public delegate bool CheckClickUseableDelegate(InvenSlot slot, int index);

	public UILabel lbCount;
	public GameObject checkBox;
	public GameObject check;

	public GameObject qualityObj;
	public UILabel qualityLabel;

	[HideInInspector]
	public int showMinCount = 1;

	private InvenSlot.ClickInvenSlotCallback onClickCallback;

	private InvenSlot.CheckClickUseableDelegate onCheckClickUseableDelegate;

	private InvenSlot.CHECK_STATE checkState;

	private int itemCount;

	private int index = -1;

	public InvenSlot.CHECK_STATE CheckState
	{
		get
		{
			return this.checkState;
		}
	}

	public int Index
	{
		get
		{
			return this.index;
		}
	}

	public override void InitData()
	{
		base.InitData();
		if (this.lbCount != null)
		{
			this.lbCount.gameObject.SetActive(false);
		}
		this.SetCheckState(InvenSlot.CHECK_STATE.None);
		this.UpdateQuality(0);
		// An index of -1 stops SelectItem from calling back and skips the usable check.
		this.index = -1;
	}

	public void SetData(int itemId, ITEM_TYPE itemType, int enchantLevel = 0, int quality = 0, int itemCount = 0, InvenSlot.CHECK_STATE checkState = InvenSlot.CHECK_STATE.None, int sellCount = 0)
	{
		this.SetData(itemId, enchantLevel, false, null);
		this.SetItemCount(itemType, itemCount, sellCount);
		this.SetCheckState(checkState);
		this.UpdateQuality(quality);
	}

	public void SetItemCount(ITEM_TYPE itemType, int itemCount, int sellCount = 0)
	{
		if (this.lbCount)
		{
			// Non-stackable items and counts below showMinCount hide the label and store 0 as the
			// count.
			if (ItemData.IsNonStackableType(itemType) || itemCount < this.showMinCount)
			{
				this.itemCount = 0;
				this.lbCount.gameObject.SetActive(false);
			}
			else
			{
				this.itemCount = itemCount;
				this.lbCount.gameObject.SetActive(true);
				this.SetLabel(sellCount);
			}
		}
	}

	private void UpdateQuality(int quality)
	{
		if (this.qualityObj == null || this.qualityLabel == null)
		{
			return;
		}
		// A quality of 0 or less hides the badge.
		this.qualityObj.SetActive(quality > 0);
		if (this.qualityObj.activeSelf)
		{
			this.qualityLabel.text = quality.ToString();
			this.qualityLabel.MarkAsChanged();
		}
	}

	public void Init(int index, InvenSlot.ClickInvenSlotCallback onClickCallBack = null, InvenSlot.CheckClickUseableDelegate onCheckClickUseableDelegate = null)
	{
		this.index = index;
		this.onClickCallback = onClickCallBack;
		this.onCheckClickUseableDelegate = onCheckClickUseableDelegate;
	}

	public override void OnClick()
	{
		if (this.checkState == InvenSlot.CHECK_STATE.NoneNoTouch)
		{
			return;
		}
		// The usable check can veto a click, but only for slots that have an index.
		if (this.index != -1 && this.onCheckClickUseableDelegate != null && !this.onCheckClickUseableDelegate(this, this.index))
		{
			return;
		}
		// The box is toggled before the callback, so the callback sees the new state.
		this.ForceClick();
		this.SelectItem();
	}

	public void OnClickMultipleChoice(bool isMultipleChoice)
	{
		if (isMultipleChoice)
		{
			// Sellable items get an empty box; anything else, including an item that is not found,
			// is locked as NoneNoTouch.
			MyItem item = Global.me.inventory.GetItem(this.itemId, this.itemCount);
			if (item != null && ItemData.IsSellable(item.itemType))
			{
				this.SetCheckState(InvenSlot.CHECK_STATE.CheckFalse);
			}
			else
			{
				this.SetCheckState(InvenSlot.CHECK_STATE.NoneNoTouch);
			}
		}
		else
		{
			this.SetCheckState(InvenSlot.CHECK_STATE.None);
		}
	}

	public void SelectItem()
	{
		if (this.index == -1 || this.onClickCallback == null)
		{
			return;
		}
		this.onClickCallback(this, this.index);
	}

	public void ForceClick()
	{
		// Only CheckFalse and CheckTrue toggle; other states are left alone.
		if (this.checkState != InvenSlot.CHECK_STATE.CheckFalse && this.checkState != InvenSlot.CHECK_STATE.CheckTrue)
		{
			return;
		}
		if (this.checkState == InvenSlot.CHECK_STATE.CheckFalse)
		{
			this.SetCheckState(InvenSlot.CHECK_STATE.CheckTrue);
		}
		else if (this.checkState == InvenSlot.CHECK_STATE.CheckTrue)
		{
			this.SetCheckState(InvenSlot.CHECK_STATE.CheckFalse);
		}
	}

	public void SetLabel(int sellCount)
	{
		if (this.lbCount != null && this.lbCount.gameObject.activeSelf)
		{
			// With a sell count the label reads sell over total, so 3 of 10 gives "3/10";
			// otherwise it shows just the count. The label is written only while visible.
			if (sellCount > 0)
			{
				this.lbCount.text = $"{sellCount}/{this.itemCount}";
			}
			else
			{
				this.lbCount.text = this.itemCount.ToString();
			}
		}
	}

	public void SetCheckState(InvenSlot.CHECK_STATE checkState)
	{
		this.checkState = checkState;
		// The state is stored even when the box objects are missing.
		if (this.checkBox != null && this.check != null)
		{
			switch (checkState)
			{
			// Leaving the ticked state resets the label to the plain count, while CheckTrue keeps
			// whatever label was set.
			case InvenSlot.CHECK_STATE.CheckFalse:
				this.checkBox.SetActive(true);
				this.check.SetActive(false);
				this.SetLabel(0);
				break;
			case InvenSlot.CHECK_STATE.CheckTrue:
				this.checkBox.SetActive(true);
				this.check.SetActive(true);
				break;
			default:
				this.checkBox.SetActive(false);
				this.check.SetActive(false);
				this.SetLabel(0);
				break;
			}
		}
	}
}
