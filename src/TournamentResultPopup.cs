/*
 * Shows the tournament outcome for the player's own alliance when they are a member, otherwise for
 * the alliance they voted for. OnClickHonor requests hall-of-fame data with this object as the
 * reply target; the Ok handler closes this popup and passes the server text to
 * TournamentHonorPopup, while the Fail handler closes it and reports the error code.
 */
using UnityEngine;

public class TournamentResultPopup : AbstractPopupUI<TournamentResultPopup> {
	public UILabel title_;
	public UILabel rank_;
	public UILabel allianceName_;
	public UILabel desc_;
	public UILabel rewardDesc_;

	public static void Show()
	{
		TournamentResultPopup.instance.OnShow();
	}

	void Start()
	{
		long allianceId = 0;
		bool isMember = Global.tournament.isTournamentMember;
		if(isMember)
			allianceId = Global.tournament.myAllianceId;
		else
			allianceId = Global.tournament.voteAllianceId;

		var allianceData = Global.tournament.GetAllianceData(allianceId);
        var rank = Global.tournament.GetRank(allianceId);
		// Without data for the chosen alliance the popup closes before any label is filled.
		if (allianceData == null)
		{
			OnClose();
			return;
		}

		// Ranks 1 to 4 count as a win; e.g. rank 3 uses TOURNAMENT115 and rank 5 uses
		// TOURNAMENT114, and the description key also depends on membership.
		bool isWin = rank <= 4;

		title_.text = string.Format(Localization.Get ("TOURNAMENT113"), Global.tournament.weekOrder);
		rank_.text = string.Format(Localization.Get(isWin ? "TOURNAMENT115" : "TOURNAMENT114"), rank);
		allianceName_.text = allianceData.allianceName;
		string desctext;
		if (isWin) {
			desctext = isMember ? "TOURNAMENT116" : "TOURNAMENT117";
		} else {
			desctext = isMember ? "TOURNAMENT118" : "TOURNAMENT119";
		}
		desc_.text = string.Format(Localization.Get(desctext), rank);

		rewardDesc_.text = Localization.Get ("TOURNAMENT120");
	}

	public void OnClickHonor()
	{
		Global.packetTransfer.GetGuildTournamentHallOfFame(gameObject);
	}

	public void GetGuildTournamentHallOfFameOk(string text)
	{
		OnClose();

		TournamentHonorPopup.Show(text);
	}

	public void GetGuildTournamentHallOfFameFail(string errorCode)
	{
		OnClose ();
		PacketErrorcode.TournamentFail(errorCode, () => {
			// Clears the web cache before going back a scene, once the error has been reported.
			Global.www.ClearCache();
			Global.sceneMgr.SwitchToPrevScene(true);});
	}
}
