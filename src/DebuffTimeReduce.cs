using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 제제 시간 감소 리듀서
/// 버프 상태이상 관여하는 몬스터등에 대해서 제제의 시간감소 처리를 한다
/// </summary>
public class DebuffTimeReduce
{
    /// <summary>
    /// 제제 카운트 기준 (몇회 연속으로 제제시 시간은 Constant_DebuffReduceTimeMinTime가 된다)
    /// </summary>
    public int Constant_MaxCCCount
    {
        get
        {
            // The chaotic multiplayer mode uses its own limit.
            if (LevelPlayData.isChaoticMulti())
            {
                return Global.constant.MaxCCCountForChaoticMulti;
            }            
            return Global.constant.DebuffReduceTimeCount;
        }
    }

    /// <summary>
    /// 감소할수 있는 값의 최저 시간값
    /// </summary>
    public float Constant_MaxCCCountMinTime
    {
        get
        {
            if (LevelPlayData.isChaoticMulti())
            {
                return Global.constant.MaxCCCountMinTimeForChaoticMulti;
            }
            return Global.constant.DebuffReduceTimeMinTime;
        }
    }

    /// <summary>
    /// 제제 카운트 딕셔너리 
    /// </summary>
    private Dictionary<ABILITY, int> dicAbility = new Dictionary<ABILITY, int>();

    /// <summary>
    /// 이 버프는 리듀서 사용하는 버프인지??
    /// </summary>
    /// <param name="ai"></param>
    /// <returns></returns>
    public static bool IsUse(AI ai)
    {
        // ai가 제제 감소 리듀서를 사용하는 애들인지 아닌지 체크
        if (ai != null)
        {
            // 멀티 다이나믹모드면서 보스모드고
            if (LevelPlayData.isChaoticMulti() && ai.IsBoss())
            {
                return true;
            }

            // 몬스터의 element data에 감소상태이상을 사용하도록 설정 되어있을때
            if (ai.data != null && ai.data.isDeffTimeReduce)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 상태이상 증가 기록
    /// </summary>
    /// <param name="ability"></param>
    public void IncreaseCount(ABILITY ability)
    {
        // 상태이상 카운팅이 제외되는 어빌리티는 넘긴다
        AbilityAttribute attr = Ability.GetAttribute(ability);
        if (attr == null) return;
        if (!attr.IsDebuffCountForImmune()) return;

        // Counts only ever grow here, and each ability is tracked separately.
        if (dicAbility.ContainsKey(ability))
            dicAbility[ability]++;
        else
            dicAbility.Add(ability, 1);
    }

    /// <summary>
    /// 받았던 어빌리티 횟수를 체크 
    /// </summary>
    /// <param name="ability"></param>
    /// <returns></returns>
    private int GetCount(ABILITY ability)
    {
        if (dicAbility.ContainsKey(ability))
        {
            return dicAbility[ability];
        }
        return 0;
    }

    /// <summary>
    /// 상태이상 시간을 구한다
    /// </summary>
    /// <param name="ability"></param>
    /// <param name="buffTime"></param>
    /// <returns></returns>
    public float GetDebuffApplyTime(ABILITY ability, float buffTime)
    {
        // A limit of zero or less turns the reduction off. It also keeps the division below from
        // dividing by zero.
        if (Constant_MaxCCCount > 0)
        {
            AbilityAttribute attr = Ability.GetAttribute(ability);
            // The same filter as IncreaseCount, so only abilities that are counted get shortened.
            if (attr == null || attr.IsDebuffCountForImmune() == false)
            {
                return buffTime;
            }

            int count = GetCount(ability);
            // With no earlier hits of this ability, the full duration is kept.
            if (count > 0)
            {                
                // The fraction of the duration removed grows linearly with the count and is capped
                // at 1. For example, with a limit of 4 and a count of 1, 8s becomes 6s. At a count
                // of 4 or more, the result is 0 and the floor applies.
                float blendWeight = Mathf.Min(1.0f,count / (float)Constant_MaxCCCount);   // 리듀스 시간
                float result = buffTime - buffTime * blendWeight;
                // Once an effect has been counted, the result is never below the floor. This holds
                // even when the incoming buffTime was already shorter than the floor.
                if (result > Constant_MaxCCCountMinTime)
                {
                    return result;
                }
                return Constant_MaxCCCountMinTime;
            }
        }

        return buffTime;
    }
}
