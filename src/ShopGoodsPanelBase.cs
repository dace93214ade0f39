/*
 * Base for shop goods panels. Show stores the item (and, for bundles, its item list), activates
 * the panel, and turns on the sale icon when the item, or any item in the given list, is on sale.
 * Hide deactivates the panel, and Refresh does nothing unless a subclass overrides it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopGoodsPanelBase : MonoBehaviour
{
	public GameObject saleIcon;

	protected ShopItemData goodsData;
	protected List<ShopItemData> goodsDataList;

	protected bool IsBundle
	{
		get
		{
			return (goodsDataList != null);
		}
	}

	public virtual void Show(ShopItemData goodsData, List<ShopItemData> goodsDataList)
	{
		this.goodsData = goodsData;
		this.goodsDataList = goodsDataList;
		gameObject.SetActive(true);

		if (saleIcon != null) {
			bool bSale = (goodsDataList.Find (d => d.IsOnSale) != null);
			saleIcon.SetActive (bSale);
		}
	}

	public virtual void Show(ShopItemData goodsData)
	{
		this.goodsData = goodsData;
		gameObject.SetActive(true);

		if (saleIcon != null) {
			saleIcon.SetActive (goodsData.IsOnSale);
		}
	}

	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}

	public virtual void Refresh()
	{

	}
}
