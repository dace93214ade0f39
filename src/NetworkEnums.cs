/// <summary>
/// Result codes for networking, login, game rooms, in-game checks and PVP matching, followed by
/// small enums for scene loading, loading state, object groups, hero counts, packet version,
/// player-data slots and room modes. Negative codes lie below ErrorCode_Ok at 0. The positive codes
/// are grouped by hundreds, and each group is bracketed by _Begin and _End members, so checking the
/// int value against a group's hundred shows which group a code belongs to.
/// </summary>
public enum eErrorCode
{
	ErrorCode_Error = -1000,
	ErrorCode_NetworkDelay = -999,
	ErrorCode_Timeout = -998,
	ErrorCode_EmptyEndPointList = -997,
	ErrorCode_ConnectFail = -996,
	ErrorCode_Disconnect = -995,
	/// <summary>
	/// ErrorCode_Empty at -1 lies apart from the -1000 to -995 block, so a test for value &lt;=
	/// -995 matches ErrorCode_Error through ErrorCode_Disconnect but not ErrorCode_Empty.
	/// </summary>
	ErrorCode_Empty = -1,
	ErrorCode_Ok = 0,
	/// <summary>
	/// Ok is an alias of ErrorCode_Ok, so the two names compare equal and Enum.ToString on the
	/// value 0 may return either name.
	/// </summary>
	Ok = ErrorCode_Ok,
	ErrorCode_ShouldNotOccur = 1,
	ErrorCode_NotImplemented = 2,
	ErrorCode_Deprecated = 3,
	ErrorCode_Login_Begin = 100,
	ErrorCode_Login_InvalidHashValue = 101,
	ErrorCode_Login_InvalidUid = 102,
	ErrorCode_Login_End = 103,
	ErrorCode_Login_InvalidVersion = 104,
	ErrorCode_GameRoom_Begin = 200,
	ErrorCode_GameRoom_InvalidStatus = 201,
	ErrorCode_GameRoom_JoinFail = 202,
	ErrorCode_GameRoom_QuickJoinFail = 203,
	ErrorCode_GameRoom_MinMaxMemberCount = 204,
	ErrorCode_GameRoom_UpdateRoomDataFail = 205,
	ErrorCode_GameRoom_UpdatePlayerDataFail = 206,
	ErrorCode_GameRoom_IsFull = 207,
	ErrorCode_GameRoom_IsEmpty = 208,
	ErrorCode_GameRoom_RetryGameFailed = 209,
	ErrorCode_GameRoom_ChangeOwner = 210,
	ErrorCode_GameRoom_SessionAlreadyExists = 211,
	ErrorCode_GameRoom_NotExistSession = 212,
	ErrorCode_GameRoom_CreateRoomFail = 213,
	ErrorCode_GameRoom_NotExistRoom = 214,
	ErrorCode_GameRoom_NoAllReady = 215,
	ErrorCode_GameRoom_AccessDenied = 216,
	ErrorCode_GameRoom_MatchTimedout = 217,
	ErrorCode_GameRoom_MatchError = 218,
	ErrorCode_GameRoom_MatchRetry = 219,
	ErrorCode_GameRoom_AlreadyMatching = 220,
	ErrorCode_GameRoom_NotExistView = 221,
	ErrorCode_GameRoom_WrongPassword = 222,
	ErrorCode_GameRoom_AlreadyOwner = 223,
	ErrorCode_GameRoom_ChangeOwnerFail = 224,
	ErrorCode_GameRoom_HeroAlreadyExists = 225,
	ErrorCode_GameRoom_GameEnded = 226,
	ErrorCode_GameRoom_Kicked = 227,
	ErrorCode_GameRoom_ServerFull = 228,
	ErrorCode_GameRoom_QuitPlayTooFast = 229,
	ErrorCode_GameRoom_MissHeroInfo = 230,
	ErrorCode_GameRoom_NotFoundRoom = 231,
	ErrorCode_GameRoom_LessHeroInfo = 232,
	ErrorCode_GameRoom_NotDefinedRoomMode = 233,
	ErrorCode_GameRoom_AutoMatch_FullWaitGroup = 234,
	ErrorCode_GameRoom_AutoMatch_Wait = 235,
	ErrorCode_GameRoom_AutoMatch_AlreadyMatch = 236,
	ErrorCode_GameRoom_AutoMatch_FullRoom = 237,
	ErrorCode_GameRoom_AutoMatch_GetSessionFail = 238,
	ErrorCode_GameRoom_AutoMatch_CreateRoom = 239,
	ErrorCode_GameRoom_End = 240,
	ErrorCode_InGame_Begin = 300,
	ErrorCode_InGame_IgnoreOnNextLevel = 301,
	ErrorCode_InGame_ErrorOnNextLevel = 302,
	ErrorCode_InGame_ObjectCreateFail = 303,
	ErrorCode_InGame_AlreadyGameOver = 304,
	ErrorCode_InGame_AlreadyView = 305,
	ErrorCode_InGame_SessionIsNull = 306,
	ErrorCode_InGame_RoomIsNull = 307,
	ErrorCode_InGame_End = 308,
	/// <summary>
	/// The Verify codes have their own 400 block, separate from the 300 to 308 InGame block, even
	/// though both names share the InGame prefix.
	/// </summary>
	ErrorCode_InGame_Verify_Begin = 400,
	ErrorCode_InGame_Verify_TooManyDamage = 401,
	ErrorCode_InGame_Verify_FindOrigObjFailed = 402,
	ErrorCode_InGame_Verify_FindTargetObjFailed = 403,
	ErrorCode_InGame_Verify_NotMyObject = 404,
	ErrorCode_InGame_Verify_FindObjCreatorFailed = 405,
	ErrorCode_InGame_Verify_End = 406,
	ErrorCode_PVPMatch_Begin = 500,
	ErrorCode_PVPMatch_Wating = 501,
	ErrorCode_PVPMatch_TimeOut = 502,
	ErrorCode_PVPMatch_AddWaitFail = 503,
	ErrorCode_PVPMatch_WrongData = 504,
	ErrorCode_PVPMatch_Exception = 505,
	ErrorCode_PVPMatch_WaitException = 506,
	ErrorCode_PVPMatch_WaitDuplicate = 507,
	ErrorCode_PVPMatch_FailGetNewRoom = 508,
	ErrorCode_PVPMatch_FailCreateRoom = 509,
	ErrorCode_PVPMatch_StartNotReceive = 510,
	ErrorCode_PVPMatch_LoadNotReceive = 511,
	ErrorCode_PVPMatch_MemberCountIsNotMatch = 512,
	ErrorCode_PVPMatch_End = 513,
}

public enum eLoadSceneOption
{
	LSO_None = 0,
	LSO_CheckOwnership = 1,
	LSO_OnNextLevel = 2,
}

public enum eLoadingState
{
	LS_None = 0,
	LS_Complete = 1,
}

public enum eObjectGroup
{
	OG_SceneObject = 0,
	OG_MyPlayer = 1,
	OG_SummonObject = 2,
}

public enum ePVPHeroNumber
{
	PVP_HERO_NUM = 3,
	BATTLE_WORLD_HERO_NUM = 5,
}

public enum ePacketVersion
{
	CURRENT_VERSION = 16,
}

public enum ePlayerDataIndex
{
	PDI_0 = 0,
	PDI_1 = 1,
	/// <summary>
	/// PDI_Max equals the number of indices declared before it, 2, so it can bound a loop or size
	/// an array covering PDI_0 and PDI_1.
	/// </summary>
	PDI_Max = 2,
}

public enum eRoomMode
{
	ROOM_MODE_NONE = 0,
	ROOM_MODE_VILLAIN_SIEGE = 1,
	ROOM_MODE_TIMELINE_BATTLE = 2,
	ROOM_MODE_BATTLE_WORLD = 3,
	/// <summary>
	/// MAX_OF_ROOM_MODE, which is 4, equals the number of modes declared before it, counting
	/// ROOM_MODE_NONE.
	/// </summary>
	MAX_OF_ROOM_MODE = 4,
}
