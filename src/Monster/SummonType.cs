/*
 * Two values: Skill is 0, the default, and Instruction is 1.
 */
namespace Monster
{
	public enum SummonType
	{
		Skill,
		Instruction
	}
}
