using UnityEngine;

public enum MOB_TYPE
{
	Normal,
	BossNone,
	BossMiddle,
	BossFinal,
	BossMiddleBossHp,
	/// <summary>
	/// The last boss type: IsBoss counts BossMiddle to BossOld.
	/// </summary>
	BossOld,
	BossTypeMax,
	/// <summary>
	/// BossTypeMax is 6; Intrusion jumps to 10001, leaving the values between unnamed.
	/// </summary>
	Intrusion = 10001,
	SummonByPlayer = 20001,
	SummonByEnemy = 20002,
	SUMMON_MOB_PLAYER = SummonByPlayer,
	SUMMON_MOB_ENEMY = SummonByEnemy,
	Max__ = 20003
}

public enum MOVE_TYPE
{
	Normal,
	Guided,
	Snake
}

public enum MOB_LINKTYPE
{
	None,
	All
}

public enum MOB_DEATH_EFFECT
{
	BurnDown,
	FadeOut
}
