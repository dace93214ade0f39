/*
 * Acts as the static front door to the multiplayer layer: one MonsterNetwork component, found
 * through Global.network, owns a NetworkingPeer added in Awake, and nearly every static member
 * forwards to that peer or returns a fixed fallback when it is absent. SetConnectInfo first stores
 * connection settings in static fields, and then one of the TryConnect methods hands control to
 * the peer. Game objects subscribe to networking events through deferred add and remove sets,
 * which are merged before each dispatch and after each scene load. Events reach them as Unity
 * SendMessage calls named after the event. The rest converts rates to millisecond intervals, maps
 * error codes to disconnection decisions and localized text, and formats networking statistics.
 */
using UnityEngine;

using System.Collections.Generic;

using Nettention.Proud;

using System;


namespace Monster
{
    /// <summary>
    /// Meant to exist once: instance lazily caches Global.network, and OnDestroy clears both that
    /// cache and the peer reference.
    /// </summary>
    public class MonsterNetwork : MonoBehaviour
    {
        #region Constants

        /// <summary>
        /// Compared by enum order in LogError: errors are written only while this is ErrorsOnly or
        /// a later LogLevel member.
        /// </summary>
        public static LogLevel logLevel = LogLevel.ErrorsOnly;

        public static readonly string protocolVersionGuid = "{0xa9b4aee3,0xe1ee,0x43f4,{0x94,0x70,0xdb,0x35,0xeb,0x34,0x68,0x9b}}";

        #endregion

        /// <summary>
        /// These defaults last only until SetConnectInfo overwrites them together with the login,
        /// Elo and GPS fields below.
        /// </summary>
        public static string serverAddr = "127.0.0.1";
        public static ushort serverPort = 9010;
        public static Vector2 serverCoord;

        /// <summary>
        /// Empty until SetConnectInfo stores the values it is given.
        /// </summary>
        public static string loginHash = string.Empty;
        public static string loginTimestamp = string.Empty;

        public static int minElo = 0;
        public static int maxElo = 0;

        /// <summary>
        /// Recomputed on every read from serverCoord and gpsCoord, so it follows whatever
        /// SetConnectInfo last stored.
        /// </summary>
        public static float serverClientDistanceKm
        {
            get
            {
                return serverCoord.GetGpsDistanceKm(gpsCoord);
            }
        }

        public static Vector2 gpsCoord;
        public static bool hasVirtualGpsCoord = false;

        /// <summary>
        /// Room choice kept for the next connection attempt; SetConnectInfo fills all three, with
        /// password null and index 0 unless given.
        /// </summary>
        public static eRoomMode roomMode = eRoomMode.ROOM_MODE_VILLAIN_SIEGE;
        public static string roomPassword;
        public static uint roomIndex;


        public static bool forceRelay = false;
        public static bool allowsSynchronizeOnMyViewSsData = false;


        /// <summary>
        /// Intervals are kept in milliseconds; the rate properties below convert them to and from
        /// hertz.
        /// </summary>
        private static int mUpdateIntervalOnProud = 25; //40Hz for rmi frame 
        private static int mSendIntervalOnSerialize = 100; //10Hz for sync frame
        private static int mSendIntervalOnGameAlive = 500; //2Hz for ping
        
        /// <summary>
        /// The setter stores the truncated interval 1000/value, so 40 gives 25 ms and reads back as
        /// 40, but 30 gives 33 ms and reads back as about 30.3. Zero or negative stores
        /// Int32.MaxValue, the longest interval, which reads back as a tiny positive rate; a rate
        /// above 1000 truncates to 0 ms, and the getter then divides by zero and returns positive
        /// infinity.
        /// </summary>
        public static float updateRateOnProud
        {
            get { return 1000.0f / (float)mUpdateIntervalOnProud; }
            set
            {
                if (value > 0.0f)
                {
                    mUpdateIntervalOnProud = (int)(1000.0f / value);
                }
                else
                {
                    mUpdateIntervalOnProud = Int32.MaxValue;
                }
            }
        }
        
        /// <summary>
        /// Same conversion as updateRateOnProud: 10 gives 100 ms, and 3 gives 333 ms, which reads
        /// back as about 3.003.
        /// </summary>
        public static float sendRateOnSerialize
        {
            get { return 1000.0f / (float)mSendIntervalOnSerialize; }
            set
            {
                if (value > 0.0f)
                {
                    mSendIntervalOnSerialize = (int)(1000.0f / value);
                }
                else
                {
                    mSendIntervalOnSerialize = Int32.MaxValue;
                }
            }
        }

        /// <summary>
        /// Same conversion again: the default 500 ms reads back as 2, and setting 0 stores
        /// Int32.MaxValue.
        /// </summary>
        public static float sendRateOnGameAlive
        {
            get { return 1000.0f / (float)mSendIntervalOnGameAlive; }
            set
            {
                if(value > 0.0f)
                {
                    mSendIntervalOnGameAlive = (int)(1000.0f / value);
                }
                else
                {
                    mSendIntervalOnGameAlive = Int32.MaxValue;
                }
            }
        }

        public static float precisionForVectorSynchronization = 0.000099f;
        public static float precisionForQuaternionSynchronization = 1.0f;
        public static float precisionForFloatSynchronization = 0.01f;


        /// <summary>
        /// Fetched from Global.network whenever the cache is empty, including after OnDestroy has
        /// cleared it; it stays null while Global.network is null.
        /// </summary>
        public static MonsterNetwork instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = Global.network;
                }
                return mInstance;
            }
        }
        protected internal static MonsterNetwork mInstance;


        /// <summary>
        /// Tests the mInstance field rather than the instance property, so this stays null until
        /// something has filled mInstance, for example a read of instance. Until then every wrapper
        /// below does nothing.
        /// </summary>
        public static NetworkingPeer netPeer
        {
            get
            {
                return (null != mInstance) ? instance.mNetPeer : null;
            }
        }
        protected internal NetworkingPeer mNetPeer;

        /// <summary>
        /// Round trip to the server in seconds: 120 ms gives 0.12. A missing peer or a ping of zero
        /// or less yields 0.
        /// </summary>
        public static float extrapolatedRTT
        {
            get
            {
                if (null != netPeer)
                {
                    int rtt_ms = netPeer.GetServerPingMs(true);
                    if(0 < rtt_ms)
                    {
                        return rtt_ms * 0.001f;
                    }
                }
                return 0.0f;
            }
        }


        /// <summary>
        /// Both server clocks read 0 when there is no peer.
        /// </summary>
        public static double serverTime
        {
            get
            {
                return (null != netPeer) ? netPeer.GetServerTime() : 0;
            }
        }

        public static long serverTimeMs
        {
            get
            {
                return (null != netPeer) ? netPeer.GetServerTimeMs() : 0;
            }
        }


        /// <summary>
        /// Fallbacks without a peer: isDisconnected and isGameOver report true, and the other state
        /// flags report false.
        /// </summary>
        public static bool isConnected
        {
            get
            {
                return (null != netPeer) ? netPeer.isConnected : false;
            }
        }

        public static bool isDisconnected
        {
            get
            {
                return (null != netPeer) ? netPeer.isDisconnected : true;
            }
        }

        public static bool isDisconnectedUnexpectedly
        {
            get
            {
                return (null != netPeer) ? netPeer.isDisconnectedUnexpectedly : false;
            }
        }

        public static bool isInRoom
        {
            get
            {
                return (null != netPeer) ? netPeer.isInRoom : false;
            }
        }

        public static bool isGameOver
        {
            get
            {
                return (null != netPeer) ? netPeer.isGameOver : true;
            }
        }
        public static bool isRetryGame
        {
            get
            {
                return (null != netPeer) ? netPeer.isRetryGame : false;
            }
        }


        /// <summary>
        /// player and room pass through whatever the peer currently holds, and are null without a
        /// peer.
        /// </summary>
        public static NetworkPlayer player
        {
            get
            {
                return (null != netPeer) ? netPeer.localPlayer : null;
            }
        }

        public static Room room
        {
            get
            {
                return (null != netPeer) ? netPeer.currentRoom : null;
            }
        }

        /// <summary>
        /// Goes through player, so it is false both with no peer and with a peer that has no local
        /// player yet.
        /// </summary>
        public static bool isMasterClient
        {
            get
            {
                return (null != player) ? player.isMasterClient : false;
            }
        }


        #region Event Listeners

        /// <summary>
        /// Only mEventListeners receives messages. The other two sets queue changes, so
        /// AddEventListener or RemoveEventListener called from inside a message handler never
        /// alters the set that SendNetworkingMessage is enumerating; changing it would make that
        /// foreach throw.
        /// </summary>
        protected internal static HashSet<GameObject> mEventListeners = new HashSet<GameObject>();
        protected internal static HashSet<GameObject> mRemoveEventListeners = new HashSet<GameObject>();
        protected internal static HashSet<GameObject> mAddEventListeners = new HashSet<GameObject>();

        /// <summary>
        /// Only queued: the object starts getting messages after the next
        /// UpdateRemoveEventListener, which SendNetworkingMessage runs before it dispatches.
        /// </summary>
        public void AddEventListener(GameObject go)
        {
            if (!mAddEventListeners.Contains(go))
            {
                mAddEventListeners.Add(go);
            }
        }

        /// <summary>
        /// Queued like additions; until the flush, SendNetworkingMessage already skips the object
        /// because it checks this set.
        /// </summary>
        public void RemoveEventListener(GameObject go)
        {
            if (!mRemoveEventListeners.Contains(go))
            {
                mRemoveEventListeners.Add(go);
            }
        }

        /// <summary>
        /// Drops pending additions and queues every current listener for removal, so the registered
        /// set empties on the next flush. An object added after this call but before that flush
        /// survives, because additions are merged after removals.
        /// </summary>
        public void ClearEventListeners()
        {
            mAddEventListeners.Clear();

            foreach (GameObject obj in mEventListeners)
            {
                RemoveEventListener(obj);
            }
        }

        /// <summary>
        /// Flushes queued changes first, then sends the event's enum name as a Unity message to
        /// each live listener. A single argument is passed unwrapped; otherwise the whole array
        /// goes as one object. No arguments arrive as an empty object array, and an explicit null
        /// array arrives as null.
        /// </summary>
        public void SendNetworkingMessage(NetworkingMessage evt, params object[] parameters)
        {
            UpdateRemoveEventListener();

            foreach (GameObject obj in mEventListeners)
            {
                // Skips objects destroyed since the flush, and objects that an earlier handler in
                // this same dispatch queued for removal.
                if (null != obj && !mRemoveEventListeners.Contains(obj))
                {
                    object param = (null != parameters && 1 == parameters.Length) ? parameters[0] : parameters;
                    obj.SendMessage(evt.ToString(), param, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        /// <summary>
        /// Compares through UnityEngine.Object's overloaded equality, so a destroyed object counts
        /// as null here even though the set still holds a reference to it.
        /// </summary>
        private static bool CheckIfGameObjectNull(GameObject go)
        {
            return null == go;
        }

        /// <summary>
        /// Applies removals before additions, so an object queued for both ends up registered.
        /// Finally it prunes every listener whose GameObject has been destroyed.
        /// </summary>
        public void UpdateRemoveEventListener()
        {
            if (mRemoveEventListeners.Count > 0)
            {
                foreach (GameObject obj in mRemoveEventListeners)
                {
                    mEventListeners.Remove(obj);
                }

                mRemoveEventListeners.Clear();
            }

            if (mAddEventListeners.Count > 0)
            {
                foreach (GameObject obj in mAddEventListeners)
                {
                    mEventListeners.Add(obj);
                }

                mAddEventListeners.Clear();
            }

            mEventListeners.RemoveWhere(CheckIfGameObjectNull);
        }

        #endregion Event Listeners


        #region Helper
        
        /// <summary>
        /// Overload for callers that do not need to know whether the disconnect was unexpected.
        /// </summary>
        public static bool IsDisconnectionError(eErrorCode error_code)
        {
            bool isUnexpected = false;
            return IsDisconnectionError(error_code, out isUnexpected);
        }

        /// <summary>
        /// Two lists of codes mean the connection is lost: the first list also marks it unexpected,
        /// the second does not. The lists are tested in order, so a code in the first list is
        /// always reported as unexpected. Any other code returns false, with isUnexpected left
        /// false.
        /// </summary>
        public static bool IsDisconnectionError(eErrorCode error_code, out bool isUnexpected)
        {
            isUnexpected = false;

            if (error_code == eErrorCode.ErrorCode_ShouldNotOccur
            || error_code == eErrorCode.ErrorCode_Login_InvalidHashValue
            || error_code == eErrorCode.ErrorCode_Login_InvalidUid
            || error_code == eErrorCode.ErrorCode_GameRoom_InvalidStatus
            || error_code == eErrorCode.ErrorCode_GameRoom_NotExistSession
            || error_code == eErrorCode.ErrorCode_GameRoom_NotExistRoom
            || error_code == eErrorCode.ErrorCode_GameRoom_AccessDenied)
            {
                isUnexpected = true;
                return true;
            }
            else if (error_code == eErrorCode.ErrorCode_GameRoom_RetryGameFailed
            || error_code == eErrorCode.ErrorCode_GameRoom_NotExistRoom
            || error_code == eErrorCode.ErrorCode_GameRoom_WrongPassword
            || error_code == eErrorCode.ErrorCode_GameRoom_IsFull
            || error_code == eErrorCode.ErrorCode_GameRoom_Kicked
            || error_code == eErrorCode.ErrorCode_GameRoom_ServerFull
            || error_code == eErrorCode.ErrorCode_Login_InvalidVersion)
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Tries the most specific localization key first. For rmi 5 and code 12 it looks up
        /// MULTI_ERR_5_12, then MULTI_ERR_12; failing both, it formats the generic MULTI_ERR text
        /// with the rmi number as {0} and the code as {1}. Both enums are written as integers.
        /// </summary>
        public static string GetErrorString(RmiID rmi, eErrorCode code)
        {
            string str = "MULTI_ERR_" + (int)rmi + "_" + (int)code;

            if (Localization.Exists(str))
            {
                return Localization.Get(str);
            }
            else
            {
                str = "MULTI_ERR_" + (int)code;
                if (Localization.Exists(str))
                {
                    return Localization.Get(str);
                }
            }
            return string.Format(Localization.Get("MULTI_ERR"), (int)rmi, (int)code);
        }
        
        #endregion Helper
        
        /// <summary>
        /// The peer is added to this same GameObject, so it lives and is destroyed with it; netPeer
        /// is null until this has run.
        /// </summary>
        void Awake()
        {
            mNetPeer = gameObject.AddComponent<NetworkingPeer>();
        }

        /// <summary>
        /// Clearing the static cache makes the next read of instance fetch Global.network again
        /// rather than return a destroyed object.
        /// </summary>
        void OnDestroy()
        {
            mInstance = null;
            mNetPeer = null;
        }

        /// <summary>
        /// A scene load can destroy listener objects; flushing here merges queued changes and
        /// prunes those that were destroyed.
        /// </summary>
        void OnLevelWasLoaded()
        {
            UpdateRemoveEventListener();
        }

        /// <summary>
        /// Both reset calls forward to the peer and do nothing when it is absent.
        /// </summary>
        public static void ResetNetwork()
        {
            if (null != netPeer)
            {
                netPeer.ResetAll();
            }
        }

        public static void ResetGame()
        {
            if (null != netPeer)
            {
                netPeer.ResetGame();
            }
        }
        
        /// <summary>
        /// The parameters shadow the static fields, hence the MonsterNetwork prefix on those
        /// assignments. Server, login, Elo range, GPS and room choice are kept statically. Nick,
        /// userId, myElo, the hero list, the arena values and stageId are only written to the
        /// current player and room objects; if either object does not exist yet, those values are
        /// not kept anywhere in this class.
        /// </summary>
        public static void SetConnectInfo(string serverAddr, ushort serverPort, Vector2 serverCoord
            , string loginHash, string loginTimestamp
            , ulong userId, string nick, List<PkHeroInfo> myHero, int myElo, int minElo, int maxElo, int stageId
            , Vector2 gpsCoord, bool hasVirtualGpsCoord
            , string password = null, uint roomIdx = 0, eRoomMode roomType = eRoomMode.ROOM_MODE_VILLAIN_SIEGE)
        {
            MonsterNetwork.serverAddr = serverAddr;
            MonsterNetwork.serverPort = serverPort;
            MonsterNetwork.serverCoord = serverCoord;

            MonsterNetwork.loginHash = loginHash;
            MonsterNetwork.loginTimestamp = loginTimestamp;

            MonsterNetwork.minElo = minElo;
            MonsterNetwork.maxElo = maxElo;

            if (null != player)
            {
                player.nick = nick;
                player.userId = userId;
                player.userElo = myElo;
                player.userHeroList = myHero;

                // Arena point and rank come from Global.me, not from the parameters.
                player.info.arena_point = Global.me.myPVP.thisWeekPoint;
                player.info.arena_rank = Global.me.myPVP.thisWeekRank;
            }

            if (null != room)
            {
                room.stageId = stageId;
                // Setting a stage through this call always restarts its level at 0.
                room.stageLevel = 0;
            }

            MonsterNetwork.gpsCoord = gpsCoord;
            MonsterNetwork.hasVirtualGpsCoord = hasVirtualGpsCoord;

            roomPassword = password;
            roomIndex = roomIdx;
            roomMode = roomType;
        }

        /// <summary>
        /// Each TryConnect variant runs SetupLog and then hands over to the peer; without a peer
        /// the call does nothing.
        /// </summary>
        public static void TryConnectAndQuickJoin()
        {
            SetupLog();
            if (null != netPeer)
            {
                netPeer.TryConnectAndQuickJoin();
            }
        }

        public static void TryConnectAndCreateRoom()
        {
            SetupLog();
            if (null != netPeer)
            {
                netPeer.TryConnectAndCreateRoom();
            }
        }

        public static void TryConnectAndJoinRoom()
        {
            SetupLog();
            if (null != netPeer)
            {
                netPeer.TryConnectAndJoinRoom();
            }
        }
       
          public static void TryConnectAndQuickMatch()
          {
                SetupLog();
                if (null != netPeer)
                {
                      netPeer.TryConnectAndQuickMatch();
                }
          }
          
        /// <summary>
        /// The room actions from here through RetryGame are thin forwards to the peer and are
        /// skipped without notice when no peer exists.
        /// </summary>
        public static void Disconnect()
        {
            if (null != netPeer)
            {
                netPeer.Disconnect();
            }
        }

        public static void CloseMe()
        {
            if (null != netPeer)
            {
                netPeer.CloseMe();
            }
        }

        public static void SetReady(bool isReady)
        {
            if (null != netPeer)
            {
                netPeer.SetReady(isReady);
            }
        }

        public static void Kick(ulong usn)
        {
            if (null != netPeer)
            {
                netPeer.Kick(usn);
            }
        }

        public static void SetStage(int stageId)
        {
            if (null != netPeer)
            {
                netPeer.SetStage(stageId);
            }
        }

        public static void SetHero(List<PkHeroInfo> heroId)
        {
            if (null != netPeer)
            {
                netPeer.SetHero(heroId);
            }
        }

        public static void ChangeRoomOwner(ulong newOwnerId)
        {
            if (null != netPeer)
            {
                netPeer.ChangeRoomOwner(newOwnerId);
            }
        }

        public static void SwitchToPublicRoom()
        {
            if (null != netPeer)
            {
                netPeer.SwitchToPublicRoom();
            }
        }

        public static void PartyChat(string msg, int type)
        {
            if (null != netPeer)
            {
                netPeer.PartyChat(msg, type);
            }
        }

        public static void StartGame()
        {
            if (null != netPeer)
            {
                netPeer.StartGame();
            }
        }

        public static void RetryGame(List<PkHeroInfo> heroId)
        {
            if (null != netPeer)
            {
                netPeer.RetryGame(heroId);
            }
        }

        /// <summary>
        /// Remote calls are dropped without error unless the peer reports both a connection and a
        /// room. Target, target id and the encrypt flag pass through to RpcP2P unchanged.
        /// </summary>
        internal static void Rpc(MonNetworkView view, string methodName, int targetNetId, Targets target, bool encrypt, params object[] parameters)
        {
            if (false == isConnected || false == isInRoom)
            {
                return;
            }

            if (null != netPeer)
            {
                netPeer.RpcP2P(view, methodName, targetNetId, target, encrypt, parameters);
            }
        }

        #region Log

        /// <summary>
        /// allowsLogNetworkingStat gates both stat loggers below. The interval is in milliseconds,
        /// and nextSendTickCountOnLogNetworkingStat holds the tick after which the next throttled
        /// log may run.
        /// </summary>
        public static bool allowsLogFile;
        public static bool allowsLogNetworkingStat;
        public static int updateIntervalOnLogNetworkingStat = 1000;
        public static int nextSendTickCountOnLogNetworkingStat;

        public static int logFtpUpload { get { return 0; } set {} } // var로 바꾸는 작업중에 남은 것. 아무런 의미도 없음

        public static void SetupLog()
        {
        }

        /// <summary>
        /// Unless DEBUG_MSG is defined at compile time, calls to these Conditional methods are
        /// removed entirely, and so their arguments are never evaluated.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG_MSG")]
        public static void LogFull(object message)
        {
        }

        [System.Diagnostics.Conditional("DEBUG_MSG")]
        public static void LogInfo(object message)
        {
        }

        public static void LogWarning(object message)
        {
        }

        /// <summary>
        /// Writes to the Unity console under LogFilter.MULTI, but only at the levels allowed by
        /// logLevel.
        /// </summary>
        public static void LogError(object message)
        {
            if (LogLevel.ErrorsOnly <= logLevel)
            {
                logFtpUpload = 1;
                Debug.LogError(message, LogFilter.MULTI);
            }
        }

        /// <summary>
        /// Exceptions pass the same level check and are logged in their ToString form.
        /// </summary>
        public static void LogException(Exception e)
        {
            LogError(e);
        }

        /// <summary>
        /// Throws NullReferenceException when obj is null, since it calls ToString directly.
        /// </summary>
        public static string GetRichText(object obj, string color, bool bold)
        {
            // colr and bold is useless after migrating to tcp.
            return obj.ToString();
        }

        /// <summary>
        /// Builds a multi-line report with sections split by dashed rules. It covers server
        /// address, port and room number; local and peer pings in seconds, listing only players
        /// with a positive pingMs; link state; TCP, UDP and total traffic in KB; and call counts
        /// and sizes for sync frames, RPCs and room, player and view data. It returns an empty
        /// string without a peer; when a peer exists, room and player are read directly and must
        /// both exist.
        /// </summary>
        public static string BuildNetworkingFullStatLog(string color, bool bold)
        {
            if (null == netPeer)
            {
                return string.Empty;
            }

            NetworkingStat stat = netPeer.networkingStat;
            // Milliseconds to seconds, so 85 ms becomes 0.085.
            float serverRTT = netPeer.GetServerPingMs(true) / 1000.0f;

            System.Text.StringBuilder str = new System.Text.StringBuilder();
            str.Append("------------------------------------------------------------------").Append("\n");
            str.Append("SERVER >> ").Append(" \n");
            str.Append("Address = ").Append(GetRichText(serverAddr, color, bold)).Append(" \n");
            str.Append("Port = ").Append(GetRichText(serverPort, color, bold)).Append(" \n");
            str.Append("Room = ").Append(GetRichText(room.roomNumber, color, bold)).Append(" \n");

            str.Append("------------------------------------------------------------------").Append("\n");
            if (player.pingMs > 0)
            {
                str.Append(player.nick).Append(" : ClientPing = ").Append(GetRichText(player.pingMs / 1000.0f, color, bold)).Append("\n");
            }
            int otherPlayerCount = netPeer.GetNumOfOtherNetPlayers();
            if (otherPlayerCount > 0)
            {
                str.Append("PEERS >> ").Append(" \n");
                for (int i = 0; i < otherPlayerCount; ++i)
                {
                    NetworkPlayer other_player = netPeer.GetOtherNetPlayerAtIndex(i);
                    if (null != other_player && other_player.pingMs > 0)
                    {
                        str.Append(other_player.nick).Append(" : ClientPing = ").Append(GetRichText(other_player.pingMs / 1000.0f, color, bold));
                        str.Append(", RelayedP2P = ").Append(GetRichText(other_player.isRelayedP2P, color, bold)).Append("\n");
                    }
                }
            }

            str.Append("STATE >> ").Append(" \n");
            str.Append("ServerUdpEnabled = ").Append(GetRichText(stat.serverUdpEnabled, color, bold)).Append(" \n");
            str.Append("ServerPing = ").Append(GetRichText(serverRTT, color, bold)).Append(" \n");
            str.Append("RemotePeerCount = ").Append(GetRichText(stat.remotePeerCount, color, bold)).Append(" \n");
            str.Append("DirectP2PCount = ").Append(GetRichText(stat.directP2PCount, color, bold)).Append(" \n");

            str.Append("------------------------------------------------------------------").Append("\n");
            str.Append("TCP >>").Append("\n");
            str.Append("Tcp Sent = ").Append(GetRichText(stat.totalTcpSentKB, color, bold)).Append(" KB").Append(" \n");
            str.Append("Tcp Sent KB/S = ").Append(GetRichText(stat.tcpSentKBPS, color, bold)).Append(" KB").Append(" \n");
            str.Append("Max Tcp Sent KB/S = ").Append(GetRichText(stat.maxTcpSentKBPS, color, bold)).Append(" KB").Append(" \n");
            str.Append("Tcp Recv = ").Append(GetRichText(stat.totalTcpRecvKB, color, bold)).Append(" KB").Append(" \n");
            str.Append("Tcp Recv KB/S = ").Append(GetRichText(stat.tcpRecvKBPS, color, bold)).Append(" KB").Append(" \n");
            str.Append("Max Tcp Recv KB/S = ").Append(GetRichText(stat.maxTcpRecvKBPS, color, bold)).Append(" KB").Append(" \n");

            str.Append("------------------------------------------------------------------").Append("\n");
            str.Append("UDP >>").Append("\n");
            str.Append("Udp Sent = ").Append(GetRichText(stat.totalUdpSentKB, color, bold)).Append(" KB").Append(" \n");
            str.Append("Udp Sent KB/S = ").Append(GetRichText(stat.udpSentKBPS, color, bold)).Append(" KB").Append(" \n");
            str.Append("Max Udp Sent KB/S = ").Append(GetRichText(stat.maxUdpSentKBPS, color, bold)).Append(" KB").Append(" \n");
            str.Append("Udp Recv = ").Append(GetRichText(stat.totalUdpRecvKB, color, bold)).Append(" KB").Append(" \n");
            str.Append("Udp Recv KB/S = ").Append(GetRichText(stat.udpRecvKBPS, color, bold)).Append(" KB").Append(" \n");
            str.Append("Max Udp Recv KB/S = ").Append(GetRichText(stat.maxUdpRecvKBPS, color, bold)).Append(" KB").Append(" \n");

            str.Append("------------------------------------------------------------------").Append("\n");
            str.Append("TOTAL >>").Append("\n");
            str.Append("Total Sent = ").Append(GetRichText(stat.totalSentKB, color, bold)).Append(" KB").Append(" \n");
            str.Append("Total Sent KB/S = ").Append(GetRichText(stat.totalSentKBPS, color, bold)).Append(" KB").Append(" \n");
            str.Append("Max Total Sent KB/S = ").Append(GetRichText(stat.totalMaxSentKBPS, color, bold)).Append(" KB").Append(" \n");
            str.Append("Total Recv = ").Append(GetRichText(stat.totalRecvKB, color, bold)).Append(" KB").Append(" \n");
            str.Append("Total Recv KB/S = ").Append(GetRichText(stat.totalRecvKBPS, color, bold)).Append(" KB").Append(" \n");
            str.Append("Max Total Recv KB/S = ").Append(GetRichText(stat.totalMaxRecvKBPS, color, bold)).Append(" KB").Append(" \n");

            str.Append("------------------------------------------------------------------").Append("\n");
            str.Append("P2P Sync Frame >>").Append("\n");
            str.Append("P2P Sync Frame Sent Calls = ").Append(GetRichText(stat.syncViewFrameSentCalls, color, bold)).Append(" \n");
            str.Append("P2P Sync Frame Sent Size = ").Append(GetRichText(stat.syncViewFrameSentSize, color, bold)).Append(" \n");
            str.Append("Max P2P Sync Frame Sent Size = ").Append(GetRichText(stat.maxSyncViewFrameSentSize, color, bold)).Append(" \n");

            str.Append("------------------------------------------------------------------").Append("\n");
            str.Append("P2P RPC >>").Append("\n");
            str.Append("P2P RPC Sent Calls = ").Append(GetRichText(stat.p2pRpcSentCalls, color, bold)).Append(" \n");
            str.Append("P2P RPC Sent Size = ").Append(GetRichText(stat.p2pRpcSentSize, color, bold)).Append(" \n");
            str.Append("Max P2P RPC Sent Size = ").Append(GetRichText(stat.maxP2pRpcSentSize, color, bold)).Append(" \n");

            str.Append("------------------------------------------------------------------").Append("\n");
            str.Append("ROOM DATA >>").Append("\n");
            str.Append("Room Data Sent Calls = ").Append(GetRichText(stat.roomDataSentCalls, color, bold)).Append(" \n");
            str.Append("Room Data Sent Size = ").Append(GetRichText(stat.roomDataSentSize, color, bold)).Append(" \n");

            str.Append("------------------------------------------------------------------").Append("\n");
            str.Append("PLAYER DATA >>").Append("\n");
            str.Append("Player Data Sent Calls = ").Append(GetRichText(stat.playerDataSentCalls, color, bold)).Append(" \n");
            str.Append("Player Data Sent Size = ").Append(GetRichText(stat.playerDataSentSize, color, bold)).Append(" \n");

            str.Append("------------------------------------------------------------------").Append("\n");
            str.Append("VIEW DATA >>").Append("\n");
            str.Append("View Data Sent Calls = ").Append(GetRichText(stat.viewDataSentCalls, color, bold)).Append(" \n");
            str.Append("View Data Sent Size = ").Append(GetRichText(stat.viewDataSentSize, color, bold)).Append(" \n");

            str.Append("------------------------------------------------------------------").Append("\n");

            return str.ToString();
        }

        public static void LogNetworkingFullStat()
        {
        }
        #endregion Log

        /// <summary>
        /// Throttled entry point. With an interval of 1000, a call at tick 5000 while the stored
        /// tick is 0 logs and moves the next allowed tick to 6000, so calls up to and including
        /// tick 6000 are skipped. Ticks come from realtimeSinceStartup in whole milliseconds, which
        /// keeps running regardless of Time.timeScale.
        /// </summary>
        public static void UpdateLogNetworkingSimpleStat(HostID remote, RmiContext rmiContext)
        {
            if (allowsLogNetworkingStat)
            {
                int currTickCount = (int)(Time.realtimeSinceStartup * 1000);

                if (currTickCount > nextSendTickCountOnLogNetworkingStat)
                {
                    nextSendTickCountOnLogNetworkingStat = currTickCount + updateIntervalOnLogNetworkingStat;

                    LogNetworkingSimpleStat(remote, rmiContext);
                }
            }
        }

        /// <summary>
        /// Builds one comma-separated key=value line holding link state, the flags of the given
        /// RmiContext, total traffic in KB, server ping in seconds, and one
        /// clientPing_&lt;netId&gt; entry per other player. It reads netPeer directly, so a peer
        /// must exist whenever allowsLogNetworkingStat is true.
        /// </summary>
        public static void LogNetworkingSimpleStat(HostID remote, RmiContext rmiContext)
        {
            if (allowsLogNetworkingStat)
            {
                NetworkingStat stat = netPeer.networkingStat;
                float serverRTT = netPeer.GetServerPingMs(true) / 1000.0f;

                System.Text.StringBuilder str = new System.Text.StringBuilder();

                str.Append("serverUdpEnabled=").Append(stat.serverUdpEnabled).Append(", ");
                str.Append("remotePeerCount=").Append(stat.remotePeerCount).Append(", ");
                str.Append("directP2PCount=").Append(stat.directP2PCount).Append(", ");

                str.Append("reliability=").Append(rmiContext.reliability).Append(", ");
                str.Append("sentFrom=").Append(rmiContext.sentFrom).Append(", ");
                str.Append("relayed=").Append(rmiContext.relayed).Append(", ");
                str.Append("allowRelaySend=").Append(rmiContext.allowRelaySend).Append(", ");
                str.Append("enableLoopback=").Append(rmiContext.enableLoopback).Append(", ");
                str.Append("forceRelayThresholdRatio=").Append(rmiContext.forceRelayThresholdRatio).Append(", ");

                str.Append("totalTcpSentKB=").Append(stat.totalTcpSentKB).Append(", ");
                str.Append("totalTcpRecvKB=").Append(stat.totalTcpRecvKB).Append(", ");
                str.Append("totalUdpSentKB=").Append(stat.totalUdpSentKB).Append(", ");
                str.Append("totalUdpRecvKB=").Append(stat.totalUdpRecvKB).Append(", ");

                str.Append("serverPing=").Append(serverRTT);

                int otherPlayerCount = netPeer.GetNumOfOtherNetPlayers();
                if (otherPlayerCount > 0)
                {
                    for (int i = 0; i < otherPlayerCount; ++i)
                    {
                        NetworkPlayer other_player = netPeer.GetOtherNetPlayerAtIndex(i);
                        if (null != other_player)
                        {
                            float peerRTT = other_player.pingMs / 1000.0f;
                            str.Append(", ").Append("clientPing_").Append(other_player.netId).Append("=").Append(peerRTT);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The device id is hashed with MD5 before it goes into the file name, giving one log file
        /// per device under Unity's temporary cache directory.
        /// </summary>
        public static string GetNetworkLogFilePath()
        {
            string device_id = CommonUtil.MD5Sum(Plugins.common.GetDeviceId());
            return Application.temporaryCachePath + "/network_" + device_id + ".log";
        }

        [System.Diagnostics.Conditional("DEBUG_MSG")]
        public static void WriteFileLog(string tag, string message)
        {
        }

        /// <summary>
        /// File.Delete raises no error when the file is already gone, but throws if the cache
        /// directory itself is missing.
        /// </summary>
        public static void CleanupFileLog()
        {
            string path = GetNetworkLogFilePath();

            System.IO.File.Delete(path);
        }

        [System.Diagnostics.Conditional("DEBUG_MSG")]
        public static void UploadLogFile()
        {
        }

        /// <summary>
        /// Builds a remote path of the form log/heroes/pve/error/&lt;unix time&gt;_&lt;user
        /// id&gt;_.log from the current Unix time and Global.me.userId.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG_MSG")]
        public static void UploadLogFile(string content)
        {
            string path = "log/heroes/pve/error/";
            path += CommonUtil.GetUnixTime() + "_";
            path += Global.me.userId + "_.log";
        }
    }
}
