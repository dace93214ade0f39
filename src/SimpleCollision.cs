using UnityEngine;

/// <summary>
/// Flat (XZ plane) area tests for skills: circle, sector and box around a pivot transform. A
/// target counts as inside when its circle of the given radius touches the area.
/// </summary>
public static class SimpleCollision
{
	/// <summary>
	/// Local offset of the area centre, pivotZ units along the forward axis.
	/// </summary>
	public static Vector3 GetPivot(float pivotZ)
	{
		return new Vector3(0f, 0f, pivotZ);
	}

	/// <summary>
	/// World offset of the area centre, pivotZ units along the transform's forward axis.
	/// </summary>
	public static Vector3 GetPivot(Transform pivot, float pivotZ)
	{
		return pivot.rotation * GetPivot(pivotZ);
	}

	/// <summary>
	/// Tests a target against the hit's area: a circle when width is 0 and angle is 0 or 360, a
	/// sector when width is 0, else a box reaching radius forward from the pivot.
	/// </summary>
	public static bool check(Transform pivot, Transform target, float targetRadius, HitData hitData)
	{
		switch (hitData.GetCollisionType())
		{
			case HitData.CollisionType.Circle:
				return checkSector(pivot, target, hitData.radius, hitData.collisionPivotZ, 360f, Vector3.forward, targetRadius);
			case HitData.CollisionType.Sector:
				return checkSector(pivot, target, hitData.radius, hitData.collisionPivotZ, hitData.angle, Vector3.forward, targetRadius);
			default:
				return checkBox(pivot, target, hitData.width, hitData.radius, hitData.collisionPivotZ, targetRadius);
		}
	}

	/// <summary>
	/// Sector of the given angle around a local direction, with no distance limit when radius is 0
	/// or less.
	/// </summary>
	public static bool checkSector(Transform pivot, Transform target, float angle, Vector3 direction, float radius)
	{
		return checkSector(pivot, target, radius, 0f, angle, direction);
	}

	/// <summary>
	/// Sector of radius and angle (degrees, full width) around a local direction; the centre is moved
	/// pivotZ forward.
	/// </summary>
	public static bool checkSector(Transform pivot, Transform target, float radius, float pivotZ, float angle, Vector3 direction, float targetRadius = 0f)
	{
		Vector3 center = pivot.position + GetPivot(pivot, pivotZ);
		Vector3 offset = target.position - center;
		offset.y = 0f;
		float distance = offset.magnitude;
		if (radius > 0f && distance > radius + targetRadius)
			return false;
		if (angle <= 0f || angle >= 360f || distance <= targetRadius)
			return true;

		Vector3 dir = pivot.rotation * direction;
		dir.y = 0f;
		float half = angle * 0.5f;
		float cos = Vector3.Dot(dir.normalized, offset / distance);
		float delta = (float)System.Math.Acos(Mathf.Clamp(cos, -1f, 1f)) * 180f / Mathf.PI;
		// The target's own radius widens the sector by the angle it covers at that distance.
		float widen = (float)System.Math.Asin(Mathf.Clamp01(targetRadius / distance)) * 180f / Mathf.PI;
		return delta - widen <= half;
	}

	static bool checkBox(Transform pivot, Transform target, float width, float length, float pivotZ, float targetRadius)
	{
		Vector3 local = Quaternion.Inverse(pivot.rotation) * (target.position - pivot.position);
		local.z -= pivotZ;
		return Mathf.Abs(local.x) <= width * 0.5f + targetRadius
			&& local.z >= -targetRadius && local.z <= length + targetRadius;
	}
}
