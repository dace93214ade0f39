using UnityEngine;

/// <summary>
/// Turns its object about its parent's origin by euler angles running from 'from' to 'to', like
/// a carousel slot. Angles are interpolated per axis, so a turn may pass 180 degrees. Each run
/// starts from where the object stood when the tween was enabled.
/// </summary>
public class TweenEulerRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	Vector3 startPosition;

	void OnEnable()
	{
		startPosition = transform.localPosition;
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localPosition = Quaternion.Euler(Vector3.Lerp(from, to, factor)) * startPosition;
	}
}
