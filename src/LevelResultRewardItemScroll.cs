/*
 * A scroll-list entry that fills its LevelResultRewardItem from one RewardData, runs the item
 * effect with the slot itself as tooltip host, hides the first-clear caption and adds extra hero
 * text.
 */
using UnityEngine;

public class LevelResultRewardItemScroll : cUIScrollListBase
{
    public LevelResultRewardItem rewardItem;

    public void SetData(RewardData rd)
    {
        if (rewardItem != null)
        {
            rewardItem.Init(rd, false);
            rewardItem.ShowEffect(rd, rewardItem.gameObject);
            rewardItem.SetFirstClearReward(false);
            rewardItem.ShowExtraTextWithRewardData(rd);
        }
    }
}
