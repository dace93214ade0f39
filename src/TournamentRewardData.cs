/*
 * Describes one tournament reward row loaded from CSV, with a rank type, a rank range and up to
 * three rewards, and builds the label shown for that rank.
 */
using System.Collections.Generic;

public class TournamentRewardData
{
	public int groupId;
	public int id;
	public TOURNAMENT_REWARD_RANK_TYPE rankType;
	public int rankMin;
	public int rankMax;
	public List<RewardData> rewards = new List<RewardData>();

	public string rankName
	{
		get
		{
			if (rankType == TOURNAMENT_REWARD_RANK_TYPE.Mvp)
			{
				return Localization.Get("TOURNAMENT034");
			}
			// Any type other than Mvp and Win uses the second key set; a single rank of 1 has its
			// own text, another single rank passes rankMin, and a range passes only rankMax.
			bool isWin = rankType == TOURNAMENT_REWARD_RANK_TYPE.Win;
			if (rankMin == rankMax)
			{
				if (rankMin == 1)
				{
					return Localization.Get((!isWin) ? "TOURNAMENT124" : "TOURNAMENT121");
				}
				return string.Format(Localization.Get((!isWin) ? "TOURNAMENT125" : "TOURNAMENT122"), rankMin);
			}
			return string.Format(Localization.Get((!isWin) ? "TOURNAMENT126" : "TOURNAMENT123"), rankMax);
		}
	}

	public static void LoadCSV(string path, ref List<TournamentRewardData> list)
	{
		CSVReadValue stream = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		if (!loader.Load(ref stream, path))
		{
			return;
		}
		while (!stream.IsEOF())
		{
			TournamentRewardData tournamentRewardData = new TournamentRewardData();
			int column = 0;
			tournamentRewardData.groupId = stream.GetInt(column);
			tournamentRewardData.id = stream.GetInt(++column);
			tournamentRewardData.rankType = (TOURNAMENT_REWARD_RANK_TYPE)stream.GetInt(++column);
			tournamentRewardData.rankMin = stream.GetInt(++column);
			tournamentRewardData.rankMax = stream.GetInt(++column);
			// Three type, value, qty triples follow column 4, in columns 5 to 13; type 0 marks an
			// empty slot whose two remaining columns are skipped, e.g. an empty first slot moves
			// column from 5 to 7, so the next type is read at 8.
			for (int i = 0; i < 3; i++)
			{
				int rewardType = stream.GetInt(++column);
				if (rewardType == 0)
				{
					column += 2;
					continue;
				}
				RewardData rewardData = new RewardData();
				rewardData.type = (REWARD_TYPE)rewardType;
				rewardData.value = stream.GetInt(++column);
				rewardData.qty = stream.GetInt(++column);
				tournamentRewardData.rewards.Add(rewardData);
			}
			// Rewards end up in reverse slot order, so the last non-empty slot comes first.
			tournamentRewardData.rewards.Reverse();
			list.Add(tournamentRewardData);
			stream.MoveNext();
		}
	}
}
