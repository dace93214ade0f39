/*
 * Shows one alliance contribution reward tier: its name and icon, plus a gauge of the player's
 * contribution toward that tier's expScore.
 */
using UnityEngine;

public class AllianceContributionRewardSlot : cUIScrollListBase
{
	public UILabel name;
	public ItemIcon icons;
	public UISlider gauge;
	public UILabel labelGauge;
	
	public void SetData(AllianceExpRewardData allianceExpRewardData, int contribution)
	{
		if (allianceExpRewardData == null) return;

		// Clamped so the gauge never passes full: a contribution of 150 against an expScore of 100
		// shows 100/100.
		int exp = Mathf.Min(contribution, allianceExpRewardData.expScore);

		if (name) name.text = allianceExpRewardData.rewardData.name;
		if (icons) icons.Init(allianceExpRewardData.rewardData, false);
		if (gauge)
		{
			// An expScore of zero would divide by zero, so the gauge is shown empty instead.
			if (allianceExpRewardData.expScore > 0)
				gauge.value = (float)exp / (float)allianceExpRewardData.expScore;
			else
				gauge.value = 0f;
		}
		if (labelGauge) labelGauge.text = string.Format(Localization.Get("ALLIANCE_43"), exp, allianceExpRewardData.expScore);
	}	
}
