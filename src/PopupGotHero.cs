/// <summary>
/// Offers a hero the player has gathered enough hero maps for: the hero-map use of
/// DirectHeroUpgradePopup, opened from a hero card.
/// </summary>
public class PopupGotHero : DirectHeroUpgradePopup
{
	/// <summary>
	/// heroMapId is the hero's map item; the popup finds it in the inventory by the hero's data.
	/// </summary>
	public void Show(int heroId, int heroMapId)
	{
		ShowGetHero(HeroData.ComputeHeroGroupId(heroId), null);
	}
}
