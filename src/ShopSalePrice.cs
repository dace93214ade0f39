/*
 * Shows the struck-through original price next to the sale price while the item is on sale, and
 * otherwise hides itself. Returns whether it is shown.
 */
using UnityEngine;

public class ShopSalePrice : MonoBehaviour {

	public UILabel		originPrice;
	public UILabel		salePrice;

	public bool SetData(ShopItemData shopItemData)
	{
		if (shopItemData != null && shopItemData.IsOnSale)
		{
			if (null != originPrice)
				originPrice.text = "[s] " + shopItemData.priceStr;

			if (null != salePrice)
				salePrice.text = shopItemData.salePriceStr;

			gameObject.SetActive(true);

			return true;
		}

		gameObject.SetActive(false);

		return false;
	}
}
