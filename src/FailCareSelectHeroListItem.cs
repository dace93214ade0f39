/*
 * Binds one hero row in the fail-care selection list. SetData first hides the rank widgets, then
 * looks up the hero and fills the portrait, synastry sprite, fixed level, grade and new-tier
 * marker. The owning popup afterwards calls SetRankAndSelectedRate to show the pick share. OnClick
 * reports this row and its hero to the popup, which toggles the highlight through
 * SetVisibleSelected.
 */
using UnityEngine;

public class FailCareSelectHeroListItem : cUIScrollListBase
{
	public UITexture	textureHero;
	public UISprite		spriteSynastry;
	public UILabel		lbLevel;
	public HeroGrade	grade;
	public UISprite		spriteSelected;

	public GameObject	newTier;

	public UILabel	labelSelectedRate;
	public GameObject[] rankNumber;
	public GameObject	selectedRankRoot;

	FailCareSelectHeroPopup eventListener;

	HeroData heroData;
	
	public void SetVisibleSelectedRate(bool visible)
	{
		if ( selectedRankRoot != null)
			selectedRankRoot.SetActive(visible);

		if ( rankNumber != null)
		{
			for(int i = 0; i < rankNumber.Length; ++i)
				rankNumber[i].SetActive(visible);
		}
	}

	public void SetRankAndSelectedRate(string selectedRate, int rank, bool showRank)
	{
		if ( selectedRankRoot != null)
			selectedRankRoot.SetActive(true);

		if ( labelSelectedRate != null)
			labelSelectedRate.text = selectedRate;

		if ( rankNumber != null)
		{
			for(int i = 0; i < rankNumber.Length; ++i)
			{
				// rankNumber[0] stands for rank 1. For example, rank 2 with showRank lights only
				// rankNumber[1], and a rank past the array length lights none.
				int rankIndex = i + 1;

				rankNumber[i].SetActive(showRank && (rank == rankIndex));
			}
		}
	}

	public void SetData(int heroId, FailCareSelectHeroPopup eventListener, bool isShowTier)
	{
		SetVisibleSelectedRate(false);

		this.eventListener = eventListener;
		heroData = Global.db.GetHeroData(heroId);
		// The method returns after storing eventListener, so a click on this row still reaches the
		// popup, carrying the heroData found here.
		if ( heroData == null) return;

		if (textureHero) {
			CommonUtil.SetCharacterTexture(textureHero, heroData);
		}

		if (spriteSynastry) {
			spriteSynastry.spriteName = heroData.SynastrySpriteName;
		}

		if (lbLevel) {
			// The level shown is the constant FailCareHeroLevel, the level the reward hero is
			// granted at, not a stored hero level.
			lbLevel.text = string.Format(Localization.Get("COMMON_LV"), Global.constant.FailCareHeroLevel);
		}

		if (grade) {
			grade.SetGrade(heroData.grade);
		}

		if (spriteSelected) {
			spriteSelected.gameObject.SetActive(false);
		}

		if (newTier)
		{
			newTier.SetActive(isShowTier && heroData.IsNewTier);
		}
	}

	public void OnClick()
	{
		if (eventListener) {
			eventListener.OnSelectHero(this, heroData);
		}
	}


	public void SetVisibleSelected(bool selected)
	{
		if (spriteSelected) {
			spriteSelected.gameObject.SetActive(selected);
		}
	}
}
