/*
 * Holds the shared state and setup of a battle character in Unity: identity, battle status, helper
 * managers, state objects, UI prefabs, and renderer and navigation helpers. Setup runs through
 * SetupMob or SetupCommon. These assign the type and model id, take a new AI sequence id from
 * LevelLoader when one exists, build a BattleStatus from StatusData and the IPlayer that GetPlayer
 * picks, and set HP. Start then attaches the shared AI pattern where the game mode calls for it,
 * initializes states and UI, and enters the striker, party, appearance or idle state. Reset and
 * ResetForSummonMob repeat that state choice through Reset_Internal, so a character can restart
 * without being recreated. When transformInfo holds an origin AI, characterId and partyIndex
 * report that origin's values instead of this object's own.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public partial class AI : MonoBehaviour
{
    #region Public_Variable

    public CharacterViewData viewData;
    #region AI_DATA

    public AIData data;

    #region ANIMATION_DATA

    public AnimationData[] aniData;

    #endregion

    #endregion

    #region TEMPORARY_DATA

    #region COMMON

    public CHARACTER_TYPE characterType = CHARACTER_TYPE.Monster;

    [System.NonSerialized]
    [HideInInspector]
    public int modelId;

    public string damageTextPrefabPath;
    public string hpBarPrefabPath;
    private AIOwnerInfo ownerInfo;

    private GameObject damageTextPrefab;
    /// <summary>
    /// Loads the prefab on the first read, then caches it; while the load returns null and the path
    /// is non-empty, every read tries the load again.
    /// </summary>
    public GameObject DamageTextPrefab
    {
        get
        {
            if (damageTextPrefab == null && !string.IsNullOrEmpty(damageTextPrefabPath))
                damageTextPrefab = AssetBundleLoader.Load<GameObject>(damageTextPrefabPath);

            return damageTextPrefab;
        }
    }

    private GameObject hpBarPrefab;
    /// <summary>
    /// Lazily loaded from hpBarPrefabPath like DamageTextPrefab, but the setter can replace it
    /// directly, and a non-null value set that way stops any load.
    /// </summary>
    public GameObject HpBarPrefab
    {
        get
        {
            if (hpBarPrefab == null && !string.IsNullOrEmpty(hpBarPrefabPath))
                hpBarPrefab = AssetBundleLoader.Load<GameObject>(hpBarPrefabPath);

            return hpBarPrefab;
        }
        set
        {
            hpBarPrefab = value;
        }
    }

    private BattleStatus status_;
    public BattleStatus status { get { return status_; } }

    /// <summary>
    /// A transformed character reports the origin AI's modelId, so lookups keyed by characterId,
    /// such as hero info and HUD level, keep using the original hero; ModelId below always returns
    /// this object's own model.
    /// </summary>
    public int characterId
    {
        get
        {
            if(transformInfo != null && transformInfo.originAI != null)
                return transformInfo.originAI.modelId;
            return modelId;
        }
    }

    public int ModelId
    {
        get { return modelId; }
    }

    [System.NonSerialized]
    [HideInInspector]
    public HPBar hpBar;

    [System.NonSerialized]
    [HideInInspector]
    public HUDTextController hudText;

    [System.NonSerialized]
    [HideInInspector]
    public HUDTextController autoAbilityHudText;

    [System.NonSerialized] [HideInInspector] public float bonusScore;

    public float autoTargetInterval { get; set; }

    [System.NonSerialized]
    [HideInInspector]
    public GameObject[] linkedObjects;

    [System.NonSerialized] [HideInInspector] public TargetObject targetObject = new TargetObject();
    [System.NonSerialized] [HideInInspector] public TargetObject provokeTargetObject = new TargetObject();
    [System.NonSerialized] [HideInInspector] public TargetObject myHitterObject = new TargetObject();
    [System.NonSerialized] [HideInInspector] public TargetObject myHitterProjObject = new TargetObject();

    [System.NonSerialized]
    [HideInInspector]
    public SkillManager skillManager;
    [System.NonSerialized]
    [HideInInspector]
    public BuffManager buffManager;
    [System.NonSerialized]
    [HideInInspector]
    public AnimationController aniCtrl;
    [System.NonSerialized]
    [HideInInspector]
    public HitData myHitData;
    [System.NonSerialized]
    [HideInInspector]
    public AudioSource audioSource;
    [System.NonSerialized]
    [HideInInspector]
    public UnityEngine.NavMeshAgent navAgent;

    /// <summary>
    /// ランダムシード
    /// Randomクラスで管理しきれなかった値の決定に利用して同期を取る
    /// </summary>
    [System.NonSerialized]
    [HideInInspector]
    public int randomSeed;

    [System.NonSerialized]
    [HideInInspector]
    public bool bUsedSkill;

    [System.NonSerialized]
    [HideInInspector]
    public List<DropInfo> dropInfoList;

    [System.NonSerialized]
    [HideInInspector]
    public bool isTargetOff;

    [System.NonSerialized]
    [HideInInspector]
    public bool isNoTarget;

    [System.NonSerialized]
    [HideInInspector]
    public bool isNoHitMotion;

    [System.NonSerialized]
    [HideInInspector]
    public int reservedSkillId;

    [System.NonSerialized]
    [HideInInspector]
    public TransformationInfo transformInfo;

    [System.NonSerialized]
    [HideInInspector]
    public bool autoAttackAfterSkillUse;

    public bool IsStriker
    {
        get { return isStriker; }
        set { isStriker = value; }
    }

    public bool IsUnion
    {
        get { return isUnion; }
        set { isUnion = value; }
    }
    
    /// <summary>
    /// Reads and writes isSummonCaster; no separate union-caster field exists.
    /// </summary>
    public bool IsUnionCaster
    {
        get { return isSummonCaster; }
        set { isSummonCaster = value; }
    }

    public bool IsParty
    {
        get { return isParty; }
        set { isParty = value; }
    }

    private PartyIndex.TYPE _partyIndex = PartyIndex.TYPE.None;
    /// <summary>
    /// The getter follows transformInfo.originAI the same way characterId does, so while
    /// transformed, a value written through the setter is stored but not returned.
    /// </summary>
    public PartyIndex.TYPE partyIndex
    {
        get { return (transformInfo != null && transformInfo.originAI != null ? transformInfo.originAI.partyIndex : _partyIndex); }
        set { _partyIndex = value; }
    }

    private int guardPoint;

    protected ProfileImage profileImage;
    /// <summary>
    /// Combines the two rates additively around 1: with scaleUpRate 0.3 and scaleDownRate 0.1 the
    /// result is 1.2.
    /// </summary>
    public float ScaleRate
    {
        get
        {
            return 1f + scaleUpRate - scaleDownRate;
        }
    }

    public bool IsDieAndRevival
    {
        get { return isDieAndRevival; }
    }

    /// <summary>
    /// Resolved once and cached: the "Bip001 Spine" bone is looked up through the effect
    /// controller, and if that gives null, the root transform is used instead. Because the cache is
    /// only refilled while null, a later change of model keeps the old transform.
    /// </summary>
    public Transform SpineTM
    {
        get
        {
            if (spineTransform == null)
            {
                if (aniCtrl != null)
                {
                    EffectController effCtrl = aniCtrl.GetEffectController();
                    if (effCtrl != null)
                    {
                        spineTransform = effCtrl.GetParentTransform("Bip001 Spine");
                    }
                }
                if (spineTransform == null)
                {
                    spineTransform = GetRootGameObjectTransform();
                }
            }
            return spineTransform;
        }
    }

    /// <summary>
    /// For a mob this returns the per-spawn AiSequenceId. Otherwise it packs the type and
    /// characterId, so two heroes with the same id but different types still get distinct keys.
    /// </summary>
    public int UID
    {
        get
        {
            if (IsMob()) return AiSequenceId;

            return MakeCharacterUID(characterType, characterId);
        }
    }

    /// <summary>
    /// Type occupies the hundred-million place: type 2 with id 1234 gives 200001234. The id must
    /// stay below 100000000 for GetCharacterType to recover the type.
    /// </summary>
    private static int MakeCharacterUID(CHARACTER_TYPE type, int id)
    {
        return (((int)type) * 100000000 + id);
    }

    /// <summary>
    /// Integer division drops the id part: 200001234 / 100000000 is 2. Applying this to a mob's
    /// AiSequenceId gives no meaningful type.
    /// </summary>
    public static CHARACTER_TYPE GetCharacterType(int uid)
    {
        return (CHARACTER_TYPE)(uid / 100000000);
    }

    public bool IsTargetOff
    {
        set { isTargetOff = value; }
    }

    public StatusSubType StatusSubType
    {
        get { return status_.StatusSubType; }
    }

    #endregion

    #region MOB

    public int AiSequenceId
    {
        get { return aiSequenceId; }
        set { aiSequenceId = value; }
    }

    #endregion

    #region SKILLS

    /// <summary>
    /// CoolTimeKey and HitInfoKey both equal UID, so cooldowns and hit records are shared per
    /// character identity, or per spawn for mobs.
    /// </summary>
    public int CoolTimeKey
    {
        get { return this.UID; }
    }

    public int HitInfoKey
    {
        get { return this.UID; }
    }

    public int HitInfoSequenceId
    {
        get { return hitInfoSequenceId; }
        set { hitInfoSequenceId = value; }
    }

    public int SkillSequenceId
    {
        get { return skillSequenceId; }
        set { skillSequenceId = value; }
    }

    /// <summary>
    /// -1 acts as "unset": the first read replaces it with ModelId and stores it, so a later model
    /// change does not alter the key unless the setter is used.
    /// </summary>
    public int AnimationSignalKey
    {
        get
        {
            if(animationSignalKey == -1)
            {
                animationSignalKey = this.ModelId;
            }
            return animationSignalKey;
        }
        set
        {
            animationSignalKey = value;
        }
    }
    
    public int SwitchFlag
    {
        get { return switchFlag; }
    }
    #endregion

    #region NAVIGATION

    /// <summary>
    /// Scales the agent radius, or 1 when there is no agent, by the root's X scale; a zero X scale
    /// leaves it unscaled. For example, radius 0.5 at scale 2 gives 1.0.
    /// </summary>
    public float NavRadius
    {
        get 
        { 
            float fRadius = 1.0f;
            if (navAgent != null) fRadius = navAgent.radius;
            
            Transform tmTransform = GetRootGameObjectTransform();
            if (tmTransform != null)
            {
                if( false == Mathf.Approximately(tmTransform.localScale.x, 0) )
                {
                    return fRadius * tmTransform.localScale.x;
                }
            }

            return fRadius; 
        }
    }
    #endregion

    public bool RideOnProjectile
    {
        get { return rideOnProjectile; }
        set { rideOnProjectile = value; }
    }

    public bool IsEnablePlayDieAnimation
    {
        get { return isEnablePlayDieAnimation; }
        set { isEnablePlayDieAnimation = value; }
    }

    /// <summary>
    /// True when any non-null renderer under the root is visible to some camera. The renderer list
    /// is fetched once and reused, so renderers added later are not checked until enableRenderer
    /// refreshes it.
    /// </summary>
    public bool isVisible //either visible 
    {
        get 
        {
            GameObject rootObject = GetRootGameObject();
            if (rootObject != null)
            {
                if (rendererList == null) rendererList = rootObject.GetComponentsInChildren<Renderer>();
                if (rendererList != null)
                {
                    for (int i = 0; i < rendererList.Length; ++i)
                    {
                        if (rendererList[i] == null) continue;
                        if (rendererList[i].isVisible)
                            return true; 
                    }
                }
            }
            return false; 
        }
    }

    /// <summary>
    /// The renderer list is fetched again when missing and on every disable, so renderers added
    /// since the last fetch are hidden too; enabling reuses the cached list.
    /// </summary>
    public bool enableRenderer //set all on and off 
    {
        set
        {
            if (rendererList == null || value == false)
            {
                rendererList = GetRootGameObject().GetComponentsInChildren<Renderer>();
            }

            if (rendererList == null)
            {
                return; //nothing to do here. 
            }

            for (int i = 0; i < rendererList.Length; ++i)
            {
                if (rendererList[i] == null) continue;
                rendererList[i].enabled = value;
            }
        }
    }

    /// <summary>
    /// True exactly when transformInfo points to an origin AI; this is the same condition that
    /// redirects characterId and partyIndex.
    /// </summary>
    public bool IsTransformHero
    {
        get
        {
            if (transformInfo != null && transformInfo.originAI != null)
            {
                return true;
            }

            return false;
        }
    }

    public AIOwnerInfo OwnerInfo
    {
        get { return ownerInfo; }
    }

    /// <summary>
    /// True only in the FREEMOVE state while that FreeMove has a destination set or is moving;
    /// every other state gives false.
    /// </summary>
    public bool IsFreeMoveControl
    {
        get
        {
            bool bRet = false;
            if (curState != null && curState.StateType == State.STATETYPE.FREEMOVE)
            {
                FreeMove freeMove = curState as FreeMove; 
                if (freeMove != null)
                    bRet = freeMove.isSetDestination || freeMove.bMove; 
            }

            return bRet;
        }
    }

    /// <summary>
    /// MobGroupId and RegenPoint return -1 when the data, or the regen data, is missing, and
    /// MobType returns MOB_TYPE.Max__ in that case, so callers must test for these sentinels.
    /// </summary>
    public int MobGroupId
    {
        get
        {
            if (data != null)
                return data.mobGroup;
            return -1;
        }
    }

    public int RegenPoint
    {
        get
        {
            if( data != null &&
                data.regenData != null ) 
            {
                return data.regenData.GetStartRegenPoint();
            }
            return -1;
        }
    }

    public MOB_TYPE MobType
    {
        get
        {
            if(data != null &&
                data.regenData != null)
            {
                return data.regenData.mobType;
            }
            return MOB_TYPE.Max__;
        }
    }

    public bool ShowHitEffectWhenDie
    {
        get { return showHitEffectWhenDie; }
    }

    #endregion TEMPORARY_DATA

    #endregion

    #region Private_Variable
    #region COMMON

    protected float elapsedTime;

    /// <summary>
    /// Reassigns the collections and flags that the field initializers already set, giving each
    /// instance its own fresh containers.
    /// </summary>
    public AI()
    {
        buffIconList = new List<HUDBuffIcon>();
        dicHittedList = new Dictionary<SkillFrom, List<AI>>();
        forceNavAgentUpdate = true;
        applyStepEffect = new Dictionary<ABILITY, StepEffectData>();
        applyStepEffectValue = new Dictionary<ABILITY, float>();
        targetAIList = new List<AI>();
        enableEscape = true;
    }

    /// <summary>
    /// for Skill_StepAction. when is disable, Do not call navigationAgent.Update()
    /// </summary>
    [System.NonSerialized]
    [HideInInspector]
    public static bool enableUpdateTarget = true;

    protected State appearState;
    protected State idleState;
    protected State targetedState;
    protected State hitState;
    protected State dieState;
    protected State strikerState;
    protected State partyState;
    protected State disappearState;
    protected State autoPlayState;
    protected State autoPlayIdleState;

    private bool autoPlayStateUsed; //for direct-control to callback when disable this player.

    protected State curState;

    protected bool isNoReward;
    protected bool isStriker;
    protected bool isParty;
    protected bool isUnion;
    protected bool isSummonCaster;
    protected bool isDieAndRevival;
    protected bool isEnablePlayDieAnimation = true;
    protected bool isProvoke;
    private bool skipDamage = false;
    #endregion
    #region SKILLS

    private Vector3 fromScale = new Vector3(1.0f, 1.0f, 1.0f);
    private Vector3 toScale = new Vector3(1.0f, 1.0f, 1.0f);
    //AniSE에서 스케일을 변경한다(1.0f가 100%, 0.3f가 30%)
    private float scaleUpRate = 0.0f;
    private float scaleDownRate = 0.0f;
    private bool cautionPlayed;

    private int randomComboIndex = -1;
    private int randomComboTurn = -1;

    #endregion

    private float height;
    private int switchFlag;

    /// <summary>
    /// 取得経験値
    /// </summary>
    private int expToAdd = -1;

    private GameObject bossTarget;

    protected AIComponent customAIComponent;

    #region BUFF

    private List<BuffTrigger> buffTriggerList = new List<BuffTrigger>();
    private bool rideOnProjectile = false;

    #endregion BUFF

    #region REFLECTION

    private List<AccumDamage> accumDamageList = new List<AccumDamage>();

    #endregion

    private AI lastHitTargetAI;
    private float findOtherTargetTime;

    #endregion TEMPORARY_DATA



    #region Property
    /// <summary>
    /// Common variables Start
    /// </summary>
    #region COMMON
    #region GETTER_SETTER

    public void SkipDamage(bool on) {
        skipDamage = on;
    }

    public AIComponent CustomAIComponent
    {
        get { return customAIComponent; }
    }

    public State CurState
    {
        get { return curState; }
    }
    #endregion
    #endregion
    /// <summary>
    /// Common variables End
    /// </summary>

    /// <summary>
    /// MOB variables Start
    /// </summary>
    #region MOB

    /// <summary>
    /// root ob. persistent.
    /// </summary>
    private GameObject rootObject;
    private Transform rootTransform;


    #endregion
    /// <summary>
    /// MOB variables End
    /// </summary>

    #region SKILLS
    private Transform spineTransform;

    private GameObject hpBarPivot;
    public GameObject HpBarPivot
    {
        get
        {
            return hpBarPivot;
        }
    }

    private bool isSkillPreloaded;
    /// <summary>
    /// -1 means the key has not been read yet; the AnimationSignalKey getter fills it from ModelId.
    /// </summary>
    private int animationSignalKey = -1;
    private Renderer[] rendererList;
    private bool showHitEffectWhenDie = true;
    #endregion

    #region AI_MGR

    protected TARGETING_TYPE targetingType;
    protected TARGETING_TYPE staticTargetingType;
    protected TARGETING_TYPE dynamicTargetingType;
    protected List<AI> targetAIList = new List<AI>();

    private bool enableEscape = true;
    #endregion

    #region HELPERS

    public int CharacterId
    {
        get { return characterId; }
    }
    #endregion
    #endregion

    #region Function

    #region Monobehaviour Functions
    /// <summary>
    /// Monobehaviour OnLoadLevelComplete()
    /// </summary>
    public void OnLoadLevelComplete()
    {
        // Battle abilities are applied here only for an object that is active, tracked as active
        // by LevelManager, and on the first level; skill icons and stored projectiles are handled
        // on every call.
        if (gameObject.activeSelf && LevelManager.Instance && LevelManager.Instance.IsActiveAI(this) && LevelManager.Instance.IsFirstLevel())
        {
            ApplyBattleAbility();
        }
        ShowSkillIconOnPortrait();
        LevelPlayData.UseStoredProjectile(this);
    }

    /// <summary>
    /// In PvP the icon is shown only if this AI fills one of slots 0 to numActiveSlot - 1 on its
    /// own side. Outside PvP it is shown only for the playing player.
    /// </summary>
    public void ShowSkillIconOnPortrait()
	{
        if (LevelPlayData.IsPvP())
        {
            int allySlot = LevelManager.Instance.numActiveSlot;
            for (int index = 0;index < allySlot;++index)
            {
                AI slotAI = LevelManager.Instance.GetSlotAI(index, this.IsEnemy());
                if (slotAI == this)
                {
                    skillManager.ShowSkillIcon();
                    break;
                }
            }
        }
        else
        {
            bool isPlayerChararacter = IsPlayingPlayer();
            if (isPlayerChararacter)
            {
                skillManager.ShowSkillIcon();
            }
        }
    }

	/// <summary>
	/// Preload skill
	/// </summary>
	public void PreLoadSkill()
	{
		// The isSkillPreloaded flag makes repeat calls do nothing, so both Start and other callers
		// can request preloading.
		if(skillManager != null && !isSkillPreloaded)
		{
			isSkillPreloaded = true;
			skillManager.PreLoadSkill ();
		}
	}

	public void PlayTierEffect()
	{
		if(aniCtrl != null)
		{
			EffectController effectCtrl = aniCtrl.GetEffectController();
			if(effectCtrl != null)
			{
				effectCtrl.PlayTierEffect(status.tier, aniCtrl.ShaderCtrl);
			}
		}
	}

    #region COMMON

    private int aiSequenceId;
    private int hitInfoSequenceId;
    private int skillSequenceId;

    /// <summary>
    /// Builds a new status for this type and model, then fills it through StatusData using the
    /// IPlayer from GetPlayer; SetupCommon stores the result in status_.
    /// </summary>
    private BattleStatus AttachStatusData(int level)
    {
        BattleStatus battleStatus = new BattleStatus(true);

        battleStatus.init(this, characterType, modelId);
        GetBattleStatus(ref battleStatus, level, true);

        return battleStatus;
    }

    /// <summary>
    /// Tournament PvP with a connected local player returns at once. Otherwise a replay takes
    /// priority over PvP, and PvP over multiplayer. A PvP enemy uses enemyData, and a multiplayer
    /// player reads its PvePlayer from the creator's properties. Every other case, including a null
    /// creator after the error popup, keeps Global.me.
    /// </summary>
    public IPlayer GetPlayer()
    {
        IPlayer result = Global.me;
        if (LevelPlayData.IsTournamentPvp() && Global.me.isConnected)
        {
            return Global.tournament.GetPlayer(characterType);
        }
        if (Global.replay.IsActive)
        {
            int memberid = Replay.GetMemberIdFromCharacterType(characterType);
            result = Global.replay.GetPlayer(memberid);
        }
        else if (LevelPlayData.IsPvP())
        {
            if (CHARACTER_TYPE.Enemy == this.characterType)
            {
                result = Global.userMgr.enemyData;
            }
        }
        else if (LevelPlayData.IsMulti())
        {
            if (this.IsPlayer())
            {
                if (creator != null)
                {
                    result = creator.properties.GetValueProtoBuf<PvePlayer>(Monster.CustomProperty.MY_PLAYER_SS);
                }
                else
                {
                    Debug.LogErrorPopup("creator null!");
                }
            }
        }
        return result;
    }

    public MyHeroInfo GetHeroInfoFromPlayer()
    {
        IPlayer player = GetPlayer();
        // The local player's heroes come from the user manager by type and id; any other player
        // answers from its own hero list.
        return player.GetPlayerType() == IPlayerType.Me ? Global.userMgr.GetHeroInfo(characterType, characterId) : player.GetHero(characterId);
    }


    /// <summary>
    /// Monster types get null. Level -1 means the current status level, or 1 before a status
    /// exists. Me and Enemy prefer transformation data and then the player's hero, Friend uses the
    /// taken user's awaken level, and IntrusionAlly uses the intrusion ally's awaken level. Any
    /// case still without data gets a default with awaken level 0.
    /// </summary>
    public MyHeroInfo GetHeroInfo(int level = -1)
    {
        if (CommonUtil.IsMonsterType(characterType)) return null;
        if (level == -1)
        {
            if (status != null)
            {
                level = status.level;
            }
            else
            {
                level = 1;
            }
        }
        MyHeroInfo heroInfo = null;
        if (characterType == CHARACTER_TYPE.Me || characterType == CHARACTER_TYPE.Enemy)
        {
            heroInfo = TransformationBehaviour.GetHeroInfo(this);
            if (heroInfo == null)
            {
                heroInfo = GetHeroInfoFromPlayer();
            }

        }
        else if( characterType == CHARACTER_TYPE.Friend )
        {
            UserData userData = Global.userMgr.FindUserData(LevelPlayData.TakenUserId);
            if( userData != null )
            {
                heroInfo = new MyHeroInfo();
                heroInfo.SetData(characterId, level, userData.AwakenLevel, -1);
            }
        } else if (characterType == CHARACTER_TYPE.IntrusionAlly)
        {
            heroInfo = new MyHeroInfo();
            heroInfo.SetData(characterId, level, Global.me.intrusionInfo.ally.heroAwakenLevel, -1);
        }
        if (heroInfo == null)
        {
            heroInfo = new MyHeroInfo();
            heroInfo.SetData(characterId, level, 0, -1);
        }
        return heroInfo;
    }

    /// <summary>
    /// Get battle status with data.
    /// if(monster)
    ///		set ~= data.monsterInfo
    /// else if(player)
    ///		set = data.myHeroInfo
    /// </summary>
    private void GetBattleStatus(ref BattleStatus battleStatus, int level, bool displayLog = false)
    {
        // Every status rebuild goes through here, so the same GetPlayer choice decides which
        // player's data feeds the stats.
        StatusData.GetBattleStatus(ref battleStatus, this, level, GetPlayer(), displayLog);
    }

    /// <summary>
    /// Setup the specified level and autoAi.
    /// </summary>
    public void SetupMob(MobRegenData regenData, CHARACTER_TYPE characterType, int characterId, int level)
    {
        // regenData is stored before SetupCommon, so the status and setup steps that follow can
        // read it from data.
        data.regenData = regenData;
        SetupCommon(characterType, characterId, level, PartyIndex.TYPE.None);
        if(data.regenData != null && !string.IsNullOrEmpty(data.regenData.appearAni))
        {
            // Stays hidden until the appearance state shows it; Start enters that state whenever
            // appearAni is set.
            CommonUtil.SetRenderable(this.GetRootGameObject(), false); //hide until they appear from the appear state.
        }
        
        ApplyBattleAbility();
		
        // The regen scale multiplies into data.scale rather than replacing it: 1.0 with a regen
        // scale of 1.5 becomes 1.5.
        if (regenData != null) data.scale *= regenData.scale;
        if(regenData != null && regenData.stageGimmickId > 0)
        {
            GimmickPhaseData gimmickPhaseData = Global.db.GetStageGimmickData(regenData.stageGimmickId);
            if (gimmickPhaseData != null)
            {
                // The gimmick phase derives a new maximum from the computed one, and HP is then
                // refilled to that new maximum.
                status_.MaxHp = gimmickPhaseData.MaxHP(status_.MaxHp);
                SetHP(status_.MaxHp);
            }
        }
        if (data.regenData != null && data.regenData.hideEffect)
        {
            aniCtrl.hideEffect = true;
        }
    }
    public void SetupMob(MobRegenData regenData, int level)
    {
        // Reuses the current characterType and characterId; for a transformed AI that id is the
        // origin's modelId.
        this.SetupMob(regenData, this.characterType, this.characterId, level);
    }
    /// <summary>
    /// The lower-level setup shared by both SetupCommon overloads: it sets identity, clears
    /// counters and the guard point, drops old hit info, assigns a sequence id, and adds
    /// components, but builds no status.
    /// </summary>
    public void SetupCommon(CHARACTER_TYPE _characterType, int modelId, PartyIndex.TYPE _partyIndex)
    {
        partyIndex = _partyIndex;
        characterType = _characterType;
        this.modelId = modelId;
        bonusScore = 0.0f;
        elapsedTime = 3.0f;

        hitInfoSequenceId = 0;
        SkillSequenceId = 0;
        
        SetGuardPoint(-1);

        // HitInfoKey is read before a new AiSequenceId is assigned, so for a mob it still names
        // the previous sequence id, and that stale entry is removed.
        SkillHitInfoManager.Instance.RemoveHitInfo(HitInfoKey);

        if (LevelLoader.Instance != null)
        {
            // Wraps before the increment so the counter never overflows: at int.MaxValue it
            // restarts from 0 and this AI receives 1.
            if (LevelLoader.Instance.AiSequenceId == int.MaxValue)
            {
                LevelLoader.Instance.AiSequenceId = 0;
            }
            ++LevelLoader.Instance.AiSequenceId;
            this.AiSequenceId = LevelLoader.Instance.AiSequenceId;
        }

        AddComponents();
    }

    /// <summary>
    /// Setup the common.
    /// </summary>
    public void SetupCommon(CHARACTER_TYPE _characterType, int _characterId, int _level, PartyIndex.TYPE _partyIndex, TransformationInfo transformInfo = null, bool initSummon = true)
    {
        // Set first so that characterId and partyIndex already resolve through the origin AI
        // during the steps below.
        this.transformInfo = transformInfo;
        SetupCommon(_characterType, _characterId, _partyIndex);
        status_ = AttachStatusData(_level);

        // Players get passive skills from their hero info, which reads the level from the status
        // just attached. Other characters start at full HP, while player HP is left to the status
        // data.
        if (IsPlayer())
        {
            var heroInfo = GetHeroInfo();
            PassiveSkills.Init(skillManager, heroInfo);
        }
        else if (status_ != null)
        {
            this.SetHP(status_.MaxHp);
        }

		if(aniCtrl != null)
		{
			aniCtrl.SetAI(this);
            // Registers signals under AnimationSignalKey, which on its first read becomes ModelId
            // unless it was set earlier.
            aniCtrl.RegistSignalEvent(this.AnimationSignalKey);
		}

        if (skillManager != null && initSummon)
        {
            skillManager.InitSummonSkill();
        }
    }

    /// <summary>
    /// 共通AIを使用する設定かどうか
    /// </summary>
    /// <returns></returns>
    private bool IsUseCommonAI()
    {
        // Mobs never use the shared pattern. Other characters use it in PvP battle world,
        // multiple-AI battles, or tournament PvP when the constant enables it.
        if (this.IsMob())
        {
            return false;
        }
        else if (LevelPlayData.IsPVPBattleWorld())
        {
            return true;
        }
        else if (LevelPlayData.IsMultipleAIBattle())
        {
            return true;
        }
        else if (LevelPlayData.IsTournamentPvp() && Global.constant.TournamentPvpUseCommonAI)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Start()
    /// </summary>
    void Start()
    {
        {
            // Buff icons are linked only outside PvP, and the shared AI pattern is attached before
            // the states are built.
            if (!LevelPlayData.IsPvP())
            {
                LinkBuffIcon();
            }
            if (IsUseCommonAI())
            {
                AttachCustomAI("common_AI");
            }
        }

        // The states must be created here before any Goto call below, since those calls switch
        // among them.
        InitStates();

        InitUI();
		ResetUI();

        if (LevelPlayData.isChaoticMulti())
        {
            InitMulti();
        }

        bool bSkipInitHPBar = false;

        #region STATE

        // Striker and union take priority over party; appearAni picks the appearance state only
        // for characters with neither role.
        if (isStriker || isUnion)
        {
            GotoStrikerState();
        }
        else if (isParty)
        {
            GotoPartyState();
        }
        else
        {
            // The appearance state owns revealing the character, so the HP bar is not shown here
            // either.
            if (data != null && data.regenData != null && !string.IsNullOrEmpty(data.regenData.appearAni))
            {
                GotoAppearanceState();
                bSkipInitHPBar = true;
            }
            else
            {
                GotoIdleState();
            }
        }

        #endregion

        // In PvP the playing player swaps to PvP skill icons and other players start the cooltime
        // routine. Outside PvP only the local player's own character, without a striker, union or
        // party role, changes its icons.
        if (LevelPlayData.IsPvP())
        {
            if (IsPlayingPlayer(false))
            {
                this.ChangePVPSkillIcon();
            }
            else if (IsPlayer())
            {
                StartCoroutine("StartCooltimeRoutine");
            }
        }
        else if (!isStriker && !isUnion && !isParty &&
             IsPlayingPlayer(false))
        {
            //自分じゃないキャラならSkillIcon差し替えはしない.
            if (IsMyPlayer())
            {
                ChangeSkillIcon();
            }
        }

        #region HP/MP

        if (IsPlayer())
        {
            if (IsPlayingPlayer(false))
            {
                if (status_ != null && HUDManager.Instance != null)
                {
                    HUDManager.Instance.UpdateLevel(characterId, status_.level, false);
                }
            }
            else if (LevelPlayData.IsPvP() && !IsStriker)
            {
                if (status_ != null && HUDManager.Instance != null)
                {
                    HUDManager.Instance.UpdateLevel(characterId, status_.level, this.IsEnemy());
                }
            }
        }

        #endregion

        #region ANIMATION_EVENT

        // AlwaysAnimate keeps animations, and the events they send, running while the character is
        // off screen.
        if (aniCtrl != null)
        {
            aniCtrl.SetAnimationCullingType(AnimationCullingType.AlwaysAnimate);
        }
        #endregion

        if (false == bSkipInitHPBar)
        {
            ShowHPBar(true);
        }

        //先に必殺技データをプリロードしておく
        PreLoadSkill();
        RefreshTimeSchedule();
    }

    /// <summary>
    /// A Me target counts as an ally for Me, Friend and IntrusionAlly, and a monster target counts
    /// as an ally for monsters. Any other target type, for example Enemy, gives false.
    /// </summary>
    public bool IsAlleyForEffectDisplay(AI ai)
    {
        if (ai.characterType == CHARACTER_TYPE.Me)
        {
            if ((this.characterType == CHARACTER_TYPE.Me) || 
                (this.characterType == CHARACTER_TYPE.Friend) || 
                (this.characterType == CHARACTER_TYPE.IntrusionAlly))
            {
                return true;

            }
        }
        else if (CommonUtil.IsMonsterType(ai.characterType))
        {
            return CommonUtil.IsMonsterType(this.characterType) ? true : false;
        }
        return false;
    }
    public void ResetForSummonMob(float rate ,float hpRate, AI ownerAI)
    {
        // The die state is switched off before the reset, so a summon reused after dying does not
        // stay in it.
        if (dieState != null && dieState.enabled) dieState.enabled = false;

        if (ownerAI != null && ownerAI.status != null)
        {
            status.SetSummonMobWithOwner(rate ,hpRate, ownerAI);
        }

        this.Reset_Internal();
    }

    /// <summary>
    /// after a battle stage was replayed.
    /// </summary>
    private void Reset_Internal()
    {
        //Initilize
        {
            // Clears the same per-run counters that SetupCommon clears, and sets elapsedTime to
            // the same 3.0 start value.
            bonusScore = 0.0f;
            elapsedTime = 3.0f;
            hitInfoSequenceId = 0;
            SkillSequenceId = 0;
        }

        RideOnProjectile = false;

        IsEnablePlayDieAnimation = true;

        #region STATE

        // Uses the same state choice as Start but reads data.regenData without a null check on
        // data, and it always shows the HP bar afterwards, even when the appearance state is
        // chosen.
        if (isStriker || isUnion)
        {
            GotoStrikerState();
        }
        else if (isParty)
        {
            GotoPartyState();
        }
        else
        {
            if (data.regenData != null && !string.IsNullOrEmpty(data.regenData.appearAni))
            {
                GotoAppearanceState();
            }
            else
            {
                GotoIdleState();
            }
        }

        #endregion

		ShowHPBar(true);
		UpdateHP(GetHP());
    }

    /// <summary>
    /// A level of 1 or more recomputes the status first; the default 0 keeps the current one. The
    /// bonus parameter is not read here.
    /// </summary>
    public void Reset(int level = 0, int bonus = 0)
    {
        if (level >= 1)
        {
            GetBattleStatus(ref status_, level);
        }

        // Without a die state, the Init calls and Reset_Internal are skipped, although the status
        // recompute above has already run.
        if(null == dieState) return;

        if (null != idleState) idleState.Init();
        if (null != targetedState) targetedState.Init();
        if (null != appearState) appearState.Init();
        if (null != hitState) hitState.Init();
        if (null != dieState) dieState.Init();
        if (null != strikerState) strikerState.Init();
        if (null != partyState) partyState.Init();
        if (null != disappearState) disappearState.Init();
        if (null != autoPlayState) autoPlayState.Init();
        if (null != autoPlayIdleState) autoPlayIdleState.Init();

		Reset_Internal ();
    }

    /// <summary>
    /// Recomputing the status can reset HP, so the value read beforehand is written back
    /// afterwards.
    /// </summary>
    public void ResetStatus(int level)
    {
        int hp = GetHP();

        if (level >= 1)
        {
            GetBattleStatus(ref status_, level);
        }

        SetHP(hp);
    }

    /// <summary>
    /// ResetStatus keeps the current HP, and the branch that follows then either keeps a dead
    /// character at 0 or refills a living one to the new maximum.
    /// </summary>
    public void SetLevelUp(int level)
    {
        ResetStatus(level);

        if (this.IsDead()) {  //do not revival by level up. it cause crash by finding invalid target ai.
            SetHP(0);
        } else {
            SetHP(status_.MaxHp);
        }
		UpdateHP (GetHP ());
        BroadcastLevelUp(level);
    }

	/// <summary>
	/// Does nothing without an animation controller or status. Otherwise it refills a living
	/// character, refreshes the HP bar, plays the effect, and updates the HUD level.
	/// </summary>
	public void LevelUpEffect()
	{
		if (aniCtrl == null) {
			return;
        }
        if (status_ == null)
        {
            return;
        }
        if( false == IsDead() )
        {
            SetHP(status_.MaxHp);
        }
		UpdateHP (GetHP ());
		LevelUpAnimation();

        HUDManager.Instance.UpdateLevel(characterId, status_.level, false);
	}

	/// <summary>
	/// Expects aniCtrl and hpBar to be set; the hpBar prefab's level-up is played only when that
	/// prefab exists.
	/// </summary>
	private void LevelUpAnimation()
	{
        aniCtrl.SendEffectSignal("levelup", EFFECTSIGNAL_OPTION.None);
		if( hpBar.prefab )
		{
			hpBar.prefab.LevelUp();
		}
	}

    /// <summary>
    /// Returns false for an empty name or a prefab that fails to load; in both cases the current
    /// component is left unchanged.
    /// </summary>
    private bool AttachCustomAI(string aiPrefab)
    {
        if (string.IsNullOrEmpty(aiPrefab))
        {
            return false;
        }

        // The name is wrapped into a bundle path, so "common_AI" loads
        // "monster/aipattern/common_AI.prefab".
        string pathName = "monster/aipattern/" + aiPrefab + ".prefab";
        var prefab = (GameObject)AssetBundleLoader.Load<GameObject>(pathName);
        if (prefab == null)
        {
            return false;
        }

        GameObject childGameObject = (GameObject)Instantiate(prefab);
        if (childGameObject != null)
        {
            childGameObject.transform.parent = gameObject.transform;
            // The previous component is disabled before the new child's AIComponent replaces it,
            // so only the newest pattern stays enabled.
            if (customAIComponent != null) customAIComponent.enabled = false;

            customAIComponent = childGameObject.GetComponentInChildren<AIComponent>();
            return true;
        }
        else
        {
            Debug.LogErrorPopup(pathName);
        }

        return false;
    }
    #endregion
    #endregion
    #region Not Monobehaviour Functions
    #region COMMON

    #endregion
    #endregion







	    #region SKILLS

    /// <summary>
    /// Scale bounce settings: scaleTimer and scaleTotalTime both start at 0.5, the bounce limits
    /// are 0.9 and 1.25, and scaleBounceTime is 0.4.
    /// </summary>
    private float scaleTimer = 0.5f;
    private float scaleTotalTime = 0.5f;
    private float scaleBounceScaleMax = 1.25f;
    private float scaleBounceScaleMin = 0.9f;
    private float scaleBounceTime = 0.4f;
    #endregion
    #endregion

    #region Variables
    private BuffIconPivot buffIconPivot_;
    private List<HUDBuffIcon> buffIconList = new List<HUDBuffIcon>();
    /// <summary>
    /// Groups the AIs hit by this character according to the SkillFrom source of the hit.
    /// </summary>
    private Dictionary<SkillFrom, List<AI> > dicHittedList = new Dictionary<SkillFrom, List<AI> >();

    bool _waitDeadPacket = false;
    bool forceNavAgentUpdate = true;
    bool hasPathFlag = false;

    /// <summary>
    /// Step effects are stored per ABILITY, with their data in one map and the applied value in the
    /// other.
    /// </summary>
    private Dictionary<ABILITY, StepEffectData> applyStepEffect = new Dictionary<ABILITY, StepEffectData>();
    private Dictionary<ABILITY, float> applyStepEffectValue = new Dictionary<ABILITY, float>();
    private StepEffectHeroData stepEffectHeroData_;
    private bool stepEffectHeroDataSearch = false;

    #endregion

    private SubHitFx subHitFx;

    private BetterList<Vector3> temporaryList;
}
