/*
 * A buy confirmation that adds an optional tip block, shown only when tip is non-empty, and a
 * detail button that opens a left-aligned notice.
 */
using UnityEngine;
public class SubscriptionWithdrawalBuyConfirmPopup : BuyConfirmPopup
{
	public GameObject tipObj;
	public UILabel tipText;
	protected override void Awake()
	{
		base.Awake();
	}
	public override void ShowBuyConfirm(ShopItemData goodsData, string msg, string tip, PopupUI.PopupDelegate okDelegate, PopupUI.PopupDelegate cancelDelegate)
	{
		base.ShowBuyConfirm(goodsData, msg, tip, okDelegate, cancelDelegate);
		this.tipObj.SetActive(!string.IsNullOrEmpty(tip));
		// activeSelf reflects the SetActive call just above, so an empty tip hides the block and
		// leaves its old text.
		if (this.tipObj.activeSelf)
		{
			this.tipText.text = tip;
		}
	}
	public void OnClickDetail()
	{
		Global.popup.ShowOk(Localization.Get("SHOP_BUY_ALERT_NOTICE"), null, string.Empty, NGUIText.Alignment.Left);
	}
}
