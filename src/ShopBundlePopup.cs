/*
 * Popup that lists a bundle's goods in its fixed pool of ShopBundleItem rows, optionally filtered
 * by expose type. Show stores the bundle, the callback and the filter. Refresh fills the rows; it
 * runs from Start on the first display and from Show_ afterwards, because Start sets isStart.
 * Buying from a row goes through Buy, which checks availability, asks for confirmation, closes the
 * popup and then forwards the goods to the caller's callback. A BUYED event also closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopBundlePopup : AbstractPopupUI<ShopBundlePopup>
{
	
	public UILabel title;
	public UILabel desc;
	public ShopGoodsIcon shopIcon;

	public ShopBundleItem[] items;
	
	private ShopBundleData bundleData;
	private List<ShopItemData> goodsDataList; 
	
	private bool isStart;

	private ShopBundleItem.BuyDeleage buyDelegate;

	private List<SHOP_EXPOSE_TYPE> shopExposeTypes;

	public static void Show(ShopBundleData bundleData,ShopBundleItem.BuyDeleage buyDelegate,List<SHOP_EXPOSE_TYPE> shopExposeTypes = null)
	{
		instance.Show_(bundleData,buyDelegate,shopExposeTypes);
	}
	
	public void Show_(ShopBundleData bundleData,ShopBundleItem.BuyDeleage buyDelegate,List<SHOP_EXPOSE_TYPE> shopExposeTypes)
	{

		OnShow(null);
        
        this.shopExposeTypes = shopExposeTypes;
		this.buyDelegate = buyDelegate;
		this.bundleData = bundleData;
		this.goodsDataList = bundleData.items;
		
		
		// Until Start has run, the refresh is left to Start.
		if (this.isStart)
			this.Refresh();
	}
	

	public void OnClickCancel()
	{
		OnClose();
	}

	/*
	 * @Private Methods
	 */
	
	void Start ()
	{
		Global.Event.addEventListener(CUSTOM_EVENT.BUYED , gameObject, "OnClickCancel",9999999);
		this.isStart = true;
		this.Refresh();
	}
	
	private void Refresh()
	{
		title.text = bundleData.name;
		desc.text = bundleData.desc;
		
		shopIcon.Set(bundleData,false);
		
		int idx = 0;
		int uiidx = 0;
		// exposedType

		for( ; uiidx < items.Length ; uiidx++ )
		{
			// idx moves through the goods list to the next item that passes the filter, and rows
			// with nothing left are hidden. Example: 5 goods with the filter matching indexes 1
			// and 3, and 3 rows: row 0 gets goods 1, row 1 gets goods 3 and row 2 is hidden.
			for (; idx < goodsDataList.Count ; idx++)
			{
				if (shopExposeTypes == null || shopExposeTypes.Contains((SHOP_EXPOSE_TYPE)goodsDataList[idx].exposeType))
					break;
			}

			items[uiidx].gameObject.SetActive(idx < goodsDataList.Count);
			if (items[uiidx].gameObject.activeSelf)
			{
                items[uiidx].SetData(goodsDataList[idx], Buy);
				idx++;
			}
		}
	}

    private void Buy(ShopItemData goodsData)
    {
        // Goods that cannot be bought close the popup. The action passed in reloads shop data and
        // then refreshes this popup.
        if (goodsData.IsEnableBuy(() => { Global.db.ForceUpdateShopData(Refresh); }))
        {
            BuyConfirmPopup.Show(goodsData, goodsData.buyDesc, () =>
            {
				// The callback is copied before OnClose and invoked only after the popup has
				// closed.
				var deleage = buyDelegate;
                this.OnClose();
				if (deleage != null) deleage(goodsData);
            });
        }
        else
            OnClose();
    }
}
