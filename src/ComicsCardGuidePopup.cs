/*
 * Shows a sample card built from a fixed item id and quality 6 with the icon effect on, and closes
 * on any touch, click or back key.
 */
using UnityEngine;

public class ComicsCardGuidePopup : PopupBase {
	public ComicsCard card;

	public override void Show()
	{
		base.Show();

		var item = new MyItem();
		item.itemId = 300000076;
		item.Quality = 6;

		card.SetData(0, item, null, true);
	}

	private void Update() {
		if (Input.touchCount > 0 || Input.GetMouseButtonDown(0) || CommonUtil.IsBackKeyPressed(gameObject))
			OnClickCancel();
	}

	public override void Hide() {
		Global.audioMgr.PlaySFX("ui_close");
		base.Hide();
	}
}
