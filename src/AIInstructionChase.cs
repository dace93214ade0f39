/// <summary>
/// Dashes toward a target, picking one by condition when none is set, and finishes once within dist
/// of it; without a target the AI idles.
/// </summary>
public class AIInstructionChase : AIInstructionHandler
{
	private float dist;
	private AI_INSTRUCTION_CONDITION condition;

	public AIInstructionChase(AI _ai, float param, AI_INSTRUCTION_CONDITION condition)
	{
		ai = _ai;
		dist = param;
		this.condition = condition;
	}

	public override bool Update()
	{
		// A hit or immobile AI neither moves nor finishes this frame.
		if (ai.IsHitState())
			return false;
		if (!ai.IsMovable())
			return false;

		if (ai.targetObject.IsNull())
			ai.SetTargetObject(ai.FindTarget(condition));

		if (ai.targetObject.IsNull())
		{
			if (!ai.aniCtrl.IsPlaying("idle"))
				ai.aniCtrl.Play("idle", false);
		}
		else
		{
			if (!ai.aniCtrl.IsPlaying("dash"))
				ai.aniCtrl.Play("dash", false);
			ai.GoToTarget();
		}

		if (ai.CheckTargetDistance(dist))
			return true;
		return false;
	}
}
