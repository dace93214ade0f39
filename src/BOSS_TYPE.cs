/*
 * Boss kinds as explicit ints; NONE is 1, so a default of zero matches no member.
 */
using UnityEngine;

public enum BOSS_TYPE : int
{
	NONE = 1,
	MID = 2,
	FINALE = 3,
}
