/*
 * Loads shield skill tree nodes from CSV into a dictionary keyed by treeId, one node per row.
 */
using System.Collections.Generic;

public class ShieldSkillTreeData
{
	public int treeId;						// treeID
	public int shieldLevel;								// lv
	public int requireTreeId;				// 요구 트리
	public int price;							// 비용
	public int priceCash;						// 캐쉬
	public int skillQty;		// 1, 2 개까지
	public int skillId1;			// 습득 스킬ID
	public int skillId2;			// 습득 스킬ID
	
	/// <summary>
	/// The columns follow the field order. A repeated treeId makes Dictionary.Add throw, and a
	/// failed load returns with the dictionary unchanged.
	/// </summary>
	public static void LoadCSV(string path, ref Dictionary<int,ShieldSkillTreeData> list)
	{
		CSVReadValue csv = new CSVReadValue ();
		CSVLoader loader = new CSVLoader ();
		if (false == loader.Load(ref csv, path))
			return;		
		
		while (false == csv.IsEOF()) {
			ShieldSkillTreeData data = new ShieldSkillTreeData ();
			int now = 0;
			data.treeId = csv.GetInt (now);
			data.shieldLevel = csv.GetInt (++now);
			data.requireTreeId = csv.GetInt (++now);
			data.price = csv.GetInt (++now);
			data.priceCash = csv.GetInt (++now);
			data.skillQty = csv.GetInt (++now);
			data.skillId1 = csv.GetInt (++now);
			data.skillId2 = csv.GetInt (++now);
			list.Add (data.treeId, data);
			csv.MoveNext ();
		}
	}
}
