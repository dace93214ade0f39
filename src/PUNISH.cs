/*
 * Each penalty is a distinct power of two, so values can be OR-ed together; for example, Login |
 * PVPPlay is 10.
 */
using System.Net.Security;

public enum PUNISH
{
	None = 0,
	ZeroProfit = 1,
	Login = 2,
	SurvivalPlay = 4,
	PVPPlay = 8,
	PVPNewbiePlay = 16,
	BossPlay = 32,
	SurvivalRanking = 64,
	PVPRanking = 128,
	PVPNewbieRanking = 256,
	BossRanking = 512
}
