using System.Collections.Generic;

/// <summary>
/// One step of the tutorial script: the step that follows, the lobby screen to go to first
/// (prescene), the popup it waits on and the action it ends with.
/// </summary>
public class TutorialData
{
	public int step;
	public int next;
	public int prescene;
	public int popup;
	public TUTURIAL_ACTION action;

	/// <summary>
	/// The script is a comma-separated table: step, next, prescene, popup, action. A repeated
	/// step throws.
	/// </summary>
	public static void LoadTxt(string path, ref Dictionary<int, TutorialData> table)
	{
		CSVReadValue reader = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		if (!loader.Load(ref reader, path))
			return;

		while (!reader.IsEOF())
		{
			TutorialData data = new TutorialData();
			int i = 0;
			data.step = reader.GetInt(i);
			data.next = reader.GetInt(++i);
			data.prescene = reader.GetInt(++i);
			data.popup = reader.GetInt(++i);
			data.action = (TUTURIAL_ACTION)reader.GetInt(++i);
			table.Add(data.step, data);
			reader.MoveNext();
		}
	}
}
