using UnityEngine;

/// <summary>
/// Watches how long the game stays in the background. Coming back after more than TIMEOUT
/// seconds, the session and the player's data are stale, so the game starts over from the title.
/// </summary>
public class TimeoutObject : MonoBehaviour
{
	const float TIMEOUT = 30f * 60f;

	private float pausedAt = -1f;

	/// <summary>
	/// Adds the watcher to the object once.
	/// </summary>
	public static void Install(GameObject go)
	{
		if (go != null && go.GetComponent<TimeoutObject>() == null)
			go.AddComponent<TimeoutObject>();
	}

	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			pausedAt = Time.realtimeSinceStartup;
			return;
		}

		bool expired = pausedAt >= 0f && Time.realtimeSinceStartup - pausedAt > TIMEOUT;
		pausedAt = -1f;
		if (expired)
			LevelLoader.LoadTitleLevel();
	}
}
