/// <summary>
/// Log ids sent with Plugins.FenretoS.SendLog as (int).
/// </summary>
public enum LOG_ID_SHIELD
{
	LOG_ID_LEVELUPHERO = 1,
	LOG_ID_SHIELDSKILLADD = 2,
}
