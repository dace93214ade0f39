using UnityEngine;


public class ISO8Popup : MonoBehaviour
{
	public ISO8EquipPopup equipPopup;
	public ISO8EquipWarningPopup warningPopup;

	/// <summary>
	/// Shows the equip pop-up; the warning pop-up is hidden first so only one of the two is ever
	/// visible.
	/// </summary>
	public void ShowEquipPopup()
	{
		this.gameObject.SetActive(true);
		this.warningPopup.Hide();
		this.equipPopup.Show();
	}

	/// <summary>
	/// Shows the replace warning comparing the equipped item with Global.me.TargetItemISN; if
	/// either item or its data is missing it logs and returns with the root active but both pop-ups
	/// hidden.
	/// </summary>
	public void ShowWarningPopup(int deckNo, int slotIndex, long equippedIsn)
	{
		this.gameObject.SetActive(true);
		this.equipPopup.Hide();
		MyItem item = Global.me.inventory.GetItem(equippedIsn);
		MyItem item2 = Global.me.inventory.GetItem(Global.me.TargetItemISN);
		if (item == null || item2 == null)
		{
			Debug.LogErrorPopup("NullException equippedIsn : " + equippedIsn + ", targetitemisn : " + Global.me.TargetItemISN, null);
			return;
		}
		if (item.Data == null || item2.Data == null)
		{
			Debug.LogErrorPopup("NullException equippeditem : " + ((item.Data != null) ? item.Data.itemID.ToString() : "null") + ", targetitemitem : " + ((item2.Data != null) ? item2.Data.itemID.ToString() : "null"), null);
			return;
		}
		this.warningPopup.Show(deckNo, slotIndex, item, item2, this);
	}

	/// <summary>
	/// Guards both children with null checks, unlike the Show methods, which assume they are
	/// assigned.
	/// </summary>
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
