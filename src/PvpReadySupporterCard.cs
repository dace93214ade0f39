/*
 * A scroll list card for one hero with a selected marker. When clicked, it reports the hero's
 * group id through a callback unless it is greyed out.
 */
using UnityEngine;

public class PvpReadySupporterCard : cUIScrollListBase 
{
	public HeroCard heroCard;
	public GameObject selected;

	public delegate void OnClickDelegate(int heroId);
	OnClickDelegate onClickDelegate;

	bool greyScale;


	public void SetData(MyHeroInfo heroInfo, bool _greyScale, OnClickDelegate _onClickDelegate, bool _selected = false)
	{
		onClickDelegate = _onClickDelegate;
		greyScale = _greyScale;

		selected.SetActive (_selected);

		// The click collider depends on whether heroCard is assigned, not on whether heroInfo is
		// null.
		collider2D.enabled = (null != heroCard);

		if (null == heroInfo) 
		{
			heroCard.ClearData();
		}
		else
		{
			heroCard.SetData (heroInfo, heroInfo.Level, heroInfo.AwakenGrade, _greyScale);
		}
	}

	public void OnClick()
	{
		// A greyed-out card ignores clicks.
		if (null != onClickDelegate && false == greyScale) 
		{
			onClickDelegate (heroCard.HeroGroupId);
		}
	}

};
