/*
 * One hero slot in a chaotic ready deck. It shows a hero card or an empty card, plus selection and
 * bonus markers. It reports clicks and drag-drop swaps through a delegate that takes the slot's
 * hero id and a second hero id, which is 0 for a plain click.
 */
using UnityEngine;
public class ChaoticReadyHeroCard : cUIScrollListBase
{
	public HeroCard heroCard;
	public GameObject selected;
	public GameObject bonus;
	private OnClickDelegate onClickDelegate;
	private bool greyScale;

	public delegate void OnClickDelegate(int heroId, int switchHeroId);

	public void SetData(MyHeroInfo heroInfo, bool _greyScale, OnClickDelegate _onClickDelegate, bool _selected = false, bool isbonus = false)
	{
		onClickDelegate	= _onClickDelegate;
		greyScale		= _greyScale;
		selected.SetActive(_selected);
		collider2D.enabled = (heroCard != null);
		if (heroInfo == null) {
			heroCard.ClearData();
		}
		else {
			heroCard.SetData(heroInfo, heroInfo.Level, heroInfo.AwakenGrade, _greyScale);
		}
		// 보너스 출력
		if (bonus)
		{
			bonus.SetActive(isbonus);
		}
	}

	public void EnableDrag(bool enable)
	{
		HeroCardDragDropItem item = gameObject.GetComponent<HeroCardDragDropItem>();
		// The drag component is added and set up only on the first enabling call. Later calls just
		// toggle it and reset its scale.
		if ( enable && null == item )
		{
			item = gameObject.AddComponent<HeroCardDragDropItem>();
			item.isInDeck = true;	// 로비의 덱에서 사용됩니다.
			item.leaveLeaderEnabled = true;
			item.restriction = UIDragDropItem.Restriction.BothDirection;
			gameObject.tag = Tag.DragDropTarget;
		}

		if ( item )
		{
			item.scale = 1.4f;
			item.enabled = enable;
		}
	}

	public void OnClick()
	{
		if (onClickDelegate != null && !greyScale)
		{
			onClickDelegate(heroCard.HeroId, 0);
		}
	}

	public void ChangeDeck(int heroId)
	{
		// Unlike OnClick, a swap is reported even when the card is greyed out.
		if (onClickDelegate != null)
		{
			onClickDelegate(heroCard.HeroId, heroId);
		}
	}
}
