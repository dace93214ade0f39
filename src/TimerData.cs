/*
 * Counts down a remaining time in milliseconds against a clock chosen per instance, starting from
 * server seconds (now, dest) or a plain duration. Each update method measures the gap since
 * timeStampTick, folds it into remainTick and advances the stamp, so the two always change
 * together. prevDest keeps the target so Refresh can rebuild the countdown from a new server time,
 * and Off stops that rebuild.
 */
using UnityEngine;

[CustomBuffContract]
public class TimerData : System.ICloneable
{
	/// <summary>
	/// Only these three fields carry the member attributes; off and timeType do not.
	/// </summary>
	[CustomBuffMember(1)]
	public long prevDest;
	[CustomBuffMember(2)]
	public long remainTick;
	[CustomBuffMember(3)]
	public long timeStampTick;

	bool off;
	/// <summary>
	/// Captures the global clock choice at construction; later changes to TimeUtil.timeType do not
	/// affect this instance.
	/// </summary>
	public TIME_TYPE timeType = TimeUtil.timeType;

	public TimerData()
	{
		Clear();
	}

	public TimerData(long now, long dest)
	{
		// Zero or past inputs give an already-finished timer; e.g. now 100, dest 130 gives
		// remainTick 30000.
		if (now == 0 || dest == 0 || dest < now) {
			remainTick = 0;
		} else {
			remainTick = (dest-now)*1000L;
		}	

		timeStampTick = realtimeSinceStartupTick;
		prevDest = dest;
	}

	public long realtimeSinceStartupTick
	{
		get {
			switch (timeType)
            {
                case TIME_TYPE.CPU: return TimeUtil.realtimeSinceStartupTick;
                case TIME_TYPE.UNITY: return TimeUtil.unityRealtimeSinceStartup;
                case TIME_TYPE.UNITY_UNSCALE: return TimeUtil.unityUnscaledTime;
				default: return TimeUtil.nativeRealtimeSinceStartupTick;
            }
		}
	}	

	public float remainSecond {
		get { return remainTick*0.001f; }
		set { remainTick = (long)(1000.0f*value); }
	}

	public int remainSecondInt {
		get { return Mathf.CeilToInt(remainTick/1000.0f); }
	}

	/// <summary>
	/// Minutes left within the current hour, by integer division: 3725 s gives hour 1, 125 s left,
	/// so 2.
	/// </summary>
	public float remainMin {
		get {
			int sec = ( int )remainSecond;
			int hour = sec / 3600;
			sec -= hour*3600;
			return sec / 60;
		}
	}

	public float remainHour {
		get {			
			int sec = ( int ) remainSecond;
			return sec / 3600;
		}
	}
	
	public int remainDay {
		get { return (int)(remainHour / 24.0f); }
	}

	public void Off() {
		off = true;
	}

	public void AddSecond(long sec)
	{
		remainTick += sec*1000;
	}

	public void ReduceSecond(long sec)
	{
		remainTick -= sec*1000;
		if (remainTick < 0) remainTick = 0;
	}

	public void Clear()
	{
		prevDest = 0;
		remainTick = 0;
		timeStampTick = 0;
	}

	public void Setup(long now, long dest, bool additionTimer = false)
	{
		if (now == 0 || dest == 0 || dest < now) {
			remainTick = 0;
		} else {
			remainTick = (dest-now)*1000L;
		}

		timeStampTick = realtimeSinceStartupTick;
		prevDest = dest;

		if (additionTimer) {
			Global.timerManager.AddManagedTimer(this);
		}

		off = false;
	}

	public bool IsOver()
	{
		// Strictly greater, so a timer whose elapsed time equals remainTick is not yet over.
		if ((realtimeSinceStartupTick - timeStampTick) > remainTick) {
			return true;
		}
		return false;
	}

	public void Refresh(long now)
	{
		// Setup clears off, so after Off only a direct Setup call restarts refreshing.
		if (off) {
			return;
		}
		Setup(now, prevDest);
	}

	public void SetNextDest(long remainTick)
	{
		timeStampTick = realtimeSinceStartupTick;
		this.remainTick = remainTick;
		prevDest += CommonUtil.RoundToInt(remainTick/1000.0f);
	}

	public void Setup(float sec)
	{
		remainTick = (long)(sec * 1000L);
		timeStampTick = realtimeSinceStartupTick;		
	}

	public bool CheckRemainTime()
	{
		return TimerManager.CheckRemainTime(this);
	}

	public bool CheckRemainTimeWithOffsetTime(float offsetTime)
	{
		return TimerManager.CheckRemainTimeWithOffsetTime(this, offsetTime);
	}

	// easily get number of the tick elapsed per interval (step) //
	public int ElapseInterval(long interval, int step) {
		long tick = realtimeSinceStartupTick;
		long elapsed = tick - timeStampTick;
		int count = 0;
		// Example: remainTick 1000, interval 500, step 1, elapsed 2200 gives count 1, then two
		// more intervals leave 200 with count 3, and SetNextDest(300) starts the next period.
		if(elapsed >= remainTick) {
			count = step;
			elapsed -= remainTick;
			for(;elapsed >= interval;elapsed -= interval) {
				count += step;
			}
			SetNextDest(interval - elapsed);
		} else {
			remainTick -= elapsed;
		}
		timeStampTick = tick;
		return count;
	}

	public bool Elapse()
	{
		// Returns true only on the call that brings the countdown to zero; later calls return
		// false at once.
		if (remainTick <= 0) return false;

		long tick = realtimeSinceStartupTick;
		remainTick -= (tick - timeStampTick);
		timeStampTick = tick;

		if (remainTick <= 0) {
			remainTick = 0;
			return true;
		}
		return false;
	}

	public bool ElapseWeeklyReset()
	{
		long tick = realtimeSinceStartupTick;
		long elapsed = tick - timeStampTick;
		if (elapsed >= remainTick) {
			elapsed -= remainTick;
			long weekTick = 7L * 24 * 3600 * 1000;
			// 타이머가 누락일 경우 누락 구간을 margin으로 계산
			for (; elapsed >= weekTick; elapsed -= weekTick) { }
			remainTick = weekTick - elapsed;
			SetNextDest (remainTick);
			timeStampTick = tick;
			return true;
		}

		remainTick -= elapsed;
		timeStampTick = tick;
		return false;
	}

	public string RemainingTimeString {
		get { return TimerManager.GetShortRemainTimeString(( int )remainSecond); }
	}

	public string RemainingTimeFullString {
		get { return TimerManager.GetRemainTimeString(( int )remainSecond, true); }
	}

	public object Clone()
    {
		TimerData _new = new TimerData();
		CopyTo(ref _new);
		return _new;
	}

	public void CopyTo(ref TimerData result)
	{
		result.prevDest = prevDest;
		result.remainTick = remainTick;
		result.timeStampTick = timeStampTick;
		result.off = off;
		result.timeType = timeType;
	}
}
