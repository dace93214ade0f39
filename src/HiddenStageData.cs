/// <summary>
/// Holds one hidden stage entry received from the server and works out whether the player can join
/// or play it. LoadJsonByEvent fills server-event and raid entries, sending their counts into
/// playLimit and their cost fields into costData. LoadJson fills entries shared by users, setting
/// nick, cur, max and joined. Each call reads a single property, so the caller drives the loop and
/// passes the current time for the TTL timer. The type field then picks the rules: event types
/// check daily play counts and whether the server event is active, while other types check the join
/// limit and the local timer.
/// </summary>
public class HiddenStageData
{
    public enum State
    {
        Found,
        Opened,
    }
    
    // 시크릿 스테이지 입장 타입
    public enum Type
    {
        None,
        ByUser,
        ByEvent,
        byEventRaid,      // raid는 ByEvent와 다르게 서버 이벤트가 종료되도 조각 더미와 같이 기간안에 들어가서 클리어할수있다.
    }

    /// <summary>
    /// Outcome of IsEnableResult, checked in this order: tutorial, daily play count, then event
    /// activity for event types or the timer for the others.
    /// </summary>
    public enum EnableResult
    {
        Ok,
        Fail_PlayCount,
        Fail_RemainTime,
        Fail_RemainTimeByEvent,
        Fail_NoData,
    }

    public enum From
    {
        None = 0,
        Me = 1,
        ServerEvent = 2,
        Friend = 3,
        AllianceMember = 4,
    }

    /// <summary>
    /// Set only by LoadJsonByEvent; GetServerEvent uses it to find the matching raid or hidden
    /// stage event.
    /// </summary>
    public int eventId;
    public long uID;
    public int groupID = 0;
    
    string nick;
    /// <summary>
    /// ByEvent entries always show a localized label instead of the stored name; raid entries and
    /// all other types return the stored value.
    /// </summary>
    public string Nick
    {
        get
        {
            if(type == Type.ByEvent)
            {
                return Localization.Get("HIDDENSTAGE_23");
            }
            return nick;
        }
        set
        {
            nick = value;
        }
    }
    
    public bool tutorial;
    /// <summary>
    /// Join counters that isEnableJoin uses for non-event entries; LoadJsonByEvent puts its cur and
    /// max into playLimit instead and leaves these untouched.
    /// </summary>
    public int cur;
    public int max;
    public int joined;
    public TimerData timerOpen = new TimerData();

    /// <summary>
    /// Started from the TTL property; its remaining seconds feed the remain-time strings and, for
    /// non-event entries, IsEnableResult.
    /// </summary>
    public TimerData timer = new TimerData();
    public PlayDaliyLimit playLimit = new PlayDaliyLimit();
    
    public State hiddenState;
    public HeroData heroMapHeroData;
    /// <summary>
    /// The Opened state is required first; after that, the owner, event entries, tutorial entries
    /// and players who already joined all skip the limit. Example: with cur 5, max 5 and joined 0,
    /// another user's entry gives false; with joined 1 it gives true.
    /// </summary>
    public bool isEnableJoin
    {
        get
        {
            if (hiddenState != State.Opened)
                return false;
            if (IsServerEvent)
                return true;
            if (uID == Global.me.userId)
                return true;
            if (tutorial)
                return true;
            if (joined > 0)
                return true;
            if (false == IsUseJoinLimitCount)
                return true;
            return cur < max;
        }
    }

    public bool isEnable
    {
        get
        {
            return EnableResult.Ok == IsEnableResult;
        }
    }
    
    /// <summary>
    /// Tutorial entries pass every check. The play count is tested before the event or timer, so an
    /// exhausted daily limit reports Fail_PlayCount even when the event has also ended.
    /// </summary>
    public EnableResult IsEnableResult
    {
        get
        {
            if (tutorial) return EnableResult.Ok;

            if (IsUsePlayCount == true && playLimit.CanEnter() == false)
            {
                return EnableResult.Fail_PlayCount;
            }

            if (IsServerEvent)
            {
                ServerEvent serverEvent = GetServerEvent();
                if (serverEvent == null || serverEvent.isActive == false)
                {
                    return EnableResult.Fail_RemainTimeByEvent;
                }
            }
            else
            {
                if (timer.CheckRemainTime() == true)
                {
                    return EnableResult.Fail_RemainTime;
                }
            }
            return EnableResult.Ok;
        }
    }

    public bool IsUsePlayCount
    {
        get
        {
            return (type == Type.ByEvent || type == Type.byEventRaid);//서버 이벤트 하고 레이드만 플레이 횟수를 체크한다.
        }
    }

    /// <summary>
    /// Always the opposite of IsUsePlayCount: an entry is limited either by daily plays or by the
    /// cur and max join count, never both.
    /// </summary>
    public bool IsUseJoinLimitCount
    {
        get
        {
            return !IsUsePlayCount;
        }
    }
    
    public bool IsServerEvent
    {
        get
        {
            return (type == Type.ByEvent || type == Type.byEventRaid);
        }
    }

    public Type type;

    public bool IsSelfDecreasePlayCount
    {
        get
        {
            return IsServerEvent;
        }
    }

    public bool IsRaid
    {
        get
        {
            return type == Type.byEventRaid;
        }
    }

    /// <summary>
    /// Resolves groupID to a group and then to its stage; only a Raid stage type changes the
    /// answer, giving the assist or player count. A missing group, a missing stage or any other
    /// stage type yields 3.
    /// </summary>
    public int GetDeckCount(Deck.DeckGroup deckGroup)
	{
        //레이드면 deck의 수가 달라진다.
        HiddenStageGroupData groupData = Global.me.hiddenStage.GetGroup(groupID);
        if (groupData != null)
        {
            StageData stageData = Global.db.GetStageData(groupData.stageId, false);
            if (stageData != null)
            {
                if (stageData.stageType == STAGE_TYPE.Raid)
                {
                    if (deckGroup == Deck.DeckGroup.Assist)
                    {
                        return Deck.RAID_ASSIST_CNT;
                    }
                    else
                    {
                        return Deck.RAID_PLAYER_CNT;
                    }
                }
            }
        }

        return 3;
	}

    UsedHeroGroupIdList usedHero;
    public UsedHeroGroupIdList UsedHero
    {
        get
        {
            if(usedHero == null )
            {
                usedHero = new UsedHeroGroupIdList();
            }
            return usedHero;
        }        
    }

    RewardData costData = new RewardData();

    /// <summary>
    /// Checks run in order, so an entry owned by the player reports Me even when it is a server
    /// event, and Friend is tested only for non-event entries.
    /// </summary>
    public From GetStageFrom()
    {
        if(uID == Global.me.userId)
        {
            return From.Me;
        }
        if (IsServerEvent == true)
        {
            return From.ServerEvent;
        }
        if (Global.userMgr.IsGameFriend(uID) == true)
        {
            return From.Friend;
        }
        return From.AllianceMember;
    }

    /// <summary>
    /// Returns null for non-event types; raid entries are searched under the Raid event type, all
    /// others under HiddenStage.
    /// </summary>
    public ServerEvent GetServerEvent()
    {
        if (IsServerEvent == true)
        {
            return Global.me.serverEventManager.FindWithEventId( IsRaid ? EVENT_TYPE.Raid : EVENT_TYPE.HiddenStage, eventId);
        }

        return null;
    }

	public void Full()
	{
		cur = max;
	}

	public void LoadJsonByEvent(LitJson.JsonReader reader, long now)
	{
        var property = JsonUtil.GetPropertyName(reader);
        if (property.Equals("ei"))
        {
            eventId = JsonUtil.GetValueInt(reader);
        }
        else if (property.Equals("uID"))
        {
            uID = JsonUtil.GetValueInt(reader);
        }
        else if (property.Equals("hsg"))
        {
            groupID = JsonUtil.GetValueInt(reader);
        }
        else if (property.Equals("TTL"))
        {
            timer.Setup(now, JsonUtil.GetValueLong(reader));
        }
        else if (property.Equals("cur"))
        {
            playLimit.DailyPlayCount = JsonUtil.GetValueInt(reader);
        }
        else if (property.Equals("max"))
        {
            playLimit.DailyPlayCountLimit = JsonUtil.GetValueInt(reader);
        }
        else if (property.Equals("st"))
        {
            hiddenState = (State)JsonUtil.GetValueInt(reader);
        }
        else if(property.Equals("uhl"))
        {
            UsedHero.LoadJson(reader);
        }
        else if(property.Equals("tType"))
        {
            SetCostData_Type((REWARD_TYPE)JsonUtil.GetValueInt(reader));
        }
        else if (property.Equals("tValue"))
        {
            SetCostData_Value(JsonUtil.GetValueInt(reader));
        }
        else if (property.Equals("tQTY"))
        {
            SetCostData_Qty(JsonUtil.GetValueInt(reader));
        }
	}

	/// <summary>
	/// Same one-property-per-call pattern for user-shared entries; the nick arrives Base64-encoded.
	/// </summary>
	public void LoadJson(LitJson.JsonReader reader, long now)
	{
        var property = JsonUtil.GetPropertyName(reader);
        if (property.Equals("nick")){ Nick = JsonUtil.GetValueBase64(reader); }
        else if (property.Equals("uID")) { uID = JsonUtil.GetValueInt(reader); }
        else if (property.Equals("hsg")){ groupID = JsonUtil.GetValueInt(reader); }
        else if (property.Equals("TTL")) { timer.Setup(now, JsonUtil.GetValueLong(reader)); }
        else if (property.Equals("cur")){ cur = JsonUtil.GetValueInt(reader); }
        else if (property.Equals("max")){ max = JsonUtil.GetValueInt(reader);}
        else if (property.Equals("joined")) { joined = JsonUtil.GetValueInt(reader); }
        else if (property.Equals("st")) { hiddenState = (State)JsonUtil.GetValueInt(reader); }
	}

	public void IncreaseJoin()
	{
		joined++;
	}

	public bool IsState(State s)
	{
		return hiddenState == s;
	}

    /// <summary>
    /// Event entries switch to a fixed message once less than one second remains; other entries
    /// always format the remaining time.
    /// </summary>
    public string GetRemainTimeString()
    {
        if(IsServerEvent)
        {
            if (timer.remainSecondInt < 1)
            {                
                return Localization.Get("HIDDENSTAGE_29");
            }
            else
            {
                return string.Format(Localization.Get("HIDDENSTAGE_28"), GetRemainTimeString(this));
            }
        }
        else
        {
            return string.Format(Localization.Get("HIDDENSTAGE_05"), GetRemainTimeString(this));
        }        
    }

    public static string GetRemainTimeString( HiddenStageData data )
    {
        if (data != null)
        {
            int remainSecondInt = data.timer.remainSecondInt;
            // Zero or negative time builds the digit 0 followed by the TIME4 label instead of
            // calling the timer formatter.
            if (remainSecondInt <= 0)
            {
                System.Text.StringBuilder st = new System.Text.StringBuilder();
                st.Append(0).Append(Localization.Get("TIME4"));
                return st.ToString();
            }
            return TimerManager.GetRemainTimeString(remainSecondInt);
        }
        else
            return string.Empty;
    }

    /// <summary>
    /// For raid entries groupID serves as the raid id; every other type yields 0.
    /// </summary>
    public int GetRaidId()
    {
        if (IsRaid == true)
        {
            return groupID;
        }
        return 0;
    }

    /// <summary>
    /// Looks up difficulty 0 of the raid and returns its stage id, or 0 when no data is found.
    /// </summary>
    public int GetRaidStageId()
    {
        //스테이지를 알려면 난이도를 알아야 한다.
        RaidDifficultyData data = Global.db.GetRaidDiffcultData(GetRaidId(), 0);
        if( data != null)
        {
            return data.stageId;
        }

        return 0;
    }

    /// <summary>
    /// A raid entry unlocks once the number of heroes at or above RaidJoinGrade reaches
    /// hiddenRaidUnlockHeroCount; every other type is always unlocked.
    /// </summary>
    public bool IsUnlock()
    {
        if( IsRaid == true)
        {
            int heroCount = Global.me.GetHeroCountWithGrade(Global.constant.RaidJoinGrade, COMPARE_FUNC.GreaterOrEqual);
            return heroCount >= Global.constant.hiddenRaidUnlockHeroCount;
        }
        return true;
    }

    void SetCostData_Type( REWARD_TYPE costType)
    {
        costData.type = costType;
    }

    void SetCostData_Value( int costValue)
    {
        costData.value = costValue;
    }

    void SetCostData_Qty(int costQty)
    {
        costData.qty = costQty;
    }

    public RewardData GetCostRewardData()
    {
        return costData;
    }
}
