/*
 * Lists the player's unequipped items of this tab's item types and keeps a pick set for selling.
 * OnAwake must run first, because every other method reads scene or tab. OnUpdateItem rebuilds
 * everything: it refills and sorts the items, clears the picks, selects the first item and shows
 * it. Taps either move the selection or, in multiple choice mode, change sellItems. OnClickSell
 * totals sellItems and asks before it sends them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One tab of the inventory: the items of the tab's item types, one slot each. A tapped item is
/// shown in the scene's info panel; in multiple choice mode taps pick items to sell instead (also
/// by grade), and OnClickSell sells the picks after asking.
/// </summary>
public class InventoryPanel : MonoBehaviour
{
	public UIReuseScrollView scrollView;

	SceneInventory scene;
	INVENTORY_TAB tab;
	List<MyItem> items = new List<MyItem>();
	int selectIndex = -1;
	/// <summary>
	/// Maps an item's isn to its whole stack count, so a picked item is always sold as a full
	/// stack.
	/// </summary>
	readonly BetterDictionary<long, int> sellItems = new BetterDictionary<long, int>();

	public INVENTORY_TAB Tab
	{
		get { return tab; }
	}

	public void OnAwake(SceneInventory scene, INVENTORY_TAB tab)
	{
		this.scene = scene;
		this.tab = tab;
	}

	public void OnUpdateItem()
	{
		items.Clear();
		List<ITEM_TYPE> types = Global.db.GetInventoryTabData(tab);
		foreach (MyItem item in Global.me.inventory.myItems)
		{
			// Items without Data are skipped. If the tab has no type list, the tab stays empty.
			if (item.Data != null && !item.equipped && types != null && types.Contains(item.itemType))
				items.Add(item);
		}
		SortItems();
		sellItems.Clear();
		// With no items the selection is -1, and the info panel is passed null.
		selectIndex = items.Count > 0 ? 0 : -1;
		InitList();
		scene.ShowItemInfo(selectIndex >= 0 ? items[selectIndex] : null);
	}

	public void OnChangedItem()
	{
		OnUpdateItem();
	}

	public void OnSort()
	{
		SortItems();
		InitList();
	}

	public void OnBack()
	{
		sellItems.Clear();
		selectIndex = -1;
	}

	void SortItems()
	{
		// The sign flips the whole comparison. Ascending, grades 1 and 3 sort as 1, 3; descending
		// they sort as 3, 1. Ties on grade fall back to itemId, and that order flips too.
		int order = scene.GetSortDesc() ? -1 : 1;
		items.Sort((a, b) => order * (a.Data.grade != b.Data.grade ? a.Data.grade.CompareTo(b.Data.grade) : a.itemId.CompareTo(b.itemId)));
	}

	void InitList()
	{
		scrollView.Init(items.Count, (item, index) =>
		{
			InvenScrollItem content = item.GetContent<InvenScrollItem>();
			if (content != null && items.Valid(index))
				content.Init(index, items[index], CheckState(items[index]), index == selectIndex, OnClickSlot, null);
		}, null, true);
	}

	InvenSlot.CHECK_STATE CheckState(MyItem item)
	{
		if (!scene.IsMultipleChoice)
			return InvenSlot.CHECK_STATE.None;
		// Items that cannot be sold get NoneNoTouch instead of a checked or unchecked state.
		if (!ItemData.IsSellable(item.itemType))
			return InvenSlot.CHECK_STATE.NoneNoTouch;
		return sellItems.ContainsKey(item.isn) ? InvenSlot.CHECK_STATE.CheckTrue : InvenSlot.CHECK_STATE.CheckFalse;
	}

	void OnClickSlot(InvenSlot slot, int index)
	{
		if (!items.Valid(index))
			return;
		MyItem item = items[index];
		if (scene.IsMultipleChoice)
		{
			// The slot's current check state decides the pick. A checked slot adds its stack once,
			// and an unchecked slot removes it.
			if (slot.CheckState == InvenSlot.CHECK_STATE.CheckTrue)
			{
				if (!sellItems.ContainsKey(item.isn))
					sellItems.Add(item.isn, item.itemCount);
			}
			else
				sellItems.Remove(item.isn);
			scene.UpdateMultipleChoiceItems(sellItems.Count > 0);
			return;
		}
		selectIndex = index;
		// Only the highlight of the visible rows is refreshed; the list is not rebuilt.
		scrollView.UpdateItem(listItem =>
		{
			InvenScrollItem content = listItem.GetContent<InvenScrollItem>();
			if (content != null)
				content.UpdateSelect(selectIndex);
		});
		scene.ShowItemInfo(item);
	}

	/// <summary>
	/// The scene entered or left multiple choice mode: the picks start over.
	/// </summary>
	public void OnClickMultipleChoice()
	{
		sellItems.Clear();
		InitList();
	}

	/// <summary>
	/// Picks every sellable item of the grades; false when there is none.
	/// </summary>
	public bool OnGradeSelected(List<int> grades)
	{
		// Earlier picks are dropped. Grades {1, 2} then pick every sellable item of grade 1 or 2.
		sellItems.Clear();
		foreach (MyItem item in items)
		{
			if (ItemData.IsSellable(item.itemType) && grades.Contains(item.Data.grade))
				sellItems.Add(item.isn, item.itemCount);
		}
		InitList();
		scene.UpdateMultipleChoiceItems(sellItems.Count > 0);
		return sellItems.Count > 0;
	}

	public void OnClickGradeSell()
	{
		OnClickSell();
	}

	public void OnClickSell()
	{
		// With nothing picked, or when the shop check fails, no popup is shown.
		if (sellItems.Count == 0 || !Global.me.myShop.ValidateToSell(-1))
			return;
		int count = 0;
		int price = 0;
		BetterDictionary<long, int>.Enumerator e = sellItems.GetEnumerator();
		while (e.MoveNext())
		{
			// Picks no longer in the inventory are skipped. Picks of 3 and 2 at a sellPrice of 10
			// give a count of 5 and a price of 50.
			MyItem item = Global.me.inventory.GetItem(e.Current.Key);
			if (item == null)
				continue;
			count += e.Current.Value;
			price += item.Data.sellPrice * e.Current.Value;
		}
		SellItemPopup.Show(string.Format(Localization.Get("SELL_ITEM_QTY"), count), price, () =>
		{
			// Sends sellItems as it stands when the player confirms.
			Global.packetTransfer.SellSeveralItems(gameObject, sellItems);
		});
	}

	void SellSeveralItemsOk(string text)
	{
		scene.ResetMultipleChoice();
		// Reloading also clears sellItems and selects the first item again.
		OnUpdateItem();
	}
}
