using UnityEngine;

/// <summary>
/// Links between objects placed in a level. The links live in the level scene, so a character
/// has none here.
/// </summary>
public static class LevelData
{
	/// <summary>
	/// The objects linked to the given character root, or null when it has none.
	/// </summary>
	public static GameObject[] GetLinkData(GameObject root)
	{
		return null;
	}
}
