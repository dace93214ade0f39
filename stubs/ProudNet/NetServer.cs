// Stand-in for the ProudNet engine (Nettention.Proud): the server that the server stand-ins run on 127.0.0.1.
// Each client that connects gets a HostID; FrameMove runs join/leave events and received RMIs on the caller's thread.
using System;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Nettention.Proud
{
    public class NetServer : NetCore
    {
        public delegate void ClientJoinDelegate(HostID clientHostID);
        public delegate void ClientLeaveDelegate(HostID clientHostID);

        public ClientJoinDelegate ClientJoinHandler;
        public ClientLeaveDelegate ClientLeaveHandler;

        readonly ConcurrentDictionary<HostID, Link> clients = new ConcurrentDictionary<HostID, Link>();
        TcpListener listener;
        int lastHostID = (int)HostID.HostID_Server;

        /// <summary>The port listened on (the one picked by the system when Start was given 0).</summary>
        public int Port { get; private set; }

        public void Start(int port)
        {
            // Only the loopback address is listened on, so only clients on this machine can join,
            // whereas the real server's Start takes a StartServerParameter naming its own
            // addresses and ports.
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true, Name = "NetServer" }.Start();
        }

        public void Stop()
        {
            if (listener != null) listener.Stop();
            foreach (Link l in clients.Values) l.Close();
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    var l = new Link(listener.AcceptTcpClient());
                    new Thread(() => Serve(l)) { IsBackground = true, Name = "NetServer client" }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        void Serve(Link l)
        {
            byte kind;
            byte[] hello = l.Receive(out kind);
            if (hello == null || kind != Link.Hello) { l.Close(); return; }
            var id = (HostID)Interlocked.Increment(ref lastHostID);
            var welcome = new byte[12];
            BinaryPrimitives.WriteInt32LittleEndian(welcome, (int)id);
            BinaryPrimitives.WriteInt64LittleEndian(welcome.AsSpan(4), PreciseCurrentTime.GetTimeMs());
            if (l.Send(Link.Welcome, welcome, welcome.Length))
            {
                clients[id] = l;
                Post(id, () => { if (ClientJoinHandler != null) ClientJoinHandler(id); });
                byte[] body;
                while ((body = l.Receive(out kind)) != null)
                {
                    byte[] b = body;
                    if (kind == Link.Relay) Relay(id, b);
                    else Post(id, () => Dispatch(id, b));
                }
            }
            Link gone;
            l.Close();
            if (clients.TryRemove(id, out gone))
                Post(id, () => { if (ClientLeaveHandler != null) ClientLeaveHandler(id); });
        }

        /// <summary>Forwards a client's peer-to-peer message to each connected target, marked with the sender.</summary>
        void Relay(HostID from, byte[] body)
        {
            int n = body.Length >= 4 ? BinaryPrimitives.ReadInt32LittleEndian(body) : -1;
            if (n < 0 || body.Length < 4 + 4 * n) return;
            var frame = new byte[body.Length - 4 * n];
            BinaryPrimitives.WriteInt32LittleEndian(frame, (int)from);
            body.AsSpan(4 + 4 * n).CopyTo(frame.AsSpan(4));
            for (int i = 0; i < n; i++)
            {
                Link to;
                if (clients.TryGetValue((HostID)BinaryPrimitives.ReadInt32LittleEndian(body.AsSpan(4 + 4 * i)), out to))
                    to.Send(Link.Relayed, frame, frame.Length);
            }
        }

        public override bool Send(HostID[] remotes, Message msg)
        {
            bool all = true;
            foreach (HostID id in remotes)
            {
                Link l;
                if (!clients.TryGetValue(id, out l)) { all = false; continue; }
                if (!l.Send(msg)) { all = false; RaiseError(ErrorType.SendFailure, id, "send to client failed"); }
            }
            return all;
        }
    }
}
