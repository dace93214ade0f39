/*
 * Wraps an array of relay goods for JSON serialization under relayGoods.
 */
using UnityEngine;



[JsonContract]
public class RelayGoodsLocalData
{
	[JsonMember("relayGoods")]
	public RelayGoods[] relayGoods;
}
