/// <summary>
/// Log ids sent with Plugins.FenretoS.SendLog as (int).
/// </summary>
public enum LOG_ID
{
	LOG_ID_DEFAULT = 1,
	LOG_ID_GAME = 2,
	LOG_ID_FRIEND = 3,
	LOG_ID_ISO = 4,
	LOG_ID_SHOP = 5,
	LOG_ID_HERO = 6,
	LOG_ID_CUSTOM = 7,
	LOG_ID_INVITE = 8,
	LOG_ID_MISSION = 9,
	LOG_ID_EVENT = 10,
	LOG_ID_MAILBOX = 11,
}
