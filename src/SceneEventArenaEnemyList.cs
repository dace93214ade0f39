using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The entered event arena's first screen: the player's rank and the event's ranking as
/// GetEventArenaInfo answers them; it leads to the team setting (SceneEventArenaReady).
/// </summary>
public class SceneEventArenaEnemyList : SceneBase<SceneEventArenaEnemyList>
{
	public EventArenaRankSlot myRank;
	public UIReuseScrollView rankScrollView;

	private List<EventArenaRankData> rankList = new List<EventArenaRankData>();

	void Awake()
	{
		AddScene(SCENE.EventArenaEnemyList);
	}

	public override void Show(bool isBack, object opt)
	{
		base.Show(isBack, opt);

		Global.packetTransfer.GetEventArenaInfo(gameObject);
	}

	/// <summary>
	/// eventArenaInfo: the player's points, plays and team; myRank: its rank; rankList: its rank
	/// per event; rankerList: the event's ranking.
	/// </summary>
	void GetEventArenaInfoOk(string text)
	{
		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "eventArenaInfo"))
				Global.me.eventArena.LoadInfo(reader);
			else if (JsonUtil.IsPropertyName(reader, "myRank"))
				Global.me.eventArena.LoadRank(reader);
			else if (JsonUtil.IsPropertyName(reader, "rankList"))
				Global.me.eventArena.LoadMyRankList(reader);
			else if (JsonUtil.IsPropertyName(reader, "rankerList"))
				rankList = JsonParser.ParseArray<EventArenaRankData>(reader);
		}

		myRank.SetData(Global.me.eventArena.myRank_, true);

		rankScrollView.Init(rankList.Count, delegate (UIListItem item, int index)
		{
			EventArenaRankSlot slot = item.GetContent<EventArenaRankSlot>();
			if (slot != null)
				slot.SetData(rankList[index]);
		});
	}

	public void OnClickReady()
	{
		Global.sceneMgr.SwitchScene(SCENE.EventArenaReady);
	}
}
