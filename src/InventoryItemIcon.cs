/*
 * Inventory item icon with a selection highlight, an item texture looked up by id, and a count
 * label. The highlight starts off in Start.
 */
using UnityEngine;

public class InventoryItemIcon : MonoBehaviour {

	public UISprite spriteSelect;
	public UITexture icon;
	public UILabel lbItemCount;

	int itemId = -1;

	public void Select() {
		if(spriteSelect != null) {
			spriteSelect.gameObject.SetActive(true);
		}
	}

	public void Deselect() {
		if(spriteSelect != null) {
			spriteSelect.gameObject.SetActive(false);
		}
	}

	public void SetSelect(bool on) {
		if(on) {
			Select();
		} else {
			Deselect();
		}
	}

	/// <summary>
	/// itemCount is not used here; counts are shown through UpdateItemCount. An id with no item
	/// data leaves the current texture in place.
	/// </summary>
	public void Init(int itemId, int itemCount = 0) {
		if(this.itemId == itemId) {
			return;
		}

		ItemData d = Global.db.GetItemData(itemId);
		if(d != null) {
			CommonUtil.SetExtendTexture(icon, d.Icon, d.Icon_Alpha, false);
		}
	}

	public void UpdateItemCount(int count) {
		if(lbItemCount) {

			// Zero and negative counts blank the label instead of showing a number.
			if(count > 0) {
				lbItemCount.text = count.ToString();
			} else {
				lbItemCount.text = string.Empty;
			}
		}
	}
	
	void Start() {
		Deselect();
	}

}
