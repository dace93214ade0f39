/*
 * Teleports the AI by a fixed x,y,z offset through its nav agent in one movable update, then stops
 * it.
 */
using System;
using UnityEngine;

public class AIInstructionWarp : AIInstructionHandler
{
	private Vector3 destRelativePos = Vector3.zero;

	public AIInstructionWarp(AI _ai, string paramString)
	{
		ai = _ai;
		string[] values = paramString.Split(CommonUtil.split_comma, StringSplitOptions.RemoveEmptyEntries);
		// Anything but three entries leaves the offset zero, so the warp lands in place.
		if (values.Length == 3)
			destRelativePos = new Vector3(float.Parse(values[0]), float.Parse(values[1]), float.Parse(values[2]));
	}

	public override bool Update()
	{
		if (ai.IsMovable())
		{
			Vector3 destPos = ai.GetPosition() + destRelativePos;
			ai.navAgent.Warp(destPos);
			ai.MoveStop();
			return true;
		}
		return false;
	}
}
