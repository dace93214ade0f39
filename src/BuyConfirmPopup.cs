/*
 * Single-use purchase confirmation: Show instantiates the prefab and fills the goods name, message
 * and price, and Hide destroys the object, so each confirmation is a fresh copy.
 */
using UnityEngine;

public class BuyConfirmPopup : PopupBase
{
	public UILabel labelTitle;
	public UILabel labelMsg;
	public ShopGoodsPrice price;

	PopupUI.PopupDelegate okDelegate;
	PopupUI.PopupDelegate cancelDelegate;

	public static void Show(ShopItemData goodsData, string msg, PopupUI.PopupDelegate okDelegate)
	{
		BuyConfirmPopup popup = Global.GetPrefab<BuyConfirmPopup>();
		popup.ShowBuyConfirm(goodsData, msg, null, okDelegate, null);
	}

	public virtual void ShowBuyConfirm(ShopItemData goodsData, string msg, string tip, PopupUI.PopupDelegate okDelegate, PopupUI.PopupDelegate cancelDelegate)
	{
		Show();

		this.okDelegate = okDelegate;
		this.cancelDelegate = cancelDelegate;

		labelTitle.text = goodsData.name;
		labelMsg.text = msg;

		price.SetPrice(goodsData);
	}

	public override void Hide()
	{
		base.Hide();

		Destroy(this.gameObject);
	}

	public void OnClickOk()
	{
		// The delegate is read before Hide destroys the popup and called after it, so the callback
		// runs once the confirmation has been hidden.
		PopupUI.PopupDelegate tempDelegate = okDelegate;

		Hide();

		if (tempDelegate != null)
		{
			tempDelegate();
		}
	}

	public override void OnClickCancel()
	{
		PopupUI.PopupDelegate tempDelegate = cancelDelegate;

		Hide();

		if(tempDelegate != null)
		{
			tempDelegate();
		}
	}
}
