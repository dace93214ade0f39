/*
 * Asks the player to confirm cheering for one alliance, shown in an item view. Show_ stores the id
 * that OnOk sends; on success the popup closes and dispatches TOURNAMENT_UPDATED, and on failure
 * it reports the error, clears the cache and switches scenes with SCENE.Lobby.
 */
using UnityEngine;

public class TournamentVoteConfirmPopup : AbstractPopupUI<TournamentVoteConfirmPopup>
{
	public TournamentAllianceItem allianceItem_;

	long allianceId_;

	public static void Show(long allianceId)
	{
            TournamentVoteConfirmPopup.instance.Show_(allianceId);
	}

	void Show_(long allianceId) {
		OnShow();
		allianceId_ = allianceId;
		var allianceData = Global.tournament.GetAllianceData(allianceId);
		allianceItem_.SetData(allianceData);
	}

	public void OnOk()
	{
		Global.packetTransfer.CheerGuildTournament(gameObject, allianceId_);
	}

	void CheerGuildTournamentOk(string text)
	{
		OnClose();
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.TOURNAMENT_UPDATED));
	}

	void CheerGuildTournamentFail(string errorCode)
	{
		OnClose();
		PacketErrorcode.TournamentFail(errorCode, () => {
			Global.www.ClearCache();
			Global.sceneMgr.SwitchToPrevScene(SCENE.Lobby);});
	}
}
