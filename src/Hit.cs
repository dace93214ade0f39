using UnityEngine;

/// <summary>
/// Hit reaction: plays a hit clip chosen by the hit type, slides the character away from the source
/// of the hit, and goes back to chasing its target (or to idle) when the clip ends. Weak hits can
/// be cancelled at once, the others from half way through the clip.
/// </summary>
public class Hit : State
{
	const float DefaultHitTime = 0.4f;

	float elapsed;
	float duration;
	float cancelTime;
	Vector3 impact;

	public override STATETYPE StateType
	{
		get { return STATETYPE.HIT; }
	}

	public bool IsPossibleToCancel()
	{
		return elapsed >= cancelTime;
	}

	public override void BeginState()
	{
		HitData hitData = ai.myHitData;
		elapsed = 0f;
		impact = Vector3.zero;

		HITTYPE hitType = hitData != null ? hitData.hitType : HITTYPE.Normal;
		string clip = GetHitClip(hitType);
		duration = DefaultHitTime;
		if (clip != null)
		{
			aniCtrl.Stop();
			aniCtrl.Play(clip, false);
			float length = aniCtrl.GetAnimationLength(clip);
			if (length > 0f)
				duration = length;
		}
		cancelTime = (hitType == HITTYPE.Weak || hitType == HITTYPE.ForcedWeak) ? 0f : duration * 0.5f;

		if (hitData != null && hitData.force > 0f && hitType != HITTYPE.ForceMoveToCurrentPos)
		{
			float mass = (ai.data != null && ai.data.mass > 0f) ? ai.data.mass : 1f;
			impact = GetPushDirection(hitData) * hitData.force / mass;
		}
	}

	public override void EndState()
	{
		impact = Vector3.zero;
	}

	string GetHitClip(HITTYPE hitType)
	{
		string[] candidates;
		switch (hitType)
		{
			case HITTYPE.Weak:
			case HITTYPE.ForcedWeak:
				candidates = new string[] { "hit02", "hit01" };
				break;
			case HITTYPE.KnockBack:
			case HITTYPE.KnockBackJump:
			case HITTYPE.AirCombo:
				candidates = new string[] { "knockback01", "knockdown01", "hit01" };
				break;
			default:
				candidates = new string[] { "hit01", "hit02" };
				break;
		}
		for (int i = 0; i < candidates.Length; i++)
		{
			if (aniCtrl.IsExist(candidates[i]))
				return candidates[i];
		}
		return null;
	}

	/// <summary>
	/// Away from the hitter (or the hit area, or along the projectile), on the ground plane.
	/// </summary>
	Vector3 GetPushDirection(HitData hitData)
	{
		TargetObject source = ai.myHitterObject;
		Vector3 dir;
		switch (hitData.forcedSource)
		{
			case FORCED_SOURCE.HitterCollision:
				dir = GetPosition() - hitData.CollisionCenter;
				break;
			case FORCED_SOURCE.ProjectileDirection:
				dir = source != null && source.transform != null ? source.transform.forward : -ai.GetRootGameObjectTransform().forward;
				break;
			case FORCED_SOURCE.Target:
				dir = -ai.GetRootGameObjectTransform().forward;
				break;
			default:
				dir = source != null && source.IsExist() ? GetPosition() - source.Position : -ai.GetRootGameObjectTransform().forward;
				break;
		}
		if (hitData.hitType == HITTYPE.ForceMoveTo)
			dir = -dir;
		dir.y = 0f;
		return dir.sqrMagnitude > 0f ? dir.normalized : Vector3.zero;
	}

	void Update()
	{
		elapsed += Time.deltaTime;

		if (impact.sqrMagnitude > 0.04f)
		{
			ai.SetMove(impact * Time.deltaTime);
			impact = Vector3.Lerp(impact, Vector3.zero, 5f * Time.deltaTime);
		}

		if (elapsed < duration)
			return;

		if (ai.IsDead())
			return;
		if (!(ai.targetObject.IsExist() && ai.GotoTargetedState(ai.targetObject)))
			ai.GotoIdleState();
	}
}
