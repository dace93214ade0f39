/*
 * Reads raid difficulty rows from a CSV file into a table keyed by raid ID, where each raid maps
 * to a list of mob, stage and kill-count entries in file order.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaidDifficultyData
{
    public int mobId;//몹 ID
    public int stageId;//스테이지 ID
    public int killcount;//ID당 킬카운트

    public RaidDifficultyData() { }

    public static void LoadCSV( string path, ref Dictionary<int, List<RaidDifficultyData>> table )
    {
        CSVReadValue r = new CSVReadValue();
        CSVLoader loader = new CSVLoader();

        // If the file cannot be loaded, the caller's table is left unchanged.
        if (!loader.Load(ref r, path)) return;

        while (!r.IsEOF())
        {
            RaidDifficultyData data = new RaidDifficultyData();

            // Starting at -1 makes ++i read columns 0 to 3; column 0 is the raid ID used as the
            // key.
            int i = -1;
            int raidId = r.GetInt(++i);
            data.mobId = r.GetInt(++i);//몹 ID
            data.stageId = r.GetInt(++i);//스테이지 ID
            data.killcount = r.GetInt(++i);//ID당 킬카운트

            if (table.ContainsKey(raidId))
            {
                table[raidId].Add(data);
            }
            else
            {
                List<RaidDifficultyData> list = new List<RaidDifficultyData>();
                list.Add(data);
                table.Add(raidId, list);
            }

            r.MoveNext();
        }
    }
}
