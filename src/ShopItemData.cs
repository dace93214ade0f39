using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;

/// <summary>
/// One goods of the shop, as the server's goods list sends it, with what the client works out from
/// the player's state: the price to pay now, free and limited purchases, sales and gifts.
/// </summary>
[JsonContract]
public class ShopItemData
{
	public enum ResultBuyPackage
	{
		Ok,
		NoBuyAbleCount,
		PartialBuyAbleCount,
	}

	/// <summary>
	/// Format of the goods list kept in PlayerPrefs; a saved list of another format is not read.
	/// </summary>
	const int ParseVersion = 1;
	const string PrefsParseVersion = "ShopParseVersion";
	const string PrefsGoodsList = "ShopGoodsList";

	[JsonMember("goodsID")] public int id;
	[JsonMember("category")] public SHOP_CATEGORY category;
	[JsonMember("showCategory")] public SHOP_CATEGORY showCategory;
	[JsonMember("priceType")] public PRICE_TYPE priceType;
	[JsonMember("priceTypeValue")] public int priceTypeValue;
	[JsonMember("price")] public int originPrice;
	[JsonMember("iapPrice")] public string iapPrice = string.Empty;
	[JsonMember("salePrice")] public int SalePrice;
	[JsonMember("firstPrice")] public int firstPurchasePrice;
	[JsonMember("goodsType")] public REWARD_TYPE goodsType;
	[JsonMember("goodsValue")] public int goodsVal;
	[JsonMember("goodsQty")] public int goodsQty;
	[JsonMember("bonusType")] public REWARD_TYPE bonusType;
	[JsonMember("bonusValue")] public int bonusValue;
	[JsonMember("bonusQty")] public int bonusQty;
	[JsonMember("tipType")] public REWARD_TYPE tipType;
	[JsonMember("icon")] public string icon = string.Empty;
	[JsonMember("texPath")] public string texPath = string.Empty;
	[JsonMember("alphaTexPath")] public string alphaTexPath = string.Empty;
	[JsonMember("suggest")] public int suggest;
	[JsonMember("sort")] public int sort;
	[JsonMember("visible")] public bool visible = true;
	[JsonMember("streak")] public int streak;
	[JsonMember("vipLevel")] public int requiredVIPLevel;
	[JsonMember("bundleID")] public int bundleID;
	[JsonMember("itemCode")] public string itemCode = string.Empty;
	[JsonMember("commuterID")] public int commuterID;
	[JsonMember("exposeType")] public int exposeType;
	[JsonMember("limitBuyCount")] public int limitBuyCount;
	[JsonMember("dailyLimit")] public int dailyPurchaseLimit;
	[JsonMember("limitedCount")] public int limitedGoodsCount;
	[JsonMember("recommendOnly")] public bool isRecommendCategoryOnlyGoods;
	[JsonMember("isNew")] public bool IsNew;
	[JsonMember("subscription")] public bool IsSubscription;
	[JsonMember("cashBooster")] public bool isCashBooster;
	[JsonMember("fullCharge")] public bool isFullCharge;
	[JsonMember("exposeShop")] public bool canExposeShop = true;
	[JsonMember("exposeComicsCard")] public bool canExposeComicsCard = true;
	[JsonMember("exposeIso8AutoChange")] public bool canExposeIso8AutoChangeWhenNotEnoughGold = true;
	[JsonMember("startTime")] public long startTime;
	[JsonMember("endTime")] public long endTime;

	public ShopItemPeriod salesPeriod = new ShopItemPeriod();

	RewardData goods_;
	RewardData bonus_;

	public string name { get { return Localization.Get("GOODS_" + id); } }
	public string desc { get { return Localization.Get("GOODS_DESC_" + id); } }

	/// <summary>
	/// The text of the buy confirmation: the goods' own GOODS_BUYDESC_ text, or the common one.
	/// </summary>
	public string buyDesc
	{
		get
		{
			string key = "GOODS_BUYDESC_" + id;
			return Localization.Exists(key) ? Localization.Get(key) : string.Format(Localization.Get("SHOP_OKCANCEL"), name);
		}
	}

	public RewardData goods
	{
		get { return goods_ ?? (goods_ = new RewardData((int)goodsType, goodsQty, goodsVal, 0)); }
	}

	public RewardData bonus
	{
		get { return bonus_ ?? (bonus_ = new RewardData((int)bonusType, bonusQty, bonusValue, 0)); }
	}

	public bool isBonus { get { return bonusType != REWARD_TYPE.NONE && bonusQty > 0; } }
	public bool isPackage { get { return goods.isPackage; } }
	public bool IsHeroMap() { return goods.IsHeroMap(); }

	public Texture tex { get { return AssetBundleLoader.Load<Texture>(texPath); } }
	public Texture alphaTex { get { return AssetBundleLoader.Load<Texture>(alphaTexPath); } }

	// ---- prices

	/// <summary>
	/// What a package costs: the list price less the costumes in it the player already owns.
	/// </summary>
	public int price
	{
		get
		{
			if (!isPackage)
				return originPrice;
			int excluded = 0;
			PackageItemData package = Global.db.GetPackageItemData(goodsVal);
			if (package != null)
			{
				foreach (RewardData reward in package.list)
					excluded += PackageItemData.GetExcludePrice(reward);
			}
			return Mathf.Max(0, originPrice - excluded);
		}
	}

	public bool IsOnSale { get { return SalePrice > 0 && SalePrice < price; } }
	public int curPrice { get { return IsOnSale ? SalePrice : price; } }

	/// <summary>
	/// An in-app goods shows the store price the server sends; others show the game currency.
	/// </summary>
	public string priceStr
	{
		get { return priceType == PRICE_TYPE.IAP ? iapPrice : CommonUtil.GetNumFromLanguage(price); }
	}

	public string curPriceStr
	{
		get { return priceType == PRICE_TYPE.IAP ? iapPrice : CommonUtil.GetNumFromLanguage(curPrice); }
	}

	public string salePriceStr { get { return CommonUtil.GetNumFromLanguage(SalePrice); } }

	public string GetPackagePriceString()
	{
		return curPriceStr;
	}

	// ---- free goods

	FreeShopItem freeItem { get { return Global.me.shopEvent.freeShop.GetFreeShopItem(id); } }

	public bool isFreeType { get { return freeItem != null; } }

	public bool isFreeNow
	{
		get
		{
			FreeShopItem item = freeItem;
			if (item == null)
				return false;
			item.nextFreeTimer.Elapse();
			return item.nextFreeTimer.remainTick <= 0;
		}
	}

	public string NextFreePurchaseTimeString
	{
		get
		{
			FreeShopItem item = freeItem;
			if (item == null)
				return string.Empty;
			item.nextFreeTimer.Elapse();
			return item.nextFreeTimer.RemainingTimeString;
		}
	}

	/// <summary>
	/// Restarts the wait for the next free purchase from now, towards the time last set.
	/// </summary>
	public void RefreshNextFreePurchaseTime(long now)
	{
		FreeShopItem item = freeItem;
		if (item != null)
			item.nextFreeTimer.Refresh(now);
	}

	// ---- limits, sales and gifts

	public bool IslimitedGoods { get { return limitedGoodsCount > 0; } }
	public int remainLimitedGoods { get { return Mathf.Max(0, limitedGoodsCount - Global.db.GetSales(id)); } }
	public bool IsRemainLimitedGoods { get { return remainLimitedGoods > 0; } }

	/// <summary>
	/// Sold out, or the player's purchase limit reached.
	/// </summary>
	public bool disableLimitBuy
	{
		get
		{
			if (IslimitedGoods && !IsRemainLimitedGoods)
				return true;
			return limitBuyCount > 0 && Global.me.myShop.GetPurchaseCount(id) >= limitBuyCount;
		}
	}

	public bool disableDailyLimitBuy
	{
		get { return dailyPurchaseLimit > 0 && Global.me.myShop.GetPurchaseDailyCount(id) >= dailyPurchaseLimit; }
	}

	public bool isGroupBuying { get { return Global.db.IsGroupBuying(id); } }
	public bool isRefund { get { return isGroupBuying; } }

	/// <summary>
	/// Buyers so far: of the group buying for a refund goods, else of the limited goods.
	/// </summary>
	public int sales { get { return isRefund ? Global.db.GetRefundSales(id) : Global.db.GetSales(id); } }

	public bool isFreeGift { get { return Global.db.IsFreeGift(id); } }
	public List<FreeGiftGoodsData> freeGiftList { get { return Global.db.GetFreeGiftList(id); } }
	public int freeGiftCount { get { return freeGiftList.Count; } }
	public int currentBuyFreeGiftCount { get { return Global.db.GetCurrentBuyFreeGiftList(id, sales).Count; } }

	public bool isRelayGoods { get { return Global.db.GetRelayGoods(id) != null; } }

	public bool isRotationGoods { get { return rotationGoods != null; } }
	public RotationGoodsData rotationGoods { get { return Global.me.rotationGoods.Get(id); } }

	/// <summary>
	/// A refresh goods is on show only in today's group at the step the player has reached.
	/// </summary>
	public bool isActiveRefreshGoods
	{
		get
		{
			RefreshGoodsManager manager = Global.me.myShop.refreshGoodsManager;
			RefreshGoods goods = manager.GetRefreshGoods(id);
			return goods != null && !manager.IsExpired() && goods.step == manager.GetActiveStep();
		}
	}

	public bool IsBundle { get { return bundleID > 0; } }
	public ShopBundleData BundleData { get { return Global.db.GetShopBundle(bundleID); } }

	public bool IsLobbyShopItem { get { return IsIn(SHOP_TYPE.LOBBY); } }
	public bool IsMedalShopItem { get { return IsIn(SHOP_TYPE.MEDAL); } }
	public bool IsCostumeShopItem { get { return category == SHOP_CATEGORY.COSTUME; } }

	bool IsIn(SHOP_TYPE shopType)
	{
		return System.Array.IndexOf(ShopCategory.GetCategorys(shopType), category) >= 0;
	}

	// ---- whether it can be bought

	public bool disable { get { return CheckDisable(); } }

	/// <summary>
	/// Whether the goods cannot be bought: outside its sales period (checkPeriod), past a purchase
	/// limit (checkLimit), or a rotation goods already bought.
	/// </summary>
	public bool CheckDisable(bool checkPeriod = true, bool checkLimit = true)
	{
		if (checkPeriod && !salesPeriod.IsValid())
			return true;
		if (checkLimit && (disableLimitBuy || disableDailyLimitBuy))
			return true;
		return isRotationGoods && !rotationGoods.EnableBuy;
	}

	/// <summary>
	/// Whether the player may buy it now. A goods that cannot be bought shows a notice, which calls
	/// onDisable when closed; a price the player cannot pay shows a notice too.
	/// </summary>
	public bool IsEnableBuy(PopupUI.PopupDelegate onDisable = null)
	{
		if (disable)
		{
			Global.popup.ShowOk(Localization.Get("LIMITEDGOODS_SOLD_OUT"), onDisable);
			return false;
		}
		if (!isFreeNow && GetOwned() < curPrice)
		{
			Global.popup.ShowOk(Localization.Get("SYS_ITEM_LACK"), null);
			return false;
		}
		return true;
	}

	/// <summary>
	/// How much of the price's currency the player has; in-app goods are never short.
	/// </summary>
	int GetOwned()
	{
		switch (priceType)
		{
			case PRICE_TYPE.GOLD: return Global.me.Coin;
			case PRICE_TYPE.CASH: return Global.me.Cash;
			case PRICE_TYPE.FRIENDSHIPPOINT: return Global.me.FriendshipPoint;
			case PRICE_TYPE.CHAOTIC: return Global.me.ChaoticStone;
			case PRICE_TYPE.TROPHY: return Global.me.myPVP.trophy;
			case PRICE_TYPE.ANTIMATTER: return Global.me.shieldLabInfo.Antimatter;
			case PRICE_TYPE.ITEM: return Global.me.GetItemCount(priceTypeValue);
			default: return int.MaxValue;
		}
	}

	/// <summary>
	/// For a package: whether all, some or none of its contents can still be received (owned
	/// costumes are left out).
	/// </summary>
	public ResultBuyPackage CheckBuyPackageItem()
	{
		if (!isPackage)
			return ResultBuyPackage.Ok;
		int count, buyable;
		PackageItemData.GetPackageCount(goodsVal, out count, out buyable);
		if (buyable == 0)
			return ResultBuyPackage.NoBuyAbleCount;
		return buyable < count ? ResultBuyPackage.PartialBuyAbleCount : ResultBuyPackage.Ok;
	}

	// ---- events

	public bool IsPlusOne()
	{
		int eventNo = 0, alpha = 0, limit = 0;
		return Global.me.serverEventManager.IsPlusOne(id, ref eventNo, ref alpha, ref limit);
	}

	/// <summary>
	/// The shop event running on the goods (one-plus-one or one-plus-alpha) and its banner text;
	/// 0 when none.
	/// </summary>
	public EVENT_TYPE GetEventType(ref string eventString)
	{
		int eventNo = 0, alpha = 0, limit = 0;
		ServerEventManager events = Global.me.serverEventManager;
		if (events.IsPlusOne(id, ref eventNo, ref alpha, ref limit))
		{
			eventString = events.GetPlusOneRemain(id);
			return EVENT_TYPE.ONE_PLUS_ONE;
		}
		if (events.IsPlusAlpha(id, ref eventNo, ref alpha, ref limit))
		{
			eventString = alpha.ToString();
			return EVENT_TYPE.ONE_PLUS_ALPHA;
		}
		eventString = string.Empty;
		return 0;
	}

	// ---- lookups

	public static ShopItemData GetShopItemDataWithCostumeId(int costumeId)
	{
		return Find(d => d.goodsType == REWARD_TYPE.COSTUME && d.goodsVal == costumeId);
	}

	/// <summary>
	/// The package goods whose contents are the given package.
	/// </summary>
	public static ShopItemData GetShopItemDataWithGoodsValue(int value)
	{
		return Find(d => d.goodsVal == value && d.isPackage);
	}

	static ShopItemData Find(System.Predicate<ShopItemData> match)
	{
		BetterDictionary<int, ShopItemData>.Enumerator it = Global.db.shopTable.GetEnumerator();
		while (it.MoveNext())
		{
			if (match(it.Current.Value))
				return it.Current.Value;
		}
		return null;
	}

	// ---- loading and saving

	/// <summary>
	/// Reads a goods list reply: "goodsVersion" sets the version and "goodsList" replaces the
	/// table (the server leaves it out when the version is current). With save, the result is kept
	/// in PlayerPrefs.
	/// </summary>
	public static void LoadJson(string text, ref Dictionary<int, ShopItemData> table, ref string version, bool save)
	{
		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			if (!JsonUtil.IsPropertyToken(reader))
				continue;
			if (JsonUtil.IsPropertyName(reader, "goodsVersion"))
				version = JsonUtil.GetValue(reader);
			else if (JsonUtil.IsPropertyName(reader, "goodsList"))
				LoadJson(reader, ref table);
		}
		if (save)
			SaveJson(table, version);
	}

	/// <summary>
	/// Replaces the table with the goods array the reader stands before.
	/// </summary>
	public static void LoadJson(JsonReader reader, ref Dictionary<int, ShopItemData> table)
	{
		Global.db.updatedShop = true;
		table.Clear();
		foreach (ShopItemData data in JsonParser.ParseArray<ShopItemData>(reader))
		{
			data.salesPeriod.Set(data.startTime, data.endTime, WWWUtil.recentNow);
			table[data.id] = data;
		}
	}

	public static bool EnableParseVersion()
	{
		return PlayerPrefs.GetInt(PrefsParseVersion, 0) == ParseVersion;
	}

	public static void LoadLocalJson(ref Dictionary<int, ShopItemData> table, ref string version)
	{
		string text = PlayerPrefs.GetString(PrefsGoodsList, string.Empty);
		if (!string.IsNullOrEmpty(text))
			LoadJson(text, ref table, ref version, false);
	}

	public static void SaveJson(Dictionary<int, ShopItemData> table, string version)
	{
		ShopItemData[] list = new ShopItemData[table.Count];
		table.Values.CopyTo(list, 0);
		StringBuilder sb = new StringBuilder();
		sb.Append("{\"goodsVersion\":\"").Append(version).Append("\",\"goodsList\":");
		sb.Append(JsonParser.ToJsonString(list)).Append('}');
		PlayerPrefs.SetString(PrefsGoodsList, sb.ToString());
		PlayerPrefs.SetInt(PrefsParseVersion, ParseVersion);
		PlayerPrefs.Save();
	}
}
