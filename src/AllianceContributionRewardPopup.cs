/*
 * Popup listing alliance contribution reward tiers in two scroll views, accumulated and daily.
 * Show creates or reuses the singleton and activates it; Start builds both lists once per
 * instance, and Update refreshes the countdown to the next midnight every frame.
 */
using UnityEngine;
using System.Collections.Generic;


public class AllianceContributionRewardPopup : AbstractPopupUI<AllianceContributionRewardPopup>
{
	public UIReuseScrollView scrollviewAccum;
	public UIReuseScrollView scrollviewDaily;
	public UILabel labelDailyRemainTime;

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

	protected override void Update()
	{
		// Keeps the base back-key handling, which closes the popup.
		base.Update();

		labelDailyRemainTime.text = TimerManager.GetRemainTimeString((int)Global.timerManager.GetNextMidnightRemainSeconds(), true);
	}

	void UpdateList()
	{
		List<AllianceExpRewardData> dbList = Global.db.allianceExpRewardTable;
		if(null == dbList)
			return;

		List<AllianceExpRewardData> accumList = new List<AllianceExpRewardData>();
		List<AllianceExpRewardData> dailyList = new List<AllianceExpRewardData>();

		for(int i = 0, cnt = dbList.Count; i < cnt; i++)
		{
			AllianceExpRewardData data = dbList[i];

			// Entries whose scoreType is neither ACCUM nor DAILY are left out of both lists.
			switch(data.scoreType)
			{
			case AllianceExpRewardData.SCORE_TYPE.ACCUM:	accumList.Add(data);	break;
			case AllianceExpRewardData.SCORE_TYPE.DAILY:	dailyList.Add(data);	break;
			}
		}

		// Each tier is compared against a different progress value: the player's accumulated
		// contribution here, the alliance's daily contribution below.
		scrollviewAccum.Init(accumList.Count, delegate(UIListItem item, int index) {
			AllianceContributionRewardSlot Slot = item.GetContent<AllianceContributionRewardSlot>();
			Slot.SetData(accumList[index], Global.me.allianceContributionAccum);
		});

		scrollviewDaily.Init(dailyList.Count, delegate(UIListItem item, int index) {
			AllianceContributionRewardSlot Slot = item.GetContent<AllianceContributionRewardSlot>();
			Slot.SetData(dailyList[index], Global.me.myAlliance.ContributionDaily);
		});
	}
}
