/*
 * Retry panel offered after a failed alliance or chaotic run. InitWithCheckRetryable must run
 * first. It sets the deck state, records the current deck heroes' group ids as used, collects
 * owned heroes that can still join, and reports whether there are enough (3, or 1 for chaotic).
 * Show then waits briefly before resetting time scale, emptying the deck slots, listing the
 * retryable heroes and activating the panel. Clicking a hero fills or empties a slot and raises
 * TEAM_CHANGED, which redraws the list and slots. Revive and cancel then act according to the deck
 * state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StageRetry : MonoBehaviour
{
	public UIReuseScrollView heroScrollview;
	public ReadyHeroCard[] herocards;
	public HeroManageTeamButtonGroup teamButtonGroup;

	public UILabel lb_price;
	public UILabel retryLabel;
	public GameObject retryCost;

	private GameObject finishPacketListener;

	private List<MyHeroInfo> retryableHeros = new List<MyHeroInfo>();
	/// <summary>
	/// Group ids are only ever added here, so groups used in earlier attempts stay excluded from
	/// later lists.
	/// </summary>
	private List<int> usedHeroGroupIdList = new List<int>();

	private Deck.STATE deckState = Deck.STATE.ALLIANCE;

	private JoinCondition allianceJoinCondition
	{
		get { return Global.me.myAlliance.WarJoinCondition; }
	}

	public void Show(GameObject _finishPacketListener)
	{
		finishPacketListener = _finishPacketListener;

		// finishPacketListener is stored first because OnClickCancel later reports to it.
		Invoke("Show_internal", 0.01f);
	}

	void Show_internal()
	{
		TimerManager.SetTimeScale(1, false, false);
		
		Global.me.SetDeckState(deckState, false);
		Init();

		NGUITools.SetActive(gameObject, true);
	}

	void OnEnable()
	{
		Global.Event.addEventListener(CUSTOM_EVENT.TEAM_CHANGED, gameObject, "OnEventTeamChanged");
		Global.Event.addEventListener(CUSTOM_EVENT.INGAME_CHANGED_DECK_PLAYERS, gameObject, "OnEventChangedDeckPlayers");
	}

	void OnDisable()
	{
		if (Global.isQuit)
			return;

		Global.Event.removeEventListener(CUSTOM_EVENT.TEAM_CHANGED, gameObject);
	}

	void Hide()
	{
		NGUITools.SetActive(gameObject, false);
	}



	void SetTestDeck()
	{
	}

	public bool InitWithCheckRetryable(Deck.STATE state)
	{
		deckState = state;

		SetTestDeck();

		for (int i = 0; i < herocards.Length; i++)
		{
			MyHeroInfo info = Global.me.GetCurrentDeckHero(i);

			if (info == null)
			{
				continue;
			}

			if (usedHeroGroupIdList.Contains(info.HeroGroupId) == false)
			{
				usedHeroGroupIdList.Add(info.HeroGroupId);
			}
		}

		retryableHeros.Clear();

		foreach (MyHeroInfo info in Global.me.myHeroes)
		{
			if (JoinAble(info))
			{
				retryableHeros.Add(info);
			}
		}

		// For example, alliance state needs at least 3 joinable heroes; chaotic needs 1.
		if (retryableHeros.Count >= GetHeroMinCount())
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	void Init()
	{
		// With no price, the cost widget is hidden and the retry label is centred.
		if (LevelPlayData.RevivalPrice == 0)
		{
			retryLabel.transform.SetLocalPositionX(0);
			retryCost.SetActive(false);
		}
		else
		{
			retryCost.SetActive(true);
			lb_price.text = LevelPlayData.RevivalPrice.ToString("n0");
		}

		if( deckState == Deck.STATE.CHAOTIC )
		{
			retryLabel.text = Localization.Get("CHAOTIC_READY_14");
		}
		else
		{
			retryLabel.text = Localization.Get("LB_REVIVAL");
		}

		for (int i = 0; i < herocards.Length; i++)
		{
			// Each slot is set to id 0, which marks it empty, so the player picks a fresh team.
			Global.me.SetCurrentDeckHeroId(i, 0);
			herocards[i].SetData(
				heroInfo: null,
				_greyScale: false,
				_onClickDelegate: null,
				_selected: false,
				_requiredHero: false,
                includeSubTypeSkillName: false
				);
		}

		// Order: bonus heroes first (only possible in chaotic state), then higher level, then
		// higher grade, then higher awaken grade.
		retryableHeros.Sort(
			(MyHeroInfo lhs, MyHeroInfo rhs) =>
			{
			if (IsBonus(lhs) != IsBonus(rhs))
			{
				return IsBonus(rhs).CompareTo(IsBonus(lhs));
			}
			if (lhs.Level != rhs.Level) return rhs.Level.CompareTo(lhs.Level);
			if (lhs.Grade != rhs.Grade) return rhs.Grade.CompareTo(lhs.Grade);
			return rhs.AwakenGrade.CompareTo(lhs.AwakenGrade);
		}
	);

		heroScrollview.Init(
			retryableHeros.Count, 
			(UIListItem item, int index) =>
			{
				var card = item.GetContent<ReadyHeroCard>();
				var info = retryableHeros[index];
				card.SetData(
					info, 
					!JoinAble(info), 
					OnClickHero, 
					Global.me.IsCurrentDeckHero(info.HeroId), 
					IsRequiredHero(info),
					false);
				
				card.IsBonus = IsBonus(info);
				
				
			});
			heroScrollview.ResetPosition(false);
			UpdateTeamSettingUI();
	}

	void Update()
	{
		if (CommonUtil.IsBackKeyPressed(gameObject))
		{
			OnClickCancel();
		}
	}

	private bool IsBonus(MyHeroInfo info)
	{
		switch (deckState)
		{
		case Deck.STATE.CHAOTIC:
			return Global.me.stagePlayInfo.IsVillainSiegeRecommendHero(info.HeroGroupId);
		}
		
		return false;
	}
	
	int GetHeroMinCount()
	{
		switch (deckState)
		{
		case Deck.STATE.CHAOTIC:
			return 1;
		}
		
		// Any state other than chaotic needs 3 heroes.
		return 3;
	}
	
	bool JoinAble(MyHeroInfo info)
	{
		// A hero whose group was already used is excluded in every state. Heroes in states other
		// than alliance and chaotic are never joinable.
		if (usedHeroGroupIdList.Contains(info.HeroGroupId))
		{
			return false;
		}
		
		switch (deckState)
		{
		case Deck.STATE.ALLIANCE:
			return allianceJoinCondition.EnableHero(info);
		case Deck.STATE.CHAOTIC:
			return Global.me.IsChaoticUsedHero(info.HeroGroupId) == false;
		}
		
		return false;
	}
	
	bool IsRequiredHero(MyHeroInfo info)
	{
		if (deckState == Deck.STATE.ALLIANCE)
		{
			return allianceJoinCondition.IsRequiredHero(info);
		}
		
		return false;
	}
	
	void UpdateTeamSettingUI()
	{
		for (int i = 0; i < herocards.Length; i++)
		{
			MyHeroInfo info = Global.me.GetCurrentDeckHero(i);
			herocards[i].eventTarget = this.gameObject;

			if (info != null)
			{
				herocards[i].SetData(
					heroInfo: info,
					_greyScale: false,
					_onClickDelegate: OnClickHero,
					_selected: false, 
					_requiredHero: false,
                    includeSubTypeSkillName: false
					);
			}
			else
			{
				// A slot whose hero cannot be found is reset to 0 and shown empty.
				Global.me.SetCurrentDeckHeroId(i, 0);
				herocards[i].SetData(
					heroInfo: null,
					_greyScale: false, 
					_onClickDelegate: null, 
					_selected: false,
					_requiredHero: false,
                    includeSubTypeSkillName: false
					);
			}
		}
		
		teamButtonGroup.ShowTeamAbility();
	}

	public void OnClickHero(int heroId)
	{
		if (heroId == -1)
		{
			return;
		}
		
		if (Global.me.IsCurrentDeckHero(heroId))
		{
			Global.me.LeaveDeckHero(heroId);
		}
		else
		{
			bool add = false;
			
			// The hero goes into the first empty slot (id 0). If there is none, a full-team popup
			// appears and no event is raised.
			for (int i = 0; i < Global.me.deck.slotLength; ++i)
			{
				if (Global.me.GetCurrentDeckHeroId(i) == 0)
				{
					Global.me.SetCurrentDeckHeroId(i, heroId);
					add = true;
					break;
				}
			}
			
			if (add == false)
			{
				Global.popup.ShowOk(Localization.Get("CHAOTIC_READY_06"));
				return;
			}
		}

		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.TEAM_CHANGED, null, null));
	}
	
	public void OnClickCancel()
	{
		Hide();

		// The run is marked failed before finishing. Alliance state sends the finish request to
		// the stored listener; chaotic state asks the listener to show the siege result.
		LevelPlayData.SetResult(LEVEL_RESULT.Fail);
		
		switch (deckState)
		{
		case Deck.STATE.ALLIANCE:
			Global.packetTransfer.FinishGuildPve(finishPacketListener,1);
			break;
			
		case Deck.STATE.CHAOTIC:
			finishPacketListener.SendMessage("ShowVillainSiegeResult", string.Empty);
			break;
		}
	}
	
	public void OnClickRevival()
	{
		Global.me.UpdateTeamBuff();
		
		// The game-over flag is cleared before the mode-specific revival request goes out.
		LevelManager.Instance.SetStageGameOver(false);
		
		switch (deckState)
		{
		case Deck.STATE.CHAOTIC:
			RevivalChaotic();
			break;
		case Deck.STATE.ALLIANCE:
			RevivalAlliance();
			break;
		}
	}
	
	
	
	
	void RevivalChaotic()
	{
		bool isAnyHeroChecked = false;
		
		for (int i = 0; i < herocards.Length; i++)
		{
			MyHeroInfo info = Global.me.GetCurrentDeckHero(i);
			if (info != null)
			{
				isAnyHeroChecked = true;
				break;
			}
		}
		
		// Chaotic revival needs at least one filled slot, while alliance revival below needs every
		// slot filled.
		if (isAnyHeroChecked == false)
		{
			Global.popup.ShowOk(Localization.Get("LB_MANAGE_1"));

		}
		else
		{
			Global.packetTransfer.StartVillainSiege(gameObject, true);
		}
	}
	
	
	
	void RevivalAlliance()
	{
		for (int i = 0; i < herocards.Length; i++)
		{
			MyHeroInfo info = Global.me.GetCurrentDeckHero(i);
			
			if (info == null)
			{
				Global.popup.ShowOk(Localization.Get("ALLIANCE_BATTLE_POP_1"));

				return;
			}
		}
		
		Global.packetTransfer.Revival(gameObject);
	}
	
	public void StartVillainSiegeOk()
	{
		LevelPlayData.StartTimeRecording();
		
		Global.me.deck.Sort();

		LevelManager.Instance.ChangeDeckHero();
		
		LevelManager.Instance.PlayBGM();
	}

	public void OnMessageRevivalOk()
	{
		LevelManager.Instance.ChangeDeckHero();
	}
	
	void OnEventTeamChanged(CustomEventObj obj)
	{
		heroScrollview.Refresh();
		UpdateTeamSettingUI ();
		Global.audioMgr.PlaySFX("ui_change");
	}
	
	void OnEventChangedDeckPlayers(CustomEventObj obj)
	{
		// A change in the in-game deck players ends the wait for revival and closes the panel.
		LevelManager.Instance.isWaitingRevival = false;
		Hide();
	}
}
