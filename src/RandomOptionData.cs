/*
 * Describes one row of the random option table: its option group, type, min and max, auto-ability
 * settings, cooltime and skill id. LoadCSV reads the rows into a MultiMap keyed by optionGroup and
 * creates skill entries for skill-type rows that the skill table does not hold yet.
 * CheckDataValidation checks each group's list for duplicate types and logs any errors it finds.
 * GetMinMaxValue formats a display range for one ability type within a group.
 */
using System.Collections.Generic;

public class RandomOptionData
{
    public int id;
    public int optionGroup;
    /// <summary>
    /// Holds an ability type number, or 0 or 99999 for rows that define skills.
    /// </summary>
    public int type;
    /// <summary>
    /// Raw table values. GetMinMaxValue normalizes them for percent types.
    /// </summary>
    public int min;
    public int max;
    public AUTOABILITY_CONDITION autoAbilityCondition;
    /// <summary>
    /// Stored already passed through GetNormalizedPermillage.
    /// </summary>
    public float autoAbilityRate;
    public int actionAbilityGroupId;        // 액션능력치 관리 테이블을 기존GetAbility로 읽었어서, Action능력치를 추가할때 ActionAbilityGroup을 새로만들었음.
    public int cooltime;
    public int skillId;

    #region LoadCSV
    /// <summary>
    /// Returns silently, with the table unchanged, if the file fails to load. The columns are read
    /// in a fixed order by position.
    /// </summary>
    public static void LoadCSV(string path, ref MultiMap<int, RandomOptionData> table)
    {
        CSVReadValue reader = new CSVReadValue();
        CSVLoader loader = new CSVLoader();

        if (!loader.Load(ref reader, path))
        {
            return;
        }

        Dictionary<int, SkillData> skillTable = Global.db.skillTable;

        while (!reader.IsEOF())
        {
            RandomOptionData info = new RandomOptionData();

            int nIndex = 0;

            info.id = reader.GetInt(nIndex);            ++nIndex;
            info.optionGroup = reader.GetInt(nIndex);   ++nIndex;
            // The third column is skipped and not stored.
            ++nIndex;
            info.type = reader.GetInt(nIndex);          ++nIndex;
            info.min = reader.GetInt(nIndex);          ++nIndex;
            info.max = reader.GetInt(nIndex);          ++nIndex;
            info.autoAbilityCondition = (AUTOABILITY_CONDITION)reader.GetInt(nIndex); ++nIndex;
            info.autoAbilityRate = reader.GetNormalizedPermillage(nIndex);           ++nIndex;
            info.actionAbilityGroupId = reader.GetInt(nIndex);                       ++nIndex;
            info.cooltime = reader.GetInt(nIndex);      ++nIndex;
            info.skillId = reader.GetInt(nIndex);        ++nIndex;

            // Type 0 and 99999 rows define skills. A SkillData is created only when the skill id is not
            // already in the table.
            if ((info.type == 0 || info.type == 99999) && !skillTable.ContainsKey(info.skillId))
            {
                SkillData.LoadFromRandomOptionData(info, ref skillTable);
            }

            // Many rows share one optionGroup, and the MultiMap keeps all of them under that key.
            table.Add(info.optionGroup, info);

            reader.MoveNext();
        }
    }
    #endregion


    /// <summary>
    /// Within each list, every non-skill type must appear once. Rows of type 99999 may repeat their
    /// type but need distinct skillIds, while type 0 is held to the non-skill rule. For example,
    /// two rows of type 5 in one group are both reported, giving 2 errors. The report is logged
    /// only when errors exist, and the count is returned.
    /// </summary>
    public static int CheckDataValidation(MultiMap<int, RandomOptionData> table)
    {
        int errorCount = 0;

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("[CSV CHECK] ").Append(" RandomOptionData Data Errors = [").Append("\n");
        if(table != null)
        {
            int count = table.Count;
            for (int i = 0; i < count; ++i)
            {
                List<RandomOptionData> list = table[i];
                foreach(RandomOptionData data in list)
                {
                    if (data != null)
                    {
                        List<RandomOptionData> matches = list.FindAll((RandomOptionData d) => { return d.type == data.type; } );
                        if (matches == null)
                        {
                            ++errorCount;
                            sb.Append("    테이블에 null 존재하지 않는데 존재. data.id : ").Append(data.id).Append("\n");
                        }
                        else if (matches.Count != 1 && data.type != 99999)
                        {
                            ++errorCount;
                            sb.Append("    스킬이 아닌 데이터가 중복. data.id : ").Append(data.id).Append("\n");
                            for (int j = 0, length = matches.Count; j < length; ++j)
                            {
                                sb.Append("        data.id : ").Append(matches[j].id).Append("\n");
                            }
                        }
                        else if (matches.Count != 1 && data.type == 99999)
                        {
                            matches = matches.FindAll((RandomOptionData d) => { return d.skillId == data.skillId; });
                            if (matches == null)
                            {
                                ++errorCount;
                                sb.Append("    테이블에 null 존재하지 않는데 존재. data.id : ").Append(data.id).Append("\n");
                            }
                            else if (matches.Count != 1)
                            {
                                ++errorCount;
                                sb.Append("    스킬 데이터가 중복. data.id : ").Append(data.id).Append("\n");
                                for (int j = 0, length = matches.Count; j < length; ++j)
                                {
                                    sb.Append("        data.id : ").Append(matches[j].id).Append("\n");
                                }
                            }
                        }
                    }
                    else
                    {
                        ++errorCount;
                        // A null row is reported with the position i it was read from.
                        sb.Append("    테이블에 null 존재. index : ").Append(i).Append("\n");
                    }
                }
            }
        }
        else
        {
            ++errorCount;
            sb.Append("    테이블이 로드되지 않음").Append("\n");
        }
        sb.Append("] errorCount = ").Append(errorCount).Append("\n");

        if (errorCount > 0)
        {
            Debug.LogError(sb.ToString(), LogFilter.SYSTEM);
        }

        return errorCount;
    }

    /// <summary>
    /// Uses the first row in the group whose type matches. Both bounds are normalized for percent
    /// types, formatted with GetParamText, and joined as "min ~ max". The result is empty when the
    /// group is unknown or no row matches.
    /// </summary>
    public static string GetMinMaxValue(int randomOptionGroupId, ABILITY type)
    {
        List<RandomOptionData> optionList = Global.db.GetRandomOptionDataWithOptionGroup(randomOptionGroupId);

        if (optionList != null)
        {
            int count = optionList.Count;
            for (int i = 0; i < count; ++i)
            {
                if (optionList[i].type == (int)type)
                {
                    Ability minValue = new Ability();
                    minValue.Id = type;
                    if(Ability.IsPercent(type, 0))
                    {
                        minValue.Param = CommonUtil.GetNormalizedPermillage(optionList[i].min);
                    }
                    else
                    {
                        minValue.Param = optionList[i].min;
                    }

                    Ability maxValue = new Ability();
                    maxValue.Id = type;
                    if (Ability.IsPercent(type, 0))
                    {
                        maxValue.Param = CommonUtil.GetNormalizedPermillage(optionList[i].max);
                    }
                    else
                    {
                        maxValue.Param = optionList[i].max;
                    }

                    return string.Format("{0} ~ {1}", minValue.GetParamText(), maxValue.GetParamText());
                }
            }
        }

        return string.Empty;
    }
}
