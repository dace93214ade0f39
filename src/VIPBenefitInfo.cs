/// <summary>
/// Holds one VIP benefit row: an ABILITY and three integer parameters, with derived views of those
/// parameters. The hour and percent properties read the parameters only for VIPTimeBuff and give 0
/// for any other ability, while the GetParamFloat methods divide by RenderBuff.BUFF_FULL for every
/// ability.
/// </summary>
public class VIPBenefitInfo
{
    public ABILITY ability;
    protected int param1;
    public int Param1
    {
        set
        {
            param1 = value;
        }
        get
        {
            return param1;
        }
    }

    protected int param2;
    public int Param2
    {
        set
        {
            param2 = value;
        }
        get
        {
            return param2;
        }
    }

    protected int param3;
    public int Param3        
    {
        set
        {
            param3 = value;
        }
        get
        {
            return param3;
        }
    }

    int kind;       // 캐릭터|아이템|실드의 종류
    int target;     // 효과를 받는 대상
    int status;     // AI 상태

    /// <summary>
    /// Integer division by 3600 drops partial hours: 7200 gives 2 and 5400 gives 1.
    /// </summary>
    public int Param1HourCount 
    {
        get
        {
            if (ability == ABILITY.VIPTimeBuff)
                return Param1 / (60 * 60);

            return 0;
        }

    }    // 시간보너스 시간 적용 시작 시간 (백단에서 시간단위 입력)

    /// <summary>
    /// Same conversion as Param1HourCount, applied to Param2.
    /// </summary>
    public int Param2HourCount
    {
        get
        {
            if (ability == ABILITY.VIPTimeBuff)
                return Param2 / (60 * 60);

            return 0;
        }

    }  // 시간보너스 시간 적용 종료 시간 (백단에서 시간단위 입력)

    /// <summary>
    /// Param3 divided by 100, so 150 gives 1.5.
    /// </summary>
    public float Param3Percent
    {
        get
        {
            if (ability == ABILITY.VIPTimeBuff)
                return Param3 / (float)100;

            return 0.0f;
        }

    } // 시간보너스 적용 퍼센트 (백단에서 % 단위)

    public int GetParam1Int()
    {
        return Param1;
    }

    /// <summary>
    /// Scales the raw value by RenderBuff.BUFF_FULL; a value equal to BUFF_FULL gives 1.0.
    /// </summary>
    public float GetParam1Float()
    {
        return Param1 / (float)RenderBuff.BUFF_FULL;
    }

    public int GetParam2Int()
    {
        return Param2;
    }

    public float GetParam2Float()
    {
        return Param2 / (float)RenderBuff.BUFF_FULL;
    }

    public int GetParam3Int()
    {
        return Param3;
    }

    public float GetParam3Float()
    {
        return Param3 / (float)RenderBuff.BUFF_FULL;
    }

    public VIPBenefitInfo(ABILITY _ability, int _param1, int _param2, int _param3, int _kind, int _target, int _status)
    {
        ability = _ability;
        param1 = _param1;
        param2 = _param2;
        param3 = _param3;
        kind = _kind;
        target = _target;
        status = _status;
    }
}
