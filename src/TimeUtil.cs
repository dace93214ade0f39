/*
 * Supplies millisecond clocks for timers, chosen by the shared timeType, plus wall-clock strings
 * and a day-to-second conversion; the CPU clock keeps its wrap state in static fields shared by
 * every reader.
 */
using System;

public static class TimeUtil
{
	#region netive time
	static long startTick_ = Environment.TickCount & int.MaxValue;		// 32bit machine에서는 System.Diagnostics.Stopwatch.GetTimestamp() 을 사용할 수가 없다
	static long preTick_ = 0;
	static long overTick_ = 0;			// 2^31 떤 값
	#endregion

	static TIME_TYPE timeType_ = TIME_TYPE.UNITY_UNSCALE;
	public static TIME_TYPE timeType { get { return timeType_; } set { timeType_ = value; } }

	public static string CurrentTime {
		get { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); }
	}

	public static string CurrentTimeYearMonthDay {
		get { return DateTime.Now.ToString("yyyy.MM.dd"); }
	}

	/// <summary>
	/// Any timeType other than the three listed reads the native plugin clock.
	/// </summary>
	public static long realtimeSinceStartupTick {
		get {
			switch (timeType)
            {
                case TIME_TYPE.CPU: return cpuRealtimeSinceStartupTick;
                case TIME_TYPE.UNITY: return unityRealtimeSinceStartup;
                case TIME_TYPE.UNITY_UNSCALE: return unityUnscaledTime;
                default: return nativeRealtimeSinceStartupTick;
            }
		}
	}

	public static long cpuRealtimeSinceStartupTick {
		get {
			long newTick = (Environment.TickCount & int.MaxValue);
			// A reading below the previous one means the masked counter wrapped, so int.MaxValue
			// joins the offset; a wrap is only caught if this is read between wraps.
			if( preTick_ > newTick ) {
				overTick_ += int.MaxValue;
			}
			preTick_ = newTick;
			return newTick- startTick_+overTick_;
		}
	}
	
	public static long unityRealtimeSinceStartup {
		get {
			// Seconds become whole milliseconds by truncation: 1.2345 s gives 1234.
			long longValue = (long)(UnityEngine.Time.realtimeSinceStartup*1000f);			
			return longValue;
		}
	}

	public static long unityUnscaledTime {
		get {
			long longValue = (long)(UnityEngine.Time.unscaledTime*1000f);
			return longValue;
		}
	}

	public static long nativeRealtimeSinceStartupTick {
		get { return Plugins.common.GetRealtimeSinceStartupTick(); }
	}

	public static DateTime CurrentLocalDateTime
	{
		get { return CommonUtil.GetTimeFromServerTime(WWWUtil.now).ToLocalTime(); }
	}

	public static long DayToSecond(int days)
	{
		return 86400 * days;
	}
}
