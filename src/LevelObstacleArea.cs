using UnityEngine;

/// <summary>
/// A ground area of the level the characters may not be sent into while it is active: the box of
/// its transform (position, y rotation, x/z scale) on the ground plane. It registers with the
/// LevelManager while enabled.
/// </summary>
public class LevelObstacleArea : MonoBehaviour
{
	void OnEnable()
	{
		if (LevelManager.Instance != null)
			LevelManager.Instance.AddLevelObstacleChecker(this);
	}

	void OnDisable()
	{
		if (LevelManager.Instance != null)
			LevelManager.Instance.RemoveLevelObstacleChecker(this);
	}

	public bool ValidObstacle()
	{
		return enabled && gameObject.activeInHierarchy;
	}

	public bool IsInRange(Vector3 position)
	{
		Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
		Vector3 size = transform.lossyScale;
		return Mathf.Abs(local.x) <= Mathf.Abs(size.x) * 0.5f && Mathf.Abs(local.z) <= Mathf.Abs(size.z) * 0.5f;
	}
}
