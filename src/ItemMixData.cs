/*
 * Loads mix rows into a two-level table keyed first by item type as int, then by grade.
 */
using System.Collections.Generic;

public class ItemMixData
{
	public int id;
	public ITEM_TYPE type;
	public int grade;
	public int price;
	public int randomPickId;
	public int awakenqty;

	public static void LoadCSV(string path, ref Dictionary<int, Dictionary<int, ItemMixData>> list)
	{
		CSVReadValue rv = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		bool load = loader.Load(ref rv, path);

		if (!load)
		{
			return;
		}

		while (false == rv.IsEOF())
		{
			ItemMixData itemMixData = new ItemMixData();

			int index = 0;

			itemMixData.id = rv.GetInt(index); // id
			itemMixData.type = (ITEM_TYPE)rv.GetInt(++index); // type
			itemMixData.grade = rv.GetInt(++index); // grade
			itemMixData.price = rv.GetInt(++index);
			itemMixData.randomPickId = rv.GetInt(++index);
			itemMixData.awakenqty = rv.GetInt(++index);

			// A fresh inner dictionary is stored only when the type is new; TryGetValue then
			// fetches whichever one the table holds, so rows of one type share it.
			Dictionary<int, ItemMixData> dicGradeItemMixData = new Dictionary<int, ItemMixData>();

			if(!list.ContainsKey((int)itemMixData.type))
			{
				list.Add((int)itemMixData.type, dicGradeItemMixData);
			}

			if(list.TryGetValue((int)itemMixData.type, out dicGradeItemMixData))
			{
				// Dictionary.Add throws when a type and grade pair repeats.
				dicGradeItemMixData.Add(itemMixData.grade, itemMixData);
			}

			rv.MoveNext();
		}
	}
}
