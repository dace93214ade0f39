/*
 * A limited-goods panel that shows its item just as the base panel does.
 */
using UnityEngine;

public class ShopLimitedGoodsPanel : ShopGoodsPanelBase
{
	public override void Show (ShopItemData goodsData)
	{
		base.Show (goodsData);
	}
}
