/*
 * Shows the results of one tournament round, which Show stores before opening the popup. Start
 * picks one of two layouts: the final and the consolation final show a single winner and loser,
 * while any other round lists all its pairings in a reusable scroll view.
 */
using UnityEngine;

public class TournamentResultRoundPopup : AbstractPopupUI<TournamentResultRoundPopup> {
	public GameObject otherRoot;
	public UILabel otherTitle;
	public UIReuseScrollView otherScrollview;

	public GameObject finalRoot;
	public UILabel finalTitle;
	public TournamentAllianceItem winItem;
	public TournamentAllianceItem loseItem;

	TOURNAMENT_ROUND round;

	public static void Show(TOURNAMENT_ROUND round) {
		TournamentResultRoundPopup.instance.round = round;
		TournamentResultRoundPopup.instance.OnShow();
	}

	void Start()
	{
		var isFinal = round == TOURNAMENT_ROUND.ROUND_CONSOLATION_FINAL || round == TOURNAMENT_ROUND.ROUND_FINAL;
		finalRoot.SetActive(isFinal);
		otherRoot.SetActive(!isFinal);

		if (isFinal)
			UpdateFinal();
		else
			UpdateOther();
	}

	void UpdateFinal() {
		finalTitle.text = Localization.Get(round == TOURNAMENT_ROUND.ROUND_FINAL ? "TOURNAMENT112" : "TOURNAMENT111");
		var roundData = Global.tournament.GetRoundData(round);
		TournamentAllianceData win = null;
		TournamentAllianceData lose = null;
		// Reads the only pairing, starting at alliance index 0.
		roundData.GetAllianceData(0, ref win, ref lose);
		winItem.SetData(win);
		loseItem.SetData(lose);
	}

	void UpdateOther() {
		otherTitle.text = string.Format(Localization.Get("TOURNAMENT108"), (int)round);
		var roundData = Global.tournament.GetRoundData(round);
		// The round's integer value serves as its alliance count, so half of it is the number of
		// matches; e.g. a value of 8 gives 4 rows that read pairings at alliance indices 0, 2, 4
		// and 6.
		var count = (int)round / 2;
		otherScrollview.Init(count, (item, index) => {
			var content = item.GetContent<TournamentResultRoundItem>();
			TournamentAllianceData win = null;
			TournamentAllianceData lose = null;
			roundData.GetAllianceData(index * 2, ref win, ref lose);
			content.SetData(win, lose);
		});
	}
}
