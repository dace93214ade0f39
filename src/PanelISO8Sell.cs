using UnityEngine;

/// <summary>
/// The sell tab's tray: one slot for each enhancement item picked for sale in the item list, and
/// the total price. Clicking a slot gives its item back to the list.
/// </summary>
public class PanelISO8Sell : MonoBehaviour
{
	public ISO8SellSlot[] slots;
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
				slot.Regist(isn, onClick);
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

	void UpdatePrice()
	{
		int price = 0;
		foreach (ISO8SellSlot slot in slots)
		{
			MyItem item = slot.IsRegisted() ? Global.me.inventory.GetItem(slot.isn) : null;
			if (item != null)
				price += item.Data.sellPrice;
		}
		labelPrice.text = price.ToString();
	}
}
