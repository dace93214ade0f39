/*
 * Holds one rotation goods entry's purchase count and expiry timer, and derives display and buy
 * state from them. An entry can be bought only while it has not expired and has not been bought.
 * The static LoadGoodsList overloads parse the rotationGoodsList JSON array. Each goodsInfo is
 * added to the given dictionary as ShopItemData, and a matching RotationGoodsData is registered in
 * Global.me.rotationGoods under that item's ID.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class RotationGoodsData
{
	public int buyCount;
	public TimerData timer = new TimerData();

	public string rotationTimeString
	{
		get
		{
			// Elapse runs before remainSecond is read, so the string is built from the timer after
			// that update.
			timer.Elapse();
			return TimerManager.GetRemainTimeString((int)timer.remainSecond);
		}
	}

	public bool Expire
	{
		get
		{
			return timer.CheckRemainTime();
		}
	}

	public bool Buyed
	{
		get
		{
			return buyCount > 0;
		}
	}

	public bool EnableBuy
	{
		get
		{
			// Example: with buyCount 0 and an unexpired timer this returns true; with buyCount 1
			// it returns false at any time.
			if(Expire)
				return false;

			if(Buyed)
				return false;

			return true;
		}
	}

	public static void LoadGoodsList(string text, ref Dictionary<int,ShopItemData> list)
	{
		JsonReader reader = new JsonReader(text);


		// Scans the whole document for the rotationGoodsList property and hands the reader to the
		// overload below for each occurrence.
		while (reader.Read()) 
		{
			if(!JsonUtil.IsPropertyToken(reader))
				continue;

			if(JsonUtil.IsPropertyName(reader, "rotationGoodsList"))
			{
				LoadGoodsList(reader, ref list);
			}
		}

	}


	public static void LoadGoodsList(JsonReader reader, ref Dictionary<int,ShopItemData> list)
	{
		// The flag is set before parsing, so it stays set even when parsing fails.
		Global.db.updatedShop = true;
		
		ShopItemData itemData = null;
		RotationGoodsData goodsData = null;

		// Both the item dictionary and the shared rotation goods set are cleared, so they are
		// rebuilt together from this array.
		list.Clear();
		Global.me.rotationGoods.Clear();

		try
		{
			while (reader.Read()) 
			{
				// A null value in place of the array ends parsing and leaves both collections
				// empty.
				if(JsonUtil.IsValueNull(reader))//null 값 나오면 나가기
					break;
				
				if(JsonUtil.IsArrayEndToken(reader))
					break;
				
				if(JsonUtil.IsObjectStartToken(reader))
				{
					goodsData = new RotationGoodsData();
				}
				else if(JsonUtil.IsObjectEndToken(reader))
				{
					// Entries are keyed by the ID of the last parsed goodsInfo, and nothing is
					// registered until one has parsed.
					if(itemData != null)
						Global.me.rotationGoods.Add(itemData.id, goodsData);
				}
				else if(JsonUtil.IsPropertyToken(reader))
				{
					if(JsonUtil.IsPropertyName(reader, "buyCount"))
					{
						goodsData.buyCount = JsonUtil.GetValueInt(reader);
					}
					else
						if(JsonUtil.IsPropertyName(reader, "expireTime")) //expireTime long
					{
						goodsData.timer.Setup(WWWUtil.recentNow, JsonUtil.GetValueLong(reader));
					}
					else
						if(JsonUtil.IsPropertyName(reader, "goodsInfo"))
					{
						itemData = JsonParser.Parse<ShopItemData>(reader);
						if(itemData != null)
						{
							// The sales period is set from the item's start and end times against
							// the recent server time.
							itemData.salesPeriod.Set(itemData.startTime,itemData.endTime,WWWUtil.recentNow);
							list.Add(itemData.id, itemData);
						}						
					}
				}
			}
		}
		catch(System.Exception e)
		{
			// Errors, including a duplicate ID thrown by Dictionary.Add, are logged and stop
			// parsing; whatever was added before the error is kept.
			Debug.LogError("RotationGoodsData.LoadGoodsList : " + e.ToString());
		}
	}


}
