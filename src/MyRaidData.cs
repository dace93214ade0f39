/*
 * Keeps the raid state the server sends: a table of raid stages keyed by raid id, a daily play
 * limit and an enable flag. LoadJson reads the top-level object and hands the "raidInfo" part to
 * LoadJsonStageInfo, which passes "raidList" on to LoadJsonStageList. That list rebuilds the stage
 * table and picks the current raid id from the stage flagged open. Queries such as IsOpenStage
 * combine the enable flag, the stage's open flag and its timer state, and UpdateTimer ticks the
 * stage timers. RaidDataHelper answers the same questions for either the regular raid, read from
 * Global.me.raidData, or the active hidden stage, depending on the type set on it.
 */
using System.Collections.Generic;
using LitJson;

public class RaidData
{
    #region Variables
    /// <summary>
    /// Keyed by raidId and cleared on every LoadJsonStageList call, so it holds only the last stage
    /// list received.
    /// </summary>
    private Dictionary<int, Stage> tableRaidStage = new Dictionary<int, Stage>();
    private PlayDaliyLimit playDaliyLimit = new PlayDaliyLimit();
    /// <summary>
    /// Stays -1 when no parsed stage had isOpen equal to 1. CurrentRaidId also reports -1 while
    /// raids are disabled.
    /// </summary>
    private int currentOpenedRaidId = -1;
    /// <summary>
    /// Raw server integer, where only 1 counts as enabled. For example, a value of 2 stored by
    /// LoadJsonStageInfo reads as false in IsEnableRaid.
    /// </summary>
    private int enableRaid = 1;
    #endregion Variables

    #region StaticUtility
    /// <summary>
    /// The key is built from the id, so raidId 3 looks up "RAID_TITLE_3". GetStringDesc follows the
    /// same pattern with "RAID_TITLE_DESC_".
    /// </summary>
    public static string GetStringTitle(int raidId)
    {
        return Localization.Get(string.Format("RAID_TITLE_{0}", raidId));
    }   

    public static string GetStringDesc(int raidId)
    {
        return Localization.Get(string.Format("RAID_TITLE_DESC_{0}", raidId));
    }
    
    /// <summary>
    /// Compares with the global instance's CurrentRaidId. While raids are disabled that is -1, so
    /// only an argument of -1 returns true.
    /// </summary>
    public static bool IsCurrentStage(int raidId)
    {
        return Global.me.raidData.CurrentRaidId == raidId;
    }
    #endregion StaticUtility

    #region Properties
    /// <summary>
    /// The setter stores only 1 or 0, while LoadJsonStageInfo writes the server value unchanged.
    /// </summary>
    public bool IsEnableRaid
    {
        get
        {
            return (enableRaid == 1);
        }
        set
        {
            if (value)
            {
                enableRaid = 1;
            }
            else
            {
                enableRaid = 0;
            }
        }
    }
    public Dictionary<int, Stage> TableRaidStage { get { return tableRaidStage; } }
    public PlayDaliyLimit CurrentDaliyLimit { get { return playDaliyLimit; } }
    /// <summary>
    /// Null when raids are disabled or the current id is not in the table, which includes -1 when
    /// no stage is open.
    /// </summary>
    public Stage CurrentRaidStage
    {
        get
        {
            if (this.IsEnableRaid &&
                this.tableRaidStage.ContainsKey(this.CurrentRaidId))
            {
                return this.tableRaidStage[this.CurrentRaidId];
            }
            return null;
        }
    }
    public int CurrentRaidId
    {
        get
        {
            if (IsEnableRaid)
                return currentOpenedRaidId;
            return -1;
        }
    }
    #endregion

    /// <summary>
    /// Clears the list first, so each payload replaces the earlier set instead of adding to it.
    /// Tokens are consumed up to the array end even when usedList is null. Only integer tokens are
    /// kept, and the ref argument is never reassigned.
    /// </summary>
    public void LoadJsonUsedRaidHero(JsonReader reader, ref UsedHeroGroupIdList usedList)
    {
        if (usedList != null)
            usedList.ClearUsedHero();

        while (reader.Read())
        {
            // A JSON null in place of the array ends the read at once.
            if (JsonUtil.IsValueNull(reader)) break;
            if (reader.Token == JsonToken.ArrayEnd) break;

            if (reader.Token == JsonToken.Int)
            {
                var heroGroupId = JsonUtil.GetValueInt(reader);
                if (usedList != null)
                    usedList.AddUsedHero(heroGroupId);
            }
        }   
    }

    /// <summary>
    /// Each ObjectStart creates a fresh Stage and each ObjectEnd files it, so properties always
    /// land on the stage whose object is being read. The loop stops at the end of the array.
    /// </summary>
    private void LoadJsonStageList(JsonReader reader)
    {
        // Reset before parsing so an open id from an earlier list cannot outlive its stage.
        currentOpenedRaidId = -1;
        TableRaidStage.Clear();

        Stage info = null;
        while (reader.Read())
        {
            if (reader.Token == JsonToken.ArrayEnd)
            {
                break;
            }
            else if (reader.Token == JsonToken.ObjectStart)
            {
                info = new Stage();
            }
            else if (reader.Token == JsonToken.ObjectEnd)
            {
                // When several stages have isOpen 1, the last one read wins. If stages 4 and 7 are
                // both open in that order, the current id becomes 7.
                if (info.openYN == 1)
                {
                    currentOpenedRaidId = info.raidId;
                }
                // Dictionary.Add throws if two stages in one list share a raidId.
                TableRaidStage.Add(info.raidId, info);
            }
            else if (reader.Token == JsonToken.PropertyName)
            {
                string prop = JsonUtil.GetPropertyName(reader);

                if (prop.Equals("id"))
                {
                    info.raidId = JsonUtil.GetValueInt(reader);
                }
                else if (prop.Equals("mob"))
                {                   
                    info.mobId = JsonUtil.GetValueInt(reader);
                }
                else if (prop.Equals("stage"))
                {                    
                    info.stageId = JsonUtil.GetValueInt(reader);
                }
                else if (prop.Equals("start"))
                {
                    // Both timer bounds are set relative to WWWUtil.now, taken at parse time.
                    info.timedataRange.SetupStartTime(WWWUtil.now, JsonUtil.GetValueLong(reader));
                }
                else if (prop.Equals("end"))
                {
                    info.timedataRange.SetupEndTime(WWWUtil.now, JsonUtil.GetValueLong(reader));
                }
                else if (prop.Equals("clearCnt"))
                {
                    info.goalKillCount = JsonUtil.GetValueInt(reader);
                }
                else if (prop.Equals("cam"))
                {
                    // The camera data is kept as raw JSON text for later use.
                    info.camJson = JsonUtil.GetValue(reader, false);
                }
                else if (prop.Equals("getBuffID"))
                {
                    info.rewardAbilityId = JsonUtil.GetValueInt(reader);
                }
                else if (prop.Equals("killCnt"))
                {
                    info.killCount = JsonUtil.GetValueInt(reader);
                }
                else if (prop.Equals("isOpen"))
                {
                    info.openYN = JsonUtil.GetValueInt(reader);
                }
            }
        }   
    }

    /// <summary>
    /// Reads properties until the enclosing object ends. Only "isEnableRaid" and "raidList" are
    /// used.
    /// </summary>
    public void LoadJsonStageInfo(JsonReader reader)
    {
        while (reader.Read())
        {
            if (reader.Token == JsonToken.ObjectEnd) break;
            if (reader.Token != JsonToken.PropertyName) continue;

            string prop = JsonUtil.GetPropertyName(reader);
            if (prop.Equals("isEnableRaid"))
            {
                this.enableRaid = JsonUtil.GetValueInt(reader);
            }
            else if (prop.Equals("raidList"))
            {
                LoadJsonStageList(reader);
            }
        }
    }

    /// <summary>
    /// Writes into Global.me.raidData, Global.me.stagePlayInfo and Global.me.termAbilityRaid rather
    /// than into fields of this instance.
    /// </summary>
    public void LoadJson(JsonReader reader)
    {
        RaidData data = Global.me.raidData;

        while (reader.Read())
        {
            if (reader.Token == JsonToken.ObjectEnd) break;
            if (reader.Token != JsonToken.PropertyName) continue;

            string prop = JsonUtil.GetPropertyName(reader);
            if (prop.Equals("playRaidCnt"))
            {
                data.CurrentDaliyLimit.DailyPlayCount = JsonUtil.GetValueInt(reader);
            }            
            else if (prop.Equals("maxPlayRaidCnt"))
            {
                data.CurrentDaliyLimit.DailyPlayCountLimit = JsonUtil.GetValueInt(reader);
            }
            else if (prop.Equals("raidInfo"))
            { 
                data.LoadJsonStageInfo(reader);
            }
            else if (prop.Equals("usedRaidHeroes"))
            {
                // The list has to sit in a local variable to be passed by ref. Because
                // LoadJsonUsedRaidHero never reassigns it, the heroes are added to the list object
                // held by stagePlayInfo.
                UsedHeroGroupIdList usedHeroIdList = Global.me.stagePlayInfo.RaidUsedHeroList;
                data.LoadJsonUsedRaidHero(reader, ref usedHeroIdList);
            }
            else if (prop.Equals("raidBuffList"))
            {
                Global.me.termAbilityRaid.LoadJson(reader, WWWUtil.now);
            }
        }   
    }

    public bool IsOpenCurrentStage()
    {
        return this.IsOpenStage(this.CurrentRaidId);
    }

    /// <summary>
    /// Three checks, and all must pass: the stage exists, its open flag is 1, and its timer is in
    /// PROGRESS. Any other period state returns false.
    /// </summary>
    public bool IsOpenStage(int raidId)
    {
        Stage stage = GetRaidStage(raidId);
        if (stage == null)
            return false;

        if (stage.IsOpenStage() == false)
            return false;

        TimerDataRange.PERIOD_STATE state = stage.timedataRange.GetState();
        
        if (state == TimerDataRange.PERIOD_STATE.PROGRESS)
            return true;

        return false;
    }

    /// <summary>
    /// Calls OnUpdateTimeOneSecond on every stage's timer. GetString calls this before it reads the
    /// remaining time.
    /// </summary>
    public void UpdateTimer()
    {
        var enumerator = this.TableRaidStage.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var kvp = enumerator.Current;
            kvp.Value.timedataRange.OnUpdateTimeOneSecond();
        }
    }

    /// <summary>
    /// Null for ids not in the current table, including -1.
    /// </summary>
    public Stage GetRaidStage(int raidId)
    {
        if (TableRaidStage.ContainsKey(raidId))
        {
            return TableRaidStage[raidId];
        }
        return null;
    }

    /// <summary>
    /// One raid entry, filled either from the server list or from local tables by CreateWithRaidId.
    /// </summary>
    public class Stage
    {                        
        public int              raidId;
        public int              mobId;
        public int              stageId;
        /// <summary>
        /// 1 means open, and IsOpenStage tests for exactly 1.
        /// </summary>
        public int              openYN;
        public int              goalKillCount;
        public string           camJson;

        public int              killCount;
        public int              rewardAbilityId;
        public TimerDataRange   timedataRange = new TimerDataRange();

        /// <summary>
        /// Clears only the id fields and rewardAbilityId. openYN, the kill counts, camJson and the
        /// timer keep their values.
        /// </summary>
        public void Reset()
        {
            raidId = 0;
            mobId = 0;
            stageId = 0;
            rewardAbilityId = 0;
        }

        public bool IsOpenStage()
        {            
            return openYN == 1;
        }

        /// <summary>
        /// For example, killCount 30 and goalKillCount 120 give 0.25. A goal of 0 or less returns 0
        /// instead of dividing. The rate can go above 1 when kills exceed the goal.
        /// </summary>
        public float GetScoreRate()
        {
            if (goalKillCount > 0)
            {
                return (float)killCount / (float)goalKillCount;
            }
            return 0f;
        }

        public string GetStringTitle()
        {
            return RaidData.GetStringTitle(raidId);
        }

        public string GetStringDesc()
        {
            return RaidData.GetStringDesc(raidId);
        }

        /// <summary>
        /// For example, "30/120" for 30 kills of a 120 goal.
        /// </summary>
        public string GetStringScore()
        {
            return string.Format("{0}/{1}", killCount, goalKillCount);           
        }

        /// <summary>
        /// Empty when the mob id is not in the database.
        /// </summary>
        public string GetStringBossName()
        {
            MobData bossData = Global.db.GetMobData(mobId);
            if (bossData != null)
            {
                return bossData.Name;
            }
            return string.Empty;
        }
        public string GetStringRemainTime()
        {
            return this.timedataRange.EndTime.RemainingTimeString;
        }
        public string GetStringStartTime()
        {
            return this.timedataRange.StartTime.RemainingTimeString;
        }

        /// <summary>
        /// Builds a stage from local tables instead of server data. It needs both the raid set row
        /// and the difficulty-0 row, and returns null if either is missing. The stage is marked
        /// open, with zero counts and a timer left at its defaults.
        /// </summary>
        public static Stage CreateWithRaidId(int raidId)
        {
            RaidSetData raidSetData = Global.db.GetRaidSetData(raidId);
            if (raidSetData == null)
                return null;

            RaidDifficultyData raidDifficultyData = Global.db.GetRaidDiffcultData(raidId, 0);
            if (raidDifficultyData == null)
                return null;

            Stage stage = new Stage();
            stage.raidId = raidId;
            stage.mobId = raidDifficultyData.mobId;
            stage.stageId = raidDifficultyData.stageId;
            stage.openYN = 1;
            stage.goalKillCount = 0;
            stage.camJson = raidSetData.camJson;
            stage.killCount = 0;
            stage.rewardAbilityId = 0;
            
            return stage;
        }
    }   
}

/// <summary>
/// Routes raid queries by type. HiddenStage reads the active hidden stage from
/// Global.me.hiddenStage, and Default reads Global.me.raidData.
/// </summary>
public class RaidDataHelper
{
    public enum Strings
    {
        PlayCount,
        RemainTime,
        TimeOver
    }

    /// <summary>
    /// None falls through to false, null, 0 or empty strings in most methods, but the constant
    /// getters return the regular raid values for it.
    /// </summary>
    public enum Type
    {
        None,
        Default,
        HiddenStage,
        // A raid entered from a hidden stage reads its data from that stage.
        HiddenRaid = HiddenStage,
    }

    /// <summary>
    /// Cache of stages built for hidden stages, keyed by eventId and never cleared by this class.
    /// </summary>
    private Dictionary<int, RaidData.Stage> hiddenStage = new Dictionary<int, RaidData.Stage>();
    private Type type;
    public Type Type_
    {
        get
        {
            return this.type;
        }
        set
        {
            this.type = value;
        }
    }

    public void SetType(Type type)
    {
        this.type = type;

    }
    /// <summary>
    /// Depends only on the deck group, not on type: Assist selects RaidAssist, and any other group
    /// selects RaidPlayer.
    /// </summary>
    public DeckHeroList GetDeck(Deck.DeckGroup deckGroup)
    {
        if (deckGroup == Deck.DeckGroup.Assist)
            return Global.me.deck.RaidAssist;

        return Global.me.deck.RaidPlayer;
    }
    /// <summary>
    /// False for None, and also false for HiddenStage when no hidden stage is active.
    /// </summary>
    public bool IsUsedHero(int heroGroupId)
    {
        switch( type )
        {
            case Type.HiddenStage:
                MyHiddenStageData hiddenStageData = CurrentHiddenStageData();
                if( hiddenStageData != null)
                {
                    return hiddenStageData.UsedHero.IsUsedHero(heroGroupId);
                }
                break;
            case Type.Default:
                return Global.me.IsRaidUsedHero(heroGroupId);
        }
        return false;
    }
    public bool ContainRaidDeck(int heroId)
    {
        return Global.me.ContainRaidDeck(heroId);
    }
    public UsedHeroGroupIdList GetUsedHeroList()
    {
        switch(type)
        {
            case Type.HiddenStage:
                MyHiddenStageData hiddenStageData = CurrentHiddenStageData();
                if (hiddenStageData != null)
                {
                    return hiddenStageData.UsedHero;
                }
                break;
            case Type.Default:
                return Global.me.stagePlayInfo.RaidUsedHeroList;
        }
        return null;
    }
    /// <summary>
    /// Returns 0 when nothing applies, which differs from the -1 the regular raid reports while
    /// disabled.
    /// </summary>
    public int GetCurrentRaidId()
    {
        switch (type)
        {
            case Type.HiddenStage:
                MyHiddenStageData hiddenStageData = CurrentHiddenStageData();
                if (hiddenStageData != null)
                {
                    return hiddenStageData.GetRaidId();
                }
                break;
            case Type.Default:
                return Global.me.raidData.CurrentRaidId;
        }
        return 0;
    }
    public MyHiddenStageData CurrentHiddenStageData()
    {
        return Global.me.hiddenStage.GetActive();
    }
    /// <summary>
    /// Only HiddenStage has its own constant. Default and None share the regular raid value, and
    /// the two getters below follow the same rule.
    /// </summary>
    public int GetUnionSkillCoolTime()
    {
        switch (type)
        {
            case Type.HiddenStage:
                return Global.constant.HiddenRaidUnionSkillTime;
        }
        return Global.constant.RaidUnionSkillTime;
    }
    public int GetStrikerLimitInGame()
    {
        switch (type)
        {
            case Type.HiddenStage:
                return Global.constant.HiddenRaidStrikerLimitInGame;
        }
        return Global.constant.RaidStrikerLimitInGame;
    }
    public int GetRaidTime()
    {
        switch (type)
        {
            case Type.HiddenStage:
                return Global.constant.HiddenRaidPlayTime;
        }
        return Global.constant.RaidPlayTime;
    }
    /// <summary>
    /// In the hidden-stage case, null is returned when no hidden stage is active. A
    /// stage is cached per eventId, and a null from CreateWithRaidId is cached as well.
    /// </summary>
    public RaidData.Stage GetRaidStage()
    {
        switch (type)
        {
            case Type.HiddenStage:
                MyHiddenStageData hiddenStageData = Global.me.hiddenStage.GetActive();
                RaidData.Stage stage;
                if (hiddenStageData == null)
                    return null;
                // On the first lookup for an eventId, the stage is built from the raid id of the
                // active hidden data. That result, even null, is stored for later calls.
                if (!this.hiddenStage.TryGetValue(hiddenStageData.eventId, out stage))
                {
                    int raidId = this.GetCurrentRaidId();
                    stage = RaidData.Stage.CreateWithRaidId(raidId);
                    this.hiddenStage.Add(hiddenStageData.eventId, stage);
                }
                return stage;
            case Type.Default:
                // Subject to the enable flag and table lookup of CurrentRaidStage.
                return Global.me.raidData.CurrentRaidStage;
        }
        return null;
    }
    /// <summary>
    /// For hidden stages the deck key is the active stage's groupID. Every other case gives 0.
    /// </summary>
    public int GetDeckKey()
    {
        switch (type)
        {
            case Type.HiddenStage:
                MyHiddenStageData hiddenStageData = Global.me.hiddenStage.GetActive();
                if (hiddenStageData != null)
                {
                    return hiddenStageData.groupID;
                }
                break;
        }
        return 0;
    }
    /// <summary>
    /// The active hidden stage's eventId, otherwise 0.
    /// </summary>
    public int GetEventId()
    {
        switch (type)
        {
            case Type.HiddenStage:
                MyHiddenStageData hiddenStageData = Global.me.hiddenStage.GetActive();
                if (hiddenStageData != null)
                {
                    return hiddenStageData.eventId;
                }
                break;
        }
        return 0;
    }
    /// <summary>
    /// Only hidden stages have a play cost here. The regular raid and None return null.
    /// </summary>
    public RewardData GetPlayCostRewardData()
    {
        switch (type)
        {
            case Type.HiddenStage:
                MyHiddenStageData hiddenStageData = CurrentHiddenStageData();
                if (hiddenStageData != null)
                {
                    return hiddenStageData.GetCostRewardData();
                }
                break;
        }
        return null;
    }
    /// <summary>
    /// Shows a popup with failOkDelegate on every failure. For hidden stages, Ok passes and
    /// Fail_PlayCount shows the play-count message. Any other result, or no active stage, shows the
    /// time-over message. For the regular raid, the time check runs before the daily limit, so a
    /// closed stage reports time over even when the count is also used up.
    /// </summary>
    public bool CanRaid(bool isShowPopup, PopupUI.PopupDelegate failOkDelegate = null)
    {
        switch (type)
        {
            case Type.HiddenStage:
                MyHiddenStageData eventInfo = Global.me.hiddenStage.GetActive();
                if (eventInfo != null)
                {
                    MyHiddenStageData.EnableResult result = eventInfo.IsEnableResult;
                    switch( result )
                    {
                        case MyHiddenStageData.EnableResult.Ok:
                            return true;
                        case MyHiddenStageData.EnableResult.Fail_PlayCount:
                            Global.popup.ShowOk(Localization.Get("LB_ERR_W0200041"), failOkDelegate);
                            return false;
                    }
                }
                Global.popup.ShowOk(Localization.Get("HIDDENSTAGE_27"), failOkDelegate);         // TimeOver
                return false;
            case Type.Default:
                if (Global.me.raidData.IsOpenCurrentStage() == false)
                {  
                    Global.popup.ShowOk(Localization.Get("RAID_TIME_OVER"), failOkDelegate);                  
                    return false;
                }
                if (Global.me.raidData.CurrentDaliyLimit.CanEnter() == false)
                {
                    Global.popup.ShowOk(Localization.Get("LB_ERR_W0200041"), failOkDelegate);
                    return false;
                }
                return true;
        }
        return false;
    }
    /// <summary>
    /// Same open test as CanRaid but without popups or a play-count check.
    /// </summary>
    public bool IsOpenYN()
    {
        switch (type)
        {
            case Type.HiddenStage:
                MyHiddenStageData eventInfo = Global.me.hiddenStage.GetActive();
                return eventInfo != null && eventInfo.isEnable;
            case Type.Default:
                return Global.me.raidData.IsOpenCurrentStage();
        }
        return false;
    }
    /// <summary>
    /// Starts empty and stays empty for type None or when the needed data is missing.
    /// </summary>
    public string GetString(Strings stringType)
    {
        string retString = string.Empty;
        switch (type)
        {
            case Type.HiddenStage:
                switch (stringType)
                {
                    case Strings.TimeOver:
                        retString = Localization.Get("HIDDENSTAGE_27"); // TimeOver
                        break;
                    case Strings.PlayCount:
                        MyHiddenStageData hiddenStageData = CurrentHiddenStageData();
                        if (hiddenStageData != null)
                        {
                            retString = hiddenStageData.playLimit.GetStringRemainEnterCount();
                        }
                        break;
                    case Strings.RemainTime:
                        MyHiddenStageData data = CurrentHiddenStageData();
                        if (data != null)
                        {
                            // The hidden-stage timer is elapsed first so the formatted remaining
                            // time reflects now.
                            data.timer.Elapse();
                            retString = MyHiddenStageData.GetRemainTimeString(data);
                        }
                        break;
                }
                break;
            case Type.Default:
                switch (stringType)
                {
                    case Strings.TimeOver:
                        retString = Localization.Get("RAID_TIME_OVER");
                        break;
                    case Strings.PlayCount:
                        retString = Global.me.raidData.CurrentDaliyLimit.GetStringRemainEnterCount();
                        break;
                    case Strings.RemainTime:
                        // Every stage timer gets its one-second update before the current stage's
                        // remaining time is read, on each call.
                        Global.me.raidData.UpdateTimer();
                        RaidData.Stage stage = Global.me.raidData.CurrentRaidStage;                        
                        if (stage != null)
                        {
                            retString = stage.GetStringRemainTime();
                        }
                        break;
                }
                break;
        }
        return retString;
    }
}
