namespace ChatServerC2S
{
    /// <summary>
    /// Client-to-chat-server message ids, 3001 to 3008, in the order the proxy declares them. The
    /// chat server must use the same numbers.
    /// </summary>
    class Common
    {
		public const Nettention.Proud.RmiID Login = (Nettention.Proud.RmiID)3001;
		public const Nettention.Proud.RmiID SendChat = (Nettention.Proud.RmiID)3002;
		public const Nettention.Proud.RmiID JoinChannel = (Nettention.Proud.RmiID)3003;
		public const Nettention.Proud.RmiID JoinGuildChannel = (Nettention.Proud.RmiID)3004;
		public const Nettention.Proud.RmiID SendGuildChat = (Nettention.Proud.RmiID)3005;
		public const Nettention.Proud.RmiID ChangeNickName = (Nettention.Proud.RmiID)3006;
		public const Nettention.Proud.RmiID GuildLogin = (Nettention.Proud.RmiID)3007;
		public const Nettention.Proud.RmiID KickGuildUser = (Nettention.Proud.RmiID)3008;

        /// <summary>
        /// The same ids as the constants, in the same order.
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
        };
    }
}
