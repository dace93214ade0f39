using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The team set bonuses: all of them, or (CLASSIFIED_TEAM) those whose team includes one hero
/// group. Each row shows the team and its abilities, and may offer to make it the deck.
/// </summary>
public class TeamSetBuffPopup : PopupBase
{
	public enum TAB
	{
		NONE,
		CLASSIFIED_TEAM,
	}

	public UIReuseScrollView scrollView;

	readonly List<TeamSetBuff> buffList = new List<TeamSetBuff>();

	/// <summary>
	/// teamChangeEnable offers each hero team as the deck; with joinCondition, heroes that cannot
	/// join are not checked; raid checks heroes against the raid's used heroes.
	/// </summary>
	public void Show(TAB tab, int heroGroupId = 0, JoinCondition joinCondition = null, bool teamChangeEnable = true, bool raid = false)
	{
		base.Show();

		buffList.Clear();
		foreach (TeamSetBuff buff in Global.db.teamSetBuffTable.Values)
		{
			if (tab == TAB.CLASSIFIED_TEAM && !(buff.type == TEAMSETBUFF_TYPE.HeroGroupId && System.Array.IndexOf(buff.values, heroGroupId) >= 0))
				continue;
			buffList.Add(buff);
		}
		buffList.Sort((a, b) => a.id.CompareTo(b.id));

		scrollView.Init(buffList.Count, (item, index) =>
		{
			TeamSetBuffItem content = item.GetContent<TeamSetBuffItem>();
			if (content != null && buffList.Valid(index))
				content.SetData(buffList[index], teamChangeEnable, joinCondition, raid);
		}, null, true);
	}

	public void OnClickClose()
	{
		Hide();
	}
}
