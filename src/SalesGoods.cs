/*
 * JSON record of a goods ID and its sales count. LoadJson replaces the given list with the parsed
 * array.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;


[JsonContract]
public class SalesGoods
{
	[JsonMember("goodsID")]		public int goodsId;	//상품 ID
	[JsonMember("sales")]		public int sales;	//판매량
	
	
	public static void LoadJson(JsonReader reader, ref List<SalesGoods> limitedGoodsList)
	{		
		limitedGoodsList = JsonParser.ParseArray<SalesGoods>(reader);
	}
}
