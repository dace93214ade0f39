/*
 * Level-up popup for the shield level. The static Show forwards to the singleton instance, which
 * plays the optional sound, labels the old and new level, and builds one effect line per slot type
 * that changed plus an optional energy-refill line. With isAutoNext, a three-second countdown
 * coroutine closes the popup by itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShieldLvUpPopup : AbstractPopupUI<ShieldLvUpPopup> {
    public UILabel labelOldLv;
    public UILabel labelNewLv;
    public UILabel effLabel;
	public AudioClip soundClip;
	public UILabel autoNext;

    public static void Show(GameObject eventListener = null, string method = "", bool isAutoNext = false)
    {
        instance.Show_(eventListener, method, isAutoNext);
    }

    void Show_(GameObject eventListener, string method, bool isAutoNext)
    {
		if(soundClip) {
			NGUITools.PlaySound(soundClip);
		}
		
        base.OnShow(eventListener, method);

        // The new level is read from Global.me.ShieldLevel and the old one is taken as one less.
        // The level must therefore already be raised when Show runs.
        labelOldLv.text = string.Format(Localization.Get("COMMON_LV"), Global.me.ShieldLevel - 1);
        labelNewLv.text = string.Format(Localization.Get("COMMON_LV"), Global.me.ShieldLevel);

        ShieldLevelData todayShieldLevelData = Global.db.GetShieldLevelData(Global.me.ShieldLevel);

        // Without data for the new level, nothing is shown and the popup closes at once.
        if (todayShieldLevelData == null)
        {
            OnClose();
            return;
        }

        List<string> data = new List<string>();

        // SlotType values below Max are visited in enum order, so lines appear in that order. A
        // continue inside the switch skips to the next type; for example, unlockArmorySlot 0 adds
        // no weapon-slot line.
        for (int i = 0; i < (int)SlotType.Max; ++i)
        {
            switch ((SlotType)i)
            {
                case SlotType.Point:
                    {
                        // 보호보석 MAX보유량 증가
                        ShieldLevelData pastShieldLevelData = Global.db.GetShieldLevelData(Global.me.ShieldLevel - 1);
                        // The energy line is added on every level-up and shows the max value from
                        // GetMaxKeyAddVIPEffect before and after.
                        data.Add(string.Format(Localization.Get("LB_SHIELDEFF_ENERGY"), pastShieldLevelData.GetMaxKeyAddVIPEffect(), todayShieldLevelData.GetMaxKeyAddVIPEffect()));
                    }
                    break;
                case SlotType.WeaponSlot:
                    {
                        // 무기 슬롯
                        if (todayShieldLevelData.unlockArmorySlot <= 0)
                            continue;

                        data.Add(string.Format(Localization.Get("LB_SHIELDEFF_WEAPONSLOT"), todayShieldLevelData.unlockArmorySlot));
                    }
                    break;
                case SlotType.Skill:
                    {
                        // 스킬
                        ShieldSkillTreeData shieldSkillTreeData = Global.db.GetShieldSkillTreeDataByShieldLevel(Global.me.ShieldLevel);
                        // The skill line appears only when a skill-tree entry exists for the new
                        // shield level.
                        if (shieldSkillTreeData == null)
                            continue;

                        data.Add(Localization.Get("LB_SHIELDEFF_SKILL"));
                    }
                    break;
                case SlotType.TeamSlot:
                    {
                        // 조합
                        if (todayShieldLevelData.unlockTeamGroup <= 0)
                            continue;

                        // The team-group line shows the unlocked count and is skipped when that
                        // count is 0 or less.
                        data.Add(string.Format(Localization.Get("LB_SHIELDEFF_TEAMGROUP"), todayShieldLevelData.unlockTeamGroup));

                    }
                    break;
            }
        }

        // 보호보석 리필
        if(Global.me.Energy > LevelPlayData.prevEnergy)
            data.Add(string.Format(Localization.Get("LB_SHIELDEFF_ENERGY_REFILL"), LevelPlayData.prevEnergy, Global.me.Energy));

        string newEffstring = string.Empty;
        // Joining by hand puts a newline between entries but none after the last, so two entries
        // become "A\nB".
        for (int i = 0; i < data.Count; ++i)
        {
            newEffstring += data[i];

            if (i != data.Count - 1)
                newEffstring += "\n";
        }

        effLabel.text = newEffstring;
		
		if(isAutoNext)
			StartCoroutine("UpdateAutoNext");
	}
	/// <summary>
	/// Shows 3, 2 and 1 one second apart, then calls OnClose, about three seconds in all.
	/// </summary>
	IEnumerator UpdateAutoNext()
	{
		int autoNextRemain = 3;
		while(autoNextRemain > 0)
		{
			autoNext.text = string.Format(Localization.Get("MSG_RELAY_STAGE_6"), autoNextRemain);
			autoNextRemain--;
			
			yield return new WaitForSeconds(1);
		}
		
		OnClose();
	}
}
