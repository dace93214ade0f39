/*
 * Accumulates client-side network statistics over a measurement window. Each UpdateAll call copies
 * link state and cumulative TCP/UDP byte totals from a NetClientStats snapshot, adds one ping
 * sample for the server and for each other player, and advances the elapsed time by the given
 * interval. Per-update deltas and peaks come from the difference between the newest and the
 * previous totals, while averages divide accumulated sums by timeSec. Other code calls the
 * Update*Sent methods to count outgoing messages and their sizes. Reset sets every accumulated
 * value back to zero so a new window can start.
 */
using System.Collections.Generic;

namespace Monster
{
    public class NetworkingStat
    {
        public float timeSec;
        public bool serverUdpEnabled;
        public uint remotePeerCount;
        public int directP2PCount;

        /// <summary>
        /// Key 0 in totalPingMap holds the summed server ping; the other keys are userId values
        /// taken from otherPlayerList.
        /// </summary>
        public static readonly ulong SERVER_UID = 0;
        public Dictionary<ulong, ulong> totalPingMap = new Dictionary<ulong, ulong>();

        public float totalTcpSentKB;
        public float totalTcpRecvKB;
        public float maxTcpSentKBPS;
        public float maxTcpRecvKBPS;
        private float mCachedTotalTcpSentKB;
        private float mCachedTotalTcpRecvKB;

        public float totalUdpSentKB;
        public float totalUdpRecvKB;
        public float maxUdpSentKBPS;
        public float maxUdpRecvKBPS;
        private float mCachedTotalUdpSentKB;
        private float mCachedTotalUdpRecvKB;

        public int syncViewFrameSentCalls;
        public int syncViewFrameSentSize;
        public int maxSyncViewFrameSentSize;
        public int p2pRpcSentCalls;
        public int p2pRpcSentSize;
        public int maxP2pRpcSentSize;

        public int roomDataSentCalls;
        public int roomDataSentSize;

        public int playerDataSentCalls;
        public int playerDataSentSize;
        
        public int viewDataSentCalls;
        public int viewDataSentSize;

        /// <summary>
        /// UpdatePing runs before timeSec is advanced, so after the first call with intervalMs 1000
        /// the map holds one sample and timeSec is 1.0. The delta properties cover the span of one
        /// call, so they are per-second rates only when intervalMs is 1000.
        /// </summary>
        public void UpdateAll(Nettention.Proud.NetClientStats stats, int intervalMs)
        {
            UpdateNetworkState(stats);
            UpdateTcpSentKBPS(stats);
            UpdateTcpRecvKBPS(stats);
            UpdateUdpSentKBPS(stats);
            UpdateUdpRecvKBPS(stats);
            UpdatePing();
            timeSec += intervalMs * 0.001f;
        }

        /// <summary>
        /// Divides the summed ping by elapsed seconds, not by the sample count. With intervalMs 500
        /// and a steady 40 ms ping, two calls give a sum of 80 over 1.0 s, so 80 is returned; the
        /// result equals the mean ping only for a one-second interval. An unknown uid returns 0,
        /// and after Reset every uid is unknown.
        /// </summary>
        public int GetAvgPingMs(ulong uid)
        {
            if (!totalPingMap.ContainsKey(uid))
                return 0;

            return (int)(totalPingMap[uid] / this.timeSec);
        }

        private void UpdatePing()
        {
            // No sample is added while netPeer is null, yet UpdateAll still advances timeSec for
            // that interval, which lowers the value GetAvgPingMs later returns.
            var nw = MonsterNetwork.netPeer;
            if (nw != null)
            {
                if (!totalPingMap.ContainsKey(SERVER_UID))
                    totalPingMap.Add(SERVER_UID, 0);
                totalPingMap[SERVER_UID] += (ulong)nw.GetServerPingMs(true);

                var otherPlayerList = nw.otherPlayerList;
                if(otherPlayerList != null)
                {
                    for (int i=0; i<otherPlayerList.Count; ++i)
                    {
                        var otherPlayer = otherPlayerList[i];
                        // Null entries are skipped. A player first gets a map entry on the call
                        // that sees them, but GetAvgPingMs still divides their sum by the whole
                        // timeSec.
                        if (otherPlayer == null)
                            continue;

                        if (!totalPingMap.ContainsKey(otherPlayer.userId))
                            totalPingMap.Add(otherPlayer.userId, 0);
                        totalPingMap[otherPlayer.userId] += (ulong)otherPlayer.pingMs;
                    }
                }
            }
        }

        private void UpdateNetworkState(Nettention.Proud.NetClientStats stats)
        {
            this.serverUdpEnabled = stats.serverUdpEnabled;
            this.directP2PCount = (int)stats.directP2PEnabledPeerCount;

            this.remotePeerCount = stats.remotePeerCount;
        }

        public float tcpSentKBPS { get { return totalTcpSentKB - mCachedTotalTcpSentKB; } }
        public float tcpRecvKBPS { get { return totalTcpRecvKB - mCachedTotalTcpRecvKB; } }

        /// <summary>
        /// Runs only when the snapshot reports bytes sent, so a zero reading leaves the total, the
        /// delta and the peak unchanged. Swap runs before totalTcpSentKB is overwritten, and
        /// whatever it leaves in mCachedTotalTcpSentKB is the baseline that tcpSentKBPS subtracts.
        /// For example, 2048 bytes becomes 2.0 KB. Right after Reset the baseline is 0, so the
        /// first delta, and with it the peak, equals the whole cumulative total in the snapshot.
        /// </summary>
        private void UpdateTcpSentKBPS(Nettention.Proud.NetClientStats stats)
        {
            if(stats.totalTcpSendBytes > 0)
            {
                MonsterExtensions.Swap(ref mCachedTotalTcpSentKB, ref totalTcpSentKB);
                totalTcpSentKB = (float)(stats.totalTcpSendBytes / 1024.0);

                maxTcpSentKBPS = UnityEngine.Mathf.Max(maxTcpSentKBPS, tcpSentKBPS);
            }
        }

        private void UpdateTcpRecvKBPS(Nettention.Proud.NetClientStats stats)
        {
            if (stats.totalTcpReceiveBytes > 0)
            {
                MonsterExtensions.Swap(ref mCachedTotalTcpRecvKB, ref totalTcpRecvKB);
                totalTcpRecvKB = (float)(stats.totalTcpReceiveBytes / 1024.0);

                maxTcpRecvKBPS = UnityEngine.Mathf.Max(maxTcpRecvKBPS, tcpRecvKBPS);
            }
        }

        public float udpSentKBPS { get { return totalUdpSentKB - mCachedTotalUdpSentKB; } }
        public float udpRecvKBPS { get { return totalUdpRecvKB - mCachedTotalUdpRecvKB; } }

        private void UpdateUdpSentKBPS(Nettention.Proud.NetClientStats stats)
        {
            if (stats.totalUdpSendBytes > 0)
            {
                MonsterExtensions.Swap(ref mCachedTotalUdpSentKB, ref totalUdpSentKB);
                totalUdpSentKB = (float)(stats.totalUdpSendBytes / 1024.0);

                maxUdpSentKBPS = UnityEngine.Mathf.Max(maxUdpSentKBPS, udpSentKBPS);
            }
        }

        private void UpdateUdpRecvKBPS(Nettention.Proud.NetClientStats stats)
        {
            if (stats.totalUdpReceiveBytes > 0)
            {
                MonsterExtensions.Swap(ref mCachedTotalUdpRecvKB, ref totalUdpRecvKB);
                totalUdpRecvKB = (float)(stats.totalUdpReceiveBytes / 1024.0);

                maxUdpRecvKBPS = UnityEngine.Mathf.Max(maxUdpRecvKBPS, udpRecvKBPS);
            }
        }

        public float totalSentKB { get { return totalTcpSentKB + totalUdpSentKB; } }
        public float totalRecvKB { get { return totalTcpRecvKB + totalUdpRecvKB; } }

        public float totalSentKBPS { get { return tcpSentKBPS + udpSentKBPS; } }
        public float totalRecvKBPS { get { return tcpRecvKBPS + udpRecvKBPS; } }

        public float totalMaxSentKBPS { get { return maxTcpSentKBPS + maxUdpSentKBPS; } }
        public float totalMaxRecvKBPS { get { return maxTcpRecvKBPS + maxUdpRecvKBPS; } }

        /// <summary>
        /// Converts the float KB totals back to bytes, so large byte counts are not exact.
        /// </summary>
        public float totalSentBytes { get { return totalSentKB * 1024; } }
        public float totalRecvBytes { get { return totalRecvKB * 1024; } }

        /// <summary>
        /// Average bytes per second since the last Reset. The guard returns 0 before the first
        /// UpdateAll instead of dividing by zero.
        /// </summary>
        public float avgSentBPS { get { return timeSec > 0 ? (totalSentKB * 1024 / timeSec) : 0; } }
        public float avgRecvBPS { get { return timeSec > 0 ? (totalRecvKB * 1024 / timeSec) : 0; } }

        /// <summary>
        /// Counts one send and adds its size to the running sum. Only this method and
        /// UpdateP2pRpcSent also keep the largest single size; the room, player and view counters
        /// track just calls and sums.
        /// </summary>
        public void UpdateSyncViewSent(int size)
        {
            syncViewFrameSentCalls++;
            syncViewFrameSentSize += size;
            maxSyncViewFrameSentSize = UnityEngine.Mathf.Max(maxSyncViewFrameSentSize, size);
        }

        public void UpdateP2pRpcSent(int size)
        {
            p2pRpcSentCalls++;
            p2pRpcSentSize += size;
            maxP2pRpcSentSize = UnityEngine.Mathf.Max(maxP2pRpcSentSize, size);
        }

        public void UpdateRoomDataSent(int size)
        {
            roomDataSentCalls++;
            roomDataSentSize += size;
        }

        public void UpdatePlayerDataSent(int size)
        {
            playerDataSentCalls++;
            playerDataSentSize += size;
        }

        public void UpdateViewDataSent(int size)
        {
            viewDataSentCalls++;
            viewDataSentSize += size;
        }

        /// <summary>
        /// serverUdpEnabled, directP2PCount and remotePeerCount are not cleared here. They keep
        /// their last values until the next UpdateNetworkState overwrites them.
        /// </summary>
        public void Reset()
        {
            timeSec = 0;
            totalPingMap.Clear();

            totalTcpSentKB = 0;
            totalTcpRecvKB = 0;
            totalUdpSentKB = 0;
            totalUdpRecvKB = 0;

            maxTcpSentKBPS = 0;
            maxTcpRecvKBPS = 0;
            maxUdpSentKBPS = 0;
            maxUdpRecvKBPS = 0;

            mCachedTotalTcpSentKB = 0;
            mCachedTotalTcpRecvKB = 0;
            mCachedTotalUdpSentKB = 0;
            mCachedTotalUdpRecvKB = 0;

            syncViewFrameSentCalls = 0;
            syncViewFrameSentSize = 0;
            maxSyncViewFrameSentSize = 0;

            p2pRpcSentCalls = 0;
            p2pRpcSentSize = 0;
            maxP2pRpcSentSize = 0;

            roomDataSentCalls = 0;
            roomDataSentSize = 0;

            playerDataSentCalls = 0;
            playerDataSentSize = 0;
            
            viewDataSentCalls = 0;
            viewDataSentSize = 0;
        }
        
        /// <summary>
        /// Passes this instance to JsonParser.ToJsonString and returns its result.
        /// </summary>
        public override string ToString()
        {
            return JsonParser.ToJsonString(this);
        }
    }
}
