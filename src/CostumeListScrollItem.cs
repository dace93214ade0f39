/*
 * Shows one costume in a list: the character texture (with its third argument set when the player
 * lacks that costume), the costume name, a new-tier marker and the selection, and reports the hero
 * id when clicked.
 */
using UnityEngine;

public class CostumeListScrollItem : cUIScrollListBase {
	public UITexture characterTexture;
	public UILabel lbName;
	public GameObject selected;
	public GameObject newTier;

	public delegate void OnClickDelegate(int heroId);
	private OnClickDelegate onClickDelegate;

	private int heroId;
	public int HeroId => heroId;

	public void SetSelected(bool isSelected) {
		if (selected != null)
			selected.SetActive(isSelected);
	}

	public void SetData(HeroData heroData, bool isSelected, OnClickDelegate _onClickDelegate) {
		// A null hero zeroes heroId, which blocks OnClick, but the old delegate and visuals stay
		// in place.
		if (heroData == null) {
			heroId = 0;
			return;
		}

		if (characterTexture != null)
		{
			bool hasCostume = Global.me.myCostume.HasCostume(heroData.HeroGroupId, heroData.costumeId);
			CommonUtil.SetCharacterTexture(characterTexture, heroData, !hasCostume);
		}

		if (newTier)
			newTier.SetActive(heroData.IsNewTier);

		if (lbName != null)
			lbName.text = heroData.NameOfCostume;

		if (selected != null)
			selected.SetActive(isSelected);

		heroId = heroData.heroId;
		onClickDelegate = _onClickDelegate;
	}

	public void OnClick() {
		if (onClickDelegate != null && heroId > 0)
			onClickDelegate(heroId);
	}
}
