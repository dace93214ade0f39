/*
 * Shows the player's alliance war rank and score and lists the members ranked by war score.
 * UpdateUI fills the labels, sorts the member list in place and builds rankTable from it. It then
 * reinitialises the scroll view, whose item callback looks up each member's rank through GetRank.
 * Start subscribes to the main-hero change event, so the panel is rebuilt each time that event
 * fires.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyAllianceWarInfoPanel : MonoBehaviour {
	// member display
	public UIReuseScrollView scrollview;

	// display score
	public UILabel rankLabel;
	public UILabel scoreLabel;

	/// <summary>
	/// Maps userId to rank. UpdateUI clears and rebuilds it on each call.
	/// </summary>
	private Dictionary<long,int> rankTable = new Dictionary<long, int>();

	/// <summary>
	/// Sorting this sorts the alliance's own memberList, not a copy.
	/// </summary>
	List<UserData> userList {
		get {
			return Global.me.myAlliance.myInfo.memberList;
		}
	}

	private void Start() {
		Global.Event.addEventListener(CUSTOM_EVENT.MAINHERO_CHANGED, gameObject, "UpdateMainHero", 9999999);
	}

	public void UpdateUI()
	{
		var myInfo = Global.me.myAlliance.myInfo;
		if (myInfo != null)
		{
			// A warRank of 0 is shown as dashes in place of both the rank and the rate.
			if (myInfo.warRank == 0)
			{
				rankLabel.text = string.Format(Localization.Get("ALLIANCEWAR_MY_RANK"), "-", "-");
			}
			else
			{
				rankLabel.text = string.Format(Localization.Get("ALLIANCEWAR_MY_RANK"), myInfo.warRank, Global.me.myAlliance.WarRankRate);
			}
            scoreLabel.text = string.Format(Localization.Get("ALLIANCEWAR_POINT2"), CommonUtil.GetNumFromLanguage(myInfo.warScore));
        }

		if (!Global.me.myAlliance.Has)
        {
            return;
        }

        userList.Sort((lhs, rhs) => { return rhs.allianceWarScore.CompareTo(lhs.allianceWarScore); });

        // Tied scores share a rank and the next rank skips. For example, scores 500, 500 and 300
        // give temp 1, 2, 3 and rank 1, 1, 3.
        int temp = 0;
        int rank = 0;
        long rankItem = -1;
        rankTable.Clear();

        foreach (var member in userList)
        {
            temp++;
            if (rankItem != member.allianceWarScore)
            {
                rank = temp;
                rankItem = member.allianceWarScore;
            }

            // Dictionary.Add throws if the same userId appears twice in the list.
            rankTable.Add(member.userId, rank);
        }

        scrollview.RemoveAll();
        scrollview.Init(userList.Count, (item, index) =>
		{
            AllianceWarMemberSlot slot = item.GetContent<AllianceWarMemberSlot>();
            if (slot != null)
            {
                if (index < userList.Count)
				{
					slot.SetData(userList[index], GetRank(userList[index].userId));
				}
            }
        }, null, false);
    }

	private int GetRank(long userId)
	{
		if (rankTable.ContainsKey(userId))
		{
			return rankTable[userId];
		}

		// Unknown users get rank 0.
		return 0;
	}

	private void UpdateMainHero(CustomEventObj obj) {
		UpdateUI();
	}
}
