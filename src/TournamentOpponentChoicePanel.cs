/*
 * Lets the player pick opponents before a match. It loads both alliances' detail for a seed pair,
 * makes sure detail refers to the player's own alliance, sorts the opponent members and fills a
 * reusable scroll list. Each row is flagged when the player has already attacked or that opponent
 * is already defensed. If every opponent is defensed, an OK popup is shown.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 사전에 상대선수 선택 화면
/// </summary>
public class TournamentOpponentChoicePanel : MonoBehaviour
{
	public UIReuseScrollView scrollview;

	private bool isStart = false;
	private TOURNAMENT_ROUND round;
	private int seedNo;

	void Start()
	{
		isStart = true;

		UpdateUI();
	}

	public void SetData(TOURNAMENT_ROUND round, int seedNo)
	{
		this.round = round;
		this.seedNo = seedNo;

		// Before Start has run, only the values are stored and Start performs the first load.
		if (isStart)
		{
			UpdateUI();
		}
	}

	private void UpdateUI()
	{
		var detail = Global.tournament.GetAllianceDetailData(round, seedNo);
		var opponentDetail = Global.tournament.GetAllianceDetailData(round, seedNo + 1);
		if (detail == null || opponentDetail == null) return;

		// 세부 정보의 allianceId가 나와 다를 수 있으므로 바꿔준다.
		if (detail.allianceId != Global.tournament.myAllianceId)
		{
			CommonUtil.Swap(ref detail, ref opponentDetail);
		}

		List<TournamentMemberData> opponentMembers = opponentDetail.members;
		// Sorts by sortGrade ascending and breaks ties by putting opponents not yet defensed
		// first, because false compares below true.
		opponentMembers.Sort((TournamentMemberData l, TournamentMemberData r) =>
		{
			if(l.sortGrade != r.sortGrade)
			{
				return l.sortGrade.CompareTo(r.sortGrade);
			}
			
			bool lhs = detail.IsDefensed(l.userId);
			bool rhs = detail.IsDefensed(r.userId);

			return lhs.CompareTo(rhs);
		});

		// Computed once, outside the row callback, so every row uses the same value.
		bool myAttacked = detail.IsAttacked(Global.me.userId);

		scrollview.Init(opponentMembers.Count, (UIListItem item, int index) =>
		{
			TournamentUserItem userItem = item.GetContent<TournamentUserItem>();
			
			TournamentMemberData opponent = opponentMembers[index];
			userItem.SetData(opponent, myAttacked || detail.IsDefensed(opponent.userId), opponentDetail.allianceId);
		});

		// An empty opponent list leaves isAllDefense true, so the popup still appears.
		bool isAllDefense = true;
		foreach (var member in opponentMembers)
		{
			if(detail.IsDefensed(member.userId) == false)
			{
				isAllDefense = false;
				break;
			}
		}
		
		if (isAllDefense)
		{
			Global.popup.ShowOk(Localization.Get("TOURNAMENT097"), Localization.Get("TOURNAMENT098"));
		}
	}
}
