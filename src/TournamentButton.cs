/*
 * Keeps the tournament button's activeObject in step with Global.tournament.isActive. It checks
 * once a second and also when RENEW_DATA_UPDATED fires. A click requests guild tournament info and
 * passes this gameObject, whose Ok and Fail handlers switch to the tournament scene or report the
 * error and clear the web cache.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TournamentButton : MonoBehaviour
{
	public GameObject activeObject;

	private bool isStart = false;

	private void Start()
	{
		Global.Event.addEventListener(CUSTOM_EVENT.RENEW_DATA_UPDATED, gameObject, "Refresh", 9999999);

		// isStart stops OnEnable from starting a second loop on the first enable, which runs
		// before Start. Later re-enables restart the loop, because deactivating the GameObject
		// stops its coroutines.
		isStart = true;
		StartCoroutine("UpdateRefresh");
	}

	private void OnEnable ()
	{
		if(isStart)
		{
			StartCoroutine("UpdateRefresh");
		}
	}

	private IEnumerator UpdateRefresh()
	{
		var w = new WaitForSeconds(1f);

		while(true)
		{
			Refresh();
			yield return w;
		}
	}

	private void Refresh()
	{
		var isActive = Global.tournament.isActive;

		// SetActive is called only when the state actually changes.
		if(activeObject.activeSelf != isActive)
			activeObject.SetActive(isActive);

	}

	public void OnClickTournament()
	{
		Global.packetTransfer.GetGuildTournamentInfo(gameObject, Global.me.myAlliance.myAllianceId);
	}

	private void GetGuildTournamentInfoOk(string text)
	{
		Global.sceneMgr.SwitchScene(SCENE.Tournament, false);
	}

	private void GetGuildTournamentInfoFail(string errorCode)
	{
		PacketErrorcode.TournamentFail(errorCode, delegate(){
			Global.www.ClearCache();
		});
	}


}
