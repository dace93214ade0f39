/// <summary>
/// One attack of a tournament match: who attacked whom, when, and how it ended for the attacker.
/// </summary>
[JsonContract]
public class TournamentResultData
{
	[JsonMember("attackUID")]
	public long attackUserId;

	[JsonMember("defenseUID")]
	public long defenseUserId;

	[JsonMember("time")]
	public long time;

	[JsonMember("battleResult")]
	public TOURNAMENT_MATCH_STATE attackState;
}
