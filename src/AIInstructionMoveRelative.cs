/*
 * Moves the AI by a fixed offset from where it stands when the move starts, walking until the nav
 * agent has no path left.
 */
using System;
using UnityEngine;

public class AIInstructionMoveRelative : AIInstructionHandler
{
	private Vector3 relativePos;
	private Vector3 destPos;

	public AIInstructionMoveRelative(AI _ai, string paramString)
	{
		ai = _ai;
		// Read as x,y,z; anything but exactly three entries leaves the offset zero, and
		// float.Parse uses the current culture.
		string[] values = paramString.Split(CommonUtil.split_comma, StringSplitOptions.RemoveEmptyEntries);
		if (values.Length == 3)
		{
			relativePos.x = float.Parse(values[0]);
			relativePos.y = float.Parse(values[1]);
			relativePos.z = float.Parse(values[2]);
		}
	}

	public override bool Update()
	{
		if (ai.navAgent == null || !ai.navAgent.enabled)
			return true;
		if (!ai.IsMovable())
			return false;

		if (!playing)
		{
			// The destination comes from the position at the first movable update, not at
			// construction.
			destPos = ai.GetPosition() + relativePos;
			playing = true;
			ai.SetDest(destPos, SPEED_TYPE.WALK);
		}

		if (ai.navAgent.hasPath || ai.navAgent.pathPending)
		{
			if (!ai.aniCtrl.IsPlaying("walk"))
				ai.aniCtrl.Play("walk", false);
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
