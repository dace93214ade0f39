/*
 * Builds and sends the client-to-server remote calls of the chat protocol through the Proud RMI
 * layer. Every call method creates a fresh Message and copies the core's simple-packet setting
 * into it. It then writes a fixed numeric RMI ID between 3001 and 3008, followed by the call's
 * arguments in a fixed order, and passes the message to RmiSend with a name string and the same
 * ID. Each call has two overloads: one wraps a single HostID into a one-element array, and the
 * other sends the same bytes to every host in an array. Whatever decodes these messages must read
 * the fields in the same order and with the same types as they are written here.
 */
namespace ChatServerC2S
{
	using Nettention.Proud;

	/* Proxy */ 
	internal class Proxy : Nettention.Proud.RmiProxy
	{
		#region RMI name strings

		/// <summary>
		/// These name constants are given to RmiSend as a label next to the numeric ID. Only the
		/// numeric ID is written into the message body, so renaming a constant does not change the
		/// bytes sent.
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
		/// RmiName_First equals the name of Login, whose ID 3001 is the lowest ID that this class
		/// sends.
		/// </summary>
		const string RmiName_First = "Login";
		
		#endregion
		#region Proxy Member Methods
		/// <summary>
		/// Single-target Login sends ID 3001 followed by hash, guild_id as an int, uID, nick and
		/// time_stamp, in that order. Reordering these writes or changing a type changes the wire
		/// layout for every receiver.
		/// </summary>
		public bool Login(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext
			, string hash
			, int guild_id
			, string uID
			, string nick
			, string time_stamp
		)
		{
			
			Nettention.Proud.Message __Message = new Nettention.Proud.Message();
			// The packet mode is read from the core before anything is written, so every message
			// built here follows the core's current setting.
			__Message.SimplePacketMode = base.core.IsSimplePacketMode();
			Nettention.Proud.RmiID __msgid = (Nettention.Proud.RmiID)(3001);
			// The ID goes first so that the receiver can pick the handler before it reads any
			// arguments.
			__Message.Write(__msgid);
			// Each Marshaler.Write appends one value after the previous one. Field boundaries
			// therefore come only from this order and from each value's type.
			Nettention.Proud.Marshaler.Write(__Message, hash);
			Nettention.Proud.Marshaler.Write(__Message, guild_id);
			Nettention.Proud.Marshaler.Write(__Message, uID);
			Nettention.Proud.Marshaler.Write(__Message, nick);
			Nettention.Proud.Marshaler.Write(__Message, time_stamp);
			
			// Wrapping the single host in a one-element array lets both overloads share the same
			// array-based RmiSend path.
			Nettention.Proud.HostID[] __sendTo = new Nettention.Proud.HostID[1];
			__sendTo[0] = remote;
			// The method returns RmiSend's bool unchanged. The ID passed here must stay equal to
			// the one written into the message at the start.
			return RmiSend(__sendTo, rmiContext, __Message, RmiName_Login, (Nettention.Proud.RmiID)3001);
		}

		/// <summary>
		/// The multicast overload builds a message byte-for-byte identical to the single-target one
		/// and hands the caller's array to RmiSend as is.
		/// </summary>
		public bool Login(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext
			, string hash
			, int guild_id
			, string uID
			, string nick
			, string time_stamp
		)
		{
			
			Nettention.Proud.Message __Message = new Nettention.Proud.Message();
			__Message.SimplePacketMode = base.core.IsSimplePacketMode();
			Nettention.Proud.RmiID __msgid = (Nettention.Proud.RmiID)(3001);
			__Message.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__Message, hash);
			Nettention.Proud.Marshaler.Write(__Message, guild_id);
			Nettention.Proud.Marshaler.Write(__Message, uID);
			Nettention.Proud.Marshaler.Write(__Message, nick);
			Nettention.Proud.Marshaler.Write(__Message, time_stamp);
			
			return RmiSend(remotes, rmiContext, __Message, RmiName_Login, (Nettention.Proud.RmiID)3001);
		}
		
		//===========================================
		public bool SendChat(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext
			, string msg_type
			, int hero_id
			, string guild_name
			, string chat_msg
		)
		{
			
			Nettention.Proud.Message __Message = new Nettention.Proud.Message();
			__Message.SimplePacketMode = base.core.IsSimplePacketMode();
			Nettention.Proud.RmiID __msgid = (Nettention.Proud.RmiID)(3002);
			__Message.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__Message, msg_type);
			Nettention.Proud.Marshaler.Write(__Message, hero_id);
			Nettention.Proud.Marshaler.Write(__Message, guild_name);
			Nettention.Proud.Marshaler.Write(__Message, chat_msg);
			
			Nettention.Proud.HostID[] __sendTo = new Nettention.Proud.HostID[1];
			__sendTo[0] = remote;
			return RmiSend(__sendTo, rmiContext, __Message, RmiName_SendChat, (Nettention.Proud.RmiID)3002);
		}

		/// <summary>
		/// This overload sends the same 3002 layout to all hosts in remotes in a single RmiSend
		/// call.
		/// </summary>
		public bool SendChat(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext
			, string msg_type
			, int hero_id
			, string guild_name
			, string chat_msg
		)
		{
			
			Nettention.Proud.Message __Message = new Nettention.Proud.Message();
			__Message.SimplePacketMode = base.core.IsSimplePacketMode();
			Nettention.Proud.RmiID __msgid = (Nettention.Proud.RmiID)(3002);
			__Message.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__Message, msg_type);
			Nettention.Proud.Marshaler.Write(__Message, hero_id);
			Nettention.Proud.Marshaler.Write(__Message, guild_name);
			Nettention.Proud.Marshaler.Write(__Message, chat_msg);
			
			return RmiSend(remotes, rmiContext, __Message, RmiName_SendChat, (Nettention.Proud.RmiID)3002);
		}
		
		//===========================================
		public bool JoinChannel(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext
			, int channel_idx
		)
		{
			
			Nettention.Proud.Message __Message = new Nettention.Proud.Message();
			__Message.SimplePacketMode = base.core.IsSimplePacketMode();
			Nettention.Proud.RmiID __msgid = (Nettention.Proud.RmiID)(3003);
			__Message.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__Message, channel_idx);
			
			Nettention.Proud.HostID[] __sendTo = new Nettention.Proud.HostID[1];
			__sendTo[0] = remote;
			return RmiSend(__sendTo, rmiContext, __Message, RmiName_JoinChannel, (Nettention.Proud.RmiID)3003);
		}

		/// <summary>
		/// Array form of JoinChannel, with the same one-int payload.
		/// </summary>
		public bool JoinChannel(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext
			, int channel_idx
		)
		{
			
			Nettention.Proud.Message __Message = new Nettention.Proud.Message();
			__Message.SimplePacketMode = base.core.IsSimplePacketMode();
			Nettention.Proud.RmiID __msgid = (Nettention.Proud.RmiID)(3003);
			__Message.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__Message, channel_idx);
			
			return RmiSend(remotes, rmiContext, __Message, RmiName_JoinChannel, (Nettention.Proud.RmiID)3003);
		}
		
		//===========================================
		public bool JoinGuildChannel(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext
		)
		{
			
			Nettention.Proud.Message __Message = new Nettention.Proud.Message();
			__Message.SimplePacketMode = base.core.IsSimplePacketMode();
			Nettention.Proud.RmiID __msgid = (Nettention.Proud.RmiID)(3004);
			__Message.Write(__msgid);
			
			Nettention.Proud.HostID[] __sendTo = new Nettention.Proud.HostID[1];
			__sendTo[0] = remote;
			return RmiSend(__sendTo, rmiContext, __Message, RmiName_JoinGuildChannel, (Nettention.Proud.RmiID)3004);
		}

		/// <summary>
		/// Array form of the argument-free 3004 message.
		/// </summary>
		public bool JoinGuildChannel(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext
		)
		{
			
			Nettention.Proud.Message __Message = new Nettention.Proud.Message();
			__Message.SimplePacketMode = base.core.IsSimplePacketMode();
			Nettention.Proud.RmiID __msgid = (Nettention.Proud.RmiID)(3004);
			__Message.Write(__msgid);
			
			return RmiSend(remotes, rmiContext, __Message, RmiName_JoinGuildChannel, (Nettention.Proud.RmiID)3004);
		}
		
		//===========================================
		public bool SendGuildChat(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext
			, string msg_type
			, int hero_id
			, string add_info
			, string chat_msg
		)
		{
			
			Nettention.Proud.Message __Message = new Nettention.Proud.Message();
			__Message.SimplePacketMode = base.core.IsSimplePacketMode();
			Nettention.Proud.RmiID __msgid = (Nettention.Proud.RmiID)(3005);
			__Message.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__Message, msg_type);
			Nettention.Proud.Marshaler.Write(__Message, hero_id);
			Nettention.Proud.Marshaler.Write(__Message, add_info);
			Nettention.Proud.Marshaler.Write(__Message, chat_msg);
			
			Nettention.Proud.HostID[] __sendTo = new Nettention.Proud.HostID[1];
			__sendTo[0] = remote;
			return RmiSend(__sendTo, rmiContext, __Message, RmiName_SendGuildChat, (Nettention.Proud.RmiID)3005);
		}

		/// <summary>
		/// Array form of SendGuildChat with the same four fields.
		/// </summary>
		public bool SendGuildChat(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext
			, string msg_type
			, int hero_id
			, string add_info
			, string chat_msg
		)
		{
			
			Nettention.Proud.Message __Message = new Nettention.Proud.Message();
			__Message.SimplePacketMode = base.core.IsSimplePacketMode();
			Nettention.Proud.RmiID __msgid = (Nettention.Proud.RmiID)(3005);
			__Message.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__Message, msg_type);
			Nettention.Proud.Marshaler.Write(__Message, hero_id);
			Nettention.Proud.Marshaler.Write(__Message, add_info);
			Nettention.Proud.Marshaler.Write(__Message, chat_msg);
			
			return RmiSend(remotes, rmiContext, __Message, RmiName_SendGuildChat, (Nettention.Proud.RmiID)3005);
		}
		
		//===========================================
		public bool ChangeNickName(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext
			, string uID
			, string nick
		)
		{
			
			Nettention.Proud.Message __Message = new Nettention.Proud.Message();
			__Message.SimplePacketMode = base.core.IsSimplePacketMode();
			Nettention.Proud.RmiID __msgid = (Nettention.Proud.RmiID)(3006);
			__Message.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__Message, uID);
			Nettention.Proud.Marshaler.Write(__Message, nick);
			
			Nettention.Proud.HostID[] __sendTo = new Nettention.Proud.HostID[1];
			__sendTo[0] = remote;
			return RmiSend(__sendTo, rmiContext, __Message, RmiName_ChangeNickName, (Nettention.Proud.RmiID)3006);
		}

		/// <summary>
		/// Array form of ChangeNickName.
		/// </summary>
		public bool ChangeNickName(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext
			, string uID
			, string nick
		)
		{
			
			Nettention.Proud.Message __Message = new Nettention.Proud.Message();
			__Message.SimplePacketMode = base.core.IsSimplePacketMode();
			Nettention.Proud.RmiID __msgid = (Nettention.Proud.RmiID)(3006);
			__Message.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__Message, uID);
			Nettention.Proud.Marshaler.Write(__Message, nick);
			
			return RmiSend(remotes, rmiContext, __Message, RmiName_ChangeNickName, (Nettention.Proud.RmiID)3006);
		}
		
		//===========================================
		public bool GuildLogin(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext
			, string hash
			, string guild_id
			, string uID
			, string nick
			, string time_stamp
		)
		{
			
			Nettention.Proud.Message __Message = new Nettention.Proud.Message();
			__Message.SimplePacketMode = base.core.IsSimplePacketMode();
			Nettention.Proud.RmiID __msgid = (Nettention.Proud.RmiID)(3007);
			__Message.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__Message, hash);
			// This is the string guild_id. It is marshaled as text, whereas Login writes an int at
			// the same position.
			Nettention.Proud.Marshaler.Write(__Message, guild_id);
			Nettention.Proud.Marshaler.Write(__Message, uID);
			Nettention.Proud.Marshaler.Write(__Message, nick);
			Nettention.Proud.Marshaler.Write(__Message, time_stamp);
			
			Nettention.Proud.HostID[] __sendTo = new Nettention.Proud.HostID[1];
			__sendTo[0] = remote;
			return RmiSend(__sendTo, rmiContext, __Message, RmiName_GuildLogin, (Nettention.Proud.RmiID)3007);
		}

		/// <summary>
		/// Array form of GuildLogin, with identical field order and types.
		/// </summary>
		public bool GuildLogin(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext
			, string hash
			, string guild_id
			, string uID
			, string nick
			, string time_stamp
		)
		{
			
			Nettention.Proud.Message __Message = new Nettention.Proud.Message();
			__Message.SimplePacketMode = base.core.IsSimplePacketMode();
			Nettention.Proud.RmiID __msgid = (Nettention.Proud.RmiID)(3007);
			__Message.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__Message, hash);
			Nettention.Proud.Marshaler.Write(__Message, guild_id);
			Nettention.Proud.Marshaler.Write(__Message, uID);
			Nettention.Proud.Marshaler.Write(__Message, nick);
			Nettention.Proud.Marshaler.Write(__Message, time_stamp);
			
			return RmiSend(remotes, rmiContext, __Message, RmiName_GuildLogin, (Nettention.Proud.RmiID)3007);
		}
		
		//===========================================
		public bool KickGuildUser(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext
			, string guild_id
			, string target_UID
			, string msg_type
			, string msg
		)
		{
			
			Nettention.Proud.Message __Message = new Nettention.Proud.Message();
			__Message.SimplePacketMode = base.core.IsSimplePacketMode();
			Nettention.Proud.RmiID __msgid = (Nettention.Proud.RmiID)(3008);
			__Message.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__Message, guild_id);
			Nettention.Proud.Marshaler.Write(__Message, target_UID);
			Nettention.Proud.Marshaler.Write(__Message, msg_type);
			Nettention.Proud.Marshaler.Write(__Message, msg);
			
			Nettention.Proud.HostID[] __sendTo = new Nettention.Proud.HostID[1];
			__sendTo[0] = remote;
			return RmiSend(__sendTo, rmiContext, __Message, RmiName_KickGuildUser, (Nettention.Proud.RmiID)3008);
		}

		/// <summary>
		/// Array form of KickGuildUser.
		/// </summary>
		public bool KickGuildUser(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext
			, string guild_id
			, string target_UID
			, string msg_type
			, string msg
		)
		{
			
			Nettention.Proud.Message __Message = new Nettention.Proud.Message();
			__Message.SimplePacketMode = base.core.IsSimplePacketMode();
			Nettention.Proud.RmiID __msgid = (Nettention.Proud.RmiID)(3008);
			__Message.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__Message, guild_id);
			Nettention.Proud.Marshaler.Write(__Message, target_UID);
			Nettention.Proud.Marshaler.Write(__Message, msg_type);
			Nettention.Proud.Marshaler.Write(__Message, msg);
			
			return RmiSend(remotes, rmiContext, __Message, RmiName_KickGuildUser, (Nettention.Proud.RmiID)3008);
		}
		
		//===========================================
	
		#endregion
		#region Sugar
		public override Nettention.Proud.RmiID[] GetRmiIDList()
		{
			// Returns the shared Common.RmiIDList rather than building a list from the IDs written
			// in this class.
			return Common.RmiIDList;
		}
		#endregion
	}
}
