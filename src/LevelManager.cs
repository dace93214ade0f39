using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelManager: MonoBehaviour
{

    /// <summary>
    /// Slot count for both hero lists. Awake pads heroSlotAIList and heroSlotIDList with this many
    /// empty entries, and most slot loops run up to it. Index 0 is the controlled hero and indexes
    /// 1 and up are tag heroes. SetClearRank's table, LevelUpMyHero's two tag slots and
    /// GetLowestParty's two buttons use fixed counts that match the default of 3.
    /// </summary>
    [System.NonSerialized][HideInInspector]
    public int numHeroSlot = 3;
    [System.NonSerialized][HideInInspector]
    public int numActiveSlot = 1;

    /// <summary>
    /// Index into levelSettingList for the level now loaded; EnableLevel clamps it into range and
    /// OnFadeOutComplete asks for the next index in stage modes.
    /// </summary>
    [System.NonSerialized][HideInInspector] public int currentLevel = 0;
    /// <summary>
    /// Cached ground height for the current level. -100 is the not-yet-sampled marker that
    /// GetGroundPosition tests for, and NextLevel writes it back so the next level samples again.
    /// </summary>
    [System.NonSerialized][HideInInspector] public float terrainY = -100.0f;
    /// <summary>
    /// Raised by GameFail and lowered by Revival, so it reads true between a defeat and a revive.
    /// </summary>
    [System.NonSerialized][HideInInspector] public bool isWaitingRevival;
    
    /// <summary>
    /// Character ID per slot, kept parallel to heroSlotAIList by SetSlot; 0 marks an empty slot.
    /// GetTagHeroSlot and ChangeDeckPlayers_Routine look heroes up through these IDs instead of
    /// through the AI objects.
    /// </summary>
    [System.NonSerialized][HideInInspector] public List<int> heroSlotIDList = new List<int>();    ///< 영웅 슬롯 영웅
    /// <summary>
    /// Hero AI per slot; entries stay null until SetSlot fills them.
    /// </summary>
    protected List<AI> heroSlotAIList = new List<AI>();                                            ///< 영웅 슬롯 AI

    /// <summary>
    /// Opponent slots for PvP. Nothing in this class adds to it; GetSlotAI, GetEnemySlotAI and the
    /// PvP branches of GetTargetAIList and TagExplosion read it.
    /// </summary>
    [System.NonSerialized][HideInInspector] public List<AI> enemySlotAIList = new List<AI>();    ///< 적(PVP) slot .. 그래서.. Enemy HeroSlot이라고 봐도 됨.

    /// <summary>
    /// Monster list shared with LevelRoundData. Update re-reads it on each frame that passes its
    /// early returns, resetMobAIList re-reads it on demand, and NextLevel sets it to null, which
    /// makes IsAllMonsterDead report false until the next read.
    /// </summary>
    protected List<AI> monsterAIList;

    /// <summary>
    /// Gate numbers whose OpenGate coroutine has already started, so UpdateGates starts each one
    /// once per level; listOpenSwitch plays the same role for switches. Both are created empty by
    /// BindLevelObject, which must run before UpdateGates or UpdateSwitchs.
    /// </summary>
    protected List<int> listOpenGate;
    protected List<int> listOpenSwitch;

    /// <summary>
    /// updateEnabled gates the whole body of Update; controlEnabled gates the on-screen timer and,
    /// through SetControlEnabled, time recording. Both are switched off on each level load, fail
    /// and clear, and switched on again by OnLoadLevelComplete, OnControl and OnFadeInComplete.
    /// </summary>
    protected bool updateEnabled = false;
    protected bool controlEnabled = false;
    /// <summary>
    /// Set when the exit door coroutine starts so it is started once; OnLoadLevelComplete clears it
    /// for the next level.
    /// </summary>
    protected bool isOpenDoor = false;
    /// <summary>
    /// Once set, the clear branch of Update returns before reaching ClearLevel, so the clear
    /// sequence runs a single time.
    /// </summary>
    protected bool isClearLevel = false;
    /// <summary>
    /// Game-over flag: set by GameFail, ClearLevel and the ExitGame callback, cleared by Revival.
    /// While it is true, SetControlEnabled refuses to enable control and OnFadeOutComplete leaves
    /// for the lobby instead of loading another level.
    /// </summary>
    protected bool isStageGameOver = false;
    // The modes' own name for the same game-over flag.
    protected bool isGameOver { get { return isStageGameOver; } set { isStageGameOver = value; } }
    /// <summary>
    /// Guards OnAllMonsterDead so it fires once per level; OnLoadLevelComplete resets it.
    /// </summary>
    protected bool isAllMonserDead = false;

    /// <summary>
    /// Door objects resolved lazily by StartPoint and EndPoint. A null result from GameObject.Find
    /// leaves the field null, so the lookup repeats on the next read.
    /// </summary>
    private GameObject startPointObj = null;
    private GameObject endPointObj = null;

    /// <summary>
    /// Scene parents for spawned units, effects and network objects, created on first access under
    /// the SYSTEM_GAME object.
    /// </summary>
    private GameObject unitGroup = null;
    private GameObject fxGroup = null;
    private GameObject networkGroup = null;

    private AI bossAI = null;
    private AI intrusionAllyAI = null;

    /// <summary>
    /// Gate and switch objects found by number when BindLevelObject runs; GetGate and GetSwitch
    /// read them and fall back to a fresh scene search.
    /// </summary>
    private Dictionary<int, GameObject> dicGates = null;
    private Dictionary<int, GameObject> dicSwitch = null;
    private HeroSwitchBehaviour heroSwitchBehaviour;

    private List<LevelSetting> levelSettingList = null;
    /// <summary>
    /// Filled by DisableLights with each PenetrationObject in the scene and read by
    /// UpdatePanetrationObjects. penetrationObjectExist mirrors whether it holds anything, so the
    /// per-frame update can return at once.
    /// </summary>
    private List<PenetrationObject> penetrationObjectList = new List<PenetrationObject>();
    /// <summary>
    /// Areas registered through AddLevelObstacleChecker that CanMoveWithDestPos tests destinations
    /// against; NextLevel empties it.
    /// </summary>
    private List<LevelObstacleArea> levelObstacleAreaList = new List<LevelObstacleArea>();

    private EffectLimitByQualityOption effectLimiter;
    private bool penetrationObjectExist = false;
    private Summoners summoners_ = null;
    private CurvesData hitForceCurvesData_ = null;
    private CooltimeManager cooltimeMgr;     ///< slot별 스킬 쿨타임 모델
    [System.NonSerialized][HideInInspector] public LevelLightController lightController;

    /// <summary>
    /// float.MinValue marks "not set"; the RemainTime getter swaps it for the chaotic-mode phase
    /// time on first read.
    /// </summary>
    private float remainTime = float.MinValue;
    /// <summary>
    /// Singleton reference set in Awake and cleared in OnDestroy unless the application is
    /// quitting.
    /// </summary>
    private static LevelManager instance = null;

    /// <summary>
    /// Scene that OnFadeOutComplete loads after game over; the ExitGame callback stores it.
    /// </summary>
    protected SCENE nextLobbyScene_ = SCENE.Lobby;

    /// <summary>
    /// Scratch list returned by GetHeroAIList. Each call clears and refills this same object, so a
    /// caller holding an earlier result sees its contents change.
    /// </summary>
    private List<AI> tmpAIList = new List<AI>();
    /// <summary>
    /// Network-spawned AIs registered through AddNetAI without duplicates, searched by
    /// FindNetAIWithViewId and the IsAllNet checks.
    /// </summary>
    protected List<AI> mNetAiList = new List<AI>(); // net\AI 가 added..

    /// <summary>
    /// Lowered by ShowAIPlayNotice after it shows the notice.
    /// </summary>
    protected bool setAIPlayNotice = false;    

    [System.NonSerialized][HideInInspector]
    public bool vpadIsMoving = false;

    /// <summary>
    /// AudioListener found on the first AttachAudioListener call and then re-parented between the
    /// active hero and this object.
    /// </summary>
    private AudioListener levelAudioListener;
    
    /// <summary>
    /// The getter replaces the float.MinValue marker with Global.constant.ChaoticmodePhaseTime on
    /// first read; assigning float.MinValue again makes the next read reload that constant.
    /// </summary>
    public float RemainTime
    {
        get { 
            if (this.remainTime == float.MinValue)
            {
                this.remainTime = Global.constant.ChaoticmodePhaseTime;
            }
            return this.remainTime; 
        }
        set { this.remainTime = value; }
    }

	[System.NonSerialized][HideInInspector]
	public Vector3 vpadDirection = Vector3.zero;

    public bool UsedFreeRevive;

    /// <summary>
    /// True only while a HeroSwitchBehaviour exists and reports a switch in progress;
    /// TagNextPlayerRoutine waits on it before picking a tag hero.
    /// </summary>
    public bool isHeroSwitching
    {
        get { return this.heroSwitchBehaviour != null ? this.heroSwitchBehaviour.isSwitching : false; }
    }

    /// <summary>
    /// Setting for currentLevel, or null when levelSettingList.Valid rejects that index.
    /// EnableLevel, CreateCamera, IsTriggerColliderDisable and IsObjectVisible read its members
    /// directly, so they need a loaded, in-range level.
    /// </summary>
    public LevelSetting CurrentLevelSetting
    {
        get
        {
            return this.levelSettingList.Valid(this.currentLevel) ? this.levelSettingList[this.currentLevel] : null;
        }
    }

    public EffectLimitByQualityOption EffectLimiter
    {
        get { return this.effectLimiter; }
    }

    public static LevelManager Instance
    {
        get { return LevelManager.instance; }
    }

    /// <summary>
    /// Loads the hit-force curve prefab from the asset bundle once, instantiates it at the origin
    /// and keeps its CurvesData. The setup call goes back through this property, but the field is
    /// already assigned by then, so it gets the same instance instead of loading again.
    /// </summary>
    public CurvesData hitForceCurvesData
    {
        get
        {
            if (this.hitForceCurvesData_ == null)
            {
                var curvesPrefab = AssetBundleLoader.Load<GameObject>("monster/curves/hitForceCurves.prefab");
                var curvesData = Instantiate(curvesPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                this.hitForceCurvesData_ = curvesData.GetComponent<CurvesData>();
                this.hitForceCurvesData.SetupCurvesData();
            }

            return this.hitForceCurvesData_;
        }
    }

    /// <summary>
    /// Adds the Summoners component on first access. Even a check such as this.summoners != null in
    /// GameFail, ClearLevel or HideUnActiveHero therefore adds the component and then passes.
    /// </summary>
    public Summoners summoners
    {
        get
        {
            if (this.summoners_ == null)
            {
                this.summoners_ = this.gameObject.AddComponent<Summoners>();
            }
            return this.summoners_;
        }
    }

    /**
     * @brief Level시작 도트 좌표.
     * @Note Door가 있으면 무시한다.
     */
    public GameObject StartPoint
    {
        // A door number n gives the object named "Door" + n, so startPoint 2 finds "Door2". With
        // -1, a multiplayer real-time battle world sends the master team to "StartPoint" and the
        // other team to "RegenPoint3" so players start apart; every other case uses "StartPoint".
        // Nothing is looked up while CurrentLevelSetting is null.
        get
        {
            if (this.startPointObj == null && this.CurrentLevelSetting != null)
            {
                int nDoorNo = this.CurrentLevelSetting.startPoint;
                if (nDoorNo != -1)
                {
                    this.startPointObj = GameObject.Find("Door" + nDoorNo);
                }
                else
                {
                    // 각 pvp 사각지대에 Search 되도록.
                    // 기존 Door 가 있으면 무시함.
                    if (LevelPlayData.StageType == STAGE_TYPE.RealTimeBattleWorld
                        && LevelPlayData.IsMulti())
                    {
                        var selfTeam = Monster.MonsterNetwork.player.myPVPTeam;

                        // 나중에 들어온 user가 별 겹치지 않도록 시작 점을 바꿔준다~
                        // master의 영역은 StartPoint, offensive에 해당하는 Door는 RegenPoint3 에서.
               if (selfTeam == Monster.PVPTeam.PVPTeamMaster)
                        {
                            this.startPointObj = GameObject.Find("StartPoint");                    
                        }
                        else
                        {
                            this.startPointObj = GameObject.Find("RegenPoint3");
                        }
                    }
                    else
                    {
                        this.startPointObj = GameObject.Find("StartPoint");
                    }
                }
            }
            return this.startPointObj;
        }
    }

    /**
     * @brief Level의 끝나는 도트 좌표.
     * @Note Door가 없다면 null
     */
    public GameObject EndPoint
    {
        // Only a level door can be the end point: endPoint -1 returns null without caching, and
        // otherwise "Door" + endPoint is searched until found. OpenDoor and GetMovePoint rely on
        // this null for levels without an exit door.
        get
        {
            if (this.endPointObj == null && this.CurrentLevelSetting != null)
            {
                int nDoorNo = this.CurrentLevelSetting.endPoint;
                if (nDoorNo != -1)
                {
                    this.endPointObj = GameObject.Find("Door" + nDoorNo);
                }
                else
                {
                    return null;
                }
            }
            return this.endPointObj;
        }
    }

    /**
     * @brief unitGroup은 AI가 붙여지는 부모 객체
     */
    public GameObject UnitGroup
    {
        // The getter builds an empty "UnitGroup" under the SYSTEM_GAME root the first time, or
        // again after it is cleared. The setter acts only on null, destroying the current object;
        // any other value is ignored, which is why StartStage writes the field directly.
        get
        {
            if (this.unitGroup == null)
            {
                var gameRoot = GameObject.Find("SYSTEM_GAME");
                this.unitGroup = new GameObject("UnitGroup");
                this.unitGroup.transform.parent = gameRoot.transform;
            }
            return this.unitGroup;
        }
        set
        {
            if (value == null)
            {
                if (this.unitGroup != null)
                {
                    Destroy(this.unitGroup);
                }
                unitGroup = null;
            }
        }
    }

    /**
     * @brief fxGroup은 FX가 붙여지는 부모 객체
     */
    public GameObject FxGroup
    {
        // Same lazy creation and null-only setter as UnitGroup, for effect objects.
        get
        {
            if (this.fxGroup == null)
            {
                var gameRoot = GameObject.Find("SYSTEM_GAME");
                this.fxGroup = new GameObject("FxGroup");
                this.fxGroup.transform.parent = gameRoot.transform;
            }
            return this.fxGroup;
        }
        set
        {
            if (value == null)
            {
                if (this.fxGroup != null)
                {
                    Destroy(this.fxGroup);
                }
                fxGroup = null;
            }
        }
    }

    /**
     * @brief slot별 스킬 쿨타임 모델
     */
    public CooltimeManager Cooltime
    {
        get
        {
            return this.cooltimeMgr;
        }
    }

    /// <summary>
    /// Same pattern for network objects; DestroyObjects does not clear this one.
    /// </summary>
    public GameObject NetworkGroup
    {
        get
        {
            if (this.networkGroup == null)
            {
                var gameRoot = GameObject.Find("SYSTEM_GAME");
                this.networkGroup = new GameObject("networkGroup");
                this.networkGroup.transform.parent = gameRoot.transform;
            }
            return this.networkGroup;
        }
        set
        {
            if (value == null)
            {
                if (this.networkGroup != null)
                {
                    Destroy(this.networkGroup);
                }
                networkGroup = null;
            }
        }
    }

    /// <summary>
    /// Teardown used by OnDestroy: destroys the unit and effect parents with everything under them,
    /// clears the main camera reference and drops all recorded skill hits.
    /// </summary>
    public void DestroyObjects()
    {
        this.UnitGroup = null;
        this.FxGroup = null;
        CameraController.ClearMainCamera();   
        SkillHitInfoManager.Instance.RemoveHitInfoAll();
    }

    /**
	 * @brief 초기화
	 */
    protected virtual void Awake()
    {
        // Instance is published first so code run from here, including the Awake of each component
        // added below, which Unity calls inside AddComponent, can already reach it. LevelRoundData
        // is added before LoadStage because the parser ends by reading LevelRoundData.Instance.
        // The slot lists are padded with null and 0 so SetSlot can assign by index.
        LevelManager.instance = this;

        if (Global.me.isConnected)
        {
            Global.me.deck.SetStateWithStageType(LevelPlayData.StageType);

            Global.me.FirstFail = false;
        }

        this.gameObject.AddComponent<LevelRoundData>();
        this.cooltimeMgr = this.gameObject.AddComponent<CooltimeManager>();
        this.gameObject.AddComponent<BubbleTextManager>();
        this.heroSwitchBehaviour = this.gameObject.AddComponent<HeroSwitchBehaviour>();
        this.effectLimiter = this.gameObject.AddComponent<EffectLimitByQualityOption>();

        for (int i = 0; i < this.numHeroSlot; i++)
        {
            this.heroSlotAIList.Add(null);
            this.heroSlotIDList.Add(0);
        }

        this.LoadStage(LevelPlayData.StageIndex);
        BattleLogCollector.Instance.Reset();
    }

    protected virtual void OnDestroy()
    {
        // During application quit the rest is skipped, so no objects are destroyed while Unity
        // tears the scene down and the static Instance keeps its value.
        if (Global.isQuit == true)
        {
            return;
        }

        LevelManager.instance = null;
        DestroyObjects();
    }

    protected virtual void OnApplicationPause(bool pause)
    {
    }

    /// <summary>
    /// Applies the stage's timeWeight from the database, or 1.0 when the stage has no data.
    /// Revival, OnControl and the deck change call this again after GameFail or ClearLevel reset
    /// the weight to 1.0.
    /// </summary>
    public void ApplyStageTimeScaleWeight()
    {
        var data = Global.db.GetStageData(LevelPlayData.StageIndex);
        if (data != null)
        {
            TimerManager.SetTimeScaleWeight(data.timeWeight);
        }
        else
        {
            TimerManager.SetTimeScaleWeight(1.0f);
        }
    }

    /// <summary>
    /// Replaces levelSettingList with a fresh list before parsing, so a reload from
    /// OnFadeOutComplete does not append to the old levels.
    /// </summary>
    private void LoadStage(int stageId)
    {
        levelSettingList = new List<LevelSetting>();

        LoadStage(StageData.LoadLevelScript(stageId), ref levelSettingList);
    }

    /// <summary>
    /// Appends a level after the parsed ones; IsFinalLevel and the clamp in EnableLevel count it.
    /// </summary>
    public void AddLevelData(LevelSetting data)
    {
        this.levelSettingList.Add(data);
    }

    /// <summary>
    /// Streams the level script with LitJson: each object start creates a new LevelSetting, each
    /// property name is handed to LevelSetting.LoadJson with the reader on that token, and each
    /// object end appends the setting. Array tokens are ignored, so a script shaped [{...},{...}]
    /// yields two settings. After parsing, the item-drop data is distributed over LevelRoundData's
    /// round list.
    /// </summary>
    public static void LoadStage(string stageData, ref List<LevelSetting> levelList)
    {
        LevelSetting data = null;
        LitJson.JsonReader reader = new LitJson.JsonReader(stageData);
        while (reader.Read())
        {
            if (reader.Token == LitJson.JsonToken.ObjectStart)
            {
                data = new LevelSetting();
            }
            else if (reader.Token == LitJson.JsonToken.ObjectEnd)
            {
                levelList.Add(data);
            }
            else if (reader.Token == LitJson.JsonToken.PropertyName)
            {
                data.LoadJson(reader);
            }
        }

        LevelPlayData.ItemDrop.Drop(ref LevelRoundData.Instance.roundDataList);
    }

    /// <summary>
    /// StartStage runs first; UI collision is then pushed for all cameras and popped only by
    /// PopCameraCollision once the level UI stops fading.
    /// </summary>
    protected virtual void Start()
    {
        StartStage();

        Global.UiCollisionManager.PushAllCamerasFromGameObject(this.gameObject, false);
        StartCoroutine(PopCameraCollision());
    }

    /// <summary>
    /// Starts the joystick polling loop each time this component is enabled.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine(UpdateVPad());
    }

    /// <summary>
    /// Polls once per frame until LevelUIManager.IsFading() turns false, then undoes the push made
    /// in Start.
    /// </summary>
    private IEnumerator PopCameraCollision()
    {
        while (LevelUIManager.IsFading())
        {
            yield return null;
        }

        Global.UiCollisionManager.PopAllCamerasWithGameObject(this.gameObject);
    }    

    /// <summary>
    /// The timer is shown only for stages with a time limit (GetStageClearTime above 0).
    /// EnableLevel starts loading the first level, and then the group fields are overwritten with
    /// any existing objects named UnitGroup and FxGroup; a null result makes the property getters
    /// create new ones later.
    /// </summary>
    public void StartStage()
    {
		BattleLogManager.StageStart( LevelPlayData.StageIndex );
        float clearTime = this.GetStageClearTime();
        if (clearTime > 0.0f)
        {
            LevelUIManager.Instance.SetTimer(clearTime);
        }
        LevelUIManager.Instance.FadeInNow();
        this.EnableLevel(LevelPlayData.StageStartLevel);
        this.unitGroup = GameObject.Find("UnitGroup");
        this.fxGroup = GameObject.Find("FxGroup");

        HUDManager.Instance.InitHeroSlots();
    }

    //재생성 리스트를 다시 얻어옴. 몬스터 Create시에 호출
    public void resetMobAIList()
    {
        this.monsterAIList = LevelRoundData.Instance.GetMobAIList();
    }

    /// <summary>
    /// Only the death of the controlled hero, while the stage is still running, starts the tag-in
    /// search. The coroutine is started by name, so renaming TagNextPlayerRoutine breaks it.
    /// </summary>
    public virtual void OnAIDead(AI deadAI)
    {
        if (deadAI != null && deadAI.IsPlayingPlayer() == true && isStageGameOver == false)
        {
            this.StartCoroutine("TagNextPlayerRoutine");
        }
    }

    /// <summary>
    /// Retries every 0.1 s for up to 39 passes (about 3.9 s). While no switch is in progress, it
    /// scans tag slots 1 and up and tags in the first living hero, ending as soon as TagPlayer
    /// succeeds. The slot passed is the list index in PvP and otherwise the tag index, one lower,
    /// so list slot 2 becomes 1. If every tag hero is null or dead, the passes run out, or the game
    /// is already over, the loop ends and GameFail reports HeroAllDead.
    /// </summary>
    IEnumerator TagNextPlayerRoutine()
    {
        LevelUIManager.Instance.SetMonsterTarget(TargetObject.NULL);
         
        bool isPVP = LevelPlayData.IsPvP();
        int count = 0;
        bool allPlayerDead = false;
        while (!this.isStageGameOver && ++count < 40 && !allPlayerDead)
        {
            if (!this.isHeroSwitching)
            {
                allPlayerDead = true;
                for (int i = 1; i < this.numHeroSlot; i++)
                {
                    AI targetAI = this.heroSlotAIList[i];
                    if (targetAI == null)
                        continue;
                        
                    if (targetAI.IsDead() == false)
                    {
                        allPlayerDead = false;
                        targetAI.IsStriker = false;
                        targetAI.IsUnion = false;
                        int slot = isPVP ? i : i - 1;
                        if (TagPlayer(HERO_SWITCH.ByDead, slot) == true)
                        {
                            yield break;
                        }
                    }
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
		GameFail(LEVEL_FAIL_REASON.HeroAllDead);
    }

    /// <summary>
    /// Marks the level's monsters as all dead and kills any still-living mob whose data sets
    /// isGimmickDieWhenAllMonsterDie, so such gimmicks do not outlive the last monster.
    /// </summary>
    private void OnAllMonsterDead()
    {
        this.isAllMonserDead = true;
        List<AI> ailist = LevelRoundData.Instance.GetMobAIList ();
        foreach (AI ai in ailist)
        {
            if(ai == null)
                continue;

            if(ai.IsDead() == true)
                continue;
            
            // 아직 죽지않은 기믹, 혹은 특수체 죽도록 하자.
            if( ai.data.isGimmickDieWhenAllMonsterDie == true )
            {
                ai.GotoDie( null, false, true );
            }
        }
    }

    /**
     * @brief 클리어 조건 체크.
     */
    protected virtual bool CheckClearCondition()
    {
        // Survival stages clear when elapsed ClearTime exceeds clearParam or every key monster is
        // dead, so with clearParam 60 a ClearTime of 60.1 clears. Every other clear type, and a
        // stage without data, clears only when the key monsters are dead.
        if (LevelPlayData.currentStageData != null)
        {
            STAGE_CLEARTYPE clearType = LevelPlayData.currentStageData.clearType;
            switch (clearType)
            {
                case STAGE_CLEARTYPE.Survival:
                    return LevelPlayData.ClearTime > LevelPlayData.currentStageData.clearParam || LevelRoundData.Instance.IsAllKeyMonsterDead();
                default:
                    return LevelRoundData.Instance.IsAllKeyMonsterDead();
            }
        }
        return LevelRoundData.Instance.IsAllKeyMonsterDead();
    }

    protected virtual LEVEL_FAIL_REASON CheckFailCondition()
    {
        // Only time limits fail a stage here. The alliance timer is checked first, and when it
        // applies the raid limit is not checked; hero death is handled separately through
        // TagNextPlayerRoutine.
        if (LevelPlayData.IsAllianceAndUseTimer())                       // 친구 지원에만 해당
        {
            if (LevelPlayData.ClearTime > Global.constant.AllianceWarTime)
            {
                return LEVEL_FAIL_REASON.TimeOver;
            }
        }
        else if (LevelPlayData.IsRaidUseTime())                          // 레이드만
        {
            if (LevelPlayData.ClearTime > LevelPlayData.PlayMaxTimeRaid)
            {
                return LEVEL_FAIL_REASON.TimeOver;
            }
        }
        return LEVEL_FAIL_REASON.None;
    }

    protected void TestCharacterPicking()
    {
    }

    /// <summary>
    /// Each frame, when the virtual pad option is on, copies the joystick direction into
    /// vpadDirection and whether it is moving into vpadIsMoving; when the option is off, both keep
    /// their last values.
    /// </summary>
    IEnumerator UpdateVPad()
    {
        while (true)
        {
            if (ConfigUI.IsVPad)
            {
                this.vpadIsMoving = LevelUIManager.Instance.joystick.GetMoveDirection(out this.vpadDirection);
            }
            yield return null;
        }
    }
    /// <summary>
    /// Once updates are enabled, no fade runs and LevelRoundData exists, each frame refreshes
    /// monsterAIList. Only while the controlled hero lives does it advance the timer, test failure
    /// before clear, and otherwise open gates and switches and check the intrusion enemy. Team buff
    /// timers tick on every frame that passes the early returns, even while the hero is dead.
    /// </summary>
    protected virtual void Update()
    {
        TestCharacterPicking();

        if (!this.updateEnabled)
        {
            return;
        }

        // Fading중에는 Update를 호출하지 않는다.
        if (LevelUIManager.IsFading())
        {
            return;
        }
        if (LevelRoundData.Instance == null)
        {
            return;
        }

        monsterAIList = LevelRoundData.Instance.GetMobAIList();

        AI activeHeroAI = this.GetActiveHeroAI();

        if (null != activeHeroAI && !activeHeroAI.IsDead())
        {
            if (controlEnabled)
            {
                this.UpdateRemainTime();
            }

            LEVEL_FAIL_REASON failReason = this.CheckFailCondition();
            // 필패
            if (failReason != LEVEL_FAIL_REASON.None)
            {
                GameFail(failReason);
            }
            // 필승
            else if (this.CheckClearCondition())
            {
                // Outside Normal mode, a met clear condition is acted on only after mob
                // regeneration has ended.
                if (LevelPlayData.GameMode == GAMEMODE.Normal || LevelRoundData.Instance.IsMobRegenEnded())
                {
                    // On the first frame all monsters are found dead, OnAllMonsterDead runs once
                    // and, on an intermediate level, further updates stop. The method keeps going,
                    // so the exit door below still opens on this same frame.
                    bool allMonsterDead = this.isAllMonserDead == false && LevelRoundData.Instance.IsAllMonsterDead(true) == true;

                    if(  allMonsterDead == true)
                    {
                        OnAllMonsterDead ();

                        if ( IsFinalLevel () == false)
                            SetUpdateEnabled (false);
                    }

                    if (this.isOpenDoor)
                    {
                        return;
                    }

                    if (this.isClearLevel)
                    {
                        return;
                    }

                    // An intermediate level opens the exit door once; the final level runs the
                    // clear sequence.
                    if (!IsFinalLevel())
                    {
                        isOpenDoor = true;
                        StartCoroutine("OpenDoor");
                    }
                    else
                    {
                        // 레벨 클리어에 대한 수행을 시작한다.
                        if (TimerManager.GetTimeScale() <= 0.0f)
                        {
                            //코루틴에서 슬로우모션이 풀리면 이곳으로 들어오게 됨.
                            //이 상황이 발생하는 경우는 콜로세움의 시간제한 or 젠 완료에 의한 클리어일 것으로 추측하고 있음
                            //이전에는 1프레임정도에서 이루어져서 발생하지 않았지만 
                            //변경된 모델링의 경우 클리어 연출이 시작되는 시간이 늘어나는데 
                            //이로 인해 클리어 연출 도중 시간제한이 제한걸리는 상황이 되어 버림. 
                            //결국 클리어 연출을 위한 슬로우 모션이 멈추고 Clear가 되버리는 상황 발생..

                            //제한시간이 초과되었지만 클리어시간이 충족하였을때만 클리어가 되도록한다.
                            return;
                        }
                        // ClearLevel zooms PlayerTargetCamera.Instance, so clearing waits for the
                        // camera to exist. isClearLevel is set only after these checks, so a
                        // skipped frame tries again on the next one.
                        if (null == PlayerTargetCamera.Instance)
                        {
                            return;
                        }
                        this.isClearLevel = true;

						// A survival stage can clear by time, so the remaining monsters are killed
						// before ClearLevel.
						if (LevelPlayData.currentStageData != null && LevelPlayData.currentStageData.clearType == STAGE_CLEARTYPE.Survival)
							Instance.GotoDieAllMonster();
						
                        ClearLevel();
                        SetUpdateEnabled(false);
                    }
                }
            }
            else
            {
                this.UpdateGates();
                this.UpdateSwitchs();

                this.UpdateIntrusionEnemy();
            }
        }

        this.UpdateTeamBuffTime();
    }
    /// <summary>
    /// Shows time left as the limit minus elapsed play time: a limit of 180 after 30 elapsed shows
    /// 150. Stages without a limit do not update the timer.
    /// </summary>
    private void UpdateRemainTime()
    {
        float clearTime = this.GetStageClearTime();
        if (clearTime > 0.0f)
        {
            LevelUIManager.Instance.SetTimer(clearTime - LevelPlayData.ClearTime);
        }
    }

    /// <summary>
    /// Records the reason, sets game over and the revival wait, stops update and control, resets
    /// the time weight, and sends OnHeroAllDead to the UI. Each monster's custom AI phrase is then
    /// ended and the monster idled, and in raids the summoner groups end. Revival undoes the flags.
    /// </summary>
    protected virtual void GameFail(LEVEL_FAIL_REASON reason)
    {
        LevelPlayData.LevelFailReason = reason;
        this.isStageGameOver = true;
        this.isWaitingRevival = true;
        this.SetUpdateEnabled(false);
        this.SetControlEnabled(false);
        TimerManager.SetTimeScaleWeight(1.0f);
        LevelUIManager.Instance.SendMessage("OnHeroAllDead");

        var monsterAIList = LevelRoundData.Instance.GetMobAIList();
        for (int i = monsterAIList.Count, index = 0; index < i; ++index)
        {
            AI monsterAI = monsterAIList[index];
            if (monsterAI != null)
            {
                AIComponent aiComponent = monsterAI.CustomAIComponent;
                if (aiComponent != null)
                {
                    aiComponent.PhraseEnd();
                }
                monsterAI.GotoIdleState();
            }
        }

        if (LevelPlayData.IsRaid() && this.summoners != null)
        {
            summoners.EndSummonSummonerGroup(false, true);
        }
    }

    private float GetStageClearTime()
    {
        // Time limit chosen in priority order: alliance war time, raid maximum, then survival
        // clearParam. 0 means no limit, which StartStage and UpdateRemainTime use to leave the
        // timer alone.
        if (LevelPlayData.IsAllianceAndUseTimer())      // 친구 지원에만 해당
        {
            return Global.constant.AllianceWarTime;
        }
        else if( LevelPlayData.IsRaid() ) // 레이드만
        {
            return LevelPlayData.PlayMaxTimeRaid;
        }
        else if (LevelPlayData.currentStageData != null && LevelPlayData.currentStageData.clearType == STAGE_CLEARTYPE.Survival )
        {
			return LevelPlayData.currentStageData.clearParam;
        }
        return 0.0f;
    }

    /**
     * @brief 스테이지가 클리어 됐을 때 한번 실행..
     */
    private void ClearLevel()
    {
        // Runs once per stage from Update. It stops update and control, ends raid summoner groups,
        // notifies each monster and the active hero, clears UI targets, zooms the camera, sets
        // game over, starts the slow-motion ramp, computes the rank and finally sends OnLevelClear
        // to the UI.
        this.SetUpdateEnabled(false);
        this.SetControlEnabled(false);

        if (LevelPlayData.IsRaid() && this.summoners != null)
        {
            summoners.EndSummonSummonerGroup(false, true);
        }
		
	
        List<AI> monsterAIList = LevelRoundData.Instance.GetMobAIList();

        for (int i = monsterAIList.Count, index = 0; index < i; ++index)
        {
            AI monsterAI = monsterAIList[index];
            if (monsterAI != null)
            {
                monsterAI.OnClearLevel();
            }
        }

        AI activeHeroAI = this.GetActiveHeroAI();
        if (activeHeroAI != null)
        {
            activeHeroAI.OnClearLevel();
        }

        LevelUIManager.Instance.SetMoveTarget(null);
        LevelUIManager.Instance.SetMonsterTarget(TargetObject.NULL);

        PlayerTargetCamera.Instance.ZoomIn();
        isStageGameOver = true;
        LevelUIManager.Instance.HideMobNavigation();
        TimerManager.SetTimeScaleWeight(1.0f);
        StartCoroutine("SetTimeScale");

        this.SetClearRank();
        LevelUIManager.Instance.SendMessage("OnLevelClear");

    }

    private void SetClearRank()
    {
        // Rank comes from how many slots are filled and how many of those heroes live. With 3
        // filled, rank equals the number alive, so 3 alive gives 3 and 1 alive gives 1. With 2
        // filled, both alive gives 3 and otherwise 2. With 1 or 0 filled, rank is 3.
        int activeCount = 0;
        int aliveCount = 0;
        for (int i = 0; i < this.numHeroSlot; ++i)
        {
            if (this.heroSlotAIList[i] == null)
            {
                continue;
            }
            ++activeCount;

            if (this.heroSlotAIList[i].IsDead() == false)
            {
                ++aliveCount;
            }
        }

        int rank = 0;
        if (activeCount == 3)
        {
            rank = aliveCount;
        }
        else if (activeCount == 2)
        {
            rank = (aliveCount == activeCount ? 3 : 2);
        }
        else
        {
            rank = 3;
        }
        LevelPlayData.ResultRank = rank;
    }

    /// <summary>
    /// For each gate number in the round data that has not opened yet, checks whether all its
    /// keepers are dead; if so, it records the gate and starts OpenGate. Recording it first keeps
    /// later frames from starting a second coroutine during the open delay.
    /// </summary>
    protected void UpdateGates()
    {
        if (LevelRoundData.Instance == null)
        {
            return;
        }

        List<int> gateNos = LevelRoundData.Instance.GetGates();
        if (gateNos == null)
        {
            return;
        }

        for (int i = gateNos.Count, nIndex = 0; nIndex < i; nIndex++)
        {
            // i번 게이트의 문을 열었는지 체크
            if (listOpenGate.Contains(gateNos[nIndex]))
            {
                continue;
            }

            // i번 게이트가 열이는지 체크
            if (LevelRoundData.Instance.IsAllGateKeeperDead(gateNos[nIndex]))
            {
                listOpenGate.Add(gateNos[nIndex]);
                StartCoroutine(OpenGate(gateNos[nIndex]));
            }
        }
    }

    /// <summary>
    /// Same flow as UpdateGates for switches, using listOpenSwitch and OpenSwitch.
    /// </summary>
    protected void UpdateSwitchs()
    {
        if (LevelRoundData.Instance == null)
        {
            return;
        }

        List<int> switchNos = LevelRoundData.Instance.GetSwitchs();
        if (switchNos == null)
        {
            return;
        }

        for (int i = switchNos.Count, nIndex = 0; nIndex < i; nIndex++)
        {
            // i번 스위치를 열었는지 체크
            if (listOpenSwitch.Contains(switchNos[nIndex]))
            {
                continue;
            }

            if (LevelRoundData.Instance.IsAllSwitchKeeperDead(switchNos[nIndex]))
            {
                listOpenSwitch.Add(switchNos[nIndex]);
                StartCoroutine(OpenSwitch(switchNos[nIndex]));
            }
        }
    }
    /// <summary>
    /// Turns on SkipAnimationEventTimeScale, drops the time scale to 0.35 for a 0.3 s wait, then
    /// raises it by 0.05 after each 0.1 s wait; from 0.35 that is about 13 steps. The final
    /// assignment snaps the scale to exactly 1.0 in case the additions land just below it.
    /// </summary>
    private IEnumerator SetTimeScale()
    {
        TimerManager.SkipAnimationEventTimeScale(true);

        TimerManager.SetTimeScale(0.35f, false, false);
        yield return new WaitForSeconds(0.3f);

        WaitForSeconds w = new WaitForSeconds(0.1f);
        while (TimerManager.GetTimeScale() < 1.0f)
        {
            TimerManager.IncreaseTimeScale(0.05f);
            yield return w;
        }
        TimerManager.SetTimeScale(1.0f, false, false);
    }

    /// <summary>
    /// Sends OpenDoor to the exit door; a level without an exit door (EndPoint null) does nothing.
    /// </summary>
    protected IEnumerator OpenDoor()
    {
        GameObject door = EndPoint;
        if (null == door)
        {
            yield break;
        }

        door.SendMessage("OpenDoor");
    }

    /// <summary>
    /// Waits Global.constant.OpenGateDelay milliseconds before sending OpenGate: 500 gives 0.5 s,
    /// and 0 or less skips the wait. A missing gate ends the routine.
    /// </summary>
    protected IEnumerator OpenGate(int gateNo)
    {
        GameObject gate = this.GetGate(gateNo);
        if (null == gate)
        {
            yield break;
        }

        int delay = Global.constant.OpenGateDelay;
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay / 1000.0f);
        }

        gate.SendMessage("OpenGate");
    }

    /// <summary>
    /// Switches reuse the gate delay constant.
    /// </summary>
    protected IEnumerator OpenSwitch(int switchNo)
    {
        GameObject switch_ = this.GetSwitch(switchNo);
        if (null == switch_)
        {
            yield break;
        }

        int delay = Global.constant.OpenGateDelay;
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay / 1000.0f);
        }

        switch_.SendMessage("OpenSwitch");
    }
    
	public void EnableLevel(int level)
	{
		// Clamps the requested level into the parsed range, so asking for 5 with three levels
		// loads level 2. It then disables update and control, detaches the audio listener and,
		// past the first level, saves each slotted hero's state into its LevelHero before
		// LevelLoader loads the scene named for that level. lightController is dropped, and
		// BindLevelObject applies lighting only after it is set again.
		currentLevel = Mathf.Clamp(level, 0, Instance.levelSettingList.Count - 1);
		
		SetUpdateEnabled(false);
		SetControlEnabled(false);
		
		AttachAudioListener(false);
		
		if (currentLevel > 0)
		{
			for (int i = 0; i < this.numHeroSlot; ++i)
			{
				AI ai = this.heroSlotAIList[i];
				if (ai != null)
				{
				    LevelHero hero = LevelPlayData.GetLevelHero(ai.characterId);
					if (hero != null)
					{
						hero.Save(ai);
					}
				}
			}
		}
		
		lightController = null;
		
		LevelLoader.Instance.LoadLevel(StageVariationData.GetLevelName(this.CurrentLevelSetting.level), gameObject);
	}

    public void BindLevelObject()
    {
        // Reading StartPoint and EndPoint only fills their caches. The gate and switch tables and
        // the opened lists are rebuilt for the current level's numbers, so this must run before
        // Update reaches UpdateGates. The level's light index is applied when a controller is
        // present, then DisableLights scans the scene.
        GameObject obj = this.StartPoint;
        // 각 door에 SetAsEntrance() 함수가 정의되어 있어야함
        obj = this.EndPoint;

        this.dicGates = GetGates(LevelRoundData.Instance.GetGates());
        this.dicSwitch = GetSwitchs(LevelRoundData.Instance.GetSwitchs());
        this.listOpenGate = new List<int>();
        this.listOpenSwitch = new List<int>();

        if (this.lightController != null)
        {
            if (this.CurrentLevelSetting != null)
            {
                this.lightController.Apply(this.CurrentLevelSetting.lightIndex);
            }

        }

        this.DisableLights();
    }

    /**
    * 씬을 walk 해보고, 판정된 position이 y 값이 기존보다 낮으면 기존의 y 값으로 set해줌
    */
    public Vector3 ModifyPosByGroundPosition(Vector3 sour)
    {
        // Only raises: a point below the sampled ground is lifted to it, and one above keeps its
        // height. With ground at 0.2, (3, -1, 4) becomes (3, 0.2, 4) and (3, 2, 4) is unchanged.
        Vector3 position = Instance.GetGroundPosition(sour);
        if (sour.y < position.y)
        {
            sour.y = position.y;
        }
        return sour;
    }

    /// <summary>
    /// Samples the ground once per level by casting a ray straight down from height 100 above the
    /// given x and z, on a fixed layer mask, then snapping to the nearest navmesh point within 1.0.
    /// That height is cached in terrainY and returned for every later position, whatever its x and
    /// z. If the ray hits nothing, the input is returned unchanged and the next call tries again.
    /// </summary>
    public Vector3 GetGroundPosition(Vector3 sour)
    {
        Vector3 position = sour;
        if (this.terrainY == -100.0f)
        {
            position.y = 100.0f;
            RaycastHit rayHit;
            if (Physics.Raycast(position, Vector3.down, out rayHit, float.PositiveInfinity, 512))
            {
                this.terrainY = rayHit.point.y;
                // Navigation Mesh로 체크
                NavMeshHit hit;
                if (NavMesh.SamplePosition(rayHit.point, out hit, 1.0f, 1))
                {
                    this.terrainY = hit.position.y;
                }
            }
        }
        if (this.terrainY == -100.0f)
        {
            return sour;
        }

        position.y = this.terrainY;
        return position;
    }

    /**
     * @brief 출입구의 위치를 가져온다.
     * @Note StartPoint 옆에 있는 doorObj가 Door인지 검사해야한다.
     */
    public virtual Vector3 GetStartPointPosition()
    {
        // Point 1.5 units ahead of the start point along its own forward axis: the local offset
        // (0, 0, 1.5) is rotated by the start point's rotation, so a start point at (10, 0, 5)
        // turned 90 degrees about y gives (11.5, 0, 5). Without a start point, the unrotated
        // offset (0, 0, 1.5) is returned.
        Vector3 pos = new Vector3(0.0f, 0.0f, 1.5f);

        GameObject startPoint = this.StartPoint;
        if (null == startPoint)
        {
            return pos;
        }

        pos = startPoint.transform.rotation * pos;
        return startPoint.transform.position + pos;
    }

    /**
     * @brief 맵에서 End 포인트 지점을 찾는다. 없으면 보스 리젠 포인트를 사용한다.
     */
    public GameObject GetMovePoint()
    {
        // Uses the exit door first; only Normal, non-raid stages fall back to the master boss
        // regen point.
        GameObject movePoint = this.EndPoint;
        if (movePoint == null && LevelPlayData.GameMode == GAMEMODE.Normal && LevelPlayData.StageType != STAGE_TYPE.Raid)
        {
            movePoint = LevelRoundData.Instance.MasterBossRegenPoint;
        }
        return movePoint;
    }

    /**
     * @brief 문 번호가 있다면 쪽문 객체를 반환해준다.
     */
    public Dictionary<int, GameObject> GetGates(List<int> gateNos)
    {
        // Gates missing from the scene are left out of the table. A number listed twice would make
        // Dictionary.Add throw, so the numbers must be unique.
        Dictionary<int, GameObject> dicRet = new Dictionary<int, GameObject>();
        if (gateNos != null)
        {
            for (int i = gateNos.Count, index = 0; index < i; index++)
            {
                GameObject gate = GameObject.Find("Gate" + gateNos[index]);
                if (gate != null)
                {
                    dicRet.Add(gateNos[index], gate);
                }
            }
        }
        return dicRet;
    }

    /**
     * @brief 문 번호가 있다면 쪽문 객체를 반환해준다.
     */
    public GameObject GetGate(int gateNo, bool bUpdate = false)
    {
		// Needs dicGates from BindLevelObject; an unknown number falls back to a scene search by
		// name.
		if( dicGates.ContainsKey( gateNo ) )
		{
			return dicGates[gateNo];
		}   
		
        return GameObject.Find("Gate" + gateNo);
    }

    /**
     * @brief 리스트에 있는 번호로 스위치를 찾아서 딕셔너리 만드는 메쏘드
     * @PARAM : (리스트)스위치 번호
     * @RETURN : 딕셔너리(스위치 번호)
     */
    public Dictionary<int, GameObject> GetSwitchs(List<int> switchNos)
    {
        Dictionary<int, GameObject> dicRet = new Dictionary<int, GameObject>();
        if (switchNos != null)
        {
            for (int i = switchNos.Count, nIndex = 0; nIndex < i; nIndex++)
            {
                GameObject switchObject = GameObject.Find("Switch" + switchNos[nIndex]);
                if (switchObject != null)
                {
                    dicRet.Add(switchNos[nIndex], switchObject);
                }
            }
        }
        return dicRet;
    }

    /**
     * @brief 스위치번호를 넣으면 객체 반환
     */
    public GameObject GetSwitch(int switchNo, bool bUpdate = false)
    {
        // Switch counterpart of GetGate; needs dicSwitch from BindLevelObject.
        if (dicSwitch.ContainsKey(switchNo))
        {
            return dicSwitch[switchNo];
        }

        return GameObject.Find("Switch" + switchNo);
    }

    /// <summary>
    /// Creates the camera when a level starts loading; CreateCamera returns early once one exists,
    /// so the call in OnLoadLevelComplete then does nothing.
    /// </summary>
    protected virtual void OnLoadLevelStart()
    {
        CreateCamera();
    }

    /// <summary>
    /// Keeps a single PlayerTargetCamera. A scene with a PlayerTargetCameraSetting gets the camera
    /// component added to that object, placed at the start point position and initialised with the
    /// level's far clip. Otherwise the CameraZoom prefab is instantiated under UnitGroup, shifted
    /// by the start point position, and CAMERA_ATTACHED is dispatched.
    /// </summary>
    protected virtual void CreateCamera()
    {
        if (null != PlayerTargetCamera.Instance)
        {
            return;
        }

        PlayerTargetCameraSetting prefab = FindObjectOfType(typeof(PlayerTargetCameraSetting)) as PlayerTargetCameraSetting;
        if (prefab != null)
        {
            var cam = prefab.gameObject.AddComponent<PlayerTargetCamera>();
            cam.gameObject.transform.position = this.GetStartPointPosition();

            cam.Init( prefab, this.CurrentLevelSetting.farClip );
        }
        else
        {
            string path = "etc/CameraZoom.prefab";
            GameObject asset = AssetBundleLoader.Load<GameObject>(path);
            if (asset == null)
            {
                Debug.LogError("[E] CreateCamera : prefab doesn't exist (" + path + ")", LogFilter.SYSTEM);
            }

            GameObject cameraObject = Instantiate(asset) as GameObject;
            cameraObject.transform.parent = this.UnitGroup.transform;
            cameraObject.transform.position = cameraObject.transform.position + this.GetStartPointPosition();

            Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.CAMERA_ATTACHED, null, null));
        }
    }

    /**
     * @brief Level이 시작될 때 에디트 타임의 Level Script에서 Disable 설정된 Trigger Object는 안 만들어지게 해준다.
     */
    public bool IsTriggerColliderDisable(string triggerName)
    {
        // True only when the level script lists that trigger name; a missing list disables
        // nothing.
        List<string> disableColliderList = this.CurrentLevelSetting.disableColliderList;
        if (disableColliderList == null)
        {
            return false;
        }

        if (disableColliderList.Contains(triggerName))
        {
            return true;
        }
        return false;
    }

    public bool IsObjectVisible(string objectName)
    {
        // Inverse rule for objects: visible unless listed, and all visible when the list is
        // missing.
        List<string> disableObjectList = this.CurrentLevelSetting.disableObjectList;
        if (disableObjectList == null)
        {
            return true;
        }

        if (disableObjectList.Contains(objectName))
        {
            return false;
        }
        return true;
    }

    public void SetCameraTargetActiveHero()
    {
        // Points the scene's PlayerTargetCamera at the slot-0 hero object and calls
        // FixTargetPosition; a scene without that camera is not handled here.
        PlayerTargetCamera ptCam = FindObjectOfType(typeof(PlayerTargetCamera)) as PlayerTargetCamera;

        ptCam.TargetObject = this.GetActiveHeroObject();
        ptCam.FixTargetPosition();
    }

    protected virtual void OnLoadSceneComplete()
    {
    }

    /// <summary>
    /// Finishes a level load in this order: camera, audio listener on the hero, entrance door,
    /// single-player cache and camera target, level setting, updates on, per-level door and monster
    /// flags reset, fade-in, AI notifications, then carried-over buffs in stage mode. Any exception
    /// is logged and swallowed, so steps after the failing one are skipped for that level.
    /// </summary>
    protected virtual void OnLoadLevelComplete()
    {
        this.CreateCamera();

        try
        {
			AttachAudioListener(true);

            GameObject startPoint = StartPoint;
            if (null != startPoint)
            {
                startPoint.SendMessage("SetAsEntrance", SendMessageOptions.DontRequireReceiver);
            }

            if (!LevelPlayData.IsMulti())
            {
                LevelRoundData.Instance.CreateCache();

                this.SetCameraTargetActiveHero();
            }

            if (this.CurrentLevelSetting != null)
                this.CurrentLevelSetting.Apply();

            this.SetUpdateEnabled(true);

            this.isOpenDoor = false;
            this.isAllMonserDead = false;
			
			BattleLogManager.Status();

            // Normal mode fades in at once and other single-player modes after 2 s through Invoke
            // by name; multiplayer modes do not fade in from here.
            if (LevelPlayData.GameMode == GAMEMODE.Normal)
            {
                FadeIn();
            }
            else if (!LevelPlayData.IsMulti())
            {
                Invoke("FadeIn", 2.0f);
            }

            AI[] aiList = FindObjectsOfType<AI>();
            if (aiList != null)
            {
                foreach (AI ai in aiList)
                {
                    ai.OnLoadLevelComplete();
                }
            }

            if (LevelPlayData.IsStageGameMode())
            {
                AI ai = GetActiveHeroAI();
                if (ai != null)
                {
                    StartCoroutine(LoadPrevLevelInfo(ai));
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.ToString(), LogFilter.SYSTEM);
        }
    }

    /// <summary>
    /// Waits one frame, then adds the buffs carried over by NextLevel to the hero and releases
    /// them, and empties the shared list whether or not the hero was still there. Duration effects
    /// saved by NextLevel are reloaded when the hero has an animation controller.
    /// </summary>
    private IEnumerator LoadPrevLevelInfo(AI ai)
    {
        if (LevelPlayData.buffList != null && LevelPlayData.buffList.Count > 0)
        {
            yield return 0;
            if (ai != null && ai.buffManager != null)
            {
                ai.buffManager.AddBuff(LevelPlayData.buffList, false, true);

                for (int i = 0; i < LevelPlayData.buffList.Count; ++i)
                {
                    LevelPlayData.buffList[i].Dealloc();
                }
            }
            LevelPlayData.buffList.Clear();
        }

        if (ai != null && ai.aniCtrl != null)
        {
            ai.aniCtrl.LoadDurationEffectList();
        }
    }

    /// <summary>
    /// The scripted intro (start camera, start label, tag heroes) applies to every mode except
    /// Chaotic and PVP.
    /// </summary>
    public bool IsNewStartProduction()
    {
        return LevelPlayData.GameMode != GAMEMODE.Chaotic && LevelPlayData.GameMode != GAMEMODE.PVP;
    }

    /// <summary>
    /// Starts music, then starts the level: stage modes begin mob regeneration, while Chaotic
    /// advances the round, preloads mobs and plays the master boss appearance. When a master boss
    /// exists, the start panel is left to that event's callback; otherwise level 0 shows it here.
    /// In intro modes, level 0 also freezes control, plays the start camera, shows the tag heroes
    /// and their start animation and hides the main HUD, while later levels show the mob
    /// navigation.
    /// </summary>
    public virtual void FadeIn()
    {
        PlayBGM();

        bool bAfterBossAppearance = false;

        // 몬스터 Regen을 시작시킴
        if (LevelPlayData.IsStageGameMode())
        {
            LevelRoundData.Instance.StartMobRegen();
        }
        // 보스 등장 이벤트를 켜준다.
        else if (LevelPlayData.GameMode == GAMEMODE.Chaotic)
        {
            LevelRoundData.Instance.IncereaseRound();
            LevelRoundData.Instance.SetPreloadMob();
            if (PlayBossAppearanceEvent() == true)
            {
                bAfterBossAppearance = true;
            }
        }

        // 안전에서 occured 되는 화면.
        if (LevelRoundData.Instance.currentLevel == 0 && !bAfterBossAppearance)
        {
            this.StartCoroutineShowStartPanel();
        }

        SceneLoading.OnLoadLevelComplete();
        LevelUIManager.Instance.FadeIn();
        if (IsNewStartProduction())
        {
            if (LevelRoundData.Instance.currentLevel == 0)
            {
                SetControlEnabled(false);
                PlayerTargetCamera.Instance.StartAnimation("StartCamera");
                ShowUnActiveHero();
                StartAnimation();
                LevelUIManager.Instance.SetActiveMaindHUD(false);
            }
            else
            {
                LevelUIManager.Instance.ShowMobNavigation();
            }
        }
    }

    protected void StartAnimation()
    {
        // Runs only when the scene defines a start animation name. Each slotted hero plays its own
        // "succ_start" clip when it has one, otherwise the scene's clip, held until it ends and
        // followed by "wait".
        if (!string.IsNullOrEmpty(SceneLevel.Instance.startAniName))
        {
            for (int i = 0; i < this.numHeroSlot; ++i)
            {
                AI ai = this.heroSlotAIList[i];
                if (ai != null)
                {
                    if (ai.aniCtrl.IsExist("succ_start"))
                    {
                        ai.aniCtrl.PlayWithCheckLoop("succ_start", false, false, false, true);
                    }
                    else
                    {
                        ai.aniCtrl.PlayWithCheckLoop(SceneLevel.Instance.startAniName, false, false, false, false);
                    }
                    ai.aniCtrl.KeepCurrentAnimationUntilEnd();
                    ai.aniCtrl.PlayQueued("wait");
                }
            }
        }
    }

    /// <summary>
    /// Formation offsets from the leader: slot 1 is one unit left and slot 2 one unit right, both
    /// 1.5 units back; any other slot sits on the leader.
    /// </summary>
    private Vector3 GetStartPositionOffset(int heroIdx)
    {
        if (heroIdx == 1)
            return new Vector3(-1.0f, 0.0f, -1.5f);
        if (heroIdx == 2)
            return new Vector3(1.0f, 0.0f, -1.5f);
        return Vector3.zero;
    }

    /// <summary>
    /// Shows the tag heroes for the intro and moves each from its current position by its slot
    /// offset, turned by the hero's own local rotation; a tag hero in slot 1 with no rotation moves
    /// by (-1, 0, -1.5).
    /// </summary>
    protected void ShowUnActiveHero()
    {
        for (int i = 1; i < this.numHeroSlot; ++i)
        {
            AI ai = this.heroSlotAIList[i];
            if (ai != null)
            {
                Vector3 offset = this.GetStartPositionOffset(i);
                offset = ai.GetRootGameObjectTransform().localRotation * offset;
                ai.GetRootGameObject().SetActive(true);
                ai.GetRootGameObjectTransform().position += offset;
            }
        }
    }

    /// <summary>
    /// Ends the intro by hiding the tag heroes behind a dust effect; in raids the summoner groups
    /// are ended too.
    /// </summary>
    protected void HideUnActiveHero()
    {
        for (int i = 1; i < this.numHeroSlot; ++i)
        {
            AI ai = this.heroSlotAIList[i];
            if (ai != null)
            {
                LevelUIManager.Instance.ShowDustEffect(ai.GetRootGameObjectTransform().position);
                ai.SetInActiveForPlay();
            }
        }

        if (LevelPlayData.IsRaid() && this.summoners != null)
        {
            summoners.EndSummonSummonerGroup(false, true);
        }
    }

    public void StartCoroutineShowStartPanel()
    {
        this.StartCoroutine("ShowStartPanel");
    }

    /// <summary>
    /// Waits on the long intro panel in intro modes or the short Chaotic one. Both routines are
    /// started by name, so their names must stay as they are.
    /// </summary>
    IEnumerator ShowStartPanel()
    {
        if (this.IsNewStartProduction())
        {
            yield return this.StartCoroutine("DefaultShowStartPanel");
        }
        else
        {
            yield return this.StartCoroutine("ChaoticShowStartPanel");
        }
    }

    /// <summary>
    /// Hands the game to the player: enables control and updates, restores the stage time weight
    /// and, with auto play on, dispatches AUTOPLAY_TOGGLED again.
    /// </summary>
    protected void OnControl()
    {
        LevelManager.Instance.SetControlEnabled(true);
        LevelManager.Instance.SetUpdateEnabled(true);

        this.ApplyStageTimeScaleWeight();

        if (LevelPlayData.AutoPlayOn)
        {
            Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.AUTOPLAY_TOGGLED, null, null));
        }
    }

    /// <summary>
    /// Chaotic start: begins the regen routine, waits 0.1 s, shows the HUD and calls OnControl.
    /// </summary>
    private IEnumerator ChaoticShowStartPanel()
    {
        LevelRoundData.Instance.StartMobRegenRoutine();

        /// 아주 잠깐 딜레이 잡기
        yield return new WaitForSeconds(0.1f);
        LevelUIManager.Instance.SetActiveMaindHUD(true);

        this.OnControl();
    }

    /// <summary>
    /// Returns true whenever a master boss exists. While the event plays the HUD is hidden, and the
    /// event's completion callback disables control and shows the start panel, whose routine later
    /// enables control through OnControl.
    /// </summary>
    private bool PlayBossAppearanceEvent()
    {
        AI masterBossAI = LevelRoundData.Instance.GetMasterBossAI();
        if (masterBossAI == null)
        {
            return false;
        }

        BossAppearanceEvent bossAppearanceEvent = LevelUIManager.Instance.BossAppearanceEvent;
        if (bossAppearanceEvent != null)
        {
            LevelUIManager.Instance.SetActiveMaindHUD(false);
            bossAppearanceEvent.CheckToPlay(masterBossAI, false,
                delegate {
                    LevelManager.Instance.SetControlEnabled(false);
                    this.StartCoroutineShowStartPanel();
                }
            );
        }

        return true;
    }

    /// <summary>
    /// Intro timeline: a 1.1 s pause, the 3.5 s start label, tag heroes hidden, then the
    /// hidden-stage notice and the intrusion notice, each with its own duration, when they apply.
    /// After the intrusion notice an ally is summoned and, after 0.5 s, says its localized line for
    /// 3.5 s if the key exists. Last, when ShowDialog returns true, control and updates stay off
    /// until the dialog calls OnControl; otherwise OnControl runs at once.
    /// </summary>
    protected IEnumerator DefaultShowStartPanel()
    {
        yield return new WaitForSeconds(1.1f);

        LevelUIManager.Instance.StartAniLabel(3.5f);
        yield return new WaitForSeconds(3.5f);

        this.HideUnActiveHero();

        if (Global.me.hiddenStage.IsFind == true)
        {
            float duration = HiddenStageFindUI.Duration;

            HiddenStageFindUI.Show();
            yield return new WaitForSeconds(duration);
        }

        if (Global.me.intrusionInfo.HasAlly() == true || Global.me.intrusionInfo.HasEnemy() == true)
        {
            float duration = IntrusionUI.Duration;

            IntrusionUI.Show();
            yield return new WaitForSeconds(duration);

            if (instance.SummonIntrusionAlly() == true)
            {
                yield return new WaitForSeconds(0.5f);

                if (Global.me.intrusionInfo.ally.speechTextId > 0)
                {
                    string speechKey = "intrusion_speech_" + Global.me.intrusionInfo.ally.speechTextId;
                    if (Localization.Exists(speechKey) == true)
                    {
                        var speechString = Localization.Get(speechKey);
                        BubbleTextManager.Instance.ShowBubbleText(instance.GetIntrusionAllyAI(), speechString, 3.5f);
                        yield return new WaitForSeconds(1.0f);
                    }
                }
            }
        }

        if (LevelUIManager.Instance.ShowDialog(this.OnControl) == false)
        {
            this.OnControl();
        }
        else
        {
            LevelManager.Instance.SetControlEnabled(false);
            LevelManager.Instance.SetUpdateEnabled(false);
        }
    }

    /**
     * 디자이너들이 배치한 불 안키게하기 
     */
    public void DisableLights()
    {
        // Scans every GameObject in the scene, once per BindLevelObject. Non-directional lights
        // are destroyed, and directional lights whose culling mask is everything (-1) get a fixed
        // narrower mask. Other objects lose their Animator, stop casting shadows, stop receiving
        // them unless dynamic shadows are on, and are collected when they carry a
        // PenetrationObject. Objects named "Effect" are destroyed below high quality and have
        // their shadows disabled at high quality.
        GameObject[] objects = (GameObject[])FindObjectsOfType(typeof(GameObject));
        int count = objects.Length;

        this.penetrationObjectList.Clear();

        for (int i = 0; i < count; ++i)
        {
            GameObject obj = objects[i];

            Light light = obj.GetComponent<Light>();
            if (light != null)
            {
                // 실외에 있는 Directional Light는 모두 불을 켜준다.
                if (light.type == LightType.Directional)
                {
                    if (light.cullingMask == -1)
                    {
                        int lightCullingMask = 0x7EFFFFFF;

                        light.cullingMask = lightCullingMask;
                    }
                }
                else
                {
                    Destroy(obj);
                }
            }
            else
            {
                /**
                 * @brief 성능을 위해 Animator가 붙여진 객체를 자동으로 제거해주는 것.
                 */
                Animator animator = obj.GetComponent<Animator>();
                if (null != animator)
                {
                    Destroy(animator);
                }

                Renderer renderer = obj.GetComponent<Renderer>();
                if (null != renderer)
                {
                    renderer.castShadows = false;

                    // 동적 그림자 사용시 배경의 renderer.receiveShadows 를 강제로 꺼줍니다.
                    if (ConfigUI.UseDynamicShadow == false)
                    {
                        renderer.receiveShadows = false;
                    }
                }

                PenetrationObject po = obj.GetComponent<PenetrationObject>();
                if (null != po)
                {
                    this.penetrationObjectList.Add(po);
                }
            }

            // Effect 객체중 High 에서만 보이는 Effect는 삭제하도록한다.
            if (obj.name.Equals("Effect"))
            {
                if (ConfigUI.IsHighQuality == false)
                {
                    Destroy(obj);
                }
                // HIGH
                else
                {
                    CommonUtil.DisableAllShadows(obj);
                }
            }
        }

        this.penetrationObjectExist = (this.penetrationObjectList.Count > 0);
    }

    /** @brief idx로 offet 조정.
     */
    protected void SummonTo(AI ai, int idx, Vector2 relativePos, float navHitMaxDistance = 0.0f)
    {
        // Places ai on the navmesh relative to the active hero, which must exist, and copies the
        // hero's facing. Index 1 mirrors the x offset, so (-1, -1.5) becomes (1, -1.5). The nav
        // agent is warped before the transform position and rotation are written.
        if (idx == 1)
        {
            relativePos.x *= -1.0f;
        }

        Transform norTrans = this.GetActiveHeroAI().GetRootGameObjectTransform();
        Vector3 pos = Vector3.zero;
        CommonUtil.GetValidNavPosition(ref pos, norTrans, relativePos, navHitMaxDistance);
        ai.navAgent.Warp(pos);
        ai.GetRootGameObject().transform.position = pos;
        ai.GetRootGameObject().transform.rotation = norTrans.rotation;
    }

    /// <summary>
    /// Summons the intrusion ally only when no fade runs, an ally is set and the controlled hero is
    /// alive. The ally is activated, placed at the slot-1 formation offset (-1, -1.5) without
    /// mirroring and with a 0.01 nav search distance, and reset. Every other case, including a
    /// missing root object, returns false.
    /// </summary>
    public bool SummonIntrusionAlly()
    {
        if (LevelUIManager.IsFading())
        {
            return false;
        }
        if (this.intrusionAllyAI == null)
        {
            return false;
        }
        if (null == this.GetActiveHeroAI())
        {
            return false;
        }
        if (this.GetActiveHeroAI().IsDead())
        {
            return false;
        }

        GameObject rootObject = this.intrusionAllyAI.GetRootGameObject();
        if (rootObject != null)
        {
            rootObject.SetActive(true);
            Vector3 offset = this.GetStartPositionOffset(1);
            Vector2 offsetPos = new Vector2(offset.x, offset.z);
            this.SummonTo(this.intrusionAllyAI, 0, offsetPos, 0.01f);

            LevelUIManager.Instance.ShowDustEffect(rootObject.transform.position);

            this.intrusionAllyAI.Reset();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Hides the intrusion ally behind a dust effect and forgets it, so SummonIntrusionAlly returns
    /// false until SetIntrusionAlly is called again.
    /// </summary>
    public void SummonEndIntrusionAlly()
    {
        if (null != this.intrusionAllyAI)
        {
            GameObject rootObject = this.intrusionAllyAI.GetRootGameObject();
            if (rootObject != null)
            {
                LevelUIManager.Instance.ShowDustEffect(rootObject.transform.position);
            }

            this.intrusionAllyAI.SetInActiveForPlay();
            this.intrusionAllyAI = null;
        }
    }

    public AI GetIntrusionAllyAI()
    {
        return this.intrusionAllyAI;
    }

    /// <summary>
    /// Zero-damage knockback burst around ai, or around the active hero or active enemy when ai is
    /// null. It hits each targetable opponent within TagExplosionRange, compared by squared
    /// distance, so a range of 3 reaches any AI up to 9 squared units away. In PvP the opponents
    /// are the other side's slots; otherwise they are the monster list, which may be null.
    /// </summary>
    public void TagExplosion(AI ai, bool isEnemy = false)
    {
        if (ai == null)
        {
            ai = isEnemy ? GetActiveEnemyAI() : GetActiveHeroAI();
        }
        List<AI> monsterAIList;
        if (LevelPlayData.IsPvP())
        {
            monsterAIList = isEnemy ? this.GetHeroSlotAIList() : this.GetEnemySlotAIList();            
        }
        else
        {
            monsterAIList = this.GetMonsterAIList();
        }

        float range = Global.constant.TagExplosionRange;
        float force = Global.constant.TagExplosionForce;

        HitData ud = new HitData();
        ud.damageMul = 0.0f;
        ud.hitType = HITTYPE.KnockBack;
        ud.hitSound = null;
        ud.isCritical = false;
        ud.projectile = false;
        ud.skillIndex = 0;
        ud.force = force;
        ud.multiTargetType = MULTITARGET_TYPE.Player;
        ud.radius = range;
        ud.ai = ai;
        ud.guardDmgPoint = 1000;
        TargetObject targetObject = new TargetObject();
        targetObject.Init(ai);

        Vector3 pos = ai.GetPosition();
        if (monsterAIList != null)
        {
            for (int i = monsterAIList.Count, nIndex = 0; nIndex < i; ++nIndex)
            {
                AI monsterAI = monsterAIList[nIndex];
                if (monsterAI != null && monsterAI.CanBeTarget())
                {
                    if ((pos - monsterAI.GetPosition()).sqrMagnitude <= (range * range))
                    {
                        monsterAI.GotoHitState(targetObject, ud);
                    }
                }
            }
        }

        LevelUIManager.Instance.ShowDustEffect(ai.GetPosition());
    }

    /// <summary>
    /// Halts each slotted hero whose root object is active, along with its summons, then stops the
    /// summoners' movement.
    /// </summary>
    public void StopAllHeroes()
    {
        for (int i = 0; i < numHeroSlot; ++i)
        {
            AI heroAI = this.heroSlotAIList[i];
            if (heroAI == null || heroAI.GetRootGameObject().activeSelf == false)
            {
                continue;
            }

            heroAI.StopNavMeshAgent();
            heroAI.PlayDefaultAni(true);
            heroAI.CommandToSummonAI(SkillSummon.Cmd.StopMove);
        }
        this.summoners.StopMove();
    }

    /// <summary>
    /// Undoes GameFail. The listener is detached first and attached again last, and the game-over
    /// and revival flags drop. Transformations stop, slot 0 is revived with true, and tag heroes
    /// are revived with false while their tag buttons (index slot minus one) get HP and cooldown
    /// reset. Then skill cooldowns, skill icons, the result and time recording are restored and
    /// music restarts.
    /// </summary>
    public void Revival()
    {
        LevelManager.Instance.AttachAudioListener(false);

        this.ApplyStageTimeScaleWeight();

        this.isStageGameOver = false;
        this.isWaitingRevival = false;

        for (int i = 0; i < this.numHeroSlot; i++)
        {
            AI targetAI = this.heroSlotAIList[i];
            if (targetAI == null)
                continue;
			
			TransformationBehaviour.Stop(ref targetAI);
			
            if (i == 0)
            {
   				targetAI.SetRevival(true);
            }
            else
            {
				targetAI.SetRevival(false);
                LevelUIManager.Instance.tagButtonList[i - 1].SetHP(targetAI.GetHP(), targetAI.status.MaxHp);
                LevelUIManager.Instance.tagButtonList[i - 1].ResetCooltime();
            }
        }
        LevelManager.Instance.Cooltime.ResetCooltime();

        this.GetActiveHeroAI().ChangeSkillIcon();

        LevelPlayData.SetResult(LEVEL_RESULT.None);
        LevelPlayData.ResumeTimeRecording();
        LevelManager.Instance.AttachAudioListener(true);

        this.PlayBGM();
    }

    /** @brief TagPlayer
        - HeroSwitchBehaviour 에서 실제 교체 로직을 수행한다.
    */
    public bool TagPlayer(HERO_SWITCH switchType, int tagSlot, bool isEnemy = false, int summonPoint = 0, AI targetAI = null, AI tagAI = null, float duration = 0.0f)
    {
        // Forwards a switch to HeroSwitchBehaviour.Execute. targetHeroSlot is tagSlot for
        // transformation switches and for a death in the PvP battle world, and 0 otherwise. With
        // no behaviour present, the call reports success without doing anything.
        if (this.heroSwitchBehaviour != null)
        {
            int transformSlot = 0;
            if (HeroSwitchBehaviour.IsTransformationSwitchType(switchType))
            {
                transformSlot = tagSlot;
            }
            else if (switchType == HERO_SWITCH.ByDead && LevelPlayData.IsPVPBattleWorld())  // 실시간 대전모드PVP에서 자기 캐릭터 죽으면 부활.
            {
                // 자기 영웅 0번 슬롯이 죽으면 다음 영웅아이디로 교체되어야 하므로, 죽은 영웅슬롯 아이디 넘겨줍니다.
                transformSlot = tagSlot;
            }

            return this.heroSwitchBehaviour.Execute(switchType: switchType,
                                                    isEnemy: isEnemy,
                                                    targetHeroSlot: transformSlot,
                                                    targetAI: targetAI,
											
                                                    tagSlot: tagSlot,
											
                                                    tagAI: tagAI,
                                                    summonPoint: summonPoint,
                                                    transAni: duration);
        }
        return true;
    }

    public void TagPlayerRemote(HERO_SWITCH switchType, int targetSlot, int tagSlot, int summonPoint, int tagHeroGroupId, AI targetAI)
    {
        // Replays a switch received from the network; does nothing without a HeroSwitchBehaviour.
        if (this.heroSwitchBehaviour != null)
        {
            this.heroSwitchBehaviour.ExecuteRemote(switchType, targetSlot, tagSlot, summonPoint, tagHeroGroupId, targetAI);
        }
    }

    /**
     * @brief 프레임 끝까지 기다린 뒤 SetKeepBuffData
     */
    protected IEnumerator SetBuffDataRoutine(List<HitBuffInfo> buffList, AI ai, bool isHitBuffDealloc)
    {
        yield return new WaitForEndOfFrame();   // 다음 Update 까지 기다림.
        this.SetKeepBuffData(buffList, ai, isHitBuffDealloc);
    }

    /// <summary>
    /// Adds the buffs to ai's buff manager, so ai and its buffManager must exist. With
    /// isHitBuffDealloc, the same entries are released and the list emptied afterwards, so the
    /// caller must not reuse them.
    /// </summary>
    public void SetKeepBuffData(List<HitBuffInfo> buffList, AI ai, bool isHitBuffDealloc = false)
    {
        ai.buffManager.AddBuff(buffList, false, true);
        if (isHitBuffDealloc == true && buffList != null)
        {
            foreach (HitBuffInfo buff in buffList)
            {
                buff.Dealloc();
            }

            buffList.Clear();
        }
    }

    // 소환중인지 여부
    public bool isSummoning( int heroId, bool isEnemy = false)
    {
        // Answers from the first slot holding that exact character ID; false when no slot holds
        // it.
        for (int i = 0; i < numHeroSlot; ++i)
        {
            AI slotAI = GetSlotAI(i, isEnemy);
            if (slotAI != null && slotAI.characterId == heroId)
            {
                return slotAI.IsStriker || slotAI.IsUnion;
            }
        }
        return false;
    }

    /// <summary>
    /// Prefers the live slot AI; a hero not in any slot is answered from LevelPlayData's record.
    /// </summary>
    public bool IsHeroDead(int heroGroupId)
    {
        AI ai = this.GetHeroSlotAI(heroGroupId);
        if (ai != null)
        {
            return ai.IsDead();
        }
        return LevelPlayData.IsHeroDead(heroGroupId);
    }
	
	public AI GetHeroSlotAI(int heroGroupId)
    {
        // Matches by the hero group ID computed from each slot's characterId, unlike
        // GetHeroAIWithHeroId, which needs the exact character ID.
        for (int i = 0; i < this.numHeroSlot; ++i)
        {
            AI ai = this.heroSlotAIList[i];
            if (ai != null && HeroData.ComputeHeroGroupId(ai.characterId) == heroGroupId)
            {
                return ai;
            }
        }
        return null;
    }

    public AI GetEnemySlotAI(int heroGroupId)
    {
        // Stops at the first index enemySlotAIList does not hold, so a list shorter than
        // numHeroSlot is searched only as far as it goes.
        for (int i = 0; i < this.numHeroSlot; ++i)
        {
            if (!this.enemySlotAIList.Valid(i))
            {
                return null;
            }
            AI ai = this.enemySlotAIList[i];
            if (ai != null && HeroData.ComputeHeroGroupId(ai.characterId) == heroGroupId)
            {
                return ai;
            }
        }
        return null;
    }

    /// <summary>
    /// Overridable lookup; the base versions search only the slot lists.
    /// </summary>
    public AI GetAllAI(int heroGroupId, bool isEnemy)
    {
        if (isEnemy)
        {
            return GetEnemyAllAI(heroGroupId);
        }
        return GetHeroAllAI(heroGroupId);
    }

    public virtual AI GetHeroAllAI(int heroGroupId)
    {
        return GetHeroSlotAI(heroGroupId);
    }

    public virtual AI GetEnemyAllAI(int heroGroupId)
    {
        return GetEnemySlotAI(heroGroupId);
    }

    // heroId가 가리키는 영웅의 AI구하기.
    public AI GetHeroAIWithHeroId(int heroId)
    {
        for (int i = 0; i < this.numHeroSlot; ++i)
        {
            AI ai = this.heroSlotAIList[i];
            if (ai != null && ai.characterId == heroId)
            {
                return ai;
            }
        }
        return null;
    }

	/// <summary>
	/// Plays the stage's BGM when stage data names one, and unloads unused assets on every call.
	/// </summary>
	public void PlayBGM()
	{
		var stageData = Global.db.GetStageData(LevelPlayData.StageIndex);
		if (stageData != null)
		{
			string BGM = stageData.BGM;
			if (BGM != null)
			{
				Global.audioMgr.PlayBGM(BGM, true);
			}
		}
		
		Resources.UnloadUnusedAssets();
	}

    /**
     * @brief 다음 레벨로 넘어감
     * @brief 몬스터 재생성로직.
     */
    public virtual void NextLevel()
    {
        //기획 추가 사항 클리어를 하더라도 스테이지 단위게임이면 이동을 하지 않음
        if (LevelPlayData.IsStageGameMode() && currentLevel >= levelSettingList.Count - 1)
        {
            // Stage modes already on the last level ignore the request.
            return;
        }

        // Before the fade, stores projectiles, clears obstacle areas and the ground cache, resets
        // the hero's animation while saving its duration effects, and keeps its buffs (minus
        // SummonStatic ones) in LevelPlayData.buffList for LoadPrevLevelInfo. Monster lists,
        // bubbles, hit info and penetration objects are then cleared, the game is unpaused and the
        // fade-out starts; OnFadeOutComplete continues from there.
        LevelPlayData.StoredProjectile();   // 넷웍에 있더라도 로컬에도 저장함
        this.levelObstacleAreaList.Clear();

        this.terrainY = -100.0f;

        AI activeAI = this.GetActiveHeroAI();
        if (activeAI != null)
        {
            // 다음 레벨로 넘어갈 때 에니메이션 리셋을 해준다.
            if (activeAI.aniCtrl != null)
            {
                activeAI.aniCtrl.Reset();

                // Level 이동에 따른 Condition 이펙트 처리
                activeAI.aniCtrl.SaveDurationEffectList();
            }

            // 다음 레벨로 넘어갈때 이어지는 버프
            {
                LevelPlayData.buffList = activeAI.buffManager.GetBuffList(ABILITY.None, true, true);
                if (LevelPlayData.buffList != null)
                {
                    // C 타입 지속 스킬의 소환객 일시 소환 마법진 계속 유지
                    LevelPlayData.buffList.RemoveAll(buff => buff.Type == ABILITY.SummonStatic);
                }
            }
        }

        this.monsterAIList = null;

        BubbleTextManager.Instance.ClearBubbleTextAll();

        //적AI리스트 초기화
        LevelRoundData.Instance.ClearMobAIList();

        LevelUIManager.Instance.CloseSynastryPopup();

        LevelUIManager.Instance.PauseGame(false, true);
        LevelUIManager.Instance.FadeOut();

        SkillHitInfoManager.Instance.RemoveHitInfoAll();

        this.penetrationObjectList.Clear();
        this.penetrationObjectExist = false;
    }

    protected virtual void OnFadeOutComplete()
    {
        // Continues NextLevel or ExitGame after the fade-out. While still playing, stage modes
        // collect the model pool and load currentLevel + 1, and other modes reparse the stage
        // script and restart at StageStartLevel. After game over, the deck state returns to
        // DEFAULT unless heading to ChaoticReady, an available lobby tutorial forces the Lobby
        // scene, play data is reset and the lobby loads.
        if (this.IsStageGameOver() == false)
        {
            if (LevelPlayData.IsStageGameMode())
            {
                // 레벨이동시 ModelPool 에 대해 알려준다.
                Global.modelPool.Collect();
                this.EnableLevel(this.currentLevel + 1);
            }
            else
            {
                this.LoadStage(LevelPlayData.StageIndex);
                this.EnableLevel(LevelPlayData.StageStartLevel);
            }
        }
        else
        {
            if (Global.me.GetDeckState() != Deck.STATE.DEFAULT
            &&  this.nextLobbyScene_ != SCENE.ChaoticReady)
            {
                LevelPlayData.ResetStageIndex();   // 모드 나가면 PlayData의 스테이지 리셋
                Global.me.SetDeckState(Deck.STATE.DEFAULT, false);
            }

            if (Global.Tutorial.IsAble( SCENE.Lobby ) == true)
            {
                this.nextLobbyScene_ = SCENE.Lobby;
            }
            LevelPlayData.Reset(true);

            SceneLoading.LoadLevel("lobby", this.nextLobbyScene_);

            this.ExitGame(SCENE.Lobby, 0.5f);
        }
    }

    private void OnFadeInComplete()
    {
        // Level 0 gets control from the start panel instead, so only later levels enable it when
        // the fade-in ends.
        if (LevelManager.Instance.currentLevel > 0)
            LevelManager.Instance.SetControlEnabled(true);
    }

    /** @brief 전체 몹이 죽었는지 체크합니다.
     */
    public bool IsAllMonsterDead()
    {
        // False while monsterAIList is null, between NextLevel and the next Update read; an empty
        // list counts as all dead. Entries are dereferenced without a null check.
        if (monsterAIList == null)
        {
            return false;
        }

        for (int i = monsterAIList.Count, index = 0; index < i; ++index)
        {
            if (!monsterAIList[index].IsDead())
            {
                return false;
            }
        }
        return true;
    }

    public void GotoDieAllMonster()
    {
        // Kills every living character in monsterAIList; does nothing while the list is null.
        if (monsterAIList == null)
            return;

        for (int i = monsterAIList.Count, index = 0; index < i; ++index)
        {
            AI ai = monsterAIList[index];
            if (ai.IsDead() == false && ai.IsCharacter() == true)
		        ai.GotoDie(null, true, true);
        }
    }
    
	public bool IsFinalLevel()
    {
        // A missing list counts as final; otherwise only the last index is final, e.g. level 2 of
        // three.
        if (levelSettingList == null)
        {
            return true;
        }
        return currentLevel == levelSettingList.Count - 1;
    }

    /**
     * @brief 첫번째 영웅캐릭터 Object를 반환
     */
    public GameObject GetActiveHeroObject()
    {
        // Root object of the slot-0 hero, or null when that slot is empty.
        if (this.heroSlotAIList.Count > 0)
        {
            AI ai = this.heroSlotAIList[0];
            if (ai != null)
            {
                return ai.GetRootGameObject();
            }
        }
        return null;
    }

    public string GetActiveHeroName(bool includeCostumeName)
    {
        // Name from hero data for the controlled hero, optionally with the costume name; empty
        // when there is no hero or no data.
        AI ai = this.GetActiveHeroAI();
        if (ai != null)
        {
            HeroData data = Global.db.GetHeroData(ai.CharacterId);
            if (data != null)
            {
                return includeCostumeName == true ? data.NameWithCostume : data.Name;
            }
        }
        return string.Empty;
    }

    public AI GetActiveHeroAI()
    {
        if (this.heroSlotAIList.Count > 0)
        {
            return this.heroSlotAIList[0];
        }
        return null;
    }

    public AI GetInactiveHeroAI(PartyIndex.TYPE partyIndex)
    {
        // Searches tag slots for the party index; raids then ask the summoners_ field directly.
        for (int i = 1; i < this.numHeroSlot; ++i)
        {
            AI ai = this.heroSlotAIList[i];
            if (ai != null && ai.partyIndex == partyIndex)
            {
                return ai;
            }
        }
        if (LevelPlayData.IsRaid() == true )
        {
            return this.summoners_.GetSummoner(false,partyIndex);
        }
        
        return null;
    }

    public virtual void SetSlot(int slot, AI ai)
    {
        // Accepts only the local player's own non-enemy AI while LevelLoader exists; anything else
        // leaves the slot untouched. Tag slots also clear the hero's target and refresh the tag
        // button at index slot - 1, so list slot 2 updates button 1.
        if (ai == null)
        {
            return;
        }
        if (LevelLoader.Instance == null)
        {
            return;
        }

        if (ai.IsEnemy())
        {
            return;
        }

        if (!ai.isMineSlot)
        {
            return;
        }

        this.heroSlotAIList[slot] = ai;
        this.heroSlotIDList[slot] = ai.characterId;

        if (slot == 0)
        {
            return;
        }

        ai.SetTargetObject(TargetObject.NULL);

        --slot;
        if (LevelUIManager.Instance.tagButtonList[slot])
            LevelUIManager.Instance.tagButtonList[slot].SetHP(ai.GetHP(), ai.status.MaxHp);
    }

    public virtual bool IsFirstSlotAI(AI ai)
    {
        return ai == this.GetSlotAI(0, ai.IsEnemy());
    }

    public virtual AI GetSlotAI(int slot, bool isEnemy = false)
    {
        // Returns null for an index the chosen list does not hold, instead of throwing.
        if (isEnemy)
        {
            if (this.enemySlotAIList.Valid(slot))
                return this.enemySlotAIList[slot];
        }
        else
        {
            if (this.heroSlotAIList.Valid(slot))
                return this.heroSlotAIList[slot];
        }
        return null;
    }

    public int GetHeroSlotAICount()
    {
        return this.heroSlotAIList.Count;
    }

    public virtual AI GetInactiveHeroAI(int slot)
    {
        // Tag index to list index is slot + 1, so tag slot 1 reads list entry 2; an out-of-range
        // slot is logged and returns null.
        int index = slot + 1;
        if (heroSlotAIList.Count > index)
        {
            return heroSlotAIList[index];
        }
        Debug.LogError("GetInactiveHeroAI Failed slot : " + slot, LogFilter.SYSTEM);
        return null;
    }

    public virtual PartyIndex.TYPE GetInactiveHeroPartyIndex(int heroGroupId)
    {
        // Looks through tag slots by group ID, then the raid summoners; with no match it answers
        // Tag1.
        for (int i = 1; i < this.numHeroSlot; ++i)
        {
            AI heroAI = this.heroSlotAIList[i];
            if (heroAI != null && HeroData.ComputeHeroGroupId(heroAI.characterId) == heroGroupId)
            {
                return heroAI.partyIndex;
            }
        }

        // 슬롯 빼고 SummonList 에서 찾는다.
        if (LevelPlayData.IsRaid() == true )
        {
            AI summonAl = this.summoners_.GetAI( false, heroGroupId );
            if(summonAl != null)
                return summonAl.partyIndex;
        }
        return PartyIndex.TYPE.Tag1;
    }

    public virtual int GetInactiveHeroSlot(int heroId)
    {
        // Returns the tag index (list index minus one) of the hero with that exact ID, or -1.
        for (int i = 1; i < this.numHeroSlot; ++i)
        {
            AI ai = this.heroSlotAIList[i];
            if (ai != null && ai.characterId == heroId)
            {
                return i - 1;
            }
        }
        return -1;
    }

    public virtual void SetActiveHeroAI(AI ai)
    {
        this.SetSlot(0, ai);
    }

    public virtual void SetInactiveHeroAI(int slot, AI ai)
    {
        this.SetSlot(slot + 1, ai);
    }

    public virtual GameObject GetActiveEnemyObject()
    {
        return null;
    }

    public virtual AI GetActiveEnemyAI()
    {
        return null;
    }

    public virtual AI GetInactiveEnemyAI(PartyIndex.TYPE partyIndex)
    {
        return null;
    }

    public virtual AI GetInactiveEnemyAI(int slot)
    {
        return null;
    }

    public void SetIntrusionAlly(AI ai)
    {
        this.intrusionAllyAI = ai;
    }

    /**
     * @brief Normal 모드에서의 영웅 AI 리스트
     */
    public virtual List<AI> GetHeroAIList(bool activeHeroOnly = false)
    {
        // Refills the shared tmpAIList. activeHeroOnly gives the slot-0 entry, when the list has
        // one, followed by whatever summoners.GetAIList(false, ..., true) appends; otherwise it
        // gives every slot entry, nulls included.
        this.tmpAIList.Clear();

		if (activeHeroOnly == true)
		{
			if (heroSlotAIList.Valid(0))
			{
				this.tmpAIList.Add(this.heroSlotAIList[0]);
			}        
			this.summoners.GetAIList(false, ref this.tmpAIList, activeHeroOnly);
			return this.tmpAIList;
		}
        this.tmpAIList.AddRange(this.heroSlotAIList);
	    return this.tmpAIList;
    }

    public List<AI> GetMonsterAIList()
    {
        return this.monsterAIList;
    }

    public void GetTargetAIList(AI ai, TARGET_HITTYPE targetHitType, ref List<AI> targetAILIst)
    {
        // Sorts the world into enemies and allies relative to ai: in PvP by slot side, otherwise
        // monsters against the controlled hero and its active summons. The hit type then picks
        // enemies, allies, both, or both without ai itself, and summoned or transformed units of
        // each chosen target are appended. targetAILIst is cleared first and receives copies of
        // the entries, not the shared lists.
        List<AI> enemyList = null;
        List<AI> allyList = null;

        if (LevelPlayData.IsPvP())
        {
            if (ai.IsPvPPlayer() || ai.IsMobPlayerTeam())
            {
                enemyList = this.GetEnemySlotAIList();
                allyList = this.GetHeroSlotAIList();
            }
            else if (ai.IsEnemy() || !ai.IsMobPlayerTeam())
            {
                enemyList = this.GetHeroSlotAIList();
                allyList = this.GetEnemySlotAIList();
            }
        }
        else if (LevelPlayData.GameMode == GAMEMODE.Chaotic)
        {
            if (ai.IsPlayer() || ai.IsMobPlayerTeam())
            {
                enemyList = this.GetMonsterAIList();
                allyList = this.GetHeroAIList(true);
            }
            else
            {
                enemyList = this.GetHeroAIList(true);
                allyList = this.GetMonsterAIList();
            }
        }
        else
        {
            if (ai.IsPlayer() || ai.IsMobPlayerTeam())
            {
                enemyList = this.GetMonsterAIList();
                allyList = this.GetHeroAIList(true);
            }
            else
            {
                enemyList = this.GetHeroAIList(true);
                allyList = this.GetMonsterAIList();
            }
        }

        targetAILIst.Clear();
        switch (targetHitType)
        {
            case TARGET_HITTYPE.Enemy:
                if (enemyList != null)
                    targetAILIst.AddRange(enemyList);
                break;
            case TARGET_HITTYPE.Ally:
                if (allyList != null)
                    targetAILIst.AddRange(allyList);
                break;
            case TARGET_HITTYPE.All:
                if (enemyList != null)
                    targetAILIst.AddRange(enemyList);
                if (allyList != null)
                    targetAILIst.AddRange(allyList);
                break;
            case TARGET_HITTYPE.AllExceptForMe:
                if (enemyList != null)
                    targetAILIst.AddRange(enemyList);
                if (allyList != null)
                {
                    for (int i = allyList.Count, BER_CTR = 0; BER_CTR < i; BER_CTR++)
                    {
                        if (allyList[BER_CTR] != ai)
                        {
                            targetAILIst.Add(allyList[BER_CTR]);
                        }
                    }
                }
                break;
        }

        this.AddTargetSkillSummonMob(ref targetAILIst);
    }

    /// <summary>
    /// First living AI in the list whose root object is the given one; a null list or no match
    /// gives null.
    /// </summary>
    protected AI FindActiveAiWithAIList(ref List<AI> _aiList, GameObject foundRootGameObject)
    {
        if (_aiList == null)
            return null;

        foreach (AI ai in _aiList)
        {
            if (ai == null)
                continue;

			if (!ai.IsDead() && ai.GetRootGameObject() == foundRootGameObject )
			{
				return ai;
			}
        }
        return null;
    }

    public virtual void ExitGame(SCENE nextLobbyScene = SCENE.Lobby, float duration = 0.5f)
    {
        // The scene change waits for Global.me.UpdateRenewData's callback, which acts only while a
        // LevelManager exists. The callback sets game over so the coming fade-out takes the lobby
        // branch of OnFadeOutComplete, resets the time scale, stores the destination (Lobby with
        // PrevStageIndex 0 when IsForceLobby holds) and fades out over duration.
        Global.me.autoStartStage.OnExitGame();

        if (Global.www != null)
        {
            Global.www.ClearCache();
        }

        Global.me.UpdateRenewData(() => {
            if (LevelManager.Instance != null)
            {
                if (this.IsForceLobby() == true)
                {
                    nextLobbyScene = SCENE.Lobby;
                    LevelPlayData.PrevStageIndex = 0;
                }

                this.isStageGameOver = true;
                TimerManager.SetTimeScale(1.0f, false, false);
                this.nextLobbyScene_ = nextLobbyScene;
                LevelUIManager.Instance.FadeOut(duration);
            }
        }
        , IsActiveTimerCallInfo : false);
    }


    /// <summary>
    /// Does nothing when slot 0 is empty.
    /// </summary>
    public void AttachAudioListener(bool bAttach)
    {
        GameObject heroObject = this.GetActiveHeroObject();
        if (null == heroObject)
        {
            return;
        }

        this.AttachAudioListener(bAttach, heroObject);
    }

    public void AttachAudioListener(bool bAttach, GameObject targetObject)
    {
        // The listener is looked up once, first under this object, then under the target.
        // Attaching parents it to the target at zero local offset and rotation; detaching parents
        // it back to this object.
        if (this.levelAudioListener == null)
        {
            this.levelAudioListener = this.GetComponentInChildren<AudioListener>();
            if (this.levelAudioListener == null)
            {
                this.levelAudioListener = targetObject.GetComponentInChildren<AudioListener>();
            }
        }

        if (this.levelAudioListener == null)
        {
            return;
        }

        if (bAttach)
        {
            this.levelAudioListener.transform.parent = targetObject.transform;
            this.levelAudioListener.transform.localPosition = Vector3.zero;
            this.levelAudioListener.transform.localRotation = Quaternion.identity;
        }
        else
        {
            this.levelAudioListener.transform.parent = base.gameObject.transform;
        }
    }

    public virtual bool IsUpdateEnabled()
    {
        return this.updateEnabled;
    }

    public virtual void HumanBomb()
    {
    }

    public bool IsStageGameOver()
    {
		 return isStageGameOver;
    }
    
	public void SetStageGameOver(bool over)
	{
		isStageGameOver = over;
	}

    public static void LevelUpMyHero(MyHeroInfo heroInfo)
    {
        // Needs a hero in slot 0. The controlled hero gets the new level and the level-up effect;
        // otherwise tag slots 0 and 1 are searched, and the matching hero gets the level while its
        // tag button shows the new max HP. Nothing happens when no slot holds that hero ID.
        AI ai = Instance.GetActiveHeroAI();
        if (ai.characterId == heroInfo.HeroId)
        {
			ai.SetLevelUp(heroInfo.Level);
            ai.LevelUpEffect();
        }
        else
        {
	        int maxSlot = 2;
			
            for (int i = 0; i < maxSlot; ++i)
            {
                ai = Instance.GetInactiveHeroAI(i);
                if (null != ai && ai.characterId == heroInfo.HeroId)
                {
					ai.SetLevelUp(heroInfo.Level);
		            LevelUIManager.Instance.LevelUpTag(i, heroInfo.Level, ai.status.MaxHp);
                    break;
                }
            }
        }
    }

    public virtual bool IsTagHero(AI ai)
    {
        if (ai != null)
        {
            return ai.IsPlayer();
        }
        return false;
    }

    public virtual void SetCameraAI(AI ai)
    {
    }

    public virtual List<AI> GetHeroSlotAIList()
    {
        return this.heroSlotAIList;
    }

    public virtual List<AI> GetEnemySlotAIList()
    {
        return this.enemySlotAIList;
    }

    public List<AI> GetHeroSlotAIList(bool enemy)
    {
        return (enemy ? this.GetEnemySlotAIList() : this.GetHeroSlotAIList());
    }

    public void SetUpdateEnabled(bool enabled)
    {
        this.updateEnabled = enabled;
    }

    public bool isControlEnabled()
    {
        return this.controlEnabled;
    }

    public void SetControlEnabled(bool enabled)
    {
        // Game over forces false and logs an error if true was asked. LevelPlayData's time
        // recording is resumed or paused to match the resulting state.
        if (this.isStageGameOver == true)
        {
            if (enabled == true)
            {
                Debug.LogError("[E] SetControlEnabled(), GAME OVER", LogFilter.SYSTEM);
            }
            enabled = false;
        }
        this.controlEnabled = enabled;
        if (enabled == true)
        {
            LevelPlayData.ResumeTimeRecording();
        }
        else
        {
            LevelPlayData.PauseTimeRecording();
        }
    }

    public bool HasSummoner()
    {
        // True when any slotted hero is currently a striker or a union; isUnionEnabled uses this
        // to block another one.
        for (int i = 0; i < this.numHeroSlot; ++i)
        {
            AI ai = this.heroSlotAIList[i];
            if (ai == null)
            {
                continue;
            }
            if (ai.IsStriker == true)
            {
                return true;
            }
            if (ai.IsUnion == true)
            {
                return true;
            }
        }
        return false;
    }

    public bool isUnionEnabled()
    {
        // Union is allowed only when no striker or union is out and the union cooldown is not
        // running.
        if (this.HasSummoner() == true)
        {
            return false;
        }

        if (LevelManager.Instance.Cooltime.IsUnionSkillCooltimeRunning())
        {
            return false;
        }
        
        return true;
    }

    public virtual void AddBossDamage(int damage)
    {
    }

    public virtual int GetTotalBossDamage()
    {
        return 0;
    }

    public virtual void AddScore(AI ai, int score)
    {
    }

    public int GetLowestParty(float limitHP = 1.0f)
    {
        // Returns the tag button index (0 or 1) with the lowest HP strictly below limitHP, or -1.
        // With limit 1.0 and HPs 0.8 and 0.5 it returns 1; with both at 1.0 it returns -1; on a
        // tie the first index is kept.
        int lowestSlot = -1;
        float lowestHP = limitHP;
        
        for (int i = 0; i < 2; ++i)
        {
            float hp = LevelUIManager.Instance.GetTagButtonHP(i);
            if (hp < lowestHP)
            {
                lowestHP = hp;
                lowestSlot = i;
            }
        }
        return lowestSlot;
    }

    public virtual AI GetBossAI()
    {
        return this.bossAI;
    }

    public virtual void SetBossAI(AI _bossAI)
    {
        this.bossAI = _bossAI;
    }

    public void UpdatePanetrationObjects(Vector3 eye, Vector3 lookat)
    {
        // Casts two rays toward lookat, from one unit above and one unit below the eye. A
        // penetration object hit by either ray turns half transparent and otherwise goes back to
        // opaque, and inactive objects are set opaque. Returns at once when the level had none.
        if (!this.penetrationObjectExist)
        {
            return;
        }

        Vector3 start1 = eye;
        start1.y += 1;
        Vector3 viewDir1 = lookat - start1;
        viewDir1 = viewDir1.normalized;

        Vector3 start2 = eye;
        start2.y -= 1;
        Vector3 viewDir2 = lookat - start2;
        viewDir2 = viewDir2.normalized;

        RaycastHit hit;
        {
            int count = this.penetrationObjectList.Count;
            for (int index = 0; index < count; ++index)
            {
                var po = this.penetrationObjectList[index];
                if (po == null || po.collider == null)
                {
                    continue;
                }

                if (!po.IsActive())
                {
                    po.SetAlpha(1.0f);
                    continue;
                }
                if (po.collider.Raycast(new Ray(start2, viewDir2), out hit, Mathf.Infinity))
                {
                    po.SetAlpha(0.5f);
                }
                else if (po.collider.Raycast(new Ray(start1, viewDir1), out hit, Mathf.Infinity))
                {
                    po.SetAlpha(0.5f);
                }
                else
                {
                    po.SetAlpha(1.0f);
                }
            }
        }
    }


    /**
     * @brief FORCE_TO_LOBBY 해당 스테이지 인덱스면 로비로만 튕긴다.
     */
    public bool IsForceLobby()
    {
        // Lobby is forced while the lobby tutorial is available or on the hidden-stage tutorial
        // stage.
        if (Global.Tutorial.IsAble( SCENE.Lobby ) == true ||
            Global.constant.TutorialOpenHiddenStage == LevelPlayData.StageIndex)
        {
            return true;
        }
        return false;
    }

    public void RetryGame()
    {
        // After user data is renewed, forced-lobby stages exit. Otherwise the start condition is
        // checked, with GoToLobby on this object named as the failure handler, play data is reset
        // partially, and a retry packet is sent, carrying the default taken user's ID when a user
        // was taken.
        Global.me.UpdateRenewData(() => {
            if (this.IsForceLobby() == true)
            {
                this.ExitGame(SCENE.Lobby, 0.5f);
                return;
            }

            // 보유 에너지 체크 후 Retry
            if (!Global.me.stagePlayInfo.AlarmStartStageCondition(LevelPlayData.StageIndex, this.gameObject, "GoToLobby"))
            {
                return;
            }
		
            LevelPlayData.Reset(false);

            long takenUserId = 0;
            if (LevelPlayData.TakenUserId != 0)
            {
                var takenUser = Global.userMgr.GetDefaultTakenUser();
                if (takenUser != null)
                {
                    takenUserId = takenUser.userId;
                }
            }
            Global.packetTransfer.RetryGame(gameObject, takenUserId);
        }
        , IsActiveTimerCallInfo : false);
    }

    private void StartStageFail(string errorCode)
    {
        // The handlers are passed by method name, so renaming OnClickMoveToEnergyShop or GoToLobby
        // breaks these buttons.
        PacketErrorcode.StartStageFail(errorCode, gameObject, "OnClickMoveToEnergyShop", "GoToLobby");
    }

    private void OnClickMoveToEnergyShop()
    {
        // Presets the shop to the energy charge page before leaving for the Shop scene.
        ShopViewController.Arg.type = SHOP_TYPE.CHARGE;
        ShopViewController.Arg.category = SHOP_CATEGORY.ENERGY;
        ShopViewController.Arg.goodsType = REWARD_TYPE.ENERGY;
        this.ExitGame(SCENE.Shop, 0.5f);
    }
    private void GoToLobby()
    {
        LevelManager.Instance.ExitGame(SCENE.Lobby, 0.5f);
    }

    public bool IsFirstLevel()
    {
        // In the editor test player, the first level is the test start level instead of 0.
        if (Global.TestPlayer.IsTestPlayerForEditor)
        {
            return currentLevel == Global.TestPlayer.GetStageStartLevel();
        }

        return currentLevel == 0;
    }

    public void KeepHeroCurrentAnimationUntilEnd()
    {
        AI heroAI = this.GetActiveHeroAI();
        if (heroAI != null && heroAI.aniCtrl != null)
        {
            heroAI.aniCtrl.KeepCurrentAnimationUntilEnd();
        }
        this.SummonKeepHeroCurrentAnimationUntilEnd();
    }

    public void SummonKeepHeroCurrentAnimationUntilEnd()
    {
        // Applies the same hold to every AI that summoners.GetAIList returns for false and for
        // true.
        List<AI> ailist = new List<AI>();

        this.summoners.GetAIList(false, ref ailist, true);
        this.summoners.GetAIList(true, ref ailist, true);

        for (int i = ailist.Count, index = 0; index < i; ++index)
        {
            AI ai = ailist[index];
            if (ai.aniCtrl != null)
            {
                ai.aniCtrl.KeepCurrentAnimationUntilEnd();
            }
        }
    }

    public void IntrusionMobWithDelay(float delay)
    {
        // Schedules IntrusionMob by name through Invoke after delay seconds.
        this.Invoke("IntrusionMob", delay);
    }

    /// @brief KeyMob이 죽으면 IntrusionMob 처리하도록 함.
    public void IntrusionMob(AI fromAI,  int mobId)
    {
        // Spawns an Intrusion-type mob through LevelRoundData from fromAI. It is placed on the
        // navmesh at an x offset from its own transform equal to the two nav radii added together
        // (0.5 and 0.8 give 1.3), faces the way fromAI faces and appears with a dust effect.
        if (null == fromAI)
        {
            return;
        }

        AI ai = LevelRoundData.Instance.RegenInstanceMob(fromAI, MobRegenData.MakeMobRegenData(mobId, MOB_TYPE.Intrusion, 5.0f));
        if (null != ai)
        {
            float radius = 0.0f;
            radius += ai.NavRadius;
            radius += fromAI.NavRadius;

            GameObject go = ai.GetRootGameObject();
            Vector2 pos = new Vector2(radius, 0.0f);
            Vector3 validPos = Vector3.zero;
            CommonUtil.GetValidNavPosition(ref validPos, go.transform, pos);
            go.transform.position = validPos;

            Transform trans = fromAI.GetRootGameObjectTransform();
            if (trans != null)
            {
                go.transform.rotation = trans.rotation;
            }

            LevelUIManager.Instance.ShowDustEffect(go.transform.position);
        }
    }

    public void SetPositionOnNavmesh(float offsetX, float offsetZ, GameObject pivotObj, GameObject targetObj)
    {
        // Places targetObj on the navmesh at the offset from pivotObj and copies pivotObj's
        // rotation; pivotObj must be given for the position step.
        if (targetObj == null)
        {
            return;
        }

        Vector2 pos = new Vector2(offsetX, offsetZ);
        Vector3 validPos = Vector3.zero;
        CommonUtil.GetValidNavPosition(ref validPos, pivotObj.transform, pos);
        targetObj.transform.position = validPos;

        if (pivotObj != null)
        {
            Transform trans = pivotObj.transform;
            if (trans != null)
            {
                targetObj.transform.rotation = trans.rotation;
            }
        }
    }

    public void UpdateIntrusionEnemy()
    {
        // Brings in the intrusion enemy once: when a boss exists, an enemy is set and has not yet
        // appeared, and the controlled hero comes within 6 units of the boss.
        if (this.GetBossAI() != null && Global.me.intrusionInfo.HasEnemy() == true &&
            Global.me.intrusionInfo.IsEnemyRespwaned() == false)
        {
            AI ai = this.GetActiveHeroAI();
            if (null != ai)
            {
                float distance = Vector3.Distance(ai.GetPosition(), this.GetBossAI().GetPosition());
                if (distance < 6.0f)
                {
                    //먼저 셋하고 실행해야 중복 실행이 막아짐
                    Global.me.intrusionInfo.SetEnemyRespwaned(true);

                    //trigger 등록하고
                    Instance.IntrusionMob(this.GetBossAI(), Global.me.intrusionInfo.enemy.mobId);
                }
            }
        }
    }

    /** @brief Area */
    public virtual int GetSummoningPoint(bool isEnemy)
    {
        return 0;
    }

    /** @brief 에어리어 추가.
    */
    public void AddLevelObstacleChecker(LevelObstacleArea area)
    {
        if (this.levelObstacleAreaList != null)
        {
            this.levelObstacleAreaList.Add(area);
        }
    }

    /** @brift 에어리어 리무브.
     */
    public void RemoveLevelObstacleChecker(LevelObstacleArea area)
    {
        if (this.levelObstacleAreaList != null && this.levelObstacleAreaList.Contains(area))
        {
            this.levelObstacleAreaList.Remove(area);
        }
    }

    public bool CanMoveWithDestPos(Vector3 destPos)
    {
        // Heights are ignored; a destination inside any valid registered area is refused.
        destPos.y = 0.0f;

        for (int i = 0; i < this.levelObstacleAreaList.Count; ++i)
        {
            if (this.levelObstacleAreaList[i] == null)
            {
                continue;
            }

            if (this.levelObstacleAreaList[i].ValidObstacle() == false)
            {
                continue;
            }

            if (this.levelObstacleAreaList[i].IsInRange(destPos) == true)
            {
                return false;
            }
        }

        return true;
    }

    #region Time Train 에 의한 Add 된 개체

    protected virtual void OnGameStart()
    {

    }

    protected virtual void OnGameEnd()
    {

    }
    // Net 개체가 우리 clientSize에 생성될 때
    public virtual AI FindNetAIWithViewId(int viewId)
    {
        // First registered network AI with that view ID, or null.
        return mNetAiList.Find( (AI a) => { return a.viewId == viewId; });
    }
    /** @brief 네트웍 객체 추가
    */
    public virtual void AddNetAI( AI ai )
    {
        if( ai == null )
            return;

        if( mNetAiList.Contains(ai) == false )
            mNetAiList.Add( ai );
    }
    /** @brief 네트웍 객체 삭제
    */
    public virtual void RemoveNetAI( AI ai )
    {
        // Removes every entry equal to ai.
        mNetAiList.RemoveAll((AI a) => { return a == ai; });
    }
    // parm Net\AI 가 오버라이딩되어야 함.
    public virtual bool IsPlayer(GameObject go)
    {
        // Base rule: only the slot-0 hero object counts as the player.
        return go == GetActiveHeroObject();
    }
    public virtual bool IsAllNetPlayerAIDead()
    {
        // True when no registered network player is alive, including when none is registered; the
        // next check does the same for mobs.
        foreach( AI ai in mNetAiList )
            if( ai.IsPlayer() && ai.IsDead() == false )
                return false;

        return true;
    }
    public virtual bool IsAllNetMonsterAlDead()
    {
        foreach( AI ai in mNetAiList )
            if( ai.IsMob() && ai.IsDead() == false )
                return false;

        return true;
    }

    public virtual void OnSyncedNextLevel()
    {
    }

    #region Monster.MonNetworkWorld.MonNetworkWorldEvent 
	public virtual void OnMultiLoadLevelComplete()
	{
		
	}
	
	public virtual void OnMultiLeaveUser( Monster.NetworkPlayer otherPlayer )
	{
		
	}
	
	public virtual void OnMultiGameOver( bool isSuccess, bool isTimeOut )
	{
		
	}
	
	public virtual void OnMultiDisconnected( bool disconnectByUser )
	{
        // Returns to ChaoticMultiReady. During scene loading the exit runs at once and the lobby
        // loads directly; otherwise the auto-start reset is locked and the usual 0.5 s fade is
        // used.
        SCENE nextLobbyScene = SCENE.ChaoticMultiReady;

        //SceneLoading상태라면 OnLoadLevelComplete시 ExitGame이 호출되기 때문에 먼저 보낸다.
        if (SceneLoading.IsLoading())
        {
            LevelManager.Instance.ExitGame(nextLobbyScene, 0.0f);
            SceneLoading.LoadLevel("lobby", nextLobbyScene);
        }
        else
        {
            Global.me.autoStartStage.lockReset = true;
            LevelManager.Instance.ExitGame(nextLobbyScene, 0.5f );
        }
	}

    public virtual void OnMonsterNet_ViewOwnerChanged( Monster.MonNetworkView view )
    {
    }

    public virtual void OnMonsterNet_ViewOwnerRemoved(Monster.MonNetworkView view)
    {
    }
	#endregion

	#endregion
	public virtual void PlaySuccAnimations(bool isEnemy = false)
    {
        // Needs the active hero, or the active enemy, to exist; the base GetActiveEnemyAI returns
        // null.
        if (isEnemy)
        {
            GetActiveEnemyAI().PlaySuccessAnim();
        }
        else
        {
            GetActiveHeroAI().PlaySuccessAnim();
        }
    }

    /** @brief heroId의 Slot 정보를 보낸다.(0, 1, 2번)
     * @Note GetHeroSlotAI(int heroGroupId)와는 다른 기능이다.
     */
    public int GetTagHeroSlot(int heroId)
    {
        // Returns the list index 0 to 2, unlike GetInactiveHeroSlot's tag index. Empty slots hold
        // 0, so asking for ID 0 finds the first empty slot.
        for (int i = 0; i < this.numHeroSlot; i++)
        {
            if (heroId == heroSlotIDList[i])
            {
                return i;
            }
        }

        return -1;
    }

    public static bool IsTimeScaleZero()
    {
        // True on frames where Time.deltaTime is zero or less, such as while Time.timeScale is 0.
        return Time.deltaTime <= 0.0f;
    }

    #region 타겟에 정해지는 소환객체도 타겟에 추가

    /// <summary>
    /// Scratch list reused by AddTargetSkillSummonMob.
    /// </summary>
    private List<AI> summonAIList = new List<AI>();

    public void AddTargetSkillSummonMob(ref List<AI> targetAIList)
    {
        // Collects summons and transformation targets of each listed AI into the scratch list and
        // appends them after the loop. The loop bound is read once at the start, so the appended
        // entries are not scanned in turn.
        if (targetAIList == null)
        {
            return;
        }

        summonAIList.Clear();

        for (int i = targetAIList.Count, index = 0; index < i; ++index)
        {
            AI ai = targetAIList[index];
            if (ai != null && ai.skillManager != null)
            {
                ai.skillManager.AddTargetSummonAIList(ref summonAIList);
                TransformationBehaviour.AddTarget(ai, ref summonAIList);
            }
        }
        if (summonAIList.Count > 0)
        {
            targetAIList.AddRange(summonAIList);
        }
    }
    #endregion

    #region 지속 버프 - Add, Apply, ...
    public void AddTeamBuff(AI caster, HitBuffInfo buffInfo)
    {
        // Stores a copy of the buff under the caster's UID in LevelPlayData.teamBuffList, creating
        // that caster's list on first use; the copy is tagged with the UID.
        int casterUID = caster.UID;

        if (LevelPlayData.teamBuffList.ContainsKey(casterUID) == false)
        {
            LevelPlayData.teamBuffList.Add(casterUID, new List<HitBuffInfo>());
        }

        HitBuffInfo buffInfoClone = new HitBuffInfo(buffInfo);
        buffInfoClone.uidCaster = casterUID;

        LevelPlayData.teamBuffList[casterUID].Add(buffInfoClone);
    }

    private List<HitBuffInfo> GetTeamBuffList(AI ai)
    {
        // Gathers the stored buffs of every caster whose character type, derived from the UID,
        // equals ai's. The returned entries are the stored objects, not copies.
        var teamBuffList = new List<HitBuffInfo>();
        var iter = LevelPlayData.teamBuffList.GetEnumerator();
        while (iter.MoveNext())
        {
            var casterUID = iter.Current.Key;
            CHARACTER_TYPE casterType = AI.GetCharacterType(casterUID);

            if (casterType == ai.characterType)
            {
                teamBuffList.AddRange(iter.Current.Value);
            }
        }
        return teamBuffList;
    }

    public void SetTeamBuffRoutine(AI ai)
    {
        // Drops the buffs stored under ai's own UID, then gives ai a new copy of each remaining
        // same-type team buff with the stored remaining time, the caster and ai as target. The
        // copies keep ai's buff manager from changing the stored entries that UpdateTeamBuffTime
        // counts down.
        if (ai == null)
        {
            return;
        }

        this.RemoveTeamBuff(ai);

        var teamBuffList = this.GetTeamBuffList(ai);
        for (int i = 0; i < teamBuffList.Count; i++)
        {
            // 시간 값은 다른 버프가 계산을 한다.
            // 버프에서 Apply 시간을 알려주기 때문에 원본 NormalBuff.Time 은 건드려서는 안된다.
            float time = teamBuffList[i].Time;
            int casterUID = teamBuffList[i].uidCaster;

            // 원본 NormalBuff 가 참조값으로 가지고 있을 버프 정보에 영향을 주기때문에 복사본 버프 정보를 넣어준다.
            HitBuffInfo buffInfoClone = new HitBuffInfo(teamBuffList[i]);
            buffInfoClone.Time = time;
            buffInfoClone.uidCaster = casterUID;
            buffInfoClone.uidTarget = ai.UID;
            ai.buffManager.AddBuff(buffInfoClone, true, true);
        }
    }

    protected void UpdateTeamBuffTime()
    {
        // Counts down non-persistent team buffs by the frame time and removes those at or below
        // zero; the index does not advance after a removal because the next entry shifts into
        // place. A buff with 0.02 left is removed on a 0.033 s frame.
        var iter = LevelPlayData.teamBuffList.GetEnumerator();
        while (iter.MoveNext())
        {
            List<HitBuffInfo> teamBuffList = iter.Current.Value;

            int i = 0;
            while (i < teamBuffList.Count)
            {
                // Passive Skill 버프는 Element BuffTime이 계속 갱신되므로 영구적이다.
                if (teamBuffList[i].IsPersist == false)
                {
                    // 시간을 차감해준다.
                    teamBuffList[i].Time -= Time.deltaTime;
                    if (teamBuffList[i].Time <= 0.0f)
                    {
                        teamBuffList.RemoveAt(i);
                        continue;
                    }
                }
                ++i;
            }
        }
    }

    private void RemoveTeamBuff(AI caster)
    {
        int casterUID = caster.UID;

        LevelPlayData.teamBuffList.Remove(casterUID);
    }

    // MP 재생, Summoner에서 override 하여 MP를 재생하도록 함
    public virtual List<AI> GetActiveTeamAIList(AI ai)
    {
        return null;
    }

    public virtual bool IsActiveAI(AI ai)
    {
        // True when ai is the slot-0 hero or an active summon, according to GetHeroAIList(true).
        List<AI> heroAIList = this.GetHeroAIList(true);
        if (heroAIList == null)
        {
            return false;
        }
        return heroAIList.Contains(ai);
    }
    #endregion

    #region 전체 전후 교체
    public void ChangeDeckHero()
    {
        // Calls the Retry hook, then rebuilds the party in a coroutine started by name.
        this.Retry();

        this.StartCoroutine("ChangeDeckPlayers_Routine");
    }

    IEnumerator ChangeDeckPlayers_Routine()
    {
        // Tears down each slot over separate frames, clears audio, effect and object pools,
        // unloads unused assets, then creates a hero from GetHeroInfo for each slot. All slot IDs
        // are zeroed first, so the first hero created becomes active and is warped to the old
        // active hero's position, and later heroes fill tag slots in creation order: the second
        // goes to list slot 1, the third to slot 2. A hero whose bundle fails to load is skipped
        // without advancing the slot.
        Global.progress.Show();

        this.AttachAudioListener(false);
        Instance.Cooltime.ResetCooltime();

        AI activeAI = this.GetActiveHeroAI();
        Vector3 warpPosition = (activeAI != null) ? activeAI.GetRootGameObjectTransform().position : Vector3.zero;
        for (int i = 0; i < this.numHeroSlot; i++)
        {
            if (this.heroSlotAIList.Valid(i))
            {
                AI oldAI = this.heroSlotAIList[i];
                if (oldAI != null)
                {
                    oldAI.aniCtrl.RemovePrefabCache();
                    oldAI.DestroyCharacter();
                    UnityEngine.Object.DestroyObject(oldAI.GetRootGameObject());
                }
                this.heroSlotAIList[i] = null;
            }
            if (this.heroSlotIDList.Valid(i))
            {
                this.heroSlotIDList[i] = 0;
            }

            yield return 0;
        }

        AudioClipCache.Clear();
        CommonUtil.ClearUnusedChildObject(Global.FX);
        Global.ObjectPool.Clear();

        yield return 0;

        CommonUtil.UnloadUnused(true);

        int slot = 0;
        AI newActiveAI = null;

        Global.userMgr.ClearMyPlayerList();

        for (int i = 0; i < this.numHeroSlot; i++)
        {
            MyHeroInfo heroInfo = this.GetHeroInfo(CHARACTER_TYPE.Player, i);
            if (heroInfo != null)
            {
                if (!LevelLoader.Instance.LoadBundleWithCharacterId(heroInfo.Data.heroId))
                {
                    Debug.LogError("Create And Change ActivePlayer Load bundle failed, " + heroInfo.Data.heroId, LogFilter.SYSTEM);
                    continue;
                }

                // The party index is (PartyIndex.TYPE)(i - 1), so loop index 0 gets -1 cast to the
                // enum.
                PartyIndex.TYPE partyIndex = (PartyIndex.TYPE)(-1 + i);
                GameObject hero = LevelLoader.Instance.CreatePlayer(CHARACTER_TYPE.Player, heroInfo.HeroId, heroInfo.Level, this.startPointObj, partyIndex);
                AI ai = hero.GetComponentInChildren<AI>();
                int tagHero0 = Instance.heroSlotIDList[0];
                if (tagHero0 == 0 || heroInfo.HeroId == tagHero0)
                {
                    newActiveAI = ai;
                    Instance.SetActiveHeroAI(ai);
                    if (HUDManager.instance != null && HUDManager.instance.player != null)
                    {
                        HUDManager.instance.player.RemoveBuffAllIcons();
                    }
					
					newActiveAI.navAgent.Warp(warpPosition);
                }
                else
                {
                    for (int j = 1; j < this.numHeroSlot; j++)
                    {
                        if (Instance.heroSlotIDList[j] == heroInfo.HeroId)
                        {
                            slot = j;
                            break;
                        }
                    }
                    Instance.SetInactiveHeroAI(slot - 1, ai);
                    hero.SetActive(false);
                }
                slot++;

                yield return 0;

                AI transformHero = TransformationBehaviour.OnCreateTransformHero(ai, PartyIndex.TYPE.TagTransform, heroInfo.Data, heroInfo.Level, this.startPointObj);
                if (transformHero != null)
                {
                    yield return 0;
                }
            }
        }

        // The new active hero gets the camera, battle abilities, skill icons and a revive
        // invincibility period before update and control come back.
        PlayerTargetCamera.Instance.ChangeTargetObject(newActiveAI.GetRootGameObject());
        PlayerTargetCamera.Instance.Reset();

        LevelUIManager.Instance.OnRetry();

        HUDManager.Instance.RefreshPlayerImages();

        LevelUIManager.Instance.ResetPlayerTagButton();

        newActiveAI.ApplyBattleAbility();
        newActiveAI.ShowSkillIconOnPortrait();

        Ability.Apply(newActiveAI, ABILITY.Invincible, 0.0f, 0.0f, 0.0f, Global.constant.STAGE_REVIVE_INVINCIBLE_TIME);

        LevelUIManager.Instance.ShowDustEffect(newActiveAI.GetRootGameObjectTransform().position);

        LevelManager.Instance.AttachAudioListener(true);

        yield return new WaitForSeconds(0.1f);

        Global.progress.Hide();
        
        Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.INGAME_CHANGED_DECK_PLAYERS, null, null));

        LevelManager.Instance.ApplyStageTimeScaleWeight();

        LevelPlayData.SetResult(LEVEL_RESULT.None);
        LevelManager.Instance.SetUpdateEnabled(true);
        LevelManager.Instance.SetControlEnabled(true);
    }
    #endregion

    #region Retry -> 전체 전후 교체

    public virtual void Retry()
    {
        
    }
    #endregion

    #region 택 파티션 기능 포함 함수. 으, uglys.

    public virtual void OnTagPlayer(HERO_SWITCH switchType, int targetSlot, AI targetAI, int tagSlot, AI tagAI, int summonPoint)
    {

    }
    
    protected void ShowChatMacro(bool on)
    {
	    HUDManager hudMgr = HUDManager.Instance;
	    if (hudMgr != null)
	    {
	        hudMgr.ShowChatMacro( on );
	    }
    }

    protected void ShowAIPlayNotice()
    {
		// Shows the PVP_REAL_04 notice for 2 s and lowers setAIPlayNotice.
		HUDManager hudMgr = HUDManager.Instance;
	    if (hudMgr != null)
	    {
	        hudMgr.ShowNetworkNotice( Localization.Get("PVP_REAL_04"), 2f );
	    }
        setAIPlayNotice = false;
    }

    public MyHeroInfo GetHeroInfo(CHARACTER_TYPE characterType, int slot)  // 0    1    2
    {
        // Hero data source by priority: replay data while a replay runs, tournament data in
        // connected tournament PvP, otherwise the user manager.
        if (Global.replay.IsActive)
        {
            int memberId = Replay.GetMemberIdFromCharacterType(characterType);
            return Global.replay.GetHeroInfo(memberId, slot);
        }

        if (LevelPlayData.IsTournamentPvp() && Global.me.isConnected)
        {
            return Global.tournament.GetHeroInfo(characterType, slot);            
        }

        return Global.userMgr.GetHeroInfoAt(characterType, slot);
    }
    #endregion

    public virtual void OnGameOver(bool win)
    {

    }

    #region 차단
    public virtual void SpawnMultipleAI()
    {

    }
    public virtual bool IsMultipleAIBattleEnd()
    {
        return false;
    }
    #endregion
};
