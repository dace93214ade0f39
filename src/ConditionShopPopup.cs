using UnityEngine;

/// <summary>
/// Offers one goods at the right moment: the goods of a condition shop entry (by popup id), or
/// the renewal of a time-limited ability (daily hero map, Tony Stark) that is about to run out.
/// The delegate runs when it closes.
/// </summary>
public class ConditionShopPopup : PopupBase
{
	public UILabel titleLabel;
	public UITexture bgTexture;
	public ShopScrollItem goodsItem;

	public void Show(int popupId, OnDelegate onClose = null)
	{
		ConditionShopData data = Global.db.GetConditionShopData(popupId);
		if (data == null)
		{
			if (onClose != null)
				onClose();
			return;
		}
		titleLabel.text = data.title;
		if (!string.IsNullOrEmpty(data.backImage))
			bgTexture.mainTexture = AssetBundleLoader.Load<Texture>(string.Format("ui/bg/{0}.png", data.backImage));
		ShowGoods(data.goodsId, onClose);
	}

	public void ShowHeroMap(OnDelegate onClose)
	{
		ShowTermGoods(ABILITY.TermHeroMap, onClose);
	}

	public void ShowTonyStark(OnDelegate onClose)
	{
		ShowTermGoods(ABILITY.TermTonyStark, onClose);
	}

	void ShowTermGoods(ABILITY ability, OnDelegate onClose)
	{
		TermAbilityData term = Global.me.termAbilityList.Find(ability);
		ShopItemData goods = term != null ? Global.db.GetShopItemData(term.goodsId) : null;
		titleLabel.text = goods != null ? goods.name : string.Empty;
		ShowGoods(goods != null ? goods.id : 0, onClose);
	}

	void ShowGoods(int goodsId, OnDelegate onClose)
	{
		ShopItemData goods = Global.db.GetShopItemData(goodsId);
		if (goods == null)
		{
			if (onClose != null)
				onClose();
			return;
		}
		Show();
		SetOnCloseDelegate(onClose);
		goodsItem.SetData(goods, OnBuyGoods, null);
	}

	void OnBuyGoods(string text, ShopItemData data, ref bool deleteGoods)
	{
		Global.me.OnBuyGoodsOk(new BuyGoodsResult(text), data);
		deleteGoods = true;
		Hide();
	}
}
