/// <summary>
/// One member of an alliance in a tournament match, as the server sends it.
/// </summary>
[JsonContract]
public class TournamentMemberData
{
	[JsonMember("uID")]
	public long userId;

	public string nick;

	[JsonMember("mGrade")]
	public TOURNAMENT_ALLIANCE_GRADE grade;

	[JsonMember("accumPoint")]
	public int accumPoint;

	[JsonMember("pvePoint")]
	public int allianceBattlePoint;

	[JsonMember("pveRank")]
	public int allianceBattleRank;

	/// <summary>
	/// The nick travels Base64-encoded.
	/// </summary>
	[JsonMember("nick")]
	private string nick_
	{
		get { return CryptUtil.Base64Encode(nick); }
		set { nick = CryptUtil.Base64Decode(value); }
	}

	/// <summary>
	/// The server grade, so members sort Master first.
	/// </summary>
	public int sortGrade
	{
		get { return (int)grade; }
	}

	public string AllianceGradeString
	{
		get
		{
			switch (grade)
			{
				case TOURNAMENT_ALLIANCE_GRADE.Master: return UserData.GetAllianceGradeString(ALLIANCE_GRADE.Master);
				case TOURNAMENT_ALLIANCE_GRADE.FirstGrade: return UserData.GetAllianceGradeString(ALLIANCE_GRADE.FirstGrade);
				default: return UserData.GetAllianceGradeString(ALLIANCE_GRADE.Member);
			}
		}
	}
}
