/*
 * Reads arena reward rows from a CSV file and files each row, keyed by its group id, into either a
 * rank reward table or a participation reward table, chosen by its rank type. The list overload
 * runs the same load into two fresh tables and flattens them into one sorted list.
 */
using System.Collections.Generic;
// ==========================================================================================================
//  랭킹 보상
// ==================================================================================================================
public class ArenaRankRewardData
{
	public int id;
	public int rank_type;
	public int min;
	public int max;
	public int type;
	public int value;
	public int qty;

	public static void LoadCSV(string path, ref Dictionary<int, List<ArenaRankRewardData>> rankRewardTable, ref Dictionary<int, List<ArenaRankRewardData>> participationRewardTable)
	{
		// If loading fails, the method returns and both tables stay unchanged.
		CSVReadValue csv = new CSVReadValue();
		CSVLoader csvLoader = new CSVLoader();
		if (!csvLoader.Load(ref csv, path))
			return;

		while (!csv.IsEOF())
		{
			// Columns are read in a fixed order: id, rank_type, min, max, type, value, qty, then
			// the group key.
			int index 				= 0;
			ArenaRankRewardData data	= new ArenaRankRewardData();
			data.id					= csv.GetInt(index);

			data.rank_type			= csv.GetInt(++index);
			data.min				= csv.GetInt(++index);
			data.max				= csv.GetInt(++index);

			data.type				= csv.GetInt(++index);
			data.value				= csv.GetInt(++index);
			data.qty				= csv.GetInt(++index);

			int horn_group_id		= csv.GetInt(++index);

			// Only Join rows go to the participation table. Every other rank type, Ratio included,
			// goes to the rank table, so one group key can appear in both tables.
			var table				= rankRewardTable;
			if (data.rank_type == (int)PVP.Reward.Join)
				table				= participationRewardTable;

			if (!table.ContainsKey(horn_group_id))
			{
				table.Add(horn_group_id, new List<ArenaRankRewardData>());
			}
			table[horn_group_id].Add(data);

			csv.MoveNext();
		}
	}

	/// <summary>
	/// All rows of both tables in one list, ordered by id.
	/// </summary>
	public static void LoadCSV(string path, ref List<ArenaRankRewardData> list)
	{
		var rankRewardTable = new Dictionary<int, List<ArenaRankRewardData>>();
		var participationRewardTable = new Dictionary<int, List<ArenaRankRewardData>>();
		LoadCSV(path, ref rankRewardTable, ref participationRewardTable);
		foreach (var rows in rankRewardTable.Values) list.AddRange(rows);
		foreach (var rows in participationRewardTable.Values) list.AddRange(rows);
		// Rows already in the passed list take part in this sort too.
		list.Sort((a, b) => a.id.CompareTo(b.id));
	}
}
