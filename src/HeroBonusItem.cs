/*
 * Shows one arena hero bonus. The count label uses the bonus's ownCount rather than the numOfHero
 * argument, and the description key is "ARENA_HERO_ABILITY_" plus the bonus index. SetDisable
 * shows the none text and a dash.
 */
using UnityEngine;

public class HeroBonusItem : MonoBehaviour
{
    public UILabel labelNumOfHero;
    public UILabel labelDesc;

    public void SetData(int numOfHero, ArenaHeroBonus heroBonus)
    {
        labelNumOfHero.text = string.Format(Localization.Get("LB_ARENA_HERO_BONUS_NUM"), heroBonus.ownCount);
        labelDesc.text = Localization.Get(("ARENA_HERO_ABILITY_" + heroBonus.index));
    }

    public void SetDisable()
    {
        labelNumOfHero.text = Localization.Get("LB_ARENA_HERO_BONUS_NONE");
        labelDesc.text = "-";
    }
}
