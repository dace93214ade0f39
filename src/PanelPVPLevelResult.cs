/*
 * Shows the result of a PvP match. Awake hides the outcome labels, the all-kill effect and both
 * trophy panels, and OnEnable allows retry only while PvP life remains. Show fills the point
 * breakdown, reveals one outcome label, and then shows either the trophy reward panel or the
 * failure panel. The failure panel has a per-second countdown to the next midnight, which runs
 * until OnDisable stops it by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PanelPVPLevelResult : MonoBehaviour
{
	public UILabel draw;
	public UILabel victory;
	public UILabel loss;

	public GameObject allKillBonusFX;
 
	public UICamera hudCamera;
	public UICamera gameCamera;
	
	public UILabel labelArenaPoint;
	public UILabel labelWinPoint;
	public UILabel labelWinBonus;
	public UILabel labelAllkillBonus;
	
	public GameObject trophyReward;
	public GameObject trophyRewardFail;
	public UILabel trophyLabel;
	public UILabel vipBonusTrophyLabel;
	public UILabel remainingTrophyRewardCount;
	public UILabel trophyRewardResetTime;

	public GameObject limitArenaTrophy;

	public UIButton buttonRetry;

	public void OnClickExit()
	{
		LevelManager.Instance.ExitGame(SCENE.Lobby, 0.5f);
	}
	
	/// <summary>
	/// Single-play modes go straight to matching, and the rest go to the ready scene.
	/// </summary>
	public void OnClickRetry() 
	{
		if(LevelPlayData.pvpMode.IsSinglePlay())
		{
			LevelManager.Instance.ExitGame(SCENE.PvpMatch, 0.5f);
		}
		else
		{
			LevelManager.Instance.ExitGame(SCENE.PvpReady, 0.5f);
		}
	}
	
	void Awake()
	{
		draw.gameObject.SetActive(false);
		victory.gameObject.SetActive(false);
		loss.gameObject.SetActive(false);
		
		allKillBonusFX.SetActive(false);
		trophyReward.SetActive(false);
		trophyRewardFail.SetActive(false);
	}
	
	void OnEnable()
	{
		if( buttonRetry != null )
		{
			if(Global.me.myPVP.life > 0)
			{
				buttonRetry.Enable();
			}
			else
			{
				buttonRetry.Disable();
			}
		}
	}
	
	void OnDisable()
	{
		StopCoroutine("UpdateTrophyRewardResetTime");
	}
	
	public void Show(PvPResult pvpResult)
	{
		TimerManager.SetTimeScale(1f, false, false);

		NGUITools.SetActive(this.hudCamera.gameObject, false);
		NGUITools.SetActive(this.gameCamera.gameObject, false);
		
		VibrationManager.Vibrate();
		
		// The weekly total comes from the player record, with the match gain shown beside it.
		labelArenaPoint.text = string.Format("[0DFEFE]{0}[-] [FE6C00]({1:+#;-#;0})[-]", Global.me.myPVP.thisWeekPoint, pvpResult.addArenaPoint);
		// Base win points are the gain minus the streak and all-kill bonuses. For example, a gain
		// of 30 with a streak bonus of 5 and an all-kill bonus of 10 shows +15.
		labelWinPoint.text = string.Format("{0:+#;-#;0}", pvpResult.addArenaPoint - pvpResult.winStreakBonusPoint - pvpResult.allKillBonus);
		labelWinBonus.text = string.Format("{0:+#;-#;0}", pvpResult.winStreakBonusPoint);
		labelAllkillBonus.text = pvpResult.allKillBonus.ToString();
		
		if (LevelPlayData.levelResult == LEVEL_RESULT.Win) 
		{
			victory.gameObject.SetActive(true);
			
			if (pvpResult.allKillBonus > 0)
			{
				allKillBonusFX.SetActive(true);
			}
		}
		else if (LevelPlayData.levelResult == LEVEL_RESULT.Loss)
		{
			loss.gameObject.SetActive(true);
		}
		else
		{
			draw.gameObject.SetActive(true);
		}
		
		// The reward panel appears when trophies were awarded, or when the status is
		// ALREADY_ENOUGH and daily rewards remain. In the ALREADY_ENOUGH case it shows 0 trophies
		// and hides the VIP bonus. With a maximum of 5 and 3 used, the remaining text gets 2 and
		// 5.
		if(pvpResult.rewardArenaTrophy > 0 ||
		  (pvpResult.rewardArenaTrophyStatus == ARENATROPHY_REWARD_STATUS.ALREADY_ENOUGH && pvpResult.maxDailyRewardCnt - pvpResult.dailyRewardCnt > 0))
		{
			trophyReward.SetActive(true);
			
			if(pvpResult.rewardArenaTrophyStatus == ARENATROPHY_REWARD_STATUS.ALREADY_ENOUGH)
			{
				trophyLabel.text = string.Format(Localization.Get("PVP_8"), 0);
				vipBonusTrophyLabel.gameObject.SetActive(false);
			}
			else
			{
				trophyLabel.text = string.Format(Localization.Get("PVP_8"), pvpResult.rewardArenaTrophy);
				vipBonusTrophyLabel.gameObject.SetActive(pvpResult.vipBonusTrophy > 0);
				vipBonusTrophyLabel.text = string.Format(Localization.Get("VIP_11"), pvpResult.vipBonusTrophy);
			}
			
			remainingTrophyRewardCount.text = string.Format(Localization.Get("PVP_9"), (pvpResult.maxDailyRewardCnt - pvpResult.dailyRewardCnt), pvpResult.maxDailyRewardCnt);
		}
		else
		{
			// The failure panel shows the time left until midnight and refreshes it every second.
			trophyRewardFail.SetActive(true);
			
			trophyRewardResetTime.text = Global.timerManager.GetNextMidnightRemainTimeString();
			StartCoroutine("UpdateTrophyRewardResetTime");
		}
		
		// The limit indicator shows for any status other than NONE, whichever panel was chosen.
		limitArenaTrophy.SetActive( pvpResult.rewardArenaTrophyStatus != ARENATROPHY_REWARD_STATUS.NONE );

		LevelManager.Instance.PlaySuccAnimations(LevelPlayData.levelResult == LEVEL_RESULT.Loss);
		
		// This applies only to the editor test player while offline.
		if( Global.TestPlayer.IsTestPlayerForEditor &&  Global.me.isConnected == false)
		{
			Global.TestPlayer.RetryPVPTest();
		}

	}
	
	/// <summary>
	/// Loops with no exit condition, so stopping it relies on OnDisable.
	/// </summary>
	private IEnumerator UpdateTrophyRewardResetTime()
	{
		var w = new WaitForSeconds(1);
		while(true)
		{
			yield return w;
			trophyRewardResetTime.text = Global.timerManager.GetNextMidnightRemainTimeString();
		}
	}
}
