/*
 * Walks or dashes the AI to a numbered regen point and finishes when the nav agent has no path
 * left.
 */
using UnityEngine;

public class AIInstructionMoveRegenPoint : AIInstructionHandler
{
	private Vector3 destPos;
	private int point;
	private string anim;

	public AIInstructionMoveRegenPoint(AI _ai, float param, string paramString)
	{
		ai = _ai;
		point = (int)param;
		if (string.IsNullOrEmpty(paramString))
			anim = "walk";
		else
			anim = paramString;
	}

	public override bool Update()
	{
		// Without an enabled nav agent the step counts as done at once.
		if (ai.navAgent == null || !ai.navAgent.enabled)
			return true;
		if (!ai.IsMovable())
			return false;

		if (!playing)
		{
			GameObject regenPoint = LevelRoundData.Instance.GetRegenPoint(point);
			destPos = regenPoint.transform.position;
			// Only the exact name walk uses walk speed; any other animation dashes.
			ai.SetDest(destPos, anim == "walk" ? SPEED_TYPE.WALK : SPEED_TYPE.DASH);
			playing = true;
		}

		if (ai.navAgent.hasPath || ai.navAgent.pathPending)
		{
			if (!ai.aniCtrl.IsPlaying(anim))
				ai.aniCtrl.Play(anim, false);
			return false;
		}

		destPos = Vector3.zero;
		return true;
	}

	public override void End()
	{
		if (ai != null)
			ai.PlayDefaultAni(true, false);
		destPos = Vector3.zero;
	}
}
