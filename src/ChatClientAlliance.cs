/*
 * Maintains the alliance chat connection and its message list as a Unity component. Start calls
 * TryConnect to open the plugin link. OnJoinServer then logs in through SendLogin, fetching a
 * login hash first when none is valid. ProcessLoginResult requests the channel, and
 * ProcessJoinChannel marks it joined and flushes any parked message. Update retries a dropped link
 * on a timer, and Disconnect is the common exit that saves the read position and resets state.
 * Incoming lines pass through ProcessChatMessage into Append, while the last read time persists in
 * PlayerPrefs so IsNewMsg can flag unseen history.
 */
using UnityEngine;
using Monster;
using System.Collections.Generic;
using Nettention.Proud;

public class ChatClientAlliance : MonoBehaviour 
{
	#region Non-serialized
	/// <summary>
	/// Seconds Update waits after lastDisconnectedTime before retrying; with MAX_RETRY_COUNT of 2,
	/// a dropped link gets at most two automatic attempts until ResetRetryConnectCount clears the
	/// count.
	/// </summary>
	readonly float RETRY_CONNECT_TIME = 9.5f;
	readonly int MAX_RETRY_COUNT = 2;

	/// <summary>
	/// TryConnect sets TryConnect, OnJoinServer sets Connected, ProcessLoginResult sets
	/// TryJoinChannel, ProcessJoinChannel sets JoinChannel, and Disconnect returns to NotConnected.
	/// </summary>
	public enum STATE
	{
		NotConnected = 0,
		TryConnect = 1,
		Connected = 2,
		TryJoinChannel = 3,
		JoinChannel = 4,

		TryDisConnect = 5,
		DontConnect = 6,
	}

	/// <summary>
	/// Capped at Global.constant.ChatMaxSaveLine entries by AddList; index 0 is the oldest entry
	/// and the end is the newest.
	/// </summary>
	protected List<ChatData> chatDataList = new List<ChatData>();
	/// <summary>
	/// Realtime clock value the retry delay in Update is measured from; TryConnect, Disconnect,
	/// OnException and resuming from pause all restart it.
	/// </summary>
	protected float lastDisconnectedTime;

	public List<ChatData> ChatDataList { get { return chatDataList; } }

	/// <summary>
	/// Chat time of the newest entry at the last UpdateHistoryInfo call, compared with the saved
	/// read time only while checkHistoryTime is true.
	/// </summary>
	protected int latestHistoryTime;
	protected bool checkHistoryTime;

	/// <summary>
	/// Cleared on a login-hash failure or an already-logged-in rejection; nothing in this class
	/// sets it back to true, so automatic retries stop after that.
	/// </summary>
	protected bool retryConnect = true;
	/// <summary>
	/// Update only retries from NotConnected, so while the state is still the initial DontConnect
	/// no automatic retry happens until a Disconnect has run.
	/// </summary>
	protected STATE state = STATE.DontConnect;
	/// <summary>
	/// Connected already counts, so sending is allowed after the server join and before the channel
	/// join completes.
	/// </summary>
	public bool EnableChat { get { return state == STATE.Connected || state == STATE.JoinChannel; } }

	/// <summary>
	/// One pending message slot; a second SendChat before the alliance info arrives overwrites the
	/// first.
	/// </summary>
	protected CHAT_TYPE storedType;
	protected string storedMsg;

	/// <summary>
	/// Alliance the current login was made for; UpdateAllianceChatState reconnects when the
	/// player's alliance id no longer matches it, and Disconnect resets it to 0.
	/// </summary>
	protected long connectedAllianceId;

	/// <summary>
	/// Not cleared by a successful connect, only by ResetRetryConnectCount.
	/// </summary>
	protected int retryConnectCount;
	#endregion

	#region Serialized

	#endregion

	public bool CheckHistoryTime
	{
		set
		{
			checkHistoryTime = value;
		}
	}

	private static readonly string LATEST_READ_TIME = "LATEST_READ_TIME";

	/// <summary>
	/// Newest entry that did not come from history, scanning from the end; null when the list is
	/// empty or holds only history.
	/// </summary>
	public ChatData latestChatData
	{
		get
		{
			for (int i = chatDataList.Count - 1; i >= 0; --i)
			{
				ChatData data = chatDataList[i];

				if (data.isHistory)
					continue;

				return data;
			}
			return null;
		}
	}

	#region Unity methods
	private void OnDestroy()
	{
		SaveHistoryInfo();
	}


	#endregion

	#region main Logic

	public void ClearList()
	{
		// CHAT_CLEAR is only broadcast when something was actually removed.
		if (chatDataList.Count > 0)
		{
			chatDataList.Clear();
			CustomEventObj clearEvent = new CustomEventObj(CUSTOM_EVENT.CHAT_CLEAR);
			clearEvent.arguments["type"] = CHAT_SERVER_TYPE.ALLIANCE;
			Global.Event.dispatchEvent(clearEvent);
		}
	}

	/// <summary>
	/// An empty list keeps the previous latestHistoryTime but still enables the history check.
	/// </summary>
	public void UpdateHistoryInfo()
	{
		var size = chatDataList.Count;
		if (0 < size)
		{
			//chatDataList의 마지막 시간을 가져온다
			latestHistoryTime = chatDataList[size - 1].chatTime;
		}
		//체크를 한다
		checkHistoryTime = true;
	}

	/// <summary>
	/// Walks from newest to oldest and stores the first entry that is read and has a positive time.
	/// Example: times 100 (read), 200 (read), 300 (unread) store 200; if nothing qualifies, the
	/// saved value is left unchanged.
	/// </summary>
	public void SaveHistoryInfo()
	{
		int size = chatDataList.Count;

		for (int i = size - 1; 0 <= i; --i)
		{
			if (0 < chatDataList[i].chatTime && chatDataList[i].IsRead())
			{
				PlayerPrefs.SetInt(LATEST_READ_TIME, chatDataList[i].chatTime);
				break;
			}
		}
	}

	static public void ClearPlayerPrefs()
	{
		if (PlayerPrefs.HasKey(LATEST_READ_TIME))
		{
			PlayerPrefs.DeleteKey(LATEST_READ_TIME);
		}
	}

	public bool IsNewHistoryMsg()
	{
		if (!checkHistoryTime)
			return false;

		// A missing key reads as 0, so any positive history time counts as new. Example: saved 200
		// and latestHistoryTime 300 gives true.
		int oldTime = PlayerPrefs.GetInt(LATEST_READ_TIME, 0);

		return oldTime < latestHistoryTime;
	}

	public bool IsNewMsg()
	{
		if (chatDataList == null)
			return false;

		if (IsNewHistoryMsg())
			return true;

		for (int i = 0; i < chatDataList.Count; ++i)
		{
			if (chatDataList[i].IsRead() == false)
				return true;
		}

		return false;
	}

	void Start()
	{
		// Starting the clock here means a failed first attempt waits the full retry delay.
		lastDisconnectedTime = Time.realtimeSinceStartup;
		TryConnect();
		// Registered by method name, so UpdateAllianceChatState must keep that name.
		Global.Event.addEventListener(CUSTOM_EVENT.MY_ALLIANCE_CHANGED, gameObject, "UpdateAllianceChatState", 9999999);
	}

	private void UpdateNick()
	{
		//가입 시 닉네임 바로 적용
		Plugins.allianceChat.ChangeNickName(Global.me.userId.ToString(), CommonUtil.EscapeUriString(Global.me.nick));
	}

	private void SendLogin()
	{
		// Without both a user id and an alliance id this returns silently, leaving the state at
		// Connected with no login sent.
		if (Global.me.userId == 0 || Global.me.myAlliance.myAllianceId == 0)
		{
			return;
		}

		// A cached hash is used directly; otherwise it is invalidated and fetched, and OnLoginHash
		// calls back into SendLogin with the fresh value.
		if (ServerInfo.IsLoginHashValid())
		{
			connectedAllianceId = Global.me.myAlliance.myAllianceId;
			Plugins.allianceChat.Login(
				ServerInfo.hash, connectedAllianceId, Global.me.userId.ToString(), 
				CommonUtil.EscapeUriString(ServerInfo.hashNick), ServerInfo.hashTimestamp);
		}
		else
		{
			ServerInfo.InvalidateLoginHash();

			string url = "GetChatLoginHash";
			// OnLoginHash and OnFailLoginHash are passed by name, so renaming them breaks the
			// callbacks.
			Global.www.Get(url, gameObject, "OnLoginHash", "OnFailLoginHash");
		}
	}

	private void OnLoginHash(string text)
	{
		ServerInfo.OnLoginHash(text);
		SendLogin();
	}

	private void OnFailLoginHash(string error)
	{
		// Clearing retryConnect before Disconnect keeps Update from retrying a login whose hash
		// could not be obtained.
		retryConnect = false;
		Disconnect();
	}

	public void SendChat(CHAT_TYPE type, string msg)
	{
		if (!EnableChat)
		{
			return;
		}

		// When the player has an alliance whose details are not loaded, the message is parked and
		// sent by GetMyAllianceInfoOk after it stores the alliance.
		if (Global.me.myAlliance.Has && Global.me.myAlliance.myInfo == null)
		{
			SetStoredData(type, msg);
			Global.packetTransfer.GetMyAllianceInfo(this.gameObject, Global.me.myAlliance.myAllianceId);
		}
		else
		{
			SendChat_internal(type, msg);
		}
	}

	private void SendChat_internal(CHAT_TYPE type, string msg)
	{
		int t = (int)type;
		// The type travels as its integer in text form; the message and ChatSystem.allianceInfo
		// are both Base64-encoded.
		Plugins.allianceChat.SendChat(t.ToString(), ChatSystem.heroId, CryptUtil.Base64Encode(msg), CryptUtil.Base64Encode(ChatSystem.allianceInfo));
	}

	void GetMyAllianceInfoOk(AllianceMyInfoResult result)
	{
		Global.me.myAlliance.SetMyAlliance(result.alliance);

		SendChatWithStoredData();
	}

	void SendChatWithStoredData()
	{
		// Called from both GetMyAllianceInfoOk and ProcessJoinChannel; clearing storedMsg after
		// sending keeps the other caller from sending it again.
		if (!string.IsNullOrEmpty(storedMsg))
		{
			SendChat_internal(storedType, storedMsg);
			storedMsg = null;
		}
	}

	public void SetStoredData(CHAT_TYPE type, string msg)
	{
		storedType = type;
		storedMsg = msg;
	}

	public void SendInviteVillainMulti()
	{
		if (!EnableChat)
		{
			return;
		}

		VillainSiegeInviteUrlRequest req = VillainSiegeInviteUrlRequest.Create();

		// Nothing is sent or recorded when Create returns null; on success the current Unix time
		// is saved for the cooldown below.
		if (req != null)
		{
			SendChat(CHAT_TYPE.INVITE_VILLAIN_MULTI, req.GetStringData());
			PlayerPrefs.SetInt("LAST_CHAT_INVITE_VILLAIN_MULTI", CommonUtil.GetUnixTime());
		}
	}

	public int GetRemainingTimeToSendInviteVillainMulti()
	{
		int now = CommonUtil.GetUnixTime();
		int lastTime = PlayerPrefs.GetInt("LAST_CHAT_INVITE_VILLAIN_MULTI", 0);

		// Cooldown left in seconds, never negative. Example: limit 60 and last send 45 seconds ago
		// gives 15; with no saved time the elapsed value is huge and the result is 0.
		return Mathf.Max(Global.constant.MultiInviteMsgTimeLimit - (now - lastTime), 0);
	}

	public void KickUser(long userId, string nick)
	{
		if (!EnableChat)
			return;

		// The notice carries the nick, which ProcessChatMessage on receiving clients formats with
		// ALLIANCE_CHAT_05; the plugin call does the kick by user id.
		SendChat(CHAT_TYPE.ALLIANCE_KICK, nick);
		Plugins.allianceChat.KickUser(Global.me.myAlliance.myAllianceId, userId.ToString(), 1.ToString(), string.Empty);
	}

	#endregion

	#region connect
	public void TryConnect()
	{
		// Returns without changes while the chat server is inactive or the nickname tutorial step
		// is unfinished; no alliance or an alliance lock forces a disconnect instead.
		if (!ServerInfo.ChatServerActive)
			return;
		
		if (!Global.me.IsClearTutorial(TUTORIAL_MAINSTEP.MAKE_NICK_NAME))
			return;

		if (Global.me.myAlliance.myAllianceId == 0 || ServerInfo.AllianceLock)
		{
			Disconnect();
			return;
		}

		ChatServerInfo info = ServerInfo.GetAllianceChatServer(Global.me.myAlliance.myAllianceId);

		// With no server entry for the alliance the state is left as it was.
		if (info != null)
		{
			state = STATE.TryConnect;
			// Clearing checkConnectState keeps Update's resume check from tearing down this fresh
			// attempt.
			checkConnectState = false;
			lastDisconnectedTime = Time.realtimeSinceStartup;
			Plugins.allianceChat.Connect(this, info.server_ip, (ushort)info.server_port);
		}
	}

	public void Disconnect(bool isNotify = true)
	{
		// The notice is only appended when the channel had been joined; passing false suppresses
		// it.
		if (isNotify && state == STATE.JoinChannel)
		{
			AppendSystem(Localization.Get("CHAT_DISCONNECTED"));
		}

		SaveHistoryInfo();

		Plugins.allianceChat.Disconnect();
		state = STATE.NotConnected;
		checkConnectState = false;
		lastDisconnectedTime = Time.realtimeSinceStartup;

		connectedAllianceId = 0;
	}

	public STATE GetConnectionStatus()
	{
		return state;
	}
	#endregion

	#region proud callback
	public void ProcessLoginResult(int result, int recommand_channel_idx, string message)
	{
		// A hash-check-fail reply retries with a fresh hash when renewable, otherwise gives up
		// like a failed hash fetch; any other message proceeds to the channel join.
		if (message.Equals("hash-check-fail"))
		{
			if (ServerInfo.IsLoginHashRenewable())
			{
				ServerInfo.InvalidateLoginHash();
				SendLogin();
			}
			else
			{
				OnFailLoginHash(string.Empty);
			}
		}
		else
		{
			Plugins.allianceChat.JoinChannel();
			state = STATE.TryJoinChannel;
		}
	}

	public void ProcessJoinChannel(int result)
	{
		// -1 leaves the state unchanged, 1 completes the join, and any other value disconnects and
		// leaves recovery to Update's retry timer.
		if (result == -1)
		{
			// already joined channel
		}
		else if (result == 1)
		{
			state = STATE.JoinChannel;
			UpdateNick();
			SendChatWithStoredData();
		}
		else
		{
			Disconnect();
		}
	}

	public ChatData AppendSystem(string text, long uID = 0, bool history = false, CHAT_TYPE type = CHAT_TYPE.NONE)
	{
		ChatData data = new ChatData(text, uID, type);
		// Marked read up front so system lines never make IsNewMsg report unread messages.
		data.Read();

		return Append(data, history);
	}

	private void AddList(ChatData data, bool history)
	{
		// When the list is full the oldest entry is dropped first, keeping the count at
		// ChatMaxSaveLine; history entries are marked read and flagged so latestChatData skips
		// them.
		if (Global.constant.ChatMaxSaveLine <= chatDataList.Count)
		{
			chatDataList.RemoveAt(0);
		}

		if (history)
			data.Read();

		data.isHistory = history;
		chatDataList.Add(data);
	}
	public ChatData Append(ChatData data, bool history)
	{
		AddList(data, history);

		if (data != null)
		{
			CustomEventObj evObj = new CustomEventObj(CUSTOM_EVENT.CHAT_APPEND);
			evObj.arguments["type"] = CHAT_SERVER_TYPE.ALLIANCE;
			evObj.arguments["data"] = data;
			Global.Event.dispatchEvent(evObj);
		}

		return data;
	}

	/// <summary>
	/// Parses one JSON message, filters it by type and block list, rewrites msg into localized text
	/// where the type needs it, and appends it. Every path that does not return early ends with
	/// CHAT_UPDATE_ALRAM, including types that append nothing.
	/// </summary>
	public void ProcessChatMessage(string message, int server_time, bool history = false)
	{
		//decode
		ChatData data = JsonParser.Parse<ChatData>(message);

		if (data == null)
		{
			return;
		}

		data.Init(server_time);

		switch (data.type)
		{
			case CHAT_TYPE.COMMON:						// 채팅 
				// Only a positive sender id is checked against the block list.
				if (0 < data.userId && Global.userMgr.IsBlock(data.userId))
				{
					return;
				}

				Append(data, history);
				break;
			case CHAT_TYPE.INVITE_VILLAIN_MULTI:			// 빌런 멀티 초대
				if (0 < data.userId && Global.userMgr.IsBlock(data.userId))
				{
					return;
				}

				data.msg = string.Format(Localization.Get("MULTI_26"), data.nick, data.msg);
				Append(data, history);
				break;
			case CHAT_TYPE.ANNO:						// 운영자 공지 채팅
				if (data.msg != string.Empty && !string.IsNullOrEmpty(data.msg))
				{
					Append(data, history);
				}
				break;
			
			case CHAT_TYPE.ALLIANCE_KICK:		// 있던 사용자가 추방되었다.
				string kick = data.msg;
				data.msg = string.Format(Localization.Get("ALLIANCE_CHAT_05"), kick);
				Append(data, history);
				break;
			case CHAT_TYPE.ALLIANCE_ENTERCHANNEL: // 누가 들어왔다. 
				string enter = data.msg;
				data.msg = string.Format(Localization.Get("ALLIANCE_CHAT_04"), enter);
				Append(data, history);
				break;
			case CHAT_TYPE.ALLIANCE_DELEGATE:		// 위임이 되었다.
				try
				{
					// Expects a name and a grade number separated by the token; fewer than two
					// parts drops the message, and a grade that fails to parse is logged by the
					// catch.
					string[] splited = data.msg.Split(new string[] { "#[:token;]#" }, System.StringSplitOptions.RemoveEmptyEntries);

					if (splited.Length >= 2)
					{
						ALLIANCE_GRADE grade = (ALLIANCE_GRADE)int.Parse(splited[1]);

						data.msg = string.Format(Localization.Get("ALLIANCE_CHAT_01"), splited[0], UserData.GetAllianceGradeString(grade));
						Append(data, history);
					}
				}
				catch (System.Exception e)
				{
					Debug.LogException(e);
				}
				break;
			case CHAT_TYPE.ALLIANCE_JOIN_ACCEPT:	// 소드마스터님이(가) 우리 동맹에 가입했습니다
				string admit = data.msg;
				data.msg = string.Format(Localization.Get("ALLIANCE_CHAT_02"), admit);
				Append(data, history);

				break;
			case CHAT_TYPE.ALLIANCE_LEAVE_JOIN:	// 소드마스터님이(가) 우리 동맹에서 탈퇴하였습니다
				string expel = data.msg;
				data.msg = string.Format(Localization.Get("ALLIANCE_CHAT_03"), expel);
				Append(data, history);

				break;
			
			case CHAT_TYPE.SHOP:
			case CHAT_TYPE.GACHA:
			case CHAT_TYPE.CRAFT:
			case CHAT_TYPE.EVOLVE:
			case CHAT_TYPE.BEYOND:
			case CHAT_TYPE.AWAKEN:
			case CHAT_TYPE.HIDDENSTAGE:		// 히든 스테이지 클리어 메시지
			case CHAT_TYPE.GET:
			case CHAT_TYPE.HERO_TIER_UP:
				// An empty hero link text drops the message.
				data.msg = ChatSystem.GetHeroLinkText(data);

				if (!string.IsNullOrEmpty(data.msg))
					Append(data, history);

				break;
			
			case CHAT_TYPE.CHAT_BLOCKED:	// 채팅이 금지되었을 때
				int banTime = 0;
				// The ban time is read straight from the raw JSON msg field; a value that does not
				// parse leaves 0.
				string banstring = JsonUtil.GetValue(message, "msg");
				int.TryParse(banstring, out banTime);
				Global.popup.ShowOk(string.Format(Localization.Get("CHAT_SEND_BAN"), TimerManager.GetShortRemainTimeString(banTime)));
				break;

			case CHAT_TYPE.CHAT_BLOCKED_LOWSHIELDLEVEL:
				Global.popup.ShowOk(Localization.Get("CHAT_SEND_BAN_01"));
				break;
				
			default:
				break;
		}

		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.CHAT_UPDATE_ALRAM));
	}

	public void ProcessKickUser(int result, string msgType, string json)
	{
		// Only result 2 is acted on; kicked is set before UpdateAllianceChatState so that it
		// schedules CheckDisconnect rather than reconnecting.
		if (result == 2)
		{
			Global.me.myAlliance.kicked = true;

			ClearPlayerPrefs();
			ClearList();
			UpdateAllianceChatState();
			Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ALLIANCE_KICKED));
		}
	}
	#endregion

	#region Unity methods
	/// <summary>
	/// Example: a drop at 100 s retries just after 109.5 s; TryConnect restarts the clock, so a
	/// second failure retries about 9.5 s later, and then retries stop at count 2.
	/// </summary>
	void Update()
	{
		if (!ServerInfo.ChatServerActive)
			return;

		// If the execution was restored from suspended state, reconnect to the chat server
		if (checkConnectState)
		{
			if (state != STATE.NotConnected)
			{
				if (!Plugins.allianceChat.IsConnectState())
				{
					Disconnect(false);
					ResetRetryConnectCount();
				}
			}
			checkConnectState = false;
		}
		else
		{
			if (state == STATE.NotConnected && retryConnect == true)
			{
				// Returning here also skips FrameMove for this frame.
				if (Global.me.myAlliance.Has == false)
					return;

				if (ChatClient.UnableTryConnet())
					return;

				float time = Time.realtimeSinceStartup - lastDisconnectedTime;
				if (RETRY_CONNECT_TIME < time && retryConnectCount < MAX_RETRY_COUNT)
				{
					TryConnect();
					++retryConnectCount;
				}
			}
		}

		Plugins.allianceChat.FrameMove();
	}

	private void OnJoinServer(ErrorType errorType)
	{
		// A successful join moves to Connected and starts login; a failure disconnects quietly and
		// leaves recovery to the retry timer.
		if (errorType == ErrorType.ErrorType_Ok)
		{
			state = STATE.Connected;
			SendLogin();
		}
		else
		{
			Disconnect(false);
		}
	}

	private void OnLeaveServer(ErrorType errorType)
	{
		// 다른 사용자가 같은 userId로 접속해 있어 연결이 끊김
		if (errorType == ErrorType.ErrorType_LoginRejected_AlreadyLoggedIn)
		{
			retryConnect = false;
		}

		Disconnect();
	}

	public void AppendJoinChannelMessage()
	{
		AppendSystem(Localization.Get("CHAT_CH_ALLIANCE"));
	}

	void OnError()
	{
		Disconnect(false);
	}

	void OnException()
	{
		// Only restarts the retry clock, postponing the next automatic attempt without changing
		// state.
		lastDisconnectedTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Set on resume when chat stays connected in the background; Update checks the plugin link
	/// once and clears it.
	/// </summary>
	bool checkConnectState;
	void OnApplicationPause(bool pause)
	{
		// Pausing disconnects and resets the retry budget; resuming restarts the clock, so
		// reconnecting waits RETRY_CONNECT_TIME.
		if (ServerInfo.content.DISCONNECT_CHAT_AT_BACKGROUND)
		{
			if (pause == true)
			{
				Disconnect(false);
				ResetRetryConnectCount();
			}
			else
			{
				lastDisconnectedTime = Time.realtimeSinceStartup;
			}
		}
		else
		{
			checkConnectState = !pause;
		}
	}

	void OnApplicationQuit()
	{
		Disconnect();
	}

	/// <summary>
	/// Leaving or being kicked disconnects after a delay, joining a different alliance reconnects,
	/// and a player not chatting connects when they have an alliance and are not kicked.
	/// </summary>
	void UpdateAllianceChatState()
	{
		if (EnableChat)
		{
			long newAllianceId = Global.me.myAlliance.myAllianceId;

			if (newAllianceId == 0 || Global.me.myAlliance.kicked)
			{
				// Invoked by name; CheckDisconnect re-reads the alliance state after 3 seconds, so
				// a change within that window cancels the disconnect.
				Invoke("CheckDisconnect", 3);
			}
			else if (newAllianceId != connectedAllianceId)
			{
				TryConnect();
			}
		}
		else if (Global.me.myAlliance.myAllianceId != 0 && !Global.me.myAlliance.kicked)
		{
			TryConnect();
		}
	}

	void CheckDisconnect()
	{
		long newAllianceId = Global.me.myAlliance.myAllianceId;

		if (newAllianceId == 0 || Global.me.myAlliance.kicked)
		{
			Disconnect();
		}
	}

	public void ResetRetryConnectCount()
	{
		retryConnectCount = 0;
	}

	#endregion
}
