/// <summary>
/// Log ids sent with Plugins.FenretoS.SendLog as (int).
/// </summary>
public enum LOG_ID_MISSION
{
	LOG_ID_MISSION_START = 1,
	LOG_ID_MISSION_COMPLETE = 2,
	LOG_ID_GUIDE_MISSION_COMPLETE = 3,
}
