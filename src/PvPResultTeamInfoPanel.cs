/*
 * Fills up to three PvP result hero cards from the given hero infos.
 */
using UnityEngine;

public class PvPResultTeamInfoPanel : MonoBehaviour
{
    public PvPCharacterInfo hero1;
    public PvPCharacterInfo hero2;
    public PvPCharacterInfo hero3;

    public void SetData(string name, string url, MyHeroInfo heroInfo1, MyHeroInfo heroInfo2, MyHeroInfo heroInfo3)
    {
        // A null hero info, or a card with no assigned widget, leaves that card as it was.
        if (heroInfo1 != null && this.hero1 != null)
        {
            this.hero1.SetData(heroInfo1);
        }

        if (heroInfo2 != null && this.hero2 != null)
        {
            this.hero2.SetData(heroInfo2);
        }

        if (heroInfo3 != null && this.hero3 != null)
        {
            this.hero3.SetData(heroInfo3);
        }
    }
}
