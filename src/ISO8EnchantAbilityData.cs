/*
 * Reads enchant ability rows from a CSV into lists keyed by grade and enchant level packed into
 * one int. Each row supplies grade, level, ability id and a parameter.
 */
using UnityEngine;
using System.Collections.Generic;

public class ISO8EnchantAbilityData
{
    public int grade;
    public int enchantLevel;
    public Ability ability = new Ability();

    public static void LoadCSV(string path, ref Dictionary<int, List<ISO8EnchantAbilityData>> list)
    {
        var reader = new CSVReadValue();
        var loader = new CSVLoader();
        // If the load fails, the caller's dictionary is left unchanged.
        if (false == loader.Load(ref reader, path))
            return;

        while (true != reader.IsEOF())
        {
            var data = new ISO8EnchantAbilityData();

            int index = 0;
            data.grade = reader.GetInt(index);            
            data.enchantLevel = reader.GetInt(++index);
            data.ability.Id = (ABILITY)reader.GetInt(++index);
            // The ability id decides how the fourth column is read: as a normalized permillage for
            // percent abilities, otherwise as an int.
            if (data.ability.IsPercent())
                data.ability.Param = reader.GetNormalizedPermillage(++index);
            else
                data.ability.Param = reader.GetInt(++index);

            int key = MakeKey(data.grade, data.enchantLevel);
            List<ISO8EnchantAbilityData> candi;
            // Rows with the same grade and level are appended to one list in file order.
            if (list.TryGetValue(key, out candi))
            {
                candi.Add(data);
            }
            else
            {
                candi = new List<ISO8EnchantAbilityData>();
                candi.Add(data);
                list.Add(key, candi);
            }

            reader.MoveNext();
        }
    }

    public static int MakeKey(int grade, int enchantLv)
    {
        // Grade is shifted 10 bits and the level is OR'd in. For example, grade 3 and level 5 give
        // 3*1024+5 = 3077. Keys stay distinct only while enchantLv is below 1024.
        return (grade << 10) | enchantLv;
    }
}
