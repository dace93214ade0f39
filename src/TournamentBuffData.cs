using System.Collections.Generic;

/// <summary>
/// A tournament cheer bonus: an alliance with at least voteCount votes in the current buff group
/// gets the ability group.
/// </summary>
public class TournamentBuffData
{
	public int groupId;
	public int voteCount;
	public int abiilityGroupId;

	/// <summary>
	/// Columns are group, vote count and ability group; rows are appended to the list.
	/// </summary>
	public static void LoadCSV(string path, ref List<TournamentBuffData> list)
	{
		CSVReadValue reader = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		if (!loader.Load(ref reader, path))
			return;

		while (!reader.IsEOF())
		{
			TournamentBuffData data = new TournamentBuffData();
			int i = 0;
			data.groupId = reader.GetInt(i);
			data.voteCount = reader.GetInt(++i);
			data.abiilityGroupId = reader.GetInt(++i);
			list.Add(data);
			reader.MoveNext();
		}
	}
}
