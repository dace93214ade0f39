/*
 * Shows the battle log between two paired alliances, or a fallback when there is none.
 * UpdateScrollView merges the attacks recorded on each side into one list, newest first. UpdateUI
 * then checks the scroll view's item count. If it is zero, UpdateUI shows either a plain no-result
 * object or a winner card for the alliance of the pair marked WIN. SetData reloads right away only
 * after Start has run; before that, Start does the first load.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 대전 결과 패널
/// </summary>
public class TournamentResultPanel : MonoBehaviour
{
	public UIReuseScrollView scrollview;

	public GameObject noResult;

	public GameObject gameOverNoResult;

	public UILabel gameOverNoResultLabel;

	public TournamentAllianceItem gameOverWinTeam;

	public UISprite gameOverWinTeamBg;
	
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

		if (isStart)
		{
			UpdateUI();
		}
	}

	private void UpdateUI()
	{
		UpdateScrollView();

		bool showNoResult = scrollview.ItemCount == 0;
		if (showNoResult)
		{
			TournamentAllianceData regularWinner = Global.tournament.GetAllianceData(round, seedNo);
			TournamentAllianceData gameOverWinner = Global.tournament.GetAllianceData(round, seedNo + 1);
			TournamentAllianceData allianceData = null;
			// Seed seedNo is checked first, so it is chosen if both entries were marked WIN; the
			// card background later tells the two seeds apart.
			if (regularWinner != null && regularWinner.state == TOURNAMENT_MATCH_STATE.WIN)
				allianceData = regularWinner;
			else if (gameOverWinner != null && gameOverWinner.state == TOURNAMENT_MATCH_STATE.WIN)
				allianceData = gameOverWinner;
			if(allianceData == null)
			{
				noResult.SetActive(true);
				gameOverNoResult.SetActive(false);
			}
			else
			{
				// A positive point value selects the point rule, which uses a different label
				// text.
				bool isPointRule = allianceData.point > 0;
				if (isPointRule)
				{
					// When the field that the rule needs is null, the two label references are
					// exchanged so that field holds the other object. A later call with the same
					// rule then leaves them as they are.
					if (gameOverWinTeam.point_ == null)
					{
						CommonUtil.Swap(ref gameOverWinTeam.point_, ref gameOverWinTeam.allianceBattleRank_);
					}
				}
				else
				{
					if (gameOverWinTeam.allianceBattleRank_ == null)
					{
						CommonUtil.Swap(ref gameOverWinTeam.point_, ref gameOverWinTeam.allianceBattleRank_);
					}
				}
				noResult.SetActive(false);
				gameOverNoResult.SetActive(true);
				gameOverWinTeam.SetData(allianceData);
				gameOverNoResultLabel.text = Localization.Get(isPointRule ? "TOURNAMENT130" : "TOURNAMENT085");
				// This is a reference comparison: the regular-winner background is used only when
				// the seedNo entry won.
				gameOverWinTeamBg.spriteName = allianceData == regularWinner ? "tournament_teamslot" : "tournament_teamslot4";
			}
		}
		else
		{
			noResult.SetActive(false);
			gameOverNoResult.SetActive(false);
		}
	}

	private void UpdateScrollView()
	{
		var detail = Global.tournament.GetAllianceDetailData(round, seedNo);
		var opponentDetail = Global.tournament.GetAllianceDetailData(round, seedNo + 1);
		// Returns without touching the scroll view when either side's detail is missing.
		if (detail == null || opponentDetail == null) return;

		List<TournamentResultData> list = detail.resultList;
		List<TournamentResultData> opponentList = opponentDetail.resultList;
		List<TournamentResultItemData> itemList = new List<TournamentResultItemData>();

		// Attacks made by the seedNo side: the attacker is looked up in detail and the defender in
		// opponentDetail. Rows where either member cannot be found are logged and left out.
		foreach (var item in list)
		{
			TournamentResultItemData resultItemData = new TournamentResultItemData();
			resultItemData.attackMember = detail.GetMember(item.attackUserId);
			resultItemData.defenceMember = opponentDetail.GetMember(item.defenseUserId);
			resultItemData.result = item;
			resultItemData.isAttckMemberOpponent = false;
			if (resultItemData.attackMember == null || resultItemData.defenceMember == null)
			{
				Debug.LogError("member null!", LogFilter.SYSTEM);
				continue;
			}

			itemList.Add(resultItemData);
		}

		// The same as above with the roles reversed, flagged so the row knows the attacker belongs
		// to the opponent.
		foreach (var item in opponentList)
		{
			TournamentResultItemData resultItemData = new TournamentResultItemData();
			resultItemData.attackMember = opponentDetail.GetMember(item.attackUserId);
			resultItemData.defenceMember = detail.GetMember(item.defenseUserId);
			resultItemData.result = item;
			resultItemData.isAttckMemberOpponent = true;
			if (resultItemData.attackMember == null || resultItemData.defenceMember == null)
			{
				Debug.LogError("member null!", LogFilter.SYSTEM);
				continue;
			}

			itemList.Add(resultItemData);
		}

		// Compares r to l, so larger time values come first.
		itemList.Sort((TournamentResultItemData l, TournamentResultItemData r) =>
			{
				return r.result.time.CompareTo(l.result.time);
			});

		scrollview.Init(itemList.Count, (UIListItem item, int index) =>
		{
			TournamentResultItem resultItem = item.GetContent<TournamentResultItem>();
			resultItem.SetData(itemList[index]);
		});
	}
}
