/*
 * Team header for PvP screens, with three SetData overloads: one for the user name and three hero
 * cards, one for a profile image loaded through ImageCacheLoader plus a PvP score line, and one
 * for a tournament score with a national flag sprite.
 */
using UnityEngine;

public class PvPTeamInfoPanel : MonoBehaviour 
{
    public UITexture textureProfile;
    public UILabel labelUserName;
    public UILabel labelScore;
    public UISprite nationalFlag;

    public HeroCard hero1;
    public HeroCard hero2;
    public HeroCard hero3;

    public void SetData(string name, string url, MyHeroInfo heroInfo1, MyHeroInfo heroInfo2, MyHeroInfo heroInfo3)
    {
        if (this.labelUserName != null)
        {
            this.labelUserName.text = name;
        }
    
        // Each hero card is filled from its hero's own level and awaken grade; null entries are
        // skipped.
        if (heroInfo1 != null && this.hero1 != null)
        {
            this.hero1.SetData(heroInfo1, heroInfo1.Level, heroInfo1.AwakenGrade);
        }

        if (heroInfo2 != null && this.hero2 != null)
        {
            this.hero2.SetData(heroInfo2, heroInfo2.Level, heroInfo2.AwakenGrade);
        }

        if (heroInfo3 != null && this.hero3 != null)
        {
            this.hero3.SetData(heroInfo3, heroInfo3.Level, heroInfo3.AwakenGrade);
        }
    }

    public void SetData(long userid, string name, string url, int score)
    {
        if (this.textureProfile != null)
        {
            // The image is loaded through the ImageCacheLoader singleton and keyed by userid.
            SingletonMono_DestoryType<ImageCacheLoader>.Instance.LoadImage(url, this.textureProfile, userid);
        }

        // Unlike the first overload, these labels have no null check, so both must be assigned.
        this.labelUserName.text = name;
        // The score line is the localized LB_PVP_SCORE text, then " : ", then the number.
        this.labelScore.text = string.Format("{0} : {1}", Localization.Get("LB_PVP_SCORE"), score);
    }

    public void SetData(string name, int score, string nationalFlag)
    {
        this.labelUserName.text = name;
        this.labelScore.text = string.Format(Localization.Get("TOURNAMENT039"), score);

        if (this.nationalFlag)
        {
            this.nationalFlag.spriteName = nationalFlag;
        }
    }
}
