/*
 * Fills one scroll-list row with a hero card shown at the maximum level, and switches the optional
 * sub-type skill icon off when no hero is given.
 */
using UnityEngine;

public class AllAssistListItem : cUIScrollListBase
{
	public HeroCard heroCard;
	public HeroSubTypeSkillIcon subTypeSkill;

	public void SetData(HeroData heroData)
	{
		if(heroData == null)
		{
			heroCard = null;
		}
		else
        {
            heroCard.SetData(heroData, Global.constant.MaxLevel, 0, false, HeroCard.Type.Default);			
		}

		if(subTypeSkill != null)
		{
			if(heroData == null)
			{
				subTypeSkill.Off();
			}
			else
			{
				subTypeSkill.SetData(heroData, 0, true, false);
			}
		}
	}
}
