/// <summary>
/// Multiplayer in-game messages and result user states; NONE is 0 in both.
/// </summary>
public enum MULTI_INGAME_MSG
{
	NONE,
	REVIVE_COUNTDOWN,
	DISCONNECT,
	MULTI_16
}

public enum MULTI_RESULT_USER_STATE
{
	NONE,
	EXIT,
	RETRY
}
