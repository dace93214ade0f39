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
	UNDER_MAINTENANCE,

	/// <summary>
	/// Ranges read by MailData: mailbox notices run from BASIC to EVENT, hidden-event notices from
	/// EVENT_MOB_HUNT to EVENT_LAST (the draw-hero event is the one hidden event).
	/// </summary>
	BASIC = URGENT,
	EVENT_MOB_HUNT = EVENT_DRAW_HERO,
	EVENT_LAST = EVENT_DRAW_HERO,
}
