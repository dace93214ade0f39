/// <summary>
/// Three reward rank kinds with fixed numbers 1 to 3; 0 names none.
/// </summary>
public enum ALLIANCEWAR_REWARD_RANK_TYPE
{
	Rank = 1,
	Rate = 2,
	Mvp = 3,
}
