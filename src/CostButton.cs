/*
 * Switches between a free button and a priced button, and colours the price by whether it can be
 * paid. SetData stores the cost and an optional condition, then UpdateLabel sets Clickable and the
 * label colour. Call UpdateLabel again whenever the condition or the player's holdings change.
 */
using UnityEngine;

public class CostButton : MonoBehaviour {

	public GameObject btnNotCost;
	public GameObject btnCost;
	public UITexture IconCost;
	public UILabel lbCost;
	public GameObject heroMapBg;
	
	private RewardData costData;
	public RewardData CostData { get { return costData; } }

	public delegate bool OnCheckCondtion();
	private OnCheckCondtion onCheckCondition;

	private bool clickable;
	public bool Clickable { get { return clickable; } }

	public void SetData(RewardData data, OnCheckCondtion onCheckCondition = null)
    {
        // A null cost or a NONE type counts as free; the method then returns before UpdateLabel,
        // so Clickable keeps its previous value.
        bool isNoCostData = (data == null || data.type == REWARD_TYPE.NONE);
        btnCost.SetActive(!isNoCostData);
        btnNotCost.SetActive(isNoCostData);
		costData = data;
		this.onCheckCondition = onCheckCondition;

		if(btnNotCost.activeSelf)
			return;
		
		if (data != null)
		{
			data.SetTexture(IconCost);
			lbCost.text = CommonUtil.GetNumFromLanguage(data.qty);
			if (heroMapBg != null)
				heroMapBg.SetActive(data.IsHeroMap());
		}
		UpdateLabel();
	}


	public void UpdateLabel()
	{
		Color useColor = new Color(252.0f / 255.0f, 243.0f / 255.0f, 112.0f / 255.0f);
		clickable = true;
		
		// The condition check wins over the holdings check. A failed condition gives gray;
		// otherwise, lacking the cost gives red; else the default colour is used. Only the default
		// case leaves Clickable true.
		if (onCheckCondition != null && !onCheckCondition())
		{
			useColor = Color.gray;
			clickable = false;
		}
		else if(costData !=null && !Global.me.Has(costData, false, "SYS"))
		{
				useColor = Color.red;
				clickable = false;
		}
		lbCost.color = useColor;
	}

}
