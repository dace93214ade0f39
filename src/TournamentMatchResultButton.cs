/*
 * Opens a tournament match scene for one bracket slot. SetData stores the round and seedNo and
 * shows the active or inactive visual depending on whether the slot has an alliance. SetMyMatch
 * instead points the button at the player's own current match and changes the target scene. A
 * click requests match info; the Ok handler passes round and seedNo to the chosen scene, and the
 * Fail handler clears the cache and goes back to the previous scene.
 */
using UnityEngine;

public class TournamentMatchResultButton : MonoBehaviour
{
	public GameObject activeObj;
	public GameObject inActiveObj;

	/// <summary>
	/// Starts as the result scene; only SetMyMatch changes it.
	/// </summary>
	private SCENE scene = SCENE.TournamentResult;
	private TOURNAMENT_ROUND round;
	private int seedNo;

	public void SetData(TOURNAMENT_ROUND round, int seedNo)
	{
		this.round = round;
		this.seedNo = seedNo;

		var tournamentAllianceData = Global.tournament.GetAllianceData(round, seedNo); 
		var isActive = tournamentAllianceData != null;
		if(activeObj)
			activeObj.SetActive(isActive);
		
		if(inActiveObj)
			inActiveObj.SetActive(!isActive);
	}

	public void OnClickMatchResult()
	{
		Global.packetTransfer.GetGuildTournamentMatchInfo(gameObject, (int)round, seedNo);
	}

	private void GetGuildTournamentMatchInfoOk(string text)
	{
		 var resultArg = new TournamentMatchResultArg();
		resultArg.round = round;
		resultArg.seedNo = seedNo;
		Global.sceneMgr.SwitchSceneWithOption(scene, resultArg, false);
	}

	private void GetGuildTournamentMatchInfoFail(string errorCode)
	{
		PacketErrorcode.TournamentFail(errorCode, delegate(){
			Global.www.ClearCache();
			Global.sceneMgr.SwitchToPrevScene(SCENE.Lobby);
		});
	}

	public bool SetMyMatch()
	{
		scene = SCENE.TournamentMatch;
		round = Global.tournament.currentRound;

		if (round == TOURNAMENT_ROUND.ROUND_NONE)
			round = TOURNAMENT_ROUND.ROUND_16;

		var tournamentAllianceData = Global.tournament.GetAllianceData(Global.tournament.myAllianceId, round);
		if (tournamentAllianceData == null)
			return false;

		seedNo = tournamentAllianceData.seedNo;

		// 홀수(짝수)적용
		if (seedNo % 2 == 1)
			seedNo = seedNo - 1;

		// round, seedNo and scene are already stored when these checks return false.
		if (!Global.tournament.matchPeriod)
			return false;

		if (Global.tournament.playRound == round)
			return false;	// 이미 해당 기간에 참여했다.

		return true;
	}
}

public class TournamentMatchResultArg
{
	public TOURNAMENT_ROUND round;
	public int seedNo;
}
