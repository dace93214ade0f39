/*
 * Builds a map from inventory tab to item types, where each CSV row is one (tab, item) pair.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class InventoryData
{
	public List<ITEM_TYPE> itemTypeList = new List<ITEM_TYPE>();
	
	public InventoryData() {}

	public static void LoadCSV(string path, ref Dictionary<INVENTORY_TAB, List<ITEM_TYPE>> table)
	{
		var value = new CSVReadValue();
		var loader = new CSVLoader();
		if (!loader.Load(ref value, path)) return;
		
		// The caller's dictionary is replaced only after a successful load; if loading fails it is
		// left as it was.
		table = new Dictionary<INVENTORY_TAB, List<ITEM_TYPE>>();
		while (!value.IsEOF())
		{
			var cnt = 0;
			// Post-increment here means the tab comes from column 0 and the item from column 1.
			var tab = (INVENTORY_TAB)value.GetInt(cnt++);
			var it  = (ITEM_TYPE)value.GetInt(cnt++);
			// Rows with the same tab append in file order, and duplicate items are kept.
			if (!table.ContainsKey(tab)) table.Add(tab, new List<ITEM_TYPE>());
			table[tab].Add(it);
			value.MoveNext();
		}
	}
}
