/// <summary>
/// Wraps one ability group record and exposes its fields and predicates as buff properties. The
/// record comes either from a group id looked up in the global database or from an object passed
/// in; if none is found, an error is logged and the wrapper stays empty. The predicate methods fall
/// back to a default when the record is missing, while the plain field properties read through it
/// unguarded. Clone makes a new wrapper around the same record.
/// </summary>
[System.Serializable]
public class BuffData : System.ICloneable
{
    /// <summary>
    /// The wrapper's only state; it can be null after either constructor.
    /// </summary>
    AbilityGroupData data;

    public BuffData()
    {
    }

    /// <summary>
    /// Logs an error but does not throw when the id has no group, so callers should check Data or
    /// GroupId before reading field properties.
    /// </summary>
    public BuffData(int abilityGroupId)
    {
        Data = Global.db.GetAbilityGroupData(abilityGroupId);
        if(Data == null)
            Debug.LogError("[E] ability group data is null (groupId:"+abilityGroupId+")", LogFilter.SYSTEM);
    }

    public BuffData(AbilityGroupData data)
    {
        Data = data;
        if (Data == null)
            Debug.LogError("[E] ability group data is null", LogFilter.SYSTEM);
    }

    public AbilityGroupData Data
    {
        get
        {
            return data;
        }

        set
        {
            data = value;
        }
    }

    public AbilityAttribute AttributeData
    {
        get
        {
            if (Data != null)
                return Data.AttributeData;
            return null;
        }
    }

    /// <summary>
    /// Returns 0 when no record is set, unlike the field properties below, which dereference the
    /// record directly.
    /// </summary>
    public int GroupId
    {
        get
        {
            if (data == null)
                return 0;
            return data.groupId;
        }
    }

    public ABILITY Type
    {
        get
        {
            return Data.abilityId;
        }
    }

    public string CommonEffect
    {
        get
        {
            return Data.commonEffect;
        }
    }

    public string EndEffect
    {
        get
        {
            return Data.endEffect;
        }
    }

    public float Time
    {
        get
        {
            return Data.time;
        }
    }

    public float Tick
    {
        get
        {
            return Data.tick;
        }
    }

    public float Delay
    {
        get
        {
            return Data.delay;
        }
    }

    /// <summary>
    /// The new wrapper points at this same record object rather than at a copy of it.
    /// </summary>
    public virtual System.Object Clone()
    {
        return new BuffData
        {
            Data = this.Data
        };
    }

    /// <summary>
    /// Param1 to Param3 read the record's param array at 0, 1 and 2, so that array needs at least
    /// three entries.
    /// </summary>
    public float Param1
    {
        get
        {
            return Data.param[0];
        }
    }

    public float Param2
    {
        get
        {
            return Data.param[1];
        }
    }

    public float Param3
    {
        get
        {
            return Data.param[2];
        }
    }

    public bool KeepWhenTagging
    {
        get
        {
            return Data.keepWhenTagging;
        }
    }

    public bool IsTeamBuff
    {
        get
        {
            return Data.isTeamBuff;
        }
    }

    /// <summary>
    /// Inverts the record's disable flag, so true means the effect is to be shown.
    /// </summary>
    public bool IsEffectVisible
    {
        get
        {
            return !Data.isEffectDisable;
        }
    }

    public string ParamString
    {
        get
        {
            return Data.paramString;
        }
    }

    public bool IsDot()
    {
        if (Data != null)
            return Data.IsDot();
        return false;
    }

    /// <summary>
    /// Unlike the other predicates, this one defaults to true when there is no record.
    /// </summary>
    public bool IsMovable()
    {
        if (Data != null)
            return Data.IsMovable();
        return true;
    }

    public bool IsDebuff()
    {
        if (Data != null)
            return Data.IsDebuff();
        return false;
    }

    public bool IsStackable()
    {
        if (Data != null)
            return Data.IsStackable();
        return false;
    }

    public bool IsMultipleIconUsed()
    {
        if (Data != null)
            return Data.IsMultipleIconUsed();
        return false;
    }

    public bool IsHitMotionSkip()
    {
        if (Data != null)
            return Data.IsHitMotionSkip();
        return false;
    }

    public bool IsForceHitMotionSkip()
    {
        if (Data != null)
            return Data.IsForceHitMotionSkip();
        return false;
    }

    public string GetEffect()
    {
        if (Data != null)
            return Data.GetEffect();
        return null;
    }
	
	public string GetEndEffect()
	{
		if(Data != null)
			return Data.GetEndEffect();
		return null;
	}
	
    public bool IsPercent(int idx)
    {
        if (Data != null)
            return Data.IsPercent(idx);
        return false;
    }

    public int GetPeriority()
    {
        if (Data != null)
            return Data.GetPeriority();
        return 0;
    }
}
