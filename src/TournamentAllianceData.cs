/*
 * Holds the tournament standing of one alliance, filled through JsonMember names that differ from
 * the field names, plus read-only values derived from it for display.
 */
using System.Collections.Generic;

[JsonContract]
public class TournamentAllianceData
{
	public string allianceName;

	[JsonMember("country")]
	public string country;

	[JsonMember("emblem")]
	public string emblem;

	[JsonMember("guildID")]
	public long allianceId;

	[JsonMember("seedNo")]
	public int seedNo;

	[JsonMember("battleResult")]
	public TOURNAMENT_MATCH_STATE state;

	[JsonMember("totalCheerCount")]
	public int voteCount;

	[JsonMember("totalWinPoint")]
	public int score;

	[JsonMember("totalWin")]
	public int winCount;

	[JsonMember("totalLose")]
	public int loseCount;

	[JsonMember("totalDraw")]
	public int drawCount;

	[JsonMember("pveRank")]
	public int allianceBattleRank;

	[JsonMember("totalUserPoint")]
	public int point;

	[JsonMember("round")]
	public TOURNAMENT_ROUND round;

	/// <summary>
	/// The JSON carries the name Base64-encoded under guildName; this property decodes it into
	/// allianceName on read and encodes it back on write, so other code uses the plain-text field.
	/// </summary>
	[JsonMember("guildName")]
	private string allianceName_
	{
		get
		{
			return CryptUtil.Base64Encode(this.allianceName);
		}
		set
		{
			this.allianceName = CryptUtil.Base64Decode(value);
		}
	}

	public string NationalFlagSprite
	{
		get
		{
			return AllianceInfo.GetNationalFlagSprite(this.country);
		}
	}

	public float voteRate
	{
		get
		{
			// Share of all votes as a percentage, e.g. 25 of 200 gives 12.5; a total of zero
			// returns 0 instead of dividing by zero.
			if (Global.tournament.totalVoteCount == 0)
			{
				return 0f;
			}
			return this.voteCount * 100f / (float)Global.tournament.totalVoteCount;
		}
	}

	public string voteRateText
	{
		get
		{
			return string.Format(Localization.Get("TOURNAMENT016"), this.voteRate);
		}
	}

	public List<TournamentBuffData> buffList
	{
		get
		{
			return Global.db.GetTournamentBuffList(this.voteCount);
		}
	}
}
