public enum MISSION_ACHIEVE_TYPE
{
	NONE,
	/// <summary>
	/// Values 1 to 47 have no name; TUTORIAL_CLEAR follows HERO_EXCHANGE as 52.
	/// </summary>
	MOVE_SCENE = 48,
	HERO_EXCHANGE = 51,
	TUTORIAL_CLEAR,
	/// <summary>
	/// Completing a quest of this type shows the mission alarm popup.
	/// </summary>
	ENFORCE_GACHA
}

public enum MISSION_CATEGORY
{
	NONE,
	DAY,
	WEEK,
	SEQ,
	EVENT,
	ALLIANCE_DAY = 100,
	ALLIANCE_WEEK,
	EVENT_QUEST = 200,
	GUIDE_HERO_QUEST = 300,
	GUIDE_GROW_QUEST,
	/// <summary>
	/// The guide quest of a player who is not on the growth track.
	/// </summary>
	GUIDE_QUEST = GUIDE_HERO_QUEST,
}

public enum MISSION_STATUS
{
	PROGRESS,
	ACHIEVE,
	COMPLETE
}
