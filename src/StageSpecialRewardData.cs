/*
 * Reads special stage rewards from a CSV file and appends one entry per row to the caller's list.
 * The columns are id, stage type, reward type, reward value, reward quantity and random pick id.
 */
using System.Collections.Generic;

public class StageSpecialRewardData
{
	public int id;

	public STAGE_TYPE stageType;

	public RewardData reward;

	public int randomPickId;

	public static void LoadCSV(string path, ref List<StageSpecialRewardData> table)
	{
		CSVReadValue stream = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		// If loading fails, the method returns and leaves the table unchanged.
		if (!loader.Load(ref stream, path))
		{
			return;
		}
		while (!stream.IsEOF())
		{
			StageSpecialRewardData stageSpecialRewardData = new StageSpecialRewardData();
			int column = 0;
			stageSpecialRewardData.id = stream.GetInt(column);
			stageSpecialRewardData.stageType = (STAGE_TYPE)stream.GetInt(++column);
			REWARD_TYPE rewardType = (REWARD_TYPE)stream.GetInt(++column);
			// A NONE reward skips the value and quantity columns and leaves reward null. Column
			// goes from 2 to 4, so the ++ below still reads randomPickId from column 5.
			if (rewardType == REWARD_TYPE.NONE)
			{
				column += 2;
			}
			else
			{
				stageSpecialRewardData.reward = new RewardData();
				stageSpecialRewardData.reward.type = rewardType;
				stageSpecialRewardData.reward.value = stream.GetInt(++column);
				stageSpecialRewardData.reward.qty = stream.GetInt(++column);
			}
			stageSpecialRewardData.randomPickId = stream.GetInt(++column);
			table.Add(stageSpecialRewardData);
			stream.MoveNext();
		}
	}
}
