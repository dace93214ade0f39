namespace ChatServerS2C
{
    /// <summary>
    /// Chat-server-to-client message ids, 4001 to 4007, in the order the proxy declares them. The
    /// stub matches them by the RmiID names of the same numbers.
    /// </summary>
    class Common
    {
		public const Nettention.Proud.RmiID LoginResult = (Nettention.Proud.RmiID)4001;
		public const Nettention.Proud.RmiID JoinChannelResult = (Nettention.Proud.RmiID)4002;
		public const Nettention.Proud.RmiID Chat = (Nettention.Proud.RmiID)4003;
		public const Nettention.Proud.RmiID JoinGuildChannelResult = (Nettention.Proud.RmiID)4004;
		public const Nettention.Proud.RmiID ChangeNickNameResult = (Nettention.Proud.RmiID)4005;
		public const Nettention.Proud.RmiID KickGuildUserResult = (Nettention.Proud.RmiID)4006;
		public const Nettention.Proud.RmiID GuildChatHistory = (Nettention.Proud.RmiID)4007;

        /// <summary>
        /// The same ids as the constants, in the same order.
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
        };
    }
}
