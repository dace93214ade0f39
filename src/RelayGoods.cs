/*
 * Maps relay goods records (goods ID, current step and group) to and from JSON, and persists the
 * list held in Global.db.relayGoodsList to PlayerPrefs. SavePlayerPrefs wraps the list in
 * RelayGoodsLocalData, then serializes and encrypts it. LoadPlayerPrefs decrypts the stored
 * string, scans it for the relayGoods property and hands the reader to LoadJson, which replaces
 * the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using LitJson;

[JsonContract]
public class RelayGoods
{
	[JsonMember("goodsID")]public int goodsId;
	[JsonMember("stepID")]public int stepID; //현재 진행 중인 스텝.
	[JsonMember("groupID")]public int groupID;

	public static void LoadJson(JsonReader reader, ref List<RelayGoods> relayGoodsList)
	{
		if(relayGoodsList == null)
			relayGoodsList = new List<RelayGoods>();
		else
			relayGoodsList.Clear();

		// The parsed array replaces whatever list was passed in, so the caller's reference ends up
		// pointing at the new list.
		relayGoodsList = JsonParser.ParseArray<RelayGoods>(reader);
	}

	public static void SavePlayerPrefs()
	{
		// Nothing is written when the list is null or empty, so an earlier saved copy stays in
		// PlayerPrefs.
		if(Global.db.relayGoodsList != null && Global.db.relayGoodsList.Count > 0)
		{
			RelayGoodsLocalData data = new RelayGoodsLocalData();
			data.relayGoods = Global.db.relayGoodsList.ToArray();
			string json = JsonParser.ToJsonString(data);
			// Stored encrypted; LoadPlayerPrefs decrypts it before parsing.
			PlayerPrefs.SetString("RELAY_SHOP_DATA",CryptUtil.AESEncrypt(json));
		}
	}

	public static void LoadPlayerPrefs()
	{
		string json = PlayerPrefs.GetString("RELAY_SHOP_DATA", string.Empty);
		if(string.IsNullOrEmpty(json))
			return;
		
		// Decryption or parse failures are shown in an error popup instead of propagating to the
		// caller.
		try
		{
			JsonReader reader = new JsonReader(CryptUtil.AESDecrypt(json));
			while (reader.Read()) 
			{
				if(reader.Token != JsonToken.PropertyName)
					continue;

				string propertyName = JsonUtil.GetPropertyName(reader);
				if (propertyName == "relayGoods")
					RelayGoods.LoadJson(reader, ref Global.db.relayGoodsList);
			}
		}
		catch(System.Exception e)
		{
			Debug.LogErrorPopup(e.ToString());
		}
	}
}
