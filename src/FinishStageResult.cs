/*
 * Collects the results of finishing a stage: coin and exp gains, first-clear, level-clear and
 * dimension rift rewards, and the heroes before and after the stage. The coin totals are derived,
 * not stored: 100 mob coins plus 50 reward coins give addCoinGame 150, and a 20 bonus gives
 * addCoinFinal 170. The Load methods fill the rewards from a LitJson reader through
 * RewardData.LoadJson.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JsonParser = LitJson.JsonMapper;
using JsonData = LitJson.JsonData;

public class FinishStageResult
{
    public int addShieldExp;
    public int addCoinMob;
    public int addCoinReward;
    public int addCoinBonus;
    public int addCoinGame { get { return addCoinMob + addCoinReward; } }
    public int addCoinFinal { get { return addCoinGame + addCoinBonus; } }

    public int allianceExp;

    public RewardData firstClearReward;
    public List<MyItem> rewardItemList;

    /// <summary>
    /// 스테이지 유저 레벨 달성 보상 정보
    /// </summary>
    public RewardData stageUserLevelClearReward;

    /// <summary>
    /// 차원의 균열 추가 보상.
    /// </summary>
    public List<RewardData> dimensionRiftExtraRewardList;

    /// <summary>
    /// 레벨업 이전 영웅들의 정보.
    /// </summary>
    public List<MyHeroInfo> before;

    /// <summary>
    /// 레벨업 이후 영웅들의 정보.
    /// </summary>
    public List<MyHeroInfo> after;

    /// <summary>
    /// Compares the before and after lists index by index, so both have to list the same heroes in
    /// the same order. Missing lists or lists of different lengths count as no level-up.
    /// </summary>
    public bool IsLevelUpHeroExist()
    {
        if (before == null || after == null)
            return false;

        if (before.Count != after.Count)
            return false;

        for (int i = 0, max = before.Count; i < max; ++i)
        {
            if (before[i].Level < after[i].Level)
                return true;
        }
        return false;
    }

    public void LoadFirstReward(LitJson.JsonReader reader)
    {
        RewardData.LoadJson(reader, ref firstClearReward);
    }

    public void LoaddimensionRiftExtraRewards(LitJson.JsonReader reader)
    {
        // A new list replaces the old one, so each call keeps only the rewards from the array it
        // reads.
        var extraRewardList = new List<RewardData>();
        while (reader.Read())
        {
            if (reader.Token == LitJson.JsonToken.ArrayEnd)
                break;

            // Each object start hands the reader to RewardData.LoadJson with a null reference to
            // fill; tokens between objects are skipped.
            if (reader.Token == LitJson.JsonToken.ObjectStart)
            {
                RewardData extraReward = null;
                RewardData.LoadJson(reader, ref extraReward);
                extraRewardList.Add(extraReward);
            }
        }

        dimensionRiftExtraRewardList = extraRewardList;
    }

    public void LoadClearReward(LitJson.JsonReader reader)
    {
        RewardData.LoadJson(reader, ref stageUserLevelClearReward);
    }
}
