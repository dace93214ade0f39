/*
 * Reads guide menu rows from a CSV file into a caller-owned list, one object per row in file
 * order, with columns taken at fixed positions. Name builds a localization key from the row id.
 */
using System.Collections.Generic;

public class GrowingGuideData
{
	public int id;
	public int group;
	public int itemId;
	public int tab;
	public int tutorialId;
	public ITEM_TYPE itemType;
    public SCENE sceneId;
    public string sceneOption;

    /// <summary>
    /// The id is zero-padded to at least two digits: id 5 looks up GUIDE_MENU_05, and id 123 looks
    /// up GUIDE_MENU_123.
    /// </summary>
    public string Name { get { return Localization.Get(string.Format("GUIDE_MENU_{0:00}", id)); } }

	public static void LoadCSV(string path, ref List<GrowingGuideData> list)
	{
		CSVReadValue csv = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		// If loading fails, the list is left unchanged.
		if (loader.Load(ref csv, path) == false)
			return;
		while (csv.IsEOF() == false)
		{
			GrowingGuideData data = new GrowingGuideData();
			// Each pre-increment advances to the next column, so the reads must stay in the same
			// order as the CSV columns.
			int i = 0;
			data.id = csv.GetInt(i);
			data.group = csv.GetInt(++i);
			data.itemId = csv.GetInt(++i);
			data.tab = csv.GetInt(++i);
			data.tutorialId = csv.GetInt(++i);
			data.itemType = (ITEM_TYPE)csv.GetInt(++i);
            data.sceneId = (SCENE)csv.GetInt(++i);
            data.sceneOption = csv.GetValue(++i, false);

			list.Add(data);
			csv.MoveNext();
		}
	}
}
