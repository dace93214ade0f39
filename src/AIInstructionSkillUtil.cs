/// <summary>
/// Under Silence, swaps a non-combo skill for the AI's combo skill, keeping the original when the
/// combo index is negative.
/// </summary>
public class AIInstructionSkillUtil
{
	public static int GetUseableSkillIndex(AI mobAI, int useSkillIndex)
	{
		int skillIndex = useSkillIndex;
		if (mobAI.buffManager.IsExist(ABILITY.Silence) && !mobAI.skillManager.IsComboSkill(skillIndex))
		{
			skillIndex = mobAI.skillManager.GetComboSkillIndex();
			if (skillIndex < 0)
				skillIndex = useSkillIndex;
		}
		return skillIndex;
	}
}
