using UnityEngine;

/// <summary>
/// Creates effect and gimmick objects from their prefabs.
/// </summary>
public static class Spawner
{
	public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		if (prefab == null)
			return new GameObject("spawned");
		return Object.Instantiate(prefab, position, rotation) as GameObject;
	}
}
