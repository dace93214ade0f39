/*
 * Keeps the list of ability types that card random options can produce. LoadCSV reads one ability
 * id per row into the caller's list. CreateCSV rebuilds that list from the card quality table and
 * the random option data, then writes it as a one-column CSV under the bundle path. Building
 * collects each distinct option group id across all quality rows, then each distinct nonzero
 * option type across those groups, both in first-seen order.
 */
using System.Collections.Generic;
using System;
using System.Text;


public class CardAvailableAbilityData
{
    public CardAvailableAbilityData() { }

    public static void LoadCSV(string path, ref List<ABILITY> table)
    {
        CSVReadValue r = new CSVReadValue();
        CSVLoader loader = new CSVLoader();
        int c;

        if (!loader.Load(ref r, path)) return;

        while (r.IsEOF() == false)
        {
            c = 0;
            ABILITY ability = (ABILITY) r.GetInt(c++);
            
            // Duplicates in the file are kept, because nothing here checks for them.
            table.Add(ability);

            r.MoveNext();
        }
    }

    /// <summary>
    /// Clears the card quality and random option tables, so that both load again from their files
    /// when next read, then builds the list from the reloaded quality table and writes it out.
    /// </summary>
    public static void CreateCSV()
    {
        Global.db.ComicsCardQualityDataTable.Clear();
        Global.db.randomOptionTable.Clear();

        List<ABILITY> abilityList = CreateAvailableAbilityList(Global.db.ComicsCardQualityDataTable);
        WriteCSV(abilityList);
    }

    private static List<ABILITY> CreateAvailableAbilityList(List<CardQualityData> cardQualityTable)
    {
        List<ABILITY> abilityList = new List<ABILITY>();

        // A null table yields an empty list, which then goes to WriteCSV with no data rows.
        if (cardQualityTable == null)
            return abilityList;

        List<int> optionGroupIdList = new List<int>();
        int cnt1 = cardQualityTable.Count;
        for (int i1 = 0; i1 < cnt1; i1++)
        {
            CardQualityData cardQualityData = cardQualityTable[i1];
            if (cardQualityData == null)
                continue;

            for (int i3 = cardQualityData.optionGroupIds.Count, i4 = 0; i4 < i3; i4++)
            {
                int optionGroupId = cardQualityData.optionGroupIds[i4];
                // The Contains check keeps first-seen order without repeats; for example, quality
                // rows with groups [3,5] and [5,7] give [3,5,7].
                if (!optionGroupIdList.Contains(optionGroupId))
                    optionGroupIdList.Add(optionGroupId);
            }
        }

        cnt1 = optionGroupIdList.Count;
        for (int i1 = 0; i1 < cnt1; i1++)
        {
            List<RandomOptionData> randomOptionDataList = Global.db.GetRandomOptionDataWithOptionGroup(optionGroupIdList[i1]);
            if (randomOptionDataList == null)
                continue;

            for (int i3 = randomOptionDataList.Count, i4 = 0; i4 < i3; i4++)
            {
                RandomOptionData randomOptionData = randomOptionDataList[i4];
                // Missing entries and entries of type 0 are skipped, so 0 never enters the list.
                if (randomOptionData == null || randomOptionData.type == 0)
                    continue;

                // The option type is cast straight to ABILITY; a type repeated across groups is
                // kept only at its first occurrence.
                ABILITY ability = (ABILITY) randomOptionData.type;
                if(!abilityList.Contains(ability))
                    abilityList.Add(ability);
            }
        }

        return abilityList;
    }

    private static void WriteCSV(List<ABILITY> abilityList)
    {
        List<string> headerList = new List<string>();
        List<string[]> datalist = new List<string[]>();

        headerList.Add("ABILITY");

        int cnt = abilityList.Count;
        for (int i = 0; i<cnt; i++)
        {
            List<string> list = new List<string>();
            // Each row holds the ability's integer value, which matches the int that LoadCSV reads
            // back.
            list.Add(((int)abilityList[i]).ToString());

            datalist.Add(list.ToArray());
        }

        StringBuilder builder = new StringBuilder();
        builder.Append(AssetBundleLoader.BundlePath);
        builder.Append("text/data/CARD_AVAILABLE_ABILITY.csv");
        CSVWriter.Write(datalist, headerList.ToArray(), builder.ToString());
    }

}
