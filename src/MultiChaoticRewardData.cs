/*
 * Groups CSV reward rows by chapter and rank; each group keeps a fever point and a list of chaotic
 * gacha rewards. GetRandomPickRewards turns the rewards that match a fever value into random
 * picks, sorted by order.
 */
using System.Collections.Generic;

public class MultiChaoticRewardData
{
    public int chapter;
    public int rank;
    public int feverPoint;
    
    public List<RewardData> rewards = new List<RewardData>();

    public MultiChaoticRewardData() { }

    public static void LoadCSV(string path, ref List<MultiChaoticRewardData> multiChaoticRewardTable)
    {
        CSVReadValue r = new CSVReadValue();
        CSVLoader loader = new CSVLoader();
        int i;

        if (!loader.Load(ref r, path)) return;

        while (r.IsEOF() == false)
        {
            i = 0;
            int chapter = r.GetInt(i++);
            RewardData rewardData = new RewardData();
            rewardData.type = REWARD_TYPE.CHAOTIC_GACHA;
            rewardData.option = r.GetInt(i++);
            rewardData.order = r.GetInt(i++);
            rewardData.value = r.GetInt(i++);
            // Quantity is fixed at 1; the row's option column holds the fever value that
            // GetRandomPickRewards matches on.
            rewardData.qty = 1;
            rewardData.vip = r.GetInt(i++);
            int rank = r.GetInt(i++);
            int feverPoint = r.GetInt(i++);

            // Each row does a linear search. A row whose chapter and rank already exist only adds
            // its reward, and its fever point column is ignored in favor of the first row's value.
            MultiChaoticRewardData multiChaoticRewardData = multiChaoticRewardTable.Find(d => d.chapter == chapter && d.rank == rank);
            if (multiChaoticRewardData != null)
            {
                multiChaoticRewardData.rewards.Add(rewardData);
            }
            else {
                multiChaoticRewardData = new MultiChaoticRewardData { chapter = chapter, rank = rank, feverPoint = feverPoint };
                multiChaoticRewardData.rewards.Add(rewardData);
                multiChaoticRewardTable.Add(multiChaoticRewardData);
            }
            
            r.MoveNext();
        }
    }

    public List<RewardData> GetRandomPickRewards(int fever)
    {
        List<RewardData> randomPickRewardList = new List<RewardData>();

        for (int i = 0, cnt = rewards.Count; i < cnt; i++)
        {
            RewardData reward = rewards[i];
            if (reward.option == fever)
            {
                // The reward's value is used as the random pick id, and picks that are not found
                // are dropped.
                RewardData randomPick = Global.db.GetRandomPick(reward.value);
                if (randomPick != null)
                {
                    // The clone takes its order and vip from the source reward.
                    RewardData randomReward = randomPick.Clone();
                    randomReward.order = reward.order;
                    randomReward.vip = reward.vip;
                    randomPickRewardList.Add(randomReward);
                }
            }
        }

        randomPickRewardList.Sort(
                delegate(RewardData r1, RewardData r2)
                {
                    // Sorts ascending by order; for example, orders 3, 1, 2 come out as 1, 2, 3.
                    return r1.order - r2.order;
                });

        return randomPickRewardList;
    }
}
