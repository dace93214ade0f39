/// <summary>
/// Stage themes, clear types and stage info kinds.
/// </summary>
public enum STAGE_THEME
{
	None,
	Nature,
	Swamp,
	Darkness,
	Fire,
	Star,
	Hero,
	Event = 9
}

public enum STAGE_CLEARTYPE
{
	Default,
	/// <summary>
	/// KillBoss = 0 shares the value of Default, so Survival is 1.
	/// </summary>
	KillBoss = 0,
	Survival
}

public enum STAGE_INFO
{
	MOB = 1,
	BOSS,
	ITEM,
	ITEM_HEROMAP,
	SUB_BOSS
}
