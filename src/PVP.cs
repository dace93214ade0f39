public static class PVP
{
	/// <summary>
	/// rank_type of an arena reward row: a rank range, a ratio range in permille, or a play count.
	/// </summary>
	public enum Reward
	{
		Rank = 1,
		Ratio = 2,
		Join = 3,
	}
}
