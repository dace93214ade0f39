/*
 * Each Update picks a target by condition, turns the AI toward it and finishes in that same call.
 */
using UnityEngine;

public class AIInstructionLookTarget : AIInstructionHandler
{	
	AI_INSTRUCTION_CONDITION condition;

	public AIInstructionLookTarget(AI _ai, AI_INSTRUCTION_CONDITION condition)
	{
		ai = _ai;

		this.condition = condition;
	}
	
	public override bool Update()
	{
		ai.SetTargetObject(ai.FindTarget(condition));
		ai.RotateToTarget();

		return true;
	}
}
