/*
 * Loads level-keyed bonus rows from CSV into a list and, during the load, records in the global
 * constants the count of the highest-level row. It also scales a hero's kill experience by the
 * bonus of the row for the hero's level.
 */
using UnityEngine;
using System.Collections.Generic;

public class BestConditionData
{
    public int level;
    public int bestCooltime;
    public int count;
    public float bonusKillExp;
    public float bonusClearExp;
    public float bonusItemExp;
    public int bonusGold1;
    public int bonusGold2;
    public int bonusGold3;

    public static void LoadCSV(string path, ref List<BestConditionData> list)
    {
        CSVReadValue r = new CSVReadValue();
        CSVLoader loader = new CSVLoader();
        int i;

        if (!loader.Load(ref r, path)) return;

        // Reset before the scan so that the running maximum below starts fresh on every load; an
        // empty file leaves it at zero.
        Global.constant.BestConditionMaxLevel = 0;

        while (r.IsEOF() == false)
        {
            BestConditionData best = new BestConditionData();

            i = -1;
            best.level = r.GetInt(++i);
            best.bestCooltime = r.GetInt(++i);
            best.count = r.GetInt(++i);
            best.bonusKillExp = r.GetNormalizedPermillage(++i);
            best.bonusClearExp = r.GetNormalizedPermillage(++i);
            best.bonusItemExp = r.GetNormalizedPermillage(++i);
            best.bonusGold1 = r.GetInt(++i);
            best.bonusGold2 = r.GetInt(++i);
            best.bonusGold3 = r.GetInt(++i);

            // The test is strictly greater, so among rows sharing the top level, the first one
            // read supplies the count.
            if (best.level > Global.constant.BestConditionMaxLevel)
            {
                Global.constant.BestConditionMaxLevel = best.level;
                Global.constant.BestConditionMaxCount = best.count;
            }

            list.Add(best);

            r.MoveNext();
        }
    }

    public static int BonusMobKillExp(MyHeroInfo heroInfo, int exp)
    {
        //베니의 손길
        if (heroInfo == null || !heroInfo.IsBestCondition()) return exp;

        //조건에 맞는 레벨
        BestConditionData data = Global.db.GetBestConditionData(heroInfo.Level);
        if (data == null) return exp;

        // bonusKillExp is added to 1 to form a multiplier: with 0.2, an exp of 100 becomes 120
        // after rounding.
        float bonusExp = exp * (1.0f + data.bonusKillExp);
        return CommonUtil.RoundToInt(bonusExp);
    }

    public static int GetCount(int level)
    {
        BestConditionData data = Global.db.GetBestConditionData(level);
        // A level with no matching row reports a count of zero.
        if (data == null) return 0;

        return data.count;
    }
}
