/*
 * Runs the arena preparation screen. It shows the three current deck heroes, refreshes the
 * entry-count and start-button labels once a second, and decides what the start button does.
 * Listeners registered in Awake route team changes, drag starts, alarm changes, server-event
 * updates and arena resets into this screen. A team change only sets isChangedTeam, and the deck
 * is sent with ChangeDeck when the screen is disabled or before realtime matching. In the second
 * case reserveStartArena makes OnChangeDeckOk call StartArena again. infoRequest allows only one
 * ArenaInfo request in flight, and ArenaInfoOk clears it.
 */
using UnityEngine;
using System;
using LitJson;

public class ScenePvpReady:SceneBase<ScenePvpReady>
{
	public HeroManageDeckHero[] deckHeroes;
	public UILabel rankNPointLabel;
	public HeroManageTeamButtonGroup teamButtonGroup;
	public PvpJoinCountResetPanel joinCountResetPanel;
	public RealtimePVPMatchingPanel realtimePVPMatchingPanel;
	public HeroBonusGroup heroBonusGroup;
	public UILabel labelTimer;
	public UILabel labelKey;
	public UILabel labelKeyType;
	public UILabel labelStartButton;
	public UIButton btnStart;
	public LobbyCharacterView lobbyCharacterView;
	public GameObject changeTeamAlarm;
	/// <summary>
	/// Set by DisplayDeckHero: true only when none of slots 0 to 2 is empty, and OnClickStart
	/// refuses to start while it is false.
	/// </summary>
	bool startEnable = false;
	bool isChangedTeam = false;
	/// <summary>
	/// Set when StartArena has to wait for the ChangeDeck reply; OnChangeDeckOk and OnDisable clear
	/// it.
	/// </summary>
	bool reserveStartArena = false;
	/// <summary>
	/// Blocks ResetArena from sending a second ArenaInfo request until ArenaInfoOk clears it.
	/// </summary>
	bool infoRequest = false;
	UILabel labelChangeTeamAlarm;

	/// <summary>
	/// While this server event is active, the zero-life check in OnClickStart is skipped and the
	/// key counter is hidden.
	/// </summary>
	bool unlimit { get{ return Global.me.serverEventManager.IsActive(EVENT_TYPE.UNLIMIT_NORMAL_ARENA_GAME); } }
	
	void Awake()
	{
		// Handlers are given as method-name strings, so renaming a handler below means changing
		// its string here too.
		Global.Event.addEventListener(CUSTOM_EVENT.TEAM_CHANGED, gameObject, "OnEventTeamChanged", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.DRAG_START, gameObject, "OnDragStart", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.HEROALARAM_CHANGED, gameObject, "OnHeroAlarmChanged", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.SERVER_EVENT_UPDATED, gameObject, "UpdateLabels", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.PVP_RESET, gameObject, "ResetArena", 9999999);

		AddScene(SCENE.PvpReady);

		changeTeamAlarm.SetActive(false);
		// The true argument includes inactive children, which is needed because the alarm was just
		// deactivated; the first label found is the one ShowTeamChangeAlarm writes to.
		UILabel[] labels = changeTeamAlarm.GetComponentsInChildren<UILabel>(true);
		if(labels != null && labels.Length > 0){
			labelChangeTeamAlarm = labels[0];
		}
	}

	void OnEnable()
	{
		// Drops any pending UpdateLabelsRepeatedly call so that a later start of the loop runs as
		// a single self-rescheduling chain.
		CancelInvoke();
		isChangedTeam = false;
	}
	
	void OnDisable()
	{
		// Nothing is sent to the server while the application is quitting.
		if (Global.isQuit)
			return;
		reserveStartArena = false;
		// A team change goes to the server when the screen closes or before realtime matching, so
		// several swaps cost one ChangeDeck request.
		if (isChangedTeam){
			Global.packetTransfer.ChangeDeck(gameObject, Global.me.currentDeckNo);
		}
	}

	void DisplayDeckHero()
	{	
		Global.lobbyPreviewMgr.DisableHeroAll();
		startEnable = true;
		// deckHeroes needs at least three entries; each empty slot unloads its preview model and
		// clears startEnable.
		for (int i = 0; i < 3; ++i) {
			var hero = Global.me.GetCurrentDeckHero(i);
			deckHeroes[i].SetData(gameObject, hero, i);
			if (hero == null) {
				lobbyCharacterView.UnloadDeckHero(i, false);
				startEnable = false;
			}
			else {
				lobbyCharacterView.LoadDeckHero(i, hero.HeroId, true, (LobbyPreviewManager.PreviewDesc desc) => {
				});
			}
		}
	}

	void UpdateHeroBonusGroup()
	{
		int[] countPerClass;
		Global.me.CountingHeroClass(out countPerClass);
		heroBonusGroup.SetData(countPerClass);
	}

	public override void Show(bool isBack, object opt)
	{
		base.Show(isBack, opt);
		DisplayDeckHero();
		teamButtonGroup.SetData(true);
		UpdateHeroBonusGroup();

		// A nonzero joinRequestHeroId means a hero is waiting to join the team, so the join
		// buttons are set up for it again.
		if(Global.me.joinRequestHeroId > 0){
			EnableTeamJoinButton();
		}

		// Starts the once-per-second label refresh loop.
		UpdateLabelsRepeatedly();
	}
	public override void Hide (bool isBack)
	{
		base.Hide(isBack);
		LevelPlayData.MultiPlay = false;
		Global.me.joinRequestHeroId = 0;
		changeTeamAlarm.SetActive(false);
		if(isBack){
			// The realtime matching panel is closed only when leaving by the back action.
			realtimePVPMatchingPanel.Hide();
		}
	}

	public void OnEventTeamChanged(CustomEvent evt)
	{
		DisplayDeckHero();
		teamButtonGroup.ShowTeamAbility();
		Global.me.joinRequestHeroId = 0;
		Global.audioMgr.PlaySFX("ui_change");
		isChangedTeam = true;

		ShowTeamChangeAlarm();
	}

	void ShowTeamChangeAlarm()
	{
		if(labelChangeTeamAlarm != null){
			labelChangeTeamAlarm.text = string.Format(Localization.Get("SYS_14"), Global.me.currentDeckNo);
		}
		// Turning the alarm off and then on restarts its activation even when it is already
		// showing.
		changeTeamAlarm.SetActive(false);
		changeTeamAlarm.SetActive(true);
	}
	
	public void OnClickStart()
	{
		// 보관 중인 영웅 여부 체크
		if (!Global.me.inventory.CheckCapacity(true, true))
			return;

		// With no entries left and no unlimited event, the recharge panel opens instead of
		// starting.
		if (Global.me.myPVP.life == 0 && unlimit == false){
			joinCountResetPanel.Show(gameObject);
			return;
		}

		if (startEnable == false) {
			Global.popup.ShowOk(Localization.Get("ARENA_HERO_UNDER_CHARACTER"));
			return;
		}

		// At the trophy cap, a confirm popup calls StartArena by name when accepted; otherwise
		// StartArena runs at once.
		if(!CheckMaxArenaTrophy()){
			StartArena();
		}	
	}

	public void OnClickTeamSetBuff()
	{
		Global.GetPrefab<TeamSetBuffPopup>().Show(TeamSetBuffPopup.TAB.NONE, 0, null, true, false);
	}

	public void OnClickTeamManageButton()
	{
		Global.sceneMgr.SwitchScene(SCENE.HeroManage, false);
	}

	public void OnClickSynastry()
	{
		Global.synastry.Show();
	}
	
	bool CheckMaxArenaTrophy()
	{
		if(Global.me.IsMaxArenaTrophy()){
			Global.popup.ShowOkCancel(
				string.Format(Localization.Get("LB_TOKEN_LIMIT_POP_1"), Global.constant.MaxArenaTrophy),
				gameObject,
				"StartArena",
				string.Empty
			);
			return true;
		}
		return false;
	}

	void StartArena()
	{
		// Realtime matching needs the server to hold the current deck: an unsent change is sent
		// first, and the second StartArena call (from OnChangeDeckOk, with isChangedTeam cleared)
		// opens the matching panel.
		if (ServerInfo.IsRealtimePVPEnable) {
			if (isChangedTeam) {
				reserveStartArena = true;
				Global.packetTransfer.ChangeDeck(gameObject, Global.me.currentDeckNo);
				return;
			}
			realtimePVPMatchingPanel.Show();
			return;
		}
		// Without realtime PVP the match scene is opened directly and no deck is sent here.
		Global.sceneMgr.SwitchScene(SCENE.PvpMatch, false);
	}

	void OnRechargeArenaOk(string result)
	{
		joinCountResetPanel.Hide();

		Global.popup.ShowOk(Localization.Get("PVP_6"));
		try{
			// The week rank is reset to 0 after loading; a parse failure is only logged, and the
			// success popup has already been shown.
			Global.me.myPVP.LoadJson(result);
			Global.me.myPVP.thisWeekRank = 0;
			UpdateLabels();
		} catch(Exception ex) {
			Debug.LogError("[E] OnRechargeArenaOk exception:" + ex.ToString(), LogFilter.SYSTEM);
		}
	}

	void UpdateLabelsRepeatedly()
	{
		UpdateLabels();
		// Reschedules itself every second until CancelInvoke stops it.
		Invoke("UpdateLabelsRepeatedly", 1.0f);
	}

	void UpdateLabels()
	{
		Global.timerManager.UpdatePVPChargeTimer();

		labelKey.transform.parent.gameObject.SetActive(unlimit == false);
		if (unlimit == false){
			// Shows remaining over maximum, for example life 3 and lifeMax 5 give "3/5".
			labelKey.text = Global.me.myPVP.life + "/" + Global.me.myPVP.lifeMax;
			labelKeyType.text = Localization.Get("LB_REMAINENTERSTAGE");
		}
		if (Global.me.myPVP.life == 0 && unlimit == false) {
			labelStartButton.text = Localization.Get("PVP_4");
		}
		else {
			labelStartButton.text = Localization.Get("LB_PVP_SEARCH_BUTT_1");
		}
		
		labelTimer.transform.parent.gameObject.SetActive(false);
	}
	
	void OnClickHeroCard(int heroId)
	{
		if (heroId == 0) return;  // 빈 슬롯 선택으로 식별
		Global.audioMgr.PlaySFX("ui_click");
		LobbyPreviewManager.PreviewHeroId = heroId;
		Global.sceneMgr.SwitchScene(SCENE.heroinfo_intergration, false);
	}

	void OnClickEmptyDeck(int deckIndex)
	{
		Global.sceneMgr.SwitchScene(SCENE.HeroManage, false);
	}

	void EnableTeamJoinButton()
	{
		var leader = Global.me.GetCurrentDeckHero(0);
		bool leaderChangeTeam = false;
		// Checks whether the hero waiting to join is already the leader in slot 0.
		if (leader != null && leader.HeroId == Global.me.joinRequestHeroId) {
			leaderChangeTeam = true;
		}
		int nDeckSize = deckHeroes.Length;
		for(int i=0; i<nDeckSize; i++){
			if (leaderChangeTeam) {
				// When the leader is the one joining, neither slot 0 nor an empty slot gets a join
				// button.
				if (i == 0 || Global.me.GetCurrentDeckHero(i) == null) {
					deckHeroes[i].EnableJoinButton( false );
					continue;
				}
			}
			// Otherwise a slot shows the button when a request exists and the slot does not
			// already hold that hero. For example, a request for hero 12 with the slot ids 5, 12,
			// 7 enables slots 0 and 2 only.
			bool enable = 
				Global.me.joinRequestHeroId != 0 &&
				!(Global.me.GetDeckHeroId(Global.me.currentDeckNo, i) == Global.me.joinRequestHeroId);
			deckHeroes[i].EnableJoinButton(enable);
		}
	}
	
	void OnDragStart(CustomEvent e)
	{
		Global.me.joinRequestHeroId = (int)e.arguments["HeroId"];
		EnableTeamJoinButton();
	}
	
	void OnHeroAlarmChanged(CustomEvent e)
	{
		teamButtonGroup.UpdateAlarm();
	}


	void ResetArena(CustomEvent e)
	{
		if (infoRequest) return;
		infoRequest = true;
		Global.packetTransfer.ArenaInfo(gameObject);
	}

	public void ArenaInfoOk(string text)
	{
		// Cleared before parsing, so a failed parse does not block the next reset.
		infoRequest = false;

		int rank = 0;
		long chargeTime = 0;
		long chargeTimeWeekly = 0;
		try{
			JsonReader reader = new JsonReader(text);
			// Only property-name tokens are handled; unknown properties are skipped, and missing
			// ones leave their earlier values.
			while (reader.Read()){
				if (reader.Token != JsonToken.PropertyName)
					continue;
				string prop_name = JsonUtil.GetPropertyName(reader);
				if(prop_name.Equals("rank")){
					rank = JsonUtil.GetValueInt(reader);
				}
				else if(prop_name.Equals("arenaPoint")){
					Global.me.myPVP.thisWeekPoint = JsonUtil.GetValueInt(reader);
				}
				else if(prop_name.Equals("arenaLife")){
					Global.me.myPVP.life = JsonUtil.GetValueInt(reader);
				}
				else if(prop_name.Equals("arenaMaxLife")){
					Global.me.myPVP.lifeMax = JsonUtil.GetValueInt(reader);
				}
				else if(prop_name.Equals("arenaChargeTime")){
					chargeTime = JsonUtil.GetValueLong(reader);
				}
				else if(prop_name.Equals("topPoint")){
					Global.me.myPVP.topPoint = JsonUtil.GetValueInt(reader);
				}
				else if(prop_name.Equals("weeklyPlayCount")){
					Global.me.myPVP.thisWeeklyPlayCount = JsonUtil.GetValueInt(reader);
				}
			}

			// rank stays 0 when the reply has no "rank" field.
			Global.me.myPVP.thisWeekRank = rank;
			Global.timerManager.SetupPVPChargeTimer(WWWUtil.recentNow, chargeTime);
			Global.timerManager.SetupWeeklyRankTimer(WWWUtil.recentNow, chargeTimeWeekly);
		} catch(Exception ex) {
			Debug.LogError("[E] GetArenaInfo exception:" + ex.ToString(), LogFilter.SYSTEM);
		}
	}

	public void OnChangeDeckOk(string result)
	{
		// The server now holds the deck, so StartArena will not resend it.
		isChangedTeam = false;
		if (reserveStartArena) {
			reserveStartArena = false;
			StartArena();
		}
	}
}
