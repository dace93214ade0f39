/*
 * Pairs a start TimerData and an end TimerData into one period and reports whether the period has
 * not started, is in progress or has finished. Each setup call also stores the given now, and
 * OnUpdateTimeOneSecond advances both timers together.
 */
using UnityEngine;


/// <summary>
/// Timer dataセット (開始時刻と終了時刻).
/// </summary>
public class TimerDataRange {
    public enum PERIOD_STATE{
		PREVIOUS,//開催前
		PROGRESS,//開催中
		FINISHED,//開催終了
	}


    private long now;
    private TimerData	endTime		= new TimerData();
	public TimerData	EndTime 	{ get{ return endTime;} }

	private TimerData	startTime 	= new TimerData();
	public TimerData	StartTime 	{ get{ return startTime; } }


    public long	Now 					{ get{ return now; } }
    public string RemainingTimeString	{ get{ return endTime.RemainingTimeString; }}


    public void SetupStartTime(long _now, long _time){
		now = _now;
		StartTime.Setup(_now, _time, false);
	}
    public void SetupEndTime(long _now, long _time){
		now = _now;
		EndTime.Setup(_now, _time, false);
    }

    /// <summary>
    /// The end check wins: whenever endTime.CheckRemainTime() is true the result is FINISHED,
    /// whatever startTime says. Only after that does a false start check give PREVIOUS.
    /// </summary>
    public PERIOD_STATE GetState()
    {
        if (endTime.CheckRemainTime())
        {
            return PERIOD_STATE.FINISHED;
        }
        if (!startTime.CheckRemainTime())
        {
            return PERIOD_STATE.PREVIOUS;
        }
        return PERIOD_STATE.PROGRESS;
    }

    /// <summary>
    /// 1秒ごとのアップデート
    /// </summary>
    public void OnUpdateTimeOneSecond()
    {
        startTime.Elapse();
        endTime.Elapse();
    }
}
