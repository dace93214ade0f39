/*
 * Popup announcing a skill upgrade: fills the old and new level labels with the prefix "Lv " and
 * the skill icon, then opens the popup through the base Show.
 */
using UnityEngine;

public class HeroInfoSkillUpgradeSuccessPopup : PopupBase {
    public UILabel oldLevel;
    public UILabel newLevel;
    public UITexture skillIcon;

    public void Show(int oldLevel, int newLevel, SkillData skillData) {
        this.oldLevel.text = "Lv " + oldLevel;
        this.newLevel.text = "Lv " + newLevel;
        CommonUtil.SetExtendTexture(skillIcon, skillData.SkillIcon, SkillData.SkillIcon_Alpha);

        base.Show();
    }
}
