/*
 * Provides scene-variation helpers. LoadCSV leaves the table untouched, GetLevelName returns its
 * input, and CheckDataValidation returns 0. GetUsingStageList builds a distinct list from the
 * global variation table, and IsUsingScene filters scene paths by name.
 */
using System.Collections.Generic;

public class StageVariationData
{
	public static List<string> usingStageList;

	public static bool UsesStageVariation { get; set; }

	public static void LoadCSV(string path, ref Dictionary<string, string> table)
	{
	}

	public static string GetLevelName(string levelName)
	{
		return levelName;
	}

	public static int CheckDataValidation(Dictionary<string, string> table)
	{
		return 0;
	}

	private static void GetUsingStageList(ref List<string> sceneList, bool useStageVariation)
	{
		// Replaces the caller's list with a new one. It collects keys when useStageVariation is
		// true and values otherwise, skips duplicates and keeps first-seen order.
		sceneList = new List<string>();
		Dictionary<string, string> stageVariationTable = Global.db.stageVariationTable;
		Dictionary<string, string>.Enumerator enumerator = stageVariationTable.GetEnumerator();
		while (enumerator.MoveNext())
		{
			if (useStageVariation)
			{
				if (!sceneList.Contains(enumerator.Current.Key))
				{
					sceneList.Add(enumerator.Current.Key);
				}
			}
			else if (!sceneList.Contains(enumerator.Current.Value))
			{
				sceneList.Add(enumerator.Current.Value);
			}
		}
	}

	public static bool IsUsingScene(string path)
	{
		// The "test" match ignores case, but "STUDIO" must match exactly. For example,
		// "Scenes/TestMap" returns false, while "Scenes/skillTestRoom" returns true.
		if (path.ToLower().Contains("test") || path.Contains("STUDIO"))
		{
			if (!path.Contains("skillTestRoom"))
			{
				return false;
			}
		}
		return true;
	}
}
