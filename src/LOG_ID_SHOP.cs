/// <summary>
/// Log ids sent with Plugins.FenretoS.SendLog as (int).
/// </summary>
public enum LOG_ID_SHOP
{
	LOG_ID_BUY = 1,
	LOG_ID_SHOPBUY = 2,
	LOG_ID_LISTRENEW = 3,
	LOG_ID_FIRSTSHOPOPEN = 4,
	LOG_ID_DIMENSIONSHOPBUY = 5,
	LOG_ID_GET_SERVICE_REWARD = 6,
}
