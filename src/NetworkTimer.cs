using Monster;
using UnityEngine;

/// <summary>
/// Counts down to a moment given in the game-room server's clock (milliseconds). The moment is
/// turned into local real time when it is set, so the count goes on if the connection drops.
/// </summary>
public class NetworkTimer
{
	private float endRealtime;

	/// <summary>
	/// False, and nothing left to count, when there is no server clock to compare with.
	/// </summary>
	public bool Setup(long serverEndMs)
	{
		long nowMs = MonsterNetwork.serverTimeMs;
		if (nowMs <= 0)
		{
			endRealtime = 0f;
			return false;
		}
		endRealtime = Time.realtimeSinceStartup + (serverEndMs - nowMs) * 0.001f;
		return true;
	}

	public bool Setup(ulong serverEndMs)
	{
		return Setup((long)serverEndMs);
	}

	public float remainSecond
	{
		get { return Mathf.Max(0f, endRealtime - Time.realtimeSinceStartup); }
	}

	public bool isRemain
	{
		get { return remainSecond > 0f; }
	}
}
