/// <summary>
/// The game's log categories (not UnityEngine.LogType), sent as (int).
/// </summary>
public enum LogType
{
	LOGIN = 1,
	GAMEPLAY = 2,
	MASTERY = 3,
	EVOLUTION = 4,
}
