using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Nettention.Proud;

namespace GameRoomServerS2C
{
/// <summary>
/// Proxy class of S2C RMIs. There are two copies in the generated code. Proxy for Common RMIs and this one.
/// Common proxy is RmiProxy that represents a certain side. For e.g. in the game server this proxy represents server<br>
/// This Proxy is a proxy class for common RMIs between game server.<br>
/// The reason why this proxy is divided (not totally one proxy) is the RMIs must be separated by their directions so no fatal direction mismatch problem happen.
/// </summary>
class Proxy : RmiProxy
{
		// For preventing collision Common RMI names and Single RMI names.
		private const String RmiName_SendFail = "SendFail";
		private const String RmiName_LoginResult = "LoginResult";
		private const String RmiName_CreateRoomResult = "CreateRoomResult";
		private const String RmiName_JoinRoomResult = "JoinRoomResult";
		private const String RmiName_JoinNewPlayerNotify = "JoinNewPlayerNotify";
		private const String RmiName_ExitRoomNotify = "ExitRoomNotify";
		private const String RmiName_ChangeRoomOwnerNotify = "ChangeRoomOwnerNotify";
		private const String RmiName_KickRoomMemberNofity = "KickRoomMemberNofity";
		private const String RmiName_PartyChatNotify = "PartyChatNotify";
		private const String RmiName_GetRoomListResult = "GetRoomListResult";
		private const String RmiName_SetStageNotify = "SetStageNotify";
		private const String RmiName_SetHeroNotify = "SetHeroNotify";
		private const String RmiName_SetReadyNotify = "SetReadyNotify";
		private const String RmiName_StartGameNotify = "StartGameNotify";
		private const String RmiName_GameOverNotify = "GameOverNotify";
		private const String RmiName_GameOverNotifyPVP = "GameOverNotifyPVP";
		private const String RmiName_GameOverNotifyBattleWorld = "GameOverNotifyBattleWorld";
		private const String RmiName_StartFindingMatchGameNotify = "StartFindingMatchGameNotify";
		private const String RmiName_EndFindingMatchGameNotify = "EndFindingMatchGameNotify";
		private const String RmiName_RejoinGameResult = "RejoinGameResult";
		private const String RmiName_RejoinGameNotify = "RejoinGameNotify";
		private const String RmiName_LoseSignalOnGameNotify = "LoseSignalOnGameNotify";
		private const String RmiName_LoadSceneResult = "LoadSceneResult";
		private const String RmiName_LoadSceneNotify = "LoadSceneNotify";
		private const String RmiName_UpdateRoomDataResult = "UpdateRoomDataResult";
		private const String RmiName_UpdateRoomDataNotify = "UpdateRoomDataNotify";
		private const String RmiName_UpdatePlayerDataResult = "UpdatePlayerDataResult";
		private const String RmiName_UpdatePlayerDataNotify = "UpdatePlayerDataNotify";
		private const String RmiName_UpdateViewDataResult = "UpdateViewDataResult";
		private const String RmiName_UpdateViewDataNotify = "UpdateViewDataNotify";
		private const String RmiName_CreateObjectResult = "CreateObjectResult";
		private const String RmiName_CreateObjectNotify = "CreateObjectNotify";
		private const String RmiName_DeleteObjectsResult = "DeleteObjectsResult";
		private const String RmiName_DeleteObjectsNotify = "DeleteObjectsNotify";
		private const String RmiName_SetObjectLoadingStateResult = "SetObjectLoadingStateResult";
		private const String RmiName_SetObjectLoadingStateNotify = "SetObjectLoadingStateNotify";
		private const String RmiName_SetObjectDeadResult = "SetObjectDeadResult";
		private const String RmiName_SetObjectDeadNotify = "SetObjectDeadNotify";
		private const String RmiName_RevivePlayerObjectNotify = "RevivePlayerObjectNotify";
		private const String RmiName_LoadLevelCompleteNotify = "LoadLevelCompleteNotify";
		private const String RmiName_EchoMapResult = "EchoMapResult";
		private const String RmiName_SwitchToPublicModeNotify = "SwitchToPublicModeNotify";
		private const String RmiName_RetryGameNotify = "RetryGameNotify";
		private const String RmiName_RetryGamePrepareNotify = "RetryGamePrepareNotify";
		private const String RmiName_GiveDamageNotify = "GiveDamageNotify";
		private const String RmiName_NotifyWaitMatching = "NotifyWaitMatching";
		private const String RmiName_NotifyFailMatching = "NotifyFailMatching";
		private const String RmiName_NotifySuccessMatching = "NotifySuccessMatching";
		private const String RmiName_NotifySinglePlayPVP = "NotifySinglePlayPVP";
		private const String RmiName_NotifyAutoMatchResult = "NotifyAutoMatchResult";
		private const String RmiName_NotifyAutoMatchSuccess = "NotifyAutoMatchSuccess";

	
/// <summary>
/// First RMI member to prevent collision RMI names between common RMIs and RMIs of this proxy class..
/// </summary>
	private const String RmiName_First = RmiName_SendFail;
	public Proxy()
	{
	}

/// <summary>
/// RMI declarations for S2C RMI functions
/// </summary>
/// 
	public bool SendFail( HostID remote,RmiContext rmiContext,int rmi_code,eErrorCode error_code)
	{
		// SendFail for one host. Every sender here follows the same steps. It creates a fresh
		// Message and copies the packet mode from core before any data is written. It writes the
		// RmiID first, then each parameter in the order the signature lists them, and hands the
		// message to RmiSend. The receiving side must read the fields in exactly this order.
		// Swapping two Write calls compiles fine but silently changes the layout on the wire.
		Message iii = new Message();
		// The mode is read from core on every call rather than cached, so a change to core's
		// packet mode takes effect from the next message built.
		iii.SimplePacketMode = core.IsSimplePacketMode();
		// The ID is held in one local so that the same value is both written into the message and
		// passed to RmiSend. Each method keeps its own literal, so the two uses must stay equal
		// when an ID is changed.
		RmiID __rmiIDSendFail = (RmiID)4001;
		iii.Write(__rmiIDSendFail);
		// The split of serializers by type holds across every method. Built-in values, strings,
		// HostID and ByteArray go through Marshaler. Enums, lists, dictionaries and the Pkt/Pk
		// structures go through grmar. So rmi_code, an int, uses Marshaler, and error_code, an
		// eErrorCode, uses grmar.
		Marshaler.Write(iii,rmi_code);
		grmar.Write(iii,error_code);

		// The single-host overload wraps remote in a one-element array, so a host h becomes { h }
		// at index 0. Both overloads then reach RmiSend through the same array-taking call.
		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		// The bool comes straight from RmiSend. The method adds no checks of its own, so any false
		// result originates there.
		return RmiSend(remotes,rmiContext,iii,RmiName_SendFail, __rmiIDSendFail);
	}

	/// <summary>
	/// Array overload of SendFail. It builds the same bytes as the single-host form above and
	/// passes the caller's array to RmiSend as given, without copying it. One message is therefore
	/// addressed to every host listed.
	/// </summary>
	public bool SendFail( HostID[] remotes,RmiContext rmiContext,int rmi_code,eErrorCode error_code)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDSendFail = (RmiID)4001;
		iii.Write(__rmiIDSendFail);
		Marshaler.Write(iii,rmi_code);
		// The code goes before the error here. SendFail is one of the few RMIs whose eErrorCode is
		// not the first field after the ID.
		grmar.Write(iii,error_code);

		return RmiSend(remotes,rmiContext,iii,RmiName_SendFail, __rmiIDSendFail);
	}
	/// <summary>
	/// LoginResult's body is just ID 4002 followed by one eErrorCode, which makes it the smallest
	/// payload in the file after SwitchToPublicModeNotify.
	/// </summary>
	public bool LoginResult( HostID remote,RmiContext rmiContext,eErrorCode result)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDLoginResult = (RmiID)4002;
		iii.Write(__rmiIDLoginResult);
		grmar.Write(iii,result);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_LoginResult, __rmiIDLoginResult);
	}

	/// <summary>
	/// Array form of LoginResult. It has the same single-field layout and delivers one identical
	/// result to every host in remotes.
	/// </summary>
	public bool LoginResult( HostID[] remotes,RmiContext rmiContext,eErrorCode result)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDLoginResult = (RmiID)4002;
		iii.Write(__rmiIDLoginResult);
		grmar.Write(iii,result);

		return RmiSend(remotes,rmiContext,iii,RmiName_LoginResult, __rmiIDLoginResult);
	}
	/// <summary>
	/// CreateRoomResult writes result, then room_info, then room_user_list. JoinRoomResult uses the
	/// same three types in the same order under ID 4004, so only the ID distinguishes the two
	/// messages on the wire.
	/// </summary>
	public bool CreateRoomResult( HostID remote,RmiContext rmiContext,eErrorCode result,PktRoomInfo room_info,List<PktRoomUserInfo> room_user_list)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDCreateRoomResult = (RmiID)4003;
		iii.Write(__rmiIDCreateRoomResult);
		grmar.Write(iii,result);
		grmar.Write(iii,room_info);
		grmar.Write(iii,room_user_list);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_CreateRoomResult, __rmiIDCreateRoomResult);
	}

	/// <summary>
	/// Array form of CreateRoomResult. Every listed host receives the same room snapshot, including
	/// the full user list.
	/// </summary>
	public bool CreateRoomResult( HostID[] remotes,RmiContext rmiContext,eErrorCode result,PktRoomInfo room_info,List<PktRoomUserInfo> room_user_list)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDCreateRoomResult = (RmiID)4003;
		iii.Write(__rmiIDCreateRoomResult);
		grmar.Write(iii,result);
		grmar.Write(iii,room_info);
		grmar.Write(iii,room_user_list);

		return RmiSend(remotes,rmiContext,iii,RmiName_CreateRoomResult, __rmiIDCreateRoomResult);
	}
	/// <summary>
	/// JoinRoomResult has the same field layout as CreateRoomResult but carries ID 4004. A receiver
	/// therefore sees a join reply and a create reply as differently tagged messages with identical
	/// bodies.
	/// </summary>
	public bool JoinRoomResult( HostID remote,RmiContext rmiContext,eErrorCode result,PktRoomInfo room_info,List<PktRoomUserInfo> room_user_list)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDJoinRoomResult = (RmiID)4004;
		iii.Write(__rmiIDJoinRoomResult);
		grmar.Write(iii,result);
		grmar.Write(iii,room_info);
		grmar.Write(iii,room_user_list);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_JoinRoomResult, __rmiIDJoinRoomResult);
	}

	/// <summary>
	/// Array form of JoinRoomResult. The three fields are written once and sent to all hosts in
	/// remotes.
	/// </summary>
	public bool JoinRoomResult( HostID[] remotes,RmiContext rmiContext,eErrorCode result,PktRoomInfo room_info,List<PktRoomUserInfo> room_user_list)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDJoinRoomResult = (RmiID)4004;
		iii.Write(__rmiIDJoinRoomResult);
		grmar.Write(iii,result);
		grmar.Write(iii,room_info);
		grmar.Write(iii,room_user_list);

		return RmiSend(remotes,rmiContext,iii,RmiName_JoinRoomResult, __rmiIDJoinRoomResult);
	}
	/// <summary>
	/// JoinNewPlayerNotify carries a single PktRoomUserInfo written through grmar, with no error
	/// code and no room info.
	/// </summary>
	public bool JoinNewPlayerNotify( HostID remote,RmiContext rmiContext,PktRoomUserInfo new_player_info)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDJoinNewPlayerNotify = (RmiID)4005;
		iii.Write(__rmiIDJoinNewPlayerNotify);
		grmar.Write(iii,new_player_info);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_JoinNewPlayerNotify, __rmiIDJoinNewPlayerNotify);
	}

	/// <summary>
	/// Array form of JoinNewPlayerNotify. Passing several hosts sends the one new-player record to
	/// each of them.
	/// </summary>
	public bool JoinNewPlayerNotify( HostID[] remotes,RmiContext rmiContext,PktRoomUserInfo new_player_info)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDJoinNewPlayerNotify = (RmiID)4005;
		iii.Write(__rmiIDJoinNewPlayerNotify);
		grmar.Write(iii,new_player_info);

		return RmiSend(remotes,rmiContext,iii,RmiName_JoinNewPlayerNotify, __rmiIDJoinNewPlayerNotify);
	}
	/// <summary>
	/// ExitRoomNotify writes two ulongs first, exi_uid then changed_host_uid, both through
	/// Marshaler, followed by the view ID list through grmar. Because both uids share a type,
	/// swapping them would still compile but would swap their meaning at the receiver.
	/// </summary>
	public bool ExitRoomNotify( HostID remote,RmiContext rmiContext,ulong exi_uid,ulong changed_host_uid,List<int> del_view_id_list)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDExitRoomNotify = (RmiID)4006;
		iii.Write(__rmiIDExitRoomNotify);
		Marshaler.Write(iii,exi_uid);
		Marshaler.Write(iii,changed_host_uid);
		grmar.Write(iii,del_view_id_list);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_ExitRoomNotify, __rmiIDExitRoomNotify);
	}

	/// <summary>
	/// Array form of ExitRoomNotify. It keeps the exi_uid, changed_host_uid, del_view_id_list
	/// order.
	/// </summary>
	public bool ExitRoomNotify( HostID[] remotes,RmiContext rmiContext,ulong exi_uid,ulong changed_host_uid,List<int> del_view_id_list)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDExitRoomNotify = (RmiID)4006;
		iii.Write(__rmiIDExitRoomNotify);
		Marshaler.Write(iii,exi_uid);
		Marshaler.Write(iii,changed_host_uid);
		grmar.Write(iii,del_view_id_list);

		return RmiSend(remotes,rmiContext,iii,RmiName_ExitRoomNotify, __rmiIDExitRoomNotify);
	}
	/// <summary>
	/// ChangeRoomOwnerNotify carries only one ulong, changed_host_uid. It is the same value that
	/// ExitRoomNotify and LoseSignalOnGameNotify also carry alongside their other fields.
	/// </summary>
	public bool ChangeRoomOwnerNotify( HostID remote,RmiContext rmiContext,ulong changed_host_uid)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDChangeRoomOwnerNotify = (RmiID)4007;
		iii.Write(__rmiIDChangeRoomOwnerNotify);
		Marshaler.Write(iii,changed_host_uid);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_ChangeRoomOwnerNotify, __rmiIDChangeRoomOwnerNotify);
	}

	/// <summary>
	/// Array form of ChangeRoomOwnerNotify, sending the one ulong to every listed host.
	/// </summary>
	public bool ChangeRoomOwnerNotify( HostID[] remotes,RmiContext rmiContext,ulong changed_host_uid)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDChangeRoomOwnerNotify = (RmiID)4007;
		iii.Write(__rmiIDChangeRoomOwnerNotify);
		Marshaler.Write(iii,changed_host_uid);

		return RmiSend(remotes,rmiContext,iii,RmiName_ChangeRoomOwnerNotify, __rmiIDChangeRoomOwnerNotify);
	}
	/// <summary>
	/// The method name KickRoomMemberNofity matches its RmiName string letter for letter. The body
	/// is kick_uid through Marshaler followed by the list of view IDs through grmar, the same tail
	/// as ExitRoomNotify.
	/// </summary>
	public bool KickRoomMemberNofity( HostID remote,RmiContext rmiContext,ulong kick_uid,List<int> del_view_id_list)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDKickRoomMemberNofity = (RmiID)4008;
		iii.Write(__rmiIDKickRoomMemberNofity);
		Marshaler.Write(iii,kick_uid);
		grmar.Write(iii,del_view_id_list);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_KickRoomMemberNofity, __rmiIDKickRoomMemberNofity);
	}

	/// <summary>
	/// Array form of KickRoomMemberNofity, with the same uid-then-list layout.
	/// </summary>
	public bool KickRoomMemberNofity( HostID[] remotes,RmiContext rmiContext,ulong kick_uid,List<int> del_view_id_list)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDKickRoomMemberNofity = (RmiID)4008;
		iii.Write(__rmiIDKickRoomMemberNofity);
		Marshaler.Write(iii,kick_uid);
		grmar.Write(iii,del_view_id_list);

		return RmiSend(remotes,rmiContext,iii,RmiName_KickRoomMemberNofity, __rmiIDKickRoomMemberNofity);
	}
	/// <summary>
	/// PartyChatNotify writes uid, msg and type, all through Marshaler. type is a plain int rather
	/// than an enum, so it does not go through grmar as the eErrorCode fields do.
	/// </summary>
	public bool PartyChatNotify( HostID remote,RmiContext rmiContext,ulong uid,String msg,int type)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDPartyChatNotify = (RmiID)4009;
		iii.Write(__rmiIDPartyChatNotify);
		Marshaler.Write(iii,uid);
		Marshaler.Write(iii,msg);
		Marshaler.Write(iii,type);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_PartyChatNotify, __rmiIDPartyChatNotify);
	}

	/// <summary>
	/// Array form of PartyChatNotify. One chat line is built once and sent to each listed host.
	/// </summary>
	public bool PartyChatNotify( HostID[] remotes,RmiContext rmiContext,ulong uid,String msg,int type)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDPartyChatNotify = (RmiID)4009;
		iii.Write(__rmiIDPartyChatNotify);
		Marshaler.Write(iii,uid);
		Marshaler.Write(iii,msg);
		Marshaler.Write(iii,type);

		return RmiSend(remotes,rmiContext,iii,RmiName_PartyChatNotify, __rmiIDPartyChatNotify);
	}
	/// <summary>
	/// GetRoomListResult carries only a List of int through grmar and has no eErrorCode. The Result
	/// suffix alone therefore does not promise a leading error code.
	/// </summary>
	public bool GetRoomListResult( HostID remote,RmiContext rmiContext,List<int> rooms)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDGetRoomListResult = (RmiID)4010;
		iii.Write(__rmiIDGetRoomListResult);
		grmar.Write(iii,rooms);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_GetRoomListResult, __rmiIDGetRoomListResult);
	}

	/// <summary>
	/// Array form of GetRoomListResult, with the same single-list body.
	/// </summary>
	public bool GetRoomListResult( HostID[] remotes,RmiContext rmiContext,List<int> rooms)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDGetRoomListResult = (RmiID)4010;
		iii.Write(__rmiIDGetRoomListResult);
		grmar.Write(iii,rooms);

		return RmiSend(remotes,rmiContext,iii,RmiName_GetRoomListResult, __rmiIDGetRoomListResult);
	}
	/// <summary>
	/// SetStageNotify carries one int, stage_id, after ID 4011.
	/// </summary>
	public bool SetStageNotify( HostID remote,RmiContext rmiContext,int stage_id)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDSetStageNotify = (RmiID)4011;
		iii.Write(__rmiIDSetStageNotify);
		Marshaler.Write(iii,stage_id);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_SetStageNotify, __rmiIDSetStageNotify);
	}

	/// <summary>
	/// Array form of SetStageNotify.
	/// </summary>
	public bool SetStageNotify( HostID[] remotes,RmiContext rmiContext,int stage_id)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDSetStageNotify = (RmiID)4011;
		iii.Write(__rmiIDSetStageNotify);
		Marshaler.Write(iii,stage_id);

		return RmiSend(remotes,rmiContext,iii,RmiName_SetStageNotify, __rmiIDSetStageNotify);
	}
	/// <summary>
	/// SetHeroNotify writes the ulong uid through Marshaler, then the PkHeroInfo list through
	/// grmar. The uid says whose heroes the list describes.
	/// </summary>
	public bool SetHeroNotify( HostID remote,RmiContext rmiContext,ulong uid,List<PkHeroInfo> my_heroes)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDSetHeroNotify = (RmiID)4012;
		iii.Write(__rmiIDSetHeroNotify);
		Marshaler.Write(iii,uid);
		grmar.Write(iii,my_heroes);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_SetHeroNotify, __rmiIDSetHeroNotify);
	}

	/// <summary>
	/// Array form of SetHeroNotify, sending one uid and hero list to every host in remotes.
	/// </summary>
	public bool SetHeroNotify( HostID[] remotes,RmiContext rmiContext,ulong uid,List<PkHeroInfo> my_heroes)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDSetHeroNotify = (RmiID)4012;
		iii.Write(__rmiIDSetHeroNotify);
		Marshaler.Write(iii,uid);
		grmar.Write(iii,my_heroes);

		return RmiSend(remotes,rmiContext,iii,RmiName_SetHeroNotify, __rmiIDSetHeroNotify);
	}
	/// <summary>
	/// SetReadyNotify writes uid then is_ready, both through Marshaler. A host receiving it learns
	/// one player's ready flag per message.
	/// </summary>
	public bool SetReadyNotify( HostID remote,RmiContext rmiContext,ulong uid,bool is_ready)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDSetReadyNotify = (RmiID)4013;
		iii.Write(__rmiIDSetReadyNotify);
		Marshaler.Write(iii,uid);
		Marshaler.Write(iii,is_ready);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_SetReadyNotify, __rmiIDSetReadyNotify);
	}

	/// <summary>
	/// Array form of SetReadyNotify.
	/// </summary>
	public bool SetReadyNotify( HostID[] remotes,RmiContext rmiContext,ulong uid,bool is_ready)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDSetReadyNotify = (RmiID)4013;
		iii.Write(__rmiIDSetReadyNotify);
		Marshaler.Write(iii,uid);
		Marshaler.Write(iii,is_ready);

		return RmiSend(remotes,rmiContext,iii,RmiName_SetReadyNotify, __rmiIDSetReadyNotify);
	}
	/// <summary>
	/// StartGameNotify writes result through grmar, then play_time_ms as a ulong through Marshaler.
	/// </summary>
	public bool StartGameNotify( HostID remote,RmiContext rmiContext,eErrorCode result,ulong play_time_ms)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDStartGameNotify = (RmiID)4014;
		iii.Write(__rmiIDStartGameNotify);
		grmar.Write(iii,result);
		Marshaler.Write(iii,play_time_ms);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_StartGameNotify, __rmiIDStartGameNotify);
	}

	/// <summary>
	/// Array form of StartGameNotify, with the same result-then-time layout.
	/// </summary>
	public bool StartGameNotify( HostID[] remotes,RmiContext rmiContext,eErrorCode result,ulong play_time_ms)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDStartGameNotify = (RmiID)4014;
		iii.Write(__rmiIDStartGameNotify);
		grmar.Write(iii,result);
		Marshaler.Write(iii,play_time_ms);

		return RmiSend(remotes,rmiContext,iii,RmiName_StartGameNotify, __rmiIDStartGameNotify);
	}
	/// <summary>
	/// GameOverNotify writes four fields: result, is_success, retry_wait_ms and user_list. The bool
	/// sits second here, while the PVP and BattleWorld variants put their bool last.
	/// </summary>
	public bool GameOverNotify( HostID remote,RmiContext rmiContext,eErrorCode result,bool is_success,ulong retry_wait_ms,List<PktRoomUserInfo> user_list)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDGameOverNotify = (RmiID)4015;
		iii.Write(__rmiIDGameOverNotify);
		grmar.Write(iii,result);
		Marshaler.Write(iii,is_success);
		Marshaler.Write(iii,retry_wait_ms);
		grmar.Write(iii,user_list);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_GameOverNotify, __rmiIDGameOverNotify);
	}

	/// <summary>
	/// Array form of GameOverNotify. Every listed host receives the same four fields in the same
	/// order.
	/// </summary>
	public bool GameOverNotify( HostID[] remotes,RmiContext rmiContext,eErrorCode result,bool is_success,ulong retry_wait_ms,List<PktRoomUserInfo> user_list)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDGameOverNotify = (RmiID)4015;
		iii.Write(__rmiIDGameOverNotify);
		grmar.Write(iii,result);
		Marshaler.Write(iii,is_success);
		Marshaler.Write(iii,retry_wait_ms);
		grmar.Write(iii,user_list);

		return RmiSend(remotes,rmiContext,iii,RmiName_GameOverNotify, __rmiIDGameOverNotify);
	}
	/// <summary>
	/// GameOverNotifyPVP writes result, lose_uid, user_list and then is_timeout. Its bool comes
	/// after the list, unlike GameOverNotify.
	/// </summary>
	public bool GameOverNotifyPVP( HostID remote,RmiContext rmiContext,eErrorCode result,ulong lose_uid,List<PktRoomUserInfo> user_list,bool is_timeout)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDGameOverNotifyPVP = (RmiID)4016;
		iii.Write(__rmiIDGameOverNotifyPVP);
		grmar.Write(iii,result);
		Marshaler.Write(iii,lose_uid);
		grmar.Write(iii,user_list);
		Marshaler.Write(iii,is_timeout);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_GameOverNotifyPVP, __rmiIDGameOverNotifyPVP);
	}

	/// <summary>
	/// Array form of GameOverNotifyPVP.
	/// </summary>
	public bool GameOverNotifyPVP( HostID[] remotes,RmiContext rmiContext,eErrorCode result,ulong lose_uid,List<PktRoomUserInfo> user_list,bool is_timeout)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDGameOverNotifyPVP = (RmiID)4016;
		iii.Write(__rmiIDGameOverNotifyPVP);
		grmar.Write(iii,result);
		Marshaler.Write(iii,lose_uid);
		grmar.Write(iii,user_list);
		Marshaler.Write(iii,is_timeout);

		return RmiSend(remotes,rmiContext,iii,RmiName_GameOverNotifyPVP, __rmiIDGameOverNotifyPVP);
	}
	/// <summary>
	/// GameOverNotifyBattleWorld has exactly the same parameters and write order as
	/// GameOverNotifyPVP. Only ID 4017 and its RmiName separate the two on the wire.
	/// </summary>
	public bool GameOverNotifyBattleWorld( HostID remote,RmiContext rmiContext,eErrorCode result,ulong lose_uid,List<PktRoomUserInfo> user_list,bool is_timeout)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDGameOverNotifyBattleWorld = (RmiID)4017;
		iii.Write(__rmiIDGameOverNotifyBattleWorld);
		grmar.Write(iii,result);
		Marshaler.Write(iii,lose_uid);
		grmar.Write(iii,user_list);
		Marshaler.Write(iii,is_timeout);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_GameOverNotifyBattleWorld, __rmiIDGameOverNotifyBattleWorld);
	}

	/// <summary>
	/// Array form of GameOverNotifyBattleWorld.
	/// </summary>
	public bool GameOverNotifyBattleWorld( HostID[] remotes,RmiContext rmiContext,eErrorCode result,ulong lose_uid,List<PktRoomUserInfo> user_list,bool is_timeout)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDGameOverNotifyBattleWorld = (RmiID)4017;
		iii.Write(__rmiIDGameOverNotifyBattleWorld);
		grmar.Write(iii,result);
		Marshaler.Write(iii,lose_uid);
		grmar.Write(iii,user_list);
		Marshaler.Write(iii,is_timeout);

		return RmiSend(remotes,rmiContext,iii,RmiName_GameOverNotifyBattleWorld, __rmiIDGameOverNotifyBattleWorld);
	}
	/// <summary>
	/// StartFindingMatchGameNotify and EndFindingMatchGameNotify both carry a single eErrorCode.
	/// They differ only in ID, 4018 versus 4019.
	/// </summary>
	public bool StartFindingMatchGameNotify( HostID remote,RmiContext rmiContext,eErrorCode result)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDStartFindingMatchGameNotify = (RmiID)4018;
		iii.Write(__rmiIDStartFindingMatchGameNotify);
		grmar.Write(iii,result);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_StartFindingMatchGameNotify, __rmiIDStartFindingMatchGameNotify);
	}

	/// <summary>
	/// Array form of StartFindingMatchGameNotify.
	/// </summary>
	public bool StartFindingMatchGameNotify( HostID[] remotes,RmiContext rmiContext,eErrorCode result)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDStartFindingMatchGameNotify = (RmiID)4018;
		iii.Write(__rmiIDStartFindingMatchGameNotify);
		grmar.Write(iii,result);

		return RmiSend(remotes,rmiContext,iii,RmiName_StartFindingMatchGameNotify, __rmiIDStartFindingMatchGameNotify);
	}
	/// <summary>
	/// EndFindingMatchGameNotify has a result-only body under ID 4019, the counterpart of
	/// StartFindingMatchGameNotify.
	/// </summary>
	public bool EndFindingMatchGameNotify( HostID remote,RmiContext rmiContext,eErrorCode result)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDEndFindingMatchGameNotify = (RmiID)4019;
		iii.Write(__rmiIDEndFindingMatchGameNotify);
		grmar.Write(iii,result);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_EndFindingMatchGameNotify, __rmiIDEndFindingMatchGameNotify);
	}

	/// <summary>
	/// Array form of EndFindingMatchGameNotify.
	/// </summary>
	public bool EndFindingMatchGameNotify( HostID[] remotes,RmiContext rmiContext,eErrorCode result)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDEndFindingMatchGameNotify = (RmiID)4019;
		iii.Write(__rmiIDEndFindingMatchGameNotify);
		grmar.Write(iii,result);

		return RmiSend(remotes,rmiContext,iii,RmiName_EndFindingMatchGameNotify, __rmiIDEndFindingMatchGameNotify);
	}
	/// <summary>
	/// RejoinGameResult has the largest body in the file. It writes result, room_info,
	/// room_user_list and then object_list, all through grmar, so the receiver gets room, members
	/// and scene objects in one message.
	/// </summary>
	public bool RejoinGameResult( HostID remote,RmiContext rmiContext,eErrorCode result,PktRoomInfo room_info,List<PktRoomUserInfo> room_user_list,List<PkSceneObjectInfo> object_list)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDRejoinGameResult = (RmiID)4020;
		iii.Write(__rmiIDRejoinGameResult);
		grmar.Write(iii,result);
		grmar.Write(iii,room_info);
		grmar.Write(iii,room_user_list);
		grmar.Write(iii,object_list);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_RejoinGameResult, __rmiIDRejoinGameResult);
	}

	/// <summary>
	/// Array form of RejoinGameResult, with the same four fields in the same order.
	/// </summary>
	public bool RejoinGameResult( HostID[] remotes,RmiContext rmiContext,eErrorCode result,PktRoomInfo room_info,List<PktRoomUserInfo> room_user_list,List<PkSceneObjectInfo> object_list)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDRejoinGameResult = (RmiID)4020;
		iii.Write(__rmiIDRejoinGameResult);
		grmar.Write(iii,result);
		grmar.Write(iii,room_info);
		grmar.Write(iii,room_user_list);
		grmar.Write(iii,object_list);

		return RmiSend(remotes,rmiContext,iii,RmiName_RejoinGameResult, __rmiIDRejoinGameResult);
	}
	/// <summary>
	/// RejoinGameNotify carries only the rejoining player's PktRoomUserInfo. Unlike
	/// RejoinGameResult, it has no error code and no room or object lists.
	/// </summary>
	public bool RejoinGameNotify( HostID remote,RmiContext rmiContext,PktRoomUserInfo player_info)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDRejoinGameNotify = (RmiID)4021;
		iii.Write(__rmiIDRejoinGameNotify);
		grmar.Write(iii,player_info);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_RejoinGameNotify, __rmiIDRejoinGameNotify);
	}

	/// <summary>
	/// Array form of RejoinGameNotify.
	/// </summary>
	public bool RejoinGameNotify( HostID[] remotes,RmiContext rmiContext,PktRoomUserInfo player_info)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDRejoinGameNotify = (RmiID)4021;
		iii.Write(__rmiIDRejoinGameNotify);
		grmar.Write(iii,player_info);

		return RmiSend(remotes,rmiContext,iii,RmiName_RejoinGameNotify, __rmiIDRejoinGameNotify);
	}
	/// <summary>
	/// LoseSignalOnGameNotify writes player_info through grmar, then changed_host_uid through
	/// Marshaler.
	/// </summary>
	public bool LoseSignalOnGameNotify( HostID remote,RmiContext rmiContext,PktRoomUserInfo player_info,ulong changed_host_uid)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDLoseSignalOnGameNotify = (RmiID)4022;
		iii.Write(__rmiIDLoseSignalOnGameNotify);
		grmar.Write(iii,player_info);
		Marshaler.Write(iii,changed_host_uid);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_LoseSignalOnGameNotify, __rmiIDLoseSignalOnGameNotify);
	}

	/// <summary>
	/// Array form of LoseSignalOnGameNotify.
	/// </summary>
	public bool LoseSignalOnGameNotify( HostID[] remotes,RmiContext rmiContext,PktRoomUserInfo player_info,ulong changed_host_uid)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDLoseSignalOnGameNotify = (RmiID)4022;
		iii.Write(__rmiIDLoseSignalOnGameNotify);
		grmar.Write(iii,player_info);
		Marshaler.Write(iii,changed_host_uid);

		return RmiSend(remotes,rmiContext,iii,RmiName_LoseSignalOnGameNotify, __rmiIDLoseSignalOnGameNotify);
	}
	/// <summary>
	/// LoadSceneResult writes result, then stage_id as an int, then stage_lv as a short. Because
	/// the parameter is declared short, Marshaler's short overload is chosen, and changing the type
	/// would pick a different overload and change the wire layout.
	/// </summary>
	public bool LoadSceneResult( HostID remote,RmiContext rmiContext,eErrorCode result,int stage_id,short stage_lv)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDLoadSceneResult = (RmiID)4023;
		iii.Write(__rmiIDLoadSceneResult);
		grmar.Write(iii,result);
		Marshaler.Write(iii,stage_id);
		Marshaler.Write(iii,stage_lv);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_LoadSceneResult, __rmiIDLoadSceneResult);
	}

	/// <summary>
	/// Array form of LoadSceneResult.
	/// </summary>
	public bool LoadSceneResult( HostID[] remotes,RmiContext rmiContext,eErrorCode result,int stage_id,short stage_lv)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDLoadSceneResult = (RmiID)4023;
		iii.Write(__rmiIDLoadSceneResult);
		grmar.Write(iii,result);
		Marshaler.Write(iii,stage_id);
		Marshaler.Write(iii,stage_lv);

		return RmiSend(remotes,rmiContext,iii,RmiName_LoadSceneResult, __rmiIDLoadSceneResult);
	}
	/// <summary>
	/// LoadSceneNotify carries the same stage_id and stage_lv pair as LoadSceneResult, but with no
	/// leading error code.
	/// </summary>
	public bool LoadSceneNotify( HostID remote,RmiContext rmiContext,int stage_id,short stage_lv)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDLoadSceneNotify = (RmiID)4024;
		iii.Write(__rmiIDLoadSceneNotify);
		Marshaler.Write(iii,stage_id);
		Marshaler.Write(iii,stage_lv);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_LoadSceneNotify, __rmiIDLoadSceneNotify);
	}

	/// <summary>
	/// Array form of LoadSceneNotify.
	/// </summary>
	public bool LoadSceneNotify( HostID[] remotes,RmiContext rmiContext,int stage_id,short stage_lv)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDLoadSceneNotify = (RmiID)4024;
		iii.Write(__rmiIDLoadSceneNotify);
		Marshaler.Write(iii,stage_id);
		Marshaler.Write(iii,stage_lv);

		return RmiSend(remotes,rmiContext,iii,RmiName_LoadSceneNotify, __rmiIDLoadSceneNotify);
	}
	/// <summary>
	/// UpdateRoomDataResult carries only result. In each Result/Notify pair in this class, the
	/// Result side starts with an eErrorCode and the Notify side carries only data.
	/// </summary>
	public bool UpdateRoomDataResult( HostID remote,RmiContext rmiContext,eErrorCode result)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDUpdateRoomDataResult = (RmiID)4025;
		iii.Write(__rmiIDUpdateRoomDataResult);
		grmar.Write(iii,result);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_UpdateRoomDataResult, __rmiIDUpdateRoomDataResult);
	}

	/// <summary>
	/// Array form of UpdateRoomDataResult.
	/// </summary>
	public bool UpdateRoomDataResult( HostID[] remotes,RmiContext rmiContext,eErrorCode result)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDUpdateRoomDataResult = (RmiID)4025;
		iii.Write(__rmiIDUpdateRoomDataResult);
		grmar.Write(iii,result);

		return RmiSend(remotes,rmiContext,iii,RmiName_UpdateRoomDataResult, __rmiIDUpdateRoomDataResult);
	}
	/// <summary>
	/// UpdateRoomDataNotify passes room_data as a ByteArray through Marshaler. This class writes
	/// the bytes as given and does not look inside them.
	/// </summary>
	public bool UpdateRoomDataNotify( HostID remote,RmiContext rmiContext,ByteArray room_data)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDUpdateRoomDataNotify = (RmiID)4026;
		iii.Write(__rmiIDUpdateRoomDataNotify);
		Marshaler.Write(iii,room_data);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_UpdateRoomDataNotify, __rmiIDUpdateRoomDataNotify);
	}

	/// <summary>
	/// Array form of UpdateRoomDataNotify. The same byte block is sent to every listed host.
	/// </summary>
	public bool UpdateRoomDataNotify( HostID[] remotes,RmiContext rmiContext,ByteArray room_data)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDUpdateRoomDataNotify = (RmiID)4026;
		iii.Write(__rmiIDUpdateRoomDataNotify);
		Marshaler.Write(iii,room_data);

		return RmiSend(remotes,rmiContext,iii,RmiName_UpdateRoomDataNotify, __rmiIDUpdateRoomDataNotify);
	}
	/// <summary>
	/// UpdatePlayerDataResult has a result-only body under ID 4027.
	/// </summary>
	public bool UpdatePlayerDataResult( HostID remote,RmiContext rmiContext,eErrorCode result)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDUpdatePlayerDataResult = (RmiID)4027;
		iii.Write(__rmiIDUpdatePlayerDataResult);
		grmar.Write(iii,result);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_UpdatePlayerDataResult, __rmiIDUpdatePlayerDataResult);
	}

	/// <summary>
	/// Array form of UpdatePlayerDataResult.
	/// </summary>
	public bool UpdatePlayerDataResult( HostID[] remotes,RmiContext rmiContext,eErrorCode result)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDUpdatePlayerDataResult = (RmiID)4027;
		iii.Write(__rmiIDUpdatePlayerDataResult);
		grmar.Write(iii,result);

		return RmiSend(remotes,rmiContext,iii,RmiName_UpdatePlayerDataResult, __rmiIDUpdatePlayerDataResult);
	}
	/// <summary>
	/// UpdatePlayerDataNotify writes uid through Marshaler, idx as an ePlayerDataIndex through
	/// grmar, then player_data as a ByteArray through Marshaler. The three fields alternate between
	/// serializers in that order.
	/// </summary>
	public bool UpdatePlayerDataNotify( HostID remote,RmiContext rmiContext,ulong uid,ePlayerDataIndex idx,ByteArray player_data)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDUpdatePlayerDataNotify = (RmiID)4028;
		iii.Write(__rmiIDUpdatePlayerDataNotify);
		Marshaler.Write(iii,uid);
		grmar.Write(iii,idx);
		Marshaler.Write(iii,player_data);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_UpdatePlayerDataNotify, __rmiIDUpdatePlayerDataNotify);
	}

	/// <summary>
	/// Array form of UpdatePlayerDataNotify.
	/// </summary>
	public bool UpdatePlayerDataNotify( HostID[] remotes,RmiContext rmiContext,ulong uid,ePlayerDataIndex idx,ByteArray player_data)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDUpdatePlayerDataNotify = (RmiID)4028;
		iii.Write(__rmiIDUpdatePlayerDataNotify);
		Marshaler.Write(iii,uid);
		grmar.Write(iii,idx);
		Marshaler.Write(iii,player_data);

		return RmiSend(remotes,rmiContext,iii,RmiName_UpdatePlayerDataNotify, __rmiIDUpdatePlayerDataNotify);
	}
	/// <summary>
	/// UpdateViewDataResult writes result, then a List of int view IDs.
	/// </summary>
	public bool UpdateViewDataResult( HostID remote,RmiContext rmiContext,eErrorCode result,List<int> view_id_list)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDUpdateViewDataResult = (RmiID)4029;
		iii.Write(__rmiIDUpdateViewDataResult);
		grmar.Write(iii,result);
		grmar.Write(iii,view_id_list);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_UpdateViewDataResult, __rmiIDUpdateViewDataResult);
	}

	/// <summary>
	/// Array form of UpdateViewDataResult.
	/// </summary>
	public bool UpdateViewDataResult( HostID[] remotes,RmiContext rmiContext,eErrorCode result,List<int> view_id_list)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDUpdateViewDataResult = (RmiID)4029;
		iii.Write(__rmiIDUpdateViewDataResult);
		grmar.Write(iii,result);
		grmar.Write(iii,view_id_list);

		return RmiSend(remotes,rmiContext,iii,RmiName_UpdateViewDataResult, __rmiIDUpdateViewDataResult);
	}
	/// <summary>
	/// UpdateViewDataNotify writes one Dictionary of int to ByteArray through grmar. All view
	/// entries travel in a single message rather than one message per view.
	/// </summary>
	public bool UpdateViewDataNotify( HostID remote,RmiContext rmiContext,Dictionary<int,ByteArray> view_data_map)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDUpdateViewDataNotify = (RmiID)4030;
		iii.Write(__rmiIDUpdateViewDataNotify);
		grmar.Write(iii,view_data_map);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_UpdateViewDataNotify, __rmiIDUpdateViewDataNotify);
	}

	/// <summary>
	/// Array form of UpdateViewDataNotify.
	/// </summary>
	public bool UpdateViewDataNotify( HostID[] remotes,RmiContext rmiContext,Dictionary<int,ByteArray> view_data_map)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDUpdateViewDataNotify = (RmiID)4030;
		iii.Write(__rmiIDUpdateViewDataNotify);
		grmar.Write(iii,view_data_map);

		return RmiSend(remotes,rmiContext,iii,RmiName_UpdateViewDataNotify, __rmiIDUpdateViewDataNotify);
	}
	/// <summary>
	/// CreateObjectResult writes result, then one PkSceneObjectInfo.
	/// </summary>
	public bool CreateObjectResult( HostID remote,RmiContext rmiContext,eErrorCode result,PkSceneObjectInfo object_info)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDCreateObjectResult = (RmiID)4031;
		iii.Write(__rmiIDCreateObjectResult);
		grmar.Write(iii,result);
		grmar.Write(iii,object_info);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_CreateObjectResult, __rmiIDCreateObjectResult);
	}

	/// <summary>
	/// Array form of CreateObjectResult.
	/// </summary>
	public bool CreateObjectResult( HostID[] remotes,RmiContext rmiContext,eErrorCode result,PkSceneObjectInfo object_info)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDCreateObjectResult = (RmiID)4031;
		iii.Write(__rmiIDCreateObjectResult);
		grmar.Write(iii,result);
		grmar.Write(iii,object_info);

		return RmiSend(remotes,rmiContext,iii,RmiName_CreateObjectResult, __rmiIDCreateObjectResult);
	}
	/// <summary>
	/// CreateObjectNotify carries the same PkSceneObjectInfo as CreateObjectResult, without the
	/// error code.
	/// </summary>
	public bool CreateObjectNotify( HostID remote,RmiContext rmiContext,PkSceneObjectInfo object_info)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDCreateObjectNotify = (RmiID)4032;
		iii.Write(__rmiIDCreateObjectNotify);
		grmar.Write(iii,object_info);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_CreateObjectNotify, __rmiIDCreateObjectNotify);
	}

	/// <summary>
	/// Array form of CreateObjectNotify.
	/// </summary>
	public bool CreateObjectNotify( HostID[] remotes,RmiContext rmiContext,PkSceneObjectInfo object_info)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDCreateObjectNotify = (RmiID)4032;
		iii.Write(__rmiIDCreateObjectNotify);
		grmar.Write(iii,object_info);

		return RmiSend(remotes,rmiContext,iii,RmiName_CreateObjectNotify, __rmiIDCreateObjectNotify);
	}
	/// <summary>
	/// DeleteObjectsResult writes result, then the list of view IDs.
	/// </summary>
	public bool DeleteObjectsResult( HostID remote,RmiContext rmiContext,eErrorCode result,List<int> del_view_id_list)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDDeleteObjectsResult = (RmiID)4033;
		iii.Write(__rmiIDDeleteObjectsResult);
		grmar.Write(iii,result);
		grmar.Write(iii,del_view_id_list);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_DeleteObjectsResult, __rmiIDDeleteObjectsResult);
	}

	/// <summary>
	/// Array form of DeleteObjectsResult.
	/// </summary>
	public bool DeleteObjectsResult( HostID[] remotes,RmiContext rmiContext,eErrorCode result,List<int> del_view_id_list)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDDeleteObjectsResult = (RmiID)4033;
		iii.Write(__rmiIDDeleteObjectsResult);
		grmar.Write(iii,result);
		grmar.Write(iii,del_view_id_list);

		return RmiSend(remotes,rmiContext,iii,RmiName_DeleteObjectsResult, __rmiIDDeleteObjectsResult);
	}
	/// <summary>
	/// DeleteObjectsNotify carries only the view ID list. It is the same list type that
	/// ExitRoomNotify and KickRoomMemberNofity append after their uids.
	/// </summary>
	public bool DeleteObjectsNotify( HostID remote,RmiContext rmiContext,List<int> del_view_id_list)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDDeleteObjectsNotify = (RmiID)4034;
		iii.Write(__rmiIDDeleteObjectsNotify);
		grmar.Write(iii,del_view_id_list);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_DeleteObjectsNotify, __rmiIDDeleteObjectsNotify);
	}

	/// <summary>
	/// Array form of DeleteObjectsNotify.
	/// </summary>
	public bool DeleteObjectsNotify( HostID[] remotes,RmiContext rmiContext,List<int> del_view_id_list)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDDeleteObjectsNotify = (RmiID)4034;
		iii.Write(__rmiIDDeleteObjectsNotify);
		grmar.Write(iii,del_view_id_list);

		return RmiSend(remotes,rmiContext,iii,RmiName_DeleteObjectsNotify, __rmiIDDeleteObjectsNotify);
	}
	/// <summary>
	/// SetObjectLoadingStateResult writes result, an enum, before view_id, an int.
	/// </summary>
	public bool SetObjectLoadingStateResult( HostID remote,RmiContext rmiContext,eErrorCode result,int view_id)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDSetObjectLoadingStateResult = (RmiID)4035;
		iii.Write(__rmiIDSetObjectLoadingStateResult);
		grmar.Write(iii,result);
		Marshaler.Write(iii,view_id);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_SetObjectLoadingStateResult, __rmiIDSetObjectLoadingStateResult);
	}

	/// <summary>
	/// Array form of SetObjectLoadingStateResult.
	/// </summary>
	public bool SetObjectLoadingStateResult( HostID[] remotes,RmiContext rmiContext,eErrorCode result,int view_id)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDSetObjectLoadingStateResult = (RmiID)4035;
		iii.Write(__rmiIDSetObjectLoadingStateResult);
		grmar.Write(iii,result);
		Marshaler.Write(iii,view_id);

		return RmiSend(remotes,rmiContext,iii,RmiName_SetObjectLoadingStateResult, __rmiIDSetObjectLoadingStateResult);
	}
	/// <summary>
	/// SetObjectLoadingStateNotify reverses the pattern of its Result. view_id goes first through
	/// Marshaler, then state as an eLoadingState through grmar, so the int and the enum swap
	/// positions between the two messages.
	/// </summary>
	public bool SetObjectLoadingStateNotify( HostID remote,RmiContext rmiContext,int view_id,eLoadingState state)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDSetObjectLoadingStateNotify = (RmiID)4036;
		iii.Write(__rmiIDSetObjectLoadingStateNotify);
		Marshaler.Write(iii,view_id);
		grmar.Write(iii,state);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_SetObjectLoadingStateNotify, __rmiIDSetObjectLoadingStateNotify);
	}

	/// <summary>
	/// Array form of SetObjectLoadingStateNotify, keeping view_id before state.
	/// </summary>
	public bool SetObjectLoadingStateNotify( HostID[] remotes,RmiContext rmiContext,int view_id,eLoadingState state)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDSetObjectLoadingStateNotify = (RmiID)4036;
		iii.Write(__rmiIDSetObjectLoadingStateNotify);
		Marshaler.Write(iii,view_id);
		grmar.Write(iii,state);

		return RmiSend(remotes,rmiContext,iii,RmiName_SetObjectLoadingStateNotify, __rmiIDSetObjectLoadingStateNotify);
	}
	/// <summary>
	/// SetObjectDeadResult has the same result-then-view_id layout as SetObjectLoadingStateResult,
	/// under ID 4037.
	/// </summary>
	public bool SetObjectDeadResult( HostID remote,RmiContext rmiContext,eErrorCode result,int view_id)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDSetObjectDeadResult = (RmiID)4037;
		iii.Write(__rmiIDSetObjectDeadResult);
		grmar.Write(iii,result);
		Marshaler.Write(iii,view_id);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_SetObjectDeadResult, __rmiIDSetObjectDeadResult);
	}

	/// <summary>
	/// Array form of SetObjectDeadResult.
	/// </summary>
	public bool SetObjectDeadResult( HostID[] remotes,RmiContext rmiContext,eErrorCode result,int view_id)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDSetObjectDeadResult = (RmiID)4037;
		iii.Write(__rmiIDSetObjectDeadResult);
		grmar.Write(iii,result);
		Marshaler.Write(iii,view_id);

		return RmiSend(remotes,rmiContext,iii,RmiName_SetObjectDeadResult, __rmiIDSetObjectDeadResult);
	}
	/// <summary>
	/// SetObjectDeadNotify writes view_id then is_dead, both through Marshaler. The bool lets one
	/// message either set or clear the flag.
	/// </summary>
	public bool SetObjectDeadNotify( HostID remote,RmiContext rmiContext,int view_id,bool is_dead)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDSetObjectDeadNotify = (RmiID)4038;
		iii.Write(__rmiIDSetObjectDeadNotify);
		Marshaler.Write(iii,view_id);
		Marshaler.Write(iii,is_dead);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_SetObjectDeadNotify, __rmiIDSetObjectDeadNotify);
	}

	/// <summary>
	/// Array form of SetObjectDeadNotify.
	/// </summary>
	public bool SetObjectDeadNotify( HostID[] remotes,RmiContext rmiContext,int view_id,bool is_dead)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDSetObjectDeadNotify = (RmiID)4038;
		iii.Write(__rmiIDSetObjectDeadNotify);
		Marshaler.Write(iii,view_id);
		Marshaler.Write(iii,is_dead);

		return RmiSend(remotes,rmiContext,iii,RmiName_SetObjectDeadNotify, __rmiIDSetObjectDeadNotify);
	}
	/// <summary>
	/// RevivePlayerObjectNotify carries only the int view_id.
	/// </summary>
	public bool RevivePlayerObjectNotify( HostID remote,RmiContext rmiContext,int view_id)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDRevivePlayerObjectNotify = (RmiID)4039;
		iii.Write(__rmiIDRevivePlayerObjectNotify);
		Marshaler.Write(iii,view_id);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_RevivePlayerObjectNotify, __rmiIDRevivePlayerObjectNotify);
	}

	/// <summary>
	/// Array form of RevivePlayerObjectNotify.
	/// </summary>
	public bool RevivePlayerObjectNotify( HostID[] remotes,RmiContext rmiContext,int view_id)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDRevivePlayerObjectNotify = (RmiID)4039;
		iii.Write(__rmiIDRevivePlayerObjectNotify);
		Marshaler.Write(iii,view_id);

		return RmiSend(remotes,rmiContext,iii,RmiName_RevivePlayerObjectNotify, __rmiIDRevivePlayerObjectNotify);
	}
	/// <summary>
	/// LoadLevelCompleteNotify writes result, then start_ms as a ulong through Marshaler.
	/// </summary>
	public bool LoadLevelCompleteNotify( HostID remote,RmiContext rmiContext,eErrorCode result,ulong start_ms)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDLoadLevelCompleteNotify = (RmiID)4040;
		iii.Write(__rmiIDLoadLevelCompleteNotify);
		grmar.Write(iii,result);
		Marshaler.Write(iii,start_ms);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_LoadLevelCompleteNotify, __rmiIDLoadLevelCompleteNotify);
	}

	/// <summary>
	/// Array form of LoadLevelCompleteNotify.
	/// </summary>
	public bool LoadLevelCompleteNotify( HostID[] remotes,RmiContext rmiContext,eErrorCode result,ulong start_ms)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDLoadLevelCompleteNotify = (RmiID)4040;
		iii.Write(__rmiIDLoadLevelCompleteNotify);
		grmar.Write(iii,result);
		Marshaler.Write(iii,start_ms);

		return RmiSend(remotes,rmiContext,iii,RmiName_LoadLevelCompleteNotify, __rmiIDLoadLevelCompleteNotify);
	}
	/// <summary>
	/// EchoMapResult carries a single Dictionary of int to ByteArray, the same type as
	/// UpdateViewDataNotify, and writes no error code.
	/// </summary>
	public bool EchoMapResult( HostID remote,RmiContext rmiContext,Dictionary<int,ByteArray> data_map)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDEchoMapResult = (RmiID)4041;
		iii.Write(__rmiIDEchoMapResult);
		grmar.Write(iii,data_map);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_EchoMapResult, __rmiIDEchoMapResult);
	}

	/// <summary>
	/// Array form of EchoMapResult.
	/// </summary>
	public bool EchoMapResult( HostID[] remotes,RmiContext rmiContext,Dictionary<int,ByteArray> data_map)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDEchoMapResult = (RmiID)4041;
		iii.Write(__rmiIDEchoMapResult);
		grmar.Write(iii,data_map);

		return RmiSend(remotes,rmiContext,iii,RmiName_EchoMapResult, __rmiIDEchoMapResult);
	}
	/// <summary>
	/// SwitchToPublicModeNotify has no parameters beyond the target and context. The message is
	/// just ID 4042, so the ID alone conveys the event.
	/// </summary>
	public bool SwitchToPublicModeNotify( HostID remote,RmiContext rmiContext)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDSwitchToPublicModeNotify = (RmiID)4042;
		iii.Write(__rmiIDSwitchToPublicModeNotify);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_SwitchToPublicModeNotify, __rmiIDSwitchToPublicModeNotify);
	}

	/// <summary>
	/// Array form of SwitchToPublicModeNotify. An ID-only message is sent to every host in remotes.
	/// </summary>
	public bool SwitchToPublicModeNotify( HostID[] remotes,RmiContext rmiContext)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDSwitchToPublicModeNotify = (RmiID)4042;
		iii.Write(__rmiIDSwitchToPublicModeNotify);

		return RmiSend(remotes,rmiContext,iii,RmiName_SwitchToPublicModeNotify, __rmiIDSwitchToPublicModeNotify);
	}
	/// <summary>
	/// RetryGameNotify writes result, retry_uid and then isRetry, with the bool last.
	/// </summary>
	public bool RetryGameNotify( HostID remote,RmiContext rmiContext,eErrorCode result,ulong retry_uid,bool isRetry)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDRetryGameNotify = (RmiID)4043;
		iii.Write(__rmiIDRetryGameNotify);
		grmar.Write(iii,result);
		Marshaler.Write(iii,retry_uid);
		Marshaler.Write(iii,isRetry);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_RetryGameNotify, __rmiIDRetryGameNotify);
	}

	/// <summary>
	/// Array form of RetryGameNotify.
	/// </summary>
	public bool RetryGameNotify( HostID[] remotes,RmiContext rmiContext,eErrorCode result,ulong retry_uid,bool isRetry)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDRetryGameNotify = (RmiID)4043;
		iii.Write(__rmiIDRetryGameNotify);
		grmar.Write(iii,result);
		Marshaler.Write(iii,retry_uid);
		Marshaler.Write(iii,isRetry);

		return RmiSend(remotes,rmiContext,iii,RmiName_RetryGameNotify, __rmiIDRetryGameNotify);
	}
	/// <summary>
	/// RetryGamePrepareNotify writes roomInfo and room_user_list with no leading eErrorCode. Its
	/// body is the same as CreateRoomResult minus the first field.
	/// </summary>
	public bool RetryGamePrepareNotify( HostID remote,RmiContext rmiContext,PktRoomInfo roomInfo,List<PktRoomUserInfo> room_user_list)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDRetryGamePrepareNotify = (RmiID)4044;
		iii.Write(__rmiIDRetryGamePrepareNotify);
		grmar.Write(iii,roomInfo);
		grmar.Write(iii,room_user_list);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_RetryGamePrepareNotify, __rmiIDRetryGamePrepareNotify);
	}

	/// <summary>
	/// Array form of RetryGamePrepareNotify.
	/// </summary>
	public bool RetryGamePrepareNotify( HostID[] remotes,RmiContext rmiContext,PktRoomInfo roomInfo,List<PktRoomUserInfo> room_user_list)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDRetryGamePrepareNotify = (RmiID)4044;
		iii.Write(__rmiIDRetryGamePrepareNotify);
		grmar.Write(iii,roomInfo);
		grmar.Write(iii,room_user_list);

		return RmiSend(remotes,rmiContext,iii,RmiName_RetryGamePrepareNotify, __rmiIDRetryGamePrepareNotify);
	}
	/// <summary>
	/// GiveDamageNotify writes sender_host into the payload as data through Marshaler. It is
	/// separate from remote, which only chooses who receives the message. The order is then
	/// errorcode through grmar and data as a ByteArray.
	/// </summary>
	public bool GiveDamageNotify( HostID remote,RmiContext rmiContext,HostID sender_host,eErrorCode errorcode,ByteArray data)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDGiveDamageNotify = (RmiID)4045;
		iii.Write(__rmiIDGiveDamageNotify);
		Marshaler.Write(iii,sender_host);
		grmar.Write(iii,errorcode);
		Marshaler.Write(iii,data);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_GiveDamageNotify, __rmiIDGiveDamageNotify);
	}

	/// <summary>
	/// Array form of GiveDamageNotify. sender_host is written once and is the same value for every
	/// receiving host.
	/// </summary>
	public bool GiveDamageNotify( HostID[] remotes,RmiContext rmiContext,HostID sender_host,eErrorCode errorcode,ByteArray data)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDGiveDamageNotify = (RmiID)4045;
		iii.Write(__rmiIDGiveDamageNotify);
		Marshaler.Write(iii,sender_host);
		grmar.Write(iii,errorcode);
		Marshaler.Write(iii,data);

		return RmiSend(remotes,rmiContext,iii,RmiName_GiveDamageNotify, __rmiIDGiveDamageNotify);
	}
	/// <summary>
	/// NotifyWaitMatching writes matching_time, an int, before errorcode. Like SendFail and
	/// GiveDamageNotify, it does not place the eErrorCode first.
	/// </summary>
	public bool NotifyWaitMatching( HostID remote,RmiContext rmiContext,int matching_time,eErrorCode errorcode)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDNotifyWaitMatching = (RmiID)4046;
		iii.Write(__rmiIDNotifyWaitMatching);
		Marshaler.Write(iii,matching_time);
		grmar.Write(iii,errorcode);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_NotifyWaitMatching, __rmiIDNotifyWaitMatching);
	}

	/// <summary>
	/// Array form of NotifyWaitMatching.
	/// </summary>
	public bool NotifyWaitMatching( HostID[] remotes,RmiContext rmiContext,int matching_time,eErrorCode errorcode)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDNotifyWaitMatching = (RmiID)4046;
		iii.Write(__rmiIDNotifyWaitMatching);
		Marshaler.Write(iii,matching_time);
		grmar.Write(iii,errorcode);

		return RmiSend(remotes,rmiContext,iii,RmiName_NotifyWaitMatching, __rmiIDNotifyWaitMatching);
	}
	/// <summary>
	/// NotifyFailMatching carries only errorcode, under ID 4047.
	/// </summary>
	public bool NotifyFailMatching( HostID remote,RmiContext rmiContext,eErrorCode errorcode)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDNotifyFailMatching = (RmiID)4047;
		iii.Write(__rmiIDNotifyFailMatching);
		grmar.Write(iii,errorcode);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_NotifyFailMatching, __rmiIDNotifyFailMatching);
	}

	/// <summary>
	/// Array form of NotifyFailMatching.
	/// </summary>
	public bool NotifyFailMatching( HostID[] remotes,RmiContext rmiContext,eErrorCode errorcode)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDNotifyFailMatching = (RmiID)4047;
		iii.Write(__rmiIDNotifyFailMatching);
		grmar.Write(iii,errorcode);

		return RmiSend(remotes,rmiContext,iii,RmiName_NotifyFailMatching, __rmiIDNotifyFailMatching);
	}
	/// <summary>
	/// NotifySuccessMatching writes errorcode, room_info and room_user_list. NotifyAutoMatchSuccess
	/// uses the identical layout under ID 4051.
	/// </summary>
	public bool NotifySuccessMatching( HostID remote,RmiContext rmiContext,eErrorCode errorcode,PktRoomInfo room_info,List<PktRoomUserInfo> room_user_list)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDNotifySuccessMatching = (RmiID)4048;
		iii.Write(__rmiIDNotifySuccessMatching);
		grmar.Write(iii,errorcode);
		grmar.Write(iii,room_info);
		grmar.Write(iii,room_user_list);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_NotifySuccessMatching, __rmiIDNotifySuccessMatching);
	}

	/// <summary>
	/// Array form of NotifySuccessMatching.
	/// </summary>
	public bool NotifySuccessMatching( HostID[] remotes,RmiContext rmiContext,eErrorCode errorcode,PktRoomInfo room_info,List<PktRoomUserInfo> room_user_list)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDNotifySuccessMatching = (RmiID)4048;
		iii.Write(__rmiIDNotifySuccessMatching);
		grmar.Write(iii,errorcode);
		grmar.Write(iii,room_info);
		grmar.Write(iii,room_user_list);

		return RmiSend(remotes,rmiContext,iii,RmiName_NotifySuccessMatching, __rmiIDNotifySuccessMatching);
	}
	/// <summary>
	/// NotifySinglePlayPVP writes errorcode, then room_user_list, with no room_info in between.
	/// </summary>
	public bool NotifySinglePlayPVP( HostID remote,RmiContext rmiContext,eErrorCode errorcode,List<PktRoomUserInfo> room_user_list)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDNotifySinglePlayPVP = (RmiID)4049;
		iii.Write(__rmiIDNotifySinglePlayPVP);
		grmar.Write(iii,errorcode);
		grmar.Write(iii,room_user_list);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_NotifySinglePlayPVP, __rmiIDNotifySinglePlayPVP);
	}

	/// <summary>
	/// Array form of NotifySinglePlayPVP.
	/// </summary>
	public bool NotifySinglePlayPVP( HostID[] remotes,RmiContext rmiContext,eErrorCode errorcode,List<PktRoomUserInfo> room_user_list)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDNotifySinglePlayPVP = (RmiID)4049;
		iii.Write(__rmiIDNotifySinglePlayPVP);
		grmar.Write(iii,errorcode);
		grmar.Write(iii,room_user_list);

		return RmiSend(remotes,rmiContext,iii,RmiName_NotifySinglePlayPVP, __rmiIDNotifySinglePlayPVP);
	}
	/// <summary>
	/// NotifyAutoMatchResult has an errorcode-only body under ID 4050.
	/// </summary>
	public bool NotifyAutoMatchResult( HostID remote,RmiContext rmiContext,eErrorCode errorcode)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDNotifyAutoMatchResult = (RmiID)4050;
		iii.Write(__rmiIDNotifyAutoMatchResult);
		grmar.Write(iii,errorcode);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_NotifyAutoMatchResult, __rmiIDNotifyAutoMatchResult);
	}

	/// <summary>
	/// Array form of NotifyAutoMatchResult.
	/// </summary>
	public bool NotifyAutoMatchResult( HostID[] remotes,RmiContext rmiContext,eErrorCode errorcode)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDNotifyAutoMatchResult = (RmiID)4050;
		iii.Write(__rmiIDNotifyAutoMatchResult);
		grmar.Write(iii,errorcode);

		return RmiSend(remotes,rmiContext,iii,RmiName_NotifyAutoMatchResult, __rmiIDNotifyAutoMatchResult);
	}
	/// <summary>
	/// NotifyAutoMatchSuccess has the same three-field body as NotifySuccessMatching: errorcode,
	/// room_info, then room_user_list.
	/// </summary>
	public bool NotifyAutoMatchSuccess( HostID remote,RmiContext rmiContext,eErrorCode errorcode,PktRoomInfo room_info,List<PktRoomUserInfo> room_user_list)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDNotifyAutoMatchSuccess = (RmiID)4051;
		iii.Write(__rmiIDNotifyAutoMatchSuccess);
		grmar.Write(iii,errorcode);
		grmar.Write(iii,room_info);
		grmar.Write(iii,room_user_list);

		HostID [] remotes = new HostID[1];
		remotes[0] = remote;
		return RmiSend(remotes,rmiContext,iii,RmiName_NotifyAutoMatchSuccess, __rmiIDNotifyAutoMatchSuccess);
	}

	/// <summary>
	/// Array form of NotifyAutoMatchSuccess.
	/// </summary>
	public bool NotifyAutoMatchSuccess( HostID[] remotes,RmiContext rmiContext,eErrorCode errorcode,PktRoomInfo room_info,List<PktRoomUserInfo> room_user_list)
	{
		Message iii = new Message();
		iii.SimplePacketMode = core.IsSimplePacketMode();
		RmiID __rmiIDNotifyAutoMatchSuccess = (RmiID)4051;
		iii.Write(__rmiIDNotifyAutoMatchSuccess);
		grmar.Write(iii,errorcode);
		grmar.Write(iii,room_info);
		grmar.Write(iii,room_user_list);

		return RmiSend(remotes,rmiContext,iii,RmiName_NotifyAutoMatchSuccess, __rmiIDNotifyAutoMatchSuccess);
	}
	/// <summary>
	/// GetRmiIDList returns the array held by Common rather than building one from the literals in
	/// this class. The IDs 4001 to 4051 written above are not read from that array.
	/// </summary>
	public override RmiID[] GetRmiIDList()
	{
		return Common.RmiIDList;
	}
}
}
