/*
 * Encodes the client's calls to the game room server as messages and passes them to the Proud
 * library's send path. Each public call builds a fresh Message and copies the core's simple-packet
 * setting onto it. It then writes a numeric RmiID (3001 to 3030 here), writes the arguments in
 * declaration order, and hands the message to RmiSend with a name string for that call. Every call
 * has two overloads: one takes a single HostID and wraps it in a one-element array, the other
 * sends to a whole array, and both write identical bytes. Built-in types go through Marshaler,
 * while this project's lists, dictionaries and enums go through grmar.
 */
using Nettention.Proud;

namespace GameRoomServerC2S
{
	/// <summary>
	/// Shares no state between calls apart from base.core; nothing is cached, so each call
	/// allocates its own Message and, for single targets, its own remote array.
	/// </summary>
	class Proxy : RmiProxy
	{
		/// <summary>
		/// Name strings handed to RmiSend next to the numeric id, one per call and equal to the
		/// method that sends it; the message body itself gets only the numeric id written by each
		/// method.
		/// </summary>
		private const string RmiName_CloseMe = "CloseMe";
		private const string RmiName_LoginByHash = "LoginByHash";
		private const string RmiName_CreateRoom = "CreateRoom";
		private const string RmiName_QuickJoinRoom = "QuickJoinRoom";
		private const string RmiName_JoinRoom = "JoinRoom";
		private const string RmiName_ExitRoom = "ExitRoom";
		private const string RmiName_ChangeRoomOwner = "ChangeRoomOwner";
		private const string RmiName_KickRoomMember = "KickRoomMember";
		private const string RmiName_PartyChat = "PartyChat";
		private const string RmiName_GetRoomList = "GetRoomList";
		private const string RmiName_SetStage = "SetStage";
		private const string RmiName_SetHero = "SetHero";
		private const string RmiName_SetReady = "SetReady";
		private const string RmiName_StartGame = "StartGame";
		private const string RmiName_QuickMatchGame = "QuickMatchGame";
		private const string RmiName_FindMatchGame = "FindMatchGame";
		private const string RmiName_RejoinGame = "RejoinGame";
		private const string RmiName_LoadScene = "LoadScene";
		private const string RmiName_UpdateRoomData = "UpdateRoomData";
		private const string RmiName_UpdatePlayerData = "UpdatePlayerData";
		private const string RmiName_UpdateViewData = "UpdateViewData";
		private const string RmiName_CreateObject = "CreateObject";
		private const string RmiName_DeleteObjects = "DeleteObjects";
		private const string RmiName_SetObjectLoadingState = "SetObjectLoadingState";
		private const string RmiName_SetObjectDead = "SetObjectDead";
		private const string RmiName_GameAlive = "GameAlive";
		private const string RmiName_EchoMap = "EchoMap";
		private const string RmiName_SwitchToPublicMode = "SwitchToPublicMode";
		private const string RmiName_IsRetryGame = "IsRetryGame";
		private const string RmiName_GiveDamage = "GiveDamage";
		
		/// <summary>
		/// Holds the name of CloseMe, whose id 3001 is the lowest id any method in this class
		/// writes.
		/// </summary>
		private const string RmiName_First = "CloseMe";
		
		/// <summary>
		/// Nothing is set up here; the core that every send method reads is reached through the
		/// base class.
		/// </summary>
		public Proxy() {
		}

		/// <summary>
		/// CloseMe has no arguments, so its message is the id alone. For example, CloseMe(h, ctx)
		/// sends a message holding only 3001 to the array [h]. ExitRoom, GetRoomList, StartGame,
		/// GameAlive and SwitchToPublicMode follow the same bare-id shape.
		/// </summary>
		public bool CloseMe(HostID remote, RmiContext rmiContext)
		{
			Message msg = new Message();
			// The mode is read from the core each time a message is built, so the message follows
			// the core's setting at the moment of the call. This requires base.core to be in place
			// before the first send.
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			// The id written into the body and the one passed to RmiSend are separate literals.
			// Both must carry the same number for each call, and the receiver decides which
			// handler to run from the body's id.
			RmiID rmiID = (RmiID)3001;
			msg.Write(rmiID);

			// Every single-target overload builds this one-element array, so one RmiSend signature
			// serves both overloads of each call.
			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			// The bool returned is whatever RmiSend reports for this message; no method here
			// inspects or changes it.
			return RmiSend(remotes,rmiContext,msg,RmiName_CloseMe,(RmiID)3001);
		}

		/// <summary>
		/// The array overload passes remotes straight to RmiSend, with no copy or check, so an
		/// empty or null array reaches the send path exactly as given.
		/// </summary>
		public bool CloseMe(HostID[] remotes, RmiContext rmiContext)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3001;
			msg.Write(rmiID);

			return RmiSend(remotes,rmiContext,msg,RmiName_CloseMe,(RmiID)3001);
		}
		
		/// <summary>
		/// Body order is id 3002, hash, gid, usn, nick, time_stamp, current_version. The receiver
		/// must read the fields in exactly this order, because nothing in the body names them.
		/// </summary>
		public bool LoginByHash(HostID remote,RmiContext rmiContext, string hash, int gid, ulong usn, string nick, string time_stamp, int current_version)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3002;
			msg.Write(rmiID);

			// hash, nick and time_stamp are all strings, so swapping two of these lines still
			// compiles, but the server would read each value into the other field.
			Marshaler.Write(msg,hash);
			Marshaler.Write(msg,gid);
			Marshaler.Write(msg,usn);
			Marshaler.Write(msg,nick);
			Marshaler.Write(msg,time_stamp);
			Marshaler.Write(msg,current_version);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg,RmiName_LoginByHash,(RmiID)3002);
		}

		/// <summary>
		/// Must stay byte-for-byte the same as the single-target LoginByHash above; any change to
		/// one layout has to be made in both.
		/// </summary>
		public bool LoginByHash(HostID[] remotes,RmiContext rmiContext, string hash, int gid, ulong usn, string nick, string time_stamp, int current_version)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3002;
			msg.Write(rmiID);

			Marshaler.Write(msg,hash);
			Marshaler.Write(msg,gid);
			Marshaler.Write(msg,usn);
			Marshaler.Write(msg,nick);
			Marshaler.Write(msg,time_stamp);
			Marshaler.Write(msg,current_version);

			return RmiSend(remotes,rmiContext,msg,RmiName_LoginByHash,(RmiID)3002);
		}
		
		/// <summary>
		/// CreateRoom writes nine fields after id 3003. room_data is a single ByteArray and goes
		/// through Marshaler, whereas player_data is a List of ByteArray and goes through grmar, as
		/// does the hero list.
		/// </summary>
		public bool CreateRoom(HostID remote,RmiContext rmiContext, string password, int stage_id, System.Collections.Generic.List<PkHeroInfo> my_heroes, int my_elo, float loc_x, float loc_y, ByteArray room_data, System.Collections.Generic.List<ByteArray> player_data, int room_type)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3003;
			msg.Write(rmiID);

			// password is the first field after the id here. JoinRoom instead puts room_number
			// first and password second, so the two layouts are not interchangeable.
			Marshaler.Write(msg,password);
			Marshaler.Write(msg,stage_id);
			grmar.Write(msg,my_heroes);
			Marshaler.Write(msg,my_elo);
			Marshaler.Write(msg,loc_x);
			Marshaler.Write(msg,loc_y);
			Marshaler.Write(msg,room_data);
			grmar.Write(msg,player_data);
			// room_type is written last in CreateRoom but eleventh of sixteen in QuickJoinRoom, so
			// field order cannot be copied from one call to another.
			Marshaler.Write(msg,room_type);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg,RmiName_CreateRoom,(RmiID)3003);
		}

		/// <summary>
		/// Same nine-field layout as the single-target CreateRoom, sent to every host in remotes.
		/// </summary>
		public bool CreateRoom(HostID[] remotes,RmiContext rmiContext, string password, int stage_id, System.Collections.Generic.List<PkHeroInfo> my_heroes, int my_elo, float loc_x, float loc_y, ByteArray room_data, System.Collections.Generic.List<ByteArray> player_data, int room_type)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3003;
			msg.Write(rmiID);

			Marshaler.Write(msg,password);
			Marshaler.Write(msg,stage_id);
			grmar.Write(msg,my_heroes);
			Marshaler.Write(msg,my_elo);
			Marshaler.Write(msg,loc_x);
			Marshaler.Write(msg,loc_y);
			Marshaler.Write(msg,room_data);
			grmar.Write(msg,player_data);
			Marshaler.Write(msg,room_type);

			return RmiSend(remotes,rmiContext,msg,RmiName_CreateRoom,(RmiID)3003);
		}
		
		/// <summary>
		/// QuickJoinRoom writes sixteen fields after id 3004. The first seven match CreateRoom's
		/// fields two to eight (stage_id through player_data); nine ints follow for the elo range,
		/// step, room type, arena values, event and auto-match flag.
		/// </summary>
		public bool QuickJoinRoom(HostID remote,RmiContext rmiContext, int stage_id, System.Collections.Generic.List<PkHeroInfo> my_heroes, int my_elo, float loc_x, float loc_y, ByteArray room_data, System.Collections.Generic.List<ByteArray> player_data, int min_elo, int max_elo, int step, int room_type, int arena_point, int arena_rank, int arena_top_point, int event_id, int is_auto_match)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3004;
			msg.Write(rmiID);

			Marshaler.Write(msg,stage_id);
			grmar.Write(msg,my_heroes);
			Marshaler.Write(msg,my_elo);
			Marshaler.Write(msg,loc_x);
			Marshaler.Write(msg,loc_y);
			Marshaler.Write(msg,room_data);
			grmar.Write(msg,player_data);
			// The nine trailing values are all int, so any reordering among them compiles silently
			// and only the receiver's read order catches it.
			Marshaler.Write(msg,min_elo);
			Marshaler.Write(msg,max_elo);
			Marshaler.Write(msg,step);
			Marshaler.Write(msg,room_type);
			Marshaler.Write(msg,arena_point);
			Marshaler.Write(msg,arena_rank);
			Marshaler.Write(msg,arena_top_point);
			Marshaler.Write(msg,event_id);
			// is_auto_match is an int rather than a bool, so it occupies an int's width in the
			// message. Turning it into a bool would change the layout.
			Marshaler.Write(msg,is_auto_match);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg,RmiName_QuickJoinRoom,(RmiID)3004);
		}

		/// <summary>
		/// Must match the single-target QuickJoinRoom field for field, including the sixteen-field
		/// order.
		/// </summary>
		public bool QuickJoinRoom(HostID[] remotes,RmiContext rmiContext, int stage_id, System.Collections.Generic.List<PkHeroInfo> my_heroes, int my_elo, float loc_x, float loc_y, ByteArray room_data, System.Collections.Generic.List<ByteArray> player_data, int min_elo, int max_elo, int step, int room_type, int arena_point, int arena_rank, int arena_top_point, int event_id, int is_auto_match)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3004;
			msg.Write(rmiID);

			Marshaler.Write(msg,stage_id);
			grmar.Write(msg,my_heroes);
			Marshaler.Write(msg,my_elo);
			Marshaler.Write(msg,loc_x);
			Marshaler.Write(msg,loc_y);
			Marshaler.Write(msg,room_data);
			grmar.Write(msg,player_data);
			Marshaler.Write(msg,min_elo);
			Marshaler.Write(msg,max_elo);
			Marshaler.Write(msg,step);
			Marshaler.Write(msg,room_type);
			Marshaler.Write(msg,arena_point);
			Marshaler.Write(msg,arena_rank);
			Marshaler.Write(msg,arena_top_point);
			Marshaler.Write(msg,event_id);
			Marshaler.Write(msg,is_auto_match);

			return RmiSend(remotes,rmiContext,msg,RmiName_QuickJoinRoom,(RmiID)3004);
		}
		
		/// <summary>
		/// JoinRoom carries no room_data and no room_type. It names an existing room by a uint
		/// room_number and sends only the joining player's heroes, elo, location and player data.
		/// </summary>
		public bool JoinRoom(HostID remote,RmiContext rmiContext, uint room_number, string password, System.Collections.Generic.List<PkHeroInfo> my_heroes, int my_elo, float loc_x, float loc_y, System.Collections.Generic.List<ByteArray> player_data)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3005;
			msg.Write(rmiID);

			// room_number is a uint, so the receiver reads an unsigned value at this position.
			// RejoinGame writes the same type for its single field.
			Marshaler.Write(msg,room_number);
			Marshaler.Write(msg,password);
			grmar.Write(msg,my_heroes);
			Marshaler.Write(msg,my_elo);
			Marshaler.Write(msg,loc_x);
			Marshaler.Write(msg,loc_y);
			// player_data is the last field here, whereas CreateRoom follows it with room_type.
			grmar.Write(msg,player_data);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg,RmiName_JoinRoom,(RmiID)3005);
		}

		public bool JoinRoom(HostID[] remotes,RmiContext rmiContext, uint room_number, string password, System.Collections.Generic.List<PkHeroInfo> my_heroes, int my_elo, float loc_x, float loc_y, System.Collections.Generic.List<ByteArray> player_data)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3005;
			msg.Write(rmiID);

			Marshaler.Write(msg,room_number);
			Marshaler.Write(msg,password);
			grmar.Write(msg,my_heroes);
			Marshaler.Write(msg,my_elo);
			Marshaler.Write(msg,loc_x);
			Marshaler.Write(msg,loc_y);
			grmar.Write(msg,player_data);

			return RmiSend(remotes,rmiContext,msg,RmiName_JoinRoom,(RmiID)3005);
		}
		
		/// <summary>
		/// Sends the bare id 3006; the room being left is not in the message.
		/// </summary>
		public bool ExitRoom(HostID remote,RmiContext rmiContext)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3006;
			msg.Write(rmiID);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg,RmiName_ExitRoom,(RmiID)3006);
		}

		public bool ExitRoom(HostID[] remotes,RmiContext rmiContext)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3006;
			msg.Write(rmiID);

			return RmiSend(remotes,rmiContext,msg,RmiName_ExitRoom,(RmiID)3006);
		}
		
		/// <summary>
		/// Writes a single ulong uid after id 3007. That is the same type as usn in LoginByHash and
		/// kick_uid in KickRoomMember.
		/// </summary>
		public bool ChangeRoomOwner(HostID remote,RmiContext rmiContext, ulong uid)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3007;
			msg.Write(rmiID);

			Marshaler.Write(msg,uid);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg,RmiName_ChangeRoomOwner,(RmiID)3007);
		}

		public bool ChangeRoomOwner(HostID[] remotes,RmiContext rmiContext, ulong uid)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3007;
			msg.Write(rmiID);

			Marshaler.Write(msg,uid);

			return RmiSend(remotes,rmiContext,msg,RmiName_ChangeRoomOwner,(RmiID)3007);
		}
		
		/// <summary>
		/// Writes a single ulong kick_uid after id 3008; which room it applies to is not part of
		/// the message.
		/// </summary>
		public bool KickRoomMember(HostID remote,RmiContext rmiContext, ulong kick_uid)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3008;
			msg.Write(rmiID);

			Marshaler.Write(msg,kick_uid);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg,RmiName_KickRoomMember,(RmiID)3008);
		}

		public bool KickRoomMember(HostID[] remotes,RmiContext rmiContext, ulong kick_uid)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3008;
			msg.Write(rmiID);

			Marshaler.Write(msg,kick_uid);

			return RmiSend(remotes,rmiContext,msg,RmiName_KickRoomMember,(RmiID)3008);
		}
		
		/// <summary>
		/// The parameter msg is the chat text, so the outgoing Message is named msg2 here to avoid
		/// the clash. The text is written first, then the int type.
		/// </summary>
		public bool PartyChat(HostID remote,RmiContext rmiContext, string msg, int type)
		{
			Message msg2 = new Message();
			msg2.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3009;
			msg2.Write(rmiID);

			// Writes the chat string parameter, not the Message, into msg2. Mixing the two names
			// up would not compile here only because Marshaler has no matching overload.
			Marshaler.Write(msg2,msg);
			Marshaler.Write(msg2,type);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg2,RmiName_PartyChat,(RmiID)3009);
		}

		/// <summary>
		/// Same naming as the single-target PartyChat: msg is the text and msg2 the Message being
		/// built.
		/// </summary>
		public bool PartyChat(HostID[] remotes,RmiContext rmiContext, string msg, int type)
		{
			Message msg2 = new Message();
			msg2.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3009;
			msg2.Write(rmiID);

			Marshaler.Write(msg2,msg);
			Marshaler.Write(msg2,type);

			return RmiSend(remotes,rmiContext,msg2,RmiName_PartyChat,(RmiID)3009);
		}
		
		/// <summary>
		/// Sends the bare id 3010. The bool returned is RmiSend's result, not a room list.
		/// </summary>
		public bool GetRoomList(HostID remote,RmiContext rmiContext)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3010;
			msg.Write(rmiID);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg,RmiName_GetRoomList,(RmiID)3010);
		}

		public bool GetRoomList(HostID[] remotes,RmiContext rmiContext)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3010;
			msg.Write(rmiID);

			return RmiSend(remotes,rmiContext,msg,RmiName_GetRoomList,(RmiID)3010);
		}
		
		/// <summary>
		/// Writes one int stage_id after id 3011. CreateRoom, QuickJoinRoom, QuickMatchGame and
		/// LoadScene write a stage_id too, each at its own position.
		/// </summary>
		public bool SetStage(HostID remote,RmiContext rmiContext, int stage_id)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3011;
			msg.Write(rmiID);

			Marshaler.Write(msg,stage_id);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg,RmiName_SetStage,(RmiID)3011);
		}

		public bool SetStage(HostID[] remotes,RmiContext rmiContext, int stage_id)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3011;
			msg.Write(rmiID);

			Marshaler.Write(msg,stage_id);

			return RmiSend(remotes,rmiContext,msg,RmiName_SetStage,(RmiID)3011);
		}
		
		/// <summary>
		/// Sends the whole hero list through grmar each time; there is no per-hero update call in
		/// this class.
		/// </summary>
		public bool SetHero(HostID remote,RmiContext rmiContext, System.Collections.Generic.List<PkHeroInfo> my_heroes)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3012;
			msg.Write(rmiID);

			grmar.Write(msg,my_heroes);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg,RmiName_SetHero,(RmiID)3012);
		}

		public bool SetHero(HostID[] remotes,RmiContext rmiContext, System.Collections.Generic.List<PkHeroInfo> my_heroes)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3012;
			msg.Write(rmiID);

			grmar.Write(msg,my_heroes);

			return RmiSend(remotes,rmiContext,msg,RmiName_SetHero,(RmiID)3012);
		}
		
		/// <summary>
		/// Writes one bool after id 3013 through Marshaler.
		/// </summary>
		public bool SetReady(HostID remote,RmiContext rmiContext, bool is_ready)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3013;
			msg.Write(rmiID);

			Marshaler.Write(msg,is_ready);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg,RmiName_SetReady,(RmiID)3013);
		}

		public bool SetReady(HostID[] remotes,RmiContext rmiContext, bool is_ready)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3013;
			msg.Write(rmiID);

			Marshaler.Write(msg,is_ready);

			return RmiSend(remotes,rmiContext,msg,RmiName_SetReady,(RmiID)3013);
		}
		
		/// <summary>
		/// Sends the bare id 3014 with no stage or room values; StartGame takes no arguments.
		/// </summary>
		public bool StartGame(HostID remote,RmiContext rmiContext)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3014;
			msg.Write(rmiID);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg,RmiName_StartGame,(RmiID)3014);
		}

		public bool StartGame(HostID[] remotes,RmiContext rmiContext)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3014;
			msg.Write(rmiID);

			return RmiSend(remotes,rmiContext,msg,RmiName_StartGame,(RmiID)3014);
		}
		
		/// <summary>
		/// QuickMatchGame writes loc_x and loc_y after min_elo and max_elo. CreateRoom and
		/// QuickJoinRoom place the location right after my_elo, and this call has no location
		/// before room_data.
		/// </summary>
		public bool QuickMatchGame(HostID remote,RmiContext rmiContext, int stage_id, System.Collections.Generic.List<PkHeroInfo> my_heroes, int my_elo, ByteArray room_data, System.Collections.Generic.List<ByteArray> player_data, int min_elo, int max_elo, float loc_x, float loc_y)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3015;
			msg.Write(rmiID);

			// Field order here is stage_id, heroes, my_elo, room_data, player_data, min_elo,
			// max_elo, loc_x, loc_y.
			Marshaler.Write(msg,stage_id);
			grmar.Write(msg,my_heroes);
			Marshaler.Write(msg,my_elo);
			Marshaler.Write(msg,room_data);
			grmar.Write(msg,player_data);
			Marshaler.Write(msg,min_elo);
			Marshaler.Write(msg,max_elo);
			Marshaler.Write(msg,loc_x);
			Marshaler.Write(msg,loc_y);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg,RmiName_QuickMatchGame,(RmiID)3015);
		}

		public bool QuickMatchGame(HostID[] remotes,RmiContext rmiContext, int stage_id, System.Collections.Generic.List<PkHeroInfo> my_heroes, int my_elo, ByteArray room_data, System.Collections.Generic.List<ByteArray> player_data, int min_elo, int max_elo, float loc_x, float loc_y)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3015;
			msg.Write(rmiID);

			Marshaler.Write(msg,stage_id);
			grmar.Write(msg,my_heroes);
			Marshaler.Write(msg,my_elo);
			Marshaler.Write(msg,room_data);
			grmar.Write(msg,player_data);
			Marshaler.Write(msg,min_elo);
			Marshaler.Write(msg,max_elo);
			Marshaler.Write(msg,loc_x);
			Marshaler.Write(msg,loc_y);

			return RmiSend(remotes,rmiContext,msg,RmiName_QuickMatchGame,(RmiID)3015);
		}
		
		/// <summary>
		/// FindMatchGame writes the same four trailing fields as QuickMatchGame, in the same order
		/// (min_elo, max_elo, loc_x, loc_y), with no stage, hero or player data.
		/// </summary>
		public bool FindMatchGame(HostID remote,RmiContext rmiContext, int min_elo, int max_elo, float loc_x, float loc_y)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3016;
			msg.Write(rmiID);

			Marshaler.Write(msg,min_elo);
			Marshaler.Write(msg,max_elo);
			Marshaler.Write(msg,loc_x);
			Marshaler.Write(msg,loc_y);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg,RmiName_FindMatchGame,(RmiID)3016);
		}

		public bool FindMatchGame(HostID[] remotes,RmiContext rmiContext, int min_elo, int max_elo, float loc_x, float loc_y)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3016;
			msg.Write(rmiID);

			Marshaler.Write(msg,min_elo);
			Marshaler.Write(msg,max_elo);
			Marshaler.Write(msg,loc_x);
			Marshaler.Write(msg,loc_y);

			return RmiSend(remotes,rmiContext,msg,RmiName_FindMatchGame,(RmiID)3016);
		}
		
		/// <summary>
		/// Writes one uint room_number after id 3017, the same type JoinRoom uses for its room
		/// number.
		/// </summary>
		public bool RejoinGame(HostID remote,RmiContext rmiContext, uint room_number)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3017;
			msg.Write(rmiID);

			Marshaler.Write(msg,room_number);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg,RmiName_RejoinGame,(RmiID)3017);
		}

		public bool RejoinGame(HostID[] remotes,RmiContext rmiContext, uint room_number)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3017;
			msg.Write(rmiID);

			Marshaler.Write(msg,room_number);

			return RmiSend(remotes,rmiContext,msg,RmiName_RejoinGame,(RmiID)3017);
		}
		
		/// <summary>
		/// stage_lv is a short, so its Marshaler overload writes a short-sized value; widening the
		/// parameter type would change the layout. option is an enum and goes through grmar.
		/// </summary>
		public bool LoadScene(HostID remote,RmiContext rmiContext, int stage_id, short stage_lv, eLoadSceneOption option)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3018;
			msg.Write(rmiID);

			Marshaler.Write(msg,stage_id);
			Marshaler.Write(msg,stage_lv);
			grmar.Write(msg,option);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg,RmiName_LoadScene,(RmiID)3018);
		}

		public bool LoadScene(HostID[] remotes,RmiContext rmiContext, int stage_id, short stage_lv, eLoadSceneOption option)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3018;
			msg.Write(rmiID);

			Marshaler.Write(msg,stage_id);
			Marshaler.Write(msg,stage_lv);
			grmar.Write(msg,option);

			return RmiSend(remotes,rmiContext,msg,RmiName_LoadScene,(RmiID)3018);
		}
		
		/// <summary>
		/// Sends one opaque ByteArray after id 3019; this class never looks inside room_data.
		/// </summary>
		public bool UpdateRoomData(HostID remote,RmiContext rmiContext, ByteArray room_data)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3019;
			msg.Write(rmiID);

			Marshaler.Write(msg,room_data);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg,RmiName_UpdateRoomData,(RmiID)3019);
		}

		public bool UpdateRoomData(HostID[] remotes,RmiContext rmiContext, ByteArray room_data)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3019;
			msg.Write(rmiID);

			Marshaler.Write(msg,room_data);

			return RmiSend(remotes,rmiContext,msg,RmiName_UpdateRoomData,(RmiID)3019);
		}
		
		/// <summary>
		/// The enum idx goes first through grmar, then the ByteArray through Marshaler. The
		/// receiver needs idx before it can tell which player-data slot the bytes belong to.
		/// </summary>
		public bool UpdatePlayerData(HostID remote,RmiContext rmiContext, ePlayerDataIndex idx, ByteArray player_data)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3020;
			msg.Write(rmiID);

			grmar.Write(msg,idx);
			Marshaler.Write(msg,player_data);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg,RmiName_UpdatePlayerData,(RmiID)3020);
		}

		public bool UpdatePlayerData(HostID[] remotes,RmiContext rmiContext, ePlayerDataIndex idx, ByteArray player_data)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3020;
			msg.Write(rmiID);

			grmar.Write(msg,idx);
			Marshaler.Write(msg,player_data);

			return RmiSend(remotes,rmiContext,msg,RmiName_UpdatePlayerData,(RmiID)3020);
		}
		
		/// <summary>
		/// Sends an int-keyed Dictionary of ByteArray through grmar. How entries are ordered and
		/// counted in the message is left entirely to grmar.
		/// </summary>
		public bool UpdateViewData(HostID remote,RmiContext rmiContext, System.Collections.Generic.Dictionary<int,ByteArray> view_data_map)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3021;
			msg.Write(rmiID);

			grmar.Write(msg,view_data_map);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg,RmiName_UpdateViewData,(RmiID)3021);
		}

		/// <summary>
		/// Same dictionary encoding as the single-target UpdateViewData, sent to every host in
		/// remotes.
		/// </summary>
		public bool UpdateViewData(HostID[] remotes,RmiContext rmiContext, System.Collections.Generic.Dictionary<int,ByteArray> view_data_map)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3021;
			msg.Write(rmiID);

			grmar.Write(msg,view_data_map);

			return RmiSend(remotes,rmiContext,msg,RmiName_UpdateViewData,(RmiID)3021);
		}
		
		/// <summary>
		/// CreateObject writes six fields after id 3022: the enum group, prefab_name, object_data,
		/// view_data, is_keymob and uniqueKey.
		/// </summary>
		public bool CreateObject(HostID remote,RmiContext rmiContext, eObjectGroup group, string prefab_name, ByteArray object_data, ByteArray view_data, bool is_keymob, int uniqueKey)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3022;
			msg.Write(rmiID);

			grmar.Write(msg,group);
			Marshaler.Write(msg,prefab_name);
			// object_data and view_data are both ByteArray, so swapping these two lines compiles
			// but would send each payload in the other's slot.
			Marshaler.Write(msg,object_data);
			Marshaler.Write(msg,view_data);
			Marshaler.Write(msg,is_keymob);
			Marshaler.Write(msg,uniqueKey);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg,RmiName_CreateObject,(RmiID)3022);
		}

		public bool CreateObject(HostID[] remotes,RmiContext rmiContext, eObjectGroup group, string prefab_name, ByteArray object_data, ByteArray view_data, bool is_keymob, int uniqueKey)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3022;
			msg.Write(rmiID);

			grmar.Write(msg,group);
			Marshaler.Write(msg,prefab_name);
			Marshaler.Write(msg,object_data);
			Marshaler.Write(msg,view_data);
			Marshaler.Write(msg,is_keymob);
			Marshaler.Write(msg,uniqueKey);

			return RmiSend(remotes,rmiContext,msg,RmiName_CreateObject,(RmiID)3022);
		}
		
		/// <summary>
		/// Sends a list of int view ids through grmar, so several objects can be named in one
		/// message.
		/// </summary>
		public bool DeleteObjects(HostID remote,RmiContext rmiContext, System.Collections.Generic.List<int> del_view_id_list)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3023;
			msg.Write(rmiID);

			grmar.Write(msg,del_view_id_list);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg,RmiName_DeleteObjects,(RmiID)3023);
		}

		public bool DeleteObjects(HostID[] remotes,RmiContext rmiContext, System.Collections.Generic.List<int> del_view_id_list)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3023;
			msg.Write(rmiID);

			grmar.Write(msg,del_view_id_list);

			return RmiSend(remotes,rmiContext,msg,RmiName_DeleteObjects,(RmiID)3023);
		}
		
		/// <summary>
		/// view_id is written first as an int, then the eLoadingState enum through grmar.
		/// </summary>
		public bool SetObjectLoadingState(HostID remote,RmiContext rmiContext, int view_id, eLoadingState state)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3024;
			msg.Write(rmiID);

			Marshaler.Write(msg,view_id);
			grmar.Write(msg,state);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg,RmiName_SetObjectLoadingState,(RmiID)3024);
		}

		public bool SetObjectLoadingState(HostID[] remotes,RmiContext rmiContext, int view_id, eLoadingState state)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3024;
			msg.Write(rmiID);

			Marshaler.Write(msg,view_id);
			grmar.Write(msg,state);

			return RmiSend(remotes,rmiContext,msg,RmiName_SetObjectLoadingState,(RmiID)3024);
		}
		
		/// <summary>
		/// Writes view_id and then a bool, both through Marshaler. The same view_id type is used by
		/// SetObjectLoadingState and GiveDamage.
		/// </summary>
		public bool SetObjectDead(HostID remote,RmiContext rmiContext, int view_id, bool is_dead)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3025;
			msg.Write(rmiID);

			Marshaler.Write(msg,view_id);
			Marshaler.Write(msg,is_dead);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg,RmiName_SetObjectDead,(RmiID)3025);
		}

		public bool SetObjectDead(HostID[] remotes,RmiContext rmiContext, int view_id, bool is_dead)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3025;
			msg.Write(rmiID);

			Marshaler.Write(msg,view_id);
			Marshaler.Write(msg,is_dead);

			return RmiSend(remotes,rmiContext,msg,RmiName_SetObjectDead,(RmiID)3025);
		}
		
		/// <summary>
		/// Sends the bare id 3026 with nothing after it.
		/// </summary>
		public bool GameAlive(HostID remote,RmiContext rmiContext)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3026;
			msg.Write(rmiID);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg,RmiName_GameAlive,(RmiID)3026);
		}

		public bool GameAlive(HostID[] remotes,RmiContext rmiContext)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3026;
			msg.Write(rmiID);

			return RmiSend(remotes,rmiContext,msg,RmiName_GameAlive,(RmiID)3026);
		}
		
		/// <summary>
		/// Takes the same dictionary type as UpdateViewData and encodes it the same way. Only the
		/// id (3027 here, 3021 there) tells the two messages apart.
		/// </summary>
		public bool EchoMap(HostID remote,RmiContext rmiContext, System.Collections.Generic.Dictionary<int,ByteArray> data_map)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3027;
			msg.Write(rmiID);

			grmar.Write(msg,data_map);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg,RmiName_EchoMap,(RmiID)3027);
		}

		public bool EchoMap(HostID[] remotes,RmiContext rmiContext, System.Collections.Generic.Dictionary<int,ByteArray> data_map)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3027;
			msg.Write(rmiID);

			grmar.Write(msg,data_map);

			return RmiSend(remotes,rmiContext,msg,RmiName_EchoMap,(RmiID)3027);
		}
		
		/// <summary>
		/// Sends the bare id 3028; no room number or mode value is included.
		/// </summary>
		public bool SwitchToPublicMode(HostID remote,RmiContext rmiContext)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3028;
			msg.Write(rmiID);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg,RmiName_SwitchToPublicMode,(RmiID)3028);
		}

		public bool SwitchToPublicMode(HostID[] remotes,RmiContext rmiContext)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3028;
			msg.Write(rmiID);

			return RmiSend(remotes,rmiContext,msg,RmiName_SwitchToPublicMode,(RmiID)3028);
		}
		
		/// <summary>
		/// Writes the bool isRetry first and then the hero list through grmar. The hero list is
		/// written even when isRetry is false.
		/// </summary>
		public bool IsRetryGame(HostID remote,RmiContext rmiContext, bool isRetry, System.Collections.Generic.List<PkHeroInfo> my_heroes)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3029;
			msg.Write(rmiID);

			Marshaler.Write(msg,isRetry);
			grmar.Write(msg,my_heroes);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg,RmiName_IsRetryGame,(RmiID)3029);
		}

		public bool IsRetryGame(HostID[] remotes,RmiContext rmiContext, bool isRetry, System.Collections.Generic.List<PkHeroInfo> my_heroes)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3029;
			msg.Write(rmiID);

			Marshaler.Write(msg,isRetry);
			grmar.Write(msg,my_heroes);

			return RmiSend(remotes,rmiContext,msg,RmiName_IsRetryGame,(RmiID)3029);
		}
		
		/// <summary>
		/// GiveDamage writes orig_view_id, target_view_id and damage, all ints, then a ByteArray.
		/// Because the three ints share a type, only these lines keep source and target apart.
		/// </summary>
		public bool GiveDamage(HostID remote,RmiContext rmiContext, int orig_view_id, int target_view_id, int damage, ByteArray data)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3030;
			msg.Write(rmiID);

			Marshaler.Write(msg,orig_view_id);
			Marshaler.Write(msg,target_view_id);
			Marshaler.Write(msg,damage);
			Marshaler.Write(msg,data);

			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext,msg,RmiName_GiveDamage,(RmiID)3030);
		}

		/// <summary>
		/// Same layout as the single-target GiveDamage. For example, remotes [a, b] both receive id
		/// 3030 followed by the same four fields.
		/// </summary>
		public bool GiveDamage(HostID[] remotes,RmiContext rmiContext, int orig_view_id, int target_view_id, int damage, ByteArray data)
		{
			Message msg = new Message();
			msg.SimplePacketMode = base.core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3030;
			msg.Write(rmiID);

			Marshaler.Write(msg,orig_view_id);
			Marshaler.Write(msg,target_view_id);
			Marshaler.Write(msg,damage);
			Marshaler.Write(msg,data);

			return RmiSend(remotes,rmiContext,msg,RmiName_GiveDamage,(RmiID)3030);
		}
		

		/// <summary>
		/// Returns the shared Common.RmiIDList instead of building a list here. The ids 3001 to
		/// 3030 written in this class and that list are kept separately, so adding or renumbering a
		/// call touches both.
		/// </summary>
		public override RmiID[] GetRmiIDList()
		{
			return (Common.RmiIDList);
		}
	}
}
