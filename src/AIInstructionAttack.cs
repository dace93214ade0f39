/// <summary>
/// Attacks the current target in place with one skill, choosing a target when none is set, and
/// finishes once the skill it started has ended.
/// </summary>
public class AIInstructionAttack : AIInstructionHandler
{
	private int skillIndex;
	private AI_INSTRUCTION_CONDITION condition;

	public AIInstructionAttack(AI _ai, float param, AI_INSTRUCTION_CONDITION condition, string paramString)
	{
		ai = _ai;
		// An animation name in paramString takes precedence over the numeric param as the skill
		// source.
		if (!string.IsNullOrEmpty(paramString) && ai.skillManager != null)
			skillIndex = ai.skillManager.GetSkillIndexFromAniName(paramString, false);
		else
			skillIndex = (int)param;
		this.condition = condition;
	}

	public override bool Update()
	{
		if (playing && ai.skillManager.GetUsingSkillIndex() == -1)
		{
			playing = false;
			return true;
		}

		if (!ai.IsMovable())
			return false;

		if (ai.targetObject.IsNull())
		{
			ai.SetTargetObject(ai.FindTarget(condition));
			ai.StopNavMeshAgent();
			ai.PlayDefaultAni(true, false);
		}
		else if (!ai.skillManager.IsUsingSkill())
		{
			if (condition == AI_INSTRUCTION_CONDITION.SUMMONER_BYPLAYER)
				ai.SetTargetObject(ai.FindTarget(condition));

			int useSkillIndex = AIInstructionSkillUtil.GetUseableSkillIndex(ai, skillIndex);
			// Out of range the AI does not move; it only retargets when the condition is the
			// default or the target can no longer be targeted.
			if (ai.CheckTargetDistance(ai.skillManager.GetSkillRange(useSkillIndex)))
			{
				ai.StopNavMeshAgent();
				ai.UseSkill(useSkillIndex, false);
				playing = true;
			}
			else if (condition == default(AI_INSTRUCTION_CONDITION) || !ai.targetObject.ai.CanBeTarget(true, false))
			{
				ai.SetTargetObject(ai.FindTarget(condition));
			}
		}
		return false;
	}

	public override void End()
	{
	}
}
