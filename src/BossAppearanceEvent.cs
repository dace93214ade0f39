/*
 * Runs the boss intro cutscene. CheckToPlay is the entry point: it returns early if the cutscene
 * has already played, or if a trigger is registered for the current level and the call did not
 * come from that trigger. Otherwise it pauses level updates and either shows a BOSS_START dialog
 * first, resuming through OnEndDialogBossStart, or calls Play directly. Play takes over cameras,
 * audio and hero control, then starts the PlayAni coroutine for the camera, effect, music and
 * skill animations. Stop undoes all of this and fires the close callback once; it runs on a click,
 * on any controller button while the cutscene is shown, or two seconds after the animations when
 * autoplay is on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossAppearanceEvent : MonoBehaviour
{
	public UILabel bossName;
	public GameObject approachAniRoot;
	public GameObject frontParticle;
	public GameObject uiPanel;
	public float playBossAniDelay = 1.5f;		//연출의 마지막 단계가 시작되기 전에 지연되는 시간
	
	// Data Structure
	[HideInInspector]
	public System.Collections.Generic.Dictionary<int, GameObject> triggerTable = null;

	private OnCloseDelegate onCloseDelegate = null;

	public delegate void OnCloseDelegate();

	/// <summary>
	/// UI camera objects that Play switches off and Stop switches back on, in list order.
	/// </summary>
	private List<GameObject> disableUICamera = new List<GameObject>();

	private BoxCollider collider = null;
	private AI bossAI = null;
	/// <summary>
	/// Set only in Play and never cleared in this class, so each instance plays its cutscene at
	/// most once.
	/// </summary>
	private bool played = false;

	//외부에서 접근용 프로퍼티
	public bool IsActive
	{
		get { return this.gameObject.activeSelf; }
	}

	public void AddDisableUICamera(GameObject uiCam)
	{
		disableUICamera.Add(uiCam);
	}

	/// <summary>
	/// Keys the trigger by the current level and replaces any earlier one. CheckToPlay checks only
	/// whether the key exists, not the stored object.
	/// </summary>
	public void AddTrigger(GameObject obj)
	{
		// 혹시나 데이터 할당이 잘못되지 않았을 때 방어코드
		if (triggerTable == null) triggerTable = new System.Collections.Generic.Dictionary<int, GameObject>();

		if (triggerTable.ContainsKey(LevelRoundData.Instance.currentLevel)) {
			triggerTable[LevelRoundData.Instance.currentLevel] = obj;
		}
		else {
			triggerTable.Add(LevelRoundData.Instance.currentLevel, obj);
		}
	}

	public void CheckToPlay(AI ai, bool callByTrigger = false, OnCloseDelegate onCloseDelegate = null)
	{
		if (played) return;
		// A registered trigger for this level blocks every call except one made with callByTrigger
		// true.
		if (callByTrigger == false && triggerTable != null && triggerTable.ContainsKey(LevelRoundData.Instance.currentLevel)) return;
		// Stop is the only place here that turns this off again.
		TimerManager.SkipAnimationEventTimeScale(true);
		// UI 포지션 방식과 TimerManager.SkipAnimationEvent의 동시 사용은 고려하지 않는다.
		// 즉, TimerManager.SetTimeScale 포지션값이 사용되는 맵에선 BossAppearanceEvent를 사용하지 않는다.
		TimerManager.SetTimeScale(1);

		// Level updates stay off until Stop turns them back on, even while the dialog is showing.
		LevelManager.Instance.SetUpdateEnabled(false);

		this.onCloseDelegate = onCloseDelegate;

		DialogGroupData dialogGroupData = Global.db.GetDialogGroupData(LevelPlayData.StageIndex, DIALOG_POINT.BOSS_START);
		if (dialogGroupData != null && dialogGroupData.IsEnable()) {
			// Each preloaded mob's target is cleared and target updates are turned off for the
			// whole dialog. OnEndDialogBossStart turns them back on.
			for (int i = 0; i < LevelRoundData.Instance.preloadedMobList.Count; ++i) {
				LevelRoundData.Instance.preloadedMobList[i].targetObject.SetNull();
			}
			
			AI.enableUpdateTarget = false;
			Global.dialog.SetData(dialogGroupData.groupId, delegate() {
				OnEndDialogBossStart();
			});

			// The boss is only stored here, and control is locked. Play runs later from the dialog
			// callback.
			SetBossAI(ai);
		}
		else {
			Play(ai);
		}

		if (LevelUIManager.Instance)
		{
			LevelUIManager.Instance.ShowEnemyTarget(false);
		}
	}

	/// <summary>
	/// Play runs only if SetBossAI stored a boss. On level 0, the start panel is shown afterwards
	/// if it has not finished yet.
	/// </summary>
	private void OnEndDialogBossStart() {
		AI.enableUpdateTarget = true;

		if (bossAI != null) {
			Play(bossAI);
		}

		if (LevelRoundData.Instance.currentLevel == 0 && !LevelUIManager.Instance.showStartPanelEnded) {
			LevelManager.Instance.StartCoroutineShowStartPanel();
		}
	}

	private void SetBossAI(AI ai) {
		// The first boss stored is kept, so repeated calls during a dialog do not replace it.
		if (bossAI == null) {
			bossAI = ai;
			LevelManager.Instance.SetControlEnabled(false);
		}
	}

	private void Play(AI ai)
	{
		// The object must be inactive when Play is called; it becomes active below and stays
		// active until Stop.
		if (gameObject.activeSelf) return;
		if (played) return;
		played = true;
		// UI 포지션 방식과 TimerManager.SkipAnimationEvent의 동시 사용은 고려하지 않는다.
		// 즉, TimerManager.SetTimeScale 포지션값이 사용되는 맵에선 BossAppearanceEvent를 사용하지 않는다.
		TimerManager.SetTimeScale(1);

		bossAI = ai;
		ai.GetRootGameObject().SetActive(true);

		if (LevelPlayData.IsTutorial()) {
			LevelManager.Instance.SendMessage("OnTutorialBossEvent");
		}

		// The listener is detached and then reattached to the boss root, so sound is heard from
		// the boss while the cutscene runs.
		LevelManager.Instance.AttachAudioListener(false);
		LevelManager.Instance.AttachAudioListener(true, ai.GetRootGameObject());

		LevelManager.Instance.StopAllHeroes();

		LevelManager.Instance.SetControlEnabled(false);

		// 보스 연출이 시작할 때 타겟팅 리셋/디스에이블
		if (LevelUIManager.Instance) {
			LevelUIManager.Instance.SetMoveTarget(null, false);
		}

		PlayerTargetCamera.Instance.gameObject.SetActive(false);
		
		MobData mobData = Global.db.GetMobData(ai.characterId);
		if (mobData != null) {
			bossName.text = mobData.Name;
		}
		
		// The collider is disabled here and re-enabled by PlayAni's first synchronous steps,
		// unless bossAI is null.
		collider = gameObject.GetComponent<BoxCollider>();
		collider.enabled = false;

		// Activating the object also starts Update, so any controller button now skips the
		// cutscene.
		gameObject.SetActive(true);

		// 보스 연출 중에는 UI 카메라를 꺼둔다.
		int count = disableUICamera.Count;
		for (int i = 0; i < count; ++i) {
			disableUICamera[i].SetActive(false);
		}

		RoundData roundData = LevelRoundData.Instance.currentRoundData;

		// approachAniRoot is moved under the regen point, offset by bossCamPos when one is set,
		// and kept hidden until PlayAni reaches the approach step.
		GameObject bossRegenPos = LevelRoundData.Instance.GetBossRegenPoint();
		if (null != bossRegenPos)
		{
			bossRegenPos.transform.localScale = Vector3.one;
			approachAniRoot.transform.parent = bossRegenPos.transform;			
			// 약간의 연출 옵셋 처리
			if (roundData != null && string.IsNullOrEmpty(roundData.bossCamPos) == false) {
				approachAniRoot.transform.localPosition = CommonUtil.ConvertToVector3(roundData.bossCamPos);
			}
			else {
				approachAniRoot.transform.localPosition = Vector3.zero;
			}
			approachAniRoot.transform.localScale = Vector3.one;
			approachAniRoot.transform.localRotation = Quaternion.identity;
			approachAniRoot.SetActive(false);
		}

		StartCoroutine(PlayAni(playBossAniDelay));
	}
	
	/// <summary>
	/// Leaves the current music playing when there is no stage data, when the stage is a
	/// VillainSiege, or when no key matches.
	/// </summary>
	private void PlayBgm()
	{
		StageData stageData = Global.db.GetStageData(LevelPlayData.StageIndex, false);
		if(stageData == null)
			return;
		
		if(stageData.stageType == STAGE_TYPE.VillainSiege)
			return;

		string stageBgmKey = "";

		string[] keyList = { "starktower", "downtown", "warship", "laboratory", "slum", "rooftop",
			"jotunheim", "gog", "antman", "aos01", "aos02" };

		// Every key is tested, so the last matching key in list order wins. A bgm name containing
		// "downtown" plays "bgm_stage_boss-downtown".
		for (int i = 0; i < keyList.Length; ++i)
		{
			if (stageData.bgm.Contains(keyList[i]))
				stageBgmKey = keyList[i];
		}

		if(string.IsNullOrEmpty(stageBgmKey))
			return;

		Global.audioMgr.PlayBGM("bgm_stage_boss-" + stageBgmKey);
	}
	
	/// <summary>
	/// Order of steps: camera animation (the coroutine waits frame by frame until it ends),
	/// approach effect, start sound, particle, music, the delay, then a skill animation, then
	/// "wait".
	/// </summary>
	IEnumerator PlayAni(float delay)
	{
		if (null == bossAI)
			yield break;
		
		if (null != frontParticle)
			frontParticle.SetActive(false);

		uiPanel.SetActive(true);

		collider.enabled = true;

		// 보스 카메라 애니메이션
		string bossCamAni = LevelRoundData.Instance.currentRoundData.bossCamAni;
		if( string.IsNullOrEmpty(bossCamAni) == false )
		{
			bossAI.aniCtrl.Play(bossCamAni);

			while(bossAI.aniCtrl.IsPlaying(bossCamAni))
				yield return null;
		}

		//보스_출현시_모션
		if (null != approachAniRoot)
			approachAniRoot.SetActive(true);

		Global.audioMgr.PlaySFX("sfx_boss_start");

		if (null != frontParticle)
			frontParticle.SetActive(true);

		PlayBgm();

		if( delay > 0 )
			yield return new WaitForSeconds(delay);	// 비주얼상 연출의 마지막 단계에 가까울때

		//애니메이션 준비
		AnimationController aniCtrl = bossAI.aniCtrl;
		
		// Outside alliance and raid modes, one random skill is chosen from slot 1 up. A skill
		// qualifies if it is active, usable and its animation exists. Slot 0 is never considered.
		if(!LevelPlayData.IsAlliance() && !LevelPlayData.IsRaid())
		{
			// 보스가 가진 스킬 중 랜덤으로 액션 후 초기화
			SkillManager skillMgr = bossAI.skillManager;
			
			List<SkillInfo> skillList = new List<SkillInfo>();
			for (int k = 1; k < skillMgr.SkillList.Length; k++)
			{
				if (skillMgr.SkillList[k] == null) continue;
				if (skillMgr.IsActiveSkill(k) && skillMgr.IsUseable(k) && aniCtrl.IsExist(skillMgr.SkillList[k].aniName)) {
					skillList.Add(skillMgr.SkillList[k]);
				}
			}
			
			if (skillList.Count > 0)
			{
				SkillInfo nextSkillInfo = skillList[UnityEngine.Random.Range(0, skillList.Count)];
				aniCtrl.Play(nextSkillInfo.aniName);
				// Each skill's nextAni is queued in turn. The chain ends when a nextAni is empty
				// or GetSkillData returns null.
				while (nextSkillInfo != null)
				{
					if (string.IsNullOrEmpty(nextSkillInfo.nextAni))
						break;
					
					aniCtrl.PlayQueued(nextSkillInfo.nextAni);
					nextSkillInfo = skillMgr.GetSkillData(nextSkillInfo.nextAni);
				}
			}
		}

		aniCtrl.PlayQueued("wait");
		
		// With autoplay on, the cutscene closes itself two seconds after the final queued
		// animations.
		if (LevelPlayData.AutoPlayOn)
		{
			yield return new WaitForSeconds(2.0f);
			Stop();
		}
	}

	/// <summary>
	/// Restores level update, control, the audio listener, the target camera and the UI cameras,
	/// then hands the boss to LevelManager. bossAI and the callback are cleared, so a second Stop
	/// only repeats the restoring steps.
	/// </summary>
	public void Stop()
	{
		if (LevelPlayData.IsTutorial()) {
			LevelManager.Instance.SendMessage("OnTutorialBossEvent");
		}

		gameObject.SetActive(false);

		LevelManager.Instance.SetUpdateEnabled(true);
		LevelManager.Instance.SetControlEnabled(true);
		LevelManager.Instance.AttachAudioListener(true);

		// approachAniRoot is detached from the regen point so it does not stay under that object.
		if (null != approachAniRoot) {
			approachAniRoot.transform.parent = null;
			approachAniRoot.SetActive(false);
		}

		TimerManager.SkipAnimationEventTimeScale(false);
		
		PlayerTargetCamera.Instance.gameObject.SetActive(true);

		int count = disableUICamera.Count;
		for (int i = 0; i < count; ++i) {
			disableUICamera[i].SetActive(true);
		}

		if (bossAI != null) {
			bossAI.AttachBossTarget();
			bossAI.PlayDefaultAni();
			LevelManager.Instance.SetBossAI(bossAI);

			bossAI.aniCtrl.CameraOff();
		}

		bossAI = null;

		// The callback is cleared after it runs so it fires only once.
		if (onCloseDelegate != null) {
			onCloseDelegate();
			onCloseDelegate = null;
		}

		if (LevelUIManager.Instance) {
			LevelUIManager.Instance.ShowEnemyTarget(true);
		}
	}

	public void OnClick()
	{
		// OnClick은 컨트롤해제에 관계없이 스킵 가능해야 한다.
		Stop();
	}

	/// <summary>
	/// Hides only the front particle; the animations and the coroutine keep running.
	/// </summary>
	public void OnPause()
	{
		if (null != frontParticle)
			frontParticle.SetActive(false);
	}

	void Update()
	{
		if (InControlDevice.IsAnyButtonPressed())
		{
			OnClick();
		}
	}
}
