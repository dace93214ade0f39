/*
 * Loads the dimension shifting level table and its mission table from CSV. It also records a max
 * level for the DIMENSION_SHIFTING lab in the shared shieldLabMaxLevel map. Missions are indexed
 * by id and also grouped by machine level. GetEnableMissionCount reads those groups through
 * Global.db, so both tables must already be loaded there.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class DimensionShiftingData
{
    public int level;
    public int reqShieldLv;
    public int reqAntimatter;
    public int reqGold;
    public List<ShieldUpgradeMaterialItem> reqItemList = new List<ShieldUpgradeMaterialItem>();
    public string spriteName;

    /// <summary>
    /// Walks down from curLevel while each level exists in the level table and adds up the missions
    /// grouped under it. It stops at the first missing level. For example, with levels 1–5 present,
    /// curLevel 3 and missions at level 1 (2) and level 3 (4), the result is 6. A curLevel that is
    /// not in the table gives 0.
    /// </summary>
    public static int GetEnableMissionCount(int curLevel)
    {
        int level = curLevel;
        int enableMissionCount = 0;
        while(Global.db.dimensionShiftingTable.ContainsKey(level))
        {
            if(Global.db.dimensionShiftingMissionGroup.ContainsKey(level))
                enableMissionCount += Global.db.dimensionShiftingMissionGroup[level].Count;
            level--;
        }
        return enableMissionCount;
    }

    public static void LoadCSV(string path, ref Dictionary<int, DimensionShiftingData> table, ref Dictionary<SHIELD_LAB,int> shieldLabMaxLevel)
    {
        var loadData = new CSVReadValue();
        CSVLoader loader = new CSVLoader();
        int maxLevel = 0;
        if (loader.Load(ref loadData, path) == false)
            return;
        while (!loadData.IsEOF())
        {
            int i = 0;
            DimensionShiftingData data = new DimensionShiftingData();

            // maxLevel takes the level of the last row read, so it is the highest level only when
            // rows come in ascending order.
            maxLevel = data.level = loadData.GetInt(i);
            data.reqShieldLv = loadData.GetInt(++i);
            data.reqAntimatter = loadData.GetInt(++i);
            data.reqGold = loadData.GetInt(++i);
            // Always consumes three id/qty column pairs, so spriteName stays in a fixed column. A
            // pair with an id of 0 or less is skipped.
            for (int j = 0; j < 3; ++j)
            {
                int reqItemId = loadData.GetInt(++i);
                int reqItemQty = loadData.GetInt(++i);

                if (reqItemId > 0)
                {
                    ShieldUpgradeMaterialItem dimensionMaterialItem = new ShieldUpgradeMaterialItem();
                    dimensionMaterialItem.itemId = reqItemId;
                    dimensionMaterialItem.itemQty = reqItemQty;
                    data.reqItemList.Add(dimensionMaterialItem);
                }
            }
            
            data.spriteName = loadData.GetValue(++i);
            
            // For a duplicate level, the first row wins.
            if (!table.ContainsKey(data.level))
            {
                table.Add(data.level, data);
            }
            
            loadData.MoveNext();
        }
        // Not written when the load fails, because of the early return. An empty file records 0.
        // An existing entry is never overwritten.
        if(!shieldLabMaxLevel.ContainsKey(SHIELD_LAB.DIMENSION_SHIFTING))
        {
            shieldLabMaxLevel.Add(SHIELD_LAB.DIMENSION_SHIFTING,maxLevel);
        }
    }
}

public class DimensionShiftingMissionData
{
    public int missionId;
    public int machineLv;
    public int time;
    public int reqHeroCount;
    public int reqAntimatter;
    public int reqHeroLv;
    public int succesProb;
    public bool enableQuickEnd;
    public int quickEndCash;
    public int rewardExp;
    public float succesExpRate;
    public int[] rewardPickIDs = new int[2];
    public string textureName;

    private string name;
    public string Name
    {
        get
        {
            // The localized name and description are fetched once and then cached on the instance.
            if (name == null)
            {
                name = GetName(missionId);
            }
            return name;
        }
    }
    
    private string desc;
    public string Desc
    {
        get
        {
            if (desc == null)
            {
                desc = GetDesc(missionId);
            }
            return desc;
        }
    }
    
    public string TimeString
    {
        get
        {
            return TimerManager.GetRemainTimeString(time);
        }
    }
    
    public static string GetName(int id)
    {
        return Localization.Get( string.Format("MACHINE_WARP_LIST_{0}", id) );
    }
    
    public static string GetDesc(int id)
    {
        return Localization.Get( string.Format("MACHINE_WARP_LIST_DESC_{0}", id) );
    }

    public static void LoadCSV(string path, ref Dictionary<int, DimensionShiftingMissionData> table, ref Dictionary<int, List<int>> groupTable)
    {
        var loadData = new CSVReadValue();
        CSVLoader loader = new CSVLoader();
        if (loader.Load(ref loadData, path) == false)
            return;
        while (!loadData.IsEOF())
        {
            int i = 0;
            DimensionShiftingMissionData data = new DimensionShiftingMissionData();

            data.missionId = loadData.GetInt(i);
            data.machineLv = loadData.GetInt(++i);
            data.time = loadData.GetInt(++i);
            data.reqHeroCount = loadData.GetInt(++i);
            data.reqAntimatter = loadData.GetInt(++i);
            data.reqHeroLv = loadData.GetInt(++i);
            data.succesProb = loadData.GetInt(++i);
            data.enableQuickEnd = loadData.GetBool(++i);
            data.quickEndCash = loadData.GetInt(++i);
            data.rewardExp = loadData.GetInt(++i);
            // Read as a float, so the rate may hold fractional values.
            float.TryParse(loadData.GetValue(++i), NumberStyles.Float, CultureInfo.InvariantCulture, out data.succesExpRate);
            // Reads one column per slot, currently two.
            for (int j = 0; j < data.rewardPickIDs.Length; ++j)
            {
                data.rewardPickIDs[j] = loadData.GetInt(++i);
            }
            data.textureName = loadData.GetValue(++i);

            if (!table.ContainsKey(data.missionId))
            {
                table.Add(data.missionId, data);
            }
            
            int level = data.machineLv;
            // The mission id is added to its machine level's list even when a duplicate id was
            // skipped for the main table.
            if (!groupTable.ContainsKey(level))
            {
                groupTable.Add(level, new List<int>());
            }
            
            groupTable[level].Add(data.missionId);
            
            loadData.MoveNext();
        }
    }
}
