/*
 * Tracks whether a shop item's sale period is current, using times from the server. Set takes the
 * start, end and current UTC values. IsValid, IsOverPeriod and the remaining-time properties then
 * read the two timers. Without a period, IsValid is always true and IsOverPeriod always false.
 */
using UnityEngine;

/// <summary>
/// Unity의 DateTime.Now는 OS의 시각에 따라 값이 변하는 문제점이 있기 때문에,
/// UTC(UniversalTime)만을 가지면서, 기간정보를 검사하는 Wrapper class를 제작하였습니다.
/// 주의: GMT+9 Time이 아닙니다. 서버에서 보내온 UTC Time임.
/// </summary>
public class ShopItemPeriod
{
    private bool hasPeriod;
    private bool isFinished;
    public TimerData startTime = new TimerData();
    public TimerData endTime = new TimerData();

    public ShopItemPeriod()
    {

    }

    public bool IsValid()
    {
        if (!hasPeriod) return true;

        if (isFinished) return false;

        // The period is rejected when the end timer's check returns true or the start timer's
        // check returns false.
        if (endTime.CheckRemainTime()) return false;

        if (!startTime.CheckRemainTime()) return false;

        return true;
    }

    public bool IsOverPeriod()
    {
        if (!hasPeriod) return false;
        return (endTime.CheckRemainTime());
    }

    public void Set(long startUtc, long endUtc, long nowUtc)
    {
        // An end at or above InfiniteEndTime counts as no period, and the timers are not set up.
        hasPeriod = endUtc < Global.constant.InfiniteEndTime;

        if (!hasPeriod) return;

        startTime.Setup(nowUtc, startUtc, true);
        endTime.Setup(nowUtc, endUtc, true);
    }

    public long RemainingMilliSeconds
    {
        get
        {
            if (IsValid())
            {
                endTime.Elapse();
                return endTime.remainTick;
            }

            // -1 means IsValid failed, which includes any period after Finish.
            return -1;
        }
    }

    public string RemainTimeStr
    {
        get
        {
            if (IsValid())
            {
                endTime.Elapse();
                return TimerManager.GetShortRemainTimeString((int)(endTime.remainSecond));
            }
            return string.Empty;
        }
    }

    public bool HasNotFinishedPeriod
    {
        get { return hasPeriod && (!isFinished); }
    }

    // 기간제 상품을 구매함
    public void Finish()
    {
        // Set does not clear this flag, so the period stays invalid from here on.
        isFinished = true;
    }
}
