/*
 * Plays the clips of the attached Animation one after another, in the order the component
 * enumerates them. It pushes each clip's time forward from real elapsed time scaled by a skip
 * speed. PlayAnimation starts the clip at the current step. Update advances that clip each frame,
 * and once it reaches its length, Update moves to the next step and stops. That step change is
 * what IsPlaying detects.
 */
using UnityEngine;
using System.Collections.Generic;

public class SynastryUI : MonoBehaviour
{
	public Animation cachedAnimation {
		get {
			if (m_cachedAnimation == null) {
				m_cachedAnimation = animation;
			}
			return m_cachedAnimation;
		}
	}

	/// <summary>
	/// Filled once on first access. The list index is the step number used by PlayAnimation and
	/// Update.
	/// </summary>
	public List<AnimationState> cachedAnimationState {
		get {
			if (m_cachedAnimationState == null) {
				m_cachedAnimationState = new List<AnimationState>();
				foreach (AnimationState state in cachedAnimation) {
					m_cachedAnimationState.Add(state);
				}
			}
			return m_cachedAnimationState;
		}
	}
	
	Animation m_cachedAnimation = null;
	List<AnimationState> m_cachedAnimationState = null;

	/// <summary>
	/// Equals animationStep while a clip runs. Starting at -1 makes IsPlaying false before the
	/// first play.
	/// </summary>
	int prevAnimationStep = -1;
	int animationStep = 0;

	float skipSpeed = 1f;

	float timeStamp_ = 0f;

	bool update_ = false;

	public void PlayAnimation ()
	{
		// After every clip has finished, animationStep equals the count, so further calls do
		// nothing.
		if (animationStep < cachedAnimationState.Count) {
			prevAnimationStep = animationStep;
			// Resetting the stamp keeps the first Update from adding time that passed before this
			// clip started.
			timeStamp_ = Time.realtimeSinceStartup;
			cachedAnimation.Rewind ();
			update_ = true;
			cachedAnimation.Play (cachedAnimationState [animationStep].name);
		}
	}

	//스킵 스피드
	public void Skip (float speed)
	{
		skipSpeed = speed;
	}

	//재생중이면 true
	public bool IsPlaying ()
	{
		return (prevAnimationStep == animationStep);
	}

	public void SetActive (bool isActive)
	{
		gameObject.SetActive (isActive);
	}

	void Update ()
	{
		if (!update_)	return;

		float time = Time.realtimeSinceStartup;
		// For example, with skipSpeed 2, a frame lasting 0.02 real seconds adds 0.04 seconds to
		// the clip.
		cachedAnimationState [animationStep].time += (time - timeStamp_) * skipSpeed;
		timeStamp_ = time;

		if (cachedAnimationState [animationStep].time >= cachedAnimationState [animationStep].length) {
			// This makes animationStep differ from prevAnimationStep, so IsPlaying is false until
			// the next PlayAnimation.
			animationStep++;
			update_ = false;
		}
	}
}
