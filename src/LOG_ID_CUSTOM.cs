/// <summary>
/// Log ids sent with Plugins.FenretoS.SendLog as (int).
/// </summary>
public enum LOG_ID_CUSTOM
{
	LOG_ID_GAMESETTING = 1,
	LOG_ID_COMMUNITYOPEN = 2,
	LOG_ID_SERVERINFORMATION = 3,
	LOG_ID_NETWORK_STAT = 4,
}
