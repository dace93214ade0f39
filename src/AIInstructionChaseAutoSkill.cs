/*
 * Chases a target chosen by condition and lets the AI pick an automatic skill. The step finishes
 * once a skill it started has ended. With no target it searches for one and idles in its default
 * animation.
 */
using UnityEngine;

public class AIInstructionChaseAutoSkill : AIInstructionHandler
{
	AI_INSTRUCTION_CONDITION condition;
	
	public AIInstructionChaseAutoSkill(AI _ai, float param, AI_INSTRUCTION_CONDITION condition)
	{
		ai = _ai;
		
		this.condition = condition;
	}
	
	public override bool Update()
	{
		if (playing)
		{
			if (ai.skillManager.GetUsingSkillIndex() == -1)
			{
				return true;
			}
		}

		if (!ai.IsMovable()) return false;

		if (ai.targetObject.IsNull())
		{
			ai.SetTargetObject(ai.FindTarget(condition));
			ai.StopNavMeshAgent();
			ai.PlayDefaultAni(true, false);
		}
		else
		{
			if (ai.IsHitState()) return false;

			if (!ai.skillManager.IsUsingSkill())
			{
				// With SUMMONER_BYPLAYER the target is looked up again before every skill attempt.
				if (condition == AI_INSTRUCTION_CONDITION.SUMMONER_BYPLAYER)
				{
					ai.SetTargetObject(ai.FindTarget(condition));
				}

				// The argument is true in PvP.
				ai.UseAutoSkill(LevelPlayData.IsPvP());

				// Once a skill starts, the step waits for the skill to end before finishing.
				if (ai.skillManager.IsUsingSkill())
				{
					playing = true;
					return false;
				}
				
				// NEAR re-targets every frame to track the closest enemy. Other conditions
				// re-target only when the current target can no longer be targeted.
				if (condition == AI_INSTRUCTION_CONDITION.NEAR || !ai.targetObject.ai.CanBeTarget(true))
				{
					ai.SetTargetObject(ai.FindTarget(condition));
				}
				
				if(!ai.aniCtrl.IsPlaying("dash"))
					ai.aniCtrl.Play("dash");
				
				ai.GoToTarget();
			}
		}
		return false;
	}
}
