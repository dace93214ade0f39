/*
 * Tracks daily entries against a limit, where a limit of 0 means entry is unlimited and the
 * remaining count is clamped at 0.
 */
using UnityEngine;

public class MultiVillain
{
	public int DailyPlayCount
	{
		get { return this.dailyPlayCount; }
		set { this.dailyPlayCount = value; }
	}

	public int DailyPlayCountLimit
	{
		get { return this.dailyPlayCountLimit; }
		set { this.dailyPlayCountLimit = value; }
	}

	public bool IsEnterInfinity
	{
		get
		{
			return (this.dailyPlayCountLimit == 0);
		}
	}

	public int RemainEnterCount
	{
		get
		{
			return Mathf.Max(0, (this.DailyPlayCountLimit - this.DailyPlayCount));
		}
	}

	public bool CanEnter()
	{
		if (this.IsEnterInfinity)
			return true;
		return (this.RemainEnterCount > 0);
	}

	public string GetRemainEnterCountString()
	{
		// Count 2 with limit 5 shows 3/5; limit 0 shows 0/0 even though CanEnter is true.
		return string.Format("{0}/{1}", this.RemainEnterCount, this.DailyPlayCountLimit);
	}

	private int dailyPlayCount;
	private int dailyPlayCountLimit;
}
