using UnityEngine;

/// <summary>
/// The enhancement slots of the preview hero's current deck. In equip mode (an item targeted in
/// the list) the open slots show an arrow, and clicking one equips the targeted item there,
/// through the replace warning when the slot holds an item.
/// </summary>
public class PanelISO8Equipped : MonoBehaviour
{
	public ISO8EquippedSlot[] slots = new ISO8EquippedSlot[0];
	public ISO8Popup popup;

	public void Init()
	{
		MyHeroInfo hero = Global.lobbyPreviewMgr.GetPreviewHeroInfo();
		if (hero == null)
			return;
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i].panel = this;
			slots[i].Init(i, i < hero.UnlockISO8, hero.GetISO8(i));
		}
	}

	/// <summary>
	/// Enters or leaves equip mode; false when it cannot be entered (no item targeted, no hero or
	/// no open slot).
	/// </summary>
	public bool EquipMode(bool on)
	{
		MyHeroInfo hero = Global.lobbyPreviewMgr.GetPreviewHeroInfo();
		bool can = !on || (hero != null && hero.UnlockISO8 > 0 && Global.me.inventory.GetItem(Global.me.TargetItemISN) != null);
		foreach (ISO8EquippedSlot slot in slots)
			slot.ShowArrow(on && can);
		return can;
	}

	public bool IsEquipMode()
	{
		foreach (ISO8EquippedSlot slot in slots)
		{
			if (slot.IsEquipMode())
				return true;
		}
		return false;
	}

	/// <summary>
	/// The slot now holds isn; equip mode ends.
	/// </summary>
	public void ChangeSlot(int slot, long isn)
	{
		if (slot >= 0 && slot < slots.Length)
			slots[slot].Init(slot, true, isn);
		foreach (ISO8EquippedSlot each in slots)
			each.ShowArrow(false);
	}

	public void OnClickSlot(int slotIndex, bool hasItem)
	{
		if (!IsEquipMode())
			return;
		MyHeroInfo hero = Global.lobbyPreviewMgr.GetPreviewHeroInfo();
		if (hasItem)
			popup.ShowWarningPopup(hero.iso8DeckCurrentNo, slotIndex, hero.GetISO8(slotIndex));
		else
			popup.ShowEquipPopup();
	}
}
