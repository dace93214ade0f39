/*
 * Shows one group-buying refund tier and marks it as passed, reached or neither by comparing the
 * buyer count with this tier's threshold and the next one.
 */
using UnityEngine;

public class GroupBuyingScrollItem : cUIScrollListBase
{
	public UILabel userDesc;
	public UILabel refundDesc;
	public GameObject buyerNumOver;
	public GameObject buyerNumCurrent;

	enum State
	{
		NONE,
		REACH,
		PASS,
	}

	public void SetData(GroupBuyingRefundData data, GroupBuyingRefundData nextData, int buyerNum)
	{
		userDesc.text = string.Format(Localization.Get("SHOP_JOINT_BUYING_REFUND_COUNT"), data.buyerNum);
		refundDesc.text = string.Format(Localization.Get("SHOP_JOINT_BUYING_REFUND_COUNT_1"), data.refundCash);

		State state = State.NONE;
		// With tiers at 10 and 20: 15 buyers makes the 10 tier REACH and leaves the 20 tier NONE.
		// At 25 buyers, the 10 tier is PASS, and the 20 tier is REACH when it is last, because its
		// nextData is null.
		if (data.buyerNum <= buyerNum)
		{
			if (nextData != null && nextData.buyerNum <= buyerNum)
			{
				state = State.PASS;
			}
			else
			{
				state = State.REACH;
			}
		}

		buyerNumOver.SetActive(state == State.PASS);
		buyerNumCurrent.SetActive(state == State.REACH);
	}
}
