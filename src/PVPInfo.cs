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
	/// <summary>
	/// The state before Reset or SetState: a PvP play that never started.
	/// </summary>
	None,
	Single,
	Multi,
	MultiAIPlay
}

/// <summary>
/// The room master plays Team0 (Monster.PVPTeam.PVPTeamMaster); the modes name the two sides
/// their own way.
/// </summary>
public enum PVPTeam
{
	Team0,
	Team1,
	ALLY = Team0,
	ENEMY = Team1,
	PVP_TEAM_LEFT = Team0,
	PVP_TEAM_RIGHT = Team1,
}
