/*
 * Drives the stage-selection screen, where tabs switch between normal chapters, daily missions,
 * special missions, villain siege and raid. Every tab change goes through UpdateList(type, data),
 * which stores the type, toggles the matching UI groups in UpdateActive and then rebuilds one of
 * four list views: chapter stages, special-mission chapters, siege items or raid cards. On first
 * show it picks a tab from a type handed over by the scene, or else from the last played stage in
 * LevelPlayData. Later enables, server events and a one-second coroutine refresh the list and the
 * timers. Tutorial steps can force a fixed chapter and supply highlight targets from the built
 * list items.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 일반 미션 스테이지 보여주는 클래스
public class StageListNormalMission : MonoBehaviour
{
	public UILabel labelCount;
	public UILabel labelLootMsg;

	public UIToggle[] toggles;
	public STAGE_TYPE[] stageTypes;

	public LockUI weekStageLock;
	public LockUI bossLock;

	public UILabel labelChapter;
	public UILabel labelTitle;
	public UIImageGauge clearGauge;

	public UIButton btnPrev;
	public UIButton btnNext;
	public UIReuseScrollView scrollView;
	public UIReuseScrollView specialScrollViewDefault;
	public UIReuseScrollView specialScrollViewSingle;
	public UISlider specialProgress;
	public UILabel specialProgressLabel;
	public UILabel specialHotTimeRemainLabel;

	public GameObject specialHotTime_Attainment;
	public GameObject specialHotTime_Btn;
	public GameObject specialHotTime_Ing;

	public UIScrollView specialSubTabScrollView;
	public UIGrid specialSubTabGrid;
	public GameObject specialMissionSubTabPrefab;

	public GameObject villanSiegeRoot;
	public VillanSiegeScrollItem[] villanSiegeItemList;

	public GameObject chaoticTokenShopAlarm;

	public GameObject raid_root;
	public UIReuseScrollView raidScrollView;
	public GameObject raid_lock;
	public UILabel raid_lbText;
	public GameObject dailyAttainmentGage;
	public GameObject dailyTip;

	public GameObject[] defaults;
	public GameObject[] specials;
	public GameObject[] enableTabEffect;

	public GrowingGuideButton growingGuideButton;

	public int testlastopenstep;

	/// <summary>
	/// Number of chapters for the current type; it is reset to 1 on every list update, recounted by
	/// UpdateDefaultList, and is the wrap limit for OnClickPrev and OnClickNext.
	/// </summary>
	private int chapterCount_;
	private int chapter_ = -1;
	private bool isStart = false;
	/// <summary>
	/// One-shot tab request set by SetStageTypeFromScene; it is consumed and reset to None once a
	/// list update uses it.
	/// </summary>
	private STAGE_TYPE stageTypeFromScene;
	private bool isTutorial = false;
	/// <summary>
	/// Holds the result of Global.me.GetPossibleHeroForRaid; when true, OnClickRaid requests raid
	/// info instead of showing the unlock popup.
	/// </summary>
	private bool isLockRaid = false;

	private UIReuseScrollView specialScrollView;
	private bool isSingleSpecialMission = false;
	private int specialMissionCurrentStageAct = -1;
	private SpecialMissionSubTab[] specialMissionSubTabs = null;

	/// <summary>
	/// Static backing field, so the selected tab survives when this component is destroyed and
	/// recreated; the setter also forwards each change to growingGuideButton.
	/// </summary>
	static STAGE_TYPE stageType_ = STAGE_TYPE.Normal;
	STAGE_TYPE stageType
	{
		get { return stageType_; }
		set
		{
			stageType_ = value;
			growingGuideButton.SetStageType(stageType);
		}
	}

	/// <summary>
	/// A Raid request outside the tutorial first shows Normal, then asks the server for raid info;
	/// the switch to Raid happens only in GetBossRaidInfoOk once the reply arrives.
	/// </summary>
	public void SetStageTypeFromScene(STAGE_TYPE type)
	{
		if (type == STAGE_TYPE.Raid && !isTutorial)
		{
			// 바로가기로 레이드보스 씬으로 갈 때
			stageTypeFromScene = STAGE_TYPE.Normal;
			UpdateList(stageTypeFromScene);

			Global.packetTransfer.GetBossRaidInfo(gameObject, PacketTransfer.CacheCmd.Send);
		}
		else
		{
			stageTypeFromScene = type;

			// While inactive the type is only stored; UpdateListWhenOnEnable applies it on the
			// next enable.
			if (gameObject.activeSelf && !isTutorial)
				UpdateList(type);
		}
	}

	/// <summary>
	/// Shows the root matching stageType. The default chapter widgets cover every type other than
	/// SpecialMission, Raid and VillainSiege. Special-mission sub tabs are shown only when more
	/// than one act exists.
	/// </summary>
	void UpdateActive()
	{
		raid_root.SetActive(stageType == STAGE_TYPE.Raid);
		raid_lock.SetActive(!Global.me.raidData.IsEnableRaid || !isLockRaid);
		raid_lbText.text = Global.me.raidData.IsOpenCurrentStage() ? Localization.Get("RAID_OPEN") : Localization.Get("RAID_CLOSE");

		villanSiegeRoot.SetActive(stageType == STAGE_TYPE.VillainSiege);

		CommonUtil.SetActive(defaults, stageType != STAGE_TYPE.SpecialMission 
									&& stageType != STAGE_TYPE.Raid 
									&& stageType != STAGE_TYPE.VillainSiege);
		CommonUtil.SetActive(specials, stageType == STAGE_TYPE.SpecialMission);
		CommonUtil.SetActive(specialMissionSubTabs, stageType == STAGE_TYPE.SpecialMission && !isSingleSpecialMission);

		dailyAttainmentGage.SetActive(stageType == STAGE_TYPE.DailyMission);
		if(dailyTip != null)
			dailyTip.SetActive(stageType == STAGE_TYPE.DailyMission);
		UpdateChaoticTockenShopAlram();
	}

	/// <summary>
	/// OnEnable runs before Start on the first activation, so isStart limits the refresh to
	/// re-activations; Start handles the first build itself.
	/// </summary>
	void OnEnable()
	{
		if (isStart)
		{
			UpdateListWhenOnEnable();
			OnTutorialStepStart();
		}

		// Falls back to Normal if raid was closed while the raid view was showing, or rebuilds the
		// current tab when raid eligibility has just turned true.
		if (!Global.me.raidData.IsEnableRaid && raid_root.activeSelf)
			UpdateList(STAGE_TYPE.Normal);
		else if (!isLockRaid && isLockRaid != Global.me.GetPossibleHeroForRaid())
		{
			isLockRaid = Global.me.GetPossibleHeroForRaid();
			UpdateList(stageType);
		}

		// Deactivating the GameObject stops this coroutine in Unity, so each enable starts a fresh
		// one.
		StartCoroutine(UpdateTimeRoutine());
	}

	void ChangeTab()
	{
		int index = GetIndexFromStageType(stageType);

		for (int i = 0; i < toggles.Length; i++)
		{
			if (toggles[i] != null)
				toggles[i].SetState(i == index);
		}
	}

	/// <summary>
	/// Builds the special-mission act tabs once. With exactly one act the single-layout scroll view
	/// is used and the tab array is empty, so SelectSubTab loops over nothing; with zero or several
	/// acts the default view gets one tab per act, in act-list order.
	/// </summary>
	void Awake()
	{
		List<int> actList = new List<int>();
		Global.db.GetStageActList(STAGE_TYPE.SpecialMission, ref actList);
		if (actList != null && actList.Count > 0)
        {
			isSingleSpecialMission = (actList.Count == 1);
			// The first act is the default until a played stage or a sub-tab click picks another.
			specialMissionCurrentStageAct = actList[0];
        }

		if (isSingleSpecialMission)
        {
			specialScrollView = specialScrollViewSingle;
			specialMissionSubTabs = new SpecialMissionSubTab[]{ };
        }
        else
        {
			specialScrollView = specialScrollViewDefault;

			int size = actList.Count;
			specialMissionSubTabs = new SpecialMissionSubTab[size];

			for (int i = 0; i < size; i++)
			{
				// 탭 객체 생성
				GameObject clone = NGUITools.AddChild(specialSubTabGrid.gameObject, specialMissionSubTabPrefab);
				if (clone != null)
				{
					specialMissionSubTabs[i] = clone.GetComponent<SpecialMissionSubTab>();
					specialMissionSubTabs[i].Init(actList[i], i, size, specialSubTabScrollView, OnClickSpecialMissionSubTab);
					specialSubTabGrid.AddChild(clone.transform);
				}
				else
				{
					Debug.LogError("clone is null", LogFilter.SYSTEM);
				}
			}
		}
	}

	void Start()
	{
		UpdateList();
		OnTutorialStepStart();

		// Handlers are registered by method name; DAY_CHANGED and RENEW_DATA_UPDATED both route to
		// OnDayChanged.
		Global.Event.addEventListener(CUSTOM_EVENT.DAY_CHANGED, gameObject, "OnDayChanged", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.SERVER_EVENT_UPDATED, gameObject, "UpdateWeeklyLabel", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.RENEW_DATA_UPDATED, gameObject, "OnDayChanged", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.RAID_UPDATED, gameObject, "OnRaidChanged", 9999999);
				
		// Disables the raid toggle component, so the raid tab is driven by OnClickRaid and the
		// server reply rather than by the toggle itself.
		SetEnabledToggle(STAGE_TYPE.Raid, false);

		growingGuideButton.SetStageType(stageType);

		// Set last so that later OnEnable calls know the initial build has already happened.
		isStart = true;
	}

	/// <summary>
	/// Maps a stage type to its slot in the parallel stageTypes/toggles arrays, or -1 when the type
	/// has no tab.
	/// </summary>
	int GetIndexFromStageType(STAGE_TYPE type)
	{
		for (int i = 0; i < stageTypes.Length; i++)
		{
			if (stageTypes[i] == type)
				return i;
		}

		return -1;
	}

	UIToggle GetToggleFromStageType(STAGE_TYPE type)
	{
		int index = GetIndexFromStageType(type);

		if (index >= 0)
			return toggles[index];
		
		return null;
	}

	/// <summary>
	/// Picks the initial tab. A pending scene request wins. Otherwise the last played stage
	/// (StageIndex &gt; 0) is used if its type has a toggle, and its act is selected for special
	/// missions. If no toggle came from that stage, the stage data is dropped and the current
	/// stageType's toggle is used.
	/// </summary>
	void UpdateList()
	{
		StageData data = null;
		UIToggle toggle = null;

		if (stageTypeFromScene != STAGE_TYPE.None)
		{
			stageType = stageTypeFromScene;
			stageTypeFromScene = STAGE_TYPE.None;
		}
		else
		{
			if (LevelPlayData.StageIndex > 0)
			{
				LevelPlayData.VerifyStageIndex();
				data = Global.db.GetStageData(LevelPlayData.StageIndex);

				if (data != null)
				{
					toggle = GetToggleFromStageType(data.stageType);

					if (toggle != null)
						stageType = data.stageType;

					if (data.stageType == STAGE_TYPE.SpecialMission)
					{
						specialMissionCurrentStageAct = data.stageAct;
						SelectSubTab(data.stageAct);
					}
				}
			}
		}

		if (toggle == null)
		{
			// Dropping data here makes UpdateDefaultList choose an opened chapter instead of the
			// played stage's chapter.
			data = null;
			toggle = GetToggleFromStageType(stageType);
		}

		if (toggle != null)
			toggle.value = true;

		if (weekStageLock != null)
		{
			// The lock predicates are re-evaluated by LockUI. Daily missions and boss mode unlock
			// once their configured stage is cleared.
			weekStageLock.Init(() =>
			{
				return Global.me.stagePlayInfo.IsStageClear(Global.constant.UnlockWeeklyStageId);
			});
		}
		if (bossLock != null)
		{
			bossLock.Init(() =>
			{
				return Global.me.stagePlayInfo.IsStageClear(Global.constant.UnlockVillainSiegeStageId);
			});
		}

		SetTabEffect();

		UpdateList(stageType, data);
	}

	void UpdateListWhenOnEnable()
	{
		if (Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.FRIEND))
		{
			UpdateList(STAGE_TYPE.Normal);
			return;
		}

		if (stageTypeFromScene != STAGE_TYPE.None)
		{
			UpdateList(stageTypeFromScene);
			stageTypeFromScene = STAGE_TYPE.None;
		}
		else if (stageType == STAGE_TYPE.DailyMission && !Global.me.stagePlayInfo.IsTodayOpened(chapter_))
		{
			UpdateList(STAGE_TYPE.DailyMission);
		}
		else
		{
			if (LevelPlayData.StageIndex > 0)
			{
				StageData data = Global.db.GetStageData(LevelPlayData.StageIndex);

				if (data != null
					&& data.stageType != STAGE_TYPE.Tutorial
					&& data.stageType != STAGE_TYPE.PVP1vs1
					&& data.stageType != STAGE_TYPE.DimensionRift
					&& data.stageType != STAGE_TYPE.VillainSiege_Multi
					&& data.stageType != STAGE_TYPE.BattleWorld
					&& data.stageType != STAGE_TYPE.RealTimeBattleWorld
					&& data.stageType != STAGE_TYPE.Alliance
					&& data.stageType != STAGE_TYPE.EventStage
					&& data.stageType != STAGE_TYPE.SkillPreview
					&& data.stageType != STAGE_TYPE.Raid)
				{
					if (data.stageType != stageType || data.chapter != chapter_)
					{
						if (data.stageType == STAGE_TYPE.SpecialMission)
						{
							specialMissionCurrentStageAct = data.stageAct;
							SelectSubTab(data.stageAct);
						}

						UpdateList(data.stageType, data);
					}
				}
			}
		}
	}

	/// <summary>
	/// Central entry for a tab change. chapterCount_ is reset to 1 before dispatch because
	/// UpdateDefaultList counts chapters upward from it.
	/// </summary>
	void UpdateList(STAGE_TYPE type, StageData stageData = null)
	{
		stageType = type;
		chapterCount_ = 1;

		UpdateActive();

		if (type == STAGE_TYPE.Raid)
        {
			UpdateRaidList();
        }
		else if (stageType == STAGE_TYPE.SpecialMission)
        {
			UpdateSpecialListWithStageAct(specialMissionCurrentStageAct);
        }
		else if (stageType == STAGE_TYPE.VillainSiege)
		{
			UpdateVillanSiegeList();
		}
		else
        {
			UpdateDefaultList(stageData);
		}

		UpdateButtons();

		// Invoke with zero delay defers ChangeTab instead of calling it within this update, so
		// toggle states are set after this call returns.
		Invoke("ChangeTab", 0.0f);
	}

	/// <summary>
	/// Fetches one siege stage per chapter 1..ChaoticChapterMax, with the step chosen by the
	/// current day. A missing stage is reported and skipped, which shifts later stages to earlier
	/// item slots. Only min(items, found) slots are filled.
	/// </summary>
	void UpdateVillanSiegeList()
	{
		List<StageData> dataList = new List<StageData>();

		for (int i = 0; i < Global.constant.ChaoticChapterMax; i++)
		{
			int chapter = i+1;

			int step = Global.db.GetChaoticStep(Global.me.day, chapter);

			StageData data = Global.db.GetStageData(chapter, STAGE_TYPE.VillainSiege, step);

			// error
			if (data == null)
			{
				Debug.LogErrorPopup(string.Format("not exist stagetype:{0}, chapter:{1}, step:{2}", STAGE_TYPE.VillainSiege, chapter, step), null);
				continue;
			}

			dataList.Add(data);
		}

		for (int i = 0; i < villanSiegeItemList.Length && i < dataList.Count; i++)
		{
			villanSiegeItemList[i].SetData(dataList[i]);
		}
	}

	/// <summary>
	/// Builds the stage buttons of one chapter and returns the clear counts to the title gauge; it
	/// also records the chapter in chapter_, which paging and the daily check read.
	/// </summary>
	void UpdateList(STAGE_TYPE type, int chapter, int step = -1)
	{
		chapter_ = chapter;

		List<StageData> listStage = new List<StageData>();
		int openStageCount = 0;
		int clearedStageCount = 0;

		if (type == STAGE_TYPE.Raid)
		{
			scrollView.gameObject.SetActive(false);
		}
		else
		{
			Global.db.GetStageList(chapter, type, ref listStage);

			if (Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.CLEAR_STAGE_2))
			{
				// During the CLEAR_STAGE_2 tutorial a fixed extra stage is placed at the front of
				// the list.
				StageData prevData = Global.db.GetStageData(80102);
				listStage.Insert(0, prevData);
			}
		}
		
		for (int i = 0; i < listStage.Count; i++)
		{
			if (Global.me.stagePlayInfo.IsStageClear(listStage[i].stageId))
				clearedStageCount++;

			if (Global.me.stagePlayInfo.IsStageOpened(listStage[i].stageId))
				openStageCount++;
		}

		UIWidget.Pivot pivot = UIWidget.Pivot.Center;
		if (scrollView.EnableScroll(listStage.Count))
		{
			// Chooses where the scrolled content starts from the share of opened stages. With 10
			// stages: 2 open gives (6-1)/10=0 → Left, 4 open gives 11/10=1 → Center, 8 open gives
			// 23/10=2 → Right. With 0 open, -1/10 truncates to 0 → Left.
			int per = ((openStageCount) * 3 - 1) / listStage.Count;

			if (per == 0)
				pivot = UIWidget.Pivot.Left;
			else if (per == 1)
				pivot = UIWidget.Pivot.Center;
			else
				pivot = UIWidget.Pivot.Right;
		}

		scrollView.gameObject.SetActive(true);
		scrollView.contentPivot = pivot;

		// The callback keeps listStage, so recycled items read from this call's list.
		scrollView.Init(listStage.Count, (UIListItem item, int index) =>
		{
			UIListItemButtonStage content = item.GetContent<UIListItemButtonStage>();
			content.SetData(listStage[index]);
		});

		UpdateUI(clearedStageCount, listStage.Count);
	}

	/// <summary>
	/// Paging buttons appear only when the type has more than one chapter.
	/// </summary>
	void UpdateButtons()
	{
		btnPrev.gameObject.SetActive(chapterCount_ > 1);
		btnNext.gameObject.SetActive(chapterCount_ > 1);

		UpdateWeeklyLabel();
		UpdateLootMsg();
	}

	void OnDayChanged()
	{
		if (stageType == STAGE_TYPE.DailyMission)
			UpdateList(STAGE_TYPE.DailyMission);
	}

	void UpdateWeeklyLabel()
	{
		int maxCount = 0;
		int currCount = 0;

		if (stageType == STAGE_TYPE.DailyMission)
		{
			// When the ticket count equals int.MaxValue, maxCount stays 0 and the counter is
			// hidden; for other non-special types it is hidden as well.
			if (Global.me.stagePlayInfo.WeeklyDungeonTicketCount != int.MaxValue)
			{
				maxCount = Global.constant.STAGE_WEEKLY_ENTRANCE_LIMIT;
				currCount = Global.me.stagePlayInfo.WeeklyDungeonTicketCount;
			}
		}
		else if (stageType == STAGE_TYPE.SpecialMission)
		{
			maxCount = Global.constant.SpecialMissionCount;
			currCount = Global.me.specialMission.TicketCount;
		}

		labelCount.transform.parent.gameObject.SetActive(maxCount != 0);

		if (maxCount != 0)
		{
			// Shown as current/max, e.g. 3 of 5 tickets prints "3/5".
			labelCount.text = string.Format("{0}/{1}", currCount, maxCount);
		}
	}

	void UpdateLootMsg()
	{		
		labelLootMsg.transform.parent.gameObject.SetActive(false);
	}

	void UpdateUI(int clearedStageCount, int stageCount)
	{
		GameObject root = labelTitle.transform.parent.gameObject;

		// Deactivating and reactivating the root makes Unity re-run enable callbacks on its child
		// widgets.
		root.SetActive(false);
		root.SetActive(true);

		// Formatted for every type, but hidden below for siege, the bonus type and daily missions.
		labelChapter.text = string.Format(Localization.Get("STAGE_INFO_CHAPTER"), chapter_);

		if(stageType == STAGE_TYPE.VillainSiege)
		{
			labelChapter.gameObject.SetActive(false);
			labelTitle.text = Localization.Get("CHAPTER_NAME_41");
		}
		else if(stageType == STAGE_TYPE.NormalBonus_NotUsed) 
		{
			labelChapter.gameObject.SetActive(false);
			labelTitle.text = Localization.Get("CHAPTER_NAME_111");
		}
		else if(stageType == STAGE_TYPE.DailyMission)
		{
			labelChapter.gameObject.SetActive(false);

			labelTitle.text = string.Empty;
		}
		else
		{
			labelChapter.gameObject.SetActive(true);

			// 전체 스테이지, 일일스테이지 common 테이블로 변경
			StageChapterData data = Global.db.GetStageChapterData(stageType, chapter_);

			labelTitle.text = data != null ? data.Name : string.Empty;
		}

		// Gauge shows cleared over total stages of the chapter, including any tutorial-inserted
		// stage.
		clearGauge.maxCount = stageCount;
		clearGauge.count = clearedStageCount;
	}

	public void OnClickNormal()
	{
		UpdateList(STAGE_TYPE.Normal);
	}

	public void OnClickElite()
	{
	}

	/// <summary>
	/// If the raid view is not already showing, raid info is requested first and the tab switches
	/// in GetBossRaidInfoOk; if it is already showing, the list is only rebuilt.
	/// </summary>
	public void OnClickRaid()
	{
		if (isLockRaid)
		{
			if (stageType != STAGE_TYPE.Raid)
				Global.packetTransfer.GetBossRaidInfo(gameObject, PacketTransfer.CacheCmd.Send);
			else
				UpdateList(STAGE_TYPE.Raid);
		}
		else
		{
			// The unlock popup is filled with the required hero count.
			Global.popup.ShowOk(string.Format(Localization.Get("UNLOCK_5"), $"{Global.constant.RaidUnlockHeroCount}"));
		}
	}

	public void OnClickDaily()
	{
		if (weekStageLock.IsLock())
		{
			StageData.ShowUnlockModeCondition(Global.constant.UnlockWeeklyStageId, "COMMON_DAILYMISSION", "UNLOCK_1");
		}
		else
		{
			UpdateList(STAGE_TYPE.DailyMission);
		}
	}

	public void OnClickSpecialMissionHotTime()
	{
		string actName = SpecialMission.GetActName(specialMissionCurrentStageAct);

		// Asks for confirmation with the act name; only on OK is the hot-time entry request sent
		// for the current act.
		Global.popup.ShowOkCancel(string.Format(Localization.Get("SPECIALMISSION_07"), actName),
			delegate {
				Global.packetTransfer.EnterSpecialMissionHotTime(gameObject, specialMissionCurrentStageAct); 
			});
	}

	/// <summary>
	/// Broadcasts the act and a hottimeon flag of 1 so listeners can refresh the special-mission
	/// state.
	/// </summary>
	public void EnterSpecialMissionHotTimeOk()
	{
		CustomEventObj e = new CustomEventObj(CUSTOM_EVENT.SPECIALMISSION_CHANGED);
		e.arguments["act"] = specialMissionCurrentStageAct;
		e.arguments["hottimeon"] = 1;
		Global.Event.dispatchEvent(e);
	}

	public void OnChangedSpecialMissionState()
    {
		CustomEventObj e = new CustomEventObj(CUSTOM_EVENT.SPECIALMISSION_CHANGED);
		Global.Event.dispatchEvent(e);
	}

	public void OnClickBossMode()
	{
		GotoSingle();
	}

	void GotoSingle()
	{
		if (bossLock.IsLock())
		{
			StageData.ShowUnlockModeCondition(Global.constant.UnlockVillainSiegeStageId, "LB_GAMEMODE_BOSS", "UNLOCK_1");
		}
		else
		{
			UpdateList(STAGE_TYPE.VillainSiege);
		}
	}

	public void OnClickSpecial()
	{
		UpdateList(STAGE_TYPE.SpecialMission);
	}

	public void OnClickSpecialMissionSubTab(int stageAct)
    {
		UpdateSpecialListWithStageAct(stageAct);
    }

	/// <summary>
	/// Paging wraps around: with 3 chapters, Prev from chapter 1 goes to 3 and Next from 3 goes to
	/// 1.
	/// </summary>
	public void OnClickPrev()
	{
		if (chapter_ == 1)
			chapter_ = chapterCount_;
		else
			chapter_--;

		UpdateList(stageType, chapter_);
	}

	public void OnClickNext()
	{
		if (chapter_ == chapterCount_)
			chapter_ = 1;
		else
			chapter_++;

		UpdateList(stageType, chapter_);
	}

	public void OnTutorialEliteStageOpen()
	{
	}

	public void OnTutorialWeekStageOpen()
	{
		if (weekStageLock != null)
			weekStageLock.UnLock();
	}

	public void OnTutorialStep1Select(TutorialComponent evt)
	{
		// Targets the first built stage item; nothing is set when the list is empty.
		List<UIListItem> list = scrollView.mList;

		if (list.Count > 0)
		{
			UIListItemButtonStage content = list[0].GetContent<UIListItemButtonStage>();

			evt.tooltipWidget = content.bg;
			evt.onClickTarget = content.gameObject;
			evt.arrowTarget = content.transform;
			evt.cutoutTarget = content.gameObject;
		}
	}

	/// <summary>
	/// Scans every built item and keeps the last one whose stage is opened, so the arrow lands on
	/// the furthest opened stage in list order. Items without data are skipped.
	/// </summary>
	public void OnClearTicketTutorialStepSelect(TutorialComponent evt)
	{
		List<UIListItem> list = scrollView.mList;
		UIListItemButtonStage stage = null;
		UIListItemButtonStage opendstage = null;
		for (int i = 0; i < list.Count; i++)
		{
		    stage = list[i].GetContent<UIListItemButtonStage>();
            //ClearTicket Tutorial Step 이전에 전단계 스테이지들은 이미 완료되었다고 가정함. 80102만 예외.
            if (stage.Data == null)
                continue;

		    if (Global.me.stagePlayInfo.IsStageOpened(stage.Data.stageId) == true)
		    {
		        opendstage = stage;
		    }
		}

		if (opendstage != null)
		{
            evt.onClickTarget = opendstage.gameObject;
            evt.arrowTarget = opendstage.transform;
            evt.cutoutTarget = opendstage.gameObject;
        }
    }

	/// <summary>
	/// Points the siege tutorial at the first item's first icon, which is also used as tooltip
	/// anchor and cutout.
	/// </summary>
	public void OnVillanSiegeTutorialStep1Select(TutorialComponent evt)
	{
		VillanSiegeScrollItem content = villanSiegeItemList[0];

		if (content != null)
		{
			UITexture iconCurrent = content.icons[0];
			if (iconCurrent != null)
			{
				evt.tooltipWidget = iconCurrent;
				evt.onClickTarget = content.gameObject;
				evt.arrowTarget = iconCurrent.transform;
				evt.cutoutTarget = iconCurrent.gameObject;
			}
		}
	}

	public void OnTutorialStepSpecialMissionSelect(TutorialComponent evt)
    {
		List<UIListItem> list = specialScrollView.mList;

		if (list.Count > 0)
		{
			SpecialMissionScrollItem content = list[0].GetContent<SpecialMissionScrollItem>();

			evt.onClickTarget = content.gameObject;
			evt.arrowTarget = content.transform;
			evt.cutoutTarget = content.gameObject;
		}
	}

	public void OnTutorialStepSpecialMissionGaugeSelect(TutorialComponent evt)
	{
		List<UIListItem> list = specialScrollView.mList;

		if (list.Count > 0)
		{
			SpecialMissionScrollItem content = list[0].GetContent<SpecialMissionScrollItem>();
			if (content != null)
			{
				evt.cutoutTarget = content.bg.gameObject;
				evt.arrowTarget = content.bg.transform;
				evt.onClickTarget = content.gameObject;
			}
		}
	}

	/// <summary>
	/// Rebuilds the special-mission chapter list for one act. The three hot-time widgets are hidden
	/// first, so the following UpdateTime_SpecialMission always finds a mismatch (one of its three
	/// flags is always true) and dispatches a state-changed event whenever attainment data exists.
	/// </summary>
	void UpdateSpecialListWithStageAct(int stageAct)
    {
		specialHotTime_Btn.SetActive(false);
		specialHotTime_Attainment.SetActive(false);
		specialHotTime_Ing.SetActive(false);

		specialMissionCurrentStageAct = stageAct;
		SelectSubTab(stageAct);

		List<int> chapterList = new List<int>();
		Global.db.GetStageChapterList(STAGE_TYPE.SpecialMission, specialMissionCurrentStageAct, ref chapterList);

        // Only the single-act layout changes the pivot: Left when the content must scroll, else
        // Center.
        if (isSingleSpecialMission)
        {
			if (specialScrollView.EnableScroll(chapterList.Count))
            {
				specialScrollView.contentPivot = UIWidget.Pivot.Left;
			}
            else
			{
				specialScrollView.contentPivot = UIWidget.Pivot.Center;
			}
		}

		specialScrollView.Init(chapterList.Count, (UIListItem item, int index) =>
		{
			SpecialMissionScrollItem content = item.GetContent<SpecialMissionScrollItem>();
			content.SetData(chapterList[index]);
		});

		UpdateTime_SpecialMission();
	}

	/// <summary>
	/// Collects raid ids in the table's value order and remembers the position of the current raid
	/// (0 if it is not found), so the cover flow opens centered on it.
	/// </summary>
	void UpdateRaidList()
	{
		List<int> raidIdList = new List<int>();
		int findIndex = 0;
		Dictionary<int, RaidData.Stage> table = Global.me.raidData.TableRaidStage;
		foreach (var raidData in table.Values)
		{
			if (Global.me.raidData.CurrentRaidId == raidData.raidId)
				findIndex = raidIdList.Count;

			raidIdList.Add(raidData.raidId);
		}
		
		if (raidIdList.Count > 0)
		{
			CoverFlow coverFlow = raidScrollView.GetComponent<CoverFlow>();
			raidScrollView.Init(raidIdList.Count, (UIListItem item, int index) =>
			{
				// Index is checked against the list before binding, since the callback may run for
				// any slot the view asks for.
				if (raidIdList.Valid(index))
				{
					CoverFlowItem coverFlowItem = item.GetContent<CoverFlowItem>();
					if (coverFlowItem != null)
						coverFlowItem.SetData(coverFlow, index);

					RaidBossCard content = item.GetContent<RaidBossCard>();
					if (content != null)
						content.SetData(raidIdList[index]);
				}
			});

			coverFlow.SetCenter(findIndex, false);
		}
	}

	/// <summary>
	/// Counts chapters for the current type and picks the chapter to open: the played stage's
	/// chapter if given, else the highest-numbered opened chapter, or for daily missions the
	/// chapter matching today's day of week.
	/// </summary>
	void UpdateDefaultList(StageData stageData)
    {
		int initChapter = 1;

		// stageData가 존재하면 해당 listItem 생성. 아니면 첫 오픈된 챕터
		if (stageData != null)
		{
			initChapter = stageData.chapter;
		}

		// Probes chapter numbers 1, 2, 3… until the table has none. For 3 chapters it stops at 4
		// with chapterCount_ = 4, and the decrement below gives 3.
		while (true)
		{
			StageChapterData data = Global.db.GetStageChapterData(stageType, chapterCount_);

			if (data == null)
				break;

			int chapter = data.chapter;

			if (stageData == null)
			{
				if (stageType == STAGE_TYPE.DailyMission)
				{
					if (chapter == Global.me.dayOfWeek)
						initChapter = data.chapter;
				}
				else if (Global.me.stagePlayInfo.IsChapterOpened(chapter, data.type))
				{
					initChapter = chapter;
				}
			}
			chapterCount_++;
		}

		// Daily missions outside an event and the unused bonus type are held to one chapter, which
		// hides paging.
		if (stageType == STAGE_TYPE.DailyMission && !Global.me.isDailyMissionEvent)
		{
			chapterCount_ = 1;
		}
		else if (stageType == STAGE_TYPE.NormalBonus_NotUsed)
		{
			//노말보너스 사용안함 
			chapterCount_ = 1;
		}
		else
			chapterCount_--;

		// 튜토리얼 처리
		bool isClearCheckTutorial = Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.CLEARTICKET);
		if (isClearCheckTutorial)
		{
			initChapter = 1;
		}


		// A step of -1 means no stage to focus; it is used when there is no played stage or during
		// the clear-ticket tutorial.
		int initStep = (stageData == null || isClearCheckTutorial) ? -1 : stageData.step;

		UpdateList(stageType, initChapter, initStep);
	}
    

    /// <summary>
    /// Returns the position of the stage's act in the special-mission act list, or 0 when the stage
    /// is null or its act is not listed.
    /// </summary>
    int GetStageActIndex(StageData stageData)
    {
		if (stageData == null)
			return 0;

		List<int> actList = new List<int>();
		Global.db.GetStageActList(STAGE_TYPE.SpecialMission, ref actList);

		for (int i = 0; i < actList.Count; i++)
		{
			if (stageData.stageAct == actList[i])
				return i;
		}

		return 0;
	}
    
	/// <summary>
	/// For three early tutorial steps it forces Normal chapter 1, step 1 and starts the tutorial
	/// step. isTutorial then stops SetStageTypeFromScene from redirecting the list.
	/// </summary>
	void OnTutorialStepStart()
	{
		isTutorial = false;

		if (Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.CLEAR_STAGE_2) 
			|| Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.START_STAGE_NORMAL)
			|| Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.STAGE_NORMAL_CLEAR))
		{
			UpdateList(STAGE_TYPE.Normal, 1, 1);

			Global.Tutorial.comMgr.StepStart();
			isTutorial = true;
		}
	}

	/// <summary>
	/// Turns off the tab effects of the special, daily and siege tabs, looked up through their
	/// toggle indices.
	/// </summary>
	void SetTabEffect()
	{
		enableTabEffect[GetIndexFromStageType(STAGE_TYPE.SpecialMission)].SetActive(false);
		enableTabEffect[GetIndexFromStageType(STAGE_TYPE.DailyMission)].SetActive(false);
		enableTabEffect[GetIndexFromStageType(STAGE_TYPE.VillainSiege)].SetActive(false);
	}

	/// <summary>
	/// Server reply to GetBossRaidInfo: if raid is closed it shows a popup and ChangeTab restores
	/// the toggles to the unchanged current type; otherwise it opens the raid list.
	/// </summary>
	void GetBossRaidInfoOk(string text)
	{
		if (!Global.me.raidData.IsEnableRaid)
		{
			Global.popup.ShowOk(Localization.Get("RAID_CLOSE"));
			ChangeTab();
		}
		else
		{
			UpdateList(STAGE_TYPE.Raid);
		}
	}

	void OnRaidChanged()
	{
		if (stageType == STAGE_TYPE.Raid)
			UpdateList(STAGE_TYPE.Raid);
	}

	/// <summary>
	/// On failure the error code is handled and the visible groups are re-applied for the unchanged
	/// stageType.
	/// </summary>
	void GetBossRaidInfoFail(string errorCode)
	{
		PacketErrorcode.RaidFail(errorCode);

		UpdateActive();
	}

	IEnumerator UpdateTimeRoutine()
	{
		WaitForSeconds w = new WaitForSeconds(1.0f);

		while (true)
		{
			yield return w;
			UpdateTimeSecond();
		}
	}

	/// <summary>
	/// Called once per second: only the raid and special-mission tabs have timers to tick, so other
	/// types do nothing.
	/// </summary>
	void UpdateTimeSecond()
	{
		switch (stageType)
		{
			case STAGE_TYPE.Raid:
				Global.me.raidData.UpdateTimer();
				break;
			case STAGE_TYPE.SpecialMission:
				UpdateTime_SpecialMission();
				break;
		}
	}

	void SetEnabledToggle(STAGE_TYPE _type, bool isEnabled)
	{
		UIToggle t = GetToggleFromStageType(_type);
		if (t != null)
			t.enabled = isEnabled;
	}

	/// <summary>
	/// Derives three exclusive states: hot time, attainment maxed, or still collecting (neither).
	/// It then shows either the hot-time countdown or the progress bar. Without attainment data all
	/// three widgets are hidden.
	/// </summary>
	void UpdateTime_SpecialMission()
	{
		AttainmentPoint attPoint = Global.me.specialMission.GetAttainment(specialMissionCurrentStageAct);
		if (attPoint != null)
        {
			bool isHotTime = attPoint.IsHotTime;
			bool isAttainmentMax = attPoint.IsAttainmentMax;
			bool isAttainment = !isHotTime && !isAttainmentMax;

			UpdateBtnActive_SpecialMission(isHotTime, isAttainmentMax, isAttainment);

			if (isHotTime)
            {
				specialHotTimeRemainLabel.text = string.Format(Localization.Get("SPECIALMISSION_03"), attPoint.HotTimeRemain);
			}
            else
			{
				AttainmentPoint.RefreshProgress(attPoint, specialProgress, specialProgressLabel);
			}
		}
		else
        {
			specialHotTime_Btn.SetActive(false);
			specialHotTime_Attainment.SetActive(false);
			specialHotTime_Ing.SetActive(false);
        }
	}

	/// <summary>
	/// The widgets are switched and the change event is dispatched only when at least one widget's
	/// active state differs from the wanted state, so an unchanged state each second sends nothing.
	/// </summary>
	void UpdateBtnActive_SpecialMission(bool isHotTime, bool isAttainmentMax, bool isAttainment)
    {
        if (specialHotTime_Ing.activeSelf != isHotTime 
			||specialHotTime_Btn.activeSelf != isAttainmentMax
			||specialHotTime_Attainment.activeSelf != isAttainment)
        {
			OnChangedSpecialMissionState();
			specialHotTime_Attainment.SetActive(isAttainment);
			specialHotTime_Btn.SetActive(isAttainmentMax);
			specialHotTime_Ing.SetActive(isHotTime);
		}
	}

	public void OnClickChaoticTokenShop()
	{
		Global.sceneMgr.MoveToChaoticTokenShop();
	}

	/// <summary>
	/// The alarm's parent is visible only on the siege tab, where the alarm shows whether the
	/// chaotic shop has a new token item.
	/// </summary>
	void UpdateChaoticTockenShopAlram()
	{
		chaoticTokenShopAlarm.SetActiveParent(stageType == STAGE_TYPE.VillainSiege);

		if(stageType == STAGE_TYPE.VillainSiege)
		{
			chaoticTokenShopAlarm.SetActive(Global.me.myShop.HasNewTokenItem(SHOP_CATEGORY.CHAOTIC));
		}
	}

	/// <summary>
	/// Marks the one sub tab whose act matches as selected and all others as not; with no match
	/// none is selected.
	/// </summary>
	void SelectSubTab(int stageAct)
    {
		for (int i = 0, mapSize = specialMissionSubTabs.Length; i < mapSize; i++)
		{
			SpecialMissionSubTab subTab = specialMissionSubTabs[i];
			subTab.Select(subTab.StageAct == stageAct);
		}
	}
}
