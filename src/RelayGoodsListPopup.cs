/*
 * Fills a popup with the relay goods of one group in step order, skipping items with no shop data
 * or that are disabled. A "next" separator prefab is placed between consecutive shown items, and
 * package goods use their own prefab. The grid then scrolls toward the requested step.
 */
using UnityEngine;
using System.Collections.Generic;

public class RelayGoodsListPopup : PopupBase
{
	public UIScrollView scrollView;
	public UICustomGrid grid;
	public GameObject defaultPrefab;
	public GameObject packagePrefab;
	public GameObject nextPrefab;
	
	public void Show( int groupID , int nextStep)
	{
		base.Show();
		Refresh(groupID , nextStep);
	}	
	
	public void Refresh( int groupID , int nextStep)
	{
		List<RelayGoods> goodsList = Global.db.relayGoodsList;
		// With no relay goods at all, the popup closes immediately.
		if( goodsList == null || goodsList.Count == 0 ) 
		{ 
			OnClickCancel();
			return;
		}

		List<RelayGoods> itemList = new List<RelayGoods>();
		for( int i=0; i<goodsList.Count; ++i )
			if( goodsList[i].groupID == groupID )
				itemList.Add(goodsList[i]);
		itemList.Sort((RelayGoods lhs, RelayGoods rhs) => { 
			return lhs.stepID.CompareTo(rhs.stepID); 
		} );
		
		int index = 0;
		grid.ClearChildAll();
		for( int i=0; i<itemList.Count; ++i )
		{
			RelayGoods relayGoods = itemList[i];
			
			ShopItemData data = Global.db.GetShopItemData( relayGoods.goodsId );
			if( data == null || data.CheckDisable(true) ) continue;
			
			// A separator is added before every shown item except the first.
			if( index > 0 )
				grid.AddChildWithPrefab(nextPrefab);

			GameObject prefab = data.isPackage ? packagePrefab : defaultPrefab;
					
			GameObject childObj = grid.AddChildWithPrefab( prefab );
			if( childObj != null )
			{
				ShopGoodsGridItem item = childObj.GetComponent<ShopGoodsGridItem>();
				if( item != null )
					item.SetData( data );

				++index;
			}
		}
		
		// Items and separators alternate, so step 3 maps to child index 4.
		grid.ScrollToItem((nextStep-1) * 2);
	}
}
