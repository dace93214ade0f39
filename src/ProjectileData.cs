/*
 * Holds the serialized settings of one projectile, edited in the Unity inspector through the
 * tooltips: launch offsets, speed and acceleration with random spreads, targeting, triggers, hit
 * timing and destruction. Four effect assets are stored as serialized path strings. Property
 * getters load their GameObjects lazily through AssetBundleLoader.LoadEffect and cache them in
 * non-serialized fields, and each path setter drops its cache when the path changes. Load forces
 * those getters to run up front. The copy methods move either everything or one subset into
 * another instance, and needTarget, isTriggerChase and CheckTierCondition derive decisions from
 * the stored flags.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

[Serializable]
public class ProjectileData
{
    public string aniName; //ani 이름

    [TooltipAttribute("발사 기준 본")]
    public string fireBoneName; //기준 본 이름 - Fx 의 Bip001 등의 이름을 적용

    [TooltipAttribute("발사 위치 offset")]
    public Vector3 pos; //offset pos

    [TooltipAttribute("발사 위치 offset random 값 ( 각 x,y,z 에 대해 +,- 범위로 적용 )")]
    public Vector3 rPos; //offset random pos

    [TooltipAttribute("도착 목표 위치")]
    public Vector3 destPos;

    [TooltipAttribute("랜덤 도착 목표 위치")]
    public Vector3 rDestPos;

    [TooltipAttribute("내 위치 기준으로 도착 목표위치 설정")]
    public bool SetDestByMyPos;

    /// <summary>
    /// Together with triggerChaseType this decides needTarget: a trigger needs a target only when
    /// it chases the Target.
    /// </summary>
    [TooltipAttribute("트리거 기능")]
    public bool trigger;

    [TooltipAttribute("트리거가 어디에 붙을 건지 설정\n None:투사체, Hitter:공격자, Target:피격자")]
    public PROJECTILE_CHASE_TYPE triggerChaseType;

    [TooltipAttribute("트리거 딜레이")]
    public float triggerDelay;

    [TooltipAttribute("유저를 따라다니는 형태의 트리거가 형성된 후 유저가 죽거나 태그 하였을때 남은 트리거의 유지시간 동안 작동하게 하는 기능")]
    public PROJECTILE_TAG_TRIGGER tagTrigger;

    [TooltipAttribute("랜덤 속도")]
    public float rSpeed;

    [TooltipAttribute("가속도")]
    public float acceleration;

    [TooltipAttribute("랜덤 가속")]
    public float rAccel;

    [TooltipAttribute("가가속도")]
    public float jerk;

    [TooltipAttribute("랜덤 가가속도")]
    public float rJerk;

    [TooltipAttribute("최대 속도")]
    public float maxSpeed;

    [TooltipAttribute("최대 가속도")]
    public float maxAccel;
    
    [TooltipAttribute("hit 판정 범위")]
    public float range;

    [TooltipAttribute("가로(x축 방향) 포물선")]
    public float xVelocity;

    [TooltipAttribute("가로 포물선 랜덤값")]
    public float rXVelocity;

    [TooltipAttribute("세로(y축 방향) 포물선")]
    public float yVelocity;

    [TooltipAttribute("세로 포물선 랜덤값")]
    public float rYVelocity;

    [TooltipAttribute("생성 딜레이, 실제 스킬 signal 후, delay초가 지나고 생성된다.")]
    public float delay;

    [TooltipAttribute("히트 딜레이, 실제 타겟에게 맞은후 hitDelay 초가 지나고 히트가 일어난다.")]
    public float hitDelay;

    [TooltipAttribute("히트 유지시간, 생성후 maintainHit 시간 만큼 히트 판정을 한다.")]
    public float maintainHit;

    [TooltipAttribute("생성 위치 설정 :\n\n 생성을 타겟 위치에 생성한다")]
    public bool targetPosition; //생성을 타겟 위치에 생성
    
    [TooltipAttribute("생성 위치 설정 :\n\n Normal : targetPosition과 savedPosition등을 사용하여 위치설정\n Projectile : Projectile이 생성하는 Projectile일때 현재 Projectile위치에서 생성")]
    public PROJECTILE_POSITION createPositionType;

    [TooltipAttribute("시전자에게 맞는 순간, 소멸하는 플래그 ( 부메랑 등의 기능에 사용 )")]
    public bool selfHitDestroy;

    [TooltipAttribute("투사체 유지시간")]
    public float time;

    [TooltipAttribute("투사체 발사 대기시간, 생성후 stayTime 동안 발사를 안 하고 대기한다.")]
    public float stayTime;

    [TooltipAttribute("발사 대기 시간중, 히트 판정을 할지에 대한 플래그")]
    public bool stayHit;

    [TooltipAttribute("타겟에게 날아가는 목표 위치; Center : 타겟의 중앙, Top : 타겟의 꼭대기, Bottom : 바닥, RandomPos : 바닥부터 타겟의 꼭대기 사이의 랜덤한 높이, Fix : 생성한 높이에서 바닥에 평행한 높이")]
    public PROJECTILE_DESTPOSITION targetDestPos; //타겟에게 날아갈 createPosition을 어디에 둘 것인가.

    [TooltipAttribute("생성 위치 설정 :\n\n 저장된 위치로 발사, skillInfo 의 multiTargetType 과 관계")]
    public bool savedPosition;

    [TooltipAttribute("targetDestPos 로 결정된 높이에 추가로 부여할 random한 높이")]
    public float rTargetY;

    [TooltipAttribute("히트시 출력할 사운드")]
    public string hitSoundName;   // .wav

    [TooltipAttribute("히트이펙트를 지면에서 생성할지 여무")]
    public bool hitGround;

    /// <summary>
    /// Player is the one value that makes a non-trigger, non-straight projectile not need a target
    /// in needTarget.
    /// </summary>
    [TooltipAttribute("타겟의 형태:\n\n" + 

        "Enemy : 적을 타겟으로 잡음 , \n" +
        "Player : 나를 타겟으로 잡음 ( 나를 따라오는 투사체 ), \n" +
        "EnemyToPlayer : 적을 맞추고 나에게 돌아옴 ( 부메랑 ), " +
        "EnemyPiercing : 적을 맞추고 적을 지나감, \n" +
        "EnemyToEnemy : 적을 맞추고 다른 적에게 이동, \n" +
        "StraightPiercing : 일직선으로 지나감")]
    public TARGETTYPE targetType; //타겟의 형태

    [TooltipAttribute("EnemyToEnemy 에서 다음 적을 탐색할 범위")]
    public float retargetRange;

    [TooltipAttribute("false 일시,\n EnemyToEnemy 에서 다음 적을 가장 가까운 적으로 설정.\n true 일시\n 다음적은 범위내의 랜덤한 적으로 설정")]
    public bool randomReTarget;

    [TooltipAttribute("투사체가 타겟에게 도달하기 전에도 자체적으로 range 범위 안으로 hit check 를 함")]
    public bool selfHitCheck;

    [TooltipAttribute("EnemyToEnemy 에서 타겟에게 도착후 다음 타겟으로 이동하기까지 머무는 시간")]
    public float hitStayTime; //타겟에게 도착후 다음 타겟으로 이동하기까지 머무는 시간

    [TooltipAttribute("투사체가 직선으로 발사")]
    public bool straight;

    /// <summary>
    /// The ByProjPos default, like the other field initializers below, applies only to instances
    /// built in code; values stored in serialized data replace it when the object is deserialized.
    /// </summary>
    [TooltipAttribute("투사체가 직선으로 발사. 타입에 따라 방향에 사용하는 위치가 달라진다.\n" +
        " ByProjPos:프로젝타일 위치와 적의 위치로 방향을 구해서 쏨 (ex> 고스트라이더의 오토바이 같은거)\n" +
        " ByHitterPos:플레이어의 위치와 적의 위치로 방향을 구해서 쏜다.")]
    public PROJECTILE_STRAIGHT straightType = PROJECTILE_STRAIGHT.ByProjPos;

    [TooltipAttribute("straight 가 켜져있을때,\n 투사체가 한 타겟에 중복타격을 입힐지에 대한 여부")]
    public bool multihitWhenStraight;

    [TooltipAttribute("MaxHit 만큼 채우면 스스로 소멸하는 플래그")]
    public bool maxHitDestroy = true;

    [TooltipAttribute("타겟에게 맞는 순간, 소멸하는 플래그")]
    public bool hitDestroy = true;

    [TooltipAttribute("발사 각도, 발사되어야 할 각도에서 angle 만큼 회전된 위치로 발사")]
    public float angle;

    /// <summary>
    /// CopyTo copies this array element by element into a destination array of the same length,
    /// reusing the destination's array when the lengths already match.
    /// </summary>
    [TooltipAttribute("투사체의 경로를 직접 지정하기 위한 배열")]
    public Vector3[] posPath;

    #region 언리얼용 Data
    [TooltipAttribute("히트 기능이 없는 연출용 투사체")]
    public bool isNoHit;

    [TooltipAttribute("이펙트 타입\n" +
        "  Normal : 보통 이펙트\n" +
        " ChainFx : 체인라이트닝용 이펙트")]
    public PROJECTILE_FXTYPE fxType;

    [TooltipAttribute("이동 타입\n 1.Normal : 기본적인 이동 방식\n" +
        " 2.Guided : 유도탄처럼 이동하는 형태\n  XVelocity와 speed가 같으면 90도 angle로 동작)\n" +
        " 3.Snake : Guide와 유사, Speed에 따라 직선거리가 길게 유지됨")]
    public MOVE_TYPE moveType;

    [TooltipAttribute("moveType에 옵션으로 쓰이는 값\n Guided일때:초당 회전할수있는 각도(Degree)\n")]
    public float moveTypeParam;
    #endregion

    #region FX & SOUND Data for Projectile
    [TooltipAttribute("true 일때, 캐릭터가 발사체를 딸라서 같이 이동된다.")]
    public bool followForOwner;

    [TooltipAttribute("followForOwner 가 끝날때, 실행할 다음 애니를 등록, 없으면 실행하지 않는다.\nSkillManager의 nextAni와 중복해서 사용하지 말것")]
    public string followEndAni;

    /// <summary>
    /// Serialized path of the main effect; Prefab loads from it when its cache is empty. Change it
    /// through PrefabPath so the cached GameObject is dropped; writing the field directly leaves
    /// the old cached object in place.
    /// </summary>
    [SerializeField]
    private string prefabPath;

    [SerializeField]
    private string hitPrefabPath;

    [SerializeField]
    private string criHitPrefabPath;

    [SerializeField]
    private string destroyPrefabPath;

    [TooltipAttribute("나갈 경우에 버프가 사라지는 트리거")]
    public bool triggerExitRemove = true;

    /// <summary>
    /// Runtime caches filled by the getters below. Being private without SerializeField, Unity does
    /// not serialize them, so every deserialized instance starts with them null and loads on first
    /// read.
    /// </summary>
    private GameObject prefab;
    private GameObject hitPrefab;
    private GameObject criHitPrefab;
    private GameObject destroyPrefab;
    #endregion

    [TooltipAttribute("속도 : 초당 이동 거리")]
    public float speed = 10.0f;

    /// <summary>
    /// Pairs the serialized path with its cached GameObject: a changed path clears the cache
    /// through the Prefab setter, so the next read of Prefab loads from the new path.
    /// </summary>
    public string PrefabPath
    {
        get
        {
            return prefabPath;
        }

        set
        {
            // Assigning the same path again keeps the already loaded object instead of forcing
            // another load.
            if (prefabPath != value)
            {
                prefabPath = value;
                this.Prefab = null;
            }
        }
    }

    public string HitPrefabPath
    {
        get
        {
            return hitPrefabPath;
        }

        set
        {
            if (hitPrefabPath != value)
            {
                hitPrefabPath = value;
                this.HitPrefab = null;
            }
        }
    }

    public string CriHitPrefabPath
    {
        get
        {
            return criHitPrefabPath;
        }

        set
        {
            if (criHitPrefabPath != value)
            {
                criHitPrefabPath = value;
                this.CriHitPrefab = null;
            }
        }
    }

    public string DestroyPrefabPath
    {
        get
        {
            return destroyPrefabPath;
        }

        set
        {
            if (destroyPrefabPath != value)
            {
                destroyPrefabPath = value;
                this.DestroyPrefab = null;
            }
        }
    }

    /// <summary>
    /// Lazy loader: returns the cached object if present, otherwise loads it from PrefabPath and
    /// caches the result. With an empty or null path nothing is loaded and null is returned; if the
    /// load yields null, the next read tries again. Because the check uses Unity's object equality,
    /// a destroyed cached object also counts as missing and is reloaded.
    /// </summary>
    public GameObject Prefab
    {
        get
        {
            if (prefab != null)
            {
                return prefab;
            }

            if (!string.IsNullOrEmpty(this.PrefabPath))
            {
                prefab = AssetBundleLoader.LoadEffect( this.PrefabPath );
            }

            return prefab;
        }

        // Overrides the cache without touching the path; assigning null makes the next read reload
        // from PrefabPath.
        set
        {
            prefab = value;
        }
    }

    /// <summary>
    /// Same lazy load and cache as Prefab, for the hit effect.
    /// </summary>
    public GameObject HitPrefab
    {
        get
        {
            if (hitPrefab != null)
            {
                return hitPrefab;
            }

            if (!string.IsNullOrEmpty(this.HitPrefabPath))
            {
                hitPrefab = AssetBundleLoader.LoadEffect(this.HitPrefabPath);
            }

            return hitPrefab;
        }

        set
        {
            hitPrefab = value;
        }
    }

    /// <summary>
    /// Same lazy load and cache as Prefab, for the critical-hit effect.
    /// </summary>
    public GameObject CriHitPrefab
    {
        get
        {
            if (criHitPrefab != null)
            {
                return criHitPrefab;
            }

            if (!string.IsNullOrEmpty(this.CriHitPrefabPath))
            {
                criHitPrefab = AssetBundleLoader.LoadEffect(this.CriHitPrefabPath);
            }

            return criHitPrefab;
        }

        set
        {
            criHitPrefab = value;
        }
    }

    /// <summary>
    /// Same lazy load and cache as Prefab, for the destroy effect; the emptiness check reads the
    /// backing field, which holds the same value as DestroyPrefabPath.
    /// </summary>
    public GameObject DestroyPrefab
    {
        get
        {
            if (destroyPrefab != null)
            {
                return destroyPrefab;
            }

            if (!string.IsNullOrEmpty(this.destroyPrefabPath))
            {
                destroyPrefab = AssetBundleLoader.LoadEffect(this.DestroyPrefabPath);
            }

            return destroyPrefab;
        }

        set
        {
            destroyPrefab = value;
        }
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so this is true either for a non-trigger, non-straight
    /// projectile whose targetType is not Player, or for a trigger that chases the Target. For
    /// example, trigger=false, straight=false, targetType=Enemy gives true; trigger=true with
    /// triggerChaseType=Hitter gives false; trigger=false with straight=true gives false whatever
    /// targetType is.
    /// </summary>
    public bool needTarget
    {
        get
        {
            return (!trigger && !straight && targetType != TARGETTYPE.Player ||
                     (trigger && triggerChaseType == PROJECTILE_CHASE_TYPE.Target));
        }
    }

    /// <summary>
    /// True for every chase type except None, including Hitter and Target; it does not look at the
    /// trigger flag.
    /// </summary>
    public bool isTriggerChase
    {
        get
        {
            return (this.triggerChaseType != PROJECTILE_CHASE_TYPE.None);
        }   
    }

    /// <summary>
    /// Reads each effect getter once, so every asset with a non-empty path is loaded and cached
    /// before use instead of on the first hit or destroy; Cache receives the results.
    /// </summary>
    public void Load()
    {
        Cache(this.Prefab);
        Cache(this.HitPrefab);
        Cache(this.CriHitPrefab);
        Cache(this.DestroyPrefab);
    }

    /// <summary>
    /// 티어 조건이 맞는지 체크 
    /// </summary>
    public bool CheckTierCondition(TIER _tierGrade)
    {
        // Normal accepts any tier; Tier1 and Tier2 accept only TIER.ONE and TIER.TWO respectively,
        // so a Tier1 projectile checked with TIER.TWO returns false.
        switch (tierCondition)
        {
            case PROJECTILE_TIER.Normal:
                return true;
            case PROJECTILE_TIER.Tier1:
                if (_tierGrade == TIER.ONE) return true;
                else return false;
            case PROJECTILE_TIER.Tier2:
                if (_tierGrade == TIER.TWO) return true;
                else return false;
        }

        // Any tierCondition value not handled by the cases above is rejected.
        return false;

    }

    void Cache(GameObject o)
    {
    }

    /// <summary>
    /// Builds a multi-line dump of the settings for inspection, one "name = value" line per field,
    /// indented under section headers.
    /// </summary>
    public string ToTestString(bool isSimple = true )
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("    aniName = ").Append(aniName).Append("\n" );
        sb.Append("    range = ").Append(range).Append("\n");
        sb.Append("    life time = ").Append(time).Append("\n" );
        sb.Append("    isNoHit = ").Append(isNoHit).Append("\n");

        sb.Append("    Trigger :" ).Append("\n" );
        sb.Append("     trigger = ").Append(trigger).Append("\n");
        sb.Append("     triggerChaseType = ").Append(triggerChaseType).Append("\n" );
        sb.Append("     triggerDelay = ").Append(triggerDelay).Append("\n");

        // With isSimple true (the default) only the basic and trigger lines are written; false
        // adds the position and target, effect, hit and destroy sections.
        if (!isSimple)
        {
            sb.Append("    Pos & Target :" ).Append("\n" );
            sb.Append("     targetType = ").Append(targetType).Append("\n");
            sb.Append("     savedPosition = ").Append(savedPosition).Append("\n");
            sb.Append("     SetDestByMyPos = ").Append(SetDestByMyPos).Append("\n");
            sb.Append("     targetPosition = ").Append(targetPosition).Append("\n");
            sb.Append("     createPositionType = ").Append(createPositionType).Append("\n");

            sb.Append("     retargetRange = ").Append(retargetRange).Append("\n");
            sb.Append("     randomReTarget = ").Append(randomReTarget).Append("\n");
            sb.Append("     straight = ").Append(straight).Append("\n");
            sb.Append("     straightType = ").Append(straightType).Append("\n");
            sb.Append("     multihitWhenStraight = ").Append(multihitWhenStraight).Append("\n");

            sb.Append("     multihitWhenStraight = ").Append(multihitWhenStraight).Append("\n");
            sb.Append("     followForOwner = ").Append(followForOwner).Append("\n");
            sb.Append("     followEndAni = ").Append(followEndAni).Append("\n");

            sb.Append("     moveType = ").Append(moveType).Append("\n");
            sb.Append("     moveTypeParam = ").Append(moveTypeParam).Append("\n");

            sb.Append("    Fx :" ).Append("\n" );
            sb.Append("     fxType = ").Append(fxType).Append("\n");
            sb.Append("     hitGround = ").Append(hitGround).Append("\n" );
            sb.Append("     hitSoundName = ").Append(hitSoundName).Append("\n");

            sb.Append("    Hit :" ).Append("\n" );
            sb.Append("     stayTime = ").Append(stayTime).Append("\n" );
            sb.Append("     stayHit = ").Append(stayHit).Append("\n" );
            sb.Append("     hitDelay = ").Append(hitDelay).Append("\n");
            sb.Append("     maintainHit = ").Append(maintainHit).Append("\n");
            sb.Append("     selfHitCheck = ").Append(selfHitCheck).Append("\n");
            sb.Append("     dodgeIgnore = ").Append(dodgeIgnore).Append("\n");


            sb.Append("    Destroy :" ).Append("\n" );
            sb.Append("     selfHitDestroy = ").Append(selfHitDestroy).Append("\n");
            sb.Append("     hitDestroy = ").Append(hitDestroy).Append("\n");
            sb.Append("     maxHitDestroy = ").Append(maxHitDestroy).Append("\n");
            sb.Append("     destroyCondition = ").Append(destroyCondition).Append("\n");
        }

        return sb.ToString();
    }

    /// <summary>
    /// Copies all settings into dst: first the member copy done by CommonUtil with no exclusion
    /// list, then the posPath points, then the hit, critical-hit and destroy effect data and sound
    /// settings. dst must already be an instance, since its fields are written and its posPath is
    /// read.
    /// </summary>
    public void CopyTo(ref ProjectileData dst)
    {
        List<string> excludeNames = null;

        CommonUtil.CopyPrimitiveMemberTo<ProjectileData>(this, ref dst, excludeNames);

        // The destination array is replaced only when it is missing or its length differs. For
        // example, a 3-point source with a 3-point destination reuses the destination array, while
        // a 2-point destination gets a new 3-element array.
        if (dst.posPath == null || this.posPath.Length != dst.posPath.Length )
        {
            dst.posPath = null;
            dst.posPath = new Vector3[this.posPath.Length];
        }

        // Vector3 is a value type, so each assignment stores the point itself and later edits to
        // the source path do not change dst.
        for (int i = 0; i < dst.posPath.Length; ++i)
        {
            dst.posPath[i] = this.posPath[i];
        }

        // Runs last, so after the copy the effect fields it writes hold the source's values.
        this.CopyFxAndSoundDataTo(ref dst);
    }

    #region 투사체 관련 설정 공용 : 이동관련

    /// <summary>
    /// Copies only a chosen set of movement, timing, placement and straight-flight settings into
    /// dst, leaving its triggers, hit range, effects and destruction settings as they were.
    /// </summary>
    public void CopyMoveDataTo( ref ProjectileData dst )
    {
        dst.speed = this.speed;
        dst.rSpeed = this.rSpeed;

        dst.acceleration = this.acceleration;
        dst.rAccel = this.rAccel;

        dst.jerk = this.jerk;
        dst.rJerk = this.rJerk;

        dst.maxSpeed = this.maxSpeed;
        dst.maxAccel = this.maxAccel;

        dst.xVelocity = this.xVelocity;
        dst.rXVelocity = this.rXVelocity;

        dst.yVelocity = this.yVelocity;
        dst.rYVelocity = this.rYVelocity;

        dst.delay = this.delay;
        dst.hitDelay = this.hitDelay;        

        dst.targetPosition = this.targetPosition;
        dst.createPositionType = this.createPositionType;

        dst.moveType = this.moveType;
        dst.moveTypeParam = this.moveTypeParam;

        dst.followForOwner = this.followForOwner;
        dst.followEndAni = this.followEndAni;

        dst.targetDestPos = this.targetDestPos;
        dst.rTargetY = this.rTargetY;

        dst.savedPosition = this.savedPosition;
        dst.angle = this.angle;

        dst.straight = this.straight;
        dst.straightType = this.straightType;

        dst.multihitWhenStraight = this.multihitWhenStraight;     
    }
    #endregion


    /// <summary>
    /// Copies the hit, critical-hit and destroy effect paths together with their cached
    /// GameObjects, plus the hit sound and ground flag; the main prefab and its path are not
    /// included. Writing the backing fields directly skips the path setters, so dst's caches take
    /// the source's objects rather than being cleared.
    /// </summary>
    public void CopyFxAndSoundDataTo( ref ProjectileData dst )
    {
        dst.hitPrefab = this.hitPrefab;
        dst.hitPrefabPath = this.hitPrefabPath;

        dst.criHitPrefab = this.criHitPrefab;
        dst.criHitPrefabPath = this.criHitPrefabPath;

        dst.destroyPrefab = this.destroyPrefab;
        dst.destroyPrefabPath = this.destroyPrefabPath;

        dst.hitSoundName = this.hitSoundName;
        dst.hitGround = this.hitGround;
    }

    /// <summary>
    /// Copies only the four destruction settings; tierCondition and dodgeIgnore stay as they were
    /// in dst.
    /// </summary>
    public void CopyDestroyAndConditionDataTo( ref ProjectileData dst )
    {
        dst.maxHitDestroy = maxHitDestroy;
        dst.destroyCondition = destroyCondition;
        dst.hitDestroy = hitDestroy;
        dst.selfHitDestroy = selfHitDestroy;
    }

    /// <summary>
    /// Chooses between the usual removal rules and removal by the configured time; copied with the
    /// other destroy settings in CopyDestroyAndConditionDataTo.
    /// </summary>
    [TooltipAttribute("Projectile의 제거조건\n\n" +
        " Normal : 여러가지 기존 조건에 의해 제거됨 (MaxHitDestroy나 Time에 의해)\n" +
        " WaitForDestroyTime : 설정된 Time값에 의해 제거됨")]
    public PROJECTILE_DESTROY_CONDITION destroyCondition;

    /// <summary>
    /// Read by CheckTierCondition to decide whether this projectile applies for a given tier.
    /// </summary>
    [TooltipAttribute("Normal : Tier에 상관없이 출력, Tier1 : 티어1일때만 출력, Tier2 : 티어2일때만 출력")]
    public PROJECTILE_TIER tierCondition;

    /// <summary>
    /// Listed in the detailed ToTestString output under the hit section.
    /// </summary>
    [TooltipAttribute("회피 무시: 피격시 대상의 회피 무시 처리")]
    public DodgeIgnore dodgeIgnore;
}
