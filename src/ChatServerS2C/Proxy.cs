/*
 * Serializes server-to-client chat calls into Proud messages and passes them to the base proxy's
 * RmiSend for delivery. Each call has two overloads: one takes a single host and wraps it in a
 * one-element array, the other takes an array of hosts, and both build the same bytes. A message
 * starts with the call's numeric RMI ID, then holds the arguments in declaration order, and that
 * ID and a name string are passed again to RmiSend. Packet mode is read from core each time a
 * message is built, so every send follows the setting current at that moment.
 */
using Nettention.Proud; 
namespace ChatServerS2C
{
		/// <summary>
		/// Sends only; it holds no state of its own beyond the name constants, so one instance can
		/// serve every call.
		/// </summary>
		internal class Proxy : Nettention.Proud.RmiProxy
		{
			/// <summary>
			/// Names passed to RmiSend next to each ID; each must stay paired with the same ID that
			/// the matching method writes into its message.
			/// </summary>
			private const string RmiName_LoginResult = "LoginResult";
			private const string RmiName_JoinChannelResult = "JoinChannelResult";
			private const string RmiName_Chat = "Chat";
			private const string RmiName_JoinGuildChannelResult = "JoinGuildChannelResult";
			private const string RmiName_ChangeNickNameResult = "ChangeNickNameResult";
			private const string RmiName_KickGuildUserResult = "KickGuildUserResult";
			private const string RmiName_GuildChatHistory = "GuildChatHistory";
			/// <summary>
			/// Holds the same text as the LoginResult name, the first call in the ID sequence that
			/// starts at 4001.
			/// </summary>
			private const string RmiName_First = "LoginResult";
			public Proxy()
			{
			}
			/// <summary>
			/// Single-host form: the argument bytes match the array overload below, and the host is
			/// put in a new one-element array before sending.
			/// </summary>
			public bool LoginResult(Nettention.Proud.HostID remote , Nettention.Proud.RmiContext rmiContext , int Result, int recommend_channel_index, string message)
			{
				Nettention.Proud.Message __p = new Nettention.Proud.Message();
				// Set before anything is written so the whole message is built in the mode core
				// reports now.
				__p.SimplePacketMode = core.IsSimplePacketMode();
				// IDs run 4001 to 4007 across the seven calls; each must match the ID the
				// receiving side expects for this call, or the message will not reach the right
				// handler.
				Nettention.Proud.RmiID __msgId = (Nettention.Proud.RmiID)4001;
				__p.Write(__msgId);
				// Arguments are written in order Result, recommend_channel_index, message; the
				// reading side has to unpack them in this same order, so reordering or inserting a
				// field here changes the wire format.
				Nettention.Proud.Marshaler.Write(__p, Result);
				Nettention.Proud.Marshaler.Write(__p, recommend_channel_index);
				Nettention.Proud.Marshaler.Write(__p, message);
				// RmiSend takes only an array, so a single target becomes an array of length one.
				Nettention.Proud.HostID[] remotes = new Nettention.Proud.HostID[1];
				remotes[0] = remote;
				// The ID is passed again beside the name, so both copies must be changed together;
				// the bool from RmiSend is returned unchanged.
				return RmiSend(remotes,rmiContext,__p,RmiName_LoginResult,(Nettention.Proud.RmiID)4001);
			}

			/// <summary>
			/// Multi-host form: one message is built and handed to RmiSend with the caller's whole
			/// array, so every listed host gets identical bytes.
			/// </summary>
			public bool LoginResult(Nettention.Proud.HostID[] remotes , Nettention.Proud.RmiContext rmiContext , int Result, int recommend_channel_index, string message)
			{
				Nettention.Proud.Message __p = new Nettention.Proud.Message();
				__p.SimplePacketMode = core.IsSimplePacketMode();
				Nettention.Proud.RmiID __msgId = (Nettention.Proud.RmiID)4001;
				__p.Write(__msgId);
				Nettention.Proud.Marshaler.Write(__p, Result);
				Nettention.Proud.Marshaler.Write(__p, recommend_channel_index);
				Nettention.Proud.Marshaler.Write(__p, message);
				// The caller's array is passed as given, with no copy or check for null or empty.
				return RmiSend(remotes,rmiContext,__p,RmiName_LoginResult,(Nettention.Proud.RmiID)4001);
			}

	
			/// <summary>
			/// Payload is Result then channel_idx, both ints, under ID 4002.
			/// </summary>
			public bool JoinChannelResult(Nettention.Proud.HostID remote , Nettention.Proud.RmiContext rmiContext , int Result, int channel_idx)
			{
				Nettention.Proud.Message __p = new Nettention.Proud.Message();
				__p.SimplePacketMode = core.IsSimplePacketMode();
				Nettention.Proud.RmiID __msgId = (Nettention.Proud.RmiID)4002;
				__p.Write(__msgId);
				Nettention.Proud.Marshaler.Write(__p, Result);
				Nettention.Proud.Marshaler.Write(__p, channel_idx);
				Nettention.Proud.HostID[] remotes = new Nettention.Proud.HostID[1];
				remotes[0] = remote;
				return RmiSend(remotes,rmiContext,__p,RmiName_JoinChannelResult,(Nettention.Proud.RmiID)4002);
			}

			public bool JoinChannelResult(Nettention.Proud.HostID[] remotes , Nettention.Proud.RmiContext rmiContext , int Result, int channel_idx)
			{
				Nettention.Proud.Message __p = new Nettention.Proud.Message();
				__p.SimplePacketMode = core.IsSimplePacketMode();
				Nettention.Proud.RmiID __msgId = (Nettention.Proud.RmiID)4002;
				__p.Write(__msgId);
				Nettention.Proud.Marshaler.Write(__p, Result);
				Nettention.Proud.Marshaler.Write(__p, channel_idx);
				return RmiSend(remotes,rmiContext,__p,RmiName_JoinChannelResult,(Nettention.Proud.RmiID)4002);
			}

	
			/// <summary>
			/// Payload is chat_msg then server_time under ID 4003; the text goes first, so readers
			/// must take the string before the int.
			/// </summary>
			public bool Chat(Nettention.Proud.HostID remote , Nettention.Proud.RmiContext rmiContext , string chat_msg, int server_time)
			{
				Nettention.Proud.Message __p = new Nettention.Proud.Message();
				__p.SimplePacketMode = core.IsSimplePacketMode();
				Nettention.Proud.RmiID __msgId = (Nettention.Proud.RmiID)4003;
				__p.Write(__msgId);
				Nettention.Proud.Marshaler.Write(__p, chat_msg);
				Nettention.Proud.Marshaler.Write(__p, server_time);
				Nettention.Proud.HostID[] remotes = new Nettention.Proud.HostID[1];
				remotes[0] = remote;
				return RmiSend(remotes,rmiContext,__p,RmiName_Chat,(Nettention.Proud.RmiID)4003);
			}

			public bool Chat(Nettention.Proud.HostID[] remotes , Nettention.Proud.RmiContext rmiContext , string chat_msg, int server_time)
			{
				Nettention.Proud.Message __p = new Nettention.Proud.Message();
				__p.SimplePacketMode = core.IsSimplePacketMode();
				Nettention.Proud.RmiID __msgId = (Nettention.Proud.RmiID)4003;
				__p.Write(__msgId);
				Nettention.Proud.Marshaler.Write(__p, chat_msg);
				Nettention.Proud.Marshaler.Write(__p, server_time);
				return RmiSend(remotes,rmiContext,__p,RmiName_Chat,(Nettention.Proud.RmiID)4003);
			}

	
			/// <summary>
			/// Carries only the Result int under ID 4004, the smallest payload among these calls.
			/// </summary>
			public bool JoinGuildChannelResult(Nettention.Proud.HostID remote , Nettention.Proud.RmiContext rmiContext , int Result)
			{
				Nettention.Proud.Message __p = new Nettention.Proud.Message();
				__p.SimplePacketMode = core.IsSimplePacketMode();
				Nettention.Proud.RmiID __msgId = (Nettention.Proud.RmiID)4004;
				__p.Write(__msgId);
				Nettention.Proud.Marshaler.Write(__p, Result);
				Nettention.Proud.HostID[] remotes = new Nettention.Proud.HostID[1];
				remotes[0] = remote;
				return RmiSend(remotes,rmiContext,__p,RmiName_JoinGuildChannelResult,(Nettention.Proud.RmiID)4004);
			}

			public bool JoinGuildChannelResult(Nettention.Proud.HostID[] remotes , Nettention.Proud.RmiContext rmiContext , int Result)
			{
				Nettention.Proud.Message __p = new Nettention.Proud.Message();
				__p.SimplePacketMode = core.IsSimplePacketMode();
				Nettention.Proud.RmiID __msgId = (Nettention.Proud.RmiID)4004;
				__p.Write(__msgId);
				Nettention.Proud.Marshaler.Write(__p, Result);
				return RmiSend(remotes,rmiContext,__p,RmiName_JoinGuildChannelResult,(Nettention.Proud.RmiID)4004);
			}

	
			/// <summary>
			/// Payload is Result then newNick under ID 4005.
			/// </summary>
			public bool ChangeNickNameResult(Nettention.Proud.HostID remote , Nettention.Proud.RmiContext rmiContext , int Result, string newNick)
			{
				Nettention.Proud.Message __p = new Nettention.Proud.Message();
				__p.SimplePacketMode = core.IsSimplePacketMode();
				Nettention.Proud.RmiID __msgId = (Nettention.Proud.RmiID)4005;
				__p.Write(__msgId);
				Nettention.Proud.Marshaler.Write(__p, Result);
				Nettention.Proud.Marshaler.Write(__p, newNick);
				Nettention.Proud.HostID[] remotes = new Nettention.Proud.HostID[1];
				remotes[0] = remote;
				return RmiSend(remotes,rmiContext,__p,RmiName_ChangeNickNameResult,(Nettention.Proud.RmiID)4005);
			}

			public bool ChangeNickNameResult(Nettention.Proud.HostID[] remotes , Nettention.Proud.RmiContext rmiContext , int Result, string newNick)
			{
				Nettention.Proud.Message __p = new Nettention.Proud.Message();
				__p.SimplePacketMode = core.IsSimplePacketMode();
				Nettention.Proud.RmiID __msgId = (Nettention.Proud.RmiID)4005;
				__p.Write(__msgId);
				Nettention.Proud.Marshaler.Write(__p, Result);
				Nettention.Proud.Marshaler.Write(__p, newNick);
				return RmiSend(remotes,rmiContext,__p,RmiName_ChangeNickNameResult,(Nettention.Proud.RmiID)4005);
			}

	
			/// <summary>
			/// Payload is Result, msg_type, msg under ID 4006; the two strings are written back to
			/// back, so swapping these arguments at a call site still compiles but sends them in
			/// the wrong fields.
			/// </summary>
			public bool KickGuildUserResult(Nettention.Proud.HostID remote , Nettention.Proud.RmiContext rmiContext , int Result, string msg_type, string msg)
			{
				Nettention.Proud.Message __p = new Nettention.Proud.Message();
				__p.SimplePacketMode = core.IsSimplePacketMode();
				Nettention.Proud.RmiID __msgId = (Nettention.Proud.RmiID)4006;
				__p.Write(__msgId);
				Nettention.Proud.Marshaler.Write(__p, Result);
				Nettention.Proud.Marshaler.Write(__p, msg_type);
				Nettention.Proud.Marshaler.Write(__p, msg);
				Nettention.Proud.HostID[] remotes = new Nettention.Proud.HostID[1];
				remotes[0] = remote;
				return RmiSend(remotes,rmiContext,__p,RmiName_KickGuildUserResult,(Nettention.Proud.RmiID)4006);
			}

			public bool KickGuildUserResult(Nettention.Proud.HostID[] remotes , Nettention.Proud.RmiContext rmiContext , int Result, string msg_type, string msg)
			{
				Nettention.Proud.Message __p = new Nettention.Proud.Message();
				__p.SimplePacketMode = core.IsSimplePacketMode();
				Nettention.Proud.RmiID __msgId = (Nettention.Proud.RmiID)4006;
				__p.Write(__msgId);
				Nettention.Proud.Marshaler.Write(__p, Result);
				Nettention.Proud.Marshaler.Write(__p, msg_type);
				Nettention.Proud.Marshaler.Write(__p, msg);
				return RmiSend(remotes,rmiContext,__p,RmiName_KickGuildUserResult,(Nettention.Proud.RmiID)4006);
			}

	
			/// <summary>
			/// Sends a list of strings and the server time under ID 4007, the only call whose
			/// payload holds a collection.
			/// </summary>
			public bool GuildChatHistory(Nettention.Proud.HostID remote , Nettention.Proud.RmiContext rmiContext , System.Collections.Generic.List<string> chat_history, int server_time)
			{
				Nettention.Proud.Message __p = new Nettention.Proud.Message();
				__p.SimplePacketMode = core.IsSimplePacketMode();
				Nettention.Proud.RmiID __msgId = (Nettention.Proud.RmiID)4007;
				__p.Write(__msgId);
				// The list is written with ppmar.Write instead of Marshaler.Write, so the reading
				// side must decode it in the matching list format before it reads server_time.
				ppmar.Write(__p, chat_history);
				Nettention.Proud.Marshaler.Write(__p, server_time);
				Nettention.Proud.HostID[] remotes = new Nettention.Proud.HostID[1];
				remotes[0] = remote;
				return RmiSend(remotes,rmiContext,__p,RmiName_GuildChatHistory,(Nettention.Proud.RmiID)4007);
			}

			/// <summary>
			/// Array form of the history call; the list and time are written in the same order as
			/// the single-host form.
			/// </summary>
			public bool GuildChatHistory(Nettention.Proud.HostID[] remotes , Nettention.Proud.RmiContext rmiContext , System.Collections.Generic.List<string> chat_history, int server_time)
			{
				Nettention.Proud.Message __p = new Nettention.Proud.Message();
				__p.SimplePacketMode = core.IsSimplePacketMode();
				Nettention.Proud.RmiID __msgId = (Nettention.Proud.RmiID)4007;
				__p.Write(__msgId);
				ppmar.Write(__p, chat_history);
				Nettention.Proud.Marshaler.Write(__p, server_time);
				return RmiSend(remotes,rmiContext,__p,RmiName_GuildChatHistory,(Nettention.Proud.RmiID)4007);
			}

	
			/// <summary>
			/// Returns the ID list held in Common rather than building one here; that list should
			/// cover the IDs 4001 to 4007 used above.
			/// </summary>
			public override Nettention.Proud.RmiID[] GetRmiIDList()
			{
				return global::ChatServerS2C.Common.RmiIDList;
			}
	
		}
}
