/*
 * Describes each antimatter generator level: its shield-level and gold requirements, up to three
 * material items, and production timing and amounts. LoadCSV fills a level-keyed dictionary. It
 * also records a max level for SHIELD_LAB.ANTIMATTER_GENERATOR in a second shared dictionary. The
 * properties derive display and timing values from time and productAmount.
 */
using System.Collections.Generic;
using UnityEngine;




public class AntimatterGenerateData
{
    public int level;
    public int reqShieldLv;
    public int reqGold;
    public int time;
    public int maxAmount;
    public int productAmount;
    public string spriteName;

    public List<ShieldUpgradeMaterialItem> reqItemList = new List<ShieldUpgradeMaterialItem>();

    public long CoolTime
    {
        // time is scaled by 1000. For example, time 120 gives 120000. The multiplication happens
        // in int before the result widens to long.
        get { return time * 1000; }
    }

    public int ProductAmountPerHour
    {
        get
        {
            // 3600/time is integer division done first. For example, time 7 and productAmount 2
            // give 514 * 2 = 1028. A time above 3600 yields 0, and a time of 0 throws
            // DivideByZeroException.
            return 3600/time * productAmount;
        }
    }

    public int ShowIconAmount
    {
        get { return 1; }
    }

    public float minute
    {
        get
        {
            // Float division, so time 90 gives 1.5.
            return time / 60f;
        }
    }


    public static void LoadCSV(string path, ref Dictionary<int, AntimatterGenerateData> table, ref Dictionary<SHIELD_LAB, int> shieldLabMaxLevel)
    {
        CSVReadValue src = new CSVReadValue();
        CSVLoader csvLoader = new CSVLoader();
        if (!csvLoader.Load(ref src, path))
            return;

        // This is declared outside the loop so that, after the loop, it holds the level of the
        // last row read.
        int level = 0;

        while (!src.IsEOF())
        {
            int index = 0;
            AntimatterGenerateData data = new AntimatterGenerateData();
            level = src.GetInt(index);
            data.level = level;
            data.reqShieldLv = src.GetInt(++index);
            data.reqGold = src.GetInt(++index);

            // Both the id and qty columns are always read so positions stay aligned. A slot with
            // itemId 0 is dropped from reqItemList.
            for (int i = 0; i < 3; i++)
            {
                int itemId = src.GetInt(++index);
                int itemQty = src.GetInt(++index);

                if (itemId != 0)
                {
                    ShieldUpgradeMaterialItem material = new ShieldUpgradeMaterialItem();
                    material.itemId = itemId;
                    material.itemQty = itemQty;
                    data.reqItemList.Add(material);
                }
            }

            data.time = src.GetInt(++index);
            data.maxAmount = src.GetInt(++index);
            data.productAmount = src.GetInt(++index);
            data.spriteName = src.GetValue(++index);

            // When levels repeat, the first row for a level is kept and later ones are ignored.
            if (!table.ContainsKey(data.level))
                table.Add(data.level, data);
            src.MoveNext();

        }

        // The last row's level is stored as the max, not the largest level seen. An empty file
        // stores 0. An entry that already exists is not overwritten.
        if (!shieldLabMaxLevel.ContainsKey(SHIELD_LAB.ANTIMATTER_GENERATOR))
            shieldLabMaxLevel.Add(SHIELD_LAB.ANTIMATTER_GENERATOR, level);
    }
}
