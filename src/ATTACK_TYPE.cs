/// <summary>
/// Names of ATTACKTYPE values used where the code compares skill and status attack types.
/// </summary>
public static class ATTACK_TYPE
{
	public const ATTACKTYPE None = ATTACKTYPE.None;
	public const ATTACKTYPE PASSIVESKILL = ATTACKTYPE.PassiveSkill;
}
