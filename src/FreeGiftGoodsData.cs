using UnityEngine;
using System.Collections.Generic;

[JsonContract]
public class FreeGiftGoodsLocalData
{
	[JsonMember("gifts")]
	public FreeGiftGoodsData[] table;
}

[JsonContract]
public class FreeGiftGoodsData
{
	[JsonMember("goodsID")]
	public int goodsId;

	[JsonMember("gT")]
	public REWARD_TYPE type { get { return reward.type; } set { reward.type = value; } }

	[JsonMember("gV")]
	public int value { get { return reward.value; } set { reward.value = value; } }

	[JsonMember("gQ")]
	public int qty { get { return reward.qty; } set { reward.qty = value; } }

	[JsonMember("qty")]
	public int buyerNum;

	public RewardData reward = new RewardData();

	#region JSON_CONVERT
	public static void LoadJson(LitJson.JsonReader reader, ref List<FreeGiftGoodsData> table)
	{
		table = JsonParser.ParseArray<FreeGiftGoodsData>(reader);
		SavePlayerPrefs(table);
	}

	//	"premiumGifts": [
	//	    {
	//			"goodsID": 535071016,
	//			"qty": 0,
	//	        "gT" : 6,
	//	        "gV" : 0,
	//	        "gQ" : 100
	//		}
	//	]
	#endregion
	
	#region SaveLoad
	private static void SavePlayerPrefs(List<FreeGiftGoodsData> table)
	{
		if (table.Count == 0)
		{
			#if DEBUG_MSG
			Debug.LogError("no table");
			#endif

			return;
		}

		FreeGiftGoodsLocalData t = new FreeGiftGoodsLocalData();
		t.table = table.ToArray();

		string jsonString = JsonParser.ToJsonString(t);
		PlayerPrefs.SetString("FREE_GIFT_TABLE", CryptUtil.AESEncrypt(jsonString));
	}

	public static void LoadPlayerPrefs(ref List<FreeGiftGoodsData> table)
	{
		string strData = PlayerPrefs.GetString("FREE_GIFT_TABLE", string.Empty);
		if (string.IsNullOrEmpty(strData))
		{
			return;
		}

		// Load
		FreeGiftGoodsLocalData t = JsonParser.Parse<FreeGiftGoodsLocalData>(CryptUtil.AESDecrypt(strData));
		if (t == null || t.table == null)
		{
			Debug.LogErrorPopup("REFUND_SHOP_DATA parsing error!");
			return;
		}

		table.Clear();
		table.AddRange(t.table);
	}
	#endregion

	#region TEST
	[System.Diagnostics.Conditional("DEBUG_MSG")]
	public static void Test(ref List<FreeGiftGoodsData> table, int id)
	{
		for (int i = 0; i < 10; ++i)
		{
			FreeGiftGoodsData data = new FreeGiftGoodsData();
			data.goodsId = id;
			data.buyerNum = i;

			data.reward.type = REWARD_TYPE.CASH;
			data.reward.qty = (i + 1) * 100;

			table.Add(data);
		}
	}
	#endregion
}
