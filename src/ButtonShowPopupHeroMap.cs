/*
 * Opens gather info for the item set by Init; ids of zero or less do nothing.
 */
using UnityEngine;

public class ButtonShowPopupHeroMap : MonoBehaviour {
	private int itemId;

	public void Init(int _itemId) {
		itemId = _itemId;
	}

	void OnClick() {
		if (itemId > 0) {
			Global.itemGatherInfo.Show(itemId);
		}
	}
}
