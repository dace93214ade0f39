/*
 * Fills a fixed row of subtype skill icons from a hero's ability list; unused icons are set to
 * None.
 */
using UnityEngine;

public class HeroSubTypeSkillList : MonoBehaviour {
	public HeroSubTypeSkillIcon[] skillIcons;
	private bool isRaid = false;
	
	public void SetData(HeroData heroData, bool _isRaid)
	{
		if (heroData == null)
		{
			HideSkillIcons();
		}
		else
		{
			SetDataWithArray(heroData.abilitys, _isRaid);
		}
	}
	
	/// <summary>
	/// Non-None entries are packed to the front, for example [A, None, B] on three icons gives A,
	/// B, None; entries beyond the icon count are skipped through the Valid check.
	/// </summary>
	public void SetDataWithArray(SUBTYPE_TYPE[] subtypeSkillArray, bool _isRaid) {
		isRaid = _isRaid;
		// set graphic
		int idx = 0;
		for (int i = 0; i < subtypeSkillArray.Length; i++) {
			if (subtypeSkillArray[i] == SUBTYPE_TYPE.None)
				continue;
			if (!skillIcons.Valid(idx))
				continue;
			skillIcons[idx].SetData(subtypeSkillArray[i], isRaid);
			++idx;
		}
		for (int i = idx; i < skillIcons.Length; i++) {
			skillIcons[i].SetData(SUBTYPE_TYPE.None, isRaid);
		}
	}
	
	private void HideSkillIcons()
	{
		// Reuses isRaid from the previous SetDataWithArray call, because no flag is passed in
		// here.
		for (int i = 0; i<skillIcons.Length; i++)
		{
			skillIcons[i].SetData(SUBTYPE_TYPE.None, isRaid);
		}
	}
}
