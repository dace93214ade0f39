using UnityEngine;

/// <summary>
/// Quaternion.LookRotation that tolerates a zero direction: a zero vector keeps the identity
/// rotation instead of logging "Look rotation viewing vector is zero".
/// </summary>
public static class QuaternionWrapper
{
	public static Quaternion LookRotation(Vector3 forward)
	{
		return LookRotation(forward, Vector3.up);
	}

	public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
	{
		if (forward.sqrMagnitude < 1e-8f)
			return Quaternion.identity;
		return Quaternion.LookRotation(forward, upwards);
	}
}
