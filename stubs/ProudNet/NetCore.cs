// Stand-in for the ProudNet engine (Nettention.Proud): what client and server share — attached proxies and stubs,
// the event queue that FrameMove empties on the caller's thread, and the TCP framing.
using System;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;

namespace Nettention.Proud
{
    public enum ErrorType
    {
        Ok = 0,
        ErrorType_Ok = Ok,
        Unexpected,
        AlreadyConnected,
        TCPConnectFailure,
        DisconnectFromRemote,
        SendFailure,
        RmiWarning,
        LEAVESERVER_LOGOUT_NO_AREYOU = 11,
        ERRORTYPE_LOAD_BALANCING_FAILURE,
        ErrorType_LoginRejected_AlreadyLoggedIn,
    }

    public class ErrorInfo
    {
        public ErrorType errorType = ErrorType.Ok;
        public ErrorType detailType = ErrorType.Ok;
        public HostID remote = HostID.HostID_None;
        public string comment = string.Empty;

        public string GetString()
        {
            return errorType == ErrorType.Ok ? string.Empty : errorType + " (remote " + remote + "): " + comment;
        }
    }

    public abstract class NetCore
    {
        public delegate void ErrorInfoDelegate(ErrorInfo errorInfo);
        public delegate void ExceptionDelegate(HostID remote, Exception e);
        public delegate void NoRmiProcessedDelegate(RmiID rmiID);

        public ErrorInfoDelegate ErrorHandler;
        public ErrorInfoDelegate WarningHandler;
        public ExceptionDelegate ExceptionHandler;
        public NoRmiProcessedDelegate NoRmiProcessedHandler;

        readonly List<RmiStub> stubs = new List<RmiStub>();
        readonly ConcurrentQueue<KeyValuePair<HostID, Action>> events = new ConcurrentQueue<KeyValuePair<HostID, Action>>();

        public void AttachProxy(RmiProxy proxy) { proxy.core = this; }
        public void AttachStub(RmiStub stub) { stub.core = this; stubs.Add(stub); }

        public bool IsSimplePacketMode() { return false; }

        public void PostCheckReadMessage(Message msg, string rmiName)
        {
            if (msg.ReadOffset != msg.Length)
                Warn(rmiName + ": read " + msg.ReadOffset + " of " + msg.Length + " bytes");
        }

        public void ShowNotImplementedRmiWarning(string rmiName) { Warn(rmiName + ": no handler"); }

        internal void Warn(string text)
        {
            if (WarningHandler != null)
                WarningHandler(new ErrorInfo { errorType = ErrorType.RmiWarning, comment = text });
        }

        /// <summary>Sends the message to each listed host; false if any could not be reached.</summary>
        public abstract bool Send(HostID[] remotes, Message msg);

        /// <summary>Runs everything the network threads queued: joins, leaves, errors and received RMIs.</summary>
        public void FrameMove(object outResult = null)
        {
            KeyValuePair<HostID, Action> e;
            while (events.TryDequeue(out e))
            {
                try { e.Value(); }
                catch (Exception ex)
                {
                    if (ExceptionHandler == null) throw;
                    ExceptionHandler(e.Key, ex);
                }
            }
        }

        protected void Post(HostID remote, Action action) { events.Enqueue(new KeyValuePair<HostID, Action>(remote, action)); }

        protected void RaiseError(ErrorType type, HostID remote, string comment)
        {
            if (ErrorHandler != null)
                ErrorHandler(new ErrorInfo { errorType = type, remote = remote, comment = comment });
        }

        /// <summary>Hands a received message to the stub whose RmiID list holds its id.</summary>
        protected void Dispatch(HostID remote, byte[] body, bool relayed = false)
        {
            var msg = new Message(new ByteArray(body));
            RmiID id;
            msg.Read(out id);
            var received = new ReceivedMessage { RemoteHostID = remote, ReadOnlyMessage = msg, IsRelayed = relayed };
            foreach (RmiStub stub in stubs)
            {
                msg.ReadOffset = 0;
                if (Array.IndexOf(stub.GetRmiIDList, id) >= 0 && stub.ProcessReceivedMessage(received, null))
                    return;
            }
            if (NoRmiProcessedHandler != null) NoRmiProcessedHandler(id);
        }
    }

    /// <summary>
    /// One TCP connection. A frame is a little-endian int32 length, a kind byte and the body.
    /// Peer-to-peer messages go through the server: a Relay body is an int32 count, that many int32
    /// target host ids and the message; the server hands each target a Relayed body, the int32
    /// sender id and the message.
    /// </summary>
    internal sealed class Link
    {
        public const byte Rmi = 0, Hello = 1, Welcome = 2, Relay = 3, Relayed = 4;

        readonly TcpClient tcp;
        readonly NetworkStream stream;
        readonly object sendLock = new object();
        public long sentBytes, receivedBytes;

        public Link(TcpClient tcp)
        {
            this.tcp = tcp;
            tcp.NoDelay = true;
            stream = tcp.GetStream();
        }

        public bool Send(byte kind, byte[] body, int count)
        {
            var frame = new byte[5 + count];
            BinaryPrimitives.WriteInt32LittleEndian(frame, 1 + count);
            frame[4] = kind;
            Buffer.BlockCopy(body, 0, frame, 5, count);
            try
            {
                lock (sendLock) stream.Write(frame, 0, frame.Length);
                sentBytes += frame.Length;
                return true;
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException)
            {
                return false;
            }
        }

        public bool Send(Message msg) { return Send(Rmi, msg.Data.data, msg.Length); }

        /// <summary>Blocks for the next frame; null once the connection is closed.</summary>
        public byte[] Receive(out byte kind)
        {
            kind = 0;
            try
            {
                var head = new byte[5];
                stream.ReadExactly(head, 0, 5);
                int n = BinaryPrimitives.ReadInt32LittleEndian(head) - 1;
                if (n < 0) return null;
                var body = new byte[n];
                stream.ReadExactly(body, 0, n);
                receivedBytes += 5 + n;
                kind = head[4];
                return body;
            }
            catch (Exception e) when (e is IOException || e is EndOfStreamException || e is ObjectDisposedException || e is SocketException)
            {
                return null;
            }
        }

        public void Close() { tcp.Close(); }
    }
}
