/*
 * Fills the alliance level popup with the level, a title chosen by the levelUp flag, the previous
 * and current levels' max points and the current level's ability list. It then restarts the
 * animation, shows the popup and records the level in ConfigUI.AllianceLevel.
 */
using System;
using UnityEngine;

public class AllianceLevelUpPopup : PopupBase
{
	public UITexture emblem;

	public UILabel level;

	public UILabel oldPoint;

	public UILabel curPoint;

	public UILabel title;

	public UIReuseScrollView abilityScrollView;

	public Animation anim;

	public void Show(AllianceInfo alliance, bool levelUp)
	{
		this.level.text = string.Format(Localization.Get("COMMON_LV"), alliance.level);
		this.title.text = ((!levelUp) ? Localization.Get("ALLIANCE_TAB6") : Localization.Get("ALLIANCE_38"));
		// The previous level's data gives the old point value; if either lookup returns null its
		// label is left empty.
		AllianceLevelData oldLevelData = AllianceLevelData.Get(alliance.level - 1);
		AllianceLevelData curLevelData = AllianceLevelData.Get(alliance.level);
		if (oldLevelData != null)
		{
			this.oldPoint.text = oldLevelData.maxPoint.ToString();
		}
		else
		{
			this.oldPoint.text = string.Empty;
		}
		if (curLevelData != null)
		{
			this.curPoint.text = curLevelData.maxPoint.ToString();
		}
		else
		{
			this.curPoint.text = string.Empty;
		}
		this.UpdateAbilityList(curLevelData);
		// Rewinding first makes each showing replay the animation from its start.
		this.anim.Rewind();
		this.anim.Play();
		base.Show();
		ConfigUI.AllianceLevel = alliance.level;
	}

	public override void OnClickCancel()
	{
		base.Hide();
	}

	private void UpdateAbilityList(AllianceLevelData cur)
	{
		// Cleared first so abilities from an earlier showing never remain when the new level has
		// none or fewer.
		this.abilityScrollView.RemoveAll();
		if (cur != null && cur.abilityList.Count > 0)
		{
			this.abilityScrollView.Init(cur.abilityList.Count, delegate(UIListItem item, int index)
			{
				// Guards against the view asking for an index outside the ability list.
				if (cur.abilityList.Valid(index))
				{
					AllianceAbilityListItem content = item.GetContent<AllianceAbilityListItem>();
					if (content != null)
					{
						content.SetData(cur.abilityList[index]);
					}
				}
			}, null, false);
		}
		// Runs even when the list is empty, so the view is always reset to its start.
		this.abilityScrollView.ResetPosition(true);
	}
}
