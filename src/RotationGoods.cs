/*
 * Keeps rotation goods state per goods ID and answers shop-wide questions about it. IsEnableBuy is
 * true when any entry can still be bought, and IsExpire is true when any entry's timer has run
 * out. LoadBuyCount rebuilds the dictionary from a JSON array of objects, and ToString joins the
 * stored IDs with commas.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.Text;

public class RotationGoods  
{
	private Dictionary<int,RotationGoodsData> list = new Dictionary<int,RotationGoodsData>();
	
	public bool IsEnableBuy()
	{
		foreach(var pair in list)
		{
			if(pair.Value.EnableBuy)
				return true;
		}

		return false;
	}

	public bool IsExpire()
	{
		foreach(var pair in list)
		{						
			if(pair.Value.Expire)
				return true;
		}

		return false;
	}

	public RotationGoodsData Get(int id)
	{
		// Returns null for an unknown ID instead of throwing.
		if(!list.ContainsKey(id))
			return null;

		return list[id];
	}

	public void Add(int id, RotationGoodsData data)
	{
		// Dictionary.Add throws on a duplicate ID, so the list must be cleared before it is
		// reloaded.
		list.Add(id, data);
	}

	public void Clear()
	{
		list.Clear();
	}

	public void LoadBuyCount(JsonReader reader)
	{
		list.Clear();

		int id = 0;
		RotationGoodsData goodsData = null;

		// Each object start creates a fresh record, and its buyCount, expireTime and goodsID
		// properties fill it. At the object end the record is stored under the last goodsID read.
		// The loop stops at the array's closing bracket.
		while (reader.Read()) 
		{
			if(JsonUtil.IsArrayEndToken(reader))
				break;

			if(JsonUtil.IsObjectStartToken(reader))
			{
				goodsData = new RotationGoodsData();
			}
			else if(JsonUtil.IsObjectEndToken(reader))
			{
				Add(id, goodsData);
			}	
			else if(JsonUtil.IsPropertyToken(reader))
			{	
				if(JsonUtil.IsPropertyName(reader, "buyCount"))
				{
					goodsData.buyCount = JsonUtil.GetValueInt(reader);
				}
				else if(JsonUtil.IsPropertyName(reader, "expireTime")) //expireTime long
				{
					// Expiry is set up against WWWUtil.recentNow, so the remaining time depends on
					// that stored time.
					goodsData.timer.Setup(WWWUtil.recentNow, JsonUtil.GetValueLong(reader));
				}
				else if(JsonUtil.IsPropertyName(reader, "goodsID"))
				{
					id = JsonUtil.GetValueInt(reader);
				}
			}
		}
	}
	
	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		int idx = 0;
		foreach(var pair in list)
		{
			// Puts a comma before every key except the first. Example: keys 3, 7 and 9 give
			// "3,7,9".
			if(idx++ > 0)
				sb.Append(",");

			sb.Append(pair.Key);			
		}

		return sb.ToString();
	}
}
