/*
 * Shows an item's name and description in the global tooltip while the object is pressed, and
 * hides it on release. An id of 0 means no item, so presses do nothing.
 */
using UnityEngine;

public class ItemTooltip : MonoBehaviour {

	public int iconWidth;
	public TextAnchor textAnchor;

	int itemId = 0;
	ItemData itemData;

	/// <summary>
	/// Setting only the id clears the cached data, so ShowTooltip loads the data from the database
	/// on the next press.
	/// </summary>
	public void SetData(int itemId) {
		this.itemData = null;
		this.itemId = itemId;
	}

	public void InitData() {
		SetData(0);
	}

	public void SetData(ItemData itemData) {
		this.itemData = itemData;
		this.itemId = itemData.itemID;
	}

	public void OnPress() {
		if(itemId == 0) {
			return;
		}

		ShowTooltip();
	}

	public void OnRelease() {
		Global.tooltip.Hide();
	}
	
	void ShowTooltip() {
		// Data is fetched lazily and cached, so only the first press after SetData(int) queries
		// the database.
		if(itemData == null && itemId > 0) {
			itemData = Global.db.GetItemData(itemId);
		}

		if(itemData != null) {
			// The tooltip is placed at this object's world position, using the configured icon
			// width and text anchor.
			Global.tooltip.Show(itemData.Name, itemData.Desc, transform.position.x, transform.position.y, iconWidth, textAnchor, 0f);
		}

	}
	
	void Awake() {
		// Adds a UIEventTrigger at runtime whose onRelease calls OnRelease, so the tooltip hides
		// when the press ends.
		EventDelegate onRelease = new EventDelegate(this, "OnRelease");
		UIEventTrigger ett = gameObject.AddComponent<UIEventTrigger>();
		ett.onRelease.Add(onRelease);
	}

}
