/*
 * A list row that shows a hero card and, when clicked, passes the card's HeroId to the delegate
 * given to SetData; with a null delegate, clicks do nothing.
 */
using UnityEngine;

public class UserInfoHeroListItem : cUIScrollListBase
{
	public delegate void OnClickHeroCard(int heroId);

	OnClickHeroCard onClickHeroCard;
	public HeroCard heroCard;

	public void SetData(MyHeroInfo heroInfo, OnClickHeroCard onClickHeroCard)
	{
		this.onClickHeroCard = onClickHeroCard;
		heroCard.SetData(heroInfo);
	}

	public void OnClick()
	{
		if (null != onClickHeroCard)
			onClickHeroCard(heroCard.HeroId);
	}
}
