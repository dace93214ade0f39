/*
 * Raid HUD that passes the active hero's AI to the assist slot list for cooldown updates, at most
 * about every 0.2 seconds.
 */
using UnityEngine;


public class LevelUIRaid : MonoBehaviour 
{
    public RaidAssistSlotList assistSlotList;

    public void Init()
	{
        this.assistSlotList.Init();
	}

    /// <summary>
    /// Starting at the threshold means the first call after Init already crosses 0.2 and updates at
    /// once.
    /// </summary>
    private float updateCoolTimeCycle = 0.2f;
	public void UpdateCooltime()
	{
        this.updateCoolTimeCycle += Time.deltaTime;
		if (this.updateCoolTimeCycle > 0.2f)
		{
            this.updateCoolTimeCycle = 0.0f;
			AI buster = LevelManager.Instance.GetActiveHeroAI();
            if( buster != null )
            {
                this.assistSlotList.UpdateCooltime(buster);
            }
        }
    }
}
