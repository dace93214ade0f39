/*
 * Holds, in static fields, the state of the level currently being played: which stage, the stage
 * type and game mode derived from it, the auto-play level, elapsed clear time, hero snapshots and
 * experience gained, kill counts, revive limits and projectiles carried into the next round.
 * Assigning StageIndex loads the stage data, derives stageType and gameMode from it, and then
 * recomputes the auto-play level, so anything those depend on (such as MultiPlay) must be set
 * first. Restart clears the stage identity and then calls Reset, which clears per-play data and
 * the related global managers.
 */
using System.Collections.Generic;
using System;
using LitJson;


public class LevelPlayData
{
    /// <summary>
    /// Set only by the StageIndex setter; null when the index is -1 or no stage data is found. For
    /// a daily mission that is closed today, it holds the weekday's replacement stage instead.
    /// </summary>
    public static StageData currentStageData;

    /// <summary>
    /// Filled by StoredProjectile() from buff triggers marked to carry over, and drained per AI by
    /// UseStoredProjectile.
    /// </summary>
    public static List<StoredProjectile> storedProjectiles = new List<StoredProjectile>();

    static LevelPlayerApplicationPauseTimer pauseTimer;
	
	public static List<HitBuffInfo> buffList = null;

    static LevelItemDrop itemDrop;

    static int playMaxTime;
	/// <summary>
	/// Raid time from the raid data helper plus PlayMaxTime. For example, a raid time of 60 and a
	/// PlayMaxTime of 30 give 90.
	/// </summary>
	public static int PlayMaxTimeRaid {
		get {
			return Global.me.raidDataHelper.GetRaidTime () + PlayMaxTime;
		}
	}
    public static int PlayMaxTime
    {
        get
        {
            return playMaxTime;
        }
        set
        {
            playMaxTime = value;
        }
    }
    static int stageStartLevel;

    #region Auto Play

    /// <summary>
    /// Buff lists keyed by an int; Reset clears it.
    /// </summary>
    public static Dictionary<int, List<HitBuffInfo>> teamBuffList = new Dictionary<int, List<HitBuffInfo>>();
    static bool autoPlayOn;
    public static bool AutoPlayOn
    {
        // The stored flag is ignored in skill preview and raid stages, where this always reads
        // false.
        get
        {
			if (IsSkillPreview()) {
				return false;
			}
			if (IsRaid ()) {
				return false;
			}
            return autoPlayOn;
        }
        set
        {
            autoPlayOn = value;
        }
    }

    /// <summary>
    /// Stored as an int and exposed through AutoPlay as the enum. It starts at Move and is
    /// overwritten by SetAutoPlay whenever StageIndex is assigned.
    /// </summary>
    static int autoPlay = (int)AUTOPLAY.Move;
    public static AUTOPLAY AutoPlay
    {
        get
        {
            return (AUTOPLAY)autoPlay;
        }
        set
        {
            autoPlay = (int)value;
        }
    }
    #endregion

    #region pvp	
    public static LevelPlayDataPVP pvpMode = new LevelPlayDataPVP();
    #endregion pvp	

    /// <summary>
    /// Per-play hero snapshots keyed by hero id, filled by SaveHeroData or AddHeroData and updated
    /// by KillMob, LoadExpList and SetHeroHP.
    /// </summary>
    public static Dictionary<int, LevelHero> heroTable = new Dictionary<int, LevelHero>();
    /// <summary>
    /// Seconds accumulated only while timeRecording is true; see Update, IgnoreTimeScaleUpdate and
    /// AddElapseTime.
    /// </summary>
    static float elapsedTime;

    static int gameKey;              
    static long takenUserId;
    public static long TakenUserId
    {
        get
        {
            return takenUserId;
        }
        set
        {
            takenUserId = value;
        }
    }

    public static LEVEL_RESULT levelResult = LEVEL_RESULT.None;
	public static bool levelResultByAbusing = false;

    static float summonFriendElapsed;
    public static float SummonFriendElapsed
    {
        get
        {
            return summonFriendElapsed;
        }
        set
        {
            summonFriendElapsed = value;
        }
    }

    /// <summary>
    /// Stored as an int and read and written as STAGE_PROGRESS through Progress.
    /// </summary>
    static int progression = 0;
    public static STAGE_PROGRESS Progress
    {
        get
        {
            return (STAGE_PROGRESS)progression;
        }
        set
        {
            progression = (int)value;
        }
    }

    static bool multiPlay = false;
    public static bool MultiPlay
    {
        get
        {
            return multiPlay;
        }
        set
        {
            multiPlay = value;
        }
    }

    /// <summary>
    /// Mob id to the number of times that mob was killed this play, counted by KillMob.
    /// </summary>
    public static Dictionary<int, int> killExpMobTable = new Dictionary<int, int>();

    /// <summary>
    /// Created lazily on first read. Neither Reset nor Restart clears it.
    /// </summary>
    static LevelMobScore  mobScore = null;
    public static LevelMobScore MobScore
    {
        get
        {
            if (mobScore == null)
            {
                mobScore = new LevelMobScore();
            }
            return mobScore;
        }
    }

    /// <summary>
    /// Created lazily; Reset sets the field to null so the next read builds a fresh instance.
    /// </summary>
    public static LevelItemDrop ItemDrop
    {
        get
        {
            if (itemDrop == null)
            {
                itemDrop = new LevelItemDrop();
            }
            return itemDrop;
        }
    }
	
    static LevelPlayDataAlliance allianceMode = null;

    /// <summary>
    /// Created lazily and dropped by Reset, the same way as ItemDrop.
    /// </summary>
    public static LevelPlayDataAlliance AllianceMode
    {
        get
        {
            if (allianceMode == null)
            {
                allianceMode = new LevelPlayDataAlliance();
            }
            return allianceMode;
        }
    }

    static LEVEL_FAIL_REASON levelFailReason = LEVEL_FAIL_REASON.None;
    public static LEVEL_FAIL_REASON LevelFailReason
    {
        get
        {
            return levelFailReason;
        }
        set
        {
            levelFailReason = value;
        }
    }

    static STAGE_TYPE stageType = STAGE_TYPE.Normal;

    static GAMEMODE gameMode = GAMEMODE.Stage;

    public static int tournamentUserPoint = 0;

	public static int currentStageBuffType = 0;

	public static bool summonFriend = false;

	public static int prevEnergy = 0;

	public static bool isChangedDailyHeroMapCount = false;

	public static int RevivalPrice
	{
		// VillainSiege costs nothing; VillainSiege_Multi is not covered by this check and uses the
		// stage's reviveCost. A stage that is not found also gives 0.
		get {
			if (stageType == STAGE_TYPE.VillainSiege) {
				return 0;
			}else {
				StageData stage = Global.db.GetStageData(StageIndex , false );
				if ( stage != null ) {
					return stage.reviveCost;
				}
			}
			return 0;
		}
	}

    static bool timeRecording = false;

	static int revive_use_count = 0;     // 1판 부활 사용 수
	static int revive_count = 0;     // 최대 부활 횟수	 
	static int revive_cash = 0;    	 // 캐시 가격
	static int revive_vip_discount = 0;    	 // VIP 적용 시 할인율
	static int revive_raid_mycash = 0;    // 레이드 부활 시 내 보유 캐시
	
	static int stageIndex = -1;
	static int prevStageIndex = -1;
	public static int PrevStageIndex
	{
		get {
			return prevStageIndex;
		}
		set {
			prevStageIndex = value;
		}
	}
	
	public static bool IsTestStage {
		get {
            // Always false, so the DailyMission check in the StageIndex setter always runs.
            return false;
		}
	}
	
    public static bool IsPVP1vs1 {
        get {
            // True for both turn-based and realtime 1vs1; the 3vs3 and battle world types are
            // excluded.
            return stageType == STAGE_TYPE.PVP1vs1 || stageType == STAGE_TYPE.RealtimePVP1vs1;
        }
    }


    public static int StageIndex
    {
        get { return stageIndex; }
        // Assigning -1 clears currentStageData and returns early, leaving stageType, gameMode and
        // autoPlay unchanged, which is why ResetStageIndex sets those itself. If the stage is not
        // found, stageType and gameMode also keep their previous values, but SetAutoPlay still
        // runs.
        set { 
            stageIndex = value;
            currentStageData = null;
            if( -1 == value ) return;
            
            currentStageData = Global.db.GetStageData(value, false);

			if ( currentStageData != null ) 
			{
                stageType = currentStageData.stageType;
                switch (stageType)
				{
					case STAGE_TYPE.DailyMission:
                        // If today's chapter is not open, the weekday's daily stage replaces the
                        // requested one. The field is written directly rather than through this
                        // setter, so nothing recurses and stageType stays that of the requested
                        // stage.
                        if (!IsTestStage && !Global.me.stagePlayInfo.IsTodayOpened(currentStageData.chapter) )
						{
							currentStageData = Global.db.GetStageData(Global.me.dayOfWeek, stageType );
							if ( currentStageData != null ) 
								stageIndex = currentStageData.stageId;			
						}
						gameMode = GAMEMODE.Stage;
						break;
						
					case STAGE_TYPE.Normal:
                        if( Global.Tutorial.CheckNormalStageTutorial(value) )
                        {
                            gameMode = GAMEMODE.Tutorial;
                        }
                        else
                        {
                            gameMode = GAMEMODE.Stage;
                        }
						break;
					case STAGE_TYPE.Elite_NotUsed:
                    case STAGE_TYPE.DimensionRift:
					case STAGE_TYPE.NormalBonus_NotUsed:
					case STAGE_TYPE.EliteBonus_NotUsed:
					case STAGE_TYPE.SpecialMission:
					case STAGE_TYPE.Alliance: 
					case STAGE_TYPE.EventStage:
                    case STAGE_TYPE.Raid:
                        gameMode = GAMEMODE.Stage;
						break;
						
					case STAGE_TYPE.PVP1vs1:
                    case STAGE_TYPE.BattleWorld:
                    case STAGE_TYPE.PVP3vs3:
                    case STAGE_TYPE.RealtimePVP1vs1:
                    case STAGE_TYPE.RealTimeBattleWorld:
					case STAGE_TYPE.MultipleAIBattle:
					case STAGE_TYPE.TournamentPvp:
                        gameMode = GAMEMODE.PVP;
                        // Entering any PvP type clears the PvP sub-state, so reassigning the same
                        // PvP stage also wipes it.
                        pvpMode.Reset();
						break;
						
					case STAGE_TYPE.VillainSiege:
					case STAGE_TYPE.VillainSiege_Multi:
                        gameMode = GAMEMODE.Chaotic;
						break;
						
					case STAGE_TYPE.Tutorial:
						// Reads the property, which already returns the newly assigned value.
						if ( StageIndex == Global.constant.TutorialOpenHiddenStage ) {
							gameMode = GAMEMODE.Stage;	// 비밀상점 오픈 임시 스테이지
						}else{
							gameMode = GAMEMODE.Tutorial;
						}
						break;

					case STAGE_TYPE.SkillPreview:
						gameMode = GAMEMODE.SkillPreview;
						break;

					default:
						Debug.LogErrorPopup("게임모드 설정 실패 - 스테이지타입:" + stageType , null );
						break;
				}
			}
            
            // Runs after gameMode is settled, because SetAutoPlay branches on it.
            SetAutoPlay();
		}
    }

    public static void VerifyStageIndex()
    {
        // Reassigning the current value re-runs the setter. This reloads currentStageData,
        // re-derives stageType and gameMode, resets PvP state for PvP types and overwrites any
        // manually chosen AutoPlay.
        StageIndex = StageIndex;
    }
    

	public static int StageStartLevel
	{
		get { return stageStartLevel; }
		set { stageStartLevel = value; }
	}
    
    public static string StageName
    {
        get
        {
			// Looks the stage up again on every read rather than using currentStageData.
			StageData stage = Global.db.GetStageData(StageIndex , false);
			if (stage == null)
				return string.Empty;            
            
            if (string.IsNullOrEmpty(stage.Name))
					return string.Empty;
     
            
            // Wraps the chapter name and the stage name each in its own bracketed tag pair, with
            // two spaces between them. The chapter part is added even when ChapterName is empty;
            // only an empty stage name returns an empty string.
            System.Text.StringBuilder strbdr = new System.Text.StringBuilder();

            strbdr.Append("[7DA0D0]");
            strbdr.Append( stage.ChapterName );   
            strbdr.Append("[-]  ");                      

            strbdr.Append("[E2EEFE]");            
            strbdr.Append(stage.Name);
            strbdr.Append("[-]");
            
            return strbdr.ToString();            
        }
    }

    public static string ShortChapterName
    {
        get
        {
			StageData stage = Global.db.GetStageData(StageIndex , false);
			if (stage == null)
				return string.Empty;            
            
            // Turns a null chapter name into an empty string, so callers never receive null.
            if (string.IsNullOrEmpty(stage.ChapterName))
					return string.Empty;
            
            return stage.ChapterName;
        }
    }
    
    public static string ShortStageName
    {
        get
        {
			StageData stage = Global.db.GetStageData(StageIndex , false);
			if (stage == null)
				return string.Empty;            
            
            if (string.IsNullOrEmpty(stage.Name))
					return string.Empty;
                        
            return stage.Name;            
        }
    }

	//해당 스테이지 타입
    public static STAGE_TYPE StageType
    {
        get
        {
            return stageType;
        }
    }
    
	//해당 게임 모드
    public static GAMEMODE GameMode
    {
        get
        {
            return gameMode;
        }
    }
    
    public static int ClearTime
    {
        get
        {
            // Rounds the accumulated seconds, so 12.4 seconds reports 12 and 12.6 reports 13.
            return UnityEngine.Mathf.RoundToInt(elapsedTime);
        }
    }

    public static int GameKey
    {
        get
        {
            return gameKey;
        }
        set
        {
            gameKey = value;
        }
    }

    static int rank = 1;

    public static int ResultRank
    {
        get
        {
            // A rank is reported only for a cleared level; any other result reads 0. The stored
            // rank defaults to 1, and Restart resets it to 1.
            if (levelResult == LEVEL_RESULT.Clear)
                return rank;
            else
                return 0;
        }
        set
        {
            rank = value;
        }
    }

    // StageIndex를 -1로 만들어서 일부 GameMode를 전멸하는 로직 사용.
    public static void ResetStageIndex()
    {
        // The setter returns early on -1, so the mode and type below have to be reset by hand
        // afterwards.
        StageIndex = -1;        
        gameMode = GAMEMODE.Stage;       
        stageType = STAGE_TYPE.Normal;
        GameKey = 0;
		PveGamePlayStat.Reset();
    }

    public static SkillPreviewData skillPreviewData = null;
    public static SkillPreviewData SkillPreview
    {
        get
        {
            if (skillPreviewData == null)
            {
                skillPreviewData = new SkillPreviewData();
            }
            return skillPreviewData;
        }
    }

    public static void StartTimeRecording(bool pause = false)
    {
		// Passing true zeroes the time but leaves recording off until ResumeTimeRecording is
		// called.
		timeRecording = !pause;
		elapsedTime = 0.0f;
    }

    public static void Update()
    {
        // Adds the scaled frame time. IgnoreTimeScaleUpdate adds RealTime.deltaTime instead, so
        // calling both in the same frame would count that frame twice.
        if (timeRecording && 0.0f != UnityEngine.Time.deltaTime)
            elapsedTime += UnityEngine.Time.deltaTime;     
    }

    public static void IgnoreTimeScaleUpdate()
    {
        if (timeRecording && 0.0f != RealTime.deltaTime)
            elapsedTime += RealTime.deltaTime;
    }

    /// <summary>
    /// Adds whole seconds, but only while recording.
    /// </summary>
    public static void AddElapseTime(int second)
    {
        if (timeRecording)
            elapsedTime += second;
    }

    public static void Restart()
    {
		// Clears the stage identity fields first, then the per-play data through Reset(true). The
		// stage fields are assigned directly, so the StageIndex setter logic does not run.
		playMaxTime = 0;
        stageIndex = -1;
        stageStartLevel = 0;
        prevStageIndex = -1;
        autoPlay = (int)AUTOPLAY.Move;
        autoPlayOn = false;
        elapsedTime = 0.0f;
        gameKey = 0;
        takenUserId = 0;
        summonFriendElapsed = 0;
        progression = (int)STAGE_PROGRESS.None;
        rank = 1;
        multiPlay = false;
		revive_raid_mycash = 0;
  
		Reset();
    }

    public static void Reset(bool resetLobbyData = true)
    {
        // Passing false keeps TakenUserId and the registered animation signal events, and clears
        // only the per-play data below.
        if (resetLobbyData)
        {
            Global.AnimationSignalDataMgr.RemoveRegistedEventAll();
            TakenUserId = 0;
        }

		revive_use_count = 0;
		revive_count = 0;
		revive_cash = 0;
		PlayMaxTime = 0;

        LevelFailReason = LEVEL_FAIL_REASON.None;
        buffList = null;

        // Dropping the lazy instances makes their properties build fresh ones on next access.
        itemDrop = null;
        killExpMobTable.Clear();
        
        heroTable.Clear();
        elapsedTime = 0.0f;

        allianceMode = null;
        pvpMode.Reset();

        summonFriend = false;
        SummonFriendElapsed = 0;

        Progress = STAGE_PROGRESS.None;

        HitBuffInfo.ClearPools();
        // Resets the HitBuffInfo id counter along with its pools, so ids start over for the next
        // play.
        HitBuffInfo.UID = 0;

        Global.me.hiddenStage.FindGroupId = 0;
		Global.me.vipSystem.ResetGameData();
		Global.userMgr.ClearMyPlayerList();
		PveGamePlayStat.Reset();
		TimerManager.SkipAnimationEventTimeScale(false);
		AnimationController.durationEffectInfoBackupList = null;

		teamBuffList.Clear();
		isChangedDailyHeroMapCount = false;

		Global.me.intrusionInfo.ClearData ();
		tournamentUserPoint = 0;
    }

    #region Convenient Methods
    public static bool IsTutorial()
    {
        // 현재는 게임모드만으로 튜토리얼을 판단한다.
        return LevelPlayData.GameMode == GAMEMODE.Tutorial;
    }

    public static bool IsPvP()
    {
        return LevelPlayData.GameMode == GAMEMODE.PVP;
    }

	public static bool IsMultipleAIBattle()
	{
		return stageType == STAGE_TYPE.MultipleAIBattle;
	}

	public static bool IsTournamentPvp()
	{
		return stageType == STAGE_TYPE.TournamentPvp;
	}

    public static bool IsPVPBattleWorld()
    {
        // Goes through GetPvpMode, so it is true only when the game mode is also PVP.
        return GetPvpMode() == PVP_MODE.BattleWorld;
    }

	public static bool IsPvp3vs3()
	{
		// The tournament type counts as 3vs3 here as well.
		return stageType == STAGE_TYPE.TournamentPvp || stageType == STAGE_TYPE.PVP3vs3;
	}

    /// <summary>
    /// Within PVP mode, both battle world types map to BattleWorld and every other PvP type maps to
    /// Timeline; outside PVP mode the result is NotPvp.
    /// </summary>
    public static PVP_MODE GetPvpMode()
    {
        if (LevelPlayData.IsPvP())
        {
            if (LevelPlayData.StageType == STAGE_TYPE.BattleWorld || LevelPlayData.StageType == STAGE_TYPE.RealTimeBattleWorld)
                return PVP_MODE.BattleWorld;
            else
                return PVP_MODE.Timeline;
        }

        return PVP_MODE.NotPvp;
    }

    public static bool IsPvPAndEnemy(AI ai)
    {
		// Null AIs yield false instead of being dereferenced.
		return IsPvP() && null != ai && ai.IsEnemy();
    }

    public static bool IsChaotic()
    {
        return LevelPlayData.GameMode == GAMEMODE.Chaotic;
    }

    public static bool IsMulti()
    {
        return multiPlay;
    }

    public static bool isChaoticMulti()
    {
        return IsChaotic() && IsMulti();
    }

    public static bool IsSkillPreview()
    {
        return LevelPlayData.GameMode == GAMEMODE.SkillPreview;
    }

    public static bool IsBonus()
    {
		// Both bonus types are checked by stage type, not by game mode.
		return LevelPlayData.StageType == STAGE_TYPE.NormalBonus_NotUsed || LevelPlayData.StageType == STAGE_TYPE.EliteBonus_NotUsed;
    }

    public static bool IsDimensionRift()
    {
        return LevelPlayData.StageType == STAGE_TYPE.DimensionRift;
    }

    public static bool IsAlliance()
    {
        return LevelPlayData.StageType == STAGE_TYPE.Alliance;
    }

    public static bool IsAllianceAndUseTimer()
    {
        // An alliance stage runs a timer only when the configured AllianceWarTime is positive.
        return IsAlliance() && Global.constant.AllianceWarTime > 0;
    }
    
    public static bool IsRaid()
    {
        return LevelPlayData.StageType == STAGE_TYPE.Raid;
    }

	public static bool IsRaidHiddenStage()
	{
		if (IsRaid()) {
			return Global.me.raidDataHelper.Type_ == RaidDataHelper.Type.HiddenStage;
		}
		return false;
	}

	public static bool IsRaidUseTime()
	{
		// A raid with a raid time of 0 or less has no timer.
		if (IsRaid () && Global.me.raidDataHelper.GetRaidTime() > 0) {
			return true;
		}
		return false;
	}
    
    public static bool IsExp()
    {
        //비밀상가 왔다갔다 그득
        if (LevelPlayData.StageIndex == 0)
            return false;
        
        // Checks run in order, so bonus and alliance stages are excluded even though their game
        // mode is Stage. Raid and the other Stage-mode types reach the next check and return true.
        if (IsBonus())
            return false;

        if (IsAlliance())
            return false;

		if (LevelPlayData.GameMode == GAMEMODE.Stage)
			return true;

        // The only non-Stage mode that can grant experience is the first story stage, as decided
        // by the tutorial check.
        if (Global.Tutorial.IsStoryStage1())
            return true;

        return false;
    }

    #endregion

    public static void SaveHeroData()
    {
        // Snapshots the three current deck slots, 0 to 2. Empty slots are skipped by AddHeroData.
        for (int i = 0; i < 3; i++)
        {
            MyHeroInfo hero = Global.me.GetCurrentDeckHero(i);
            AddHeroData(hero);
        }
    }

    public static void AddHeroData(MyHeroInfo heroInfo)
    {
        if (heroInfo != null)
        {
            // Builds a new snapshot every time, so calling it again for the same hero replaces the
            // earlier entry and discards its ExpGain and best-condition flag.
            LevelHero heroState = new LevelHero();            
            heroState.Level = heroInfo.Level;
            heroState.levelMax = heroInfo.LevelMax;
            heroState.Exp = heroInfo.Exp;
            heroState.expMax = heroInfo.ExpMax;
            // int.MinValue marks hp as not yet set. GetHeroHP returns the same value for an
            // unknown hero, and IsHeroDead does not treat it as dead.
            heroState.hp = int.MinValue;

            if (heroTable.ContainsKey(heroInfo.HeroId))
            {
                heroTable[heroInfo.HeroId] = heroState;
            }
            else
            {
                heroTable.Add(heroInfo.HeroId, heroState);
            }
        }
    }

    public static LevelHero GetLevelHero(int heroId)
    {
        if (heroTable.ContainsKey(heroId))
        {
            return heroTable[heroId];
        }

        return null;
    }

    /// <summary>
    /// False when no snapshot exists; otherwise only Level and Exp are compared against the
    /// snapshot.
    /// </summary>
    public static bool IsHeroModified(MyHeroInfo newHeroInfo)
    {
        LevelHero heroState = GetLevelHero(newHeroInfo.HeroId);

        if (heroState != null)
        {
            if ( (heroState.Level != newHeroInfo.Level)
              || (heroState.Exp != newHeroInfo.Exp) )
            {
                return true;
            }
        }

        return false;
    }

    public static bool HasBestConditionLevelHero()
    {
        var e = heroTable.GetEnumerator();
        while (e.MoveNext())
        {
            var item = e.Current.Value;
            if (item.isBestConditionAppied)
            {
                return true;
            }
        }
        return false;
    }

    public static int GetLevelHeroGainExp(int slot)
    {
        int heroId = Global.me.GetCurrentDeckHeroId(slot);
        if (heroId == 0) return 0;

        LevelHero heroState = GetLevelHero(heroId);
        if (heroState != null)
        {
       		// Caps gained experience at the server maximum loaded by LoadExpList. For example,
       		// ExpGain 150 with ExpMaxServer 120 reports 120.
       		return UnityEngine.Mathf.Min(heroState.ExpGain, heroState.ExpMaxServer);
        }

        return 0;
    }

    public static bool IsGainExp()
    {
        for (int i = 0; i < 3; ++i)
        {
            // True as soon as any of the three deck slots reports a positive gain.
            if (0 < GetLevelHeroGainExp(i))
            {
                return true;
            }
        }

        return false;
    }

    public static void SetHeroHP(int heroId, int hp)
    {
        LevelHero heroState = GetLevelHero(heroId);

        if (heroState != null)
        {
            heroState.hp = hp;
        }
    }

    public static bool IsHeroDead(int heroGroupId)
    {
        var e = heroTable.GetEnumerator();
        while (e.MoveNext())
        {
            var heroId = e.Current.Key;
            if (HeroData.ComputeHeroGroupId(heroId) == heroGroupId)
            {
                // Decides from the first hero, in dictionary enumeration order, whose group id
                // matches; only an hp of exactly 0 counts as dead.
                return e.Current.Value.hp == 0;
            }
        }
        return false;
    }

    public static int GetHeroHP(int heroId)
    {
        LevelHero heroState = GetLevelHero(heroId);

        if (heroState != null)
        {
            return heroState.hp;
        }

        return int.MinValue;
    }

    //서버쪽에서 경험치를 먹는 방식이 몬스터 죽일때마다 서버로 보내서 먹이는 형식이기 때문에, 그냥 이대로 진행함.
    public static void KillMob(int mobId, int exp)
    {
        // Indexes slots 0 to 2 directly, so the list must hold at least three entries, some of
        // which may be null.
        List<AI> aiList = LevelManager.Instance.GetHeroAIList(false);
        for (int i = 0; i < 3; i++)
        {
            AI ai = aiList[i];
            if (ai == null) continue;

            // Dead heroes get no experience from the kill.
            if (ai.IsDead()) continue;

            MyHeroInfo heroInfo = Global.me.GetHero(ai.characterId);

            if (heroInfo != null)
            {
                int oldLv = heroInfo.Level;

                LevelHero heroState = GetLevelHero(heroInfo.HeroId);
                if (heroState != null)
                {
                    // Adds whatever AddExp reports as applied to the snapshot's ExpGain. The level
                    // is compared before and after so a level-up can be signalled.
                    heroState.ExpGain += heroInfo.AddExp(exp);                    
                }

                if (oldLv < heroInfo.Level)
                {
                    LevelManager.LevelUpMyHero(heroInfo);
                }
            }
        }
        // Counts every kill even when no hero received experience. Killing mob 7 twice leaves
        // killExpMobTable[7] at 2.
        if (killExpMobTable.ContainsKey(mobId))
        {
            killExpMobTable[mobId]++;
        }
        else
        {
            killExpMobTable.Add(mobId, 1);
        }
    }

    public static void SetResult(LEVEL_RESULT result)
    {
        // Setting a result also stops the clock, so ClearTime freezes at that moment.
        timeRecording = false;
        levelResult = result;
    }

    public static void PauseTimeRecording()
    {
        timeRecording = false;
    }

    public static void ResumeTimeRecording()
    {
        timeRecording = true;
    }

    public static bool IsTimeRecording()
    {
        return timeRecording;
    }

	public static bool IsStageGameMode()
	{
		switch(LevelPlayData.GameMode){
		case GAMEMODE.Stage:
		case GAMEMODE.Tutorial:
			return true;
		}

		return false;
	}

    static void SetAutoPlay()
    {
        // Alliance and raid stages are checked before the game mode because their mode is Stage,
        // which would otherwise fall through to GetStageAutoPlay.
        if (IsAlliance() || IsRaid())
        {
			autoPlay = (int)AUTOPLAY.Ultimate;
			return;
        } 
        
        switch (LevelPlayData.GameMode)
        {
            case GAMEMODE.Tutorial:
                autoPlay = (int)AUTOPLAY.Skill;
                break;

            case GAMEMODE.PVP:
                if (LevelPlayData.StageType == STAGE_TYPE.RealtimePVP1vs1 || LevelPlayData.StageType == STAGE_TYPE.RealTimeBattleWorld)
                {
                    autoPlay = (int)AUTOPLAY.Ultimate;
                }
                else
                {
                    autoPlay = (int)AUTOPLAY.Skill;
                }
                break;
            
            case GAMEMODE.Chaotic:
                // Reads multiPlay at the time StageIndex is assigned, so MultiPlay must be set
                // before the stage index for the result to be right.
                if (IsMulti())
                    autoPlay = (int)AUTOPLAY.Skill;
                else
                    autoPlay = (int)AUTOPLAY.Ultimate;
                break;

            case GAMEMODE.SkillPreview:
                autoPlay = (int)AUTOPLAY.Ultimate;
                break;

            default:
                AUTOPLAY autoType = GetStageAutoPlay();
                autoPlay = (int)autoType;
                break;
        }
    }

    static AUTOPLAY GetStageAutoPlay()
    {
        // Progress decides the base level: Disable, then Move if the unlock stage is cleared, then
        // Skill if this stage has rank 3, otherwise Move if this stage is cleared. Clearing this
        // stage gives Move even before the unlock stage is cleared.
        bool autoClear   = Global.me.stagePlayInfo.IsStageClear(Global.constant.AutoPlayUnlockStageId);
        bool perfectClear = 3 == Global.me.stagePlayInfo.GetStageRank(LevelPlayData.StageIndex);
        bool stageClear  = Global.me.stagePlayInfo.IsStageClear(LevelPlayData.StageIndex);

        AUTOPLAY autoType = AUTOPLAY.Disable;

        if (autoClear)
        {
            autoType = AUTOPLAY.Move;
        }

        //스테이지 오픈시 무조건 오픈하게 하기 위해서 퍼펙트 클리어만 true 로 검사
        if (perfectClear)
        {
            autoType = AUTOPLAY.Skill;
        }
        else if (stageClear)
        {
            autoType = AUTOPLAY.Move;
        }

        VIPSystem vipInfo = Global.me.vipSystem;

        // VIP benefits are checked in order and the first match wins. The plain auto-play benefit
        // only lifts a Disable result to Move. For example, with the unlock stage cleared, this
        // stage at rank 3 and no VIP, the result is Skill.
        if (vipInfo.HasBenefit(ABILITY.VIPAutoSkillAndGimmick))
        {
            autoType = ConfigUI.VIPAutoSkillAndGimmick ? AUTOPLAY.SkillAndGimmick : AUTOPLAY.Skill;
        }
		else if (vipInfo.HasBenefit(ABILITY.VIPAutoSkill))
		{
			autoType = AUTOPLAY.Skill;
		}
		else if (autoType == AUTOPLAY.Disable && vipInfo.HasBenefit(ABILITY.VIPAutoPlay))
		{
			autoType = AUTOPLAY.Move;
		}

        return autoType;
    }

    public static void LoadExpList(JsonReader reader)
    {
        // These values carry over from one object to the next, so an object that lacks a property
        // reuses the previous object's value.
        int slot = 0;
        int expMax = 0;
        bool bestCondAppied = false;

        while (reader.Read())
        {
            if(reader.Token == JsonToken.ArrayEnd) return;

            if (reader.Token == JsonToken.ObjectEnd)   // 1개의 객체에 대한 끝
            {
                // The JSON slot is 1-based, so slot 2 refers to deck index 1. Only heroes that
                // already have a snapshot are updated; others are ignored.
                int heroId = Global.me.GetCurrentDeckHeroId(slot - 1);
                if (heroId != 0)
                {
                    if (heroTable.ContainsKey(heroId))
                    {
                        LevelHero state = heroTable[heroId];
                        state.isBestConditionAppied = bestCondAppied;
						state.ExpMaxServer = expMax;
                    }
                }
            }
            else if (reader.Token == JsonToken.PropertyName)
            {
                string propertyName = JsonUtil.GetPropertyName(reader);

                if(propertyName.Equals("slot"))
                {
                    slot = JsonUtil.GetValueInt(reader);
                }
                else if ( propertyName.Equals("exp") )
                {
					expMax = JsonUtil.GetValueInt(reader);
                }
                else if ( propertyName.Equals("bestCond") )
                {
                    bestCondAppied = JsonUtil.GetValueBoolean(reader);
                }
            }
        }
    }

    public static void SetPVPStageIndex()
    {
        List<StageData> stages = new List<StageData>();
        Global.db.GetStageList(STAGE_TYPE.PVP1vs1, ref stages, false);

        bool good = false;
        if (stages.Count > 0)
        {
            // Picks one PvP 1vs1 stage at random; Range with integer bounds excludes the upper
            // bound.
            int r = UnityEngine.Random.Range(0, stages.Count);
            if (stages.Valid(r))
            {
                StageIndex = stages[r].stageId;
                good = true;
            }
        }

        // pvp 일치 스테이지가 없기 때문에 셋팅하는 방법은 여기밖에 없는듯...
        if ( !good )
        {
            // When no PvP 1vs1 stage exists, the stage index is set to 101 and multiplayer is
            // turned off.
            StageIndex = 101;
            MultiPlay = false;
        }
    }

    public static void SetSkillPreviewStageIndex()
    {
        List<StageData> stages = new List<StageData>();
        Global.db.GetStageList(STAGE_TYPE.SkillPreview, ref stages, false);

        // With no SkillPreview stage, StageIndex is left unchanged.
        if (stages.Count > 0)
        {
            StageIndex = stages[0].stageId;
        }
    }

    public static bool IsUseTimer()
    {
        // Any one of these conditions enables the timer; PvP counts in every type except
        // MultipleAIBattle.
        if (LevelPlayData.IsPvP() && stageType != STAGE_TYPE.MultipleAIBattle)
        {
            return true;
        }

        if (currentStageData != null && currentStageData.clearType == STAGE_CLEARTYPE.Survival)
        {
            return true;
        }

        // Only single-player chaotic stages are timed here.
        if (!multiPlay && LevelPlayData.GameMode == GAMEMODE.Chaotic)
        {
            return true;
        }

        if (IsAllianceAndUseTimer())
        {
            return true;
        }

		if (IsRaidUseTime ()) {
			return true;
		}

        return false;
    }

    public static void OnApplicationPause(bool pause)
    {
        // The pause timer is created lazily, and only when the pause feature is in use.
        if (LevelPlayerApplicationPauseTimer.IsUse())
        {
            if (pauseTimer == null)
            {
                pauseTimer = new LevelPlayerApplicationPauseTimer();
            }

            pauseTimer.OnApplicationPause(pause);
        }
    }

	public static void AddPlayMaxTime(int addtime)
	{
		// Assigns the given value to PlayMaxTime.
		PlayMaxTime = addtime;
	}

	/// <summary>
	/// 부활에 필요한 가격
	/// </summary>
	public static int ReviveCash
	{
		get	{
			return revive_cash;
		}
	}

	/// <summary>
	/// 최대 부활 횟수
	/// </summary>
	public static int ReviveMaxCount
	{
		get	{
			return revive_count;
		}
	}

	/// <summary>
	/// VIP 적용 시 할인율
	/// </summary>
	public static int ReviveVipDiscountRate
	{
		get	{
			return revive_vip_discount;
		}
	}

	/// <summary>
	/// 레이드 부활 시 내 보유 캐시
	/// </summary>
	public static int ReviveRaidMyCash
	{
		get	{
			return revive_raid_mycash;
		}
	}

	/// <summary>
	/// 부활 사용 가능 유무
	/// </summary>
	public static void SetupReviveInfo( bool isEnable, int reviveCount, int reviveCash, int reviveUseCount , int reviveVipDiscount , int reviveRaidMyCash)
	{
		// A disabled revive is stored as a count of -1, which CanRevive reports as NotEnabled, and
		// its prices are zeroed. The use count is stored either way.
		if ( false == isEnable ) {
			revive_count = -1;
			revive_cash = 0;
			revive_vip_discount = 0;
			revive_raid_mycash = 0;
		}else{
			revive_count = reviveCount;
			revive_cash = reviveCash;
			revive_vip_discount = reviveVipDiscount;
			revive_raid_mycash = reviveRaidMyCash;
		}
		revive_use_count = reviveUseCount;
	}

	/// <summary>
	/// 부활 가능 여부 - 이 것만으로는 부족하다. 인앱 결제가 있기 때문이다.
	/// </summary>
	public static ReviveResult CanRevive()
	{
		if ( ReviveMaxCount < 0 )
			return ReviveResult.NotEnabled;

		// A maximum of 0 skips the count check entirely. With a maximum of 3, use counts of 3 or
		// less pass.
		if ( ReviveMaxCount > 0 && revive_use_count > ReviveMaxCount )
			return ReviveResult.NoRemainCount;

		// A price of 0 skips the check. Otherwise the price is compared with the raid cash given
		// to SetupReviveInfo; for example, a price of 100 against 50 gives NoCash.
		if ( ReviveCash > 0 && ReviveRaidMyCash < ReviveCash )
			return ReviveResult.NoCash;

		return ReviveResult.Ok;
	}

	public enum ReviveResult {
		Ok = 0	,
		NoRemainCount	,
		NoCash		,
		NotEnabled	,
		/// <summary>
		/// An alias with the same value as Ok, so the two compare equal.
		/// </summary>
		Success = Ok,
	}

	public static int GetReviveRemainCount()
	{
		// Clamped at 0, which also covers the -1 count of a disabled revive. A count of 3 with 1
		// used gives 2.
		int remain = revive_count - revive_use_count;
		if ( remain < 0 )
			return 0;
		return remain;
	}

	public static void StoredProjectile()
	{
		// Clears the list first, so it only ever holds this call's snapshot.
		storedProjectiles.Clear();
		BuffTrigger[] triggers = (BuffTrigger[])UnityEngine.Object.FindObjectsOfType(typeof(BuffTrigger));
		int count	= triggers.Length;
		for (int i = 0; i < count; ++i) {
			BuffTrigger trigger = triggers[i];
			// Disabled triggers are skipped entirely. Enabled ones are cleared before their
			// carry-over projectile is read.
			if (false == trigger.enabled) continue;
			trigger.Clear();
			if (false == trigger.MaintainWhenNextRound) continue;
			Projectile projectile = trigger.GetProjectileForStoreNextRound();
			if (null != projectile) {
				StoredProjectile sp = new StoredProjectile();
				sp.SetData(projectile);
				storedProjectiles.Add(sp);
			}
		}
	}

	public static void RemoveAllStoredProjectile()
	{
		storedProjectiles.Clear();
	}

	public static void UseStoredProjectile(AI hitterAi)
	{
		// Recreates every stored projectile tagged with this AI's UID, then removes them, so each
		// stored projectile is used only once.
		int aiUid = hitterAi.UID;
		int count	= storedProjectiles.Count;
		for (int i = 0; i < count; ++i) {
			if (storedProjectiles[i].aiUid == hitterAi.UID) {
				hitterAi.skillManager.CreateProjectileWithStored(storedProjectiles[i]);
			}
		}

		storedProjectiles.RemoveAll(sp => sp.aiUid == aiUid);
	}
}
