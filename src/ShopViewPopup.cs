/// <summary>
/// The shop over a battle screen (to buy what is missing without leaving it).
/// </summary>
public class ShopViewPopup : PopupBase
{
	public ShopViewController shopView;

	public void Show(SHOP_TYPE type, SHOP_CATEGORY category, REWARD_TYPE goodsType)
	{
		ShopViewController.Arg.Clear();
		ShopViewController.Arg.type = type;
		ShopViewController.Arg.category = category;
		ShopViewController.Arg.goodsType = goodsType;
		base.Show();
		shopView.InitLayout();
	}
}
