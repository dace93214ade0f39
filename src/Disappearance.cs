/*
 * Removes a character from play through its disappear animation. It becomes untargetable, with its
 * HP bar and collision turned off, and may show a speech bubble in single player. Once the clip
 * stops playing, the character is set inactive and the state disables itself.
 */
using UnityEngine;

public class Disappearance : State
{
	public override STATETYPE StateType
	{
		get
		{
			return STATETYPE.DISAPPEARANCE;
		}
	}



	void OnEnable()
	{
		ai.ShowHPBar(false);
		ai.IsTargetOff = true;

		ai.aniCtrl.Play(ai.data.regenData.disappearAni);
		ai.EnableCollision(false, true);

		if (!LevelPlayData.IsMulti() && null != ai.data.regenData && !string.IsNullOrEmpty(ai.data.regenData.disappearSpeech))
		{
			// The bubble shows for the clip length plus 0.5 s, capped at 1.3 s: a 0.5 s clip gives
			// 1.0 s.
			float showTime = Mathf.Min(ai.aniCtrl.GetAnimationLength(ai.data.regenData.disappearAni) + 0.5f, 1.3f);
			BubbleTextManager.Instance.ShowBubbleText(ai, Localization.Get(ai.data.regenData.disappearSpeech), showTime, 0);
		}
	}

	void OnDisable()
	{
		Stop();
	}

	void Update()
	{
		if (!ai.aniCtrl.IsPlaying(ai.data.regenData.disappearAni))
		{
			Stop();
		}
	}

	void Stop()
	{
		if (ai != null)
		{
			ai.SetInActiveForPlay();
		}

		// Disabling also fires OnDisable, which calls Stop once more.
		enabled = false;
	}
}
