/// <summary>
/// Log ids sent with Plugins.FenretoS.SendLog as (int).
/// </summary>
public enum LOG_ID_EVENT
{
	LOG_ID_MONTH_WEEK_ATTENDANCE = 1,
	LOG_ID_SHOPBUY = 2,
}
