/*
 * Reads CSV rows of grade, material grade, exp and boost exp, and groups them into per-grade lists
 * in file order. A failed load leaves the dictionary untouched.
 */
using UnityEngine;
using System.Collections.Generic;

public class ISO8EnchantExpData
{
    public int grade;
    public int materialGrade;
    public int getExp;
    public int getBoostExp;
    
    public static void LoadCSV(string path, ref Dictionary<int, List<ISO8EnchantExpData>> list)
    {
        var reader = new CSVReadValue();
        var loader = new CSVLoader();
        if (false == loader.Load(ref reader, path))
            return;

        while (true != reader.IsEOF())
        {
            var data = new ISO8EnchantExpData();

            // Columns are read strictly by position, so the file's column order must match these
            // four reads.
            int index = 0;            
            data.grade = reader.GetInt(index);
            data.materialGrade = reader.GetInt(++index);
            data.getExp = reader.GetInt(++index);
            data.getBoostExp = reader.GetInt(++index);

            List<ISO8EnchantExpData> candi;
            // The dictionary may already hold lists, so loading into a filled dictionary appends
            // to them rather than replacing them.
            if (list.TryGetValue(data.grade, out candi))
            {
                candi.Add(data);
            }
            else
            {
                candi = new List<ISO8EnchantExpData>();
                candi.Add(data);
                list.Add(data.grade, candi);
            }

            reader.MoveNext();
        }
    }
}
