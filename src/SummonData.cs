using System.Collections.Generic;

/// <summary>
/// One mob of a summon group: which mob, where it appears relative to the summoner, and what it
/// says when it appears and leaves.
/// </summary>
public class SummonData
{
	public int groupId;
	public int mobId;
	public float offsetX;
	public float offsetZ;
	public string appearSpeech = string.Empty;
	public string disappearSpeech = string.Empty;

	public static string GetAppearAniName()
	{
		return "appear";
	}

	public static string GetDisAppearAniName()
	{
		return "disappear";
	}

	/// <summary>
	/// Columns are group, mob, x and z offset, appear speech and disappear speech; rows are
	/// appended in file order.
	/// </summary>
	public static void LoadCSV(string path, ref List<SummonData> list)
	{
		CSVReadValue reader = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		if (!loader.Load(ref reader, path))
			return;

		while (!reader.IsEOF())
		{
			SummonData data = new SummonData();
			int i = 0;
			data.groupId = reader.GetInt(i);
			data.mobId = reader.GetInt(++i);
			data.offsetX = reader.GetFloat(++i);
			data.offsetZ = reader.GetFloat(++i);
			data.appearSpeech = reader.GetValue(++i);
			data.disappearSpeech = reader.GetValue(++i);
			list.Add(data);
			reader.MoveNext();
		}
	}
}
