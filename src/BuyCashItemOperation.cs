/// <summary>
/// The steps before an in-app (cash) purchase, shared by the shop screens: the check that buying is
/// possible now and the confirmations the store needs.
/// </summary>
public static class BuyCashItemOperation
{
	/// <summary>
	/// Billing sends the platform player id along (cID), so without one there is nothing to bill.
	/// </summary>
	public static bool CanBuyCashItem()
	{
		return Plugins.FenretoS.hasPlayerId;
	}

	/// <summary>
	/// A subscription bought without a connected platform channel is confirmed with the warning
	/// first, as the shop list does; otherwise startBilling runs at once.
	/// </summary>
	public static void BuyCashItem(ShopItemData goodsData, PopupUI.PopupDelegate startBilling)
	{
		if (goodsData.IsSubscription && !Plugins.FenretoS.isChannelConnected)
		{
			BuyConfirmPopup.Show(goodsData, string.Format(Localization.Get("SHOP_OKCANCEL_WARNING"), goodsData.name), startBilling);
		}
		else if (startBilling != null)
		{
			startBilling();
		}
	}
}
