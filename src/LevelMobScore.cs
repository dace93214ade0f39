using System.Collections.Generic;
using System.Text;
using LitJson;

/// <summary>
/// Alliance battle mob scores: the score of each mob id as the server sent it, and the mobs killed
/// so far, which the stage end request sends back.
/// </summary>
public class LevelMobScore
{
	readonly Dictionary<int, int> scoreTable = new Dictionary<int, int>();
	readonly List<int> killList = new List<int>();

	/// <summary>
	/// "data": an array of {"idx" (mob id), "score"}.
	/// </summary>
	public void LoadJson(JsonReader reader)
	{
		scoreTable.Clear();
		killList.Clear();
		foreach (Dictionary<string, string> row in LevelItemDrop.ReadObjects(reader))
			scoreTable[LevelItemDrop.GetInt(row, "idx")] = LevelItemDrop.GetInt(row, "score");
	}

	/// <summary>
	/// Records a kill and returns the mob's score.
	/// </summary>
	public int Kill(int mobId)
	{
		killList.Add(mobId);
		int score;
		return scoreTable.TryGetValue(mobId, out score) ? score : 0;
	}

	public int GetKillMobCount()
	{
		return killList.Count;
	}

	/// <summary>
	/// The killed mob ids joined by '-'.
	/// </summary>
	public string GetKillmobIdxList()
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < killList.Count; i++)
		{
			if (i > 0)
				sb.Append('-');
			sb.Append(killList[i]);
		}
		return sb.ToString();
	}
}
