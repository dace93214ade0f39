/*
 * Holds the rewards for finishing a raid: reward items, and RewardData entries read from a JSON
 * array of objects with type, value and qty keys. LoadRewardDataWithJson replaces the list
 * contents on each call. It stops at the end of the array or at a null value.
 */
using System;
using System.Collections.Generic;
using JsonParser = LitJson.JsonMapper;
using JsonData = LitJson.JsonData;

public class FinishRaidResult
{
    public List<MyItem> rewardItemList;

    /// <summary>
    /// 보상 정보들.
    /// </summary>
    public List<RewardData> rewardDataList;

    /// <summary>
    /// 리워드 로드한다.
    /// </summary>
    public void LoadRewardDataWithJson(LitJson.JsonReader reader)
    {
        // The list is cleared rather than added to, so a second load replaces the first one's
        // rewards.
        if (rewardDataList == null)
            rewardDataList = new List<RewardData>();
        else
            rewardDataList.Clear();

        var rewardType = 0;
        var rewardValue = 0;
        var rewardQty = 0;
        while (reader.Read())
        {
            // A null token, including a null reward array, stops the read and keeps the entries
            // already added.
            if (JsonUtil.IsValueNull(reader))
                break;

            if (reader.Token == LitJson.JsonToken.ArrayEnd)
                break;

            // The three values reset at each object start; a key that is absent stays 0, so
            // {"value":7} gives type 0, value 7, qty 0.
            if (reader.Token == LitJson.JsonToken.ObjectStart)
            {
                rewardType = 0;
                rewardValue = 0;
                rewardQty = 0;
            }
            else if (reader.Token == LitJson.JsonToken.ObjectEnd)
            {
                // One entry is added per closed object, keeping array order; the int type is cast
                // directly to REWARD_TYPE.
                var reward = new RewardData();
                reward.type = (REWARD_TYPE)rewardType;
                reward.value = rewardValue;
                reward.qty = rewardQty;
                rewardDataList.Add(reward);
            }
            else if (reader.Token == LitJson.JsonToken.PropertyName)
            {
                var key = JsonUtil.GetPropertyName(reader);

                if (key.Equals("type"))
                {
                    rewardType = JsonUtil.GetValueInt(reader);
                }
                else if (key.Equals("value"))
                {
                    rewardValue = JsonUtil.GetValueInt(reader);
                }
                else if (key.Equals("qty"))
                {
                    rewardQty = JsonUtil.GetValueInt(reader);
                }
            }
        }
    }
}
