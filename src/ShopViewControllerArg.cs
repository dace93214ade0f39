/// <summary>
/// Carries which shop, category and item to open; Copy duplicates the four fields into a new
/// instance, and Clear resets them to the lobby shop with nothing selected.
/// </summary>
public class ShopViewControllerArg
{
	public SHOP_TYPE type;
	public SHOP_CATEGORY category;
	public REWARD_TYPE goodsType; // 상품 타입 (GEM,ENERGY)
	public int goodsId;

	public ShopViewControllerArg Copy ()
	{
		return new ShopViewControllerArg () {
			type = type, category = category,
			goodsType = goodsType,
			goodsId = goodsId
		};
	}

	public void Clear ()
	{
		type = SHOP_TYPE.LOBBY;
		category = SHOP_CATEGORY.NONE;
		goodsType = REWARD_TYPE.NONE;
		goodsId = 0;
	}
}
