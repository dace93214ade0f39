/*
 * Sets IsTargetOff to the inverse of param's flag and finishes at once; a param that truncates to
 * 0, such as 0.9, sets IsTargetOff to true.
 */
using UnityEngine;

public class AIInstructionTargetOnOff : AIInstructionHandler
{
	bool on = false;
	
	public AIInstructionTargetOnOff(AI _ai, float param)
	{
		ai = _ai;

		if ((int)param == 0)
		{
			on = false;
		}
		else
		{
			on = true;
		}
	}
	
	public override bool Update()
	{
		ai.IsTargetOff = !on;
		return true;
	}
}
