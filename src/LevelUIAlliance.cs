/*
 * Holds the alliance level UI as a static instance that Awake sets. Init sets up the score gauge
 * with the current reward tier. ShowRetry opens the retry panel only when the revival price is
 * positive, the player's cash covers it, and enough heroes can still join in alliance state. It
 * returns whether the panel was shown.
 */
using UnityEngine;


public class LevelUIAlliance : MonoBehaviour
{
	private static LevelUIAlliance instance;

	public static LevelUIAlliance Instance
	{
		get { return instance; }
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestory()
	{
		instance = null;
	}

	// UI Control

	public AllianceScoreUI ui_score;

	public AllianceRewardAlert ui_rewardAlert;


	public StageRetry ui_retry;

	
	public void Init()
	{
		ui_score.Setup(LevelPlayData.AllianceMode.GetReward());
		
		
	}

	public bool ShowRetry( GameObject finishPacketListener)
	{
		if (ui_retry != null)
		{
			int price = LevelPlayData.RevivalPrice;
			if (price > 0)
			{
				// chk price and cash
				if (Global.me.Cash >= price)
				{
					// chk able heros
					if (ui_retry.InitWithCheckRetryable(Deck.STATE.ALLIANCE))
					{
						ui_retry.Show( finishPacketListener );
						return true;					    
					}
				}				
			}
		}
		return false;
	}
}
