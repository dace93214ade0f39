/*
 * Lists 43 notification kinds, numbered implicitly from OnMonsterNet_OnException at 0 to
 * OnMonsterNet_AutoMatchSuccess at 42. No member sets a value, so each number depends only on the
 * member's position in the list.
 */
namespace Monster
{
	/// <summary>
	/// Enumeration with all the events your game logic will get as notification callbacks.
	/// </summary>
	public enum NetworkingMessage
	{
		/// <summary>
		/// Being first, this member is also the value of any NetworkingMessage field that is never
		/// assigned.
		/// </summary>
		OnMonsterNet_OnException,
		OnMonsterNet_SendFail,
		OnMonsterNet_SerializeView,
		OnMonsterNet_ConnectedToServer,
		OnMonsterNet_DisconnectedFromServer,
		OnMonsterNet_DisconnectedFromClient,
		OnMonsterNet_ReconnectFailed,
		OnMonsterNet_JoinedRoom,
		OnMonsterNet_ExitRoom,
		OnMonsterNet_PartyChat,
        OnMonsterNet_StageUpdated,
        OnMonsterNet_PlayerHeroUpdated,
        OnMonsterNet_PlayerReady,
		OnMonsterNet_KickRoomMember,
		OnMonsterNet_StartGame,
		OnMonsterNet_GameOver,
		OnMonsterNet_RetryGame,
		OnMonsterNet_RetryPrepareGame,
		OnMonsterNet_StartFindingMatchGame,
		OnMonsterNet_EndFindingMatchGame,
		OnMonsterNet_GameMatchFailed,
		OnMonsterNet_MasterChanged,
		OnMonsterNet_ViewOwnerChanged,
		OnMonsterNet_LoseSignalOnGame,
		OnMonsterNet_LoadScene,
		OnMonsterNet_RoomDataPropertyUpdated,
		OnMonsterNet_PlayerDataPropertyUpdated,
		OnMonsterNet_ViewDataPropertyUpdated,
        OnMonsterNet_ViewLoadingStateUpdated,
        OnMonsterNet_SetObjectDeadNotify,
        OnMonsterNet_RevivePlayerObjectNotify,
        OnMonsterNet_CreateObject,
        OnMonsterNet_DeleteObject,
        OnMonsterNet_RpcData,
		OnMonsterNet_LoadLevelCompleteNotify,
		OnMonsterNet_SwitchToPublicRoom,
		OnMonsterNet_WaitMatching,
		OnMonsterNet_FailMatching,
		OnMonsterNet_SuccessMatching,
		OnMonsterNet_ViewOwnerRemoved,
        OnMonsterNet_SinglePlayPVP,
        OnMonsterNet_AutoMatchResult,
        /// <summary>
        /// Adding new members after this one keeps every existing number; inserting one earlier
        /// shifts all the values that follow it.
        /// </summary>
        OnMonsterNet_AutoMatchSuccess,
	}
}
