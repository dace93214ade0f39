/*
 * Shows one free-gift tier: its buyer threshold, its reward icon and text, and activeObj lit once
 * the current buyer count reaches the threshold (threshold 10 with 10 buyers lights it).
 */
using UnityEngine;

public class FreeGiftScrollItem : cUIScrollListBase
{
	public UILabel desc;
	public UILabel rewardDesc;
	public GameObject activeObj;
	public ItemIcon rewardIcon;

	public void SetData(FreeGiftGoodsData data, int buyerNum)
	{
		bool isActive = buyerNum >= data.buyerNum;
		activeObj.SetActive(isActive);
		desc.text = string.Format(Localization.Get("SHOP_FREEGIFT_04"), data.buyerNum);
		rewardIcon.Init(data.reward, false);
		rewardDesc.text = data.reward.desc2;
	}
}
