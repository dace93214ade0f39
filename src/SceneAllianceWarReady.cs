/*
 * Sets up the team for an alliance war battle. Show switches the deck state to ALLIANCE, and Hide
 * restores DEFAULT and clears the drag request. A war info fetch ends in UpdateUI, which
 * recalculates the join condition and redraws the conditions, deck cards, hero list and tickets.
 * Hero clicks change the deck and then dispatch TEAM_CHANGED, whose handler redraws the cards and
 * the list. OnClickStart checks inventory space, deck size, join condition and tickets, in that
 * order, before sending the start request.
 */
using System.Collections.Generic;
using UnityEngine;
using Monster;

public class SceneAllianceWarReady : SceneBase<SceneAllianceWarReady>
{
	// FIELD

	public ReadyHeroCard[] herocards;
	public UIReuseScrollView heroConditionScrollview;
	public GameObject noHeroCondition;
	// HERO LIST 
	public UIReuseScrollView heroScrollview;
	public UILabel enterRemainLabel;
	public UIButton startButton;
	public HeroManageTeamButtonGroup teamButtonGroup;

	bool isStart = false;

	/// <summary>
	/// Read from myAlliance on every access, so it reflects the latest UpdateAllianceWarCondition.
	/// </summary>
	JoinCondition joinCondition {
		get {
			return Global.me.myAlliance.WarJoinCondition;
		}
	}

	// MEMBER FUNC 

	private void Awake() {
		AddScene(SCENE.AllianceWarReady);
	}

	private void Start() {
		isStart = true;

		Global.Event.addEventListener(CUSTOM_EVENT.TEAM_CHANGED, gameObject, "OnEventTeamChanged", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.DRAG_START, gameObject, "OnDragStart", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.RENEW_DATA_UPDATED, gameObject, "OnRenewDataUpdated", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.DAY_CHANGED, gameObject, "OnDayChanged", 9999999);

		Global.me.UpdateAllianceWarInfo(UpdateUI, false);
	}

	public override void Show(bool isBack, object opt)  {
		base.Show(isStart, opt);

		Global.me.SetDeckState(Deck.STATE.ALLIANCE, false);

		if (isStart) {
			Global.me.UpdateAllianceWarInfo(UpdateUI, false);
		}
	}

	public override void Hide(bool isBack)
	{
		base.Hide(isBack);

		Global.me.joinRequestHeroId = 0;
		LevelPlayData.ResetStageIndex();
		Global.me.SetDeckState(Deck.STATE.DEFAULT, false);
	}

	void StartGame() {		
		Global.packetTransfer.StartGuildPve(gameObject, 0); // 같은 패킷을 쓰는것 뿐이기 때문에..
	}

	private void OnDragStart(CustomEvent e)
	{
		// The dragged hero's id stays in joinRequestHeroId until a team change or Hide sets it
		// back to 0.
		Global.me.joinRequestHeroId = (int)e.arguments["HeroId"];
		EnableTeamJoinButton();
	}

	// 이벤트 대응 함수 
	public void OnClickStart() {
		if (Global.me.inventory.CheckCapacity(true, true) == false)
			return;

		var heroInfoList = Global.me.GetCurrentDeckList();

		// The deck must be full. Fewer heroes than AllianceWarSlotLength blocks the start.
		if (heroInfoList.Count < Global.constant.AllianceWarSlotLength) {
			Global.popup.ShowOk(Localization.Get("ALLIANCE_BATTLE_POP_1"));
			return;
		}

		if (!joinCondition.EnableDeck(heroInfoList)) {
			Global.popup.ShowOk(Localization.Get("EVENTARENA_POPUP_REQ_NEC_HERO"));
			return;
		}

		// At least one ticket is needed.
		if (Global.me.myAlliance.warRemainTicket < 1) {
			Global.popup.ShowOk(Localization.Get("ALLIANCE_BATTLE_POP_2"));
			return;
		}

		StartGame();
	}

	private void OnEventTeamChanged(CustomEventObj obj)
	{
		Global.me.joinRequestHeroId = 0;
		heroScrollview.Refresh();
		UpdateTeamSettingUI();
		Global.audioMgr.PlaySFX("ui_change");
	}

	private void OnRenewDataUpdated(CustomEventObj obj)
	{
		UpdateUI();
	}

	private void OnDayChanged(CustomEventObj obj)
	{
		UpdateUI();
	}

	public void OnClickHero(int heroId)
	{
		if (heroId == -1) return;
		
		// Clicking a deck hero removes it. Any other hero goes into the first empty slot, for
		// example slots [12, 0, 7] put it in slot 1. With no empty slot, a popup is shown and no
		// event fires.
		if (Global.me.IsCurrentDeckHero(heroId))
		{
			Global.me.LeaveDeckHero(heroId);
		}
		else
		{
			bool success = false;
			// 덱에 영웅 빠진 자리가 생겼을때 들여보냄
			for (int i=0; i<Global.me.deck.slotLength; ++i)
			{
				if (Global.me.GetCurrentDeckHeroId(i) == 0)
				{
					Global.me.SetCurrentDeckHeroId(i, heroId);	
					success = true;
					break;
				}
			}
			if (success == false)
			{
				Global.popup.ShowOk(Localization.Get("CHAOTIC_READY_06"));
				return;
			}
		}
		
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.TEAM_CHANGED));
	}

	private void OnClickExit() {
		Global.sceneMgr.SwitchToPrevScene (2, true);
	}

	/// <summary>
	/// 팀 버프 확인 버튼
	/// </summary>
	public void OnClickTeamSetBuff() {
		Global.GetPrefab<TeamSetBuffPopup>().Show(TeamSetBuffPopup.TAB.NONE, 0, Global.me.myAlliance.WarJoinCondition, true, false);
	}
	
	private void UpdateUI() {
		Global.me.myAlliance.UpdateAllianceWarCondition();
		UpdateHeroConditionUI();
		UpdateTeamSettingUI();
		UpdateHeroUI();
		UpdateRemainLabel();
	}
	
	private void UpdateTeamSettingUI() {
		for (int i=0; i<herocards.Length; ++i) {
			var heroInfo = Global.me.GetCurrentDeckHero(i);
			herocards[i].eventTarget = gameObject;

			// A deck hero that fails the join condition is removed from its slot, so the deck is
			// trimmed whenever the condition changes.
			if (heroInfo != null && joinCondition.EnableHero(heroInfo)) {
				herocards[i].SetData(heroInfo, false, OnClickHero);
			}
			else {
				Global.me.SetCurrentDeckHeroId(i, 0);
				herocards[i].SetData(null);
			}
		}
		
		teamButtonGroup.ShowTeamAbility();
	}
	
	private void UpdateHeroConditionUI() {
		var conditionList = joinCondition.heroConditionList;

		heroConditionScrollview.Init(conditionList.Count, (item, index) => {
			var slot = item.GetContent<HeroConditionSlot>();
			slot.SetData(conditionList[index]);
			slot.UpdateCheck();
		});

		noHeroCondition.SetActive(conditionList.Count == 0);
	}

	private void UpdateHeroUI() {
		// 보유 영웅 중, 입장 조건을 맞춘 것만 보여줌.
		var heroInfoList = new List<MyHeroInfo>();
		foreach (var heroInfo in Global.me.myHeroes) {
			if (joinCondition.EnableHero(heroInfo)) {
				heroInfoList.Add(heroInfo);
			}
		}

		// 정렬 순서 => 영웅 레벨 > 등급 순서, 필수 영웅은 항상 맨 위에올
		heroInfoList.Sort((lhs, rhs) => {
			var lhsRequried = joinCondition.IsRequiredHero(lhs);
			var rhsRequried = joinCondition.IsRequiredHero(rhs);

			if (lhsRequried != rhsRequried) {
				return rhsRequried.CompareTo(lhsRequried);
			}

			if (lhs.Level != rhs.Level) {
				return rhs.Level.CompareTo(lhs.Level);
			}

			if (lhs.Grade != rhs.Grade) {
				return rhs.Grade.CompareTo(lhs.Grade);
			}

			return rhs.AwakenGrade.CompareTo(lhs.AwakenGrade);
		});

		heroScrollview.Init(heroInfoList.Count, (item, index) => {
			var content = item.GetContent<ReadyHeroCard>();
			var info = heroInfoList[index];
			
			content.SetData(info, !joinCondition.EnableHero(info), OnClickHero, Global.me.IsCurrentDeckHero(info.HeroId), joinCondition.IsRequiredHero(info));
		});
	}
	
	private void EnableTeamJoinButton() {
		for (int i=0, max=herocards.Length; i<max; ++i)
		{
			// 영웅을 끌어다 놓은 상태에서 같은 영웅일때 false
			bool sameHero = Global.me.joinRequestHeroId != 0 && (Global.me.GetDeckHeroId(Global.me.currentDeckNo, i) == Global.me.joinRequestHeroId);
			
			// 창 전체를 열어놓고 팀버튼 활성화 중이라면 활성화
			var enable = Global.me.joinRequestHeroId != 0 && !sameHero;
			herocards[i].EnableJoinButton(enable);
		}
	}
	
	private void UpdateRemainLabel()
	{
		enterRemainLabel.text = Global.me.myAlliance.warRemainTicket + "/" + Global.me.myAlliance.warMaxTicket;
	}

	private void EnterGuildPveLobbyOk() {
		UpdateUI();
	}

	// 에러 대응 함수.
	private void OnError(int errorNo)
	{
		switch (errorNo) {
		// These errors clear the alliance and go back three scenes. Error 190035 refetches war
		// info instead.
		case 190032:
		case 190004:
		case 190026:
		{
			Global.me.myAlliance.SetMyAlliance (null);
			Global.sceneMgr.SwitchToPrevScene (3, true);		
		}	
		break;
		case 190035:
		{
			Global.me.UpdateAllianceWarInfo(UpdateUI, false);
		}
		break;
		}
	}	
}
