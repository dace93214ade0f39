/*
 * Shows a hero's class sprite on the UISprite of the same object, which is fetched the first time
 * it is needed. An empty spriteNames array uses the hero's small synastry sprite. Otherwise the
 * array is indexed by class type, and the sprite is left unchanged when the index is out of range.
 * The optional new-tier marker follows the hero, a click opens the synastry view, and SetEmpty
 * shows a fixed placeholder.
 */
using UnityEngine;

public class HeroClassIcon : MonoBehaviour
{
    public string[] spriteNames;

    private UISprite classIcon;

    public GameObject newTier;


    public UISprite ClassIcon
    {
        get
        {
            if (classIcon == null)
            {
                classIcon = GetComponent<UISprite>();
            }
            return classIcon;
        }
    }

    public void SetData(MyHeroInfo heroInfo)
    {
        if (heroInfo == null)
            return;
        
        SetData(heroInfo.Data);
    }

    public void SetData(HeroData heroData)
    {
        if (heroData == null) return;

        // A null spriteNames array skips both the sprite update and the new-tier update.
        if (spriteNames != null && ClassIcon != null)
        {
            if (spriteNames.Length == 0)
            {
                ClassIcon.spriteName = heroData.SynastrySmallSpriteName;
            }
            else
            {
                // For example, classType 2 with three names picks spriteNames[2], while with two
                // names the sprite stays as it was.
                int clsss = (int)heroData.classType;
                if (clsss < spriteNames.Length)
                {
                    ClassIcon.spriteName = spriteNames[clsss];
                }
            }

            if (newTier != null) newTier.SetActive(heroData.IsNewTier);
        }
    }

    public void OnClick()
    {
        Global.synastry.Show(null);
    }

    public void SetEmpty()
    {
        if (ClassIcon)
        {
            ClassIcon.spriteName = "heroM_07";
        }

        if (newTier)
            newTier.SetActive(false);
    }
}
