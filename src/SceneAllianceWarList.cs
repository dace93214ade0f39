/*
 * Shows the alliance war overview: own war info, weekly ranking, entry tickets and a countdown.
 * Start fetches war info once, and Show fetches again only after Start has run. Each fetch
 * finishes in UpdateUI, which redraws the panels and starts a countdown coroutine that ticks once
 * per second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Monster;

public class SceneAllianceWarList : SceneBase<SceneAllianceWarList>
{
	// FIELD

	public UILabel remainTimeLabel;
	public UILabel enterRemainLabel;
	public MyAllianceWarInfoPanel myAllianceWarInfo;
	public AllianceWarWeeklyRankPanel allianceWarWeeklyRank;

	/// <summary>
	/// Show can run before Start. This flag keeps Show from fetching in that case, because Start
	/// does its own fetch.
	/// </summary>
	bool isStart = false;

	// MEMBER FUNC 

	private void Awake() {
		AddScene(SCENE.AllianceWarList);
	}

	private void Start() {
		isStart = true;

		Global.Event.addEventListener(CUSTOM_EVENT.RENEW_DATA_UPDATED, gameObject, "OnRenewDataUpdated", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.DAY_CHANGED, gameObject, "OnDayChanged", 9999999);

		Global.me.UpdateAllianceWarInfo(UpdateUI, false);
	}

	public override void Show(bool isBack, object opt)  {
		base.Show(isBack, opt);

		if (isStart) {
			Global.me.UpdateAllianceWarInfo(UpdateUI, false);
		}
	}

	public override void Hide(bool isBack)
	{
		base.Hide(isBack);
	}

	private void OnRenewDataUpdated(CustomEventObj obj)
	{
		UpdateRemainLabel();
	}

	private void OnDayChanged(CustomEventObj obj)
	{
		UpdateRemainLabel();
	}

	// 전체 UI 갱신 함수.
	private void UpdateUI() {
		myAllianceWarInfo.UpdateUI();
		allianceWarWeeklyRank.UpdateUI();
		UpdateRemainLabel();
		UpdateRemainTime();
		// Started by string name, so the string must match the coroutine method name.
		StartCoroutine("UpdateRemainTimeCoroutine");
	}

	// 이벤트 대응 함수 
	public void OnClickReady() {
		Global.sceneMgr.SwitchScene(SCENE.AllianceWarReady, false);
	}

	public void OnClickReward() {
		AllianceWarRewardListPopup.Show();
	}

	public void ShowAllianceInfo(AllianceInfo alliance)
	{
		AllianceInfoPopup.Show(alliance, SCENE.None);
	}

	private void UpdateRemainLabel()
	{
		enterRemainLabel.text = Global.me.myAlliance.warRemainTicket + "/" + Global.me.myAlliance.warMaxTicket;
	}

	// 남은시간 갱신.
	private void UpdateRemainTime() {
		int remainTime = Global.timerManager.UpdateAllianceWarWeeklyRankTimer();
		remainTimeLabel.text = TimerManager.GetRemainTimeString(remainTime, true);
	}

	// 1초마다 시간 갱신.
	private IEnumerator UpdateRemainTimeCoroutine() {
		var w = new WaitForSeconds(1.0f);
		
		// Loops until stopped. Unity also stops it when this GameObject is deactivated.
		while (true) {
			UpdateRemainTime();
			yield return w;
		}
	}

	// 에러 대응 함수.
	private void OnError(int errorNo)
	{
		switch (errorNo) {
		case 190004:
		case 190026:
		case 190032:
			// These errors go back two scenes.
			Global.sceneMgr.SwitchToPrevScene (2, true);
			break;
		}
	}
}
