/*
 * Runs a two-slot tag-team PvP stage on top of LevelManager, either against local AI or over the
 * network. Loading creates the camera. In multiplayer it spawns the local player and waits for
 * OnMultiLoadLevelComplete, which sets up the network start and end timers. FadeIn then runs the
 * ShowPVPRoundUI countdown, and PrepareGameStart turns on Update. Each frame Update counts down
 * the round time and applies the rules. In single play CheckResult and CheckHeroDead move fallen
 * slot AIs into the dead lists and tag in reserves, and GameOver is called when a side runs out;
 * in multiplayer only the local side is auto-tagged and the result arrives through
 * OnMultiGameOver. Disconnect handlers switch the stage to AI play or to a forced defeat.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Monster;
using UnityEngine;

public class LevelManagerEvent : LevelManager 
{
	/// <summary>
	/// Reserve characters that are not in a slot yet; CheckHeroDead tags in index 0 first, and
	/// OnTagPlayer removes entries by characterId once a ByDead tag is done.
	/// </summary>
	[NonSerialized][HideInInspector] public List<AI> heroAwaiterAIList = new List<AI> ();
	[NonSerialized][HideInInspector] public List<AI> enemyAwaiterAIList = new List<AI> ();
	
	/// <summary>
	/// Fallen AIs, each added once thanks to Contains checks; their counts drive the HUD hero
	/// counters through UpdateHeroCount.
	/// </summary>
	[NonSerialized][HideInInspector] public List<AI> heroDeadAIList = new List<AI> ();
	[NonSerialized][HideInInspector] public List<AI> enemyDeadAIList = new List<AI> ();
	private int EnemyDeadCount { get { return enemyDeadAIList.Count; } }
	private int PlayerDeadCount { get { return heroDeadAIList.Count; } }

	/// <summary>
	/// Created only in OnMultiLoadLevelComplete; null after a failed Setup or after
	/// SetDefeat/SetAIPlay, which makes the countdown and the remaining time fall back to local
	/// timing.
	/// </summary>
	private NetworkTimer multiStartTimer = null;
	private NetworkTimer multiEndTimer = null;
	
	/// <summary>
	/// True between local load completion and OnMultiLoadLevelComplete; if the connection drops in
	/// that window, SetDefeat/SetAIPlay call OnMultiLoadLevelComplete themselves so the stage still
	/// fades in.
	/// </summary>
	private bool multiLoadCompleteWaiting = false;
	/// <summary>
	/// Set only in PrepareGameStart; gates Update, pause handling and when the AI play notice is
	/// shown.
	/// </summary>
	private bool isStageGameStart = false;

	/// <summary>
	/// Together with isDefeat, makes OnMultiDisconnected act only once.
	/// </summary>
	private bool isAIPlay = false;
	private bool isDefeat = false;

	protected override void Awake()
	{
		// Two slots per side; numActiveSlot is the bound that SetSlot checks.
		numHeroSlot = 2;
		numActiveSlot = numHeroSlot;

		if (LevelPlayData.MultiPlay) {
			base.gameObject.AddComponent<LevelEventListener>();
		}

		base.Awake();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		// MultiPlay is static play data, so it is cleared here to keep the next level from
		// starting in multiplayer.
		LevelPlayData.MultiPlay = false;
	}
	
	protected override void OnApplicationPause(bool pause)
	{
		// Before the start or after game over, pausing leaves the update state alone; otherwise a
		// pause disables updates and resuming enables them again.
		if (isStageGameOver) return;
		if (false == isStageGameStart) return;
		
		SetUpdateEnabled(!pause);
	}
	
	/// <summary>
	/// Each flag starts true only when that side has no reserves and no switch is running, and any
	/// valid slot whose AI does not need a tag clears it. Example: no hero awaiters, slot 0 needs a
	/// tag, slot 1 is fine, so isDefeat ends false. A slot that needs a tag goes to CheckHeroDead,
	/// and the loop stops as soon as that starts a tag.
	/// </summary>
	void CheckResult(out bool isDefeat, out bool isWin)
	{
		isDefeat = false;
		isWin = false;
		
		if (!IsStageGameOver() && controlEnabled) {
			isDefeat = heroAwaiterAIList.Count == 0 && !isHeroSwitching;
			isWin = enemyAwaiterAIList.Count == 0 && !isHeroSwitching;

			for (int i = 0; i < numHeroSlot; i++) {
				if (isHeroSwitching) break;

				// 자동 Tag 체크
				if (heroSlotAIList.Valid(i)) {
					if (heroSlotAIList[i].IsNeedToTag()) {
						if (CheckHeroDead(false, i, ref heroSlotAIList, ref heroDeadAIList, ref heroAwaiterAIList) == true) {
							break;
						}
					} else {
						isDefeat = false;
					}
				}
				if (enemySlotAIList.Valid(i)) {
					if (enemySlotAIList[i].IsNeedToTag()) {
						if (CheckHeroDead(true, i, ref enemySlotAIList, ref enemyDeadAIList, ref enemyAwaiterAIList) == true) {
							break;
						}
					} else {
						isWin = false;
					}
				}
			}
		}
	}

	// 상대가 죽으면 살아있는 적 타겟으로 변경
	void UpdateTag()
	{
		// When the HUD's targeted enemy is dead, retargets to the first living enemy slot that has
		// a HUD click tag; hud.targetSlot indexes enemySlotAIList.
		var hud = HUDManager.Instance as HUDManagerEvent;
		if (hud == null) {
			return;
		}
		
		var ai = enemySlotAIList[hud.targetSlot];
		if (null != ai && ai.IsDead()) {
			for (int i = 0; i < numHeroSlot; i++) {
				if (null == enemySlotAIList[i]) continue;
				
				if (false == enemySlotAIList[i].IsDead()) {
					// 살아있는 적 찾음
					ClickTag click = hud.GetClickTag(true, enemySlotAIList[i].characterId);
					if (click != null) {
						hud.SetTargetSlot(click.index, enemySlotAIList[i]);
						break;
					}
				}	
			}
		}
	}
	
	protected override void Update()
	{
		// Nothing runs until the countdown has finished and no fade is running.
		if( IsUpdateEnabled() == false ) return;
		if( isStageGameStart == false ) return;
		if( LevelUIManager.IsFading() == true ) return;
		
		// An abusing result ends the stage as a defeat; ReserveAbusingGameOver sets
		// isStageGameOver at once, so this branch starts the coroutine only once.
		if (false == isStageGameOver && true == LevelPlayData.levelResultByAbusing)
		{
			StartCoroutine(ReserveAbusingGameOver(false, true));
			return;
		}

		UpdateRemainTime();

		if (LevelPlayData.pvpMode.IsMultiplay() == true)
		{
			UpdateMultiRule();
		}
		else
		{
			UpdateSingleRule();
		}
	}

	/// <summary>
	/// Acts only in multiplayer, for an enemy death with no enemy reserves left: it greys the slot,
	/// records the death once and refreshes the counters.
	/// </summary>
	public override void OnAIDead(AI deadAI)
	{
		if (deadAI == null) return;
		bool isEnemy = deadAI.IsEnemy();
		
		// 죽음 보너스 (승리시에만 올라감)
		if (LevelPlayData.IsMulti() && isEnemy == true && enemyAwaiterAIList.Count <= 0) {
			// 상대 슬롯으로 바꾸기
			HUDManagerEvent hudInstance = HUDManager.Instance as HUDManagerEvent;
			if (hudInstance != null) {
				hudInstance.SetHeroSlotToGrey(isEnemy, deadAI);
			}
			
			if (!enemyDeadAIList.Contains(deadAI))
				enemyDeadAIList.Add(deadAI);
			UpdateHeroCount();
		}
	}

	protected override void OnLoadLevelStart()
	{
		CreateCamera();
	}

	protected override void OnLoadLevelComplete()
	{
		CreateCamera();
		InitCamera();

		if (null != CurrentLevelSetting)
		{
			CurrentLevelSetting.Apply();
		}

		if (LevelPlayData.pvpMode.IsMultiplay() == true)
		{
			mNetAiList.Clear();

			// The local player is spawned at the blue team regen point only if the room holds no
			// OG_MyPlayer object created by this user.
			if (!MonsterNetwork.room.HasSceneObjectWithCreatorAndGroup(MonsterNetwork.player.userId, eObjectGroup.OG_MyPlayer))
			{
				// 블루팀 Spawn 설정
				var spawnPoint = LevelRoundData.Instance.GetRegenPoint(LevelPlayData.pvpMode.GetRegenPoint(false));
				NetworkController.CreateMyPlayer(spawnPoint.transform.position, spawnPoint.transform.rotation);
			}

			MonsterNetwork.netPeer.isClientLoadLevelComplete = true;
			MonsterNetwork.netPeer.RestoreViewObjects();

			// FadeIn is left to OnMultiLoadLevelComplete in multiplayer; single play fades in
			// after 0.5 s below.
			multiLoadCompleteWaiting = true;
			return;
		}

		Invoke("FadeIn", 0.5f);
	}

	/// <summary>
	/// Adds 1.5 units along the forward axis of the object named "StartPoint" to StartPoint's
	/// position. Example: a 90° Y rotation turns the offset into (1.5, 0, 0). If either object is
	/// missing, the bare offset (0, 0, 1.5) is returned.
	/// </summary>
	public override Vector3 GetStartPointPosition()
	{
		var posOffset = new Vector3(0.0f, 0.0f, 1.5f);
		var pos = StartPoint;
		if(pos == null)
			return posOffset;
		
		var rootObject = GameObject.Find("StartPoint");
		if(rootObject == null)
			return posOffset;
		
		posOffset = rootObject.transform.rotation * posOffset;
		return pos.transform.position + posOffset;
	}
	
	protected override void CreateCamera()
	{
		// Builds the camera only once, on the object holding PlayerTargetCameraSetting; it is
		// called from both load callbacks.
		if (PlayerTargetCamera.Instance != null) return;
		
		PlayerTargetCameraSetting setting = FindObjectOfType(typeof (PlayerTargetCameraSetting)) as PlayerTargetCameraSetting;
		if (null != setting)
		{
		    PlayerTargetCamera camera = setting.gameObject.AddComponent<PlayerTargetCamera>() as PlayerTargetCamera;
			camera.gameObject.transform.position = GetStartPointPosition();
			camera.Init(setting, CurrentLevelSetting.farClip);
		}
	}
	
	/// <summary>
	/// Points the camera at the active hero; non-IDLE PvP cameras also track the active enemy. Then
	/// the HUD is made to select the first enemy slot.
	/// </summary>
	void InitCamera()
	{
		if (PlayerTargetCamera.Instance == null) {
			return;
		}
		
		var heroAI = GetActiveHeroAI();
		if (heroAI == null) {
			return;
		}
		
		PlayerTargetCamera.Instance.TargetObject = heroAI.GetRootGameObject();			
	    if (PlayerTargetCamera.Instance.cameraType != CameraPVPType.IDLE) {
			PlayerTargetCameraPVP.InstancePVP.TargetEnemy = GetActiveEnemyAI().GetRootGameObject();
	    }
		else {
			PlayerTargetCamera.Instance.FixTargetPosition();
		}
		
		LevelUIManager.Instance.SetTarget(heroAI);
		
		var hud = HUDManager.Instance as HUDManagerEvent;
		hud.OnTagClick(hud.enemySlots[0]);
	}
	
	public override void FadeIn()
	{
		PlayBGM();

		SceneLoading.OnLoadLevelComplete();

		StartCoroutine("ShowPVPRoundUI");
	}

	/// <summary>
	/// Sets the round time, shows the round panel, then counts down from EventArenaStartCountdown
	/// once per second. With a network start timer under 10 s left, the count follows
	/// ceil(remainSecond - 1) each frame instead. Example: remainSecond 4.3 gives 3.3, so the count
	/// is 4. Subtracting the 1 s hide duration makes the start land near the network start time.
	/// </summary>
	IEnumerator ShowPVPRoundUI()
	{
		RemainTime = Global.constant.EventPvpRoundTime;
		LevelUIManager.Instance.PreparePVPRoundPanel();
		float durationPvpRoundPanel = LevelUIManager.Instance.GetDurationPVPRoundPanel();
		float durationHidePanel = 1;
		float maxRemainSecond = 10;

		LevelUIManager.Instance.Fade(1f, 0.8f, 0.5f);
		LevelUIManager.Instance.ShowPVPRoundPanel();

		yield return new WaitForSeconds(durationPvpRoundPanel);

		LevelUIManager.Instance.ShowCountDown(true);

		WaitForSeconds wait1Second = new WaitForSeconds(1);

		float remainTime = 0;
		int count = Global.constant.EventArenaStartCountdown;

		bool isMultiTimerValid = false;
		int lastCount = 0;
		while (true)
		{
			if (multiStartTimer != null)
			{
				remainTime = Mathf.Max(multiStartTimer.remainSecond - durationHidePanel, 0);
				// At 10 s or more left, the network timer is ignored and the local per-second
				// decrement goes on.
				isMultiTimerValid = remainTime < maxRemainSecond;
				if (isMultiTimerValid)
				{
					count = Mathf.CeilToInt(remainTime);
				}
			}
			else
			{
				isMultiTimerValid = false;
			}

			if (count <= 0)
			{
				break;
			}

			// Polled every frame on the network path, so the UI is only updated when the number
			// changes.
			if (lastCount != count)
			{
				lastCount = count;
				LevelUIManager.Instance.SetCountDown(lastCount);
			}

			if (isMultiTimerValid == true)
			{
				yield return null;
			}
			else
			{
				yield return wait1Second;
				--count;
			}
		}

		LevelUIManager.Instance.ShowCountDown(false);
		
		Global.audioMgr.PlaySFX("ui_countdown-end");

		LevelUIManager.Instance.HidePVPRoundPanel();
		LevelUIManager.Instance.Fade(0.8f, 0f, 0.5f);
		yield return new WaitForSeconds(durationHidePanel);

		PrepareGameStart();

		if(MonsterNetwork.netPeer != null)
			MonsterNetwork.netPeer.isGameStart = true;
	}
	
	/// <summary>
	/// Enables updates and control; a notice deferred by SetAIPlay before the start is shown here.
	/// </summary>
	void PrepareGameStart()
	{
		AttachAudioListener(true);
		SetUpdateEnabled(true);
		SetControlEnabled(true);
		isStageGameStart = true;
		
		if (setAIPlayNotice) {
			ShowAIPlayNotice();
		}
		ShowChatMacro(LevelPlayData.pvpMode.IsMultiplay());
	}
	
	public override GameObject GetActiveEnemyObject()
	{
		var enemyAI = GetActiveEnemyAI();
		if (null == enemyAI) {
			return null;
		}
		return enemyAI.GetRootGameObject();
	}
	
	/// <summary>
	/// This mode has no summoning points.
	/// </summary>
	public override int GetSummoningPoint(bool isEnemy)
	{
		return -1;
	}
	
	/// <summary>
	/// Returns the first living enemy; if all are dead or empty, it returns slot 0 as it is, which
	/// may be null or dead.
	/// </summary>
	public override AI GetActiveEnemyAI()
	{
		for (int i = 0; i < numHeroSlot; i++) {
			if (null != enemySlotAIList[i] && !enemySlotAIList[i].IsDead()) {
				return enemySlotAIList[i];
			}
		}
		return enemySlotAIList[0];
	}
	
	public override void SetSlot(int slot, AI ai)
	{
		if (null == ai) return;
		// On the hero side only the local player's own AIs (isMineSlot) are placed.
		if (slot >= numActiveSlot) return;
		
		AI prev = null;
		
		if (ai.IsEnemy()) {
			prev = enemySlotAIList[slot];
			enemySlotAIList[slot] = ai;
		}
		else {
			if (false == ai.isMineSlot) return;
			prev = heroSlotAIList[slot];
			heroSlotAIList[slot] = ai;
		}
		
		// If the replaced AI exists and ai's partyIndex is not Hero1 + slot (e.g. Hero1 + 1 for
		// slot 1), the two swap partyIndex values; oldIndex stays Max otherwise.
		var oldIndex = PartyIndex.TYPE.Max;
		var newIndex = PartyIndex.TYPE.Hero1 + slot;
		var isLocationMatch = (ai.partyIndex == newIndex);

		if (prev != null && !isLocationMatch) {
			oldIndex = prev.partyIndex;
			prev.partyIndex = ai.partyIndex;
			ai.partyIndex = oldIndex;
		}
		
		HUDManager.Instance.UpdateHP(ai.characterId, ai.GetHP(), ai.status.MaxHp, true);
		
		if (ai != null) {
			// Multiplayer: local slot 0 is manual, slot 1 automatic, enemies not automatic. Single
			// play: only local slot 0 is manual.
			if (true == LevelPlayData.IsMulti()) {
				if (false == ai.IsEnemy()) {
					ai.SetAutoPlayStateUsed(slot != 0);
				}
				else {
					ai.SetAutoPlayStateUsed(false);
				}
			}
			else {
				// Auto Play 초기 값
				if (slot == 0 && !ai.IsEnemy()) {
					ai.SetAutoPlayStateUsed(false);
				}
				else {
					ai.SetAutoPlayStateUsed(true);
				}
			}
			
			ai.GotoIdleState(false);
		}
	}
	
	public override bool IsTagHero(AI ai)
	{
		if (null == ai) return false;
		if (ai.IsEnemy()) {
			return enemySlotAIList.Contains(ai);
		}
		return heroSlotAIList.Contains(ai);
	}

	/// <summary>
	/// An enemy win stops the enemy's auto play and animates it. A hero win animates the active
	/// hero and hides the other hero slots and every enemy slot before the finish camera.
	/// </summary>
	public override void PlaySuccAnimations(bool isEnemy)
	{
		if (isEnemy) {
			GetActiveEnemyAI().SetAutoPlayStateUsed(false);
			GetActiveEnemyAI().PlaySuccessAnim();
		}
		else {
			GetActiveHeroAI().PlaySuccessAnim();
			
			for (int i = 0; i < numHeroSlot; i++) {
				if (i != 0 && heroSlotAIList[i] != null) {
					heroSlotAIList[i].GetRootGameObject().SetActive(false);
				}

				if (enemySlotAIList[i] != null) {
					enemySlotAIList[i].GetRootGameObject().SetActive(false);
				}
			}
		}
		
		PlayerTargetCamera.Instance.SwitchToFinishCam();
	}
	
	void UpdateHeroCount()
	{
		HUDManagerEvent hud = HUDManager.Instance as HUDManagerEvent;
		if (hud != null) {
			hud.UpdateHeroCount(EnemyDeadCount, PlayerDeadCount);
		}
	}
	
	public void AddAwaiterPlayer(AI ai)
	{
		heroAwaiterAIList.Add(ai);
	}

	public void AddAwaiterEnemy(AI ai)
	{
		// Enemies fight automatically only in single play; AddEnemySlotAI uses the same rule.
		ai.SetAutoPlayStateUsed(LevelPlayData.IsMulti() == false);
		enemyAwaiterAIList.Add(ai);
	}	
	
	/// <summary>
	/// Fills the first empty slot; when both are taken, the AI is not placed.
	/// </summary>
	public void AddHeroSlotAI(AI ai)
	{
		for (int i = 0; i < numHeroSlot; i++) {
			AI foundAi = this.GetSlotAI(i);
			if (foundAi == null) {
				SetSlot(i, ai);
				break;
			}
		}	
	}
	
	public void AddEnemySlotAI(AI ai)
	{
		ai.SetAutoPlayStateUsed(LevelPlayData.IsMulti() == false);
		enemySlotAIList.Add(ai);
	}
	
	/// <summary>
	/// Records the slot's AI as dead once, and returns false on repeat calls so each death is
	/// handled once. If reserves exist, the first one is tagged into the same slot (ByDead).
	/// Otherwise only slot 0 may swap with a later living slot (BySwap), e.g. hero slot 0 dies with
	/// no reserves and slot 1 alive. If neither applies, the slot is greyed. True means a tag
	/// started.
	/// </summary>
	bool CheckHeroDead(bool isEnemy, int slot, ref List<AI> tagList, ref List<AI> deadList, ref List<AI> awaiterList)
	{
		//죽었을 때 넣어줘야 함
		AI currenetAI = tagList[slot];
		if (deadList.Contains(currenetAI))
			return false;

		deadList.Add(currenetAI);
		UpdateHeroCount();

		if (awaiterList.Count > 0) {
			AI nextAI = awaiterList[0];

			TagPlayer(HERO_SWITCH.ByDead, slot, nextAI.IsEnemy(), -1, currenetAI, nextAI);
			return true;
		} else {
			// 자동 교체
			int swapSlot = slot == 0 ? GetNextTagHeroSlot(isEnemy, slot) : -1;
			if(swapSlot == -1) {
				// 회색으로
				HUDManagerEvent hudInstance = HUDManager.Instance as HUDManagerEvent;
				hudInstance.SetHeroSlotToGrey(isEnemy, currenetAI);
			} else {
				TagPlayer(HERO_SWITCH.BySwap, swapSlot, tagList[swapSlot].IsEnemy(), -1, currenetAI, tagList[swapSlot]);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Marks game over immediately so Update stops re-entering, then ends the stage after 1 s.
	/// </summary>
	IEnumerator ReserveAbusingGameOver(bool isWin, bool isDefeat)
	{
		isStageGameOver = true;
		yield return new WaitForSeconds(1f);
		
		GameOver(isWin, isDefeat);
	}
	
	/// <summary>
	/// Slows time to 0.7 and clears every slot AI. Equal flags mean a draw, e.g. time running out
	/// with both sides still fighting gives false/false. A defeat during AI play clears the abusing
	/// flag. Control is then disabled.
	/// </summary>
	void GameOver(bool isWin, bool isDefeat)
	{
		isStageGameOver = true;

		TimerManager.SkipAnimationEventTimeScale(true);
		TimerManager.SetTimeScale(0.7f, false, false);
		TimerManager.SetTimeScaleWeight(1f);

		for (int i = 0; i < numHeroSlot; i++) {
			if (heroSlotAIList[i] != null) {
				heroSlotAIList[i].OnClearLevel();
			}
			if(enemySlotAIList[i] != null) {
				enemySlotAIList[i].OnClearLevel();
			}
		}
		
		if ((true == isDefeat && true == isWin) || (false == isDefeat && false == isWin)) {
			LevelPlayData.levelResult = LEVEL_RESULT.Draw;
			LevelUIManager.Instance.SendMessage("OnPVPDraw");
		} else if (isDefeat) {
			// 패배 소모 없음
			if (true == isAIPlay) {
				LevelPlayData.levelResultByAbusing = false;
			}
			LevelPlayData.levelResult = LEVEL_RESULT.Loss;
			LevelUIManager.Instance.SendMessage("OnPVPDefeated");
		} else {
			LevelPlayData.levelResult = LEVEL_RESULT.Win;
			LevelUIManager.Instance.SendMessage("OnPVPWin");
		}

		SetControlEnabled(false);
	}	

	/// <summary>
	/// Searches the slots after the given one for a living hero; enemies always get -1.
	/// </summary>
	int GetNextTagHeroSlot(bool isEnemy, int slot)
	{
		if (isEnemy) {
			return -1;
		}
		
		// 다음 교체
		for (int i = slot + 1; i < numHeroSlot; i++) {
			if (isEnemy) {
				if (enemySlotAIList[i] != null && !enemySlotAIList[i].IsDead()) {
					return i;
				}
			}
			else {
				if (heroSlotAIList[i] != null && !heroSlotAIList[i].IsDead()) {
					return i;
				}
			}
		}
		
		return -1;
	}
	
	public TargetObject GetTargetEnemy()
	{
		HUDManagerEvent hud = HUDManager.Instance as HUDManagerEvent;
		return new TargetObject(enemySlotAIList[hud.targetSlot]);
	}

	/// <summary>
	/// Teammates of ai from the slot/hero list, with ai itself removed.
	/// </summary>
	public override List<AI> GetActiveTeamAIList (AI ai)
	{
		List<AI> list = new List<AI>();

		if (ai.IsEnemy ()) {
			list.AddRange(GetEnemySlotAIList());
		} else {
			list.AddRange(GetHeroAIList());
		}
		list.Remove(ai);

		return list;
	}

	public override bool IsActiveAI (AI ai)
	{
		List<AI> list = new List<AI>();

		if (ai.IsEnemy()) {
			list.AddRange(GetEnemySlotAIList());
		} else {
			list.AddRange(GetHeroAIList());
		}
		if (list == null)
			return false;

		return list.Contains(ai);
	}

	/// <summary>
	/// Finds by hero group id in this order: slot, reserves, the dead; group ids come from
	/// HeroData.ComputeHeroGroupId of characterId.
	/// </summary>
	public override AI GetHeroAllAI(int heroGroupId)
	{
		var findAi = GetHeroSlotAI(heroGroupId);
		if (null != findAi)
			return findAi;

		findAi = heroAwaiterAIList.Find((AI d) => {
			return d != null && HeroData.ComputeHeroGroupId (d.characterId) == heroGroupId;
		});
		if (null != findAi)
			return findAi;

		findAi = heroDeadAIList.Find((AI d) => {
			return d != null && HeroData.ComputeHeroGroupId (d.characterId) == heroGroupId;
		});
		if (null != findAi)
			return findAi;

		return null;
	}
	public override AI GetEnemyAllAI (int heroGroupId)
	{
		var findAi = GetEnemySlotAI(heroGroupId);
		if (null != findAi)
			return findAi;

		findAi = enemyAwaiterAIList.Find((AI d) => {
			return d != null && HeroData.ComputeHeroGroupId (d.characterId) == heroGroupId;
		});
		if (null != findAi)
			return findAi;

		findAi = enemyDeadAIList.Find((AI d) => {
			return d != null && HeroData.ComputeHeroGroupId (d.characterId) == heroGroupId;
		});
		if (null != findAi)
			return findAi;

		return null;
	}

	/// <summary>
	/// 죽은 유닛일 경우 tagAI는 awaiter에만 있음
	/// 살아있는 유닛일 경우 (강제 교체) tagAI는 slotHero에 있음
	/// </summary>
	/// <param name="targetSlot"></param>
	/// <param name="targetAI"></param>
	/// <param name="tagSlot"></param>
	/// <param name="tagAI"></param>
	/// <param name="summonPoint"></param>
	public override void OnTagPlayer(HERO_SWITCH switchType, int targetSlot, AI targetAI, int tagSlot, AI tagAI, int summonPoint)
	{
		// Only ByDead switches do work here. All reserve entries with the tagged AI's characterId
		// are removed from that side, so a reserve cannot be tagged twice. In multiplayer an enemy
		// target is also recorded as dead and counted.
		if (tagAI == null)
			return;

		//여기서는 Awaiter에 남아있는 것들을 지워준다.
		if (HERO_SWITCH.ByDead == switchType) {
			// 우선 tagAI가 어디 있는지 찾아서
			var tagList = (tagAI.IsEnemy()) ? enemyAwaiterAIList : heroAwaiterAIList;
			//소팅하며 지워줌;
			tagList.RemoveAll (d => d.characterId == tagAI.characterId);

			var targetIsEnemy = targetAI.IsEnemy();

			if (LevelPlayData.IsMulti() && targetIsEnemy) {
				if (!enemyDeadAIList.Contains (targetAI))
					enemyDeadAIList.Add (targetAI);
				UpdateHeroCount();
			}
		}
	}

	/// <summary>
	/// Network and play data are reset before the base scene change.
	/// </summary>
	public override void ExitGame(SCENE nextLobbyScene = SCENE.Lobby, float duration = 0.5f)
	{
		if(MonsterNetwork.isConnected)
		{
			MonsterNetwork.Disconnect();
			MonsterNetwork.ResetNetwork();
		}
		LevelPlayData.ResetStageIndex();
		LevelPlayData.Reset();

		base.ExitGame (nextLobbyScene, duration);
	}
	
	/// <summary>
	/// The start timer uses room.startMs and the end timer adds the round time in ms, e.g. 90 s
	/// gives startMs + 90000. A failed Setup leaves the timer null, so local timing is used. The
	/// stage fades in after 0.5 s.
	/// </summary>
	public override void OnMultiLoadLevelComplete()
	{
		multiLoadCompleteWaiting = false;
		
		LevelUIManager.Instance.HideMessage(3);

		MonsterNetwork.netPeer.CleanupUnreadyNetPlayers();		
		
		// 타이머 세팅
		if (LevelPlayData.pvpMode.IsMultiplay() == true)
		{
			multiStartTimer = new NetworkTimer();
			multiEndTimer = new NetworkTimer();

			if (false == multiStartTimer.Setup(MonsterNetwork.room.startMs))
			{
				multiStartTimer = null;
			}

			if(false == multiEndTimer.Setup(MonsterNetwork.room.startMs + (ulong)(Global.constant.EventPvpRoundTime * 1000)))
			{
				multiEndTimer = null;
			}
		}
		HUDManager.instance.SetMultiPlayerImages();
		
		Invoke("FadeIn", 0.5f);
	}
	
	public override void OnMultiGameOver(bool isSuccess, bool isTimeOut)
	{
		var enemyAI = GetActiveEnemyAI();
		if (enemyAI != null) {
			enemyAI.SetRemoteStates(false);
		}
		// On timeout the side with more summed HP across slots and reserves wins; equal totals
		// give false/false, a draw. Otherwise isSuccess decides between win and defeat.
		if (isTimeOut == true)
		{
			int heroTotalHp = GetTotalHp(false);
			int enemyTotalHp = GetTotalHp(true);

			bool success = heroTotalHp > enemyTotalHp ? true : false;
			bool fail = heroTotalHp < enemyTotalHp ? true : false;
			GameOver(success, fail);
		}
		else
		{
			GameOver(isSuccess, !isSuccess);
		}
	}

	private int GetTotalHp(bool isEnemy)
	{
		int totalHp = 0;
		if (isEnemy == true)
		{
			totalHp += GetTotalHpFromList(ref enemySlotAIList);
			totalHp += GetTotalHpFromList(ref enemyAwaiterAIList);
		}
		else
		{
			totalHp += GetTotalHpFromList(ref heroSlotAIList);
			totalHp += GetTotalHpFromList(ref heroAwaiterAIList);
		}

		return totalHp;
	}

	/// <summary>
	/// Negative HP counts as 0, so an overkilled AI cannot lower its side's total.
	/// </summary>
	private int GetTotalHpFromList(ref List<AI> list)
	{
		int hp = 0;

		if (list == null) return hp;

		int cnt = list.Count;
		for (int i = 0; i < cnt; ++i)
		{
			AI eachData = list[i];
			if (eachData == null) continue;
			hp += Mathf.Max(eachData.GetHP(), 0);
		}

		return hp;
	}
	
	/// <summary>
	/// An opponent leaving turns the match into AI play.
	/// </summary>
	public override void OnMultiLeaveUser(global::Monster.NetworkPlayer otherPlayer)
	{
		base.OnMultiLeaveUser( otherPlayer );
		
		SetAIPlay();
	}
	
	/// <summary>
	/// Acts once: a disconnect by the user counts as defeat, any other becomes AI play.
	/// </summary>
	public override void OnMultiDisconnected(bool disconnectByUser)
	{
		if (isAIPlay || isDefeat) return;
		
		if (disconnectByUser) {
			SetDefeat();
		}
		else {
			SetAIPlay();
		}
	}
	
	void SetDefeat()
	{
		isDefeat = true;
		// The abusing flag makes Update end the stage through ReserveAbusingGameOver(false, true),
		// a defeat.
		LevelPlayData.levelResultByAbusing = true;
		LevelPlayData.pvpMode.SetState(PVP_PLAYSTATE.MultiAIPlay);
		LevelPlayData.MultiPlay = false;
		
		multiStartTimer = null;
		multiEndTimer = null;
		
		if (multiLoadCompleteWaiting) {
			OnMultiLoadLevelComplete();
		}
	}
	
	/// <summary>
	/// Outside multiplayer mode it only records isAIPlay. Otherwise it takes room ownership, leaves
	/// the room and continues offline, with the enemy slots on auto play and warping on the
	/// NavMesh. The notice shows now if the match has started, else later in PrepareGameStart.
	/// </summary>
	void SetAIPlay()
	{
		isAIPlay = true;
		
		if (false == LevelPlayData.pvpMode.IsMultiplay()) return;
		
		if (isStageGameStart) {
			ShowChatMacro(false);
			ShowAIPlayNotice();
		}
		else {
			setAIPlayNotice = true;
		}
		
		MonsterNetwork.netPeer.SetRoomOwnerMine();
		MonsterNetwork.netPeer.LeaveRoom();
		LevelPlayData.pvpMode.SetState(PVP_PLAYSTATE.MultiAIPlay);
		LevelPlayData.MultiPlay = false;
		
		multiStartTimer = null;
		multiEndTimer = null;
		
		if (multiLoadCompleteWaiting) {
			OnMultiLoadLevelComplete();
		}
		
		var enemyAIList = this.GetEnemySlotAIList();
		if (enemyAIList != null) {
			int cnt = enemyAIList.Count;
			for (int i = 0; i < cnt; ++i) {
				AI ai = enemyAIList[i];
				if (ai == null) continue;
				
				ai.SetAutoPlayStateUsed(true);
				ai.SetWarpOnNavMesh(true);
			}
		}
	}

	private void UpdateSingleRule()
	{
		bool isDefeat, isWin;
		CheckResult(out isDefeat, out isWin);
		
		// Ends when no switch is running and a side has lost or time is up; a timeout with both
		// flags false becomes a draw in GameOver.
		if (false == isHeroSwitching && (isDefeat || isWin || RemainTime <= 0)) {
			if (false == IsStageGameOver()) {
				GameOver(isWin, isDefeat);
			}
		}
		else {
			UpdateTag();
			UpdateTeamBuffTime();
		}
	}
	
	private void UpdateMultiRule()
	{
		// Only the local side is auto-tagged here; the match result comes from OnMultiGameOver.
		if (!IsStageGameOver() && controlEnabled) {
			for (int i = 0; i < numHeroSlot; i++) {
				if (isHeroSwitching) break;
				
				if (heroSlotAIList[i] != null && heroSlotAIList[i].IsNeedToTag()) {
					// 우리편 자동 Tag
					if (CheckHeroDead(false, i, ref heroSlotAIList, ref heroDeadAIList, ref heroAwaiterAIList) == true) {
						break;
					}
				}
			}
		}
		
		UpdateTag();
		UpdateTeamBuffTime();
	}
	
	private void UpdateRemainTime()
	{
		// While the network end timer has time left, it sets the clock. Otherwise the scaled frame
		// time is divided by the weighted time scale, so the clock keeps near real seconds during
		// slow motion; e.g. with a weighted scale of 0.7, a 0.007 s scaled delta counts as 0.01 s.
		if (multiEndTimer != null && multiEndTimer.isRemain)
		{
			RemainTime = multiEndTimer.remainSecond;
		}
		else if (IsStageGameOver() == false)
		{
			RemainTime -= Time.deltaTime / TimerManager.GetTimeScaleWithWeight();
		}

		LevelUIManager.Instance.SetTimer(RemainTime);
	}
}
