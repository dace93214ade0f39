/*
 * Runtime buff instances extend BuffData with caster and target ids, a unique uid, display flags,
 * stack count and temporary parameters, and they are recycled through one shared static stack.
 * Alloc pops an instance, refilling the stack three at a time when it is empty, resets reused
 * instances and stamps a fresh uid. Alloc(BuffData) then copies table values in through Set, and
 * Dealloc pushes the instance back for a later Alloc. Clone also draws from the pool.
 * HitBuffIconInfo copies a buff's display fields into a separate object whose values stay put when
 * the pooled instance is later reset and reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class HitBuffInfo : BuffData
{
    /// <summary>
    /// Counter shared by every instance and advanced only through NewUID, so the first uid handed
    /// out is 1.
    /// </summary>
    public static long UID = 0;

    public TargetObject caster;
    public int uidCaster;
    public int uidTarget;
    public GameObject trigger; // 이펙트
    public long uid;
    public string desc;
    public bool enabled = true;

    private ABILITY type;
    private float time;
    /// <summary>
    /// Default of 1 matches what Init restores; the Tick setter never stores less than 0.1, but
    /// Init writes this field directly.
    /// </summary>
    private float tick = 1f;
    private float param1;
    private float param2;
    private float param3;
    private float param4;
    private bool keepWhenTagging;
    private bool isTeamBuff;
    /// <summary>
    /// Public and writable, while the IsPersist property is read-only; Set derives it from the
    /// ability type and the table time.
    /// </summary>
    public bool isPersist;
    private bool isEffectDisplay = true;
    private bool isIconDisplay = true;

    /// <summary>
    /// Runtime scratch values that Set and Init zero and Clone copies.
    /// </summary>
    private float tempParam1;
    private float tempParam2;
    public int skillId;
    public bool isStageAbility;              // 안개상태, 스테이지 공유어빌
    public SKILL_KIND skillKind;
    public int stackCount;                  // 스택

    
    public HitBuffInfo()
    {
    }

    public HitBuffInfo(BuffData buffdata)
    {
        Set(buffdata);
    }

    // =========== 풀링 ====================
    private static Stack<HitBuffInfo> pools = new Stack<HitBuffInfo>();

    /// <summary>
    /// A reused instance goes through Init so earlier state is cleared. Freshly constructed ones
    /// skip Init and rely on field initializers. An empty stack gets three new instances and one is
    /// taken, leaving two for later calls.
    /// </summary>
    public static HitBuffInfo Alloc()
    {
        HitBuffInfo buff = null;
        if (pools.Count <= 0)
        {
            int n = 3;
            for (int i = 0; i < n; i++)
            {
                pools.Push(new HitBuffInfo());
            }

            buff = pools.Pop();
        }
        else
        {
            buff = pools.Pop();
            buff.Init();
        }

        buff.uid = NewUID();

        return buff;
    }

    public static HitBuffInfo Alloc(BuffData buffdata)
    {
        HitBuffInfo buff = Alloc();
        buff.Set(buffdata);
        return buff;
    }

    /// <summary>
    /// The instance is pushed as is; its state is only cleared when a later Alloc pops it.
    /// </summary>
    public void Dealloc()
    {
        pools.Push(this);
    }

    /// <summary>
    /// Drops all pooled instances; the next Alloc refills the stack with new ones.
    /// </summary>
    public static void ClearPools()
    {
        pools.Clear();
    }

    /// <summary>
    /// Pre-increment, so the value returned is the new one. If UID is MaxValue-1, ++ reaches
    /// MaxValue, UID resets to 0, and 0 is returned.
    /// </summary>
    private static long NewUID()
    {
        if (++UID >= long.MaxValue)
            UID = 0;

        return UID;
    }



    public ABILITY Type
    {
        get { return type; }
        set { type = value; }
    }

    public float Time
    {
        get { return time; }
        set { time = value; }
    }

    public float Tick
    {
        get { return tick; }
        // Clamps tiny or zero ticks, for example 0.05 or 0 both become 0.1.
        set { tick = Mathf.Max(0.1f, value); }
    }

    public float Param1
    {
        get { return param1; }
        set { param1 = value; }
    }

    public float Param2
    {
        get { return param2; }
        set { param2 = value; }
    }

    public float Param3
    {
        get { return param3; }
        set { param3 = value; }
    }

    public float Param4
    {
        get { return param4; }
        set { param4 = value; }
    }

    public float TempParam1
    {
        get { return this.tempParam1; }
        set { this.tempParam1 = value; }
    }

    public float TempParam2
    {
        get { return this.tempParam2; }
        set { this.tempParam2 = value; }
    }

    public bool KeepWhenTagging
    {
        get { return keepWhenTagging; }
        set { keepWhenTagging = value; }
    }

    public bool IsTeamBuff
    {
        get { return isTeamBuff; }
        set { isTeamBuff = value; }
    }

    public bool IsPersist
    {
        get { return isPersist; }
    }

    public bool IsEffectVisible
    {
        get
        {
            // The table flag can hide the effect even when the local flag is on. Without Data,
            // only the local flag decides.
            if (Data != null)
            {
                return !Data.isEffectDisable && isEffectDisplay;
            }

            return this.isEffectDisplay;
        }
        set { isEffectDisplay = value; }
    }

    public bool IsIconDisplay
    {
        get
        {
            // An icon shows only when the flag is on and the buff is persistent, timed, a stage
            // ability or a uniform skill. A Normal skill with Time 0 that is not persistent stays
            // hidden.
            if (!isIconDisplay)
                return false;

            // 지속성, 지속시간, 스테이지고유어빌, 유니폼 스킬은 true
            if (IsPersist || Time > 0 || isStageAbility || skillKind == SKILL_KIND.UniformSkill)
                return true;
            else
                return false;
        }
        set { isIconDisplay = value; }
    }

    public string stackCountAsString
    {
        // For example, a stackCount of 3 gives "[FFFFFF]3[-]".
        get { return string.Format("[FFFFFF]{0}[-]", stackCount.ToString()); }
    }

    public bool IsTrigger
    {
        get { return trigger != null; }
    }

    /// <summary>
    /// Restores defaults on a reused instance. uid, desc and isTeamBuff are left as they were;
    /// Alloc overwrites uid right after.
    /// </summary>
    public void Init()
    {
        type = ABILITY.None;
        time = 0;
        tick = 1f;
        param1 = 0f;
        param2 = 0f;
        param3 = 0f;
        param4 = 0f;
        tempParam1 = 0f;
        tempParam2 = 0f;
        keepWhenTagging = false;
        isEffectDisplay = true;
        caster = TargetObject.NULL;
        trigger = null;
        Data = null;
        isPersist = false;
        skillId = 0;
        isStageAbility = false;
        skillKind = SKILL_KIND.Normal;
        isIconDisplay = true;
        uidCaster = 0;
        uidTarget = 0;
        stackCount = 0;
        enabled = true;
    }

    /// <summary>
    /// Copies table values through the properties, so Tick is clamped. Param4 is not copied, and
    /// skillKind and skillId are reset, so callers must set them afterwards.
    /// </summary>
    public void Set(BuffData buffData)
    {
        Type = buffData.Type;
        Time = buffData.Time;
        Tick = buffData.Tick;
        Param1 = buffData.Param1;
        Param2 = buffData.Param2;
        Param3 = buffData.Param3;
        KeepWhenTagging = buffData.KeepWhenTagging;
        IsTeamBuff = buffData.IsTeamBuff;
        Data = buffData.Data;
        skillKind = SKILL_KIND.Normal;       

        // 지속성 판단
        if (!Ability.CanPersistTime(Type))
        {
            // 지속성으로 지정할 수 없는 버프.
            isPersist = false;
        }
        else
        {
            // 스킬테이블에서 지속 시간이 0으로 설정되어 있으면 지속성 버프로 판단.
            isPersist = (buffData.Time == 0);
        }

        IsEffectVisible = true;
        TempParam1 = 0;
        TempParam2 = 0;
        desc = null;
        skillId = 0;
        isStageAbility = false;
        isIconDisplay = true;
        enabled = true;
    }

    public override object Clone()
    {
        // The clone comes from the pool, so it gets its own new uid and is enabled whatever the
        // source's state. caster, trigger and Data are shared by reference.
        HitBuffInfo clone = Alloc();

        clone.Type = Type;
        clone.Time = Time;
        clone.Tick = Tick;
        clone.Param1 = Param1;
        clone.Param2 = Param2;
        clone.Param3 = Param3;
        clone.Param4 = Param4;
        clone.TempParam1 = TempParam1;
        clone.TempParam2 = TempParam2;
        clone.KeepWhenTagging = KeepWhenTagging;
        clone.IsTeamBuff = IsTeamBuff;
        clone.isEffectDisplay = isEffectDisplay;
        clone.caster = caster;
        clone.trigger = trigger;
        clone.Data = Data;
        clone.isPersist = IsPersist;
        clone.desc = desc;
        clone.skillId = skillId;
        clone.isStageAbility = isStageAbility;
        clone.skillKind = skillKind;
        clone.isIconDisplay = isIconDisplay;
        clone.uidCaster = uidCaster;
        clone.uidTarget = uidTarget;
        clone.stackCount = stackCount;
        return clone;
    }

    public bool IsHitBuff(HitData hitData)
    {
        // A typed buff applies on hit when it is a debuff, or when the hit data asks for on-hit
        // buffs.
        return Type != ABILITY.None && (IsDebuff() || hitData.onHitBuff);
    }

    public int GetReflectDamage(int sourceDamage, int attackValue)
    {
        // Param1은 반사 비율
        // Param3은 맥스치 비율 ( 맥스치 넘는 피해는 반사하지 않음 )
        // 최소 1은 받음
        int reflectDamage = (int)(sourceDamage * Param1);

        if (Param3 > 0)
            reflectDamage = Mathf.Min((int)(attackValue * Param3), reflectDamage);

        return Mathf.Max(1, reflectDamage);
    }

    public bool IsCaster(AI ai)
    {
        // The check matches on the caster's AI reference, so a caster without AI never matches.
        if (caster.HasAI() && caster.ai == ai)
            return true;

        return false;
    }

    public AI GetCaster()
    {
        return caster.ai;
    }

    // 해당 약효 인스턴스가 유효한지?
    public bool Valid()
    {
        if (!enabled)
            return false;

        // enabled is read again after this switch, so any change the type-specific check makes to
        // this buff shows up in the result.
        switch (Type)
        {
            case ABILITY.AttackRateUpTimesLimit:
                AttackRateUpTimesLimit.CheckAtSkillUse(this, caster);
                break;
        }

        return enabled;
    }

   
    public bool CanInherit()
    {
        // Transform buffs are excluded; every other type may be passed on.
        switch (Type)
        {
            case ABILITY.Transform:
            case ABILITY.TransformEnd:
                return false;
            default:
                return true;
        }
    }

    /// <summary>
    /// Debug text; Param4 is not included.
    /// </summary>
    public string ToTestString()
    {
        StringBuilder sb = new StringBuilder();

        sb.Append("Ability=").Append(Type);
        sb.Append(", SkillKind=").Append(skillKind);
        sb.Append(", SkillId=").Append(skillId);
        sb.Append(", StackCount=").Append(stackCount);
        sb.Append(", buffData uid=").Append(this.uid);
        sb.Append(", IsDebuff=").Append(IsDebuff());
        sb.Append(", Param= {");
        sb.Append(Param1).Append(", ");
        sb.Append(Param2).Append(", ");
        sb.Append(Param3).Append(", ");
        sb.Append(this.TempParam1).Append(", ");
        sb.Append(this.TempParam2).Append(", ").Append("}");

        return sb.ToString();
    }
}

public class HitBuffIconInfo
{
    public long uid;
    public ABILITY type;
    public AbilityGroupData data;
    public int stackCount;
    public int skillId;
    public int uidTarget;
    public int uidCaster;
    public float param1;
    public float param1Temp;
    public SKILL_KIND skillKind;
    public string desc;

    /// <summary>
    /// Copies the values at construction; Data is kept as a reference, while the other fields are
    /// value copies.
    /// </summary>
    public HitBuffIconInfo(HitBuffInfo buffInfo)
    {
        uid = buffInfo.uid;
        type = buffInfo.Type;
        data = buffInfo.Data;
        stackCount = buffInfo.stackCount;
        skillId = buffInfo.skillId;
        uidTarget = buffInfo.uidTarget;
        uidCaster = buffInfo.uidCaster;
        param1 = buffInfo.Param1;
        param1Temp = buffInfo.TempParam1;
        skillKind = buffInfo.skillKind;
        desc = buffInfo.desc;
    }

    public int GroupId
    {
        // Returns 0 when the buff had no Data.
        get { return data == null ? 0 : data.groupId; }
    }
}
