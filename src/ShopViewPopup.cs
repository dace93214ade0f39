using UnityEngine;

/// <summary>
/// The shop over a battle screen, to buy what is missing without leaving it: the goods of the
/// category asked for, in the shop popup (ShopPopup). The shop type and goods type only say where
/// the category comes from.
/// </summary>
public class ShopViewPopup : MonoBehaviour
{
	public void Show(SHOP_TYPE type, SHOP_CATEGORY category, REWARD_TYPE goodsType)
	{
		ShopPopup.Show(() => ShopViewController.GetGoods(category), Localization.Get("SHOP_CATEGORY_" + (int)category));
	}
}
