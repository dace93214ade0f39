/*
 * Loads mission rows from a CSV file into a dictionary keyed by mission id, reading columns in a
 * fixed order and building each row's reward list from them. Each row gets one reward from the
 * reward columns. A second reward of type ALLIANCE_POINT is added when the additional-point column
 * is positive. The gc_id value comes from one of two columns, depending on
 * Global.service.IsGlobal().
 */
using System.Collections.Generic;

public class AllianceAchievements
{
    public AllianceAchievements()
    {
    }

    /// <summary>
    /// The caller must pass an existing dictionary, because it is filled in place. If loading
    /// fails, the dictionary is left untouched. A repeated id makes Dictionary.Add throw.
    /// </summary>
    public static void LoadCSV(string path, ref Dictionary<int, MissionData> table)
    {
        CSVReadValue src = new CSVReadValue();
        CSVLoader csvLoader = new CSVLoader();

        if (!csvLoader.Load(ref src, path))
            return;

        while (!src.IsEOF())
        {
            MissionData data = new MissionData();

            // The first column is read at index 0 and every later read pre-increments, so the
            // columns map in order: 0 is id, 1 is apply, and so on.
            int index = 0;
            data.id = src.GetInt(index);
            data.apply = src.GetBool(++index);
            data.icon = src.GetValue(++index);
            data.categoryId = (MISSION_CATEGORY)src.GetInt(++index);
            data.resetType = src.GetInt(++index);
            data.requestId = src.GetInt(++index);
            data.acheievePoint = src.GetInt(++index);
            data.acheieveType = src.GetInt(++index);
            data.value1 = src.GetInt(++index);
            data.value2 = src.GetInt(++index);
            data.complete = src.GetInt(++index);

            int additionalPoint = src.GetInt(++index);

            RewardData reward = new RewardData();
            reward.type = (REWARD_TYPE)src.GetInt(++index);
            reward.value = src.GetInt(++index);
            reward.qty = src.GetInt(++index);
            data.rewards.Add(reward);

            // Both gc_ columns and the notice column are always read so that the later column
            // positions stay aligned, even though only one gc_ value is kept.
            string gc_googie_achievement_string = src.GetValue(++index);
            string gc_googie = src.GetValue(++index);
            data.notice = src.GetBool(++index);
            string gc_kakao = src.GetValue(++index);

            if (Global.service.IsGlobal())
            {
                data.gc_id = gc_googie;
            }
            else
            {
                data.gc_id = gc_kakao;
            }

            // With an additional point of 0 or less, no second reward is added, so rewards holds
            // just the single reward read from the row.
            if (additionalPoint > 0)
            {
                reward = new RewardData();
                reward.type = REWARD_TYPE.ALLIANCE_POINT;
                reward.qty = additionalPoint;
                data.rewards.Add(reward);
            }

            table.Add(data.id, data);

            src.MoveNext();
        }
    }
}
