// Stand-in for the ProudNet engine (Nettention.Proud): host and RMI ids, RMI context, proxy and stub bases.
using System;
using System.Diagnostics;

namespace Nettention.Proud
{
    public enum HostID
    {
        HostID_None = 0,
        HostID_Server = 1,
    }

    /// <summary>RMI numbers. The game's protocols cast their own numbers; the named ones are those the game spells out.</summary>
    public enum RmiID
    {
        RmiID_None = 0,
        C2S_RequestJoinToAutoMatch = 3031,
        _ChatServerS2C_LoginResult = 4001,
        _ChatServerS2C_JoinChannelResult = 4002,
        _ChatServerS2C_Chat = 4003,
        _ChatServerS2C_JoinGuildChannelResult = 4004,
        _ChatServerS2C_ChangeNickNameResult = 4005,
        _ChatServerS2C_KickGuildUserResult = 4006,
        _ChatServerS2C_GuildChatHistory = 4007,
        S2C_SuccessAutoMatch = 4051,
    }

    public enum MessagePriority { High, Medium, Low }
    public enum MessageReliability { Unreliable, Reliable }
    public enum EncryptMode { None, Secure, Fast }
    public enum CompressMode { None, Zip }

    public class RmiContext
    {
        public static readonly RmiContext ReliableSend = new RmiContext { reliability = MessageReliability.Reliable };
        public static readonly RmiContext SecureReliableSend = new RmiContext { reliability = MessageReliability.Reliable, encryptMode = EncryptMode.Secure };

        public bool relayed;
        public HostID sentFrom = HostID.HostID_None;
        public int maxDirectP2PMulticastCount = int.MaxValue;
        public long uniqueID;
        public MessagePriority priority = MessagePriority.Medium;
        public MessageReliability reliability = MessageReliability.Reliable;
        public bool enableLoopback = true;
        public bool enableP2PJitTrigger = true;
        public bool allowRelaySend = true;
        public double forceRelayThresholdRatio;
        public EncryptMode encryptMode;
        public CompressMode compressMode;
        public object hostTag;
    }

    public class ReceivedMessage
    {
        public HostID RemoteHostID;
        public Message ReadOnlyMessage;
        public bool IsRelayed;
        public EncryptMode EncryptMode;
        public CompressMode CompressMode;
    }

    public class BeforeRmiSummary
    {
        public RmiID rmiID;
        public string rmiName;
        public HostID hostID;
        public object hostTag;
    }

    public class AfterRmiSummary : BeforeRmiSummary
    {
        public long elapsedTime;
    }

    public static class PreciseCurrentTime
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        public static long GetTimeMs() { return clock.ElapsedMilliseconds; }
    }

    /// <summary>Base of the generated senders: RmiSend hands the written message to the attached client or server.</summary>
    public abstract class RmiProxy
    {
        public NetCore core;

        public abstract RmiID[] GetRmiIDList();

        protected bool RmiSend(HostID[] remotes, RmiContext rmiContext, Message msg, string rmiName, RmiID rmiID)
        {
            return core != null && core.Send(remotes, msg);
        }
    }

    /// <summary>Base of the generated receivers: the attached core passes each message whose RmiID is listed to ProcessReceivedMessage.</summary>
    public abstract class RmiStub
    {
        public delegate void AfterRmiInvocationDelegate(AfterRmiSummary summary);
        public delegate void BeforeRmiInvocationDelegate(BeforeRmiSummary summary);

        public NetCore core;
        public bool enableStubProfiling;
        public bool enableNotifyCallFromStub;

        public abstract RmiID[] GetRmiIDList { get; }
        public abstract bool ProcessReceivedMessage(ReceivedMessage pa, object hostTag);

        /// <summary>Called with the RMI's arguments as text when enableNotifyCallFromStub is set; override to trace.</summary>
        public virtual void NotifyCallFromStub(RmiID rmiID, string rmiName, string parameters) { }

        public void ShowUnknownHostIDWarning(HostID remote)
        {
            if (core != null) core.Warn("message from unknown host " + remote);
        }
    }
}
