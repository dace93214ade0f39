/// <summary>
/// Serialized settings for one AI step that build their handler on the first Begin and forward End,
/// Update and UpdateDuration to it.
/// </summary>
[System.Serializable]
public class AIInstruction
{
	public AI_INSTRUCTION type;
	public float param;
	public string paramString;
	public float duration;
	public int durationPhaseIdx;
	public AI_INSTRUCTION_CONDITION condition;
	private AIInstructionHandler handler;

	public void Begin(AI ai)
	{
		// Later Begin calls reuse the handler; End resets it so the step starts fresh.
		if (handler == null)
		{
			handler = AIInstructionHandler.Create(ai, type, param, paramString, condition);
			handler.ai = ai;
			handler.duration = duration;
			handler.durationPhaseIdx = durationPhaseIdx;
			handler.Reset();
		}
	}

	public void End()
	{
		if (handler != null)
		{
			handler.End();
			handler.Reset();
		}
	}

	public bool Update()
	{
		if (handler != null)
			return handler.Update();
		// With no handler the step never finishes and UpdateDuration reports -1.
		return false;
	}

	public int UpdateDuration()
	{
		if (handler != null)
			return handler.UpdateDuration();
		return -1;
	}
}
