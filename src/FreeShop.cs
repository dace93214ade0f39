/*
 * Keeps the free-shop goods parsed from a JSON array of objects, each carrying a goods ID and a
 * next-free timer. Parsing clears the old list first, then builds one item per object. Lookup is a
 * linear scan that returns the first item whose goods ID matches, or null when none does.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class FreeShop {
	public List<FreeShopItem> freeShopItemList = new List<FreeShopItem>();
	
	public FreeShop() {}
	
	public void LoadFreeShopItemList(JsonReader reader, long nowTime)
	{
		freeShopItemList.Clear();
		
		FreeShopItem freeShopItem = null;
		
		while (reader.Read())
		{
			switch(reader.Token)
			{
			case JsonToken.ArrayEnd:
				// Stops at the close of the array, so the reader is left ready for whatever
				// follows it in the stream.
				return;
				
			case JsonToken.ObjectStart:
				freeShopItem = new FreeShopItem();
				break;
				
			case JsonToken.ObjectEnd:
				freeShopItemList.Add(freeShopItem);
				break;
				
			case JsonToken.PropertyName:
				string key = JsonUtil.GetPropertyName(reader);
				
				if (key.Equals("goodsID"))
				{
					freeShopItem.goodsID = JsonUtil.GetValueInt(reader);
				}
				else if (key.Equals("nextTime"))
				{
					// The timer is set from the caller's current time together with the item's
					// next-free time, so every item in one load shares the same reference time.
					freeShopItem.nextFreeTimer.Setup(nowTime, JsonUtil.GetValueLong(reader), true);
				}
				break;
			}
		}
	}
	
	public FreeShopItem GetFreeShopItem(int goodsID)
	{
		foreach (FreeShopItem freeshopItem in freeShopItemList)
		{
			if (freeshopItem.goodsID == goodsID)
				return freeshopItem;
		}
		
		return null;
	}

}
