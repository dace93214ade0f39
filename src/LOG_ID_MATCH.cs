/// <summary>
/// Log ids sent with Plugins.FenretoS.SendLog as (int).
/// </summary>
public enum LOG_ID_MATCH
{
	LOG_ID_EVENT_ARENA_MATCH = 1,
}
