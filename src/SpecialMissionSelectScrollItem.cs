/*
 * One row in the special mission stage list. SetData stores the stage, the mission and the click
 * callback, enables the battle button only for opened stages, and sets a status sprite and the
 * recommended level text. OnClickBattle passes the row back through that callback.
 */
using UnityEngine;
public class SpecialMissionSelectScrollItem : cUIScrollListBase
{
	public delegate void OnClickBattleDelegate(SpecialMissionSelectScrollItem item);
	public UISprite stageStatus;
	public UILabel stageName;
	public UILabel recommandedLevel;
	public UIButton battleBtn;
	public SpecialMissionData data;
	public StageData stageData;
	private SpecialMissionSelectScrollItem.OnClickBattleDelegate onClickBattleDelegate;
	public void OnClickBattle()
	{
		// SetData must have stored a callback before the button is clicked.
		this.onClickBattleDelegate.Invoke(this);
	}
	public void SetData(StageData stageData, SpecialMissionData data, SpecialMissionSelectScrollItem.OnClickBattleDelegate onClickBattle)
	{
		this.data = data;
		this.stageData = stageData;
		this.onClickBattleDelegate = onClickBattle;
		// A null stageData counts as neither open nor clear.
		bool opened = stageData != null && Global.me.stagePlayInfo.IsStageOpened(stageData.stageId, null);
		bool cleared = stageData != null && Global.me.stagePlayInfo.IsStageClear(stageData.stageId);
		this.battleBtn.isEnabled = opened;
		// Cleared is checked first, so a stage that is both cleared and open gets the cleared
		// sprite.
		if (cleared)
		{
			CommonUtil.SetSprite(this.stageStatus, "chaotic_05", 0);
		}
		else if (opened)
		{
			CommonUtil.SetSprite(this.stageStatus, "chaotic_10", 0);
		}
		else
		{
			CommonUtil.SetSprite(this.stageStatus, "chaotic_06", 0);
		}
		if (stageData == null)
		{
			this.recommandedLevel.text = string.Empty;
			this.stageName.text = string.Empty;
		}
		else
		{
			this.stageName.text = stageData.Name;
			// Equal bounds show a single level: 30 and 30 fill HIDDENSTAGE_30 with 30. Otherwise
			// 25 and 30 fill HIDDENSTAGE_03 with both values.
			if (stageData.minLevel == stageData.maxLevel)
			{
				this.recommandedLevel.text = string.Format(Localization.Get("HIDDENSTAGE_30"), stageData.maxLevel);
			}
			else
			{
				this.recommandedLevel.text = string.Format(Localization.Get("HIDDENSTAGE_03"), stageData.minLevel, stageData.maxLevel);
			}
		}
	}
	/// <summary>
	/// Only disables the button; a later SetData enables it again for an opened stage.
	/// </summary>
	public void Unable()
	{
		this.battleBtn.isEnabled = false;
	}
}
