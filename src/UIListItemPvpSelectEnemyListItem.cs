using UnityEngine;

/// <summary>
/// PvP opponent list cell: shows the opponent's battle points.
/// </summary>
public class UIListItemPvpSelectEnemyListItem : cUIScrollListBase
{
	public UILabel pointLabel;

	public void InitData(BattleInfo info)
	{
		pointLabel.text = info.point.ToString();
	}
}
