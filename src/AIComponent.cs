/*
 * Runs an AI's behaviour as a list of phases, at most one of them current. SetAI gives every phase
 * the AI and enables each by its index in the AI's data; then each UpdateManualy call may switch
 * phase before updating the current one. A switch happens when the current pattern forces a phase
 * index, or when the phase has finished or its pattern's condition holds; then the first enabled
 * phase whose condition passes wins, so list order sets priority.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AIComponent : MonoBehaviour
{
	public bool alwaysUpdate;
	private AIPhase curPhase;
	private AI ai;
	public List<AIPhase> phaseList = new List<AIPhase>();

	public AI Ai
	{
		get { return ai; }
	}

	/// <summary>
	/// Linear search for the current phase; -1 when there is none.
	/// </summary>
	public int phaseIdx
	{
		get
		{
			for (int i = 0; i < phaseList.Count; i++)
			{
				if (phaseList[i] == curPhase)
					return i;
			}
			return -1;
		}
	}

	public int patternIdx
	{
		get
		{
			if (curPhase == null)
				return -1;
			return curPhase.patternIdx;
		}
	}

	public int instructionIdx
	{
		get
		{
			if (curPhase == null)
				return -1;
			if (curPhase.CurPattern == null)
				return -1;
			return curPhase.CurPattern.instructionIdx;
		}
	}

	public AIPattern curPattern
	{
		get
		{
			if (curPhase == null)
				return null;
			return curPhase.CurPattern;
		}
	}

	public AIInstruction curInstruction
	{
		get
		{
			if (curPattern == null)
				return null;
			return curPattern.CurInstruction;
		}
	}

	public bool phaseFinish
	{
		get { return curPhase == null || curPhase.IsFinish; }
	}

	/// <summary>
	/// Also true when a phase has no current pattern, so such a phase can always be replaced.
	/// </summary>
	public bool patternCheckCondition
	{
		get { return curPhase != null && (curPhase.CurPattern == null || curPhase.CurPattern.CheckCondition); }
	}

	public bool enableChange
	{
		get { return phaseFinish || patternCheckCondition; }
	}

	private int ForcePhase
	{
		get
		{
			int forcePhase = -1;
			if (curPhase != null && curPhase.CurPattern != null)
				forcePhase = curPhase.CurPattern.forcePhase;
			return forcePhase;
		}
	}

	private bool ForceCompleteCycle
	{
		get
		{
			if (curPhase == null)
				return false;
			if (curPhase.CurPattern == null)
				return false;
			return curPhase.CurPattern.forceCompleteCycle;
		}
	}

	public void PhraseEnd()
	{
		if (curPhase != null)
			curPhase.End();
		curPhase = null;
	}

	public void ResetComponent()
	{
		if (curPhase != null)
			curPhase.Reset();
		curPhase = null;
	}

	public void SetAI(AI ai)
	{
		this.ai = ai;
		for (int count = phaseList.Count, i = 0; i < count; i++)
		{
			AIPhase phase = phaseList[i];
			phase.enabled = ai.data.IsEnableAIPhase(i);
			phase.SetAI(ai);
		}
	}

	public void UpdateManualy(bool updatedEnable)
	{
		// Skipped unless the caller allows it, the pattern demands a complete cycle, or
		// alwaysUpdate is set.
		if (!updatedEnable && !ForceCompleteCycle && !alwaysUpdate)
			return;

		// While the pattern keeps a forcePhase other than -1, the phase is ended and begun again
		// on every update, even if already current.
		if (ForcePhase != -1)
			SelectPhase(ForcePhase, true);
		else if (enableChange)
			ChangePhase();

		if (curPhase != null)
			curPhase.Update();
	}

	public void ChangePhase()
	{
		int index = GetCheckCondition();
		if (index != -1)
			SelectPhase(index, false);
	}

	public int GetCheckCondition()
	{
		for (int count = phaseList.Count, i = 0; i < count; i++)
		{
			AIPhase phase = phaseList[i];
			if (!phase.enabled)
				continue;
			if (!phase.CheckCondition())
				continue;
			return i;
		}
		return -1;
	}

	public void SelectPhaseWithPhaseIndex(int _phaseIndex)
	{
		if (!SelectPhase(_phaseIndex, true))
		{
			Debug.LogError(string.Format("[Error] SelectPhaseWithPhaseIndex, phaseIndex={0}, MaxSize={1}", _phaseIndex, phaseList.Count - 1), LogFilter.SYSTEM);
		}
	}

	/// <summary>
	/// Out-of-range indexes return false and leave the current phase alone. Choosing the current
	/// phase again restarts it only when forced or finished.
	/// </summary>
	private bool SelectPhase(int i, bool force = false)
	{
		if (i < 0 || i >= phaseList.Count)
			return false;

		AIPhase phase = phaseList[i];
		if (curPhase != phase || force)
		{
			if (curPhase != null)
				curPhase.End();
			phase.Begin(ai);
			curPhase = phase;
		}
		else if (curPhase.IsFinish)
		{
			curPhase.Begin(ai);
		}
		return true;
	}
}
