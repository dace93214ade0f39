/// <summary>
/// Attack type of a skill, read as a number from the skill table: 1 physical and 2 energy match the
/// texts LB_ATTACK_TYPE_1 and _2.
/// </summary>
public enum ATTACKTYPE
{
	None,
	Physical,
	Energy,
	Debuff,
	MELEE,
	/// <summary>
	/// Passive skills keep the target they were given (ATTACK_TYPE.PASSIVESKILL).
	/// </summary>
	PassiveSkill
}
