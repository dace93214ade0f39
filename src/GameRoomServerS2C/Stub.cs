/*
 * Decodes incoming remote calls and hands each one to a replaceable delegate field.
 * ProcessReceivedMessage reads an RmiID from the message and switches over the 51 IDs from 4001 to
 * 4051. For a known ID it rebuilds an RmiContext from the received packet, reads the arguments in
 * a fixed order, can report the call as text, and brackets the handler call with profiling
 * summaries. Every handler field starts as a lambda returning false, and a false return makes the
 * stub issue a not-implemented warning for that call's name. An unknown or unreadable ID rewinds
 * the read offset and returns false.
 */
using System;
using System.Collections.Generic;
namespace GameRoomServerS2C
{
	/// <summary>
	/// S2C stub.
	/// </summary>
	internal class Stub : Nettention.Proud.RmiStub
	{
		/// <summary>
		/// Receives an AfterRmiSummary after each handler call, but only while enableStubProfiling
		/// is true; the default does nothing. Its elapsedTime runs from just before the handler
		/// call to just after the not-implemented check, so time spent issuing that warning is
		/// counted as well.
		/// </summary>
		public Nettention.Proud.RmiStub.AfterRmiInvocationDelegate AfterRmiInvocation 
			= new Nettention.Proud.RmiStub.AfterRmiInvocationDelegate((Nettention.Proud.AfterRmiSummary summary) => {});
		/// <summary>
		/// Receives a BeforeRmiSummary once the arguments are decoded and before the handler runs,
		/// only while enableStubProfiling is true. The summary carries the RmiID, a literal copy of
		/// the call name, the remote HostID and the hostTag that was passed to
		/// ProcessReceivedMessage.
		/// </summary>
		public Nettention.Proud.RmiStub.BeforeRmiInvocationDelegate BeforeRmiInvocation 
			= new Nettention.Proud.RmiStub.BeforeRmiInvocationDelegate((Nettention.Proud.BeforeRmiSummary summary) => {});
		
		/// <summary>
		/// Handler for ID 4001. The default returns false, so until a real handler is assigned,
		/// every SendFail message still counts as processed but triggers the not-implemented
		/// warning. Assigning with = replaces the default. Combining with += keeps the default in
		/// the invocation list, and the stub sees only the last delegate's return value.
		/// </summary>
		public SendFailDelegate SendFail
			= new SendFailDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.Int32 rmi_code, eErrorCode error_code) => (false) );
		 
		/// <summary>
		/// Name given to PostCheckReadMessage and NotifyCallFromStub for 4001. The profiling
		/// summaries and this case's not-implemented warning use an identical literal instead, so a
		/// rename must change both.
		/// </summary>
		private const string RmiName_SendFail = "SendFail";
		
		/// <summary>
		/// Handler for 4002. It gets the context and a single eErrorCode. Like every handler here,
		/// it is called only after all its arguments have been read from the message.
		/// </summary>
		public LoginResultDelegate LoginResult
			= new LoginResultDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result) => (false) );
		 
		/// <summary>
		/// Key for PostCheckReadMessage, the call-text report and the not-implemented warning of
		/// 4002. It should stay equal to the literal used in the profiling summaries.
		/// </summary>
		private const string RmiName_LoginResult = "LoginResult";
		
		/// <summary>
		/// Handler for 4003. It receives an eErrorCode, a PktRoomInfo and a List of
		/// PktRoomUserInfo, in the order they are read from the message.
		/// </summary>
		public CreateRoomResultDelegate CreateRoomResult
			= new CreateRoomResultDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, PktRoomInfo room_info, System.Collections.Generic.List<PktRoomUserInfo> room_user_list) => (false) );
		 
		private const string RmiName_CreateRoomResult = "CreateRoomResult";
		
		/// <summary>
		/// Handler for 4004, with the same three arguments as CreateRoomResult. The two delegate
		/// types are distinct, so one method with this signature can be assigned to both, but each
		/// field must be set separately.
		/// </summary>
		public JoinRoomResultDelegate JoinRoomResult
			= new JoinRoomResultDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, PktRoomInfo room_info, System.Collections.Generic.List<PktRoomUserInfo> room_user_list) => (false) );
		 
		private const string RmiName_JoinRoomResult = "JoinRoomResult";
		
		/// <summary>
		/// Handler for 4005. It receives one PktRoomUserInfo named new_player_info.
		/// </summary>
		public JoinNewPlayerNotifyDelegate JoinNewPlayerNotify
			= new JoinNewPlayerNotifyDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, PktRoomUserInfo new_player_info) => (false) );
		 
		private const string RmiName_JoinNewPlayerNotify = "JoinNewPlayerNotify";
		
		/// <summary>
		/// Handler for 4006. exi_uid and changed_host_uid arrive as UInt64 values ahead of an Int32
		/// list, matching the read order in the 4006 case.
		/// </summary>
		public ExitRoomNotifyDelegate ExitRoomNotify
			= new ExitRoomNotifyDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.UInt64 exi_uid, System.UInt64 changed_host_uid, System.Collections.Generic.List<System.Int32> del_view_id_list) => (false) );
		 
		private const string RmiName_ExitRoomNotify = "ExitRoomNotify";
		
		/// <summary>
		/// Handler for 4007, with a single UInt64 named changed_host_uid. The 4006 and 4022 calls
		/// carry a parameter with the same name and type.
		/// </summary>
		public ChangeRoomOwnerNotifyDelegate ChangeRoomOwnerNotify
			= new ChangeRoomOwnerNotifyDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.UInt64 changed_host_uid) => (false) );
		 
		private const string RmiName_ChangeRoomOwnerNotify = "ChangeRoomOwnerNotify";
		
		/// <summary>
		/// Handler for 4008. It is given kick_uid and a List of Int32 named del_view_id_list, the
		/// same list type that 4006, 4033 and 4034 carry.
		/// </summary>
		public KickRoomMemberNofityDelegate KickRoomMemberNofity
			= new KickRoomMemberNofityDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.UInt64 kick_uid, System.Collections.Generic.List<System.Int32> del_view_id_list) => (false) );
		 
		private const string RmiName_KickRoomMemberNofity = "KickRoomMemberNofity";
		
		/// <summary>
		/// Handler for 4009, with a UInt64, a String and an Int32. The delegate names the string
		/// msg, while ProcessReceivedMessage holds it in msg0 because msg already names the
		/// incoming message there.
		/// </summary>
		public PartyChatNotifyDelegate PartyChatNotify
			= new PartyChatNotifyDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.UInt64 uid, System.String msg, System.Int32 type) => (false) );
		 
		private const string RmiName_PartyChatNotify = "PartyChatNotify";
		
		/// <summary>
		/// Handler for 4010. It receives a List of Int32 named rooms and nothing else.
		/// </summary>
		public GetRoomListResultDelegate GetRoomListResult
			= new GetRoomListResultDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.Collections.Generic.List<System.Int32> rooms) => (false) );
		 
		private const string RmiName_GetRoomListResult = "GetRoomListResult";
		
		/// <summary>
		/// Handler for 4011, with one Int32 named stage_id.
		/// </summary>
		public SetStageNotifyDelegate SetStageNotify
			= new SetStageNotifyDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.Int32 stage_id) => (false) );
		 
		private const string RmiName_SetStageNotify = "SetStageNotify";
		
		/// <summary>
		/// Handler for 4012, with a UInt64 uid and a List of PkHeroInfo.
		/// </summary>
		public SetHeroNotifyDelegate SetHeroNotify
			= new SetHeroNotifyDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.UInt64 uid, System.Collections.Generic.List<PkHeroInfo> my_heroes) => (false) );
		 
		private const string RmiName_SetHeroNotify = "SetHeroNotify";
		
		/// <summary>
		/// Handler for 4013, with a UInt64 uid and a Boolean is_ready.
		/// </summary>
		public SetReadyNotifyDelegate SetReadyNotify
			= new SetReadyNotifyDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.UInt64 uid, System.Boolean is_ready) => (false) );
		 
		private const string RmiName_SetReadyNotify = "SetReadyNotify";
		
		/// <summary>
		/// Handler for 4014: an eErrorCode, then a UInt64 play_time_ms.
		/// </summary>
		public StartGameNotifyDelegate StartGameNotify
			= new StartGameNotifyDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, System.UInt64 play_time_ms) => (false) );
		 
		private const string RmiName_StartGameNotify = "StartGameNotify";
		
		/// <summary>
		/// Handler for 4015, with four decoded arguments: eErrorCode, Boolean is_success, UInt64
		/// retry_wait_ms and a List of PktRoomUserInfo.
		/// </summary>
		public GameOverNotifyDelegate GameOverNotify
			= new GameOverNotifyDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, System.Boolean is_success, System.UInt64 retry_wait_ms, System.Collections.Generic.List<PktRoomUserInfo> user_list) => (false) );
		 
		private const string RmiName_GameOverNotify = "GameOverNotify";
		
		/// <summary>
		/// Handler for 4016. Its signature equals GameOverNotifyBattleWorld's, but the two are
		/// dispatched by different IDs, so each field needs its own assignment.
		/// </summary>
		public GameOverNotifyPVPDelegate GameOverNotifyPVP
			= new GameOverNotifyPVPDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, System.UInt64 lose_uid, System.Collections.Generic.List<PktRoomUserInfo> user_list, System.Boolean is_timeout) => (false) );
		 
		private const string RmiName_GameOverNotifyPVP = "GameOverNotifyPVP";
		
		/// <summary>
		/// Handler for 4017. It has the same argument list as 4016: eErrorCode, UInt64 lose_uid,
		/// the user list, and a Boolean is_timeout last.
		/// </summary>
		public GameOverNotifyBattleWorldDelegate GameOverNotifyBattleWorld
			= new GameOverNotifyBattleWorldDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, System.UInt64 lose_uid, System.Collections.Generic.List<PktRoomUserInfo> user_list, System.Boolean is_timeout) => (false) );
		 
		private const string RmiName_GameOverNotifyBattleWorld = "GameOverNotifyBattleWorld";
		
		/// <summary>
		/// Handler for 4018, given only an eErrorCode.
		/// </summary>
		public StartFindingMatchGameNotifyDelegate StartFindingMatchGameNotify
			= new StartFindingMatchGameNotifyDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result) => (false) );
		 
		private const string RmiName_StartFindingMatchGameNotify = "StartFindingMatchGameNotify";
		
		/// <summary>
		/// Handler for 4019, given only an eErrorCode. Calls 4002, 4018, 4025, 4027, 4047 and 4050
		/// share this shape, but each has its own delegate type.
		/// </summary>
		public EndFindingMatchGameNotifyDelegate EndFindingMatchGameNotify
			= new EndFindingMatchGameNotifyDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result) => (false) );
		 
		private const string RmiName_EndFindingMatchGameNotify = "EndFindingMatchGameNotify";
		
		/// <summary>
		/// Handler for 4020, one of the four-argument calls: eErrorCode, PktRoomInfo, a List of
		/// PktRoomUserInfo and a List of PkSceneObjectInfo.
		/// </summary>
		public RejoinGameResultDelegate RejoinGameResult
			= new RejoinGameResultDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, PktRoomInfo room_info, System.Collections.Generic.List<PktRoomUserInfo> room_user_list, System.Collections.Generic.List<PkSceneObjectInfo> object_list) => (false) );
		 
		private const string RmiName_RejoinGameResult = "RejoinGameResult";
		
		/// <summary>
		/// Handler for 4021, with one PktRoomUserInfo named player_info.
		/// </summary>
		public RejoinGameNotifyDelegate RejoinGameNotify
			= new RejoinGameNotifyDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, PktRoomUserInfo player_info) => (false) );
		 
		private const string RmiName_RejoinGameNotify = "RejoinGameNotify";
		
		/// <summary>
		/// Handler for 4022: a PktRoomUserInfo followed by a UInt64 changed_host_uid.
		/// </summary>
		public LoseSignalOnGameNotifyDelegate LoseSignalOnGameNotify
			= new LoseSignalOnGameNotifyDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, PktRoomUserInfo player_info, System.UInt64 changed_host_uid) => (false) );
		 
		private const string RmiName_LoseSignalOnGameNotify = "LoseSignalOnGameNotify";
		
		/// <summary>
		/// Handler for 4023: eErrorCode, Int32 stage_id and Int16 stage_lv. The stage_lv values
		/// here and in 4024 are the only Int16 values in these calls, and that width has to match
		/// what the sender writes.
		/// </summary>
		public LoadSceneResultDelegate LoadSceneResult
			= new LoadSceneResultDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, System.Int32 stage_id, System.Int16 stage_lv) => (false) );
		 
		private const string RmiName_LoadSceneResult = "LoadSceneResult";
		
		/// <summary>
		/// Handler for 4024. It carries the same stage_id and stage_lv pair as 4023, without a
		/// result code.
		/// </summary>
		public LoadSceneNotifyDelegate LoadSceneNotify
			= new LoadSceneNotifyDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.Int32 stage_id, System.Int16 stage_lv) => (false) );
		 
		private const string RmiName_LoadSceneNotify = "LoadSceneNotify";
		
		/// <summary>
		/// Handler for 4025, with a result code only.
		/// </summary>
		public UpdateRoomDataResultDelegate UpdateRoomDataResult
			= new UpdateRoomDataResultDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result) => (false) );
		 
		private const string RmiName_UpdateRoomDataResult = "UpdateRoomDataResult";
		
		/// <summary>
		/// Handler for 4026. It receives a Nettention.Proud.ByteArray whose contents this stub
		/// never inspects; the value is read with Marshaler.Read and passed on.
		/// </summary>
		public UpdateRoomDataNotifyDelegate UpdateRoomDataNotify
			= new UpdateRoomDataNotifyDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, Nettention.Proud.ByteArray room_data) => (false) );
		 
		private const string RmiName_UpdateRoomDataNotify = "UpdateRoomDataNotify";
		
		/// <summary>
		/// Handler for 4027, with a result code only.
		/// </summary>
		public UpdatePlayerDataResultDelegate UpdatePlayerDataResult
			= new UpdatePlayerDataResultDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result) => (false) );
		 
		private const string RmiName_UpdatePlayerDataResult = "UpdatePlayerDataResult";
		
		/// <summary>
		/// Handler for 4028: a UInt64 uid, an ePlayerDataIndex and a ByteArray. The stub passes the
		/// index and the bytes side by side and does not relate them.
		/// </summary>
		public UpdatePlayerDataNotifyDelegate UpdatePlayerDataNotify
			= new UpdatePlayerDataNotifyDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.UInt64 uid, ePlayerDataIndex idx, Nettention.Proud.ByteArray player_data) => (false) );
		 
		private const string RmiName_UpdatePlayerDataNotify = "UpdatePlayerDataNotify";
		
		/// <summary>
		/// Handler for 4029: an eErrorCode and a List of Int32 named view_id_list.
		/// </summary>
		public UpdateViewDataResultDelegate UpdateViewDataResult
			= new UpdateViewDataResultDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, System.Collections.Generic.List<System.Int32> view_id_list) => (false) );
		 
		private const string RmiName_UpdateViewDataResult = "UpdateViewDataResult";
		
		/// <summary>
		/// Handler for 4030. It receives a Dictionary from Int32 to ByteArray, read in one
		/// grmar.Read call.
		/// </summary>
		public UpdateViewDataNotifyDelegate UpdateViewDataNotify
			= new UpdateViewDataNotifyDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.Collections.Generic.Dictionary<System.Int32, Nettention.Proud.ByteArray> view_data_map) => (false) );
		 
		private const string RmiName_UpdateViewDataNotify = "UpdateViewDataNotify";
		
		/// <summary>
		/// Handler for 4031: an eErrorCode, then one PkSceneObjectInfo.
		/// </summary>
		public CreateObjectResultDelegate CreateObjectResult
			= new CreateObjectResultDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, PkSceneObjectInfo object_info) => (false) );
		 
		private const string RmiName_CreateObjectResult = "CreateObjectResult";
		
		/// <summary>
		/// Handler for 4032, with one PkSceneObjectInfo and no result code.
		/// </summary>
		public CreateObjectNotifyDelegate CreateObjectNotify
			= new CreateObjectNotifyDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, PkSceneObjectInfo object_info) => (false) );
		 
		private const string RmiName_CreateObjectNotify = "CreateObjectNotify";
		
		/// <summary>
		/// Handler for 4033: an eErrorCode and a List of Int32.
		/// </summary>
		public DeleteObjectsResultDelegate DeleteObjectsResult
			= new DeleteObjectsResultDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, System.Collections.Generic.List<System.Int32> del_view_id_list) => (false) );
		 
		private const string RmiName_DeleteObjectsResult = "DeleteObjectsResult";
		
		/// <summary>
		/// Handler for 4034, with a List of Int32 only.
		/// </summary>
		public DeleteObjectsNotifyDelegate DeleteObjectsNotify
			= new DeleteObjectsNotifyDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.Collections.Generic.List<System.Int32> del_view_id_list) => (false) );
		 
		private const string RmiName_DeleteObjectsNotify = "DeleteObjectsNotify";
		
		/// <summary>
		/// Handler for 4035: an eErrorCode and an Int32 view_id.
		/// </summary>
		public SetObjectLoadingStateResultDelegate SetObjectLoadingStateResult
			= new SetObjectLoadingStateResultDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, System.Int32 view_id) => (false) );
		 
		private const string RmiName_SetObjectLoadingStateResult = "SetObjectLoadingStateResult";
		
		/// <summary>
		/// Handler for 4036: an Int32 view_id, then an eLoadingState. The id comes before the enum
		/// here, unlike the code-first result calls.
		/// </summary>
		public SetObjectLoadingStateNotifyDelegate SetObjectLoadingStateNotify
			= new SetObjectLoadingStateNotifyDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.Int32 view_id, eLoadingState state) => (false) );
		 
		private const string RmiName_SetObjectLoadingStateNotify = "SetObjectLoadingStateNotify";
		
		/// <summary>
		/// Handler for 4037: an eErrorCode and an Int32 view_id, the same shape as 4035.
		/// </summary>
		public SetObjectDeadResultDelegate SetObjectDeadResult
			= new SetObjectDeadResultDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, System.Int32 view_id) => (false) );
		 
		private const string RmiName_SetObjectDeadResult = "SetObjectDeadResult";
		
		/// <summary>
		/// Handler for 4038: an Int32 view_id and a Boolean is_dead.
		/// </summary>
		public SetObjectDeadNotifyDelegate SetObjectDeadNotify
			= new SetObjectDeadNotifyDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.Int32 view_id, System.Boolean is_dead) => (false) );
		 
		private const string RmiName_SetObjectDeadNotify = "SetObjectDeadNotify";
		
		/// <summary>
		/// Handler for 4039, with one Int32 view_id.
		/// </summary>
		public RevivePlayerObjectNotifyDelegate RevivePlayerObjectNotify
			= new RevivePlayerObjectNotifyDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.Int32 view_id) => (false) );
		 
		private const string RmiName_RevivePlayerObjectNotify = "RevivePlayerObjectNotify";
		
		/// <summary>
		/// Handler for 4040: an eErrorCode and a UInt64 start_ms.
		/// </summary>
		public LoadLevelCompleteNotifyDelegate LoadLevelCompleteNotify
			= new LoadLevelCompleteNotifyDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, System.UInt64 start_ms) => (false) );
		 
		private const string RmiName_LoadLevelCompleteNotify = "LoadLevelCompleteNotify";
		
		/// <summary>
		/// Handler for 4041. It receives a Dictionary from Int32 to ByteArray, the same type as the
		/// 4030 map.
		/// </summary>
		public EchoMapResultDelegate EchoMapResult
			= new EchoMapResultDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.Collections.Generic.Dictionary<System.Int32, Nettention.Proud.ByteArray> data_map) => (false) );
		 
		private const string RmiName_EchoMapResult = "EchoMapResult";
		
		/// <summary>
		/// Handler for 4042, the only call with no arguments beyond the remote and the context.
		/// </summary>
		public SwitchToPublicModeNotifyDelegate SwitchToPublicModeNotify
			= new SwitchToPublicModeNotifyDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext) => (false) );
		 
		private const string RmiName_SwitchToPublicModeNotify = "SwitchToPublicModeNotify";
		
		/// <summary>
		/// Handler for 4043: an eErrorCode, a UInt64 retry_uid and a Boolean isRetry.
		/// </summary>
		public RetryGameNotifyDelegate RetryGameNotify
			= new RetryGameNotifyDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, System.UInt64 retry_uid, System.Boolean isRetry) => (false) );
		 
		private const string RmiName_RetryGameNotify = "RetryGameNotify";
		
		/// <summary>
		/// Handler for 4044: a PktRoomInfo named roomInfo and a List of PktRoomUserInfo, with no
		/// result code first.
		/// </summary>
		public RetryGamePrepareNotifyDelegate RetryGamePrepareNotify
			= new RetryGamePrepareNotifyDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, PktRoomInfo roomInfo, System.Collections.Generic.List<PktRoomUserInfo> room_user_list) => (false) );
		 
		private const string RmiName_RetryGamePrepareNotify = "RetryGamePrepareNotify";
		
		/// <summary>
		/// Handler for 4045. Besides the remote HostID of the connection, it receives a second
		/// HostID, sender_host, decoded from the payload, followed by an eErrorCode and a
		/// ByteArray.
		/// </summary>
		public GiveDamageNotifyDelegate GiveDamageNotify
			= new GiveDamageNotifyDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, Nettention.Proud.HostID sender_host, eErrorCode errorcode, Nettention.Proud.ByteArray data) => (false) );
		 
		private const string RmiName_GiveDamageNotify = "GiveDamageNotify";
		
		/// <summary>
		/// Handler for 4046: an Int32 matching_time first, then an eErrorCode, the reverse of the
		/// code-first order most result calls use.
		/// </summary>
		public NotifyWaitMatchingDelegate NotifyWaitMatching
			= new NotifyWaitMatchingDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.Int32 matching_time, eErrorCode errorcode) => (false) );
		 
		private const string RmiName_NotifyWaitMatching = "NotifyWaitMatching";
		
		/// <summary>
		/// Handler for 4047, with an error code only.
		/// </summary>
		public NotifyFailMatchingDelegate NotifyFailMatching
			= new NotifyFailMatchingDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode errorcode) => (false) );
		 
		private const string RmiName_NotifyFailMatching = "NotifyFailMatching";
		
		/// <summary>
		/// Handler for 4048: an eErrorCode, a PktRoomInfo and a List of PktRoomUserInfo, the same
		/// shape as 4003, 4004 and 4051.
		/// </summary>
		public NotifySuccessMatchingDelegate NotifySuccessMatching
			= new NotifySuccessMatchingDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode errorcode, PktRoomInfo room_info, System.Collections.Generic.List<PktRoomUserInfo> room_user_list) => (false) );
		 
		private const string RmiName_NotifySuccessMatching = "NotifySuccessMatching";
		
		/// <summary>
		/// Handler for 4049: an eErrorCode and a List of PktRoomUserInfo.
		/// </summary>
		public NotifySinglePlayPVPDelegate NotifySinglePlayPVP
			= new NotifySinglePlayPVPDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode errorcode, System.Collections.Generic.List<PktRoomUserInfo> room_user_list) => (false) );
		 
		private const string RmiName_NotifySinglePlayPVP = "NotifySinglePlayPVP";
		
		/// <summary>
		/// Handler for 4050, with an error code only.
		/// </summary>
		public NotifyAutoMatchResultDelegate NotifyAutoMatchResult
			= new NotifyAutoMatchResultDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode errorcode) => (false) );
		 
		private const string RmiName_NotifyAutoMatchResult = "NotifyAutoMatchResult";
		
		/// <summary>
		/// Handler for 4051, with the same argument shape as 4048.
		/// </summary>
		public NotifyAutoMatchSuccessDelegate NotifyAutoMatchSuccess
			= new NotifyAutoMatchSuccessDelegate((Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode errorcode, PktRoomInfo room_info, System.Collections.Generic.List<PktRoomUserInfo> room_user_list) => (false) );
		 
		/// <summary>
		/// Each RmiName constant spells its handler field's name exactly, and these strings are
		/// what PostCheckReadMessage, NotifyCallFromStub and the not-implemented warning receive.
		/// </summary>
		private const string RmiName_NotifyAutoMatchSuccess = "NotifyAutoMatchSuccess";
		
		/// <summary>
		/// Wire identifiers run consecutively from 4001 to 4051, one per handler, in declaration
		/// order. They must match the IDs the sending side writes and the list that GetRmiIDList
		/// returns. Because the switch uses them as case labels, two equal values would not
		/// compile.
		/// </summary>
		private const Nettention.Proud.RmiID RmiID_SendFail = (Nettention.Proud.RmiID)4001;
		private const Nettention.Proud.RmiID RmiID_LoginResult = (Nettention.Proud.RmiID)4002;
		private const Nettention.Proud.RmiID RmiID_CreateRoomResult = (Nettention.Proud.RmiID)4003;
		private const Nettention.Proud.RmiID RmiID_JoinRoomResult = (Nettention.Proud.RmiID)4004;
		private const Nettention.Proud.RmiID RmiID_JoinNewPlayerNotify = (Nettention.Proud.RmiID)4005;
		private const Nettention.Proud.RmiID RmiID_ExitRoomNotify = (Nettention.Proud.RmiID)4006;
		private const Nettention.Proud.RmiID RmiID_ChangeRoomOwnerNotify = (Nettention.Proud.RmiID)4007;
		private const Nettention.Proud.RmiID RmiID_KickRoomMemberNofity = (Nettention.Proud.RmiID)4008;
		private const Nettention.Proud.RmiID RmiID_PartyChatNotify = (Nettention.Proud.RmiID)4009;
		private const Nettention.Proud.RmiID RmiID_GetRoomListResult = (Nettention.Proud.RmiID)4010;
		private const Nettention.Proud.RmiID RmiID_SetStageNotify = (Nettention.Proud.RmiID)4011;
		private const Nettention.Proud.RmiID RmiID_SetHeroNotify = (Nettention.Proud.RmiID)4012;
		private const Nettention.Proud.RmiID RmiID_SetReadyNotify = (Nettention.Proud.RmiID)4013;
		private const Nettention.Proud.RmiID RmiID_StartGameNotify = (Nettention.Proud.RmiID)4014;
		private const Nettention.Proud.RmiID RmiID_GameOverNotify = (Nettention.Proud.RmiID)4015;
		private const Nettention.Proud.RmiID RmiID_GameOverNotifyPVP = (Nettention.Proud.RmiID)4016;
		private const Nettention.Proud.RmiID RmiID_GameOverNotifyBattleWorld = (Nettention.Proud.RmiID)4017;
		private const Nettention.Proud.RmiID RmiID_StartFindingMatchGameNotify = (Nettention.Proud.RmiID)4018;
		private const Nettention.Proud.RmiID RmiID_EndFindingMatchGameNotify = (Nettention.Proud.RmiID)4019;
		private const Nettention.Proud.RmiID RmiID_RejoinGameResult = (Nettention.Proud.RmiID)4020;
		private const Nettention.Proud.RmiID RmiID_RejoinGameNotify = (Nettention.Proud.RmiID)4021;
		private const Nettention.Proud.RmiID RmiID_LoseSignalOnGameNotify = (Nettention.Proud.RmiID)4022;
		private const Nettention.Proud.RmiID RmiID_LoadSceneResult = (Nettention.Proud.RmiID)4023;
		private const Nettention.Proud.RmiID RmiID_LoadSceneNotify = (Nettention.Proud.RmiID)4024;
		private const Nettention.Proud.RmiID RmiID_UpdateRoomDataResult = (Nettention.Proud.RmiID)4025;
		private const Nettention.Proud.RmiID RmiID_UpdateRoomDataNotify = (Nettention.Proud.RmiID)4026;
		private const Nettention.Proud.RmiID RmiID_UpdatePlayerDataResult = (Nettention.Proud.RmiID)4027;
		private const Nettention.Proud.RmiID RmiID_UpdatePlayerDataNotify = (Nettention.Proud.RmiID)4028;
		private const Nettention.Proud.RmiID RmiID_UpdateViewDataResult = (Nettention.Proud.RmiID)4029;
		private const Nettention.Proud.RmiID RmiID_UpdateViewDataNotify = (Nettention.Proud.RmiID)4030;
		private const Nettention.Proud.RmiID RmiID_CreateObjectResult = (Nettention.Proud.RmiID)4031;
		private const Nettention.Proud.RmiID RmiID_CreateObjectNotify = (Nettention.Proud.RmiID)4032;
		private const Nettention.Proud.RmiID RmiID_DeleteObjectsResult = (Nettention.Proud.RmiID)4033;
		private const Nettention.Proud.RmiID RmiID_DeleteObjectsNotify = (Nettention.Proud.RmiID)4034;
		private const Nettention.Proud.RmiID RmiID_SetObjectLoadingStateResult = (Nettention.Proud.RmiID)4035;
		private const Nettention.Proud.RmiID RmiID_SetObjectLoadingStateNotify = (Nettention.Proud.RmiID)4036;
		private const Nettention.Proud.RmiID RmiID_SetObjectDeadResult = (Nettention.Proud.RmiID)4037;
		private const Nettention.Proud.RmiID RmiID_SetObjectDeadNotify = (Nettention.Proud.RmiID)4038;
		private const Nettention.Proud.RmiID RmiID_RevivePlayerObjectNotify = (Nettention.Proud.RmiID)4039;
		private const Nettention.Proud.RmiID RmiID_LoadLevelCompleteNotify = (Nettention.Proud.RmiID)4040;
		private const Nettention.Proud.RmiID RmiID_EchoMapResult = (Nettention.Proud.RmiID)4041;
		private const Nettention.Proud.RmiID RmiID_SwitchToPublicModeNotify = (Nettention.Proud.RmiID)4042;
		private const Nettention.Proud.RmiID RmiID_RetryGameNotify = (Nettention.Proud.RmiID)4043;
		private const Nettention.Proud.RmiID RmiID_RetryGamePrepareNotify = (Nettention.Proud.RmiID)4044;
		private const Nettention.Proud.RmiID RmiID_GiveDamageNotify = (Nettention.Proud.RmiID)4045;
		private const Nettention.Proud.RmiID RmiID_NotifyWaitMatching = (Nettention.Proud.RmiID)4046;
		private const Nettention.Proud.RmiID RmiID_NotifyFailMatching = (Nettention.Proud.RmiID)4047;
		private const Nettention.Proud.RmiID RmiID_NotifySuccessMatching = (Nettention.Proud.RmiID)4048;
		private const Nettention.Proud.RmiID RmiID_NotifySinglePlayPVP = (Nettention.Proud.RmiID)4049;
		private const Nettention.Proud.RmiID RmiID_NotifyAutoMatchResult = (Nettention.Proud.RmiID)4050;
		/// <summary>
		/// Last ID of the range. Adding a call here means adding a constant, a handler field, a
		/// name constant, a delegate type and a switch case together.
		/// </summary>
		private const Nettention.Proud.RmiID RmiID_NotifyAutoMatchSuccess = (Nettention.Proud.RmiID)4051;
		
		/// <summary>
		/// Entry point for every received message offered to this stub. It returns true when the
		/// leading RmiID is one of the 51 constants, whatever the handler returned. It returns
		/// false, with the read offset rewound, when the ID cannot be read or falls outside
		/// 4001..4051. hostTag is never interpreted here; it is only copied into the context and
		/// the summaries.
		/// </summary>
		public override bool ProcessReceivedMessage(Nettention.Proud.ReceivedMessage pa, object hostTag)
		{
			// Read once and reused as the first handler argument and in both profiling summaries;
			// the context built in each case reads pa.RemoteHostID again.
			Nettention.Proud.HostID remote = pa.RemoteHostID;
			
			// A message with no known sender only triggers a warning. Decoding and dispatch still
			// go ahead, with HostID_None as the remote.
			if (remote == Nettention.Proud.HostID.HostID_None)
				ShowUnknownHostIDWarning(remote);
			
			// All argument reads below advance this one message's read offset in sequence, so each
			// read starts where the previous one stopped.
			Nettention.Proud.Message msg = pa.ReadOnlyMessage;
			
			// Saved so both rejection paths can put the offset back exactly where it was, leaving
			// the message as it arrived for whatever code tries it next.
			int msgStartOffset = msg.ReadOffset;
			// Starts at 0, which is outside the handled range, but the value is used only after
			// Read succeeds.
			Nettention.Proud.RmiID rmiID = (Nettention.Proud.RmiID)0;
			// If Read cannot produce an RmiID, the message is handed back unconsumed.
			if (!msg.Read(out rmiID))
			{
				msg.ReadOffset = msgStartOffset;
				// False tells the caller that this stub did not handle the message.
				return false;
			}
			
			// Every case follows the same steps: build the context, read the arguments in wire
			// order, run PostCheckReadMessage, optionally report the call text, then call the
			// handler between the two profiling callbacks.
			switch (rmiID)
			{
			// ID 4001: an Int32 rmi_code through Marshaler.Read, then an eErrorCode through
			// grmar.Read. Throughout this method, integers, Booleans, strings, HostID and
			// ByteArray go through Marshaler, while enums, packet types, lists and dictionaries go
			// through grmar.
			case RmiID_SendFail: // S2C.SendFail 
				{
					// A fresh context is made for each message, so a handler may keep it without a
					// later message overwriting its fields.
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					// Copies this packet's transport facts into the context: sender, whether it
					// arrived relayed, the caller's hostTag, and the encryption and compression
					// modes it came with.
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					System.Int32 rmi_code;
					Nettention.Proud.Marshaler.Read(msg, out rmi_code);
					eErrorCode error_code;
					grmar.Read(msg, out error_code);

					// Runs after the last argument read and before the call is reported or
					// handled, so it sees the offset at the end of the decoded arguments.
					core.PostCheckReadMessage(msg, RmiName_SendFail);
					
					// enableNotifyCallFromStub and enableStubProfiling are inherited switches that
					// nothing in this class sets. They are tested independently, so either report
					// can be on without the other.
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						// Builds a comma-terminated list of argument texts. For example, rmi_code
						// 4003 with an error code whose ToString is E gives "4003,E,".
						__text += rmi_code.ToString() + ",";
						__text += error_code.ToString() + ",";
						NotifyCallFromStub(RmiID_SendFail, RmiName_SendFail, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_SendFail;
						// A literal rather than RmiName_SendFail; every profiling summary in this
						// method uses literals in the same way.
						beforeRmiSummary.rmiName = "SendFail";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					// Taken whether or not profiling is enabled, but read again only inside the
					// profiling block after the call.
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					// Invokes whatever delegate SendFail holds now. A null field would throw
					// NullReferenceException here, and any exception from the handler skips both
					// the warning check and AfterRmiInvocation.
					bool __fnRet = SendFail(remote, rmiContext, rmi_code, error_code);

					// False means the call was not handled. The default lambda always returns
					// false, so this warning fires on every 4001 message until a handler is
					// assigned, yet the method still returns true at the end.
					if (__fnRet==false)
					{
						// The only case that passes a literal here instead of its RmiName
						// constant; the text is identical.
						core.ShowNotImplementedRmiWarning("SendFail");
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_SendFail;
						afterRmiSummary.rmiName = "SendFail";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						// Milliseconds between beginTime and now. A handler started at 1000 that
						// returns at 1003 reports about 3, and the not-implemented warning above
						// falls inside that interval.
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				// Leaves the switch so the method reaches its final return true.
				break;
			// ID 4002: one eErrorCode and nothing else, so PostCheckReadMessage follows directly
			// after that single read.
			case RmiID_LoginResult: // S2C.LoginResult 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					eErrorCode result;
					grmar.Read(msg, out result);

					core.PostCheckReadMessage(msg, RmiName_LoginResult);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						// With a single argument, the reported text is the code's ToString plus
						// one trailing comma.
						__text += result.ToString() + ",";
						NotifyCallFromStub(RmiID_LoginResult, RmiName_LoginResult, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_LoginResult;
						beforeRmiSummary.rmiName = "LoginResult";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					// The handler receives remote, the rebuilt context and the decoded code.
					bool __fnRet = LoginResult(remote, rmiContext, result);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_LoginResult);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_LoginResult;
						afterRmiSummary.rmiName = "LoginResult";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4003: an eErrorCode, a PktRoomInfo, then a List of PktRoomUserInfo. These reads
			// must stay in the order the sender writes them, because each one starts where the
			// previous one stopped.
			case RmiID_CreateRoomResult: // S2C.CreateRoomResult 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					eErrorCode result;
					grmar.Read(msg, out result);
					PktRoomInfo room_info;
					grmar.Read(msg, out room_info);
					System.Collections.Generic.List<PktRoomUserInfo> room_user_list;
					grmar.Read(msg, out room_user_list);

					core.PostCheckReadMessage(msg, RmiName_CreateRoomResult);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += result.ToString() + ",";
						__text += room_info.ToString() + ",";
						// List<T>.ToString returns the list's type name, so this part of the text
						// names the list type rather than listing its members.
						__text += room_user_list.ToString() + ",";
						NotifyCallFromStub(RmiID_CreateRoomResult, RmiName_CreateRoomResult, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_CreateRoomResult;
						beforeRmiSummary.rmiName = "CreateRoomResult";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					// Arguments are passed to the handler in the same order they were read.
					bool __fnRet = CreateRoomResult(remote, rmiContext, result, room_info, room_user_list);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_CreateRoomResult);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_CreateRoomResult;
						afterRmiSummary.rmiName = "CreateRoomResult";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4004: decoded exactly like 4003, read for read, but dispatched to the
			// JoinRoomResult delegate.
			case RmiID_JoinRoomResult: // S2C.JoinRoomResult 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					eErrorCode result;
					grmar.Read(msg, out result);
					PktRoomInfo room_info;
					grmar.Read(msg, out room_info);
					System.Collections.Generic.List<PktRoomUserInfo> room_user_list;
					grmar.Read(msg, out room_user_list);

					// Given RmiName_JoinRoomResult, so the check is told which call it is
					// examining even though the layout equals that of 4003.
					core.PostCheckReadMessage(msg, RmiName_JoinRoomResult);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += result.ToString() + ",";
						__text += room_info.ToString() + ",";
						__text += room_user_list.ToString() + ",";
						NotifyCallFromStub(RmiID_JoinRoomResult, RmiName_JoinRoomResult, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_JoinRoomResult;
						beforeRmiSummary.rmiName = "JoinRoomResult";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = JoinRoomResult(remote, rmiContext, result, room_info, room_user_list);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_JoinRoomResult);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_JoinRoomResult;
						afterRmiSummary.rmiName = "JoinRoomResult";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4005: a single PktRoomUserInfo read through grmar.
			case RmiID_JoinNewPlayerNotify: // S2C.JoinNewPlayerNotify 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					PktRoomUserInfo new_player_info;
					grmar.Read(msg, out new_player_info);

					core.PostCheckReadMessage(msg, RmiName_JoinNewPlayerNotify);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						// The reported text here depends entirely on PktRoomUserInfo's own
						// ToString.
						__text += new_player_info.ToString() + ",";
						NotifyCallFromStub(RmiID_JoinNewPlayerNotify, RmiName_JoinNewPlayerNotify, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_JoinNewPlayerNotify;
						beforeRmiSummary.rmiName = "JoinNewPlayerNotify";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = JoinNewPlayerNotify(remote, rmiContext, new_player_info);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_JoinNewPlayerNotify);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_JoinNewPlayerNotify;
						afterRmiSummary.rmiName = "JoinNewPlayerNotify";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4006: two UInt64 values through Marshaler.Read, then a List of Int32 through
			// grmar.Read.
			case RmiID_ExitRoomNotify: // S2C.ExitRoomNotify 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					System.UInt64 exi_uid;
					Nettention.Proud.Marshaler.Read(msg, out exi_uid);
					System.UInt64 changed_host_uid;
					Nettention.Proud.Marshaler.Read(msg, out changed_host_uid);
					System.Collections.Generic.List<System.Int32> del_view_id_list;
					grmar.Read(msg, out del_view_id_list);

					core.PostCheckReadMessage(msg, RmiName_ExitRoomNotify);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						// With exi_uid 10 and changed_host_uid 11, the text is
						// "10,11,System.Collections.Generic.List`1[System.Int32],", whatever the
						// list holds.
						__text += exi_uid.ToString() + ",";
						__text += changed_host_uid.ToString() + ",";
						__text += del_view_id_list.ToString() + ",";
						NotifyCallFromStub(RmiID_ExitRoomNotify, RmiName_ExitRoomNotify, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_ExitRoomNotify;
						beforeRmiSummary.rmiName = "ExitRoomNotify";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					// The order matches the delegate: exi_uid, changed_host_uid, del_view_id_list.
					bool __fnRet = ExitRoomNotify(remote, rmiContext, exi_uid, changed_host_uid, del_view_id_list);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_ExitRoomNotify);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_ExitRoomNotify;
						afterRmiSummary.rmiName = "ExitRoomNotify";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4007: one UInt64 read with Marshaler.Read.
			case RmiID_ChangeRoomOwnerNotify: // S2C.ChangeRoomOwnerNotify 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					System.UInt64 changed_host_uid;
					Nettention.Proud.Marshaler.Read(msg, out changed_host_uid);

					core.PostCheckReadMessage(msg, RmiName_ChangeRoomOwnerNotify);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						// changed_host_uid 11 yields the text "11,".
						__text += changed_host_uid.ToString() + ",";
						NotifyCallFromStub(RmiID_ChangeRoomOwnerNotify, RmiName_ChangeRoomOwnerNotify, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_ChangeRoomOwnerNotify;
						beforeRmiSummary.rmiName = "ChangeRoomOwnerNotify";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = ChangeRoomOwnerNotify(remote, rmiContext, changed_host_uid);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_ChangeRoomOwnerNotify);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_ChangeRoomOwnerNotify;
						afterRmiSummary.rmiName = "ChangeRoomOwnerNotify";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4008: a UInt64 kick_uid, then a List of Int32. This is the 4006 layout without
			// the second UInt64.
			case RmiID_KickRoomMemberNofity: // S2C.KickRoomMemberNofity 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					System.UInt64 kick_uid;
					Nettention.Proud.Marshaler.Read(msg, out kick_uid);
					System.Collections.Generic.List<System.Int32> del_view_id_list;
					grmar.Read(msg, out del_view_id_list);

					core.PostCheckReadMessage(msg, RmiName_KickRoomMemberNofity);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += kick_uid.ToString() + ",";
						__text += del_view_id_list.ToString() + ",";
						NotifyCallFromStub(RmiID_KickRoomMemberNofity, RmiName_KickRoomMemberNofity, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_KickRoomMemberNofity;
						beforeRmiSummary.rmiName = "KickRoomMemberNofity";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					// Called with kick_uid and the list exactly as decoded.
					bool __fnRet = KickRoomMemberNofity(remote, rmiContext, kick_uid, del_view_id_list);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_KickRoomMemberNofity);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_KickRoomMemberNofity;
						afterRmiSummary.rmiName = "KickRoomMemberNofity";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4009: a UInt64, a String and an Int32, in that order.
			case RmiID_PartyChatNotify: // S2C.PartyChatNotify 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					System.UInt64 uid;
					Nettention.Proud.Marshaler.Read(msg, out uid);
					// Named msg0 because msg already holds the incoming Message in this method;
					// the delegate's own parameter is still called msg.
					System.String msg0;
					Nettention.Proud.Marshaler.Read(msg, out msg0);
					System.Int32 type;
					Nettention.Proud.Marshaler.Read(msg, out type);

					core.PostCheckReadMessage(msg, RmiName_PartyChatNotify);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += uid.ToString() + ",";
						// Calls ToString on the decoded string itself, so uid 5, text hi and type
						// 1 give "5,hi,1,".
						__text += msg0.ToString() + ",";
						__text += type.ToString() + ",";
						NotifyCallFromStub(RmiID_PartyChatNotify, RmiName_PartyChatNotify, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_PartyChatNotify;
						beforeRmiSummary.rmiName = "PartyChatNotify";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					// The string reaches the handler through its msg parameter.
					bool __fnRet = PartyChatNotify(remote, rmiContext, uid, msg0, type);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_PartyChatNotify);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_PartyChatNotify;
						afterRmiSummary.rmiName = "PartyChatNotify";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4010: only a List of Int32; no result code precedes it.
			case RmiID_GetRoomListResult: // S2C.GetRoomListResult 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					System.Collections.Generic.List<System.Int32> rooms;
					grmar.Read(msg, out rooms);

					core.PostCheckReadMessage(msg, RmiName_GetRoomListResult);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						// Like other lists, this contributes its type name, not the room numbers,
						// to the text.
						__text += rooms.ToString() + ",";
						NotifyCallFromStub(RmiID_GetRoomListResult, RmiName_GetRoomListResult, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_GetRoomListResult;
						beforeRmiSummary.rmiName = "GetRoomListResult";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = GetRoomListResult(remote, rmiContext, rooms);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_GetRoomListResult);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_GetRoomListResult;
						afterRmiSummary.rmiName = "GetRoomListResult";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4011: a single Int32 stage_id.
			case RmiID_SetStageNotify: // S2C.SetStageNotify 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					System.Int32 stage_id;
					Nettention.Proud.Marshaler.Read(msg, out stage_id);

					core.PostCheckReadMessage(msg, RmiName_SetStageNotify);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						// stage_id 3 gives "3,".
						__text += stage_id.ToString() + ",";
						NotifyCallFromStub(RmiID_SetStageNotify, RmiName_SetStageNotify, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_SetStageNotify;
						beforeRmiSummary.rmiName = "SetStageNotify";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = SetStageNotify(remote, rmiContext, stage_id);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_SetStageNotify);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_SetStageNotify;
						afterRmiSummary.rmiName = "SetStageNotify";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4012: a UInt64 uid through Marshaler, then a List of PkHeroInfo through grmar.
			case RmiID_SetHeroNotify: // S2C.SetHeroNotify 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					System.UInt64 uid;
					Nettention.Proud.Marshaler.Read(msg, out uid);
					System.Collections.Generic.List<PkHeroInfo> my_heroes;
					grmar.Read(msg, out my_heroes);

					core.PostCheckReadMessage(msg, RmiName_SetHeroNotify);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += uid.ToString() + ",";
						__text += my_heroes.ToString() + ",";
						NotifyCallFromStub(RmiID_SetHeroNotify, RmiName_SetHeroNotify, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_SetHeroNotify;
						beforeRmiSummary.rmiName = "SetHeroNotify";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = SetHeroNotify(remote, rmiContext, uid, my_heroes);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_SetHeroNotify);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_SetHeroNotify;
						afterRmiSummary.rmiName = "SetHeroNotify";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4013: a UInt64 uid, then a Boolean is_ready, both through Marshaler.Read.
			case RmiID_SetReadyNotify: // S2C.SetReadyNotify 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					System.UInt64 uid;
					Nettention.Proud.Marshaler.Read(msg, out uid);
					System.Boolean is_ready;
					Nettention.Proud.Marshaler.Read(msg, out is_ready);

					core.PostCheckReadMessage(msg, RmiName_SetReadyNotify);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += uid.ToString() + ",";
						// Boolean.ToString gives True or False, so uid 42 with is_ready set gives
						// "42,True,".
						__text += is_ready.ToString() + ",";
						NotifyCallFromStub(RmiID_SetReadyNotify, RmiName_SetReadyNotify, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_SetReadyNotify;
						beforeRmiSummary.rmiName = "SetReadyNotify";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = SetReadyNotify(remote, rmiContext, uid, is_ready);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_SetReadyNotify);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_SetReadyNotify;
						afterRmiSummary.rmiName = "SetReadyNotify";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4014: an eErrorCode, then a UInt64 play_time_ms.
			case RmiID_StartGameNotify: // S2C.StartGameNotify 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					eErrorCode result;
					grmar.Read(msg, out result);
					System.UInt64 play_time_ms;
					Nettention.Proud.Marshaler.Read(msg, out play_time_ms);

					core.PostCheckReadMessage(msg, RmiName_StartGameNotify);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += result.ToString() + ",";
						// play_time_ms prints as an unsigned integer; 60000 becomes "60000,".
						__text += play_time_ms.ToString() + ",";
						NotifyCallFromStub(RmiID_StartGameNotify, RmiName_StartGameNotify, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_StartGameNotify;
						beforeRmiSummary.rmiName = "StartGameNotify";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = StartGameNotify(remote, rmiContext, result, play_time_ms);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_StartGameNotify);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_StartGameNotify;
						afterRmiSummary.rmiName = "StartGameNotify";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4015: an eErrorCode, a Boolean, a UInt64, then a List of PktRoomUserInfo, with
			// the list read last.
			case RmiID_GameOverNotify: // S2C.GameOverNotify 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					eErrorCode result;
					grmar.Read(msg, out result);
					System.Boolean is_success;
					Nettention.Proud.Marshaler.Read(msg, out is_success);
					System.UInt64 retry_wait_ms;
					Nettention.Proud.Marshaler.Read(msg, out retry_wait_ms);
					System.Collections.Generic.List<PktRoomUserInfo> user_list;
					grmar.Read(msg, out user_list);

					core.PostCheckReadMessage(msg, RmiName_GameOverNotify);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += result.ToString() + ",";
						__text += is_success.ToString() + ",";
						// A result printing as R, is_success false and retry_wait_ms 5000 start
						// the text as "R,False,5000,", followed by the list's type name.
						__text += retry_wait_ms.ToString() + ",";
						__text += user_list.ToString() + ",";
						NotifyCallFromStub(RmiID_GameOverNotify, RmiName_GameOverNotify, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_GameOverNotify;
						beforeRmiSummary.rmiName = "GameOverNotify";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					// Four decoded values are passed, in read order, after remote and the context.
					bool __fnRet = GameOverNotify(remote, rmiContext, result, is_success, retry_wait_ms, user_list);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_GameOverNotify);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_GameOverNotify;
						afterRmiSummary.rmiName = "GameOverNotify";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4016: an eErrorCode, a UInt64 lose_uid, a List of PktRoomUserInfo and a trailing
			// Boolean is_timeout. The Boolean comes after the list, so the list must be fully read
			// before it.
			case RmiID_GameOverNotifyPVP: // S2C.GameOverNotifyPVP 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					eErrorCode result;
					grmar.Read(msg, out result);
					System.UInt64 lose_uid;
					Nettention.Proud.Marshaler.Read(msg, out lose_uid);
					System.Collections.Generic.List<PktRoomUserInfo> user_list;
					grmar.Read(msg, out user_list);
					System.Boolean is_timeout;
					Nettention.Proud.Marshaler.Read(msg, out is_timeout);

					core.PostCheckReadMessage(msg, RmiName_GameOverNotifyPVP);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += result.ToString() + ",";
						__text += lose_uid.ToString() + ",";
						__text += user_list.ToString() + ",";
						// is_timeout is appended last, matching its position in the message.
						__text += is_timeout.ToString() + ",";
						NotifyCallFromStub(RmiID_GameOverNotifyPVP, RmiName_GameOverNotifyPVP, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_GameOverNotifyPVP;
						beforeRmiSummary.rmiName = "GameOverNotifyPVP";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = GameOverNotifyPVP(remote, rmiContext, result, lose_uid, user_list, is_timeout);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_GameOverNotifyPVP);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_GameOverNotifyPVP;
						afterRmiSummary.rmiName = "GameOverNotifyPVP";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4017: its reads are the same as those of 4016; only the RmiID, the name and the
			// target delegate differ.
			case RmiID_GameOverNotifyBattleWorld: // S2C.GameOverNotifyBattleWorld 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					eErrorCode result;
					grmar.Read(msg, out result);
					System.UInt64 lose_uid;
					Nettention.Proud.Marshaler.Read(msg, out lose_uid);
					System.Collections.Generic.List<PktRoomUserInfo> user_list;
					grmar.Read(msg, out user_list);
					System.Boolean is_timeout;
					Nettention.Proud.Marshaler.Read(msg, out is_timeout);

					core.PostCheckReadMessage(msg, RmiName_GameOverNotifyBattleWorld);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += result.ToString() + ",";
						__text += lose_uid.ToString() + ",";
						__text += user_list.ToString() + ",";
						__text += is_timeout.ToString() + ",";
						NotifyCallFromStub(RmiID_GameOverNotifyBattleWorld, RmiName_GameOverNotifyBattleWorld, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_GameOverNotifyBattleWorld;
						beforeRmiSummary.rmiName = "GameOverNotifyBattleWorld";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = GameOverNotifyBattleWorld(remote, rmiContext, result, lose_uid, user_list, is_timeout);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_GameOverNotifyBattleWorld);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_GameOverNotifyBattleWorld;
						afterRmiSummary.rmiName = "GameOverNotifyBattleWorld";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4018: an eErrorCode only.
			case RmiID_StartFindingMatchGameNotify: // S2C.StartFindingMatchGameNotify 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					eErrorCode result;
					grmar.Read(msg, out result);

					core.PostCheckReadMessage(msg, RmiName_StartFindingMatchGameNotify);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += result.ToString() + ",";
						NotifyCallFromStub(RmiID_StartFindingMatchGameNotify, RmiName_StartFindingMatchGameNotify, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_StartFindingMatchGameNotify;
						beforeRmiSummary.rmiName = "StartFindingMatchGameNotify";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = StartFindingMatchGameNotify(remote, rmiContext, result);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_StartFindingMatchGameNotify);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_StartFindingMatchGameNotify;
						afterRmiSummary.rmiName = "StartFindingMatchGameNotify";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4019: an eErrorCode only, following the same steps as 4018 with its own
			// constants.
			case RmiID_EndFindingMatchGameNotify: // S2C.EndFindingMatchGameNotify 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					eErrorCode result;
					grmar.Read(msg, out result);

					core.PostCheckReadMessage(msg, RmiName_EndFindingMatchGameNotify);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += result.ToString() + ",";
						NotifyCallFromStub(RmiID_EndFindingMatchGameNotify, RmiName_EndFindingMatchGameNotify, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_EndFindingMatchGameNotify;
						beforeRmiSummary.rmiName = "EndFindingMatchGameNotify";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = EndFindingMatchGameNotify(remote, rmiContext, result);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_EndFindingMatchGameNotify);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_EndFindingMatchGameNotify;
						afterRmiSummary.rmiName = "EndFindingMatchGameNotify";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4020: four reads in a row: an eErrorCode, a PktRoomInfo, a List of
			// PktRoomUserInfo, then a List of PkSceneObjectInfo.
			case RmiID_RejoinGameResult: // S2C.RejoinGameResult 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					eErrorCode result;
					grmar.Read(msg, out result);
					PktRoomInfo room_info;
					grmar.Read(msg, out room_info);
					System.Collections.Generic.List<PktRoomUserInfo> room_user_list;
					grmar.Read(msg, out room_user_list);
					System.Collections.Generic.List<PkSceneObjectInfo> object_list;
					grmar.Read(msg, out object_list);

					// Checked only once the fourth read, the object list, is done.
					core.PostCheckReadMessage(msg, RmiName_RejoinGameResult);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += result.ToString() + ",";
						__text += room_info.ToString() + ",";
						__text += room_user_list.ToString() + ",";
						__text += object_list.ToString() + ",";
						NotifyCallFromStub(RmiID_RejoinGameResult, RmiName_RejoinGameResult, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_RejoinGameResult;
						beforeRmiSummary.rmiName = "RejoinGameResult";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					// The handler gets both lists along with the room info and the result code.
					bool __fnRet = RejoinGameResult(remote, rmiContext, result, room_info, room_user_list, object_list);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_RejoinGameResult);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_RejoinGameResult;
						afterRmiSummary.rmiName = "RejoinGameResult";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4021: one PktRoomUserInfo named player_info.
			case RmiID_RejoinGameNotify: // S2C.RejoinGameNotify 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					PktRoomUserInfo player_info;
					grmar.Read(msg, out player_info);

					core.PostCheckReadMessage(msg, RmiName_RejoinGameNotify);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += player_info.ToString() + ",";
						NotifyCallFromStub(RmiID_RejoinGameNotify, RmiName_RejoinGameNotify, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_RejoinGameNotify;
						beforeRmiSummary.rmiName = "RejoinGameNotify";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = RejoinGameNotify(remote, rmiContext, player_info);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_RejoinGameNotify);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_RejoinGameNotify;
						afterRmiSummary.rmiName = "RejoinGameNotify";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4022: a PktRoomUserInfo through grmar, followed by a UInt64 through Marshaler.
			// The two readers share msg and its offset.
			case RmiID_LoseSignalOnGameNotify: // S2C.LoseSignalOnGameNotify 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					PktRoomUserInfo player_info;
					grmar.Read(msg, out player_info);
					System.UInt64 changed_host_uid;
					Nettention.Proud.Marshaler.Read(msg, out changed_host_uid);

					core.PostCheckReadMessage(msg, RmiName_LoseSignalOnGameNotify);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += player_info.ToString() + ",";
						// changed_host_uid is appended after the player info's text.
						__text += changed_host_uid.ToString() + ",";
						NotifyCallFromStub(RmiID_LoseSignalOnGameNotify, RmiName_LoseSignalOnGameNotify, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_LoseSignalOnGameNotify;
						beforeRmiSummary.rmiName = "LoseSignalOnGameNotify";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = LoseSignalOnGameNotify(remote, rmiContext, player_info, changed_host_uid);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_LoseSignalOnGameNotify);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_LoseSignalOnGameNotify;
						afterRmiSummary.rmiName = "LoseSignalOnGameNotify";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4023: an eErrorCode, an Int32 stage_id and an Int16 stage_lv.
			case RmiID_LoadSceneResult: // S2C.LoadSceneResult 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					eErrorCode result;
					grmar.Read(msg, out result);
					System.Int32 stage_id;
					Nettention.Proud.Marshaler.Read(msg, out stage_id);
					System.Int16 stage_lv;
					// The Int16 type selects the Int16 overload of Marshaler.Read and must match
					// what the sender writes for this field.
					Nettention.Proud.Marshaler.Read(msg, out stage_lv);

					core.PostCheckReadMessage(msg, RmiName_LoadSceneResult);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += result.ToString() + ",";
						__text += stage_id.ToString() + ",";
						// With stage_id 3, stage_lv 2 appends "2," after "3,".
						__text += stage_lv.ToString() + ",";
						NotifyCallFromStub(RmiID_LoadSceneResult, RmiName_LoadSceneResult, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_LoadSceneResult;
						beforeRmiSummary.rmiName = "LoadSceneResult";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = LoadSceneResult(remote, rmiContext, result, stage_id, stage_lv);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_LoadSceneResult);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_LoadSceneResult;
						afterRmiSummary.rmiName = "LoadSceneResult";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4024: stage_id and stage_lv as in 4023, without the leading eErrorCode.
			case RmiID_LoadSceneNotify: // S2C.LoadSceneNotify 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					System.Int32 stage_id;
					Nettention.Proud.Marshaler.Read(msg, out stage_id);
					System.Int16 stage_lv;
					Nettention.Proud.Marshaler.Read(msg, out stage_lv);

					core.PostCheckReadMessage(msg, RmiName_LoadSceneNotify);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += stage_id.ToString() + ",";
						// Stage 3 at level 2 gives "3,2,".
						__text += stage_lv.ToString() + ",";
						NotifyCallFromStub(RmiID_LoadSceneNotify, RmiName_LoadSceneNotify, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_LoadSceneNotify;
						beforeRmiSummary.rmiName = "LoadSceneNotify";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = LoadSceneNotify(remote, rmiContext, stage_id, stage_lv);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_LoadSceneNotify);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_LoadSceneNotify;
						afterRmiSummary.rmiName = "LoadSceneNotify";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4025: an eErrorCode only.
			case RmiID_UpdateRoomDataResult: // S2C.UpdateRoomDataResult 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					eErrorCode result;
					grmar.Read(msg, out result);

					core.PostCheckReadMessage(msg, RmiName_UpdateRoomDataResult);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += result.ToString() + ",";
						NotifyCallFromStub(RmiID_UpdateRoomDataResult, RmiName_UpdateRoomDataResult, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_UpdateRoomDataResult;
						beforeRmiSummary.rmiName = "UpdateRoomDataResult";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = UpdateRoomDataResult(remote, rmiContext, result);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_UpdateRoomDataResult);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_UpdateRoomDataResult;
						afterRmiSummary.rmiName = "UpdateRoomDataResult";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4026: one ByteArray, read with Marshaler.Read and passed on as read.
			case RmiID_UpdateRoomDataNotify: // S2C.UpdateRoomDataNotify 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					Nettention.Proud.ByteArray room_data;
					Nettention.Proud.Marshaler.Read(msg, out room_data);

					core.PostCheckReadMessage(msg, RmiName_UpdateRoomDataNotify);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += room_data.ToString() + ",";
						NotifyCallFromStub(RmiID_UpdateRoomDataNotify, RmiName_UpdateRoomDataNotify, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_UpdateRoomDataNotify;
						beforeRmiSummary.rmiName = "UpdateRoomDataNotify";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = UpdateRoomDataNotify(remote, rmiContext, room_data);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_UpdateRoomDataNotify);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_UpdateRoomDataNotify;
						afterRmiSummary.rmiName = "UpdateRoomDataNotify";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4027: an eErrorCode only.
			case RmiID_UpdatePlayerDataResult: // S2C.UpdatePlayerDataResult 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					eErrorCode result;
					grmar.Read(msg, out result);

					core.PostCheckReadMessage(msg, RmiName_UpdatePlayerDataResult);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += result.ToString() + ",";
						NotifyCallFromStub(RmiID_UpdatePlayerDataResult, RmiName_UpdatePlayerDataResult, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_UpdatePlayerDataResult;
						beforeRmiSummary.rmiName = "UpdatePlayerDataResult";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = UpdatePlayerDataResult(remote, rmiContext, result);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_UpdatePlayerDataResult);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_UpdatePlayerDataResult;
						afterRmiSummary.rmiName = "UpdatePlayerDataResult";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4028: a UInt64 uid through Marshaler, an ePlayerDataIndex through grmar and a
			// ByteArray through Marshaler, alternating readers on the same offset.
			case RmiID_UpdatePlayerDataNotify: // S2C.UpdatePlayerDataNotify 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					System.UInt64 uid;
					Nettention.Proud.Marshaler.Read(msg, out uid);
					ePlayerDataIndex idx;
					grmar.Read(msg, out idx);
					Nettention.Proud.ByteArray player_data;
					Nettention.Proud.Marshaler.Read(msg, out player_data);

					core.PostCheckReadMessage(msg, RmiName_UpdatePlayerDataNotify);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += uid.ToString() + ",";
						// idx prints through the enum's ToString, which gives the member name for
						// a defined value and the number otherwise.
						__text += idx.ToString() + ",";
						__text += player_data.ToString() + ",";
						NotifyCallFromStub(RmiID_UpdatePlayerDataNotify, RmiName_UpdatePlayerDataNotify, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_UpdatePlayerDataNotify;
						beforeRmiSummary.rmiName = "UpdatePlayerDataNotify";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = UpdatePlayerDataNotify(remote, rmiContext, uid, idx, player_data);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_UpdatePlayerDataNotify);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_UpdatePlayerDataNotify;
						afterRmiSummary.rmiName = "UpdatePlayerDataNotify";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4029: an eErrorCode, then a List of Int32 named view_id_list.
			case RmiID_UpdateViewDataResult: // S2C.UpdateViewDataResult 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					eErrorCode result;
					grmar.Read(msg, out result);
					System.Collections.Generic.List<System.Int32> view_id_list;
					grmar.Read(msg, out view_id_list);

					core.PostCheckReadMessage(msg, RmiName_UpdateViewDataResult);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += result.ToString() + ",";
						__text += view_id_list.ToString() + ",";
						NotifyCallFromStub(RmiID_UpdateViewDataResult, RmiName_UpdateViewDataResult, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_UpdateViewDataResult;
						beforeRmiSummary.rmiName = "UpdateViewDataResult";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = UpdateViewDataResult(remote, rmiContext, result, view_id_list);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_UpdateViewDataResult);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_UpdateViewDataResult;
						afterRmiSummary.rmiName = "UpdateViewDataResult";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4030: a Dictionary from Int32 to ByteArray, read whole by one grmar.Read call.
			case RmiID_UpdateViewDataNotify: // S2C.UpdateViewDataNotify 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					System.Collections.Generic.Dictionary<System.Int32, Nettention.Proud.ByteArray> view_data_map;
					grmar.Read(msg, out view_data_map);

					core.PostCheckReadMessage(msg, RmiName_UpdateViewDataNotify);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						// Dictionary ToString yields its type name,
						// System.Collections.Generic.Dictionary`2[System.Int32,Nettention.Proud.ByteArray],
						// followed by a comma.
						__text += view_data_map.ToString() + ",";
						NotifyCallFromStub(RmiID_UpdateViewDataNotify, RmiName_UpdateViewDataNotify, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_UpdateViewDataNotify;
						beforeRmiSummary.rmiName = "UpdateViewDataNotify";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = UpdateViewDataNotify(remote, rmiContext, view_data_map);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_UpdateViewDataNotify);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_UpdateViewDataNotify;
						afterRmiSummary.rmiName = "UpdateViewDataNotify";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4031: an eErrorCode, then one PkSceneObjectInfo.
			case RmiID_CreateObjectResult: // S2C.CreateObjectResult 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					eErrorCode result;
					grmar.Read(msg, out result);
					PkSceneObjectInfo object_info;
					grmar.Read(msg, out object_info);

					core.PostCheckReadMessage(msg, RmiName_CreateObjectResult);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += result.ToString() + ",";
						__text += object_info.ToString() + ",";
						NotifyCallFromStub(RmiID_CreateObjectResult, RmiName_CreateObjectResult, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_CreateObjectResult;
						beforeRmiSummary.rmiName = "CreateObjectResult";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = CreateObjectResult(remote, rmiContext, result, object_info);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_CreateObjectResult);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_CreateObjectResult;
						afterRmiSummary.rmiName = "CreateObjectResult";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4032: one PkSceneObjectInfo, the 4031 payload without its code.
			case RmiID_CreateObjectNotify: // S2C.CreateObjectNotify 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					PkSceneObjectInfo object_info;
					grmar.Read(msg, out object_info);

					core.PostCheckReadMessage(msg, RmiName_CreateObjectNotify);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += object_info.ToString() + ",";
						NotifyCallFromStub(RmiID_CreateObjectNotify, RmiName_CreateObjectNotify, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_CreateObjectNotify;
						beforeRmiSummary.rmiName = "CreateObjectNotify";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = CreateObjectNotify(remote, rmiContext, object_info);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_CreateObjectNotify);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_CreateObjectNotify;
						afterRmiSummary.rmiName = "CreateObjectNotify";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4033: an eErrorCode, then a List of Int32.
			case RmiID_DeleteObjectsResult: // S2C.DeleteObjectsResult 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					eErrorCode result;
					grmar.Read(msg, out result);
					System.Collections.Generic.List<System.Int32> del_view_id_list;
					grmar.Read(msg, out del_view_id_list);

					core.PostCheckReadMessage(msg, RmiName_DeleteObjectsResult);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += result.ToString() + ",";
						__text += del_view_id_list.ToString() + ",";
						NotifyCallFromStub(RmiID_DeleteObjectsResult, RmiName_DeleteObjectsResult, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_DeleteObjectsResult;
						beforeRmiSummary.rmiName = "DeleteObjectsResult";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = DeleteObjectsResult(remote, rmiContext, result, del_view_id_list);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_DeleteObjectsResult);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_DeleteObjectsResult;
						afterRmiSummary.rmiName = "DeleteObjectsResult";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4034: a List of Int32 alone.
			case RmiID_DeleteObjectsNotify: // S2C.DeleteObjectsNotify 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					System.Collections.Generic.List<System.Int32> del_view_id_list;
					grmar.Read(msg, out del_view_id_list);

					core.PostCheckReadMessage(msg, RmiName_DeleteObjectsNotify);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += del_view_id_list.ToString() + ",";
						NotifyCallFromStub(RmiID_DeleteObjectsNotify, RmiName_DeleteObjectsNotify, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_DeleteObjectsNotify;
						beforeRmiSummary.rmiName = "DeleteObjectsNotify";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = DeleteObjectsNotify(remote, rmiContext, del_view_id_list);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_DeleteObjectsNotify);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_DeleteObjectsNotify;
						afterRmiSummary.rmiName = "DeleteObjectsNotify";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4035: an eErrorCode, then an Int32 view_id.
			case RmiID_SetObjectLoadingStateResult: // S2C.SetObjectLoadingStateResult 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					eErrorCode result;
					grmar.Read(msg, out result);
					System.Int32 view_id;
					Nettention.Proud.Marshaler.Read(msg, out view_id);

					core.PostCheckReadMessage(msg, RmiName_SetObjectLoadingStateResult);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += result.ToString() + ",";
						__text += view_id.ToString() + ",";
						NotifyCallFromStub(RmiID_SetObjectLoadingStateResult, RmiName_SetObjectLoadingStateResult, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_SetObjectLoadingStateResult;
						beforeRmiSummary.rmiName = "SetObjectLoadingStateResult";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = SetObjectLoadingStateResult(remote, rmiContext, result, view_id);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_SetObjectLoadingStateResult);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_SetObjectLoadingStateResult;
						afterRmiSummary.rmiName = "SetObjectLoadingStateResult";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4036: an Int32 view_id first, then an eLoadingState through grmar.
			case RmiID_SetObjectLoadingStateNotify: // S2C.SetObjectLoadingStateNotify 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					System.Int32 view_id;
					Nettention.Proud.Marshaler.Read(msg, out view_id);
					eLoadingState state;
					grmar.Read(msg, out state);

					core.PostCheckReadMessage(msg, RmiName_SetObjectLoadingStateNotify);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += view_id.ToString() + ",";
						// With view_id 7, the text starts "7," and continues with the state's enum
						// text and a comma.
						__text += state.ToString() + ",";
						NotifyCallFromStub(RmiID_SetObjectLoadingStateNotify, RmiName_SetObjectLoadingStateNotify, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_SetObjectLoadingStateNotify;
						beforeRmiSummary.rmiName = "SetObjectLoadingStateNotify";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = SetObjectLoadingStateNotify(remote, rmiContext, view_id, state);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_SetObjectLoadingStateNotify);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_SetObjectLoadingStateNotify;
						afterRmiSummary.rmiName = "SetObjectLoadingStateNotify";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4037: the same layout as 4035, an eErrorCode, then an Int32 view_id.
			case RmiID_SetObjectDeadResult: // S2C.SetObjectDeadResult 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					eErrorCode result;
					grmar.Read(msg, out result);
					System.Int32 view_id;
					Nettention.Proud.Marshaler.Read(msg, out view_id);

					core.PostCheckReadMessage(msg, RmiName_SetObjectDeadResult);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += result.ToString() + ",";
						__text += view_id.ToString() + ",";
						NotifyCallFromStub(RmiID_SetObjectDeadResult, RmiName_SetObjectDeadResult, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_SetObjectDeadResult;
						beforeRmiSummary.rmiName = "SetObjectDeadResult";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = SetObjectDeadResult(remote, rmiContext, result, view_id);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_SetObjectDeadResult);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_SetObjectDeadResult;
						afterRmiSummary.rmiName = "SetObjectDeadResult";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4038: an Int32 view_id, then a Boolean is_dead.
			case RmiID_SetObjectDeadNotify: // S2C.SetObjectDeadNotify 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					System.Int32 view_id;
					Nettention.Proud.Marshaler.Read(msg, out view_id);
					System.Boolean is_dead;
					Nettention.Proud.Marshaler.Read(msg, out is_dead);

					core.PostCheckReadMessage(msg, RmiName_SetObjectDeadNotify);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += view_id.ToString() + ",";
						// view_id 7 with is_dead true gives "7,True,".
						__text += is_dead.ToString() + ",";
						NotifyCallFromStub(RmiID_SetObjectDeadNotify, RmiName_SetObjectDeadNotify, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_SetObjectDeadNotify;
						beforeRmiSummary.rmiName = "SetObjectDeadNotify";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = SetObjectDeadNotify(remote, rmiContext, view_id, is_dead);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_SetObjectDeadNotify);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_SetObjectDeadNotify;
						afterRmiSummary.rmiName = "SetObjectDeadNotify";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4039: a lone Int32 view_id.
			case RmiID_RevivePlayerObjectNotify: // S2C.RevivePlayerObjectNotify 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					System.Int32 view_id;
					Nettention.Proud.Marshaler.Read(msg, out view_id);

					core.PostCheckReadMessage(msg, RmiName_RevivePlayerObjectNotify);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += view_id.ToString() + ",";
						NotifyCallFromStub(RmiID_RevivePlayerObjectNotify, RmiName_RevivePlayerObjectNotify, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_RevivePlayerObjectNotify;
						beforeRmiSummary.rmiName = "RevivePlayerObjectNotify";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = RevivePlayerObjectNotify(remote, rmiContext, view_id);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_RevivePlayerObjectNotify);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_RevivePlayerObjectNotify;
						afterRmiSummary.rmiName = "RevivePlayerObjectNotify";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4040: an eErrorCode, then a UInt64 start_ms.
			case RmiID_LoadLevelCompleteNotify: // S2C.LoadLevelCompleteNotify 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					eErrorCode result;
					grmar.Read(msg, out result);
					System.UInt64 start_ms;
					Nettention.Proud.Marshaler.Read(msg, out start_ms);

					core.PostCheckReadMessage(msg, RmiName_LoadLevelCompleteNotify);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += result.ToString() + ",";
						// start_ms prints as a plain unsigned number after the code's text.
						__text += start_ms.ToString() + ",";
						NotifyCallFromStub(RmiID_LoadLevelCompleteNotify, RmiName_LoadLevelCompleteNotify, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_LoadLevelCompleteNotify;
						beforeRmiSummary.rmiName = "LoadLevelCompleteNotify";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = LoadLevelCompleteNotify(remote, rmiContext, result, start_ms);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_LoadLevelCompleteNotify);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_LoadLevelCompleteNotify;
						afterRmiSummary.rmiName = "LoadLevelCompleteNotify";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4041: a Dictionary from Int32 to ByteArray, the same type that 4030 carries.
			case RmiID_EchoMapResult: // S2C.EchoMapResult 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					System.Collections.Generic.Dictionary<System.Int32, Nettention.Proud.ByteArray> data_map;
					grmar.Read(msg, out data_map);

					core.PostCheckReadMessage(msg, RmiName_EchoMapResult);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += data_map.ToString() + ",";
						NotifyCallFromStub(RmiID_EchoMapResult, RmiName_EchoMapResult, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_EchoMapResult;
						beforeRmiSummary.rmiName = "EchoMapResult";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = EchoMapResult(remote, rmiContext, data_map);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_EchoMapResult);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_EchoMapResult;
						afterRmiSummary.rmiName = "EchoMapResult";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4042: no arguments, so nothing is read between building the context and
			// PostCheckReadMessage.
			case RmiID_SwitchToPublicModeNotify: // S2C.SwitchToPublicModeNotify 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;


					core.PostCheckReadMessage(msg, RmiName_SwitchToPublicModeNotify);
					
					if (enableNotifyCallFromStub)
					{
						// Nothing is appended, so the report carries only the ID and the name.
						string __text = string.Empty;
						NotifyCallFromStub(RmiID_SwitchToPublicModeNotify, RmiName_SwitchToPublicModeNotify, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_SwitchToPublicModeNotify;
						beforeRmiSummary.rmiName = "SwitchToPublicModeNotify";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					// The handler gets only remote and the context.
					bool __fnRet = SwitchToPublicModeNotify(remote, rmiContext);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_SwitchToPublicModeNotify);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_SwitchToPublicModeNotify;
						afterRmiSummary.rmiName = "SwitchToPublicModeNotify";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4043: an eErrorCode, a UInt64 retry_uid and a Boolean isRetry.
			case RmiID_RetryGameNotify: // S2C.RetryGameNotify 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					eErrorCode result;
					grmar.Read(msg, out result);
					System.UInt64 retry_uid;
					Nettention.Proud.Marshaler.Read(msg, out retry_uid);
					System.Boolean isRetry;
					Nettention.Proud.Marshaler.Read(msg, out isRetry);

					core.PostCheckReadMessage(msg, RmiName_RetryGameNotify);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += result.ToString() + ",";
						__text += retry_uid.ToString() + ",";
						// isRetry contributes True or False to the end of the text.
						__text += isRetry.ToString() + ",";
						NotifyCallFromStub(RmiID_RetryGameNotify, RmiName_RetryGameNotify, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_RetryGameNotify;
						beforeRmiSummary.rmiName = "RetryGameNotify";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = RetryGameNotify(remote, rmiContext, result, retry_uid, isRetry);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_RetryGameNotify);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_RetryGameNotify;
						afterRmiSummary.rmiName = "RetryGameNotify";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4044: a PktRoomInfo and a List of PktRoomUserInfo with no result code. The local
			// is named roomInfo, matching the delegate parameter.
			case RmiID_RetryGamePrepareNotify: // S2C.RetryGamePrepareNotify 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					PktRoomInfo roomInfo;
					grmar.Read(msg, out roomInfo);
					System.Collections.Generic.List<PktRoomUserInfo> room_user_list;
					grmar.Read(msg, out room_user_list);

					core.PostCheckReadMessage(msg, RmiName_RetryGamePrepareNotify);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += roomInfo.ToString() + ",";
						__text += room_user_list.ToString() + ",";
						NotifyCallFromStub(RmiID_RetryGamePrepareNotify, RmiName_RetryGamePrepareNotify, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_RetryGamePrepareNotify;
						beforeRmiSummary.rmiName = "RetryGamePrepareNotify";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = RetryGamePrepareNotify(remote, rmiContext, roomInfo, room_user_list);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_RetryGamePrepareNotify);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_RetryGamePrepareNotify;
						afterRmiSummary.rmiName = "RetryGamePrepareNotify";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4045: a HostID decoded from the payload, an eErrorCode, then a ByteArray.
			case RmiID_GiveDamageNotify: // S2C.GiveDamageNotify 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					Nettention.Proud.HostID sender_host;
					// sender_host comes from the message body and is separate from remote, which
					// is the host the packet arrived from; the handler receives both.
					Nettention.Proud.Marshaler.Read(msg, out sender_host);
					eErrorCode errorcode;
					grmar.Read(msg, out errorcode);
					Nettention.Proud.ByteArray data;
					Nettention.Proud.Marshaler.Read(msg, out data);

					core.PostCheckReadMessage(msg, RmiName_GiveDamageNotify);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += sender_host.ToString() + ",";
						__text += errorcode.ToString() + ",";
						__text += data.ToString() + ",";
						NotifyCallFromStub(RmiID_GiveDamageNotify, RmiName_GiveDamageNotify, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_GiveDamageNotify;
						beforeRmiSummary.rmiName = "GiveDamageNotify";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					// remote goes first and sender_host third, so the two HostID parameters must
					// not be swapped in a handler.
					bool __fnRet = GiveDamageNotify(remote, rmiContext, sender_host, errorcode, data);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_GiveDamageNotify);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_GiveDamageNotify;
						afterRmiSummary.rmiName = "GiveDamageNotify";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4046: an Int32 matching_time is read before the eErrorCode, unlike the code-first
			// order most result calls use.
			case RmiID_NotifyWaitMatching: // S2C.NotifyWaitMatching 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					System.Int32 matching_time;
					Nettention.Proud.Marshaler.Read(msg, out matching_time);
					eErrorCode errorcode;
					grmar.Read(msg, out errorcode);

					core.PostCheckReadMessage(msg, RmiName_NotifyWaitMatching);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						// matching_time 30 gives "30," and then the code's text.
						__text += matching_time.ToString() + ",";
						__text += errorcode.ToString() + ",";
						NotifyCallFromStub(RmiID_NotifyWaitMatching, RmiName_NotifyWaitMatching, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_NotifyWaitMatching;
						beforeRmiSummary.rmiName = "NotifyWaitMatching";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = NotifyWaitMatching(remote, rmiContext, matching_time, errorcode);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_NotifyWaitMatching);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_NotifyWaitMatching;
						afterRmiSummary.rmiName = "NotifyWaitMatching";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4047: an eErrorCode only, under the local name errorcode.
			case RmiID_NotifyFailMatching: // S2C.NotifyFailMatching 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					eErrorCode errorcode;
					grmar.Read(msg, out errorcode);

					core.PostCheckReadMessage(msg, RmiName_NotifyFailMatching);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += errorcode.ToString() + ",";
						NotifyCallFromStub(RmiID_NotifyFailMatching, RmiName_NotifyFailMatching, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_NotifyFailMatching;
						beforeRmiSummary.rmiName = "NotifyFailMatching";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = NotifyFailMatching(remote, rmiContext, errorcode);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_NotifyFailMatching);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_NotifyFailMatching;
						afterRmiSummary.rmiName = "NotifyFailMatching";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4048: an eErrorCode, a PktRoomInfo and a List of PktRoomUserInfo, read in the
			// same sequence as 4003, 4004 and 4051.
			case RmiID_NotifySuccessMatching: // S2C.NotifySuccessMatching 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					eErrorCode errorcode;
					grmar.Read(msg, out errorcode);
					PktRoomInfo room_info;
					grmar.Read(msg, out room_info);
					System.Collections.Generic.List<PktRoomUserInfo> room_user_list;
					grmar.Read(msg, out room_user_list);

					core.PostCheckReadMessage(msg, RmiName_NotifySuccessMatching);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += errorcode.ToString() + ",";
						__text += room_info.ToString() + ",";
						__text += room_user_list.ToString() + ",";
						NotifyCallFromStub(RmiID_NotifySuccessMatching, RmiName_NotifySuccessMatching, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_NotifySuccessMatching;
						beforeRmiSummary.rmiName = "NotifySuccessMatching";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = NotifySuccessMatching(remote, rmiContext, errorcode, room_info, room_user_list);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_NotifySuccessMatching);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_NotifySuccessMatching;
						afterRmiSummary.rmiName = "NotifySuccessMatching";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4049: an eErrorCode, then a List of PktRoomUserInfo, with no room info between
			// them.
			case RmiID_NotifySinglePlayPVP: // S2C.NotifySinglePlayPVP 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					eErrorCode errorcode;
					grmar.Read(msg, out errorcode);
					System.Collections.Generic.List<PktRoomUserInfo> room_user_list;
					grmar.Read(msg, out room_user_list);

					core.PostCheckReadMessage(msg, RmiName_NotifySinglePlayPVP);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += errorcode.ToString() + ",";
						__text += room_user_list.ToString() + ",";
						NotifyCallFromStub(RmiID_NotifySinglePlayPVP, RmiName_NotifySinglePlayPVP, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_NotifySinglePlayPVP;
						beforeRmiSummary.rmiName = "NotifySinglePlayPVP";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = NotifySinglePlayPVP(remote, rmiContext, errorcode, room_user_list);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_NotifySinglePlayPVP);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_NotifySinglePlayPVP;
						afterRmiSummary.rmiName = "NotifySinglePlayPVP";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4050: an eErrorCode only.
			case RmiID_NotifyAutoMatchResult: // S2C.NotifyAutoMatchResult 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					eErrorCode errorcode;
					grmar.Read(msg, out errorcode);

					core.PostCheckReadMessage(msg, RmiName_NotifyAutoMatchResult);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += errorcode.ToString() + ",";
						NotifyCallFromStub(RmiID_NotifyAutoMatchResult, RmiName_NotifyAutoMatchResult, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_NotifyAutoMatchResult;
						beforeRmiSummary.rmiName = "NotifyAutoMatchResult";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = NotifyAutoMatchResult(remote, rmiContext, errorcode);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_NotifyAutoMatchResult);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_NotifyAutoMatchResult;
						afterRmiSummary.rmiName = "NotifyAutoMatchResult";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// ID 4051, the last in the range: the same three reads as 4048.
			case RmiID_NotifyAutoMatchSuccess: // S2C.NotifyAutoMatchSuccess 
				{
					Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed  = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					eErrorCode errorcode;
					grmar.Read(msg, out errorcode);
					PktRoomInfo room_info;
					grmar.Read(msg, out room_info);
					System.Collections.Generic.List<PktRoomUserInfo> room_user_list;
					grmar.Read(msg, out room_user_list);

					core.PostCheckReadMessage(msg, RmiName_NotifyAutoMatchSuccess);
					
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += errorcode.ToString() + ",";
						__text += room_info.ToString() + ",";
						__text += room_user_list.ToString() + ",";
						NotifyCallFromStub(RmiID_NotifyAutoMatchSuccess, RmiName_NotifyAutoMatchSuccess, __text);
					}

					if (enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary beforeRmiSummary = new Nettention.Proud.BeforeRmiSummary();
						beforeRmiSummary.rmiID = RmiID_NotifyAutoMatchSuccess;
						beforeRmiSummary.rmiName = "NotifyAutoMatchSuccess";
						beforeRmiSummary.hostID = remote;
						beforeRmiSummary.hostTag = hostTag;
						BeforeRmiInvocation(beforeRmiSummary);
					}
					
					long beginTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __fnRet = NotifyAutoMatchSuccess(remote, rmiContext, errorcode, room_info, room_user_list);

					if (__fnRet==false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_NotifyAutoMatchSuccess);
					}
					if (enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary afterRmiSummary = new Nettention.Proud.AfterRmiSummary();
						afterRmiSummary.rmiID = RmiID_NotifyAutoMatchSuccess;
						afterRmiSummary.rmiName = "NotifyAutoMatchSuccess";
						afterRmiSummary.hostID = remote;
						afterRmiSummary.hostTag = hostTag;
						afterRmiSummary.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - beginTime;
						AfterRmiInvocation(afterRmiSummary);
					}
				}
				break;
			// Any RmiID outside 4001..4051 lands here, including 0 and IDs that belong to some
			// other stub.
			default:
				// Only the RmiID was consumed; rewinding lets the next reader see that same ID
				// again.
				msg.ReadOffset = msgStartOffset;
				return false;
			}
			// Reached only after a case has run to completion, so true means decoded and
			// dispatched, not that the handler succeeded.
			return true;
		}
		
		
		/// <summary>
		/// Reports the IDs this stub claims. It returns Common.RmiIDList, which should list the
		/// same IDs as the switch above.
		/// </summary>
		public override Nettention.Proud.RmiID[] GetRmiIDList
		{
			get
			{
				return Common.RmiIDList;
			}
		}
		
		/// <summary>
		/// Each delegate type mirrors one call: remote host and rebuilt RmiContext first, then the
		/// decoded arguments in wire order. The bool result tells the stub whether the call was
		/// handled, and false triggers the not-implemented warning.
		/// </summary>
		public delegate bool SendFailDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.Int32 rmi_code, eErrorCode error_code);
		public delegate bool LoginResultDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result);
		public delegate bool CreateRoomResultDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, PktRoomInfo room_info, System.Collections.Generic.List<PktRoomUserInfo> room_user_list);
		public delegate bool JoinRoomResultDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, PktRoomInfo room_info, System.Collections.Generic.List<PktRoomUserInfo> room_user_list);
		public delegate bool JoinNewPlayerNotifyDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, PktRoomUserInfo new_player_info);
		public delegate bool ExitRoomNotifyDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.UInt64 exi_uid, System.UInt64 changed_host_uid, System.Collections.Generic.List<System.Int32> del_view_id_list);
		public delegate bool ChangeRoomOwnerNotifyDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.UInt64 changed_host_uid);
		public delegate bool KickRoomMemberNofityDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.UInt64 kick_uid, System.Collections.Generic.List<System.Int32> del_view_id_list);
		/// <summary>
		/// The string parameter is named msg here; inside ProcessReceivedMessage the same value
		/// travels as msg0.
		/// </summary>
		public delegate bool PartyChatNotifyDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.UInt64 uid, System.String msg, System.Int32 type);
		public delegate bool GetRoomListResultDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.Collections.Generic.List<System.Int32> rooms);
		public delegate bool SetStageNotifyDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.Int32 stage_id);
		public delegate bool SetHeroNotifyDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.UInt64 uid, System.Collections.Generic.List<PkHeroInfo> my_heroes);
		public delegate bool SetReadyNotifyDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.UInt64 uid, System.Boolean is_ready);
		public delegate bool StartGameNotifyDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, System.UInt64 play_time_ms);
		public delegate bool GameOverNotifyDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, System.Boolean is_success, System.UInt64 retry_wait_ms, System.Collections.Generic.List<PktRoomUserInfo> user_list);
		public delegate bool GameOverNotifyPVPDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, System.UInt64 lose_uid, System.Collections.Generic.List<PktRoomUserInfo> user_list, System.Boolean is_timeout);
		public delegate bool GameOverNotifyBattleWorldDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, System.UInt64 lose_uid, System.Collections.Generic.List<PktRoomUserInfo> user_list, System.Boolean is_timeout);
		public delegate bool StartFindingMatchGameNotifyDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result);
		public delegate bool EndFindingMatchGameNotifyDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result);
		public delegate bool RejoinGameResultDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, PktRoomInfo room_info, System.Collections.Generic.List<PktRoomUserInfo> room_user_list, System.Collections.Generic.List<PkSceneObjectInfo> object_list);
		public delegate bool RejoinGameNotifyDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, PktRoomUserInfo player_info);
		public delegate bool LoseSignalOnGameNotifyDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, PktRoomUserInfo player_info, System.UInt64 changed_host_uid);
		public delegate bool LoadSceneResultDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, System.Int32 stage_id, System.Int16 stage_lv);
		public delegate bool LoadSceneNotifyDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.Int32 stage_id, System.Int16 stage_lv);
		public delegate bool UpdateRoomDataResultDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result);
		public delegate bool UpdateRoomDataNotifyDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, Nettention.Proud.ByteArray room_data);
		public delegate bool UpdatePlayerDataResultDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result);
		public delegate bool UpdatePlayerDataNotifyDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.UInt64 uid, ePlayerDataIndex idx, Nettention.Proud.ByteArray player_data);
		public delegate bool UpdateViewDataResultDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, System.Collections.Generic.List<System.Int32> view_id_list);
		public delegate bool UpdateViewDataNotifyDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.Collections.Generic.Dictionary<System.Int32, Nettention.Proud.ByteArray> view_data_map);
		public delegate bool CreateObjectResultDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, PkSceneObjectInfo object_info);
		public delegate bool CreateObjectNotifyDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, PkSceneObjectInfo object_info);
		public delegate bool DeleteObjectsResultDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, System.Collections.Generic.List<System.Int32> del_view_id_list);
		public delegate bool DeleteObjectsNotifyDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.Collections.Generic.List<System.Int32> del_view_id_list);
		public delegate bool SetObjectLoadingStateResultDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, System.Int32 view_id);
		public delegate bool SetObjectLoadingStateNotifyDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.Int32 view_id, eLoadingState state);
		public delegate bool SetObjectDeadResultDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, System.Int32 view_id);
		public delegate bool SetObjectDeadNotifyDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.Int32 view_id, System.Boolean is_dead);
		public delegate bool RevivePlayerObjectNotifyDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.Int32 view_id);
		public delegate bool LoadLevelCompleteNotifyDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, System.UInt64 start_ms);
		public delegate bool EchoMapResultDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.Collections.Generic.Dictionary<System.Int32, Nettention.Proud.ByteArray> data_map);
		/// <summary>
		/// Takes only the remote and the context, because 4042 carries no payload.
		/// </summary>
		public delegate bool SwitchToPublicModeNotifyDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext);
		public delegate bool RetryGameNotifyDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode result, System.UInt64 retry_uid, System.Boolean isRetry);
		public delegate bool RetryGamePrepareNotifyDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, PktRoomInfo roomInfo, System.Collections.Generic.List<PktRoomUserInfo> room_user_list);
		/// <summary>
		/// Has two HostID parameters: remote, the arrival host, and sender_host, decoded from the
		/// payload.
		/// </summary>
		public delegate bool GiveDamageNotifyDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, Nettention.Proud.HostID sender_host, eErrorCode errorcode, Nettention.Proud.ByteArray data);
		public delegate bool NotifyWaitMatchingDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.Int32 matching_time, eErrorCode errorcode);
		public delegate bool NotifyFailMatchingDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode errorcode);
		public delegate bool NotifySuccessMatchingDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode errorcode, PktRoomInfo room_info, System.Collections.Generic.List<PktRoomUserInfo> room_user_list);
		public delegate bool NotifySinglePlayPVPDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode errorcode, System.Collections.Generic.List<PktRoomUserInfo> room_user_list);
		public delegate bool NotifyAutoMatchResultDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode errorcode);
		public delegate bool NotifyAutoMatchSuccessDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, eErrorCode errorcode, PktRoomInfo room_info, System.Collections.Generic.List<PktRoomUserInfo> room_user_list);
		/// <summary>
		/// Equals the name of the first ID, 4001; nothing in this class reads it.
		/// </summary>
		private const string RmiName_First = "SendFail";
	}
}
