using System.Collections.Generic;

public class StageSpecialRewardData
{
	public int id;

	public STAGE_TYPE stageType;

	public RewardData reward;

	public int randomPickId;

	public static void LoadCSV(string path, ref List<StageSpecialRewardData> table)
	{
		CSVReadValue cSVReadValue = new CSVReadValue();
		CSVLoader cSVLoader = new CSVLoader();
		if (!cSVLoader.Load(ref cSVReadValue, path))
		{
			return;
		}
		// Rows are appended in file order and duplicate ids are kept; a failed load leaves the
		// table untouched.
		while (!cSVReadValue.IsEOF())
		{
			StageSpecialRewardData stageSpecialRewardData = new StageSpecialRewardData();
			int column = 0;
			stageSpecialRewardData.id = cSVReadValue.GetInt(column);
			stageSpecialRewardData.stageType = (STAGE_TYPE)cSVReadValue.GetInt(++column);
			REWARD_TYPE rewardType = (REWARD_TYPE)cSVReadValue.GetInt(++column);
			// A row with no reward still has value and qty columns; skipping two keeps
			// randomPickId read from the same column, and reward stays null.
			if (rewardType == REWARD_TYPE.NONE)
			{
				column += 2;
			}
			else
			{
				stageSpecialRewardData.reward = new RewardData();
				stageSpecialRewardData.reward.type = rewardType;
				stageSpecialRewardData.reward.value = cSVReadValue.GetInt(++column);
				stageSpecialRewardData.reward.qty = cSVReadValue.GetInt(++column);
			}
			stageSpecialRewardData.randomPickId = cSVReadValue.GetInt(++column);
			table.Add(stageSpecialRewardData);
			cSVReadValue.MoveNext();
		}
	}
}
