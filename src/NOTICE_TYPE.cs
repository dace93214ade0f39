/// <summary>
/// URGENT is 0, so an unset notice type reads as URGENT.
/// </summary>
public enum NOTICE_TYPE
{
	URGENT,
	MAINTENANCE,
	EVENT,
	EVENT_DRAW_HERO,
	PUSH_REWARD,
	UNDER_MAINTENANCE
}
