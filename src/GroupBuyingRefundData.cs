/*
 * Defines the group-buying refund record and its JSON wrapper, and moves the shared list
 * Global.db.groupBuyingRefundList_ between the server reader and PlayerPrefs. LoadJson replaces
 * the caller's list with the parsed array. SavePlayerPrefs wraps the shared list in
 * GroupBuyingRefundLocalData, serializes it and stores it encrypted. LoadPlayerPrefs reverses that
 * and overwrites the shared list.
 */
using System.Collections.Generic;

using UnityEngine;


[JsonContract]
public class GroupBuyingRefundLocalData
{
	[JsonMember("refundlist")]
	public GroupBuyingRefundData[] refundlist;
}

[JsonContract]
public class GroupBuyingRefundData
{
	[JsonMember("goodsID")]
	public int goodsId;

	[JsonMember("qty")]
	public int buyerNum;

	[JsonMember("refund")]
	public int refundCash;

	public static void LoadJson(LitJson.JsonReader reader, ref List<GroupBuyingRefundData> refundList)
	{
		refundList = JsonParser.ParseArray<GroupBuyingRefundData>(reader);
	}

	/// <summary>
	/// 레퍼 상품 정보를 PlayerPrefs에 저장한다.
	/// </summary>
	public static void SavePlayerPrefs()
	{
		// An empty list writes nothing, so a previously saved value stays in PlayerPrefs.
		if (Global.db.groupBuyingRefundList_.Count == 0)
			return;

		var refundDatas = new GroupBuyingRefundLocalData();
		refundDatas.refundlist = Global.db.groupBuyingRefundList_.ToArray();

		var json = JsonParser.ToJsonString(refundDatas);
		// Stored AES-encrypted under REFUND_SHOP_DATA; LoadPlayerPrefs decrypts it before parsing.
		PlayerPrefs.SetString("REFUND_SHOP_DATA", CryptUtil.AESEncrypt(json));
	}

	/// <summary>
	/// PlayerPrefs에 저장되어 있는 레퍼 상푸 정보를 가지고 온다.
	/// </summary>
	public static void LoadPlayerPrefs()
	{
		var json = PlayerPrefs.GetString("REFUND_SHOP_DATA", string.Empty);
		if (string.IsNullOrEmpty(json))
			return;

		var refundData = JsonParser.Parse<GroupBuyingRefundLocalData>(CryptUtil.AESDecrypt(json));
		// A failed parse reports an error and returns before clearing, so the shared list keeps
		// its current contents.
		if (refundData == null || refundData.refundlist == null)
		{
			Debug.LogErrorPopup("REFUND_SHOP_DATA parsing error!");
			return;
		}

		// 기존 리스트를 클리어한다.
		Global.db.groupBuyingRefundList_.Clear();
		Global.db.groupBuyingRefundList_.AddRange(refundData.refundlist);
	}

	/// <summary>
	/// Calls to Test are compiled in only when the GROUPBUYINGREFUNDDATA_TEST symbol is defined. It
	/// appends ten rows with qty 1 to 10 and refund 100 to 1000.
	/// </summary>
	[System.Diagnostics.Conditional("GROUPBUYINGREFUNDDATA_TEST")]
	static void Test(ref List<GroupBuyingRefundData> table)
	{
		for (int i = 0; i < 10; i++)
		{
			GroupBuyingRefundData data = new GroupBuyingRefundData();
			data.goodsId = 20030448;
			data.buyerNum = i + 1;
			data.refundCash = (i + 1) * 100;
			table.Add(data);
		}
	}
}
