/// <summary>
/// Leagues run from Legacy at 0 to Ultimate at 6; the rank views end with Max at 5.
/// </summary>
public enum PVPLeague
{
	Legacy,
	Bronze,
	Silver,
	Gold,
	Platinum,
	Vibranum,
	Ultimate
}

public enum PVPRankType
{
	MyLeague,
	AmazingLeague,
	AmazingLeague1WeekAgo,
	AmazingLeague2WeekAgo,
	AmazingLeague3WeekAgo,
	Max
}
