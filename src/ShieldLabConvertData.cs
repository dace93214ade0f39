/*
 * Loads shield lab converter levels from CSV and returns the pick id for a given weekday. Loading
 * also records the highest level seen under SHIELD_LAB.CONVERTER.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShieldLabConvertData
{
	public int level;
	public SHIELDCONVERTER_TYPE converterType;
	public int reqShieldLv;
	public int reqAntimatter;
	public int reqGold;
	public List<ShieldUpgradeMaterialItem> reqItemList = new List<ShieldUpgradeMaterialItem>();
	public int antimatter;
	public int convertCount;
	public int[] weekPickIDs = new int[7]; 
	public string spriteName;
	
	/// <summary>
	/// dayOfWeek 1 reads index 0 and 7 reads index 6; a value outside 1 to 7 returns 0.
	/// </summary>
	public int GetPickId(int dayOfWeek)
	{
		int index = dayOfWeek - 1;
		if(index < 0 || weekPickIDs.Length <= index)
			return 0;

		return weekPickIDs[index];		
	}

	/// <summary>
	/// The row layout is: level, shield level, antimatter, gold, three item-and-quantity pairs,
	/// antimatter, convert count, seven pick ids, sprite name and converter type.
	/// </summary>
	public static void LoadCSV(string path, ref List<ShieldLabConvertData> table, ref Dictionary<SHIELD_LAB, int> shieldLabMaxLevel)
	{
		CSVReadValue csv = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		if( false == loader.Load(ref csv, path) )
			return;
		
		int maxLevel = 0;
		while( false == csv.IsEOF() )
		{
			int now = 0;
			ShieldLabConvertData item = new ShieldLabConvertData();
			item.level = csv.GetInt (now);
			
			maxLevel = Mathf.Max(item.level , maxLevel);
			
			item.reqShieldLv = csv.GetInt (++now);
			item.reqAntimatter = csv.GetInt (++now);
			item.reqGold = csv.GetInt (++now);
			for (int i= 0; i < 3; ++i) 
			{
				int itemID = csv.GetInt(++now);
				int itemQty = csv.GetInt(++now);
				// A pair whose id is 0 or less is skipped, so reqItemList holds zero to three
				// items.
				if(itemID > 0)
				{
					ShieldUpgradeMaterialItem mat = new ShieldUpgradeMaterialItem();
					mat.itemId = itemID;
					mat.itemQty = itemQty;
					item.reqItemList.Add(mat);
				}
			}
			item.antimatter = csv.GetInt (++now);
			item.convertCount = csv.GetInt (++now);
		
			for(int i = 0; i < item.weekPickIDs.Length; ++i)
			{
				item.weekPickIDs[i] = csv.GetInt (++now);
			}
		
			item.spriteName = csv.GetValue(++now);
			item.converterType = (SHIELDCONVERTER_TYPE)csv.GetInt(++now);
			table.Add(item);
			
			csv.MoveNext();
		}

		// An existing CONVERTER entry is kept; with no rows, the recorded maximum is 0.
		if(false == shieldLabMaxLevel.ContainsKey(SHIELD_LAB.CONVERTER))
		{
			shieldLabMaxLevel.Add(SHIELD_LAB.CONVERTER, maxLevel);
		}										
	}								
}
