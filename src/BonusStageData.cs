/*
 * Loads stage bonus rows from CSV into a dictionary keyed by stage id, keeping the star count and
 * reward time of each.
 */
using System.Collections.Generic;


public class BonusStageData
{
    public int stageId;
    public int bonusStarCnt;
    public int rewardTime;

    public static void LoadCSV(string path, ref Dictionary<int, BonusStageData> list)
    {
        CSVReadValue r = new CSVReadValue();
        CSVLoader loader = new CSVLoader();
        int i;

        if (!loader.Load(ref r, path)) return;

        while (r.IsEOF() == false)
        {
            BonusStageData item = new BonusStageData();
            i = 0;
            item.stageId = r.GetInt(i);
            item.bonusStarCnt = r.GetInt(++i);
            item.rewardTime = r.GetInt(++i);

            // Two more columns are read and their values discarded.
            r.GetValue(++i, false);
            r.GetValue(++i, false);

            // Dictionary.Add throws on a repeated stage id.
            list.Add(item.stageId, item);

            r.MoveNext();
        }
    }
}
