/*
 * Runs the raid preparation screen as steps: boss info, team deck and assist deck. The current
 * step is kept in the static ViewState, so it does not belong to any one instance, and View.Max
 * marks a closed raid. Show switches the shared deck into raid mode and Hide switches it back.
 * Refresh rebuilds the visible root, labels, boss preview and deck pickers from ViewState and the
 * raid helper. The back action steps the view down to GetViewMin, which skips the boss view for
 * hidden stages. Starting passes cost and stage checks, an optional confirm for a short assist
 * team and a server request, then an optional start dialog before the raid level loads.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;
using System.Linq;
using System.Collections;

using LobbyPreviewDesc = LobbyPreviewManager.PreviewDesc;

public class SceneRaidReady : SceneBase<SceneRaidReady>
{
	/// <summary>
	/// The order matters: viewRoot is indexed by these values, and OnPrevSceneClick steps back by
	/// subtracting 1. Max is both the root count and the state of a closed raid.
	/// </summary>
	public enum View {
		Boss,
		TeamDeck,
		AssistDeck,
		Max,
	}
	public enum ReadySubView {
		BossInfo,
		AssistInfo,
	}

	static View viewState = View.Boss;
	public static View ViewState {
		get {
			return viewState;
		}
		set {
			viewState = value;
		}
	}
	public static void ResetViewState() {
		ViewState = View.Boss;
	}

	public GameObject remainTimeRoot;
	public GameObject remainTimeRoot2;
	public GameObject playDailyLimitRoot;

	public RaidBossInfo bossInfo_bossView;

	/// <summary>
	/// One root per view; Refresh activates only the root whose index equals ViewState, so View.Max
	/// hides every root.
	/// </summary>
	public GameObject[] viewRoot = new GameObject[(int)View.Max];

	public UILabel lbEnterCount;
	public UILabel lbRemainTime;
	public UILabel lbRemainTime2;

	public UILabel lbBossTitle;
	public UILabel lbBossDesc;

	public UILabel lbScore;

	public UIProgressBar progressScore;

	public LobbyCharacterView preview;

	public UICameraSetting camSetting;

	public AbilityIcon rewardAility;

	public TooltipWithGameObject rewardAbilityRoot;

	public GameObject progressScoreRoot;

	public UILabel[] lbPlayableCount;

	public GameObject btnStart;
	public GameObject btnStartWithCount;

	public SelectHeroDeck selectHeroDeck;
	public SelectHeroDeck selectHeroDeckAssist;

	bool assistSortDesc = false;

	public UIToggle[] tabs;

	public RaidBossInfo bossInfo;
	public RaidBossInfoList bossInfoList;

	public UISprite assistSortSprArraw;
	public UILabel assistSortName;

	public Tooltip assistAbilityTooltip;

	/// <summary>
	/// Combo index idx maps to kind idx + 1; InitFilter resets this to ABILITY_KIND.Max and selects
	/// index Max - 1 through the same mapping.
	/// </summary>
	ABILITY_KIND assistFilter_abilityKind = ABILITY_KIND.Max;
	public ComboBox filter;

	public CostButton startBtnCost;

	public GameObject[] raidAbilityIcons;

	void Awake()
	{
		AddScene(SCENE.RaidReady);
	}

	void Start()
	{
		Global.Event.addEventListener(CUSTOM_EVENT.RENEW_DATA_UPDATED, gameObject, "OnRenewDataUpdated", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.DAY_CHANGED, gameObject, "OnDayChanged", 9999999);

		RegisterExecutableEvents();
	}

	void OnEnable()
	{
		// The coroutine is started and stopped by its name string, so enabling again replaces the
		// running loop instead of adding a second one.
		StopCoroutine("UpdateUI_Routine");
		StartCoroutine("UpdateUI_Routine");
	}
	IEnumerator UpdateUI_Routine()
	{
		var waitOneSecond = new WaitForSeconds(1.0f);
		while (true) {
			OnUpdateTimeOneSecond();
			yield return waitOneSecond;
		}
	}

	public override void Show(bool isBack, object opt = null) {
		base.Show(isBack, opt);

		// Show sets the raid deck key and RAID state, and Hide sets key 0 and DEFAULT, so every
		// Show needs a matching Hide.
		Global.me.deck.SetRaidDeck(
			Global.me.raidDataHelper.GetDeckKey()
			);
		Global.me.SetDeckState(Deck.STATE.RAID);

		// Every Show starts at the lowest view for the raid type, whatever ViewState held before.
		ViewState = GetViewMin();

		InitFilter();

		Refresh(false);
	}

	public override void EnableLobbyBaseUI()
	{
		int raidId = Global.me.raidDataHelper.GetCurrentRaidId();
		RaidSetData setData = Global.db.GetRaidSetData(raidId);
		if (setData != null) {
			// The last argument is true on every view except the boss view.
			Global.sceneMgr.EnableBackGround(SCENE_BG.Custom, setData.img_bg, true, ViewState != View.Boss);
		}
		else {
			Global.sceneMgr.EnableBackGround(SCENE_BG.Raid, string.Empty, true);
		}
		Global.sceneMgr.EnableLobbyBaseUI(topMenuDisplay);
	}

	public override void Hide(bool isBack)
	{		
		base.Hide(isBack);

		Global.me.joinRequestHeroId = 0;

		LevelPlayData.ResetStageIndex();

		Global.me.deck.SetRaidDeck(0);
		Global.me.SetDeckState(Deck.STATE.DEFAULT);
	}

	/// <summary>
	/// Hidden stages have no boss step, so they start on the team deck.
	/// </summary>
	View GetViewMin()
	{
		RaidDataHelper.Type type = Global.me.raidDataHelper.Type_;
		switch (type) {
		case RaidDataHelper.Type.HiddenStage:
			return View.TeamDeck;
		default:
			return View.Boss;
		}
	}

	void Refresh(bool bgChange = true)
	{
		bool isOpenYN = Global.me.raidDataHelper.IsOpenYN();
		// A closed raid forces View.Max, and a raid that is open again after Max returns to the
		// boss view.
		if (isOpenYN == false) {
			ViewState = View.Max;
		}
		else {
			if (ViewState == View.Max) {
				ViewState = View.Boss;
			}
		}
		for (int i = 0; i < viewRoot.Length; ++i) {
			viewRoot[i].SetActive((View)i == ViewState);
		}

		ShowEnterInfo(isOpenYN);

		if (bgChange) {
			RaidSetData setData = Global.db.GetRaidSetData(Global.me.raidDataHelper.GetCurrentRaidId());
			if (setData != null) {
				Global.sceneMgr.EnableBackGround2D(setData.img_bg);
			}
		}

		filter.Close();
		switch (ViewState) {
		case View.Max:
			if (preview != null)
				preview.gameObject.SetActive(false);

			// This direct switch leaves ViewState at Max and, unlike GoToLobby, does not touch the
			// boss-raid cache.
			string strTimeOver = Global.me.raidDataHelper.GetString(RaidDataHelper.Strings.TimeOver);
			Global.popup.ShowOk(strTimeOver, delegate () {
				Global.sceneMgr.SwitchScene(SCENE.Lobby);
			});
			break;

		case View.Boss:
			RaidData.Stage raidStageBoss = Global.me.raidDataHelper.GetRaidStage();
			lbBossTitle.text = raidStageBoss.GetStringTitle();
			lbBossDesc.text = raidStageBoss.GetStringDesc();
			lbScore.text = raidStageBoss.GetStringScore();
			progressScore.value = raidStageBoss.GetScoreRate();
			bossInfo_bossView.SetData(raidStageBoss);

			// The reward icon and score bar are shown only for a positive rewardAbilityId, but the
			// icon's SetData still runs when it is 0.
			bool isEnateRewardAbility = raidStageBoss.rewardAbilityId > 0;
			rewardAbilityRoot.gameObject.SetActive(isEnateRewardAbility);
			rewardAility.SetData(raidStageBoss.rewardAbilityId);

			progressScoreRoot.SetActive(isEnateRewardAbility);

			ShowBossInfo(false, raidStageBoss);
			
			if (preview != null) {
				// The raid set's camera JSON is used when the set exists; otherwise the stage's
				// own camJson is used.
				RaidSetData setData = Global.db.GetRaidSetData(raidStageBoss.raidId);
				if (setData != null) {
					camSetting.ApplyCameraSetting(setData.camJson);
				}
				else {
					camSetting.ApplyCameraSetting(raidStageBoss.camJson);
				}

				preview.gameObject.SetActive(true);

				// The preview reads the static PreviewHeroId, so it must be set before
				// LoadPreviewHero.
				LobbyPreviewManager.PreviewHeroId = raidStageBoss.mobId;
				preview.LoadPreviewHero(8);

				preview.PlayAnimation(0, "wait");
			}

			break;
		case View.TeamDeck:
			RaidData.Stage raidStageTeam = Global.me.raidDataHelper.GetRaidStage();
			if (preview != null)
				preview.gameObject.SetActive(false);

			DeckHeroList deckList = Global.me.raidDataHelper.GetDeck(Deck.DeckGroup.Assist);

			ShowBossInfo(true, raidStageTeam);
			// When the picker reports isContain false for a hero, that hero is removed from the
			// assist deck list.
			selectHeroDeck.SetData(SelectHeroDeck.Type.Raid, null, (int heroId, bool isContain) => {
				if (isContain == false) { 
					deckList.LeaveDeck(heroId);
				}
			});
			break;
		case View.AssistDeck:
			if (preview != null)
				preview.gameObject.SetActive(false);
			// Each change in the assist picker rebuilds the tooltip from the new assist list.
			selectHeroDeckAssist.SetData(SelectHeroDeck.Type.RaidAssist, null, (int a, bool b) => {
				RefreshAssistTooltip();
			});

			RefreshAssistTooltip();
			RefreshAssistList();

			if (startBtnCost != null)
				startBtnCost.SetData(Global.me.raidDataHelper.GetPlayCostRewardData());
			break;
		};


	}

	void OnUpdateTimeOneSecond()
	{
		RefreshTimer();

		bool hasRaidTermAbility = Global.me.termAbilityRaid.HasAbility();
		// Runs every second, so the term-ability icons follow HasAbility without any other
		// refresh.
		for (int i = 0; i < raidAbilityIcons.Length; ++i) {
			raidAbilityIcons[i].SetActive(hasRaidTermAbility);
		}
	}

	void ShowEnterInfo(bool isOpenYN)
	{
		var type = Global.me.raidDataHelper.Type_;
		// The second timer shows for hidden stages even when the raid is closed, so the timer is
		// refreshed whenever either root is visible.
		remainTimeRoot2.SetActive(type == RaidDataHelper.Type.HiddenStage);
		remainTimeRoot.SetActive(isOpenYN);
		playDailyLimitRoot.SetActive(isOpenYN);

		if (isOpenYN) {
			string strPlayCount = Global.me.raidDataHelper.GetString(RaidDataHelper.Strings.PlayCount);
			for (int i = 0; i < lbPlayableCount.Length; ++i) {
				if (lbPlayableCount[i] != null)
					lbPlayableCount[i].text = strPlayCount;
			}
		}

		if (isOpenYN || remainTimeRoot2.activeSelf) {
			RefreshTimer();
		}
	}

	void RefreshTimer()
	{
		var strRemainTime = Global.me.raidDataHelper.GetString(RaidDataHelper.Strings.RemainTime);
		if (lbRemainTime != null)
			lbRemainTime.text = strRemainTime;
		if (lbRemainTime2 != null)
			lbRemainTime2.text = strRemainTime;
	}

	void SetView(View view)
	{
		ViewState = view;
		Global.sceneMgr.SetSceneName(SCENE.RaidReady, GetSceneNameAppend());
		Refresh();
	}

	public override string GetSceneNameAppend()
	{
		switch (ViewState){
		case View.TeamDeck: return "TEAM_SELECT_1";
		case View.AssistDeck: return "TEAM_SELECT_2";
		}

		return null;
	}
	
	public override bool OnPrevSceneClick()
	{
		// Example: AssistDeck (2) steps back to TeamDeck (1); on a hidden stage TeamDeck is the
		// minimum, so 0 < 1 returns false and the back action is left to the caller.
		int prevViewState = (int)ViewState - 1;
		if (prevViewState < (int)GetViewMin())
			return false;
		SetView((View)prevViewState);
		return true;
	}

	public void OnClickGoTeamDeck()
	{
		if (CheckRaid())
			SetView(View.TeamDeck);
	}

	public void OnClickGoAssistDeck()
	{
		// The assist step opens only once the current deck is full.
		if (!Global.me.IsFullCurrentDeck()) {
			Global.popup.ShowOk(Localization.Get("RAID_TEAM_DEPLOYHERO"));
			return;
		}

		SetView(View.AssistDeck);
	}

	public void OnClickAssist_SortToggle()
	{
		assistSortDesc = !assistSortDesc;
		RefreshAssistList();
	}

	void RefreshAssistTooltip()
	{
		StringBuilder sb = new StringBuilder();

		DeckHeroList assitsList = Global.me.raidDataHelper.GetDeck(Deck.DeckGroup.Assist);
		List<int> deckIds = assitsList.HeroIdList;
		// Skill descriptions of each assist hero found are added to one builder; ids with no hero
		// are skipped.
		for (int i = 0; i < deckIds.Count; ++i) {
			MyHeroInfo heroInfo = Global.me.GetHero(deckIds[i]);
			if (heroInfo != null) {
				HeroSubTypeData.GetSkillsDesc(heroInfo.Data, true, ref sb);
			}
		}

		assistAbilityTooltip.SetData(Localization.Get("RAID_TEAM_COLLABORATE_TIP"), sb.ToString());
	}

	void RefreshAssistList()
	{
		assistSortSprArraw.flip = assistSortDesc ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Vertically;
		if(assistSortDesc) {
			assistSortName.text = Localization.Get("RAID_TEAM_SORT_UP");
		}
		else {
			assistSortName.text = Localization.Get("RAID_TEAM_SORT_DOWN");
		}
		selectHeroDeckAssist.OrderDesc = assistSortDesc;
		selectHeroDeckAssist.SetData_RaidAssist(assistFilter_abilityKind);
	}

	public void OnClickRaidTermAbility()
	{
		if (Global.me.termAbilityRaid.HasAbility()) {
			Global.raidRewardListPopup.ShowPopup();
		}
	}

	public void OnClickStart()
	{
		RewardData playCost = Global.me.raidDataHelper.GetPlayCostRewardData();
		// The cost check runs only when a cost of some type is set.
		if (playCost != null && playCost.type != REWARD_TYPE.NONE) {
			if (!Global.me.Has(playCost, true))
				return;
		}

		if (!Global.me.CanRaidStageStart(true, delegate () {
			GoToLobby();
		}))
			return;

		DeckHeroList assistsList = Global.me.raidDataHelper.GetDeck(Deck.DeckGroup.Assist);
		// A short assist team needs confirmation, and the popup calls StartGameRaid by name when
		// accepted.
		if (!assistsList.IsFull()) {
			Global.popup.ShowOkCancel(Localization.Get("LB_POPUP")
				, Localization.Get("RAID_TEAM_NOTFULL_COLLABORATE")
				, Localization.Get("BTN_RAID_START"), Localization.Get("BTN_CANCEL"), gameObject, "StartGameRaid", string.Empty);
			return;
		}
		else {
			StartGameRaid();
		}
	}

	void StartGameRaid()
	{
		Global.packetTransfer.StartGameRaid(gameObject, Global.me.raidDataHelper.GetEventId());
	}

	void OnRenewDataUpdated(CustomEventObj obj)
	{
		if (CheckRaid()) {
			Refresh(true);
		}
	}

	void OnDayChanged(CustomEventObj obj)
	{
		if (CheckRaid()) {
			Refresh(true);
		}
	}

	bool CheckRaid()
	{
		if (!Global.me.raidDataHelper.IsOpenYN()) {
			string strTimeOver = Global.me.raidDataHelper.GetString(RaidDataHelper.Strings.TimeOver);
			Global.popup.ShowOk(strTimeOver, delegate () {
				GoToLobby();
			});
			return false;
		}
		return true;
	}

	void GetBossRaidInfoOk(string text)
	{
		Refresh(true);
	}

	void OnStartRaidOk(string text)
	{
		// If the stage has an enabled STAGE_START dialog, it plays first and StartStage runs from
		// its end callback; otherwise the level loads at once.
		if (!ShowDialog_StartStage()) {
			StartStage();
		}
	}

	void OnStartGameRaidFail(string errorCode)
	{
		PacketErrorcode.RaidFail(errorCode, gameObject, "GoToLobby");
	}


	void GoToLobby()
	{
		// Drops the cached boss-raid info without sending a request and resets the view to Boss
		// before switching to the lobby.
		Global.packetTransfer.GetBossRaidInfo(gameObject, PacketTransfer.CacheCmd.RemoveCache_And_DontSend);
		ViewState = View.Boss;
		Global.sceneMgr.SwitchToLobby();
	}

	void RegisterExecutableEvents()
	{
		// A cleared stage may queue its STAGE_OUT dialog. Each queued task calls Next when it
		// finishes so that the STAGE_READY_ENTER chain started by Exec goes on.
		if (LevelPlayData.PrevStageIndex != 0 && LevelPlayData.levelResult == LEVEL_RESULT.Clear) {

			var groupData = Global.db.GetDialogGroupData(LevelPlayData.PrevStageIndex, DIALOG_POINT.STAGE_OUT);
			if (groupData != null && groupData.IsEnable()) {
				Global.executor.Register(() => {
					Global.dialog.SetData(groupData.groupId, delegate () {
						Global.executor.Next(EXECUTOR_TIME.STAGE_READY_ENTER);
					});
				}, EXECUTOR_TIME.STAGE_READY_ENTER, 1);
			}
		}

		Global.executor.Register(() => {
			// Check mission notice
			Global.me.CheckMissionNotice(delegate () {
				Global.executor.Next(EXECUTOR_TIME.STAGE_READY_ENTER);
			}, false);
		}, EXECUTOR_TIME.STAGE_READY_ENTER, 10);

		Global.executor.Exec(EXECUTOR_TIME.STAGE_READY_ENTER);
	}

	bool ShowDialog_StartStage()
	{
		var stageIndex = LevelPlayData.StageIndex;
		DialogGroupData groupData = Global.db.GetDialogGroupData(stageIndex, DIALOG_POINT.STAGE_START);
		if (groupData != null && groupData.IsEnable()) {
			Global.dialog.SetData(groupData.groupId, delegate () {
				OnEndDialogStageStart();
			});
			return true;
		}
		return false;
	}

	void OnEndDialogStageStart()
	{
		StartStage();
	}

	void StartStage()
	{
		SceneLoading.LoadLevel("scenelevel_raid", SCENE.None);
	}

	public List<int> GetBossMobList()
	{
		List<int> bossMobIdList = new List<int>();

		RaidData.Stage raidStage = Global.me.raidDataHelper.GetRaidStage();
		if (raidStage != null) {
			List<StageInfoData> stageInfoList = Global.db.GetStageInfoData(raidStage.stageId);
			if (stageInfoList != null) {
				// Sorts by infoType so boss ids come out in type order. For example, entries of
				// type 2 then 1 are read as type 1 then 2.
				stageInfoList.Sort((StageInfoData lhs, StageInfoData rhs) => {
					return ((int)lhs.infoType).CompareTo((int)rhs.infoType);
				});

				for (int i = 0; i < stageInfoList.Count; ++i) {
					if (stageInfoList[i].IsBoss()) {
						bossMobIdList.Add(stageInfoList[i].infoValue);
					}
				}
			}
		}

		return bossMobIdList;
	}

	void ShowBossInfo(bool isShow, RaidData.Stage raidStage)
	{
		var type = Global.me.raidDataHelper.Type_;
		// Each panel receives data only when its Show call returns true for the current raid type.
		if (bossInfoList.Show(isShow && type == RaidDataHelper.Type.HiddenStage)) {
			bossInfoList.SetData(GetBossMobList());
		}

		if (bossInfo.Show(isShow && type == RaidDataHelper.Type.Default)) {
			bossInfo.SetData(raidStage);
		}
	}

	public void OnComboChanged(int idx)
	{
		assistFilter_abilityKind = (ABILITY_KIND)idx + 1;
		RefreshAssistList();
	}

	void InitFilter()
	{
		// Items and the change handler are added only once; later calls only reset the selection
		// and close the list.
		if (filter.GetItemCount() == 0) {
			filter.SetOnChanged(OnComboChanged);
			filter.AddItem(Localization.Get("RAID_TEAM_SORT_GROUP_ID_1"));
			filter.AddItem(Localization.Get("RAID_TEAM_SORT_GROUP_ID_2"));
			filter.AddItem(Localization.Get("RAID_TEAM_SORT_GROUP_ID_3"));
			filter.AddItem(Localization.Get("RAID_TEAM_SORT_GROUP_ID_ALL"));
		}
		assistFilter_abilityKind = ABILITY_KIND.Max;
		filter.Select((int)assistFilter_abilityKind - 1);
		filter.Close();
	}

	public void OnClickTeamBuff()
	{
		Global.GetPrefab<TeamSetBuffPopup>().Show(TeamSetBuffPopup.TAB.NONE, 0, null, true, true);
	}

	public void OnClickAllAssistList()
	{
		Global.GetPrefab<AllAssistListPopup>().Show();
	}
}
