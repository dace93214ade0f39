/*
 * Shows one tournament pairing for the round passed in a TournamentMatchResultArg, with seed
 * seedNo on the left and seedNo + 1 on the right. It refreshes on Show after Start and on
 * TOURNAMENT_UPDATED. It leaves the scene once that round is no longer current or the match period
 * has ended.
 */
using UnityEngine;

public class SceneTournamentMatch : SceneBase<SceneTournamentMatch>
{
	public TournamentAllianceItem allianceItemLeft;
	public TournamentAllianceItem allianceItemRight;
	public TournamentBuffPanel buffLeft;
	public TournamentBuffPanel buffRight;
	public TournamentOpponentChoicePanel opponentChoicePanel;
	
	TOURNAMENT_ROUND round;
	int seedNo;
	bool isStart;
	
	void Awake()
	{
		AddScene(SCENE.TournamentMatch);
	}

	void Start()
	{
		isStart = true;
		UpdateUI();
		Global.Event.addEventListener(CUSTOM_EVENT.TOURNAMENT_UPDATED, gameObject, "OnTournamentChanged", 9999999);
	}

	/// <summary>
	/// An opt that is not this arg type keeps the previous round and seed.
	/// </summary>
	public override void Show(bool isBack, object opt)
	{
		base.Show(isBack, opt);
		if(opt != null)
		{
			TournamentMatchResultArg arg = opt as TournamentMatchResultArg;
			if(arg != null)
			{
				this.round = arg.round;
				this.seedNo = arg.seedNo;
			}
		}
		if(isStart)
			UpdateUI();
	}

	void OnTournamentChanged(CustomEventObj obj)
	{
		UpdateUI();
	}

	void UpdateUI()
	{
		// Example: seedNo 4 pairs seeds 4 and 5.
		allianceItemLeft.SetData(round, seedNo);
		allianceItemRight.SetData(round, seedNo + 1);
		buffLeft.SetData(round, seedNo);
		buffRight.SetData(round, seedNo + 1);
		opponentChoicePanel.SetData(round, seedNo);

		if(Global.tournament.currentRound != round || !Global.tournament.matchPeriod)
		{
			Global.popup.ShowOk(Localization.Get("TOURNAMENT056"), delegate()
				{
					Global.sceneMgr.SwitchToPrevScene();
				});
		}
	}

}
