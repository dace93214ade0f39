/// <summary>
/// Log ids sent with Plugins.FenretoS.SendLog as (int).
/// </summary>
public enum LOG_ID_INVITE
{
	LOG_ID_FRIEND_INVITE = 1,
	LOG_ID_GAME_INVITE = 2,
	LOG_ID_SNS_SHOWOFF = 3,
}
