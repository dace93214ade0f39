/*
 * Runs the lobby side of a multiplayer room as a Unity component. TryConnect has MultiRoomSetup
 * fetch connect info, and the completion handler then connects through Monster.MonsterNetwork. The
 * OnMonsterNet_* handlers turn network events into UI delegate calls, title messages, popups and
 * player-property updates. When every non-master player is ready, a coroutine counts down and
 * disconnects the master unless TryStart stops it first. Once the master starts, the stage,
 * start-game and load-scene handlers lead to TryLoadGame, which loads the level only once.
 * isGameLoaded and isMasterKickTimer are the shared flags that keep these paths from running
 * twice.
 */
using System.Collections;
using System.Text;
using UnityEngine;

[DisallowMultipleComponent]
public class MultiRoom : MonoBehaviour
{
	public enum NetEvent
	{
		Event_Connected = 1,
		Event_ReconnectFailed,
		Event_DisconnectedFromClient,
		Event_DisconnectedFromServer,
		MasterKick_MasterKickTimer_Start,
		MasterKick_MasterKickTimer_RemainSecondCount,
		MasterKick_MasterKickTimer_Kicked,
		Player_JoinRoom,
		Player_KickRoom,
		Player_ExitRoom,
		Player_ChangedMaster,
		Room_ChangedPublic,
		Room_ChangedProperty,
		Stage_Upated,
		Stage_Started,
		SendFail,
		Event_UI_Refresh,
		Title_SetText,
	}

	public enum TITLE
	{
		MULTI_LOBBY_NOTICE_1 = 0,
		MULTI_LOBBY_NOTICE_2 = 1,
		MULTI_LOBBY_NOTICE_3 = 2,
		MULTI_LOBBY_NOTICE_4 = 3,
		MULTI_LOBBY_NOTICE_5 = 4,
		MULTI_LOBBY_NOTICE_6 = 5,
		MULTI_LOBBY_NOTICE_7 = 6,
		MULTI_17 = 7
	}

	public delegate void OnDelegate_Event(NetEvent evt, object param1);
	public delegate void OnDelegate_MasterKick(NetEvent evt, int param1);
	public delegate void OnDelegate_WithNetPlayer(NetEvent evt, Monster.NetworkPlayer newPlayer);
	public delegate void OnDelegate_SendFail(object[] result);
	public delegate void OnDelegate_Title(NetEvent evt, string title, string chatmsg, long userId);
	public delegate void OnDelegate_TryStart();
	
	public OnDelegate_Event delegate_Event = null;
	public OnDelegate_MasterKick delegate_MasterKick = null;
	public OnDelegate_WithNetPlayer delegate_withNetPlayer = null;
	public OnDelegate_SendFail delegate_SendFail = null;
	public OnDelegate_Title delegate_Title = null;

	/// <summary>
	/// Only handed to ChatSystem.DisableInviteVillainMulti when a join fails because the player was
	/// kicked or the room is unusable.
	/// </summary>
	private VillainSiegeInviteUrlRequest inviteRequest = null;

	private MultiRoomSetup roomSetup = null;
	private bool isGameLoaded = false;
	private bool isMasterKickTimer = false;
	/// <summary>
	/// Seconds shown in the visible countdown; SetDelegateMasterKick can replace this and the delay
	/// below.
	/// </summary>
	private int masterKick_CountdownSecond = 5;
	private int masterKick_DelaySecondBeforeCountDown = 5;

	[System.NonSerialized] public Deck.STATE deck = Deck.STATE.READY;
	public MultiRoomPlayer[] multiRoomPlayer;
	public int minRoomUserCount = 3;
	public int maxRoomUserCount = 3;
	
	/// <summary>
	/// Lazily adds the MultiRoomSetup component on first access, so callers never see null.
	/// </summary>
	public MultiRoomSetup RoomSetup
	{
		get
		{
			if (roomSetup == null) {
				roomSetup = gameObject.AddComponent<MultiRoomSetup>();
			}
			return roomSetup;
		}
	}
	public Deck.STATE DeckState
	{
		set {deck = value;}
		get {return deck;}
	}
	
	public void PrintLog(string msg)
	{
	}

	public void PrintLogError(string msg)
	{
		Debug.LogError("[MULTI ROOM] Error: " + msg, LogFilter.MULTIROOM);
	}
	
	/// <summary>
	/// Builds a multi-line dump of MonsterNetwork connection, room, location and login fields and
	/// passes it to PrintLog.
	/// </summary>
	public void Print_MonsterNetworkState()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("MonsterNetwork state = {" + "\n");
		sb.Append("* MonsterNetwork.isConnected = ").Append(Monster.MonsterNetwork.isConnected).Append("\n");
		sb.Append("* MonsterNetwork.serverAddr = ").Append(Monster.MonsterNetwork.serverAddr).Append("\n");
		sb.Append("* MonsterNetwork.serverPort = ").Append(Monster.MonsterNetwork.serverPort).Append("\n");
		sb.Append("* MonsterNetwork.roomPassword = ").Append(Monster.MonsterNetwork.roomPassword).Append("\n");
		sb.Append("* MonsterNetwork.roomIndex = ").Append(Monster.MonsterNetwork.roomIndex).Append("\n");
		sb.Append("* MonsterNetwork.isInRoom = ").Append(Monster.MonsterNetwork.isInRoom).Append("\n");
		sb.Append("* MonsterNetwork.forceRelay = ").Append(Monster.MonsterNetwork.forceRelay).Append("\n");
		sb.Append("" + "\n");
		sb.Append("* MonsterNetwork.serverCoord = ").Append(Monster.MonsterNetwork.serverCoord).Append(", ");
		sb.Append("* MonsterNetwork.gpsCoord = ").Append(Monster.MonsterNetwork.gpsCoord).Append(", ");
		sb.Append("* MonsterNetwork.hasVirtualGpsCoord = ").Append(Monster.MonsterNetwork.hasVirtualGpsCoord).Append("\n");
		sb.Append("" + "\n");
		sb.Append("* MonsterNetwork.loginHash = ").Append(Monster.MonsterNetwork.loginHash).Append("\n");
		sb.Append("* MonsterNetwork.loginTimestamp = ").Append(Monster.MonsterNetwork.loginTimestamp).Append("\n");
		sb.Append("* MonsterNetwork.protocolVersionGuid = ").Append(Monster.MonsterNetwork.protocolVersionGuid).Append("\n");
		sb.Append("" + "  }" + "\n");
		PrintLog(sb.ToString());
	}
	
	
	// MonoBehavior
	private void Awake()
	{
		// Gives each slot its array index as its network member index.
		if (multiRoomPlayer == null) return;
		for (int i = 0; i < multiRoomPlayer.Length; ++i)
			multiRoomPlayer[i].Init(i);
	}

	private void Start()
	{
		// The handlers are named by string, so renaming OnEventCheckGameInvitation or
		// OnEventTeamChanged silently breaks these listeners.
		Global.Event.addEventListener(CUSTOM_EVENT.MULTI_CHECK_GAME_INVITATION, gameObject, "OnEventCheckGameInvitation", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.TEAM_CHANGED, gameObject, "OnEventTeamChanged", 9999999);
	}

	private void OnMultiRoomSetup_CompleteForConnect(MultiRoomSetup.Result result, MultiRoomSetup.ConnectInfo ci)
	{
		// On failure it only logs and returns. The progress indicator is not shown yet, so there
		// is nothing to hide.
		if (result != MultiRoomSetup.Result.SUCCESS) {
			PrintLogError(result.ToString());
			return;
		}

		// This is read before SetConnectInfo so the server-info log below runs only when the
		// connect info changed.
		bool isConnectInfoChanged = ci.IsConnectInfoChanged();

		Monster.MonsterNetwork.SetConnectInfo(
			ci.ip, ci.port, RoomSetup.ServerInfo_.gpsCoord, ServerInfo.hash, ServerInfo.hashTimestamp,
			(ulong)Global.me.userId, Global.me.nick, RoomSetup.PkheroInfo_, 0, 0, 0, 0,
			Plugins.common.gpsCoord, Plugins.common.hasVirtualGpsCoord, ci.password, ci.roomnumber, eRoomMode.ROOM_MODE_VILLAIN_SIEGE
			);

		// Any mode other than create or join falls through to quick join, which is also the mode
		// TryConnect passes.
		switch (RoomSetup.ConnectMode_)
		{
		case Monster.ConnectMode.ConnectAndCreateRoom:
			Monster.MonsterNetwork.TryConnectAndCreateRoom();
			break;

		case Monster.ConnectMode.ConnectAndJoinRoom:
			Monster.MonsterNetwork.TryConnectAndJoinRoom();
			break;

		default:
			Monster.MonsterNetwork.TryConnectAndQuickJoin();
			break;
		}

		// Hidden again in OnMonsterNet_JoinedRoom for the local player, or by the disconnect and
		// error paths.
		Global.progress.Show();

		if (isConnectInfoChanged) {
			Global.nmlog.ServerInfo(Monster.MonsterNetwork.serverAddr, Monster.MonsterNetwork.serverPort,
			                        Monster.MonsterNetwork.serverCoord, Monster.MonsterNetwork.gpsCoord, Monster.MonsterNetwork.hasVirtualGpsCoord,
			                        Monster.MonsterNetwork.netPeer.GetServerPingMs(true));
		}

	}


	private void UpdatePlayerProperty()
	{
		PvePlayer pvePlayer = PvePlayer.CreateMy();
		// HeroGroupId-based lookups and SetTitle_Routine wait for this MY_PLAYER_SS entry, so
		// other clients can only show this player once it arrives.
		Monster.MonsterNetwork.player.properties_0.SetValueProtoBuf(Monster.CustomProperty.MY_PLAYER_SS, pvePlayer);
		
		Monster.LevelPlayerSsData levelPlayerSsData;
		levelPlayerSsData.numActiveSlot = 1;
		Monster.MonsterNetwork.player.properties_1.SetValueForKey(Monster.CustomProperty.LEVEL_PLAYER_SS, levelPlayerSsData);
		
		// Pushes the two property changes now instead of waiting for a batched update.
		Monster.MonsterNetwork.netPeer.UpdatePlayerPropertiesImmediately();
	}

	public void OnSceneShow(bool isBack)
	{
		// Listener registration and the nick copy happen only on a fresh entry, not when returning
		// back to this scene.
		if (!isBack) {
			Monster.MonsterNetwork.instance.AddEventListener(this.gameObject);
			Monster.MonsterNetwork.player.nick = Global.me.nick;
		}

		if (Monster.MonsterNetwork.isConnected && Monster.MonsterNetwork.isRetryGame)
		{
			// 다시 하기인 경우, 내 상태를 재설정한다.
			Monster.MonsterNetwork.ResetGame();
			
			// 현재 덱에있는 첫번째 캐릭터를 선택한다.
			MyHeroInfo hero = Global.me.GetHeroByGroupId(Monster.MonsterNetwork.player.userHeroGroupId);
			if (hero != null) {
				Global.me.ChangeDeck(hero.HeroId, 0, 0, this.gameObject, true);
			}
			
			UpdatePlayerProperty();
		}
		else
		{
			// 연결이 끊어진 경우, 나를 초기화한다.
			Monster.MonsterNetwork.ResetNetwork();
		}
	}

	/// <summary>
	/// Leaving back is the only case that drops the listeners and the connection, which pairs with
	/// the registration in OnSceneShow.
	/// </summary>
	public void OnSceneHide(bool isBack)
	{
		if (isBack) {
			Monster.MonsterNetwork.instance.ClearEventListeners();
			Monster.MonsterNetwork.Disconnect();
		}
	}

	private void TryLoadGame()
	{
		// The guard makes level loading happen once even if the load-scene callback repeats.
		if (!isGameLoaded)
		{
			isGameLoaded = true;
			// Clears the listeners so no lobby callbacks run during scene loading. The room master
			// becomes leader for the level.
			Monster.MonsterNetwork.instance.ClearEventListeners();
			Global.me.SetupDeckForStartStage(this.DeckState);
			Monster.MonsterNetwork.netPeer.LeaderPlayer = Monster.MonsterNetwork.netPeer.masterPlayer;
			SceneLoading.LoadLevel("sceneLevel", SCENE.None);
			Global.nmlog.GameStart(null, 1);
		}
	}

	private IEnumerator HideProgress(float time)
	{
		yield return new WaitForSeconds(time);
		// Skips hiding once loading has begun, so the indicator stays up across the scene change.
		if (!isGameLoaded) Global.progress.Hide();
	}

	private void ProcessDisconnected(bool showPopup, string popupMsgKey = "")
	{
		StopMasterKickTimer();
		Global.progress.Hide();
		MultiUserMenu.Close();
		Monster.MonsterNetwork.ResetNetwork();
		
		if (showPopup) {
			// An empty key falls back to "MULTI_01". Closing the popup triggers a UI refresh.
			string msgKey = popupMsgKey == string.Empty ? "MULTI_01" : popupMsgKey;
			Global.popup.ShowOk(Localization.Get(msgKey), RefreshUI);
		}
	}
	
	private void RefreshUI()
	{
		if (delegate_Event != null) delegate_Event(NetEvent.Event_UI_Refresh, 0);
	}
	
	public void RefreshPlayers()
	{
		if (multiRoomPlayer == null) return;
		for (int i = 0; i < multiRoomPlayer.Length; ++i)
			multiRoomPlayer[i].RefreshAll();
	}
	
	private void ProcessNetworkErrorResponse(string error)
	{
		Monster.MonsterNetwork.Disconnect();
		StopMasterKickTimer();
		Global.progress.Hide();
		
		// A null or empty error disconnects and cleans up without showing a popup.
		if (!string.IsNullOrEmpty(error)) {
			Global.popup.ShowOk(error, RefreshUI);
		}
	}


	public void OnEventCheckGameInvitation(CustomEvent evt)
	{
	}

	public void OnEventTeamChanged(CustomEvent evt)
	{
		if (Monster.MonsterNetwork.isInRoom) {
			UpdatePlayerProperty();
		}
		RefreshPlayers();
		RefreshUI();
		// Clears the pending join hero after the refresh, so OnMonsterNet_PlayerHeroUpdated will
		// not reapply it.
		Global.me.joinRequestHeroId = 0;
	}

	void StartMasterKickTimer()
	{
		// Only the master runs the timer. Stopping first means calling this again restarts the
		// countdown from the start.
		if (Monster.MonsterNetwork.player.isMasterClient)
		{
			StopMasterKickTimer();
			isMasterKickTimer = true;
			StartCoroutine("MasterKickTimerRoutine");
		}
	}

	void StopMasterKickTimer()
	{
		if (isMasterKickTimer)
		{
			isMasterKickTimer = false;
			// The coroutine is started and stopped by its string name, which is required for
			// StopCoroutine to find it.
			StopCoroutine("MasterKickTimerRoutine");
		}
	}

	IEnumerator MasterKickTimerRoutine()
	{
		if (delegate_MasterKick != null)
			delegate_MasterKick(NetEvent.MasterKick_MasterKickTimer_Start, 0);
		
		yield return new WaitForSeconds(masterKick_DelaySecondBeforeCountDown);
		
		// Example with a delay of 5, MultiVotedTime 20 and showTime 5: it waits 5 s, then 15 s,
		// then reports 5,4,3,2,1,0 a second apart before kicking. If MultiVotedTime is 5 or less,
		// there is no middle wait and the count starts from MultiVotedTime.
		int remainTime = Global.constant.MultiVotedTime;
		int showTime = masterKick_CountdownSecond;
		
		if (remainTime > showTime)
		{
			yield return new WaitForSeconds(remainTime - showTime);
			remainTime = showTime;
		}
		
		var wait = new WaitForSeconds(1.0f);
		for (int second = remainTime; second >= 0; --second)
		{
			if (delegate_MasterKick != null)
				delegate_MasterKick(NetEvent.MasterKick_MasterKickTimer_RemainSecondCount, second);
			yield return wait;
		}
		
		// The master disconnects itself and sees the "MULTI_06" popup. The flag is cleared before
		// the Kicked notification is sent.
		Monster.MonsterNetwork.Disconnect();
		ProcessDisconnected(true, "MULTI_06");
		isMasterKickTimer = false;
		if (delegate_MasterKick != null)
			delegate_MasterKick(NetEvent.MasterKick_MasterKickTimer_Kicked, 0);
	}


	public void OnMonsterNet_ConnectedToServer()
	{
		if (delegate_Event != null) delegate_Event(NetEvent.Event_Connected, 0);
	}

	public void OnMonsterNet_DisconnectedFromServer()
	{
		ProcessDisconnected(true, string.Empty);
		if (delegate_Event != null) delegate_Event(NetEvent.Event_DisconnectedFromServer, 0);
	}

	public void OnMonsterNet_DisconnectedFromClient()
	{
		ProcessDisconnected(false, string.Empty);
		if (delegate_Event != null) delegate_Event(NetEvent.Event_DisconnectedFromClient, 0);
	}

	public void OnMonsterNet_ReconnectFailed()
	{
		Monster.MonsterNetwork.LogError("Failed to connect the server");
		ProcessNetworkErrorResponse(Localization.Get("MULTI_13"));
		if (delegate_Event != null) delegate_Event(NetEvent.Event_ReconnectFailed, 0);
	}

	public void OnMonsterNet_StageUpdated()
	{
		LevelPlayData.StageIndex = Monster.MonsterNetwork.room.stageId;
		
		// The master moves straight on to starting the game. Other clients show progress for 3 s,
		// and HideProgress leaves it up if loading began meanwhile.
		if (Monster.MonsterNetwork.isMasterClient) {
			Monster.MonsterNetwork.StartGame();
		} else {
			Global.progress.Show();
			StartCoroutine("HideProgress", 3.0f);
		}
	}

	public void OnMonsterNet_SwitchToPublicRoom()
	{
		if (delegate_Event != null) delegate_Event(NetEvent.Room_ChangedPublic, 0);
	}

	public void OnMonsterNet_JoinedRoom(Monster.NetworkPlayer newPlayer)
	{
		// Only the local player's own join publishes its properties and ends the connect progress.
		if (newPlayer.isMine) {
			UpdatePlayerProperty();
			Global.progress.Hide();
		}

		if (delegate_withNetPlayer != null) delegate_withNetPlayer(NetEvent.Player_JoinRoom, newPlayer);
	}

	public void OnMonsterNet_KickRoomMember(Monster.NetworkPlayer player)
	{
		StopMasterKickTimer();
		// The title waits in SetTitle_Routine until this player's MY_PLAYER_SS property has
		// arrived.
		SetTitle(TITLE.MULTI_LOBBY_NOTICE_2, player);
		
		if (player.isMine) {
			Global.popup.ShowOk(Localization.Get("MULTI_06"), RefreshUI);
		}

		if (delegate_withNetPlayer != null) delegate_withNetPlayer(NetEvent.Player_KickRoom, player);
	}

	public void OnMonsterNet_PlayerReady(Monster.NetworkPlayer player)
	{
		if (player.isMine) {
			Global.progress.Hide();
		}

		if (delegate_withNetPlayer != null) delegate_withNetPlayer(NetEvent.Player_KickRoom, player);

		// Each ready change re-checks the room: all ready starts or restarts the kick countdown,
		// and anything else cancels it.
		if (IsAllReady()) {
			SetTitle(TITLE.MULTI_LOBBY_NOTICE_5);
			StartMasterKickTimer();
		} else {
			StopMasterKickTimer();
		}
	}

	public void OnMonsterNet_ExitRoom(Monster.NetworkPlayer otherPlayer)
	{
		StopMasterKickTimer();
		// Closes only the user menu opened for the player who left.
		MultiUserMenu.Close(otherPlayer.userId);

		if (delegate_withNetPlayer != null) delegate_withNetPlayer(NetEvent.Player_ExitRoom, otherPlayer);

		SetTitle(TITLE.MULTI_LOBBY_NOTICE_2, otherPlayer);
	}

	public void OnMonsterNet_MasterChanged(Monster.NetworkPlayer newMaster)
	{
		RefreshUI();
	}

	public void OnMonsterNet_StartGame()
	{
		// Only the master requests the scene load. Every client then loads the level through
		// OnMonsterNet_LoadScene.
		if (Monster.MonsterNetwork.isMasterClient) {
			Monster.MonsterNetwork.netPeer.LoadScene(Monster.MonsterNetwork.room.stageId, 0, eLoadSceneOption.LSO_CheckOwnership);
		}
	}

	public void OnMonsterNet_LoadScene()
	{
		// Stage and level are copied from the room before TryLoadGame, so the level scene reads
		// the values the room agreed on.
		LevelPlayData.StageIndex = Monster.MonsterNetwork.room.stageId;
		LevelPlayData.StageStartLevel = Monster.MonsterNetwork.room.stageLevel;

		TryLoadGame();
	}

	public void OnMonsterNet_RoomDataPropertyUpdated()
	{
		// Picks up the GAME_KEY that the master writes in OnTryStartOk. Updates without that key
		// leave LevelPlayData.GameKey unchanged.
		if (Monster.MonsterNetwork.room.properties.ContainsKey(Monster.CustomProperty.GAME_KEY)) {
			LevelPlayData.GameKey = Monster.MonsterNetwork.room.properties.GetValueForKey<int>(Monster.CustomProperty.GAME_KEY);
		}
	}

	public void OnMonsterNet_PlayerDataPropertyUpdated(Monster.NetworkPlayer player)
	{
		RefreshUI();
	}

	public void OnMonsterNet_SendFail(object[] result)
	{
		// result carries boxed ints: index 0 is the remote method id, index 1 is the error code.
		Nettention.Proud.RmiID remoteMethod = (Nettention.Proud.RmiID)((int)result[0]);
		eErrorCode errCode = (eErrorCode)((int)result[1]);

		if (errCode == eErrorCode.ErrorCode_Login_InvalidVersion) {
			ProcessNetworkErrorResponse(Localization.Get("MULTI_13"));
			return;
		}
		if (errCode == eErrorCode.ErrorCode_GameRoom_Kicked) {
			ProcessNetworkErrorResponse(Localization.Get("MULTI_06"));
			ChatSystem.DisableInviteVillainMulti(inviteRequest);
			return;
		}
		if (errCode == eErrorCode.ErrorCode_GameRoom_InvalidStatus ||
		    errCode == eErrorCode.ErrorCode_GameRoom_NotExistRoom ||
		    errCode == eErrorCode.ErrorCode_GameRoom_WrongPassword ||
		    errCode == eErrorCode.ErrorCode_GameRoom_IsFull) {
			ProcessNetworkErrorResponse(Localization.Get("MULTI_ERR_201"));
			ChatSystem.DisableInviteVillainMulti(inviteRequest);
			return;
		}
		// A not-all-ready failure is ignored with no popup and no disconnect.
		if (errCode == eErrorCode.ErrorCode_GameRoom_NoAllReady) {
			return;
		}
		
		// Any other code disconnects with the message that GetErrorString builds from the method
		// and code.
		ProcessNetworkErrorResponse(Monster.MonsterNetwork.GetErrorString((Nettention.Proud.RmiID)remoteMethod, (eErrorCode)errCode));
	}

	public void OnMonsterNet_PlayerHeroUpdated(Monster.NetworkPlayer player)
	{
		if (player.isMine) {
			Global.progress.Hide();
			// A nonzero joinRequestHeroId means a hero was requested before the join, so it is
			// applied now through the slot-and-id ChangeDeck overload.
			if (Global.me.joinRequestHeroId != 0) {
				Global.me.ChangeDeck(Global.me.joinRequestHeroSlot, Global.me.joinRequestHeroId, this.gameObject, true);
			}
		}
	}

	// 정적 헬퍼 함수
	
	public static Monster.NetworkPlayer GetPlayer(int memberIndex)
	{
		// Outside a room there are no network players, so null is returned.
		if (!Monster.MonsterNetwork.isInRoom) return null;
		return Monster.MonsterNetwork.netPeer.FindNetPlayerWithMemberIdx(memberIndex);
	}
	
	public static PvePlayer GetPlayerData(int memberIndex)
	{
		Monster.NetworkPlayer networkPlayer = GetPlayer(memberIndex);
		if (networkPlayer == null) return null;
		
		// Returns null until the player's MY_PLAYER_SS property has arrived.
		if (!networkPlayer.properties_0.ContainsKey(Monster.CustomProperty.MY_PLAYER_SS)) {
			return null;
		}
		
		return networkPlayer.properties_0.GetValueProtoBuf<PvePlayer>(Monster.CustomProperty.MY_PLAYER_SS);
	}

	public static MyHeroInfo GetHeroInfo(int memberIndex, int deckSlotIndex = 0)
	{
		// Outside a room, memberIndex selects a hero from the local deck. Inside, it selects a
		// network member, and null means that member or its data is missing.
		if (!Monster.MonsterNetwork.isInRoom) {
			return Global.me.GetCurrentDeckHero(memberIndex);
		}
		
		PvePlayer pp = GetPlayerData(memberIndex);
		if (pp == null) {
			return null;
		}
		
		return pp.GetCurrentDeckHero(deckSlotIndex);
	}
	
	public static bool EnableCharacter(int heroGroupId)
	{
		if (!Monster.MonsterNetwork.isInRoom) return true;	// 멀티 게임 중이 아닌 경우 사용 가능

		if (Monster.MonsterNetwork.netPeer == null) return true;
		// A hero group is blocked only when another player in the room already uses it. The local
		// player's own choice never blocks it.
		foreach (Monster.NetworkPlayer player in Monster.MonsterNetwork.netPeer.otherPlayerList) {
			if (heroGroupId == player.userHeroGroupId) return false;
		}

		return true;
	}

	public static int GetPingMs(Monster.NetworkPlayer player)
	{
		// Returns -1 for a missing or signal-less player. A player ping of -1 falls back to the
		// ping to the server.
		if (player == null || !player.hasSignal) return -1;

		int pingMs = player.pingMs;
		if (pingMs == -1) {
			pingMs = Monster.MonsterNetwork.netPeer.GetServerPingMs(true);
		}
		return pingMs;
	}
	
	
	// 인터페이스 함수
	
	public void Deck_ChangeMyHero()
	{
		if (Monster.MonsterNetwork.isInRoom) {
			HeroData hd = Global.db.GetHeroData(Global.me.joinRequestHeroId);
			// Sends the hero only when the requested hero's group differs from the current one.
			// The progress shown here is hidden in OnMonsterNet_PlayerHeroUpdated.
			if (hd != null && Monster.MonsterNetwork.player.userHeroGroupId != hd.HeroGroupId) {
				Global.progress.Show();
				MyHeroInfo hero = Global.me.GetHero(Global.me.joinRequestHeroId);
				Monster.MonsterNetwork.SetHero(hero.CreatePkHeroInfo().ToList());
			}
		} else {
			// 현재 덱을 설정한 후 campaign_dispatch를 수행하지 않으므로, 내부적으로 덱을 설정해야된다.
			Global.me.ChangeDeck(Global.me.joinRequestHeroId, 0, 0, this.gameObject, true);
		}
	}

	bool IsAllReady()
	{
		int playerCount = 0;

		// The master is counted without needing to be ready. With minRoomUserCount 3, the master
		// plus two ready guests returns true, while a single unready guest returns false whatever
		// the count.
		foreach (Monster.NetworkPlayer player in Monster.MonsterNetwork.netPeer.playerList)
		{
			if (!player.isMasterClient && !player.isReady)
				return false;

			++playerCount;
		}
		
		return (playerCount >= minRoomUserCount);
	}

	void SetTitle(TITLE _title, Monster.NetworkPlayer _player)
	{
		var arg = new TitleArg() { title = _title, player = _player };
		// Stops any earlier wait so only the most recent title request is shown.
		StopCoroutine("SetTitle_Routine");
		StartCoroutine("SetTitle_Routine", arg);
	}

	void SetTitle(TITLE title)
	{
		string s = Localization.Get(title.ToString());
		string cs = s;
		// MULTI_17 is shown as a title with an empty chat message. The user id is 0 because no
		// player is involved.
		if (title == TITLE.MULTI_17) {
			cs = string.Empty;
		}
		SetTitle(s, cs, 0);
	}

	public class TitleArg
	{
		public TITLE title;
		public Monster.NetworkPlayer player;
	}

	IEnumerator SetTitle_Routine(TitleArg arg)
	{
		var title = arg.title;
		var player = arg.player;

		while (true) {
			// Polls once per frame and gives up if the player is gone or loses signal.
			if (player == null || !player.hasSignal)
				yield break;

			// 서버로 부터 캐릭터 정보 Property 가 완전히 도착했는지 확인
			if (player.properties_0.ContainsKey(Monster.CustomProperty.MY_PLAYER_SS)) {
				SetTitle_internal(title, player);
				yield break;
			}
			yield return null;
		}
	}

	void SetTitle_internal(TITLE title, Monster.NetworkPlayer player)
	{
		if (player == null) return;

		PvePlayer pvePlayer = null;
		MyHeroInfo hero = null;
		// Falls back to the hero table by group id when the player's deck hero cannot be read.
		pvePlayer = player.properties_0.GetValueProtoBuf<PvePlayer>(Monster.CustomProperty.MY_PLAYER_SS);
		if (pvePlayer != null) hero = pvePlayer.GetCurrentDeckHero(0);

		string cs;
		string heroName;
		if (hero != null) {
			cs = string.Format("heroId={0},grade={1},awaken={2}", hero.HeroId, hero.Grade, hero.AwakenGrade);
			heroName = hero.Name;
		} else {
			HeroData hd = Global.db.GetHeroDataByGroupId(player.userHeroGroupId);
			cs = string.Format("heroId={0},grade={1},awaken={2}", hd.heroId, hd.grade, 0);
			heroName = hd.Name;
		}
		// The chat text fills the raw template with the nick and a "heroId=..,grade=..,awaken=.."
		// string.
		string s = string.Format(Localization.Get(title.ToString()), player.nick, cs);

		// The title text strips the "[#id:", "[#character:" and "]" markers, then fills the nick
		// and hero name. For example, "[#id:{0}] / [#character:{1}]" becomes "{0} / {1}".
		string t = Localization.Get(title.ToString());
		t = t.Replace("[#id:", string.Empty);
		t = t.Replace("[#character:", string.Empty);
		t = t.Replace("]", string.Empty);
		t = string.Format(t, player.nick, heroName);

		SetTitle(t, s, (long)player.userId);
	}

	void SetTitle(string titleMsg, string chatMsg, long userId)
	{
		if (delegate_Title != null) delegate_Title(NetEvent.Title_SetText, titleMsg, chatMsg, userId);
	}

	
	/// <summary>
	/// The kick and title delegates are set separately through SetDelegateMasterKick and
	/// SetDelegateTitle.
	/// </summary>
	public void SetDelegates(OnDelegate_Event _delegateEvent, OnDelegate_WithNetPlayer _delegatePlayer, OnDelegate_SendFail _delegatePacketSend)
	{
		delegate_Event = _delegateEvent;
		delegate_withNetPlayer = _delegatePlayer;
		delegate_SendFail = _delegatePacketSend;
	}
	public void SetDelegateMasterKick(OnDelegate_MasterKick _delegateMasterKick, int _countdownSecond, int _delaySecondBeforeCountDown)
	{
		delegate_MasterKick = _delegateMasterKick;
		masterKick_CountdownSecond = _countdownSecond;
		masterKick_DelaySecondBeforeCountDown = _delaySecondBeforeCountDown;
	}

	public void SetDelegateTitle(OnDelegate_Title _delegateTitle)
	{
		delegate_Title = _delegateTitle;
	}

	public bool TryConnect(MyHeroInfo myHeroInfo)
	{
		
		// 서버 연결 정보를 먼저 획득한다.
		RoomSetup.SetupForConnect(
			Monster.ConnectMode.ConnectAndQuickJoin,
			myHeroInfo,
			(result, ci) => {OnMultiRoomSetup_CompleteForConnect(result, ci);}
		);
		
		// Returns true as soon as setup is requested. Connection success or failure arrives later
		// through the callbacks.
		return true;
	}

	public void TryDisconnect()
	{
		Monster.MonsterNetwork.Disconnect();
	}

	public bool TryReady()	// 레디완료 (마스터유저가 아닌경우)
	{
		// The master never readies: it gets false and starts the game instead.
		if (!Monster.MonsterNetwork.isMasterClient) {
			Global.progress.Show();
			Monster.MonsterNetwork.SetReady(true);
			return true;
		}
		return false;
	}

	public void TryStart(OnDelegate_TryStart onTryStart)	// 게임시작 (마스터유저인 경우)
	{
		// Non-masters get no effect. For the master, the kick countdown is stopped before the
		// caller's start check runs.
		if (Monster.MonsterNetwork.isMasterClient) {
			StopMasterKickTimer();

			if (onTryStart != null) {
				onTryStart();
			}
		}
	}

	public void OnTryStartOk(string text)
	{
		// GAME_KEY is written and pushed before SetStage so other clients have it when the game
		// starts.
		Monster.MonsterNetwork.room.properties.SetValueForKey(Monster.CustomProperty.GAME_KEY, LevelPlayData.GameKey);
		Monster.MonsterNetwork.netPeer.UpdateRoomPropertiesImmediately();
		
		Global.progress.Show();
		Monster.MonsterNetwork.SetStage(LevelPlayData.StageIndex);
	}

	public void OnTryStartFailed(string text)
	{
		Global.popup.ShowError4(text);
	}

}
