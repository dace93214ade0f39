/*
 * Shows the alliance's daily and weekly missions, with progress, reward, claim button state and a
 * countdown to each reset. InitUpdateUI rebuilds everything from the player's current missions and
 * restarts a one-second coroutine that updates the countdowns. When a reset is at most a second
 * away, it requests fresh alliance info once. That reply, like every reward reply, runs
 * InitUpdateUI again, so the panel always reflects the latest mission state.
 */
using UnityEngine;
using System.Collections;

public class AllianceMissionPanel : MonoBehaviour
{
	public UILabel dailyMissionRemainingTimeLabel;
	public UILabel dailyMissionTitleLabel;
	public UILabel dailyMissionDescLabel;
	public UIProgressBar dailyMissionProgress;
	public UILabel dailyMissionProgressLabel;
	public UILabel dailyMissionRewardQtyLabel;
	public UIButton dailyRewardButton;
	public UISprite dailyRewardButtonAlarm;
	public UITexture dailyMissionRewardIcon;

	public UILabel weeklyMissionRemainingTimeLabel;
	public UILabel weeklyMissionTitleLabel;
	public UILabel weeklyMissionDescLabel;
	public UIProgressBar weeklyMissionProgress;
	public UILabel weeklyMissionProgressLabel;
	public UILabel weeklyMissionRewardQtyLabel;
	public UIButton weeklyRewardButton;
	public UISprite weeklyRewardButtonAlarm;
	public UITexture weeklyMissionRewardIcon;

	private MyMission dailyMission;
	private MyMission weeklyMission;
	/// <summary>
	/// Latch that keeps the reset refresh from being requested every second. It is cleared only by
	/// Show, so at most one refresh request goes out per Show.
	/// </summary>
	private bool missionUpdate;
	
	void Awake()
	{
		Global.Event.addEventListener (CUSTOM_EVENT.RENEW_DATA_UPDATED, gameObject, "UpdateRenewData", 9999999);
	}
	
	/// <summary>
	/// The coroutine is stopped by name before it is restarted, so repeated calls never leave two
	/// timers running. Without an alliance, the missions stay null and no timer starts.
	/// </summary>
	void InitUpdateUI()
	{
		dailyMissionRemainingTimeLabel.text = string.Empty;
		weeklyMissionRemainingTimeLabel.text = string.Empty;
		dailyMission = null;
		weeklyMission = null;
		
		StopCoroutine("UpdateRemainingTime_Routine");
		
		if (Global.me.myAlliance.Has)
		{
			dailyMission = Global.me.FindMissionWithCategoryId(MISSION_CATEGORY.ALLIANCE_DAY);
			weeklyMission = Global.me.FindMissionWithCategoryId(MISSION_CATEGORY.ALLIANCE_WEEK);

			if (dailyMission != null)
			{
				dailyMissionTitleLabel.text = dailyMission.data.title;
				dailyMissionDescLabel.text = dailyMission.data.desc;
				// Progress is accumulation over the mission total; for example, 3 of 10 fills the
				// bar to 0.3.
				dailyMissionProgress.value = (float)dailyMission.accumulationCount / dailyMission.data.total;
				dailyMissionProgressLabel.text = string.Format("{0} / {1}", dailyMission.accumulationCount, dailyMission.data.total);
				
				RewardData rewardData = dailyMission.data.GetFirstReward();
				if (rewardData != null)
				{
					dailyMissionRewardQtyLabel.text = string.Format(Localization.Get("MULTIPLICATION_COUNT2"), CommonUtil.GetNumFromLanguage(rewardData.qty));
					rewardData.SetTexture(dailyMissionRewardIcon);
				}
				
				SetButtonState(dailyRewardButton, dailyRewardButtonAlarm, dailyMission.status);
			}
			
			if (weeklyMission != null)
			{
				weeklyMissionTitleLabel.text = weeklyMission.data.title;
				weeklyMissionDescLabel.text = weeklyMission.data.desc;
				weeklyMissionProgress.value = (float)weeklyMission.accumulationCount / weeklyMission.data.total;
				weeklyMissionProgressLabel.text = string.Format("{0} / {1}", weeklyMission.accumulationCount, weeklyMission.data.total);
				
				RewardData rewardData = weeklyMission.data.GetFirstReward();
				if (rewardData != null)
				{
					weeklyMissionRewardQtyLabel.text = string.Format(Localization.Get("MULTIPLICATION_COUNT2"), CommonUtil.GetNumFromLanguage(rewardData.qty));
					rewardData.SetTexture(weeklyMissionRewardIcon);
				}
				
				SetButtonState(weeklyRewardButton, weeklyRewardButtonAlarm, weeklyMission.status);
			}
			
			StartCoroutine("UpdateRemainingTime_Routine");
		}
	}
	
	IEnumerator UpdateRemainingTime_Routine()
	{
		var w = new WaitForSeconds(1f);
		while (true)
		{
			UpdateRemainingTime();
			yield return w;
		}
	}
	
	/// <summary>
	/// There are three outcomes. COMPLETE shows the complete text with the button disabled and the
	/// alarm hidden. ACHIEVE shows the reward text with the button enabled and the alarm shown. Any
	/// other status shows the progress text with the button disabled. The first label found,
	/// inactive ones included, carries the text.
	/// </summary>
	void SetButtonState(UIButton btn, UISprite alarm, MISSION_STATUS status)
	{
		UILabel[] labels = btn.GetComponentsInChildren<UILabel>(true);
		if (status == MISSION_STATUS.COMPLETE)
		{
			if(labels.Valid(0))
				labels[0].text = Localization.Get("LB_COMPLETE");
			
			btn.Disable();
			alarm.gameObject.SetActive(false);
		}
		else
		{
			if(labels.Valid(0))
				labels[0].text = (status == MISSION_STATUS.ACHIEVE) ?  Localization.Get("BTN_REWARD") : Localization.Get("LB_PROGRESS");
			
			if (status == MISSION_STATUS.ACHIEVE)
			{
				btn.Enable();
				alarm.gameObject.SetActive(true);
			}
			else
			{
				btn.Disable();
				alarm.gameObject.SetActive(false);	
			}
		}
	}

	public void Show()
	{
		missionUpdate = false;
		this.gameObject.SetActive(true);
		InitUpdateUI();
	}
	
	public void Hide()
	{
		// Deactivating the object also stops the countdown coroutine, as Unity does for any
		// MonoBehaviour coroutine, and the next Show starts it again.
		this.gameObject.SetActive(false);
	}
	
	public void OnClickDailyReward()
	{
		if (dailyMission != null)
		{	
			Global.packetTransfer.GetAchievementReward(gameObject, dailyMission.id);
		}
	}
	
	public void OnClickWeeklyReward()
	{
		if (weeklyMission != null)
		{
			Global.packetTransfer.GetAchievementReward(gameObject, weeklyMission.id);
		}
	}
	
	void UpdateRemainingTime()
	{	
		// The player may have left the alliance while the panel is open, so the tick does nothing
		// until alliance data is back.
		if(!Global.me.myAlliance.Has)
		{
			return;
		}

		Global.timerManager.UpdateWeeklyRankTimer();
		
		float nextMidnightRemainSeconds = Global.timerManager.GetNextMidnightRemainSeconds();
		float weeklyRemainSeconds = Global.timerManager.GetWeeklyRemainSeconds();
		
		if (!missionUpdate)
		{
			// Once either reset is at most one second away, the latest alliance info is requested.
			// That tick skips the label update, and the reply rebuilds the panel.
			if(nextMidnightRemainSeconds <= (float)1 || weeklyRemainSeconds <= (float)1)
			{
				missionUpdate = true;
           		Global.packetTransfer.GetMyAllianceInfo(gameObject, Global.me.myAlliance.myInfo.id, 0);
				return;
			}
		}
		
		// Remaining times are clamped at zero before the int cast, so a reset that has just passed
		// shows zero and never a negative time.
		nextMidnightRemainSeconds = Mathf.Max(0, nextMidnightRemainSeconds);
		weeklyRemainSeconds = Mathf.Max(0, weeklyRemainSeconds);
	
		dailyMissionRemainingTimeLabel.text = TimerManager.GetRemainTimeString((int)nextMidnightRemainSeconds, true);
		weeklyMissionRemainingTimeLabel.text = TimerManager.GetRemainTimeString((int)weeklyRemainSeconds, true);
	}
	
	void GetAchievementRewardOk(AchievementRewardResult result)
	{
		MissionRewardPopup.Show(result);
		InitUpdateUI();
	}
	
	void GetAchievementRewardFail(string result)
	{
		PacketErrorcode.GetAchievementRewardFail(result);
		InitUpdateUI();
	}
	
	void GetMyAllianceInfoOk(AllianceMyInfoResult result)
	{
		// The result goes to the current scene first, so the shared alliance data can be updated
		// before this panel re-reads the missions.
		Global.sceneMgr.SendMessageToCurrentScene("GetMyAllianceInfoOk", result);
		InitUpdateUI();
	}
}
