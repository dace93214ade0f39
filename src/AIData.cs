/*
 * Holds the per-monster AI tuning values that Unity serializes from the inspector, plus
 * runtime-only state that is filled in after loading. Spawn-specific settings are not stored here
 * directly; they come from a MobRegenData instance in regenData, and the read-only properties
 * forward to it with fixed fallbacks when none is attached. IsEnableAIPhase decides from that same
 * data whether a given phase is active. The RandomCombo entries are checked through
 * IsValidRandomCombo, and ResetLastComboTurn resets their turn tracking.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AIData
{
    public float height;

    public float dashRange = 8f;

    public float walkSpeed = 6f;

    public float dashSpeed = 12f;

    public float radius = 0.5f;

    public float mass = 3f;

    public int[] skillUseRate;

    public float atkDelay;

    public float criRate;

    [Tooltip("If false, NavMeshAgent doesn't attach to this - 14.2.17 devuser")]
    public bool isStatic;

    public float scale = 1f;

    [Tooltip("일부 이펙트의 스케일을 곱해서 보정한다.\n\n적용된곳:거미줄 디버프")]
    public float effectScale = 1f;

    [Tooltip("True : 타겟에서 제외됨. \n 예외상황이 있는데,\n radius <= 0 또는\n multiTargetType == MULTITARGET_TYPE.None\n 일때, 타겟이 Hit됨\n 주로 Projectile의 Straight가 켜진것들이 해당됨) \n\n 버그지만 공략포인트로 사용하는 유저가 있어 버그 수정을 하지 않음")]
    public bool isTargetOffMob;

    [Tooltip("True : 타겟에서 제외됨. \n isTargetOffMob의 버그로 인해 추가된 변수")]
    public bool isTargetOffMobLv2;

    [Tooltip("True : 피격자를 바라본다")]
    public bool isLookAtTarget = true;

    public bool regenEffectPlay = true;

    public bool displayCautionMark = true;

    public bool isWeakHitForComboSkill;

    public bool removeInDieTag;

    public bool isGimmickDieWhenAllMonsterDie;

    public bool preloadEffectAndProjectile;

    public bool isNoHitMotion;

    public bool isAllImmune;

    public bool isCCImmune;

    [Tooltip("If True, 스테이지에 등장하는 빌런이 같은 디버프에 2 번 걸렸을 때 걸린 디버프의 지속시간이 갈수록 줄어드는 시스템")]
    public bool isDeffTimeReduce;

    [Tooltip("Frost Beast 처럼 큰 몬스터가 들어가면서,\n기존에 Projectile의 충돌방식으로는\n맞지 않는 이슈가 생김.\n충돌 로직 바꾸면 밸런스에 문제가 있어,\nLagacy와 다른타입을 나누어 처리함")]
    public PROJECTILE_COLLISION projCheckType;

    /// <summary>
    /// Marked NonSerialized, so it is always null after loading until runtime code assigns it.
    /// Until then every forwarding property below returns its fallback.
    /// </summary>
    [System.NonSerialized]
    [HideInInspector]
    public MobRegenData regenData;

    public string idleScript;

    public string targetedScript;

    public string hitScript = "Hit";

    public string dieScript = "Die";

    public string strikerScript = "Striker";

    public string partyScript = "PartyMove";

    /// <summary>
    /// These runtime-only fields are also NonSerialized and hidden in the inspector, so they are
    /// never saved with the asset; stageGimmickPhase starts at -1 on each new instance.
    /// </summary>
    [System.NonSerialized]
    [HideInInspector]
    public List<int> patrolPoints;

    [System.NonSerialized]
    [HideInInspector]
    public float addSpeed;

    [System.NonSerialized]
    [HideInInspector]
    public int stageGimmickPhase = -1;

    [System.NonSerialized]
    [HideInInspector]
    public Texture texture;

    public RandomCombo[] randomCombo;

    public SkillSelector[] skillSelector;

    /// <summary>
    /// Each property from here on reads one field of regenData when it is set. Otherwise it returns
    /// a fixed fallback: true here, 0 or false for the other numeric and boolean values, and -1 for
    /// the group, gate, switch, trigger and gimmick ids.
    /// </summary>
    public bool firstAttack
    {
        get
        {
            if (regenData != null)
            {
                return regenData.firstAttack;
            }
            return true;
        }
    }

    public float sight
    {
        get
        {
            if (regenData != null)
            {
                return regenData.sight;
            }
            return 0f;
        }
    }

    public bool isKeyMob
    {
        get
        {
            if (regenData != null)
            {
                return regenData.isKeyMob;
            }
            return false;
        }
    }

    public int mobGroup
    {
        get
        {
            if (regenData != null)
            {
                return regenData.mobGroup;
            }
            return -1;
        }
    }

    public int bonus
    {
        get
        {
            if (regenData != null)
            {
                return regenData.bonus;
            }
            return 0;
        }
    }

    public int gateNo
    {
        get
        {
            if (regenData != null)
            {
                return regenData.gateNo;
            }
            return -1;
        }
    }

    public int switchNo
    {
        get
        {
            if (regenData != null)
            {
                return regenData.switchNo;
            }
            return -1;
        }
    }

    public int trigMaster
    {
        get
        {
            if (regenData != null)
            {
                return regenData.trigMaster;
            }
            return -1;
        }
    }

    public bool hideHP
    {
        get
        {
            if (regenData != null)
            {
                return regenData.hideHP;
            }
            return false;
        }
    }

    public float patrolDist
    {
        get
        {
            if (regenData != null)
            {
                return regenData.patrolDist;
            }
            return 0f;
        }
    }

    public int stageGimmickId
    {
        get
        {
            if (regenData != null)
            {
                return regenData.stageGimmickId;
            }
            return -1;
        }
    }

    /// <summary>
    /// Unlike the others, this fallback is null, so callers must check before indexing.
    /// </summary>
    public float[] patrolInterval
    {
        get
        {
            if (regenData != null)
            {
                return regenData.patrolInterval;
            }
            return null;
        }
    }

    public bool IsUseBossHp
    {
        get
        {
            if (regenData != null)
            {
                return regenData.IsUseBossHp;
            }
            return false;
        }
    }

    /// <summary>
    /// Takes a 0-based phase index, while enableAIPhase holds 1-based phase numbers. A missing
    /// regenData, a null array or an empty array all enable every phase.
    /// </summary>
    public bool IsEnableAIPhase(int index)
    {
        if (regenData != null && regenData.enableAIPhase != null)
        {
            int phaseCount = regenData.enableAIPhase.Length;
            if (phaseCount == 0)
            {
                return true;
            }
            // Converts to the 1-based numbering. For example, with enableAIPhase = {2, 3}, index 1
            // becomes 2 and matches, so the phase is enabled, while index 0 becomes 1 and is
            // rejected.
            index++;
            for (int i = 0; i < phaseCount; i++)
            {
                if (regenData.enableAIPhase[i] == index)
                {
                    return true;
                }
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Both checks must pass: the combo index against randomCombo and the turn index against that
    /// combo's skillIndexList.
    /// </summary>
    public bool IsValidRandomCombo(int _index, int _comboTurn)
    {
        if (randomCombo.Valid(_index) && randomCombo[_index].skillIndexList.Valid(_comboTurn))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Walks every configured combo so that the next skill lookup in each one starts from its first
    /// skill again.
    /// </summary>
    public void ResetLastComboTurn()
    {
        for (int i = 0; i < randomCombo.Length; i++)
        {
            randomCombo[i].ResetLastComboTurn();
        }
    }
}
