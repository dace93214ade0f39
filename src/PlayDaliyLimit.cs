/*
 * Tracks daily entries against a limit, where a limit of 0 means unlimited.
 */
using UnityEngine;

public class PlayDaliyLimit
{
	private int dailyPlayCount;

	private int dailyPlayCountLimit;

	public int DailyPlayCount
	{
		get
		{
			return dailyPlayCount;
		}
		set
		{
			dailyPlayCount = value;
		}
	}

	public int DailyPlayCountLimit
	{
		get
		{
			return dailyPlayCountLimit;
		}
		set
		{
			dailyPlayCountLimit = value;
		}
	}

	public bool IsEnterInfinity
	{
		get
		{
			return dailyPlayCountLimit == 0;
		}
	}

	/// <summary>
	/// Clamped at 0: a limit of 5 with 7 plays gives 0.
	/// </summary>
	public int RemainEnterCount
	{
		get
		{
			return Mathf.Max(0, DailyPlayCountLimit - DailyPlayCount);
		}
	}

	public bool CanEnter()
	{
		if (IsEnterInfinity)
		{
			return true;
		}
		return RemainEnterCount > 0;
	}

	/// <summary>
	/// A limit of 5 with 2 plays gives 3/5; unlimited gives an empty string.
	/// </summary>
	public string GetStringRemainEnterCount()
	{
		if (IsEnterInfinity)
		{
			return string.Empty;
		}
		return $"{RemainEnterCount}/{DailyPlayCountLimit}";
	}

	public string GetStringPlayCount()
	{
		return $"{DailyPlayCount}/{DailyPlayCountLimit}";
	}

	/// <summary>
	/// Caps the count at the limit, so with a limit of 0 the count stays 0.
	/// </summary>
	public void IncreasePlayCount()
	{
		DailyPlayCount++;
		if (DailyPlayCount > DailyPlayCountLimit)
		{
			DailyPlayCount = DailyPlayCountLimit;
		}
	}
}
