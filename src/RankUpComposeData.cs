/*
 * Loads rank-up compose rules from CSV into a list, one entry per row; a failed load leaves the
 * list unchanged.
 */
using System.Collections.Generic;

public class RankUpComposeData
{
	public int itemID;
	public int grade;
	public int requireItemID;
	public int requierQty;
	public int requierPrice;

	/// <summary>
	/// The columns are itemID, grade, requireItemID, quantity and price; rows are appended, so
	/// repeated itemIDs are kept.
	/// </summary>
	public static void LoadCSV(string path, ref List<RankUpComposeData> list)
	{
		CSVReadValue csv = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		if( false == loader.Load(ref csv, path) )
			return;

		while (false == csv.IsEOF())
		{
			RankUpComposeData data = new RankUpComposeData();
			int now = 0;
			data.itemID = csv.GetInt(now);
			data.grade = csv.GetInt(++now);
			data.requireItemID = csv.GetInt(++now);
			data.requierQty = csv.GetInt(++now);
			data.requierPrice = csv.GetInt(++now);

			list.Add ( data );
			csv.MoveNext();
		}
	}
	
}
