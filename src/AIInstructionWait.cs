/*
 * Holds the AI in its default animation for param seconds, finishing once that time has passed.
 */
using UnityEngine;

public class AIInstructionWait : AIInstructionHandler
{
	private float duration_;
	private float elapsed_;

	public AIInstructionWait(AI _ai, float param)
	{
		ai = _ai;
		duration_ = param;
		elapsed_ = 0f;
	}

	public override bool Update()
	{
		bool interrupted = false;
		if (!ai.IsPlayingDefaultAni())
			interrupted = true;

		// If another animation replaced the default one, idle is restored once the AI is free;
		// time already counted is kept, not restarted.
		if (interrupted || !playing)
		{
			if (!ai.IsMovable())
				return false;
			if (ai.skillManager != null && ai.skillManager.IsUsingSkill())
				return false;

			ai.StopNavMeshAgent();
			ai.PlayDefaultAni(true, false);
			playing = true;
			return false;
		}

		elapsed_ += Time.deltaTime;
		if (elapsed_ >= duration_)
			return true;
		return false;
	}

	public override void End()
	{
		elapsed_ = 0f;
	}
}
