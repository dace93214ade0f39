using UnityEngine;

/// <summary>
/// A league player's row of the arena enemy list: nick, rank and point; a tap shows the player's
/// arena info (ScenePvPEnemyList.OnClickShowUserInfo).
/// </summary>
public class LobbyBattleEnemyListItem : cUIScrollListBase
{
	public UILabel nickLabel;
	public UILabel rankLabel;
	public UILabel pointLabel;

	private PVPUserInfo info;

	public void SetData(PVPUserInfo info)
	{
		this.info = info;

		nickLabel.text = info.enemyData.nick;
		// A rank of zero is displayed as "-".
		rankLabel.text = CommonUtil.RemoveEncodeChars(string.Format(Localization.Get("LB_PVP_RANK"), (info.rank == 0) ? "-" : info.rank.ToString()));
		pointLabel.text = CommonUtil.RemoveEncodeChars(string.Format(Localization.Get("LB_PVP_SCORE2"), info.point));
	}

	public void OnClick()
	{
		Global.sceneMgr.SendMessageToCurrentScene("OnClickShowUserInfo", info);
	}
}
