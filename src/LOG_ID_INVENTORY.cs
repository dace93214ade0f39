/// <summary>
/// Log ids sent with Plugins.FenretoS.SendLog as (int).
/// </summary>
public enum LOG_ID_INVENTORY
{
	LOG_ID_ITEMSELL = 1,
}
