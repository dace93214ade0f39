/*
 * Reads stage buff item rows from a CSV into a table keyed by buff id, one object per row with
 * columns in field order. Both ability values arrive as integer permillage and are converted with
 * CommonUtil.GetNormalizedPermillage.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageBuffItem
{
    public int stage_buff_id;
    public int stage_type;
    public string item_icon;
    public int price;
    public int auto_type;
    public int ability_type_1;
    public float ability_value_1;
    public int ability_type_2;
    public float ability_value_2;

    public static void LoadCSV(string path, ref Dictionary<int, StageBuffItem> stageBuffItemTable)
    {
        CSVReadValue reader = new CSVReadValue();
        CSVLoader csvLoader = new CSVLoader();
        if (csvLoader.Load(ref reader, path) == false)
        {
            return;
        }

        while (!reader.IsEOF())
        {
            int i = 0;

            StageBuffItem data = new StageBuffItem();
            data.stage_buff_id = reader.GetInt(i++);
            data.stage_type = reader.GetInt(i++);
            data.item_icon = reader.GetValue(i++);
            data.price = reader.GetInt(i++);
            data.auto_type = reader.GetInt(i++);
            data.ability_type_1 = reader.GetInt(i++);
            data.ability_value_1 = CommonUtil.GetNormalizedPermillage(reader.GetInt(i++));
            data.ability_type_2 = reader.GetInt(i++);
            data.ability_value_2 = CommonUtil.GetNormalizedPermillage(reader.GetInt(i++));

            // Dictionary.Add throws on a repeated buff id, and nothing here catches it, so a
            // duplicate stops loading at that row.
            stageBuffItemTable.Add(data.stage_buff_id, data);

            reader.MoveNext();
        }
    }
}
