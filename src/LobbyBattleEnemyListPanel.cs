using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The league players panel of the arena enemy list screen: the players the arena's opponent list
/// answers, by rank; a tapped row reports its player to the screen (OnClickShowUserInfo).
/// </summary>
public class LobbyBattleEnemyListPanel : MonoBehaviour
{
	public UIReuseScrollView scrollView;

	private List<PVPUserInfo> userList = new List<PVPUserInfo>();

	/// <summary>
	/// Asked again each time the screen shows, as ranks change with every match.
	/// </summary>
	void OnEnable()
	{
		Global.packetTransfer.ArenaOpponentList(gameObject);
	}

	public void SuccessOpponentList(string text)
	{
		userList.Clear();

		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			if (!JsonUtil.IsPropertyName(reader, "opponentList"))
				continue;

			while (reader.Read() && !JsonUtil.IsArrayEndToken(reader))
			{
				if (!JsonUtil.IsObjectStartToken(reader))
					continue;

				PVPUserInfo info = new PVPUserInfo();
				info.LoadOpponentProperty(reader);
				userList.Add(info);
			}
		}

		userList.Sort((PVPUserInfo lhs, PVPUserInfo rhs) => lhs.CompareTo(rhs));

		scrollView.Init(userList.Count, delegate (UIListItem item, int index)
		{
			LobbyBattleEnemyListItem row = item.GetContent<LobbyBattleEnemyListItem>();
			if (row != null)
				row.SetData(userList[index]);
		});
	}
}
