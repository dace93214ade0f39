using Nettention.Proud;

namespace ChatServerC2S
{
/// A Stub class presenting actual RMIs containing functions and member variables.
/// RMI Stub class
internal class Stub : Nettention.Proud.RmiStub
{
		/// <summary>
		/// These names appear in warnings, notify logs and profiling summaries; each must match the
		/// case whose ID it labels.
		/// </summary>
		const string RmiName_Login = "Login";
		const string RmiName_SendChat = "SendChat";
		const string RmiName_JoinChannel = "JoinChannel";
		const string RmiName_JoinGuildChannel = "JoinGuildChannel";
		const string RmiName_SendGuildChat = "SendGuildChat";
		const string RmiName_ChangeNickName = "ChangeNickName";
		const string RmiName_GuildLogin = "GuildLogin";
		const string RmiName_KickGuildUser = "KickGuildUser";
		/// <summary>
		/// Holds the same name as the Login entry, the call with the lowest ID.
		/// </summary>
		const string RmiName_First = "Login";
	
	
	/// Implement this function to perform RMI invocation. <br>
	/// def key is Login
	/// \param remote [in] HostID object of sender. <br>
	/// \param rmiContext [in] A structure composed of sender HostID, send type, RMI delay meansurement, relayed multicast, RMI ID, encrytion/compression mode. <br>
	/// \return result value. Remote machine may examine if this call has been succeeded but does not guarantee. <br>
	 public delegate bool LoginDelegate( HostID remote, RmiContext rmiContext, string hash, int guild_id, string uID, string nick, string time_stamp);
	/// Implement this function to perform RMI invocation. <br>
	/// def key is SendChat
	/// \param remote [in] HostID object of sender. <br>
	/// \param rmiContext [in] A structure composed of sender HostID, send type, RMI delay meansurement, relayed multicast, RMI ID, encrytion/compression mode. <br>
	/// \return result value. Remote machine may examine if this call has been succeeded but does not guarantee. <br>
	 public delegate bool SendChatDelegate( HostID remote, RmiContext rmiContext, string msg_type, int hero_id, string guild_name, string chat_msg);
	/// Implement this function to perform RMI invocation. <br>
	/// def key is JoinChannel
	/// \param remote [in] HostID object of sender. <br>
	/// \param rmiContext [in] A structure composed of sender HostID, send type, RMI delay meansurement, relayed multicast, RMI ID, encrytion/compression mode. <br>
	/// \return result value. Remote machine may examine if this call has been succeeded but does not guarantee. <br>
	 public delegate bool JoinChannelDelegate( HostID remote, RmiContext rmiContext, int channel_idx);
	/// Implement this function to perform RMI invocation. <br>
	/// def key is JoinGuildChannel
	/// \param remote [in] HostID object of sender. <br>
	/// \param rmiContext [in] A structure composed of sender HostID, send type, RMI delay meansurement, relayed multicast, RMI ID, encrytion/compression mode. <br>
	/// \return result value. Remote machine may examine if this call has been succeeded but does not guarantee. <br>
	 public delegate bool JoinGuildChannelDelegate( HostID remote, RmiContext rmiContext);
	/// Implement this function to perform RMI invocation. <br>
	/// def key is SendGuildChat
	/// \param remote [in] HostID object of sender. <br>
	/// \param rmiContext [in] A structure composed of sender HostID, send type, RMI delay meansurement, relayed multicast, RMI ID, encrytion/compression mode. <br>
	/// \return result value. Remote machine may examine if this call has been succeeded but does not guarantee. <br>
	 public delegate bool SendGuildChatDelegate( HostID remote, RmiContext rmiContext, string msg_type, int hero_id, string add_info, string chat_msg);
	/// Implement this function to perform RMI invocation. <br>
	/// def key is ChangeNickName
	/// \param remote [in] HostID object of sender. <br>
	/// \param rmiContext [in] A structure composed of sender HostID, send type, RMI delay meansurement, relayed multicast, RMI ID, encrytion/compression mode. <br>
	/// \return result value. Remote machine may examine if this call has been succeeded but does not guarantee. <br>
	 public delegate bool ChangeNickNameDelegate( HostID remote, RmiContext rmiContext, string uID, string nick);
	/// Implement this function to perform RMI invocation. <br>
	/// def key is GuildLogin
	/// \param remote [in] HostID object of sender. <br>
	/// \param rmiContext [in] A structure composed of sender HostID, send type, RMI delay meansurement, relayed multicast, RMI ID, encrytion/compression mode. <br>
	/// \return result value. Remote machine may examine if this call has been succeeded but does not guarantee. <br>
	 public delegate bool GuildLoginDelegate( HostID remote, RmiContext rmiContext, string hash, string guild_id, string uID, string nick, string time_stamp);
	/// Implement this function to perform RMI invocation. <br>
	/// def key is KickGuildUser
	/// \param remote [in] HostID object of sender. <br>
	/// \param rmiContext [in] A structure composed of sender HostID, send type, RMI delay meansurement, relayed multicast, RMI ID, encrytion/compression mode. <br>
	/// \return result value. Remote machine may examine if this call has been succeeded but does not guarantee. <br>
	 public delegate bool KickGuildUserDelegate( HostID remote, RmiContext rmiContext, string guild_id, string target_UID, string msg_type, string msg);
	
	
	
	/// Set this function variable to capture return value statistics of invocation. <br>
	/// ex) stub.AfterRmiInvocation = Test1_C2S_AfterInvocation;
	 public AfterRmiInvocationDelegate AfterRmiInvocation = delegate (Nettention.Proud.AfterRmiSummary summary){};
	/// Set this function variable to be notified before RMI invocation. <br>
	/// ex) stub.BeforeRmiInvocation = Test1_C2S_BeforeInvocation;
	 public BeforeRmiInvocationDelegate BeforeRmiInvocation = delegate (Nettention.Proud.BeforeRmiSummary summary){};
	/// Set this function variable to perform RMI invocation. <br>
	/// ex) stub.Test1 = Test1_Callback;
	 public LoginDelegate Login = delegate ( HostID remote, RmiContext rmiContext, string hash, int guild_id, string uID, string nick, string time_stamp) { 
		// Every default handler returns false, so until a real handler is assigned each call only
		// raises the not-implemented warning.
		return false;};
	/// Set this function variable to perform RMI invocation. <br>
	/// ex) stub.Test1 = Test1_Callback;
	 public SendChatDelegate SendChat = delegate ( HostID remote, RmiContext rmiContext, string msg_type, int hero_id, string guild_name, string chat_msg) { 
		return false;};
	/// Set this function variable to perform RMI invocation. <br>
	/// ex) stub.Test1 = Test1_Callback;
	 public JoinChannelDelegate JoinChannel = delegate ( HostID remote, RmiContext rmiContext, int channel_idx) { 
		return false;};
	/// Set this function variable to perform RMI invocation. <br>
	/// ex) stub.Test1 = Test1_Callback;
	 public JoinGuildChannelDelegate JoinGuildChannel = delegate ( HostID remote, RmiContext rmiContext) { 
		return false;};
	/// Set this function variable to perform RMI invocation. <br>
	/// ex) stub.Test1 = Test1_Callback;
	 public SendGuildChatDelegate SendGuildChat = delegate ( HostID remote, RmiContext rmiContext, string msg_type, int hero_id, string add_info, string chat_msg) { 
		return false;};
	/// Set this function variable to perform RMI invocation. <br>
	/// ex) stub.Test1 = Test1_Callback;
	 public ChangeNickNameDelegate ChangeNickName = delegate ( HostID remote, RmiContext rmiContext, string uID, string nick) { 
		return false;};
	/// Set this function variable to perform RMI invocation. <br>
	/// ex) stub.Test1 = Test1_Callback;
	 public GuildLoginDelegate GuildLogin = delegate ( HostID remote, RmiContext rmiContext, string hash, string guild_id, string uID, string nick, string time_stamp) { 
		return false;};
	/// Set this function variable to perform RMI invocation. <br>
	/// ex) stub.Test1 = Test1_Callback;
	 public KickGuildUserDelegate KickGuildUser = delegate ( HostID remote, RmiContext rmiContext, string guild_id, string target_UID, string msg_type, string msg) { 
		return false;};
/// <summary>
/// Entry point for each received message. Returns true only when the leading RMI ID matches one of
/// the eight IDs handled here; otherwise the read offset is restored and false is returned so
/// another stub can try the same message.
/// </summary>
public override bool ProcessReceivedMessage(ReceivedMessage pa,object hostTag)
{
	HostID sentFrom=pa.RemoteHostID;
	// A sender ID of zero only triggers a warning; processing continues and the zero ID is still
	// passed to the handler.
	if(sentFrom==(HostID)0)
	{
		ShowUnknownHostIDWarning(sentFrom);
	}
	
	Message __msg = pa.ReadOnlyMessage;
	// The offset is saved before any read so that, on every path that returns false, the message
	// is left exactly as it arrived for the next stub that examines it.
	int __msgReadOffset=__msg.ReadOffset;//backup for preventing partial read
	RmiID rmiID  = 0;
	// If even the RMI ID cannot be read, nothing is dispatched and the offset is rolled back.
	if (__msg.Read(out rmiID)==false) 
	{
		__msg.ReadOffset = __msgReadOffset; // prevent partial read bug.
		return false;
	}
	// The IDs 3001 to 3008 must match, in value and in argument order, what the sending side
	// writes; renumbering or reordering on one side only makes messages decode into the wrong
	// fields or fall through to the false path.
	switch (rmiID)
	{
	// Login: the guild ID is read as an int here, while GuildLogin (3007) reads it as a string, so
	// the two calls are not interchangeable on the wire.
	case (RmiID)3001:
		{
			RmiContext rmiContext = new RmiContext();
			rmiContext.sentFrom = pa.RemoteHostID;
			rmiContext.relayed = pa.IsRelayed;
			rmiContext.hostTag= hostTag;
			rmiContext.encryptMode = pa.EncryptMode;
			rmiContext.compressMode = pa.CompressMode;
			string hash;
			// The Marshaler.Read return values are not checked; a short or malformed payload is
			// left for PostCheckReadMessage to report rather than stopping the dispatch.
			Marshaler.Read(__msg, out hash);
			int guild_id;
			Marshaler.Read(__msg, out guild_id);
			string uID;
			Marshaler.Read(__msg, out uID);
			string nick;
			Marshaler.Read(__msg, out nick);
			string time_stamp;
			Marshaler.Read(__msg, out time_stamp);
			// Called after every argument is read, so it can see whether the payload was consumed
			// exactly; the handler still runs afterward regardless of what it reports.
			base.core.PostCheckReadMessage(__msg, RmiName_Login);
			
			//if you call notify call from stub, you can implement statistics per notify-call.
			if(enableNotifyCallFromStub)
			{
				string __logText = string.Empty;
        		// ToString is called on each string argument, so a null string read from the
        		// message would throw here, but only while notify logging is enabled.
        		__logText=__logText+hash.ToString()+",";
        		__logText=__logText+guild_id.ToString()+",";
        		__logText=__logText+uID.ToString()+",";
        		__logText=__logText+nick.ToString()+",";
        		__logText=__logText+time_stamp.ToString()+",";
				NotifyCallFromStub(rmiID,RmiName_Login,__logText);
			}
			
			if(enableStubProfiling)
			{ 
				BeforeRmiSummary __summary =new BeforeRmiSummary();
				__summary.rmiID = rmiID;
				__summary.rmiName = RmiName_Login;
				__summary.hostID = sentFrom;
				__summary.hostTag = hostTag;
				BeforeRmiInvocation(__summary);
			}
			// The start time is taken after the Before hook and the after time before the After
			// hook, so elapsedTime covers only the handler call, in milliseconds.
			long __elapsedTimeMs = PreciseCurrentTime.GetTimeMs();
			// The default handlers return false, so an unassigned handler always produces the
			// not-implemented warning below. A handler that is assigned but returns false produces
			// the same warning.
			bool __fnRet = Login(sentFrom, rmiContext, hash, guild_id, uID, nick, time_stamp);
			if (__fnRet==false)
			{
			// A false return only logs; the case still returns true because the message was
			// recognised and consumed.
			base.core.ShowNotImplementedRmiWarning(RmiName_Login);
			}			
			if(enableStubProfiling)
			{ 
				AfterRmiSummary __summary =new AfterRmiSummary();
				__summary.rmiID = rmiID;
				__summary.rmiName = RmiName_Login;
				__summary.hostID = sentFrom;
				__summary.hostTag = hostTag;
				__summary.elapsedTime = PreciseCurrentTime.GetTimeMs()-__elapsedTimeMs;
				AfterRmiInvocation(__summary);
			}
		}
		// Returning true tells the caller the message was handled, even when the handler reported
		// false.
		return true;
	// SendChat: four arguments, read in this order: msg_type, hero_id, guild_name, chat_msg.
	case (RmiID)3002:
		{
			RmiContext rmiContext = new RmiContext();
			rmiContext.sentFrom = pa.RemoteHostID;
			rmiContext.relayed = pa.IsRelayed;
			rmiContext.hostTag= hostTag;
			rmiContext.encryptMode = pa.EncryptMode;
			rmiContext.compressMode = pa.CompressMode;
			string msg_type;
			Marshaler.Read(__msg, out msg_type);
			int hero_id;
			Marshaler.Read(__msg, out hero_id);
			string guild_name;
			Marshaler.Read(__msg, out guild_name);
			string chat_msg;
			// Reading must stop exactly at the last argument the sender wrote; an extra or missing
			// read shifts every later field.
			Marshaler.Read(__msg, out chat_msg);
			base.core.PostCheckReadMessage(__msg, RmiName_SendChat);
			
			//if you call notify call from stub, you can implement statistics per notify-call.
			if(enableNotifyCallFromStub)
			{
				string __logText = string.Empty;
        		__logText=__logText+msg_type.ToString()+",";
        		__logText=__logText+hero_id.ToString()+",";
        		__logText=__logText+guild_name.ToString()+",";
        		__logText=__logText+chat_msg.ToString()+",";
				NotifyCallFromStub(rmiID,RmiName_SendChat,__logText);
			}
			
			if(enableStubProfiling)
			{ 
				BeforeRmiSummary __summary =new BeforeRmiSummary();
				__summary.rmiID = rmiID;
				__summary.rmiName = RmiName_SendChat;
				__summary.hostID = sentFrom;
				__summary.hostTag = hostTag;
				BeforeRmiInvocation(__summary);
			}
			long __elapsedTimeMs = PreciseCurrentTime.GetTimeMs();
			bool __fnRet = SendChat(sentFrom, rmiContext, msg_type, hero_id, guild_name, chat_msg);
			if (__fnRet==false)
			{
			base.core.ShowNotImplementedRmiWarning(RmiName_SendChat);
			}			
			if(enableStubProfiling)
			{ 
				AfterRmiSummary __summary =new AfterRmiSummary();
				__summary.rmiID = rmiID;
				__summary.rmiName = RmiName_SendChat;
				__summary.hostID = sentFrom;
				__summary.hostTag = hostTag;
				__summary.elapsedTime = PreciseCurrentTime.GetTimeMs()-__elapsedTimeMs;
				AfterRmiInvocation(__summary);
			}
		}
		return true;
	// JoinChannel: a single int, channel_idx. Any range check is left to the handler.
	case (RmiID)3003:
		{
			RmiContext rmiContext = new RmiContext();
			rmiContext.sentFrom = pa.RemoteHostID;
			rmiContext.relayed = pa.IsRelayed;
			rmiContext.hostTag= hostTag;
			rmiContext.encryptMode = pa.EncryptMode;
			rmiContext.compressMode = pa.CompressMode;
			int channel_idx;
			Marshaler.Read(__msg, out channel_idx);
			base.core.PostCheckReadMessage(__msg, RmiName_JoinChannel);
			
			//if you call notify call from stub, you can implement statistics per notify-call.
			if(enableNotifyCallFromStub)
			{
				string __logText = string.Empty;
        		__logText=__logText+channel_idx.ToString()+",";
				NotifyCallFromStub(rmiID,RmiName_JoinChannel,__logText);
			}
			
			if(enableStubProfiling)
			{ 
				BeforeRmiSummary __summary =new BeforeRmiSummary();
				__summary.rmiID = rmiID;
				__summary.rmiName = RmiName_JoinChannel;
				__summary.hostID = sentFrom;
				__summary.hostTag = hostTag;
				BeforeRmiInvocation(__summary);
			}
			long __elapsedTimeMs = PreciseCurrentTime.GetTimeMs();
			bool __fnRet = JoinChannel(sentFrom, rmiContext, channel_idx);
			if (__fnRet==false)
			{
			base.core.ShowNotImplementedRmiWarning(RmiName_JoinChannel);
			}			
			if(enableStubProfiling)
			{ 
				AfterRmiSummary __summary =new AfterRmiSummary();
				__summary.rmiID = rmiID;
				__summary.rmiName = RmiName_JoinChannel;
				__summary.hostID = sentFrom;
				__summary.hostTag = hostTag;
				__summary.elapsedTime = PreciseCurrentTime.GetTimeMs()-__elapsedTimeMs;
				AfterRmiInvocation(__summary);
			}
		}
		return true;
	// JoinGuildChannel carries no arguments, so the post-read check still runs but any payload
	// bytes would count as unread.
	case (RmiID)3004:
		{
			RmiContext rmiContext = new RmiContext();
			rmiContext.sentFrom = pa.RemoteHostID;
			rmiContext.relayed = pa.IsRelayed;
			rmiContext.hostTag= hostTag;
			rmiContext.encryptMode = pa.EncryptMode;
			rmiContext.compressMode = pa.CompressMode;
			base.core.PostCheckReadMessage(__msg, RmiName_JoinGuildChannel);
			
			//if you call notify call from stub, you can implement statistics per notify-call.
			if(enableNotifyCallFromStub)
			{
				string __logText = string.Empty;
				// Notify still fires for this call, with an empty log text, since there are no
				// arguments to log.
				NotifyCallFromStub(rmiID,RmiName_JoinGuildChannel,__logText);
			}
			
			if(enableStubProfiling)
			{ 
				BeforeRmiSummary __summary =new BeforeRmiSummary();
				__summary.rmiID = rmiID;
				__summary.rmiName = RmiName_JoinGuildChannel;
				__summary.hostID = sentFrom;
				__summary.hostTag = hostTag;
				BeforeRmiInvocation(__summary);
			}
			long __elapsedTimeMs = PreciseCurrentTime.GetTimeMs();
			bool __fnRet = JoinGuildChannel(sentFrom, rmiContext);
			if (__fnRet==false)
			{
			base.core.ShowNotImplementedRmiWarning(RmiName_JoinGuildChannel);
			}			
			if(enableStubProfiling)
			{ 
				AfterRmiSummary __summary =new AfterRmiSummary();
				__summary.rmiID = rmiID;
				__summary.rmiName = RmiName_JoinGuildChannel;
				__summary.hostID = sentFrom;
				__summary.hostTag = hostTag;
				__summary.elapsedTime = PreciseCurrentTime.GetTimeMs()-__elapsedTimeMs;
				AfterRmiInvocation(__summary);
			}
		}
		return true;
	// SendGuildChat has the same layout as SendChat except that the third string is add_info
	// instead of guild_name.
	case (RmiID)3005:
		{
			RmiContext rmiContext = new RmiContext();
			rmiContext.sentFrom = pa.RemoteHostID;
			rmiContext.relayed = pa.IsRelayed;
			rmiContext.hostTag= hostTag;
			rmiContext.encryptMode = pa.EncryptMode;
			rmiContext.compressMode = pa.CompressMode;
			string msg_type;
			Marshaler.Read(__msg, out msg_type);
			int hero_id;
			Marshaler.Read(__msg, out hero_id);
			string add_info;
			Marshaler.Read(__msg, out add_info);
			string chat_msg;
			Marshaler.Read(__msg, out chat_msg);
			base.core.PostCheckReadMessage(__msg, RmiName_SendGuildChat);
			
			//if you call notify call from stub, you can implement statistics per notify-call.
			if(enableNotifyCallFromStub)
			{
				string __logText = string.Empty;
        		__logText=__logText+msg_type.ToString()+",";
        		__logText=__logText+hero_id.ToString()+",";
        		__logText=__logText+add_info.ToString()+",";
        		__logText=__logText+chat_msg.ToString()+",";
				NotifyCallFromStub(rmiID,RmiName_SendGuildChat,__logText);
			}
			
			if(enableStubProfiling)
			{ 
				BeforeRmiSummary __summary =new BeforeRmiSummary();
				__summary.rmiID = rmiID;
				__summary.rmiName = RmiName_SendGuildChat;
				__summary.hostID = sentFrom;
				__summary.hostTag = hostTag;
				BeforeRmiInvocation(__summary);
			}
			long __elapsedTimeMs = PreciseCurrentTime.GetTimeMs();
			bool __fnRet = SendGuildChat(sentFrom, rmiContext, msg_type, hero_id, add_info, chat_msg);
			if (__fnRet==false)
			{
			base.core.ShowNotImplementedRmiWarning(RmiName_SendGuildChat);
			}			
			if(enableStubProfiling)
			{ 
				AfterRmiSummary __summary =new AfterRmiSummary();
				__summary.rmiID = rmiID;
				__summary.rmiName = RmiName_SendGuildChat;
				__summary.hostID = sentFrom;
				__summary.hostTag = hostTag;
				__summary.elapsedTime = PreciseCurrentTime.GetTimeMs()-__elapsedTimeMs;
				AfterRmiInvocation(__summary);
			}
		}
		return true;
	// ChangeNickName: two strings, uID then nick.
	case (RmiID)3006:
		{
			RmiContext rmiContext = new RmiContext();
			rmiContext.sentFrom = pa.RemoteHostID;
			rmiContext.relayed = pa.IsRelayed;
			rmiContext.hostTag= hostTag;
			rmiContext.encryptMode = pa.EncryptMode;
			rmiContext.compressMode = pa.CompressMode;
			string uID;
			Marshaler.Read(__msg, out uID);
			string nick;
			Marshaler.Read(__msg, out nick);
			base.core.PostCheckReadMessage(__msg, RmiName_ChangeNickName);
			
			//if you call notify call from stub, you can implement statistics per notify-call.
			if(enableNotifyCallFromStub)
			{
				string __logText = string.Empty;
        		__logText=__logText+uID.ToString()+",";
        		__logText=__logText+nick.ToString()+",";
				NotifyCallFromStub(rmiID,RmiName_ChangeNickName,__logText);
			}
			
			if(enableStubProfiling)
			{ 
				BeforeRmiSummary __summary =new BeforeRmiSummary();
				__summary.rmiID = rmiID;
				__summary.rmiName = RmiName_ChangeNickName;
				__summary.hostID = sentFrom;
				__summary.hostTag = hostTag;
				BeforeRmiInvocation(__summary);
			}
			long __elapsedTimeMs = PreciseCurrentTime.GetTimeMs();
			bool __fnRet = ChangeNickName(sentFrom, rmiContext, uID, nick);
			if (__fnRet==false)
			{
			base.core.ShowNotImplementedRmiWarning(RmiName_ChangeNickName);
			}			
			if(enableStubProfiling)
			{ 
				AfterRmiSummary __summary =new AfterRmiSummary();
				__summary.rmiID = rmiID;
				__summary.rmiName = RmiName_ChangeNickName;
				__summary.hostID = sentFrom;
				__summary.hostTag = hostTag;
				__summary.elapsedTime = PreciseCurrentTime.GetTimeMs()-__elapsedTimeMs;
				AfterRmiInvocation(__summary);
			}
		}
		return true;
	// GuildLogin has the same field order as Login, but guild_id is a string here.
	case (RmiID)3007:
		{
			RmiContext rmiContext = new RmiContext();
			rmiContext.sentFrom = pa.RemoteHostID;
			rmiContext.relayed = pa.IsRelayed;
			rmiContext.hostTag= hostTag;
			rmiContext.encryptMode = pa.EncryptMode;
			rmiContext.compressMode = pa.CompressMode;
			string hash;
			Marshaler.Read(__msg, out hash);
			string guild_id;
			Marshaler.Read(__msg, out guild_id);
			string uID;
			Marshaler.Read(__msg, out uID);
			string nick;
			Marshaler.Read(__msg, out nick);
			string time_stamp;
			Marshaler.Read(__msg, out time_stamp);
			base.core.PostCheckReadMessage(__msg, RmiName_GuildLogin);
			
			//if you call notify call from stub, you can implement statistics per notify-call.
			if(enableNotifyCallFromStub)
			{
				string __logText = string.Empty;
        		__logText=__logText+hash.ToString()+",";
        		__logText=__logText+guild_id.ToString()+",";
        		__logText=__logText+uID.ToString()+",";
        		__logText=__logText+nick.ToString()+",";
        		__logText=__logText+time_stamp.ToString()+",";
				NotifyCallFromStub(rmiID,RmiName_GuildLogin,__logText);
			}
			
			if(enableStubProfiling)
			{ 
				BeforeRmiSummary __summary =new BeforeRmiSummary();
				__summary.rmiID = rmiID;
				__summary.rmiName = RmiName_GuildLogin;
				__summary.hostID = sentFrom;
				__summary.hostTag = hostTag;
				BeforeRmiInvocation(__summary);
			}
			long __elapsedTimeMs = PreciseCurrentTime.GetTimeMs();
			bool __fnRet = GuildLogin(sentFrom, rmiContext, hash, guild_id, uID, nick, time_stamp);
			if (__fnRet==false)
			{
			base.core.ShowNotImplementedRmiWarning(RmiName_GuildLogin);
			}			
			if(enableStubProfiling)
			{ 
				AfterRmiSummary __summary =new AfterRmiSummary();
				__summary.rmiID = rmiID;
				__summary.rmiName = RmiName_GuildLogin;
				__summary.hostID = sentFrom;
				__summary.hostTag = hostTag;
				__summary.elapsedTime = PreciseCurrentTime.GetTimeMs()-__elapsedTimeMs;
				AfterRmiInvocation(__summary);
			}
		}
		return true;
	// KickGuildUser: four strings, read in this order: guild_id, target_UID, msg_type, msg.
	case (RmiID)3008:
		{
			RmiContext rmiContext = new RmiContext();
			rmiContext.sentFrom = pa.RemoteHostID;
			rmiContext.relayed = pa.IsRelayed;
			rmiContext.hostTag= hostTag;
			rmiContext.encryptMode = pa.EncryptMode;
			rmiContext.compressMode = pa.CompressMode;
			string guild_id;
			Marshaler.Read(__msg, out guild_id);
			string target_UID;
			Marshaler.Read(__msg, out target_UID);
			string msg_type;
			Marshaler.Read(__msg, out msg_type);
			string msg;
			Marshaler.Read(__msg, out msg);
			base.core.PostCheckReadMessage(__msg, RmiName_KickGuildUser);
			
			//if you call notify call from stub, you can implement statistics per notify-call.
			if(enableNotifyCallFromStub)
			{
				string __logText = string.Empty;
        		__logText=__logText+guild_id.ToString()+",";
        		__logText=__logText+target_UID.ToString()+",";
        		__logText=__logText+msg_type.ToString()+",";
        		__logText=__logText+msg.ToString()+",";
				NotifyCallFromStub(rmiID,RmiName_KickGuildUser,__logText);
			}
			
			if(enableStubProfiling)
			{ 
				BeforeRmiSummary __summary =new BeforeRmiSummary();
				__summary.rmiID = rmiID;
				__summary.rmiName = RmiName_KickGuildUser;
				__summary.hostID = sentFrom;
				__summary.hostTag = hostTag;
				BeforeRmiInvocation(__summary);
			}
			long __elapsedTimeMs = PreciseCurrentTime.GetTimeMs();
			bool __fnRet = KickGuildUser(sentFrom, rmiContext, guild_id, target_UID, msg_type, msg);
			if (__fnRet==false)
			{
			base.core.ShowNotImplementedRmiWarning(RmiName_KickGuildUser);
			}			
			if(enableStubProfiling)
			{ 
				AfterRmiSummary __summary =new AfterRmiSummary();
				__summary.rmiID = rmiID;
				__summary.rmiName = RmiName_KickGuildUser;
				__summary.hostID = sentFrom;
				__summary.hostTag = hostTag;
				__summary.elapsedTime = PreciseCurrentTime.GetTimeMs()-__elapsedTimeMs;
				AfterRmiInvocation(__summary);
			}
		}
		return true;
	} // end switch(rmiID)
	// this would happen if RMI ID mismatch or in-pidl coding error.
	__msg.ReadOffset = __msgReadOffset; // prevent partial read bug.
	return false;
}

/// <summary>
/// The ID list comes from Common rather than from the cases in this switch, so adding or removing a
/// case here also needs that list kept in step.
/// </summary>
public override RmiID[] GetRmiIDList
{
	get{  	return Common.RmiIDList; }
}
}// end class Stub
}// end namespace
