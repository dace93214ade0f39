/*
 * Fills one scroll-list row with a hero's portrait, attribute sprite, grade, level and new-tier
 * marker, and passes the hero group id to the given callback when clicked.
 */
using UnityEngine;

public class MaterialConversionHeroListItem : cUIScrollListBase
{
	public UITexture texturePortrait;

	public UISprite spriteSynastry;                 // 속성
	
	public HeroGrade heroGrade;

	public UILabel lbLevel;

	public GameObject newTier;

	public delegate void OnSelectHero(int heroGroupId);
	private OnSelectHero callBack;

	private int heroGroupId;

	public void Init( MyHeroInfo heroInfo, OnSelectHero callBack )
	{
		// A null hero leaves the row and any earlier callback unchanged.
		if( heroInfo == null )
			return;

		this.callBack = callBack;

		heroGroupId = heroInfo.HeroGroupId;

		CommonUtil.SetCharacterTexture(texturePortrait, heroInfo.Data, false);

		spriteSynastry.spriteName = heroInfo.Data.SynastrySmallSpriteName;

		heroGrade.SetGrade( heroInfo.Grade, heroInfo.AwakenGrade, 0 );

		lbLevel.text = string.Format( Localization.Get("COMMON_LV"), heroInfo.Level );

		// The new-tier marker is optional and only toggled when assigned.
		if( newTier )
			newTier.SetActive( heroInfo.IsNewTier );
	}

	public void OnClick()
	{
		if( callBack != null )
			callBack(heroGroupId);
	}
}
