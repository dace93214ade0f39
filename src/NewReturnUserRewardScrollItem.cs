/*
 * One row of a new- or returning-user reward list. It converts an attendance entry into reward
 * data for the icon and item name, labels the day, and toggles the claimed mark and the highlight
 * from the caller's flags.
 */
using UnityEngine;

public class NewReturnUserRewardScrollItem : cUIScrollListBase{
    public UILabel labelDay;
    public GameObject rewardedMark;
    public UILabel labelItemName;
    public ItemIcon thumbnail;
    public UISprite highlight;

    RewardData mReward;

    public void SetData(AttendData data, bool rewarded, bool highlight){
        mReward = new RewardData((int)data.rewardType, data.rewardCount, data.rewardValue,0);
        thumbnail.Init(mReward, false);

        labelDay.text = string.Format(Localization.Get("ATTEND_REWARD_DATE"), data.count);
        labelItemName.text = mReward.desc2;

        rewardedMark.SetActive(rewarded);
        this.highlight.gameObject.SetActive(highlight);
    }
}
