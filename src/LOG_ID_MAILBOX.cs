/// <summary>
/// Log ids sent with Plugins.FenretoS.SendLog as (int).
/// </summary>
public enum LOG_ID_MAILBOX
{
	LOG_ID_REWARD = 1,
}
