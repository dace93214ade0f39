/*
 * Loads per-stage info rows from CSV and groups them into one list per stage id, keeping file
 * order within each list.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageInfoData
{
    public int stageId;
    public STAGE_INFO infoType;
    public int infoValue;

    public static void LoadCSV(string path, ref Dictionary<int, List<StageInfoData>> list)
    {
        CSVReadValue reader = new CSVReadValue();
        CSVLoader csvLoader = new CSVLoader();
        if (csvLoader.Load(ref reader, path) == false)
        {
            return;
        }

        // An unreadable file returns earlier with the dictionary unchanged.
        while (!reader.IsEOF())
        {
            StageInfoData data = new StageInfoData();

            int i = 0;
            data.stageId = reader.GetInt(i);
            data.infoType = (STAGE_INFO)reader.GetInt(++i);
            data.infoValue = reader.GetInt(++i);

            List<StageInfoData> findList;
            // The first row for a stage creates its list; later rows append to it.
            if (list.TryGetValue(data.stageId, out findList) == true)
            {
                findList.Add(data);
            }
            else
            {
                findList = new List<StageInfoData>();
                findList.Add(data);
                list.Add(data.stageId, findList);
            }

            reader.MoveNext();
        }
    }

    /// <summary>
    /// Only BOSS counts here, while IsBoss also accepts SUB_BOSS.
    /// </summary>
    public bool IsMasterBoss()
    {
        return infoType == STAGE_INFO.BOSS;
    }

    public bool IsBoss()
    {
        return infoType == STAGE_INFO.BOSS || infoType == STAGE_INFO.SUB_BOSS;
    }
}
