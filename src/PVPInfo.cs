public enum PVP_MODE
{
	/// <summary>
	/// NotPvp is 0, so an unset mode reads as not PvP.
	/// </summary>
	NotPvp,
	Timeline,
	BattleWorld
}

public enum PVP_PLAYSTATE
{
	Single,
	Multi,
	MultiAIPlay
}

public enum PVPTeam
{
	Blue,
	Red
}
