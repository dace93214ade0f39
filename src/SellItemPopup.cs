/// <summary>
/// Asks before selling: the message and the gold the sale brings, then onSell on OK. The price
/// confirmation is the CashPopup's.
/// </summary>
public static class SellItemPopup
{
	public static void Show(string message, int price, PopupBase.OnDelegate onSell)
	{
		Global.GetPrefab<CashPopup>().Show(Localization.Get("LB_POPUP"), message, Localization.Get("BTN_OK"), PRICE_TYPE.GOLD, price, onSell);
	}
}
