/*
 * Tracks the dimension shop's stocked item ids, purchased goods ids and refresh timer.
 */
using System;
using System.Collections.Generic;

public class MyDimensionShopInfo
{
	string						dimensionShopVersion_ = "0";

	public List<int>			storeItemList = new List<int>();
	public List<int>			purchaseList = new List<int>();
	public TimerData 			dimensionShopRefreshTimer = new TimerData();

	public string dimensionShopVersion {
		get { return dimensionShopVersion_; }
		set { 
			// Only a changed version restarts the timer; the initial "0" means assigning "0" does
			// nothing, and Convert.ToInt64 throws on a non-numeric version.
			if( dimensionShopVersion_.Equals(value) == false ) {
				dimensionShopVersion_ = value;
				dimensionShopRefreshTimer.Setup( WWWUtil.recentNow, Convert.ToInt64( value), false);
			}
		}
	}
	
	// 구매 여부 확인
	public bool IsPurchaseItem(int goodsId)
	{
		for( int i = 0 ; i < purchaseList.Count ; ++i )
		{
			if( purchaseList[i] == goodsId )		return true;
		}
		return false;
	}		

	// 구매 등록
	public void AddPurchasItem(int goodsId)
	{
 		// The linear scan keeps purchaseList free of duplicates.
 		if( IsPurchaseItem( goodsId ) == false )
		{
			purchaseList.Add(goodsId );
		}
	}		
}
