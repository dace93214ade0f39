/*
 * Keeps the client's lists of server-defined events and answers queries about which event applies
 * to a type, stage or shop item. LoadJson parses an event array with CreateEventList.
 * LoadWithServerEventArray then replaces eventList, decodes title and msg from Base64, prunes
 * finished events through UpdateEvent and sends a single SERVER_EVENT_UPDATED notice.
 * dispatchEventLock is the shared flag that silences that notice while the list is being rebuilt.
 * Most lookups search eventList first and then influenceWarEventList. In this class arenaEventList
 * is touched only by GetAllServerList, Find(int) and Remove.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class ServerEventManager
{
	/// <summary>
	/// Main event list: it is replaced wholesale on each load and loses FINISHED events whenever
	/// UpdateEvent runs.
	/// </summary>
	public List<ServerEvent> eventList = new List<ServerEvent>();
	public List<ServerEvent> arenaEventList = new List<ServerEvent>();
	public List<ServerEvent> influenceWarEventList = new List<ServerEvent>();

	/// <summary>
	/// Per-type snapshot written by SetEnterEvent. A stored null means no event was active at that
	/// moment, and GetEnterEvent returns null both for that case and for a type that was never set.
	/// </summary>
	public Dictionary<EVENT_TYPE, ServerEvent> enterEventList = new Dictionary<EVENT_TYPE, ServerEvent>();
	/// <summary>
	/// While true, DispatchEvent sends nothing. LoadWithServerEventArray holds the flag for the
	/// whole rebuild and then dispatches once.
	/// </summary>
	private bool dispatchEventLock = false;

	public ServerEvent EnterEventStage { get { return GetEnterEvent(EVENT_TYPE.EVENT_STAGE); } }
	public ServerEvent GetEnterEvent(EVENT_TYPE eventType){
		if(enterEventList.ContainsKey(eventType))
		{
			return enterEventList[eventType];}
		return null;
	}

	/// <summary>
	/// Stores whatever event is currently active for the type and overwrites any earlier snapshot,
	/// even with null. Because GetActive also searches influenceWarEventList, the snapshot can come
	/// from either list. Returns whether an event was found.
	/// </summary>
	public bool SetEnterEvent(EVENT_TYPE eventType){
		ServerEvent serverEvent = GetActive( eventType);
		if(enterEventList.ContainsKey(eventType) )
			enterEventList[eventType] = serverEvent;
		else
			enterEventList.Add(eventType, serverEvent);

		return (serverEvent != null);
	}

	public ServerEvent EnterEventQuest { get { return GetEnterEvent(EVENT_TYPE.EVENT_QUEST); } }

	/// <summary>
	/// Calls DispatchEvent(true) on each old event that is still active before the list is cleared.
	/// The lock keeps this class's own broadcast quiet until eventList holds the final pruned set,
	/// so listeners get exactly one update.
	/// </summary>
	void LoadWithServerEventArray(ServerEvent[] newEvents, long nowTimeFromServer )
	{
		// dispatch 적용 Lock
		dispatchEventLock = true;
         
		for(int i=0;i<eventList.Count;i++)
		{
			if(eventList[i].isActive)
				eventList[i].DispatchEvent(true);			
		}

		// Every old event is dropped here, active or not. A null newEvents leaves the list empty
		// and still ends with a dispatch.
		eventList.Clear();
		if( newEvents != null )
		{
			foreach( ServerEvent newEvent in newEvents )
			{
				// Init runs with the server time, then title and msg are decoded from Base64.
				// CreateEventList leaves both fields encoded.
				newEvent.Init(nowTimeFromServer);
				newEvent.title = CryptUtil.Base64Decode(newEvent.title);
				newEvent.msg = CryptUtil.Base64Decode(newEvent.msg);
				
				eventList.Add(newEvent);
			}
		}

		// Removes events that UpdateState marks FINISHED before listeners are told about the new
		// list.
		UpdateEvent();

        // dispatch 적용 Lock
        dispatchEventLock = false;
        // 이벤트 update
        DispatchEvent();


    }

	public void DispatchEvent()
	{
		// Does nothing during a load; the load dispatches once itself after it releases the lock.
		if(dispatchEventLock == false)
		{
			Global.Event.dispatchEvent(new CustomEventObj( CUSTOM_EVENT.SERVER_EVENT_UPDATED, null, null ));
		}

	}

	public void LoadJson( JsonReader reader, long nowTimeFromServer )
	{
		List<ServerEvent> newEvents = CreateEventList(reader, nowTimeFromServer);
		LoadWithServerEventArray( newEvents.ToArray(), nowTimeFromServer );
	}

	/// <summary>
	/// Streaming parser for an array of event objects. ObjectStart creates a ServerEvent, each
	/// property name fills a field, and ObjectEnd initializes the event with the server time and
	/// appends it. Reading stops at the first ArrayEnd or Null token, so a JSON null produces an
	/// empty list.
	/// </summary>
	public List<ServerEvent> CreateEventList(JsonReader reader, long nowTimeFromServer)
	{
		List<ServerEvent> newEvents = new List<ServerEvent>();
		ServerEvent newEvent = null;
		while( reader.Read() )
		{
			if( reader.Token == JsonToken.ArrayEnd )
				break;
			else if( reader.Token == JsonToken.Null )
				break;
			else if( reader.Token == JsonToken.ObjectStart )
				newEvent = new ServerEvent();
			else if( reader.Token == JsonToken.ObjectEnd )
			{
				newEvent.Init(nowTimeFromServer);
				newEvents.Add(newEvent);
			}
			else if( reader.Token == JsonToken.PropertyName )
			{

				string propertyName = JsonUtil.GetPropertyName(reader);
				// Branches on the first character, then matches the full name. Names not listed
				// here set no field.
				switch ( propertyName[0] )
				{
					case 'a':
						// The event's own LoadGoodsBonus reads this value from the reader.
						if(propertyName.Equals("alphaValue")) newEvent.LoadGoodsBonus(reader);
						break;

					case 'd':
						if(propertyName.Equals("dsh")) newEvent.dailyStartHour = JsonUtil.GetValueInt(reader);
						else if(propertyName.Equals("dsm")) newEvent.dailyStartMinute = JsonUtil.GetValueInt(reader);
						else if(propertyName.Equals("deh")) newEvent.dailyEndHour = JsonUtil.GetValueInt(reader);
						else if(propertyName.Equals("dem")) newEvent.dailyEndMinute = JsonUtil.GetValueInt(reader);
						break;

					case 'e':
						if(propertyName.Equals("eventNo")) newEvent.eventNo = JsonUtil.GetValueInt(reader);
						else if(propertyName.Equals("eventType")) newEvent.eventType = (EVENT_TYPE)JsonUtil.GetValueInt(reader);
						else if(propertyName.Equals("eventValue")) newEvent.eventValue = JsonUtil.GetValueInt(reader);
						else if(propertyName.Equals("eTime")) newEvent.eTime = JsonUtil.GetValueLong(reader);
						else if(propertyName.Equals("extVal")) newEvent.extVal = JsonUtil.GetValue(reader);
						else if(propertyName.Equals("ewd")) newEvent.eventWeekDay = CommonUtil.ParseStrToIntArray(",",JsonUtil.GetValue(reader));
						break;

					case 't':
						if(propertyName.Equals("title")) newEvent.title = JsonUtil.GetValue(reader);
						break;

					case 's':
						if(propertyName.Equals("sTime")) newEvent.sTime = JsonUtil.GetValueLong(reader);
						else if(propertyName.Equals("stage")) newEvent.LoadEventStageInfo(JsonUtil.GetValue(reader));
						
						break;

					case 'm':
						if(propertyName.Equals("msg")) newEvent.msg = JsonUtil.GetValue(reader);
						break;
				}
			}
		}
		return newEvents;
	}

	/// <summary>
	/// Replaces influenceWarEventList with the parsed events and decodes title and msg. Unlike
	/// LoadJson, it does not prune finished events and does not dispatch an update.
	/// </summary>
	public void LoadInfluenceWarEvent( JsonReader reader, long now )
	{
		influenceWarEventList.Clear();
		
		List<ServerEvent> newEvents = CreateEventList( reader, now );
		
		foreach( ServerEvent newEvent in newEvents )
		{
			newEvent.Init(now);
			newEvent.title = CryptUtil.Base64Decode(newEvent.title);
			newEvent.msg = CryptUtil.Base64Decode(newEvent.msg);
			influenceWarEventList.Add(newEvent);
		}
	}

	/// <summary>
	/// Calls UpdateState(true) on each event in eventList, then removes the ones whose state became
	/// FINISHED. influenceWarEventList is not updated here.
	/// </summary>
	public void UpdateEvent()
	{
		if(eventList.Count == 0 )
		{
			return;
		}

		for(int i=0;i<eventList.Count;i++)
			eventList[i].UpdateState(true);

		eventList.RemoveAll(delegate(ServerEvent e) {
			return e.state == EVENT_STATE.FINISHED;
		});
	}

	public ServerEvent Find(EVENT_TYPE eventType)
	{
		return eventList.Find(delegate(ServerEvent e) {return e.eventType == eventType;});
	}
	
	public ServerEvent FindWithEventId(EVENT_TYPE eventType, int eventId)
	{
		return eventList.Find(delegate(ServerEvent e) {return (e.eventType == eventType && e.eventNo == eventId) ;});
	}

	/// <summary>
	/// Adds up eventValue over every enabled event of the type in eventList only. For example, two
	/// enabled events worth 10 and 20 give 30; no enabled event gives 0.
	/// </summary>
	public int GetEventValue(EVENT_TYPE eventType, StageData stageData=null)
	{
		int value = 0;
		for(int i=0;i<eventList.Count;i++)
		{
			ServerEvent e = eventList[i];
            if (!e.IsEnable(eventType, stageData)) continue;
			value += e.eventValue;
		}
		return value;
	}

	public bool IsActive(EVENT_TYPE eventType, StageData stageData=null)
	{
		return (GetActive(eventType, stageData)!=null);
	}

	/// <summary>
	/// Returns the first enabled match and prefers eventList over influenceWarEventList. Within one
	/// list, list order decides among several matches.
	/// </summary>
	public ServerEvent GetActive(EVENT_TYPE eventType, StageData stageData=null)
	{
		ServerEvent e = GetActive(eventList, eventType, stageData);
		if(e != null ) return e;
		
		e = GetActive(influenceWarEventList, eventType, stageData);
		return e;
	}

	/// <summary>
	/// The parameter hides the field of the same name, so this searches whichever list is passed
	/// in.
	/// </summary>
	public ServerEvent GetActive(List<ServerEvent> eventList, EVENT_TYPE eventType, StageData stageData=null)
	{
		for(int i=0;i<eventList.Count;i++)
		{
			ServerEvent e = eventList[i];
			if(e.IsEnable(eventType, stageData))
				return e;
		}
		return null;
	}

	public int GetReduceEnergyCount(StageData stageData)
	{
		// Treats the summed event value as a percentage of the stage's energy cost. With a value
		// of 20 and requireEnergyCount_ 15, 20*15/100 = 3 after integer truncation. Multiplying
		// before dividing keeps small percentages from collapsing to 0.
		return GetEventValue(EVENT_TYPE.REDUCE_ENERGY_CONSUMPTION,stageData)*stageData.requireEnergyCount_/100;
	}

	/// <summary>
	/// A zero or negative count is returned unchanged. For bonus stages and Elite_NotUsed stages,
	/// an active unlimit event of the matching type returns 0. All other stages keep their own
	/// count.
	/// </summary>
	public int GetDailyPlayCount(StageData stageData)
	{
		if (stageData.dailyPlayCount_ <= 0) {
			return stageData.dailyPlayCount_;
		}
		if (stageData.isBonus) {
			if( !IsActive(EVENT_TYPE.UNLIMIT_BONUS_STAGE_GAME))
				return stageData.dailyPlayCount_;
			else
				return 0;
		}
		else if(stageData.stageType == STAGE_TYPE.Elite_NotUsed )
		{
			if( !IsActive(EVENT_TYPE.UNLIMIT_ELITE_STAGE_GAME))
				return stageData.dailyPlayCount_;
			else
				return 0;
		}else{
			return stageData.dailyPlayCount_;
		}
	}

	public int GetWeeklyDungeonTicketCount( int WeeklyDungeonTicketCount )
	{
		// While the unlimited weekly event is active, this reports int.MaxValue instead of the
		// count that was passed in.
		if( IsActive(EVENT_TYPE.UNLIMIT_WEEKLY_STAGE_GAME) )
			return 0x7fffffff;
		else
			return WeeklyDungeonTicketCount;
	}

	public bool IsPlusOne(int goodsId, ref int eventNo, ref int plusAlpha, ref int limitBuyCount) {
        return (GetPlusEvent(goodsId, ref eventNo, ref plusAlpha, ref limitBuyCount) != null);
	}

	/// <summary>
	/// Walks eventList for enabled ONE_PLUS_ONE events and skips those that shopEvent reports as
	/// not buyable for this goods under the event's purchase limit. It returns the first event
	/// whose IsPlusOne accepts the goods and sets eventNo from it. plusAlpha and limitBuyCount are
	/// handed to IsPlusOne. When nothing qualifies it returns null and leaves eventNo unchanged.
	/// </summary>
	public ServerEvent GetPlusEvent(int goodsId, ref int eventNo, ref int plusAlpha, ref int limitBuyCount) {
        ServerEvent returnVal = null;

        for (int i = 0; i < eventList.Count; i++)
        {
            ServerEvent e = eventList[i];
            if (!e.IsEnable(EVENT_TYPE.ONE_PLUS_ONE)) continue;

			if( !Global.me.shopEvent.BuyableFirstPurchaseEventList( e.eventNo, goodsId, e.OnePlusOnelimitBuyCount(goodsId) ) ) continue;
            if( e.IsPlusOne(goodsId, ref plusAlpha, ref limitBuyCount) )
            {
                eventNo = e.eventNo;
                return e;
            }
        }
        return returnVal;
	}

	public bool IsPlusAlpha(int goodsId, ref int eventNo, ref int plusAlpha, ref int limitBuyCount) {
        return (GetPlusAlphaEvent(goodsId, ref eventNo, ref plusAlpha, ref limitBuyCount) != null);
	}

	/// <summary>
	/// Same search as GetPlusEvent, but for ONE_PLUS_ALPHA events, using the alpha versions of the
	/// limit and match checks.
	/// </summary>
	ServerEvent GetPlusAlphaEvent(int goodsId, ref int eventNo, ref int plusAlpha, ref int limitBuyCount) {
        ServerEvent returnVal = null;

        for (int i = 0; i < eventList.Count; i++)
        {
            ServerEvent e = eventList[i];
            if (!e.IsEnable(EVENT_TYPE.ONE_PLUS_ALPHA)) continue;

			if( !Global.me.shopEvent.BuyableFirstPurchaseEventList( e.eventNo, goodsId, e.OnePlusAlphalimitBuyCount(goodsId) ) ) continue;
            if( e.IsPlusAlpha(goodsId, ref plusAlpha, ref limitBuyCount) )
            {
                eventNo = e.eventNo;
                return e;
            }
        }
        return returnVal;
	}

	public string GetPlusOneRemain(int goodsId) {
		int eventNo = 0;
		int alpha = 0;
        int buyCount = 0;
        ServerEvent e = GetPlusEvent(goodsId, ref eventNo, ref alpha, ref buyCount);
        // Returns an empty string when no one-plus-one event applies to the goods.
        if (e == null) return string.Empty;
        return e.plusOneRemainString;
    }

	#region _test
	/// <summary>
	/// Adds a local event whose window extends gap on either side of WWWUtil.recentNow. Its text is
	/// never Base64-decoded, and the next load clears it along with the rest of eventList.
	/// </summary>
	public void Test(long gap, EVENT_TYPE _eventType)
	{
		ServerEvent newEvent = new ServerEvent();
		newEvent.sTime = WWWUtil.recentNow - gap;
		newEvent.eTime = WWWUtil.recentNow + gap;
		newEvent.eventType = _eventType;
		newEvent.Init(WWWUtil.recentNow);

		eventList.Add(newEvent);
	}
	
	public List<ServerEvent> GetAllServerList()
    {
        // A new list holding eventList, arena and influence-war events in that order. Adding or
        // removing entries here leaves the manager's lists untouched.
        List<ServerEvent> serverEventList = new List<ServerEvent>();
        serverEventList.AddRange(eventList);
        serverEventList.AddRange(arenaEventList);
        serverEventList.AddRange(influenceWarEventList);
        return serverEventList; 
    }

    public void FindEventWithEventType(EVENT_TYPE _type, bool excludeNotActive, ref List<ServerEvent> dataList )
    {
        // Appends to the caller's list without clearing it, and searches eventList only. When
        // excludeNotActive is false, every event of the type is added.
        for(int i=0; i<eventList.Count; i++)
        {
            ServerEvent e = eventList[i];
            if (e.eventType == _type)
            {
                if (excludeNotActive == false || e.isActive == true)
                    dataList.Add(eventList[i]);
            }
        }
    }

    public List<ServerEvent> FindEventWithEventType(EVENT_TYPE _type, bool excludeNotActive)
    {
        List<ServerEvent> dataList = new List<ServerEvent>();
        FindEventWithEventType(_type, excludeNotActive, ref dataList);
        return dataList;
    }

    public ServerEvent Find(int eventNo)
	{
		// Checks eventList, then arenaEventList, then influenceWarEventList, and returns the first
		// event whose eventNo matches.
		ServerEvent ev = eventList.Find(delegate(ServerEvent e) { return e.eventNo == eventNo; });
		if (ev == null) {
			ev = arenaEventList.Find(delegate(ServerEvent e) { return e.eventNo == eventNo; });
		}
		if (ev == null) {
			ev = influenceWarEventList.Find(delegate(ServerEvent e) { return e.eventNo == eventNo; });
		}
		return ev;
	}
	
	// return something Removed
	public bool Remove(int eventNo)
	{
		// Stops at the first list that had a match. An eventNo present in both eventList and
		// arenaEventList is removed only from eventList.
		if( eventList.RemoveAll(delegate(ServerEvent e) { return e.eventNo == eventNo; }) > 0 )
			return true;
		if( arenaEventList.RemoveAll(delegate(ServerEvent e) { return e.eventNo == eventNo; }) > 0 )
			return true;
		if( influenceWarEventList.RemoveAll(delegate(ServerEvent e) { return e.eventNo == eventNo; }) > 0 )
			return true;
		return false;
	}
	
	#endregion
}
