/*
 * Runs the end-of-stage result screen. Show picks the clear path or the fail path from
 * LevelPlayData.levelResult. On a clear, SetupPlayers lines the heroes up for the camera, and
 * three seconds later ShowClearResult fills the labels and reward slots from finishStageResult,
 * which must already be assigned by then. The ShowRank coroutine then reveals the grades and hero
 * exp, and ApplySeqExcute queues follow-up popups in Global.executor under
 * EXECUTOR_TIME.STAGE_CLEAR, each advanced through NextExcute. On a fail, the revive, guide and
 * exit buttons lead either back into play through OnMessageRevivalOk or out through a FinishStage
 * packet and ExitFail. nextStageId, directUpgradeHeroGroupId and a PlayerPrefs string carry state
 * between these steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Several methods here are reached by string: StartCoroutine("SetupPlayers"),
/// Invoke("ShowClearResult"), Invoke("PlayStageClearEndFrame"), and popup callbacks such as
/// "NextExcute", "ReqBuddy" and "GoHiddenStageInfo". Renaming any of them breaks the call without a
/// compile error.
/// </summary>
public class LevelResultPanel : MonoBehaviour {
	public GameObject successPanel;
	public GameObject failPanel;
	public GameObject failCarePanel;
	public GameObject successRewardItemPivot;

	/// <summary>
	/// Indexed in step with grades: ShowClearResult loops over grades.Count and touches
	/// gradeIcons[i] with the same index, so this array needs at least as many entries as grades.
	/// </summary>
	public GameObject[] gradeIcons;

	public UILabel clearTimeLabel;
	public UILabel goldLabel;
	public UILabel shieldExpLabel;

	/// <summary>
	/// RefreshButtons treats index 2 as next mission and index 1 as retry, and lays the active
	/// buttons out from the last index down. The array therefore needs at least three entries.
	/// </summary>
	public UIButton[] buttons;
	public GameObject taken;
	public UITexture takenTexture;
	public UILabel takenLevel;
	public HeroGrade takenGrade;
	public GameObject takenTier;
	public UIButton takenButton;
	public GameObject takenHighlight;

	public UILabel stageName;

	/// <summary>
	/// Looped count sound played while hero exp rises in ShowRank. StopExpCountSound stops it once
	/// every open hero slot reports done, and ApplySeqExcute stops it as well in case it is still
	/// playing.
	/// </summary>
	public AudioSource audioCountLoop;

	public GameObject vipBonus;
	public GameObject bestConditionCoin;

	public SpecialMissionAttainment specialMissionAttainment;
	public HiddenStageAttainment hiddenStageAttainment;

	/// <summary>
	/// SetupPlayers writes the hero rows by slot (0 left, 1 active hero, 2 right), so slots 0 to 2
	/// are the ones filled with hero data.
	/// </summary>
	public List<LevelResultHeroInfo> heroInfoes = new List<LevelResultHeroInfo>();
	public List<GameObject> grades = new List<GameObject>();

	public GameObject allianceReward;
	public UILabel allianceXP;

	/// <summary>
	/// Assigned from outside before ShowClearResult runs. ShowClearResult, SetPickupItemInfo
	/// (success mode) and PlayBestCondition all dereference it, and it is kept out of Unity
	/// serialization.
	/// </summary>
	[System.NonSerialized][HideInInspector]
	public FinishStageResult finishStageResult = null;

	public ShieldLevelBonusRewardItem shieldLevelBonusRewardItem;

	public GameObject objDailyHeroMapCount;
	public UIProgressBar progressBarDailyHeroMapCount;
	public UILabel lbDailyHeroMapCount;
	public UILabel lbDailyHeroMapCountDesc;

	public GameObject dailyStageAttainment;

	public UILabel failGoldLabel;
	public GameObject failRewardItemPivot;
	public UILabel failOwnCashLabel;
	public UILabel failRevivalCashLabel;
	public UILabel failStageName;

	public GameObject stageUnlockPanel;
	public GameObject btnRevive;
	public GameObject btnFreeRevive;
	public UILabel lbFreeReviveDesc;

	/// <summary>
	/// A single instance, overwritten field by field before each LevelResultRewardItem.Init call in
	/// AddRewardItem.
	/// </summary>
	private RewardData rewardData = new RewardData();
	/// <summary>
	/// Set by RefreshButtons and read by OnClickNextMission. 0 means there is no next stage, and
	/// the next button is only shown when it is above 0.
	/// </summary>
	private int nextStageId = 0;
	/// <summary>
	/// Number of StopExpCountSound callbacks received; compared with the number of open hero slots
	/// to decide when to stop the count sound.
	/// </summary>
	private int endExpCount = 0;
	private bool enablePlayExpCount = false;

	private Animation stageClearAnim;

	/// <summary>
	/// Hero group picked for the direct-upgrade popup. 0 means none, and when several candidates
	/// qualify the smallest group id is kept.
	/// </summary>
	private int directUpgradeHeroGroupId = 0;

	/// <summary>
	/// PlayerPrefs key whose value is a comma-separated list of "groupId-grade" pairs, for example
	/// "17-3,42-1".
	/// </summary>
	private static string directUpgradePlayerPrefabsKey = "directUpgradeHero";

	/// <summary>
	/// Looked up again on every access rather than cached; null when no user was taken (TakenUserId
	/// 0) or when FindUserData finds nothing.
	/// </summary>
	UserData takenUser
	{
		get
		{
			if( LevelPlayData.TakenUserId == 0 ) {
				return null;
			} else {
				return Global.userMgr.FindUserData( LevelPlayData.TakenUserId );
			}
		}
	}
	public GameObject hudCamera
	{
		get
		{
			return LevelUIManager.Instance.hudTextCamera;
		}
	}
	public GameObject gameCamera
	{
		get
		{
			return LevelUIManager.Instance.hudMainCamera;
		}
	}

	private void Retry() 
	{
		LevelManager.Instance.RetryGame();		
	}

	/// <summary>
	/// On a clear, a pending stage-clear dialog event may take over the click. A STAGE_OUT dialog
	/// sends the player to StageReady without going through GotoMission. Otherwise the same stage
	/// is replayed through GotoMission.
	/// </summary>
	public void OnClickRetry()
	{
		// 선행 클리어 스테이지 처리
		if( LevelPlayData.levelResult == LEVEL_RESULT.Clear ) 
		{
			if( StageResultDialog.ProcessDialogEventStageClear( StageResultDialog.EventType.StageRetry ) == true ) {
				return;
			}
			if( StageResultDialog.IsDialogEvent( DIALOG_POINT.STAGE_OUT ) ) {
				LevelManager.Instance.ExitGame( SCENE.StageReady, 0.5f );
				return;
			}
		}

		GotoMission( LevelPlayData.StageIndex );
	}

	/// <summary>
	/// A forced lobby wins over everything else. Otherwise the hidden-stage state for stageIndex
	/// must be OK: on error a popup is shown whose callback sends "GoToLobby" to the LevelManager
	/// object, and StageIndex is left unchanged. Only after the check passes is StageIndex switched
	/// and StageReady loaded.
	/// </summary>
	public void GotoMission( int stageIndex ) {
		if( LevelManager.Instance.IsForceLobby() ) {
			LevelManager.Instance.ExitGame( SCENE.Lobby, 0.5f );						
		} else {
			MyHiddenStageData.EnableResult enableResult = Global.me.hiddenStage.GetRemainResult( stageIndex );
			if( enableResult != MyHiddenStageData.EnableResult.OK ) {
				Global.me.hiddenStage.ShowErrorPopupByEnableResult( enableResult,
					( LevelManager.Instance as Component ).gameObject, "GoToLobby" );
				
				return;
			}

			LevelPlayData.StageIndex = stageIndex;

			LevelManager.Instance.ExitGame( SCENE.StageReady, 0.5f );			
		}
	}

	/// <summary>
	/// nextStageId comes from RefreshButtons, which runs in ShowClearResult, so this is only
	/// meaningful after the clear result has been shown.
	/// </summary>
	public void OnClickNextMission() 
	{
		// 선행 클리어 스테이지 처리
		if( LevelPlayData.levelResult == LEVEL_RESULT.Clear && StageResultDialog.ProcessDialogEventStageClear( StageResultDialog.EventType.StageNextMission ) == true ) {
			return;
		}		
		GotoMission( nextStageId );
	}

	/// <summary>
	/// Any result other than Fail goes to the lobby after the dialog check. On Fail this calls
	/// ExitFail directly, without the FinishStage packet that OnClickFailExit sends.
	/// </summary>
	public void OnClickExit() {
		if( LevelPlayData.levelResult != LEVEL_RESULT.Fail ) {
			// 선행 클리어 스테이지 처리
			if( StageResultDialog.ProcessDialogEventStageClear( StageResultDialog.EventType.StageExit ) == true ) {
				return;
			}

			LevelManager.Instance.ExitGame( SCENE.Lobby, 0.5f );			
		} else {
			ExitFail();
		}
	}

	/// <summary>
	/// When a hidden stage has been found, the player must confirm before the fail is reported. The
	/// OK button calls SendFinishStageFail by name, and cancel leaves the panel as it is.
	/// </summary>
	public void OnClickFailExit() {
		if( Global.me.hiddenStage.IsFind ) {
			Global.popup.ShowOkCancel( Localization.Get( "HIDDENSTAGE_16" ), gameObject, "SendFinishStageFail", string.Empty );						
		} else {
			SendFinishStageFail();
		}
	}

	/// <summary>
	/// Closes the battle log and records Fail before the packet is built. FinishStage is sent with
	/// 0 and this gameObject as the receiver.
	/// </summary>
	public void SendFinishStageFail() {
		BattleLogManager.StageEnd();
		LevelPlayData.SetResult( LEVEL_RESULT.Fail );

		Global.packetTransfer.FinishStage( gameObject, 0 );
	}

	/// <summary>
	/// Stops level updates and input first, so nothing moves behind the popups. If any hero
	/// levelled up, ExitFail runs when the level-up popup closes; otherwise it runs at once.
	/// </summary>
	public void OnMessageFinishStage( FinishStageResult result ) {
		LevelManager.Instance.SetUpdateEnabled( false );
		LevelManager.Instance.SetControlEnabled( false );

		if( result.IsLevelUpHeroExist() == true ) {
			Global.GetPrefab<HeroLevelUpPopup>().Show( result.before, result.after, delegate() {
				ExitFail();
			}, 0 );
		} else {
			ExitFail();
		}
	}

	/// <summary>
	/// Game-over handling is left to LevelUIManager through a SendMessage by method name.
	/// </summary>
	private void ExitFail() {
		LevelUIManager.Instance.SendMessage( "OnMonsterNet_GameOver" );
	}

	/// <summary>
	/// If the stage data is missing, the cost check is skipped and the Revival packet is sent
	/// directly. Otherwise, cash below reviveCost offers the in-game cash shop instead. For
	/// example, reviveCost 50 with 30 cash opens the shop prompt.
	/// </summary>
	public void OnClickRevival() {
		StageData stageData = Global.db.GetStageData( LevelPlayData.StageIndex );
		if( stageData != null && stageData.reviveCost > Global.me.Cash ) {
			Global.popup.ShowOkCancel( Localization.Get("SYS_NOTENOUGH_CASH"), 
				delegate() { 
					StartCoroutine( "ShowShopPopup" );
				} );
		} else {
			Global.packetTransfer.Revival ( gameObject );
		}		
	}

	/// <summary>
	/// Opens the cash shop page and yields a single frame; nothing runs after the yield.
	/// </summary>
	IEnumerator ShowShopPopup()
	{
		ShopViewPopup popup = Global.GetPrefab<ShopViewPopup>();
		popup.Show( SHOP_TYPE.INGAME_CHARGE, SHOP_CATEGORY.CASH, REWARD_TYPE.CASH );

		yield return null;
	}

	/// <summary>
	/// The free revive sends no packet and goes straight to the revive steps. UsedFreeRevive is
	/// then set so FailRoutine will not offer a free revive again during this level.
	/// </summary>
	public void OnClickFreeRevival()
	{
		OnMessageRevivalOk();

		// 무료 부활 했다
		LevelManager.Instance.UsedFreeRevive = true;
	}

	/// <summary>
	/// Undoes what Show did: it turns the HUD and game cameras back on, reactivates both result
	/// panels and hides this panel, then hands control back to LevelManager.Revival.
	/// </summary>
	public void OnMessageRevivalOk() {
		NGUITools.SetActive( hudCamera, true );
		NGUITools.SetActive( gameCamera, true );

		successPanel.SetActive( true );
		failPanel.SetActive( true );
		NGUITools.SetActive( gameObject, false );

		LevelManager.Instance.Revival();
	}

	public void OnClickFailCareGetHero()
	{
		SendFinishStageFail();
	}

	/// <summary>
	/// Raid stages never use the fail-care panel.
	/// </summary>
	private bool CanCareRoutine()
	{	
		return !LevelPlayData.IsRaid();
	}

	/// <summary>
	/// Entry point for both outcomes. It remembers the stage as PrevStageIndex, resets the time
	/// scale, hides the in-game cameras and pauses the game. A result that is neither Clear nor
	/// Fail stops after these shared steps.
	/// </summary>
	public void Show() {
		LevelPlayData.PrevStageIndex = LevelPlayData.StageIndex;

		TimerManager.SetTimeScale ( 1.0f, false, false );

		NGUITools.SetActive( hudCamera, false );
		NGUITools.SetActive( gameCamera, false );

		LevelUIManager.Instance.PauseGame( false, true );

		VibrationManager.Vibrate();

		if( LevelPlayData.levelResult == LEVEL_RESULT.Clear ) {
			successPanel.SetActive( false );
			failPanel.SetActive( false );
			failCarePanel.SetActive( false );

			StartCoroutine( "SetupPlayers" );
			stageName.text = LevelPlayData.StageName;

			DialogData.ResetSeenDialog( LevelPlayData.StageIndex );

			LevelManager.Instance.SummonEndIntrusionAlly();
		} else if( LevelPlayData.levelResult == LEVEL_RESULT.Fail ) {
			// Fail-care is shown only outside raids and when the player's data allows it;
			// otherwise the normal fail screen with revive options is shown.
			if( CanCareRoutine() == true && Global.me.IsEnableFailCareStart() == true ) {
				FailCareRoutine();
			} else {
				FailRoutine();
			}

			// The stage stat report includes the friend's hero id, level and user id only when a
			// friend was summoned and can still be found; every other case sends zeros.
			if( LevelPlayData.summonFriend ) {
				UserData takenUser = Global.userMgr.FindUserData( LevelPlayData.TakenUserId );
				if( takenUser != null ) {
					Global.packetTransfer.StatStageClear( LevelPlayData.StageIndex, takenUser.HeroId, takenUser.HeroLevel, takenUser.userId );
				} else {
					Global.packetTransfer.StatStageClear( LevelPlayData.StageIndex, 0, 0, 0 );
				}
			} else {
				Global.packetTransfer.StatStageClear( LevelPlayData.StageIndex, 0, 0, 0 );
			}
		}
	}

	private void FailCareRoutine()
	{
		successPanel.SetActive( false );
		failPanel.SetActive( false );
		failCarePanel.SetActive( true );			
	}

	private void FailRoutine()
	{		
		// Fills the fail screen: gold shows only the coins picked up so far, then come the revive
		// cost, the player's current cash and the items picked up during play.
		Global.audioMgr.PlaySFX( "Stage_failed_cntnd", 0f, false );
		Global.audioMgr.PlayBGM( "Stage_BGM_Failed", true, -1f );		

		successPanel.SetActive( false );
		failPanel.SetActive( true );
		failCarePanel.SetActive( false );
		failStageName.text = LevelPlayData.StageName;

		failGoldLabel.text = LevelPlayData.ItemDrop.GetPickCoin().ToString();

		StageData stageData = Global.db.GetStageData( LevelPlayData.StageIndex );
		if( stageData != null ) {
			failRevivalCashLabel.text = CommonUtil.GetRequiredCash( stageData.reviveCost );
		} else {
			failRevivalCashLabel.text = "UNKNOWN";
		}

		int ownCash = Global.me.Cash;
		failOwnCashLabel.text = CommonUtil.GetNumFromLanguage( ownCash );

		SetPickupItemInfo( failRewardItemPivot, true );

		// Keeps failOwnCashLabel current while the fail screen is open, for example after buying
		// cash from the shop prompt.
		Global.Event.addEventListener( CUSTOM_EVENT.CASH_CHANGED, gameObject, "OnEventCashChanged", 9999999 );		

		// 부활 정보표시
		bool enableFreeRevive = false;
		// A free revive is offered only if none was used this level and the shield level is at or
		// below the constant. For example, with a constant of 10 and shield level 8, the free
		// button and its description show and the paid button hides; at shield level 11 only the
		// paid button shows.
		if( LevelManager.Instance.UsedFreeRevive == false )
		{
			if( Global.me.ShieldLevel <= Global.constant.StageReviveFreeShieldLevel )
			{
				enableFreeRevive = true;
			}
		}

		if( btnRevive )
		{
			btnRevive.SetActive( !enableFreeRevive );
		}

		if( btnFreeRevive )
		{
			btnFreeRevive.SetActive( enableFreeRevive );
		}

		if( lbFreeReviveDesc )
		{
			lbFreeReviveDesc.gameObject.SetActive( enableFreeRevive );

			if( enableFreeRevive )
			{
				lbFreeReviveDesc.text = string.Format( Localization.Get("LB_STAGE_REVIVE_FREE"), Global.constant.StageReviveFreeShieldLevel );
			}
		}
	
		// In auto-test the paid revive path runs at once. Otherwise, when no free revive is
		// offered and the guide is not switched off, touches are blocked for 1.5 s and the growing
		// guide popup opens after the same delay.
		if( ConfigUI.autoTest ) {			
			OnClickRevival();
		} else {
			if( enableFreeRevive == false && ConfigUI.DontShowGrowingGuide == false ) {
				UICamera.DisableTouchEvent( 1.5f );
				Invoke( "ShowGrowingGuidePopup", 1.5f );
			}
		}
	}

	private void ShowGrowingGuidePopup() {
		Global.GetPrefab<GrowingGuidePopup>().Show( false );
	}

	/// <summary>
	/// The button passes true, while the automatic popup from FailRoutine passes false.
	/// </summary>
	public void OnClickGuilde() {
		Global.GetPrefab<GrowingGuidePopup>().Show( true );
	}

	/// <summary>
	/// exitScene is set whatever OnClickFailExit does, even when it only opens a confirmation popup
	/// that the player then cancels.
	/// </summary>
	public void OnClickHero() {
		OnClickFailExit();
		
		LevelUIManager.Instance.exitScene = SCENE.HeroManage;
	}

	/// <summary>
	/// Unlike OnClickHero, this reports the fail without the hidden-stage confirmation, then sets
	/// the target scene and the tutorial flag.
	/// </summary>
	public void GotoHeroInfo() 
	{
		SendFinishStageFail();
		LevelUIManager.Instance.exitScene = SCENE.heroinfo_intergration;
		Tutorial.isHeroInfoDesc = true;		
	}

	/// <summary>
	/// Reads the current cash from Global.me instead of from the event payload.
	/// </summary>
	void OnEventCashChanged( CustomEvent evt ) {
		int nextCash = Global.me.Cash;

		failOwnCashLabel.text = nextCash.ToString();
	}

	/// <summary>
	/// Only buttons that are currently active are changed, so buttons hidden by RefreshButtons keep
	/// their enabled state. takenButton is included when present.
	/// </summary>
	private void SetButtonEnable( bool enable ) {
		foreach( UIButton btn in buttons ) {
			if( btn.gameObject.activeSelf == true ) {
				btn.isEnabled = enable;
			}
		}

		if( takenButton ) {
			takenButton.isEnabled = enable;
		}
	}

	/// <summary>
	/// Stages the victory scene. It resets the exp-count state, ends the friend summon and
	/// broadcasts LEVEL_CLEARED. The line-up point is the boss regen position at the active hero's
	/// height. The active hero is stopped from transforming, warped there and made the camera
	/// target, and the other heroes are placed one frame later.
	/// </summary>
	private IEnumerator SetupPlayers() {
		endExpCount = 0;
		enablePlayExpCount = false;

		LevelManager.Instance.summoners.EndSummon( false, PartyIndex.TYPE.Friend, 0, true );

		Global.Event.dispatchEvent( new CustomEventObj( CUSTOM_EVENT.LEVEL_CLEARED, null, null ) );

		Vector3 p = LevelRoundData.Instance.GetBossRegenPoint().transform.position;
		AI activeAI = LevelManager.Instance.GetActiveHeroAI();
		p.y = activeAI.GetPosition().y;

		int partyIndex = 0;
		for(int i=0; i<heroInfoes.Count; i++)
		{
			heroInfoes[i].Hide();
		}

		TransformationBehaviour.Stop( ref activeAI );
		activeAI.navAgent.Warp( p );
		PlayerTargetCamera.Instance.TargetObject = activeAI.GetRootGameObject();

		yield return null;

		List<AI> aiList = LevelManager.Instance.GetHeroAIList( false );
		int numAI = aiList.Count;
		int slot = 0;

		// Every hero gets its buffs cleared and faces yaw -180. The active hero takes slot 1 and
		// plays its success animation. The first other hero goes to slot 0 at (-1.3, 0, 1.3) from
		// the point, and every later one goes to slot 2 at (1.3, 0, 1.3).
		for( int i = 0; i < numAI; i++ ) {
			AI ai = aiList[ i ];
			if( ai == null ) {
				continue;
			}

			if( ai.buffManager != null ) {
				ai.buffManager.ClearAllBuff();
			}

			if( ai == activeAI ) {
				slot = 1;
				ai.PlaySuccessAnim();
			} else {
				ai.GetRootGameObject().SetActive( true );
				ai.GotoIdleState( true );
				ai.StopAni();
				ai.PlayDefaultAni( true, false );

				if( partyIndex == 0 ) {
					slot = 0;
					ai.navAgent.Warp( p + new Vector3( -1.3f, 0, 1.3f ) );
				} else {
					slot = 2;
					ai.navAgent.Warp( p + new Vector3( 1.3f, 0, 1.3f ) );
				}

				if( ai.aniCtrl.IsExist( "succ02" ) == true ) {
					CommonUtil.HideRemoveInLobbyObj( ai.GetRootGameObjectTransform() );
				}

				partyIndex++;
			}

			ai.GetRootGameObjectTransform().rotation = Quaternion.Euler( 0, -180, 0 );

			// The guard compares the list position i with heroInfoes.Count, while the data is
			// written to heroInfoes[slot].
			if( i < heroInfoes.Count ) {
				MyHeroInfo heroInfo = Global.me.GetHero( ai.characterId );
				if( heroInfo != null ) {
					heroInfoes[ slot ].SetData( heroInfo, StopExpCountSound );
				}
			}			
		}

		// Exp counting and its loop sound are enabled only when the stage grants exp and is not a
		// tutorial.
		if( LevelPlayData.IsGainExp() && !LevelPlayData.IsTutorial() ) {
			enablePlayExpCount = true;
		}

		PlayerTargetCamera.Instance.InstantMove();

		// The result panel appears three seconds after the heroes are staged.
		Invoke( "ShowClearResult", 3.0f );
	}

	/// <summary>
	/// Plays the panel clip ("LevelResult_Bonus" on bonus stages), and if it starts, schedules
	/// PlayStageClearEndFrame 0.1 s after the clip length. It then fills every clear label from
	/// finishStageResult and starts ShowRank.
	/// </summary>
	private void ShowClearResult() {
		successPanel.SetActive( true );

		stageClearAnim = successPanel.GetComponent<Animation>();
		if( stageClearAnim != null )
		{
			string aniName = null;
			if( LevelPlayData.IsBonus() == false )
			{
				aniName = "LevelResult";
			}
			else
			{
				aniName = "LevelResult_Bonus";
			}

			if( stageClearAnim.Play( aniName ) )
			{
				Invoke ("PlayStageClearEndFrame", stageClearAnim[aniName].length + 0.1f );						
			}
		}

		failPanel.SetActive( false );


		shieldExpLabel.text = finishStageResult.addShieldExp.ToString();

		// All grade stars and icons start hidden; ShowRank reveals them one at a time.
		int gradeIconCount = grades.Count;
		for( int i = 0; i < gradeIconCount; i++ ) {
			grades[i].gameObject.SetActive( false );
			gradeIcons[i].SetActive( false );
		}

		bool clearNew = false;
		
		// clearNew stays false unless clear-reward data exists for this stage and rank. ClearStage
		// updates the stage play info and reports whether this was a new clear, which later drives
		// the unlock panel, the unlock tutorial and the alliance prompt.
		StageClearRewardData stageClearData = Global.db.GetStageClearRewardData( LevelPlayData.StageIndex, LevelPlayData.ResultRank );
		if( stageClearData != null ) {
			clearNew = Global.me.stagePlayInfo.ClearStage( LevelPlayData.StageIndex, LevelPlayData.ResultRank );
		}

		goldLabel.text = finishStageResult.addCoinGame.ToString();

		// The alliance row is shown only for a positive alliance exp.
		allianceReward.SetActive( finishStageResult.allianceExp > 0 );
		if( finishStageResult.allianceExp > 0 ) {
			allianceXP.text = finishStageResult.allianceExp.ToString();
		}

		SetPickupItemInfo( successRewardItemPivot, false );

		clearTimeLabel.enabled = ( LevelPlayData.levelResult == LEVEL_RESULT.Clear );

		if( clearTimeLabel.enabled ) {
			clearTimeLabel.text = TimerManager.GetTimeString( LevelPlayData.ClearTime, false );
		}

		if( shieldLevelBonusRewardItem != null )
		{
			shieldLevelBonusRewardItem.Show( finishStageResult.stageUserLevelClearReward );
		}

		// RefreshButtons must run here because it sets nextStageId. SetTakenUser decides whether
		// the friend-request step in ApplySeqExcute can fire.
		RefreshButtons();
		SetTakenUser();
		SetDailyHeroCount();

		StartCoroutine( ShowRank( clearNew ));
	}

	/// <summary>
	/// The counter row shows only when the daily hero-map count changed. The bar is the remaining
	/// count divided by the daily limit: 3 remaining of 5 gives 0.6 and the label "3/5".
	/// </summary>
	private void SetDailyHeroCount()
	{
		if( objDailyHeroMapCount )
		{
			objDailyHeroMapCount.SetActive( LevelPlayData.isChangedDailyHeroMapCount );		
		}

		if( LevelPlayData.isChangedDailyHeroMapCount == true )
		{
			StageData stageData = Global.db.GetStageData( LevelPlayData.StageIndex );
			if( stageData != null && stageData.isDailyRewardHeroMapLimit == true )
			{
				int todayStageRemainHeroMapCount = Global.me.stagePlayInfo.GetTodayStageRemainHeroMapCount( stageData.stageId );				
				if( progressBarDailyHeroMapCount )
				{
					progressBarDailyHeroMapCount.value = (float)todayStageRemainHeroMapCount / (float)stageData.dailyRewardHeroMapLimit;		
				}

				if( lbDailyHeroMapCount )
				{
					lbDailyHeroMapCount.text = string.Format ("{0}/{1}", todayStageRemainHeroMapCount, stageData.dailyRewardHeroMapLimit );
				}

				if( lbDailyHeroMapCountDesc )
				{
					lbDailyHeroMapCountDesc.text = string.Format( Localization.Get("MSG_DAILY_HERO_MAP"), todayStageRemainHeroMapCount );
				}
			}
		}
	}

	/// <summary>
	/// Works out which exit buttons apply. On bonus stages the next stage counts only if its bonus
	/// is open. A forced lobby, an active hidden-stage tutorial, or a full daily attainment on a
	/// daily stage each hide both the next and the retry paths.
	/// </summary>
	private void RefreshButtons() {
		nextStageId = Global.db.GetNextStageIndex( LevelPlayData.StageIndex );

		if( LevelPlayData.IsBonus() == true && nextStageId != 0 ) {
			if( Global.me.stagePlayInfo.IsBonusOpen( nextStageId ) == false ) {
				nextStageId = 0;
			}
		}

		StageData currentStage = Global.db.GetStageData( LevelPlayData.StageIndex );
		STAGE_TYPE stageType = currentStage != null ? currentStage.stageType : STAGE_TYPE.None;

		dailyStageAttainment.SetActive( stageType == STAGE_TYPE.DailyMission );

		bool isForceLobby = LevelManager.Instance.IsForceLobby();
		if( !isForceLobby ) {
			isForceLobby = IsActiveHiddenStage();
		}

		if( !isForceLobby && dailyStageAttainment.activeSelf ) {
			isForceLobby = Global.me.FullDailyStageAttainment;
		}
		
		// Next mission needs a real next stage (id above 0) that is playable, with no forced
		// lobby.
		buttons[ 2 ].gameObject.SetActive( nextStageId > 0 && 
			Global.me.stagePlayInfo.IsPlayable( nextStageId ) && 
			( isForceLobby == false ) );

		// Because && binds tighter than ||, a SpecialMission stage shows retry whatever the other
		// three conditions are. Other stages need to be playable, not force the lobby and not be a
		// bonus stage.
		buttons[ 1 ].gameObject.SetActive( ( stageType == STAGE_TYPE.SpecialMission ) || 
			( Global.me.stagePlayInfo.IsPlayable( LevelPlayData.StageIndex ) ) && 
			( isForceLobby == false ) && 
			(!LevelPlayData.IsBonus()) ); // 보너스 스테이지에서는 다시하기가 필요 없다..ㅠ

		// Right-aligns the active buttons from button 2's current x, 240 apart. For example, with
		// all three active and button 2 at x 300, the buttons land at 300, 60 and -180. If button
		// 2 is hidden, the next active button takes its place.
		float xPos = buttons[ 2 ].transform.localPosition.x;
		for( int i = buttons.Length - 1; i >= 0; i-- ) {
			if( buttons[ i ].gameObject.activeSelf == true ) {	
				Extensions.SetLocalPositionX( buttons[ i ].transform, xPos );
				xPos -= 240f;
			}
		}
	}

	/// <summary>
	/// Buttons stay disabled for the whole reveal. Each grade i is shown when rank &gt; i, with 0.3
	/// s before its icon: rank 2 of 3 shows two stars over 0.6 s. Bonus stages hide the grade rows'
	/// parents instead. After 0.6 s more the exp bars and count sound start.
	/// </summary>
	IEnumerator ShowRank( bool clearNew ) {
		int rank = LevelPlayData.ResultRank;

		SetButtonEnable( false );

		int numGrade = grades.Count;
		if( LevelPlayData.IsBonus() == true )
		{
			numGrade = 0;
			gradeIcons[ 0 ].transform.parent.gameObject.SetActive( false );
			grades[ 0 ].transform.parent.gameObject.SetActive( false );		
		}
		else
		{
			for( int i = 0; i < numGrade; i++ ) {			
				bool isActive = rank > i;

				grades[ i ].gameObject.SetActive( isActive );
				if( isActive ) {
					yield return new WaitForSeconds( 0.3f );

					if( gradeIcons[i] != null ) {
						gradeIcons[ i ].SetActive( true );	
					}
				}
			}
		}

		yield return new WaitForSeconds( 0.6f );

		int numHero = heroInfoes.Count;
		for( int i = 0; i < numHero; i++ ) {
			if( null != heroInfoes[ i ] ) {
				heroInfoes[ i ].ShowExp();
			}
		}

		if( enablePlayExpCount && audioCountLoop ) {
			Global.audioMgr.PlaySFX( audioCountLoop, true );
		}

		specialMissionAttainment.SetData( LevelPlayData.StageIndex );
		hiddenStageAttainment.HiddenStageSetData( LevelPlayData.StageIndex );

		// Both branches wait 4.5 s in total; the best-condition branch plays its highlight 3.5 s
		// in.
		if( LevelPlayData.HasBestConditionLevelHero() ) {
			yield return new WaitForSeconds( 3.5f );

			PlayBestCondition();
			yield return new WaitForSeconds( 1f );
		} else {
			yield return new WaitForSeconds( 4.5f );
		}

		// The unlock panel stays up for 1.8 s, and only when ShowStageUnlockPanel actually filled
		// it.
		if( ShowStageUnlockPanel( clearNew ) ) {
			yield return new WaitForSeconds( 1.8f );

			stageUnlockPanel.SetActive( false );
		}

		// Buttons are re-enabled before the popup sequence starts, so they are usable behind the
		// popups.
		SetButtonEnable( true );

		ApplySeqExcute( clearNew );

		if( Global.TestPlayer.IsTestPlayerForEditor && Global.me.isConnected == false ) {
			Global.TestPlayer.RetryTest();
		}

		// Auto-test goes on to the next mission when autoTestNext is set and a next stage exists,
		// and retries the stage otherwise.
		if( ConfigUI.autoTest ) {
			if( ConfigUI.autoTestNext && Global.db.GetNextStageIndex( LevelPlayData.StageIndex ) > 0 ) {
				OnClickNextMission();
			} else {
				Retry();
			}
		}
	}

	/// <summary>
	/// 히든 스테이지 튜토리얼 할 수 잇는 상태인지 검사한다.
	/// </summary>
	private bool IsActiveHiddenStage()
	{
		// True only while the hidden-stage activation tutorial is not cleared and the found hidden
		// group is the tutorial group. RefreshButtons treats this as a forced lobby, and
		// ShowHiddenStageFound runs the tutorial instead of the normal popup.
		return !Global.Tutorial.IsClear( TUTORIAL_MAINSTEP.ACTIVATE_HIDDEN_STAGE )	&&
			Global.me.hiddenStage.FindGroupId == Global.constant.TutorialOpenHiddenGroup;
	}
	

	private void ShowAutoStartStage_CountDown()
	{
		// Shows the auto-start countdown when SetCountDown accepts the next taken friend id, and
		// hides it otherwise.
		if( Global.GetPrefab<AutoStartStageCountDown>().SetCountDown( Global.me.autoStartStage.GetNextTakenFriendId(), gameObject ) ){
			Global.GetPrefab<AutoStartStageCountDown>().Show();
		}else{			
			Global.GetPrefab<AutoStartStageCountDown>().Hide();
		}			
	}

	/// <summary>
	/// Broadcasts SPECIALMISSION_CHANGED with the stage's chapter when the stage data is found,
	/// then continues to the auto-start countdown if auto-start is on.
	/// </summary>
	public void EnterSpecialMissionHotTimeOk()
	{
		StageData stageData = Global.db.GetStageData( LevelPlayData.StageIndex );
		if( stageData != null ) {
			CustomEventObj eventObj = new CustomEventObj(  CUSTOM_EVENT.SPECIALMISSION_CHANGED, null, null );
			eventObj.arguments["chapter"] = stageData.chapter;
			Global.Event.dispatchEvent( eventObj );
		}

		if( Global.me.autoStartStage.On ) {
			ShowAutoStartStage_CountDown();
		}
	}

	private void ShowSpecialMissionComplete()
	{
		// Queued as a sequenced STAGE_CLEAR step. OK sends EnterSpecialMissionHotTime with the
		// stage act and this object as receiver.
		Global.executor.Register( delegate () {
			Global.popup.ShowOkCancel( Localization.Get( "MSG_RELAY_STAGE_5" ), delegate () { 
				StageData stageData = Global.db.GetStageData( LevelPlayData.StageIndex );
				if( stageData != null ) {
					int act = stageData != null ? stageData.stageAct : 0;
					Global.packetTransfer.EnterSpecialMissionHotTime( gameObject, act );
				}
			});
		}, EXECUTOR_TIME.STAGE_CLEAR, 0, EXECUTOR_TYPE.SEQ );
	}

	private void ShowHeroMapWarning()
	{
		// On OK, marks this stage as the one whose hero-map alert was acknowledged, then moves on
		// to the auto-start countdown.
		Global.executor.Register( delegate () {
			Global.popup.ShowOkCancel( Localization.Get( "MSG_RELAY_STAGE_2" ), delegate () { 
				Global.me.autoStartStage.AlertSkipStageId_heromap = LevelPlayData.StageIndex;

				ShowAutoStartStage_CountDown();
			});
		}, EXECUTOR_TIME.STAGE_CLEAR, 0, EXECUTOR_TYPE.SEQ );
	}

	/// <summary>
	/// Builds and starts the STAGE_CLEAR popup queue. Each Show* call registers a sequenced step
	/// only if its condition holds, and each step's popup calls NextExcute, by delegate or by
	/// method name, to advance. Shield level-up is registered first.
	/// </summary>
	private void ApplySeqExcute( bool clearNew ) {
		if( audioCountLoop ) {
			Global.audioMgr.StopSFX( audioCountLoop );
		}

		ShowShieldLevelUp();

		// With auto-start on, only level-ups, the hidden-stage find and the auto-start decision
		// are queued. The special-mission and hero-map alerts take priority over the plain
		// countdown.
		if( Global.me.autoStartStage.On ) {
			ShowLevelUpHeroes ();

			// When the hidden-stage popup is skipped for auto play, the found count is still
			// increased as ShowHiddenStageFound would do, except during the hidden-stage tutorial.
			if( ConfigUI.IsSkipAutoPlayHiddenStageFind == false ) {
				ShowHiddenStageFound ();			
			} else {
				if( Global.me.hiddenStage.IsFind && !IsActiveHiddenStage()) {				
					Global.me.hiddenStage.Increase();
				}
			}

			if( Global.me.autoStartStage.CheckCondition( LevelPlayData.StageIndex ) ) {
				if( Global.me.autoStartStage.IsShowAlertMaxSpecialMission( LevelPlayData.StageIndex ) ) {
					ShowSpecialMissionComplete();
				} else if( Global.me.autoStartStage.IsShowAlertMaxHeroMapOfDay( LevelPlayData.StageIndex ) ) {
					ShowHeroMapWarning();
				} else {
					Global.executor.Register( delegate () {
						ShowAutoStartStage_CountDown ();
					}, EXECUTOR_TIME.STAGE_CLEAR, 0, EXECUTOR_TYPE.SEQ );	
				}
			}else{
				Global.executor.Register( delegate () {
					Global.me.autoStartStage.CheckCondition( LevelPlayData.StageIndex, true );
				}, EXECUTOR_TIME.STAGE_CLEAR, 0, EXECUTOR_TYPE.SEQ );	
			} 

		} else {
			// Manual play queues, in this order: unlock tutorial (new clear), friend request,
			// condition shop, direct hero upgrade, level-ups, alliance join (new clear, no
			// alliance), hidden stage, shield lab and special-mission max.
			if( clearNew ) {
				Global.Tutorial.ShowUnlockTutorial( LevelPlayData.StageIndex, gameObject );
			}

			ShowRequestFriend();
			ShowConditionShop();
			ShowHeroDirectUpgrade();
			ShowLevelUpHeroes();

			if( clearNew && !Global.me.myAlliance.Has ) {
				ShowJoinAlliance();
			}
			ShowHiddenStageFound();
			ShowShieldLabUsable();
			ShowSpecialMissionAttainmentMax();
		}

		// Starts running the steps registered above.
		Global.executor.Exec( EXECUTOR_TIME.STAGE_CLEAR );
	}

	private void ShowJoinAlliance() {
		// Fires only on the stage that unlocks alliances. The popup routes to GoToAllianceBattle
		// or NextExcute.
		if( LevelPlayData.StageIndex == Global.constant.UnlockAllianceStageId ) {
			Global.executor.Register( delegate () {
				Global.GetPrefab<JoinAlliancePopup>().Show( gameObject, "GoToAllianceBattle", "NextExcute" );
			}, EXECUTOR_TIME.STAGE_CLEAR, 0, EXECUTOR_TYPE.SEQ );
		}
	}

	private void ShowRequestFriend() {
		// Checked when the step is registered: a friend was summoned, the friend list is not full,
		// and SetTakenUser showed the taken panel. OK calls ReqBuddy and cancel calls NextExcute.
		if ( LevelPlayData.summonFriend == true && Global.userMgr.IsMax() == false && taken.activeSelf ) {
			Global.executor.Register( delegate () {		
				Global.popup.ShowOkCancel( string.Format(Localization.Get("FRIEND_10"), takenUser.nick ), gameObject, "ReqBuddy", "NextExcute" );
			}, EXECUTOR_TIME.STAGE_CLEAR, 0, EXECUTOR_TYPE.SEQ );
		}
	}

	private void ShowHeroDirectUpgrade()
	{
		if( directUpgradeHeroGroupId != 0 )
		{
			Global.executor.Register( delegate () {
				{
					// The target grade is the hero's start grade when the player does not own the
					// group yet, and the owned grade + 1 otherwise. The pair is saved before the
					// popup, so SetDirectUpgradeHeroId will skip this group and grade later.
					int grade = 0;
					MyHeroInfo hero = Global.me.GetHeroByGroupId( directUpgradeHeroGroupId );
					if( hero == null )
					{
						HeroList.Desc desc = Global.heroList.GetHeroDesc( directUpgradeHeroGroupId );
						grade = desc.startGrade;
					}
					else
					{
						grade = hero.Grade + 1;
					}

					SaveDirectHeroUpgrade( directUpgradeHeroGroupId, grade );

					if( hero == null )
					{
						Global.GetPrefab<DirectHeroUpgradePopup>().ShowGetHero( directUpgradeHeroGroupId, delegate() { 
							NextExcute();
						}); 	
					}
					else
					{
						Global.GetPrefab<DirectHeroUpgradePopup>().ShowEvolutionHero( directUpgradeHeroGroupId, delegate() { 
							NextExcute();
						}); 	
					}
				}
			}, EXECUTOR_TIME.STAGE_CLEAR, 0, EXECUTOR_TYPE.SEQ );
		}
	}

	private void ShowConditionShop()
	{
		// Takes the highest-priority condition shop entry for CLEAR_STAGE. An id of 0 counts as
		// none.
		ConditionShopData conditionShopData = Global.db.GetConditionShopDataWithPriority( CALL_TYPE.CLEAR_STAGE );
		if( conditionShopData != null && conditionShopData.id != 0 ) {
			Global.executor.Register( delegate () {		
				Global.GetPrefab<ConditionShopPopup>().Show( conditionShopData.id );

				// The sequence moves on when the UI collision stack empties, that is, once the
				// shop popup and anything it opened have closed.
				Global.UiCollisionManager.onEmptyStackDelegate = new CameraCollisionManager.OnEmptyStackDelegate( NextExcute );
			}, EXECUTOR_TIME.STAGE_CLEAR, 0, EXECUTOR_TYPE.SEQ );
		}
	}

	private void ShowHiddenStageFound() {
		// During the hidden-stage tutorial, AddTutorial runs now, at registration, while the
		// tutorial end runs later as a step. Otherwise the found count is increased now, and the
		// step offers GoHiddenStageInfo or close.
		if( Global.me.hiddenStage.IsFind ) {
			if( IsActiveHiddenStage() ) {
				Global.executor.Register( delegate () { 
					Global.Tutorial.End( TUTORIAL_MAINSTEP.ACTIVATE_HIDDEN_STAGE, delegate() {
						NextExcute();
					});
				}, EXECUTOR_TIME.STAGE_CLEAR, 0, EXECUTOR_TYPE.SEQ );

				Global.me.hiddenStage.AddTutorial();
			}
			else
			{
				Global.me.hiddenStage.Increase();

				Global.executor.Register( delegate () {
					Global.popup.ShowOkCancel( Localization.Get( "HIDDENSTAGE_17" ), Localization.Get( "HIDDENSTAGE_01" ), Localization.Get("BTN_CLOSE"), gameObject, "GoHiddenStageInfo", "NextExcute" );
				}, EXECUTOR_TIME.STAGE_CLEAR, 0, EXECUTOR_TYPE.SEQ );
			}
		}
	}

	private void ShowSpecialMissionAttainmentMax()
	{
		if( SpecialMission.IsAttainmenMax( LevelPlayData.StageIndex ) ) {
			ShowSpecialMissionComplete();
		}
	}

	private void ShowShieldLabUsable()
	{
		// Only on the shield-lab unlock stage and only on its first clear.
		if( LevelPlayData.StageIndex == Global.constant.UnlockShieldLabStageId && 
			Global.me.stagePlayInfo.IsFirstClear( LevelPlayData.StageIndex ) == true ) {

			Global.executor.Register( delegate() {
				Global.popup.ShowOk( Localization.Get( "TUTO_STEP_DESC_1451" ), gameObject, "NextExcute" );
			}, EXECUTOR_TIME.STAGE_CLEAR, 0, EXECUTOR_TYPE.SEQ );				
		}
	}

	private void ShowShieldLevelUp()
	{
		// The flag is cleared when the step is registered, so the popup is queued once.
		if( Global.me.bShowShieldLevelPopup ){
			Global.executor.Register( delegate () {
				ShieldLvUpPopup.Show( gameObject, "NextExcute", Global.me.autoStartStage.On );
			}, EXECUTOR_TIME.STAGE_CLEAR, 0, EXECUTOR_TYPE.SEQ );
			Global.me.bShowShieldLevelPopup = false;
		}
	}

	/// <summary>
	/// The list is created only when some hero row reports a level-up, so nothing is registered
	/// otherwise. The popup gets 5 as its last argument when auto-start is on, and 0 otherwise.
	/// </summary>
	private void ShowLevelUpHeroes() {		
		List<HeroLevelUpInfo> levelUpHeroes = null;

		int count = heroInfoes.Count;
		for( int i = 0; i < count; i++ ) {
			if( heroInfoes[i].IsLevelUp() ) {
				if( levelUpHeroes == null ) {
					levelUpHeroes = new List<HeroLevelUpInfo>();
				}

				levelUpHeroes.Add( new HeroLevelUpInfo( heroInfoes[i].GetHeroInfo(), heroInfoes[i].GetOriginLevel() ) );
			}
		}

		if( levelUpHeroes != null ) {
			Global.executor.Register( delegate () {
				Global.GetPrefab<HeroLevelUpPopup>().Show( levelUpHeroes, delegate() {
					NextExcute();
				}, Global.me.autoStartStage.On ? 5 : 0 );
			}, EXECUTOR_TIME.STAGE_CLEAR, 0, EXECUTOR_TYPE.SEQ );
		}
	}

	/// <summary>
	/// Advances the STAGE_CLEAR sequence. Every queued popup's close path ends here.
	/// </summary>
	public void NextExcute() {
		Global.executor.Next( EXECUTOR_TIME.STAGE_CLEAR );
	}

	private void GoHiddenStageInfo() {
		// A pending stage-clear dialog event may take over before the hidden-stage scene loads;
		// GoToAllianceBattle below does the same with the Alliance scene.
		if( StageResultDialog.ProcessDialogEventStageClear( StageResultDialog.EventType.HiddenStage ) == true ) {			
			return;
		}

		LevelManager.Instance.ExitGame( SCENE.HiddenStage, 0.5f );
	}

	private void GoToAllianceBattle() {
		if( StageResultDialog.ProcessDialogEventStageClear( StageResultDialog.EventType.Alliance ) == true ) {
			return;
		}

		LevelManager.Instance.ExitGame( SCENE.Alliance, 0.5f );
	}

	/// <summary>
	/// Waits delay seconds (1 by default), then adds the reward slot; AddRewardItem's result is not
	/// used.
	/// </summary>
	private IEnumerator AddRewardItemRoutine( REWARD_TYPE rewardType, int value, int qty, GameObject pivot, GameObject prefab, float x, bool additionalReward = false, float delay = 1.0f ) {
		yield return new WaitForSeconds( delay );

		AddRewardItem( rewardType, value, qty, pivot, prefab, x, additionalReward );
	}

	/// <summary>
	/// Returns false without touching the pivot when the quantity is 0 or an item reward has id 0,
	/// so callers can skip that slot. Otherwise it reuses a disabled child of the pivot if there is
	/// one, or instantiates the prefab.
	/// </summary>
	private bool AddRewardItem( REWARD_TYPE rewardType, int value, int qty, GameObject pivot, GameObject prefab, float x, bool additionalReward = false, bool isFirstReward = false ) {
		if( qty == 0 ) {
			return false;
		}

		if( rewardType == REWARD_TYPE.ITEM && value == 0 ) {
			return false;
		}

		rewardData.type = rewardType;
		rewardData.qty = qty;
		rewardData.value = value;

		GameObject obj = pivot.GetDisabledChild();
		if( obj != null ) {
			obj.SetActive( true );
		} else {
			obj = Instantiate( prefab, Vector3.zero, Quaternion.identity ) as GameObject;
		}

		obj.transform.parent = pivot.transform;
		// Slots are placed along x at local z 1, with scale reset after reparenting.
		obj.transform.localPosition = new Vector3( x, 0, 1 );
		obj.transform.localScale = Vector3.one;		

		LevelResultRewardItem rewardItem = obj.GetComponent<LevelResultRewardItem>();
		rewardItem.Init( rewardData );

		// Bonus stages tag non-first rewards as bonus rewards, and Dimension Rift stages tag them
		// as rift rewards. Everything else, including any first-clear reward, uses the first-clear
		// style with additionalReward passed through. A plain drop on a normal stage ends up as
		// SetFirstClearReward(false).
		if( LevelPlayData.IsBonus() == true && isFirstReward == false )
		{
			rewardItem.SetBonusClearReward( additionalReward );
		}
		else if( LevelPlayData.IsDimensionRift() && isFirstReward == false )
		{
			rewardItem.SetDimensionRiftClearReward( additionalReward );
		}
		else
		{
			rewardItem.SetFirstClearReward( additionalReward );
		}

		// vipBonus is set by SetPickupItemInfo before the slots are added, so every slot in a VIP
		// result gets the yellow, 1.4-scaled count.
		if( vipBonus.activeSelf ) {
			rewardItem.SetItemCountFormat( CommonUtil.RGBToColor( 242, 219, 34 ), 1.4f );
		}

		rewardItem.ShowEffect( rewardData, obj );
		rewardItem.ShowExtraTextWithRewardData( rewardData );

		return true;
	}
	
	private void SetDirectUpgradeHeroId( int heroMapId )
	{
		// Treats the reward id as a hero map id. An Ownable group is a candidate at its start
		// grade, and an owned evolution-stage group without tier upgrade is a candidate at its
		// owned grade + 1. A candidate counts only if that group and grade pair is not in
		// PlayerPrefs yet. Candidates 42 and 17 leave 17.
		HeroData dbHeroData = Global.db.GetHeroDataByHeroMapId( heroMapId, -1 );
		if( dbHeroData != null )
		{
			HeroList.Desc desc = Global.heroList.GetHeroDesc( dbHeroData.groupId );
			if( desc != null )
			{
				int addUpdateHeroGroupId = 0;
				bool included = true;

				if( desc.Ownable ) // 바로 업그레이드 시킬수 잇는것?
				{
					addUpdateHeroGroupId = dbHeroData.groupId;
					included = IsPlayerPrefabsDirectHeroUpgrade( addUpdateHeroGroupId, desc.startGrade );
				}
				else if( desc.Evolution && !desc.TierUpgrade ) // 진화단계 이면서 아직 배신은 아닌놈
				{
					MyHeroInfo existHero = Global.me.GetHeroByGroupId( dbHeroData.groupId );
					if( existHero != null )
					{
						addUpdateHeroGroupId = dbHeroData.groupId;
						included = IsPlayerPrefabsDirectHeroUpgrade( addUpdateHeroGroupId, existHero.Grade + 1 );
					}
				}

				if( addUpdateHeroGroupId > 0 && !included )
				{
					if( directUpgradeHeroGroupId > 0 ) // 하나로만 테스트 되기때문에 숫자가 가장 작은로 한다.
					{
						directUpgradeHeroGroupId = Mathf.Min( directUpgradeHeroGroupId, addUpdateHeroGroupId );
					}
					else
					{
						directUpgradeHeroGroupId = addUpdateHeroGroupId;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Subtracts a separately shown reward from the aggregated counts, keyed by the reward's value.
	/// A count of 5 minus qty 2 leaves 3, and minus qty 5 removes the entry. Missing keys and null
	/// rewards change nothing.
	/// </summary>
	private void ExcludeRewardItem( ref Hashtable itemCounts, RewardData excludeData )
	{
		if( excludeData == null ) {
			return;
		}

		if( itemCounts.ContainsKey( excludeData.value ) ) {
			int count = (int)itemCounts[ excludeData.value ] - excludeData.qty;
			if( count <= 0 ) {
				itemCounts.Remove( excludeData.value );
			} else {
				itemCounts[ excludeData.value ] = count;
			}
		}
	}

	/// <summary>
	/// 결과창 보상물 셋팅
	/// </summary>
	private void SetPickupItemInfo( GameObject pivot, bool fail ) 
	{
		// Rebuilds the reward slots under pivot: it disables the old children, aggregates item
		// counts by id, lays out up to ten slots and appends bonus, first-clear and rift rewards.
		// On success it also picks the direct-upgrade candidate.
		pivot.DisableAllChild();

		GameObject prefab = AssetBundleLoader.Load<GameObject>( "ui/LevelResultRewardItem.prefab" );

		Hashtable itemCounts = new Hashtable();

		if( fail ) {
			// 실패할 경우에는 지금까지 획득한 아이템을 보여준다.
			foreach( KeyValuePair< int, DropInfo > pair in LevelPlayData.ItemDrop.pickTable ) {
				// Items flagged instanceItem and id 0 are left out of the fail summary.
				DropInfo dropInfo = pair.Value;
				if( dropInfo.instanceItem || dropInfo.itemId == 0 )
				{
					continue;
				}

				if( itemCounts.ContainsKey( dropInfo.itemId ) ) {
					itemCounts[ dropInfo.itemId ] = (int)itemCounts[ dropInfo.itemId ] + dropInfo.itemCount;
				} else {
					itemCounts.Add( dropInfo.itemId, dropInfo.itemCount );
				}
			}
		} else {
			// 서버에 의해 결정된 아이템 드랍을 보여준다.
			if( finishStageResult.rewardItemList != null ) {
				// The success view starts from the server's reward list, then removes the
				// intrusion, first-clear, shield-level and rift rewards, because those are shown
				// by their own widgets or slots and would otherwise appear twice.
				int count = finishStageResult.rewardItemList.Count;

				MyItem item;
				for( int i = 0; i < count; i++ ) {
					item = finishStageResult.rewardItemList[i];
					if( item == null ) {
						continue;
					}

					if( itemCounts.ContainsKey( item.itemId ) ) {
						itemCounts[ item.itemId ] = (int)itemCounts[ item.itemId ] + item.itemCount;
					} else {
						itemCounts.Add( item.itemId, item.itemCount );
					}
				}

				LevelResultIntrusionReward intrusionReward = gameObject.GetComponent<LevelResultIntrusionReward>();
				if( intrusionReward != null && LevelPlayData.ItemDrop != null )
				{
					ExcludeRewardItem( ref itemCounts, LevelPlayData.ItemDrop.intrusionAllyReward );
					ExcludeRewardItem( ref itemCounts, LevelPlayData.ItemDrop.intrusionEnemyReward );
					intrusionReward.SetReward( LevelPlayData.ItemDrop );
				}

				ExcludeRewardItem( ref itemCounts, finishStageResult.firstClearReward );
				ExcludeRewardItem( ref itemCounts, finishStageResult.stageUserLevelClearReward );

				if( finishStageResult.dimensionRiftExtraRewardList != null )
				{
					int dimensionRiftExtraRewardCount = finishStageResult.dimensionRiftExtraRewardList.Count;
					for(int i = 0; i < dimensionRiftExtraRewardCount; i++ )
					{
						ExcludeRewardItem( ref itemCounts, finishStageResult.dimensionRiftExtraRewardList[i] );
					}
				}
			}
		}

		if( fail == false && Global.me.vipSystem.vipMultiplier > 1 ) {
			vipBonus.SetActive( true );
		} else {
			vipBonus.SetActive( false );
		}

		// At most ten aggregated slots, 120 apart. Fail mode centres them: four items start at
		// -(4*120)/2+60 = -180, giving -180, -60, 60 and 180. Success mode starts at 0 and grows
		// right. Items that AddRewardItem rejects do not use up a slot.
		int slotCount = Mathf.Min( itemCounts.Count, 10 );
		float addPos = 120;

		float startPos = fail ? ( -( slotCount * addPos ) * 0.5f + 60 ) : 0;

		foreach( DictionaryEntry entry in itemCounts ) {
			int itemId = (int)entry.Key;
			int count = (int)entry.Value;

			if( !AddRewardItem( REWARD_TYPE.ITEM, itemId, count, pivot, prefab, startPos, false ) ) {
				continue;
			}

			slotCount--;
			if( slotCount <= 0 ) {
				break;
			}

			startPos += addPos;
		}

		if( LevelPlayData.IsBonus() == true )
		{
			BonusStageData bonusStageData = Global.db.bonusStageTable[LevelPlayData.StageIndex];			

			// The bonus drops are shown only when the clear time is within the stage's reward
			// time. For example, rewardTime 60 with ClearTime 45 qualifies. Each drop is shifted
			// one slot right before it is added.
			if( bonusStageData != null 
			 && LevelPlayData.ClearTime <= bonusStageData.rewardTime)
			{
				if( LevelPlayData.ItemDrop.bonusDropTable != null )
				{
					for( int i = 0 ; i< LevelPlayData.ItemDrop.bonusDropTable.Count; ++i )
					{
						LevelItemDropData drop = LevelPlayData.ItemDrop.bonusDropTable[i];
						startPos += addPos;

						AddRewardItem( REWARD_TYPE.ITEM, drop.ItemId, drop.ItemCount, pivot, prefab, startPos, false );
					}
				}
			}
		}
		else if( finishStageResult != null )
		{
			// 최초 드랍 보상
			if( finishStageResult.firstClearReward != null ) 
			{
				// The first-clear reward goes one slot past the last item, flagged both as
				// additional and as the first reward.
				startPos += addPos;
				AddRewardItem( finishStageResult.firstClearReward.type, finishStageResult.firstClearReward.value, finishStageResult.firstClearReward.qty, pivot, prefab, startPos, true, true );
			}

			if(finishStageResult.dimensionRiftExtraRewardList != null)
			{
				int dimensionRiftExtraRewardCount = finishStageResult.dimensionRiftExtraRewardList.Count;
				for(int i = 0; i < dimensionRiftExtraRewardCount; i++)
				{
					RewardData rewardData = finishStageResult.dimensionRiftExtraRewardList[i];
				
					startPos += addPos;
					AddRewardItem( rewardData.type, rewardData.value, rewardData.qty, pivot, prefab, startPos, true );
				}
			}
		}

		// The tutorial reward stage wipes the saved direct-upgrade record. On other successful
		// clears, each remaining item id, the intrusion rewards and the first-clear reward are
		// checked as direct-upgrade candidates before ApplySeqExcute reads
		// directUpgradeHeroGroupId.
		if( LevelPlayData.StageIndex == Global.constant.TutorialRewardStage )
		{
			PlayerPrefs.DeleteKey( directUpgradePlayerPrefabsKey );
		}
		else
		{
			if( fail == false )
			{
				IDictionaryEnumerator it = itemCounts.GetEnumerator();
				while( it.MoveNext() )
				{
					int itemId = (int)it.Key;
					int count = (int)it.Value;

					if( itemId == 0 || count == 0 )
					{
						continue;
					}				
			
					SetDirectUpgradeHeroId( itemId );
				}
				
				if( LevelPlayData.ItemDrop.intrusionAllyReward != null )
				{
					SetDirectUpgradeHeroId( LevelPlayData.ItemDrop.intrusionAllyReward.value );
				}

				if( LevelPlayData.ItemDrop.intrusionEnemyReward != null )
				{
					SetDirectUpgradeHeroId( LevelPlayData.ItemDrop.intrusionEnemyReward.value );
				}

				if( finishStageResult.firstClearReward != null )
				{
					SetDirectUpgradeHeroId( finishStageResult.firstClearReward.value );
				}
			}
		}
	}

	private void SetTakenUser() {
		if( taken == null ) {
			return;
		}

		// The taken panel shows only for a taken user who is not already a friend, is not a dummy
		// and has hero data. ShowRequestFriend later depends on this panel being active.
		if( takenUser != null && !takenUser.IsFriend && !takenUser.IsDummy && takenUser.heroData != null ) {
			taken.SetActive( true );

			CommonUtil.SetCharacterTexture( takenTexture, takenUser.heroData );
			takenLevel.text = string.Format( Localization.Get( "COMMON_LV" ), takenUser.HeroLevel );

			takenGrade.SetGrade( takenUser.Grade, takenUser.AwakenLevel );

			if( takenTier != null ) {
				takenTier.SetActive( takenUser.heroData.IsNewTier );
			}
		} else {
			taken.SetActive( false );
		}
	}

	/// <summary>
	/// A full friend list shows an error instead. The confirmation has no cancel target, so
	/// cancelling simply closes it.
	/// </summary>
	public void OnClickTakenUserFriend() {
		if( Global.userMgr.IsMax() == true ) {
			Global.popup.ShowOk( Localization.Get( "FRIEND_ERROR_03" ) );
			return;
		}

		Global.popup.ShowOkCancel( string.Format( Localization.Get( "FRIEND_10" ), takenUser.nick ), gameObject, "ReqBuddy" );
	}

	private void ReqBuddy() {
		Global.packetTransfer.ReqBuddy( gameObject, LevelPlayData.TakenUserId );
	}

	private void ReqBuddyOk( string text ) {
		// Reads "buddy" from the JSON reply. The taken user is marked REQUEST only if the ids
		// match, but the button is disabled and the sequence advanced either way.
		long buddy = JsonUtil.GetValueLong( text, "buddy" );

		if( takenUser.userId == buddy ) {
			takenUser.state = USER_STATE.REQUEST;

			Global.nmlog.FriendRequest( buddy );
		}

		UnAbleTakenButton();
		NextExcute();
	}

	private void ReqBuddyFail( string errorCode ) {
		// The error popup returns to NextExcute so the sequence continues.
		PacketErrorcode.ShowFriendErrorPopup( errorCode, takenUser.nick, gameObject, "NextExcute");

		UnAbleTakenButton();
	}

	private void UnAbleTakenButton() {
		takenButton.isEnabled = false;

		if( takenHighlight ) {
			takenHighlight.SetActive( false );
		}
	}

	/// <summary>
	/// Passed to each hero row as its exp-done callback. The open slots are recounted on every
	/// call, and the loop sound stops when the number of calls reaches that count: with three open
	/// slots, the third call stops it and turns counting off.
	/// </summary>
	private void StopExpCountSound() {
		if( enablePlayExpCount ) {
			endExpCount++;

			int numOpenSlot = 0;
			foreach( LevelResultHeroInfo heroInfo in heroInfoes ) {
				if( heroInfo.IsOpen() ) {
					numOpenSlot++;
				}
			}

			if( numOpenSlot == endExpCount ) {
				if( audioCountLoop ) {
					Global.audioMgr.StopSFX( audioCountLoop );
				}

				enablePlayExpCount = false;
			}
		}
	}

	private bool ShowStageUnlockPanel( bool clearNew ) {
		// Always hidden first. Only a new clear can fill it, and the return value tells ShowRank
		// whether to hold it for 1.8 s.
		stageUnlockPanel.SetActive( false );

		if( clearNew ) {
			return StageData.SetUnlockModeText( LevelPlayData.StageIndex, stageUnlockPanel );
		}

		return false;
	}

	private void PlayBestCondition() {
		// Swaps in the final coin amount in orange, then passes the same colour and a 1.4 value to
		// every hero row.
		goldLabel.text = finishStageResult.addCoinFinal.ToString();
		goldLabel.color = CommonUtil.RGBToColor( 255, 121, 62 );

		if( bestConditionCoin != null ) {
			bestConditionCoin.SetActive( true );
		}

		for( int i = 0; i < heroInfoes.Count; i++ ) {
			heroInfoes[ i ].PlayBestCondition( goldLabel.color, 1.4f );
		}
	}

	//애니메이션이 끝난 상태로 만들기 위해 작성됐다.
	private void PlayStageClearEndFrame() {		
		// The clip is restarted and its time set to its length, so the panel rests on the last
		// frame.
		if( stageClearAnim != null )
		{
			string aniName = null;
			if( LevelPlayData.IsBonus() == false )
			{
				aniName = "LevelResult";
			}
			else
			{
				aniName = "LevelResult_Bonus";
			}

			if( stageClearAnim.Play( aniName ) )
			{
				stageClearAnim[aniName].time = stageClearAnim[aniName].length;
			}
		}
	}


	private void SaveDirectHeroUpgrade( int heroGroupId, int grade )
	{
		// Appends a "groupId-grade" pair without checking for duplicates. An empty record plus
		// (17, 3) gives "17-3", and adding (42, 1) then gives "17-3,42-1".
		string directHeroUpgradeString = PlayerPrefs.GetString( directUpgradePlayerPrefabsKey );
		string addString = string.Empty;		
		if( directHeroUpgradeString == null || directHeroUpgradeString == string.Empty )
		{
			addString = string.Format ("{0}-{1}", heroGroupId.ToString(), grade.ToString());
		}
		else
		{
			addString = string.Format ("{0},{1}-{2}", directHeroUpgradeString, heroGroupId.ToString(), grade.ToString());
		}

		PlayerPrefs.SetString( directUpgradePlayerPrefabsKey, addString );
	}

	private bool IsPlayerPrefabsDirectHeroUpgrade( int heroGroupId, int grade )
	{		
		// Matches pairs as exact strings and ignores entries that do not split into exactly two
		// parts. With "17-3,42-1", (42, 1) is true and (42, 2) is false; an empty record is always
		// false.
		string directHeroUpgradeString = PlayerPrefs.GetString( directUpgradePlayerPrefabsKey );
		if( directHeroUpgradeString == null || directHeroUpgradeString == string.Empty )
		{
			return false;
		}
		else
		{
			string[] heroString = directHeroUpgradeString.Split (',');
			
			if( heroString != null )
			{
				for( int i = 0; i < heroString.Length; ++i )
				{
					string[] jobString = heroString[i].Split ('-');
					
					if( jobString != null && jobString.Length == 2 )
					{
						if( jobString[0] == heroGroupId.ToString() && jobString[1] == grade.ToString() )
						{
							return true;
						}
					}
				}
			}
		}
		
		return false;
	}
}
