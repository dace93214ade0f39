/*
 * Popup listing alliance war rewards: the MVP reward in a fixed slot and the rank-based and
 * rate-based rewards in two reusable scroll views, all filled once in Start from
 * Global.db.allianceWarRewardTable.
 */
using UnityEngine;

using System.Collections.Generic;

public class AllianceWarRewardListPopup : AbstractPopupUI<AllianceWarRewardListPopup>
{
	public UIReuseScrollView scrollviewRank;
	public UIReuseScrollView scrollviewRate;
	public RankRewardSlot mvp;

	public static void Show()
	{
		instance.Show_();
	}
	
	private void Show_()
	{
		base.OnShow();
	}

	void Start()
	{
		UpdateList();
	}

	void UpdateList()
	{
		List<AllianceWarRewardData> rankList = new List<AllianceWarRewardData>();
		List<AllianceWarRewardData> rateList = new List<AllianceWarRewardData>();

		foreach(AllianceWarRewardData Data in Global.db.allianceWarRewardTable)
		{
			switch(Data.rankType)
			{
			// There is only one MVP slot, so if the table holds several Mvp rows the last one read
			// is shown.
			case ALLIANCEWAR_REWARD_RANK_TYPE.Mvp:
				mvp.SetData(Data.name, Data.rewards);
				break;
			case ALLIANCEWAR_REWARD_RANK_TYPE.Rank:
				rankList.Add(Data);
				break;
			case ALLIANCEWAR_REWARD_RANK_TYPE.Rate:
				rateList.Add(Data);
				break;
			}
		}

		// The scroll view gets the row count and fills each item by index through this callback.
		scrollviewRank.Init(rankList.Count, delegate(UIListItem item, int index) {
			RankRewardSlot Slot = item.GetContent<RankRewardSlot>();
			Slot.SetData(rankList[index].name, rankList[index].rewards);
		});

		scrollviewRate.Init(rateList.Count, delegate(UIListItem item, int index) {
			RankRewardSlot Slot = item.GetContent<RankRewardSlot>();
			Slot.SetData(rateList[index].name, rateList[index].rewards);
		});
	}
}
