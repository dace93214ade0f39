/*
 * Log categories numbered from 0; MAX is 21, the count of the categories before it.
 */
using UnityEngine;

public enum LogFilter
{
	SYSTEM,
	NETWORK,
	NMLOG,
	FENRETOS,
	IAP,
	PLUGINS,
	ANIMATION,
	TUTORIAL,
	GAME,
	MULTI,
	DECK,
	PATCH,
	MULTIROOM,
	AZURELOG,
	AI,
	SKILL,
	CHAT,
	PROFILE,
	RESOURCE,
	BATTLE_BALLANCE,
	CSV,
	MAX
}
