/*
 * List row for one special equipment item: binds an InvenSlot to a MyItem and tracks its highlight
 * through a separate "selected" marker object.
 */
using UnityEngine;

public class EquipSpecialItemIcon : cUIScrollListBase
{
	public InvenSlot slot;
	public GameObject selected;

	[HideInInspector]
	public MyItem myItem;

	public void SetData(MyItem myItem, InvenSlot.ClickInvenSlotCallback callback, InvenSlot.CheckClickUseableDelegate onCheckClickUseableDelegate, bool select,
		InvenSlot.CHECK_STATE checkState = InvenSlot.CHECK_STATE.None)
	{
		this.myItem = myItem;
		slot.Init(GetIndex(), callback, onCheckClickUseableDelegate);
		slot.SetData(myItem.itemId, myItem.itemType, myItem.EnchantLv, myItem.Quality, myItem.itemCount, checkState);
		slot.SetUpgradeRate(myItem.UpgradeRate);
		SetSelect(select);
	}

	/// <summary>
	/// Same as the overload above, except the slot shows the given enchant level instead of the
	/// item's own EnchantLv.
	/// </summary>
	public void SetData(MyItem myItem, int enchantLevel, InvenSlot.ClickInvenSlotCallback callback, InvenSlot.CheckClickUseableDelegate onCheckClickUseableDelegate, bool select,
		InvenSlot.CHECK_STATE checkState = InvenSlot.CHECK_STATE.None)
	{
		this.myItem = myItem;
		slot.Init(GetIndex(), callback, onCheckClickUseableDelegate);

		slot.SetData(myItem.itemId, myItem.itemType, enchantLevel, myItem.Quality, myItem.itemCount, checkState);
		slot.SetUpgradeRate(myItem.UpgradeRate);
		SetSelect(select);
	}

	/// <summary>
	/// Used for padding rows past the end of the item list, and the null myItem keeps the panel
	/// from ever highlighting them.
	/// </summary>
	public void InitData()
	{
		myItem = null;
		slot.Init(GetIndex());
		slot.InitData();
		SetSelect(false);
	}

	public void SetSelect(bool on)
	{
		selected.SetActive(on);
	}

	public bool IsSelected()
	{
		// Selection state is held only in the marker object's active flag.
		return selected.activeSelf;
	}
}
