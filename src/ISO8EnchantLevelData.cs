/*
 * Reads CSV rows of grade, enchant level, required exp and price, and groups them into per-grade
 * lists in file order. A failed load leaves the dictionary untouched.
 */
using UnityEngine;
using System.Collections.Generic;

public class ISO8EnchantLevelData
{
    public int grade;
    public int enchantLevel;
    public int exp;
    public int price;

    public static void LoadCSV(string path, ref Dictionary<int, List<ISO8EnchantLevelData>> list)
    {
        var reader = new CSVReadValue();
        var loader = new CSVLoader();
        if (false == loader.Load(ref reader, path))
            return;

        while (true != reader.IsEOF())
        {
            var data = new ISO8EnchantLevelData();

            // Columns are positional: grade, level, exp, price.
            int index = 0;
            data.grade = reader.GetInt(index);
            data.enchantLevel = reader.GetInt(++index);
            data.exp = reader.GetInt(++index);
            data.price = reader.GetInt(++index);

            List<ISO8EnchantLevelData> candi;
            // Existing grade lists are appended to, so a grade's list holds its rows in the order
            // the file gives them.
            if (list.TryGetValue(data.grade, out candi))
            {
                candi.Add(data);
            }
            else
            {
                candi = new List<ISO8EnchantLevelData>();
                candi.Add(data);
                list.Add(data.grade, candi);
            }

            reader.MoveNext();
        }
    }
}
