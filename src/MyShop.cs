/*
 * Keeps the player's shop state loaded from server JSON and answers shop queries against it.
 * Lifetime and daily purchase counts are lists of goods id and count. The shared static loader
 * merges into them in place, and lookups read them back by linear search. OnDayChanged empties
 * only the daily list. Relay goods state is a map from group id to purchased step plus a list of
 * activated groups, and both are reloaded whole. The HasNew* methods scan Global.db.shopTable and
 * filter entries by category, then hand each item to HasNew, which checks its flags and compares
 * its price with the player's balance in the matching currency.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MyShop
{
	/// <summary>
	/// One goods id with the purchase count the server reports for it; both purchase lists hold
	/// these.
	/// </summary>
	public class PurchaseLimit
	{
		public int goodsId;

		public int count;
	}

	public List<PurchaseLimit> purchaseLimitList;

	public List<PurchaseLimit> purchaseDailyLimitList;

	/// <summary>
	/// Maps group id to purchased step; filled by LoadPurchasedRelayGoods and read through
	/// GetPurchasedRelayGroodsStep, where a group with no entry reads as step 0.
	/// </summary>
	public Dictionary<int, int> purchasedRelayGoods;

	/// <summary>
	/// Stays null until a loaded array holds at least one int; while it is null,
	/// GetPurchasedRelayGroodsStep treats every group as active.
	/// </summary>
	public List<int> activeRelayGroupList;

	public RefreshGoodsManager refreshGoodsManager = new RefreshGoodsManager();

	public void LoadPurchaseLimitList(LitJson.JsonReader reader)
	{
		LoadPurchaseLimitList(reader, ref purchaseLimitList);
	}

	public void LoadPurchaseDailyLimitList(LitJson.JsonReader reader)
	{
		LoadPurchaseLimitList(reader, ref purchaseDailyLimitList);
	}

	/// <summary>
	/// Only the daily list is emptied, so GetPurchaseDailyCount returns 0 for every goods id until
	/// the next daily load, while lifetime counts are kept.
	/// </summary>
	public void OnDayChanged()
	{
		if (purchaseDailyLimitList != null)
		{
			purchaseDailyLimitList.Clear();
		}
	}

	/// <summary>
	/// Reads objects from an array until ArrayEnd and creates the list on the first object. An
	/// object whose goodsId is already present only overwrites that entry's count, so the list
	/// holds one entry per goods id, and entries absent from the input are left as they were.
	/// </summary>
	private static void LoadPurchaseLimitList(LitJson.JsonReader reader, ref List<PurchaseLimit> list)
	{
		PurchaseLimit purchaseLimit = null;
		while (reader.Read())
		{
			switch (reader.Token)
			{
			case LitJson.JsonToken.ObjectStart:
				purchaseLimit = new PurchaseLimit();
				break;
			case LitJson.JsonToken.ObjectEnd:
			{
				if (list == null)
				{
					list = new List<PurchaseLimit>();
				}
				bool found = false;
				int count = list.Count;
				for (int i = 0; i < count; i++)
				{
					if (list[i].goodsId == purchaseLimit.goodsId)
					{
						list[i].count = purchaseLimit.count;
						found = true;
						break;
					}
				}
				if (!found)
				{
					list.Add(purchaseLimit);
				}
				break;
			}
			// Unknown property names are ignored.
			case LitJson.JsonToken.PropertyName:
				switch (JsonUtil.GetPropertyName(reader))
				{
				case "goodsID":
					purchaseLimit.goodsId = JsonUtil.GetValueInt(reader);
					break;
				case "cnt":
					purchaseLimit.count = JsonUtil.GetValueInt(reader);
					break;
				}
				break;
			// ArrayEnd ends the load, so the caller resumes reading after the array.
			case LitJson.JsonToken.ArrayEnd:
				return;
			}
		}
	}

	/// <summary>
	/// Linear search; a goods id with no entry, or a list never loaded, gives 0.
	/// </summary>
	public int GetPurchaseCount(int goodsId)
	{
		if (purchaseLimitList != null)
		{
			int count = purchaseLimitList.Count;
			for (int i = 0; i < count; i++)
			{
				if (purchaseLimitList[i].goodsId == goodsId)
				{
					return purchaseLimitList[i].count;
				}
			}
		}
		return 0;
	}

	public int GetPurchaseDailyCount(int goodsId)
	{
		if (purchaseDailyLimitList != null)
		{
			int count = purchaseDailyLimitList.Count;
			for (int i = 0; i < count; i++)
			{
				if (purchaseDailyLimitList[i].goodsId == goodsId)
				{
					return purchaseDailyLimitList[i].count;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// For RECOMMEND, an item qualifies if it has a nonzero suggest value, is shown in RECOMMEND,
	/// or is recommend-only goods. For any other category it must be shown in that category and
	/// must not be recommend-only, and for REFRESH_PACKAGE it must also be active refresh goods.
	/// Returns true at the first qualifying item that HasNew accepts.
	/// </summary>
	public bool HasNewItem(SHOP_CATEGORY category)
	{
		BetterDictionary<int, ShopItemData>.Enumerator enumerator = Global.db.shopTable.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ShopItemData shopItem = enumerator.Current.Value;
			if (category == SHOP_CATEGORY.RECOMMEND)
			{
				if (shopItem.suggest == 0 && shopItem.showCategory != category && !shopItem.isRecommendCategoryOnlyGoods)
				{
					continue;
				}
			}
			else
			{
				if (shopItem.showCategory != category)
				{
					continue;
				}
				if (category == SHOP_CATEGORY.REFRESH_PACKAGE && !shopItem.isActiveRefreshGoods)
				{
					continue;
				}
				if (shopItem.isRecommendCategoryOnlyGoods)
				{
					continue;
				}
			}
			if (HasNew(shopItem))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Applies the non-recommend filter of HasNewItem for each category in the list. A RECOMMEND
	/// entry here matches only items whose showCategory is RECOMMEND, because suggest is not
	/// consulted.
	/// </summary>
	public bool HasNewShopItem(SHOP_CATEGORY[] categorylist)
	{
		BetterDictionary<int, ShopItemData>.Enumerator enumerator = Global.db.shopTable.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ShopItemData shopItem = enumerator.Current.Value;
			for (int i = 0; i < categorylist.Length; i++)
			{
				if (categorylist[i] != shopItem.showCategory)
				{
					continue;
				}
				if (categorylist[i] == SHOP_CATEGORY.REFRESH_PACKAGE && !shopItem.isActiveRefreshGoods)
				{
					continue;
				}
				if (categorylist[i] != SHOP_CATEGORY.RECOMMEND && shopItem.isRecommendCategoryOnlyGoods)
				{
					continue;
				}
				if (HasNew(shopItem))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Single-category form of HasNewShopItem, with the same filters.
	/// </summary>
	public bool HasNewTokenItem(SHOP_CATEGORY category)
	{
		BetterDictionary<int, ShopItemData>.Enumerator enumerator = Global.db.shopTable.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ShopItemData shopItem = enumerator.Current.Value;
			if (category == shopItem.showCategory)
			{
				if (category == SHOP_CATEGORY.REFRESH_PACKAGE && !shopItem.isActiveRefreshGoods)
				{
					continue;
				}
				if (category != SHOP_CATEGORY.RECOMMEND && shopItem.isRecommendCategoryOnlyGoods)
				{
					continue;
				}
				if (HasNew(shopItem))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Checks run in order: a missing, daily-limit-disabled or disabled item is never new. A free
	/// item is new even when its purchase limit is reached, because isFreeNow is tested before
	/// disableLimitBuy.
	/// </summary>
	public bool HasNew(ShopItemData shopItem)
	{
		if (shopItem == null)
		{
			return false;
		}
		if (shopItem.disableDailyLimitBuy)
		{
			return false;
		}
		if (shopItem.disable)
		{
			return false;
		}
		if (shopItem.isFreeNow)
		{
			return true;
		}
		if (shopItem.disableLimitBuy)
		{
			return false;
		}
		// An item counts as new when the player can afford it; the balance is cast to float and
		// compared with price, so 120 points against a price of 100 gives true. Other price types
		// fall through to the rotation and limited-goods checks.
		switch (shopItem.priceType)
		{
		case PRICE_TYPE.FRIENDSHIPPOINT:
			if ((float)Global.me.FriendshipPoint >= shopItem.price)
			{
				return true;
			}
			break;
		case PRICE_TYPE.CHAOTIC:
			if ((float)Global.me.ChaoticStone >= shopItem.price)
			{
				return true;
			}
			break;
		case PRICE_TYPE.TROPHY:
			if ((float)Global.me.myPVP.trophy >= shopItem.price)
			{
				return true;
			}
			break;
		case PRICE_TYPE.ITEM:
			if ((float)Global.me.GetItemCount(shopItem.priceTypeValue) >= shopItem.price)
			{
				return true;
			}
			break;
		}
		if (shopItem.isRotationGoods && shopItem.rotationGoods.EnableBuy)
		{
			return true;
		}
		if (shopItem.IslimitedGoods && shopItem.IsRemainLimitedGoods)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// An isn of -1 skips the inventory lookup; any other value must name an item in the inventory,
	/// or the method returns false without a popup. A failed stage-unlock check shows a popup
	/// before returning false.
	/// </summary>
	public bool ValidateToSell(long isn = -1L)
	{
		if (isn != -1)
		{
			MyItem item = Global.me.inventory.GetItem(isn);
			if (item == null)
			{
				return false;
			}
		}
		int itemSellUnlockStageId = Global.constant.ItemSellUnlockStageId;
		if (!Global.me.stagePlayInfo.IsStageOpened(itemSellUnlockStageId))
		{
			Global.popup.ShowOk(Localization.Get("ITEM_SELL_UNLOCK"));
			return false;
		}
		return true;
	}

	/// <summary>
	/// Reads an array of {groupID, step}. groupId and step are not reset between objects, so a missing
	/// field inherits the previous object's value. Where a group id repeats, only the first object
	/// is kept.
	/// </summary>
	public void LoadPurchasedRelayGoods(LitJson.JsonReader reader)
	{
		// Clearing first makes each load replace the whole map; the dictionary itself is created
		// only at the first ObjectEnd.
		if (purchasedRelayGoods != null)
		{
			purchasedRelayGoods.Clear();
		}
		int groupId = 0;
		int step = 0;
		while (reader.Read())
		{
			switch (reader.Token)
			{
			case LitJson.JsonToken.ObjectEnd:
				if (purchasedRelayGoods == null)
				{
					purchasedRelayGoods = new Dictionary<int, int>();
				}
				if (!purchasedRelayGoods.ContainsKey(groupId))
				{
					purchasedRelayGoods.Add(groupId, step);
				}
				break;
			case LitJson.JsonToken.PropertyName:
				switch (JsonUtil.GetPropertyName(reader))
				{
				case "groupID":
					groupId = JsonUtil.GetValueInt(reader);
					break;
				case "step":
					step = JsonUtil.GetValueInt(reader);
					break;
				}
				break;
			case LitJson.JsonToken.ArrayEnd:
				return;
			}
		}
	}

	/// <summary>
	/// Returns -1 when an activated-group list exists and lacks the group, the stored step when one
	/// was loaded, and 0 otherwise. With active groups [3] and a stored step of 2 for group 5,
	/// group 5 gives -1 and group 3 gives 0.
	/// </summary>
	public int GetPurchasedRelayGroodsStep(int groupId)
	{
		if (activeRelayGroupList != null && !activeRelayGroupList.Contains(groupId))
		{
			return -1;
		}
		if (purchasedRelayGoods == null)
		{
			return 0;
		}
		if (purchasedRelayGoods.ContainsKey(groupId))
		{
			return purchasedRelayGoods[groupId];
		}
		return 0;
	}

	/// <summary>
	/// Replaces the activated-group list with the ints in the array. Once an earlier load has
	/// created the list, an empty array leaves it empty rather than null, so every group then reads
	/// as inactive (-1).
	/// </summary>
	public void LoadRelayActivatedGroupList(LitJson.JsonReader reader)
	{
		if (activeRelayGroupList != null)
		{
			activeRelayGroupList.Clear();
		}
		while (reader.Read())
		{
			switch (reader.Token)
			{
			case LitJson.JsonToken.Int:
				if (activeRelayGroupList == null)
				{
					activeRelayGroupList = new List<int>();
				}
				activeRelayGroupList.Add(JsonUtil.GetValueInt(reader));
				break;
			case LitJson.JsonToken.ArrayEnd:
				return;
			}
		}
	}
}
