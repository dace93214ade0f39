using UnityEngine;

/// <summary>
/// In timed stages the time spent with the application in the background still counts: on resume
/// the whole seconds away are added to the play time.
/// </summary>
public class LevelPlayerApplicationPauseTimer
{
	float pausedAt = -1f;

	public static bool IsUse()
	{
		return LevelPlayData.IsAllianceAndUseTimer() || LevelPlayData.IsRaidUseTime();
	}

	public void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			pausedAt = Time.realtimeSinceStartup;
			return;
		}
		if (pausedAt < 0f)
			return;
		LevelPlayData.AddElapseTime((int)(Time.realtimeSinceStartup - pausedAt));
		pausedAt = -1f;
	}
}
