using UnityEngine;

/// <summary>
/// A hero that strikes together with the hero shown (of heroGroupId) in the hero book, greyed
/// when the player does not own it.
/// </summary>
public class StrikerListItem : cUIScrollListBase
{
	public UITexture heroTexture;
	public UILabel nameLabel;
	public GameObject notOwned;

	public void SetData(int heroGroupId, HeroData striker)
	{
		if (striker == null)
			return;
		bool owned = Global.me.GetHeroByGroupId(striker.HeroGroupId) != null;
		CommonUtil.SetCharacterTexture(heroTexture, striker, !owned);
		nameLabel.text = striker.Name;
		notOwned.SetActive(!owned);
	}
}
