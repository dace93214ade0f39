using UnityEngine;

/// <summary>
/// Lobby hero list cell: holds one hero card made from the given card prefab on first use, showing
/// an owned hero, or a hero not owned in grey.
/// </summary>
public class UIListItemHeroCard : cUIScrollListBase
{
	HeroCard card;

	public void SetData(GameObject cardPrefab, MyHeroInfo heroInfo)
	{
		GetCard(cardPrefab).SetData(heroInfo);
	}

	/// <summary>A hero not owned shows at level 1, not awakened, in grey.</summary>
	public void SetData(GameObject cardPrefab, HeroData heroData)
	{
		GetCard(cardPrefab).SetData(heroData, 1, 0, true);
	}

	HeroCard GetCard(GameObject cardPrefab)
	{
		if (card == null)
			card = NGUITools.AddChild(gameObject, cardPrefab).GetComponent<HeroCard>();
		return card;
	}
}
