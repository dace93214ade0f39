/*
 * Runs the realtime PVP matchmaking screen. Show starts a chain of requests: GPS location, then a
 * login hash (reused if still valid), then the PVP server list, then Connect, which joins the
 * closest PVP server and quick-joins a room. Each request is given this gameObject, and the
 * results come back through the public On... methods. When a match is found, the master client
 * requests the arena start and shares the result through room properties, after which both clients
 * load the PVP scene. Timeouts, errors and a departing opponent all fall back to StartSinglePVP,
 * and Hide disconnects.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Monster;

public class RealtimePVPMatchingPanel : MonoBehaviour
{
	/// <summary>
	/// Optional. Show turns its GameObject on and Hide turns it off, and both check for null first.
	/// </summary>
	public UICamera uiCamera;
	/// <summary>
	/// Shown while searching. Once a match is found or play falls back to single PVP, it is swapped
	/// for startRoot.
	/// </summary>
	public GameObject matchingRoot;
	public GameObject startRoot;
	public GameObject startAsyncRoot;
	public UILabel remainTime;
	public GameObject cancelButton;
	public GameObject progressAni;
	
	/// <summary>
	/// Makes sure StartSinglePVP acts only once per session. Show and Disconnect clear it again.
	/// </summary>
	private bool singlePVP = false;
	
	#region Public Method
	public void Show()
	{
		if( uiCamera && uiCamera.gameObject.activeInHierarchy == false )
			uiCamera.gameObject.SetActive(true);
					
		gameObject.SetActive(true);

		// The GPS coordinate collected here is what Connect later uses to pick the closest server.
		TryGetGpsLocation();

		progressAni.SetActive(true);
		
		matchingRoot.SetActive(true);
		startRoot.SetActive(false);
		startAsyncRoot.SetActive(false);
		remainTime.gameObject.SetActive(false);
		
		cancelButton.SetActive(true);

		singlePVP = false;
	}
	#endregion
	
	
	#region Unity Method
	private void OnEnable()
	{
		// Top menu collisions stay off while this panel is active, and OnDisable turns them back
		// on.
		if( Global.sceneMgr.topMenu != null )
			Global.sceneMgr.topMenu.EnableCollision(false);
	}
	
	private void OnDisable()
	{
		// While the application is quitting, the top menu is left alone and coroutines are not
		// stopped.
		if (Global.isQuit) return;
		
		if( Global.sceneMgr.topMenu != null )
			Global.sceneMgr.topMenu.EnableCollision(true);		
		
		// Stops any pending countdown or delayed arena request, so none of them fires after the
		// panel is hidden.
		StopAllCoroutines();
	}

	private void TryGetGpsLocation()
	{
		Plugins.common.TryGetGpsLocation(gameObject);
	}

	public void OnGetGpsLocationOk()
	{
		TryGetLoginHash();
	}

	public void OnGetGpsLocationFail()
	{
		MonsterNetwork.LogError("Failed to get GPS location");
		Global.popup.ShowOk(Localization.Get("MULTI_ERR_201"), delegate {
			Hide();
		});
	}

	public void TryGetLoginHash()
	{
		// A still-valid hash skips the request. Otherwise the hash is invalidated and fetched
		// again, and the reply arrives by method name at OnLoginHash or OnFailLoginHash.
		if (ServerInfo.IsLoginHashValid())
		{
			TryGetServerList();
			return;
		}
		
		ServerInfo.InvalidateLoginHash();
		Global.www.Get("GetChatLoginHash", gameObject, "OnLoginHash", "OnFailLoginHash", true);
	}
	
	public void OnLoginHash(string text)
	{
		ServerInfo.OnLoginHash(text);
		TryGetServerList();
	}
	
	public void TryGetServerList()
	{
		Global.packetTransfer.GetRealtimePVPServerList( this.gameObject );
	}
	
	public void OnGetRealtimePVPServerListOk()
	{
		Connect();
	}
	
	public void OnGetRealtimePVPServerListFail( string errorCode )
	{
		MonsterNetwork.LogError("Failed to get server list : " + errorCode);
		// MAX_ITEM2 offers a move to the inventory and leaves the panel open. Any other code is
		// shown in a popup that hides the panel on OK.
		switch (PacketErrorcode.Parse(errorCode))
		{
			case PErrorCode.MAX_ITEM2:
			Global.popup.ShowOkCancel( Localization.Get("LB_INVENTORY_ADD_POP_3"), Localization.Get("BTN_INVENTORY"), Localization.Get("BTN_CANCEL"), null, "MoveToInventory", string.Empty );
			break;
			
			default:
			Global.popup.ShowOk( Localization.Get("MULTI_ERR_201")+"\nError="+errorCode, delegate {
				Hide();
			});			
			break;			
		}
	}	
	
	public void OnFailLoginHash(string text)
	{
		MonsterNetwork.LogError("Failed to get login hash");
		Global.popup.ShowOk(Localization.Get("MULTI_ERR_201"), delegate {
			Hide();
		});
	}	
	#endregion	
	
	#region Connect & Disconnect
	private void Connect()
	{
		MultiServerInfo multiServerInfo = ServerInfo.FindClosestMultiServerInfo(MULTI_SERVER_INFO_TYPE.PVP, Plugins.common.gpsCoord);
		// With no PVP server near the current GPS coordinate, no connection is attempted and
		// single PVP starts directly.
		if (multiServerInfo == null)
		{
			StartSinglePVP();
			return;
		}
		
		string server_ip = multiServerInfo.server_ip;
		ushort server_port = (ushort)multiServerInfo.server_port;
		uint overrideCoordKey = 0;
		string otherClientMatchmakingHint = string.Empty;

		// Worked out before SetConnectInfo, so it compares the new target with the previous one.
		// It is true when the address or port differs, or when the GPS coordinate has moved beyond
		// a tolerance of 0.001.
		bool shouldLog = MonsterNetwork.serverAddr != server_ip || MonsterNetwork.serverPort != server_port || MonsterNetwork.gpsCoord.AlmostEquals(Plugins.common.gpsCoord, 0.001f) == false;

		MonsterNetwork.allowsSynchronizeOnMyViewSsData = false;
		MonsterNetwork.updateRateOnProud = 10f;
		MonsterNetwork.sendRateOnSerialize = 200f;
		
		// After this, the panel is the only listener, so every OnMonsterNet_ event below comes
		// from this connection.
		MonsterNetwork.instance.ClearEventListeners();
		MonsterNetwork.instance.AddEventListener(gameObject);
		MonsterNetwork.ResetNetwork();
		MonsterNetwork.SetConnectInfo(
			server_ip,
			server_port,
			multiServerInfo.gpsCoord,
			ServerInfo.hash,
			ServerInfo.hashTimestamp,
			(ulong)Global.me.userId,
			Global.me.nick,
			Global.me.GetCurrentDeckPkHeroList(),
			0,
			0,
			0,
			Global.constant.RealTimePVPStageIndex,
			Plugins.common.gpsCoord,
			Plugins.common.hasVirtualGpsCoord,
			otherClientMatchmakingHint,
			overrideCoordKey,
			eRoomMode.ROOM_MODE_TIMELINE_BATTLE
		);
		
		MonsterNetwork.TryConnectAndQuickJoin();

		// The logged ping is read right after the connect attempt has been started.
		if (shouldLog)
			Global.nmlog.ServerInfo(MonsterNetwork.serverAddr, MonsterNetwork.serverPort, MonsterNetwork.serverCoord, MonsterNetwork.gpsCoord, MonsterNetwork.hasVirtualGpsCoord, MonsterNetwork.netPeer.GetServerPingMs(true));
	}

	private void Disconnect(bool disconnectByError = false)
	{
		StopAllCoroutines();
		
		// Only a live connection is closed. MultiPlay and singlePVP are reset either way.
		if (MonsterNetwork.isConnected)
		{
			// An error disconnect keeps the listeners attached. A normal one detaches them first,
			// so no further network events reach this panel.
			if (!disconnectByError)
				MonsterNetwork.instance.ClearEventListeners();
			
			MonsterNetwork.Disconnect();
			
			Global.progress.Hide();
		}

		LevelPlayData.MultiPlay = false;
		singlePVP = false;
	}
	#endregion
	
	#region OnClickEvent
	public void OnClickCancel()
	{
		Hide();
	}

	public void Hide()
	{
		// Calling this a second time does nothing, since several failure paths can all end here.
		if (gameObject.activeSelf)
		{
			if (uiCamera && uiCamera.gameObject.activeInHierarchy == true)
				uiCamera.gameObject.SetActive(false);
		
			// OnDisable runs at this point, restoring the top menu and stopping coroutines before
			// Disconnect runs.
			gameObject.SetActive(false);
			
			Disconnect(false);
		}
	}
	
	void Update()
	{
		// The back key cancels only while the cancel button is visible, which means not after a
		// match or a fallback.
		if (cancelButton.activeSelf == false) return;
		
		if( CommonUtil.IsBackKeyPressed(gameObject) )
		{
			OnClickCancel();
		}		
	}	
	#endregion	
	
	#region OnMonsterNet
	public void OnMonsterNet_ConnectedToServer()
	{
		
	}
	public void OnMonsterNet_DisconnectedFromServer()
	{
		// A lost server connection falls back to the abnormal arena start.
		StartSinglePVP(true);
	}
	
	public void OnMonsterNet_ExitRoom()
	{
		StartSinglePVP(true);
	}

	public void OnMonsterNet_ExitRoom(Monster.NetworkPlayer otherPlayer)
	{
		// Only the opponent leaving triggers the fallback. This client's own exit is ignored.
		if (otherPlayer.isMine == false)
		{
			StartSinglePVP(true);
		}

	}
	
	public void OnMonsterNet_WaitMatching(int waitingTime)
	{
		// The server's waiting time drives a countdown, and when it runs out, single PVP matching
		// begins.
		StartCoroutine( UpdateMatchingTime(waitingTime) );
	}
	
	public void OnMonsterNet_SuccessMatching(eErrorCode errorCode)
	{
		// Publishes this player's data and a level state with one active slot, and pushes both at
		// once so the opponent can read them in SetEnemyData.
		PvePlayer pvePlayer = PvePlayer.CreateMy();		
		MonsterNetwork.player.properties_0.SetValueProtoBuf<PvePlayer>(CustomProperty.MY_PLAYER_SS, pvePlayer);
		
		LevelPlayerSsData levelPlayerSsData = new LevelPlayerSsData();
		levelPlayerSsData.numActiveSlot = 1;
		MonsterNetwork.player.properties_1.SetValueForKey(CustomProperty.LEVEL_PLAYER_SS, levelPlayerSsData);
		
		MonsterNetwork.netPeer.UpdatePlayerPropertiesImmediately();

		matchingRoot.SetActive(false);
		startRoot.SetActive(true);
		startAsyncRoot.SetActive(false);
		remainTime.gameObject.SetActive(false);
		cancelButton.SetActive(false);
		progressAni.SetActive(false);
		
		// Stops the matching countdown so its timeout cannot start single PVP after a match.
		StopAllCoroutines();
		
		// Only the master requests the arena start. The other client gets the result through
		// OnMonsterNet_RoomDataPropertyUpdated.
		if (MonsterNetwork.player.isMasterClient)
		{
			StartCoroutine(StartRealtimePVP());
		}
	}

	public void OnMonsterNet_SinglePlayPVP(eErrorCode errorCode)
	{
		StartSinglePVP(true);
	}
	
	public void OnMonsterNet_FailMatching(eErrorCode errorCode)
	{
		// A failed match takes the normal path: arena matching after a delay, not the abnormal
		// start.
		StartSinglePVP(false);
	}
	#endregion
	
	#region MatchingArena	
	/// <summary>
	/// Drops the network session and sets up an AI-backed PVP state before asking the server to
	/// start the arena.
	/// </summary>
	void RenewalMatchingArenaOk(PVPUserInfo info)
	{
		Disconnect(false);
		
		LevelPlayData.SetPVPStageIndex();
		LevelPlayData.pvpMode.isAbnormalMultiplay = true;
		LevelPlayData.pvpMode.SetState(PVP_PLAYSTATE.MultiAIPlay);
		LevelPlayData.pvpMode.winPoint = info.winPoint;
		LevelPlayData.pvpMode.losePoint = info.losePoint;
		
		Global.packetTransfer.RenewalStartArena( this.gameObject );
	}
	
	void RenewalStartArenaOk(PVPUserInfo info)
	{
	}
	
	/// <summary>
	/// Loads the PVP scene in AI multiplay, using the win and lose points returned by the abnormal
	/// start.
	/// </summary>
	void OnAbnormalStartArenaOk(PVPUserInfo info)
	{
		Disconnect(false);
		
		LevelPlayData.SetPVPStageIndex();
		LevelPlayData.pvpMode.isAbnormalMultiplay = true;
		LevelPlayData.pvpMode.SetState(PVP_PLAYSTATE.MultiAIPlay);
		
		LevelPlayData.pvpMode.winPoint = info.winPoint;
		LevelPlayData.pvpMode.losePoint = info.losePoint;
		
		Global.me.SetupDeckForStartStage();
		
		Global.nmlog.GameStart(null, Global.me.currentDeckNo);
				
		MissionAlarmUI.Lock();		
		SceneLoading.LoadLevel("sceneLevel_pvp2", SCENE.None);
	}
	
	void OnAbnormalStartArenaFail()
	{
		Hide();
	}
	
	void RenewalStartArenaFail( string text )
	{
		// Error 60052 falls back to the abnormal start. Any other error hides the panel and shows
		// the error text.
		switch( PacketErrorcode.ParseAsInt(text) )
		{
		  case 60052:
			StartSinglePVP(true);
			break;
			
		  default:			
			Hide();
	        Global.popup.ShowError4(text);
			break;
		}
	}
	
	public void OnClickExpiredOk()
	{
		Global.packetTransfer.RenewalMatchingArena(this.gameObject, null);		
	}	
	#endregion
	
	#region OnMonsterNet		
	public void OnMonsterNet_SendFail(object[] result)
	{
		// Both payload entries are boxed ints: the RMI id first, then the error code.
		Nettention.Proud.RmiID rmiId = (Nettention.Proud.RmiID)(int)result[0];
		eErrorCode errorCode = (eErrorCode)(int)result[1];

		Debug.LogError(string.Format("PVP Lobby Error Rmi={0}, Error={1}", (int)rmiId, errorCode), LogFilter.SYSTEM);
		
		// Room member-count errors and join or login errors disconnect while keeping listeners,
		// then fall back to single PVP. Any other error shows a popup that hides the panel on OK.
		switch (errorCode)
		{
			case eErrorCode.ErrorCode_GameRoom_MinMaxMemberCount:
				Disconnect(true);
				StartSinglePVP(true);
				break;
			
			// 접속 오류(PVP 전용 서버 재시도 하지 않고 솔로 PVP) 
			case eErrorCode.ErrorCode_GameRoom_JoinFail:
			case eErrorCode.ErrorCode_GameRoom_QuickJoinFail:
			case eErrorCode.ErrorCode_GameRoom_IsFull:
			case eErrorCode.ErrorCode_GameRoom_SessionAlreadyExists:
			case eErrorCode.ErrorCode_GameRoom_NotExistSession:
			case eErrorCode.ErrorCode_GameRoom_CreateRoomFail:
			case eErrorCode.ErrorCode_GameRoom_NotExistRoom:
			case eErrorCode.ErrorCode_GameRoom_AccessDenied:
			case eErrorCode.ErrorCode_GameRoom_MatchTimedout:
			case eErrorCode.ErrorCode_GameRoom_MatchError:
			case eErrorCode.ErrorCode_Login_InvalidHashValue:
			case eErrorCode.ErrorCode_Login_InvalidVersion:
			case eErrorCode.ErrorCode_GameRoom_ServerFull:
				Disconnect(true);
				StartSinglePVP(true);
				break;

			default:
				Disconnect(true);		
				Global.popup.ShowOk( string.Format("Rmi={0}, Error={1}", (int)rmiId, errorCode), delegate {
					Hide();
				});
				break;
		}
	}	
	
	public void OnMonsterNet_LoadScene()
	{
		// Enemy data has to be read from the network players before the scene loads.
		SetEnemyData();
		
		LevelPlayData.MultiPlay = true;
		LevelPlayData.StageIndex = MonsterNetwork.room.stageId;
		LevelPlayData.StageStartLevel = MonsterNetwork.room.stageLevel;
				
		LevelPlayData.pvpMode.SetState(PVP_PLAYSTATE.Multi);
		// The master client plays the left team, and the other client plays the right team.
		MonsterNetwork.player.myPVPTeam = (MonsterNetwork.isMasterClient ? PVPTeam.PVP_TEAM_LEFT : PVPTeam.PVP_TEAM_RIGHT);
				
		MissionAlarmUI.Lock();		
		SceneLoading.LoadLevel("sceneLevel_pvp2", SCENE.None);
		
		Global.nmlog.GameStart(null, Global.me.currentDeckNo);
	}
	
	public void OnMonsterNet_StartGame()
	{
		if( MonsterNetwork.isMasterClient )
		{		
			// Only the master issues the scene load.
			MonsterNetwork.netPeer.LoadScene( MonsterNetwork.room.stageId, 0, eLoadSceneOption.LSO_CheckOwnership );
		}	
	}	

	public void OnStartRealtimeArenaOk(StartRealtimeArenaResult result)
	{		
		// Storing the arena result and game key in room properties is how the non-master client
		// receives them.
		MonsterNetwork.room.properties.SetValueForKey("pvp", result);
		MonsterNetwork.room.properties.SetValueForKey(CustomProperty.GAME_KEY, LevelPlayData.GameKey);		
		MonsterNetwork.netPeer.UpdateRoomPropertiesImmediately();
		
		MonsterNetwork.StartGame();
	}
	
	public void OnMonsterNet_RoomDataPropertyUpdated()
	{
		if (MonsterNetwork.room.properties.ContainsKey(CustomProperty.GAME_KEY))
		{
			LevelPlayData.GameKey = MonsterNetwork.room.properties.GetValueForKey<int>(CustomProperty.GAME_KEY);
		}

		if (MonsterNetwork.room.properties.ContainsKey("pvp"))
		{
			StartRealtimeArenaResult result = MonsterNetwork.room.properties.GetValueForKey<StartRealtimeArenaResult>("pvp");
			
			// The result holds values for both players. The local user takes the user1 fields when
			// user1UID matches, and the user2 fields otherwise.
			if (result.user1UID == Global.me.userId)
			{
				Global.userMgr.enemyData.score = result.user1EnemyArenaPoint;
				LevelPlayData.pvpMode.winPoint = result.user1WinPoint;
				LevelPlayData.pvpMode.losePoint = result.user1LosePoint;
			}
			else
			{
				Global.userMgr.enemyData.score = result.user2EnemyArenaPoint;
				LevelPlayData.pvpMode.winPoint = result.user2WinPoint;
				LevelPlayData.pvpMode.losePoint = result.user2LosePoint;
			}
		}
	}
	
	public void OnStartRealtimeArenaFail( string result )
	{
		StartSinglePVP(true);
	}
	#endregion	
	
	#region Coroutine	
	IEnumerator UpdateMatchingTime(int waitTime)
	{
		// With waitingTime 5, the counter becomes 6 and the loop runs for 6, 5, ... 0, which is
		// seven one-second waits before StartSinglePVP.
		waitTime += 1;
		while( waitTime >= 0 )
		{
			yield return new WaitForSeconds(1f);
			
			waitTime--;
		}
		
		StartSinglePVP();
	}
	
	void StartSinglePVP(bool byAbnormal = false)
	{
		// Several events can land here, such as a timeout, a disconnect or an exit, but only the
		// first one switches to single play.
		if (singlePVP == true) return;
		
		singlePVP = true;

		matchingRoot.SetActive(false);
		startRoot.SetActive(true);
		remainTime.gameObject.SetActive(false);
		cancelButton.SetActive(false);
		progressAni.SetActive(false);

		// Stopping coroutines before MachingArena is started keeps the new coroutine alive.
		StopAllCoroutines();
		
		if (byAbnormal)
			Global.packetTransfer.AbnormalStartArena( this.gameObject );
		else
			StartCoroutine(MachingArena());
	}
	
	IEnumerator MachingArena()
	{
		// After 2 seconds, the matching request replies to RenewalMatchingArenaOk.
		yield return new WaitForSeconds(2f);
		
		Global.packetTransfer.RenewalMatchingArena( this.gameObject, null );		
	}
	
	IEnumerator StartRealtimePVP()
	{
		// After 1 second, the reply arrives at OnStartRealtimeArenaOk or OnStartRealtimeArenaFail.
		yield return new WaitForSeconds(1f);
		
		Global.packetTransfer.StartRealtimeArena( this.gameObject );
	}	
	#endregion
	
	#region Set NetworkPlayer
	void SetEnemyData()
	{		
		// With a second player present, the first other player's published data becomes the enemy.
		// Otherwise the enemy data is cleared.
		if (MonsterNetwork.netPeer.playerCount > 1)
		{
			Monster.NetworkPlayer networkPlayer = MonsterNetwork.netPeer.otherPlayerList[0];
			PvePlayer pvePlayer = networkPlayer.properties_0.GetValueProtoBuf<PvePlayer>(CustomProperty.MY_PLAYER_SS);
			
			Global.userMgr.enemyData.SetData( pvePlayer, networkPlayer.nick );	
		}
		else
		{
			Global.userMgr.enemyData.Clear();
		}
	}	
	#endregion
}
