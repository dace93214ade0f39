/*
 * Shows the result of an event arena match. Awake hides the outcome labels, the bonus panel and
 * both reward groups. Show then turns off the HUD and game cameras, fills the point labels, and
 * switches on one outcome label and one reward presentation. Both button handlers go through Exit,
 * which confirms a popup and sends the player to the lobby once the event is no longer open.
 */
using UnityEngine;

public class PanelEventArenaLevelResult : MonoBehaviour
{
	public UILabel draw;
	public UILabel victory;
	public UILabel loss;

	public UILabel perfect;
	public UILabel reverse;
	public UILabel untouchable;

	public GameObject bonusPanel;
 
	public UICamera hudCamera;
	public UICamera gameCamera;
	
	public UILabel labelPoint;
	public UILabel labelWinPoint;
	public UILabel labelWinBonus;
	
	public GameObject reward;
	public UITexture rewardIcon;
	public UILabel rewardCount;
	
	public UILabel winDesc;
	public UILabel winCount;
	public UISlider winProgress;
	
	public UILabel allWin;
	public UILabel mail;
	
	public GameObject notReward;

	public UIButton retryButton;
	
	public void OnClickExit()
	{ 
		this.Exit(SCENE.Lobby);
    }
	
	public void OnClickRetry() 
	{
        this.Exit(SCENE.EventArenaReady);
	}
    
    /// <summary>
    /// The requested scene is used only while the event is open. Otherwise the player goes to the
    /// lobby, and only after pressing OK on the popup.
    /// </summary>
    private void Exit(SCENE scene)
    {
        if (Global.me.eventArena.isOpen)
        {
            LevelManager.Instance.ExitGame(scene, 0.5f);
        }
        else
        {
            Global.popup.ShowOk(Localization.Get("LB_W0200003"), delegate
			{
				LevelManager.Instance.ExitGame(SCENE.Lobby, 0.5f);
			});
        }
    }
	
	/// <summary>
	/// Everything starts hidden so that Show only has to switch on the parts that apply to this
	/// result.
	/// </summary>
	void Awake()
	{
		draw.gameObject.SetActive(false);
		victory.gameObject.SetActive(false);
		loss.gameObject.SetActive(false);
		
		perfect.gameObject.SetActive(false);
		reverse.gameObject.SetActive(false);
		untouchable.gameObject.SetActive(false);

		bonusPanel.SetActive(false);
		
		reward.SetActive(false);
		
		notReward.SetActive(false);
	}

	public void Show(EventArenaResult eventArenaResult)
	{
		TimerManager.SetTimeScale(1f, false, false);

		NGUITools.SetActive(this.hudCamera.gameObject, false);
		NGUITools.SetActive(this.gameCamera.gameObject, false);
		
		// Retry is offered only while the event is still open, which matches what Exit allows.
		NGUITools.SetActive(this.retryButton.gameObject, Global.me.eventArena.isOpen);
		
		VibrationManager.Vibrate();
		
		// The NGUI colour tags wrap the total and the signed gain. The format +#;-#;0 turns 12
		// into "+12", -5 into "-5" and 0 into "0".
		labelPoint.text = string.Format("[0DFEFE]{0}[-] [FE6C00]({1:+#;-#;0})[-]", eventArenaResult.currentEventArenaPoint, eventArenaResult.addEventArenaPoint);
		// Base win points are the total gain minus the streak bonus. For example, a gain of 15
		// with a bonus of 5 shows +10 here and +5 in the bonus label.
		labelWinPoint.text = string.Format("{0:+#;-#;0}", eventArenaResult.addEventArenaPoint - eventArenaResult.winStreakBonusPoint);
		labelWinBonus.text = string.Format("{0:+#;-#;0}", eventArenaResult.winStreakBonusPoint);
		
		if (LevelPlayData.levelResult == LEVEL_RESULT.Win) 
		{
			victory.gameObject.SetActive(true);
		}
		else if (LevelPlayData.levelResult == LEVEL_RESULT.Loss)
		{
			loss.gameObject.SetActive(true);
		}
		else
		{
			draw.gameObject.SetActive(true);
		}
		
		// A reward was earned in this match, so the progress bar is full and the count reads
		// win/win. Only the first reward entry is displayed. The all-win label appears only when
		// no further win target remains.
		if (eventArenaResult.getReward.Count > 0)
		{
			this.reward.SetActive(true);
		    this.winDesc.text = Localization.Get("EVENTARENA_PLAY_ARENA_REWARD_2");
		    this.winProgress.value = 1;
		    this.winCount.text = string.Format("{0}/{1}", eventArenaResult.win, eventArenaResult.win);
		    
		    RewardData rewardData = eventArenaResult.getReward[0];

		    rewardData.SetTexture(this.rewardIcon, false);
		    this.rewardCount.text = rewardData.qty.ToString();
		  
		    this.allWin.gameObject.SetActive(eventArenaResult.nextWin == 0);
		    this.mail.gameObject.SetActive(true);
		}
		else if (eventArenaResult.nextReward.Count > 0)
		{
			this.reward.SetActive(true);
		    this.winDesc.text = Localization.Get("EVENTARENA_PLAY_ARENA_REWARD");
		    this.winProgress.value =  (float) eventArenaResult.win / (float) eventArenaResult.nextWin;
		    this.winCount.text = string.Format("{0}/{1}", eventArenaResult.win, eventArenaResult.nextWin);
		    
		    RewardData rewardData = eventArenaResult.nextReward[0];

		    rewardData.SetTexture(this.rewardIcon, false);
		    this.rewardCount.text = rewardData.qty.ToString();
		    
		    this.allWin.gameObject.SetActive(false);
		    this.mail.gameObject.SetActive(false);
		}
		else
		{
			notReward.SetActive(true);
		}

		// True is passed only when the match was a loss.
		LevelManager.Instance.PlaySuccAnimations(LevelPlayData.levelResult == LEVEL_RESULT.Loss);
	}
}
