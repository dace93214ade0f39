/*
 * Shows the VIP level and spending progress toward the next level, and refreshes on Start and on
 * each VIP_CHANGED event registered in Awake.
 */
using UnityEngine;

public class ShopVIPInfo : MonoBehaviour
{
	public UISlider expSlider;
	public UILabel expLabel;
	public UILabel levelLabel;

	void Awake ()
	{
		Global.Event.addEventListener (CUSTOM_EVENT.VIP_CHANGED, gameObject, "OnEventVIPChanged", 9999999);
	}

	void Start ()
	{
		UpdateData ();
	}

	public void UpdateData ()
	{
		VIPSystem vip = Global.me.vipSystem;

		if(levelLabel != null) {
			levelLabel.text = string.Format ("{0} {1}", Localization.Get ("VIP_1"), vip.Level); // Vip 레벨 표시
		}

		// 슬라이더 구하기
		int maxConsumption = 0;
		if (vip.Level >= vip.LevelMax) 
		{
			// 최고 레벨일때
			expSlider.value = 1f;
			// At max level, the label's denominator is the top level's requirement.
			maxConsumption = Global.db.GetVipRequiredConsumptionByLevel(vip.LevelMax);
		} else {
			// A zero target leaves the slider empty rather than dividing by zero; 300 of 1000
			// gives 0.3.
			if (vip.nextComsumption != 0) {
				expSlider.value = (float)vip.currentConsumption / (float)vip.nextComsumption;
			} else {
				expSlider.value = 0f;
			}			
			maxConsumption = vip.nextComsumption;
		}
		expLabel.text = string.Format ("{0} / {1}", vip.currentConsumption, maxConsumption);
	}

	public void OnClickShowBenefit ()
	{
		// 혜택보기 팝업
		Global.GetPrefab<VIPBenefitPopup>().Show ();
	}

	void OnEventVIPChanged (CustomEvent e)
	{
		UpdateData ();
	}
}
