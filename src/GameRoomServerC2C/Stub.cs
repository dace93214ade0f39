/*
 * Dispatches incoming RMI messages to application handlers. ProcessReceivedMessage reads an RmiID
 * from the start of the received message and switches on it. For each of the three known IDs it
 * decodes one argument, builds an RmiContext from the packet's metadata, and calls the matching
 * public delegate field. Application code assigns those delegates; the defaults return false,
 * which makes the stub raise a not-implemented warning. When the base class flags are set,
 * notification and profiling hooks run around each handler call. An unrecognised ID rewinds the
 * read offset and returns false, leaving the message as it was found.
 */
using System;
using Nettention.Proud;

namespace GameRoomServerC2C
{
    /// <summary>
    /// Stub class
    /// </summary>
    internal class Stub : RmiStub
    {
    	/// <summary>
    	/// These names go to PostCheckReadMessage, NotifyCallFromStub, the not-implemented warning
    	/// and the profiling summaries, so each report names the call.
    	/// </summary>
    	private const string RmiName_Test1 = "Test1";
    	private const string RmiName_SyncFrameData = "SyncFrameData";
    	private const string RmiName_RpcP2P = "RpcP2P";
        /// <summary>
        /// Both profiling hooks default to empty lambdas, so they can be invoked safely even if
        /// never assigned. They run only when enableStubProfiling is true.
        /// </summary>
        public AfterRmiInvocationDelegate AfterRmiInvocation = (AfterRmiSummary summary) => { };
        public BeforeRmiInvocationDelegate BeforeRmiInvocation = (BeforeRmiSummary summary) => { };
        public Stub()
        {
        }
        /// <summary>
        /// The handler gets the sender, the context and the decoded string. Returning false, as the
        /// default does, makes ProcessReceivedMessage call ShowNotImplementedRmiWarning. Assign a
        /// lambda that returns true to handle the call.
        /// </summary>
        public delegate bool Test1Delegate(HostID remote, RmiContext rmiContext, string msg);
        public Test1Delegate Test1 = (HostID remote,RmiContext rmiContext, string msg) =>
        {
            return false;
        };
        /// <summary>
        /// Receives the decoded byte payload. As with Test1, the default returns false and so
        /// triggers the not-implemented warning.
        /// </summary>
        public delegate bool SyncFrameDataDelegate(HostID remote, RmiContext rmiContext, ByteArray frame_data);
        public SyncFrameDataDelegate SyncFrameData = (HostID remote,RmiContext rmiContext, ByteArray frame_data) =>
        {
            return false;
        };
        /// <summary>
        /// Receives the raw byte payload. It is left unhandled by default, because the lambda
        /// returns false.
        /// </summary>
        public delegate bool RpcP2PDelegate(HostID remote, RmiContext rmiContext, ByteArray rpc_data);
        public RpcP2PDelegate RpcP2P = (HostID remote,RmiContext rmiContext, ByteArray rpc_data) =>
        {
            return false;
        };


        /// <summary>
        /// Returns true once a known ID has been dispatched, whatever the handler returned. Returns
        /// false only when the ID cannot be read or matches no case; in both cases the read offset
        /// is restored first.
        /// </summary>
        public override bool ProcessReceivedMessage(ReceivedMessage pa, System.Object hostTag)
        {
            HostID remote=pa.RemoteHostID;
            // A packet with no sender ID only produces a warning. Dispatch still continues, with
            // HostID_None passed to the handler as remote.
            if(remote == HostID.HostID_None)
            {
                ShowUnknownHostIDWarning(remote);
            }
            Message __msg = pa.ReadOnlyMessage;
            // Saved before anything is read, so each failure path can put the offset back and
            // leave the message unconsumed.
            int __readOffset=__msg.ReadOffset;
            RmiID rmiID = RmiID.RmiID_None;
            if(!__msg.Read(out rmiID))
            {
                __msg.ReadOffset = __readOffset;
                return false;
            }
            switch(rmiID)
            {
                case Common.Test1:
                {
                    // Copies the sender, relay flag, host tag, encryption and compression modes
                    // from the packet, so the handler can see how the call arrived.
                    RmiContext __rmiContext = new RmiContext();
                    __rmiContext.sentFrom = pa.RemoteHostID;
                    __rmiContext.relayed = pa.IsRelayed;
                    __rmiContext.hostTag = hostTag;
                    __rmiContext.encryptMode = pa.EncryptMode;
                    __rmiContext.compressMode = pa.CompressMode;
                    string msg;
                    Marshaler.Read(__msg, out msg);

                    // Called after the last argument is read; the RMI name is given so the report
                    // can name the call.
                    core.PostCheckReadMessage(__msg,RmiName_Test1);

                    // The text lists each argument followed by a comma. With one argument msg =
                    // "hi", NotifyCallFromStub receives "hi,".
                    if (enableNotifyCallFromStub)
                    {
                        string __text = string.Empty;
                    	__text += msg.ToString() + ",";
                        NotifyCallFromStub(Common.Test1, RmiName_Test1, __text);
                    }
                    if(enableStubProfiling)
                    {
                        BeforeRmiSummary __summary = new BeforeRmiSummary();
                        __summary.rmiID = Common.Test1;
                        __summary.rmiName = RmiName_Test1;
                        __summary.hostID = remote;
                        __summary.hostTag = hostTag;
                        BeforeRmiInvocation(__summary);
                    }
                    // The start time is taken whether or not profiling is on; elapsedTime is
                    // computed only in the after-summary. For example, a start of 1000 ms and an
                    // end of 1004 ms give elapsedTime 4.
                    System.Int64 __stopWatch = PreciseCurrentTime.GetTimeMs();
                    bool __handlerSucceed = Test1(remote,__rmiContext , msg);

                    // A false result does not change the return value of ProcessReceivedMessage;
                    // it only reports the call as not implemented.
                    if(!__handlerSucceed)
                        core.ShowNotImplementedRmiWarning(RmiName_Test1);

                    if(enableStubProfiling)
                    {
                        AfterRmiSummary __summary = new AfterRmiSummary();
                        __summary.rmiID = Common.Test1;
                        __summary.rmiName = RmiName_Test1;
                        __summary.hostID = remote;
                        __summary.hostTag = hostTag;
                        __summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __stopWatch;
                        AfterRmiInvocation(__summary);
                    }
                    break;
                }
                // Follows the same steps as Test1, but the argument is a ByteArray read by
                // Marshaler.
                case Common.SyncFrameData:
                {
                    RmiContext __rmiContext = new RmiContext();
                    __rmiContext.sentFrom = pa.RemoteHostID;
                    __rmiContext.relayed = pa.IsRelayed;
                    __rmiContext.hostTag = hostTag;
                    __rmiContext.encryptMode = pa.EncryptMode;
                    __rmiContext.compressMode = pa.CompressMode;
                    ByteArray frame_data;
                    Marshaler.Read(__msg, out frame_data);

                    core.PostCheckReadMessage(__msg,RmiName_SyncFrameData);

                    if (enableNotifyCallFromStub)
                    {
                        string __text = string.Empty;
                    	__text += frame_data.ToString() + ",";
                        NotifyCallFromStub(Common.SyncFrameData, RmiName_SyncFrameData, __text);
                    }
                    if(enableStubProfiling)
                    {
                        BeforeRmiSummary __summary = new BeforeRmiSummary();
                        __summary.rmiID = Common.SyncFrameData;
                        __summary.rmiName = RmiName_SyncFrameData;
                        __summary.hostID = remote;
                        __summary.hostTag = hostTag;
                        BeforeRmiInvocation(__summary);
                    }
                    System.Int64 __stopWatch = PreciseCurrentTime.GetTimeMs();
                    bool __handlerSucceed = SyncFrameData(remote,__rmiContext , frame_data);

                    if(!__handlerSucceed)
                        core.ShowNotImplementedRmiWarning(RmiName_SyncFrameData);

                    if(enableStubProfiling)
                    {
                        AfterRmiSummary __summary = new AfterRmiSummary();
                        __summary.rmiID = Common.SyncFrameData;
                        __summary.rmiName = RmiName_SyncFrameData;
                        __summary.hostID = remote;
                        __summary.hostTag = hostTag;
                        __summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __stopWatch;
                        AfterRmiInvocation(__summary);
                    }
                    break;
                }
                // Follows the same steps again for the RpcP2P payload, reporting under
                // RmiName_RpcP2P.
                case Common.RpcP2P:
                {
                    RmiContext __rmiContext = new RmiContext();
                    __rmiContext.sentFrom = pa.RemoteHostID;
                    __rmiContext.relayed = pa.IsRelayed;
                    __rmiContext.hostTag = hostTag;
                    __rmiContext.encryptMode = pa.EncryptMode;
                    __rmiContext.compressMode = pa.CompressMode;
                    ByteArray rpc_data;
                    Marshaler.Read(__msg, out rpc_data);

                    core.PostCheckReadMessage(__msg,RmiName_RpcP2P);

                    if (enableNotifyCallFromStub)
                    {
                        string __text = string.Empty;
                    	__text += rpc_data.ToString() + ",";
                        NotifyCallFromStub(Common.RpcP2P, RmiName_RpcP2P, __text);
                    }
                    if(enableStubProfiling)
                    {
                        BeforeRmiSummary __summary = new BeforeRmiSummary();
                        __summary.rmiID = Common.RpcP2P;
                        __summary.rmiName = RmiName_RpcP2P;
                        __summary.hostID = remote;
                        __summary.hostTag = hostTag;
                        BeforeRmiInvocation(__summary);
                    }
                    System.Int64 __stopWatch = PreciseCurrentTime.GetTimeMs();
                    bool __handlerSucceed = RpcP2P(remote,__rmiContext , rpc_data);

                    if(!__handlerSucceed)
                        core.ShowNotImplementedRmiWarning(RmiName_RpcP2P);

                    if(enableStubProfiling)
                    {
                        AfterRmiSummary __summary = new AfterRmiSummary();
                        __summary.rmiID = Common.RpcP2P;
                        __summary.rmiName = RmiName_RpcP2P;
                        __summary.hostID = remote;
                        __summary.hostTag = hostTag;
                        __summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __stopWatch;
                        AfterRmiInvocation(__summary);
                    }
                    break;
                }
                default:
                    // Rewinds to the offset saved before the ID was read, so the message is left
                    // exactly as it was received.
                    __msg.ReadOffset = __readOffset;
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Reports the IDs this stub handles, taken from Common.RmiIDList.
        /// </summary>
        public override RmiID[] GetRmiIDList { get { return Common.RmiIDList; } }
    	private const string RmiName_First = "Test1";
    }
}
