/*
 * Runs per-frame countdowns for several cooldown families, each updated only while a level manager
 * exists and control is enabled. The families are hero skill lists keyed by AI key, striker timers
 * keyed by hero and target hero, subtype and auto-ability timers keyed by AI sequence, and one
 * union skill timer. Callers receive the hero and striker entries themselves and set their times;
 * this class only counts them down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using guid = System.Int64;

public class CooltimeManager : MonoBehaviour
{
    SkillCooltimeData unionSkillCooltime = new SkillCooltimeData();

    float unionCooltimeRate = 1.0f;

    /// <summary>
    /// Hero, striker and union entries are kept with their timers zeroed, so references that
    /// callers hold stay valid; subtype and auto-ability entries are removed and count as ready
    /// until they are set again.
    /// </summary>
    public void ResetCooltime()
    {
        if (strikerCooltimeList != null)
        {
            foreach (KeyValuePair<int, Dictionary<int, SkillCooltimeData>> kv in strikerCooltimeList)
            {
                foreach (KeyValuePair<int, SkillCooltimeData> kv2 in kv.Value)
                {
                    kv2.Value.RemainTime = 0.0f;
                }
            }
        }

        foreach (KeyValuePair<int, List<SkillCooltimeData>> pair in myHeroCooltimeList)
        {
            for (int i = 0, count = pair.Value.Count; i < count; ++i)
                pair.Value[i].RemainTime = 0.0f;
        }

        unionSkillCooltime.RemainTime = 0.0f;

        subTypeCooltimeList.Clear();
        iso8AutoAbilityCoolTimeList.Clear();
    }

    void Update()
    {
        if (LevelManager.Instance == null) return;
        if (!LevelManager.Instance.isControlEnabled()) return;

        UpdateGenericSkillCooltime();
        UpdateSubTypeCooltime();
		UpdateStrikerSkillCooltime();
		UpdateUnionSkillCooltime();
        UpdateIso8AutoAbilityCoolTime();
        UpdateRaidCooltime();
    }

    /// <summary>
    /// Only the union timer is clamped at zero and pushed to the UI each frame; once it reaches
    /// zero it stops ticking.
    /// </summary>
    void UpdateUnionSkillCooltime()
    {
        if (unionSkillCooltime.RemainTime > 0)
        {
            unionSkillCooltime.RemainTime -= Time.deltaTime;
            if (unionSkillCooltime.RemainTime < 0.0f)
            {
                unionSkillCooltime.RemainTime = 0.0f;
            }
            
            LevelUIManager.Instance.UpdateSkillCooltime(UnionSkillInfo.UnionSkillId, unionSkillCooltime.RemainTime, unionSkillCooltime.EndTime, false);
        }
    }
    
    // 맵에 배치된 타워, 온/오프 스위치 등의 쿨타임 계산
    Dictionary<int, Dictionary<int, SkillCooltimeData>> strikerCooltimeList;

    /// <summary>
    /// Striker timers are not scaled by any rate and stop on the first frame at or below zero, so
    /// they can end slightly negative.
    /// </summary>
    void UpdateStrikerSkillCooltime()
    {
        if (strikerCooltimeList != null)
        {
            foreach (KeyValuePair<int, Dictionary<int, SkillCooltimeData>> kv in strikerCooltimeList)
            {
                foreach (KeyValuePair<int, SkillCooltimeData> kv2 in kv.Value)
                {
                    if (kv2.Value.RemainTime > 0.0f)
                    {
                        kv2.Value.RemainTime -= Time.deltaTime;
                    }                    
                }
            }
        }
    }

    /// <summary>
    /// A hero's target table is created only once, so a second call for the same hero is ignored
    /// and new targets must go through AppendStrikerCooltime; duplicate target ids in the list are
    /// skipped.
    /// </summary>
    public void AddStrikerCooltime(int heroId, List<int> targetHeroIdList)
    {
        if (strikerCooltimeList == null)
        {
            strikerCooltimeList = new Dictionary<int, Dictionary<int, SkillCooltimeData>>();
        }
        else if (strikerCooltimeList.ContainsKey(heroId))
            return;

        Dictionary<int, SkillCooltimeData> list = new Dictionary<int, SkillCooltimeData>();
        for (int i = 0, count = targetHeroIdList.Count; i < count; ++i)
        {
            if (list.ContainsKey(targetHeroIdList[i]))
                continue;

            list.Add(targetHeroIdList[i], new SkillCooltimeData());
        }

        strikerCooltimeList.Add(heroId, list);
    }

    /// <summary>
    /// Adds only the target ids the hero doesn't have yet and leaves existing timers running; a
    /// missing hero gets a fresh table.
    /// </summary>
    public void AppendStrikerCooltime(int heroId, List<int> targetHeroIdList)
    {
        if (strikerCooltimeList == null || !strikerCooltimeList.ContainsKey(heroId))
        {
            AddStrikerCooltime(heroId, targetHeroIdList);
            return;
        }
        
        Dictionary<int, SkillCooltimeData> list = strikerCooltimeList[heroId];
        for (int i = 0, count = targetHeroIdList.Count; i < count; ++i)
        {
            if (list.ContainsKey(targetHeroIdList[i]))
                continue;

            list.Add(targetHeroIdList[i], new SkillCooltimeData());
        }
    }

    public Dictionary<int, SkillCooltimeData> GetStrikerSkillCooltime(int heroId)
    {
        if (strikerCooltimeList == null)
            return null;
        
        if (!strikerCooltimeList.ContainsKey(heroId))
            return null;

        return strikerCooltimeList[heroId];
    }

    // 유닛 일반공격 및 스킬 쿨타임
    Dictionary<int, List<SkillCooltimeData>> myHeroCooltimeList = new Dictionary<int, List<SkillCooltimeData>>();

    /// <summary>
    /// Creates an empty list on the first request, so every caller gets the same live list for an
    /// AI key and fills it itself.
    /// </summary>
    public List<SkillCooltimeData> GetMySkillCooltime(int aiKey)
    {
        if (!myHeroCooltimeList.ContainsKey(aiKey))
        {
            myHeroCooltimeList.Add(aiKey, new List<SkillCooltimeData>());
        }

        return myHeroCooltimeList[aiKey];
    }

    /// <summary>
    /// Hero timers are scaled by the battle cool-time rate, so rate 2 clears a 10 s cooldown in 5
    /// s; they are not clamped and keep going below zero.
    /// </summary>
    void UpdateGenericSkillCooltime()
    {
        float coolTimeRate = BattleBalanceData.CoolTimeRate;

        foreach (KeyValuePair<int, List<SkillCooltimeData>> pair in myHeroCooltimeList)
        {
            List<SkillCooltimeData> dataList = pair.Value;
            for (int i = 0, count = dataList.Count; i < count; ++i)
            {
                dataList[i].RemainTime -= Time.deltaTime * coolTimeRate;
            }
        }
    }

    public bool IsUnionSkillCooltimeRunning()
    {
        return unionSkillCooltime.RemainTime > 0.0f;
    }

    /// <summary>
    /// Remaining time and end time are both the base time times the rate, so 20 s at 0.8 gives 16
    /// s; the rate is stored for later rate changes.
    /// </summary>
    public void RunUnionSkillCooltime(float remainTime, float rate)
    {
        unionCooltimeRate = rate;
        unionSkillCooltime.RemainTime = remainTime * rate;
        unionSkillCooltime.EndTime = remainTime * rate;
    }

    /// <summary>
    /// Rescales by 1 plus the difference in rate, not by the ratio: going from 0.8 to 0.9
    /// multiplies the remaining time by 1.1, so 16 s becomes 17.6 s.
    /// </summary>
    public void OnChangeUnionCooltimeRate(float rate)
    {
        float coefficient = 1.0f + (rate - unionCooltimeRate);
        unionCooltimeRate = rate;

        unionSkillCooltime.RemainTime *= coefficient;
        unionSkillCooltime.EndTime = unionSkillCooltime.EndTimeNoErrorCheck * coefficient;

        LevelUIManager.Instance.UpdateSkillCooltime(UnionSkillInfo.UnionSkillId, unionSkillCooltime.RemainTime, unionSkillCooltime.EndTimeNoErrorCheck, false);
    }

    // SubType별 쿨타임 관리 정보 <AI시퀀스, 쿨타임정보>
    Dictionary<int, List<SubTypeCoolTimeData>> subTypeCooltimeList = new Dictionary<int, List<SubTypeCoolTimeData>>();

    /// <summary>
    /// Makes sure the sequence has a list, then merges the data into it by subtype.
    /// </summary>
    public void SetSubTypeCooltime(int aiSequenceId, SubTypeCoolTimeData data)
    {
        if (!subTypeCooltimeList.ContainsKey(aiSequenceId))
        {
            List<SubTypeCoolTimeData> coolTimeList = new List<SubTypeCoolTimeData>();
            subTypeCooltimeList.Add(aiSequenceId, coolTimeList);            
        }

        // 쿨타임 정보 업데이트
        UpdateSubTypeCooltime(aiSequenceId, data);
    }

    // SubType별 스킬 사용가능여부 판단
    public bool IsOverSubTypeCooltime(int aiSequenceId, SUBTYPE_TYPE type)
    {
        // Unknown sequences and subtypes count as ready; otherwise the first entry that matches
        // the subtype decides.
        if (subTypeCooltimeList.ContainsKey(aiSequenceId))
        {
            List<SubTypeCoolTimeData> timeList = subTypeCooltimeList[aiSequenceId];
            for (int i = 0, count = timeList.Count; i < count; ++i)
            {
                if (timeList[i].SubTypeId == (int)type)
                    return timeList[i].RemainTime <= 0.0f;
            }
        }

        return true;
    }

    /// <summary>
    /// Only RemainTime is copied into each matching entry; the passed object itself is added only
    /// when its subtype is new.
    /// </summary>
    void UpdateSubTypeCooltime(int aiSequenceId, SubTypeCoolTimeData data)
    {
        if (subTypeCooltimeList.ContainsKey(aiSequenceId))
        {            
            List<SubTypeCoolTimeData> timeList = subTypeCooltimeList[aiSequenceId];
            int count = timeList.Count;
            bool bfind = false;
            for (int i = 0; i < count; ++i)
            {
                if (timeList[i].SubTypeId == data.SubTypeId)
                {
                    bfind = true;
                    timeList[i].RemainTime = data.RemainTime;
                }
            }
            if (!bfind)
            {
                timeList.Add(data);
            }
        }
    }

    /// <summary>
    /// Subtype timers run at real-time speed and are not clamped at zero.
    /// </summary>
    void UpdateSubTypeCooltime()
    {
        foreach (KeyValuePair<int, List<SubTypeCoolTimeData>> pair in subTypeCooltimeList)
        {
            List<SubTypeCoolTimeData> dataList = pair.Value;
            for(int i = 0, count = dataList.Count; i < count; ++i)
            {
                SubTypeCoolTimeData data = dataList[i];
                data.RemainTime -= Time.deltaTime;
            }
        }
    }

    // ISO8 자동어빌리티스킬 쿨타임 정보 <AI시퀀스, 쿨타임정보>
    Dictionary<int, AutoAbilityCooltimeData> iso8AutoAbilityCoolTimeList = new Dictionary<int, AutoAbilityCooltimeData>();

    /// <summary>
    /// Replaces any earlier entry for the sequence.
    /// </summary>
    public void SetIso8AutoAbilityCoolTime(int aiSequenceId, AutoAbilityCooltimeData data)
    {
        if (!iso8AutoAbilityCoolTimeList.ContainsKey(aiSequenceId))
        {
            iso8AutoAbilityCoolTimeList.Add(aiSequenceId, data);
        }
        else
        {
            iso8AutoAbilityCoolTimeList[aiSequenceId] = data;
        }
    }

    /// <summary>
    /// Only fields of the stored objects change here, not the dictionary, so enumerating while
    /// decrementing is allowed.
    /// </summary>
    void UpdateIso8AutoAbilityCoolTime()
    {
        foreach (KeyValuePair<int, AutoAbilityCooltimeData> pair in iso8AutoAbilityCoolTimeList)
        {
            pair.Value.RemainTime -= Time.deltaTime;
        }
    }

    // 자동 어빌리티 사용 가능 여부 판단
    public bool IsOverIso8AutoAbilityCoolTime(int aiSequenceId)
    {
        if (iso8AutoAbilityCoolTimeList.ContainsKey(aiSequenceId))
        {
            //쿨타임 처리.
            return iso8AutoAbilityCoolTimeList[aiSequenceId].RemainTime <= 0.0f;
        }

        return true;
    }

    // 레이드 캐릭터 쿨타임 표시
    void UpdateRaidCooltime()
    {
        // Only in raid mode, and only when a raid UI exists, does the raid panel refresh its
        // cooldown display each frame.
        if (LevelPlayData.IsRaid() == true && LevelUIManager.Instance != null
            && LevelUIManager.Instance.levelUiRaid != null)
        {
            LevelUIManager.Instance.levelUiRaid.UpdateCooltime();
        }
    }
}
