using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The alliance tournament of the week, as the server last sent it: its schedule (a start time for
/// each TOURNAMENT_PERIOD), the bracket of each round, the members and attacks of the alliances
/// ("guild details"), the two players of the match being played and the team the player set.
///
/// JSON read here. "atOperate" is an object: seasonID, weekOrder, buffGroupID, rewardGroupID
/// (ints), isActive (bool), gID (the player's alliance, long), isTournamentMember (bool),
/// periodTime (array of the start times in seconds, indexed by TOURNAMENT_PERIOD), the join
/// condition keys fg, tg, cha, cht, cmph (strings) and chti (int), and roundList (array of
/// TournamentRoundData). "atGuildDetail" is a TournamentAllianceDetailData or an array of them,
/// "atRound" one TournamentRoundData, "atOpponentInfo"/"atMyInfo" a player as EnemyData reads it,
/// and "atSetHeroGroupIDList" the hero groups of the team, by slot.
/// </summary>
public class Tournament : MonoBehaviour
{
	/// <summary>
	/// The schedule: when each period starts.
	/// </summary>
	public class Period
	{
		public long[] startTimes = new long[(int)TOURNAMENT_PERIOD.END + 1];

		public TOURNAMENT_PERIOD current
		{
			get
			{
				long now = WWWUtil.now;
				TOURNAMENT_PERIOD result = TOURNAMENT_PERIOD.PREVIOUS;
				for (int i = 0; i < startTimes.Length; i++)
				{
					if (startTimes[i] > 0 && startTimes[i] <= now)
						result = (TOURNAMENT_PERIOD)i;
				}
				return result;
			}
		}

		/// <summary>
		/// Seconds until the period starts; 0 once it has.
		/// </summary>
		public float GetRemain(TOURNAMENT_PERIOD period)
		{
			return Mathf.Max(0f, startTimes[(int)period] - WWWUtil.now);
		}

		/// <summary>
		/// The round playing now, or the next (the round of 16 before the tournament, the final
		/// after it).
		/// </summary>
		public TOURNAMENT_ROUND showRound
		{
			get
			{
				TOURNAMENT_PERIOD period = current;
				if (period < TOURNAMENT_PERIOD.ROUND_16)
					return TOURNAMENT_ROUND.ROUND_16;
				if (period >= TOURNAMENT_PERIOD.ROUND_FINAL)
					return TOURNAMENT_ROUND.ROUND_FINAL;
				return Rounds[((int)period - (int)TOURNAMENT_PERIOD.ROUND_16) / 2];
			}
		}
	}

	/// <summary>
	/// The rounds in the order they are played.
	/// </summary>
	static readonly TOURNAMENT_ROUND[] Rounds = {
		TOURNAMENT_ROUND.ROUND_16, TOURNAMENT_ROUND.ROUND_8, TOURNAMENT_ROUND.ROUND_4,
		TOURNAMENT_ROUND.ROUND_CONSOLATION_FINAL, TOURNAMENT_ROUND.ROUND_FINAL };

	static TOURNAMENT_PERIOD RoundPeriod(TOURNAMENT_ROUND round)
	{
		return TOURNAMENT_PERIOD.ROUND_16 + 2 * System.Array.IndexOf(Rounds, round);
	}

	/// <summary>
	/// Answers locally without the server, for trying the screens out.
	/// </summary>
	public bool isTest;

	public bool isActive;
	public int seasonId;
	public int weekOrder;
	public int buffGroupId;
	public int rewardGourpId;
	public long myAllianceId;
	/// <summary>
	/// The alliance the player cheers for (voted); 0 for none.
	/// </summary>
	public long voteAllianceId;
	public bool isTournamentMember;
	/// <summary>
	/// The round of the match being played, fixed when it starts.
	/// </summary>
	public TOURNAMENT_ROUND playRound;
	public Period period = new Period();
	public JoinCondition joinCondition = new JoinCondition(3);

	List<TournamentRoundData> roundList = new List<TournamentRoundData>();
	readonly Dictionary<long, TournamentAllianceDetailData> details = new Dictionary<long, TournamentAllianceDetailData>();
	List<int> heroGroupIdList = new List<int>();
	EnemyData myPlayer;
	EnemyData enemyPlayer;

	public TOURNAMENT_ROUND currentRound
	{
		get { return period.showRound; }
	}

	/// <summary>
	/// Before the round of 16, members set the team they will fight with.
	/// </summary>
	public bool teamSettingPeriod
	{
		get { return isActive && period.current < TOURNAMENT_PERIOD.ROUND_16; }
	}

	/// <summary>
	/// A round is being played (not the pause after it).
	/// </summary>
	public bool matchPeriod
	{
		get
		{
			TOURNAMENT_PERIOD current = period.current;
			return isActive && current >= TOURNAMENT_PERIOD.ROUND_16 && current < TOURNAMENT_PERIOD.END && ((int)current % 2) == 0;
		}
	}

	/// <summary>
	/// Players outside the tournament may cheer for one alliance during the vote.
	/// </summary>
	public bool voteEnable
	{
		get { return isActive && period.current == TOURNAMENT_PERIOD.VOTE && voteAllianceId == 0 && !isTournamentMember; }
	}

	public TournamentAllianceData myAlliance
	{
		get { return GetAllianceData(myAllianceId); }
	}

	/// <summary>
	/// The alliances of the round of 16, the ones that can be voted for.
	/// </summary>
	public List<TournamentAllianceData> voteAllianceList
	{
		get
		{
			TournamentRoundData data = GetRoundData(TOURNAMENT_ROUND.ROUND_16);
			return data != null ? new List<TournamentAllianceData>(data.allianceList) : new List<TournamentAllianceData>();
		}
	}

	public int totalVoteCount
	{
		get
		{
			int total = 0;
			foreach (TournamentAllianceData data in voteAllianceList)
				total += data.voteCount;
			return total;
		}
	}

	public long enemyUserId
	{
		get { return enemyPlayer != null ? enemyPlayer.userId : 0; }
	}

	// ---- reading

	public void LoadJson(JsonReader reader)
	{
		string fg = null, tg = null, cha = null, cht = null, cmph = null;
		int chti = 0;
		bool hasCondition = false;
		int depth = 0;
		while (reader.Read())
		{
			if (reader.Token == JsonToken.ObjectStart)
			{
				depth++;
				continue;
			}
			if (reader.Token == JsonToken.ObjectEnd)
			{
				if (--depth <= 0)
					break;
				continue;
			}
			if (depth != 1 || reader.Token != JsonToken.PropertyName)
				continue;

			switch (JsonUtil.GetPropertyName(reader))
			{
				case "seasonID": seasonId = JsonUtil.GetValueInt(reader); break;
				case "weekOrder": weekOrder = JsonUtil.GetValueInt(reader); break;
				case "buffGroupID": buffGroupId = JsonUtil.GetValueInt(reader); break;
				case "rewardGroupID": rewardGourpId = JsonUtil.GetValueInt(reader); break;
				case "isActive": isActive = JsonUtil.GetValueBoolean(reader); break;
				case "gID": myAllianceId = JsonUtil.GetValueLong(reader); break;
				case "cheerGID": voteAllianceId = JsonUtil.GetValueLong(reader); break;
				case "isTournamentMember": isTournamentMember = JsonUtil.GetValueBoolean(reader); break;
				case "periodTime":
					List<long> times = JsonParser.ParseArray<long>(reader);
					for (int i = 0; i < times.Count && i < period.startTimes.Length; i++)
						period.startTimes[i] = times[i];
					break;
				case "roundList":
					roundList = JsonParser.ParseArray<TournamentRoundData>(reader);
					roundList.ForEach(r => r.UpdateRound());
					break;
				case "fg": fg = JsonUtil.GetValue(reader); hasCondition = true; break;
				case "tg": tg = JsonUtil.GetValue(reader); hasCondition = true; break;
				case "cha": cha = JsonUtil.GetValue(reader); hasCondition = true; break;
				case "cht": cht = JsonUtil.GetValue(reader); hasCondition = true; break;
				case "cmph": cmph = JsonUtil.GetValue(reader); hasCondition = true; break;
				case "chti": chti = JsonUtil.GetValueInt(reader); hasCondition = true; break;
			}
		}

		if (hasCondition)
		{
			joinCondition.Clear();
			joinCondition.AddGroupId(cmph);
			joinCondition.AddGrade(fg, tg);
			joinCondition.AddTier(chti);
			joinCondition.AddClass(cha);
			joinCondition.AddCharacter(cht);
		}
	}

	public void LoadJsonDetail(JsonReader reader)
	{
		reader.Read();
		if (reader.Token == JsonToken.ObjectStart)
		{
			AddDetail(JsonParser.Parse<TournamentAllianceDetailData>(reader));
			return;
		}
		foreach (TournamentAllianceDetailData detail in JsonParser.ParseArray<TournamentAllianceDetailData>(reader))
			AddDetail(detail);
	}

	void AddDetail(TournamentAllianceDetailData detail)
	{
		if (detail != null)
			details[detail.allianceId] = detail;
	}

	public void LoadJsonRound(JsonReader reader)
	{
		TournamentRoundData data = JsonParser.Parse<TournamentRoundData>(reader);
		if (data == null)
			return;
		data.UpdateRound();
		roundList.RemoveAll(r => r.round == data.round);
		roundList.Add(data);
	}

	public EnemyData LoadJsonPlayer(JsonReader reader, CHARACTER_TYPE characterType)
	{
		EnemyData data = new EnemyData();
		data.LoadJson(reader);
		if (characterType == CHARACTER_TYPE.Enemy)
			enemyPlayer = data;
		else
		{
			data.allianceId = myAllianceId;
			myPlayer = data;
		}
		return data;
	}

	public void LoadHeroGroupList(JsonReader reader)
	{
		heroGroupIdList = JsonParser.ParseArray<int>(reader);
	}

	/// <summary>
	/// After the details are read: whether the player is a member of its alliance's team, and
	/// each alliance's points as the sum of its members' points.
	/// </summary>
	public void SyncFromDetail()
	{
		TournamentAllianceDetailData mine;
		if (details.TryGetValue(myAllianceId, out mine))
			isTournamentMember = mine.GetMember(Global.me.userId) != null;

		foreach (TournamentAllianceDetailData detail in details.Values)
		{
			TournamentAllianceData data = GetAllianceData(detail.allianceId);
			if (data == null)
				continue;
			data.point = 0;
			foreach (TournamentMemberData member in detail.members)
				data.point += member.accumPoint;
		}
	}

	public void InceaseMyMemberAccumPoint(int point)
	{
		TournamentAllianceDetailData mine = GetAllianceDetailData(myAllianceId);
		TournamentMemberData member = mine != null ? mine.GetMember(Global.me.userId) : null;
		if (member != null)
			member.accumPoint += point;
	}

	// ---- queries

	public TournamentRoundData GetRoundData(TOURNAMENT_ROUND round)
	{
		return roundList.Find(r => r.round == round);
	}

	/// <summary>
	/// The alliance as it stands in the latest round it reached.
	/// </summary>
	public TournamentAllianceData GetAllianceData(long allianceId)
	{
		for (int i = Rounds.Length - 1; i >= 0; i--)
		{
			TournamentAllianceData data = GetAllianceData(allianceId, Rounds[i]);
			if (data != null)
				return data;
		}
		return null;
	}

	public TournamentAllianceData GetAllianceData(long allianceId, TOURNAMENT_ROUND round)
	{
		TournamentRoundData data = GetRoundData(round);
		return data != null ? data.GetAllianceData(allianceId) : null;
	}

	public TournamentAllianceData GetAllianceData(TOURNAMENT_ROUND round, int seedNo)
	{
		TournamentRoundData data = GetRoundData(round);
		return data != null ? data.GetAllianceDataWithSeedNo(seedNo) : null;
	}

	public TournamentAllianceDetailData GetAllianceDetailData(long allianceId)
	{
		TournamentAllianceDetailData detail;
		return details.TryGetValue(allianceId, out detail) ? detail : null;
	}

	public TournamentAllianceDetailData GetAllianceDetailData(TOURNAMENT_ROUND round, int seedNo)
	{
		TournamentAllianceData data = GetAllianceData(round, seedNo);
		return data != null ? GetAllianceDetailData(data.allianceId) : null;
	}

	/// <summary>
	/// Final place: 1 and 2 from the final, 3 and 4 from the consolation final, then 5 for the
	/// alliances out in the round of 8 and 9 for those out in the round of 16; 0 when unknown.
	/// </summary>
	public int GetRank(long allianceId)
	{
		for (int i = Rounds.Length - 1; i >= 0; i--)
		{
			TournamentAllianceData data = GetAllianceData(allianceId, Rounds[i]);
			if (data == null)
				continue;
			bool won = data.state == TOURNAMENT_MATCH_STATE.WIN;
			switch (Rounds[i])
			{
				case TOURNAMENT_ROUND.ROUND_FINAL: return won ? 1 : 2;
				case TOURNAMENT_ROUND.ROUND_CONSOLATION_FINAL: return won ? 3 : 4;
				case TOURNAMENT_ROUND.ROUND_8: return 5;
				default: return 9;
			}
		}
		return 0;
	}

	/// <summary>
	/// The rounds that are over, in the order they were played.
	/// </summary>
	public List<TOURNAMENT_ROUND> GetCompletedRoundList()
	{
		List<TOURNAMENT_ROUND> list = new List<TOURNAMENT_ROUND>();
		foreach (TOURNAMENT_ROUND round in Rounds)
		{
			if (GetEndRemain(round) <= 0f && period.startTimes[(int)RoundPeriod(round) + 1] > 0)
				list.Add(round);
		}
		return list;
	}

	public float GetBeginRemain(TOURNAMENT_ROUND round)
	{
		return period.GetRemain(RoundPeriod(round));
	}

	public float GetEndRemain(TOURNAMENT_ROUND round)
	{
		return period.GetRemain(RoundPeriod(round) + 1);
	}

	/// <summary>
	/// The hero group the team set for the slot; 0 when none.
	/// </summary>
	public int GetHeroGroupId(int slot)
	{
		return heroGroupIdList.Valid(slot) ? heroGroupIdList[slot] : 0;
	}

	/// <summary>
	/// The players of the match: the opponent for Enemy, the player itself otherwise.
	/// </summary>
	public IPlayer GetPlayer(CHARACTER_TYPE characterType)
	{
		if (characterType == CHARACTER_TYPE.Enemy)
			return enemyPlayer;
		return myPlayer != null ? (IPlayer)myPlayer : Global.me;
	}

	public MyHeroInfo GetHeroInfo(CHARACTER_TYPE characterType, int slot)
	{
		IPlayer player = GetPlayer(characterType);
		return player != null ? player.GetCurrentDeckHero(slot) : null;
	}
}
