/*
 * Shows a sale's remaining time on a label. It hides itself when the item is missing or disabled,
 * or when the sales period is absent or over. SetData stores the item and the text style and
 * returns Refresh's result, which is true only when the countdown is shown.
 */
using UnityEngine;

public class ShopLimitedTimeOffer : MonoBehaviour {

	public UILabel		remainTime;

	private	ShopItemData	shopItemData;
	private TextType		textType;

	public bool SetData(ShopItemData _shopItemData, TextType _textType)
	{
		shopItemData = _shopItemData;
		textType = _textType;

		return Refresh();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	private bool Refresh()
	{
		if (shopItemData == null || shopItemData.disable == true)
		{
			gameObject.SetActive(false);
			return false;
		}

		if (shopItemData != null && remainTime != null)
		{
			ShopItemPeriod period = shopItemData.salesPeriod;

			if (period != null)
			{
				long remainMS = period.RemainingMilliSeconds;

				if (period.HasNotFinishedPeriod && remainMS > 0)
				{
					if (gameObject.activeSelf == false)
						gameObject.SetActive(true);

					if (textType == TextType.Long)
						remainTime.text = string.Format (Localization.Get("SHOP_01"), TimerManager.GetShortRemainTimeString((int)(remainMS / 1000)));
					else
						remainTime.text = TimerManager.GetShortRemainTimeString((int)(remainMS / 1000));

					return true;
				}
			}

			gameObject.SetActive(false);
		}

		return false;
	}

	public enum TextType
	{
		Short,
		Long,
	}
}
