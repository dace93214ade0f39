/*
 * Loads clear rewards per stage and rank into one table whose key packs both values through
 * MakeKey. A missing file is logged; an exception mid-file is logged and stops reading, keeping
 * the rows already added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StageClearRewardData
{
    public int rank;
    public int heroExp;
    public int shieldExp;
    public int gold;
    public int attainmentScore;

    public static void LoadCSV(string path, ref Dictionary<int, StageClearRewardData> table)
    {
        CSVReadValue reader = new CSVReadValue();
        CSVLoader csvLoader = new CSVLoader();
        if (csvLoader.Load(ref reader, path) == false)
        {
            Debug.LogError("[E] " + path + " doesn't exist", LogFilter.SYSTEM);
            return;
        }

        try
        {
            while (!reader.IsEOF())
            {
                int i = 0;

                int stageId = reader.GetInt(i);
                int rank = reader.GetInt(++i);

                StageClearRewardData data = new StageClearRewardData();
                data.heroExp = reader.GetInt(++i);
                data.shieldExp = reader.GetInt(++i);
                data.gold = reader.GetInt(++i);
                data.attainmentScore = reader.GetInt(++i);

                int key = MakeKey(stageId, rank);
                // When a stage and rank pair repeats, the first row wins and later ones are
                // dropped.
                if (table.ContainsKey(key))
                {
                }
                else
                {
                    table.Add(key, data);
                }

                reader.MoveNext();
            }
        }
        catch (Exception e)
        {
            Debug.LogError("[E] " + path + " exception (line:" + table.Count + ", what:" + e.ToString(), LogFilter.SYSTEM);
        }
    }

    /// <summary>
    /// The key is stageId * 10 + rank, e.g. stage 1203 with rank 2 gives 12032; keys stay distinct
    /// only while rank is within 0 to 9.
    /// </summary>
    public static int MakeKey(int stageId, int rank)
    {
        return stageId * 10 + rank;
    }
}
