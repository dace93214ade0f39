// Stand-in for the ProudNet engine (Nettention.Proud): the client. Connect opens a TCP connection to the server,
// proxies send framed messages on it, and FrameMove runs the join/leave/error events and the received RMIs.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

namespace Nettention.Proud
{
    public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting }

    public class NetConnectionParam
    {
        public string serverIP = string.Empty;
        public ushort serverPort;
        public Guid protocolVersion;
    }

    public class NetClientStats
    {
        public ulong totalTcpReceiveBytes;
        public ulong totalTcpSendBytes;
        public ulong totalUdpSendCount;
        public ulong totalUdpSendBytes;
        public ulong totalUdpReceiveCount;
        public ulong totalUdpReceiveBytes;
        public uint remotePeerCount;
        public bool serverUdpEnabled;
        public uint directP2PEnabledPeerCount;
    }

    public class ServerConnectionState
    {
        public bool realUdpEnabled;
    }

    public class DirectP2PInfo { }

    public class NetPeerInfo { }

    public class HostIDArray : List<HostID> { }

    /// <summary>Client side. There is no UDP: only the TCP link to the server, which also relays messages to peers.</summary>
    public class NetClient : NetCore
    {
        public delegate void JoinServerCompleteDelegate(ErrorInfo info, ByteArray replyFromServer);
        public delegate void LeaveServerDelegate(ErrorInfo errorInfo);
        public delegate void P2PMemberJoinDelegate(HostID memberHostID, HostID groupHostID, int memberCount, ByteArray customField);
        public delegate void P2PMemberLeaveDelegate(HostID memberHostID, HostID groupHostID, int memberCount);
        public delegate void ChangeP2PRelayStateDelegate(HostID remoteHostID, ErrorType reason);
        public delegate void ChangeServerUdpStateDelegate(ErrorType reason);

        public JoinServerCompleteDelegate JoinServerCompleteHandler;
        public LeaveServerDelegate LeaveServerHandler;
        public P2PMemberJoinDelegate P2PMemberJoinHandler;
        public P2PMemberLeaveDelegate P2PMemberLeaveHandler;
        public ChangeP2PRelayStateDelegate ChangeP2PRelayStateHandler;
        public ChangeServerUdpStateDelegate ChangeServerUdpStateHandler;
        public bool UseNetworkerThread;

        readonly object sync = new object();
        Link link;          // set once the server has welcomed us
        TcpClient pending;  // while connecting
        int session;        // bumped by each Connect and Disconnect; events of an older session are dropped
        ConnectionState state;
        int timeoutMs = 10000;
        long serverTimeOffsetMs, pingMs = -1;

        public HostID LocalHostID { get; private set; }

        public void SetDefaultTimeoutTimeMs(int ms) { timeoutMs = ms; }

        public bool Connect(NetConnectionParam param) { return Connect(param, new ErrorInfo()); }

        /// <summary>Starts connecting and returns at once; the outcome arrives through JoinServerCompleteHandler in FrameMove.</summary>
        public bool Connect(NetConnectionParam param, ErrorInfo outError)
        {
            int id;
            lock (sync)
            {
                if (state != ConnectionState.Disconnected)
                {
                    outError.errorType = ErrorType.AlreadyConnected;
                    outError.comment = "Connect called while " + state;
                    return false;
                }
                state = ConnectionState.Connecting;
                id = ++session;
            }
            new Thread(() => Run(param, id)) { IsBackground = true, Name = "NetClient" }.Start();
            return true;
        }

        void Run(NetConnectionParam param, int id)
        {
            var tcp = new TcpClient();
            Link l = null;
            byte[] welcome = null;
            string failure = null;
            lock (sync) { if (id == session) pending = tcp; }
            try
            {
                long start = PreciseCurrentTime.GetTimeMs();
                if (!tcp.ConnectAsync(param.serverIP, param.serverPort).Wait(timeoutMs))
                    throw new TimeoutException("no answer from " + param.serverIP + ":" + param.serverPort);
                l = new Link(tcp);
                byte kind = 0;
                if (l.Send(Link.Hello, param.protocolVersion.ToByteArray(), 16))
                    welcome = l.Receive(out kind);
                if (welcome == null || kind != Link.Welcome || welcome.Length < 12) throw new SocketException((int)SocketError.ConnectionReset);
                pingMs = PreciseCurrentTime.GetTimeMs() - start;
                serverTimeOffsetMs = BinaryPrimitives.ReadInt64LittleEndian(welcome.AsSpan(4)) + pingMs / 2 - PreciseCurrentTime.GetTimeMs();
            }
            catch (Exception e)
            {
                failure = e is AggregateException ? e.InnerException.Message : e.Message;
                tcp.Close();
            }
            Post(HostID.HostID_Server, () =>
            {
                if (id != session) { tcp.Close(); return; }
                pending = null;
                if (failure != null)
                {
                    state = ConnectionState.Disconnected;
                    if (JoinServerCompleteHandler != null)
                        JoinServerCompleteHandler(new ErrorInfo { errorType = ErrorType.TCPConnectFailure, remote = HostID.HostID_Server, comment = failure }, new ByteArray());
                    return;
                }
                link = l;
                LocalHostID = (HostID)BinaryPrimitives.ReadInt32LittleEndian(welcome);
                state = ConnectionState.Connected;
                if (JoinServerCompleteHandler != null) JoinServerCompleteHandler(new ErrorInfo(), new ByteArray());
            });
            if (failure != null) return;

            byte k;
            byte[] body;
            while ((body = l.Receive(out k)) != null)
            {
                byte[] b = body;
                if (k == Link.Relayed && b.Length >= 4)
                {
                    var from = (HostID)BinaryPrimitives.ReadInt32LittleEndian(b);
                    Post(from, () => { if (id == session) Dispatch(from, b.AsSpan(4).ToArray(), true); });
                }
                else
                    Post(HostID.HostID_Server, () => { if (id == session) Dispatch(HostID.HostID_Server, b); });
            }
            Post(HostID.HostID_Server, () =>
            {
                if (id != session) return;
                Close();
                if (LeaveServerHandler != null)
                    LeaveServerHandler(new ErrorInfo { errorType = ErrorType.DisconnectFromRemote, remote = HostID.HostID_Server, comment = "server closed the connection" });
            });
        }

        void Close()
        {
            lock (sync)
            {
                session++;
                if (link != null) link.Close();
                if (pending != null) pending.Close();
                link = null;
                pending = null;
                state = ConnectionState.Disconnected;
                LocalHostID = HostID.HostID_None;
            }
        }

        /// <summary>Closes the connection without raising LeaveServerHandler; queued events of it are dropped.</summary>
        public void Disconnect() { Close(); }

        /// <summary>
        /// Sends to the server directly, to peers relayed by the server (there are no direct routes),
        /// and to this host itself by loopback, delivered in the next FrameMove.
        /// </summary>
        public override bool Send(HostID[] remotes, Message msg)
        {
            Link l = link;
            if (l == null) return false;
            var peers = new List<HostID>();
            bool ok = true;
            foreach (HostID id in remotes)
            {
                if (id == HostID.HostID_Server) ok &= l.Send(msg);
                else if (id == LocalHostID) { byte[] b = msg.Data.data; Post(id, () => Dispatch(id, b, false)); }
                else if (id != HostID.HostID_None && !peers.Contains(id)) peers.Add(id);
            }
            if (peers.Count > 0)
            {
                var relay = new byte[4 + 4 * peers.Count + msg.Length];
                BinaryPrimitives.WriteInt32LittleEndian(relay, peers.Count);
                for (int i = 0; i < peers.Count; i++) BinaryPrimitives.WriteInt32LittleEndian(relay.AsSpan(4 + 4 * i), (int)peers[i]);
                msg.Data.data.CopyTo(relay, 4 + 4 * peers.Count);
                ok &= l.Send(Link.Relay, relay, relay.Length);
            }
            if (!ok) RaiseError(ErrorType.SendFailure, HostID.HostID_Server, "send to server failed");
            return ok;
        }

        public ConnectionState GetServerConnectionState(ServerConnectionState output)
        {
            // realUdpEnabled is always false here because this stub has no UDP at all, while
            // ProudNet sets it once UDP traffic to the server is working.
            if (output != null) output.realUdpEnabled = false;
            return state;
        }

        public long GetServerTimeMs() { return state == ConnectionState.Connected ? PreciseCurrentTime.GetTimeMs() + serverTimeOffsetMs : 0; }

        /// <summary>Round trip of the connection handshake for the server; -1 for anyone else (peers are only reached through the server).</summary>
        public int GetRecentReliablePingMs(HostID remote) { return remote == HostID.HostID_Server && state == ConnectionState.Connected ? (int)pingMs : -1; }
        public int GetRecentUnreliablePingMs(HostID remote) { return GetRecentReliablePingMs(remote); }

        /// <summary>
        /// Only the TCP byte totals are filled here; the UDP counts, remotePeerCount,
        /// serverUdpEnabled and directP2PEnabledPeerCount always stay zero or false, while ProudNet
        /// reports them for a live connection.
        /// </summary>
        public NetClientStats GetStats()
        {
            Link l = link;
            return new NetClientStats
            {
                totalTcpSendBytes = l == null ? 0 : (ulong)l.sentBytes,
                totalTcpReceiveBytes = l == null ? 0 : (ulong)l.receivedBytes,
            };
        }

        // Peers are reached only through the server's relay: there are no groups or direct routes.
        public ErrorType ForceP2PRelay(HostID remote, bool enable) { return ErrorType.Ok; }
        /// <summary>
        /// GetDirectP2PInfo always returns false and leaves output untouched, GetPeerInfo always
        /// returns null, GetLocalJoinedP2PGroups always returns an empty array, and ForceP2PRelay
        /// above ignores its arguments and returns Ok; in ProudNet these describe the P2P peers and
        /// the P2P groups the client has joined.
        /// </summary>
        public bool GetDirectP2PInfo(HostID remote, DirectP2PInfo output) { return false; }
        public NetPeerInfo GetPeerInfo(HostID remote) { return null; }
        public HostIDArray GetLocalJoinedP2PGroups() { return new HostIDArray(); }
    }
}
