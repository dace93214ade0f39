/// <summary>
/// Costume entry; ItemId is the costume id, heroData and shopData may each be null and every getter
/// falls back to 0, false or empty.
/// </summary>
public class CostumeData
{
	public int HeroId
	{
		get
		{ 
			if( heroData == null )
			{
				return 0;
			}
			return heroData.heroId;
		}				
	}
	public int HeroGroupId
	{
		get
		{
			if( heroData == null )
			{
				return 0;
			}
			return heroData.HeroGroupId;
		}
	}	
	public int ShopGoodsId
	{
		get
		{
			if( shopData == null )
			{
				return 0;
			}
			return shopData.id;
		}				
	}
	public int ItemId
	{
		set; get;
	}
	public bool IsNew
	{
		get
		{
			return ( shopData != null && shopData.IsNew );
		}
	}	
	
	public bool IsOnSale
	{
		get
		{
			return ( shopData != null && shopData.IsOnSale );
		}
	}
	
	public HeroData heroData = null;

	// ShopData start
	public ShopItemData shopData = null;
	
	public string PriceString
	{
		get
		{
			if( shopData == null )
			{
				return string.Empty;
			}
			return shopData.priceStr;
		}
	}
	// ShopData end
	
	public bool IsFirstBuy
	{
		get
		{
			if( shopData != null && shopData.firstPurchasePrice > 0 )
			{
				return Global.me.IsFirstBuyUniform();
			}			
			return false;
		}
	}
	
	
	/// <summary>
	/// Visible when owned, flagged visible in UniformData, past its sale period, or still enabled
	/// in the shop; checked in that order.
	/// </summary>
	public static bool CanVisible( int heroGroupId, int costumeId )
	{
		// uniform of hero always show
		if ( Global.me.myCostume.HasCostume( heroGroupId, costumeId ) == true )
		{
			return true;
		}
		
		if ( UniformData.IsVisible( costumeId ) == true )
		{
			return true;
		}
		
		ShopItemData shopItemData = ShopItemData.GetShopItemDataWithCostumeId( costumeId );
		if ( shopItemData != null && shopItemData.id > 0 )
		{
			if ( shopItemData.salesPeriod.IsOverPeriod() == true ) // It was on sale. 판매기간이 끝나서 상점에선 사라짐
			{
				return true;
			}
			
			if ( shopItemData.disable == false ) // It is on sale. 판매중이라 없엇다가 상품으로 보여짐
			{
				return true;
			}
		}
		
		return false;		
	}
	public bool CanVisible()
	{
		if ( HasCostume() == true )
		{
			return true;
		}
		
		if ( UniformData.IsVisible( CostumeId ) == true )
		{
			return true;
		}
		
		if ( IsSalePeriodOver() == true ) // It was on sale. 판매기간이 끝나서 상점에선 사라짐
		{
			return true;
		}
		
		if ( IsSelling() == true ) // It is on sale. 판매중이라 없엇다가 상품으로 보여짐
		{
			return true;
		}
		
		return false;
	}
	
	// It is on sale now, 지금 상품으로 팔리고 잇는지 여부, 판매기간이 끝났어도 판매 플래그가 켜져 있으면 팔리고 잇는거임!
	public bool IsSelling()
	{
		if ( shopData != null && shopData.id > 0 && shopData.disable == false  )
		{
			return true;
		}
		
		return false;
	}
	
	// It was on sale. 판매기간이 끝나서 상점에 없엇던거 상품으로 보여짐
	public bool IsSalePeriodOver()
	{
		if ( shopData != null && shopData.id > 0 && shopData.salesPeriod.IsOverPeriod() == true  )
		{
			return true;
		}
		
		return false;
	}
	
	public bool IsEquip()
	{
		return Global.me.myCostume.IsEquipCostume( HeroGroupId, CostumeId );
	}	
	
	public void SetDataForBaseHeroData( HeroData _heroData )
	{
		heroData = _heroData;
	}
	 
	public string GetName()
	{
		if ( heroData != null )
		{
			ItemData itemData = Global.db.GetItemData(ItemId);
			if ( itemData != null)
			{
				return itemData.Name;
			}
		}
		
		return string.Empty;
	}
	
	public bool HasCostume()
	{
		return Global.me.myCostume.HasCostume( HeroGroupId, CostumeId );
	}
	
	public int CostumeId
	{
		get
		{
			return ItemId;
		}
	}
	
	// 상점에서 보여질 수 있는 코스츔인지 여부
	// shopData == null 일경우 visible = false
	// shopData != null 일경우 shopData.visible value 값에 따름
	public bool IsVisibleOnShop
	{
		get
		{
			if ( shopData == null )
			{
				return false;
			}
			return shopData.visible;
		}
	}
	
	/// <summary>
	/// Compares by price only within one price type; across types the gap between the type values
	/// decides. Missing shop data ranks below present shop data, then IsNew, then IsOnSale break
	/// ties.
	/// </summary>
	public int SortCompareByPrice(CostumeData rhs, bool orderByDesc)
	{
              	// 정렬되는 순서 몽땅 여기서 역순으로 바꿔버리기
    		int order = orderByDesc ? -1 : 1;

    		int sum0 = 0;
    		int sum1 = 0;

    		if (shopData != null && rhs.shopData != null)
    		{
    			if (shopData.priceType == rhs.shopData.priceType)
    			{
    				sum0 = shopData.price;
    				sum1 = rhs.shopData.price;
    			}
    			else
    			{
    				sum0 = 101 - (int)shopData.priceType;
    				// This overwrites the previous sum0 while sum1 stays 0, so only the sign of
    				// the type gap counts.
    				sum0 = (int)rhs.shopData.priceType - (int)shopData.priceType;
    			}
    		}
    		else
    		{
    			sum0 = shopData != null ? 1 : 0;
    			sum1 = rhs.shopData != null ? 1 : 0;
    		}

    		if (sum0 == sum1)
    		{
    			sum0 = IsNew ? 1 : 0;
    			sum1 = rhs.IsNew ? 1 : 0;
    		}

    		if (sum0 == sum1)
    		{
    			sum0 = IsOnSale ? 1 : 0;
    			sum1 = rhs.IsOnSale ? 1 : 0;
    		}

    		if (sum0 < sum1)
    			return -order;

    		if (sum0 > sum1)
                     return order;

    		return 0;
    	}
}
