/*
 * Lists the members of a paired match (seed seedNo against seedNo + 1) side by side, each side
 * sorted by accumulated points. The sort direction is kept in PlayerPrefs so it persists between
 * sessions. SetData only records the pair and raises a refresh flag; the scroll view is rebuilt on
 * the next UpdateUI, which Start runs and OnEnable runs after Start. OnClickSort flips the
 * direction, rebuilds the row list in place and refreshes the existing scroll view without
 * reinitializing it.
 */
using System.Collections.Generic;
using UnityEngine;

public class TournamentMemberPanel : MonoBehaviour
{
	public UIReuseScrollView scrollview;

	public UISprite ascSpr;

	private List<TournamentMemberScoreData> list = new List<TournamentMemberScoreData>();

	bool asc
	{
		get { return PlayerPrefs.GetInt("TournamentMemberPanel_asc", 0) == 1; }
		set { PlayerPrefs.SetInt("TournamentMemberPanel_asc", value ? 1 : 0); }
	}

	private bool isStart = false;
	private TOURNAMENT_ROUND round = TOURNAMENT_ROUND.ROUND_16;
	private int seedNo = 0;
	private bool refresh = false;

	void Start()
	{
		isStart = true;

		UpdateUI();
	}

	void OnEnable()
	{
		if (isStart)
		{
			UpdateUI();
		}
	}

	public void SetData(TOURNAMENT_ROUND round, int seedNo)
	{
		this.round = round;
		this.seedNo = seedNo;

		// Only raises the flag, so a panel that is already showing updates on its next UpdateUI
		// rather than right away.
		refresh = true;
	}

	public void UpdateUI()
	{
		// When the detail data is not available yet, refresh stays true and a later UpdateUI
		// retries the initialization.
		if (UpdateList() == false) return;

		// refresh이 true일 때만 리셋
		if (refresh == false) return;

		refresh = false;

		scrollview.Init(list.Count, (UIListItem item, int index)=>
		{
			TournamentMemberScoreItem memberItem = item.GetContent<TournamentMemberScoreItem>();
			memberItem.SetData(list[index]);
		});
	}

	public void OnClickSort()
	{
		asc = !asc;

		UpdateList();

		scrollview.Refresh();
	}

	/// <summary>
	/// List.Sort reorders the members lists held by the detail objects themselves, so their order
	/// changes for every other reader as well.
	/// </summary>
	private bool UpdateList()
	{
		var detail = Global.tournament.GetAllianceDetailData(round, seedNo);
		var opponentDetail = Global.tournament.GetAllianceDetailData(round, seedNo + 1);
		if (detail == null || opponentDetail == null) return false;

		List<TournamentMemberData> aSortedMemberList = detail.members;
		List<TournamentMemberData> bSortedMemberList = opponentDetail.members;
		if (asc)
		{
			aSortedMemberList.Sort((TournamentMemberData l, TournamentMemberData r) =>
			{
				return l.accumPoint.CompareTo(r.accumPoint);
			});

			bSortedMemberList.Sort((TournamentMemberData l, TournamentMemberData r) =>
			{
				return l.accumPoint.CompareTo(r.accumPoint);
			});
		}
		else
		{
			aSortedMemberList.Sort((TournamentMemberData l, TournamentMemberData r) =>
			{
				return r.accumPoint.CompareTo(l.accumPoint);
			});

			bSortedMemberList.Sort((TournamentMemberData l, TournamentMemberData r) =>
			{
				return r.accumPoint.CompareTo(l.accumPoint);
			});
		}

		list.Clear();

		// 많은 쪽 수만큼 리스트를 만들고 좌우에 넣어준다.
		// 길이가 다를 경우 null이 될 수 있으니 UI에서 업데이트 주의
		int count = Mathf.Max(aSortedMemberList.Count, bSortedMemberList.Count);
		for (int i = 0; i < count; ++i)
		{
			list.Add(new TournamentMemberScoreData
			{
				member = aSortedMemberList.Valid(i) ? aSortedMemberList[i] : null,
				opponentMember = bSortedMemberList.Valid(i) ? bSortedMemberList[i] : null,
			});
		}

		// Ascending shows the sprite unflipped and descending flips it vertically, so the icon
		// tracks the stored direction.
		ascSpr.flip = asc ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Vertically;
		
		return true;
	}
}
