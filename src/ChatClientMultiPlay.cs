/*
 * Keeps the multiplayer party chat list: SendChat sends through MonsterNetwork when in a room and
 * always echoes the line locally, and OnMonsterNet_PartyChat receives remote lines. Both end in
 * Append, which caps the list and broadcasts CHAT_APPEND with the MULTI server type, while OnEnter
 * and OnExit register and unregister this object with MonsterNetwork.
 */
using Monster;
using System.Collections.Generic;
using UnityEngine;

public class ChatClientMultiPlay : MonoBehaviour
{
	public bool enableMulti = false;
	protected List<ChatData> chatDataList = new List<ChatData>();

	public List<ChatData> ChatDataList { get { return chatDataList; } }

	public void SendChat(string msg, CHAT_TYPE chatType)
	{
		if (MonsterNetwork.player == null)
			return;

		if (MonsterNetwork.isInRoom)
		{
			MonsterNetwork.PartyChat(msg, (int)chatType);
		}
		else
		{
			// Outside a room the local player record is filled from Global.me so the echoed line
			// shows the player's own name and id.
			MonsterNetwork.player.nick = Global.me.nick;
			MonsterNetwork.player.userId = (ulong)Global.me.userId;
		}

		Append(MonsterNetwork.player, msg, chatType);
	}

	private ChatData AddList(ChatData data)
	{
		if (Global.constant.ChatMaxSaveLine <= chatDataList.Count)
		{
			chatDataList.RemoveAt(0);
		}

		chatDataList.Add(data);
		return data;
	}

	public void AppendSystem(string text, long uID = 0)
	{
		ChatData data = new ChatData(text, uID, CHAT_TYPE.NONE);
		Append(data);
	}

	public void Append(Monster.NetworkPlayer player, string msg, CHAT_TYPE type)
	{
		ChatData data = new ChatData(msg, (long)player.userId, type);
		data.heroId = player.userHeroId;

		// A player without a hero id falls back to ChatSystem.heroId.
		if (data.heroId == 0)
			data.heroId = ChatSystem.heroId;

		data.allianceName = player.allianceName;
		data.nick = player.nick;
		Append(data);
	}

	public void Append(ChatData data)
	{
		AddList(data);

		if (data != null)
		{
			CustomEventObj evObj = new CustomEventObj(CUSTOM_EVENT.CHAT_APPEND);
			evObj.arguments["type"] = CHAT_SERVER_TYPE.MULTI;
			evObj.arguments["data"] = data;
			Global.Event.dispatchEvent(evObj);
		}
	}

	public void OnMonsterNet_PartyChat(object[] objs)
	{
		// Expects the payload as player, message and integer chat type, in that order.
		Monster.NetworkPlayer player = (Monster.NetworkPlayer)objs[0];
		string msg = (string)objs[1];
		CHAT_TYPE type = (CHAT_TYPE)(int)objs[2];

		Append(player, msg, type);
	}

	public void OnEnter()
	{
		enableMulti = true;
		MonsterNetwork.instance.AddEventListener(gameObject);
	}

	public void OnExit()
	{
		enableMulti = false;
		MonsterNetwork.instance.RemoveEventListener(gameObject);
	}

	public bool IsNewMsg()
	{
		for (int i = 0; i < chatDataList.Count; ++i)
		{
			if (chatDataList[i].IsRead() == false)
				return true;
		}

		return false;
	}
}
