/*
 * Lists the alliances of one tournament round, filled from the guildList JSON array, and answers
 * lookups by alliance id or seed number.
 */
using System.Collections.Generic;

[JsonContract]
public class TournamentRoundData
{
	[JsonMember("round")]
	public TOURNAMENT_ROUND round;

	public List<TournamentAllianceData> allianceList = new List<TournamentAllianceData>();

	[JsonMember("guildList")]
	private TournamentAllianceData[] allianceList_
	{
		get
		{
			return this.allianceList.ToArray();
		}
		// Deserialization replaces the list's contents rather than the list object, so held
		// references to allianceList see the new entries.
		set
		{
			this.allianceList.Clear();
			this.allianceList.AddRange(value);
		}
	}

	public TournamentAllianceData GetAllianceData(long allianceId)
	{
		return this.allianceList.Find((TournamentAllianceData d) => d.allianceId == allianceId);
	}

	public TOURNAMENT_MATCH_STATE GetMatchState(long allianceId)
	{
		TournamentAllianceData allianceData = this.GetAllianceData(allianceId);
		if (allianceData == null)
		{
			return TOURNAMENT_MATCH_STATE.NONE;
		}
		return allianceData.state;
	}

	public TournamentAllianceData GetAllianceDataWithSeedNo(int seedNo)
	{
		return this.allianceList.Find((TournamentAllianceData d) => d.seedNo == seedNo);
	}

	/// <summary>
	/// Seeds pair as seedNo and seedNo + 1, and the lower seed is returned as the winner unless the
	/// other holds WIN, e.g. seeds 3 and 4 with 4 at WIN are swapped. When either is missing, no
	/// swap happens and the missing side is null.
	/// </summary>
	public void GetAllianceData(int seedNo, ref TournamentAllianceData winData, ref TournamentAllianceData loseData)
	{
		winData = this.GetAllianceDataWithSeedNo(seedNo);
		loseData = this.GetAllianceDataWithSeedNo(seedNo + 1);
		if (loseData == null || winData == null)
		{
			return;
		}
		if (loseData.state == TOURNAMENT_MATCH_STATE.WIN)
		{
			CommonUtil.Swap<TournamentAllianceData>(ref winData, ref loseData);
		}
	}

	public void UpdateRound()
	{
		foreach (TournamentAllianceData current in this.allianceList)
		{
			current.round = this.round;
		}
	}
}
