/*
 * Turns the AI to the absolute yaw in param over paramString seconds, taking the shorter way
 * round. The first Update computes the difference, wraps it into -180..180 and skips the turn when
 * it is within 5°. After that it steps linearly and snaps to the exact target, like the relative
 * rotate.
 */
using UnityEngine;

public class AIInstructionRotateToDirection : AIInstructionHandler
{
	float angle_ = 0.0f;
	float duration_ = 0.0f;
	float elapsed_ = 0.0f;
	
	float dest_ = 0.0f;

    readonly float SKIP_ROTATE_DEGREE = 5f;

    // param : 회전 하고자 하는 방향 (degree)
    // paramString : 회전하는 시간 (s) (duration)
	public AIInstructionRotateToDirection(AI _ai, float param, string paramString)
	{
		ai = _ai;

        dest_ = param;

		if (string.IsNullOrEmpty(paramString))
		{
			duration_ = 0.0f;
		}
		else
		{
			duration_ = float.Parse(paramString);
		}
        
		elapsed_ = 0f;
	}


	public override bool Update()
	{
		elapsed_ += Time.deltaTime;
		Vector3 euler = ai.transform.rotation.eulerAngles;
		
		if (!playing)
		{
            // Example: target 10, current 350 gives -340, wrapped to +20, so the AI turns 20° and
            // ends at 10.
            angle_ = dest_ - euler.y;

            // 회전전과 결과 rotation 이 거의 같으면 pass
            if (CommonUtil.Approximately(angle_, 0, SKIP_ROTATE_DEGREE))
            {
                return true;
            }

            // 회전 각도 조정
            if (angle_ < -180)
            {
                angle_ += 360;
            }
            else if (angle_ > 180)
            {
                angle_ -= 360;
            }

            // The check after wrapping catches near-equal angles across 0/360. Target 2 with
            // current 358 gives -356, wrapped to 4, within 5°, so the turn is skipped.
            if (CommonUtil.Approximately(angle_, 0, SKIP_ROTATE_DEGREE))
            {
                return true;
            }

            playing = true;
		}
		
		bool ret = false;
		if (elapsed_ >= duration_)
		{
			// Setting the absolute target makes the final yaw exactly param, whatever error the
			// per-frame steps built up.
			euler.y = dest_;
			ret = true;
		}
		else 
		{
			euler.y += (Time.deltaTime * angle_) / duration_;
		}
		
		ai.GetRootGameObjectTransform().rotation = Quaternion.Euler(euler);

		return ret;
	}
	
	public override void End()
	{
		elapsed_ = 0f;
	}
}
