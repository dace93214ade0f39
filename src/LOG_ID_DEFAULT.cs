/// <summary>
/// Log ids sent with Plugins.FenretoS.SendLog as (int).
/// </summary>
public enum LOG_ID_DEFAULT
{
	LOG_ID_APP_START = 1,
	LOG_ID_PATCH_START = 2,
	LOG_ID_PATCH_END = 3,
	LOG_ID_LOADING_END = 4,
	LOG_ID_JOIN = 5,
	LOG_ID_LOGIN = 6,
	LOG_ID_LEVELUP = 7,
	LOG_ID_CHANGE_MAIN_HERO = 8,
	LOG_ID_UNLOCK_TEAM_SLOT = 9,
}
