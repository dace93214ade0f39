/*
 * Runs the hero-management screen. The three current deck heroes appear either as deck slots with
 * 3D previews or as cards, chosen by the shared ConfigUI.HeroStretchListOpen flag, above a
 * reusable scroll list of owned heroes whose order and filter come from the sort button. Start
 * waits one frame, lays out the mode through SceneHeroManageMenuSwitch and calls ShowUI, and later
 * Show calls repeat that only once isStart is set. A drag sets Global.me.joinRequestHeroId to
 * light the deck join buttons until a team change or Hide clears it, and a changed team is sent on
 * disable. Tutorial hooks move a hero group to the list front and aim at its card.
 */
using System.Collections.Generic;

public class SceneHeroManage : SceneBase<SceneHeroManage>
{
	/// <summary>
	/// Show casts a non-null opt through int to this enum, so a caller passes 10 to open the team
	/// buff popup on arrival.
	/// </summary>
	public enum HERO_MANAGE_POPUP
	{
		TEAMBUFF = 10,
	}

	/// <summary>
	/// Indexed by deck slot 0 to 2 and used in the normal layout; cardHeroes serves the same slots
	/// in the stretched layout.
	/// </summary>
	public HeroManageDeckHero[] deckHeroes;
	public StageReadyDeckHero[] cardHeroes;
	public HeroManageSortButton heroListSortButton;
	public LobbyCharacterView preview;
	public UnityEngine.GameObject changeTeamAlarm;
	public UISprite arrowTopDown;
	public UnityEngine.GameObject arrowTopDownButton;
	public UIReuseScrollView heroListScrollView;
	public HeroManageTeamButtonGroup teamButtonGroup;
	public UnityEngine.GameObject heroListDescObj;
	public UnityEngine.GameObject heroDeckDragDropGroup;
	public UnityEngine.GameObject DragRotateModelGroup;

	/// <summary>
	/// True while the hero list is open. It starts true through InitWidgetPosition,
	/// OnClickShowHeroList flips it, and it drives the arrow sprite's Y scale of 1 or -1.
	/// </summary>
	private bool heroListVisible;
	/// <summary>
	/// When true, the back key re-enters sceneMgr.prevScene with SwitchScene instead of
	/// SwitchToPrevScene. Only ShowUI sets it, on a back return with a pending join request; ShowUI
	/// and a team change clear it.
	/// </summary>
	private bool backKeySwitchScene;
	/// <summary>
	/// Set after Start's deferred first layout, so Show lays out the screen itself only from then
	/// on.
	/// </summary>
	private bool isStart;
	/// <summary>
	/// Reset in OnEnable and set by OnEventTeamChanged; OnDisable sends the deck to the server only
	/// when it is set.
	/// </summary>
	private bool isChangedTeam;

	//-----------------------------------------
	// 캐쉬된 데이타들
	//-----------------------------------------

	private List<HeroManageHeroData> heroDataList = new List<HeroManageHeroData>();
	private SceneHeroManageMenuSwitch menuSwitch_;

	/// <summary>
	/// Looks up the sibling component on first access and caches it; it stays null if the object
	/// has none, which SwitchHeroMenu checks.
	/// </summary>
	private SceneHeroManageMenuSwitch menuSwitch
	{
		get
		{
			if (menuSwitch_ == null)
			{
				menuSwitch_ = gameObject.GetComponent<SceneHeroManageMenuSwitch>();
			}
			return menuSwitch_;
		}
	}

	/// <summary>
	/// Toggles the list with tweens. The list panel moves between y -226 and either 226 (stretched)
	/// or 0, and the info panel moves between -235 and 0. Example: opening in normal mode tweens
	/// the list from -226 up to 0 and the info panel from -235 to 0.
	/// </summary>
	public void OnClickShowHeroList()
	{
		heroListVisible = !heroListVisible;
		arrowTopDown.cachedTransform.SetLocalScaleY(heroListVisible ? 1f : -1f);

		UnityEngine.Vector3 s = UnityEngine.Vector3.zero;
		UnityEngine.Vector3 e = UnityEngine.Vector3.zero;

		s.y = ConfigUI.HeroStretchListOpen ? 226 : 0;
		e.y = -226;

		menuSwitch.TweenPosHeroList(heroListVisible, s, e);

		s.y = 0;
		e.y = -235;
		menuSwitch.TweenPosHeroInfo(heroListVisible, s, e);

		// Closing also hides the sort menu and the empty-list description.
		if (!heroListVisible)
		{
			heroListSortButton.gameObject.SetActive(false);
			SetHeroListDesc(false);
		}

		SetHeroDrag();
	}

	/// <summary>
	/// Flips the persistent stretched flag and lays out again with bSwitch true, so the head resets
	/// and the list tweens over 0.2s, then rebuilds the items for the new line count.
	/// </summary>
	public void OnClickStretchHeroList()
	{
		bool bOpen = !ConfigUI.HeroStretchListOpen;
		ConfigUI.HeroStretchListOpen = bOpen;
		SwitchHeroMenu(true);
		InitHeroListScrollView();
	}

	public void OnClickHeroFindScene()
	{
		Global.sceneMgr.SwitchScene(SCENE.HeroFind);
	}

	/// <summary>
	/// Exactly one of the two input groups is active. With the list hidden and the arrow toggle
	/// present (normal mode), drags rotate the preview models; otherwise deck drag-and-drop is
	/// enabled.
	/// </summary>
	private void SetHeroDrag()
	{
		bool bFindMenu = !heroListVisible && arrowTopDownButton.activeSelf;
		heroDeckDragDropGroup.SetActive(!bFindMenu);
		DragRotateModelGroup.SetActive(bFindMenu);
	}

	/// <summary>
	/// Applies the normal or stretched layout from ConfigUI.HeroStretchListOpen. With bSwitch true
	/// the scroll head returns to 0 and the final list move animates over 0.2 seconds instead of
	/// jumping.
	/// </summary>
	void SwitchHeroMenu(bool bSwitch = false)
	{
		// 기존 소스 호환 하기 위하여 
		if (menuSwitch == null)
		{
			return;
		}

		// 튜토리얼 할때는 영웅리스트, 필터링 설정 무조건 재설정
		if (Global.Tutorial.IsPlaying())
		{
			ConfigUI.HeroStretchListOpen = false;
			ConfigUI.HeroListFilter = HERO_FILTER.ALL;
		}

		bool bStretchingHeroList = ConfigUI.HeroStretchListOpen;

		menuSwitch.SwitchHeroMenu();

		heroListSortButton.Hide();
		// The collapse arrow exists only in normal mode.
		arrowTopDownButton.SetActive(!bStretchingHeroList);
		SetHeroDrag();

		// Stretched mode shows two rows of heroes, normal mode one.
		heroListScrollView.LineCount = bStretchingHeroList ? 2 : 1;

		UIPanel Panel = heroListScrollView.panel;
		if (Panel != null)
		{
			// 펼쳐진 화면에만 -80을 줘서 위로 80 올리자
			Panel.leftAnchor.absolute = bStretchingHeroList ? -80 : 0;

			// 위치 잡고 clipregion을 계산
			Panel.UpdateAnchors();
			// The clip becomes height 452 centered at y 0 when stretched, else height 226 centered
			// at y 113.
			Panel.baseClipRegion = menuSwitch.GetPanelClipRegion(bStretchingHeroList, Panel.baseClipRegion);
		}

		// Team Buff variation
		menuSwitch.SetTeamBuff(teamButtonGroup);

		// Redraws the deck into the layout that was just activated.
		DisplayDeckHero();

		// 이동되는 Tween에서는 위치도 초기화 해줘야 한다.
		if (bSwitch)
		{
			heroListScrollView.HeadIndex = 0;
		}

		// Opened, Hero List Menu Position
		UnityEngine.Vector3 p1 = UnityEngine.Vector3.zero;
		UnityEngine.Vector3 p2 = UnityEngine.Vector3.zero;

		// Stretched mode ends with the list panel at y 226 (tweened up from 0), while normal mode
		// ends at 0. A duration of 0 when bSwitch is false places it at once.
		p1.y = bStretchingHeroList ? 226 : 0;
		p2.y = 0;

		menuSwitch.TweenPosHeroList(bStretchingHeroList, p1, p2, bSwitch ? 0.2f : 0f);
	}

	public void OnClickBook()
	{
		Global.sceneMgr.SwitchScene(SCENE.HeroBook);
	}

	public void OnClickCostume()
	{
		Global.sceneMgr.SwitchScene(SCENE.HeroCostume);
	}

	public void OnClickInventory()
	{
		Global.sceneMgr.SwitchScene(SCENE.Inventory);
	}

	public void OnClickShowHeroListMenu()
	{
		heroListSortButton.Toggle();
	}

	private void ResizeHeroList()
	{
		heroListScrollView.Resize();
	}

	public void OnClickGrowingGuide()
	{
		Global.sceneMgr.SwitchScene(SCENE.GrowingGuideMenu);
	}

	public void OnClickSynastry()
	{
		Global.synastry.Show();
	}

	/// <summary>
	/// Resets widget state first so the list is open when this scene shows again, then hands the id
	/// to the info scene through LobbyPreviewManager.PreviewHeroId.
	/// </summary>
	public void OnClickHeroCard(int heroId)
	{
		InitWidgetPosition();

		LobbyPreviewManager.PreviewHeroId = heroId;
		Global.sceneMgr.SwitchScene(SCENE.heroinfo_intergration);
	}

	public void OnClickTeamSetBuff()
	{
		Global.me.guideQuest.CheckGuideQuestComplete(gameObject, MISSION_ACHIEVE_TYPE.MOVE_SCENE, 10);
		Global.GetPrefab<TeamSetBuffPopup>().Show(TeamSetBuffPopup.TAB.NONE);
	}

	/// <summary>
	/// TEAM_CHANGED handler. It redraws the deck with the joined hero's slot animating, clears the
	/// request, restores normal back-key behaviour, shows the alarm and marks the team for upload
	/// on disable.
	/// </summary>
	public void OnEventTeamChanged(CustomEvent evt)
	{
		if (Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.HERO_REPLACE))
		{
			Global.Tutorial.UI.Next();
		}

		// Must run before joinRequestHeroId is zeroed, since that id picks the slot that plays the
		// success animation.
		DisplayDeckHero(Global.me.joinRequestHeroId);
		teamButtonGroup.ShowTeamAbility();

		// 변경이 확인되었으니 초기화 해준다
		Global.me.joinRequestHeroId = 0;

		backKeySwitchScene = false;

		// 팀이 변경됨을 알리는 팝업 띄우자

		ShowTeamChangeAlarm();

		isChangedTeam = true;
	}

	private void InitWidgetPosition()
	{
		heroListVisible = true;
		heroListSortButton.gameObject.SetActive(false);
	}

	void Awake()
	{
		// Listeners are bound by method-name string, so these strings must match the handler names
		// below.
		Global.Event.addEventListener(CUSTOM_EVENT.TEAM_CHANGED, gameObject, "OnEventTeamChanged");
		Global.Event.addEventListener(CUSTOM_EVENT.HEROALARAM_CHANGED, gameObject, "OnHeroAlarmChanged");
		heroListDescObj.SetActive(false);
		changeTeamAlarm.SetActive(false);

		InitWidgetPosition();

		AddScene(SCENE.HeroManage);

		// Sorting reorders the cached list in place, while filtering rebuilds it.
		heroListSortButton.Init(OnSortChanged, OnFilterChanged);
	}

	private void OnSortChanged()
	{
		// Reorders the existing data and refreshes only the created items, rewinding to the first.
		heroListSortButton.Sort(ref heroDataList);

		heroListScrollView.HeadIndex = 0;
		heroListScrollView.Refresh();
	}

	private void OnFilterChanged()
	{
		// Head is zeroed before the rebuild because InitHeroListScrollView reads HeadIndex to
		// restore position; with 0 it does not scroll.
		heroListScrollView.HeadIndex = 0;

		GenerateHeroList();
	}

	/// <summary>
	/// Hides all lobby previews, then fills slots 0 to 2 from the current deck. Stretched mode sets
	/// only the cards. Normal mode sets the slot and its 3D model, unloading the model for an empty
	/// slot, and the slot whose hero id equals targetHeroId plays the success animation.
	/// </summary>
	private void DisplayDeckHero(int targetHeroId = 0)
	{
		Global.lobbyPreviewMgr.DisableHeroAll();

		for (int i = 0; i < 3; ++i)
		{
			MyHeroInfo heroInfo = Global.me.GetCurrentDeckHero(i);

			if (ConfigUI.HeroStretchListOpen)
			{
				cardHeroes[i].SetData(gameObject, heroInfo, i);
			}
			else
			{
				deckHeroes[i].SetData(gameObject, heroInfo, i);

				if (heroInfo == null)
				{
					preview.UnloadDeckHero(i);
				}
				else
				{
					preview.ResetRotate(i);
					preview.LoadDeckHero(i, heroInfo.HeroId);

					if (heroInfo.HeroId == targetHeroId ||
					   heroInfo.HeroId == targetHeroId)
					{
						preview.PlaySuccAnimation(i);
					}
				}
			}
		}
	}

	/// <summary>
	/// Mirrors the normal-mode branch of DisplayDeckHero, but a deck hero sharing dummyInfo's group
	/// is shown as the dummy instead. Empty slots are skipped rather than unloaded.
	/// </summary>
	private void CheckTutorialDisplayDummyHero(MyHeroInfo dummyInfo)
	{
		Global.lobbyPreviewMgr.DisableHeroAll();

		for (int i = 0; i < 3; ++i)
		{
			MyHeroInfo heroInfo = Global.me.GetCurrentDeckHero(i);

			if (heroInfo == null)
			{
				continue;
			}

			if (heroInfo.HeroGroupId == dummyInfo.HeroGroupId)
			{
				heroInfo = dummyInfo;
			}

			deckHeroes[i].SetData(gameObject, heroInfo, i);

			if (heroInfo == null)
			{
				preview.UnloadDeckHero(i);
			}
			else
			{
				preview.ResetRotate(i);
				preview.LoadDeckHero(i, heroInfo.HeroId);
			}
		}
	}

	private void OnHeroAlarmChanged(CustomEvent e)
	{
		// Covers only the items the reuse scroll view has created; entries without a
		// HeroManageHeroListItem are skipped.
		int heroCnt = heroListScrollView.mList.Count;
		for (int i = 0; i < heroCnt; i++)
		{
			UIListItem items = heroListScrollView.mList[i];
			if (items == null)
			{
				continue;
			}

			HeroManageHeroListItem item = items.GetContent<HeroManageHeroListItem>();
			if (item == null)
			{
				continue;
			}

			item.UpdateAlarm();
		}
	}

	/// <summary>
	/// Clears the scroll view's init flag, refills heroDataList through the sort button's current
	/// filter and order, then rebuilds the items.
	/// </summary>
	private void GenerateHeroList()
	{
		if (heroListScrollView == null)
		{
			return;
		}

		heroListScrollView.init = false;
		InitHeroDataList();
		InitHeroListScrollView();
	}

	private void InitHeroDataList()
	{
		heroListSortButton.UpdateList(ref heroDataList);
	}

	/// <summary>
	/// Saves the x position and head index before RemoveAll, rebuilds with one item per data entry,
	/// then scrolls back to the saved head unless it was 0 or a tutorial is running. Example: a
	/// list viewed from head 12 returns to item 12 at the saved x.
	/// </summary>
	private void InitHeroListScrollView()
	{
		float scrollPos = heroListScrollView != null ? heroListScrollView.LocalPosition.x : 0;
		int head = heroListScrollView != null ? heroListScrollView.HeadIndex : 0;

		heroListScrollView.RemoveAll();
		heroListScrollView.Init(heroDataList.Count, delegate (UIListItem item, int index)
		{
			item.Target.transform.localScale = UnityEngine.Vector3.one;

			HeroManageHeroListItem content = item.GetContent<HeroManageHeroListItem>();

			// The binder reads heroDataList when the scroll view calls it, not at Init, so the
			// index is checked against the current count.
			if (content != null && index < heroDataList.Count)
			{
				// 정상적인 HeroData가 있을 때
				if (heroDataList[index].heroData != null)
				{
					content.SetData(gameObject, heroDataList[index].heroData);

				}
				else
				{
					content.SetData(gameObject, heroDataList[index].heroInfo, false);
				}
			}
		});

		// The empty-list description shows only when no hero passed the filter.
		SetHeroListDesc(heroDataList.Count == 0);

		if (head > 0 &&
		    Global.Tutorial.IsPlaying() == false)
		{
			heroListScrollView.MoveByIndex(head, scrollPos);
		}
	}

	/// <summary>
	/// Enables a slot's join button when a hero is being dragged and that slot does not already
	/// hold it. If the dragged hero is the leader, slot 0 and empty slots get no button, and during
	/// TEAM_SETTING only slot 2 is enabled. Example: dragging hero 5 onto deck [5, 8, empty]
	/// enables only slot 1.
	/// </summary>
	private void EnableTeamJoinButton()
	{
		MyHeroInfo leader = Global.me.GetCurrentDeckHero(0);

		bool isJoin = false;
		if (leader != null &&
		   leader.HeroId == Global.me.joinRequestHeroId)
		{
			isJoin = true;
		}

		int heroCnt = deckHeroes.Length;
		for (int i = 0; i < heroCnt; ++i)
		{
			if (isJoin)
			{
				if (i == 0 || Global.me.GetCurrentDeckHero(i) == null)
				{
					if (ConfigUI.HeroStretchListOpen)
						cardHeroes[i].EnableJoinButton(false);
					else
						deckHeroes[i].EnableJoinButton(false);
					continue;
				}
			}

			bool bEnableJoinButton = (Global.me.joinRequestHeroId != 0 &&
				(Global.me.GetDeckHeroId(Global.me.currentDeckNo, i) != Global.me.joinRequestHeroId));

			if (Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.TEAM_SETTING))
			{
				bEnableJoinButton = (i == 2);
			}

			if (ConfigUI.HeroStretchListOpen)
				cardHeroes[i].EnableJoinButton(bEnableJoinButton);
			else
				deckHeroes[i].EnableJoinButton(bEnableJoinButton);
		}

	}

	System.Collections.IEnumerator Start()
	{
		// Waits until the end of the first frame before the first layout, and ShowUI(false) treats
		// this first appearance as a non-back arrival.
		Global.Event.addEventListener(CUSTOM_EVENT.DRAG_TRY, gameObject, "OnDragTry");
		Global.Event.addEventListener(CUSTOM_EVENT.DRAG_START, gameObject, "OnDragStart");

		yield return new UnityEngine.WaitForEndOfFrame();

		SwitchHeroMenu();
		isStart = true;

		ShowUI(false);
	}

	void OnEnable()
	{
		isChangedTeam = false;
	}

	void OnDisable()
	{
		// Skipped while the application quits; otherwise a team changed since enable is sent for
		// the current deck number.
		if (Global.isQuit)
		{
			return;
		}

		if (isChangedTeam)
		{
			Global.packetTransfer.ChangeDeck(gameObject, Global.me.currentDeckNo);
		}
	}

	void OnDragTry(CustomEvent e)
	{

	}

	void OnDragStart(CustomEvent e)
	{
		// Expects a boxed int under "HeroId" in the event arguments.
		Global.me.joinRequestHeroId = (int)e.arguments["HeroId"];
		EnableTeamJoinButton();
	}

	public override void Show(bool isBack, object opt)
	{
		base.Show(isBack, opt);

		// Before Start finishes, only the base show and the popup run, since Start's deferred
		// ShowUI lays out the screen.
		if (isStart)
		{
			SwitchHeroMenu();
			ShowUI(isBack);
		}

		if (opt != null)
		{
			// A non-null opt must be a boxed int matching a HERO_MANAGE_POPUP value.
			HERO_MANAGE_POPUP option = (HERO_MANAGE_POPUP)(int)opt;
			OpenOptionPopup(option);
		}
	}

	/// <summary>
	/// Rebuilds the list and deck, resets the back-key mode and arrow, and re-enables join buttons
	/// if a drag request survived; a back return with such a request makes back re-enter prevScene.
	/// It then continues a running tutorial step or offers this scene's tutorial.
	/// </summary>
	private void ShowUI(bool isBack)
	{
		GenerateHeroList();
		DisplayDeckHero();
		teamButtonGroup.SetData(false);

		backKeySwitchScene = false;

		arrowTopDown.cachedTransform.SetLocalScaleY(heroListVisible ? 1f : -1f);
		SetHeroDrag();

		if (Global.me.joinRequestHeroId > 0)
		{
			EnableTeamJoinButton();

			if (isBack)
			{
				backKeySwitchScene = true;
			}
		}

		if (Global.Tutorial.IsPlaying())
		{
			Global.Tutorial.comMgr.StepStart();
		}
		else
		{
			Global.Tutorial.Show(SCENE.HeroManage, null);
		}
	}

	public override void Hide(bool isBack)
	{
		// Drops any pending join request and the alarm before hiding; toggles are reset only when
		// leaving by back.
		Global.me.joinRequestHeroId = 0;
		changeTeamAlarm.SetActive(false);

		if (isBack)
			CommonUtil.ResetToggles(gameObject);

		InitWidgetPosition();

		base.Hide(isBack);
	}

	public void ShowTeamChangeAlarm()
	{
		UILabel[] labels = changeTeamAlarm.GetComponentsInChildren<UILabel>(true);
		if (labels != null)
		{
			// Fills the first label with the localized SYS_14 format and the current deck number.
			labels[0].text = string.Format(Localization.Get("SYS_14"), Global.me.currentDeckNo);
		}

		// Deactivating first makes the alarm go through enable again even when it is already
		// visible.
		changeTeamAlarm.SetActive(false);
		changeTeamAlarm.SetActive(true);
		Global.audioMgr.PlaySFX("ui_change");
	}

	//=======================================================================================
	// Tutorial Function
	//=======================================================================================
	void SelectTutorial(TutorialComponent evt, int groupId, bool isTooltip = false)
	{
		// Finds the first created item whose card belongs to groupId and aims the cutout, click,
		// arrow (no delay) and optionally the tooltip at it; evt stays unchanged if none matches.
		// Only created items are searched, so callers first move the group to the front.
		List<UIListItem> items = heroListScrollView.mList;
		for (int i = 0; i < items.Count; ++i)
		{
			HeroManageHeroListItem item = items[i].GetContent<HeroManageHeroListItem>();
			if (item.heroCard.HeroGroupId == groupId)
			{
				evt.cutoutTarget = item.heroCard.gameObject;
				evt.onClickTarget = item.gameObject;
				evt.arrowTarget = item.transform;
				evt.arrowDelay = 0f;

				if (isTooltip)
				{
					evt.tooltipWidget = item.heroCard.GetComponent<UIWidget>();
				}
				return;
			}
		}
	}

	void MoveFrontHeroCard(int groupId)
	{
		// Forces the ALL filter, rebuilding the list if another filter was set, so the group is
		// present.
		if (ConfigUI.HeroListFilter != HERO_FILTER.ALL)
		{
			ConfigUI.HeroListFilter = HERO_FILTER.ALL;
			GenerateHeroList();
		}

		// HeroGroup 영웅을 맨 앞으로 이동시킨다
		HeroManageHeroData data = heroDataList.Find(
			delegate (HeroManageHeroData d) { return d.heroGroupId == groupId; });

		// Moves the group's first entry to index 0; if the group is absent, only the resize,
		// refresh and position reset happen.
		if (data != null)
		{
			heroDataList.Remove(data);
			heroDataList.Insert(0, data);
		}

		ResizeHeroList();
		heroListScrollView.Refresh();
		heroListScrollView.ResetPosition(true);
	}

	public void OnTutorialHeroGiveDesc(TutorialComponent evt)
	{
		int groupId = Global.heroList.GetTutorialOwnAble();

		MoveFrontHeroCard(groupId);

		List<UIListItem> items = heroListScrollView.mList;
		for (int i = 0; i < items.Count; ++i)
		{
			HeroManageHeroListItem item = items[i].GetContent<HeroManageHeroListItem>();
			if (item.heroCard.HeroGroupId == groupId)
			{
				// Targets the card's map slider background rather than the whole card.
				evt.cutoutTarget = item.heroCard.heroMapSliderBack.gameObject;
				evt.tooltipWidget = item.heroCard.heroMapSliderBack.GetComponent<UIWidget>();
				break;
			}
		}
	}

	public void OnTutorialHeroGiveSelect(TutorialComponent evt)
	{
		int groupId = Global.heroList.GetTutorialOwnAble();

		MoveFrontHeroCard(groupId);

		SelectTutorial(evt, groupId, true);
	}

	public void OnTutorialEvolution(TutorialComponent evt)
	{
		// Adds the tutorial evolution hero as a dummy with awaken 0 and level 1, then reloads the
		// data so MoveFrontHeroCard can find it.
		Global.me.AddDummyHero(Global.constant.TutorialEvolutionHeroID, 0, 1);

		HeroData data = Global.db.GetHeroData(Global.constant.TutorialEvolutionHeroID);
		if (data != null)
		{
			InitHeroDataList();

			MoveFrontHeroCard(data.HeroGroupId);

			SelectTutorial(evt, data.HeroGroupId);
		}
	}

	public void OnTutorialEvolutionGrade2(TutorialComponent evt)
	{
		int groupId = Global.heroList.GetTutorialEvolution();

		MoveFrontHeroCard(groupId);

		SelectTutorial(evt, groupId);
	}

	public void OnTutorialIso8(TutorialComponent evt)
	{
		MyHeroInfo leader = Global.me.GetCurrentDeckHero(0);
		// Uses the current leader's group as the target.
		int groupId = leader.Data.groupId;

		MoveFrontHeroCard(groupId);

		SelectTutorial(evt, groupId);
	}

	public void OnTutorialAddDummyCharacter(TutorialComponent evt)
	{
		SetTutorialDummyHero(Global.constant.TutorialEvolutionHeroID, 0, 1, evt);
	}

	//팀구성 가이드 중 영웅리스트에서 조각이 보유된 영웅의 DragDrop 컴포넌트를 반환한다
	public void OnTutorialTeamJoin(TutorialComponent evt)
	{
		// Picks the first created item with a real hero id (not -1) that the player owns and that
		// is not in the current deck; evt.dragDrop stays unset if none qualifies.
		List<UIListItem> items = heroListScrollView.mList;
		for (int i = 0; i < items.Count; ++i)
		{
			HeroManageHeroListItem item = items[i].GetContent<HeroManageHeroListItem>();
			if (item.heroCard.HeroId != -1 &&
			   !Global.me.IsCurrentDeckHero(item.heroCard.HeroId)
				&& Global.me.GetHero(item.heroCard.HeroId) != null)
			{
				evt.dragDrop = item.gameObject;
				return;
			}
		}
	}

	public void OnTutorialAwaken(TutorialComponent evt)
	{
		int groupId = Global.heroList.GetTutorialHeroAwaken();

		MoveFrontHeroCard(groupId);
		SelectTutorial(evt, groupId);
	}

	public void OnTutorialHeroReplace(TutorialComponent evt)
	{
		// Re-lays out and rebuilds the list, then aims at the item for whatever group is first in
		// heroDataList.
		SwitchHeroMenu();
		InitHeroListScrollView();

		if (heroDataList != null && heroDataList.Count > 0)
		{
			List<UIListItem> items = heroListScrollView.mList;
			for (int i = 0; i < items.Count; ++i)
			{
				HeroManageHeroListItem item = items[i].GetContent<HeroManageHeroListItem>();
				if (item.heroCard.HeroGroupId == heroDataList[0].heroGroupId)
				{
					evt.arrowMoveTarget = item.transform;
					evt.cutoutTarget = item.heroCard.gameObject;
					evt.tooltipWidget = item.heroCard.GetComponent<UIWidget>();
					break;
				}
			}

		}
	}

	public void OnTutorialHeroReplace2(TutorialComponent evt)
	{
		// This step and OnTutorialHeroRemove both aim at deck slot 1 and its empty-card widget.
		evt.arrowMoveTarget = deckHeroes[1].transform;
		evt.cutoutTarget = deckHeroes[1].gameObject;
		evt.tooltipWidget = deckHeroes[1].emptyCard.GetComponent<UIWidget>();
	}

	public void OnTutorialHeroRemove(TutorialComponent evt)
	{
		evt.arrowMoveTarget = deckHeroes[1].transform;
		evt.cutoutTarget = deckHeroes[1].gameObject;
		evt.tooltipWidget = deckHeroes[1].emptyCard.GetComponent<UIWidget>();
	}

	public void OnTutoHeroReplaceEnd(TutorialComponent evt)
	{
		// Once the nickname step is clear, sets Skip and calls Next(false); otherwise it advances
		// with Next().
		if (Global.Tutorial.IsClear(TUTORIAL_MAINSTEP.MAKE_NICK_NAME))
		{
			Global.Tutorial.UI.Skip = true;
			Global.Tutorial.UI.Next(false);
		}
		else
		{
			Global.Tutorial.UI.Next();
		}
	}

	private void SetTutorialDummyHero(int heroId, int awaken, int level, TutorialComponent com)
	{
		// Adds a dummy hero. When one is returned, this reloads the data, shows the dummy in place
		// of the deck hero of the same group, brings its group to the front and targets it.
		MyHeroInfo heroInfo = Global.me.AddDummyHero(heroId, awaken, level);
		if (heroInfo != null)
		{
			InitHeroDataList();

			CheckTutorialDisplayDummyHero(heroInfo);

			MoveFrontHeroCard(heroInfo.HeroGroupId);

			SelectTutorial(com, heroInfo.HeroGroupId);
		}
	}

	// 팀버프 팝업 Close 될때 팀버프 버튼 아래에서 튜토리얼 재개된다
	public void TutorialTeamBuff(TutorialComponent evt)
	{
		Global.GetPrefab<TeamSetBuffPopup>().OnClickClose();
	}

	// back key input management
	public override void Update()
	{
		if (CommonUtil.IsBackKeyPressed(gameObject, false))
		{
			// A back return with a pending join request re-enters prevScene with SwitchScene;
			// otherwise back pops with SwitchToPrevScene.
			if (backKeySwitchScene == true)
			{
				Global.sceneMgr.SwitchScene(Global.sceneMgr.prevScene);
			}
			else
			{
				Global.sceneMgr.SwitchToPrevScene();
			}
		}
	}

	private void SetHeroListDesc(bool bVisible)
	{
		if (bVisible)
		{
			// The shown description sits at y 200 in stretched mode and at y 100 in normal mode.
			float fMovePosY = ConfigUI.HeroStretchListOpen ? 200.0f : 100.0f;
			heroListDescObj.transform.SetLocalPosition(0f, fMovePosY);
		}
		heroListDescObj.SetActive(bVisible);
	}

	void OpenOptionPopup(HERO_MANAGE_POPUP option)
	{
		// Only TEAMBUFF is handled; other values do nothing.
		switch (option)
		{
			case HERO_MANAGE_POPUP.TEAMBUFF:
				OnClickTeamSetBuff();
				break;
		}
	}
}
