/*
 * Popup for the shield lab's antimatter generator. On Show it writes the level and the production
 * rate once, then starts a coroutine that rereads the stored amount every second to update its
 * label and fill bar.
 */
using UnityEngine;
using System.Collections;

public class ShieldAntimatterGeneratorPopup : PopupBase
{
	public UILabel lbTitle;
	public UISprite spriteMachine;
	
	public UILabel lbGenerateAmount;
	public UILabel lbGenerateSave;
	public UIProgressBar spriteSaveAmount;

	public override void Show()
	{
		base.Show();
		AntimatterGenerateData data = Global.me.shieldLabInfo.AntimatterGenerateData;

		if (lbTitle)
			lbTitle.text = string.Format(Localization.Get("MACHINE_ANTIMATTER_2"), data.level);

		if (lbGenerateAmount)
			lbGenerateAmount.text = string.Format(Localization.Get("LAB_ANTIMATTER_GENERATE_VALUE"), data.productAmount, data.minute);
		
		InitUpdateGenerateAmountInfo();
	}
	
	IEnumerator UpdateGenerateAmountInfo_Routine()
	{
		WaitForSeconds w = new WaitForSeconds(1f);
		while (true)
		{
			if (lbGenerateSave)
				lbGenerateSave.text = string.Format(Localization.Get("LAB_ANTIMATTER_SAVE_VALUE"), Global.me.shieldLabInfo.AntimatterProductAmount, Global.me.shieldLabInfo.AntimatterProductAmountMax);
			
			if (spriteSaveAmount)
			{
				// The fill is the stored amount over the capacity, so 30 of 120 gives a bar at
				// 0.25.
				float fillAmt = (float)Global.me.shieldLabInfo.AntimatterProductAmount / (float)Global.me.shieldLabInfo.AntimatterProductAmountMax;
				spriteSaveAmount.value = fillAmt;
			}

			yield return w;
		}
	}
	
	void InitUpdateGenerateAmountInfo()
	{
		// Stopping by name before starting keeps repeated Show calls from running several refresh
		// loops at once.
		StopCoroutine("UpdateGenerateAmountInfo_Routine");
		StartCoroutine("UpdateGenerateAmountInfo_Routine");
	}
}
