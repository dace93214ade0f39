using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The results of a multiple draw in the shop, with a button to draw again. It belongs to the shop
/// screens: hidden while another screen is up (CheckHide) and shown again on coming back
/// (CheckShow).
/// </summary>
public class MultiGachaItemPopup : AbstractPopupUI_NonDestroy<MultiGachaItemPopup>
{
	public delegate void OnBuyDelegate(BuyGoodsResult result, ShopItemData data);

	public GachaItemSlot[] slots = new GachaItemSlot[0];
	public ShopGoodsPrice price;

	ShopItemData goods;
	OnBuyDelegate onBuy;
	bool hiddenByScene;

	/// <summary>
	/// results are the draws, one slot each; onBuy takes the reply of a new draw; onClose runs when
	/// the popup is closed. prevHeroList (the owned heroes the draws replace) is not shown here.
	/// </summary>
	public static void Show(ShopItemData goods, OnBuyDelegate onBuy, List<RandomPickResult> results, OnCloseDelegate onClose, List<int> prevHeroList)
	{
		instance.Show_(goods, onBuy, results, onClose);
	}

	void Show_(ShopItemData goods, OnBuyDelegate onBuy, List<RandomPickResult> results, OnCloseDelegate onClose)
	{
		this.goods = goods;
		this.onBuy = onBuy;
		hiddenByScene = false;
		SetOnCloseDelegate(onClose);
		OnShow();

		for (int i = 0; i < slots.Length; i++)
		{
			slots[i].gameObject.SetActive(i < results.Count);
			if (i < results.Count)
				slots[i].SetData(results[i]);
		}
		if (price != null)
			price.SetPrice(goods);
	}

	public static void CheckShow()
	{
		if (IsExist() && instance.hiddenByScene)
		{
			instance.hiddenByScene = false;
			instance.OnShow();
		}
	}

	public static void CheckHide()
	{
		if (IsOpen())
		{
			instance.HidePopup();
			instance.hiddenByScene = true;
		}
	}

	public void OnClickBuyAgain()
	{
		if (goods != null && goods.IsEnableBuy())
			Global.packetTransfer.BuyGoods(gameObject, goods.id);
	}

	void BuyGoodsOk(BuyGoodsResult result)
	{
		OnClose();
		if (onBuy != null)
			onBuy(result, goods);
	}
}
