/*
 * Defines the numeric message identifiers for three message sets, each as a class named Common in
 * its own namespace: client-to-server requests in GameRoomServerC2S (3001–3030), server-to-client
 * replies and notifications in GameRoomServerS2C (4001–4051), and client-to-client messages in
 * GameRoomServerC2C (5001–5003). Each class pairs named RmiID constants with a RmiIDList array of
 * the same values. The three ranges do not overlap, so a numeric ID alone tells which set it
 * belongs to. The array entries are written as literals rather than built from the constants, so
 * adding, removing or renumbering an ID means editing both places in the same class.
 */
namespace GameRoomServerC2S
{
    /// <summary>
    /// All three classes are named Common, so code that uses more than one of them must qualify the
    /// name with its namespace, for example GameRoomServerC2S.Common.JoinRoom versus
    /// GameRoomServerS2C.Common.JoinRoomResult.
    /// </summary>
    class Common
    {
		/// <summary>
		/// These are const fields, so C# copies each value into every compiled call site. A changed
		/// number reaches another assembly only after that assembly is rebuilt, and the same number
		/// must also change in RmiIDList below.
		/// </summary>
		public const Nettention.Proud.RmiID CloseMe = (Nettention.Proud.RmiID)3001;
		public const Nettention.Proud.RmiID LoginByHash = (Nettention.Proud.RmiID)3002;
		public const Nettention.Proud.RmiID CreateRoom = (Nettention.Proud.RmiID)3003;
		public const Nettention.Proud.RmiID QuickJoinRoom = (Nettention.Proud.RmiID)3004;
		public const Nettention.Proud.RmiID JoinRoom = (Nettention.Proud.RmiID)3005;
		public const Nettention.Proud.RmiID ExitRoom = (Nettention.Proud.RmiID)3006;
		public const Nettention.Proud.RmiID ChangeRoomOwner = (Nettention.Proud.RmiID)3007;
		public const Nettention.Proud.RmiID KickRoomMember = (Nettention.Proud.RmiID)3008;
		public const Nettention.Proud.RmiID PartyChat = (Nettention.Proud.RmiID)3009;
		public const Nettention.Proud.RmiID GetRoomList = (Nettention.Proud.RmiID)3010;
		public const Nettention.Proud.RmiID SetStage = (Nettention.Proud.RmiID)3011;
		public const Nettention.Proud.RmiID SetHero = (Nettention.Proud.RmiID)3012;
		public const Nettention.Proud.RmiID SetReady = (Nettention.Proud.RmiID)3013;
		public const Nettention.Proud.RmiID StartGame = (Nettention.Proud.RmiID)3014;
		public const Nettention.Proud.RmiID QuickMatchGame = (Nettention.Proud.RmiID)3015;
		public const Nettention.Proud.RmiID FindMatchGame = (Nettention.Proud.RmiID)3016;
		public const Nettention.Proud.RmiID RejoinGame = (Nettention.Proud.RmiID)3017;
		public const Nettention.Proud.RmiID LoadScene = (Nettention.Proud.RmiID)3018;
		public const Nettention.Proud.RmiID UpdateRoomData = (Nettention.Proud.RmiID)3019;
		public const Nettention.Proud.RmiID UpdatePlayerData = (Nettention.Proud.RmiID)3020;
		public const Nettention.Proud.RmiID UpdateViewData = (Nettention.Proud.RmiID)3021;
		public const Nettention.Proud.RmiID CreateObject = (Nettention.Proud.RmiID)3022;
		public const Nettention.Proud.RmiID DeleteObjects = (Nettention.Proud.RmiID)3023;
		public const Nettention.Proud.RmiID SetObjectLoadingState = (Nettention.Proud.RmiID)3024;
		public const Nettention.Proud.RmiID SetObjectDead = (Nettention.Proud.RmiID)3025;
		public const Nettention.Proud.RmiID GameAlive = (Nettention.Proud.RmiID)3026;
        public const Nettention.Proud.RmiID EchoMap = (Nettention.Proud.RmiID)3027;
        public const Nettention.Proud.RmiID SwitchToPublicMode = (Nettention.Proud.RmiID)3028;
        public const Nettention.Proud.RmiID IsRetryGame = (Nettention.Proud.RmiID)3029;
        /// <summary>
        /// The C2S numbers run from 3001 to 3030 without gaps, and the next free number below the
        /// S2C block at 4001 is 3031.
        /// </summary>
        public const Nettention.Proud.RmiID GiveDamage = (Nettention.Proud.RmiID)3030;
	
        /// <summary>
        /// Holds the same 30 values as the constants above, in ascending order. Each entry is a
        /// literal cast, so only the matching number ties an entry to its named constant. The
        /// trailing comma after the last entry is allowed in a C# array initializer.
        /// </summary>
        public static Nettention.Proud.RmiID[] RmiIDList = new Nettention.Proud.RmiID[]
        {
			(Nettention.Proud.RmiID)3001,
			(Nettention.Proud.RmiID)3002,
			(Nettention.Proud.RmiID)3003,
			(Nettention.Proud.RmiID)3004,
			(Nettention.Proud.RmiID)3005,
			(Nettention.Proud.RmiID)3006,
			(Nettention.Proud.RmiID)3007,
			(Nettention.Proud.RmiID)3008,
			(Nettention.Proud.RmiID)3009,
			(Nettention.Proud.RmiID)3010,
			(Nettention.Proud.RmiID)3011,
			(Nettention.Proud.RmiID)3012,
			(Nettention.Proud.RmiID)3013,
			(Nettention.Proud.RmiID)3014,
			(Nettention.Proud.RmiID)3015,
			(Nettention.Proud.RmiID)3016,
			(Nettention.Proud.RmiID)3017,
			(Nettention.Proud.RmiID)3018,
			(Nettention.Proud.RmiID)3019,
			(Nettention.Proud.RmiID)3020,
			(Nettention.Proud.RmiID)3021,
			(Nettention.Proud.RmiID)3022,
			(Nettention.Proud.RmiID)3023,
			(Nettention.Proud.RmiID)3024,
			(Nettention.Proud.RmiID)3025,
			(Nettention.Proud.RmiID)3026, 
            (Nettention.Proud.RmiID)3027,
            (Nettention.Proud.RmiID)3028,
            (Nettention.Proud.RmiID)3029,
            (Nettention.Proud.RmiID)3030,
        };
    }
}

namespace GameRoomServerS2C
{
    /// <summary>
    /// Server-to-client IDs do not line up with their requests by a fixed offset of 1000.
    /// CreateRoom 3003 pairs by name with CreateRoomResult 4003, but JoinRoom 3005 pairs with
    /// JoinRoomResult 4004 and LoadScene 3018 with LoadSceneResult 4023, so a reply ID has to be
    /// looked up by name and cannot be computed.
    /// </summary>
    class Common
    {
		public const Nettention.Proud.RmiID SendFail = (Nettention.Proud.RmiID)4001;
		public const Nettention.Proud.RmiID LoginResult = (Nettention.Proud.RmiID)4002;
		public const Nettention.Proud.RmiID CreateRoomResult = (Nettention.Proud.RmiID)4003;
		public const Nettention.Proud.RmiID JoinRoomResult = (Nettention.Proud.RmiID)4004;
		public const Nettention.Proud.RmiID JoinNewPlayerNotify = (Nettention.Proud.RmiID)4005;
		public const Nettention.Proud.RmiID ExitRoomNotify = (Nettention.Proud.RmiID)4006;
		public const Nettention.Proud.RmiID ChangeRoomOwnerNotify = (Nettention.Proud.RmiID)4007;
		public const Nettention.Proud.RmiID KickRoomMemberNofity = (Nettention.Proud.RmiID)4008;
		public const Nettention.Proud.RmiID PartyChatNotify = (Nettention.Proud.RmiID)4009;
		public const Nettention.Proud.RmiID GetRoomListResult = (Nettention.Proud.RmiID)4010;
		public const Nettention.Proud.RmiID SetStageNotify = (Nettention.Proud.RmiID)4011;
		public const Nettention.Proud.RmiID SetHeroNotify = (Nettention.Proud.RmiID)4012;
		public const Nettention.Proud.RmiID SetReadyNotify = (Nettention.Proud.RmiID)4013;
		public const Nettention.Proud.RmiID StartGameNotify = (Nettention.Proud.RmiID)4014;
		/// <summary>
		/// StartGameNotify 4014 still matches StartGame 3014, but 4015 to 4017 have no request of
		/// the same name in the C2S set. From here on the S2C numbers run ahead of the C2S ones.
		/// </summary>
		public const Nettention.Proud.RmiID GameOverNotify = (Nettention.Proud.RmiID)4015;
        public const Nettention.Proud.RmiID GameOverNotifyPVP = (Nettention.Proud.RmiID)4016;
        public const Nettention.Proud.RmiID GameOverNotifyBattleWorld = (Nettention.Proud.RmiID)4017;
        public const Nettention.Proud.RmiID StartFindingMatchGameNotify = (Nettention.Proud.RmiID)4018;
		public const Nettention.Proud.RmiID EndFindingMatchGameNotify = (Nettention.Proud.RmiID)4019;
		public const Nettention.Proud.RmiID RejoinGameResult = (Nettention.Proud.RmiID)4020;
		public const Nettention.Proud.RmiID RejoinGameNotify = (Nettention.Proud.RmiID)4021;
		public const Nettention.Proud.RmiID LoseSignalOnGameNotify = (Nettention.Proud.RmiID)4022;
		/// <summary>
		/// From LoadScene on, most requests have two IDs here, a Result and a Notify, numbered one
		/// after the other. For example, UpdateRoomData 3019 maps by name to UpdateRoomDataResult
		/// 4025 and UpdateRoomDataNotify 4026.
		/// </summary>
		public const Nettention.Proud.RmiID LoadSceneResult = (Nettention.Proud.RmiID)4023;
		public const Nettention.Proud.RmiID LoadSceneNotify = (Nettention.Proud.RmiID)4024;
		public const Nettention.Proud.RmiID UpdateRoomDataResult = (Nettention.Proud.RmiID)4025;
		public const Nettention.Proud.RmiID UpdateRoomDataNotify = (Nettention.Proud.RmiID)4026;
		public const Nettention.Proud.RmiID UpdatePlayerDataResult = (Nettention.Proud.RmiID)4027;
		public const Nettention.Proud.RmiID UpdatePlayerDataNotify = (Nettention.Proud.RmiID)4028;
		public const Nettention.Proud.RmiID UpdateViewDataResult = (Nettention.Proud.RmiID)4029;
		public const Nettention.Proud.RmiID UpdateViewDataNotify = (Nettention.Proud.RmiID)4030;
		public const Nettention.Proud.RmiID CreateObjectResult = (Nettention.Proud.RmiID)4031;
		public const Nettention.Proud.RmiID CreateObjectNotify = (Nettention.Proud.RmiID)4032;
		public const Nettention.Proud.RmiID DeleteObjectsResult = (Nettention.Proud.RmiID)4033;
		public const Nettention.Proud.RmiID DeleteObjectsNotify = (Nettention.Proud.RmiID)4034;
		public const Nettention.Proud.RmiID SetObjectLoadingStateResult = (Nettention.Proud.RmiID)4035;
		public const Nettention.Proud.RmiID SetObjectLoadingStateNotify = (Nettention.Proud.RmiID)4036;
		public const Nettention.Proud.RmiID SetObjectDeadResult = (Nettention.Proud.RmiID)4037;
		public const Nettention.Proud.RmiID SetObjectDeadNotify = (Nettention.Proud.RmiID)4038;
		/// <summary>
		/// RevivePlayerObjectNotify and LoadLevelCompleteNotify sit inside the Result/Notify run
		/// but have no request named after them in the C2S set.
		/// </summary>
		public const Nettention.Proud.RmiID RevivePlayerObjectNotify = (Nettention.Proud.RmiID)4039;
		public const Nettention.Proud.RmiID LoadLevelCompleteNotify = (Nettention.Proud.RmiID)4040;
        public const Nettention.Proud.RmiID EchoMapResult = (Nettention.Proud.RmiID)4041;
        public const Nettention.Proud.RmiID SwitchToPublicModeNotify = (Nettention.Proud.RmiID)4042;
        public const Nettention.Proud.RmiID RetryGameNotify = (Nettention.Proud.RmiID)4043;
        public const Nettention.Proud.RmiID RetryGamePrepareNotify = (Nettention.Proud.RmiID)4044;
        public const Nettention.Proud.RmiID GiveDamageNotify = (Nettention.Proud.RmiID)4045;
        /// <summary>
        /// 4046 to 4051 are notifications only, with no Result counterpart and no request of the
        /// same name in GameRoomServerC2S.
        /// </summary>
        public const Nettention.Proud.RmiID NotifyWaitMatching = (Nettention.Proud.RmiID)4046;
        public const Nettention.Proud.RmiID NotifyFailMatching = (Nettention.Proud.RmiID)4047;
        public const Nettention.Proud.RmiID NotifySuccessMatching = (Nettention.Proud.RmiID)4048;
        public const Nettention.Proud.RmiID NotifySinglePlayPVP = (Nettention.Proud.RmiID)4049;
        public const Nettention.Proud.RmiID NotifyAutoMatchResult = (Nettention.Proud.RmiID)4050;
        public const Nettention.Proud.RmiID NotifyAutoMatchSuccess = (Nettention.Proud.RmiID)4051;
	
        /// <summary>
        /// Lists all 51 S2C values, 4001 through 4051, in the same order as the constants. Because
        /// both sides are literals, the compiler does not catch a value defined above but left out
        /// of this array, or the other way round.
        /// </summary>
        public static Nettention.Proud.RmiID[] RmiIDList = new Nettention.Proud.RmiID[]
        {
			(Nettention.Proud.RmiID)4001,
			(Nettention.Proud.RmiID)4002,
			(Nettention.Proud.RmiID)4003,
			(Nettention.Proud.RmiID)4004,
			(Nettention.Proud.RmiID)4005,
			(Nettention.Proud.RmiID)4006,
			(Nettention.Proud.RmiID)4007,
			(Nettention.Proud.RmiID)4008,
			(Nettention.Proud.RmiID)4009,
			(Nettention.Proud.RmiID)4010,
			(Nettention.Proud.RmiID)4011,
			(Nettention.Proud.RmiID)4012,
			(Nettention.Proud.RmiID)4013,
			(Nettention.Proud.RmiID)4014,
			(Nettention.Proud.RmiID)4015,
			(Nettention.Proud.RmiID)4016,
			(Nettention.Proud.RmiID)4017,
			(Nettention.Proud.RmiID)4018,
			(Nettention.Proud.RmiID)4019,
			(Nettention.Proud.RmiID)4020,
			(Nettention.Proud.RmiID)4021,
			(Nettention.Proud.RmiID)4022,
			(Nettention.Proud.RmiID)4023,
			(Nettention.Proud.RmiID)4024,
			(Nettention.Proud.RmiID)4025,
			(Nettention.Proud.RmiID)4026,
			(Nettention.Proud.RmiID)4027,
			(Nettention.Proud.RmiID)4028,
			(Nettention.Proud.RmiID)4029,
			(Nettention.Proud.RmiID)4030,
			(Nettention.Proud.RmiID)4031,
			(Nettention.Proud.RmiID)4032,
			(Nettention.Proud.RmiID)4033,
			(Nettention.Proud.RmiID)4034,
			(Nettention.Proud.RmiID)4035,
			(Nettention.Proud.RmiID)4036,
			(Nettention.Proud.RmiID)4037,
			(Nettention.Proud.RmiID)4038,
			(Nettention.Proud.RmiID)4039,
			(Nettention.Proud.RmiID)4040,
			(Nettention.Proud.RmiID)4041,
			(Nettention.Proud.RmiID)4042,
			(Nettention.Proud.RmiID)4043,
			(Nettention.Proud.RmiID)4044,
			(Nettention.Proud.RmiID)4045,
            (Nettention.Proud.RmiID)4046,
            (Nettention.Proud.RmiID)4047,
            (Nettention.Proud.RmiID)4048,
            (Nettention.Proud.RmiID)4049,
            (Nettention.Proud.RmiID)4050,
            (Nettention.Proud.RmiID)4051,
        };
    }
}

namespace GameRoomServerC2C
{
    /// <summary>
    /// Client-to-client IDs use the 5000 block and hold three entries, 5001 to 5003, one for each
    /// constant below.
    /// </summary>
    class Common
    {
		public const Nettention.Proud.RmiID Test1 = (Nettention.Proud.RmiID)5001;
		public const Nettention.Proud.RmiID SyncFrameData = (Nettention.Proud.RmiID)5002;
		public const Nettention.Proud.RmiID RpcP2P = (Nettention.Proud.RmiID)5003;
	
        /// <summary>
        /// The same literal-duplication rule as the other two lists applies: these three numbers
        /// must stay equal to Test1, SyncFrameData and RpcP2P.
        /// </summary>
        public static Nettention.Proud.RmiID[] RmiIDList = new Nettention.Proud.RmiID[]
        {
			(Nettention.Proud.RmiID)5001,
			(Nettention.Proud.RmiID)5002,
			(Nettention.Proud.RmiID)5003,
        };
    }
}
