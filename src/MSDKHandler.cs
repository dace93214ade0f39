/*
 * Login platforms and two share targets, each enum starting at 0.
 */
using UnityEngine;

public enum LOGIN_PLATFORM
{
	Guest,
	GameCenter,
	GooglePlus,
	Facebook
}

public enum MSDK_SHARE_TYPE
{
	CHAT,
	TIMELINE
}
