/// <summary>
/// Nine state names, from Idle at 0 to AutoPlay at 8.
/// </summary>
public enum STATE_NAME
{
	Idle,
	Targeted,
	Hit,
	Die,
	Striker,
	PartyMove,
	Appearance,
	Disappearance,
	AutoPlay
}
