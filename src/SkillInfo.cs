using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 테이블에 등록된 각 스킬의 정보
/// </summary>
[System.Serializable]
public class SkillInfo
{
    // Attack의 Animation 이름
    public string aniName;
    [Tooltip("true 라면 스킬 사용시에 타겟을 향해 몸을 돌리고, false 라면 타겟을 향해 방향을 돌리지 않는다.")]
    public bool LookTarget = true;
    // 스킬 시전 거리
    [Tooltip("스킬 시전 거리")]
    public float range = 1.5f;
    [Tooltip("False일때, 자동 전투가 아닐때 적에게 dash 사용 안함")]
    public bool dashToTarget = true;                                // false : 자동 전투가 아닐때 적에게 dash 사용 안함
    // 스킬 타격시 사거리 검증여부
    //
    // Projectile에는 사용되지 않으며,
    // OnSignal에서 체크함
    // (스킬발동과 상관없이 타격검사에서만 사용됨) 
    //
    // true 라면 타격시점에 range 보다 타겟이 멀 경우에는 타격이 취소, 
    // false 라면 타격시점에 range 밖에 있더라도 타겟에게 강제로 타격
    // 스킬은 발동됨. 타격에 대한 처리만 영향을 미침
    [Tooltip("스킬 타격시 사거리 검증여부\nProjectile에는 사용되지 않으며,\nOnSignal에서 체크함\n(스킬발동과 상관없이 타격검사에서만 사용됨) \n\ntrue 라면 타격시점에 range 보다 타겟이 멀 경우에는 타격이 취소, \nfalse 라면 타격시점에 range 밖에 있더라도 타겟에게 강제로 타격\n스킬은 발동됨. 타격에 대한 처리만 영향을 미침")]
    public bool checkRange = true;                          // Skill 시 Range Check를 할 것인가 여부(false가 기존방식)
    [Tooltip("투사체 사용 여부 ; true 일 시 projectileManager 를 참조")]
    public bool projectile;                                         // 투사체 사용 여부

    [Tooltip("다중 투사체 : 하나의 애니메이션 클립에 여러개의 투사체를 생성할 경우 사용. \n\n양수일 경우. 각각의 투사체는 aniName.0, aniName.1 의 형식으로 각각의 투사체에 대한 속성을 지정.\n음수일 경우 여러개의 투사체는 모두 aniName 의 형식으로 전부 같은 투사체를 사용")]
    public int multiProjectile;                               // 다중 투사체 ( 하나의 애니메이션 클립에 여러개의 투사체를 생성할 경우 사용, -1 : 속성은 공유, aniName 을 사용, 1 이상 : 각각 속성을 별도 관리, aniName.0 ~ aniName.9 순, 단일타격 아닐시 Signal당 1회 발사, Signal ~ +0.7sec 의 텀으로 발사)        -1 : 각각 모두 aniname <-> 1~M : 모든 투사체 aniname.0 ~ aniname.M 참조        0 : 단일투사체
    [Tooltip("시그널 한 번에 모든 다중투사체를 생성할지 여부, true 면 signal 한 번에 multiProjectile 만큼의 투사체가 생성되며, false 라면 signal 이 올 때마다 한개씩 순차적으로 생성된다.")]
    public bool multiCreateOnSignal;                        // Signal 에 여러개가 생성됨
    [Tooltip("다중 타겟 투사체 탐색 범위, 메인으로 잡은 타겟 외에 다른 적들에게 한번에 투사체를 발사할때 사용. 해당 범위 안에 있는 최대 multiProjectile 마리의 적에게 투사체가 날아간다.")]
    public int separateTargetRange;         // 다중 투사체 타겟 설정 범위( 플레이어와 타겟 사이의 거리를 기준으로 해당 범위에 들어가는 타겟을 찾음 )
    [Tooltip("다중 타겟 투사체 탐색 기준.\n\nNone 다중 타겟 사용 안 함(단일타겟에 무조건 Hit),\nPlayer 플레이어 주변으로 탐색,\nTarget 타겟 주변으로 탐색, SavedPosition 사용 안 함\nNoHit:타겟을 설정하지 않음")]
    public MULTITARGET_TYPE separateTargetType;     // 다중 타겟 투사체 탐색 기준 (Intermediate 는 Projectile 에 적용되지 않음)
    [Tooltip("범위 내의 적이 다중투사체 개수보다 많을 경우 우선순위설정 여부; false 일 경우, 가까운 적부터 순서대로 타겟설정, true 라면 범위 내의 랜덤한 적에게 설정.")]
    public bool randomSeparateTarget;               // 범위 내의 적이 다중투사체 개수보다 많을 경우 우선순위 설정(false : 가까운적부터 설정, true : 범위 내의 랜덤한 적에게 설정)
    [Tooltip("범위 내의 적이 다중투사체 개수보다 적을 경우 중복 타격 여부; false : 무조건 한 적에게 한개의 투사체만 발사하고 남은 투사체는 무시, true : 한 적이 두개 이상의 투사체를 맞는 것이 가능")]
    public bool hitOnDuplicate;                             // 범위 내의 적이 다중투사체 개수보다 적을 경우 중복 타격 여부(false : 무조건 한 적에게 한개의 투사체만 발사하고 남은 투사체는 무시, true : 한 적이 두개 이상의 투사체를 맞는 것이 가능)
    [Tooltip("false 라면 Move 시에 방향을 타겟을 향해서 변경하며, true 라면 타겟의 방향에 상관없이 현재 자신이 바라보고 있는 방향으로 이동한다.")]
    public bool OffensiveLine;                              // 공격시 방향 설정 선(false 라면 Move 시에 방향을 타겟을 향해서 변경하며, true 라면 타겟의 방향에 상관없이 현재 자신이 바라보고 있는 방향으로 이동한다.)
    [Tooltip("범위타격 시에 피격범위 설정 기준; \n\nNone 범위타격 사용 안 함(단일타겟에 무조건 Hit),\nPlayer 플레이어 주변으로 히트,\nTarget 타겟 주변으로 히트, SavedPosition 저장된 위치 기준으로 히트(signal 을 통해 저장 시점을 조절하거나 없을 경우 애니메이션이 시작되는 프레임)\nNoHit : Hit체크를 하지 않음")]
    public MULTITARGET_TYPE multiTargetType;                  // 범위타격 사용여부(None 범위타격 사용 안 함(단일타겟에 무조건 Hit), Player 플레이어 주변으로 히트, Target 타겟 주변으로 히트, SavedPosition 저장된 위치 기준으로 히트(signal 을 통해 저장 시점을 조절하거나 없을 경우 애니메이션이 시작되는 프레임) )
    [Tooltip("충돌영역 중심점 Offset")]
    public float collisionPivotZ;           // 스프링 타격범위 체크 피벗 ( 기본 : 자신의 위치, +n : 앞쪽에서부터 n 만큼 z 방향으로 밀린 위치, -n : 뒤쪽에서부터 n 만큼 (-z)방향으로 밀린 위치  )
    [Tooltip("True라면,\n 스킬 시작될때 스킬 사거리 내에 타겟이 있는지 체크하고, 있으면 스킬 사용/없으면 스킬사용않함")]
    public bool checkRangeWhenSkill;                    // true라면 스킬 시작될때 스킬 사거리 내에 타겟이 있는지 체크하고, 있으면 스킬 사용 / 없으면 스킬사용않함
    [Tooltip("moveStartFrame, moveEndFrame 사이에 타겟위치까지 이동한다. \n스킬Range 범위내에 타겟이 있을때만 이동함")]
    public bool moveToTarget;                           // 목표까지 이동
    [Tooltip("movetoTarget 중심점 Offset")]
    public float movetoTargetPivotZ;        // movetoTarget 중심점 Offset
    [Tooltip("범위타격 각도 - SimpleCollision 참조")]
    public float angle;                                     // 범위타격 각도 - SimpleCollision 참조
    [Tooltip("범위타격 너비 - SimpleCollision 참조")]
    public float width;                                     // 범위타격 너비 - SimpleCollision 참조
    [Tooltip("범위타격 반지름 - SimpleCollision 참조    ")]
    public float radius;                                    // 범위타격 반지름 - SimpleCollision 참조
    [Tooltip("데미지 배율 ( 몬길때는 직접 사용하다가, 현재 마블에서는 테이블로 관리중. 프로그램 내부적으로는 사용중 )")]
    public float damageMul = 1;
    [Tooltip("다단히트 히트 간격")]
    public int hitInterval;                                 // 다단히트 히트 간격
    [Tooltip("다단히트 최대 타격 횟수")]
    public int maxHitCount = 1;
    [Tooltip("스킬 종료 프레임")]
    public int endFrame;                                        // 스킬 종료 프레임        // -base
    [Tooltip("스킬 후딜")]
    public float afterDelay;                                    // 스킬 후딜
    [Tooltip("이동 속도")]
    public float moveSpeed;                                 // 이동 속도            // -base : 이동속도
    [Tooltip("x축 이동 속도")]
    public float moveXSpeed;
    [Tooltip("이동 시작 프레임")]
    public int moveStartFrame;                      // 이동 시작 프레임
    [Tooltip("이동 종료 프레임")]
    public int moveEndFrame;                            // 이동 종료 프레임
    [Tooltip("회전 타입\n"
        +" -참고:RotateToTarget, moveToTarget이 켜져있을때는 RotateType이 무시됨\n\n"
        +"-RotateAngleValueLegacy:rotateAngle 만큼회전\n"+
        "  (rotageAngle를 넘게 회전하는버그있음)\n"+
        "-RotateAngleValue:rotateAngle 만큼회전 \n"+
        "-RotateTargetLeft:타겟까지 왼쪽 회전 \n"+
        "-RotateTargetRight:타겟까지 오른쪽 회전")]
    public SkillRotateType rotateType;       // 회전타입 ( 0.RotateAngleValueLegacy : rotateAngle 만큼 회전, 1.RotateAngleValue : rotateAngle 만큼 회전, 2.RotateTargetLeft : 타겟까지 왼쪽회전, 3.RotateTargetRight : 타겟까지 오른쪽회전   )
    [Tooltip("회전 각도\n rotateToTarget이 꺼져있어야 동작함")]
    public float rotateAngle;                               // 회전 각도, RotateToTargett이 false여야 동작함
    [Tooltip("회전 시 무조건 타겟을 바라볼지 여부")]
    public bool rotateToTarget;                             // 회전 시 무조건 타겟을 바라볼지 여부
    [Tooltip("초당 회전할 최대 각도\n서서히 회전하려면 이 값이 설정되어야 함")]
    public float maxRotateAngleSpeed;               // 회전 시 초당 회전할 최대 각도(서서히 회전하려면 이 값이 설정되어야 함)
    [Tooltip("회전 시작 프레임")]
    public int rotateStartFrame;                        // 회전 시작 프레임
    [Tooltip("회전 종료 프레임")]
    public int rotateEndFrame;                              // 회전 종료 프레임

    [Tooltip("히트시 버프 적용여부, 기본값은 사용시 자동으로 버프 적용(false)")]
    public bool onHitBuff = false;                  // 히트시 버프 적용여부, 기본값은 사용시 자동으로 버프 적용(false)
    public int skillId;                                                 // 1000번대는 스캔 채집 등이나 기존 컨텐츠용 스킬임
    [Tooltip("타겟 타입")]
    public TARGET_HITTYPE targetHitType;            // 타겟 타입
    [Tooltip("기본 히트 관련 설정")]
    public HitData normalHit;                               // 기본 히트 관련 설정
    [Tooltip("크리티컬 히트 관련 설정")]
    public HitData criticalHit;                             // 크리티컬 히트 관련 설정
    [Tooltip("히트시 카메라 흔들림 여부")]
    public bool shakedWhenHit = true;               // 히트시 카메라 흔들릴지 여부
    [Tooltip("카메라 흔들림 진폭")]
    public float shakeAmplification;                // 카메라 흔들림 진폭
    [Tooltip("Die시 KnockBackDie Ani 출력")]       public bool isKnockBackDie;                 // Die시 KnockBackDie Ani 출력
    [Tooltip("Die시 KnockBackDie Ani 포스값")]     public float knockBackDieForce;             // Die시 KnockBackDie Ani 포스값
    [Tooltip("히트시 출력 사운드")]                                         
    public string hitSoundName;                             // 히트시 출력 사운드
    [Tooltip("현재 애니메이션이 끝나고 재생할 애니메이션 ( 적이 있을 때 )")]
    public string nextAni;  // 현재 애니메이션이 끝나고 재생할 애니메이션 ( 적이 있을 때 )
    [Tooltip("NotUse=리타겟팅하지 않음, ExcludeCurrentTarget=때리던 타켓제외")]    public NEXTANI_RETARGET_TYPE nextAniRetarget;
    [Tooltip("현재 애니메이션이 끝나고 재생할 애니메이션 ( 적이 없을 때 )")]
    public string endAni;   // 현재 애니메이션이 끝나고 재생할 애니메이션 ( 적이 없을 때 )
    [Tooltip("타겟 확인 여부, true 라면 Signal 받을 시점에 사거리 안에 적이 없으면 스킬이 캔슬된다.\nProjectile에는 적용되지 않음")]
    public bool checkTarget;            // projectile 에는 적용되지 않음.    true : Signal 받을 시점에 사거리 안에 적이 없으면 스킬 캔슬, false : 타겟 확인 안함
    [Tooltip("가드포인트 무시 여부\n 고스트라이더의 6성스킬처럼 꼭 당겨서 때려야하는 스킬에 사용")]
    public bool ignoreGuardPoint;
    /// <summary>
    /// A value of -1 means the index is not assigned yet. OriginSkillIndex falls back to this
    /// value.
    /// </summary>
    public int skillIndex = -1;

    /// <summary>
    /// next 이동, 회전 값. 하나의 애니메이션에서 복수의 이동값을 설정하기 위해 사용.
    /// </summary>
    [Tooltip("next 이동, 회전 값. 하나의 애니메이션에서 복수의 이동값을 설정하기 위해 사용.")]
    public SkillRotateType nextRotateType;       // 회전타입 ( 0.RotateAngleValueLegacy : rotateAngle 만큼 회전, 1.RotateAngleValue : rotateAngle 만큼 회전, 2.RotateTargetLeft : 타겟까지 왼쪽회전, 3.RotateTargetRight : 타겟까지 오른쪽회전   )
    public bool nextMoveToTarget;                               // 목표까지 이동
    public float nextMovetoTargetPivotZ;        // movetoTarget 중심점 Offset
    public float nextMoveSpeed;                                 // 이동 속도            // -base : 이동속도
    public float nextMoveXSpeed;
    public float nextMoveStartFrame;                        // 이동 시작 프레임
    public float nextMoveEndFrame;                              // 이동 종료 프레임
    public float nextRotateAngle;                               // 회전 각도, RotateToTargett이 false여야 동작함
    public bool nextRotateToTarget;                             // 회전 시 무조건 타겟을 바라볼지 여부
    public float nextMaxRotateAngleSpeed;               // 회전 시 초당 회전할 최대 각도(서서히 회전하려면 이 값이 설정되어야 함)
    public int nextRotateStartFrame;                        // 회전 시작 프레임
    public int nextRotateEndFrame;
    /// <summary>
    /// Guards Init so the legacy entries are inserted into the lists only once.
    /// </summary>
    private bool rebuildMoveRotateList = false;
    private int moveIndex = 0;
    public SkillMoveData CurrentMove
    {
        get
        {
            // Returns null when the index is outside the list, for example when the list is empty.
            if (moveList.Valid(moveIndex) == true)
            {
                return moveList[moveIndex];
            }
            return null;
        }
    }

    private int rotateIndex = 0;
    public SkillRotateData CurrentRotate
    {
        get
        {
            if (rotateList.Valid(rotateIndex) == true)
            {
                return rotateList[rotateIndex];
            }
            return null;
        }
    }

    /// <summary>
    /// This rewinds to the first entry without touching the list itself.
    /// </summary>
    public void ResetMove()
    {
        moveIndex = 0;
    }

    public void ResetRotate()
    {
        rotateIndex = 0;
    }

    public bool NextMove()
    {
        // The index advances only while a further entry exists. At the last entry it stays put and
        // returns false.
        if (moveList.Valid(moveIndex + 1) == true)
        {
            ++moveIndex;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same rule as NextMove: the index stays on the last rotation and false is returned.
    /// </summary>
    public bool NextRotate()
    {
        if (rotateList.Valid(rotateIndex + 1) == true)
        {
            ++rotateIndex;
            return true;
        }
        return false;
    }

    [Tooltip("취소 가능 프레임, 이동키로 취소가 가능한 프레임. 0일 경우는 제일 첫 skill Signal 을 받는 시점으로 설정")]
    public float cancelFrame;               // 입력가능 프레임
    [Tooltip("스킬이 사용중 취소되었을때, 노출되던 스킬 이펙트를 사라지게 할지 여부")]
    public bool stopEffectWhenCancel;
    /// <summary>
    /// Not serialized, so it is not saved with the skill data or shown in the inspector.
    /// </summary>
    [NonSerialized, HideInInspector]
    public float cancelTime;

    // 스킬 취소에 관한 정보
    // ATTACK_SIGNAL에 의해서만 입력가능, 편의성을 위해 따로 저장

    [Tooltip("기본적인 HitEffect 외에 추가적인 Hit 연출에 사용")]
    public SubHitFxType subHitFxType;
    /// <summary>
    /// Hits landed during the current use. It is cleared by Init and Reset.
    /// </summary>
    private int hitCount;
    [NonSerialized, HideInInspector]
    public List<BuffData> buffList;

    [NonSerialized, HideInInspector]
    public bool hasButton;

    [NonSerialized, HideInInspector]
    public bool usedAutoAbililty;


#region Data

    [Tooltip("로비에서 스킬 미리보기 출력여부 설정")]
    public bool preview = true;
    private SkillData data;

    /// <summary>
    /// This holds the first skill index, since skillIndex can change later. A value of -1 marks it
    /// as unset.
    /// </summary>
    private int originSkillIndex = -1; // 원래의 스킬인덱스, 변경될 수 있는 skillIndex 를 대체하기 위해 도입됨

    [NonSerialized, HideInInspector]
    public bool usable = true;//if not usable, SkillButton.DimmedButton() return.
    private bool ownerIsMob = false;

    public void ChangeSkillId(int id)
    {
        if (this.skillId != id)
        {
            // This lookup does not pass ownerIsMob. If no row exists, the current skillId, data
            // and buffs are kept unchanged.
            SkillData data = Global.db.GetSkillData(id);
            if (data == null)
            {
                Debug.LogError(LogFilter.SKILL, "Change Skill Id Error:" + id);
                return;
            }

            this.skillId = id;
            this.data = data;
            SetBuffList();
        }
    }

    /// <summary>
    /// After the first Init, this list starts with the legacy move entries, followed by the entries
    /// authored here.
    /// </summary>
    public List<SkillMoveData> moveList = new List<SkillMoveData>();

    /// <summary>
    /// After the first Init, this list starts with the legacy rotate entries, followed by the
    /// entries authored here.
    /// </summary>
    public List<SkillRotateData> rotateList = new List<SkillRotateData>();

    public BuffData HasDebuff
    {
        get
        {
            if (buffList != null)
            {
                // Returns the first buff whose IsDebuff() is true, or null.
                return buffList.Find(a1 => { bool a = true; return a == a1.IsDebuff(); });
            }

            return null;
        }
    }

    public int OriginSkillIndex
    {
        get
        {
            // A negative originSkillIndex means it was never set. In that case the current
            // skillIndex stands in for it.
            if (originSkillIndex < 0)
                return skillIndex; // skillIndex 가 초기화되지 않았음;
            else
                return originSkillIndex;
        }
        set
        {
            originSkillIndex = value;
        }
    }

    public bool IsSetupOriginSkillIndex
    {
        get
        {
            // This is true once OriginSkillIndex has been assigned a value of 0 or more.
            return originSkillIndex >= 0;
        }
    }

    public SkillData Data
    {
        get
        {
            // Data is loaded lazily, using ownerIsMob to pick the table. A missing row is not
            // cached, so every access retries the lookup and returns null until one is found.
            if (this.data == null)
            {
                this.data = Global.db.GetSkillData(skillId, ownerIsMob);
                if (this.data == null)
                {
                    return null;
                }

                // The buff list is rebuilt from the same data that was just loaded, so buffList
                // always matches the current Data.
                SetBuffList();
            }

            return data;
        }
        set
        {
            // Setting Data rebuilds buffList from it. Assigning null therefore fails inside
            // SetBuffList, because it reads Data.abilityGroupId.
            this.data = value;
            SetBuffList();
        }
    }

    public float CriticalRate
    {
        get
        {
            if (Data == null)
            {
                Debug.LogError("Skill Data is null" + skillId, LogFilter.SYSTEM);
                return 0;
            }

            return Data.criticalRate;
        }
    }

    public ATTACKTYPE AttackType
    {
        get
        {
            if (Data == null)
            {
                Debug.LogError("Skill Data is null" + skillId, LogFilter.SYSTEM);
                return ATTACKTYPE.Physical;
            }

            return Data.attackType;
        }
    }

    public float CoolTime
    {
        get
        {
            // Mob-owned skills have no cooldown, no after delay and no guard point, whatever the
            // table or fields say.
            if (ownerIsMob == true)
            {
                return 0f;
            }

            if (Data == null)
            {
                Debug.LogError("Skill Data is null" + skillId, LogFilter.SYSTEM);
                return 0;
            }

            return Data.cooltime;
        }
    }

    public float AfterDelay
    {
        get
        {
            if (ownerIsMob == true)
            {
                return 0;
            }
            return this.afterDelay;
        }
    }

    public int GuardPoint
    {
        get
        {
            if (ownerIsMob == true)
            {
                return 0;
            }

            if (Data == null)
            {
                return 0;
            }

            return Data.guardPoint;
        }
    }

    public int GuardDmgPoint
    {
        get
        {
            if (Data == null)
            {
                Debug.LogError("Skill Data is null" + skillId, LogFilter.SYSTEM);
                return 0;
            }

            return Data.guardDmgPoint;
        }
    }

    public Texture SkillIcon
    {
        get
        {
            if (Data == null)
            {
                Debug.LogError("Skill Data is null" + skillId, LogFilter.SYSTEM);
                return null;
            }
            return Data.SkillIcon;
        }
    }

    public ABILITY_APPLY_TYPE AbilityApplyType
    {
        get
        {
            if (Data == null)
            {
                Debug.LogError("Skill Data is null", LogFilter.SYSTEM);
                return ABILITY_APPLY_TYPE.None;
            }
            return Data.abilityApplyType;
        }
    }

    public SKILL_APPLY_TYPE skillApplyType
    {
        get
        {
            if (Data == null)
            {
                Debug.LogError("Skill Data is null", LogFilter.SYSTEM);
                return SKILL_APPLY_TYPE.REGACY;
            }
            return Data.applyType;
        }
    }

    public bool IsAbilityApplyTypeLike(ABILITY_APPLY_TYPE applyType)
    {
        if (AbilityApplyType == applyType)
        {
            return true;
        }

        // An apply type and the one 100 above it are treated as alike. For example, 5 matches 105
        // in either direction.
        if (((int)AbilityApplyType) == ((int)applyType + 100))
        {
            return true;
        }
        if (((int)AbilityApplyType + 100) == ((int)applyType))
        {
            return true;
        }

        return false;
    }
    #endregion

    public void OwnerIsMob(bool on)
    {
        this.ownerIsMob = on;
    }

    public bool GetOwnerIsMob()
    {
        return this.ownerIsMob;
    }
    #region public function
    private void SetBuffList()
    {
        if (buffList != null)
        {
            buffList.Clear();
        }

        // Only the three ability group slots are read, and a 0 slot is skipped. An existing list
        // is cleared and reused, but if it is still null and all slots are 0, buffList stays null.
        for (int i = 0; i < 3; i++)
        {
            int tempId = Data.abilityGroupId[i];
            if (tempId == 0)
            {
                continue;
            }

            if (buffList == null)
            {
                buffList = new List<BuffData>();
            }

            BuffData buffData = new BuffData(tempId);
            buffList.Add(buffData);
        }
    }

    public BuffData GetBuffWithAbilityGroupId(int abilityGroupId)
    {
        if (buffList != null)
        {
            foreach (BuffData iter in buffList)
            {
                if (iter.GroupId == abilityGroupId)
                {
                    return iter;
                }
            }
        }
        return null;
    }

    public void AddBuffWithAbilityGroupId(int abilityGroupId)
    {
        // A buff is added only if its ability group id is not already in the list, so group ids
        // stay unique here.
        if (GetBuffWithAbilityGroupId(abilityGroupId) == null)
        {
            if (buffList == null)
            {
                buffList = new List<BuffData>();
            }

            BuffData buffData = new BuffData(abilityGroupId);
            buffList.Add(buffData);
        }
    }

    public void RemoveBuffWithAbilityGroupId(int abilityGroupId)
    {
        if (buffList != null)
        {
            // Only the first buff with a matching group id is removed. Removal happens inside the
            // loop, so the loop breaks right after it.
            for (int i = 0; i < buffList.Count; ++i)
            {
                BuffData iter = buffList[i];
                if (iter != null && iter.GroupId == abilityGroupId)
                {
                    buffList.Remove(iter);
                    break;
                }
            }
        }
    }

    public SkillCoolTimeType GetCoolTimeType()
    {
        if (Data != null)
        {
            return Data.cooltimeType;
        }

        return SkillCoolTimeType.normal;
    }

    public bool HasCooltime()
    {
        if (CoolTime > 0)
        {
            return true;
        }

        // A skill with cooltime 0 still counts as having a cooldown when its type is not normal.
        if (GetCoolTimeType() != SkillCoolTimeType.normal)
        {
            return true;
        }

        return false;
    }

    public string BuildLogString()
    {
        // This needs Data to be loaded, because it reads Data directly with no null check.
        string desc = Data.Desc;
        if (desc != null)
        {
            // Line breaks in the description are flattened to ", " so each skill fits on its log
            // line.
            desc = desc.Replace("\n", ", ");
        }

        string str = string.Format("    Skill Id={0}, {1}, {2}, {3}\n", skillId, Data.Name, desc, aniName);
        str += string.Format("    atkType={0}, Ability=({1}, {2}, {3})", (int)Data.attackType,
            Data.abilityGroupId[0], Data.abilityGroupId[1], Data.abilityGroupId[2]);
        return str;
    }

    public override string ToString()
    {
        StringBuilder str = new StringBuilder();
        str.Append("aniName = ").Append(aniName).Append("\n");
        str.Append("projectile = ").Append(projectile).Append("\n");
        str.Append("multiProjectile = ").Append(multiProjectile).Append("\n");
        str.Append("multiCreateOnSignal = ").Append(multiCreateOnSignal).Append("\n");
        str.Append("separateTargetRange = ").Append(separateTargetRange).Append("\n");
        str.Append("separateTargetType = ").Append(separateTargetType).Append("\n");
        str.Append("randomSeparateTarget = ").Append(randomSeparateTarget).Append("\n");
        str.Append("hitOnDuplicate = ").Append(hitOnDuplicate).Append("\n");
        str.Append("OffensiveLine = ").Append(OffensiveLine).Append("\n");
        str.Append("LookTarget = ").Append(LookTarget).Append("\n");
        str.Append("multiTargetType = ").Append(multiTargetType).Append("\n");
        str.Append("range = ").Append(range).Append("\n");
        str.Append("dashToTarget = ").Append(dashToTarget).Append("\n");
        str.Append("checkRange = ").Append(checkRange).Append("\n");
        str.Append("collisionPivotZ = ").Append(collisionPivotZ).Append("\n");
        str.Append("angle = ").Append(angle).Append("\n");
        str.Append("width = ").Append(width).Append("\n");
        str.Append("radius = ").Append(radius).Append("\n");
        str.Append("damageMul = ").Append(damageMul).Append("\n");
        str.Append("hitInterval = ").Append(hitInterval).Append("\n");
        str.Append("maxHitCount = ").Append(maxHitCount).Append("\n");
        str.Append("endFrame = ").Append(endFrame).Append("\n");
        str.Append("afterDelay = ").Append(afterDelay).Append("\n");
        str.Append("moveToTarget = ").Append(moveToTarget).Append("\n");
        str.Append("movetoTargetPivotZ = ").Append(movetoTargetPivotZ).Append("\n");
        str.Append("moveSpeed = ").Append(moveSpeed).Append("\n");
        str.Append("moveXSpeed = ").Append(moveXSpeed).Append("\n");
        str.Append("moveStartFrame = ").Append(moveStartFrame).Append("\n");
        str.Append("moveEndFrame = ").Append(moveEndFrame).Append("\n");
        str.Append("rotateAngle = ").Append(rotateAngle).Append("\n");
        str.Append("rotateToTarget = ").Append(rotateToTarget).Append("\n");
        str.Append("maxRotateAngleSpeed = ").Append(maxRotateAngleSpeed).Append("\n");
        str.Append("rotateStartFrame = ").Append(rotateStartFrame).Append("\n");
        str.Append("rotateEndFrame = ").Append(rotateEndFrame).Append("\n");
        str.Append("onHitBuff = ").Append(onHitBuff).Append("\n");
        str.Append("targetHitType = ").Append(targetHitType).Append("\n");
        // This needs both hit settings to be set. ToTestString checks them for null, but this
        // method does not.
        str.Append("normalHit = \n").Append(normalHit.ToString()).Append("\n");
        str.Append("criticalHit = \n").Append(criticalHit.ToString()).Append("\n");
        str.Append("shakedWhenHit = ").Append(shakedWhenHit).Append("\n");
        str.Append("shakeAmplification = ").Append(shakeAmplification).Append("\n");
        str.Append("isKnockBackDie = ").Append(isKnockBackDie).Append("\n");
        str.Append("knockBackDieForce = ").Append(knockBackDieForce).Append("\n");
        str.Append("hitSoundName = ").Append(hitSoundName).Append("\n");

        str.Append("nextAni = ").Append(nextAni).Append("\n");
        str.Append("endAni = ").Append(endAni).Append("\n");
        str.Append("checkTarget = ").Append(checkTarget).Append("\n");
        str.Append("skillIndex = ").Append(skillIndex).Append("\n");
        str.Append("skillId = ").Append(skillId).Append("\n");

        str.Append("nextMoveToTarget = ").Append(nextMoveToTarget).Append("\n");
        str.Append("nextMovetoTargetPivotZ = ").Append(nextMovetoTargetPivotZ).Append("\n");
        str.Append("nextMoveSpeed = ").Append(nextMoveSpeed).Append("\n");
        str.Append("nextMoveXSpeed = ").Append(nextMoveXSpeed).Append("\n");
        str.Append("nextMoveStartFrame = ").Append(nextMoveStartFrame).Append("\n");
        str.Append("nextMoveEndFrame = ").Append(nextMoveEndFrame).Append("\n");
        str.Append("nextRotateAngle = ").Append(nextRotateAngle).Append("\n");
        str.Append("nextRotateToTarget = ").Append(nextRotateToTarget).Append("\n");
        str.Append("nextMaxRotateAngleSpeed = ").Append(nextMaxRotateAngleSpeed).Append("\n");
        str.Append("nextRotateStartFrame = ").Append(nextRotateStartFrame).Append("\n");
        str.Append("nextRotateEndFrame = ").Append(nextRotateEndFrame).Append("\n");

        str.Append("cancelFrame = ").Append(cancelFrame).Append("\n");
        str.Append("preview = ").Append(preview).Append("\n");
        return str.ToString();
    }
    public string ToTestString()
    {
        StringBuilder str = new StringBuilder();
        str.Append("aniName = ").Append(aniName).Append("\n");
        str.Append("skillId = ").Append(skillId).Append("\n");
        str.Append("checkRange = ").Append(checkRange).Append("\n");
        str.Append("range = ").Append(range).Append("\n");
        str.Append("radius = ").Append(radius).Append("\n");
        str.Append("moveSpeed = ").Append(moveSpeed).Append("\n");
        str.Append("damageMul = ").Append(damageMul).Append("\n");

        // The hit settings are optional in this test dump and are left out when null.
        if (normalHit != null)
        {
            str.Append("normalHit.hitType = ").Append(normalHit.hitType).Append("\n");
            str.Append("normalHit.dodgeIgnore = ").Append(normalHit.dodgeIgnore).Append("\n");
        }

        if (criticalHit != null)
        {
            str.Append("criticalHit.hitType = ").Append(criticalHit.hitType).Append("\n");
            str.Append("criticalHit.dodgeIgnore = ").Append(criticalHit.dodgeIgnore).Append("\n");
        }
        return str.ToString();
    }


    public void PreLoadForInGame(SkillManager skillMgr)
    {
        // Preloading is skipped outside a game scene, for example in the lobby preview.
        if (CommonUtil.IsInGame() == false)
            return;

        if (Data == null || skillMgr == null || skillMgr.ai == null )
            return;

        for (int i = 0; i < 3; ++i)
        {
            // Here a 0 slot ends the loop instead of being skipped, so an ability group placed
            // after an empty slot is not preloaded.
            if (Data.abilityGroupId[i] == 0)
                break;

            AbilityGroupData tempData = Global.db.GetAbilityGroupData(Data.abilityGroupId[i]);
            // Only SummonStatic abilities need a summon preload. The SkillSummon component is
            // added on first need and then reused.
            if (tempData != null && tempData.abilityId == ABILITY.SummonStatic)
            {
                if (skillMgr.skillSummon == null)
                {
                    skillMgr.skillSummon = skillMgr.gameObject.AddComponent<SkillSummon>();
                }
                skillMgr.skillSummon.PreLoad(skillMgr.ai, this);
            }
        }

        // Projectile and effect preload is opt-in per AI data, and it needs the aniName to resolve
        // to a skill index (0 or above).
        if (skillMgr.ai != null && skillMgr.projectileMgr != null && skillMgr.ai.data.preloadEffectAndProjectile == true)
        {
            // The aniName must match a skill index in the manager, or the projectile preload is
            // skipped.
            int index = skillMgr.GetSkillIndexFromAniName(aniName);
            if (index >= 0)
            {
                // The hit data is built as a non-critical hit coming from the skill signal, and
                // the projectile preload uses it.
                HitData hitData = skillMgr.CreateHitData(index, false, SkillFrom.SkillSignal);
                skillMgr.projectileMgr.Preload(this.aniName, hitData);
            }
        }
    }

    public bool IsEqualSkillType(SKILL_TYPE type)
    {
        if (Data != null)
        {
            return Data.skillType == type;
        }

        return false;
    }

    public static void SetHitData(SkillInfo skInfo, ref HitData hitData, bool isCritical)
    {
        // If either argument is null, hitData is left untouched.
        if (skInfo == null || hitData == null)
        {
            return;
        }

        // 히트 데이터 설정

        hitData.damageMul = skInfo.damageMul;
        hitData.multiTargetType = skInfo.multiTargetType;
        // This reads through AttackType and GuardDmgPoint, which load Data on demand and fall back
        // to Physical and 0 when the table has no row.
        hitData.attackType = skInfo.AttackType;
        hitData.angle = skInfo.angle;
        hitData.width = skInfo.width;
        hitData.radius = skInfo.radius;
        hitData.collisionPivotZ = skInfo.collisionPivotZ;
        hitData.projectile = skInfo.projectile;
        hitData.onHitBuff = skInfo.onHitBuff;
        hitData.targetHitType = skInfo.targetHitType;
        hitData.hitInterval = skInfo.hitInterval;
        hitData.maxHitCount = skInfo.maxHitCount;
        hitData.guardDmgPoint = skInfo.GuardDmgPoint;
        hitData.ignoreGuardPoint = skInfo.ignoreGuardPoint;
        hitData.shakedWhenHit = skInfo.shakedWhenHit;
        hitData.shakeAmplification = skInfo.shakeAmplification;
        hitData.subHitFxType = skInfo.subHitFxType;

        hitData.isKnockBackDie = skInfo.isKnockBackDie;

        float forceWhenDie = 0;
        // A knockBackDieForce of 0 means "use the hit's own force". For example, with
        // knockBackDieForce 0, a non-critical hit and normalHit.force 3, the die force becomes 3.
        // If the chosen HitData is null or its force is 0, the die force stays 0.
        if (skInfo.knockBackDieForce == 0)
        {
            if (!isCritical && skInfo.normalHit != null && skInfo.normalHit.force != 0)
                forceWhenDie = skInfo.normalHit.force;
            else if (isCritical && skInfo.criticalHit != null && skInfo.criticalHit.force != 0)
                forceWhenDie = skInfo.criticalHit.force;
        }
        else
        {
            forceWhenDie = skInfo.knockBackDieForce;
        }

        hitData.knockBackDieForce = forceWhenDie;

        // hitSound is assigned only when a name is set. Otherwise hitData keeps whatever clip it
        // already held.
        if( !string.IsNullOrEmpty(skInfo.hitSoundName) ) 
            hitData.hitSound = AudioClipCache.GetAudioClip(skInfo.hitSoundName);

    }


    public void CopyTo(ref SkillInfo dst)
    {
        List<String> excludeFieldList = null;

        // Primitive members are copied by the helper, with no fields excluded. The hit data is
        // then copied separately into dst's existing HitData objects.
        CommonUtil.CopyPrimitiveMemberTo<SkillInfo>(this, ref dst, excludeFieldList);

        // This needs normalHit and criticalHit set on both this and dst.
        this.normalHit.CopyTo(ref dst.normalHit);
        this.criticalHit.CopyTo(ref dst.criticalHit);

        // dst keeps its own list objects. They are emptied and refilled with the same entry
        // references as this one, so the move and rotate entries end up shared between the two.
        dst.moveList.Clear();
        dst.moveList.AddRange(this.moveList);

        dst.rotateList.Clear();
        dst.rotateList.AddRange(this.rotateList);
    }

    public bool HasLegacyRotate(bool isNextRotation)
    {
        if (isNextRotation)
        {
            if (nextRotateToTarget) { return true; }
            // A non-zero angle counts only for the angle-value rotate types. The target-left and
            // target-right types count even with an angle of 0.
            if (nextRotateAngle != 0)
            {
                if (nextRotateType == SkillRotateType.RotateAngleValue
                    || nextRotateType == SkillRotateType.RotateAngleValueLegacy)
                {
                    return true;
                }
            }
            if (nextRotateType == SkillRotateType.RotateTargetLeft
                || nextRotateType == SkillRotateType.RotateTargetRight)
            {
                return true;
            }
        }
        else
        {
            // rotateToTarget alone is enough for a legacy rotation, whatever the type or angle.
            if (rotateToTarget) { return true; }
            if (rotateAngle != 0)
            {
                if (rotateType == SkillRotateType.RotateAngleValue
                    || rotateType == SkillRotateType.RotateAngleValueLegacy)
                {
                    return true;
                }
            }
            if (rotateType == SkillRotateType.RotateTargetLeft
                || rotateType == SkillRotateType.RotateTargetRight)
            {
                return true;
            }
        }
        return false;
    }

    #endregion
    public void Init()
    {
        // Only the hit counter is reset. The move and rotate lists are built once per instance.
        hitCount = 0;

        // Runs only on the first Init. The entries built from the legacy move and rotate fields
        // are put into the lists once, so calling Init again does not add them twice. Each later
        // call only resets hitCount.
        if (rebuildMoveRotateList == false)
        {
            //새로 추가된 데이터에 입력된
            //값이 있더라도, 이전 데이터를 가리도록 하였음.
            InsertLegacyMove(ref this.moveList);
            InsertLegacyRotate(ref this.rotateList);
            rebuildMoveRotateList = true;
        }
    }

    /// <summary>
    /// Resets the hit counter between uses without rebuilding the lists.
    /// </summary>
    public void Reset()
    {
        hitCount = 0;
    }

    public int GetHitCount()
    {
        return hitCount;
    }

    public void IncreaseHitCount()
    {
        ++hitCount;
    }

    public bool HasLegacyMove(bool isNextMove)
    {
        if (isNextMove)
        {
            // Frames alone do not make a legacy move. Some speed on either axis, or the toTarget
            // flag, is needed.
            return (nextMoveSpeed != 0 || nextMoveXSpeed != 0 || nextMoveToTarget);
        }
        return (moveSpeed != 0 || moveXSpeed != 0 || moveToTarget);
    }

    public bool HasMove()
    {
        return this.moveList.Count > 0;
    }

    public bool HasRotate()
    {
        return this.rotateList.Count > 0;
    }

    public void InsertLegacyMove(ref List<SkillMoveData> mlist)
    {
        if (HasLegacyMove(false))
        {
            int idx = -1;
            // The legacy entry is inserted at index 0, ahead of anything already authored in the
            // list. The "next" entry goes to index 1, so the play order is base, then next, then
            // the list entries.
            mlist.Insert(++idx, GetMoveData(false));
            // The "next" legacy move is added only when a base legacy move exists. If only the
            // next* fields are set, nothing is inserted at all.
            if (HasLegacyMove(true))
            {
                mlist.Insert(++idx, GetMoveData(true));
            }
        }
    }

    public SkillMoveData GetMoveData(bool isNext)
    {
        // Packs either the base or the next* legacy fields into one list entry, so the runtime can
        // walk a single list.
        SkillMoveData sm = new SkillMoveData();
        if (isNext)
        {
            sm.toTarget = this.nextMoveToTarget;
            sm.toTargetPivotZ = this.nextMovetoTargetPivotZ;
            sm.speed = this.nextMoveSpeed;
            sm.xSpeed = this.nextMoveXSpeed;
            // The next* move frames are floats, while the base move frames are ints. Both are
            // stored in the same entry fields.
            sm.startFrame = this.nextMoveStartFrame;
            sm.endFrame = this.nextMoveEndFrame;
        }
        else
        {
            sm.toTarget = this.moveToTarget;
            sm.toTargetPivotZ = this.movetoTargetPivotZ;
            sm.speed = this.moveSpeed;
            sm.xSpeed = this.moveXSpeed;
            sm.startFrame = this.moveStartFrame;
            sm.endFrame = this.moveEndFrame;
        }
        return sm;
    }

    public SkillRotateData GetRotateData(bool isNext)
    {
        // Packs either the base or the next* legacy rotate fields into one list entry.
        SkillRotateData sr = new SkillRotateData();
        if (isNext)
        {
            sr.type = this.nextRotateType;
            sr.angle = this.nextRotateAngle;
            sr.toTarget = this.nextRotateToTarget;
            sr.angleSpeedMax = this.nextMaxRotateAngleSpeed;
            sr.startFrame = this.nextRotateStartFrame;
            sr.endFrame = this.nextRotateEndFrame;
        }
        else
        {
            sr.type = this.rotateType;
            sr.angle = this.rotateAngle;
            sr.toTarget = this.rotateToTarget;
            sr.angleSpeedMax = this.maxRotateAngleSpeed;
            sr.startFrame = this.rotateStartFrame;
            sr.endFrame = this.rotateEndFrame;
        }
        return sr;
    }

    public void InsertLegacyRotate(ref List<SkillRotateData> rlist)
    {
        if (HasLegacyRotate(false))
        {
            int idx = -1;
            rlist.Insert(++idx, GetRotateData(false));
            // As with moves, the "next" rotation is added only when a base legacy rotation exists.
            // Both go to the head of the list, ahead of any authored entries.
            if (HasLegacyRotate(true))
            {
                rlist.Insert(++idx, GetRotateData(true));
            }
        }
    }

    /// <summary>
    /// Move, Rotate 오류를 검증한다.
    /// Move, Rotate 순서는 의미가 없음 MoveList[0], List[1] 이런식으로 구성될 수 있음.
    /// 그러나 무조건 순서대로 0부터 Index가 증가됨.
    /// Count가 0일 경우 =>  Move[0], Move[1] 사용
    /// Count가 1일 경우 => Move[0] 사용, MoveList[0] 사용
    /// 
    /// 에러처리를 간단화 하기 위해 startFrame, endFrame 사용여부(enable)을 따로 관리하지 않음.
    /// 항상 표시되며, startFrame과 endFrame의 차이가 duration이 된다.
    /// (duration은 차이이며, startFrame / endFrame 임의로 표시하기 위해 도입됨)
    /// 
    /// Move와 Rotate Enable판단은 startFrame, endFrame, moveSpeed, xSpeed 등
    /// startFrame과 endFrame 모두 0상태이면, 그 이후부터는 모두 unactive로  판단한다.
    /// endFrame 이후 구간은 검증하지 않음.
    /// 
    /// 에러처리
    /// 1. duration < 0
    /// 2. 이전 endFrame보다 현재 startFrame이 작은 경우.
    /// 3. endFrame이 플레이 타임보다 작은 경우(몬스터 타입 제외)
    /// 4. 두 개중 하나라도 공백인 경우
    /// 
    /// 4번의 경우, 서로 차이가 없으며(에러검증시에 speed 필드는 표시하지 않음)
    /// 남은 필드는 toTarget이 있는데, 모든 무브에서 공통 사용되기 때문에 의미가 없음.
    /// moveSpeed가 변경되는 변경점에 대해서만 검증 수행.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void Verify(float aniFrame, bool isMonsterType)
    {
        StringBuilder sb = new StringBuilder();

        VerifyMove(this.moveList, aniFrame, isMonsterType, (string msg) =>
        {
            Debug.LogError(LogFilter.SKILL, msg);
        });
        VerifyRotate(this.rotateList, aniFrame, isMonsterType, (string msg) =>
        {
            Debug.LogError(LogFilter.SKILL, msg);
        });

        if (sb.Length > 0)
        {
            Debug.LogError(LogFilter.SKILL, sb.ToString());
        }
    }

    public string GetIndexString(int idx)
    {
        // The label assumes the two legacy slots sit at the head of the list. For example, idx 1
        // gives "Move[1]" and idx 3 gives "MoveList[1]".
        return (idx < 2) ? string.Format("Move[{0}]", idx) : string.Format("MoveList[{0}]", idx - 2);
    }

    public delegate void OnVerifyError(string msg);
    public void VerifyMove(List<SkillMoveData> mlist, float aniFrame, bool isMonsterType, OnVerifyError onError)
    {
        // An empty list has nothing to check.
        int count = mlist.Count;
        if (count == 0)
        {
            return;
        }

        bool hasNoMove = false;
        SkillMoveData prev = null;
        for (int i = 0; i < count; ++i)
        {
            SkillMoveData item = mlist[i];
            if (item.IsMoveEnable())
            {
                // After an inactive entry, every later active entry is reported and skipped. This
                // means prev still points at the last active entry before the gap.
                if (hasNoMove)
                {
                    // Move는 무조건 순서대로, 앞에가 쓰여있지 않으면 안된다!
                    onError(string.Format("MOVEERROR : SkillIndex={0}, Animation={1}, SkillId={2} {3} >> prev Move doesn't active",
                        skillIndex, aniName, skillId, GetIndexString(i)));
                    // The skipped entry does not become prev, so later overlap checks still
                    // compare against the last active entry before the gap.
                    continue;
                }

                // A move whose endFrame comes before its startFrame is reported, and the entry is
                // still checked further.
                if (item.duration < 0)
                {
                    // Duration (start ~ end 프레임까지 시간이 음수)
                    onError(string.Format("MOVEERROR : SkillIndex={0}, Animation={1}, SkillId={2} {3} >> duration < 0",
                        skillIndex, aniName, skillId, GetIndexString(i)));
                }

                // start(prev) > start(cur)
                if (prev != null && item.startFrame < prev.endFrame) //이전 시작 프레임보다 작음... 시간은 무조건 증가해야 한다.
                {
                    // The message gives both frames so the overlapping pair can be found in the
                    // data.
                    onError(string.Format("MOVEERROR : SkillIndex={0}, Animation={1}, SkillId={2} {3} >> startFrame({4}) < prev endFrame({5})",
                        skillIndex, aniName, skillId, GetIndexString(i), item.startFrame, prev.endFrame));
                }

                // 종료 프레임이 애니메이션 프레임보다 높음.
                if (isMonsterType == false && item.endFrame > aniFrame)
                {
                    // The message gives the entry's endFrame and the animation length to compare.
                    onError(string.Format("MOVEERROR : SkillIndex={0}, Animation={1}, SkillId={2} {3} >> data.endFrame({4}) < aniFrame({5})",
                        skillIndex, aniName, skillId, GetIndexString(i), item.endFrame, aniFrame));
                }

                // Only active entries become prev, so blank entries never take part in the overlap
                // check.
                prev = item;
            }
            else
            {
                // isEnable은 speed, toTarget가 있으므로, 
                // 모든 값이 없으면 엔드 or 스타트 프레임도 없어야 한다.
                if (item.startFrame != 0 || item.endFrame != 0)
                {
                    // The message gives both frames of the half-filled entry.
                    onError(string.Format("MOVEERROR : SkillIndex={0}, Animation={1}, SkillId={2} {3} : >> data.startFrame({4}) != 0 || data.endFrame({5}) != 0",
                        skillIndex, aniName, skillId, GetIndexString(i), item.startFrame, item.endFrame));
                }

                // Only the first two slots, the legacy ones, may be blank. A blank entry from
                // index 2 onward is reported as having no data.
                if (i > 1)
                {
                    // The label from GetIndexString names the entry as MoveList[n] in the authored
                    // part of the list.
                    onError(string.Format("MOVEERROR : SkillIndex={0}, Animation={1}, SkillId={2} {3} : >> no data",
                        skillIndex, aniName, skillId, GetIndexString(i)));

                }

                hasNoMove = true;
            }
        }
    }

    public void VerifyRotate(List<SkillRotateData> rlist, float aniFrame, bool isMonsterType, OnVerifyError onError)
    {
        int count = rlist.Count;
        if (count == 0)
        {
            return;
        }

        // Unlike VerifyMove, a blank rotation past index 1 is not reported by itself. Only an
        // active entry that comes after it is reported.
        bool hasNoRotate = false;
        SkillRotateData prev = null;
        for (int i = 0; i < count; ++i)
        {
            SkillRotateData item = rlist[i];
            if (item.IsRotateEnable())
            {
                if (hasNoRotate)
                {
                    // Rotate는 무조건 순서대로, 앞에가 쓰여있지 않으면 안된다!
                    onError(string.Format("ROTERROR : SkillIndex={0}, Animation={1}, SkillId={2} {3} >> prev Rotate doesn't active",
                        skillIndex, aniName, skillId, GetIndexString(i)));
                    // The skipped entry does not become prev, so later overlap checks still
                    // compare against the last active rotation before the gap.
                    continue;
                }

                // A rotation whose endFrame comes before its startFrame is reported, and the entry
                // is still checked further.
                if (item.duration < 0)
                {
                    // Duration (start ~ end 프레임까지 시간이 음수)
                    onError(string.Format("ROTERROR : SkillIndex={0}, Animation={1}, SkillId={2} {3} >> duration < 0",
                        skillIndex, aniName, skillId, GetIndexString(i)));
                }

                // start(prev) > start(cur)
                if (prev != null && item.startFrame < prev.endFrame) //이전 시작 프레임보다 작음... 시간은 무조건 증가해야 한다.
                {
                    onError(string.Format("ROTERROR : SkillIndex={0}, Animation={1}, SkillId={2} {3} >> startFrame({4}) < prev endFrame({5})",
                        skillIndex, aniName, skillId, GetIndexString(i), item.startFrame, prev.endFrame));
                }

                // 종료 프레임이 애니메이션 프레임보다 높음.
                if (isMonsterType == false && item.endFrame > aniFrame)
                {
                    // Monster skills are exempt. For others, a rotation that ends after the
                    // animation's last frame is reported.
                    onError(string.Format("ROTERROR : SkillIndex={0}, Animation={1}, SkillId={2} {3} >> data.endFrame({4}) < aniFrame({5})",
                        skillIndex, aniName, skillId, GetIndexString(i), item.endFrame, aniFrame));
                }

                // Only active rotations become prev, so blank entries never take part in the
                // overlap check.
                prev = item;
            }
            else
            {
                // isEnable은 speed, toTarget가 있으므로, 
                // 모든 값이 없으면 엔드 or 스타트 프레임도 없어야 한다.
                if (item.startFrame != 0 || item.endFrame != 0)
                {
                    // The message gives both frames of the half-filled rotation entry.
                    onError(string.Format("ROTERROR : SkillIndex={0}, Animation={1}, SkillId={2} {3} : >> data.startFrame({4}) != 0 || data.endFrame({5}) != 0",
                        skillIndex, aniName, skillId, GetIndexString(i), item.startFrame, item.endFrame));
                }

                hasNoRotate = true;
            }
        }
    }


}
