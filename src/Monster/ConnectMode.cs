namespace Monster
{
	/// <summary>
	/// Each mode after ConnectOnly names the room action to take once the connection is made.
	/// </summary>
	public enum ConnectMode
	{
		None,

		ConnectOnly,            //	Connect
		ConnectAndQuickJoin,    //	Connect and Enter to Quick Join
		ConnectAndCreateRoom,   //	Connect and Enter to Create Room
		ConnectAndJoinRoom,     //	Connect and Enter to Join Room
		ConnectAndQuickMatch,   //	Connect and Enter to Quick Match
	}
}
