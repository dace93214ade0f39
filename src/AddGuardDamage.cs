/*
 * Adds extra guard damage to hits from attackers that carry AddGuardDamage buffs, each buff
 * limited to a number of hits.
 */
using System.Collections.Generic;

[System.Serializable]
public class AddGuardDamage
{
    public static void Apply(ref HitData hitData, AI attacker)
    {
        if (attacker == null)
            return;

        List<HitBuffInfo> list = attacker.buffManager.GetBuffList(ABILITY.AddGuardDamage);
        if (list != null)
        {
            // The count is read once before the loop, and TempParam1 counts hits per buff. With
            // Param1 = 3 and Param2 = 50, hits 1 to 3 add 50 each and the fourth hit disables the
            // buff.
            for (int i = list.Count, j = 0; j < i; ++j)
            {
                HitBuffInfo buff = list[j];
                if (buff == null)
                    continue;
                
                buff.TempParam1 += 1;
                if (buff.TempParam1 <= buff.Param1)
                {
                    hitData.guardDmgPoint += (int)buff.Param2;
                }
                else
                {
                    buff.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Sums the bonus the next hit would get without counting a hit, so it can be called any number
    /// of times.
    /// </summary>
    public static int Get(AI attacker)
    {
        if (attacker == null)
            return 0;

        int result = 0;
        List<HitBuffInfo> list = attacker.buffManager.GetBuffList(ABILITY.AddGuardDamage);
        if (list != null)
        {
            for (int i = list.Count, j = 0; j < i; ++j)
            {
                HitBuffInfo buff = list[j];
                if (buff == null)
                    continue;

                if (buff.TempParam1 <= buff.Param1)
                {
                    result += (int)buff.Param2;
                }
            }
        }
        return result;
    }
}
