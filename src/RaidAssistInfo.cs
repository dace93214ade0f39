/*
 * Fills a raid-assist panel from one hero. It sets the hero card, the raid subtype name taken from
 * the hero data's ability_raid value, and that subtype's skill description. It also keeps the hero
 * id for GetHeroId, and Show toggles the whole panel.
 */
using UnityEngine;
using System.Text;

public class RaidAssistInfo : MonoBehaviour
{
	//---------------------------------------------
	private int heroId;

	public HeroCard heroCard;

	public HeroSubTypeSkillIcon skillIcon;

	public UILabel lbSubTypeName;

	public UILabel lbSubTypeDesc;

	//---------------------------------------------
	public void SetData(MyHeroInfo assist)
	{
		// The id is reset before the guard, so a null or data-less hero leaves GetHeroId returning
		// 0 and the widgets untouched.
		heroId = 0;
		if (assist == null || assist.Data == null) return;

		heroId = assist.Data.heroId;

		heroCard.SetData(assist);

		SUBTYPE_TYPE type = (SUBTYPE_TYPE)assist.Data.ability_raid;
		lbSubTypeName.text = HeroSubTypeData.GetStringWithSubTypeId(type);

		HeroSubTypeData.Skills subTypeSkill = HeroSubTypeData.GetSkills(type);
		if (subTypeSkill != null)
		{
			var strBuilder = new StringBuilder();
			subTypeSkill.AppendDesc(ref strBuilder);
			lbSubTypeDesc.text = strBuilder.ToString();
		}
		else
		{
			// With no skills for the subtype, the description is cleared so a reused panel does
			// not keep the previous hero's text.
			lbSubTypeDesc.text = string.Empty;
		}
	}

	public void Show(bool on)
	{
		this.gameObject.SetActive(on);
	}

	public int GetHeroId()
	{
		return heroId;
	}

	//---------------------------------------------
}
