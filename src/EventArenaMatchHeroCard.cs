/*
 * Shows one hero in a match slot: the card is hidden when there is no hero, otherwise its texture,
 * level, grade, synastry sprite and new-tier mark are set, skipping any that are not assigned.
 */
using UnityEngine;

public class EventArenaMatchHeroCard : MonoBehaviour
{
    public UITexture characterTexture;
    public UISprite synastry;
    public HeroGrade heroGrade;
    public UILabel heroLevel;
    public GameObject newTier;

    public void SetData(MyHeroInfo info, bool isLeader)
    {
        if (info == null)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        if(characterTexture != null)
        {
            CommonUtil.SetCharacterTexture(characterTexture, info.Data);
        }

        if(heroLevel != null)
        {
            heroLevel.text = string.Format(Localization.Get("COMMON_LV"), info.Level);
        }

        if(heroGrade != null)
        {
            heroGrade.SetGrade(info.Grade ,info.AwakenGrade);
        }

        if(synastry != null )
        {
            CommonUtil.SetSynastrySprite(synastry, info.Data);
        }

		if (newTier)
		{
			newTier.SetActive(info.IsNewTier);
		}
    }
}
