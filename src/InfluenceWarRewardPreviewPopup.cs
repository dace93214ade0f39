/*
 * Reward overview popup for the current influence war. One scroll view lists the WIN, LOSE, DRAW
 * and MVP rewards together, and a second lists participation rewards with the player's play-count
 * progress. Show only opens the popup. The lists are built in Start, which runs once, on the
 * popup's first activation.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class InfluenceWarRewardPreviewPopup : AbstractPopupUI<InfluenceWarRewardPreviewPopup>
{
	public UIReuseScrollView rewardScrollView;
	public UIReuseScrollView joinRewardScrollview;

	public static void Show() {
		instance.OnShow();
	}

	void Start () {

		int id = Global.me.influenceWar.id;

		List<InfluenceWarRewardData> otherList = new List<InfluenceWarRewardData>();

		InfluenceWarRewardData.Type[] types = {
			InfluenceWarRewardData.Type.WIN,
			InfluenceWarRewardData.Type.LOSE,
			InfluenceWarRewardData.Type.DRAW,
			InfluenceWarRewardData.Type.MVP
		};

		// Rewards are appended type by type in the array's order, so all WIN entries come before
		// LOSE, then DRAW, then MVP.
		foreach(InfluenceWarRewardData.Type type in types) {
			var tempList = Global.db.GetInfluenceWarRewards(id, type);

			otherList.AddRange(tempList);
		}

		rewardScrollView.Init(otherList.Count, delegate(UIListItem item, int idx) {
			var d = otherList[idx];

			var s = item.GetContent<RankRewardSlot>();
			s.SetData(d.name, d.rewards);
		});

        var joinList = Global.db.GetInfluenceWarRewards(id, InfluenceWarRewardData.Type.JOIN);
		joinRewardScrollview.Init(joinList.Count, delegate(UIListItem item, int idx) {
			var d = joinList[idx];

			var s = item.GetContent<RankRewardSlot>();
			s.SetData(d.name, d.rewards);
			// Each participation reward shows progress as the player's play count against that
			// reward's max.
			s.SetProgress(Global.me.influenceWar.playCnt, d.max);
		});
	}
}
