/*
 * Acts as the container for the ISO8 equip popup and its warning popup: it activates itself, shows
 * one child and hides the other. The warning path looks up the equipped item and the current
 * target item in the player's inventory. It opens the warning only once both items and their data
 * exist.
 */
using UnityEngine;


public class ISO8Popup : MonoBehaviour
{
	public ISO8EquipPopup equipPopup;
	public ISO8EquipWarningPopup warningPopup;

	public void ShowEquipPopup()
	{
		this.gameObject.SetActive(true);
		this.warningPopup.Hide();
		this.equipPopup.Show();
	}

	public void ShowWarningPopup(int deckNo, int slotIndex, long equippedIsn)
	{
		this.gameObject.SetActive(true);
		this.equipPopup.Hide();
		// The second item comes from Global.me.TargetItemISN, so that value must be set before
		// this call.
		MyItem equippedItem = Global.me.inventory.GetItem(equippedIsn);
		MyItem targetItem = Global.me.inventory.GetItem(Global.me.TargetItemISN);
		if (equippedItem == null || targetItem == null)
		{
			Debug.LogErrorPopup("NullException equippedIsn : " + equippedIsn + ", targetitemisn : " + Global.me.TargetItemISN, null);
			return;
		}
		if (equippedItem.Data == null || targetItem.Data == null)
		{
			Debug.LogErrorPopup("NullException equippeditem : " + ((equippedItem.Data != null) ? equippedItem.Data.itemID.ToString() : "null") + ", targetitemitem : " + ((targetItem.Data != null) ? targetItem.Data.itemID.ToString() : "null"), null);
			return;
		}
		this.warningPopup.Show(deckNo, slotIndex, equippedItem, targetItem, this);
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
		if (this.warningPopup != null)
		{
			this.warningPopup.Hide();
		}
		if (this.equipPopup != null)
		{
			this.equipPopup.Hide();
		}
	}
}
