/*
 * Fills a tournament guide popup with reward tables read from Global.db and opens it on a chosen
 * tab. Show(SIZE) casts the enum to an int for Show(int), which opens the shared instance and then
 * switches its child toggles. Start fills the MVP slot and two reusable scroll views, one for win
 * rewards and one for vote rewards.
 */
using UnityEngine;

public class TournamentGuidePopup : AbstractPopupUI<TournamentGuidePopup> {
	public UIReuseScrollView rewardScrollview;	// 일반보상.
	public UIReuseScrollView voteRewardScollview;	// 응원보상.
	public RankRewardSlot mvpReward;	// MVP.
	public Transform mvpRewardIconRoot;	// MVP 아이콘 루트

	/// <summary>
	/// Which part the popup opens on: the whole guide (tab 0) or the reward guide alone (tab 1).
	/// </summary>
	public enum SIZE { LARGE, SMALL }

	public static void Show(SIZE size)
	{
		Show((int)size);
	}

	public static void Show(int index = 0)
	{		
		TournamentGuidePopup.instance.OnShow();
		TournamentGuidePopup.instance.UpdateToggle(index);
	}

	private void UpdateToggle(int index)
	{
		// Turns on just the child toggle at position index; an index at or past the toggle count
		// leaves every toggle off.
		var tab = gameObject.GetComponentsInChildren<UIToggle>();
		for (int i = 0; i < tab.Length; i++)
		{
			tab[i].value = (i == index);
		}
	}

	void Start ()
	{
		var mvpRewardList = Global.db.GetTournamentRewardList(TOURNAMENT_REWARD_RANK_TYPE.Mvp);
		if (mvpRewardList.Valid(0))
		{
			// Shifts the icon root by 53.5 units per reward fewer than three; with one reward, (3
			// - 1) * -53.5 = -107.
			mvpRewardIconRoot.SetLocalPositionX((3 - mvpRewardList[0].rewards.Count) * -53.5f);
			mvpReward.SetData(mvpRewardList[0].rankName, mvpRewardList[0].rewards);
		}

		var winRewards = Global.db.GetTournamentRewardList (TOURNAMENT_REWARD_RANK_TYPE.Win);
		rewardScrollview.Init(winRewards.Count, (item, index) => {
			var content = item.GetContent<RankRewardSlot>();
			content.SetData(winRewards[index].rankName, winRewards[index].rewards);
			var iconPrefix = string.Empty;
			// Only a rankMin of 3 or less gets an icon name such as ranking_2; other ranks pass
			// the empty string.
			if (winRewards[index].rankMin <= 3)
			{
				iconPrefix = string.Format("ranking_{0}", winRewards[index].rankMin);
			}
			content.SetRankIcon(iconPrefix);
		});

		var voteRewards = Global.db.GetTournamentRewardList (TOURNAMENT_REWARD_RANK_TYPE.Vote);
		voteRewardScollview.Init(voteRewards.Count, (item, index) => {
			var content = item.GetContent<RankRewardSlot>();
			content.SetData(voteRewards[index].rankName, voteRewards[index].rewards);

			var voteIconPrefix = string.Empty;
			if (voteRewards[index].rankMin <= 3)
			{
				voteIconPrefix = string.Format("ranking_{0}", voteRewards[index].rankMin);
			}
			content.SetRankIcon(voteIconPrefix);
		});
	}
}
