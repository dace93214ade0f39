/*
 * Holds rows of alliance experience rewards, each with a score type (DAILY or ACCUM), a score
 * threshold and one reward. LoadCSV fills a new list from a CSV file.
 * GetContributionAccumForNextReward then scans the loaded Global.db.allianceExpRewardTable to find
 * the next accumulated-score threshold above a given value.
 */
using System.Collections.Generic;
using UnityEngine;

public class AllianceExpRewardData
{
    public enum SCORE_TYPE
    {
        DAILY = 1,
        ACCUM = 2
    }

    public int id;
    public SCORE_TYPE scoreType;
    public int expScore;
    public RewardData rewardData;

    public AllianceExpRewardData()
    {
    }

    /// <summary>
    /// On success, the passed list is replaced by a new list. On load failure, the caller's list is
    /// left as it was.
    /// </summary>
    public static void LoadCSV(string path, ref List<AllianceExpRewardData> list)
    {
        CSVReadValue src = new CSVReadValue();
        CSVLoader csvLoader = new CSVLoader();

        if (!csvLoader.Load(ref src, path))
            return;

        list = new List<AllianceExpRewardData>();

        while (!src.IsEOF())
        {
            AllianceExpRewardData data = new AllianceExpRewardData();

            int index = -1;
            data.id = src.GetInt(++index);
            data.scoreType = (SCORE_TYPE)src.GetInt(++index);
            data.expScore = src.GetInt(++index);
            // The file's column order is type, qty, value. They are passed to the RewardData
            // constructor in that same order.
            int rewardType = src.GetInt(++index);
            int rewardQty = src.GetInt(++index);
            int rewardValue = src.GetInt(++index);
            data.rewardData = new RewardData(rewardType, rewardQty, rewardValue);

            list.Add(data);

            src.MoveNext();
        }
    }

    /// <summary>
    /// Returns the expScore of the first ACCUM row, in list order, that is strictly greater than
    /// the current value. It returns 0 if the table is null or no row qualifies. For example, with
    /// ACCUM rows 100, 300 and 600 and a current value of 300, the result is 600. DAILY rows are
    /// ignored.
    /// </summary>
    public static int GetContributionAccumForNextReward(int curContributionAccum)
    {
        List<AllianceExpRewardData> table = Global.db.allianceExpRewardTable;
        if (table == null)
        {
            return 0;
        }

        for (int i = 0; i < table.Count; i++)
        {
            if (table[i].scoreType == SCORE_TYPE.ACCUM && table[i].expScore > curContributionAccum)
            {
                return table[i].expScore;
            }
        }
        return 0;
    }
}
