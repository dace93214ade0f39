/// <summary>
/// Pairs a friend count with the reward type and amount tied to it.
/// </summary>
public class FriendRewardData
{
    public int friendCount;
    public REWARD_TYPE rewardType;
    public int rewardCount;
}
