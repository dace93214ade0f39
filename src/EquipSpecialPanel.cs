/*
 * Drives the special equipment tab: lists inventory special equipment in a reusable scroll view,
 * shows the worn item beside the highlighted one, and routes equip and sell actions. SetData
 * rebuilds everything from the inventory, then UpdateNextEquip marks the highlighted row and
 * stores it in select and itemToEquip, which the sell and equip handlers read. A multiple-choice
 * mode turns rows into checkboxes and gathers isn keys in selectedItems for a bulk sale capped at
 * Global.constant.SaleMax.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class EquipSpecialPanel : MonoBehaviour
{
	#region Public Field
	public ItemIcon currentEquipIcon;
	public UILabel currentEquipName;
	public UILabel currentEquipAbility;
    public UILabel nextEquipAbility;
	public UIButton equipButton;
	public UIButton sellButton;
	public UIReuseScrollView itemScrollView;
	public EquipSpecialEquipChangePopup changePopup;
	public UISprite sortArrow;
	public UIButton multipleChoiceButton;
	public UIButton cancelButton;
	#endregion

	#region Private Field
	private List<MyItem> itemList = null;
	private EquipmentInfo curEquipInfo = null;
	private MyItem itemToEquip = null;
	/// <summary>
	/// Row index of the highlighted item; the row callback compares against it so rows re-bound
	/// while scrolling keep their highlight.
	/// </summary>
	private int select = 0;
	private bool descOrder = false;
	private bool isMultipleChoice = false;
	private BetterDictionary<long/* isn */, int/* count */> selectedItems = new BetterDictionary<long, int>();
	#endregion

	#region MonoBehaviour
	void OnEnable()
	{
		RotateSortArrow();
		// Because isMultipleChoice starts false, this first toggle returns early, before itemList
		// (null until SetData) is read.
		ResetMultipleChoice();
	}
	#endregion

	#region Public Method
	public void SetData(EquipmentInfo equipInfo, int nextEquipIndex = 0)
	{
		// Clears itemToEquip, so if nextEquipIndex matches no filled row, nothing is selected
		// afterwards.
		InitData();

		this.curEquipInfo = equipInfo;
		itemScrollView.RemoveAll();

		itemList = new List<MyItem>();
		Global.me.inventory.GetItemList(ref itemList, ITEM_TYPE.EquipSpecial);
		MyItem.Sort(ref itemList, descOrder);
		// At least 8 rows are created; with 3 items, rows 3 to 7 go through InitData and show
		// empty slots.
		int total = Mathf.Max(8, itemList.Count);
		if (total > 0)
		{
			itemScrollView.Init(total, delegate(UIListItem item, int index)
			{
				EquipSpecialItemIcon itemIcon = item.GetContent<EquipSpecialItemIcon>();
				if (itemList.Valid(index) == true)
				{
					InvenSlot.CHECK_STATE state = InvenSlot.CHECK_STATE.None;
					// In multiple-choice mode every filled row shows a checkbox, ticked when its
					// isn is already in selectedItems.
					if (isMultipleChoice == true)
					{
						if (selectedItems.ContainsKey(itemList[index].isn) == true)
						{
							state = InvenSlot.CHECK_STATE.CheckTrue;
						}
						else
						{
							state = InvenSlot.CHECK_STATE.CheckFalse;
						}
					}
					itemIcon.SetData(itemList[index], SelectNextEquip, OnCheckClickUseable, (select == index) ? true : false,
						state);
				}
				else
				{
					itemIcon.InitData();
				}
			});
		}

		// Runs after Init so that the live rows exist for the highlight pass.
		UpdateNextEquip(nextEquipIndex);

		if (equipInfo != null)
		{
			ItemData itemData = Global.db.GetItemData(equipInfo.ItemId);
			if (itemData != null)
			{
				currentEquipIcon.Init(itemData.Icon, itemData.Icon_Alpha, itemData.grade);
				currentEquipName.text = itemData.Name;
				currentEquipAbility.text = itemData.GetSkillAbilityDesc();
			}
		}
		else
		{
			currentEquipIcon.Init();
			currentEquipName.text = string.Empty;
			currentEquipAbility.text = Localization.Get("EQUIP_5");    // 현재 착용 장비 없음
		}

		// 읽기 편하게 스크롤 뷰 맨 위로 올림.
		UIDragScrollView curScrollView = currentEquipAbility.GetComponent<UIDragScrollView>();
		if (curScrollView != null)
		{
			curScrollView.scrollView.ResetPosition();
		}

		UIDragScrollView nextScrollView = nextEquipAbility.GetComponent<UIDragScrollView>();
		if (nextScrollView != null)
		{
			nextScrollView.scrollView.ResetPosition();
		}

		if (isMultipleChoice == false)
		{
			if (itemList.Count > 0)
			{
				equipButton.Enable();
				sellButton.Enable();
			}
			else
			{
				equipButton.Disable();
				sellButton.Disable();
			}
		}
	}

	private bool OnCheckClickUseable(InvenSlot slot, int index)
	{
		// Returning false blocks the checkbox change. count is the selection size after the click:
		// with SaleMax 10 and 10 items ticked, ticking an eleventh gives 11 and shows the limit
		// message, while unticking one gives 9 and passes. A click whose slot state disagrees with
		// selectedItems is allowed without a count check.
		if (isMultipleChoice == true && itemList.Valid(index) == true)
		{
			MyItem item = itemList[index];
			int count = 0;
			if (selectedItems.ContainsKey(item.isn) == true &&
				slot.CheckState == InvenSlot.CHECK_STATE.CheckTrue)
			{
				count = selectedItems.Count - 1;
			}
			else if (selectedItems.ContainsKey(item.isn) == false &&
				slot.CheckState == InvenSlot.CHECK_STATE.CheckFalse)
			{
				count = selectedItems.Count + 1;
			}
			else
			{
				return true;
			}

			if (count > Global.constant.SaleMax)
			{
				string message = string.Format(Localization.Get("ISO8_05"), Global.constant.SaleMax);
				Global.popup.ShowOk(message);
				return false;
			}
		}

		return true;
	}

	public void SelectNextEquip(InvenSlot slot, int index)
	{
		// A click always moves the highlight and itemToEquip; in multiple-choice mode it also
		// toggles that item in selectedItems with a count of 1.
		UpdateNextEquip(index);

		if (this.isMultipleChoice == true && itemToEquip != null)
		{
			if (selectedItems.ContainsKey(itemToEquip.isn) == false)
			{
				selectedItems.Add(itemToEquip.isn, 1);
				// Sell turns on with the first pick and off again when the last pick is removed;
				// equip stays disabled in this mode.
				if (sellButton.enabled == false)
				{
					sellButton.Enable();
				}
			}
			else
			{
				selectedItems.Remove(itemToEquip.isn);
				if (sellButton.enabled == true &&
					selectedItems.Count == 0)
				{
					sellButton.Disable();
				}
			}
		}
	}
	#endregion

	#region Private Method
	private void InitData()
	{
		curEquipInfo = null;
		itemToEquip = null;
		itemList = null;
		currentEquipName.text = string.Empty;
		currentEquipAbility.text = string.Empty;
		nextEquipAbility.text = string.Empty;
	}

	private void UpdateNextEquip(int index)
	{
		select = index;

		// Only rows currently held by the reuse scroll view are visited; each carries its data
		// position in Index.
		int total = itemScrollView.mList.Count;
		for (int i = 0; i < total; i++)
		{
			UIListItem uiItem = itemScrollView.mList[i];
			if (uiItem == null)
			{
				continue;
			}

			EquipSpecialItemIcon itemIcon = uiItem.GetContent<EquipSpecialItemIcon>();
			// A row counts as selected only if it holds an item, so padding rows never become
			// itemToEquip.
			itemIcon.SetSelect(itemIcon.myItem != null && uiItem.Index == index);
			if (itemIcon.IsSelected() == true)
			{
				if (itemIcon.myItem.Data != null)
				{
					nextEquipAbility.text = itemIcon.myItem.Data.GetSkillAbilityDesc();
				}

				itemToEquip = itemIcon.myItem;
			}
		}
	}

	private void RotateSortArrow()
	{
		if (descOrder == true)
		{
			sortArrow.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		}
		else
		{
			sortArrow.transform.localRotation = Quaternion.Euler(180f, 0f, 0f);
		}
	}

	private void ResetMultipleChoice()
	{
		OnClickMultipleChoice_internal(false);
	}

	private void OnClickMultipleChoice_internal(bool isMultipleChoice)
	{
		if (this.isMultipleChoice == isMultipleChoice)
		{
			return;
		}

		// ValidateToSell(-1) decides whether the mode may change at all; if it fails, neither the
		// buttons nor the slots change.
		if (Global.me.myShop.ValidateToSell(-1) == false)
		{
			return;
		}

		this.isMultipleChoice = isMultipleChoice;
		multipleChoiceButton.gameObject.SetActive(!isMultipleChoice);
		cancelButton.gameObject.SetActive(isMultipleChoice);

		// Only rows that hold items get the checkbox toggle.
		int count = Mathf.Min(itemScrollView.mList.Count, itemList.Count);
		for (int i = 0; i < count; i++)
		{
			UIListItem item = itemScrollView.mList[i];
			if (item == null)
			{
				continue;
			}

			InvenSlot slot = item.GetContent<InvenSlot>();
			if (slot != null)
			{
				slot.OnClickMultipleChoice(isMultipleChoice);
			}
		}

		if (itemList.Count > 0)
		{
			if (isMultipleChoice == true)
			{
				sellButton.Disable();
				equipButton.Disable();
			}
			else
			{
				sellButton.Enable();
				equipButton.Enable();
			}
		}

		// Entering and leaving the mode both start from an empty selection.
		this.selectedItems.Clear();
	}
	#endregion

	#region UI event listener
	public void OnClickSort()
	{
		descOrder = !descOrder;
		RotateSortArrow();

		// select is kept as a position, so after re-sorting, the same row position is highlighted,
		// possibly holding a different item.
		SetData(curEquipInfo, select);
	}

	public void OnClickSellItem()
	{
		if (this.isMultipleChoice == true)
		{
			#region 선택 판매
			// 판매할 대상이 없는 경우
			if (this.selectedItems == null || this.selectedItems.Count <= 0)
			{
				return;
			}

			int itemCount = 0;
			int sellPrice = 0;

			// Totals quantity and price over the picks; if any item fails ValidateToSell or is no
			// longer in the inventory, the whole sale is abandoned with no message.
			BetterDictionary<long, int>.Enumerator etr = this.selectedItems.GetEnumerator();
			while (etr.MoveNext() == true)
			{
				long isn = etr.Current.Key;
				int count = etr.Current.Value;
				if (Global.me.myShop.ValidateToSell(isn) == false)
				{
					return;
				}
				MyItem item = Global.me.inventory.GetItem(isn);
				if (item == null)
				{
					return;
				}

				itemCount += count;
				sellPrice += (item.Data.sellPrice * count);
			}

			string message = string.Format(Localization.Get("SELL_ITEM_QTY"), itemCount);
			SellItemPopup.Show(message, sellPrice, delegate() {
				Global.packetTransfer.SellSeveralItems(gameObject, selectedItems);
			});
			#endregion
		}
		else
		{
			#region 개별 판매
			if (itemToEquip == null)
			{
				return;
			}

			if (Global.me.myShop.ValidateToSell(itemToEquip.isn) == false)
			{
				return;
			}

			string message = string.Format(Localization.Get("EQUIP_10"), itemToEquip.Name);
			// On confirmation the whole stack, itemToEquip.itemCount, goes out as a one-entry
			// batch through the same packet used for bulk sales.
			SellItemPopup.Show(message, itemToEquip.Data.sellPrice, delegate() {
				BetterDictionary<long, int> items = new BetterDictionary<long, int>();
				items.Add(itemToEquip.isn, itemToEquip.itemCount);

				Global.packetTransfer.SellSeveralItems(gameObject, items);
			});
			#endregion
		}
	}

	public void OnClickChangeEquip()
	{
		if (itemToEquip == null)
		{
			return;
		}

		// With nothing worn there is nothing to compare, so only an OK/Cancel prompt is shown; its
		// OK calls EquipSpecialEquipment by name on this object.
		if (curEquipInfo == null)
		{
			MyHeroInfo heroInfo = Global.lobbyPreviewMgr.GetPreviewHeroInfo();
			if (heroInfo != null)
			{
				//특수장비 슬롯을 아무것도 착용하고 있지 않습니다.\n착용하시겠습니까?
				Global.popup.ShowOkCancel(Localization.Get("SYS_SPECIAL_ITEM_EQUIP"), gameObject, "EquipSpecialEquipment");
			}
		}
		else
		{
			changePopup.Show(gameObject, curEquipInfo, itemToEquip);
		}
	}

	private void EquipSpecialEquipment()
	{
		MyHeroInfo heroInfo = Global.lobbyPreviewMgr.GetPreviewHeroInfo();
		if (heroInfo != null)
		{
			Global.packetTransfer.ChangeSpecialEquipment(gameObject, itemToEquip.isn, heroInfo.HeroGroupId);
		}
	}
	#endregion

	#region Tutorial
	public void OnTutorialSpecialEquipSort()
	{
		// Rebuilds with no worn item and the first row highlighted.
		SetData(null);
	}

	public void OnTutorialSpecialEquipSelect(TutorialComponent evt)
	{
		int count = itemScrollView.mList.Count;
		if (count < 1)
		{
			return;
		}

		// Points the tutorial cutout at the first live row, whatever item it holds.
		var item = itemScrollView.mList[0];
		if (item != null)
		{
			var content = item.GetContent<EquipSpecialItemIcon>();
			evt.cutoutTarget = content.gameObject;
		}
	}
	#endregion

	#region Multiple Choice
	public void OnClickMultipleChoice()
	{
		OnClickMultipleChoice_internal(true);
	}

	public void OnClickCancel()
	{
		OnClickMultipleChoice_internal(false);
	}

	public void SellSeveralItemsOk(string text)
	{
		// After a bulk sale reply, the panel drops back to single selection with an empty pick
		// list.
		ResetMultipleChoice();
	}
	#endregion
}
