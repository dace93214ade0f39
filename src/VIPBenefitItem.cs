/*
 * A list row for one VIP benefit group. SetData shows the label localized from "VIP_" plus the
 * group id and toggles the new marker. A click passes the group id to the stored delegate, which
 * OnDestroy releases.
 */
using UnityEngine;

public class VIPBenefitItem : cUIScrollListBase
{
    public UILabel vipBenefitLabel;
	public GameObject newObj;
    private OnClickDelegate mOnClickDelegate;
    private int mVipGroupId;

    public delegate void OnClickDelegate(int vipGroupId);

    public void SetData(int vipGroupId, OnClickDelegate onClickDelegate, bool attachNew)
    {
        mVipGroupId = vipGroupId;
        mOnClickDelegate = onClickDelegate;

        vipBenefitLabel.text = Localization.Get("VIP_" + mVipGroupId);
		newObj.SetActive (attachNew);
    }

    private void OnClick()
    {
        if (null != mOnClickDelegate)
        {
            mOnClickDelegate(mVipGroupId);
        }
    }

    private void OnDestroy()
    {
        mOnClickDelegate = null;
    }


}
