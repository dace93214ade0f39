/*
 * Tracks the shop's event state. It holds the free-shop list, per-event purchase counts for
 * first-purchase events, and a rotating queue of banner strings. Purchase counts come from a JSON
 * array and are merged into a map from event ID to per-goods entries. That map is then used to
 * answer buy-limit and count queries. The on-sale, one-plus-one, costume and rotation checks each
 * scan the global shop table. UpdateBannerQueue combines their results into localized banner
 * lines, which GetBannerString cycles through by index.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class PurchaseEventData
{
	public int goodsID;
	public int buyCount;
}

public class ShopEvent
{
	public FreeShop freeShop = new FreeShop();
	
	private List< string > bannerQueue_ = new List<string>();
	
	/// <summary>
	/// Maps an event ID to a list with at most one entry per goods ID, because
	/// AddFirstPurchaseEventList updates an existing entry instead of adding a second one.
	/// </summary>
	private Dictionary<int, List<PurchaseEventData>> firstPurchaseEventList = new Dictionary<int, List<PurchaseEventData>>();
	
	public ShopEvent()
	{
	}
	
	/// <summary>
	/// The map is not cleared here, so loaded records are merged into existing ones. Fields are
	/// reset at each object start, so a property missing from an object is recorded as 0.
	/// </summary>
	public void LoadFirstPurchaseEventList(JsonReader reader)
	{
		int eventId = 0;
		int goodsId = 0;
		int buycount = 0;
		
		while (reader.Read())
		{
			if (JsonUtil.IsArrayEndToken(reader))
			{
				break;
			}
			else if (JsonUtil.IsObjectStartToken(reader))
			{
				goodsId = 0;
				eventId = 0;
				buycount = 0;
			}
			else if (JsonUtil.IsObjectEndToken(reader))
			{
				AddFirstPurchaseEventList(eventId, goodsId, buycount);
			}
			else if (JsonUtil.IsPropertyToken(reader))
			{
				string key = JsonUtil.GetPropertyName(reader);
				
				if (key.Equals("goodsID"))
				{
					goodsId = JsonUtil.GetValueInt(reader);
				}
				else if (key.Equals("eventID"))
				{
					eventId = JsonUtil.GetValueInt(reader);
				}
				else if (key.Equals("buyCount"))
				{
					buycount = JsonUtil.GetValueInt(reader);
				}
			}
		}
	}
	
	/// <summary>
	/// Creates the event's list on first use and then upserts by goods ID. A repeated goods ID
	/// overwrites its count rather than adding to it.
	/// </summary>
	public void AddFirstPurchaseEventList(int eventId, int goodsId, int buycount)
	{
		List<PurchaseEventData> eventList = null;	
		
		if (!firstPurchaseEventList.ContainsKey(eventId))
		{
			eventList = new List<PurchaseEventData>();
			firstPurchaseEventList.Add(eventId, eventList);
		}
		else
		{
			eventList = firstPurchaseEventList[eventId];
		}
		
		for (int i = 0; i < eventList.Count; i++)
		{
			if (eventList[i].goodsID == goodsId)
			{
				eventList[i].buyCount = buycount;
				return;
			}
		}
		
		PurchaseEventData evnetData = new PurchaseEventData();
		evnetData.goodsID = goodsId;
		evnetData.buyCount = buycount;

		eventList.Add(evnetData);		
	}
	
	/// <summary>
	/// Goods with no record count as buyable, and a limit of 0 means no limit. For example, a count
	/// of 2 against a limit of 3 returns true, while 3 against 3 returns false.
	/// </summary>
	public bool BuyableFirstPurchaseEventList(int eventId, int goodsId, int limitCount)
	{
		if (firstPurchaseEventList.ContainsKey(eventId))
		{
			List<PurchaseEventData> eventList = firstPurchaseEventList[eventId];
			
			if (null == eventList)
			{
				return false;
			}
			
			for (int i = 0; i < eventList.Count; i++)
			{
				if (eventList[i].goodsID == goodsId)
				{
					return (eventList[i].buyCount < limitCount || limitCount == 0);
				}
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Returns 0 when either the event or the goods has no record.
	/// </summary>
	public int GetFirstPurchaseEventBuyCount(int eventId, int goodsId)
	{
		// 구매 횟수를 리턴함.
		if (firstPurchaseEventList.ContainsKey(eventId))
		{
			List<PurchaseEventData> eventList = firstPurchaseEventList[eventId];

			if (null == eventList)
			{
				return 0;
			}
			
			for (int i = 0; i < eventList.Count; i++)
			{
				if (eventList[i].goodsID == goodsId)
				{
					return eventList[i].buyCount;
				}
			}
		}
		
		return 0;
	}
	
	public bool IsLobbyShopOnSale()
	{
		BetterDictionary<int, ShopItemData>.Enumerator i = Global.db.shopTable.GetEnumerator();
		
		while (i.MoveNext())
		{
			if (i.Current.Value.IsLobbyShopItem)
			{
				if (i.Current.Value.IsOnSale)
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Gathers the localized category names of lobby items that are on sale and not disabled by
	/// CheckDisable(true, false), with duplicates skipped. The result also counts any names that
	/// were already in the list.
	/// </summary>
	public bool IsLobbyShopOnSale(ref List<string> categories)
	{
		if (null != categories)
		{
			BetterDictionary<int, ShopItemData>.Enumerator i = Global.db.shopTable.GetEnumerator();
			
			while (i.MoveNext())
			{
				ShopItemData shopItemData = i.Current.Value;
				
				if (shopItemData.IsLobbyShopItem)
				{
					if (shopItemData.IsOnSale)
					{
						if (!shopItemData.CheckDisable(true, false))
						{
							string category = Localization.Get(string.Format("SHOP_CATEGORY_{0}", (int)i.Current.Value.category));

							if (!categories.Contains(category))
							{
								categories.Add(category);
							}
						}
					}
				}
			}
		
			return (categories.Count > 0);
		}
		
		return false;
	}
	
	public bool IsMedalShopOnSale()
	{
		BetterDictionary<int, ShopItemData>.Enumerator i = Global.db.shopTable.GetEnumerator();
		
		while (i.MoveNext())
		{
			if (i.Current.Value.IsMedalShopItem)
			{
				if (i.Current.Value.IsOnSale)
				{
					// Medal items must also be visible, unlike the lobby check above.
					if (i.Current.Value.visible)
						return true;
				}
			}
		}
		
		return false;
	}
	
	public bool IsCostumeShopOnSale(bool forAlram)
	{
		BetterDictionary<int, ShopItemData>.Enumerator i = Global.db.shopTable.GetEnumerator();
		
		// In alarm mode, returning false as soon as an owned item is found means the owned check
		// wins over any other item that is on sale.
		if (forAlram == true)
		{
			// 보유/장착 등으로 인해 보이지는 않지만 현재 판매하고 있는 의상 그룹 ID를 가지고 있으면 알림표시를 뺀다.
			bool foundSomthingOnSale = false;
			while (i.MoveNext())
			{
				ShopItemData shopItemData = i.Current.Value;
				
				if (shopItemData.IsCostumeShopItem)
				{
					if (shopItemData.IsOnSale)
					{
						if(false == shopItemData.disable)
						{
							foundSomthingOnSale = true;
							if (Global.me.myCostume.HasCostume(shopItemData.goods.value))
							{
								return false;
							}
						}
					}
				}
			}
			return foundSomthingOnSale;
		}
		else
		{
			// In banner mode, the answer is true only if an enabled costume on sale is not yet
			// owned.
			while (i.MoveNext())
			{
				ShopItemData shopItemData = i.Current.Value;
				
				if (shopItemData.IsCostumeShopItem)
				{
					if (shopItemData.IsOnSale)
					{
						if(false == shopItemData.disable)
						{
							if (false == Global.me.myCostume.HasCostume(shopItemData.goods.value))
							{
								return true;
							}
						}
					}
				}
			}

			return false;
		}
	}
	
	public bool IsCostumeShopHasNewItem(bool forAlram)
	{
		BetterDictionary<int, ShopItemData>.Enumerator i = Global.db.shopTable.GetEnumerator();
		
		while (i.MoveNext())
		{
			ShopItemData shopItemData = i.Current.Value;
			
			if (shopItemData.IsCostumeShopItem)
			{
				if (shopItemData.IsNew && false == shopItemData.disable)
				{
					if (false == Global.me.myCostume.HasCostume(shopItemData.goods.value))
				 	{
						return true;
					}
				}
			}
		}
			
		return false;
	}
	
	public bool IsLobbyShopOnePlusOne()
	{
		BetterDictionary<int, ShopItemData>.Enumerator i = Global.db.shopTable.GetEnumerator();
		
		while (i.MoveNext())
		{
			if (i.Current.Value.IsLobbyShopItem)
			{
				if (i.Current.Value.IsPlusOne())
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	public bool IsLobbyShopOnePlusOne(ref List<string> categories)
	{
		if (null != categories)
		{
			BetterDictionary<int, ShopItemData>.Enumerator i = Global.db.shopTable.GetEnumerator();
			
			while (i.MoveNext())
			{
				if (i.Current.Value.IsLobbyShopItem)
				{
					if (i.Current.Value.IsPlusOne())
					{
						string category = Localization.Get(string.Format("SHOP_CATEGORY_{0}", (int)i.Current.Value.category));

						if (!categories.Contains(category))
						{
							categories.Add(category);
						}
					}
				}
			}
		
			return (categories.Count > 0);
		}
		
		return false;
	}
	
	/// <summary>
	/// Collects item names rather than categories, and it covers any rotation goods whose rotation
	/// entry allows buying, without checking for lobby items.
	/// </summary>
	public bool IsLobbyShopRotationGoods(ref List<string> names)
	{
		if (null != names)
		{
			BetterDictionary<int, ShopItemData>.Enumerator i = Global.db.shopTable.GetEnumerator();
			
			while (i.MoveNext())
			{
				if (i.Current.Value.isRotationGoods)
				{
					if (i.Current.Value.rotationGoods.EnableBuy)
					{
						string name = i.Current.Value.name;

						if (!names.Contains(name))
						{
							names.Add(name);
						}
					}
				}
			}
		
			return (names.Count > 0);
		}
		
		return false;
	}
	
	public bool IsBannerQueueEmpty()
	{
		return (bannerQueue_.Count == 0);
	}
	
	/// <summary>
	/// Rebuilds the queue from scratch in a fixed order. The order is new costumes, costumes on
	/// sale, one line per one-plus-one category, one line per on-sale category, and then one line
	/// per rotation-goods name.
	/// </summary>
	public void UpdateBannerQueue()
	{
		bannerQueue_.Clear();
		
		if (IsCostumeShopHasNewItem(false))
		{
			bannerQueue_.Add(Localization.Get("BANNER_COSTUME_NEW"));
		}

		if (IsCostumeShopOnSale(false))
		{
			bannerQueue_.Add(Localization.Get("BANNER_COSTUME_ONSALE"));
		}
		
		List<string> categoryNamesOnePlusOne = new List<string>();
		
		if (IsLobbyShopOnePlusOne(ref categoryNamesOnePlusOne))
		{
			foreach (string name in categoryNamesOnePlusOne)
			{
				bannerQueue_.Add(string.Format(Localization.Get("BANNER_SHOP_PLUS_ONE"), name));
			}
		}
			
		List<string> categoryNamesOnSale = new List<string>();
		
		if (IsLobbyShopOnSale(ref categoryNamesOnSale))
		{
			foreach (string name in categoryNamesOnSale)
			{
				bannerQueue_.Add(string.Format(Localization.Get("BANNER_SHOP_ONSALE"), name));
			}
		}
		
		List<string> categoryNamesRotation = new List<string>();

		if (IsLobbyShopRotationGoods(ref categoryNamesRotation))
		{
			foreach (string name in categoryNamesRotation)
			{
				bannerQueue_.Add(string.Format(Localization.Get("SHOP_ROTATE_4"), name));
			}
		}
	}
	
	public string GetBannerString(int any)
	{
		if (bannerQueue_.Count <= 0)
			return string.Empty;
		
		// The index wraps around the queue. For example, with 5 entries an index of 7 returns
		// entry 2, so a caller can pass a counter that keeps rising.
		return bannerQueue_[any % bannerQueue_.Count];
	}
	
	/// <summary>
	/// The checks run in order, and the first true result ends the method.
	/// </summary>
	public bool HasCostumeShopEventAlram()
	{
		if (Global.me.myCostume.CountAlramHeroGrouId() > 0)
			return true;
		
		if (IsCostumeShopHasNewItem(true))
			return true;
				
		if (IsCostumeShopOnSale(true))
			return true;
		
		return false;
	}
}
