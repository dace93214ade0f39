/*
 * Shows one shield level bonus reward with its icon and name, and a localized line chosen by
 * whether the reward type goes to the mailbox.
 */
using UnityEngine;

public class ShieldLevelBonusRewardItem : MonoBehaviour 
{
    public UILabel rewardName;
    public ItemIcon itemIcon;
    public UILabel receiptWay;

    public void Show(RewardData rewardData)
    {
        gameObject.SetActive(rewardData != null);
        // A null reward hides the item and returns here. activeSelf reflects the state just set,
        // so the code below runs only for a non-null reward.
        if (gameObject.activeSelf == false) return;

        itemIcon.Init(rewardData);

        rewardName.text = rewardData.name;

        // RewardData.ToMail picks which of the two localized strings is shown.
        if (RewardData.ToMail(rewardData.type))
        {
            receiptWay.text = Localization.Get("MISSION_MAILBOX2");
        }
        else
        {
            receiptWay.text = Localization.Get("CHAOTIC_SUC_DESC");
        }
    }
}
