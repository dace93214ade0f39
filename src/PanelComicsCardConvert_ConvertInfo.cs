/*
 * Drives the info side of a comics card conversion: one target card, one material slot, a cost
 * button and selection buttons. The parent scene supplies auto-select candidates and is told when
 * materials are unselected or a conversion finishes. Material picks arrive through
 * OnMaterialCardList_Selected, which fills the first empty slot. Every change ends in
 * UpdateButton, which enables Convert only when no slot is empty. Convert checks the cost, asks
 * for confirmation, and sends the target and material ids.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelComicsCardConvert_ConvertInfo : MonoBehaviour
{
	public ComicsCard targetCard;
	public ComicsCardSlot materialCardSlot;
	public CostButton buttonConvertForCost;
	public UIButton buttonConvert;
	public UIButton buttonSelectCancel;
	public UIButton buttonAutoSelect;

	SceneComicsCardConvert parent;

	/// <summary>
	/// Slots are kept as an array built in Awake from the single inspector slot, so every loop here
	/// works over that one entry.
	/// </summary>
	ComicsCardSlot[] materialCardSlots;

	public bool IsExistEmptySlot
	{
		get { return (this.GetEmptySlotIndex() != -1); }
	}

	public bool IsExistMaterial
	{
		get
		{
			bool isExist = false;
			if (this.materialCardSlots != null)
			{
				for (int i = 0, count = this.materialCardSlots.Length; i < count; ++i)
				{
					if (this.materialCardSlots[i].IsCard)
					{
						isExist = true;
						break;
					}
				}
			}
			return isExist;
		}
	}

	void Awake()
	{
		this.materialCardSlots = new ComicsCardSlot[1];
		this.materialCardSlots[0] = this.materialCardSlot;
	}

	public void SetParent(SceneComicsCardConvert parent)
	{
		this.parent = parent;
	}

	public void SetData(MyItem targetItem)
	{
		if (targetItem == null || targetItem.Data == null)
			return;

		this.targetCard.SetData(0, targetItem);

		if (this.materialCardSlots != null)
		{
			for (int i = 0, count = this.materialCardSlots.Length; i < count; ++i)
			{
				this.materialCardSlots[i].SetEmpty(-1, null);
			}
		}

		// The cost is looked up by the target card's grade.
		int goldPrice = Global.db.GetComicsCardConvertGoldPrice(targetItem.Data.grade);
		RewardData costData = new RewardData(3, goldPrice, 0, 0);
		this.buttonConvertForCost.SetData(costData);

		this.UpdateButton();
	}

	void UpdateButton()
	{
		if (this.parent == null)
			return;

		// Convert is enabled and cancel is shown only when every slot is filled. Auto-select is
		// shown while any slot is empty, and enabled only if the parent offers at least one
		// candidate.
		this.buttonConvert.isEnabled = !this.IsExistEmptySlot;
		this.buttonSelectCancel.gameObject.SetActive(!this.IsExistEmptySlot);
		this.buttonAutoSelect.gameObject.SetActive(this.IsExistEmptySlot);
		this.buttonAutoSelect.isEnabled = (this.parent.GetAutoSelectCandidateList(1).Count > 0);
		this.buttonConvertForCost.UpdateLabel();
	}

	#region EVENTS
	public void OnClickSelectCancel()
	{
		if (this.materialCardSlots == null)
			return;

		for (int i = 0, count = this.materialCardSlots.Length; i < count; ++i)
		{
			ComicsCardSlot slot = this.materialCardSlots[i];
			if (slot == null || slot.IsCard == false)
				continue;

			// Each filled slot's item is handed back to the parent before the slot is emptied.
			this.parent.OnConvertInfo_Unselected(slot.MyItem);
			slot.SetEmpty(-1, null);
		}

		this.UpdateButton();
	}

	public void OnClickAutoSelect()
	{
		if (this.parent == null || this.materialCardSlots == null)
			return;

		//AutoSelect
		List<MyItem> autoSelectCandidateList = this.parent.GetAutoSelectCandidateList(this.materialCardSlots.Length);
		int autoSelectCandidateCount = 0;
		int slotCount = this.materialCardSlots.Length;
		for (int i = 0; i < slotCount; ++i)
		{
			ComicsCardSlot slot = this.materialCardSlots[i];
			if (slot != null && slot.IsCard == true)
			{
				autoSelectCandidateList.Remove(this.materialCardSlots[i].MyItem);
				++autoSelectCandidateCount;
			}
		}

		if ((autoSelectCandidateCount == slotCount) || (autoSelectCandidateList.Count == 0))
			return;

		int listIndex = 0;
		for (int i = 0; i < slotCount; ++i)
		{
			if (this.materialCardSlots[i] != null && this.materialCardSlots[i].IsEmpty == true && autoSelectCandidateList.Valid(listIndex) == true)
			{
				// Picks go through the parent rather than filling slots here directly.
				this.parent.OnMaterialCardList_Selected(autoSelectCandidateList[listIndex]);
				++listIndex;
			}
		}
	}

	public void OnClickConvert()
	{
		bool hasCost = Global.me.Has(this.buttonConvertForCost.CostData, true, "SYS");
		if (hasCost == false)
			return;

		Global.popup.ShowOkCancel(Localization.Get("POPUP_MSG_CARD_CONVERT"), delegate ()
		{
			// -1 is sent for a missing target or material.
			long targetIsn = -1L;
			MyItem targetMyItem = this.targetCard.MyItem;
			if (targetMyItem != null)
				targetIsn = targetMyItem.isn;

			long materialIsn = -1L;
			if (this.materialCardSlots != null && this.materialCardSlots.Length > 0)
			{
				MyItem mtaerialMyItem = this.materialCardSlots[0].MyItem;
				if (mtaerialMyItem != null)
					materialIsn = mtaerialMyItem.isn;
			}

			Global.packetTransfer.ConvertQuality(this.gameObject, targetIsn, materialIsn);
		});
	}

	public void OnMaterialCardList_Selected(MyItem materialItem)
	{
		int emptySlotIndex = this.GetEmptySlotIndex();
		if (emptySlotIndex == -1)
			return;

		// The slot's callback empties that slot, tells the parent the item was unselected and
		// refreshes the buttons. With no empty slot, the pick is ignored.
		this.materialCardSlots[emptySlotIndex].SetCard(emptySlotIndex, materialItem, delegate (int index, MyItem item)
		{
			if (item == null)
				return;

			if (this.parent == null)
				return;

			this.materialCardSlots[index].SetEmpty(-1, null);
			this.parent.OnConvertInfo_Unselected(item);
			this.UpdateButton();
		});

		this.UpdateButton();
	}

	public void OnMaterialCardList_Clicked(MyItem materialItem, bool selected)
	{
		if (this.materialCardSlots == null)
			return;

		// Only deselection acts. The slot holding the same item reference is emptied, and the
		// parent is not notified.
		if (selected == true)
			return;

		int index = -1;
		for (int i = 0, count = this.materialCardSlots.Length; i < count; ++i)
		{
			if (this.materialCardSlots[i].MyItem == materialItem)
			{
				index = i;
				break;
			}
		}

		if (index == -1)
			return;

		this.materialCardSlots[index].SetEmpty(-1, null);
		this.UpdateButton();
	}

	public void OnConvertQualityOk(MyItem prevItem)
	{
		if (this.parent != null)
		{
			this.parent.OnConvertInfo_Converted();
		}

		// The result popup receives the pre-conversion item and the target card's current item.
		ComicsCardResultPopup popup = Global.GetPrefab<ComicsCardResultPopup>();
		popup.Show(prevItem, this.targetCard.MyItem, ComicsCardResultPopup.TYPE.Convert);
	}
	#endregion

	int GetEmptySlotIndex()
	{
		// Index of the first empty slot, or -1 when none is empty or there are no slots.
		int index = -1;
		if (this.materialCardSlots == null)
			return index;

		for (int i = 0, count = this.materialCardSlots.Length; i < count; ++i)
		{
			if (this.materialCardSlots[i].IsEmpty == true)
			{
				index = i;
				break;
			}
		}

		return index;
	}
}
