/*
 * Sets switch idx to the on flag and finishes at once; idx is param rounded to the nearest
 * integer, so 2.6 gives 3.
 */
using UnityEngine;

public class AIInstructionSwitch : AIInstructionHandler
{
	int idx = 0;
	bool on = false;

	public AIInstructionSwitch(AI _ai, float param, bool on)
	{
		ai = _ai;
		
		idx = Mathf.RoundToInt(param);
		this.on = on;
	}
	
	public override bool Update()
	{
		ai.SetSwitch(idx, on);
		return true;
	}
}
