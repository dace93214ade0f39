/*
 * Level failure reasons, level outcomes and sound cues; each None member is 0.
 */
using UnityEngine;

public enum LEVEL_FAIL_REASON
{
	None,
	HeroAllDead,
	TimeOver
}

public enum LEVEL_RESULT
{
	None,
	Clear,
	Fail,
	Draw,
	Win,
	Loss,
	GiveUp
}

public enum LEVEL_SOUND
{
	RESULT_FAIL,
	RESULT_CLEAR,
	SUMMON_FRIEND,
	DOOR_OPEN,
	BOSS_DEAD
}
