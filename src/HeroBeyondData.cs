/*
 * Loads hero beyond-step rows from a CSV file into a table keyed by hero group id, with each
 * group's rows kept in a list in file order.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroBeyondData
{
    public int heroGroupId;
    public int beyondStep;
    public int requireLevel;
    public int cost;
    public int heroMapId;
    public int heroMapCount;
    public int artefactItemId;
    public int artefactCount;
    
    /// <summary>
    /// This adds a global constant to the required level; with requireLevel 60 and
    /// HERO_BEYOND_PLUS_LV 10, the result is 70.
    /// </summary>
    public int BeyondMaxLevel { get { return requireLevel + Global.constant.HERO_BEYOND_PLUS_LV; } }

	public static void LoadCSV(string path, ref Dictionary<int, List<HeroBeyondData>> table )
	{
		CSVReadValue csv = new CSVReadValue();
        CSVLoader loader = new CSVLoader();
        // If loading fails, the table is left unchanged.
        if (loader.Load(ref csv, path) == false)
			return;
		while(csv.IsEOF() == false)
		{
			HeroBeyondData data = new HeroBeyondData();
			// Columns are read by position, so the read order must match the CSV layout.
			int i = 0;
            data.heroGroupId = csv.GetInt(i);
			data.beyondStep = csv.GetInt(++i);
			data.requireLevel = csv.GetInt(++i);
			data.cost = csv.GetInt(++i);
			data.heroMapId = csv.GetInt(++i);
			data.heroMapCount = csv.GetInt(++i);
			data.artefactItemId = csv.GetInt(++i);
            data.artefactCount = csv.GetInt(++i);

            // The first row for a group creates its list, and later rows for that group are
            // appended.
            if (!table.ContainsKey(data.heroGroupId))
            {
                table.Add(data.heroGroupId, new List<HeroBeyondData>());
            }
            table[data.heroGroupId].Add(data);
            csv.MoveNext();
		}
	}
}
