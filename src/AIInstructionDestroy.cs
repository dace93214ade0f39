/*
 * Sends its own AI to GotoDie on the first Update and finishes at once.
 */
using UnityEngine;

public class AIInstructionDestroy : AIInstructionHandler
{
	public AIInstructionDestroy(AI _ai)
	{
		ai = _ai;
	}
	
	public override bool Update()
	{
		ai.GotoDie(ai, true);
		
		return true;
	}
}
