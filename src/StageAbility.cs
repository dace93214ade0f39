/*
 * Loads stage ability rows from a CSV into lists keyed by stage id, and turns one row into display
 * text and a trigger test. LoadCSV fills the table one reader row at a time. GetDesc and GetName
 * build their strings from Localization and Global.db on first call and cache them, so later
 * changes to actionAbilityId are not reflected. CheckStageAutoAbility gates the ability first on
 * the caller's condition and then on AutoAbilityChecker with this row's condition and parameter.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class StageAbility
{
    public enum OWNER
    {
        Monster = 0,
        Player = 1,
        All = 2,     // owner all
    }
    public enum TARGET
    {
        None = 0,
        HitTarget = 1,
        All = 999,
    }

    public int stageId;
    public OWNER ownerType;
    public TARGET targetType;
    public AUTOABILITY_CONDITION condition;
	public AutoAbilityParam autoAbilityParam;
    public float rate;

    public int actionAbilityId;

    string strDesc;


    string strName;

    /// <summary>
    /// Columns are read in fixed order: stage id, owner, target, condition, condition parameter,
    /// rate, action ability id. Rows sharing a stage id are appended to one list in file order, and
    /// an unreadable file leaves the table untouched.
    /// </summary>
    public static void LoadCSV(string path, ref Dictionary<int, List<StageAbility>> table)
    {
        CSVReadValue reader = new CSVReadValue();
        CSVLoader csvLoader = new CSVLoader();
        if (csvLoader.Load(ref reader, path) == false)
        {
            return;
        }

        while (!reader.IsEOF())
        {
            StageAbility data = new StageAbility();

            int i = 0;
            data.stageId = reader.GetInt(i);
            data.ownerType = (OWNER)reader.GetInt(++i);
            data.targetType = (TARGET)reader.GetInt(++i);

            int conditionInt = reader.GetInt(++i);
            // Values below 1, such as 0 or -1, all collapse to NONE; other values are cast as they
            // stand.
            data.condition = conditionInt < 1 ? AUTOABILITY_CONDITION.NONE : (AUTOABILITY_CONDITION)conditionInt;
			
			data.autoAbilityParam.Set(reader.GetValue(++i));
            float rate = reader.GetNormalizedPermillage(++i);
            // A rate of zero is stored as 1, so only a nonzero column value changes the rate.
            data.rate = rate == 0 ? 1 : rate;
            data.actionAbilityId = reader.GetInt(++i);

            if (table.ContainsKey(data.stageId) == false)
            {
                table.Add(data.stageId, new List<StageAbility>());
            }
            table[data.stageId].Add(data);

            reader.MoveNext();
        }
    }

    public string GetDesc()
    {
        if (strDesc == null)
        {
            StringBuilder builder = new StringBuilder();

            // The owner enum picks the label, e.g. Player (1) gives STAGE_ABIL_TARGET_1.
            string labelCategory = string.Format("STAGE_ABIL_TARGET_{0}", (int)ownerType);
            builder.Append(string.Format(Localization.Get("STAGE_ABIL_TARGET"), Localization.Get(labelCategory)));
            builder.Append("\n");

            AbilityGroupData abilityGroup = Global.db.GetAbilityGroupData(actionAbilityId);
            if (abilityGroup != null)
            {
                builder.Append(abilityGroup.GetGroupDesc());
            }

            // Subtype lines follow the description only when the ability maps to at least one hero
            // subtype, one subtype per line.
            List<HeroSubTypeData.AbilityToSubType> subTypeList = new List<HeroSubTypeData.AbilityToSubType>();
            Global.db.heroSubTypeData.GetAbilityToSubTypeList(actionAbilityId, ref subTypeList);
            if (subTypeList.Count > 0)
            {
                builder.Append("\n");
                builder.Append(Localization.Get("STAGE_ABIL_SUBTYPE"));
                for (int i = 0; i < subTypeList.Count; ++i)
                {
                    builder.Append("\n");
                    builder.Append(HeroSubTypeData.GetStringWithSubTypeId(subTypeList[i].subTypeId));
                }
            }

            strDesc = builder.ToString();
        }

        return strDesc;
    }

    public string GetName()
    {
        if (strName == null)
        {
            StringBuilder builder = new StringBuilder();

            AbilityGroupData abilityGroup = Global.db.GetAbilityGroupData(actionAbilityId);
            if (abilityGroup != null)
            {
                builder.Append(abilityGroup.GetGroupDesc());
            }

            strName = builder.ToString();
        }

        return strName;
    }
    /// <summary>
    /// With checkCondition false the passed condition is ignored and only the event check runs; the
    /// event check uses this row's condition, not _condition.
    /// </summary>
    public bool CheckStageAutoAbility(bool checkCondition, AUTOABILITY_CONDITION _condition, AI owner = null, AI target = null)
    {
        if(checkCondition && _condition != condition)
            return false;

		if(AutoAbilityChecker.IsValidConditionWhenEvent(owner, target, condition, autoAbilityParam) == false)
			return false;

        return true;
    }
}
