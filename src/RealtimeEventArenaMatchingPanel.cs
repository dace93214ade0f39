/*
 * Runs the matchmaking panel for a realtime event arena match through a chain of callbacks: device
 * GPS location, then a login hash (reused while still valid), then the arena server list, then a
 * connect and quick join on the closest server. Each step passes this GameObject along, and the
 * replies come back to the public On* methods here. When a match is found, the player's own data
 * is published as network properties. When the opponent's properties arrive, the master client
 * asks the game server to start, writes the game infos to the room and has the scene loaded. Every
 * failure goes through HandleFail, which picks fail UI, an abnormal AI start or an
 * abnormal-multiplay flag depending on how far matching got.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Nettention.Proud;
using Monster;
using NetworkPlayer = Monster.NetworkPlayer;

public class RealtimeEventArenaMatchingPanel : MonoBehaviour
{
    public GameObject searchingRoot;
    public GameObject successRoot;
    public GameObject failRoot;

    public UILabel labelFailTitle;

    /// <summary>
    /// SetUIState makes exactly one of the three roots visible, chosen by this value.
    /// </summary>
    private enum UI_STATE
    {
        Searching,
        Success,
        Fail,
    }

    /// <summary>
    /// None means a failure has already been handled, so HandleFail ignores any later ones.
    /// WaitProperty lets only the first opponent property update start the game, and End is
    /// required before OnMonsterNet_LoadScene does anything.
    /// </summary>
    private enum NETWORK_STATE
    {
        None,
        Matching,
        WaitProperty,
        End,
    }

    private NETWORK_STATE networkState;
    /// <summary>
    /// Set once scene loading begins; HandleFail then switches the level to AI play instead of
    /// showing the fail UI.
    /// </summary>
    private bool isLoadScene;
    /// <summary>
    /// Set when a match is found. After that, resuming the app or an unexpected disconnect sets
    /// LevelPlayData.levelResultByAbusing.
    /// </summary>
    private bool isSuccessMatching;

    /// <summary>
    /// Resets the per-attempt flags and the abuse result, then starts the chain at the GPS step.
    /// Setting the state to Matching lets later failures reach HandleFail.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        isLoadScene = false;
        isSuccessMatching = false;
        LevelPlayData.levelResultByAbusing = false;
        TryGetGpsLocation();
        SetUIState(UI_STATE.Searching);
        SetNetworkState(NETWORK_STATE.Matching);
    }

    void OnEnable()
    {
        // Turns off top menu collision while the panel is shown; OnDisable turns it back on.
        if (Global.sceneMgr.topMenu != null)
            Global.sceneMgr.topMenu.EnableCollision(false);
    }

    void OnDisable()
    {
        // During application quit nothing is restored.
        if (Global.isQuit)
            return;

        if (Global.sceneMgr.topMenu != null)
            Global.sceneMgr.topMenu.EnableCollision(true);

        // Cancels a pending StartRealtimePVP, so no start request is sent after the panel is
        // hidden.
        StopAllCoroutines();
    }

    /// <summary>
    /// Only a resume (pause == false) counts, and only after a match was found.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause == false)
        {
            if (isSuccessMatching)
            {
                LevelPlayData.levelResultByAbusing = true;
            }
        }
    }

    void TryGetGpsLocation()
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
        HandleFail();
    }

    public void TryGetLoginHash()
    {
        // If the cached hash is still valid, the request is skipped. Otherwise the reply arrives
        // by name at OnLoginHash or OnFailLoginHash.
        const bool needCond = true;

        if (ServerInfo.IsLoginHashValid())
        {
            TryGetServerList();
        }
        else
        {
            ServerInfo.InvalidateLoginHash();
            Global.www.Get("GetChatLoginHash", gameObject, "OnLoginHash", "OnFailLoginHash", needCond);
        }
    }

    public void OnLoginHash(string text)
    {
        ServerInfo.OnLoginHash(text);
        TryGetServerList();
    }

    public void TryGetServerList()
    {
        Global.packetTransfer.RealtimeEventArenaServerList(gameObject);
    }

    public void OnRealtimeEventArenaServerListOk()
    {
        Connect();
    }

    /// <summary>
    /// A MAX_ITEM2 error shows an inventory popup and does not call HandleFail, so the network
    /// state stays Matching. For any other error, the error code is appended after HandleFail,
    /// because the Fail UI state rewrites the label with the plain title.
    /// </summary>
    public void OnRealtimeEventArenaServerListFail(string errorCode)
    {
        MonsterNetwork.LogError("Failed to get server list : " + errorCode);

        switch (PacketErrorcode.Parse(errorCode))
        {
            case PErrorCode.MAX_ITEM2:
                Global.popup.ShowOkCancel(Localization.Get("LB_INVENTORY_ADD_POP_3"), Localization.Get("BTN_INVENTORY"),
                    Localization.Get("BTN_CANCEL"), null, "MoveToInventory", string.Empty);
                break;
            default:
                HandleFail();
                labelFailTitle.text = string.Format("{0}\nError={1}", Localization.Get("REAL_EVENT_PVP_02"), errorCode);
                break;
        }
    }

    public void OnFailLoginHash(string text)
    {
        MonsterNetwork.LogError("Failed to get login hash");
        HandleFail();
    }

    void Connect()
    {
        // Picks the EVENT_ARENA server closest to the device's GPS coordinate; with no such server
        // the attempt fails.
        MultiServerInfo serverInfo = ServerInfo.FindClosestMultiServerInfo(MULTI_SERVER_INFO_TYPE.EVENT_ARENA, Plugins.common.gpsCoord);

        if (serverInfo == null)
        {
            HandleFail();
            return;
        }

        string addr = serverInfo.server_ip;
        ushort port = (ushort)serverInfo.server_port;

        uint transNetConnectionAppPtr = 0;
        string virtualNetworkAddrHistory = string.Empty;

        // Computed before SetConnectInfo overwrites MonsterNetwork's address, port and coordinate.
        // It is used below so server info is logged only when the address, port or location
        // changed.
        bool changedConnectionInfo =
            MonsterNetwork.serverAddr != addr || MonsterNetwork.serverPort != port ||
            MonsterNetwork.gpsCoord.AlmostEquals(Plugins.common.gpsCoord) == false;
        MonsterNetwork.allowsSynchronizeOnMyViewSsData = false;
        MonsterNetwork.updateRateOnProud = 10;
        MonsterNetwork.sendRateOnSerialize = 200f;

        // Clearing first means the OnMonsterNet_* events reach only this panel's GameObject.
        MonsterNetwork.instance.ClearEventListeners();
        MonsterNetwork.instance.AddEventListener(gameObject);

        MonsterNetwork.ResetNetwork();
        MonsterNetwork.SetConnectInfo(addr,
                               port,
                               serverInfo.gpsCoord,
                               ServerInfo.hash,
                               ServerInfo.hashTimestamp,
                               (ulong)Global.me.userId,
                               Global.me.nick,
                               Global.me.GetCurrentDeckPkHeroList(),
                               0,
                               0,
                               0,
                               Global.constant.RealEventArenaStageIndex,
                               Plugins.common.gpsCoord,
                               Plugins.common.hasVirtualGpsCoord,
                               virtualNetworkAddrHistory,
                               transNetConnectionAppPtr,
                               eRoomMode.ROOM_MODE_BATTLE_WORLD);
        MonsterNetwork.TryConnectAndQuickJoin();

        if (changedConnectionInfo)
        {
            Global.nmlog.ServerInfo(MonsterNetwork.serverAddr, MonsterNetwork.serverPort, MonsterNetwork.serverCoord, MonsterNetwork.gpsCoord, MonsterNetwork.hasVirtualGpsCoord, MonsterNetwork.netPeer.GetServerPingMs());
        }
    }

    /// <summary>
    /// Only a non-error disconnect clears the event listeners; with disconnectByError they stay
    /// registered. MultiPlay is cleared even when no connection was open.
    /// </summary>
    void Disconnect(bool disconnectByError = false)
    {
        StopAllCoroutines();

        if (MonsterNetwork.isConnected)
        {
            if (disconnectByError == false)
                MonsterNetwork.instance.ClearEventListeners();
            MonsterNetwork.Disconnect();
            Global.progress.Hide();
        }

        LevelPlayData.MultiPlay = false;
    }

    /// <summary>
    /// Repeats Show's reset without reactivating the panel. Here the state is set to Matching
    /// before the GPS request rather than after.
    /// </summary>
    public void OnClickResearch()
    {
        isLoadScene = false;
        isSuccessMatching = false;
        LevelPlayData.levelResultByAbusing = false;
        SetUIState(UI_STATE.Searching);
        SetNetworkState(NETWORK_STATE.Matching);
        TryGetGpsLocation();
    }

    public void OnClickCancel()
    {
        Hide();
    }

    public void Hide()
    {
        // The activeSelf check lets Hide run more than once harmlessly. Deactivating first runs
        // OnDisable, which restores the top menu, before the disconnect.
        if (gameObject.activeSelf == false)
            return;

        gameObject.SetActive(false);
        Disconnect();
    }

    void Update()
    {
        // Once matched, an unexpected network drop flags the result as abuse.
        if (isSuccessMatching)
        {
            if (MonsterNetwork.isDisconnectedUnexpectedly)
                LevelPlayData.levelResultByAbusing = true;
        }

        // While the success root is shown, the back key is ignored, so a found match can't be
        // cancelled that way.
        if (successRoot.activeSelf == true)
            return;

        if (CommonUtil.IsBackKeyPressed(gameObject, true))
            OnClickCancel();
    }

    #region Network Event

    public void OnMonsterNet_ConnectedToServer()
    {
    }

    public void OnMonsterNet_DisconnectedFromServer()
    {
        HandleFail();
    }

    public void OnMonsterNet_DisconnectedFromClient()
    {
    }

    public void OnMonsterNet_ExitRoom()
    {
        HandleFail();
    }

    public void OnMonsterNet_ExitRoom(NetworkPlayer otherPlayer)
    {
        // Only the opponent leaving fails matching; this player's own exit event is ignored here.
        if (!otherPlayer.isMine)
            HandleFail();
    }

    public void OnMonsterNet_WaitMatching(int waitingTime)
    {
    }

    /// <summary>
    /// Builds this player's snapshot for the opponent. If the entrance cost is an item, the
    /// matching inventory item is added to the snapshot.
    /// </summary>
    public void OnMonsterNet_SuccessMatching(eErrorCode errorCode)
    {
        isSuccessMatching = true;

        PvePlayer myPvePlayer = PvePlayer.CreateMy();

        RewardData entranceCost = Global.me.eventArena.entranceCost_;

        if (entranceCost.type == REWARD_TYPE.ITEM)
        {
            MyItem laidItem = Global.me.GetInvenotry().GetItem(entranceCost.value, entranceCost.qty);
            if (laidItem != null)
            {
                myPvePlayer.GetInvenotry().AddItem(laidItem);
            }
            else
            {
                Debug.LogError("doesn't find entranceCost", LogFilter.SYSTEM);
            }
        }

        // Both properties are pushed immediately, so the opponent's
        // OnMonsterNet_PlayerDataPropertyUpdated can fire without waiting for the normal update
        // rate.
        MonsterNetwork.player.properties_0.SetValueProtoBuf(CustomProperty.MY_PLAYER_SS, myPvePlayer);

        LevelPlayerSsData pld = new LevelPlayerSsData();
        pld.numActiveSlot = 2;
        MonsterNetwork.player.properties_1.SetValueForKey(CustomProperty.LEVEL_PLAYER_SS, pld);
        MonsterNetwork.netPeer.UpdatePlayerPropertiesImmediately();

        SetNetworkState(NETWORK_STATE.WaitProperty);
        StopAllCoroutines();
    }

    /// <summary>
    /// Own updates are skipped. The first update from the opponent while in WaitProperty lets the
    /// master client start the game. Moving to End means later updates only refresh enemy data and
    /// the UI, and never start a second request.
    /// </summary>
    public void OnMonsterNet_PlayerDataPropertyUpdated(NetworkPlayer player)
    {
        if (player.isMine)
            return;

        SetEnemyData();

        if (networkState == NETWORK_STATE.WaitProperty && MonsterNetwork.player.isMasterClient)
            StartCoroutine(StartRealtimePVP());

        SetUIState(UI_STATE.Success);
        SetNetworkState(NETWORK_STATE.End);
    }

    public void OnMonsterNet_SinglePlayPVP(eErrorCode errorCode)
    {
        HandleFail();
    }

    public void OnMonsterNet_FailMatching(eErrorCode errorCode)
    {
        HandleFail();
    }

    public void OnMonsterNet_SendFail(object[] result)
    {
        // result[0] holds the RMI id and result[1] the error code, both as boxed ints.
        RmiID rmiID = (RmiID)(int)result[0];
        eErrorCode errorCode = (eErrorCode)(int)result[1];

        Debug.LogError(string.Format("PVP Lobby Error Rmi={0}, Error={1}", (int)rmiID, errorCode), LogFilter.SYSTEM);

        // Every branch disconnects and fails. Only the default branch adds the Rmi and Error
        // values to the fail label, after HandleFail has set the plain title.
        switch (errorCode)
        {
            case eErrorCode.ErrorCode_GameRoom_MinMaxMemberCount:
                Disconnect(true);
                HandleFail();
                break;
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
                HandleFail();
                break;
            default:
                Disconnect(true);
                HandleFail();
                labelFailTitle.text = string.Format("{0}\nRmi={1}, Error={2}", Localization.Get("REAL_EVENT_PVP_02"), (int)rmiID, errorCode);
                break;
        }
    }

    public void OnMonsterNet_LoadScene()
    {
        // Ignored unless the opponent's properties have been received (state End).
        if (networkState != NETWORK_STATE.End)
            return;

        isLoadScene = true;

        LevelPlayData.MultiPlay = true;
        LevelPlayData.StageIndex = MonsterNetwork.room.stageId;
        LevelPlayData.StageStartLevel = MonsterNetwork.room.stageLevel;
        LevelPlayData.pvpMode.SetState(PVP_PLAYSTATE.Multi);
        // The master client plays as ALLY and the other client as ENEMY.
        MonsterNetwork.player.myPVPTeam = MonsterNetwork.isMasterClient ? PVPTeam.ALLY : PVPTeam.ENEMY;

        MissionAlarmUI.Lock();

        SceneLoading.LoadLevel("sceneLevel_event");

        Global.nmlog.GameStart(null, Global.me.currentDeckNo);
    }

    public void OnMonsterNet_StartGame()
    {
        // Only the master client requests the scene load, for the room's stage with the ownership
        // check option.
        if (MonsterNetwork.isMasterClient == true)
            MonsterNetwork.netPeer.LoadScene(MonsterNetwork.room.stageId, 0, eLoadSceneOption.LSO_CheckOwnership);
    }

    /// <summary>
    /// Reply to RealtimeEventArenaStart. The game infos and game key are pushed to the room
    /// immediately, before StartGame.
    /// </summary>
    public void OnRealtimeEventArenaStartOk(EventArenaGameInfo[] gameInfos)
    {     
        MonsterNetwork.room.properties.SetValueForKey("gameInfos", gameInfos);
        MonsterNetwork.room.properties.SetValueForKey(CustomProperty.GAME_KEY, LevelPlayData.GameKey);
        MonsterNetwork.netPeer.UpdateRoomPropertiesImmediately();
        MonsterNetwork.StartGame();
    }

    public void OnMonsterNet_RoomDataPropertyUpdated()
    {
        // Copies the shared game key into LevelPlayData on the client that reads the room
        // properties.
        if (MonsterNetwork.room.properties.ContainsKey(CustomProperty.GAME_KEY))
            LevelPlayData.GameKey = MonsterNetwork.room.properties.GetValueForKey<int>(CustomProperty.GAME_KEY);

        if (MonsterNetwork.room.properties.ContainsKey("gameInfos"))
        {
            EventArenaGameInfo[] gameInfos = MonsterNetwork.room.properties.GetValueForKey<EventArenaGameInfo[]>("gameInfos");
            // Index 0 belongs to the master client and index 1 to the other player, so each side
            // applies them mirrored. Arrays with fewer than two entries are ignored.
            if (gameInfos != null && gameInfos.Length >= 2)
            {
                if (MonsterNetwork.player.isMasterClient == true)
                {
                    gameInfos[0].ApplyAsMine();
                    gameInfos[1].ApplyAsOpponent();
                }
                else
                {
                    gameInfos[0].ApplyAsOpponent();
                    gameInfos[1].ApplyAsMine();
                }
            }
        }
    }

    public void OnRealtimeEventArenaStartFail(string result)
    {
        HandleFail();
    }

    #endregion

    IEnumerator StartRealtimePVP()
    {
        // Waits one second before asking the server to start. StopAllCoroutines in OnDisable or
        // Disconnect cancels this wait.
        yield return new WaitForSeconds(1.0f);
        Global.packetTransfer.RealtimeEventArenaStart(gameObject);
    }

    void SetEnemyData()
    {
        // Reads the first other player's snapshot; with only one player in the room, the enemy
        // data is cleared instead.
        if (MonsterNetwork.netPeer.playerCount > 1)
        {
            NetworkPlayer otherPlayer = MonsterNetwork.netPeer.otherPlayerList[0];
            PvePlayer enemyPvePlayer = otherPlayer.properties_0.GetValueProtoBuf<PvePlayer>(CustomProperty.MY_PLAYER_SS);
            Global.userMgr.enemyData.SetData(enemyPvePlayer, otherPlayer.nick);
        }
        else
        {
            Global.userMgr.enemyData.Clear();
        }
    }

    /// <summary>
    /// Chooses an outcome by progress. After the scene load started, the level is switched to AI
    /// play. After a match but before loading, an abnormal start is requested. Otherwise the fail
    /// UI is shown. For example, a disconnect while in WaitProperty sends
    /// RealtimeEventArenaAbnormalStart. Setting None afterwards makes repeated failure events
    /// no-ops.
    /// </summary>
    void HandleFail()
    {
        if (networkState == NETWORK_STATE.None)
            return;

        Disconnect(true);

        if (isLoadScene == true)
        {
            LevelPlayData.pvpMode.isAbnormalMultiplay = true;
            LevelPlayData.pvpMode.SetState(PVP_PLAYSTATE.MultiAIPlay);
        }
        else if (isSuccessMatching == true)
        {
            Global.packetTransfer.RealtimeEventArenaAbnormalStart(gameObject);
        }
        else
        {
            SetUIState(UI_STATE.Fail);
        }

        SetNetworkState(NETWORK_STATE.None);
    }

    /// <summary>
    /// Abnormal start accepted: the arena stage is loaded as AI play, using the event arena's win
    /// and lose points.
    /// </summary>
    void OnRealtimeEventArenaAbnormalStartOk()
    {
        Disconnect();

        LevelPlayData.StageIndex = Global.constant.RealEventArenaStageIndex;

        LevelPlayData.pvpMode.isAbnormalMultiplay = true;
        LevelPlayData.pvpMode.SetState(PVP_PLAYSTATE.MultiAIPlay);

        LevelPlayData.pvpMode.winPoint = Global.me.eventArena.winPoint_;
        LevelPlayData.pvpMode.losePoint = Global.me.eventArena.losePoint_;

        MissionAlarmUI.Lock();

        SceneLoading.LoadLevel("sceneLevel_event");
    }

    /// <summary>
    /// Abnormal start refused: the state was already None, and the plain fail UI is shown.
    /// </summary>
    void OnRealtimeEventArenaAbnormalStartFail()
    {
        SetNetworkState(NETWORK_STATE.None);
        SetUIState(UI_STATE.Fail);
    }

    void SetUIState(UI_STATE state)
    {
        searchingRoot.SetActive(state == UI_STATE.Searching);
        successRoot.SetActive(state == UI_STATE.Success);
        failRoot.SetActive(state == UI_STATE.Fail);

        // The fail title is reset on every Fail state; callers that want error details append them
        // afterwards.
        if (state == UI_STATE.Fail)
            labelFailTitle.text = Localization.Get("REAL_EVENT_PVP_02");
    }

    void SetNetworkState(NETWORK_STATE state)
    {
        networkState = state;
    }
}
