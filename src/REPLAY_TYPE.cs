/*
 * Replay modes: NONE is 0, PLAY is 1 and RECORD is 2.
 */
using UnityEngine;

public enum REPLAY_TYPE
{
	NONE,
	PLAY,
	RECORD
}
