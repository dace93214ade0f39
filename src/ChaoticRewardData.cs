/*
 * Reads reward rows from a CSV file into one reward list per chapter in the caller's dictionary,
 * then sorts each chapter's rewards by order.
 */
using UnityEngine;
using System.Collections.Generic;


public class ChaoticRewardData
{
	public int chpater;

	public List<RewardData> rewards = new List<RewardData>();


	public ChaoticRewardData()
	{
	}

	public void Sort()
	{
		rewards.Sort(delegate(RewardData r1, RewardData r2) {
			// Subtracting the orders sorts ascending: orders 3 and 1 give 2, so order 1 comes
			// first.
			return r1.order - r2.order;
		});
	}

	/// <summary>
	/// The caller's dictionary is added to, not cleared; if loading fails it is left unchanged.
	/// </summary>
	public static void LoadCSV(string path , ref Dictionary<int, ChaoticRewardData> chaoticRewardTable) {
		CSVReadValue csv_value = new CSVReadValue();
		CSVLoader csv_loader = new CSVLoader();
		bool success = csv_loader.Load(ref csv_value, path);
		if (!success)
			return;

		int gachaId = 0;
		while(!csv_value.IsEOF())
		{
			int idx = 0;
			int chaptaer = csv_value.GetInt(idx);
			RewardData data = new RewardData();
			data.order = csv_value.GetInt(++idx);
			data.type = (REWARD_TYPE)csv_value.GetInt(++idx);
			data.value = csv_value.GetInt(++idx);
			data.qty = csv_value.GetInt(++idx);
			gachaId = csv_value.GetInt(++idx);

			// A positive id in the sixth column replaces the type, value and quantity read before
			// it with one gacha reward.
			if (gachaId > 0)
			{
				data.type = REWARD_TYPE.CHAOTIC_GACHA;
				data.value = gachaId;
				data.qty = 1;
			}			

			// Rows with the same chapter add to one entry, so they need not be next to each other.
			if (chaoticRewardTable.ContainsKey(chaptaer))
			{
				chaoticRewardTable[chaptaer].rewards.Add(data);
			}
			else
			{
				ChaoticRewardData chData = new ChaoticRewardData();
				chData.chpater = chaptaer;
				chData.rewards.Add(data);
				chaoticRewardTable.Add(chaptaer, chData);
			}

			csv_value.MoveNext();
		}

		// Every entry is sorted, including ones that were already in the dictionary.
		Dictionary<int, ChaoticRewardData>.Enumerator it = chaoticRewardTable.GetEnumerator();
		while (it.MoveNext())
		{
			it.Current.Value.Sort();
		}
	}
}
