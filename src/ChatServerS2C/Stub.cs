using System;
using System.Collections.Generic;

using Nettention.Proud;

namespace ChatServerS2C
{
/// <summary>아래 delegate(또는 대응되는 event)의 인자 중 Remote 는 클라이언트(Proxy) 객체를 식별하는 데 쓰이므로 <b>반드시</b> 유지시켜야 한다.</summary>
internal class Stub : RmiStub
{

#region delegate definitions

// C# does not support 'aliases', so redundant duplicately almost-same delegate would be declared to form a group with multiple alternatives.
/// <summary>
/// Alternatives of LoginResult(). * delegate type을 정의하지 말고 .NET 2.0의 anonymous method를 사용해도 됨. 이 delegate는 C++ 버전 세트와의 호환을 위해 있음.
/// </summary>
public delegate bool LoginResultDelegate(HostID remote,RmiContext rmiContext , int /* @ 1:S*/			Result, int /* @ 1:S*/			recommend_channel_index, string /* @ 1:S*/			message);
/// <summary>
/// Alternatives of JoinChannelResult(). * delegate type을 정의하지 말고 .NET 2.0의 anonymous method를 사용해도 됨. 이 delegate는 C++ 버전 세트와의 호환을 위해 있음.
/// </summary>
public delegate bool JoinChannelResultDelegate(HostID remote,RmiContext rmiContext , int /* @ 2:S*/			Result, int /* @ 2:S*/			channel_idx);
/// <summary>
/// Alternatives of Chat(). * delegate type을 정의하지 말고 .NET 2.0의 anonymous method를 사용해도 됨. 이 delegate는 C++ 버전 세트와의 호환을 위해 있음.
/// </summary>
public delegate bool ChatDelegate(HostID remote,RmiContext rmiContext , string /* @ 3:S*/			chat_msg, int /* @ 3:S*/			server_time);
/// <summary>
/// Alternatives of JoinGuildChannelResult(). * delegate type을 정의하지 말고 .NET 2.0의 anonymous method를 사용해도 됨. 이 delegate는 C++ 버전 세트와의 호환을 위해 있음.
/// </summary>
public delegate bool JoinGuildChannelResultDelegate(HostID remote,RmiContext rmiContext , int /* @ 4:S*/			Result);
/// <summary>
/// Alternatives of ChangeNickNameResult(). * delegate type을 정의하지 말고 .NET 2.0의 anonymous method를 사용해도 됨. 이 delegate는 C++ 버전 세트와의 호환을 위해 있음.
/// </summary>
public delegate bool ChangeNickNameResultDelegate(HostID remote,RmiContext rmiContext , int /* @ 5:S*/			Result, string /* @ 5:S*/			newNick);
/// <summary>
/// Alternatives of KickGuildUserResult(). * delegate type을 정의하지 말고 .NET 2.0의 anonymous method를 사용해도 됨. 이 delegate는 C++ 버전 세트와의 호환을 위해 있음.
/// </summary>
public delegate bool KickGuildUserResultDelegate(HostID remote,RmiContext rmiContext , int /* @ 6:S*/			Result, string /* @ 6:S*/			msg_type, string /* @ 6:S*/			msg);
/// <summary>
/// Alternatives of GuildChatHistory(). * delegate type을 정의하지 말고 .NET 2.0의 anonymous method를 사용해도 됨. 이 delegate는 C++ 버전 세트와의 호환을 위해 있음.
/// </summary>
public delegate bool GuildChatHistoryDelegate(HostID remote,RmiContext rmiContext , List<string> /* @ 7:S*/			chat_history, int /* @ 7:S*/			server_time);

#endregion

#region delegate and event member

/// <summary>
/// Empty defaults let the profiling hooks be called unconditionally when enableStubProfiling is on,
/// without a null check.
/// </summary>
public AfterRmiInvocationDelegate AfterRmiInvocation = (AfterRmiSummary summary) => {};
public BeforeRmiInvocationDelegate BeforeRmiInvocation = (BeforeRmiSummary summary) => {};

/// <summary>
/// LoginResult에 대응되는 Delegate. 서버가 원격(C++) 클라이언트로부터 LoginResult를 받는다면 이 delegate에 대입해줘야 한다.
/// </summary>
public LoginResultDelegate LoginResult = (HostID remote,RmiContext rmiContext , int /* @ 1:S*/			Result, int /* @ 1:S*/			recommend_channel_index, string /* @ 1:S*/			message) => {return false; };

/// <summary>
/// JoinChannelResult에 대응되는 Delegate. 서버가 원격(C++) 클라이언트로부터 JoinChannelResult를 받는다면 이 delegate에 대입해줘야 한다.
/// </summary>
public JoinChannelResultDelegate JoinChannelResult = (HostID remote,RmiContext rmiContext , int /* @ 2:S*/			Result, int /* @ 2:S*/			channel_idx) => {return false; };

/// <summary>
/// Chat에 대응되는 Delegate. 서버가 원격(C++) 클라이언트로부터 Chat를 받는다면 이 delegate에 대입해줘야 한다.
/// </summary>
public ChatDelegate Chat = (HostID remote,RmiContext rmiContext , string /* @ 3:S*/			chat_msg, int /* @ 3:S*/			server_time) => {return false; };

/// <summary>
/// JoinGuildChannelResult에 대응되는 Delegate. 서버가 원격(C++) 클라이언트로부터 JoinGuildChannelResult를 받는다면 이 delegate에 대입해줘야 한다.
/// </summary>
public JoinGuildChannelResultDelegate JoinGuildChannelResult = (HostID remote,RmiContext rmiContext , int /* @ 4:S*/			Result) => {return false; };

/// <summary>
/// ChangeNickNameResult에 대응되는 Delegate. 서버가 원격(C++) 클라이언트로부터 ChangeNickNameResult를 받는다면 이 delegate에 대입해줘야 한다.
/// </summary>
public ChangeNickNameResultDelegate ChangeNickNameResult = (HostID remote,RmiContext rmiContext , int /* @ 5:S*/			Result, string /* @ 5:S*/			newNick) => {return false; };

/// <summary>
/// KickGuildUserResult에 대응되는 Delegate. 서버가 원격(C++) 클라이언트로부터 KickGuildUserResult를 받는다면 이 delegate에 대입해줘야 한다.
/// </summary>
public KickGuildUserResultDelegate KickGuildUserResult = (HostID remote,RmiContext rmiContext , int /* @ 6:S*/			Result, string /* @ 6:S*/			msg_type, string /* @ 6:S*/			msg) => {return false; };

/// <summary>
/// GuildChatHistory에 대응되는 Delegate. 서버가 원격(C++) 클라이언트로부터 GuildChatHistory를 받는다면 이 delegate에 대입해줘야 한다.
/// </summary>
public GuildChatHistoryDelegate GuildChatHistory = (HostID remote,RmiContext rmiContext , List<string> /* @ 7:S*/			chat_history, int /* @ 7:S*/			server_time) => {return false; };
#endregion

#region RMI name string declaration
const string RmiName_LoginResult = "LoginResult";
const string RmiName_JoinChannelResult = "JoinChannelResult";
const string RmiName_Chat = "Chat";
const string RmiName_JoinGuildChannelResult = "JoinGuildChannelResult";
const string RmiName_ChangeNickNameResult = "ChangeNickNameResult";
const string RmiName_KickGuildUserResult = "KickGuildUserResult";
const string RmiName_GuildChatHistory = "GuildChatHistory";
/// <summary>
/// RmiName_First names the first message of this group and must stay equal to the first RmiName
/// entry.
/// </summary>
const string RmiName_First = "LoginResult";

#endregion

#region process received RMI
/// <summary>
/// Returns false, with the read offset restored, when the message is not one of this stub's IDs, so
/// another stub can try the same message. Returns true once a handler has been invoked, even if
/// that handler returned false.
/// </summary>
public override bool ProcessReceivedMessage(ReceivedMessage pa,object hostTag)
{
	HostID remote = pa.RemoteHostID;
	// An unknown sender only raises a warning; dispatch still goes ahead with HostID_None as the
	// remote.
	if(remote == HostID.HostID_None)
		ShowUnknownHostIDWarning(remote);

	Message readMsg = pa.ReadOnlyMessage;
	// The offset is saved before the RmiID is read so that a failed or unmatched read can rewind.
	// Otherwise the next stub would start reading past the ID.
	int original_read_offset = readMsg.ReadOffset;
	RmiID rmiID;
	if(!readMsg.Read(out rmiID))
	{
		readMsg.ReadOffset = original_read_offset;
		return false;
	}

	switch(rmiID)
	{
	case RmiID._ChatServerS2C_LoginResult:
		{  
			RmiContext rmiContext = new RmiContext();
			rmiContext.sentFrom = pa.RemoteHostID;
			rmiContext.relayed = pa.IsRelayed;
			rmiContext.hostTag = hostTag;
			rmiContext.encryptMode = pa.EncryptMode;
			rmiContext.compressMode = pa.CompressMode;

			// Parameters are read in the exact order the server wrote them. A mismatch in order or
			// type is caught only by PostCheckReadMessage below, not by these individual reads.
			int /* @ 1:S*/Result_; Marshaler.Read(readMsg,out Result_);
			int /* @ 1:S*/recommend_channel_index_; Marshaler.Read(readMsg,out recommend_channel_index_);
			string /* @ 1:S*/message_; Marshaler.Read(readMsg,out message_);
			// This runs after all parameters are read, to check that the message was consumed as
			// expected for this RMI name.
			core.PostCheckReadMessage(readMsg,RmiName_LoginResult);
			if(enableNotifyCallFromStub)
			{
				// The trace string ends with a trailing comma, for example Result 1, index 3 and
				// message "ok" give "1,3,ok,". A null message_ would throw on ToString here, but
				// only when notification is enabled.
				String parameterString = String.Empty;
				parameterString+=Result_.ToString()+",";
				parameterString+=recommend_channel_index_.ToString()+",";
				parameterString+=message_.ToString()+",";
				NotifyCallFromStub(RmiID._ChatServerS2C_LoginResult,RmiName_LoginResult,parameterString);
			}
			if(enableStubProfiling)
			{	
				BeforeRmiSummary summary = new BeforeRmiSummary();
				summary.rmiID = RmiID._ChatServerS2C_LoginResult;
				summary.rmiName = RmiName_LoginResult;
				summary.hostID = remote;
				summary.hostTag = hostTag;
				BeforeRmiInvocation(summary);
			}
			// The timer starts after the Before hook, so elapsedTime measures only the handler
			// call and not the hook itself.
			long __fpstartTime = PreciseCurrentTime.GetTimeMs();

			bool ret = LoginResult(remote,rmiContext,Result_,recommend_channel_index_,message_);
			// A false return is treated as "no handler assigned", not as a failed login. Handlers
			// should report the login outcome through Result instead.
			if(!ret)
				core.ShowNotImplementedRmiWarning(RmiName_LoginResult);

			if(enableStubProfiling)
			{
				AfterRmiSummary summary = new AfterRmiSummary();	
				summary.rmiID = RmiID._ChatServerS2C_LoginResult;
				summary.rmiName = RmiName_LoginResult;
				summary.hostID = remote;
				summary.hostTag = hostTag;
				summary.elapsedTime = PreciseCurrentTime.GetTimeMs()-__fpstartTime;
				AfterRmiInvocation(summary);
			}
		}
		break;

	case RmiID._ChatServerS2C_JoinChannelResult:
		{  
			RmiContext rmiContext = new RmiContext();
			rmiContext.sentFrom = pa.RemoteHostID;
			rmiContext.relayed = pa.IsRelayed;
			rmiContext.hostTag = hostTag;
			rmiContext.encryptMode = pa.EncryptMode;
			rmiContext.compressMode = pa.CompressMode;

			// Result is read before channel_idx, matching the order in JoinChannelResultDelegate.
			int /* @ 2:S*/Result_; Marshaler.Read(readMsg,out Result_);
			int /* @ 2:S*/channel_idx_; Marshaler.Read(readMsg,out channel_idx_);
			core.PostCheckReadMessage(readMsg,RmiName_JoinChannelResult);
			if(enableNotifyCallFromStub)
			{
				String parameterString = String.Empty;
				parameterString+=Result_.ToString()+",";
				parameterString+=channel_idx_.ToString()+",";
				NotifyCallFromStub(RmiID._ChatServerS2C_JoinChannelResult,RmiName_JoinChannelResult,parameterString);
			}
			if(enableStubProfiling)
			{	
				BeforeRmiSummary summary = new BeforeRmiSummary();
				summary.rmiID = RmiID._ChatServerS2C_JoinChannelResult;
				summary.rmiName = RmiName_JoinChannelResult;
				summary.hostID = remote;
				summary.hostTag = hostTag;
				BeforeRmiInvocation(summary);
			}
			long __fpstartTime = PreciseCurrentTime.GetTimeMs();

			bool ret = JoinChannelResult(remote,rmiContext,Result_,channel_idx_);
			if(!ret)
				core.ShowNotImplementedRmiWarning(RmiName_JoinChannelResult);

			if(enableStubProfiling)
			{
				AfterRmiSummary summary = new AfterRmiSummary();	
				summary.rmiID = RmiID._ChatServerS2C_JoinChannelResult;
				summary.rmiName = RmiName_JoinChannelResult;
				summary.hostID = remote;
				summary.hostTag = hostTag;
				summary.elapsedTime = PreciseCurrentTime.GetTimeMs()-__fpstartTime;
				AfterRmiInvocation(summary);
			}
		}
		break;

	case RmiID._ChatServerS2C_Chat:
		{  
			RmiContext rmiContext = new RmiContext();
			rmiContext.sentFrom = pa.RemoteHostID;
			rmiContext.relayed = pa.IsRelayed;
			rmiContext.hostTag = hostTag;
			rmiContext.encryptMode = pa.EncryptMode;
			rmiContext.compressMode = pa.CompressMode;

			// The message text comes before the server time. server_time is an Int32, so a value
			// in seconds passes 2^31 in 2038 and a value in milliseconds overflows far sooner.
			string /* @ 3:S*/chat_msg_; Marshaler.Read(readMsg,out chat_msg_);
			int /* @ 3:S*/server_time_; Marshaler.Read(readMsg,out server_time_);
			core.PostCheckReadMessage(readMsg,RmiName_Chat);
			if(enableNotifyCallFromStub)
			{
				String parameterString = String.Empty;
				parameterString+=chat_msg_.ToString()+",";
				parameterString+=server_time_.ToString()+",";
				NotifyCallFromStub(RmiID._ChatServerS2C_Chat,RmiName_Chat,parameterString);
			}
			if(enableStubProfiling)
			{	
				BeforeRmiSummary summary = new BeforeRmiSummary();
				summary.rmiID = RmiID._ChatServerS2C_Chat;
				summary.rmiName = RmiName_Chat;
				summary.hostID = remote;
				summary.hostTag = hostTag;
				BeforeRmiInvocation(summary);
			}
			long __fpstartTime = PreciseCurrentTime.GetTimeMs();

			bool ret = Chat(remote,rmiContext,chat_msg_,server_time_);
			if(!ret)
				core.ShowNotImplementedRmiWarning(RmiName_Chat);

			if(enableStubProfiling)
			{
				AfterRmiSummary summary = new AfterRmiSummary();	
				summary.rmiID = RmiID._ChatServerS2C_Chat;
				summary.rmiName = RmiName_Chat;
				summary.hostID = remote;
				summary.hostTag = hostTag;
				summary.elapsedTime = PreciseCurrentTime.GetTimeMs()-__fpstartTime;
				AfterRmiInvocation(summary);
			}
		}
		break;

	case RmiID._ChatServerS2C_JoinGuildChannelResult:
		{  
			RmiContext rmiContext = new RmiContext();
			rmiContext.sentFrom = pa.RemoteHostID;
			rmiContext.relayed = pa.IsRelayed;
			rmiContext.hostTag = hostTag;
			rmiContext.encryptMode = pa.EncryptMode;
			rmiContext.compressMode = pa.CompressMode;

			// Result is the only parameter, so any extra bytes in this message would be caught by
			// the post-check.
			int /* @ 4:S*/Result_; Marshaler.Read(readMsg,out Result_);
			core.PostCheckReadMessage(readMsg,RmiName_JoinGuildChannelResult);
			if(enableNotifyCallFromStub)
			{
				String parameterString = String.Empty;
				parameterString+=Result_.ToString()+",";
				NotifyCallFromStub(RmiID._ChatServerS2C_JoinGuildChannelResult,RmiName_JoinGuildChannelResult,parameterString);
			}
			if(enableStubProfiling)
			{	
				BeforeRmiSummary summary = new BeforeRmiSummary();
				summary.rmiID = RmiID._ChatServerS2C_JoinGuildChannelResult;
				summary.rmiName = RmiName_JoinGuildChannelResult;
				summary.hostID = remote;
				summary.hostTag = hostTag;
				BeforeRmiInvocation(summary);
			}
			long __fpstartTime = PreciseCurrentTime.GetTimeMs();

			bool ret = JoinGuildChannelResult(remote,rmiContext,Result_);
			if(!ret)
				core.ShowNotImplementedRmiWarning(RmiName_JoinGuildChannelResult);

			if(enableStubProfiling)
			{
				AfterRmiSummary summary = new AfterRmiSummary();	
				summary.rmiID = RmiID._ChatServerS2C_JoinGuildChannelResult;
				summary.rmiName = RmiName_JoinGuildChannelResult;
				summary.hostID = remote;
				summary.hostTag = hostTag;
				summary.elapsedTime = PreciseCurrentTime.GetTimeMs()-__fpstartTime;
				AfterRmiInvocation(summary);
			}
		}
		break;

	case RmiID._ChatServerS2C_ChangeNickNameResult:
		{  
			RmiContext rmiContext = new RmiContext();
			rmiContext.sentFrom = pa.RemoteHostID;
			rmiContext.relayed = pa.IsRelayed;
			rmiContext.hostTag = hostTag;
			rmiContext.encryptMode = pa.EncryptMode;
			rmiContext.compressMode = pa.CompressMode;

			// Result is read before newNick; the nickname string is read even when Result reports
			// a failure.
			int /* @ 5:S*/Result_; Marshaler.Read(readMsg,out Result_);
			string /* @ 5:S*/newNick_; Marshaler.Read(readMsg,out newNick_);
			core.PostCheckReadMessage(readMsg,RmiName_ChangeNickNameResult);
			if(enableNotifyCallFromStub)
			{
				String parameterString = String.Empty;
				parameterString+=Result_.ToString()+",";
				parameterString+=newNick_.ToString()+",";
				NotifyCallFromStub(RmiID._ChatServerS2C_ChangeNickNameResult,RmiName_ChangeNickNameResult,parameterString);
			}
			if(enableStubProfiling)
			{	
				BeforeRmiSummary summary = new BeforeRmiSummary();
				summary.rmiID = RmiID._ChatServerS2C_ChangeNickNameResult;
				summary.rmiName = RmiName_ChangeNickNameResult;
				summary.hostID = remote;
				summary.hostTag = hostTag;
				BeforeRmiInvocation(summary);
			}
			long __fpstartTime = PreciseCurrentTime.GetTimeMs();

			bool ret = ChangeNickNameResult(remote,rmiContext,Result_,newNick_);
			if(!ret)
				core.ShowNotImplementedRmiWarning(RmiName_ChangeNickNameResult);

			if(enableStubProfiling)
			{
				AfterRmiSummary summary = new AfterRmiSummary();	
				summary.rmiID = RmiID._ChatServerS2C_ChangeNickNameResult;
				summary.rmiName = RmiName_ChangeNickNameResult;
				summary.hostID = remote;
				summary.hostTag = hostTag;
				summary.elapsedTime = PreciseCurrentTime.GetTimeMs()-__fpstartTime;
				AfterRmiInvocation(summary);
			}
		}
		break;

	case RmiID._ChatServerS2C_KickGuildUserResult:
		{  
			RmiContext rmiContext = new RmiContext();
			rmiContext.sentFrom = pa.RemoteHostID;
			rmiContext.relayed = pa.IsRelayed;
			rmiContext.hostTag = hostTag;
			rmiContext.encryptMode = pa.EncryptMode;
			rmiContext.compressMode = pa.CompressMode;

			// Three fields are read in the order Result, msg_type, msg, and the handler receives
			// them in that same order.
			int /* @ 6:S*/Result_; Marshaler.Read(readMsg,out Result_);
			string /* @ 6:S*/msg_type_; Marshaler.Read(readMsg,out msg_type_);
			string /* @ 6:S*/msg_; Marshaler.Read(readMsg,out msg_);
			core.PostCheckReadMessage(readMsg,RmiName_KickGuildUserResult);
			if(enableNotifyCallFromStub)
			{
				String parameterString = String.Empty;
				parameterString+=Result_.ToString()+",";
				parameterString+=msg_type_.ToString()+",";
				parameterString+=msg_.ToString()+",";
				NotifyCallFromStub(RmiID._ChatServerS2C_KickGuildUserResult,RmiName_KickGuildUserResult,parameterString);
			}
			if(enableStubProfiling)
			{	
				BeforeRmiSummary summary = new BeforeRmiSummary();
				summary.rmiID = RmiID._ChatServerS2C_KickGuildUserResult;
				summary.rmiName = RmiName_KickGuildUserResult;
				summary.hostID = remote;
				summary.hostTag = hostTag;
				BeforeRmiInvocation(summary);
			}
			long __fpstartTime = PreciseCurrentTime.GetTimeMs();

			bool ret = KickGuildUserResult(remote,rmiContext,Result_,msg_type_,msg_);
			if(!ret)
				core.ShowNotImplementedRmiWarning(RmiName_KickGuildUserResult);

			if(enableStubProfiling)
			{
				AfterRmiSummary summary = new AfterRmiSummary();	
				summary.rmiID = RmiID._ChatServerS2C_KickGuildUserResult;
				summary.rmiName = RmiName_KickGuildUserResult;
				summary.hostID = remote;
				summary.hostTag = hostTag;
				summary.elapsedTime = PreciseCurrentTime.GetTimeMs()-__fpstartTime;
				AfterRmiInvocation(summary);
			}
		}
		break;

	case RmiID._ChatServerS2C_GuildChatHistory:
		{  
			RmiContext rmiContext = new RmiContext();
			rmiContext.sentFrom = pa.RemoteHostID;
			rmiContext.relayed = pa.IsRelayed;
			rmiContext.hostTag = hostTag;
			rmiContext.encryptMode = pa.EncryptMode;
			rmiContext.compressMode = pa.CompressMode;

			// The history list is read with ppmar's UInt16-counted string list. Its false return
			// is ignored, so a truncated list reaches the handler partly filled, and the
			// post-check then reports the bad read.
			List<string> /* @ 7:S*/chat_history_; ppmar.Read(readMsg,out chat_history_);
			int /* @ 7:S*/server_time_; Marshaler.Read(readMsg,out server_time_);
			core.PostCheckReadMessage(readMsg,RmiName_GuildChatHistory);
			if(enableNotifyCallFromStub)
			{
				String parameterString = String.Empty;
				// List<string>.ToString prints the type name, not the entries, so the trace does
				// not show the history contents.
				parameterString+=chat_history_.ToString()+",";
				parameterString+=server_time_.ToString()+",";
				NotifyCallFromStub(RmiID._ChatServerS2C_GuildChatHistory,RmiName_GuildChatHistory,parameterString);
			}
			if(enableStubProfiling)
			{	
				BeforeRmiSummary summary = new BeforeRmiSummary();
				summary.rmiID = RmiID._ChatServerS2C_GuildChatHistory;
				summary.rmiName = RmiName_GuildChatHistory;
				summary.hostID = remote;
				summary.hostTag = hostTag;
				BeforeRmiInvocation(summary);
			}
			long __fpstartTime = PreciseCurrentTime.GetTimeMs();

			bool ret = GuildChatHistory(remote,rmiContext,chat_history_,server_time_);
			if(!ret)
				core.ShowNotImplementedRmiWarning(RmiName_GuildChatHistory);

			if(enableStubProfiling)
			{
				AfterRmiSummary summary = new AfterRmiSummary();	
				summary.rmiID = RmiID._ChatServerS2C_GuildChatHistory;
				summary.rmiName = RmiName_GuildChatHistory;
				summary.hostID = remote;
				summary.hostTag = hostTag;
				summary.elapsedTime = PreciseCurrentTime.GetTimeMs()-__fpstartTime;
				AfterRmiInvocation(summary);
			}
		}
		break;

	default:		
		// The offset is restored before returning false so that the caller sees the message
		// untouched.
		readMsg.ReadOffset = original_read_offset;
		return false; // 이 stub이 처리한 게 아님.
	}

	return true;
}

/// <summary>
/// This is the set of RMI IDs this stub claims, taken from Common. It must cover every case in the
/// switch above for those messages to be routed here.
/// </summary>
public override RmiID[] GetRmiIDList
{
	get { return Common.RmiIDList; }
}



#endregion process received RMI
};

};
