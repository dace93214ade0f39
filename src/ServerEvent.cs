/*
 * Holds one server-driven event: its timing, a daily schedule, goods bonus tables and stage
 * filters. Init must run after sTime, eTime, eventType and extVal are filled; it sets up the start
 * and end timers from the server's current time and parses extVal by event type. The state and
 * isActive getters recompute the state on every read through UpdateState, which flags a pending
 * notification whenever activity changes. DispatchEvent sends that notification to the global
 * server event manager. IsEnable combines type, activity and the stage filters appended by
 * LoadEventStageInfo.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One parsed goods bonus entry. alpha is the entry's second field: IsPlusOne matches it when it is
/// 1 and IsPlusAlpha when it is above 1. limitBuyCount is the optional third field, 0 when absent.
/// </summary>
public class OnePlusData
{
    public int alpha = 0;
    public int limitBuyCount = 0;
}

/// <summary>
/// One stage filter read from stageRange:stageType:chapter:min:max; a field left 0 places no
/// restriction in CheckEventStage.
/// </summary>
public class ServerEventStage
{
    public int stageRange = 0;
    public STAGE_TYPE stageType = 0;
    public int stageChapter = 0;
    public int stageIDMin = 0;
    public int stageIDMax = 0;
}

public class ServerEvent
{
    public static readonly long NEW_TIME = 172800; // 2 days
    // The event types of a hidden stage a server event opens; a raid one comes as a Raid event.
    public const EVENT_TYPE ServerEvent_HiddenStage = EVENT_TYPE.HiddenStage;
    public const EVENT_TYPE ServerEvent_RaidHiddenStage = EVENT_TYPE.Raid;

    /// <summary>
    /// groupId is only another name for eventValue, and IconId returns it for non-stage events.
    /// </summary>
    public int groupId { get { return eventValue; } }

    public int eventValue = 0;
    public int eventNo = 0;
    public EVENT_TYPE eventType = 0;
    public string title;

    /// <summary>
    /// Both timers stay unset until Init calls Setup with sTime and eTime.
    /// </summary>
    public TimerData startTime = new TimerData();
    public TimerData endTime = new TimerData();
    
    public long sTime = 0;
    public long eTime = 0;
    public string extVal = null;
    public string msg = null;

    public List<ServerEventStage> eventStageList = new List<ServerEventStage>();

    /// <summary>
    /// Each read calls Elapse on the timer before reading its remaining seconds, so the value is
    /// current when read.
    /// </summary>
    public int remainSecond { get { endTime.Elapse(); return (int)endTime.remainSecond; } }
    public string remainString { get { return string.Format(Localization.Get("EVENT_06"), TimerManager.GetShortRemainTimeString(remainSecond)); } }    

    public int startRemainSecond { get { startTime.Elapse(); return (int)startTime.remainSecond; } }
    public string startRemainString { get { startTime.Elapse(); return string.Format(Localization.Get("EVENT_08"), TimerManager.GetShortRemainTimeString(startRemainSecond)); } }

    public string plusOneRemainString { get { endTime.Elapse(); return TimerManager.GetRemainTimeString((int)endTime.remainSecond, true); } }

    #region Daily
    /// <summary>
    /// Daily schedule used by UpdateState: on days listed in eventWeekDay, the event runs only
    /// between the start and end hour and minute, with both ends inclusive.
    /// </summary>
    public int dailyStartHour = 0;
    public int dailyStartMinute = 0;
    public int dailyEndHour = 0;
    public int dailyEndMinute = 0;
    public int[] eventWeekDay = null;
    #endregion

    /// <summary>
    /// Keyed by goods id; Init builds only the table for its own event type, so the other stays
    /// null and its lookups return false or 0.
    /// </summary>
    public Dictionary<int, OnePlusData> dicOnePlusAlphaValue = null;
    public Dictionary<int, OnePlusData> dicOnePlusOneValue = null;

    private bool isActive_ = false;         // or EVENT_STATE.PROGRESS
    private EVENT_STATE state_ = default(EVENT_STATE);    // PREVIOUS;      WAIT;       PROGRESS;       FINISHED
    private int eventTicketItemId_ = default(int);
    private int maxEventTicketCount_ = default(int);
    private bool needsDispatchEvent_ = false;       //to notify: you can call DispatchEvent() manually.

    /// <summary>
    /// Reading state or isActive runs UpdateState without dispatching, so a read may set the
    /// pending notification flag.
    /// </summary>
    public EVENT_STATE state { get { UpdateState(false); return state_; } }
    public bool isActive
    {
        get { UpdateState(false); return isActive_; }
        // The setter changes only isActive_, not state_ or the pending flag, and the next read of
        // state or isActive recomputes it from the timers.
        set
        {
            if (isActive_ != value)
            {
                isActive_ = value; 
            }
        }
    }

    /// <summary>
    /// Compares raw sTime with the current time, not the timers: with sTime 1000 and now 100000,
    /// 1000 + 172800 &gt; 100000, so the event counts as new.
    /// </summary>
    public bool isNew { get { return sTime + NEW_TIME > WWWUtil.now; } }

    /// <summary>
    /// Finished events, banners and character promotions are not listed.
    /// </summary>
    public bool isDisplayable
    {
        get
        {
            if (state == EVENT_STATE.FINISHED)
                return false;

            switch (eventType)
            {
                case EVENT_TYPE.EVENT_BANNER:
                case EVENT_TYPE.EVENT_CHAR_PROMOTION:
                    return false;
            }
            return true;
        }
    }

    public int EventTicketItemId
    {
        get
        {
            return eventTicketItemId_;
        }
    }

    public int MaxEventTicketCount
    {
        get
        {
            return maxEventTicketCount_;
        }
    }

    public int IconId
    {
        get
        {
            // Stage events use the first nonzero chapter from their stage filters, or 0 when none
            // has one.
            if(eventType == EVENT_TYPE.EVENT_STAGE)
            {
                return GetStageChapter();
            }

            return groupId;
        }
    }

    public string GetRemainStringWithLocalKey(string localizeKey)
    {
        return string.Format(Localization.Get(localizeKey), TimerManager.GetShortRemainTimeString(remainSecond));
    }

    /// <summary>
    /// For both one-plus types, extVal holds goodsId:alpha[:limit] entries separated by
    /// split_comma. For example, 101:2:5 and 102:1 give goods 101 with alpha 2 and limit 5, and
    /// goods 102 with alpha 1 and limit 0. Entries with fewer than two fields, or a goods id or
    /// alpha of 0 or below, are dropped.
    /// </summary>
    public void Init(long nowTimeFromServer)
    {
        startTime.Setup(nowTimeFromServer, sTime, true);
        endTime.Setup(nowTimeFromServer, eTime, true);
        switch (eventType)
        {
            case EVENT_TYPE.ONE_PLUS_ONE:
                {
                    if(dicOnePlusOneValue == null)
                    {
                        dicOnePlusOneValue = new Dictionary<int, OnePlusData>();
                    }
                    // Clearing makes a repeated Init rebuild the table instead of adding to it.
                    dicOnePlusOneValue.Clear();
                    if (!string.IsNullOrEmpty(extVal))
                    {
                        string[] entries = extVal.Split(CommonUtil.split_comma, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string entry in entries)
                        {
                            string[] fields = entry.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                            if (fields.Length >= 2)
                            {
                                OnePlusData data = new OnePlusData();
                                int goodsId = NgConvert.ToInt(fields[0]);
                                data.alpha = NgConvert.ToInt(fields[1]);
                                data.limitBuyCount = fields.Length > 2 ? NgConvert.ToInt(fields[2]) : 0;
                                if (goodsId > 0 && data.alpha > 0)
                                {
                                    // A duplicate goods id is reported and the first entry is
                                    // kept.
                                    if (dicOnePlusOneValue.ContainsKey(goodsId))
                                    {
                                        Debug.LogErrorPopup("exist goods id:" + goodsId);
                                        continue;
                                    }
                                    dicOnePlusOneValue.Add(goodsId, data);
                                }
                            }
                        }
                    }
                }
                break;
            case EVENT_TYPE.ONE_PLUS_ALPHA:
                {
                    if (dicOnePlusAlphaValue == null)
                    {
                        dicOnePlusAlphaValue = new Dictionary<int, OnePlusData>();
                    }
                    dicOnePlusAlphaValue.Clear();
                    if (!string.IsNullOrEmpty(extVal))
                    {
                        string[] entries = extVal.Split(CommonUtil.split_comma, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string entry in entries)
                        {
                            string[] fields = entry.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                            if (fields.Length >= 2)
                            {
                                OnePlusData data = new OnePlusData();
                                int goodsId = NgConvert.ToInt(fields[0]);
                                data.alpha = NgConvert.ToInt(fields[1]);
                                data.limitBuyCount = fields.Length > 2 ? NgConvert.ToInt(fields[2]) : 0;
                                if (goodsId > 0 && data.alpha > 0)
                                {
                                    if (dicOnePlusAlphaValue.ContainsKey(goodsId))
                                    {
                                        Debug.LogErrorPopup("exist goods id:" + goodsId);
                                        continue;
                                    }
                                    dicOnePlusAlphaValue.Add(goodsId, data);
                                }
                            }
                        }
                    }
                }
                break;
            case EVENT_TYPE.EVENT_STAGE:
                {
                    // Stage events take itemId:maxCount. Each entry with two fields overwrites the
                    // previous one, so the last one wins, and the values stay as they were when no
                    // entry qualifies.
                    if (!string.IsNullOrEmpty(extVal))
                    {
                        string[] entries = extVal.Split(CommonUtil.split_comma, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string entry in entries)
                        {
                            string[] fields = entry.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                            if (fields.Length >= 2)
                            {
                                eventTicketItemId_ = NgConvert.ToInt(fields[0]);
                                maxEventTicketCount_ = NgConvert.ToInt(fields[1]);
                            }
                        }
                    }
                }
                break;
        }
    }

    /// <param name="forcily">it is useful when sending a request to server.</param>
    public void DispatchEvent(bool forcily)
    {
        // Sends only when a change is pending or forcily is set, and clears the flag before
        // notifying the manager.
        if(needsDispatchEvent_ || forcily)
        {
            needsDispatchEvent_ = false;
            //notify: activation status by an event handler.
            Global.me.serverEventManager.DispatchEvent();
        }
    }

	/// <summary>
	/// The end check comes first, so an event whose end timer reports true is FINISHED whatever the
	/// start timer says; a start timer reporting false gives PREVIOUS.
	/// </summary>
	public void UpdateState(bool dispatchEvent)
	{
		//update
		if (endTime.CheckRemainTime ())
			state_ = EVENT_STATE.FINISHED;
		else if (!startTime.CheckRemainTime ())
			state_ = EVENT_STATE.PREVIOUS;
		else
        {
            state_ = EVENT_STATE.WAIT;

            int count = eventWeekDay != null ? eventWeekDay.Length : 0;
            // A weekday list applies only when Global.me.isDailyMissionEvent is false; with no
            // list, or when that flag is true, the whole span between start and end is PROGRESS.
            if (count > 0 && Global.me.isDailyMissionEvent == false)
            {
                for (int i = 0; i < count; i++)
                {
                    if (eventWeekDay[i] == Global.me.dayOfWeek)
                    {
                        // The weekday comes from Global.me.dayOfWeek, while hour and minute come
                        // from the local clock.
                        var lt = TimeUtil.CurrentLocalDateTime;

                        int currentHour = lt.Hour;
                        int currentMinute = lt.Minute;

                        // Each check skips the day when the current time falls outside the window:
                        // with 12:00 to 13:30, 11:59 and 13:31 fail while 12:00 and 13:30 pass.
                        if (dailyStartHour > currentHour) continue;
                        if (dailyStartHour == currentHour && dailyStartMinute > currentMinute) continue;
                        if (dailyEndHour < currentHour) continue;
                        if (dailyEndHour == currentHour && dailyEndMinute < currentMinute) continue;

                        state_ = EVENT_STATE.PROGRESS;
                        break;
                    }
                }
            }
            else
            {
                state_ = EVENT_STATE.PROGRESS;
            }
        }
			

		// Only a change of activity sets the pending flag, so repeated reads in the same state
		// queue no notifications.
		bool isProgress = state_ == EVENT_STATE.PROGRESS;
		if ( isProgress != isActive_ ) {
			isActive_ = isProgress;
			needsDispatchEvent_ = true;    //to notify: you can call DispatchEvent() manually.
		}

		if (dispatchEvent)
			DispatchEvent(false);
	}

    /// <summary>
    /// Matches when the type agrees and the event is active. With no stageData or no stage filters,
    /// any stage qualifies; otherwise at least one filter must accept the stage.
    /// </summary>
    public bool IsEnable(EVENT_TYPE eventType, StageData stageData = null)
    {
        if (this.eventType != eventType)
            return false;

        if (!isActive)
            return false;

        if (stageData == null) return true;

        ServerEventStage eventStage = null;
        if (eventStageList.Count > 0)
        {
            for (int i = 0; i < eventStageList.Count; i++)
            {
                eventStage = eventStageList[i];
                if(eventStage != null)
                {
                    if(CheckEventStage(eventStage, stageData))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Filter 0:0:3:0:0 accepts every stage of chapter 3; filter 0:1:0:5:10 accepts type 1 stages
    /// with ids 5 through 10. An id range needs both bounds, since with stageIDMax left 0 no
    /// positive stageId passes.
    /// </summary>
    private bool CheckEventStage(ServerEventStage eventStage, StageData stageData)
    {
        // 전체 적용.
        if (eventStage.stageRange == 0 && eventStage.stageType == 0)
        {
            return true;
        }

        // 보상을 주는 스테이지 타입이 스테이지 타입과 다르다.
        if (eventStage.stageType != 0 && stageData.stageType != eventStage.stageType)
        {
            return false;
        }

        // 보상을 주는 챕터가 스테이지 챕터와 다르다.
        if (eventStage.stageChapter != 0 && stageData.chapter != eventStage.stageChapter)
        {
            return false;
        }

        // 스테이지 번호 범위가 존재 하고, 
        // 보상을 주는 스테이지의 번호가 현재 스테이지 번호 범위에 포함되지 않는다면.
        if (eventStage.stageIDMin != 0)
        {
            if (stageData.stageId < eventStage.stageIDMin || stageData.stageId > eventStage.stageIDMax)
            {
                return false;
            } 
        }
        return true;
    }

    /// <summary>
    /// alpha and limitBuyCount are in/out: if goodsId is absent they keep the caller's values, and
    /// the result tests the incoming alpha.
    /// </summary>
    public bool IsPlusOne(int goodsId, ref int alpha, ref int limitBuyCount)
    {
        if (dicOnePlusOneValue == null)
            return false;
        if (dicOnePlusOneValue.ContainsKey(goodsId))
        {
            alpha = dicOnePlusOneValue[goodsId].alpha;
            limitBuyCount = dicOnePlusOneValue[goodsId].limitBuyCount;
        }
        return alpha == 1;
    }

    /// <summary>
    /// Same lookup as IsPlusOne on the alpha table, but true only for alpha above 1.
    /// </summary>
    public bool IsPlusAlpha(int goodsId, ref int alpha, ref int limitBuyCount)
    {
        if (dicOnePlusAlphaValue == null)
            return false;
        if (dicOnePlusAlphaValue.ContainsKey(goodsId))
        {
            alpha = dicOnePlusAlphaValue[goodsId].alpha;
            limitBuyCount = dicOnePlusAlphaValue[goodsId].limitBuyCount;
        }
        return alpha > 1;
    }

    /// <summary>
    /// Returns the purchase limit from the one-plus-one table, or 0 when the table or entry is
    /// missing.
    /// </summary>
    public int OnePlusOnelimitBuyCount(int goodsId)
    {
        if (dicOnePlusOneValue == null)
            return 0;

        if (dicOnePlusOneValue.ContainsKey(goodsId))
        {
            return dicOnePlusOneValue[goodsId].limitBuyCount;
        }
        return 0;
    }

    /// <summary>
    /// Same as OnePlusOnelimitBuyCount, but for the one-plus-alpha table.
    /// </summary>
    public int OnePlusAlphalimitBuyCount(int goodsId)
    {
        if (dicOnePlusAlphaValue == null)
            return 0;

        if (dicOnePlusAlphaValue.ContainsKey(goodsId))
        {
            return dicOnePlusAlphaValue[goodsId].limitBuyCount;
        }
        return 0;
    }

    /// <summary>
    /// Reads tokens up to and including the first ArrayEnd and keeps none of them, leaving the
    /// reader just after that token.
    /// </summary>
    public void LoadGoodsBonus(LitJson.JsonReader reader)
    {
        while (reader.Read())
        {
            LitJson.JsonToken token = reader.Token;

            if (token == LitJson.JsonToken.ArrayEnd)
                break;
        }
    }

    /// <summary>
    /// Appends to eventStageList without clearing it, so repeated calls accumulate filters. Fields
    /// fill in order and missing trailing ones stay 0; for example, 0:1:2:100:120 sets type 1,
    /// chapter 2 and ids 100 to 120.
    /// </summary>
    public void LoadEventStageInfo(string text)
    {
        string[] entries = text.Split(CommonUtil.split_comma, StringSplitOptions.RemoveEmptyEntries);
        foreach (string entry in entries)
        {
            string[] fields = entry.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
            if (fields != null)
            {
                ServerEventStage eventStage = new ServerEventStage();
                int length = fields.Length;

                if (length > 0)
                {
                    eventStage.stageRange = NgConvert.ToInt(fields[0]);
                }
                if (length > 1)
                {
                    eventStage.stageType = (STAGE_TYPE)NgConvert.ToInt(fields[1]);
                }
                if (length > 2)
                {
                    eventStage.stageChapter = NgConvert.ToInt(fields[2]);
                }
                if (length > 3)
                {
                    eventStage.stageIDMin = NgConvert.ToInt(fields[3]);
                }
                if (length > 4)
                {
                    eventStage.stageIDMax = NgConvert.ToInt(fields[4]);
                }

                eventStageList.Add(eventStage);
            }
        }
    }

    /// <summary>
    /// Checks only the id range and ignores type and chapter; a filter with both bounds 0 matches
    /// only stageId 0.
    /// </summary>
    public bool IsEventStage(int stageId)
    {
        ServerEventStage eventStage = null;
        for (int i = 0; i < eventStageList.Count; i++)
        {
            eventStage = eventStageList[i];
            if(eventStage != null)
            {
                if(stageId >= eventStage.stageIDMin && stageId <= eventStage.stageIDMax)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first nonzero chapter in list order, so chapters in later filters are ignored.
    /// </summary>
    public int GetStageChapter()
    {
        if (eventStageList == null)
            return 0;

        for (int i = 0; i < eventStageList.Count; ++i)
        {
            if (eventStageList[i] != null && eventStageList[i].stageChapter != 0)
            {
                return eventStageList[i].stageChapter;
            }
        }
        return 0;
    }
}
