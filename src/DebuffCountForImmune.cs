using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 캐릭터의 면역 갯수를 관리하는 클래스
/// 행동 불가능 능력이 연속으로 걸렸을 경우 캐릭터를 보호하기 위해 면역 기능을 포함한다
/// 이펙트가 생성될 경우에 개수를 증가시킨다
/// 실제 데이터 값만 처리하며 클라이언트 특징을 제외한다
/// </summary>
public class DebuffCountForImmune
{
    Dictionary<ABILITY, int> dicAbility = new Dictionary<ABILITY, int>();
    public DebuffCountForImmune()
    {

    }
    /// <summary>
    /// Only abilities flagged by their attribute are counted; unknown abilities and unflagged ones
    /// are ignored.
    /// </summary>
    public void IncreaseCount(ABILITY ability)
    {
        AbilityAttribute attribute = Ability.GetAttribute(ability);
        if (attribute == null)
            return;
        if (!attribute.IsDebuffCountForImmune())
            return;
        // 면역 갯수를 관리하는 능력들
        if (dicAbility.ContainsKey(ability))
            dicAbility[ability]++;
        else
        {
            dicAbility.Add(ability, 1);
        }
    }
    private int GetCount(ABILITY ability)
    {
        if (dicAbility.ContainsKey(ability))
            return dicAbility[ability];
        return 0;
    }
    public float GetDebuffApplyTimeRate(ABILITY ability, float buffTime)
    {
        // A MaxCCCount of zero or less turns reduction off and also guards the division below.
        if (Global.constant.MaxCCCount > 0)
        {
            // 면역 갯수를 관리하는 능력들            
            AbilityAttribute attribute = Ability.GetAttribute(ability);
            if (attribute == null || !attribute.IsDebuffCountForImmune())
                return buffTime;
            int count = GetCount(ability);
            if (count > 0)
            {
                // The rate is capped at 1, so time never goes below zero here: with MaxCCCount 4,
                // count 1 and buffTime 8, time is 8 - 8 * 0.25 = 6.
                float time = buffTime - buffTime * Mathf.Min(1.0f, count / (float)Global.constant.MaxCCCount);
                // The result never drops below MaxCCCountMinTime, even when that is longer than
                // buffTime.
                if(time > Global.constant.MaxCCCountMinTime)
                    return time;
                else
                    return Global.constant.MaxCCCountMinTime;
            }            
        }
        return buffTime;

    }
}
