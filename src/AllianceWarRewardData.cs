/*
 * Holds alliance war reward tiers, each with a rank type, a rank range and up to three rewards.
 * LoadCSV appends tiers from a CSV file. The name property turns a tier into display text: a rank
 * range, a percentage range, or the MVP label for any other rank type.
 */
using System.Collections.Generic;

public class AllianceWarRewardData
{
    public int groupId;
    public int id;
    public ALLIANCEWAR_REWARD_RANK_TYPE rankType;
    public int rankMin;
    public int rankMax;
    public List<RewardData> rewards = new List<RewardData>();

    public string name
    {
        // For Rank, a single rank uses the one-argument format and a range uses the two-argument
        // one.
        get
        {
            if (rankType == ALLIANCEWAR_REWARD_RANK_TYPE.Rank)
            {
                if (rankMin == rankMax)
                {
                    return string.Format(Localization.Get("EVENTARENA_POPUP_REWARD_RANK_1"), rankMin);
                }
                else
                {
                    return string.Format(Localization.Get("EVENTARENA_POPUP_REWARD_RANK_2"), rankMin, rankMax);
                }
            }
            else if (rankType == ALLIANCEWAR_REWARD_RANK_TYPE.Rate)
            {
                // Rate values are divided by 100 with integer division, so the fractional part is
                // dropped. For example, rankMin 500 and rankMax 1050 show as "5% ~ 10%".
                if (rankMin == rankMax)
                {
                    return string.Format("{0}%", rankMin / 100);
                }
                else
                {                  
                    return string.Format("{0}% ~ {1}%", rankMin / 100, rankMax / 100);
                }
            }
            else
            {
                return Localization.Get("ALLIANCEWAR_MVP");
            }
        }
    }
    
    /// <summary>
    /// Rows are appended to the list the caller passes in, so that list must already exist. groupId
    /// is not read from the file.
    /// </summary>
    public static void LoadCSV(string path, ref List<AllianceWarRewardData> list)
    {
        CSVReadValue src = new CSVReadValue();
        CSVLoader csvLoader = new CSVLoader();

        if (!csvLoader.Load(ref src, path))
            return;

        while (!src.IsEOF())
        {
            AllianceWarRewardData data = new AllianceWarRewardData();

            int index = 0;
            data.id = src.GetInt(index);
            data.rankType = (ALLIANCEWAR_REWARD_RANK_TYPE)src.GetInt(++index);
            data.rankMin = src.GetInt(++index);
            data.rankMax = src.GetInt(++index);

            // Each of the three reward slots takes three columns: type, value and qty. The type
            // columns sit at 4, 7 and 10.
            for (int j = 0; j < 3; ++j)
            {
                int type = src.GetInt(++index);

                // A zero type skips that slot's value and qty columns so the next slot's type is
                // read from the right column.
                if (type == 0)
                {
                    index += 2;
                    continue;
                }

                RewardData reward = new RewardData();
                reward.type = (REWARD_TYPE)type;
                reward.value = src.GetInt(++index);
                reward.qty = src.GetInt(++index);
                         
                data.rewards.Add(reward);
            }

            list.Add(data);

            src.MoveNext();
        }
    }
}
