/*
 * Turns the AI by param degrees about Y over paramString seconds. The target yaw is fixed on the
 * first Update from the current yaw. Each frame adds a linear share, and once elapsed reaches
 * duration the exact target is set and the step finishes. With a duration of 0, the turn snaps on
 * the first Update.
 */
using UnityEngine;

public class AIInstructionRotate : AIInstructionHandler
{
	float angle_ = 0.0f;
	float duration_ = 0.0f;
	float elapsed_ = 0.0f;

	float dest_ = 0.0f;

	public AIInstructionRotate(AI _ai, float param, string paramString)
	{
		ai = _ai;

		angle_ = param;
		
		if (string.IsNullOrEmpty(paramString))
		{
			duration_ = 0.0f;
		}
		else
		{
			duration_ = float.Parse(paramString);
		}
		elapsed_ = 0.0f;
	}

	public override bool Update()
	{
		elapsed_ += Time.deltaTime;
		Vector3 euler = ai.transform.rotation.eulerAngles;
		
		if (!playing)
		{
			dest_ = euler.y + angle_;
			playing = true;
		}
		
		bool ret = false;
		if (elapsed_ >= duration_)
		{
			euler.y = dest_;
			ret = true;
		}
		else 
		{
			// With angle 90, duration 2 and deltaTime 0.02, each frame adds 0.9°.
			euler.y += (Time.deltaTime * angle_) / duration_;
		}
		
		ai.GetRootGameObjectTransform().rotation = Quaternion.Euler(euler);

		return ret;
	}
	
	public override void End()
	{
		// End resets only the timer; playing is left as it is.
		elapsed_ = 0f;
	}
}
