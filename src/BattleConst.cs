/// <summary>
/// Constants of the battle tables.
/// </summary>
public static class BattleConst
{
	/// <summary>
	/// Attack type a mob ignores, as written in the mob table; 0 ignores nothing.
	/// </summary>
	public enum IgnoreAttackType
	{
		BUFF = 1,
		MAGIC,
		PHYSICS
	}
}
