/*
 * Opens a tournament join prompt whose team-setting button closes it and switches to the
 * team-setting scene.
 */
using UnityEngine;

public class TournamentJoinPopup : AbstractPopupUI<TournamentJoinPopup> {
	public static void Show()
	{
		TournamentJoinPopup.instance.OnShow();
	}

	public void OnClickTeamSetting()
	{
		OnClose();
		Global.sceneMgr.SwitchScene(SCENE.TournamentTeamSetting, false);
	}
}
