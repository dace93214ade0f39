/*
 * Prepares a tournament fight: fetches the opponent's info and shows the start panel. On the match
 * click it asks the server to start and loads the PvP level. Opponent ids arrive through the
 * nested Arg on a forward Show. The deck state is TOURNAMENT while the scene is shown and DEFAULT
 * after Hide, and failures clear the cache before returning to forceMoveToScene.
 */
using UnityEngine;

public class SceneTournamentReady : SceneBase<SceneTournamentReady>
{
	public PanelPVPStart panelStart;
	/// <summary>
	/// Target scene for OnExpired; one failure code switches it to Tournament for a single use.
	/// </summary>
	private SCENE forceMoveToScene = SCENE.Lobby;
	
	long opponentUserId;
	long opponentAllianceId;
	
	bool isStart;
	
	void Awake()
	{
		AddScene(SCENE.TournamentReady);
	}

	/// <summary>
	/// The first request is sent here because Show skips it until isStart is set.
	/// </summary>
	void Start()
	{
		Global.Event.addEventListener(CUSTOM_EVENT.TOURNAMENT_UPDATED, gameObject, "OnTournamentUpdated", 9999999);
		
		Global.packetTransfer.GetGuildTournamentOpponentInfo(gameObject, Global.tournament.myAllianceId, opponentUserId, opponentAllianceId); 	
		isStart = true;
	}
	
	public class Arg
	{
		public long opponentUserId;
		public long opponentAllianceId;
	}
	
	/// <summary>
	/// Only forward navigation resets the panel and reads new opponent ids; going back keeps both.
	/// </summary>
	public override void Show(bool isBack, object opt)
	{
		base.Show(isBack, opt);

		Global.me.SetDeckState(Deck.STATE.TOURNAMENT);

		if (!isBack)
		{
			panelStart.Hide();

			if(opt != null)
			{
				Arg arg = opt as Arg;
				if(arg != null)
				{
					opponentUserId = arg.opponentUserId;
					opponentAllianceId = arg.opponentAllianceId;
				}
			}
			if(isStart)
			{
				Global.packetTransfer.GetGuildTournamentOpponentInfo(gameObject, Global.tournament.myAllianceId, opponentUserId, opponentAllianceId); 
			}
		}
		
		Global.sceneMgr.PlayBackground_BlackFadeIn();
	}

	public override void Hide(bool isBack)
	{
		base.Hide(isBack);

		if (isBack)
		{
			panelStart.Hide();
		}

		Global.me.SetDeckState(Deck.STATE.DEFAULT);

		Global.sceneMgr.PlayBackground_BlackFadeOut();
	}

	void OnTournamentUpdated(CustomEventObj obj)
	{
		if(!Global.tournament.matchPeriod)
		{
			Global.popup.ShowOk(Localization.Get("TOURNAMENT056"), delegate() 
				{
					Global.sceneMgr.SwitchToPrevScene(SCENE.Tournament);
				});
		}
	}
	
	/// <summary>
	/// Resets the target to Lobby after use, so a later failure returns there again.
	/// </summary>
	void OnExpired()
	{
		Global.www.ClearCache();
		Global.sceneMgr.SwitchToPrevScene(forceMoveToScene);
		forceMoveToScene = SCENE.Lobby;
	}
	
	
	public void OnClickMatch()
	{
		Global.packetTransfer.StartGuildTournament(gameObject, Global.tournament.myAllianceId, opponentUserId, opponentAllianceId); 	
	}
	
	public void GetGuildTournamentOpponentInfoOk(string text)
	{
		if(Global.tournament.isTest)
		{
			Test();
		}
		panelStart.ShowForTournament(opponentUserId, opponentAllianceId);
	}
	
	public void GetGuildTournamentOpponentInfoFail(string errorCode)
	{
		PacketErrorcode.TournamentFail(errorCode, OnExpired);
	}

	void StartGuildTournamentOk(string text)
	{
		SceneLoading.LoadLevel("sceneLevel_pvp2");
	}

	/// <summary>
	/// Code 240013 sends the player back to the tournament scene instead of the lobby.
	/// </summary>
	void StartGuildTournamentFail(string errorCode)
	{
		int error = WWWResult.GetErrorCode(errorCode);
		if(error == 240013)
			forceMoveToScene = SCENE.Tournament;

		PacketErrorcode.TournamentFail(errorCode, OnExpired);
	}
	

	/// <summary>
	/// When isTest is set, this adds three fixed heroes to my deck if not connected and three to
	/// the enemy deck, sets the enemy ids and shows the panel; the caller then shows it once more.
	/// </summary>
	void Test()
	{
		if(!Global.me.isConnected)
		{
			// 나의 덱 정보
			Global.me.AddTestHero(0, 1, 6, 60, 0, TIER.ONE, 0);
			Global.me.AddTestHero(0, 8, 6, 60, 0, TIER.ONE, 0);
			Global.me.AddTestHero(0, 7, 6, 60, 0, TIER.ONE, 0);
		}
		
		// 상대 덱 정보
		Global.userMgr.AddHeroAt(true, 29, 6, 60, TIER.ONE, 0, 0);
		Global.userMgr.AddHeroAt(true, 19, 6, 60, TIER.ONE, 0, 0);
		Global.userMgr.AddHeroAt(true, 34, 6, 60, TIER.ONE, 0, 0);

		Global.userMgr.enemyData.allianceId = opponentAllianceId;
		Global.userMgr.enemyData.userId = opponentUserId;
		
		panelStart.ShowForTournament(opponentUserId, opponentAllianceId);
	}
}
