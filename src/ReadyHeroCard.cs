/*
 * Deck slot card on a ready screen. SetData shows a hero or an empty slot, marks it selected,
 * required or grey, and stores a click callback. OnClick forwards the hero id unless the card is
 * grey. ChangeDeck puts a chosen hero into this slot, moves the slot's previous hero into the
 * chosen hero's old slot, and broadcasts a team change.
 */
using UnityEngine;
using System;

public class ReadyHeroCard : cUIScrollListBase
{
	//------------------------------------------------
	public HeroCard heroCard;

	public GameObject selected;

	/// <summary>
	/// Position in the current deck that ChangeDeck writes to.
	/// </summary>
	public int deckIndex;

	public delegate void OnClickDelegate(int heroId);

	public GameObject arrow;

	public GameObject requiredHero;

	public GameObject bonus;

	public HeroSubTypeSkillIcon subTypeSkill;

	[NonSerialized]
	public GameObject eventTarget;


	//------------------------------------------------
	private OnClickDelegate	onClickDelegate;
	/// <summary>
	/// Grey cards ignore clicks.
	/// </summary>
	private bool		greyScale;

	//------------------------------------------------
	public bool IsBonus
	{
		set
		{
			if (bonus) bonus.SetActive(value);
		}
	}

	//------------------------------------------------
	public void SetData(MyHeroInfo heroInfo = null, bool _greyScale = false, OnClickDelegate _onClickDelegate = null, bool _selected = false, bool _requiredHero = false, bool includeSubTypeSkillName = false)
	{
		this.onClickDelegate = _onClickDelegate;

		greyScale            = _greyScale;

		selected.SetActive(_selected);

		if (heroInfo == null)
		{
			heroCard.ClearData();
		}
		else
		{
			heroCard.SetData(heroInfo, heroInfo.Level, heroInfo.AwakenGrade, _greyScale);
		}

		// The join arrow is hidden on every refresh; EnableJoinButton turns it back on.
		if (arrow != null) arrow.SetActive(false);

		if (requiredHero != null) 
			requiredHero.SetActive(_requiredHero);


		if ( subTypeSkill != null)
		{
			if( heroInfo == null || heroInfo.Data == null )
			{
				subTypeSkill.Off();
			}
			else
			{
				subTypeSkill.SetData(heroInfo.Data, 0, true, includeSubTypeSkillName);
			}
		} 
	}
	//------------------------------------------------
	public void OnClick()
	{
		if (onClickDelegate != null && greyScale == false)
		{
			onClickDelegate(heroCard.HeroId);
		}
	}

	//------------------------------------------------
	public void ChangeDeck(int heroId)
	{
		// Choosing the hero already in this slot cancels: DRAG_START is dispatched with HeroId 0
		// and the deck is left unchanged.
		if (heroCard.HeroId == heroId)
		{
			//취소.
			CustomEvent ev = new CustomEventObj(CUSTOM_EVENT.DRAG_START, null, null);
			ev.arguments.Add("HeroId", 0);
			Global.Event.dispatchEvent(ev);
			return;
		}

		Global.me.joinRequestHeroId = heroId;

		int from = heroCard.HeroId;
		// Swap example: chosen hero 7 sits in slot 2 and this card (deckIndex 0) holds hero 3, so
		// hero 3 moves to slot 2 and then hero 7 goes to slot 0. The slot lookup must run before
		// this slot is overwritten. An empty slot (from is 0) moves nothing out.
		if (from != 0)
		{
			int frontSlotIdx = Global.me.deck.GetSlotFromHeroId(Global.me.joinRequestHeroId);
			Global.me.SetCurrentDeckHeroId(frontSlotIdx, from);
		}

		Global.me.SetCurrentDeckHeroId(deckIndex, Global.me.joinRequestHeroId);

		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.TEAM_CHANGED, null, null));

	}

	public void EnableJoinButton(bool enable)
	{
		if (arrow == null)
			return;

		arrow.gameObject.SetActive(enable);

		if (enable)
		{
			UITweener t = arrow.GetComponentInChildren<UITweener>();

			if (t != null)
			{
				// Resetting before playing restarts the arrow tween from its first frame on each
				// enable.
				t.ResetToBeginning();
				t.PlayForward();
			}
		}
	}
	//------------------------------------------------
}
