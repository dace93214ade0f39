/*
 * Describes one automatically triggered skill. It holds the trigger condition and its parameter, a
 * delay, a hit prefab, a skill kind, a use rate and an optional SkillInfo with the skill's
 * numbers. Nearly every property forwards to skillInfo and falls back to a fixed default when it
 * is null, so an entry without SkillInfo can still be read. Assigning Data is how an empty entry
 * gets a SkillInfo.
 */
using UnityEngine;

using System.Collections.Generic;

[System.Serializable]
public class AutoSkillInfo {
    public AUTOABILITY_CONDITION condition;
    public AutoAbilityParam condParam;
    public SkillInfo skillInfo;
    public float Delay;
    public GameObject hitPrefab;
    public SKILL_KIND skillKind;
    public float useRate = 1.0f;
    public bool isCommon;


    /// <summary>
    /// The null fallbacks are not all zero. A missing SkillInfo reads as index -1, Range 1.5,
    /// MaxHitCount 1, target type None and hit type Enemy, so checks for "no skill" must match
    /// these values.
    /// </summary>
    public int SkillIndex { get { return skillInfo != null ? skillInfo.skillIndex : -1; } }
    public int OriginSkillIndex {get {return skillInfo != null ? skillInfo.OriginSkillIndex : -1;}}
    public float Range { get { return skillInfo != null ? skillInfo.range : 1.5f; } }
    public float Radius { get { return skillInfo != null ? skillInfo.radius : 0.0f; } }
    public float DamageMul { get { return skillInfo != null ? skillInfo.damageMul : 0.0f; } }
    public float CoolTime { get { return skillInfo != null ? skillInfo.CoolTime : 0.0f; } }
    public int HitInterval { get { return skillInfo != null ? skillInfo.hitInterval : 0; } }
    public int MaxHitCount { get { return skillInfo != null ? skillInfo.maxHitCount : 1; } }
    public bool Projectile { get { return skillInfo != null ? skillInfo.projectile : false; } }
    public MULTITARGET_TYPE MultiTargetType { get { return skillInfo != null ? skillInfo.multiTargetType : MULTITARGET_TYPE.None; } }
    public bool onHitBuff { get { return skillInfo != null ? skillInfo.onHitBuff : false; } }
    public TARGET_HITTYPE TargetHitType { get { return skillInfo != null ? skillInfo.targetHitType : TARGET_HITTYPE.Enemy; } }
    public HitData NormalHit { get { return skillInfo != null ? skillInfo.normalHit : null; } }
    public HitData CriticalHit { get { return skillInfo != null ? skillInfo.criticalHit : null; } }
    public string HitSoundName { get { return skillInfo != null ? skillInfo.hitSoundName : string.Empty; } }
    public List<BuffData> BuffDataList { get { return skillInfo != null ? skillInfo.buffList : null; } }
    public float CriticalRate { get { return skillInfo != null ? skillInfo.CriticalRate : 0.0f; } }
    public int SkillId {
        get {
            if (skillInfo != null)
                return 0 == skillInfo.skillId && skillInfo.Data != null ? skillInfo.Data.skillId : skillInfo.skillId;
            else
                return 0;
        }
    }
    public SkillData Data {
        get { return skillInfo != null ? skillInfo.Data : null; }
        set {
            // This only fills an empty entry: it creates a SkillInfo that holds the data and a
            // damage multiplier of 0. When skillInfo already exists the assigned value is ignored,
            // and Data keeps returning the old one.
            if (skillInfo == null) {
                skillInfo = new SkillInfo();
                skillInfo.Data = value;
                skillInfo.damageMul = 0.0f;
            }
        }
    }
    public string Desc { get { return Data != null ? Data.Desc : string.Empty; } }
    public ABILITY_APPLY_TYPE AbilityApplyType { 
        get { 
            // Unlike the other accessors, this one logs an error when no data is set and then
            // returns None.
            if (Data == null) {
                Debug.LogError("Skill Data is null", LogFilter.SYSTEM);
                return ABILITY_APPLY_TYPE.None;
            }
            return Data.abilityApplyType; 
        } 
    }

    public bool IsHitDamageSkill {
        get {
            // A skill counts as a hit-damage skill only when its animation name is non-empty. A
            // null skillInfo gives false.
            if (skillInfo != null && !string.IsNullOrEmpty(skillInfo.aniName))
                return true;
            else return false;
        }
    }

    public bool HasCooltime() { return skillInfo != null ? skillInfo.HasCooltime() : false; }
    public SkillCoolTimeType GetCoolTimeType() { return skillInfo != null ? skillInfo.GetCoolTimeType() : SkillCoolTimeType.normal; }
}
