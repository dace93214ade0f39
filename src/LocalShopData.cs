/*
 * JSON contract holding a shop version string, a goods list and a refund list.
 */
using UnityEngine;
using LitJson;

[JsonContract]
public class LocalShopData
{
	[JsonMember("shopVersion")]		public string shopVersion;
	[JsonMember("goodsList")]		public ShopItemData[] goodsList;
	[JsonMember("refundList")]		public GroupBuyingRefundData[] refundList;
}
