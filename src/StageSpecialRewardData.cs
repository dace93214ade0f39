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
			int num = 0;
			stageSpecialRewardData.id = cSVReadValue.GetInt(num);
			stageSpecialRewardData.stageType = (STAGE_TYPE)cSVReadValue.GetInt(++num);
			REWARD_TYPE rEWARD_TYPE = (REWARD_TYPE)cSVReadValue.GetInt(++num);
			// A row with no reward still has value and qty columns; skipping two keeps
			// randomPickId read from the same column, and reward stays null.
			if (rEWARD_TYPE == REWARD_TYPE.NONE)
			{
				num += 2;
			}
			else
			{
				stageSpecialRewardData.reward = new RewardData();
				stageSpecialRewardData.reward.type = rEWARD_TYPE;
				stageSpecialRewardData.reward.value = cSVReadValue.GetInt(++num);
				stageSpecialRewardData.reward.qty = cSVReadValue.GetInt(++num);
			}
			stageSpecialRewardData.randomPickId = cSVReadValue.GetInt(++num);
			table.Add(stageSpecialRewardData);
			cSVReadValue.MoveNext();
		}
	}
}
