/*
 * Base for AI instruction steps, plus the factory that maps each AI_INSTRUCTION to its handler.
 * Update returns true when the step is complete, which the default does at once, and End lets a
 * step clean up. UpdateDuration is an optional timeout that hands back durationPhaseIdx, and Reset
 * clears playing and the timer before reuse.
 */
using UnityEngine;

public class AIInstructionHandler
{
	public AI ai;
	/// <summary>
	/// Set by subclasses while their action runs; the timeout does not advance while it is true.
	/// </summary>
	protected bool playing;
	public float duration;
	public int durationPhaseIdx;
	private float elapsed;

	public virtual void End()
	{
	}

	public virtual bool Update()
	{
		return true;
	}

	public virtual int UpdateDuration()
	{
		// A duration of 0 disables the timeout. Time accumulates only on calls made while not
		// playing: duration 3 at 60 frames per second fires after about 180 such calls, then
		// returns durationPhaseIdx on every call until Reset; -1 means no timeout.
		if (!playing && duration != 0f)
		{
			elapsed += Time.deltaTime;
			if (elapsed >= duration)
			{
				ai.StopNavMeshAgent();
				return durationPhaseIdx;
			}
		}
		return -1;
	}

	public void Reset()
	{
		playing = false;
		elapsed = 0f;
	}

	public static AIInstructionHandler Create(AI _ai, AI_INSTRUCTION type, float param, string paramString, AI_INSTRUCTION_CONDITION condition)
	{
		// Each handler gets only the settings its step uses; paired on/off and summon kinds share
		// one class with a flag, and unmapped types return null.
		switch (type)
		{
			case AI_INSTRUCTION.ChaseAttack:
				return new AIInstructionChaseAttack(_ai, param, condition, paramString);
			case AI_INSTRUCTION.Attack:
				return new AIInstructionAttack(_ai, param, condition, paramString);
			case AI_INSTRUCTION.Chase:
				return new AIInstructionChase(_ai, param, condition);
			case AI_INSTRUCTION.Wait:
				return new AIInstructionWait(_ai, param);
			case AI_INSTRUCTION.PlayAnimation:
				return new AIInstructionPlayAnimation(_ai, paramString);
			case AI_INSTRUCTION.Warp:
				return new AIInstructionWarp(_ai, paramString);
			case AI_INSTRUCTION.CollisionOn:
				return new AIInstructionCollision(_ai, true, param);
			case AI_INSTRUCTION.CollisionOff:
				return new AIInstructionCollision(_ai, false, param);
			case AI_INSTRUCTION.MoveToRelative:
				return new AIInstructionMoveRelative(_ai, paramString);
			case AI_INSTRUCTION.MoveToPotalPoint:
				return new AIInstructionMoveRegenPoint(_ai, param, paramString);
			case AI_INSTRUCTION.Summon:
				return new AIInstructionSummon(_ai, param, paramString, false);
			case AI_INSTRUCTION.SummonToTarget:
				return new AIInstructionSummon(_ai, param, paramString, true);
			case AI_INSTRUCTION.SwitchOn:
				return new AIInstructionSwitch(_ai, param, true);
			case AI_INSTRUCTION.SwitchOff:
				return new AIInstructionSwitch(_ai, param, false);
			case AI_INSTRUCTION.TargetOnOff:
				return new AIInstructionTargetOnOff(_ai, param);
			case AI_INSTRUCTION.AttackWithNoTarget:
				return new AIInstructionAttackWithNoTarget(_ai, param, paramString);
			case AI_INSTRUCTION.Rotate:
				return new AIInstructionRotate(_ai, param, paramString);
			case AI_INSTRUCTION.LookTarget:
				return new AIInstructionLookTarget(_ai, condition);
			case AI_INSTRUCTION.ChaseAutoSkill:
				return new AIInstructionChaseAutoSkill(_ai, param, condition);
			case AI_INSTRUCTION.Escape:
				return new AIInstructionEscape(_ai, param, paramString);
			case AI_INSTRUCTION.AreaConditionChaseAttack:
				return new AIInstructionAreaConditionChaseAttack(_ai, paramString, condition);
			case AI_INSTRUCTION.Destroy:
				return new AIInstructionDestroy(_ai);
			case AI_INSTRUCTION.LightMap:
				return new AIInstructionLightMap(param);
			case AI_INSTRUCTION.HideBG:
				return new AIInstructionHideBG(param, paramString);
			case AI_INSTRUCTION.RotateToDirection:
				return new AIInstructionRotateToDirection(_ai, param, paramString);
			case AI_INSTRUCTION.PhaseChange:
				return new AIInstructionPhaseChange(_ai, param, paramString);
			case AI_INSTRUCTION.AttackToRegenPoint:
				return new AIInstructionAttackToRegenPoint(_ai, param, paramString);
			default:
				return null;
		}
	}
}
