/// <summary>
/// Mode bits of an alliance ability. Column n of the table (n from 0) sets bit n + 1, and the bit
/// number is also the ABILITY_MODE_ text key.
/// </summary>
public enum ABILITY_APPLYMODE
{
	DailyMission = 1 << 1,
	EleteMission = 1 << 2,
	NormalMission = 1 << 3,
	SpecialMission = 1 << 4,
	VillainSiege = 1 << 5,
	PVP = 1 << 6,
	DimensionRift = 1 << 7,
	AllianceWar = 1 << 8,
	Raid = 1 << 9,
	TournamentPvp = 1 << 10
}
