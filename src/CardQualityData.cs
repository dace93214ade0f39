/*
 * Loads card quality rows from CSV into a list; each row has an id, a quality and one option group
 * id per card grade.
 */
using System.Collections.Generic;

public class CardQualityData
{
    public int id;
    public int quality;
    public List<int> optionGroupIds = new List<int>();

    public CardQualityData() { }

    public static void LoadCSV(string path, ref List<CardQualityData> table)
    {
        CSVReadValue r = new CSVReadValue();
        CSVLoader loader = new CSVLoader();
        int c;

        if (!loader.Load(ref r, path)) return;

        int optionGroupMaxColumn = Global.constant.ComicsCardMaxGrade;

        while (r.IsEOF() == false)
        {
            CardQualityData data = new CardQualityData();

            c = 0;
            data.id = r.GetInt(c++);
            data.quality = r.GetInt(c++);
            // Columns 0 and 1 hold the id and quality, and column 2 is skipped; with a maximum
            // grade of 5, the group ids then come from columns 3 to 7.
            c++;
            for (int i = 0; i < optionGroupMaxColumn; i++)
            {
                data.optionGroupIds.Add(r.GetInt(c++));
            }
            c++;

            table.Add(data);

            r.MoveNext();
        }
    }
}
