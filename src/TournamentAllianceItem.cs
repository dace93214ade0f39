/*
 * Fills one scroll-list row for a tournament bracket slot. SetData(round, seedNo) looks up the
 * alliance in Global.tournament and switches between two views: the decided view, filled by
 * SetData(TournamentAllianceData), and the undecided view, which shows a message for that round.
 * The stored allianceId links the row to its vote and show-alliance buttons.
 */
using UnityEngine;

public class TournamentAllianceItem : cUIScrollListBase
{
	public UILabel index_;
	public GameObject decideObj_;
	// 데이터 있을 때
	public UISprite nationalFlag_;
	public UILabel name_;
	public UILabel voteRate_;
	public UIButton voteBtn_;
	public GameObject fallOff_; // 탈락 표시
	public UILabel score_;
	public UILabel point_;
	public GameObject voteSelect_;
	public GameObject my_;
	public GameObject other_;
	public UILabel allianceBattleRank_;

	// 데이터 없을 때
	public GameObject unDecideObj_;
	public UILabel unDecideLabel_;

	/// <summary>
	/// Zero means no alliance, and OnClickShowAlliance ignores clicks while it is 0.
	/// </summary>
	private long allianceId = 0;

	public void OnClickVote()
	{
		TournamentVoteConfirmPopup.Show(allianceId);
	}

	public void OnClickShowAlliance()
	{
		if(allianceId != 0)
			Global.packetTransfer.ShowAlliance(null, allianceId);
	}

	public void SetData(TOURNAMENT_ROUND round, int seedNo)
	{
		TournamentAllianceData tournamentAllianceData = Global.tournament.GetAllianceData(round, seedNo); 

		if(tournamentAllianceData == null)
		{
			if(decideObj_)
				decideObj_.SetActive(false);

			if(unDecideObj_)
				unDecideObj_.SetActive(true);

			SetUnDecide(round);
		}
		else
		{
			if(decideObj_)
				decideObj_.SetActive(true);

			if(unDecideObj_)
				unDecideObj_.SetActive(false);

			SetData(tournamentAllianceData);
		}
	}

	public void SetData(TournamentAllianceData allianceData)
	{
		// A null argument returns before allianceId or any label is touched, so the row keeps
		// whatever it showed before.
		if(allianceData == null)
			return;
		allianceId = allianceData.allianceId;

		if(name_)
			name_.text = allianceData.allianceName;

		if(nationalFlag_)
			nationalFlag_.spriteName = allianceData.NationalFlagSprite;

		if(voteRate_)
			voteRate_.text = allianceData.voteRateText;

		if(voteBtn_)
			voteBtn_.gameObject.SetActive(Global.tournament.voteEnable);

		if(voteSelect_)
			voteSelect_.SetActive(Global.tournament.voteAllianceId == allianceData.allianceId);

		if(fallOff_)
			fallOff_.SetActive(allianceData.state == TOURNAMENT_MATCH_STATE.LOSE);

		if(my_)
			my_.SetActive(Global.tournament.myAllianceId == allianceData.allianceId);

		// my_ and other_ always get opposite states, so only one of them is shown.
		if(other_)
			other_.SetActive(!(Global.tournament.myAllianceId == allianceData.allianceId));

		if(score_)
			score_.text = allianceData.score.ToString();

		if(allianceBattleRank_)
			allianceBattleRank_.text = string.Format(Localization.Get("TOURNAMENT032"), allianceData.allianceBattleRank);

		if(point_)
			point_.text = string.Format(Localization.Get("TOURNAMENT075"), allianceData.point);
	}

	public void SetIndex(int index)
	{
		if(index_)
			index_.text = index.ToString();
	}

	private void SetUnDecide(TOURNAMENT_ROUND round)
	{
		// Cleared so that a row reused after showing an alliance cannot open that alliance from
		// OnClickShowAlliance.
		allianceId = 0L;
		if(unDecideLabel_)
		{
			var str = string.Empty;
			// A round without a case, ROUND_16 included, leaves the key as string.Empty.
			switch (round)
			{
			case TOURNAMENT_ROUND.ROUND_8:
				str = "TOURNAMENT027";
				break;
			case TOURNAMENT_ROUND.ROUND_4:
				str = "TOURNAMENT028";
				break;
			case TOURNAMENT_ROUND.ROUND_CONSOLATION_FINAL:
				str = "TOURNAMENT029";
				break;
			case TOURNAMENT_ROUND.ROUND_FINAL:
				str = "TOURNAMENT030";
				break;
			default:
				break;
			}
			unDecideLabel_.text = Localization.Get(str);
		}
	}
}
