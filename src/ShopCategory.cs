/*
 * Static table mapping each shop type to the categories it shows, plus the list of categories that
 * take part in alarms. GetCategorys looks up a type's categories, and GetShopType does the reverse
 * lookup.
 */
using UnityEngine;
using System.Collections.Generic;


public static class ShopCategory
{
	static private Dictionary<SHOP_TYPE, SHOP_CATEGORY[]> table = new Dictionary<SHOP_TYPE, SHOP_CATEGORY[]>();
	public static readonly SHOP_CATEGORY[] alarmCategory = new SHOP_CATEGORY[]{SHOP_CATEGORY.GACHA,SHOP_CATEGORY.ENERGY,SHOP_CATEGORY.FUNCTIONAL,SHOP_CATEGORY.CASH, SHOP_CATEGORY.COSTUME, SHOP_CATEGORY.RECOMMEND, SHOP_CATEGORY.PACKAGE};
	
	static ShopCategory()
	{
		table.Add(SHOP_TYPE.MEDAL, new SHOP_CATEGORY[]{SHOP_CATEGORY.TROPHY, SHOP_CATEGORY.CHAOTIC});
		table.Add(SHOP_TYPE.GACHA, new SHOP_CATEGORY[]{SHOP_CATEGORY.GACHA});
		table.Add(SHOP_TYPE.EVENT_STAGE, new SHOP_CATEGORY[]{SHOP_CATEGORY.EVENT_STAGE});
		table.Add(SHOP_TYPE.EVENT_QUEST, new SHOP_CATEGORY[]{SHOP_CATEGORY.EVENT_QUEST});
		table.Add(SHOP_TYPE.REFRESH_PACKAGE, new SHOP_CATEGORY[]{SHOP_CATEGORY.REFRESH_PACKAGE});
		table.Add(SHOP_TYPE.CHARGE, new SHOP_CATEGORY[]{SHOP_CATEGORY.CASH, SHOP_CATEGORY.GOLD, SHOP_CATEGORY.ENERGY});
		table.Add(SHOP_TYPE.LOBBY, new SHOP_CATEGORY[]{SHOP_CATEGORY.RECOMMEND, SHOP_CATEGORY.PACKAGE, SHOP_CATEGORY.GACHA,SHOP_CATEGORY.FUNCTIONAL});
		table.Add(SHOP_TYPE.INGAME_CHARGE, new SHOP_CATEGORY[]{SHOP_CATEGORY.CASH});
	}
	
	static public SHOP_CATEGORY[] GetCategorys(SHOP_TYPE type)
	{
		// Throws KeyNotFoundException for a shop type that the static constructor did not add.
		return table[type];
	}
	
	static public SHOP_TYPE GetShopType(SHOP_CATEGORY category)
	{
		// A category listed under several types, such as GACHA or CASH, maps to whichever of those
		// types the dictionary enumerates first.
		foreach(KeyValuePair<SHOP_TYPE, SHOP_CATEGORY[]> kv in table)
		{
			SHOP_CATEGORY[] categories = kv.Value;
			foreach(SHOP_CATEGORY c in categories)
			{
				if(c == category)
					return kv.Key;
			}
		}
		
		// Categories absent from the table, such as COSTUME, fall back to LOBBY.
		return SHOP_TYPE.LOBBY;
	}
}
