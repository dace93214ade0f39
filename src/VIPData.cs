/*
 * Holds the settings of one VIP level and its benefit rows grouped by ability, and checks whether
 * the time-limited VIP buff applies at the current hour. Initialize must run before
 * SetBenefitTable, because the table is null until then. Each time-buff check reads only the first
 * VIPTimeBuff row, and returns false as soon as a precondition fails: no row, no positive LeftHour
 * value, an EXP_TICKET_DOUBLE_TIME_BUFF found by BuffContainer.IsDieType, an hour outside the
 * window, or a non-positive value.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class VIPData {
    public int index;
    public int level;
    public int levelStep;
    public int levelMax;
    public int cost;
    public int heroMaxLv;
    public int backGroud;
    /// <summary>
    /// SetBenefitTable creates each list together with its first entry, so a key it adds never maps
    /// to an empty list.
    /// </summary>
    public Dictionary<ABILITY, List<VIPBenefitInfo>> benefitTable;

    // Use this for initialization
    public void Initialize () {
		benefitTable = new Dictionary<ABILITY, List<VIPBenefitInfo>>();
		
	}


    /// <summary>
    /// Casts the raw int to ABILITY and appends the row. Rows keep the order in which they are
    /// added, and repeated abilities are all kept.
    /// </summary>
    public void SetBenefitTable(int ability, int param1, int param2, int param3, int kind, int target, int status) {
        ABILITY Ability = (ABILITY) ability;
        VIPBenefitInfo benefit = new VIPBenefitInfo(Ability, param1, param2, param3, kind, target, status);

        if(benefitTable.ContainsKey(Ability) == false)
            benefitTable.Add(Ability, new List<VIPBenefitInfo>());

        benefitTable[benefit.ability].Add(benefit);
    }

    public void SetVipLog(string debugLog)
    {
    }

    /// <summary>
    /// The window is param1 &lt;= leaveHour &lt; param2, with both bounds positive. For example,
    /// param1 2 and param2 5 accept leaveHour 2, 3 and 4 but not 5. Only GOLD and EXP tool kinds
    /// can return true.
    /// </summary>
    public bool HasVipTimeBuff(TOOL_KIND toolKind, out BUFF_TYPE.eBuffType buffType, out float buffValue)
    {
        buffType = BUFF_TYPE.eBuffType.BUFF_TYPE_NONE;
        buffValue = 0.0f;
        int leaveHour = 0;

        if (benefitTable == null || benefitTable.ContainsKey(ABILITY.VIPTimeBuff) == false)
            return false;

        // Safe to index 0 because SetBenefitTable never leaves a list empty.
        VIPBenefitInfo benefitInfo = benefitTable[ABILITY.VIPTimeBuff][0];
        if (benefitInfo == null)
            return false;

        int leaveParam1 = benefitInfo.Param1;
        int leaveParam2 = benefitInfo.Param2;
        int leaveParam3 = benefitInfo.Param3;

        if (Global.gameDateTime != null)
            leaveHour = Global.gameDateTime.LeftHour();
        if (leaveHour <= 0)
            return false;

        switch (toolKind)
        {
            case TOOL_KIND.GOLD:
                if (BuffContainer.IsDieType(BUFF_TYPE.eBuffType.EXP_TICKET_DOUBLE_TIME_BUFF))
                    return false;
                if (leaveParam1 > 0 && leaveParam2 > 0 && leaveParam1 <= leaveHour && leaveHour < leaveParam2)
                {
                    buffValue = leaveParam3 / (float)RenderBuff.BUFF_FULL;
                    if (buffValue <= 0.0f)
                        return false;
                    // Caps the buff at 0.4: a Param3 equal to half of BUFF_FULL gives 0.5, which
                    // is returned as 0.4.
                    if (buffValue > 0.4f)
                        buffValue = 0.4f;
                    buffType = BUFF_TYPE.eBuffType.GOLD_ADD_RATE_BUFF;
                    return true;
                }
                break;
            case TOOL_KIND.EXP:
                if (BuffContainer.IsDieType(BUFF_TYPE.eBuffType.EXP_TICKET_DOUBLE_TIME_BUFF))
                    return false;
                if (leaveParam1 > 0 && leaveParam2 > 0 && leaveParam1 <= leaveHour && leaveHour < leaveParam2)
                {
                    buffValue = leaveParam3 / (float)RenderBuff.BUFF_FULL;
                    if (buffValue <= 0.0f)
                        return false;
                    if (buffValue > 0.4f)
                        buffValue = 0.4f;
                    buffType = BUFF_TYPE.eBuffType.EXP_ADD_RATE_BUFF;
                    return true;
                }
                break;
            default:
                break;
        }

        return false;
    }

    /// <summary>
    /// Applies the same hour window and the same 0.4 cap as HasVipTimeBuff without a tool kind, and
    /// reports DROP_INSAPED_BUFF_UP.
    /// </summary>
    public bool HasVipTimeBuffDropInsaped(out BUFF_TYPE.eBuffType buffType, out float buffValue)
    {
        buffType = BUFF_TYPE.eBuffType.BUFF_TYPE_NONE;
        buffValue = 0.0f;
        int leaveHour = 0;

        if (benefitTable == null || benefitTable.ContainsKey(ABILITY.VIPTimeBuff) == false)
            return false;

        VIPBenefitInfo benefitInfo = benefitTable[ABILITY.VIPTimeBuff][0];
        if (benefitInfo == null)
            return false;

        int leaveParam1 = benefitInfo.Param1;
        int leaveParam2 = benefitInfo.Param2;
        int leaveParam3 = benefitInfo.Param3;

        if (Global.gameDateTime != null)
            leaveHour = Global.gameDateTime.LeftHour();
        if (leaveHour <= 0)
            return false;

        if (BuffContainer.IsDieType(BUFF_TYPE.eBuffType.EXP_TICKET_DOUBLE_TIME_BUFF))
            return false;
        if (leaveParam1 > 0 && leaveParam2 > 0 && leaveParam1 <= leaveHour && leaveHour < leaveParam2)
        {
            buffValue = leaveParam3 / (float)RenderBuff.BUFF_FULL;
            if (buffValue <= 0.0f)
                return false;
            if (buffValue > 0.4f)
                buffValue = 0.4f;
            buffType = BUFF_TYPE.eBuffType.DROP_INSAPED_BUFF_UP;
            return true;
        }

        return false;
    }
}
