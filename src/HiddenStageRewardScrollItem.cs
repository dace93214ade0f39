/*
 * Fills one hidden stage reward row: a title with the reward index, the reward icon and text, and
 * a completed marker.
 */
using UnityEngine;


public class HiddenStageRewardScrollItem : cUIScrollListBase
{
	public ItemIcon rewardIcon;
	public UILabel titleLabel;
	public UILabel rewardLabel;
	public GameObject completeObj;

	public void SetData(HiddenStageRewardData hiddenStageData)
	{
		if (hiddenStageData == null)
		{
			Debug.LogError("HiddenStageRewardData is null", LogFilter.SYSTEM);
			return;
		}
		
		if (titleLabel != null)
		{
			titleLabel.text = string.Format(
				Localization.Get("HIDDEN_STAGE_REWARD_1"),
				hiddenStageData.Idx);
		}

		if (rewardIcon != null
			&& hiddenStageData.rewardData != null)
		{
			rewardIcon.Init(hiddenStageData.rewardData, false); 
			if (rewardLabel)
				rewardLabel.text = hiddenStageData.rewardData.desc2;
		}

		// A reward counts as complete once the attained count reaches its Idx; with
		// attainmentCount 2, rows with Idx 1 and 2 show the marker and Idx 3 does not.
		completeObj.SetActive(Global.me.hiddenStage.attainmentCount >= hiddenStageData.Idx); 
	}
}
