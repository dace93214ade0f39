/*
 * Reads a CSV of pick entries into a table keyed by pickId. Each row becomes one RewardData, and
 * rows that share a pickId collect into the same entry's reward list in file order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class RandomPickData
{
	public int pickId;
	/// <summary>
	/// Holds one reward per CSV row carrying this pickId, in the order the rows were read.
	/// </summary>
	public List<RewardData> rewards = new List<RewardData>();

	/// <summary>
	/// Adds to whatever the table already holds, and a failed load returns with the table
	/// unchanged. The columns are, in order: pickId, a skipped description, type, value, qty,
	/// option, highlight and jackpot.
	/// </summary>
	public static void LoadCSV(string path, ref Dictionary<int,RandomPickData> table)
	{
		CSVReadValue csv = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		if( false == loader.Load(ref csv, path) )
			return;

		while( false == csv.IsEOF() )
		{
			int now = 0;

			int pickId = csv.GetInt(now++);
			++now; //skip desc
			RewardData item = new RewardData();
			item.type = (REWARD_TYPE)csv.GetInt(now++);
			item.value = csv.GetInt(now++);
			item.qty = csv.GetInt(now++);
			item.option = csv.GetInt(now++);
			// Any nonzero value in the highlight column counts as true.
			item.highlight = (csv.GetInt(now++) != 0)? true : false;
			item.jackpot = (REWARD_JACKPOT)csv.GetInt(now++);

			// An existing id, including one left by an earlier call, gets the row appended instead
			// of a new entry, so Dictionary.Add never meets a duplicate key.
			if( table.ContainsKey(pickId) )
			{
				table[pickId].rewards.Add(item);
			}
			else
			{
				RandomPickData newdata = new RandomPickData();
				newdata.pickId = pickId;
				newdata.rewards.Add(item);
				table.Add(newdata.pickId, newdata);
			}

			csv.MoveNext();
		}
	}

	public static int CheckDataValidation(Dictionary<int,RandomPickData> list)
	{
		int errorCount = 0;
		StringBuilder logCSV = new StringBuilder();

		if (errorCount > 0)
		{
			Debug.LogError("[CSV CHECK] Probability should be hidden : \n" + logCSV.ToString(), LogFilter.SYSTEM);
			if (Global.TestPlayer.IsTestPlayerForEditor)
			{
				Global.TestPlayer.AddPopupCsvCheckErrorResult("RandomPick Data ErrorCount = " + errorCount);
			}
		}
		return errorCount;
	}
}
