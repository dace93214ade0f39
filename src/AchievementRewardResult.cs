using System.Collections.Generic;
using JsonParser = LitJson.JsonMapper;
using JsonData = LitJson.JsonData;

/// <summary>
/// 업적 보상 관련 알림..
/// </summary>
public class AchievementRewardResult
{
    /// <summary>
    /// 보상 목록.
    /// </summary>
    public List<RewardData> rewards;
}
