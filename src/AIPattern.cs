/*
 * A serializable, ordered list of AIInstructions played one at a time on each Update. Begin counts
 * a play, rewinds the cursor and begins every instruction. Update moves on when the current
 * instruction reports done, wraps to 0 and marks the cycle. IsFinished becomes true when the play
 * count reaches playCountMax, either at a wrap or when an instruction's duration forces a phase.
 * End wraps the count and ends every instruction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AIPattern
{
    public int playCountMax = 0;
    public int percent = 0;
    public bool isStartPattern = false;
	public bool completeCycle = false;
	public bool forceCompleteCycle = false;

	[NonSerialized][HideInInspector]public int forcePhase = 0;
    [NonSerialized][HideInInspector]public bool isStartPatternPlayed = false;

    bool isFinished = false;
	int playCount = 0;
	int curInstruction = 0;
	bool cycled = false;
	bool changeInstruction = false;
	public List<AIInstruction> instructionList = new List<AIInstruction>();

    public bool IsFinished
    {
        get
        {
            // A start pattern always reports finished.
            if (isStartPattern) return true;
            return isFinished;
        }
        set
        {
            isFinished = value;
        }
    }

    public bool CheckCondition
    {
        // With completeCycle, this is true only on the Update that wrapped. Otherwise it is true
        // once after each instruction change, and reading it consumes that.
        get {
			if(completeCycle) return cycled;
			if(changeInstruction) {
				changeInstruction = false;
				return true;
			}

            return false;
        }
    }

    public AIInstruction CurInstruction
    {
        get
        {
			if(curInstruction < instructionList.Count)
				return instructionList[curInstruction];
			return null;
        }
    }
	
	public int instructionIdx
	{
		get{ return curInstruction; }
	}

	public int PlayCount
    {
        get { return playCount; }
    }

    public void Begin(AI ai)
    {
        playCount ++;
		curInstruction = 0;
		cycled = false;
		changeInstruction = false;
		// -1 means no phase is forced.
		forcePhase = -1;
		
		for(int i = 0, n = instructionList.Count; i < n; ++i)
		{
			instructionList[i].Begin(ai);
		}
    }

    public void End()
    {
        // With playCountMax 0 the count resets every time; otherwise, with max 3, a count of 3
        // becomes 0 and a count of 2 stays 2.
        if (playCountMax == 0)
        {
            playCount = 0;
        }
        else
        {
            playCount %= playCountMax;
        }

        curInstruction = 0;
        cycled = false;
        changeInstruction = false;

        for (int i = 0, n = instructionList.Count; i < n; ++i)
        {
            instructionList[i].End();
        }
    }
    
    public void Reset()
    {
        End();
        // Reset also lets a start pattern play again.
        isStartPatternPlayed = false;
    }
	
	public bool Update()
	{
		// Cleared on each call, so cycled is true only on the Update that wraps.
		cycled = false;
		
		AIInstruction instr = CurInstruction;
		if(instr != null)
		{
			if(instr.Update()) 
			{
				instr.End();
				++curInstruction;
				changeInstruction = true;
			}
			else
			{
				forcePhase = instr.UpdateDuration();
				// When playCountMax is 0, playCount >= playCountMax always holds, so any forced
				// phase finishes the pattern.
				if(forcePhase != -1 && playCount >= playCountMax)
				{
					isFinished = true;	
				}				
			}
			
			// With an empty list CurInstruction is null, so Update does nothing and returns false.
			if(curInstruction >= instructionList.Count)
			{
				curInstruction = 0;
				cycled = true;
				if(playCount >= playCountMax)
				{
					isFinished = true;	
				}
				// true is returned only on the Update that completes a cycle.
				return true;
			}
		}

		return false;
	}

    public void AddInstruction(AI_INSTRUCTION type, float duration, float param = 0.0f, string paramString = null, int durationPhaseIdx = 0)
    {
        AIInstruction item = new AIInstruction();

        item.type = type;
        item.param = param;
        item.paramString = paramString;
        item.duration = duration;
        item.durationPhaseIdx = durationPhaseIdx;

        instructionList.Add(item);
    }
}
