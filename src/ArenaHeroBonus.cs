/*
 * Groups arena hero bonus rows by heroType, keeping each group's rows in file order. Each row
 * holds the required own count, an ability id and an ability parameter converted by
 * CommonUtil.GetNormalizedPermillage from the raw integer column.
 */
using System.Collections.Generic;

public class ArenaHeroBonus  
{
    public int index;
    public int heroType;
    public int ownCount;
    public int abilityId;
    public float abilityParam;


    public ArenaHeroBonus()
    {

    }

    /// <summary>
    /// The dictionary must already exist. A list is created the first time each heroType is seen,
    /// and later rows for that type are appended to it.
    /// </summary>
    public static void LoadCSV(string path, ref Dictionary<int, List<ArenaHeroBonus>> table)
    {
        CSVReadValue src = new CSVReadValue();
        CSVLoader csvLoader = new CSVLoader();

        if (csvLoader.Load(ref src, path) == false)
            return;

        while (src.IsEOF() == false)
        {
            ArenaHeroBonus data = new ArenaHeroBonus();

            int index = 0;
            data.index = src.GetInt(index);
            data.heroType = src.GetInt(++index);
            data.ownCount = src.GetInt(++index);
            data.abilityId = src.GetInt(++index);
            data.abilityParam = CommonUtil.GetNormalizedPermillage(src.GetInt(++index));

            if (!table.ContainsKey(data.heroType))
            {
                table.Add(data.heroType, new List<ArenaHeroBonus>());
            }

            table[data.heroType].Add(data);

            src.MoveNext();
        }
    }


}
