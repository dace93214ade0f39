namespace Monster
{
	/// <summary>
	/// Team names of the real-time modes. A player's team (NetworkPlayer.myPVPTeam) is a global
	/// PVPTeam; the room master always plays the first team, value 0.
	/// </summary>
	public static class PVPTeam
	{
		public const global::PVPTeam PVPTeamMaster = (global::PVPTeam)0;
	}
}
