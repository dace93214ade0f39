/*
 * Fills a list row from mission data and the player's progress, then routes its buttons: the
 * reward button sends a claim request keyed by the mission id, and the shortcut button runs the
 * caller's delegate. SetData and GuideQuestSetData differ only in which claim request is used and
 * whether a shortcut is offered, and both finish in Show, which reads that state.
 * GetAchievementRewardOk and ClaimGuideQuestRewardsSuccess both run onReward, but only the first
 * shows a reward popup.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One mission of a mission list: what to do, how far the player is, the first reward, and a
/// button that claims the reward once the mission is achieved or, before that, goes where the
/// mission is done. Guide quests claim through their own request.
/// </summary>
public class MissionScrollItem : cUIScrollListBase
{
	public delegate void OnDelegate();

	public UITexture icon;
	public UILabel titleLabel;
	public UILabel descLabel;
	public UISlider progress;
	public UILabel progressLabel;
	public ItemIcon rewardIcon;
	public GameObject rewardButton;
	public GameObject shortCutButton;
	public GameObject complete;

	MissionData data;
	MyMission mission;
	OnDelegate onReward;
	OnDelegate onShortCut;
	bool isGuideQuest;

	public void SetData(MissionData data, MyMission mission, OnDelegate onReward, OnDelegate onShortCut)
	{
		isGuideQuest = false;
		// Set before Show, because Show reads onShortCut to decide whether the shortcut button
		// appears.
		this.onShortCut = onShortCut;
		Show(data, mission, onReward);
	}

	public void GuideQuestSetData(MissionData data, MyMission mission, OnDelegate onReward)
	{
		isGuideQuest = true;
		// Cleared so that a guide quest row never shows a shortcut button, even if the row was
		// last filled by SetData.
		onShortCut = null;
		Show(data, mission, onReward);
	}

	void Show(MissionData data, MyMission mission, OnDelegate onReward)
	{
		this.data = data;
		this.mission = mission;
		this.onReward = onReward;

		CommonUtil.SetExtendTexture(icon, data.tex, data.alphaTex);
		titleLabel.text = data.title;
		descLabel.text = data.desc;

		// Capped at the target, so 7 done of 5 shows 5/5 and a full bar. With no mission record
		// the row shows 0.
		int count = mission != null ? Mathf.Min(mission.accumulationCount, data.total) : 0;
		progress.value = (float)count / data.total;
		progressLabel.text = string.Format("{0}/{1}", count, data.total);

		RewardData reward = data.GetFirstReward();
		rewardIcon.gameObject.SetActive(reward != null);
		if (reward != null)
			rewardIcon.Init(reward);

		// A missing record counts as in progress, so neither the reward button nor the complete
		// mark shows.
		MISSION_STATUS status = mission != null ? mission.status : MISSION_STATUS.PROGRESS;
		rewardButton.SetActive(status == MISSION_STATUS.ACHIEVE);
		complete.SetActive(status == MISSION_STATUS.COMPLETE);
		shortCutButton.SetActive(status == MISSION_STATUS.PROGRESS && onShortCut != null);
	}

	public GameObject GetRewardButton()
	{
		return rewardButton;
	}

	public void OnClickReward()
	{
		// Claims only in the ACHIEVE state, the same state in which Show makes the reward button
		// visible.
		if (data == null || mission == null || mission.status != MISSION_STATUS.ACHIEVE)
			return;
		if (isGuideQuest)
			Global.packetTransfer.ClaimGuideQuestRewards(gameObject, data.id);
		else
			Global.packetTransfer.GetAchievementReward(gameObject, data.id);
	}

	public void OnClickShortCut()
	{
		if (onShortCut != null)
			onShortCut();
	}

	void GetAchievementRewardOk(AchievementRewardResult result)
	{
		MissionRewardPopup.Show(result);
		if (onReward != null)
			onReward();
	}

	void ClaimGuideQuestRewardsSuccess(List<RewardData> rewards)
	{
		if (onReward != null)
			onReward();
	}
}
