/*
 * One selectable hidden stage row: shows the stage name and recommended level range, enables the
 * battle button only for opened stages, and passes a battle click to the callback given in
 * SetData.
 */
using UnityEngine;


public class HiddenStageSelectScrollItem : cUIScrollListBase
{
	public UILabel stageName;
	public UILabel recommandedLevel;
	public UIButton battleBtn;
	public UILabel dropRate;
	public UITexture icon;

	public HiddenStageGroupData groupData;

	public delegate void OnClickBattleDelegate(HiddenStageSelectScrollItem item);
	OnClickBattleDelegate onClickBattleDelegate;
	
	/// <summary>
	/// SetData must run first, since it is the only place the callback is assigned.
	/// </summary>
	public void OnClickBattle()
	{
		onClickBattleDelegate(this);
	}

	public void SetData(MyHiddenStageData data, HiddenStageGroupData groupData, OnClickBattleDelegate onClickBattle)
	{
		this.groupData = groupData;
		this.onClickBattleDelegate = onClickBattle;

		StageData row = Global.db.GetStageData(groupData.stageId);
		bool isEnable = Global.me.stagePlayInfo.IsStageOpened(groupData.stageId, null);
		battleBtn.isEnabled = isEnable;
		// Without a stage row all three labels are blanked, but the button state still comes from
		// the open check.
		if (row == null)
		{
			recommandedLevel.text = string.Empty;
			stageName.text = string.Empty;
			dropRate.text = string.Empty;
		}
		else
		{
			stageName.text = row.Name;
			// Equal bounds use the single-level text; otherwise both values, e.g. 20 and 25, fill
			// the range text.
			if (row.minLevel == row.maxLevel)
			{
				recommandedLevel.text = string.Format(Localization.Get("HIDDENSTAGE_30"), row.maxLevel);
			}
			else
			{
				recommandedLevel.text = string.Format(Localization.Get("HIDDENSTAGE_03"), row.minLevel, row.maxLevel);
			}

			
			dropRate.text = string.Empty;
		}

		if (icon != null && data.heroMapHeroData != null)
		{
			CommonUtil.SetCharacterTexture(icon, data.heroMapHeroData);
		}
	}

	public void Unable()
	{
		battleBtn.isEnabled = false;
	}
}
