/*
 * Describes a shop bundle loaded from JSON: its icon, its type and up to three goods IDs that are
 * shown first. The name, description and texture paths are derived from the bundle ID and icon,
 * and items fetches the member goods from Global.db by bundle ID. SortCompare orders those goods
 * by the priority slots. The static methods load and save the bundle list in
 * Global.db.shopBundleList, stored encrypted in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.IO;
using System.Text;

[JsonContract]
public class ShopBundleLocalData
{
	[JsonMember("list")]		public ShopBundleData[] list;	
}

[JsonContract]
public class ShopBundleData
{
	[JsonMember("bID")]			public int bundleId;	//묶음 ID
	[JsonMember("bi")]			public string icon;		//묶임 출력 이미지 
	[JsonMember("bt")]			public int bundleType;	//묶음 타입 (0:기본 1:카카오)

	[JsonMember("gID1")]		public int goodsId1;	//표시 우선 순위를 조정할 상품 ID	
	[JsonMember("gID2")]		public int goodsId2;	//표시 우선 순위를 조정할 상품 ID	
	[JsonMember("gID3")]		public int goodsId3;	//표시 우선 순위를 조정할 상품 ID	
	
	public string name
	{
		get { return Localization.Get("GOODS_BUNDLE_" + bundleId); }
	}
	
	public string desc
	{
		get { return Localization.Get("GOODS_BUNDLE_DESC_" + bundleId); }
	}
	
	public string texPath
	{
		get { return StrUtil.EndCat("ui/shopItem/",icon,".png"); }
	}
	
	public string alphaTexPath
	{
		get { return StrUtil.EndCat("ui/shopItem/",icon,"_alpha.png"); }
	}
	
	public List<ShopItemData> items
	{
		get
		{
			return Global.db.GetGoodsDataListWithBundleId(this.bundleId);
		}
	}
	
	/// <summary>
	/// Fits List.Sort as a Comparison. Goods matching goodsId1 sort first, then those matching
	/// goodsId2, then goodsId3, and all other goods last, using ranks 1 to 4.
	/// </summary>
	public int SortCompare(ShopItemData lhs, ShopItemData rhs)
	{
		return SortCompare(lhs).CompareTo(SortCompare(rhs));
	}
	
	private int SortCompare(ShopItemData d)
	{
		// The checks run in order, so if two slots hold the same ID the earlier slot's rank wins.
		if(d.id == goodsId1) return 1;
		if(d.id == goodsId2) return 2;
		if(d.id == goodsId3) return 3;
		
		return 4;
	}
	
	public static void LoadJson(JsonReader reader,ref List<ShopBundleData> list)
	{
		list = JsonParser.ParseArray<ShopBundleData>(reader);
	}

	public static void SavePlayerPrefs()
	{
		// An empty list is not saved, so any earlier saved bundle data stays in place.
		if(Global.db.shopBundleList.Count == 0)
			return;

		ShopBundleLocalData localData = new ShopBundleLocalData();
		localData.list = Global.db.shopBundleList.ToArray();
		string json = JsonParser.ToJsonString(localData);
		// Written encrypted; LoadPlayerPrefs decrypts the stored string before parsing it as JSON.
		PlayerPrefs.SetString("BUNDLE_SHOP_DATA", CryptUtil.AESEncrypt(json));
	}

	public static void Test()
	{
		// Reads an unencrypted JSON file by relative path and replaces the bundle list with its
		// contents.
		string json = File.ReadAllText("bundleshopdata.json");
		ShopBundleLocalData localData = JsonParser.Parse<ShopBundleLocalData>(json);
		Global.db.shopBundleList.Clear();
		Global.db.shopBundleList.AddRange(localData.list);
	}

	public static void LoadPlayerPrefs()
	{
		string json = PlayerPrefs.GetString("BUNDLE_SHOP_DATA", string.Empty);
		if(string.IsNullOrEmpty(json))
			return;
		
		ShopBundleLocalData localData = JsonParser.Parse<ShopBundleLocalData>(CryptUtil.AESDecrypt(json));
		// When the payload is missing or cannot be parsed, the current list is kept unchanged.
		if(localData == null || localData.list == null)
		{
			Debug.LogErrorPopup("REFUND_SHOP_DATA parsing error!");
			return;
		}
		Global.db.shopBundleList.Clear();
		Global.db.shopBundleList.AddRange(localData.list);
	}

}
