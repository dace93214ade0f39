using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ChatClient : MonoBehaviour
{
	// ----------------------------------------------------------------------------- 
	public enum STATE
	{
		/// <summary>
		/// Only Connected and JoinChannel allow sending chat; DontConnect is the starting state
		/// until Start calls TryConnect.
		/// </summary>
		NotConnected,		// disconnect
		TryConnect,			// connect try
		Connected,			// connected
		TryJoinChannel,		// channel join try
		JoinChannel,		// channel joined
		TryDisConnect,
		DontConnect,
	}

	// ----------------------------------------------------------------------------- 
	private const float RETRY_CONNECT_TIME	= 10.5f;
	private const int MAX_RETRY_COUNT = 2;
	protected static string allianceNameKeyword = "allianceName";
	
	// ----------------------------------------------------------------------------- 
	protected float			lastDisconnectedTime;
	protected bool 			retryConnect = true;
	protected STATE			state = STATE.DontConnect;
	protected List<ChatData>			chatDataList = new List<ChatData>();
	protected int			joinChannelIndex;
	protected int			curChannelIndex;
	protected int			minChannel = -1;
	protected int			maxChannel = -1;
	protected int			tryChannel = -1;
	protected int			disableEnterNotifyChannel = -1;
	
	// ----------------------------------------------------------------------------- 
	public int    CurChannelIndex	{ get { return curChannelIndex; } }
	public bool   EnableChat		{ get { return state == STATE.Connected || state == STATE.JoinChannel; } }
	public List<ChatData> ChatDataList	{ get { return chatDataList; } } 
	public ChatData latestChatData		{ get { return (chatDataList.Count == 0) ? null : chatDataList[chatDataList.Count-1]; } }

	// ----------------------------------------------------------------------------- 
	protected static int serverIndex = 0;

	// ----------------------------------------------------------------------------- 
	protected CHAT_TYPE storedType;
	protected string storedMsg;

	// ----------------------------------------------------------------------------- 
	protected int retryConnectCount;
	private bool checkConnectState;

	// ----------------------------------------------------------------------------- 
	// The lobby chat UI hands over its views in Awake; the channel label follows each joined channel.
	[System.NonSerialized] public ChatList chatList;
	[System.NonSerialized] public ChatPreview chatPreview;
	[System.NonSerialized] public UILabel channelLabel;

	// ----------------------------------------------------------------------------- 
	// Use this for initialization

	void Start()
	{
		lastDisconnectedTime = Time.realtimeSinceStartup;
		TryConnect();
	}
	
	// ----------------------------------------------------------------------------- 
	private void UpdateNick()
	{
		Plugins.chat.ChangeNickName(Global.me.userId.ToString(), CommonUtil.EscapeUriString(Global.me.nick));
	}
	
	// ----------------------------------------------------------------------------- 
	public void SendLogin()
	{
		// User id 0 means no user yet, so there is nothing to log in with.
		if(Global.me.userId == 0)
		{
			return;
		}

		if(ServerInfo.IsLoginHashValid())
		{
			Plugins.chat.Login(ServerInfo.hash, Global.me.userId.ToString(), CommonUtil.EscapeUriString(ServerInfo.hashNick), ServerInfo.hashTimestamp);
		}
		else
		{
			// The stored hash is dropped before it is requested again, so a failed request cannot
			// leave an old hash in place.
			ServerInfo.InvalidateLoginHash();
			string url = "GetChatLoginHash";
			Global.www.Get(url, gameObject, "OnLoginHash", "OnFailLoginHash");
		}
	}

	// ----------------------------------------------------------------------------- 
	private void OnLoginHash(string text)
	{
		ServerInfo.OnLoginHash(text);
		SendLogin();
	}

	// ----------------------------------------------------------------------------- 
	private void OnFailLoginHash(string error)
	{
		// A failed hash request stops automatic reconnects until OnRetryConnect is called.
		retryConnect = false;
		Disconnect(true);
	}

	// ----------------------------------------------------------------------------- 
	public void SendJoinChannel(int channelIndex, bool recommanded, bool disconnect = false)
	{
		// Channel numbers start at 1; 0 or less becomes channel 1.
		if (channelIndex <= 0)
			channelIndex = 1;

		// Only a channel the user chose is remembered; a server recommendation does not overwrite
		// it.
		if (!recommanded)
			joinChannelIndex = channelIndex;

		// A channel outside this server's range cannot be joined on the current link. The channel
		// is kept in tryChannel and the link dropped, so Update reconnects to a server that holds
		// it.
		if (channelIndex < minChannel || channelIndex > maxChannel || disconnect)
		{
			tryChannel = channelIndex;
			Disconnect(true);
		}
		else
		{
			Plugins.chat.JoinChannel(channelIndex);
		}
	}

	// ----------------------------------------------------------------------------- 
	public void SendChat(CHAT_TYPE type, string msg)
	{			
		if (EnableChat == false) { return; }

		// The message is stored first, so that after the alliance info arrives GetMyAllianceInfoOk
		// can send it unchanged.
		storedType = type;
		storedMsg = msg;
		
		if(Global.me.myAlliance.Has && Global.me.myAlliance.myInfo == null)
		{
			Global.packetTransfer.GetMyAllianceInfo( gameObject, Global.me.myAlliance.myAllianceId );
			return; //get alliance data first
		}
		SendChat_internal(type, msg);
	}	
	
	// ----------------------------------------------------------------------------- 
	private void SendChat_internal(CHAT_TYPE type, string msg)
	{			
		int typeInt = (int) type;
		Plugins.chat.SendChat(
			typeInt.ToString(),
			ChatSystem.heroId,
			CryptUtil.Base64Encode(ChatSystem.allianceInfo),
			CryptUtil.Base64Encode(msg));            

	}
	
	// ----------------------------------------------------------------------------- 
	private void GetMyAllianceInfoOk(AllianceMyInfoResult result)
	{
		Global.me.myAlliance.SetMyAlliance(result.alliance);
		SendChat_internal(storedType, storedMsg);
	}

	// ----------------------------------------------------------------------------- 
	// 서버 접속 및 채팅 서비스 이용
	public void TryConnect(int channel = -1)
	{
		if(!ServerInfo.ChatServerActive)
		{
			return;
		}

		// No chat until the nickname tutorial step is done, since chat shows that nick.
		if(!Global.me.IsClearTutorial(TUTORIAL_MAINSTEP.MAKE_NICK_NAME)) { return; }


		// State is set before the server lookup; when no server is found it returns to
		// NotConnected so Update can try again.
		state				= STATE.TryConnect;
		checkConnectState	= false;
		
		ChatServerInfo server;
		if(channel == -1)
			server = ServerInfo.GetChatServer(serverIndex);
		else
			server = ServerInfo.GetChatServerByChannel(channel);
		
		if(server != null)
		{
			minChannel = server.min_channel;
			maxChannel = server.max_channel;
			
			lastDisconnectedTime		= Time.realtimeSinceStartup;
			// The port is cast to ushort, so server_port must fit in 0 to 65535.
			Plugins.chat.Connect(this, server.server_ip, (ushort)server.server_port);

			StartCoroutine(ConnectTimeout());	// CheckTimeout 20 seconds
		}
		else
		{
			state					= STATE.NotConnected;
			lastDisconnectedTime	= Time.realtimeSinceStartup;
		}		
		
	}

	// ----------------------------------------------------------------------------- 
	// 서버 연결 종료
	public void Disconnect( bool isNotify = true)
	{
		// A silent disconnect while in a channel remembers that channel, so the rejoin after
		// reconnecting shows no "entered channel" line.
		if (state == STATE.JoinChannel)
		{
			if (isNotify) 
			{
				AppendSystem(Localization.Get("CHAT_DISCONNECTED"));
				disableEnterNotifyChannel = -1;
			}
			else
				disableEnterNotifyChannel = curChannelIndex;
		}
		
		curChannelIndex				= 0;
		state						= STATE.NotConnected;
		lastDisconnectedTime		= Time.realtimeSinceStartup;
		checkConnectState			= false;
		
		Plugins.chat.Disconnect();
	}
	
	// ----------------------------------------------------------------------------- 
	public STATE GetConnectionStatus()
	{
		return state;
	}

	// ----------------------------------------------------------------------------- 
	// 로그인 후 서버에서 제공한 추천 채널로 접속
	// PROUD LIB 에서 콜
	public void ProcessLoginResult(int result, int recommand_channel_idx, string message)
	{
		// A rejected hash is renewed once if ServerInfo allows it; otherwise the same path as a
		// failed hash request stops reconnects.
		if(message.Equals("hash-check-fail"))
		{
			if(ServerInfo.IsLoginHashRenewable())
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
			if (result == (int)CHAT_RESULT_STATUS.LOGIN_HASH_FAILT)
			{
				// This login failure moves to the next chat server and reconnects straight away.
				serverIndex++;
				Disconnect(false);
				TryConnect();
			}
			else
			{
				// State is set before SendJoinChannel, so an out-of-range join, which disconnects
				// inside that call, ends here as NotConnected.
				state = STATE.TryJoinChannel;
				// A remembered channel is used only if it lies inside this server's range;
				// otherwise the server's recommendation is taken.
				if (tryChannel != -1 && tryChannel >= minChannel && tryChannel <= maxChannel)
				{
					SendJoinChannel(tryChannel, false);
				}
				else
				{
					SendJoinChannel(recommand_channel_idx, true);
				}
				tryChannel = -1;
			}	
		}
	}

	// ----------------------------------------------------------------------------- 
	// 채널 접속
	// PROUD LIB 에서 콜
	public void ProcessJoinChannel(int result, int channelIndex)
	{
		if (result == (int)CHAT_RESULT_STATUS.OK)
		{
			// 텀프에서 JOIN했다가 다시 접속한 경우 채널이 바껴있을 수 있다.
			// 이 경우 이전에 접속해있던 채널에 접속했던 기록을 남겨둔다.
			if (joinChannelIndex != 0 && joinChannelIndex != channelIndex)
			{
				// 이전 채널이 풀방이 아니면 기록을 남긴다.
				AppendFullChannelMessage(joinChannelIndex);
				joinChannelIndex = channelIndex;
			}
			
			state = STATE.JoinChannel;
			
			// Check to see if we just entered a new channel. If we're reconnecting from a disconnect or our purposely disconnect to move us to a new channel (for auto-load balancing purpose), then don't say that we entered a channel.
			if(disableEnterNotifyChannel != channelIndex)
				AppendJoinChannelMessage(channelIndex);
			// The silent-rejoin marker is used once and then cleared, whether or not it matched.
			disableEnterNotifyChannel = -1;
			
			curChannelIndex = channelIndex;
			if (channelLabel != null)
				channelLabel.text = string.Format(Localization.Get("CHAT_CH_NO"), channelIndex);
			
			UpdateNick();

			Global.executor.Exec(EXECUTOR_TIME.CHAT_CLIENT_JOIN_CHANNEL);

			Global.Event.dispatchEvent (new CustomEventObj(CUSTOM_EVENT.CHAT_CHANNEL_CHANGED));
		}
		else if (result == (int)CHAT_RESULT_STATUS.JOIN_FAIL_FULL)
		{
			AppendFullChannelMessage(channelIndex);
		}
		else
		{
			// 잘못된 추천과 같은 문제로 실패한 경우에는 이전에 방으로 돌아간다.
			// 서버에 의해서 실패한 경우 다시 접속 시도 해봄.
			Disconnect(true);
		}
	}

	// ----------------------------------------------------------------------------- 
	// 풀방 메시지 추가
	private void AppendFullChannelMessage(int channel)
	{
		AppendSystem(string.Format(Localization.Get("CHAT_CH_FULL"), channel, ServerInfo.GetCurrentChatLangauge()));
	}

	// ----------------------------------------------------------------------------- 
	// 채널 입장 메시지 추가
	private void AppendJoinChannelMessage(int channel)
	{
		AppendSystem(string.Format(Localization.Get("CHAT_CH_ENTERED"), channel, ServerInfo.GetCurrentChatLangauge()));
	}

	// ----------------------------------------------------------------------------- 
	// 시스템 메시지 추가
	public ChatData AppendSystem(string text, long uID = 0, CHAT_TYPE type = CHAT_TYPE.NONE)
	{
		ChatData chat = new ChatData(text, uID, type);
		return Append(chat);
	}


	// ----------------------------------------------------------------------------- 
	// 데이터가 많으면 안된다. 그래서 항상 0번을 지우고 가장 마지막에 붙이도록한다.
	private void AddList(ChatData data)
	{			
		// At the ChatMaxSaveLine limit the oldest line is dropped before the new one is added, so
		// the list never grows past that limit.
		if(chatDataList.Count >= Global.constant.ChatMaxSaveLine)
		{					
			chatDataList.RemoveAt(0);
		}		
		chatDataList.Add(data);				
	}

	// ----------------------------------------------------------------------------- 
	public ChatData Append(ChatData data)
	{
		AddList(data);
		// A null entry still goes into the list, but no event is sent for it.
		if (data != null)
		{
			CustomEventObj chatEvt = new CustomEventObj(CUSTOM_EVENT.CHAT_APPEND);
			chatEvt.arguments["type"] = CHAT_SERVER_TYPE.LOBBY;
			chatEvt.arguments["data"] = data;
			Global.Event.dispatchEvent (chatEvt);
		}
		return data;
	}

	// ----------------------------------------------------------------------------- 
	// 서버로 부터 받은 메시지
	public void ProcessChatMessage(string message, int server_time)
	{
		ChatData chat = JsonParser.Parse<ChatData>(message);
		if(chat == null){return;}

		chat.Init(server_time);
		
		switch(chat.type)
		{
			case CHAT_TYPE.COMMON: // 일반 메시지
				// Lines from blocked users are dropped here and never stored or shown; user id 0
				// or less is never checked against the block list.
				if(chat.userId > 0 && Global.userMgr.IsBlock(chat.userId))
				{
					return;
				}
				Append(chat);
				break;
	            
			case CHAT_TYPE.SHOP: // 구매
			case CHAT_TYPE.GACHA: // 가챠
			case CHAT_TYPE.CRAFT: // 제작
			case CHAT_TYPE.EVOLVE: // 각성
			case CHAT_TYPE.BEYOND: // 초월
			case CHAT_TYPE.AWAKEN: // 각성(서버 부여)
			case CHAT_TYPE.HIDDENSTAGE: // 차원간섭사건
			case CHAT_TYPE.GET: // 캐릭획득
			case CHAT_TYPE.HERO_TIER_UP: // 캐릭 티어 업
			{
				chat.msg = ChatSystem.GetHeroLinkText(chat, true);
				// Hero-link lines that produce empty text are dropped.
				if(!string.IsNullOrEmpty(chat.msg))
				{
					Append(chat);
				}
			}
			break;
	            
			case CHAT_TYPE.NONE: // 시스템 메시지
				Append(chat);
				break;

			case CHAT_TYPE.ANNO:
				break;
			case CHAT_TYPE.CHAT_BLOCKED:
			{
				//채팅 블럭당했을때 벤시간 보여주고 끝내기.
				var banTime = 0;
				var banTimeString = JsonUtil.GetValue(message, "msg");
				// A ban time that fails to parse stays 0, and the popup still shows.
				int.TryParse(banTimeString, out banTime);
				var banTimeTag = TimerManager.GetShortRemainTimeString(banTime);

				Global.popup.ShowOk(string.Format(Localization.Get("CHAT_SEND_BAN"), banTimeTag));
			}
			break;
			case CHAT_TYPE.CHAT_BLOCKED_LOWSHIELDLEVEL:
				Global.popup.ShowOk(Localization.Get("CHAT_SEND_BAN_01"));
				break;
			default:
				break;
		}		
		
	}
	
	// ----------------------------------------------------------------------------- 
	// 서버는 2글자 코드값을 같이 보낸다. 이 코드값을 파악해서 없애줘야한다.
	public static string GetChatStringWithOutAllianceInfo(string msg, out string allianceInfo)
	{
		allianceInfo = string.Empty;
		// Cuts "allianceName=VALUE," from the front. For "x allianceName=Foo,hi", allianceInfo
		// becomes "Foo" and the text "hi". The text before the keyword is also dropped, and a
		// missing comma after it makes the Substring calls throw.
		int stringPoint = msg.IndexOf(string.Format("{0}=", allianceNameKeyword));
		if (stringPoint != -1)
		{
			int cutPoint = msg.IndexOf('=', stringPoint);
			int cutPointEnd = msg.IndexOf(',', cutPoint);
			allianceInfo = msg.Substring(cutPoint + 1, cutPointEnd - cutPoint - 1);
			msg = msg.Substring(cutPointEnd + 1);
		}

		return msg;
	}
	
	// ----------------------------------------------------------------------------- 
	public void OnRetryConnect()
	{
		retryConnect = true;
	}
	
	// ----------------------------------------------------------------------------- 
	void Update()
	{
		if(!ServerInfo.ChatServerActive)
		{
			return;
		}

		// After a resume with a live link kept in the background, the link is checked once. A dead
		// link is dropped silently and its channel kept for the fast rejoin.
		if (checkConnectState)
		{
			//checkConnectState = false로 설정을 하긴 했지만 바로 체크 안하게 되는 경우가 있었음.
			if (state != STATE.NotConnected)
			{
				//첵크시점에 유효하지 않으면 접속을 끊어야 함
				if (!Plugins.chat.IsConnectState())
				{
					if (curChannelIndex > 0)
						tryChannel = curChannelIndex;

					Disconnect(false);

					ResetRetryConnectCount();
				}
			}

			checkConnectState = false;
		}
		else
		{
			switch (state)
			{
				case STATE.NotConnected:
					if (retryConnect)
					{
						if (UnableTryConnet()) { return; }

						float elapseTime = Time.realtimeSinceStartup - lastDisconnectedTime;

						// We store the channel we got kicked from, in tryChannel. If, after 2 seconds, 
						// we're still disconnected, we'll move to the last channel we disconnected from
						if ((tryChannel != -1))
						{
							if (elapseTime > 2)
								TryConnect(tryChannel);
						}
						else if (elapseTime > RETRY_CONNECT_TIME)
						{
							if(retryConnectCount < MAX_RETRY_COUNT)
							{
								TryConnect();
								retryConnectCount++;
							}
						}
					}
					break;
			}
		}

		// The chat library is pumped every frame while chat is active, so its callbacks only run
		// from Update.
		Plugins.chat.FrameMove();
	}

	// ----------------------------------------------------------------------------- 
	// 네트워크 이벤트 함수
	private void OnJoinServer(Nettention.Proud.ErrorType errorType) 
	{
		if (errorType == Nettention.Proud.ErrorType.Ok)
		{
			state = STATE.Connected;
			SendLogin();
		}
		else
		{
			if (errorType == Nettention.Proud.ErrorType.ERRORTYPE_LOAD_BALANCING_FAILURE)
			{
				// A load-balancing failure moves to the next server before the disconnect, so the
				// next TryConnect uses that server.
				serverIndex++;	// 다른 채팅 서버로 접속을 시도해보자
			}
			Disconnect(false);
		}
	}

	// CS에서 접속 종료시 호출되는 이벤트(강제 킥, 채널 변조 등)
	// ProudClient::LeaveServer 에 의해 호출
	private void OnLeaveServer(Nettention.Proud.ErrorType errorType)
	{
        // 채팅 계정이 없으면 ErrorType.LEAVESERVER_LOGOUT_NO_AREYOU(11) 에러 발생
        if(errorType == Nettention.Proud.ErrorType.LEAVESERVER_LOGOUT_NO_AREYOU)
        {
            // This error means the user has no chat account, so reconnecting would not help and is
            // stopped.
            retryConnect = false;
        }

		if (curChannelIndex > 0)
		{
			tryChannel = curChannelIndex;
		}
		Disconnect();

	}

	// 강제 접속 종료(소켓 강제 종료)시 발생
	// ProudNetClient::Disconnect에 의해 호출
	// 모두 강제로 끊어지는건 아니다.
	// 채널 옮길때 소켓 연결 끊으면 여기 호출되기 때문에 조건문 추가
	private void OnError()
	{
		Disconnect(false); // 메시지 출력 금지
	}

	private void OnException()
	{
		// 서버 접속 예외
		lastDisconnectedTime = Time.realtimeSinceStartup;
	}	
	
	// ----------------------------------------------------------------------------- 
	// 안드로이드 백버튼 눌렀을때 앱이 백그라운드로 가는것.
	private void OnApplicationPause( bool pause )
	{
		if(ServerInfo.content.DISCONNECT_CHAT_AT_BACKGROUND)
		{
			if(pause)
			{
				if(curChannelIndex > 0)
					tryChannel = curChannelIndex;
				Disconnect(false);
				ResetRetryConnectCount();
			}
			else
			{
				// The reconnect delay is counted from resume, not from when the app was paused.
				lastDisconnectedTime = Time.realtimeSinceStartup;
			}
		}
		else
		{
			checkConnectState = !pause;
		}
	}
	
	// ----------------------------------------------------------------------------- 
	private void OnApplicationQuit()
	{
		Disconnect();
	}
	
	// ----------------------------------------------------------------------------- 
	public bool IsNewMsg()
	{			
		return false;
	}
	
	// ----------------------------------------------------------------------------- 
	private IEnumerator ConnectTimeout()
	{
		// 20초 동안 연결이 되지 않으면 실패 처리. 
		// 5초 정도로 하려 했으나 떄로 오래 걸리는 경우가 있다.
		
		WaitForSeconds w = new WaitForSeconds( 1f );
		int timeout = 20;
		// Polls once a second for up to 20 seconds. The loop ends without a disconnect as soon as
		// the state leaves TryConnect.
		while( state == STATE.TryConnect )
		{			
			yield return w;
			timeout--;
			if( timeout <= 0 )
			{
				Disconnect(false);
				yield break;
			}
		}
		
	}

	public void ResetRetryConnectCount()
	{
		retryConnectCount = 0;
	}

	/// <summary>
	/// True during PvP, alliance, raid and battle-world play, when automatic reconnects are held
	/// back.
	/// </summary>
	public static bool UnableTryConnet()
	{
		if(CommonUtil.IsInGame())
		{
			if(LevelPlayData.IsPvP())
			{
				return true;
			}
			if(LevelPlayData.IsAlliance())
			{
				return true;
			}
			if(LevelPlayData.IsRaid())
			{
				return true;
			}
			if(LevelPlayData.IsPVPBattleWorld())
			{
				return true;
			}
		}

		return false;
	}
}
