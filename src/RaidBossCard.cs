/*
 * Scroll-list card for one raid boss. SetData stops any earlier timer coroutine and refreshes the
 * current-stage toggles and time label. It then sets the title and boss image from the raid tables
 * and restarts a once-per-second loop that rewrites the time label. The single-play button asks
 * the server for boss-raid info, and a successful reply either reports that the raid has closed or
 * switches to the raid ready scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RaidBossCard : cUIScrollListBase
{
	public UILabel lbTitle;

	public UILabel lbTimeLeft;

	public UITexture tex;

	public UIButton btnMulti;

	public GameObject[] visibleOnWhenSelected;


	public GameObject[] visibleOffWhenSelected;

	//---------------------------------------------
	private int raidId ;

	private Coroutine timeRoutine;
	//---------------------------------------------
	public void SetData(int _raidId)
	{
		raidId = _raidId;

		// The old loop is stopped first, so a reused card never runs two timers writing the same
		// label.
		if (timeRoutine != null)
		{
			StopCoroutine(timeRoutine);
			timeRoutine = null;
		}

		RaidSetData raidSetData = Global.db.GetRaidSetData(_raidId);

		// UpdateUI runs before the null check, so the toggles and time label refresh even when the
		// set data is missing; in that case the timer is not restarted.
		UpdateUI();

		if (raidSetData == null)
		{
			Debug.LogError("RaidSetData is null " + _raidId, LogFilter.SYSTEM);
			return;
		}

		RaidData.Stage stage = Global.me.raidData.GetRaidStage(_raidId);

		if (stage != null)
		{
			lbTitle.text = stage.GetStringBossName();
		}
		else
		{
			lbTitle.text = RaidData.GetStringTitle(_raidId);
		}

		ImagePackManager.Instance.SetTexture(tex, raidSetData.img_boss, false);

		timeRoutine = StartCoroutine(UpdateTimeRoutine());
	}

	IEnumerator UpdateTimeRoutine()
	{
		WaitForSeconds w = new WaitForSeconds(1.0f);

		while (true)
		{
			// The wait comes first, so the first tick lands one second after SetData, because
			// UpdateUI has already filled the label.
			yield return w;
			UpdateTime();		
		}
	}

	private void UpdateTime()
	{
		// Skips cards that have no positive raid id yet.
		if (raidId <= 0) return;

		RaidData.Stage raidData = Global.me.raidData.GetRaidStage(raidId);

		if ( raidData != null )
		{
			lbTimeLeft.text = raidData.GetStringStartTime();
		}
	}

	private void UpdateUI()
	{
		btnMulti.isEnabled = false;

		bool bCurrentStage = RaidData.IsCurrentStage(raidId);
		for (int i = 0; i < visibleOnWhenSelected.Length; ++i)
			visibleOnWhenSelected[i].SetActive(  bCurrentStage);

		for (int i = 0; i < visibleOffWhenSelected.Length; ++i)
			visibleOffWhenSelected[i].SetActive(!bCurrentStage );


		UpdateTime();
	}
	#region SendPacket

	public void OnClickSingle()
	{
		if ( RaidData.IsCurrentStage(raidId) )
        {
            Global.packetTransfer.GetBossRaidInfo(this.gameObject, PacketTransfer.CacheCmd.Send);
        }
		else
		{
			Global.popup.ShowOk(Localization.Get("RAID_CLOSE"), null);
		}
	}

	public void OnClickMulti()
	{
	}
	#endregion

	#region Receiving Packets
	void GetBossRaidInfoOk(string text)
	{
		// The stage may close between the request and the reply. In that case the player is told,
		// and RAID_UPDATED is dispatched instead of entering the ready scene.
		if (Global.me.raidData.IsOpenStage(raidId) == false)
		{
			Global.popup.ShowOk(Localization.Get("RAID_TIME_OVER"), null);
			Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.RAID_UPDATED, null, null));
			return;
		}

		Global.sceneMgr.SwitchScene(SCENE.RaidReady);
	}

	void GetBossRaidInfoFail(string errorCode)
	{
		PacketErrorcode.RaidFail(errorCode);
	}
	#endregion
}
