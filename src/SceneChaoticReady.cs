/*
 * Drives the ready screen for a VillainSiege chapter. It shows the chapter's rewards, recommended
 * heroes, the player's hero list and the boss, and lets the player fill a three-slot deck and
 * start the stage. The chapter field is the shared state: stageIndex, step, bossId and
 * nextstageIndex are recomputed from it on each read, and UpdateStageInfo redraws the screen after
 * it changes. Deck edits go through OnChangeHero, which dispatches TEAM_CHANGED so that
 * OnEventTeamChanged refreshes the lists. Starting runs OnClickStart, then the checks in
 * GetStartErrorCode, then GotoStart, and after a one-second delay StartGameRoutine sends the siege
 * start request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SceneChaoticReady : SceneBase<SceneChaoticReady>
{
	public UILabel title;

	public UIButton startButton;

	public ItemIcon[] itemIcons;

	public UIReuseScrollView heroListScrollView;

	public UIReuseScrollView recomListScrollView;

	public LobbyCharacterView preview;

	public ChaoticReadyHeroCard[] selectHeroes;

	public Transform eventPoint;

	public UILabel chaoticResetTime;

	public UIButton nextButton;

	public UIButton preButton;

	/// <summary>
	/// Half-width of the random horizontal offset that UpdateStageInfo gives eventPoint;
	/// eventRandomRangeY below is the matching half-height.
	/// </summary>
	public float eventRandomRangeX = 140f;

	public float eventRandomRangeY = 60f;

	public UITexture bossTexture;

	public UILabel bossHpLabel;

	public UISlider bossHpSlider;

	public UISprite bossSynastry;

	public UILabel bossName;

	public UILabel bossLevel;

	public UILabel bossType;

	public Camera uiFrontCamera;

	public GameObject targetPrefab;

	public UISprite targetLine;

	/// <summary>
	/// Distance, in the line's local units, by which SetHeadTargetLine stops the line short of the
	/// head target.
	/// </summary>
	public float targetRadius = 92.7f;

	public float targetScale = 1.5f;

	public GameObject tokenShopAlarm;

	public UILabel resetHeroTicketCount;

	/// <summary>
	/// Sorted copy of Global.me.myHeroes that backs heroListScrollView; the row indices passed to
	/// the list callback point into this list.
	/// </summary>
	private List<MyHeroInfo> myHeroes = new List<MyHeroInfo>();

	/// <summary>
	/// Current chapter. Show sets it from the stage in LevelPlayData, and next/previous navigation
	/// clamps it through Chapter().
	/// </summary>
	private int chapter = 1;

	/// <summary>
	/// Marker created once by SetHeadTarget and reused across boss changes; SetHeadTargetLine does
	/// nothing while it is null.
	/// </summary>
	private GameObject headTarget;

	private Transform lineTrans;

	private int openChapter
	{
		get { return Chapter(Global.me.stagePlayInfo.VillainSiegeOpenChapter); }
	}

	private int stageIndex
	{
		// Recomputed on every read from chapter and today's step, so it always follows the current
		// chapter without caching.
		get { return Global.db.GetStageData(chapter, STAGE_TYPE.VillainSiege, step).stageId; }
	}

	private int step
	{
		get { return Global.db.GetChaoticStep(Global.me.day, chapter); }
	}

	/// <summary>
	/// Looks up the stage of the clamped next chapter at that chapter's own step for today. Returns
	/// -1 when no stage data exists, and UpdateStageInfo passes that value to IsStageOpened.
	/// </summary>
	private int nextstageIndex
	{
		get
		{
			int next_chapter = Chapter(chapter + 1);
			int next_step = Global.db.GetChaoticStep(Global.me.day, next_chapter);
			StageData stageData = Global.db.GetStageData(next_chapter, STAGE_TYPE.VillainSiege, next_step);

			if (stageData == null)
				return -1;

			return stageData.stageId;
		}
	}

	/// <summary>
	/// Returns the value of the first BOSS entry in the stage's info list, or 0 when the list is
	/// null or holds no boss entry.
	/// </summary>
	private int bossId
	{
		get
		{
			List<StageInfoData> infoList = Global.db.GetStageInfoData(stageIndex);
			if (infoList == null)
				return 0;

			for (int i = 0; i < infoList.Count; ++i)
			{
				if (infoList[i].infoType == STAGE_INFO.BOSS)
					return infoList[i].infoValue;
			}

			return 0;
		}
	}

    private void Awake()
    {
        AddScene(SCENE.ChaoticReady);
    }

    private void Start()
    {
        // Each listener calls a method by name on this object; DAY_CHANGED and RENEW_DATA_UPDATED
        // both lead to UpdateStageInfo.
        Global.Event.addEventListener(CUSTOM_EVENT.TEAM_CHANGED, this.gameObject, "OnEventTeamChanged");
        Global.Event.addEventListener(CUSTOM_EVENT.DAY_CHANGED, this.gameObject, "OnDayChanged");
        Global.Event.addEventListener(CUSTOM_EVENT.RENEW_DATA_UPDATED, this.gameObject, "OnDayChanged");
    }

	/// <summary>
	/// Redraws the screen for the current chapter. It is called on Show, on chapter navigation,
	/// after a hero reset and on day changes.
	/// </summary>
	private void UpdateStageInfo()
	{
		UpdateItemList();
		UpdateMobList();
		UpdateHeroList();

		// 보스 몬스터 정보
		UpdateBoss(bossId);
		
		UpdateStartButton();
		
		// UI
		StageData stageData = Global.db.GetStageData(stageIndex);
		if (stageData != null)
		{
			title.text = stageData.Name;
		}

		// 보스 위치
		eventPoint.SetLocalPosition(UnityEngine.Random.Range(-eventRandomRangeX, eventRandomRangeX), UnityEngine.Random.Range(-eventRandomRangeY, eventRandomRangeY));

		// 다음 챕터
		nextButton.gameObject.SetActive(Chapter(chapter + 1) != chapter);
		// Chapter() returns its input unchanged only inside the range, so the previous button
		// hides at chapter 1 and the next button hides at ChaoticChapterMax. For example, at
		// chapter 1, Chapter(0) is 1, which equals chapter.
		preButton.gameObject.SetActive(Chapter(chapter - 1) != chapter);

		// 다음 스테이지가 안열려 있으면 다음버튼 숨김
		if (nextButton.gameObject.activeSelf == true )
		{
			// Even inside the range, the next button stays hidden unless the next chapter's stage
			// is opened.
			nextButton.gameObject.SetActive(Global.me.stagePlayInfo.IsStageOpened(nextstageIndex));
		}

		resetHeroTicketCount.text = Global.me.inventory.GetItemCount(ITEM_TYPE.ConsumableVillainSiegeHeroResetTicket).ToString();
	}

    public override void Show(bool isBack, object opt)
    {
        base.Show(isBack, opt);
		
		// Takes the chapter from the stage named in LevelPlayData when that stage exists;
		// otherwise the previous chapter value stays.
		StageData stageData = Global.db.GetStageData(LevelPlayData.StageIndex);
		if (stageData != null)
		{
			chapter = stageData.chapter;
		}

		// Puts the deck in the CHAOTIC state while this screen is shown; Hide sets it back to
		// DEFAULT.
		Global.me.SetDeckState(Deck.STATE.CHAOTIC);

		UpdateStageInfo();

		// Called directly with null on entry, as if the team had changed, so the deck views
		// refresh and joinRequestHeroId is cleared.
		OnEventTeamChanged(null);

		// Starts the once-per-second reset countdown loop, which Hide cancels.
		UpdateChaoticUsed();
    }

	private void OnEnable()
	{
		bool hasNewTokenItem = Global.me.myShop.HasNewTokenItem(SHOP_CATEGORY.CHAOTIC);
		if (tokenShopAlarm.activeSelf != hasNewTokenItem)
			tokenShopAlarm.SetActive(hasNewTokenItem);
	}

	private int Chapter(int chapter)
	{
		// Clamps any chapter to 1..ChaoticChapterMax. For example, with a maximum of 5, Chapter(6)
		// is 5 and Chapter(0) is 1.
		return Mathf.Clamp(chapter, 1, Global.constant.ChaoticChapterMax);
	}

    private void LateUpdate()
    {
        // Runs in LateUpdate so the line follows the boss head's position for the current frame.
        SetHeadTargetLine();
    }

	public enum StartErrorCode
	{ 
		None = 0,
		
		EmptyHero,
		UsedHero,
		UnableChapter,
		OverPlayCount
	}

    public void OnEventTeamChanged(CustomEvent evt)
    {
		Global.me.joinRequestHeroId = 0;

        heroListScrollView.Refresh();
        UpdateSelectHero();
        UpdateStartButton();

		Global.audioMgr.PlaySFX("ui_change");
    }

    public override void Hide(bool isBack)
    {
		// Stops the repeating UpdateChaoticUsed Invoke before the scene is hidden.
		CancelInvoke("UpdateChaoticUsed");

        base.Hide(isBack);

        LevelPlayData.ResetStageIndex();

		Global.me.SetDeckState(Deck.STATE.DEFAULT);
    }

	public void OnClickStart()
	{
		// Each error code shows its own message and stops the start. Only None goes on to the
		// inventory capacity check and the stone check.
		StartErrorCode errCode = GetStartErrorCode();
		switch (errCode)
		{
			case StartErrorCode.EmptyHero:
				Global.popup.ShowOk(Localization.Get("CHAOTIC_EMPTY_HERO"));
				break;

			case StartErrorCode.UsedHero:
				Global.popup.ShowOk(Localization.Get("CHAOTIC_UNUSED_HERO"));
				break;

			case StartErrorCode.UnableChapter:
				Global.popup.ShowOk(Localization.Get("CHAOTIC_UNABLE_CHAPTER"));
				break;
			case StartErrorCode.OverPlayCount:
				Global.popup.ShowOk(Localization.Get("LB_ERR_W0200041"));
				break;
			default:
				// When the capacity check returns false, the start ends here without a message
				// from this method.
				if (Global.me.inventory.CheckCapacity() == false)
					return;

				// When the stone limit is reached, CheckMaxChoticStone shows a confirm popup that
				// names GotoStart as its callback. So GotoStart runs directly from here only when
				// the player is below the limit.
				if (!CheckMaxChoticStone())
				{
					GotoStart();
				}
				
				break;
		}
	}

	/// <summary>
	/// Returns true when the limit popup was shown, which leaves the start to that popup's
	/// callback.
	/// </summary>
	bool CheckMaxChoticStone()
	{
		if (Global.me.IsMaxChaoticStone() == true)
		{
			//상한량 도달 체크
			Global.popup.ShowOkCancel(string.Format(Localization.Get("LB_TOKEN_LIMIT_POP_2"), Global.constant.MaxChaoticStone), this.gameObject, "GotoStart");
			return true;
		}
		
		return false;
	}

	void GotoStart()
	{
		// Records the stage for this play; Hide later clears it through
		// LevelPlayData.ResetStageIndex.
		LevelPlayData.StageIndex = stageIndex;
		StartGame();
	}

	private void StartGame()
	{
		Global.progress.Show();
		// Shows the progress indicator and waits one second before the start request is sent.
		Invoke("StartGameRoutine", 1.0f);
	}
	
	private void StartGameRoutine()
	{
		// Saves the chapter, updates the recommend list and sorts the deck before the request goes
		// out.
		Global.me.stagePlayInfo.VillainSiegeCurrentChapter = chapter;
		Global.me.stagePlayInfo.UpdateCurrentVillainSiegeRecomList();
		Global.me.deck.Sort();
		Global.packetTransfer.StartVillainSiege(this.gameObject);
	}

    private void StartVillainSiegeFail(string errorCode)
    {
        // Passes this object and the names of two handler methods to
        // PacketErrorcode.StartStageFail.
        PacketErrorcode.StartStageFail(errorCode, this.gameObject, "MoveToEnergyShop", "GoToLobby");
    }

    private void GoToLobby()
    {
        Global.sceneMgr.SwitchToPrevScene(SCENE.Lobby);
    }

	private void UpdateRenewData()
	{
		Global.me.UpdateRenewData();
	}

	private void OnClickHero(int heroId)
	{
		OnChangeHero(heroId, 0);
	}

    /// <summary>
    /// A heroId of -1 is ignored. With switchHeroId 0 the hero is toggled: removed if already in
    /// the deck, otherwise placed in the first empty slot of slots 0..2, with a popup and no change
    /// when all three are filled. Otherwise the two heroes swap slots. Each change dispatches
    /// TEAM_CHANGED, which reaches OnEventTeamChanged.
    /// </summary>
    private void OnChangeHero(int heroId, int switchHeroId)
    {
		if (heroId == -1)
			return;
		
		if (switchHeroId == 0)
		{
			if (Global.me.IsCurrentDeckHero(heroId))
			{
				Global.me.LeaveDeckHero(heroId);
			}
			else
			{
				bool bSlotFilled = false;
				for (int i = 0; i < 3; ++i)
				{
					if (Global.me.GetCurrentDeckHeroId(i) == 0)
					{
						Global.me.SetCurrentDeckHeroId(i, heroId);
						bSlotFilled = true;
						break;
					}
				}

				if (!bSlotFilled)
				{
					Global.popup.ShowOk(Localization.Get("CHAOTIC_READY_06"));
					return;
				}
			}
		}
		else
		{
			// 위치를 서로 바꿈
			int index = Global.me.GetCurrentDeckHeroSlot(heroId);
			int switchIndex = Global.me.GetCurrentDeckHeroSlot(switchHeroId);
			
			// For example, if heroId is in slot 0 and switchHeroId is in slot 2, they end up in
			// slots 2 and 0.
			Global.me.SetCurrentDeckHeroId(index, switchHeroId);
			Global.me.SetCurrentDeckHeroId(switchIndex, heroId);
		}
		
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.TEAM_CHANGED));
    }
	
	void UpdateBoss(int _bossId)
	{
		// Sets the boss as the preview through LobbyPreviewManager.PreviewHeroId; SetHeadTarget
		// later searches the loaded preview object for a "head" transform.
		LobbyPreviewManager.PreviewHeroId = _bossId;
		this.preview.LoadPreviewMyHero();
		preview.PlayAnimation(0, "idle");
		
		// 몬스터 레벨을 구하자
		Dictionary<int, StageMobInfo> mobLevelList = new Dictionary<int, StageMobInfo>();
		// Fills the map with level data for the stage's mobs, keyed by mob id. The boss level
		// stays 1 when the boss id is not in the map.
		StageData.CollectMobLevelData(stageIndex, ref mobLevelList);

		MobData bossData = Global.db.GetMobData(_bossId);
		CommonUtil.SetExtendTexture(bossTexture, bossData.Icon, bossData.Icon_Alpha);
		int hpPercent = Global.me.stagePlayInfo.GetVillainSiegeBossHpPrecent(chapter);
		// Maps the percentage to the slider's 0..1 range; for example, 75 gives a value of 0.75
		// and the label 75%.
		bossHpSlider.value = (float)hpPercent / 100.0f;
		bossHpLabel.text = hpPercent + "%";
		bossSynastry.spriteName = bossData.SynastrySmallSpriteName;
		
        int bossLevel = 1;
		if (mobLevelList.ContainsKey(_bossId))
		{
			bossLevel = mobLevelList[_bossId].level;
		}

		bossName.text = string.Format("{0} : [05E1FE]{1}", Localization.Get("CHAOTIC_READY_03"), bossData.Name);
		// Boss levels above MaxLevel are shown as ?? instead of a number.
		if (bossLevel > Global.constant.MaxLevel)
			this.bossLevel.text = "??";
		else
			this.bossLevel.text = string.Format("{0} : [05E1FE]{1}", Localization.Get("CHAOTIC_READY_04"), bossLevel);
		this.bossType.text = string.Format("{0} : [05E1FE]{1}", Localization.Get("CHAOTIC_READY_05"), bossData.ClassTypeName);

		SetHeadTarget();
	}

	private void UpdateItemList()
	{
		List<RewardData> rewardList = Global.db.GetChaoticRewardList(chapter);
		// Stops at whichever is shorter, the icons or the rewards; icons beyond the reward count
		// are left untouched.
		for (int i = 0; i < itemIcons.Length && i < rewardList.Count; ++i)
		{
			itemIcons[i].Init(rewardList[i]);
			Tooltip tip = itemIcons[i].GetComponent<Tooltip>();
			// Only CHAOTIC_GACHA rewards get a description in their tooltip.
			if (rewardList[i].type == REWARD_TYPE.CHAOTIC_GACHA)
			{
				tip.SetData(rewardList[i].name, rewardList[i].desc);
			}
			else
			{
				tip.SetData(rewardList[i].name, string.Empty);
			}
		}
	}

	public void OnClickMulti()
	{
		Global.popup.ShowOk(Localization.Get("CHAOTIC_READY_10"));
	}

	void UpdateMobList()
	{
		// The two lists are indexed together. The view gets groupList.Length rows, and a row is
		// filled only where both lists have that index. If either list is null, the view is left
		// unchanged.
		int[] groupList = Global.me.stagePlayInfo.GetVillainSiegeRecommendHeroList(chapter);
		List<RewardData> rewardList = Global.db.GetChaoticRecommandHeroRewardList(chapter);
		
		if (groupList == null)
			return;
		
		if (rewardList == null)
			return;
		
		recomListScrollView.Init(groupList.Length, (item, index) =>
		{
			ChaoticRecommandHero script = item.GetContent<ChaoticRecommandHero>();
			if (groupList.Valid(index) && rewardList.Valid(index))
			{
				script.SetData(groupList[index], rewardList[index], OnClickHero);
			}
		});
	}
	
	public void UpdateHeroList()
	{
		myHeroes.Clear();
		myHeroes.AddRange(Global.me.myHeroes);
		
		// Sort order: heroes not yet used come first (false sorts before true), then recommended
		// bonus heroes, then higher Level, then Grade, then AwakenGrade. For example, an unused
		// level 30 hero comes before a used level 60 hero.
		myHeroes.Sort((lhs, rhs) => {
			bool disabled1 = (Global.me.IsChaoticUsedHero(lhs.HeroGroupId));
			bool disabled2 = (Global.me.IsChaoticUsedHero(rhs.HeroGroupId));
			if (disabled1 != disabled2)
				return disabled1.CompareTo(disabled2);

			if (IsBonus(lhs) != IsBonus(rhs))
				return IsBonus(rhs).CompareTo(IsBonus(lhs));

			if (lhs.Level != rhs.Level)
				return rhs.Level.CompareTo(lhs.Level);

			if (lhs.Grade != rhs.Grade)
				return rhs.Grade.CompareTo(lhs.Grade);

			return rhs.AwakenGrade.CompareTo(lhs.AwakenGrade);
		});

		// Clears the old rows before Init so the view is rebuilt for the new order and count.
		heroListScrollView.RemoveAll();

		heroListScrollView.Init(myHeroes.Count, (item, index) =>
		{
			ChaoticReadyHeroCard item_script = item.GetContent<ChaoticReadyHeroCard>();
			if (item_script != null)
			{
				if (index < myHeroes.Count)
				{
					item_script.SetData(myHeroes[index], Global.me.IsChaoticUsedHero(myHeroes[index].HeroGroupId), OnChangeHero, Global.me.IsCurrentDeckHero(myHeroes[index].HeroId), IsBonus(myHeroes[index]));
				}
			}
		});
	}

	private bool IsBonus(MyHeroInfo info)
	{
		// A hero counts as a bonus when its group is recommended for the current chapter.
		return Global.me.stagePlayInfo.IsVillainSiegeRecommendHero(chapter, info.HeroGroupId);
	}
	
	public void UpdateSelectHero()
	{
		ChaoticReadyHeroCard script = null;
		// Each slot card shows the deck hero at that index, and only filled slots can be dragged.
		for (int i = 0, count = selectHeroes.Length; i < count; ++i)
		{
			MyHeroInfo myHero = Global.me.GetCurrentDeckHero(i);
			script = selectHeroes[i];
			script.SetData(myHero, false, OnChangeHero);
			script.EnableDrag((myHero != null));
		}
	}

	public void UpdateStartButton()
	{
	}
	
	StartErrorCode GetStartErrorCode()
	{
		// The checks run in this order, so a used hero is reported before an empty deck, and the
		// play count is reported before the chapter lock.
		if (Global.me.IsChaoticUsedHero())
			return StartErrorCode.UsedHero;

		if (Global.me.IsEmptyCurrentDeck())
			return StartErrorCode.EmptyHero;

		if (Global.me.stagePlayInfo.GetVillainSiegeTodayClearCount(chapter) >= Global.constant.VillainSiegeTodayMax)
			return StartErrorCode.OverPlayCount;

		if (Global.me.stagePlayInfo.VillainSiegeOpenChapter < chapter)
			return StartErrorCode.UnableChapter;
		
		return StartErrorCode.None;
	}

	private void SetHeadTargetLine()
	{
		if (headTarget == null)
			return;

		// Saves the line's local position because the next steps move the line onto the target
		// only to read the target's local coordinates; the saved position is restored at the end.
		Vector3 localPos = lineTrans.localPosition;

		UIFollowTarget follow = headTarget.GetComponent<UIFollowTarget>();
		if (follow == null || follow.target == null || follow.gameCamera == null)
			return;

		// Projects the head from the game camera into viewport space and back out through the UI
		// camera, which puts the line at the head's position on screen.
		Vector3 pos = follow.gameCamera.WorldToViewportPoint(follow.target.position);
		lineTrans.position = this.uiFrontCamera.ViewportToWorldPoint(pos);

        Vector3 toTargetPos = lineTrans.localPosition;
		toTargetPos.x = Mathf.FloorToInt(toTargetPos.x);
		toTargetPos.y = Mathf.FloorToInt(toTargetPos.y);
		toTargetPos.z = 0;

		Vector3 dir = toTargetPos - localPos;
		Vector3 dirNormal = dir.normalized;
		// Pulls the end point back toward the line origin by targetRadius. For example, a target
		// at (300, 400) from (0, 0) has direction (0.6, 0.8) and ends at (244.38, 325.84), giving
		// a width of 407 (500 - 92.7, truncated).
		toTargetPos = toTargetPos - dirNormal * targetRadius;

		// Rotates the line so that its local -X axis points at the target.
		Quaternion rot = Quaternion.FromToRotation(new Vector3(-1, 0, 0), dirNormal);

		targetLine.width = (int)((toTargetPos - localPos).magnitude);
		lineTrans.localRotation = rot;
		lineTrans.localPosition = localPos;
	}

	private void UpdateChaoticResetTime()
	{
		// Seconds left until the next midnight, truncated to an int and refreshed by the
		// one-second loop in UpdateChaoticUsed.
		int remainSeconds = (int)Global.timerManager.GetNextMidnightRemainSeconds();
		chaoticResetTime.text = TimerManager.GetRemainTimeString(remainSeconds);
	}

	private void UpdateChaoticUsed()
	{
		UpdateChaoticResetTime();
		// Reschedules itself every second until Hide calls CancelInvoke.
		Invoke("UpdateChaoticUsed", 1f);
	}

	private void SetHeadTarget()
	{
		LobbyPreviewManager.PreviewDesc previewDesc = Global.lobbyPreviewMgr.LoadPreviewHero();
		if (previewDesc == null)
			return;

		GameObject viHero = previewDesc.obj;
		if (viHero == null)
			return;

		Transform trans = viHero.transform.FindByContanName("head");
		if (trans == null)
			return;

		if (headTarget == null)
		{
			// The marker is created once under HUDRoot with a follow component on the head; later
			// calls only change the follow target.
			headTarget = NGUITools.AddChild(HUDRoot.go, targetPrefab);
			UIFollowTarget follow = headTarget.AddComponent<UIFollowTarget>();
			follow.target = trans;
			headTarget.transform.SetLocalScale(targetScale, targetScale);
		}
		else
		{
			UIFollowTarget follow = headTarget.GetComponent<UIFollowTarget>();
			follow.target = trans;
		}

		lineTrans = targetLine.transform;
	}

	public void OnClickBoss()
	{
		Global.synastry.Show();
	}

	public void OnClickNext()
	{
		chapter = Chapter(chapter + 1);
		UpdateStageInfo();
	}

	public void OnClickPre()
	{
		chapter = Chapter(chapter - 1);
		UpdateStageInfo();
	}

	public void OnClickChaoticTokenShop()
	{
		Global.sceneMgr.MoveToChaoticTokenShop();
	}

	public void OnClickResetHeroTicket()
	{
		MyItem resetItem = Global.me.inventory.GetItem(ITEM_TYPE.ConsumableVillainSiegeHeroResetTicket);
		if (resetItem == null)
		{
			Global.popup.ShowOk(Localization.Get("CHAOTIC_READY_11"));
			return;
		}

		// The popup opens only when a ticket is owned and at least one hero is in the used list.
		if (Global.me.stagePlayInfo.VillainSiegeModeUsedHeroList.Count == 0)
		{
			Global.popup.ShowOk(Localization.Get("CHAOTIC_READY_12"));
			return;
		}

		Global.GetPrefab<VillainSiegeHeroResetPopup>().Show(resetItem, chaoticResetTime, this.gameObject);
	}

	public void OnVillainSiegeHeroReset()
	{
		Global.GetPrefab<VillainSiegeHeroResetPopup>().Hide();
		// Closes the reset popup and redraws the screen, including the ticket count and the
		// used-hero sort order.
		UpdateStageInfo();
	}

	void OnDayChanged()
	{
		UpdateStageInfo();
	}
}
