/*
 * Detects an AI that has stopped moving and picks an escape point on the NavMesh. Each call counts
 * down a timer, and when it runs out the current position is compared with the one from the
 * previous check. If the AI moved too little, a side or random point is chosen. GoNextPosition is
 * then reported once, followed by WaitEscape until the next check resets the state to None.
 */
using UnityEngine;

public class CheckStandStill
{
	public enum State
	{
		None,
		GoNextPosition,
		WaitEscape
	}

	State		curState;

	/// <summary>
	/// Far-off starting value so the first check never counts as standing still.
	/// </summary>
	Vector3		prePosition = new Vector3(-9900f, -9900f, -9900f);
	Vector3		nextPosition = Vector3.zero;

	/// <summary>
	/// The first check comes after 1 s; later checks come every 0.5 s.
	/// </summary>
	float		curCycleTime = 1f;

	public static readonly float checkTimeCycle = 0.5f;
	public static readonly float escapeTime = 0.5f;

	public Vector3 NextPosition{
		get{
			return nextPosition;
		}
	}

	bool enable = true;
	public bool IsEnabled {
		get {
			return enable;
		}
		set {
			enable = value;
		}
	}
	public State CheckStandStillState(AI ai)
	{
		// Early returns leave the timer untouched, so time spent disabled does not count.
		if( !IsEnabled || null == ai )
			return State.None;

		// 게임 승리 또는 패배 연출 중일때 무시
		if (!LevelManager.Instance.isControlEnabled())
		{
			return State.None;
		}		

		// GoNextPosition lasts a single call, so the caller reacts once per escape.
		if (curState == State.GoNextPosition)
		{
			curState = State.WaitEscape;
		}

		curCycleTime -= Time.deltaTime;
		if (curCycleTime < 0f)
		{
			curCycleTime = checkTimeCycle;
			curState = State.None;

			Vector3 curPos = ai.GetPosition();
			// sqrMagnitude below 0.5 means the AI moved less than about 0.71 units since the last
			// check.
			if ((prePosition - curPos).sqrMagnitude < 0.5f)
			{
				Transform	pivot = ai.GetRootGameObjectTransform();

				// Radius is at least 1: a NavRadius of 0.4 gives tries at 2 units and then at 1
				// unit.
				float		radius = Mathf.Max(1f, ai.NavRadius);
				if( this.GetRandomPosition(radius*2f, curPos, ref nextPosition, pivot ) )
				{
					curCycleTime = escapeTime;
					curState = State.GoNextPosition;
				}
				else if( this.GetRandomPosition(radius, curPos, ref nextPosition, pivot ) )
				{
					curCycleTime = escapeTime;
					curState = State.GoNextPosition;
				}
			}

			prePosition = curPos;
		}

		return curState;
	}

	/// <summary>
	/// Tries the pivot's right, then its left, then a random yaw, and reports whether any offset
	/// point lies within 1 unit of NavMesh area mask 1. nextPos holds the last point tried.
	/// </summary>
	bool GetRandomPosition(float distLength, Vector3 curPos, ref Vector3 nextPos, Transform pivot)
	{
		Vector3[] checkDir = new Vector3[3];
		checkDir[0] = pivot.rotation * Vector3.right;
		checkDir[1] = pivot.rotation * Vector3.left;
		checkDir[2] = (Quaternion.Euler(0, Random.Range(0f, 360f), 0) * Vector3.right);

		NavMeshHit hit;
		for (int i = 0; i < checkDir.Length; i++)
		{
			nextPos = curPos + (checkDir[i] * distLength);
			if (NavMesh.SamplePosition(nextPos, out hit , 1f, 1))
			{
				return true;
			}
		}

		return false;
	}	
}
