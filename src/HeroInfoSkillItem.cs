/*
 * Shows a single skill: name, description, level, icon, a passive marker, a new tier marker and a
 * background sprite. The sprite depends on whether the skill is learned and on its type. SetData
 * fills everything from the skill's database entry; if the entry is missing, nothing is changed
 * and earlier content stays.
 */
using UnityEngine;

public class HeroInfoSkillItem : MonoBehaviour {
    public UISprite                     	panel;             // only display
    public GameObject 						offSprite;
    public GameObject						passive;
    public UILabel      					skillNameLabel;
    public UILabel      					skillDescLabel;
    public UILabel      					skillLevel;
    public UITexture						icon;
	public GameObject newTier;

    SKILL_TYPE type;

    /// <summary>
    /// Unlearned skills use skillWindow_01, learned passive skills use skillWindow_02, and other
    /// learned skills use skillWindow_05. The type is read from the field, so it must be set before
    /// this runs.
    /// </summary>
    void SetSprite(bool learn) {
        if(offSprite != null) {
            offSprite.SetActive(!learn);
        }

        if(panel) {
            if(!learn) {
                panel.spriteName = "skillWindow_01";
            }
            else {
                if(type == SKILL_TYPE.Passive) {
                    panel.spriteName = "skillWindow_02";
                }
                else {
                    panel.spriteName = "skillWindow_05";
                }
            }
        }
    }

    public void SetData(int skillId, bool learn) {
        SkillData data = Global.db.GetSkillData(skillId);
        if(data != null) {
            // Set before SetSprite below, because the sprite choice reads this field.
            type = data.skillType;
            if(skillNameLabel) {
                skillNameLabel.text = data.Name;
            }
            if(skillDescLabel) {
                skillDescLabel.text = data.Desc;
            }
            if (skillLevel)
	            skillLevel.text = string.Format(Localization.Get("COMMON_LV"), data.skillLevel);
	        CommonUtil.SetExtendTexture(icon, data.SkillIcon, SkillData.SkillIcon_Alpha);
            SetSprite(learn);
            if(passive) {
                passive.SetActive(data.skillType == SKILL_TYPE.Passive);
            }
			if (newTier)
			{
				newTier.SetActive(Global.db.IsNewTierSkill(skillId));
			}
        }
    }
}
