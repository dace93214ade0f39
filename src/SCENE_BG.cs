/// <summary>
/// Scene background kinds by number; None aliases NONE, both zero.
/// </summary>
public enum SCENE_BG
{
	NONE = 0,
	None = NONE,
	Main = 1,
	Lobby_NotUsed = 2,
	Manage = 3,
	Mission = 4,
	Mode = 5,
	Stage = 6,
	Talk = 7,
	ShieldLab = 8,
	Custom = 9,
	Team = 10,
	Raid = 11,
	Tournament = 12,
}
