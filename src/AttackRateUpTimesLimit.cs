/*
 * Limits an AttackRateUpTimesLimit buff to Param1 skill uses and expires it once that count is
 * reached. TempParam1 counts uses, and TempParam2 remembers which skill was last counted.
 */
using System.Collections.Generic;

/*
 *  Check :
 *  if ( 스킬 사용 회수 <= hitBuff.Param1 ) hitBuff.enabled = true;
 *  else hitBuff.enabled = false; hitBuff.Time = 0; (만료시킴)
 */

[System.Serializable]
public class AttackRateUpTimesLimit
{
    public static void CheckAtSkillUse(HitBuffInfo buff, TargetObject caster)
    {
        if (!caster.HasAI()) return;
        // A call for the same skill index as last time is not counted again. With Param1 = 2, the
        // first and second skills stay enabled, and a third disables the buff and sets Time to 0.
        int skillIndex = caster.ai.skillManager.GetOriginSkillIndex();
        if (buff.TempParam2 != skillIndex)
        {
            buff.TempParam2 = skillIndex;
            ++buff.TempParam1;
        }
        buff.enabled = (buff.TempParam1 <= buff.Param1);
        if (!buff.enabled)
        {
            buff.Time = 0;
        }
    }
    /// <summary>
    /// Clearing TempParam2 lets the next use count even if it is the same skill. A buff whose count
    /// has reached Param1 expires here, when the skill ends, rather than on the next use.
    /// </summary>
    public static void CheckAtSkillEnd(AI ai)
    {
        List<HitBuffInfo> list = ai.buffManager.GetBuffList(ABILITY.AttackRateUpTimesLimit);
        if (list != null)
        {
            for (int i = list.Count, j = 0; j < i; ++j)
            {
                if (list[j] != null)
                {
                    list[j].TempParam2 = 0;
                    if (list[j].TempParam1 >= list[j].Param1)
                    {
                        list[j].Time = 0;
                    }
                }
            }
        }
    }
}
