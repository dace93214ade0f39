/*
 * Tracks the player's VIP level, spending figures and extra-experience counters, and resolves
 * benefits through the VIPData row for the current level. LoadJson fills the level and spending
 * values from the server and then raises VIP_CHANGED. Setting Level drops the cached VIPData, so
 * CurrentData looks it up again in Global.db.vipList on next access. Benefit queries return null,
 * false or 0 when no data exists for the level.
 */
using UnityEngine;
using LitJson;
using System;

public class VIPSystem
{
    public int currentConsumption;
    public int nextComsumption;

    /// <summary>
    /// Cleared by ResetGameData; nothing else here changes it.
    /// </summary>
    public int vipMultiplier = 0;

    public int remainGainExpCount;    // 경험치 증가효과 남은 횟수
    public int gainExpRate; // 경험치 증가효과의 비율

    // 차원의 틈 남은 횟수: the hidden stage's open chances left (leftHiddenEncounters).
    public int remainingDimensionRiftCount
    {
        // Reads and writes Global.me.hiddenStage directly and stores nothing in this class.
        get { return Global.me.hiddenStage.remainOpenChanceCount; }
        set { Global.me.hiddenStage.remainOpenChanceCount = value; }
    }

    private int level;
    public int Level
    {
        get
        {
            return level;
        }
        set
        {
            // The cache is dropped only when the level actually changes, so assigning the same
            // level keeps the current VIPData.
            if (level != value)
            {
                level = value;
                vipData = null;
            }
        }
    }

    public int LevelMax
    {
        get
        {
            // Fixed at 20 whatever the size of Global.db.vipList.
            return 20;
        }
    }

    private VIPData vipData;
    public VIPData CurrentData
    {
        get
        {
            // Level N maps to vipList[N-1], so level 3 reads index 2. Level 0 or below, or a list
            // that is too short, leaves the result null, and the lookup is tried again on the next
            // access.
            if (vipData == null && Level > 0)
            {
                int index = Level - 1;
                if (Global.db.vipList.Count > index)
                {
                    vipData = Global.db.vipList[index];
                }
            }

            return vipData;
        }
    }

    public void ResetGameData()
    {
        vipMultiplier = 0;
    }

    public void LoadJson(JsonReader reader, bool onLogin = false)
    {
        // Reads properties until the end of the current object. Keys other than next, current and
        // level are skipped.
        while (reader.Read())
        {
            if (reader.Token == JsonToken.ObjectEnd)
                break;

            if (reader.Token != JsonToken.PropertyName)
                continue;

            string key = JsonUtil.GetPropertyName(reader);
            if (key.Equals("next"))
                nextComsumption = JsonUtil.GetValueInt(reader);
            else if (key.Equals("current"))
                currentConsumption = JsonUtil.GetValueInt(reader);
            else if (key.Equals("level"))
                Level = JsonUtil.GetValueInt(reader);
        }

        // Raised after the loop even when none of the three keys were present.
        Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.VIP_CHANGED, null, null));
    }

    public VIPBenefitInfo GetBenefit(ABILITY ability, int at = 0)
    {
        VIPData vipInfo = CurrentData;

        if(vipInfo == null)
            return null;

        if (vipInfo.benefitTable.ContainsKey(ability) == false)
            return null;

        // Returns the entry at position at when it exists, and null when the list is shorter.
        int count = vipInfo.benefitTable[ability].Count;

        if (at < count)
        {
            return vipInfo.benefitTable[ability][at];
        }

        return null;
    }

    public bool HasBenefit(ABILITY ability)
    {
        VIPData vipInfo = CurrentData;

        if (vipInfo == null)
            return false;

        if (vipInfo.benefitTable.ContainsKey(ability) == true)
            return true;

        return false;
    }

    public bool HasBenefitHeroGainExp() // 소탕 티켓 경험치도 증가하는가?
    {
        bool result = false;

        if (HasBenefit(ABILITY.VIPClearTicketGetExp) == true)
        {
            // Requires both the benefit at the current level and a remaining use count.
            if (remainGainExpCount > 0)	// 사용 가능한 횟수가 있어야 한다.
            {
                result = true;
            }
        }

        return result;
    }

    public int GetTagHpRecovery(AI ai)
    {
        // Always 0 in alliance or raid play, whatever the benefit.
        if (LevelPlayData.IsAlliance() == true || LevelPlayData.IsRaid() == true)
        {
            return 0;
        }

        VIPBenefitInfo result = GetBenefit(ABILITY.VIPTagRecoveryUp);

        if (result == null)
        {
            return 0;
        }

        // MaxHp scaled by Param1 over RenderBuff.BUFF_FULL, then rounded.
        int recovery = CommonUtil.RoundToInt(ai.status.MaxHp * (result.GetParam1Float()));

        return recovery;
    }

    /// <summary>
    /// With no level or no data, every ability counts as new. Otherwise a level below the current
    /// one, or an ability already in the current table, counts as not new; for example, at Level 5
    /// a level of 3 returns false.
    /// </summary>
    public bool IsNewAbility(ABILITY ability, int level)
    {
        if (CurrentData == null || Level <= 0)
            return true;
        else
        {
            if (level < Level)
                return false;
            if (CurrentData.benefitTable.ContainsKey(ability) == true)
                return false;
        }

        return true;
    }

    public void SetGainExpInfo(int gainExpCount, int gainExpMaxCount, int gainExpRt)
    {
        // Clamped at zero: 3 of 5 used leaves 2, and 7 of 5 used leaves 0.
        remainGainExpCount = Math.Max(0, gainExpMaxCount - gainExpCount);
        gainExpRate = gainExpRt;
    }
}
