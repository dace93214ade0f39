/*
 * Keeps the game's countdown timers (day rollover, energy and arena refill, experience booster,
 * weekly rank resets, antimatter production and per-mission timers) as TimerData objects, and
 * turns elapsed intervals into gains on the player state reached through Global.me. Setup methods
 * take a current time and a destination time. The Update methods are then polled: each asks its
 * TimerData how many intervals passed, adds that many units capped at the maximum, and returns the
 * remaining seconds rounded up. Timers registered through AddManagedTimer are refreshed together
 * by UpdateNowTime. Static helpers format second counts as clock or localized text and hold a
 * shared time scale that is written to Unity's Time.timeScale.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class TimerManager
{	
	//consts
	public static readonly long DayMilliSecond = 86400000;
	public static readonly long DaySecond = 86400;
	
	//timers
	public TimerData weeklyRankResetData = new TimerData();
	
	public TimerData allianceWarWeeklyRankResetData = new TimerData();
	
	public TimerData expBoosterData = new TimerData();
	TimerData energyChargeData = new TimerData();
	TimerData pvpChargeData = new TimerData();
	TimerData nextMidnight = new TimerData();
	TimerData antimatterProductData = new TimerData();
	Dictionary<int,TimerData> dimensionShiftingMissionList = new Dictionary<int, TimerData>();
	TimerData shieldLabSyncData = new TimerData();
		
	
	/// <summary>
	/// Holds only timers passed to AddManagedTimer; this class does not add its own timer fields to
	/// it.
	/// </summary>
	List<TimerData> managedList = new List<TimerData>();
	
	public void AddManagedTimer(TimerData td)
	{
		// The Contains check keeps one instance from being refreshed twice in a single
		// UpdateNowTime pass.
		if(!managedList.Contains(td))
			managedList.Add(td);
	}
	
	// add for DESK testing.
	public void TestNextMidnight(long remain)
	{
		nextMidnight.remainTick = remain;
	}
	public void SetupNextMidnight(long now, long dest)
	{
		nextMidnight.Setup(now, dest, true);
	}	
	
	public void UpdateNowTime()
	{
		// Null entries are removed in place, and i is stepped back so the element shifted into
		// index i is still visited; for [A, null, B], B is refreshed after the null is dropped.
		for(int i=0;i<managedList.Count;i++)
		{
			if(managedList[i] != null)
			{
				managedList[i].Refresh(WWWUtil.recentNow);
			}
			else
			{
				managedList.RemoveAt(i);
				i--;
			}
		}
	}
	
	public void ElapseNextMidnightRemain()
	{
		// The returned count is passed on as the number of day changes; zero means no midnight has
		// passed and nothing fires. Player state is updated before the cache is cleared and
		// DAY_CHANGED is dispatched.
		int count = nextMidnight.ElapseInterval(DayMilliSecond, 1);// notice only once
		if(count > 0)
		{
			Global.me.OnDayChanged(count);
			if (Global.www != null)
			{
				Global.www.ClearCache();
			}
			Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.DAY_CHANGED, null,null));
		}
	}
	
	public float GetNextMidnightRemainSeconds()
	{
		return nextMidnight.remainSecond;
	}
	
	public string GetNextMidnightRemainTimeString()
	{
		return nextMidnight.RemainingTimeString;
	}
	
	public TimerData CloneNextMidnight()
	{
		return nextMidnight.Clone() as TimerData;
	}
	
	public long GetNextMidnightDest()
	{
		return nextMidnight.prevDest;
	}
	
	/// <summary>
	/// For example, prevDest 1000000 and second 950000 differ by 50000, which is at most 86400, so
	/// the result is true; any second later than prevDest gives a negative difference and is also
	/// true.
	/// </summary>
	public bool IsToday(long second)
	{
		//prevDest : return 12am inorder to grant reward as today
		return nextMidnight.prevDest - second <= DaySecond;		
	}
	
	public void SetupEnergyChargeTimer(long now, long dest)
	{
		if(energyChargeData != null)
		{
			energyChargeData.Setup(now, dest, true);
		}
	}

	// return rest time
	public int UpdateEnergyChargeTimer()
	{
		// While energy is full the method returns 0 without elapsing the timer.
		int EnergyMax = Global.me.EnergyMax;
		if(Global.me.Energy >= EnergyMax)
			return 0;
		
		// The count of finished intervals is added as energy, then capped: with max 100, energy 98
		// and count 5, only 2 is added and remainTick is zeroed so the countdown shows nothing
		// left.
		int count = energyChargeData.ElapseInterval(Global.constant.EnergyCooltimeMilliSec, Global.constant.EnergyRechargeValue);
		if(count > 0)
		{
			
			if(EnergyMax <= count + Global.me.Energy)
			{
				count = EnergyMax - Global.me.Energy;
				energyChargeData.remainTick = 0;
			}
			Global.me.Energy += count;
		}

		// Rounding up means 0.2 seconds left is shown as 1, not 0.
		int remain = Mathf.CeilToInt(energyChargeData.remainSecond);
		return remain;
	}
	
	
	public void SetupPVPChargeTimer(long now, long dest)
	{
			pvpChargeData.Setup(now, dest, true);
	}
	public int UpdatePVPChargeTimer()
	{
		if(Global.me.myPVP.life >= Global.me.myPVP.lifeMax)
			return 0;
		
		int CoolTimeMilliSec = Global.constant.ARENA_KEY_COOLTIME_MILLISEC;
		// Unlike the energy timer, a timer whose remainTick is already zero, for example after
		// being capped, stays idle until SetupPVPChargeTimer runs again; each interval adds one
		// life.
		if(pvpChargeData.remainTick <= 0)
			return 0;
		
		int count = pvpChargeData.ElapseInterval(CoolTimeMilliSec, 1);
		if(count > 0)
		{
			if(Global.me.myPVP.lifeMax <= count + Global.me.myPVP.life)
			{
				count = Global.me.myPVP.lifeMax - Global.me.myPVP.life;
				pvpChargeData.remainTick = 0;
			}
			Global.me.myPVP.life += count;
		}
		
		int remain = Mathf.CeilToInt(pvpChargeData.remainSecond);
		return remain;
	}
	
	/// <summary>
	/// Counts down by real time since startup instead of ElapseInterval: each call subtracts the
	/// time since timeStampTick and moves the stamp to now. With remainTick 5000, stamp 1000 and
	/// now 3000, remainTick becomes 3000.
	/// </summary>
	public int UpdateExpBoostTimer()
	{		
		if(expBoosterData.remainTick <= 0)
			return 0;
		
		long now = TimeUtil.realtimeSinceStartupTick;
		long elapsedTick = now-expBoosterData.timeStampTick;
		
		if(elapsedTick >= expBoosterData.remainTick)
		{
			expBoosterData.remainTick = 0;
		}
		else
		{
			expBoosterData.remainTick -= elapsedTick;
		}
		expBoosterData.timeStampTick = now;
		
		
		int remain = Mathf.CeilToInt(expBoosterData.remainSecond);
		return remain;
	}
	
	
	/// <summary>
	/// Both survivor methods do nothing, so survival mode gets no energy regeneration.
	/// </summary>
	public void SetupSurvivorChargeTimer(long now, long dest)
	{
		//no energy regen in survival
	}
	public int UpdateSurvivorChargeTimer()
	{
		//no energy regen in survival
		return 0;
	}
	
	public void SetupWeeklyRankTimer(long now, long dest)
	{
		weeklyRankResetData.Setup(now, dest, true);
	}
	
	public void SetupAllianceWarWeeklyRankTimer(long now,long dest)
	{
		allianceWarWeeklyRankResetData.Setup(now, dest, true);
	}
	
	public int UpdateWeeklyRankTimer()
	{
		// Only the player weekly reset dispatches PVP_RESET; the alliance war version ignores the
		// reset result.
		if(weeklyRankResetData.ElapseWeeklyReset())
		{
			Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.PVP_RESET, null, null));
		}
		return Mathf.CeilToInt(weeklyRankResetData.remainSecond);
	}
	
	public int UpdateAllianceWarWeeklyRankTimer()
	{
		allianceWarWeeklyRankResetData.ElapseWeeklyReset();
		return Mathf.CeilToInt(allianceWarWeeklyRankResetData.remainSecond);
	}
	
	public string GetWeeklyRemainTimeString()
	{
		// Updates first so the string is current, which can also fire PVP_RESET as a side effect;
		// GetWeeklyRemainSeconds does not update.
		UpdateWeeklyRankTimer();
		return weeklyRankResetData.RemainingTimeString;
	}
	
	public float GetWeeklyRemainSeconds()
	{
		return weeklyRankResetData.remainSecond;
	}	
	
	/// <summary>
	/// Runs only from SetupAntimatterGenerateTimer when setSyncTimer is true, with the destination
	/// set ShieldLabInfoSyncCoolTimeSec after now.
	/// </summary>
	void SetupShiedlLabSync(long now)
	{
		if(shieldLabSyncData!=null)
		{
			shieldLabSyncData.Setup(now, now + Global.constant.ShieldLabInfoSyncCoolTimeSec, false);
		}
	}
	
	public bool CheckRemainShieldLabSync()
	{
		if(shieldLabSyncData == null)
			return false;
		
		// The timer is elapsed before its remaining time is checked, so the check sees current
		// time.
		shieldLabSyncData.Elapse();
		return shieldLabSyncData.CheckRemainTime();
	}
		
	public void SetupAntimatterGenerateTimer(long now, long dest, bool setSyncTimer  = true)
	{
		if(antimatterProductData!=null)
		{
			antimatterProductData.Setup(now, dest, true);
		}
		
		if(setSyncTimer)
		{
			SetupShiedlLabSync(now);
		}
	}
	
	public void UpdateAntimatterGenerateTimer()
	{
		// Returns early when there is no generation data or the stored amount is already at max;
		// otherwise each finished interval adds productAmount, capped as for energy.
		AntimatterGenerateData antimatterGenerateData= Global.me.shieldLabInfo.AntimatterGenerateData;
		
		if(antimatterGenerateData == null) 
			return;
		
		int AntimatterProductAmountMax = Global.me.shieldLabInfo.AntimatterProductAmountMax;
		if(Global.me.shieldLabInfo.AntimatterProductAmount >= AntimatterProductAmountMax)
			return;
		
		long CoolTimeMilliSec = antimatterGenerateData.CoolTime;
		
		int count = antimatterProductData.ElapseInterval(CoolTimeMilliSec, antimatterGenerateData.productAmount);
		if(count > 0)
		{
			if(AntimatterProductAmountMax <= count + Global.me.shieldLabInfo.AntimatterProductAmount)
			{
				count = AntimatterProductAmountMax -  Global.me.shieldLabInfo.AntimatterProductAmount;
				antimatterProductData.remainTick = 0;
			}
			Global.me.shieldLabInfo.AntimatterProductAmount += count;
		}
	}
	
	public bool CheckRemainAntimatterProduct()
	{
		if(antimatterProductData == null)
			return false;
		
		// Both this method and GetAntimatterGenTimeString advance production before reading the
		// timer; GetAntimatterGenRemainSecond does not.
		UpdateAntimatterGenerateTimer();
		
		return antimatterProductData.CheckRemainTime();
	}
	
	public string GetAntimatterGenTimeString()
	{
		if(antimatterProductData == null)
			return string.Empty;
		
		UpdateAntimatterGenerateTimer();
		return antimatterProductData.RemainingTimeString;
	}
	
	public float GetAntimatterGenRemainSecond()
	{
		return antimatterProductData.remainSecond;
	}
	
	public void SetupDimensionShiftingMissionTimer(int missionId,long now, long dest)
	{
		if(dimensionShiftingMissionList != null)
		{
			// A new mission id gets a fresh timer set up with true; an existing id reuses its
			// timer and passes false.
			if(dimensionShiftingMissionList.ContainsKey(missionId) == false)
			{
				TimerData tmpTimerData = new TimerData();
				tmpTimerData.Setup(now,dest,true);
				dimensionShiftingMissionList.Add (missionId,tmpTimerData);
			}else{
				dimensionShiftingMissionList[missionId].Setup(now, dest, false);
			}
		}
	}	
	
	/// <summary>
	/// Returns null for an unknown mission id, so callers must check.
	/// </summary>
	public TimerData GetDimensionShiftingMissionData(int missionId)
	{
		if(dimensionShiftingMissionList.ContainsKey(missionId))
		{
			return dimensionShiftingMissionList[missionId];
		}
		else
			return null;
	}
	
	public static string GetNowTimeString()
	{
		System.DateTime now = System.DateTime.Now;
		// Uses local time, for example "03-07 09:05:02:045" as month-day
		// hour:minute:second:millisecond.
		return string.Format("{0:00}-{1:00} {2:00}:{3:00}:{4:00}:{5:000}",now.Month,now.Day,now.Hour,now.Minute,now.Second,now.Millisecond);
	}
	
	public static string GetTimeString(int remainTime, bool displayHour = false)
	{
		// Only values above one day use the localized unit text; exactly 86400 goes to
		// GetTimeStringSub and gives "24:00:00".
		if(remainTime > 86400)
		{
			return GetRemainTimeString(remainTime);
		}
		return GetTimeStringSub(remainTime,displayHour);
	}
	
	public static string GetTimeStringSub(int remainTime, bool displayHour)
	{
		int hour,min,sec;
		
		// For 3725, hour is 1, the rest is 125, min is 2 and sec is 5, giving "1:02:05"; 125
		// without displayHour gives "2:05". Hours are not zero-padded.
		hour = remainTime / 3600;
		remainTime -= hour*3600;
		min = remainTime / 60;
		sec = remainTime % 60;		
		
		if( hour > 0 || displayHour)
			return string.Format("{0}:{1:00}:{2:00}",hour,min,sec);
		else
			return string.Format("{0}:{1:00}",min,sec);
	}	
	
	public static string GetTimeString_HourAndMin(int remainTime)
	{
		int hour,min,sec;
		hour = remainTime / 3600;
		remainTime -= hour*3600;
		min = remainTime / 60;
		sec = remainTime % 60;
		
		// Shows either hours and minutes or minutes and seconds, so 3725 gives "01:02" and 125
		// gives "02:05".
		if(hour > 0) 
			return string.Format("{0:00}:{1:00}",hour,min);
		else
			return string.Format("{0:00}:{1:00}",min,sec);
	}
	
	public static void ExtractTimeComponents(int remainTime, out int days, out int hours, out int min, out int sec)
	{
		// For 90061, days is 1, the rest is 3661, hours is 1, the rest is 61, min is 1 and sec is
		// 1.
		days = remainTime / 86400;
		remainTime %= 86400;

		hours = remainTime / 3600;
		remainTime %= 3600;
		
		min = remainTime / 60;
		sec = remainTime % 60;
	}
	
	public static string GetRemainTimeString(int remainTime, bool appendSeconds = true)
	{
		// Zero returns an empty string; negative input is not filtered.
		if(remainTime == 0)
			return string.Empty;
		
		int days,hours,min,sec;

		ExtractTimeComponents(remainTime, out days, out hours, out min, out sec);
		
		StringBuilder strbd = new StringBuilder ();
		
		// The Arabic branch appends parts from smallest to largest (seconds, minutes, hours,
		// days), the reverse of the other branch. Both skip zero parts. TIME1 to TIME4 follow
		// days, hours, minutes and seconds.
		if(Localization.IsArabic())
		{
			if(appendSeconds && sec != 0)
				strbd.Append(sec).Append(Localization.Get("TIME4"));
			
			if(days != 0)
			{
				if(min != 0) 
					strbd.Append(min).Append(Localization.Get("TIME3")).Append(" ");
				if(hours != 0) 
					strbd.Append(hours).Append(Localization.Get("TIME2")).Append(" ");
				
				strbd.Append(days).Append(Localization.Get("TIME1")).Append(" ");
			}
			else if(hours != 0)
			{
				if(min != 0) 
					strbd.Append(min).Append(Localization.Get("TIME3")).Append(" ");
				
				strbd.Append(hours).Append(Localization.Get("TIME2")).Append(" ");
			}
			else if(min != 0)
				strbd.Append(min).Append(Localization.Get("TIME3")).Append(" ");
			
		}
		else
		{
			// For 90061 this appends days, hours and minutes, then seconds last because
			// appendSeconds defaults to true.
			if(days != 0)
			{
				strbd.Append(days).Append(Localization.Get("TIME1")).Append(" ");
				if(hours != 0) 
					strbd.Append(hours).Append(Localization.Get("TIME2")).Append(" ");
				if(min != 0) 
					strbd.Append(min).Append(Localization.Get("TIME3")).Append(" ");
			}
			else if(hours != 0)
			{
				strbd.Append(hours).Append(Localization.Get("TIME2")).Append(" ");
				if(min != 0) 
					strbd.Append(min).Append(Localization.Get("TIME3")).Append(" ");
			}
			else if(min != 0)
				strbd.Append(min).Append(Localization.Get("TIME3")).Append(" ");
			
			if(appendSeconds && sec != 0)
				strbd.Append(sec).Append(Localization.Get("TIME4"));
		}
		
		return strbd.ToString();
	}

	/// <summary>
	/// Shows at most the two largest units, adding the second only if it is nonzero; if everything
	/// above seconds is zero, seconds alone are shown.
	/// </summary>
	public static string GetShortRemainTimeString(int remainTime)
	{
		if(remainTime == 0)
			return string.Empty;
		
		int days,hours,min,sec;
		ExtractTimeComponents(remainTime, out days, out hours, out min, out sec);
		
		
		StringBuilder strbd = new StringBuilder ();
		if(days != 0)
		{
			strbd.Append(days).Append(Localization.Get("TIME1"));
			if(hours != 0) strbd.Append(" ").Append(hours).Append(Localization.Get("TIME2"));
		}
		else if(hours != 0)
		{
			strbd.Append(hours).Append(Localization.Get("TIME2"));
			if(min != 0) strbd.Append(" ").Append(min).Append(Localization.Get("TIME3"));
		}
		else if(min != 0)
		{
			strbd.Append(min).Append(Localization.Get("TIME3"));
			if(sec != 0) strbd.Append(" ").Append(sec).Append(Localization.Get("TIME4"));
		}
		else
			strbd.Append(sec).Append(Localization.Get("TIME4"));
		
		return strbd.ToString();
	}
	
	
	public static string GetVeryShortRemainTimeString(long remainTime)
	{
		if(remainTime == 0)
			return string.Empty;
		
		int days,hours,min,sec;
		ExtractTimeComponents((int)remainTime, out days, out hours, out min, out sec);
		
		// Months are 30-day blocks and years are 12 such months, or 360 days. For 5184000 seconds,
		// days is 60 and months is 2, so only the months unit is shown.
		long months = days / 30;
		long years = months / 12;
		
		StringBuilder strbd = new StringBuilder ();
		
		if(years > 0)
		{
			strbd.Append(years).Append(Localization.Get("TIME6"));
			return strbd.ToString();
		}
		else if(months > 0)
		{
			strbd.Append(months).Append(Localization.Get("TIME5"));
			return strbd.ToString();
		}
		else if(days != 0)
			strbd.Append(days).Append(Localization.Get("TIME1"));
		else if(hours != 0)
			strbd.Append(hours).Append(Localization.Get("TIME2"));
		else if(min != 0)
			strbd.Append(min).Append(Localization.Get("TIME3"));
		else
			strbd.Append(sec).Append(Localization.Get("TIME4"));
		
		return strbd.ToString();
	}

	/// <summary>
	/// Reads the timer without changing it: true when remainTick is non-positive or the time since
	/// timeStampTick has reached remainTick.
	/// </summary>
	public static bool CheckRemainTime(TimerData timerData)
	{
		if(timerData.remainTick <= 0)
			return true;

		long now = TimeUtil.realtimeSinceStartupTick;

		long timePass = now - timerData.timeStampTick;

		return timePass >= timerData.remainTick;
	}

	public static bool CheckRemainTimeWithOffsetTime(TimerData timerData, float offsetTime)
	{
		if(timerData.remainTick <= 0)
			return true;
		
		long now = TimeUtil.realtimeSinceStartupTick;
		
		long timePass = (now - timerData.timeStampTick);
		
		// offsetTime is scaled by 1000 and added to remainTick, so a positive offset moves the
		// deadline later and a negative one moves it earlier.
		return timePass >= timerData.remainTick + offsetTime*1000F;
	}
	
	/// <summary>
	/// timeScale is the requested base and timeScaleWeight is a multiplier; Unity's Time.timeScale
	/// gets their product.
	/// </summary>
	static float timeScaleWeight = 1;
	static float timeScale = 1;
	static bool skipAnimationEventTimeScale = false;
	public static void SetTimeScale(float scale, bool animationEvent = false, bool force = false)
	{
		// Animation-event requests are ignored while the skip flag is on, and every non-forced
		// request is ignored in multi play; force bypasses both. Negative scales clamp to 0, and
		// scale 2 with weight 1.5 yields Time.timeScale 3.
		if( animationEvent && skipAnimationEventTimeScale && !force)
			return;	
		
		if(LevelPlayData.IsMulti() && !force)
			return;
	
		timeScale = scale;
		if(timeScale < 0) timeScale = 0;

		// weight pattern
		Time.timeScale = timeScale * timeScaleWeight; 
	}
	
	public static void SkipAnimationEventTimeScale(bool on)
	{
		skipAnimationEventTimeScale = on;
	}

	public static float GetTimeScale()
	{
		return timeScale;
	}
	public static float GetTimeScaleWithWeight()
	{
		return timeScale * timeScaleWeight;
	}
	
	/// <summary>
	/// Increase and Decrease call SetTimeScale without force, so they do nothing in multi play;
	/// decreasing past zero clamps at 0.
	/// </summary>
	public static void IncreaseTimeScale(float scale)
	{
		SetTimeScale(timeScale + scale);
	}

	public static void DecreaseTimeScale(float scale)
	{
		SetTimeScale(timeScale-scale);
	}
	
	public static void SetTimeScaleWeightDebug(float weight)
	{
		SetTimeScaleWeight(weight);
	}

	/// <summary>
	/// Setting the weight also forces the base scale back to 1, so Time.timeScale becomes the
	/// weight itself.
	/// </summary>
	public static void SetTimeScaleWeight(float weight)
	{
		timeScaleWeight = weight;
		SetTimeScale(1,false,true);
	}
	
	public static float GetTimeScaleWeight()
	{
		return timeScaleWeight;
	}
	
	/// <summary>
	/// Writes the fields directly, bypassing the multi-play check, and leaves
	/// skipAnimationEventTimeScale unchanged.
	/// </summary>
	public static void ResetTimeScale()
	{
		timeScaleWeight = 1;
		timeScale = 1;
		Time.timeScale = 1;
	}
}
