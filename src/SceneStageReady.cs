/*
 * Runs the pre-battle screen for the stage in LevelPlayData.StageIndex. UpdateUI reloads stageData
 * from Global.db and redraws the labels, entry counters, difficulty markers, neighbour buttons,
 * info groups, deck cards and clear-ticket panel from it. Player actions become
 * Global.packetTransfer requests that pass gameObject, and handlers such as OnUseClearTicketOk,
 * OnChangeDeckOk and StartStageFail process their results. stageData, clearTicketIsn,
 * isChangedTeam and reserveUseClearTicket are shared across these calls. A deck changed on this
 * screen is sent with ChangeDeck before a clear ticket may be used, so that use waits for
 * OnChangeDeckOk.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class SceneStageReady : SceneBase<SceneStageReady>
{
	public UILabel chapter;
	public UILabel labelTitle;
	public UILabel labelStageDesc;
	public UIButton buttonStart;
	public UIButton ticketChargeButton;
	public UILabel labelEnergy;
	public UILabel labelDaily;	
	public UIButton buttonPreStage;
	public UIButton buttonNextStage;		
	public GameObject clearTicketPanel;
	public UILabel clearTicketCount;

	public StageInfoGroup infoGroup_RewardHeroMap;
	public StageInfoGroup infoGroup;
	public ClearTicketSuccessPopup clearTicketSuccessPopup;

	public TakenFriendPannel takenFriendPanel;
	public StageReadyDeckHero[] deckHeroes;
	public HeroManageTeamButtonGroup teamButtonGroup;
	public GameObject ticketStartButton;
	public GameObject noTicketStartButton;

	public UIImageGauge clearRank;
	public StageAbilityIconList stageAbilityIconList;
	public GameObject bonusStageDesc;
	public UILabel labelBonusDesc;
	public DialogTooltipMenu dialogMenu;
	public UIButton buttonDialog;
	public GameObject objDialogLock;
	public UIToggle[] toggleList;
	public UIButton autoStage;
	public UILabel autoStageCost;

	public UILabel bossLevelLabel;

	public GameObject survivalMode;

	/// <summary>
	/// Cached by UpdateUI. UpdateTicket, UpdateDailyLabel, UpdateBonusLabel, RefreshClearTicket and
	/// the start and ticket handlers read its fields directly, so they assume UpdateUI found data
	/// for the current index.
	/// </summary>
	StageData stageData;

	/// <summary>
	/// Serial number of the ticket being spent, set in OnClickUseClearTicket. OnChangeDeckOk reuses
	/// it for the deferred request, and OnUseClearTicketOk uses it to drop that ticket from the
	/// list the popup shows.
	/// </summary>
	long clearTicketIsn;
	
	/// <summary>
	/// Set at the end of Start. Until then Show does not queue entry events, because Start queues
	/// them itself.
	/// </summary>
	bool		isStart = false;
    /// <summary>
    /// True once TEAM_CHANGED fires and until OnChangeDeckOk or OnEnable clears it. While true,
    /// OnDisable sends the current deck and a clear ticket use waits for that send.
    /// </summary>
    bool        isChangedTeam = false;           
    bool        reserveUseClearTicket = false;          /* 팀 변경 요청을 보낸후 ClearTicket 사용 요청을 보내기 위한 플래그 */
    
	public GameObject dailyAttainmentGage;
	
	public GameObject[] difficultyObjs;

	public GameObject objVipClearTicketGainExp;// VIP Level 만족채워 60레벨보다 높은 레벨이 캐릭터는 경험치가 안주고 버리니깐 버리는 경험치 만큼 경험치를 추가적으로 획득
	public UILabel labelVipClearTicketGainExp;
	
	/// <summary>
	/// Registers the scene and the hero-alarm listener early. The other listeners are added in
	/// Start.
	/// </summary>
	void Awake()
	{
		AddScene(SCENE.StageReady);
		Global.Event.addEventListener(CUSTOM_EVENT.HEROALARAM_CHANGED, gameObject, "OnHeroAlarmChanged", 9999999);
	}

	/// <summary>
	/// Each time the screen is shown, it is redrawn and, if a hero drag left a pending join
	/// request, the join buttons are refreshed.
	/// </summary>
	public override void Show(bool isBack, object opt)
	{
		base.Show(isBack, opt);
		UpdateUI();
		if (Global.me.joinRequestHeroId > 0) 
		{
			EnableTeamJoinButton();
		}
		
		if(isStart == true)
		{
			RegisterExecutableEvents();
		}
	}
	
	/// <summary>
	/// Puts the toggle group back on its first tab and, when the reward hero map group exists, back
	/// on its reward tab.
	/// </summary>
	void OnBack()
	{
		if (toggleList != null)
		{
			for (int i = 0; i < toggleList.Length; i++)
			{
				toggleList[i].value = i == 0;
			}
		
			if (infoGroup_RewardHeroMap)
			{
				infoGroup_RewardHeroMap.OnClickRewardTab();
			}
		}
	}
	
	/// <summary>
	/// Queues entry steps on EXECUTOR_TIME.STAGE_READY_ENTER and then runs them. Each delegate
	/// calls Next only when its UI finishes, so the steps appear one after another.
	/// </summary>
	void RegisterExecutableEvents()
	{
		TUTORIAL_MAINSTEP tutorial_FirstStep;
		// A nonzero result means this scene has a tutorial step, and that step replaces the dialog
		// and mission notices.
		int TutorialResult = Global.Tutorial.GetTutorialStep(SCENE.StageReady, out tutorial_FirstStep);
		if(TutorialResult != 0)
		{
			Global.executor.Register(new ExecutorData.ExecuteDelegate( 
				() => 
					{
						Global.Tutorial.Show(SCENE.StageReady, new TutorialUI.OnFinishDelegate(
							() => 
							{
								Global.executor.Next(EXECUTOR_TIME.STAGE_READY_ENTER);
							}));
					}),
					EXECUTOR_TIME.STAGE_READY_ENTER,1,EXECUTOR_TYPE.SEQ,0.0f);		
		}
		else
		{
			// The stage-out dialog only plays after returning from a cleared previous stage that
			// has an enabled dialog group.
			if (LevelPlayData.PrevStageIndex != 0 && LevelPlayData.levelResult == LEVEL_RESULT.Clear)
			{
				DialogGroupData dialogGroup = Global.db.GetDialogGroupData(LevelPlayData.PrevStageIndex, DIALOG_POINT.STAGE_OUT);
				if (dialogGroup != null && dialogGroup.IsEnable())
				{
					Global.executor.Register(new ExecutorData.ExecuteDelegate( 
						() => 
						{	
							Global.dialog.SetData(dialogGroup.groupId, () => 
							{
								Global.executor.Next(EXECUTOR_TIME.STAGE_READY_ENTER);
							});							
						}),
						EXECUTOR_TIME.STAGE_READY_ENTER, 1, EXECUTOR_TYPE.SEQ, 0.0f);		
				}
			}
			// Registered with 10, so it runs after the stage-out dialog, which is registered with
			// 1.
			Global.executor.Register(new ExecutorData.ExecuteDelegate( 
				() => 
					{
						Global.me.CheckMissionNotice(() =>
						{	//먼저 신규미션팝업을 노출 후 진행예정 미션 팝업을 출력합니다.
							Global.executor.Next(EXECUTOR_TIME.STAGE_READY_ENTER);
						}
						, false);
					}),
					EXECUTOR_TIME.STAGE_READY_ENTER,10, //번호가 빠르면 누출이 먼저
					EXECUTOR_TYPE.SEQ, 0.0f);
		}
			// Runs for both branches and starts whatever was queued.
			Global.executor.Exec(EXECUTOR_TIME.STAGE_READY_ENTER);		
	}
	
	/// <summary>
	/// Dropping the join request keeps the next Show from enabling join buttons for an old drag.
	/// </summary>
	public override void Hide (bool isBack)
	{
		base.Hide(isBack);

		Global.me.joinRequestHeroId = 0;
	}

	/// <summary>
	/// Adds the remaining listeners, marks the scene started and queues the first entry events.
	/// </summary>
	void Start()
	{						
		Global.Event.addEventListener(CUSTOM_EVENT.TEAM_CHANGED, gameObject, "OnEventTeamChanged", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.DRAG_START, gameObject, "OnDragStart", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.DAY_CHANGED, gameObject, "OnDayChanged", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.SERVER_EVENT_UPDATED, gameObject, "UpdateServerEvent", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.STAGE_RENEW, gameObject, "OnEventStageRenew", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.RENEW_DATA_UPDATED, gameObject, "OnRenewDataChanged", 9999999);
		
		isStart = true;
		
		RegisterExecutableEvents();
		
		// In auto test mode the stage is started straight away.
		if(ConfigUI.autoTest)
		{
			OnClickStart();
		}
		// Resets the autoStartStage state each time this scene starts.
		Global.me.autoStartStage.Reset();
	}

    /// <summary>
    /// A fresh activation starts with no unsent deck change.
    /// </summary>
    void OnEnable()
    {
        isChangedTeam = false;
    }
    
	/// <summary>
	/// Does nothing while the application quits. Otherwise it drops any deferred ticket use and
	/// sends the deck if it changed here.
	/// </summary>
	void OnDisable()
	{
        if (Global.isQuit) return;
        
        reserveUseClearTicket = false;
	    
		if (isChangedTeam == true)
		{                          			
			Global.packetTransfer.ChangeDeck(gameObject, Global.me.currentDeckNo);
		}
	}
	/// <summary>
	/// Advances the start tutorial, redraws the deck and team ability, and marks the deck as unsent
	/// so it is persisted later.
	/// </summary>
	public void OnEventTeamChanged(CustomEvent e)
	{
		if(Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.START_STAGE_NORMAL) == true)
			Global.Tutorial.UI.Next(true);
		
		UpdateDeck();
		teamButtonGroup.ShowTeamAbility();
		Global.me.joinRequestHeroId = 0;

		Global.audioMgr.PlaySFX("ui_change");

		infoGroup.OnTeamChanged();

        isChangedTeam = true;
    }
    
	/// <summary>
	/// Rebuilds every part of the screen from the stage at LevelPlayData.StageIndex, after
	/// VerifyStageIndex.
	/// </summary>
	public void UpdateUI()
	{
		LevelPlayData.VerifyStageIndex();
		stageData = Global.db.GetStageData(LevelPlayData.StageIndex);

		// Called before the null check because UpdateAutoStartButton hides the button itself when
		// there is no data.
		UpdateAutoStartButton( stageData );

		if (stageData == null) 
		{
			// With 0 no marker matches, since SetDifficulty compares i+1 against the value, so all
			// difficulty markers hide.
			SetDifficulty(0);
			return;
		}
			
		chapter.text = stageData.ChapterName;
		labelTitle.text = stageData.Name;
		labelStageDesc.text = stageData.Desc;

		clearRank.gameObject.SetActive(true);
        // Bonus stages show rank 0. This count also gates the clear-ticket panel in
        // RefreshClearTicket, so it must be set before that call.
        clearRank.count = (!stageData.isBonus) ? Global.me.stagePlayInfo.GetStageRank(LevelPlayData.StageIndex) : 0;
		SetDifficulty(stageData.difficulty);

        UpdateDailyLabel();
		UpdateBonusLabel();
		
		if(Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.CLEARTICKET) == true)
		{
			TutorialClearTicket();
		}
		else
		{
			RefreshClearTicket();
		}

		dailyAttainmentGage.SetActive(stageData.stageType == STAGE_TYPE.DailyMission);
		
		// An index of 0 means there is no neighbour, and the matching button hides.
		int preStageIndex = Global.db.GetPreStageIndex(LevelPlayData.StageIndex);
		buttonPreStage.gameObject.SetActive(preStageIndex != 0);
		int nextStageIndex = Global.db.GetNextStageIndex(LevelPlayData.StageIndex);
		if (nextStageIndex != 0)
		{
			// The next button shows only when the next stage is open. Bonus stages use the
			// bonus-open check instead of the normal one.
			if (stageData.isBonus)
			{
				buttonNextStage.gameObject.SetActive(Global.me.stagePlayInfo.IsBonusOpen(nextStageIndex));
			}
			else
			{
				buttonNextStage.gameObject.SetActive(Global.me.stagePlayInfo.IsStageOpened(nextStageIndex));
			}
		}
		else
		{
			buttonNextStage.gameObject.SetActive(false);
		}
		
		UpdateInfoGroup(ref stageData);
		UpdateDeck();
		teamButtonGroup.SetData(true);
		UpdateTicket();
		
		stageAbilityIconList.Init(LevelPlayData.StageIndex);
		dialogMenu.Init();
		
		// Dialog lock/unlock
		bool isUnlock = DialogLibraryChapter.IsUnlock(LevelPlayData.StageIndex);
		if (buttonDialog != null)
		{
			buttonDialog.isEnabled = Global.db.IsDialog(LevelPlayData.StageIndex) && isUnlock;
		}
		if (objDialogLock != null)
		{
			objDialogLock.SetActive(!isUnlock);
		}
		
		// Reads LevelPlayData.currentStageData, not stageData. When that is null the survival
		// marker keeps its previous state.
		StageData data = LevelPlayData.currentStageData;
		if (data != null)
		{
			survivalMode.SetActive(data.clearType == STAGE_CLEARTYPE.Survival);
		}
	}

	/// <summary>
	/// Exactly one of the two info groups is active. The boss level label is read from the group
	/// that was just initialised.
	/// </summary>
	private void UpdateInfoGroup(ref StageData data)
	{
		infoGroup.gameObject.SetActive(!data.isRewardHeroMap);
		infoGroup_RewardHeroMap.gameObject.SetActive(data.isRewardHeroMap);

		if (data.isRewardHeroMap)
		{
			infoGroup_RewardHeroMap.Init(ref data);
			bossLevelLabel.text = string.Format(Localization.Get("COMMON_LV"), infoGroup_RewardHeroMap.bossLevel); // 레벨
		}
		else
		{
			infoGroup.Init(ref data);
			bossLevelLabel.text = string.Format(Localization.Get("COMMON_LV"), infoGroup.bossLevel);					
		}
	}

	void OnDayChanged()
	{
		// home, stageReady, steageSelect => UpdateServerEvent() 
		UpdateUI();
	}

	void OnRenewDataChanged()
	{		
		// home, stageReady, steageSelect => UpdateServerEvent() 
		UpdateUI();
	}

	/// <summary>
	/// On server events only the energy cost and entry counters are refreshed.
	/// </summary>
	void UpdateServerEvent()
	{
		UpdateTicket();
		UpdateDailyLabel();
	}

	/// <summary>
	/// Example: requireEnergyCount 6 shows "-6" and the ticket start button. A cost of 0 shows the
	/// no-ticket button and leaves labelEnergy unchanged.
	/// </summary>
	void UpdateTicket()
	{
		bool hasTicket = stageData.requireEnergyCount > 0;

		if (hasTicket)
			labelEnergy.text = string.Format("-{0}", stageData.requireEnergyCount);

		ticketStartButton.SetActive(hasTicket);
		noTicketStartButton.SetActive(!hasTicket);
	}

	/// <summary>
	/// Shows the remaining entries as "remaining/limit" on the counter's parent object, and hides
	/// that parent when the stage type has no limit.
	/// </summary>
	void UpdateDailyLabel()
	{
		ticketChargeButton.gameObject.SetActive(false);

		if ( stageData.stageType == STAGE_TYPE.SpecialMission ) 
		{		
			AttainmentPoint ap = Global.me.specialMission.GetAttainmentByChapter(stageData.chapter);
			
			// During a special mission hot time the counter is hidden.
			if( ap != null && ap.IsHotTime == true)
			{
			    ((UnityEngine.Component)labelDaily).transform.parent.gameObject.SetActive(false);
			}
			else
			{
				labelDaily.text = string.Format("{0}/{1}", Global.me.specialMission.TicketCount, Global.constant.SpecialMissionCount);
				((UnityEngine.Component)labelDaily).transform.parent.gameObject.SetActive(true);
			}
		}
		else if ( stageData.stageType == STAGE_TYPE.DailyMission ) 
		{
			// 무제한 입장권으로 변경
			if (Global.me.stagePlayInfo.WeeklyDungeonTicketCount == int.MaxValue)
			{
			    ((UnityEngine.Component)labelDaily).transform.parent.gameObject.SetActive(false);
			}
			else
			{
				int maxWeeklyEntrance = Global.constant.STAGE_WEEKLY_ENTRANCE_LIMIT;
				labelDaily.text = string.Format("{0}/{1}", Global.me.stagePlayInfo.WeeklyDungeonTicketCount, maxWeeklyEntrance);
				((UnityEngine.Component)labelDaily).transform.parent.gameObject.SetActive(true);
			}
		}
		else if (stageData.dailyPlayCount > 0) 
		{
			((UnityEngine.Component)labelDaily).transform.parent.gameObject.SetActive(true);

			// 하루 n회 플레이 제한 스테이지
			int playCount = Global.me.stagePlayInfo.GetTodayStagePlayCount(LevelPlayData.StageIndex);
			// The remaining count is clamped at zero. Example: limit 3 and 5 plays gives Max(-2,
			// 0), shown as "0/3".
			labelDaily.text = string.Format("{0}/{1}", Mathf.Max(stageData.dailyPlayCount - playCount, 0), stageData.dailyPlayCount);
		}													
		else 
		{
			((UnityEngine.Component)labelDaily).transform.parent.gameObject.SetActive(false);
		}	
	}

	/// <summary>
	/// Bonus and event stages clear and hide the friend helper panel and show the bonus description
	/// instead.
	/// </summary>
	void UpdateBonusLabel()
	{
	    if (stageData.isBonus || stageData.isEventStage)
		{
			takenFriendPanel.ResetTakenUser();
			((UnityEngine.Component)takenFriendPanel).gameObject.SetActive(false);
			bonusStageDesc.SetActive(true);
		}
		else
		{
			((UnityEngine.Component)takenFriendPanel).gameObject.SetActive(true);
			bonusStageDesc.SetActive(false);			
		}
	}	

	/// <summary>
	/// Slot i takes the hero at index i of the current deck. An empty slot passes whatever
	/// GetCurrentDeckHero returns.
	/// </summary>
	void UpdateDeck()
	{
		for (int i = 0; i < deckHeroes.Length; i++)
		{
			MyHeroInfo myHero = Global.me.GetCurrentDeckHero(i);
			deckHeroes[i].SetData(gameObject, myHero, i);
		}
	}
		
	/// <summary>
	/// Checks the stage conditions first, with OnStartRestricted as the restriction callback, then
	/// the energy. The start request is sent one second later through StartGameRoutine while the
	/// progress indicator shows.
	/// </summary>
	public void OnClickStart()
	{
		if( !Global.me.stagePlayInfo.AlarmStartStageCondition(LevelPlayData.StageIndex, gameObject, "OnStartRestricted", true, true) )
			return;

		if (Global.me.Energy < stageData.requireEnergyCount)
		{
			Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_ENERGY"), Global.Root, "MoveToEnergyShop");
			return;
		}
		
		if(Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.START_STAGE_NORMAL) == true ||
			Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.STAGE_NORMAL_CLEAR) == true)
		{
			Global.me.isShowTermEventPopup = true;			// 추가로 튜토리얼이 끝났다는 표시하여 홈화면에서 약관 동의 받기 팝업이 안뜨게 수정.
		}

		Global.progress.Show();
		Invoke("StartGameRoutine", 1.0f);
	}

	/// <summary>
	/// Only players with the VIP hero map charge benefit request the remaining charge count.
	/// </summary>
	public void OnClickHeroMapChargeCount()
	{
		if (Global.me.vipSystem.HasBenefit(ABILITY.VIPHeroMapCountLimitCharge) == true)
		{
			Global.packetTransfer.HeroMapChargeCountLeft(gameObject, LevelPlayData.StageIndex);
		}
	}

	/// <summary>
	/// Checks cash against VIP_MISSION_PRICE before sending the charge request, and offers the cash
	/// shop otherwise.
	/// </summary>
	void OnDoCharge()
	{
		if (Global.me.Cash < Global.constant.VIP_MISSION_PRICE)
		{
			Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_CASH"), Global.Root, "MoveToCashShop");
			return ;
		}

		Global.packetTransfer.HeroMapChargeCount(gameObject, LevelPlayData.StageIndex);
	}
	
	/// <summary>
	/// Refreshes the remaining hero map count only while the reward hero map group is the active
	/// one.
	/// </summary>
	public void HeroMapChargeCountOK()
	{
		if (infoGroup_RewardHeroMap.gameObject.activeSelf)
		{
			// 히어로 맵 남은 횟수 갱신
			infoGroup_RewardHeroMap.UpdateHeroMapInfo();
		}
	}
    
	/// <summary>
	/// Reloads the stage on its own. A daily mission not open today, or any rift or event stage,
	/// sends the player back two scenes.
	/// </summary>
	void OnStartRestricted()
	{
		StageData stageData = Global.db.GetStageData(LevelPlayData.StageIndex);
		if (stageData == null)
		{
			return;
		}
		
		if (stageData.stageType == STAGE_TYPE.DailyMission)
		{
			if (!Global.me.stagePlayInfo.IsTodayOpened(stageData.chapter))
			{
				Global.sceneMgr.SwitchToPrevScene(2);
			}
		}
		else if (stageData.stageType == STAGE_TYPE.DimensionRift ||
			stageData.stageType == STAGE_TYPE.EventStage)
		{
			Global.sceneMgr.SwitchToPrevScene(2);
			return;
		}
	}
		
	void StartGameRoutine()
	{		
		// The start request carries the id of the friend chosen in the friend panel.
		Global.packetTransfer.StartStage(gameObject, takenFriendPanel.TakenUserId, 0, false);
	}

	/// <summary>
	/// Error handling is delegated, with callbacks to the energy shop and OnStartRestricted.
	/// </summary>
	void StartStageFail(string errorCode)
	{
		PacketErrorcode.StartStageFail(errorCode, gameObject, "MoveToEnergyShop", "OnStartRestricted");
	}

	// 다시 ClearTicket 을 사용한다. ClearTicketSuccessPop 에 있는 버튼과 연결
	public void OnClickReUseClearTicket()
	{
		clearTicketSuccessPopup.Hide();
		OnClickUseClearTicket();
	}

	/// <summary>
	/// Checks energy before the stage conditions, the reverse of OnClickStart. Without a ticket
	/// item, a player below the VIP level with the ticket offer is offered that VIP popup; anyone
	/// else gets a plain notice.
	/// </summary>
	public void OnClickUseClearTicket()
	{
		if (Global.me.Energy < stageData.requireEnergyCount)
		{
			Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_ENERGY"), Global.Root, "MoveToEnergyShop");
			return;
		}
		if( !Global.me.stagePlayInfo.AlarmStartStageCondition(LevelPlayData.StageIndex, gameObject, "OnStartRestricted", true, true) )
			return;

		MyItem clearTicket = Global.me.inventory.GetItem(ITEM_TYPE.ConsumableClearTicket);
		if (clearTicket == null)
		{
			VIPData vipData = Global.db.GetVIPDataHasAbility(ABILITY.VIPClearTicketOffer);
			if (vipData != null && vipData.level > Global.me.vipSystem.Level)					
			{
				Global.popup.ShowOkCancel(string.Format(Localization.Get("VIP_SYS_2"), vipData.level),
					Localization.Get("VIP_SYS_6"), Localization.Get("BTN_CLOSE"), gameObject, "OnShowVIP2BenefitPopup");
			}
			else				
			{
				Global.popup.ShowOk(Localization.Get("VIP_SYS_3"));				
			}


			return;
		}

		clearTicketIsn = clearTicket.isn;

        // While the deck change is unsent, the ticket request is held until OnChangeDeckOk so it
        // follows the ChangeDeck request.
        reserveUseClearTicket = isChangedTeam;          /* ChangeDeck() 요청 보낸후 ClearTicket 사용 요청을 보내줘야 한다 */
		if( isChangedTeam )
        { 
            Global.packetTransfer.ChangeDeck(gameObject, Global.me.currentDeckNo);
        }
        else
        {
		    Global.packetTransfer.UseItemClearTicket(gameObject, clearTicket.isn, stageData.stageId);
		}
	}
	
	/// <summary>
	/// Moves to the next stage. It relies on UpdateUI having hidden this button when the next index
	/// is 0.
	/// </summary>
	public void OnClickNextStage()
	{
		int nextStageIndex = Global.db.GetNextStageIndex(LevelPlayData.StageIndex);
		LevelPlayData.StageIndex = nextStageIndex;
		UpdateUI();
	}
	
	/// <summary>
	/// Moves to the previous stage. It relies on UpdateUI having hidden this button when the
	/// previous index is 0.
	/// </summary>
	public void OnClickPreStage()
	{
		int preStageIndex = Global.db.GetPreStageIndex(LevelPlayData.StageIndex);
		LevelPlayData.StageIndex = preStageIndex;
		UpdateUI();
	}
	
	public void OnClickShop()
	{
		Global.sceneMgr.SwitchScene(SCENE.Shop, false);
	}
	
	/// <summary>
	/// Walks the JSON tokens. Each recognised property name hands the reader to the code that
	/// consumes its value, and the others are skipped token by token.
	/// </summary>
	public void OnUseClearTicketOk(string result)
	{
		// Save log
		List<MyItem> oldItems = new List<MyItem>();
		List<MyItem> updatedItems = new List<MyItem>();		
		
		MyItem clearTicket = null;
		// Stays 1 when the result has no vipMultiplier. Only a value above 1 marks the popup as
		// multiplied.
		int vipMultipler = 1;
		List<MyHeroInfo> beginHeroInfo = new List<MyHeroInfo>();
		List<MyHeroInfo> endHeroInfo = new List<MyHeroInfo>();

		int curVIPGainEXPCnt = 0;
		int maxVIPGainEXPCnt = 0; 
		int vipGainEXPRate = 0;
		bool getVIPExp = false;
		
		JsonReader reader = new JsonReader(result);
		while (reader.Read())
		{
			if (reader.Token == JsonToken.PropertyName)
			{
				string property = JsonUtil.GetPropertyName(reader);
				if (property.Equals("Hero"))
				{
					Global.me.UpdateInfoJson(reader, ref beginHeroInfo, ref endHeroInfo);
				}
				else if (property.Equals("updateItemList"))
				{
					Global.me.inventory.AddJson(reader, ref oldItems);
				}
				else if (property.Equals("sLv"))
				{
					Global.me.ShieldLevel = JsonUtil.GetValueInt(reader);
				}
				else if (property.Equals("sExp"))
				{
					Global.me.ShieldExp = JsonUtil.GetValueInt(reader);
				}
				else if (property.Equals("addShieldExp"))
				{
					Global.me.ShieldExpGain = JsonUtil.GetValueInt(reader);
				}
				//-> START 딜리 팝업 갱신.
				else if (property.Equals("dayOfWeek"))
				{
					Global.me.dayOfWeek = JsonUtil.GetValueInt(reader);
				}
				else if (property.Equals("attendanceNew"))
				{
					Global.me.attendance.isNew = JsonUtil.GetValueBoolean(reader);
				}
				//<- END 딜리 팝업 갱신.
				else if (property.Equals("unreadMailCount"))
				{
					Global.me.myMail.UnreadMailCount = JsonUtil.GetValueInt(reader);
				}				
				else if (property.Equals("todayStagePlayCount"))
				{
					Global.me.stagePlayInfo.SetTodayStagePlayCount(LevelPlayData.StageIndex, JsonUtil.GetValueInt(reader));
				}
				else if (property.Equals("todayRemainHeroMapCount"))
				{
					Global.me.stagePlayInfo.SetTodayStageRemainHeroMapCount(LevelPlayData.StageIndex, JsonUtil.GetValueInt(reader));
				}
				else if(property.Equals("weeklyDungeonTicketCount"))
				{
					Global.me.stagePlayInfo.WeeklyDungeonTicketCount = JsonUtil.GetValueInt(reader);
				}
				else if(property.Equals("specialMissionsDailyPlayCount"))
				{
					Global.me.specialMission.DailyPlayCount = JsonUtil.GetValueInt(reader);
				}
				else if(property.Equals("specialMissionsInfo"))
				{				
					Global.me.specialMission.LoadJson(reader, WWWUtil.recentNow);
				}
				else if(property.Equals("vipMultiplier"))
				{
					vipMultipler = JsonUtil.GetValueInt(reader);
				}
				else if(property.Equals("cTicket"))
				{					
					// cTicket is the remaining count. Example: held 5 and remain 4 makes the copy
					// hold 1, the amount used for the log, and the inventory item 4. At 0 the item
					// is removed.
					MyItem heldClearTicket = Global.me.inventory.GetItem(ITEM_TYPE.ConsumableClearTicket);
					if (heldClearTicket != null)
					{
						int remainAmount = JsonUtil.GetValueInt(reader);
						clearTicket = heldClearTicket.Copy();
						clearTicket.itemCount = heldClearTicket.itemCount - remainAmount;
						heldClearTicket.itemCount = remainAmount;
						if (heldClearTicket.itemCount <= 0)
						{
							Global.me.inventory.RemoveItem(heldClearTicket.isn);
						}
					}
				}
				else if (property.Equals("facAllInfo"))
				{
					Global.me.influenceWar.Load(reader, true);					
				}
				else if (property.Equals("curVIPGainEXPCnt"))
				{
					curVIPGainEXPCnt = JsonUtil.GetValueInt(reader);
				}
				else if(property.Equals("maxVIPGainEXPCnt"))
				{
					maxVIPGainEXPCnt = JsonUtil.GetValueInt(reader);
				}
				else if(property.Equals("vipGainEXPRate"))
				{
					vipGainEXPRate = JsonUtil.GetValueInt(reader);
				}
				else if(property.Equals("getVIPExp"))
				{
					getVIPExp = JsonUtil.GetValueBoolean(reader);
				} 
			}
		}

		Global.me.vipSystem.SetGainExpInfo(curVIPGainEXPCnt, maxVIPGainEXPCnt, vipGainEXPRate);

		// oldItems is filled by inventory.AddJson, and the spent ticket is filtered out so the
		// popup lists only rewards.
		updatedItems.AddRange(oldItems);
		updatedItems.RemoveAll(item => item.isn == clearTicketIsn);
		
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED));
		clearTicketSuccessPopup.Show(updatedItems, Global.me.CoinGain, Global.me.ShieldExpGain, clearTicketIsn, (vipMultipler > 1), getVIPExp, beginHeroInfo, endHeroInfo);
		UpdateUI();
		
		// clearTicket stays null when cTicket was absent or no ticket was held.
		Global.nmlog.ClearTicketUse(clearTicket, LevelPlayData.StageIndex, beginHeroInfo, endHeroInfo, updatedItems);
	}

	/// <summary>
	/// For DAILYPLAYCOUNT_MAX the local play count is set to the stage limit, so the counter shows
	/// 0 remaining. Every error then redraws the screen.
	/// </summary>
	public void OnUseClearTicketFail(string result)
	{
		PErrorCode err = PacketErrorcode.Parse(result);
		switch (err)
		{  
        case PErrorCode.DAILYPLAYCOUNT_MAX:
            //unreal, Ticket을 사용한다.. 서버에서 dailyPlaycountMax를 리턴하는 경우 클라이언트 데이터 보정.
            {
                if( stageData != null )
                    Global.me.stagePlayInfo.SetTodayStagePlayCount(LevelPlayData.StageIndex, stageData.dailyPlayCount);
            }  
            break; 
		}

		UpdateUI();
	}
	
	/// <summary>
	/// The deck is now stored, so the flag clears. A deferred ticket use is sent with the serial
	/// number saved earlier.
	/// </summary>
	public void OnChangeDeckOk(string result)
	{
        isChangedTeam = false;
        
        if (reserveUseClearTicket)
        {
            reserveUseClearTicket = false;
            Global.packetTransfer.UseItemClearTicket(gameObject, clearTicketIsn, stageData.stageId);
        }
	}
	
	public void OnClickHeroCard(int heroId)
	{		
		// A hero id of 0 does nothing. Otherwise the preview id is set before the hero info scene
		// opens.
		if(heroId != 0)//값이 없으면 안넘어가게. 
		{
			Global.audioMgr.PlaySFX("ui_click");
	        LobbyPreviewManager.PreviewHeroId = heroId;
			Global.sceneMgr.SwitchScene(SCENE.heroinfo_intergration, false);
		}
	}

	public void OnClickTeamManageButton()
	{
		Global.sceneMgr.SwitchScene(SCENE.HeroManage, false);
	}

	/// <summary>
	/// If the dragged hero already leads the deck, slot 0 and empty slots get no join button.
	/// Otherwise each slot whose hero differs from the dragged one gets one. Example: dragged 12,
	/// deck [12, 7, empty] enables only slot 1; deck [7, 12, 9] enables slots 0 and 2.
	/// </summary>
	void EnableTeamJoinButton()
	{
		MyHeroInfo leader = Global.me.GetCurrentDeckHero(0);
		bool isHaveLeader = false;

		if (leader != null && leader.HeroId == Global.me.joinRequestHeroId)
			isHaveLeader = true;

		for (int i = 0, cnt = deckHeroes.Length; i < cnt; i++)
		{
			if (isHaveLeader == true)
			{
				if (i == 0 || Global.me.GetCurrentDeckHero(i) == null)
				{
					deckHeroes[i].EnableJoinButton(false);
					continue;
				}
			}

			bool enable = false;

			if (Global.me.joinRequestHeroId != 0)
			{
				if (Global.me.GetDeckHeroId(Global.me.currentDeckNo, i) != Global.me.joinRequestHeroId)
				{
					enable = true;
				}
			}

			deckHeroes[i].EnableJoinButton(enable);
		}
	}

	void OnDragStart(CustomEvent e)
	{
		// The drag event's HeroId argument is cast to int and becomes the pending join request.
		Global.me.joinRequestHeroId = (int)e.arguments["HeroId"];
		EnableTeamJoinButton();
	}
	
	void OnHeroAlarmChanged(CustomEvent e)
	{
		// Refreshes the alarms on the first three deck cards only.
		for (int i = 0; i < 3; i++)
		{
			deckHeroes[i].heroCard.UpdateAlarm();		
		}
		
		teamButtonGroup.UpdateAlarm();
	}
	
	/// <summary>
	/// Opens the VIP benefit popup at the level that grants the ticket offer, if such a level
	/// exists.
	/// </summary>
	void OnShowVIP2BenefitPopup()
	{
		VIPData vipData = Global.db.GetVIPDataHasAbility(ABILITY.VIPClearTicketOffer);
		
		if (vipData != null)
		{		
			Global.GetPrefab<VIPBenefitPopup>().ShowWithLevel(vipData.level);
		}
	}
	
	void OnEventStageRenew()
	{
		UpdateUI();
	}

	/// <summary>
	/// When the daily hero map limit alert applies and the player confirms, this stage id is
	/// recorded as skipped before the countdown starts.
	/// </summary>
	public void OnClickAutoState()
	{
		if( !Global.me.autoStartStage.CheckCondition(LevelPlayData.StageIndex, true, gameObject, "OnStartRestricted") )
			return;

		if( Global.me.autoStartStage.IsShowAlertMaxHeroMapOfDay(LevelPlayData.StageIndex) )
		{
			Global.popup.ShowOkCancel(Localization.Get("MSG_RELAY_STAGE_2"), () =>
			{
				Global.me.autoStartStage.AlertSkipStageId_heromap = LevelPlayData.StageIndex;
				AutoStartStage();
			});
		}
		else
		{
			AutoStartStage();
		}
	}

	/// <summary>
	/// If SetCountDown accepts, the chosen friend ids are copied into the shared autoStartStage
	/// list and the countdown shows. Otherwise it is hidden.
	/// </summary>
	private void AutoStartStage()
	{
		if( Global.GetPrefab<AutoStartStageCountDown>().SetCountDown(takenFriendPanel.TakenUserId, gameObject) ) 
		{
			Global.me.autoStartStage.takenUserIds.Clear();
			takenFriendPanel.GetTakenUserIds(ref Global.me.autoStartStage.takenUserIds);
			Global.GetPrefab<AutoStartStageCountDown>().Show();
		}
		else
		{
			Global.GetPrefab<AutoStartStageCountDown>().Hide();
		}
	}
	
	/// <summary>
	/// Shows the auto button only for stage types the auto system accepts. A gray button only
	/// changes colours, and its isEnabled is not changed here.
	/// </summary>
	private void UpdateAutoStartButton(StageData _stageData)
	{
		if( _stageData == null )
		{
			if( autoStage != null ) autoStage.gameObject.SetActive(false);
			return;
		}

		if( autoStage != null )
		{
			bool _isAutoStageActive = Global.me.autoStartStage.CheckStageType(_stageData);
			
			autoStage.gameObject.SetActive(_isAutoStageActive);
			
			if( _isAutoStageActive == true )
			{
				bool isGray = Global.me.autoStartStage.IsAutoBtnGray_BySceneReady(LevelPlayData.StageIndex);
				if( isGray )
					autoStage.defaultColor = autoStage.disabledColor;
				else
					autoStage.defaultColor = Color.white;
				
				UISprite autoStageSprite = autoStage.GetComponent<UISprite>();
				if( autoStageSprite != null )
					autoStageSprite.color = autoStage.defaultColor;
				
				autoStageCost.text = string.Format("-{0}", Global.constant.AutoRunClearTicketConsumtion);
			}
		}
	}

	/// <summary>
	/// During the ticket tutorial the panel shows regardless of stage type or rank.
	/// </summary>
	void TutorialClearTicket()
	{
		clearTicketPanel.SetActive(true);
		int count = Global.me.inventory.GetItemCount(ITEM_TYPE.ConsumableClearTicket);
		clearTicketCount.text = count.ToString();
	}

	/// <summary>
	/// Outside the tutorial the panel shows only on normal stages whose rank reaches
	/// ClearTicketStageRank, with the VIP bonus count shown when that benefit applies.
	/// </summary>
	void RefreshClearTicket()
	{
		clearTicketPanel.SetActive(false);
		if( stageData.stageType == STAGE_TYPE.Normal)
		{
			int count = Global.me.inventory.GetItemCount(ITEM_TYPE.ConsumableClearTicket);
			if(clearRank.count >= Global.constant.ClearTicketStageRank)
			{
				clearTicketPanel.SetActive(true);
				clearTicketCount.text = count.ToString();

				// VIP Level 만족채워 60레벨보다 높은 레벨이 캐릭터는 경험치가 안주고 버리니깐 버리는 경험치 만큼 경험치를 추가적으로 획득
				bool bVipBenefit = Global.me.vipSystem.HasBenefitHeroGainExp();
				objVipClearTicketGainExp.SetActive(bVipBenefit);
				if(bVipBenefit == true)
				{
					labelVipClearTicketGainExp.text = string.Format(Localization.Get("VIP_EXP_BONUS_COUNT"), Global.me.vipSystem.remainGainExpCount);
				}
			}
		}
	}

	/// <summary>
	/// Switches the panel from the tutorial display back to the normal rules.
	/// </summary>
	public void TutorialCleatTicketEnd()
	{
		RefreshClearTicket();
	}

	/// <summary>
	/// Difficulty is 1-based against the array. Example: 2 activates only element 1, and 0
	/// activates none.
	/// </summary>
	private void SetDifficulty(int difficulty)
	{
		if (difficultyObjs == null)
		{
			return;
		}

		for (int i = 0, cnt = difficultyObjs.Length; i < cnt; i++)
		{
			difficultyObjs[i].SetActive(i+1 == difficulty);
		}
	}

	/// <summary>
	/// Stops every deck card from being dragged out of the deck.
	/// </summary>
	public void TutorialChangeLearder()
	{
		for (int i = 0, cnt = deckHeroes.Length; i < cnt; i++)
		{
			deckHeroes[i].GetComponent<HeroCardDragDropItem>().leaveDeckEnabled = false;
		}
	}
}
