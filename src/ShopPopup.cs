/*
 * Lists shop goods in a grid and handles buying them. Show stores a delegate that supplies the
 * item list, and UpdateUI refreshes shop data before Refresh rebuilds the grid with one entry per
 * item or bundle. Buying either goes through a bundle popup or scene, or sets buyingGoods and runs
 * the confirmation in OnClickBuy, which ends in BuyOkClick sending the purchase request with this
 * popup's gameObject. BuyGoodsOk closes the popup and passes the result on; the failure handlers
 * rebuild the grid through Refresh.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopPopup : AbstractPopupUI<ShopPopup>
{
	/// <summary>
	/// Called on every Refresh, so the grid reflects current data rather than a list taken at Show.
	/// </summary>
	public delegate List<ShopItemData> GetItemListDelegate ();

	public UICustomGrid customGrid;
	public GameObject shopScrollItemPrefab;
	public GameObject packagePrefab;
    public UILabel title;

    /// <summary>
    /// The item being bought; it is set before OnClickBuy or BuyOkClick and read again by the
    /// result handlers.
    /// </summary>
    private ShopItemData buyingGoods;
    private GetItemListDelegate getItemListDelegate;

    public static void Show(GetItemListDelegate getItemListDelegate, string title) {
        AbstractSigletonUI<ShopPopup>.instance.Show_(getItemListDelegate, title);
    }

    private void Show_(GetItemListDelegate getItemListDelegate, string title)
    {

        OnShow();
        this.getItemListDelegate = getItemListDelegate;
        this.title.text = title;
        UpdateUI();
    }

    private void UpdateUI()
    {
        customGrid.ClearChildAll();
        Global.db.UpdateShopData(delegate ()
        {
            UpdateGoods();

		}, true);
    }

    private List<ShopItemData> GetShopItemList()
    {
        return getItemListDelegate();
    }

    private void UpdateGoods()
    {
        Plugins.FenretosIAP.GetRemainTransactions(false);

        Refresh();
    }

	/// <summary>
	/// Bundles with bundleType 0 are confirmed in ShopBundlePopup, which reports back through
	/// OnBundleConfirmBuy; other bundle types open the ShopBundleItem scene.
	/// </summary>
	public void Buy (ShopItemData data)
	{
		if (data.IsBundle) {
			if (data.BundleData.bundleType == 0) {
				ShopBundlePopup.Show (data.BundleData, OnBundleConfirmBuy);

			} else {
				Global.sceneMgr.SwitchSceneWithOption (SCENE.ShopBundleItem, data.BundleData, false);
			}
		}
		else {
			buyingGoods = data;
			OnClickBuy ();
		}
	}

	private void Refresh()
	{
		// The delegate's list is copied, so nulling and removing bundle duplicates leaves the
		// source list untouched.
		List<ShopItemData> shopItemList = new List<ShopItemData>(GetShopItemList());
		Dictionary<int, List<ShopItemData>> bundleMap = new Dictionary<int, List<ShopItemData>> ();

		int len = shopItemList.Count;
		for (int i = 0; i < len; ++i) {
			ShopItemData data = shopItemList [i];

			if (data == null) {
				continue;
			}

			// Later items of each bundle are nulled out; the first item stays in the list, so
			// the list is reduced to one entry per bundle.
			if (data.IsBundle) {
				if (!bundleMap.ContainsKey (data.bundleID)) {
					bundleMap.Add (data.bundleID, new List<ShopItemData>());
				} else {
					shopItemList [i] = null;
				}
				// Every item of a bundle, the first included, is collected for its grid entry; for
				// example, items A1, B, A2 of bundle A give the grid A1 and B, with bundleMap[A] =
				// {A1, A2}.
				bundleMap [data.bundleID].Add (data);
			} 
		}

		shopItemList.RemoveAll (d => d == null);

		customGrid.ClearChildAll();
		foreach (var goodsData in shopItemList)
		{
			GameObject prefab = goodsData.isPackage ? packagePrefab : shopScrollItemPrefab;
			GameObject obj = customGrid.AddChildWithPrefab(prefab);

			if(obj != null)
			{
				ShopGoodsGridItem goodsGridItem = obj.GetComponent<ShopGoodsGridItem>();
				if(goodsGridItem != null)
				{
					List<ShopItemData> bundleShopItemList = null;
					// Items with no entry in bundleMap get a null list.
					if (bundleMap.ContainsKey (goodsData.bundleID)) {
						bundleShopItemList = bundleMap [goodsData.bundleID];
					}
					goodsGridItem.SetData(goodsData , Buy, 0, bundleShopItemList);
				}
			}
		}
	}

    public void OnClickBuy()
    {
        // IsEnableBuy is given a callback that force-reloads shop data and then rebuilds the grid.
        // The confirmation branch below runs only for goods not priced through IAP.
        if (buyingGoods.IsEnableBuy(delegate ()
        {
			Global.db.ForceUpdateShopData(Refresh, false);

        })
            && buyingGoods.priceType != PRICE_TYPE.IAP)
        {
			ShopItemData.ResultBuyPackage ret = buyingGoods.CheckBuyPackageItem ();

			// NoBuyAbleCount stops with a notice, and PartialBuyAbleCount asks through
			// PackageItemExcludePopup before buying. Any other result shows an OK/Cancel popup
			// that names BuyOkClick as a string, so that method's name must stay unchanged.
			if (ret == ShopItemData.ResultBuyPackage.NoBuyAbleCount) {
				Global.popup.ShowOk (Localization.Get("PACKAGE_08"), null);
			}
			else if (ret == ShopItemData.ResultBuyPackage.PartialBuyAbleCount) {
				PackageItemExcludePopup.Show (() => 
					{
						BuyOkClick();
					}, 
					buyingGoods);
			} 
			else {
				Global.popup.ShowOkCancel (string.Format (Localization.Get ("SHOP_OKCANCEL"), buyingGoods.name), gameObject, "BuyOkClick");
			}
        }
    }

	public void OnBundleConfirmBuy (ShopItemData data)
	{
		buyingGoods = data;
		BuyOkClick ();
	}

    public void BuyOkClick()
    {
        Global.packetTransfer.BuyGoods(gameObject, buyingGoods.id, buyingGoods.isFreeNow);
    }

    public void StartBillingFail(string errorCode)
    {
		PacketErrorcode.StartBillingFail (errorCode, Refresh);
    }


    private void BuyGoodsOk(BuyGoodsResult result)
    {
		// The popup closes first; the result is then passed on together with buyingGoods.
		OnClose();
		Global.me.OnBuyGoodsOk (result, buyingGoods);
    }

    private void BuyGoodsFail(string text)
    {
		// Recomputes the next free-purchase time from WWWUtil.recentNow before the error is
		// handled.
		buyingGoods.RefreshNextFreePurchaseTime (WWWUtil.recentNow);
		PacketErrorcode.BuyGoodsFail (text, Refresh);
    }

    private void OnConnectToChannel()
    {
        Global.progress.Hide();
    }

    private void OnConnectToChannelFailed(string error)
    {
        Global.progress.Hide();
    }
}
