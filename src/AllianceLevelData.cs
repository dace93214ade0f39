/*
 * Holds per-level alliance data: the experience needed to level up, the maximum points, the member
 * count and a list of abilities. LoadCSV builds the level list from a CSV file and then hands it
 * to AllianceAbilityData.LoadCSV to attach skills. Get looks up a level in
 * Global.db.allianceLevelTable by position, treating level 1 as index 0.
 */
using System.Collections.Generic;


public class AllianceLevelData
{
    public int level;
    public int expToLevelUp;
    public int maxPoint;
    public int member;

    public List<AllianceAbilityData> abilityList = new List<AllianceAbilityData>();

    public AllianceLevelData()
    {
    }

    public static void LoadCSV(string path, ref List<AllianceLevelData> list)
    {
        CSVReadValue src = new CSVReadValue();
        CSVLoader csvLoader = new CSVLoader();

        if (!csvLoader.Load(ref src, path))
            return;

        // The caller's list is replaced only after a successful load. On failure, the method
        // returns before the skill file is read.
        list = new List<AllianceLevelData>();

        while (!src.IsEOF())
        {
            AllianceLevelData data = new AllianceLevelData();

            int index = -1;
            data.level = src.GetInt(++index);
            data.expToLevelUp = src.GetInt(++index);
            data.maxPoint = src.GetInt(++index);
            data.member = src.GetInt(++index);

            list.Add(data);

            src.MoveNext();
        }

        // This runs after all level rows are added, so the skill loader receives the finished
        // level list. The skill file path is fixed rather than taken from a parameter.
        AllianceAbilityData.LoadCSV("text/data/ALLIANCE_SKILL.csv", ref list);
    }

    /// <summary>
    /// Levels above Global.constant.AllianceMaxLevel return null immediately. Otherwise level N
    /// maps to list index N-1 (for example, level 3 reads index 2). Null is also returned when the
    /// table is missing or Valid rejects the index.
    /// </summary>
    public static AllianceLevelData Get(int level)
    {
        if (level > Global.constant.AllianceMaxLevel)
            return null;

        int LevelIdx = level - 1;
        var levelTable = Global.db.allianceLevelTable;
        if (levelTable != null && levelTable.Valid(LevelIdx))
        {
            return levelTable[LevelIdx];
        }
        return null;
    }
}
