/*
 * Fills a PvP hero card with the hero's icon texture, name, localized level and grade. Every
 * widget is optional.
 */
using UnityEngine;

public class PvPCharacterInfo : MonoBehaviour
{
    public UITexture textureChar;
    public UILabel labelLv;
    public UILabel labelName;
    public HeroGrade heroGrade;

    public void SetData(MyHeroInfo heroInfo)
    {
        // The HeroData is used without a null check, so an entry must exist for heroInfo.HeroId
        // and heroInfo must not be null.
        HeroData data = Global.db.GetHeroData(heroInfo.HeroId);

        if (this.textureChar != null)
        {
            CommonUtil.SetExtendTexture(this.textureChar, data.Icon, data.Alpha, false);
        }

        if (this.labelName != null)
        {
            this.labelName.text = data.Name;
        }

        if (this.labelLv != null)
        {
            this.labelLv.text = string.Format(Localization.Get("COMMON_LV"), heroInfo.Level);
        }

        if (this.heroGrade != null)
        {
            this.heroGrade.SetGrade(heroInfo.Grade, heroInfo.AwakenGrade, 0);
        }
    }
}
