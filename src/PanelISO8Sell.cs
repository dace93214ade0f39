using UnityEngine;

/// <summary>
/// The sell tab's tray: one slot for each enhancement item picked for sale in the item list, and
/// the total price. Clicking a slot gives its item back to the list.
/// </summary>
public class PanelISO8Sell : MonoBehaviour
{
	public ISO8SellSlot[] slots = new ISO8SellSlot[0];
	public UILabel labelPrice;

	public int getSlotCount()
	{
		return slots.Length;
	}

	/// <summary>
	/// Puts the item in the first free slot; onClick runs when the slot is clicked to drop it.
	/// </summary>
	public void Regist(long isn, ISO8SellSlot.OnClickItem onClick)
	{
		foreach (ISO8SellSlot slot in slots)
		{
			if (!slot.IsRegisted())
			{
				ISO8SellSlot registered = slot;
				registered.Regist(isn, clicked =>
				{
					registered.UnRegist();
					UpdatePrice();
					onClick(clicked);
				});
				break;
			}
		}
		UpdatePrice();
	}

	public void UnRegist(long isn)
	{
		foreach (ISO8SellSlot slot in slots)
		{
			if (slot.IsRegisted() && slot.isn == isn)
				slot.UnRegist();
		}
		UpdatePrice();
	}

	public void Clear()
	{
		foreach (ISO8SellSlot slot in slots)
		{
			if (slot.IsRegisted())
				slot.UnRegist();
		}
		UpdatePrice();
	}

	/// <summary>
	/// Sells what the tray holds, after asking; the items then leave the inventory, and the list
	/// hears of it through the item change event.
	/// </summary>
	public void OnClickSell()
	{
		BetterDictionary<long, int> items = new BetterDictionary<long, int>();
		foreach (ISO8SellSlot slot in slots)
		{
			if (slot.IsRegisted())
				items.Add(slot.isn, 1);
		}
		if (items.Count == 0 || !Global.me.myShop.ValidateToSell(-1))
			return;
		SellItemPopup.Show(string.Format(Localization.Get("SELL_ITEM_QTY"), items.Count), GetPrice(), () =>
		{
			Global.packetTransfer.SellSeveralItems(gameObject, items);
		});
	}

	void SellSeveralItemsOk(string text)
	{
		Clear();
	}

	int GetPrice()
	{
		int price = 0;
		foreach (ISO8SellSlot slot in slots)
		{
			MyItem item = slot.IsRegisted() ? Global.me.inventory.GetItem(slot.isn) : null;
			if (item != null)
				price += item.Data.sellPrice;
		}
		return price;
	}

	void UpdatePrice()
	{
		labelPrice.text = GetPrice().ToString();
	}
}
