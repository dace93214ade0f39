/*
 * Wraps a ProudNet NetClient for game-room play and is the single bridge between the network
 * library and a Monster.NetworkClient listener. Init must run first: it builds the
 * client-to-server proxy, the server-to-client stub and the peer-to-peer proxy and stub, attaches
 * them to the NetClient and binds every client event and stub entry to a method here. Outgoing
 * calls pass their arguments straight to a proxy and return its bool. Incoming events and messages
 * are handed to mListener, and some client events are also logged when they carry an error.
 * Callers must call FrameMove regularly so the NetClient can process traffic and raise those
 * callbacks.
 */
using System;
using System.Collections.Generic;
using Nettention.Proud;

public class PluginsPveClient
{
    /// <summary>
    /// Sends requests to the game-room server. Created in Init, so the request methods below need
    /// Init to have run first.
    /// </summary>
    GameRoomServerC2S.Proxy mProxyC2S;
    /// <summary>
    /// Receives server messages and dispatches each to the On... method bound to it in Init.
    /// </summary>
    GameRoomServerS2C.Stub mStubS2C;

    /// <summary>
    /// Sends peer-to-peer messages (frame sync and RPC) to other clients sharing a P2P group.
    /// </summary>
    GameRoomServerC2C.Proxy mProxyC2C;
    /// <summary>
    /// Receives peer-to-peer messages and dispatches them to OnSyncFrameData and OnRpcP2P.
    /// </summary>
    GameRoomServerC2C.Stub mStubC2C;

    /// <summary>
    /// The underlying ProudNet client. Null until Init runs, which is why some getters check it and
    /// return a fallback value.
    /// </summary>
    NetClient mClient;
    /// <summary>
    /// Created in Init and not read again by this class's own methods. GetServerConnectionState
    /// fills a fresh local instance instead.
    /// </summary>
    protected ServerConnectionState mServerConnState;
    /// <summary>
    /// Receives every forwarded event and message. It is set by Init or by the Listener setter, and
    /// the latest value wins.
    /// </summary>
    protected Monster.NetworkClient mListener;

    public PluginsPveClient()
    {

    }

    /// <summary>
    /// Write-only. It swaps the receiver of all later callbacks without rebuilding the client,
    /// proxies or stubs.
    /// </summary>
    public Monster.NetworkClient Listener
    {
        set { mListener = value; }
    }

    /// <summary>
    /// Builds and wires the whole network stack. The steps run in this order: create the proxies
    /// and stubs, create the client, set the timeout, bind the client events, attach the proxies
    /// and stubs, then bind each stub entry. Calling Init again replaces every object, so any
    /// connection on the previous NetClient is no longer reachable through this class.
    /// </summary>
    public virtual void Init(Monster.NetworkClient listener)
    {
        mProxyC2S = new GameRoomServerC2S.Proxy();
        mStubS2C = new GameRoomServerS2C.Stub();

        mProxyC2C = new GameRoomServerC2C.Proxy();
        mStubC2C = new GameRoomServerC2C.Stub();

        mClient = new NetClient();
        mServerConnState = new ServerConnectionState();
        mListener = listener;

        // 30 * 1000 = 30000 ms, so the default timeout is 30 seconds.
        mClient.SetDefaultTimeoutTimeMs(30 * 1000);

        // Each client-level event is bound to a method below. Those methods forward to mListener,
        // and some also log the event.
        mClient.JoinServerCompleteHandler = new NetClient.JoinServerCompleteDelegate(OnJoinServer);
        mClient.LeaveServerHandler = new NetClient.LeaveServerDelegate(OnLeaveServer);
        mClient.ErrorHandler = new NetClient.ErrorInfoDelegate(OnError);
        mClient.ExceptionHandler = new NetClient.ExceptionDelegate(OnException);
        mClient.NoRmiProcessedHandler = new NetClient.NoRmiProcessedDelegate(OnNoRMI);
        mClient.ChangeP2PRelayStateHandler = new NetClient.ChangeP2PRelayStateDelegate(OnChangeP2PRelayStateHandler);
        mClient.ChangeServerUdpStateHandler = new NetClient.ChangeServerUdpStateDelegate(OnChangeServerUdpStateHandler);

        mClient.P2PMemberJoinHandler = new NetClient.P2PMemberJoinDelegate(OnP2PMemberJoin);
        mClient.P2PMemberLeaveHandler = new NetClient.P2PMemberLeaveDelegate(OnP2PMemberLeave);
        mClient.WarningHandler = new NetClient.ErrorInfoDelegate(OnWarning);

        // A proxy or stub must be attached to the client before it can send or receive. Two
        // proxies and two stubs are attached here, one pair for server traffic and one for peer
        // traffic.
        mClient.AttachProxy(mProxyC2S);
        mClient.AttachProxy(mProxyC2C);
        mClient.AttachStub(mStubS2C);
        mClient.AttachStub(mStubC2C);

        // Each server message type is bound to its handler. Any message left unbound here never
        // reaches the listener through this class.
        mStubS2C.SendFail = new GameRoomServerS2C.Stub.SendFailDelegate(OnSendFail);
        mStubS2C.LoginResult = new GameRoomServerS2C.Stub.LoginResultDelegate(OnLoginResult);
        mStubS2C.CreateRoomResult = new GameRoomServerS2C.Stub.CreateRoomResultDelegate(OnCreateRoomResult);
        mStubS2C.JoinRoomResult = new GameRoomServerS2C.Stub.JoinRoomResultDelegate(OnJoinRoomResult);
        mStubS2C.JoinNewPlayerNotify = new GameRoomServerS2C.Stub.JoinNewPlayerNotifyDelegate(OnNewPlayerNotify);
        mStubS2C.ExitRoomNotify = new GameRoomServerS2C.Stub.ExitRoomNotifyDelegate(OnExitRoomNotify);
        mStubS2C.ChangeRoomOwnerNotify = new GameRoomServerS2C.Stub.ChangeRoomOwnerNotifyDelegate(OnChangeRoomOwnerNotify);
        mStubS2C.PartyChatNotify = new GameRoomServerS2C.Stub.PartyChatNotifyDelegate(OnPartyChatNotify);
        mStubS2C.SetStageNotify = new GameRoomServerS2C.Stub.SetStageNotifyDelegate(OnSetStageNotify);
        mStubS2C.SetHeroNotify = new GameRoomServerS2C.Stub.SetHeroNotifyDelegate(OnSetHeroNotify);
        mStubS2C.SetReadyNotify = new GameRoomServerS2C.Stub.SetReadyNotifyDelegate(OnSetReadyNotify);
        mStubS2C.SwitchToPublicModeNotify = new GameRoomServerS2C.Stub.SwitchToPublicModeNotifyDelegate(OnSwitchToPublicModeNotify);
        mStubS2C.StartGameNotify = new GameRoomServerS2C.Stub.StartGameNotifyDelegate(OnStartGameNotify);
        mStubS2C.GameOverNotify = new GameRoomServerS2C.Stub.GameOverNotifyDelegate(OnGameOverNotify);
        mStubS2C.GameOverNotifyPVP = new GameRoomServerS2C.Stub.GameOverNotifyPVPDelegate(OnGameOverNotifyPVP);
        // The handler name has no "On" prefix, but it is bound like every other entry and forwards
        // to the listener method of the same name.
        mStubS2C.GameOverNotifyBattleWorld = new GameRoomServerS2C.Stub.GameOverNotifyBattleWorldDelegate(GameOverNotifyBattleWorld);
        mStubS2C.RetryGameNotify = new GameRoomServerS2C.Stub.RetryGameNotifyDelegate(OnRetryGameNotify);
        mStubS2C.RetryGamePrepareNotify = new GameRoomServerS2C.Stub.RetryGamePrepareNotifyDelegate(OnRetryGamePrepareNotify);
        mStubS2C.LoadLevelCompleteNotify = new GameRoomServerS2C.Stub.LoadLevelCompleteNotifyDelegate(OnLoadLevelCompleteNotify);
        mStubS2C.LoseSignalOnGameNotify = new GameRoomServerS2C.Stub.LoseSignalOnGameNotifyDelegate(OnLoseSignalOnGameNotify);
        mStubS2C.LoadSceneResult = new GameRoomServerS2C.Stub.LoadSceneResultDelegate(OnLoadSceneResult);
        mStubS2C.LoadSceneNotify = new GameRoomServerS2C.Stub.LoadSceneNotifyDelegate(OnLoadSceneNotify);
        mStubS2C.UpdateRoomDataResult = new GameRoomServerS2C.Stub.UpdateRoomDataResultDelegate(OnUpdateRoomDataResult);
        mStubS2C.UpdateRoomDataNotify = new GameRoomServerS2C.Stub.UpdateRoomDataNotifyDelegate(OnUpdateRoomDataNotify);
        mStubS2C.UpdatePlayerDataResult = new GameRoomServerS2C.Stub.UpdatePlayerDataResultDelegate(OnUpdatePlayerDataResult);
        mStubS2C.UpdatePlayerDataNotify = new GameRoomServerS2C.Stub.UpdatePlayerDataNotifyDelegate(OnUpdatePlayerDataNotify);
        mStubS2C.UpdateViewDataResult = new GameRoomServerS2C.Stub.UpdateViewDataResultDelegate(OnUpdateViewDataResult);
        mStubS2C.UpdateViewDataNotify = new GameRoomServerS2C.Stub.UpdateViewDataNotifyDelegate(OnUpdateViewDataNotify);
        mStubS2C.CreateObjectResult = new GameRoomServerS2C.Stub.CreateObjectResultDelegate(OnCreateObjectResult);
        mStubS2C.CreateObjectNotify = new GameRoomServerS2C.Stub.CreateObjectNotifyDelegate(OnCreateObjectNotify);
        mStubS2C.DeleteObjectsResult = new GameRoomServerS2C.Stub.DeleteObjectsResultDelegate(OnDeleteObjectsResult);
        mStubS2C.DeleteObjectsNotify = new GameRoomServerS2C.Stub.DeleteObjectsNotifyDelegate(OnDeleteObjectsNotify);
        mStubS2C.SetObjectLoadingStateResult = new GameRoomServerS2C.Stub.SetObjectLoadingStateResultDelegate(OnSetObjectLoadingStateResult);
        mStubS2C.SetObjectLoadingStateNotify = new GameRoomServerS2C.Stub.SetObjectLoadingStateNotifyDelegate(OnSetObjectLoadingStateNotify);
        mStubS2C.SetObjectDeadResult = new GameRoomServerS2C.Stub.SetObjectDeadResultDelegate(OnSetObjectDeadResult);
        mStubS2C.SetObjectDeadNotify = new GameRoomServerS2C.Stub.SetObjectDeadNotifyDelegate(OnSetObjectDeadNotify);
        // The stub member is spelled KickRoomMemberNofity and the handler OnKickRoomMemberNotify,
        // so renaming either side must keep this binding in step.
        mStubS2C.KickRoomMemberNofity = new GameRoomServerS2C.Stub.KickRoomMemberNofityDelegate(OnKickRoomMemberNotify);
        mStubS2C.RevivePlayerObjectNotify = new GameRoomServerS2C.Stub.RevivePlayerObjectNotifyDelegate(OnRevivePlayerObjectNotify);
        mStubS2C.GiveDamageNotify = new GameRoomServerS2C.Stub.GiveDamageNotifyDelegate(OnGiveDamageNotify);

        // PVP
        mStubS2C.NotifyWaitMatching = new GameRoomServerS2C.Stub.NotifyWaitMatchingDelegate(OnWaitMatching);
        mStubS2C.NotifyFailMatching = new GameRoomServerS2C.Stub.NotifyFailMatchingDelegate(OnFailMatching);
        mStubS2C.NotifySuccessMatching = new GameRoomServerS2C.Stub.NotifySuccessMatchingDelegate(OnSuccessMatching);
        mStubS2C.NotifySinglePlayPVP = new GameRoomServerS2C.Stub.NotifySinglePlayPVPDelegate(OnSinglePlayPVP);

        mStubS2C.NotifyAutoMatchResult = new GameRoomServerS2C.Stub.NotifyAutoMatchResultDelegate(OnNotifyAutoMatchResult);
        mStubS2C.NotifyAutoMatchSuccess = new GameRoomServerS2C.Stub.NotifyAutoMatchSuccessDelegate(OnNotifyAutoMatchSuccess);

        // Peer-to-peer messages from other clients arrive through mStubC2C, not through the server
        // stub.
        mStubC2C.SyncFrameData = new GameRoomServerC2C.Stub.SyncFrameDataDelegate(OnSyncFrameData);
        mStubC2C.RpcP2P = new GameRoomServerC2C.Stub.RpcP2PDelegate(OnRpcP2P);

    }

    /// <summary>
    /// Returns the host id the server gave this client, cast to int. Returns 0 when Init has not
    /// run.
    /// </summary>
    public virtual int GetLocalHostId()
    {
        if (mClient != null)
            return (int)mClient.LocalHostID;

        return 0;
    }

    /// <summary>
    /// Fills connState from a fresh ServerConnectionState that the client populates, then stores
    /// the returned ConnectionState enum as an int. The assignment happens only after both calls
    /// succeed. If either call throws, including when mClient is null, the exception is logged and
    /// the caller's connState is left unchanged.
    /// </summary>
    public virtual void GetServerConnectionState(ref PkServerConnectionState connState)
    {
        try
        {
            ServerConnectionState serverConnState = new ServerConnectionState();
            ConnectionState state = mClient.GetServerConnectionState(serverConnState);

            connState = Monster.Packet.Convert(serverConnState);
            connState.connectionState = (int)state;

        }
        catch ( Exception e )
        {
            Monster.MonsterNetwork.LogException( e );
        }
    }

    /// <summary>
    /// p2pInfo is replaced with a new object before the client fills it. If the call then throws,
    /// the caller holds an unfilled DirectP2PInfo rather than its earlier value. netId is cast
    /// straight to HostID.
    /// </summary>
    public virtual void GetDirectP2PInfo(int netId, ref DirectP2PInfo p2pInfo)
    {
        try
        {
            p2pInfo = new DirectP2PInfo();
            mClient.GetDirectP2PInfo((HostID)netId, p2pInfo);
        }
        catch ( Exception e )
        {
            Monster.MonsterNetwork.LogException( e );
        }
    }

    /// <summary>
    /// Returns -1 when Init has not run. Otherwise it returns the recent reliable or unreliable
    /// ping to host id 1, the id ProudNet uses for the server, truncated to int.
    /// </summary>
    public virtual int GetServerPingMs( bool reliable = true )
    {
        if ( mClient == null )
            return -1;

        if ( reliable )
            return (int)mClient.GetRecentReliablePingMs((HostID)1);
        else
            return (int)mClient.GetRecentUnreliablePingMs((HostID)1);
    }

    /// <summary>
    /// Same as GetServerPingMs, but measures a peer identified by netId instead of the server.
    /// </summary>
    public virtual int GetClientPingMs(int netId, bool reliable = true)
    {
        if ( mClient == null )
            return -1;

        if ( reliable )
            return (int)mClient.GetRecentReliablePingMs( (HostID)netId );
        else
            return (int)mClient.GetRecentUnreliablePingMs( (HostID)netId );
    }

    /// <summary>
    /// Converts the millisecond server time to seconds, for example 12345 ms becomes 12.345. It
    /// yields 0 before Init, because GetServerTimeMs returns 0 then.
    /// </summary>
    public virtual double GetServerTime()
    {
        return ( double ) GetServerTimeMs() / 1000;
    }

    /// <summary>
    /// Returns 0 when Init has not run. Otherwise it returns the client's view of the server clock
    /// in milliseconds.
    /// </summary>
    public virtual long GetServerTimeMs()
    {
        if ( mClient != null )
            return mClient.GetServerTimeMs();

        return 0;
    }

    /// <summary>
    /// Forces, or stops forcing, traffic to the given peer through the server relay instead of a
    /// direct link. It returns the library's error code.
    /// </summary>
    public virtual ErrorType ForceP2PRelay( HostID remoteHostID, bool enable )
    {
        return mClient.ForceP2PRelay(remoteHostID, enable);
    }

    /// <summary>
    /// Pumps the NetClient. The event and message callbacks in this class are raised from within
    /// this call, so it must be called regularly once connected.
    /// </summary>
    public virtual void FrameMove()
    {
        mClient.FrameMove();
    }

    /// <summary>
    /// Returns null before Init. Otherwise it returns the client's traffic statistics.
    /// </summary>
    public virtual NetClientStats GetStats()
    {
        if ( mClient == null )
            return null;

        return mClient.GetStats();
    }

    /// <summary>
    /// Returns null before Init. Otherwise it returns the library's info for the host with this
    /// netId.
    /// </summary>
    public virtual NetPeerInfo GetPeerInfo( int netId )
    {
        if ( mClient == null )
            return null;

        return mClient.GetPeerInfo( (HostID)netId );
    }

    /// <summary>
    /// Always disconnects first, so any current session is closed before the new attempt. A false
    /// result from Connect is logged with the error text. An exception is logged and the method
    /// returns false. A true result only means the attempt started; the outcome arrives later
    /// through OnJoinServer.
    /// </summary>
    public virtual bool Connect(NetConnectionParam connParam)
    {
        bool result = false;
        try
        {
            ErrorInfo errorInfo = new ErrorInfo();

            mClient.Disconnect();
            result = mClient.Connect(connParam, errorInfo);
            if (result == false)
            {
                Debug.LogError(LogFilter.MULTI, "Connect error : " + errorInfo.GetString());
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e, "Multi.Connect");
        }

        return result;
    }

    public virtual void Disconnect()
    {
        mClient.Disconnect();
    }

    /// <summary>
    /// Lists the P2P groups this client currently belongs to, as reported by the NetClient.
    /// </summary>
    public virtual HostIDArray GetLocalJoinedP2PGroups()
    {
        return mClient.GetLocalJoinedP2PGroups();
    }

    /// <summary>
    /// Completes a connection started by Connect. The listener is notified first, whether or not
    /// the join succeeded. A failed join is logged only when its error text is non-empty.
    /// </summary>
    public void OnJoinServer(ErrorInfo info, ByteArray replyFromServer)
    {
        mListener.OnJoinServer(info, replyFromServer);
        if (info.errorType != ErrorType.Ok)
        {
            if (!string.IsNullOrEmpty(info.GetString()))
            {
                Debug.LogError(LogFilter.MULTI, "OnJoinServer : " + info.GetString());
            }
        }
    }

    /// <summary>
    /// The listener is always told about the disconnect. The log line is written only when the
    /// error info carries text.
    /// </summary>
    public void OnLeaveServer(ErrorInfo info)
    {
        mListener.OnLeaveServer(info);
        if (string.IsNullOrEmpty(info.GetString()))
            return;

        Debug.LogError(LogFilter.MULTI, "OnLeaveServer : " + info.GetString());
    }

    /// <summary>
    /// Forwards the error to the listener, then logs it unconditionally.
    /// </summary>
    public void OnError(ErrorInfo info)
    {
        mListener.OnError(info);
        Debug.LogError(LogFilter.MULTI, "OnError : " + info.GetString());
    }

    /// <summary>
    /// Forwards the exception with the host id it occurred for, then logs the exception itself.
    /// </summary>
    public void OnException(HostID hostId, Exception e)
    {
        mListener.OnException(hostId, e);
        Debug.LogException(e);
    }

    /// <summary>
    /// Raised for a message that no attached stub processed. It is forwarded to the listener and
    /// not logged.
    /// </summary>
    public void OnNoRMI(RmiID rmiid)
    {
        mListener.OnNoRMI(rmiid);
    }

    /// <summary>
    /// Raised when the link to a peer switches between direct and relayed. The reason is logged
    /// only when it is not ErrorType.Ok.
    /// </summary>
    public void OnChangeP2PRelayStateHandler(HostID remoteHostID, ErrorType reason)
    {
        mListener.OnChangeP2PRelayStateHandler(remoteHostID, reason);
        if (reason != ErrorType.Ok)
            Debug.LogError(LogFilter.MULTI, "OnChangeP2PRelayStateHandler : " + reason);
    }

    /// <summary>
    /// Raised when UDP to the server becomes usable or unusable. It is logged only for a reason
    /// other than ErrorType.Ok.
    /// </summary>
    public void OnChangeServerUdpStateHandler(ErrorType reason)
    {
        mListener.OnChangeServerUdpStateHandler(reason);
        if (reason != ErrorType.Ok)
            Debug.LogError(LogFilter.MULTI, "OnChangeServerUdpStateHandler : " + reason);
    }

    /// <summary>
    /// Forwards a peer joining a P2P group, along with the group's new member count and any custom
    /// data sent with it.
    /// </summary>
    public void OnP2PMemberJoin(HostID memberHostID, HostID groupHostID, int memberCount, ByteArray customField)
    {
        mListener.OnP2PMemberJoin(memberHostID, groupHostID, memberCount, customField);
    }

    /// <summary>
    /// Forwards a peer leaving a P2P group and the group's member count.
    /// </summary>
    public void OnP2PMemberLeave(HostID memberHostID, HostID groupHostID, int memberCount)
    {
        mListener.OnP2PMemberLeave(memberHostID, groupHostID, memberCount);
    }

    /// <summary>
    /// Warnings go through the same error log call as OnError after reaching the listener.
    /// </summary>
    public void OnWarning(ErrorInfo info)
    {
        mListener.OnWarning(info);
        Debug.LogError(LogFilter.MULTI, "OnWarning : " + info.GetString());
    }

    /// <summary>
    /// The methods from here to the S2C region each pass their arguments to mProxyC2S and return
    /// whether the message was queued for sending. The server's answer arrives later through the
    /// matching On...Result or On...Notify handler.
    /// </summary>
    public virtual bool CloseMe( HostID remote, RmiContext rmiContext )
    {
        return mProxyC2S.CloseMe(remote, rmiContext);
    }

    /// <summary>
    /// Callers supply the hash, user number, nickname and timestamp. The fixed values 0 and 16 are
    /// inserted into the call, so callers cannot change them.
    /// </summary>
    public virtual bool LoginByHash(HostID remote, RmiContext rmiContext, string hash, ulong usn, 
        string nick, string time_stamp)
    {
        return mProxyC2S.LoginByHash( remote, rmiContext, hash, 0, usn, nick, 
            time_stamp, 16);
    }

    /// <summary>
    /// The roomType enum is cast to int for the wire.
    /// </summary>
    public virtual bool CreateRoom(HostID remote, RmiContext rmiContext, string password, int stage_id, List<PkHeroInfo> my_hero, int my_elo, float loc_x, float loc_y,
        ByteArray room_data, List<ByteArray> player_data,
        eRoomMode roomType)
    {
        return mProxyC2S.CreateRoom( remote, rmiContext, password, stage_id, my_hero, my_elo, loc_x, loc_y, room_data, player_data, (int)roomType);
    }
    /// <summary>
    /// Same payload as CreateRoom plus matchmaking bounds and arena and event values. The server
    /// answers through OnJoinRoomResult or the matching handlers, depending on roomType and
    /// is_auto_match.
    /// </summary>
    public virtual bool QuickJoinRoom(HostID remote, RmiContext rmiContext, int stage_id, List<PkHeroInfo> my_hero, int my_elo, float loc_x, float loc_y,
        ByteArray room_data, List<ByteArray> player_data, int min_elo, int max_elo, int step, eRoomMode roomType, int arena_point, int arena_rank, int arena_top_point,
        int event_id,
        int is_auto_match)
    {
        return mProxyC2S.QuickJoinRoom( remote, rmiContext, stage_id, my_hero, my_elo, loc_x, loc_y, room_data, player_data, min_elo, max_elo, step, (int)roomType, arena_point, arena_rank, arena_top_point, event_id, is_auto_match );
    }
    /// <summary>
    /// Joins a specific room by number and password. There is no room_data here, only this player's
    /// own data.
    /// </summary>
    public virtual bool JoinRoom(HostID remote, RmiContext rmiContext, uint room_number, string password, List<PkHeroInfo> my_hero, int my_elo, float loc_x, float loc_y, List<ByteArray> player_data)
    {

        return mProxyC2S.JoinRoom( remote, rmiContext, room_number, password, my_hero, my_elo, loc_x, loc_y, player_data );
    }
    /// <summary>
    /// uid names the player who should become room owner. Every member is told through
    /// OnChangeRoomOwnerNotify.
    /// </summary>
    public virtual bool ChangeRoomOwner(HostID remote, RmiContext rmiContext, ulong uid)
    {
        return mProxyC2S.ChangeRoomOwner( remote, rmiContext, uid );
    }
    /// <summary>
    /// The server reports the kick and the view ids it removed through OnKickRoomMemberNotify.
    /// </summary>
    public virtual bool KickRoomMember(HostID remote, RmiContext rmiContext, ulong kick_uid)
    {
        return mProxyC2S.KickRoomMember( remote, rmiContext, kick_uid );
    }
    public virtual bool PartyChat(HostID remote, RmiContext rmiContext, string msg, int type)
    {
        return mProxyC2S.PartyChat( remote, rmiContext, msg, type );
    }
    public virtual bool SetStage(HostID remote, RmiContext rmiContext, int stage_id)
    {
        return mProxyC2S.SetStage( remote, rmiContext, stage_id );
    }
    public virtual bool SetHero(HostID remote, RmiContext rmiContext, List<PkHeroInfo> my_hero)
    {
        return mProxyC2S.SetHero( remote, rmiContext, my_hero );
    }
    public virtual bool SetReady(HostID remote, RmiContext rmiContext, bool is_ready)
    {
        return mProxyC2S.SetReady( remote, rmiContext, is_ready );
    }
    /// <summary>
    /// Asks the server to switch the room to public mode. Every member is told through
    /// OnSwitchToPublicModeNotify.
    /// </summary>
    public virtual bool SwitchToPublicRoom( HostID remote, RmiContext rmiContext )
    {
        return mProxyC2S.SwitchToPublicMode( (HostID)1, RmiContext.ReliableSend );
    }
    public virtual bool StartGame(HostID remote, RmiContext rmiContext)
    {
        return mProxyC2S.StartGame( remote, rmiContext );
    }
    /// <summary>
    /// stage_lv is a short and travels as one. The server answers the sender through
    /// OnLoadSceneResult and tells the others through OnLoadSceneNotify.
    /// </summary>
    public virtual bool LoadScene(HostID remote, RmiContext rmiContext, int stage_id, short stage_lv, eLoadSceneOption option)
    {
        return mProxyC2S.LoadScene( remote, rmiContext, stage_id, stage_lv, option );
    }
    public virtual bool UpdateRoomData(HostID remote, RmiContext rmiContext, ByteArray room_data)
    {
        return mProxyC2S.UpdateRoomData( remote, rmiContext, room_data );
    }
    /// <summary>
    /// idx selects which slot of this player's data to replace with player_data.
    /// </summary>
    public virtual bool UpdatePlayerData(HostID remote, RmiContext rmiContext, ePlayerDataIndex idx, ByteArray player_data)
    {
        return mProxyC2S.UpdatePlayerData( remote, rmiContext, idx, player_data );
    }
    /// <summary>
    /// Sends several views at once, keyed by view id. The result lists the ids it covered.
    /// </summary>
    public virtual bool UpdateViewData(HostID remote, RmiContext rmiContext, Dictionary<int, ByteArray> view_data_map)
    {
        return mProxyC2S.UpdateViewData( remote, rmiContext, view_data_map );
    }
    /// <summary>
    /// The server assigns the object's view id, which is reported back in the PkSceneObjectInfo of
    /// OnCreateObjectResult and OnCreateObjectNotify.
    /// </summary>
    public virtual bool CreateObject(HostID remote, RmiContext rmiContext, eObjectGroup group, string prefab_name, ByteArray object_data, ByteArray view_data, bool is_keymob, int uniqueKey )
    {
        return mProxyC2S.CreateObject( remote, rmiContext, group, prefab_name, object_data, view_data, is_keymob, uniqueKey );
    }
    /// <summary>
    /// Removes several objects in one call by view id. An empty list is passed as is.
    /// </summary>
    public virtual bool DeleteObjects(HostID remote, RmiContext rmiContext, List<int> del_view_id_list)
    {
        return mProxyC2S.DeleteObjects( remote, rmiContext, del_view_id_list );
    }
    public virtual bool SetObjectLoadingState(HostID remote, RmiContext rmiContext, int view_id, eLoadingState state)
    {
        return mProxyC2S.SetObjectLoadingState( remote, rmiContext, view_id, state );
    }
    public virtual bool SetObjectDead(HostID remote, RmiContext rmiContext, int view_id, bool is_dead)
    {
        return mProxyC2S.SetObjectDead( remote, rmiContext, view_id, is_dead );
    }
    public virtual bool GameAlive( HostID remote, RmiContext rmiContext )
    {
        return mProxyC2S.GameAlive( remote, rmiContext );
    }
    /// <summary>
    /// Always sends true as the retry flag through IsRetryGame, together with the hero list to use
    /// for the next run.
    /// </summary>
    public virtual bool RetryGame( HostID remote, RmiContext rmiContext, List<PkHeroInfo> my_hero)
    {
        return mProxyC2S.IsRetryGame ( remote, rmiContext, true, my_hero );
    }
    /// <summary>
    /// The outcome is delivered to room members through OnGiveDamageNotify, which carries the
    /// sender's host id and an error code.
    /// </summary>
    public virtual bool GiveDamage( HostID remote, RmiContext rmiContext, int orig_view_id, int target_view_id, int damage, ByteArray data )
    {
        return mProxyC2S.GiveDamage( remote, rmiContext, orig_view_id, target_view_id, damage, data );
    }

#region S2C
    /// <summary>
    /// Each handler in this region is called by mStubS2C for one server message type. It returns
    /// the listener's bool, which the stub takes as whether the message was handled. Every handler
    /// reads mListener, so a listener must be set before any server traffic arrives.
    /// </summary>
    public bool OnSendFail( HostID remote, RmiContext rmiContext, int rmi_code, eErrorCode error_code )
    {
        return mListener.OnSendFail( remote, rmiContext, rmi_code, error_code );
    }
    public bool OnLoginResult(HostID remote, RmiContext rmiContext, eErrorCode result)
    {
        return mListener.OnLoginResult(remote, rmiContext, result);
    }
    /// <summary>
    /// Room creation and join results both carry the room info and the full member list, so the
    /// listener can build the room state from either one.
    /// </summary>
    public bool OnCreateRoomResult(HostID remote, RmiContext rmiContext, eErrorCode result, PktRoomInfo room_info, List<PktRoomUserInfo> room_user_list)
    {
        return mListener.OnCreateRoomResult(remote, rmiContext, result, room_info, room_user_list);
    }
    public bool OnJoinRoomResult(HostID remote, RmiContext rmiContext, eErrorCode result, PktRoomInfo room_info, List<PktRoomUserInfo> room_user_list)
    {
        return mListener.OnJoinRoomResult(remote, rmiContext, result, room_info, room_user_list);
    }
    public bool OnNewPlayerNotify(HostID remote, RmiContext rmiContext, PktRoomUserInfo new_player_info)
    {
        return mListener.OnNewPlayerNotify(remote, rmiContext, new_player_info);
    }
    /// <summary>
    /// Besides the leaving user, this carries the new owner's uid and the view ids of objects the
    /// server removed with that user.
    /// </summary>
    public bool OnExitRoomNotify(HostID remote, RmiContext rmiContext, ulong exi_uid, ulong changed_host_uid, List<int> del_view_id_list)
    {
        return mListener.OnExitRoomNotify(remote, rmiContext, exi_uid, changed_host_uid, del_view_id_list);
    }
    public bool OnChangeRoomOwnerNotify(HostID remote, RmiContext rmiContext, ulong changed_host_uid)
    {
        return mListener.OnChangeRoomOwnerNotify(remote, rmiContext, changed_host_uid);
    }

    public bool OnPartyChatNotify(HostID remote, RmiContext rmiContext, ulong uid, string msg, int type)
    {
        return mListener.OnPartyChatNotify(remote, rmiContext, uid, msg, type);
    }
    public bool OnSetStageNotify(HostID remote, RmiContext rmiContext, int stage_id)
    {
        return mListener.OnSetStageNotify(remote, rmiContext, stage_id);
    }
    public bool OnSetHeroNotify(HostID remote, RmiContext rmiContext, ulong uid, List<PkHeroInfo> herolist)
    {
        return mListener.OnSetHeroNotify(remote, rmiContext, uid, herolist);
    }
    public bool OnSetReadyNotify(HostID remote, RmiContext rmiContext, ulong uid, bool is_ready)
    {
        return mListener.OnSetReadyNotify(remote, rmiContext, uid, is_ready);
    }
    /// <summary>
    /// Bound to the stub's SwitchToPublicModeNotify entry, but it forwards to the listener's
    /// OnSwitchToPublicRoom.
    /// </summary>
    public bool OnSwitchToPublicModeNotify( HostID remote, RmiContext rmiContext )
    {
        return mListener.OnSwitchToPublicRoom( remote, rmiContext );
    }

    public bool OnKickRoomMemberNotify(HostID remote, RmiContext rmiContext, ulong kick_uid, List<int> del_view_id_list)
    {
        return mListener.OnKickRoomMemberNotify(remote, rmiContext, kick_uid, del_view_id_list);
    }

    /// <summary>
    /// play_time_ms is passed through unchanged as a ulong millisecond value.
    /// </summary>
    public bool OnStartGameNotify(HostID remote, RmiContext rmiContext, eErrorCode result, ulong play_time_ms)
    {
        return mListener.OnStartGameNotify(remote, rmiContext, result, play_time_ms);
    }
    /// <summary>
    /// retry_wait_ms is passed through unchanged. The updated member list comes with it.
    /// </summary>
    public bool OnGameOverNotify(HostID remote, RmiContext rmiContext, eErrorCode result, bool is_success, ulong retry_wait_ms,
        List<PktRoomUserInfo> room_user_list)
    {
        return mListener.OnGameOverNotify(remote, rmiContext, result, is_success, retry_wait_ms, room_user_list);
    }

    /// <summary>
    /// The PVP and battle-world game-over handlers carry the losing uid and a timeout flag instead
    /// of a success flag.
    /// </summary>
    public bool OnGameOverNotifyPVP(HostID remote, RmiContext rmiContext, eErrorCode result, 
        ulong lose_uid, List<PktRoomUserInfo> user_list, bool isTimeOut)
    {
        return mListener.OnGameOverNotifyPVP(remote, rmiContext, result, lose_uid, user_list, isTimeOut);
    }

    public bool GameOverNotifyBattleWorld(HostID remote, RmiContext rmiContext, eErrorCode result,
        ulong lose_uid, List<PktRoomUserInfo> user_list, bool isTimeOut)
    {
        return mListener.GameOverNotifyBattleWorld(remote, rmiContext, result,
            lose_uid, user_list, isTimeOut);
    }

    public bool OnRetryGameNotify(HostID remote, RmiContext rmiContext, eErrorCode result, ulong retry_uid, bool isRetry)
    {
        return mListener.OnRetryGameNotify(remote, rmiContext, result, retry_uid, isRetry);
    }
    /// <summary>
    /// Delivers the room info and member list for a retried game. The individual retry votes arrive
    /// separately through OnRetryGameNotify.
    /// </summary>
    public bool OnRetryGamePrepareNotify(HostID remote, RmiContext rmiContext, PktRoomInfo roomInfo,
        List<PktRoomUserInfo> room_user_list)
    {
        return mListener.OnRetryGamePrepareNotify(remote, rmiContext, roomInfo, room_user_list);
    }
    public bool OnLoadLevelCompleteNotify(HostID remote, RmiContext rmiContext, eErrorCode result, ulong startMs)
    {
        return mListener.OnLoadLevelCompleteNotify(remote, rmiContext, result, startMs);
    }

    /// <summary>
    /// Reports a player who lost connection during play, together with the uid of whoever is now
    /// host.
    /// </summary>
    public bool OnLoseSignalOnGameNotify(HostID remote, RmiContext rmiContext, PktRoomUserInfo player_info, ulong changed_host_uid)
    {
        return mListener.OnLoseSignalOnGameNotify(remote, rmiContext, player_info, changed_host_uid);
    }
    public bool OnLoadSceneResult(HostID remote, RmiContext rmiContext, eErrorCode result, int stage_id, short stage_lv)
    {
        return mListener.OnLoadSceneResult(remote, rmiContext, result, stage_id, stage_lv);
    }
    public bool OnLoadSceneNotify(HostID remote, RmiContext rmiContext, int stage_id, short stage_lv)
    {
        return mListener.OnLoadSceneNotify(remote, rmiContext, stage_id, stage_lv);
    }
    public bool OnUpdateRoomDataResult(HostID remote, RmiContext rmiContext, eErrorCode result)
    {
        return mListener.OnUpdateRoomDataResult(remote, rmiContext, result);
    }
    public bool OnUpdateRoomDataNotify(HostID remote, RmiContext rmiContext, ByteArray room_data)
    {
        return mListener.OnUpdateRoomDataNotify(remote, rmiContext, room_data);
    }
    public bool OnUpdatePlayerDataResult(HostID remote, RmiContext rmiContext, eErrorCode result)
    {
        return mListener.OnUpdatePlayerDataResult(remote, rmiContext, result);
    }
    public bool OnUpdatePlayerDataNotify(HostID remote, RmiContext rmiContext, ulong uid, ePlayerDataIndex idx, ByteArray player_data)
    {
        return mListener.OnUpdatePlayerDataNotify(remote, rmiContext, uid, idx, player_data);
    }
    /// <summary>
    /// The result lists which view ids the UpdateViewData request covered.
    /// </summary>
    public bool OnUpdateViewDataResult(HostID remote, RmiContext rmiContext, eErrorCode result, List<int> view_id_list)
    {
        return mListener.OnUpdateViewDataResult(remote, rmiContext, result, view_id_list);
    }
    public bool OnUpdateViewDataNotify(HostID remote, RmiContext rmiContext, Dictionary<int, ByteArray> view_data_map)
    {
        return mListener.OnUpdateViewDataNotify(remote, rmiContext, view_data_map);
    }
    public bool OnSetObjectLoadingStateResult(HostID remote, RmiContext rmiContext, eErrorCode result, int view_id)
    {
        return mListener.OnSetObjectLoadingStateResult(remote, rmiContext, result, view_id);
    }
    public bool OnSetObjectLoadingStateNotify(HostID remote, RmiContext rmiContext, int view_id, eLoadingState state)
    {
        return mListener.OnSetObjectLoadingStateNotify(remote, rmiContext, view_id, state);
    }
    public bool OnSetObjectDeadResult(HostID remote, RmiContext rmiContext, eErrorCode result, int view_id)
    {
        return mListener.OnSetObjectDeadResult(remote, rmiContext, result, view_id);
    }
    public bool OnSetObjectDeadNotify(HostID remote, RmiContext rmiContext, int view_id, bool isDead)
    {
        return mListener.OnSetObjectDeadNotify(remote, rmiContext, view_id, isDead);
    }

    public bool OnRevivePlayerObjectNotify(HostID remote, RmiContext rmiContext, int view_id)
    {
        return mListener.OnRevivePlayerObjectNotify(remote, rmiContext, view_id);
    }

    public bool OnCreateObjectResult(HostID remote, RmiContext rmiContext, eErrorCode result, PkSceneObjectInfo object_info)
    {
        return mListener.OnCreateObjectResult(remote, rmiContext, result, object_info);
    }
    public bool OnCreateObjectNotify(HostID remote, RmiContext rmiContext, PkSceneObjectInfo object_info)
    {
        return mListener.OnCreateObjectNotify(remote, rmiContext, object_info);
    }
    public bool OnDeleteObjectsResult(HostID remote, RmiContext rmiContext, eErrorCode result, List<int> del_view_id_list)
    {
        return mListener.OnDeleteObjectsResult(remote, rmiContext, result, del_view_id_list);
    }
    public bool OnDeleteObjectsNotify(HostID remote, RmiContext rmiContext, List<int> del_view_id_list)
    {
        return mListener.OnDeleteObjectsNotify(remote, rmiContext, del_view_id_list);
    }

    /// <summary>
    /// sender_host identifies the client that sent the damage. remote is the host that delivered
    /// the message.
    /// </summary>
    public bool OnGiveDamageNotify( HostID remote, RmiContext rmiContext, HostID sender_host, eErrorCode errorcode, ByteArray data)
    {
        return mListener.OnGiveDamageNotify(remote, rmiContext, sender_host, errorcode, data);
    }
    /// <summary>
    /// maching_time is passed as named, unchanged, to the listener.
    /// </summary>
    public bool OnWaitMatching(HostID remote, RmiContext rmiContext, int maching_time, eErrorCode errorCode)
    {
        return mListener.OnWaitMatching(remote, rmiContext, maching_time, errorCode);
    }
    public bool OnFailMatching(HostID remote, RmiContext rmiContext, eErrorCode errorCode)
    {
        return mListener.OnFailMatching(remote, rmiContext, errorCode);
    }
    public bool OnSuccessMatching(HostID remote, RmiContext rmiContext, eErrorCode errorCode, PktRoomInfo room_info, List<PktRoomUserInfo> room_user_list)
    {
        return mListener.OnSuccessMatching(remote, rmiContext, errorCode, room_info, room_user_list);
    }
    public bool OnSinglePlayPVP(HostID remote, RmiContext rmiContext, eErrorCode errorCode, List<PktRoomUserInfo> room_user_list)
    {
        return mListener.OnSinglePlayPVP(remote, rmiContext, errorCode, room_user_list);
    }

    /// <summary>
    /// The auto-match handlers are the counterparts of QuickJoinRoom with is_auto_match set. A
    /// success carries the room and its members.
    /// </summary>
    public bool OnNotifyAutoMatchResult(HostID remote, RmiContext rmiContext, eErrorCode errorcode)
    {
        return mListener.OnNotifyAutoMatchResult(remote, rmiContext, errorcode);
    }

    public bool OnNotifyAutoMatchSuccess(HostID remote, RmiContext rmiContext, eErrorCode errorcode, PktRoomInfo room_info, List<PktRoomUserInfo> room_user_list)
    {
        return mListener.OnNotifyAutoMatchSuccess(remote, rmiContext, errorcode, room_info, room_user_list);
    }
#endregion // S2C

#region C2C
    /// <summary>
    /// Sends one frame payload to every host in remotes in a single call. Delivery is reliable or
    /// unreliable as rmiContext selects.
    /// </summary>
    public virtual bool SyncFrameData( HostID[] remotes, RmiContext rmiContext, ByteArray frame_data )
    {
        return mProxyC2C.SyncFrameData( remotes, rmiContext, frame_data );
    }
    /// <summary>
    /// Same multicast path as SyncFrameData, but for an RPC payload. The receiving clients get it
    /// through OnRpcP2P.
    /// </summary>
    public virtual bool RpcP2P( HostID[] remotes, RmiContext rmiContext, ByteArray rpc_data )
    {
        return mProxyC2C.RpcP2P( remotes, rmiContext, rpc_data );
    }
    /// <summary>
    /// Called by mStubC2C when a peer's frame data arrives. remote is the sending peer's host id.
    /// </summary>
    public bool OnSyncFrameData(HostID remote, RmiContext rmiContext, ByteArray frame_data)
    {
        return mListener.OnSyncFrameData(remote, rmiContext, frame_data);
    }
    /// <summary>
    /// Called by mStubC2C for a peer's RPC payload. The listener's bool is returned to the stub.
    /// </summary>
    public bool OnRpcP2P(HostID remote, RmiContext rmiContext, ByteArray rpc_data)
    {
        return mListener.OnRpcP2P(remote, rmiContext, rpc_data);
    }

#endregion // C2C

}
