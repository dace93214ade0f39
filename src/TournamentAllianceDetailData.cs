using System.Collections.Generic;

/// <summary>
/// An alliance's side of a tournament match: its members and the attacks they made.
/// </summary>
[JsonContract]
public class TournamentAllianceDetailData
{
	[JsonMember("guildID")]
	public long allianceId;

	public List<TournamentMemberData> members = new List<TournamentMemberData>();

	public List<TournamentResultData> resultList = new List<TournamentResultData>();

	[JsonMember("memberList")]
	private TournamentMemberData[] members_
	{
		get { return members.ToArray(); }
		set { members.Clear(); members.AddRange(value); }
	}

	[JsonMember("resultList")]
	private TournamentResultData[] resultList_
	{
		get { return resultList.ToArray(); }
		set { resultList.Clear(); resultList.AddRange(value); }
	}

	public TournamentMemberData GetMember(long userId)
	{
		return members.Find(m => m.userId == userId);
	}

	/// <summary>
	/// Whether one of this alliance's attacks already went against the given opponent.
	/// </summary>
	public bool IsDefensed(long userId)
	{
		return resultList.Exists(r => r.defenseUserId == userId);
	}

	/// <summary>
	/// Whether the given member of this alliance has attacked.
	/// </summary>
	public bool IsAttacked(long userId)
	{
		return resultList.Exists(r => r.attackUserId == userId);
	}
}
