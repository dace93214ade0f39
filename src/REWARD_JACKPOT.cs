/// <summary>
/// Reward tiers run from NONE at 0 to JACKPOT_02 at 3.
/// </summary>
public enum REWARD_JACKPOT
{
	NONE,
	NORMAL,
	JACKPOT_01,
	JACKPOT_02
}
