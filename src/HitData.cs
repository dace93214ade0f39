/*
 * Carries everything one hit needs from attacker to target: the prefab-serialized force and knock
 * settings, plus many runtime fields that are filled in per attack and hidden from the inspector.
 * Skill-dependent answers such as element, apply type, ability IDs and dodge rules are looked up
 * on demand through GetCurrentSkillInfo, from either the common skill table or the attacking AI's
 * skill manager. Instances are copied field by field with Clone or CopyTo, and Clear releases
 * pooled buff entries. Two pieces of per-hit state build up across calls: a compounding multi-hit
 * damage rate, and a defence-penetration bitmask that is rolled once and then cached.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Only the public fields without NonSerialized (hit type, force and the force curve settings,
/// hitEffect) survive in a prefab; every field marked NonSerialized is runtime state and resets to
/// its initializer when loaded.
/// </summary>
[Serializable]
public class HitData
{
    /// <summary>
    /// Shape of the hit area, chosen from width and angle by GetCollisionType.
    /// </summary>
    public enum CollisionType
    {
        Box = 1,
        Sector = 2,
        Circle = 3
    }

    public HITTYPE hitType;
    public float force;
    /// <summary>
    /// Exposed under a second name as ForcePivotOffset; HasForcePivotOffset looks only at its x and
    /// z.
    /// </summary>
    public Vector3 forcedMagnitude = Vector3.zero;
    public FORCED_SOURCE forcedSource;
    public Vector3 forceMaxOffset = Vector3.zero;	// 힘을 가하는 대상의 오프셋
    public float forceDurationGoUp = 0.2f;	// 힘을 가하는동안 가는시간
    public float forceDurationGoDown = 0.2f;	// 힘을 가하는동안 오는시간
    public string forceCurveGoUp;
    public string forceCurveGoDown;
    
	// not serialized in prefab
    [NonSerialized][HideInInspector]
	public MULTITARGET_TYPE multiTargetType;
    public EffectData hitEffect;
    [NonSerialized][HideInInspector]
    public ATTACKTYPE attackType = ATTACKTYPE.Physical;
    [NonSerialized][HideInInspector]
    public float angle;
    [NonSerialized][HideInInspector]
    public float width;
    [NonSerialized][HideInInspector]
    public float radius;
    [NonSerialized][HideInInspector]
    public bool isCritical;
    [NonSerialized][HideInInspector]
    public bool projectile;
    [NonSerialized][HideInInspector]
    public float damageMul;
    [NonSerialized][HideInInspector]
    public int skillIndex;
    [NonSerialized][HideInInspector]
    public int originSkillIndex;
    [NonSerialized][HideInInspector]
    public int skillID;
    [NonSerialized][HideInInspector]
    public bool onHitBuff;
    [NonSerialized][HideInInspector]
    public TARGET_HITTYPE targetHitType;
    [NonSerialized][HideInInspector]
    public AudioClip hitSound;
    [NonSerialized][HideInInspector]
    public int hitInterval;
    [NonSerialized][HideInInspector]
    public ProjectileData projData;
    [NonSerialized][HideInInspector]
    public AI ai;
    [NonSerialized][HideInInspector]
    public int maxHitCount = 1;		// max target count
    [NonSerialized][HideInInspector]
    public float aniLength;			// ani length
    [NonSerialized][HideInInspector]
    public bool isComboSkill;
    [NonSerialized][HideInInspector]
    public Vector3 fixedTargetPos = new Vector3();
    [NonSerialized][HideInInspector]
    public List<HitBuffInfo> hitBuffList;
    [NonSerialized][HideInInspector]
    public int guardDmgPoint;
    [NonSerialized][HideInInspector]
    public bool ignoreGuardPoint;
    [NonSerialized][HideInInspector]
    public bool dodgeCancel;
    [NonSerialized][HideInInspector]
    public float multiHitDmgRate = 1.0f;	// 너무 많이 맞을경우 공격력 증가
    [NonSerialized][HideInInspector]
    public float multiHitDmgRateFactor;
    public int HitInfoSequenceId { get { return hitInfoSequenceId; } set { hitInfoSequenceId = value; } }
    [NonSerialized][HideInInspector]
    private int hitInfoSequenceId = 0;
    public int SkillSequenceId { get { return skillSequenceId; } set { skillSequenceId = value; } }
    public int SkillSignalCount { get { return this.skillSignalCount; } set { this.skillSignalCount = value; } }
    [NonSerialized][HideInInspector]
    private int skillSignalCount = 0;
    [NonSerialized][HideInInspector]
    private int skillSequenceId = 0;
    [NonSerialized][HideInInspector]
    public bool shakedWhenHit = true;
    [NonSerialized][HideInInspector]
    public float shakeAmplification;
    [NonSerialized][HideInInspector]
    public float collisionPivotZ;			// box, sector의 Z 축 보정값. 오브젝트의 pivot을 collision의 기준으로 하기 위한 값.
    [NonSerialized][HideInInspector]
    protected Vector3 collisionCenter = Vector3.zero;
    [NonSerialized][HideInInspector]
    public SubHitFxType subHitFxType;
    [NonSerialized][HideInInspector]
    public SkillFrom skillFrom;
    [NonSerialized][HideInInspector]
    public bool isKnockBackDie;
    [NonSerialized]
    public float knockBackDieForce;
    [NonSerialized][HideInInspector]
    public DodgeIgnore dodgeIgnore;		// 회피 무시대상

    /// <summary>
    /// Set through SetHitTarget and used only by IsPenetrated to show the penetration HUD text and
    /// effect on the target.
    /// </summary>
    private AI hitTarget;
    /// <summary>
    /// Becomes true the first time a penetration check succeeds, so the HUD text and effect appear
    /// at most once; Clear and Clone leave it unchanged.
    /// </summary>
    private bool defencePenetrationPlayed;
    /// <summary>
    /// Number of times AddMultiHitDmgRate has compounded multiHitDmgRate; it is copied by Clone and
    /// zeroed by SetMultiHitDmgRate.
    /// </summary>
    private int multiHitCount;
    /// <summary>
    /// Cached penetration roll: -1 means not rolled yet, 0 means no penetration, and any other
    /// value is a bitmask with one bit per digit of the buff's Param1. Clone resets it to -1, and
    /// so does Clear when the buff list is not null.
    /// </summary>
    private int defencePenetration = -1;

    public Vector3 CollisionCenter
    {
        get
        {
            return this.collisionCenter;
        }
    }

    public Vector3 ForcePivotOffset
    {
        get
        {
            return this.forcedMagnitude;
        }
        set
        {
            this.forcedMagnitude = value;
        }
    }

    /// <summary>
    /// Falls back to REGACY when no skill info can be resolved, so hits without a skill count as
    /// legacy-applied.
    /// </summary>
    public SKILL_APPLY_TYPE skillApplyType
    {
        get
        {
            SkillInfo skillInfo = GetCurrentSkillInfo();
            if (skillInfo == null)
            {
                return SKILL_APPLY_TYPE.REGACY;
            }
            return skillInfo.skillApplyType;
        }
    }

    /// <summary>
    /// True for every apply type except NOT_APPLY_ACTIVE_BUFF, so it is also true when there is no
    /// skill info and the REGACY fallback applies.
    /// </summary>
    public bool applyActiveBuff
    {
        get
        {
            return (skillApplyType != SKILL_APPLY_TYPE.NOT_APPLY_ACTIVE_BUFF);
        }
    }

    /// <summary>
    /// Width takes priority. Any width that is not approximately zero gives Box whatever the angle;
    /// with zero width, an angle of 0 or less, or 360 or more, gives a full Circle, and anything in
    /// between gives a Sector. For example, width 0 and angle 90 gives Sector, while width 2 and
    /// angle 90 gives Box.
    /// </summary>
    public CollisionType GetCollisionType()
    {
        if (Mathf.Approximately(width, 0))
        {
            if (angle <= 0.0f || angle >= 360.0f)
            {
                return CollisionType.Circle;
            }

            return CollisionType.Sector;
        }

        return CollisionType.Box;
    }

    /// <summary>
    /// Deallocates each buff entry before emptying the list, so the entries must not be used after
    /// this. A null list returns early, which also skips the penetration reset.
    /// </summary>
    public void Clear()
    {
        if (hitBuffList == null)
            return;

        int nCount = this.hitBuffList.Count;
        for (int i = 0; i < nCount; i++)
        {
            hitBuffList[i].Dealloc();
        }
        hitBuffList.Clear();
		
		defencePenetration = -1;
    }

    /// <summary>
    /// Copies this object's fields from hitData. Without cloneHitBuffInfo the buff list reference
    /// is shared, so later Clear on either object deallocates the other's entries too. With it,
    /// each non-null entry is cloned into this object's own list.
    /// </summary>
    public void Clone(HitData hitData, bool cloneHitBuffInfo = false)
    {
        hitType = hitData.hitType;
        force = hitData.force;
        hitEffect = hitData.hitEffect;
        forcedSource = hitData.forcedSource;
        multiTargetType = hitData.multiTargetType;
        attackType = hitData.attackType;
        angle = hitData.angle;
        width = hitData.width;
        radius = hitData.radius;
        isCritical = hitData.isCritical;
        projectile = hitData.projectile;
        damageMul = hitData.damageMul;
        skillIndex = hitData.skillIndex;
        originSkillIndex = hitData.originSkillIndex;
        onHitBuff = hitData.onHitBuff;
        targetHitType = hitData.targetHitType;
        hitSound = hitData.hitSound;
        hitInterval = hitData.hitInterval;
        projData = hitData.projData;
        ai = hitData.ai;
        maxHitCount = hitData.maxHitCount;
        aniLength = hitData.aniLength;
        isComboSkill = hitData.isComboSkill;
        fixedTargetPos = hitData.fixedTargetPos;
        dodgeIgnore = hitData.dodgeIgnore;
        skillID = hitData.skillID;

        if (cloneHitBuffInfo == true)
        {
            if (hitData.hitBuffList != null)
            {
                if (hitBuffList == null)
                {
                    hitBuffList = new List<HitBuffInfo>();
                }

                hitBuffList.Clear();
                int nCount = hitData.hitBuffList.Count;
                for (int i = 0; i < nCount; i++)
                {
                    HitBuffInfo hitBuffInfo = hitData.hitBuffList[i];
                    if (hitBuffInfo == null)
                    {
                        continue;
                    }

                    // Entries whose Clone result is not a HitBuffInfo are dropped rather than
                    // added as null.
                    hitBuffInfo = hitBuffInfo.Clone() as HitBuffInfo;
                    if (hitBuffInfo == null)
                    {
                        continue;
                    }

                    hitBuffList.Add(hitBuffInfo);
                }
            }
            else
            {
                // A null source list leaves this object with no list at all, so the deep-copy
                // branch does not keep an empty one.
                hitBuffList = null;
            }
        }
        else
        {
            hitBuffList = hitData.hitBuffList;
        }

        guardDmgPoint = hitData.guardDmgPoint;
        ignoreGuardPoint = hitData.ignoreGuardPoint;
        dodgeCancel = hitData.dodgeCancel;
        multiHitDmgRate = hitData.multiHitDmgRate;
        multiHitDmgRateFactor = hitData.multiHitDmgRateFactor;
        hitInfoSequenceId = hitData.hitInfoSequenceId;
        SkillSequenceId = hitData.SkillSequenceId;
        shakedWhenHit = hitData.shakedWhenHit;
        shakeAmplification = hitData.shakeAmplification;
        collisionPivotZ = hitData.collisionPivotZ;
        collisionCenter = hitData.collisionCenter;
        subHitFxType = hitData.subHitFxType;
        skillFrom = hitData.skillFrom;
        forcedMagnitude = hitData.forcedMagnitude;
        forceDurationGoUp = hitData.forceDurationGoUp;
        forceDurationGoDown = hitData.forceDurationGoDown;
        forceMaxOffset = hitData.forceMaxOffset;
        forceCurveGoUp = hitData.forceCurveGoUp;
        forceCurveGoDown = hitData.forceCurveGoDown;
        isKnockBackDie = hitData.isKnockBackDie;
        knockBackDieForce = hitData.knockBackDieForce;
 
        // The compounded multi-hit count is carried over, but the penetration cache is reset so
        // the copy rolls again on its first IsPenetrated call. SkillSignalCount, hitTarget and
        // defencePenetrationPlayed are not copied.
        multiHitCount = hitData.multiHitCount;
        defencePenetration = -1;
    }

    /// <summary>
    /// Allocates the target when the caller passes null, which is why the parameter is passed by
    /// ref.
    /// </summary>
    public void CopyTo(ref HitData hitData, bool copyHitBuffInfo = false)
    {
        if (hitData == null)
        {
            hitData = new HitData();
        }
        hitData.Clone(this, copyHitBuffInfo);
    }

    public string getAttackTypeToString()
    {
        if (attackType == ATTACKTYPE.Physical)
            return "AttackType=Physical";
        else if (attackType == ATTACKTYPE.Energy)
            return "AttackType=Energy";
        else if (attackType == ATTACKTYPE.Debuff)
            return "AttackType=Debuff";
        return "AttackType=None";
    }

    public SKILL_ELEMENT GetElement()
    {
        SkillInfo skillInfo = GetCurrentSkillInfo();
        if (skillInfo != null && skillInfo.Data != null)
        {
            return skillInfo.Data.skillElement;
        }

        return SKILL_ELEMENT.None;
    }

    public bool IsAtkTypeEnergy()
    {
        return (attackType == ATTACKTYPE.Energy);
    }

    public bool IsAtkTypePhysic()
    {
        return (attackType == ATTACKTYPE.Physical);
    }

    /// <summary>
    /// Common skills are looked up by skillID in the shared table. Other skills are looked up by
    /// skillIndex on the attacking AI's skill manager. With neither, the result is null, and every
    /// skill-based query then falls back to its default.
    /// </summary>
    public SkillInfo GetCurrentSkillInfo()
    {
        if (skillFrom == SkillFrom.CommonSkill)
        {
            return SkillManager.FindCommonSkillInfo(skillID);
        }

        if (ai != null)
        {
            return ai.skillManager.GetSkillInfo(skillIndex);
        }

        return null;
    }

    /// <summary>
    /// Buff entries on the hit take precedence; the skill's ability group is used only when the
    /// list has no valid entry at paramIndex. A group ID of 0 or less, or a missing group record,
    /// gives ABILITY.None.
    /// </summary>
    public ABILITY GetAbilityId(int paramIndex)
    {
        if (hitBuffList != null && hitBuffList.Valid(paramIndex))
        {
            return hitBuffList[paramIndex].Type;
        }

        SkillInfo skillInfo = GetCurrentSkillInfo();

        if (skillInfo != null && skillInfo.Data != null)
        {
            int groupId = skillInfo.Data.GetAbilityGroupId(paramIndex);

            if (groupId > 0)
            {
                AbilityGroupData abGroupData = Global.db.GetAbilityGroupData(groupId);
                if (abGroupData != null)
                {
                    return abGroupData.abilityId;
                }
            }
        }

        return ABILITY.None;
    }

    /// <summary>
    /// Debug dump: it includes nested skill and projectile dumps, resolves ability slots 0 to 2
    /// through GetAbilityId, and prints the sequence IDs twice, once from the fields and once
    /// through the properties.
    /// </summary>
    public string ToTestString()
    {
        StringBuilder builder = new StringBuilder();

        if (ai != null)
        {
            builder.Append("   ai(hitter) = ").Append(ai.name).Append("\n");
            builder.Append("   ai Id(hitter) = ").Append(ai.CharacterId).Append("\n");
        }
        
        builder.Append("   projectile = ").Append(projectile).Append("\n");
        builder.Append("   skillID = ").Append(skillID).Append("\n");
        builder.Append("   skillIndex = ").Append(skillIndex).Append("\n");
        builder.Append("   originSkillIndex = ").Append(originSkillIndex).Append("\n");
        builder.Append("   isComboSkill = ").Append(isComboSkill).Append("\n");
        builder.Append("   isCritical = ").Append(isCritical).Append("\n");
        builder.Append("   damageMul = ").Append(damageMul).Append("\n");

        SkillInfo skillInfo = GetCurrentSkillInfo();
        if (skillInfo != null)
        {
            builder.Append("\n");
            builder.Append("   skill Info = {\n").Append(skillInfo.ToTestString()).Append("} \n");
        }

        builder.Append("\n");
        builder.Append("   onHitBuff = ").Append(onHitBuff).Append("\n");
        builder.Append("   hitType = ").Append(hitType).Append("\n");
        builder.Append("   force = ").Append(force).Append("\n");
        if (hitEffect != null)
        {
            builder.Append("   hitEffect = \n").Append(hitEffect.ToString());
        }

        builder.Append("   multiTargetType = ").Append(multiTargetType).Append("\n");
        builder.Append("   attackType = ").Append(attackType).Append("\n");
        builder.Append("   angle = ").Append(angle).Append("\n");
        builder.Append("   width = ").Append(width).Append("\n");
        builder.Append("   radius = ").Append(radius).Append("\n");
        builder.Append("   targetHitType = ").Append(targetHitType).Append("\n");
        builder.Append("   hitSound = ").Append(hitSound).Append("\n");
        builder.Append("   hitInterval = ").Append(hitInterval).Append("\n");
        builder.Append("   maxHitCount = ").Append(maxHitCount).Append("\n");
        builder.Append("   aniLength = ").Append(aniLength).Append("\n");
        builder.Append("   fixedTargetPos = ").Append(fixedTargetPos).Append("\n");
        builder.Append("   guardDmgPoint = ").Append(guardDmgPoint).Append("\n");
        builder.Append("   dodgeCancel = ").Append(dodgeCancel).Append("\n");
        
        builder.Append("   multiHitDmgRate = ").Append(multiHitDmgRate).Append("\n");
        builder.Append("   multiHitDmgCount = ").Append(multiHitCount).Append("\n");
        builder.Append("   multiHitDmgRateFactor = ").Append(multiHitDmgRateFactor).Append("\n");
        builder.Append("   hitInfoSequenceId = ").Append(hitInfoSequenceId).Append("\n");
        builder.Append("   shakedWhenHit = ").Append(shakedWhenHit).Append("\n");
        builder.Append("   shakeAmplification = ").Append(shakeAmplification).Append("\n");
        builder.Append("   collisionType = ").Append(GetCollisionType()).Append("\n");

        builder.Append("   HitInfoSequenceId = ").Append(HitInfoSequenceId).Append("\n");
        builder.Append("   SkillSequenceId = ").Append(SkillSequenceId).Append("\n");
        builder.Append("   SkillSignalCount = ").Append(SkillSignalCount).Append("\n");
        builder.Append("   abilityId = {").Append(GetAbilityId(0)).Append(", ").Append(GetAbilityId(1)).Append(", ").Append(GetAbilityId(2)).Append("} \n");

        if (projData != null)
        {
            builder.Append("\n");
            builder.Append("   projData = {\n").Append(projData.ToTestString(false)).Append("   }\n");
        }

        if (hitBuffList != null)
        {
            builder.Append("\n");
            builder.Append("hitBuffList count = ").Append(hitBuffList.Count).Append("\n");
            for (int i = 0; i < hitBuffList.Count; ++i)
            {
                builder.Append("    [").Append(i).Append("]").Append(hitBuffList[i].ToTestString()).Append(" \n");
            }
        }

        return builder.ToString();
    }

    /// <summary>
    /// Starts from the attack area's world position, then adds the pivot offset along Z. For boxes,
    /// half the radius is added to that Z value so the box extends forward from the pivot; for
    /// example, collisionPivotZ 1 with radius 4 gives a Z of 3. Circles and sectors use
    /// collisionPivotZ unchanged.
    /// </summary>
    public void SetCollisionCenter(Transform attackArea)
    {
        this.collisionCenter = attackArea.transform.position;

        float pivotZ = this.collisionPivotZ;

        if (this.GetCollisionType() == CollisionType.Box)
        {
            pivotZ += (radius * 0.5f);
        }

        collisionCenter += SimpleCollision.GetPivot(attackArea, pivotZ);
    }

    public bool IsUseForceVector()
    {
        return (hitType == HITTYPE.KnockBackJump || hitType == HITTYPE.AirCombo);
    }

    public bool IsUseForceDuration()
    {
        return (hitType == HITTYPE.AirCombo);
    }

    /// <summary>
    /// Key in the form "UID_SkillSequenceId" built from the attacking AI's current values, not from
    /// this object's SkillSequenceId; it is empty when there is no AI.
    /// </summary>
    public string GetSkillSequenceCompareKey()
    {
        if (ai != null)
        {
            return string.Format("{0}_{1}", ai.UID, ai.SkillSequenceId);
        }
        return string.Empty;
    }

    public string ToTestString_HitBuffList()
    {
        StringBuilder builder = new StringBuilder();
        if (hitBuffList != null && hitBuffList.Count > 0)
        {
            for (int i = 0; i < hitBuffList.Count; ++i)
            {
                builder.Append(i).Append(hitBuffList[i].Data.ToString()).Append("\n");
            }
        }
        else
        {
            builder.Append("hitBuffList is empty");
        }
        return builder.ToString();
    }

    /// <summary>
    /// An empty or null curve name falls back to the default curve name.
    /// </summary>
    public string GetForceCurveNameGoUp()
    {
        if (string.IsNullOrEmpty(forceCurveGoUp) == true)
        {
            return "forcegoup";
        }
        return forceCurveGoUp;
    }

    public string GetForceCurveNameGoDown()
    {
        if (string.IsNullOrEmpty(forceCurveGoDown) == true)
        {
            return "forcegodown";
        }
        return forceCurveGoDown;
    }

    /// <summary>
    /// Hits with a zero damage multiplier do not show a hit count.
    /// </summary>
    public bool IsShowHitCount()
    {
        return (damageMul != 0.0f);
    }

    public bool IsUseForcePivotOffset()
    {
        return (this.hitType == HITTYPE.ForceMoveTo || this.hitType == HITTYPE.ForceMoveToCurrentPos);
    }

    /// <summary>
    /// Ignores the y component, so a purely vertical offset counts as none.
    /// </summary>
    public bool HasForcePivotOffset()
    {
        if (ForcePivotOffset.x != 0.0f ||
            ForcePivotOffset.z != 0.0f)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Evasion is ignored only for skills whose apply target is Self; the result is false when no
    /// skill data is available.
    /// </summary>
    public bool IgnoreHitAvoid()
    {
        SkillInfo skillInfo = GetCurrentSkillInfo();
        if (skillInfo != null && skillInfo.Data != null)
        {
            return (skillInfo.Data.applyTarget == SkillData.ApplyTarget.Self);
        }

        return false;
    }

    public bool CanHitSelf()
    {
        if (targetHitType == TARGET_HITTYPE.AllExceptForMe || targetHitType == TARGET_HITTYPE.UserTeamOnly)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Treated as a single-target hit when there is no positive radius or no multi-target type.
    /// </summary>
    public bool IsTargeting()
    {
        if (radius <= 0.0f || multiTargetType == MULTITARGET_TYPE.NONE)
        {
            return true;
        }

        return false;
    }

    public Color GetSkillRangeColor()
    {
        if (ai != null && ai.IsPlayerTeam() == true)
        {
            return Color.red;
        }

        return Color.white;
    }

    /// <summary>
    /// Compounds the rate rather than adding to it. For example, factor 0.1 starting from 1.0 gives
    /// 1.1 and then 1.21 after two calls; once multiHitCount reaches the global maximum, further
    /// calls change nothing.
    /// </summary>
    public void AddMultiHitDmgRate()
    {
        if (multiHitCount < Global.constant.MultiHitDmgRateMaxCount)
        {
            multiHitCount++;

            multiHitDmgRate *= (1f + multiHitDmgRateFactor);
        }
    }

    public void SetMultiHitDmgRate(float _multiDmgRate)
    {
        multiHitDmgRate = _multiDmgRate;
        multiHitCount = 0;
    }

    /// <summary>
    /// Only the *_Immune dodge-ignore values apply here. Player means the hitter's AI is the
    /// defender itself, while Ally and Enemy use the hitter's alliance with the defender. A hitter
    /// without an AI never matches except under All_Immune.
    /// </summary>
    public bool IsImmuneIgnored(AI defender, TargetObject hitterObject)
    {
        switch (dodgeIgnore)
        {
            case DodgeIgnore.All_Immune: return true;
            case DodgeIgnore.Player_Immune: if (hitterObject.HasAI()) { if (hitterObject.ai == defender) { return true; } } break;
            case DodgeIgnore.Ally_Immune: if (hitterObject.HasAI()) { if (hitterObject.ai.IsAllyAi(defender)) { return true; } } break;
            case DodgeIgnore.Enemy_Immune: if (hitterObject.HasAI()) { if (hitterObject.ai.IsAllyAi(defender) == false) { return true; } } break;
        }

        return false;
    }

    /// <summary>
    /// Accepts both the plain dodge-ignore values and the *_Immune ones, so every setting that
    /// ignores immunity also ignores dodge rate, but not the other way round.
    /// </summary>
    public bool IsDodgeRateIgnored(AI defender, TargetObject hitterObject)
    {
        switch (dodgeIgnore)
        {
            case DodgeIgnore.All: return true;
            case DodgeIgnore.Player: if (hitterObject.HasAI()) { if (hitterObject.ai == defender) { return true; } } break;
            case DodgeIgnore.Ally:  if (hitterObject.HasAI()) { if (hitterObject.ai.IsAllyAi(defender)) { return true; } } break;
            case DodgeIgnore.Enemy: if (hitterObject.HasAI()) { if (hitterObject.ai.IsAllyAi(defender) == false) { return true; } } break;

            // 이뮨과 회피 무시.
            case DodgeIgnore.All_Immune: return true;
            case DodgeIgnore.Player_Immune: if (hitterObject.HasAI()) { if (hitterObject.ai == defender) { return true; } } break;
            case DodgeIgnore.Ally_Immune: if (hitterObject.HasAI()) { if (hitterObject.ai.IsAllyAi(defender)) { return true; } } break;
            case DodgeIgnore.Enemy_Immune: if (hitterObject.HasAI()) { if (hitterObject.ai.IsAllyAi(defender)== false) { return true; } } break;
        }

        return false;
    }

    public bool HasDebuff()
    {
        if (hitBuffList == null)
            return false;

        int nCount = hitBuffList.Count;
        for (int i = 0; i < nCount; i++)
        {
            if (hitBuffList[i].IsDebuff())
                return true;
        }

        return false;
    }

    /// <summary>
    /// True when at least one entry is not a debuff, so a list holding both kinds makes HasBuff and
    /// HasDebuff true together.
    /// </summary>
    public bool HasBuff()
    {
        if (hitBuffList == null)
            return false;

        int nCount = hitBuffList.Count;
        for (int i = 0; i < nCount; i++)
        {
            if (hitBuffList[i].IsDebuff() == false)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Takes the parameters of the first proportion-damage buff in the list and leaves later ones
    /// unused. dmgParam1 is then raised to at least 0.1 even when no buff matched, so a caller's 0
    /// comes back as 0.1.
    /// </summary>
    public ABILITY GetProportionDamage(ref float dmgParam1, ref float dmgParam2, ref float dmgParam3)
    {
        ABILITY retAbility = ABILITY.None;
        if (hitBuffList != null)
        {
            int nCount = hitBuffList.Count;
            for (int i = 0; i < nCount; i++)
            {
                if (Ability.IsProportionDamage(hitBuffList[i].Type))
                {
                    retAbility = hitBuffList[i].Type;
                    dmgParam1 = hitBuffList[i].Param1;
                    dmgParam2 = hitBuffList[i].Param2;
                    dmgParam3 = hitBuffList[i].Param3;
                    break;
                }
            }
        }
        if (dmgParam1 < 0.1f)
            dmgParam1 = 0.1f;

        return retAbility;
    }

	/// <summary>
	/// The first call that has a real penetration type rolls once and caches the result, and later
	/// calls only test bits. With no AI or no Penetration buff the cache becomes 0, and every later
	/// call returns false at once.
	/// </summary>
	public bool IsPenetrated(ABILITY ability) {
		if (this.defencePenetration == 0) {
			return false;
		}
		
    	var penetration = Ability.toDefencePenetration(ability);
    	if (penetration == DEFENCE_PENETRATION.DEFENCE_PENETRATION_NONE) {
    		return false;
    	}
    	
	    if (this.defencePenetration == -1) {
	    	this.defencePenetration = 0;
	    	
	        if (ai != null) {
	        	var hitBuffList = ai.buffManager.GetBuffList (ABILITY.Penetration);
	            if (hitBuffList == null) {
	            	return false;
	            }
	            	
	            // The buff's Param2 acts as the chance: a random value in 0 to 1 at or below it
	            // enables penetration.
	            float rate = UnityEngine.Random.Range(0f, 1f);
	    	    if (rate <= hitBuffList[0].Param2) {
	        	    // Each decimal digit of Param1, from least significant, sets the bit at that
	        	    // position, and the loop stops at the first zero digit. For example, Param1 23
	        	    // sets bits 3 and 2, giving 12, while 203 sets only bit 3.
	        	    for (var param = (int) hitBuffList[0].Param1; param % 10 > 0; param /= 10) {
	        	        this.defencePenetration |= 1 << (param % 10);
	        	    }
	            }
	        }
	    }
	    
	    // Every bit of the requested penetration value must be present in the cached mask.
	    if ((this.defencePenetration & (int) penetration) == (int) penetration) {
	    	// 한번만 보이기
	    	if (this.defencePenetrationPlayed == false && this.hitTarget != null) {
            	if (this.hitTarget.hudText != null) {
            		this.hitTarget.hudText.Immune(this.hitTarget.IsMyPlayer(), ABILITY.Penetration);
            	}
            	
            	if (this.hitTarget.aniCtrl != null) {
					this.hitTarget.aniCtrl.SendEffectSignal("Buff_Shieldpierce", EFFECTSIGNAL_OPTION.None, false);
            	}
	    	}
	    	
	    	this.defencePenetrationPlayed = true;
	        return true;
	    }
	    
	    return false;
	}
	
	public void SetHitTarget(AI ai) {
		this.hitTarget = ai;
	}
}
