/*
 * Shows PVP league rewards: the player's reward from last week's rank, plus scrollable lists of
 * rank and participation rewards for a chosen league. Both reward tables are loaded lazily from
 * one CSV through the rankRewardTable getter. Show fills last week's result, checks the tab for
 * this week's league, and builds both lists. The league buttons rebuild the lists for their
 * league. Rank rows match either an absolute rank range or a top-percentage range.
 */
using UnityEngine;
using System.Collections.Generic;

public class PVPLeagueRewardPopup : PopupBase
{
	public UIReuseScrollView rankRewardScrollbar;
	public UIReuseScrollView participationRewardScrollbar;
    public UILabel labelPrevRank;
    public UILabel labelPrevPoint;
    public UILabel prevLeague;
    public ArenaRewardListItem rewardItem;

	public UIToggle[] tabs;

	/// <summary>
	/// The first read also fills _participationRewardTable. The participation list therefore relies
	/// on this getter having run first, which Show and ShowLeagueReward ensure by reading rank data
	/// before participation data.
	/// </summary>
	private Dictionary<int, List<ArenaRankRewardData>> _rankRewardTable = null;
	public Dictionary<int, List<ArenaRankRewardData>> rankRewardTable
	{
		get
		{
			if (_rankRewardTable == null)
			{
				_rankRewardTable = new Dictionary<int, List<ArenaRankRewardData>>();
				_participationRewardTable = new Dictionary<int, List<ArenaRankRewardData>>();

				ArenaRankRewardData.LoadCSV("text/data/ARENA_RANK_REWARD.csv", ref _rankRewardTable, ref _participationRewardTable);
			}
			return _rankRewardTable;
		}
	}
	
	private Dictionary<int, List<ArenaRankRewardData>> _participationRewardTable = null;

    public override void Show()
    {
		base.Show();
    
        InitMyReward();

		int league = (int)Global.me.myPVP.thisWeekLeague;
		for (int i = 0, size = tabs.Length; i < size; ++i)
		{
			// Tab i is on only for league value i + 1, so the first tab stands for league value 1.
			tabs[i].value = ((i + 1) == league);
		}

		ShowLeagueReward(Global.me.myPVP.thisWeekLeague);
	}

	bool IsRankRewardApplied(ArenaRankRewardData rewardData)
	{
		// Type 1 matches last week's rank inside min..max inclusive. Type 2 floors the rank rate
		// times 100, so 0.057 becomes 5, and matches that inside min..max. Any other type never
		// applies.
		if (rewardData.rank_type == 1) //랭킹
		{
			if (rewardData.min == rewardData.max)
			{
				if (rewardData.min == Global.me.myPVP.prevWeekRank)
					return true;
			}
			else if(rewardData.min <= Global.me.myPVP.prevWeekRank 
				&& Global.me.myPVP.prevWeekRank <= rewardData.max)
			{
				return true;
			}
		}
		else if (rewardData.rank_type == 2) //상위 %
		{
			int rank = Mathf.FloorToInt(Global.me.myPVP.prevWeekRankRate * 100);
			if (rewardData.min <= rank && rank <= rewardData.max)
				return true;
		}
		return false;
	}

    private void InitMyReward()
    {
        labelPrevRank.text = Global.me.myPVP.prevWeekRankString;
        labelPrevPoint.text = Global.me.myPVP.prevWeekPointString;
        prevLeague.text = Global.me.myPVP.prevWeekLeagueName;
        rewardItem.gameObject.SetActive(false);

		// Last week's league must be a key in the table. Only the first matching entry is shown,
		// and the row stays hidden if none matches.
		List<ArenaRankRewardData> rewardTable = rankRewardTable[(int)Global.me.myPVP.prevWeekLeague];
		for (int i = 0, size = rewardTable.Count; i < size; ++i)
		{
			if (IsRankRewardApplied(rewardTable[i]))
			{
				rewardItem.gameObject.SetActive(true);
				rewardItem.SetData(rewardTable[i], true);
				break;
			}
		}
    }

	void InitRankRewardGrid(PVPLeague league)
	{
		rankRewardScrollbar.RemoveAll();

		List<ArenaRankRewardData> rewardTable = rankRewardTable[(int)league];

		// The reusable scroll view receives a row count and fills each row on demand by index from
		// the captured table.
		rankRewardScrollbar.Init(rewardTable.Count, (UIListItem item, int index) =>
			{
				ArenaRewardListItem comp = item.GetContent<ArenaRewardListItem>();
                comp.SetData(rewardTable[index]);
			}, null, false);
	}

	void InitParticipationRewardGrid(PVPLeague league)
	{
		participationRewardScrollbar.RemoveAll();

		List<ArenaRankRewardData> rewardTable = _participationRewardTable[(int)league];

		participationRewardScrollbar.Init(rewardTable.Count, (UIListItem item, int index) =>
			{
				ArenaRewardListItem comp = item.GetContent<ArenaRewardListItem>();
				comp.SetData(rewardTable[index], false, GetPlayCount(league));
			}, null, false);
	}

	int GetPlayCount(PVPLeague league)
	{
		// Only this week's league shows the player's play count; rows for other leagues get 0.
		if (league != Global.me.myPVP.thisWeekLeague)
			return 0;

		return Global.me.myPVP.thisWeeklyPlayCount;
	}

	public override void OnClickCancel()
	{
		// Tabs are reset before closing.
		CommonUtil.ResetToggles(this.gameObject);

		base.OnClickCancel();
	}

	void ShowLeagueReward(PVPLeague league)
	{
		InitRankRewardGrid(league);
		InitParticipationRewardGrid(league);
	}

	#region EVENTS ___________________________________________________________________________________________________

	public void OnClickLeague1()
	{
		ShowLeagueReward(PVPLeague.Bronze);
	}

	public void OnClickLeague2()
	{
		ShowLeagueReward(PVPLeague.Silver);
	}

	public void OnClickLeague3()
	{
		ShowLeagueReward(PVPLeague.Gold);		
	}

	public void OnClickLeague4()
	{
		ShowLeagueReward(PVPLeague.Platinum);		
	}

	public void OnClickLeague5()
	{
		ShowLeagueReward(PVPLeague.Vibranum);
	}

	#endregion
}
