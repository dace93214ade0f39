/*
 * Fills the guide-quest result panel from the player's current guide quest. It shows the title and
 * description, and shows the reward button only when the quest is complete. It draws a progress
 * bar and count, a tip keyed by quest id, and up to as many reward icons as there are icon slots.
 * If the quest or its mission data is missing, the panel is shown without being refilled.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuideQuestPopupResult : MonoBehaviour
{
	public UILabel questTitle;
	public UILabel questDesc;
	public ItemIcon[] rewardItemIcons;
	public UIProgressBar progressBar;
	public UILabel progressText;
	public GameObject rewardButton;

	public Tooltip tooltip;
	public Tooltip tooltipReward1;
	public Tooltip tooltipReward2;

	public void ShowResult(int heroId)
	{
		this.gameObject.SetActive(true);
		SetResult(heroId);
	}

	private void SetResult(int heroId)
	{
		GuideQuest guideQuest = Global.me.guideQuest;
		if (guideQuest == null) return;

		MissionData data = guideQuest.data;
		if (data == null) return;

		this.questTitle.text = guideQuest.GuideTitle();
		this.questDesc.text = guideQuest.GuideDesc();
		this.rewardButton.SetActive(guideQuest.IsComplete());

		float cur_count = (float)guideQuest.curCount;
		float complete_count = (float)guideQuest.completeCount;
		float ratio = cur_count / complete_count;
		// For curCount 3 of 5 the bar is 0.6 and the text reads "3/5". Once the quest is complete,
		// the bar is 1 and the count shows completeCount, so progress past the goal still reads
		// "5/5".
		int count = guideQuest.IsComplete() ? guideQuest.completeCount : guideQuest.curCount;
		this.progressBar.value = guideQuest.IsComplete() ? 1.0f : ratio;
		this.progressText.text = string.Format("{0}/{1}", count, guideQuest.completeCount);

		tooltip.SetTextKey("GUIDE_TIP_" + guideQuest.curQuestId);

		List<RewardData> rewardList = data.rewards;
		if (rewardList != null)
		{
			// Icons beyond the reward count are hidden. When there is no reward list, no icon is
			// touched.
			for (int i = 0; i < rewardItemIcons.Length; i++)
			{
				if (rewardList.Count > i)
				{
					rewardItemIcons[i].gameObject.SetActive(true);
					// A HERO_MAP reward takes the selected hero id as its value, written into the
					// list entry before the icon reads it.
					if (rewardList[i].type == REWARD_TYPE.HERO_MAP) rewardList[i].value = heroId;
					rewardItemIcons[i].Init(rewardList[i]);
					// The first two rewards each set their own tooltip.
					if (i == 0) tooltipReward1.SetText(rewardList[i].guide_desc);
					else if (i == 1) tooltipReward2.SetText(rewardList[i].guide_desc);
				}
				else
				{
					rewardItemIcons[i].gameObject.SetActive(false);
				}
			}
		}
	}
}
