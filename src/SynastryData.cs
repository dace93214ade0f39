using System.Collections.Generic;

/// <summary>
/// The class matchup multiplier for an attacker of one class and level against a defender of a
/// class, one factor a stage type.
/// </summary>
public class SynastryData
{
	public List<float> factorList = new List<float>();

	public static int MakeKey(HERO_CLASS attack, HERO_CLASS defense, int attackerLevel)
	{
		return ((int)attack * 10 + (int)defense) * 1000 + attackerLevel;
	}

	/// <summary>
	/// The factor in the stage type's column (factor columns are indexed by STAGE_TYPE value); a
	/// row without that column gives its first factor, and a row without factors gives 1.
	/// </summary>
	public float GetFactor(STAGE_TYPE stageType)
	{
		int index = (int)stageType;
		if (index >= 0 && index < factorList.Count)
			return factorList[index];
		return factorList.Count > 0 ? factorList[0] : 1f;
	}

	/// <summary>
	/// Columns are attacker class, defender class, attacker level, then per-mille factors until
	/// the row ends. A repeated matchup throws.
	/// </summary>
	public static void LoadCSV(string path, ref Dictionary<int, SynastryData> table)
	{
		CSVReadValue reader = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		if (!loader.Load(ref reader, path))
			return;

		List<string> columns = new List<string>();
		reader.GetColumnNames(ref columns);

		while (!reader.IsEOF())
		{
			SynastryData data = new SynastryData();
			int i = 0;
			HERO_CLASS attack = (HERO_CLASS)reader.GetInt(i);
			HERO_CLASS defense = (HERO_CLASS)reader.GetInt(++i);
			int level = reader.GetInt(++i);
			while (++i < columns.Count)
				data.factorList.Add(reader.GetNormalizedPermillage(i));
			table.Add(MakeKey(attack, defense, level), data);
			reader.MoveNext();
		}
	}
}
