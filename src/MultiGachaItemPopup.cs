using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The results of a multiple draw in the shop, with a button to draw again. It belongs to the shop
/// screens: hidden while another screen is up (CheckHide) and shown again on coming back
/// (CheckShow).
/// </summary>
public class MultiGachaItemPopup : AbstractPopupUI_NonDestroy<MultiGachaItemPopup>
{
	public delegate void OnBuyDelegate(BuyGoodsResult result, ShopItemData data);

	public UIReuseScrollView scrollView;
	public ShopGoodsPrice price;

	ShopItemData goods;
	OnBuyDelegate onBuy;
	readonly List<RewardData> rewards = new List<RewardData>();
	bool hiddenByScene;

	/// <summary>
	/// results are the draws; onBuy takes the reply of a new draw; onClose runs when the popup is
	/// closed. prevHeroList holds the heroes owned before the draw (their draws show as repeats).
	/// </summary>
	public static void Show(ShopItemData goods, OnBuyDelegate onBuy, List<RandomPickResult> results, OnCloseDelegate onClose, List<int> prevHeroList)
	{
		instance.Show_(goods, onBuy, results, onClose, prevHeroList);
	}

	void Show_(ShopItemData goods, OnBuyDelegate onBuy, List<RandomPickResult> results, OnCloseDelegate onClose, List<int> prevHeroList)
	{
		this.goods = goods;
		this.onBuy = onBuy;
		hiddenByScene = false;
		SetOnCloseDelegate(onClose);
		OnShow();

		rewards.Clear();
		foreach (RandomPickResult result in results)
		{
			RewardData reward = result.reward;
			reward.highlight = reward.type == REWARD_TYPE.HERO && (prevHeroList == null || !prevHeroList.Contains(reward.value));
			rewards.Add(reward);
		}
		scrollView.Init(rewards.Count, (item, index) =>
		{
			ItemRewardSlot content = item.GetContent<ItemRewardSlot>();
			if (content != null && rewards.Valid(index))
				content.SetData(rewards[index]);
		}, null, true);
		if (price != null)
			price.SetPrice(goods);
	}

	public static void CheckShow()
	{
		if (IsExist() && instance.hiddenByScene)
		{
			instance.hiddenByScene = false;
			instance.OnShow();
		}
	}

	public static void CheckHide()
	{
		if (IsOpen())
		{
			instance.HidePopup();
			instance.hiddenByScene = true;
		}
	}

	public void OnClickBuyAgain()
	{
		if (goods != null && goods.IsEnableBuy())
			Global.packetTransfer.BuyGoods(gameObject, goods.id);
	}

	void BuyGoodsOk(BuyGoodsResult result)
	{
		OnClose();
		if (onBuy != null)
			onBuy(result, goods);
	}
}
