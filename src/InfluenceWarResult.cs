using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one faction-war result: the outcome, three reward lists, and rank, faction and point data
/// in info. The instance LoadJson fills one result from a JSON object. The static LoadJson walks an
/// array and keeps only results that carry rewards. GetRankRewards turns the lists into named
/// reward groups.
/// </summary>
public class InfluenceWarResult
{
    /// <summary>
    /// The server's factionResult int is cast directly, so a value outside 1 to 3 becomes an
    /// unnamed Result.
    /// </summary>
    public enum Result
    {
        WIN = 1,
        LOSE = 2,
        DRAW = 3
    }

    public InfluenceWarResult.Result result;
    public List<RewardData> mvpReward = new List<RewardData>();
    public List<RewardData> joinReward = new List<RewardData>();
    public List<RewardData> resultReward = new List<RewardData>();
    public InfluenceWar info = new InfluenceWar();
    
    public bool HasReward()
    {
        // A result counts as rewarding if any one of the three lists is non-empty.
        return (mvpReward.Count > 0 ||
                joinReward.Count > 0 ||
                resultReward.Count > 0);
    }
    
    public void LoadJson(LitJson.JsonReader reader)
    {
        while (reader.Read())
        {
            if (JsonUtil.IsObjectEndToken(reader))
                break;
            if (JsonUtil.IsValueNull(reader))
                break;
            if (!JsonUtil.IsPropertyToken(reader))
                continue;

            // Several JSON names differ from the fields they set: factionID goes to id, point to
            // score, positivePoint to yesCampPoint and negativePoint to noCampPoint.
            string key = JsonUtil.GetPropertyName(reader);
            if (key == "rank")
                info.rank = JsonUtil.GetValueInt(reader);
            else if (key == "factionID")
                info.id = JsonUtil.GetValueInt(reader);
            else if (key == "point")
                info.score = JsonUtil.GetValueInt(reader);
            else if (key == "factionResult")
                result = (Result)(JsonUtil.GetValueInt(reader));
            else if (key == "positivePoint")
                info.yesCampPoint = JsonUtil.GetValueLong(reader);
            else if (key == "negativePoint")
                info.noCampPoint = JsonUtil.GetValueLong(reader);
            else if (key == "mvpReward")
                RewardData.LoadRewardsJson(mvpReward, reader);
            else if (key == "joinReward")
                RewardData.LoadRewardsJson(joinReward, reader);
            else if (key == "resultReward")
                RewardData.LoadRewardsJson(resultReward, reader);
        }
    }

    public List<RankRewardData> GetRankRewards()
    {
        RankRewardData rankRewardData = null;
        List<RankRewardData> rankRewardList = new List<RankRewardData>();

        // Groups are added in the order join, result, mvp, and empty lists are skipped. The lists
        // are assigned by reference, so changing a group's rewards changes this result's list.
        if (joinReward.Count > 0)
        {
            rankRewardData = new RankRewardData();
            rankRewardData.name = Localization.Get("FACTION_EVENT_REWARD_JOIN");
            rankRewardData.rewards = joinReward;

            rankRewardList.Add(rankRewardData);
        }

        if (resultReward.Count > 0)
        {
            rankRewardData = new RankRewardData();
            // The key comes from the enum name; WIN gives FACTION_EVENT_REWARD_WIN, and an unnamed
            // value gives its number instead.
            rankRewardData.name = Localization.Get("FACTION_EVENT_REWARD_" + result.ToString());
            rankRewardData.rewards = resultReward;

            rankRewardList.Add(rankRewardData);
        }

        if (mvpReward.Count > 0)
        {
            rankRewardData = new RankRewardData();
            rankRewardData.name = Localization.Get("FACTION_EVENT_REWARD_MVP");
            rankRewardData.rewards = mvpReward;

            rankRewardList.Add(rankRewardData);
        }

        return rankRewardList;
    }

    /// <summary>
    /// Reading stops at a null value or the array end. Each object-start token begins one result,
    /// whose LoadJson reads up to that object's end.
    /// </summary>
    static public void LoadJson(ref List<InfluenceWarResult> list, LitJson.JsonReader reader)
    {
        while (reader.Read())
        {
            if (JsonUtil.IsValueNull(reader))
                break;
            if (JsonUtil.IsArrayEndToken(reader))
                break;
            if (!JsonUtil.IsObjectStartToken(reader))
                continue;
            
            var rankReward = new InfluenceWarResult();
            rankReward.LoadJson(reader);
            // Results without rewards are dropped. For example, three objects where only the
            // second has joinReward add one entry.
            if (rankReward.HasReward())
                list.Add(rankReward);
        }
    }
}
