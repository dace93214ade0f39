/*
 * Holds one drop entry: item id, count, drop index and whether the item takes effect instantly on
 * pickup. Item id 0 marks gold, and the static helpers use it to find the coin entry or to tell
 * whether a list holds any real item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DropInfo : ICloneable
{
	public int		itemId;
	public int		itemCount;
	public int		dropIdx;
	public bool 	instanceItem;
	
	/// <summary>
	/// itemId stays 0, so this entry counts as gold.
	/// </summary>
	public DropInfo(int idx, int count)
	{
		dropIdx		= idx;
		itemCount	= count;
	}
	
	public DropInfo(int idx, int id, int count)
	{
		dropIdx		= idx;
		itemId		= id;
		itemCount	= count;
	}
	
	public virtual object Clone()
	{
		DropInfo dropInfo = new DropInfo(dropIdx, itemId, itemCount);
		dropInfo.instanceItem = instanceItem;
		
		return dropInfo;		
	}
	
	/// <summary>
	/// Returns the first gold entry, or null when the list is null or holds no gold.
	/// </summary>
	public static DropInfo GetDropCoin(List<DropInfo> list)
	{
		if (list == null) return null;
		
		for (int i = 0, count = list.Count; i < count; ++i)
		{
			if (list[i].itemId == 0)
				return list[i];
		}
		
		return null;
	}
	
	/// <summary>
	/// True as soon as any entry is not gold; null or all-gold lists give false.
	/// </summary>
	public static bool IsItemDrop(List<DropInfo> list)
	{
		if (list == null) return false;
		
		for (int i = 0, count = list.Count; i < count; ++i)
		{
			if (list[i].itemId != 0)
				return true;
		}
		
		return false;
	}

	public bool IsGold()
	{
		return itemId == 0;
	}
}
