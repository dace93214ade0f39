/*
 * Skill step positions and signal target kinds, each enum starting at 0.
 */
using UnityEngine;

public enum SIGNAL_SKILLSTEP
{
	FirstAndLast,
	First,
	Middle,
	Last
}

public enum SIGNAL_TARGET
{
	None,
	Player,
	Mob
}
