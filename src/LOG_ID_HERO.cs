/// <summary>
/// Log ids sent with Plugins.FenretoS.SendLog as (int).
/// </summary>
public enum LOG_ID_HERO
{
	LOG_ID_CHARACTER_EVO = 1,
	LOG_ID_CHARACTER_AWAKEN = 2,
	LOG_ID_CHARACTER_TIERUP = 3,
	LOG_ID_CHARACTER_BEYOND = 4,
	LOG_ID_SKILL = 5,
	LOG_ID_EXPCHIPUSE = 6,
	LOG_ID_TIER_EXPUP_USE = 7,
}
