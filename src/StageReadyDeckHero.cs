/*
 * Drives one hero slot of the ready-screen deck. SetData fills the card and hides the join arrow,
 * and EnableJoinButton shows the arrow with its tween restarted. While the arrow is hidden, a
 * click reports the card's hero to the event target. While it is shown, or when ChangeDeck is
 * called, the slot is filled with the hero held in Global.me.joinRequestHeroId, and a failed
 * change dispatches DRAG_START with HeroId 0.
 */
using UnityEngine;

public class StageReadyDeckHero : MonoBehaviour
{
	public HeroCard heroCard;
	public GameObject arrow;

	private int deckIndex;
	private GameObject eventTarget;

	public void SetData(GameObject eventTarget, MyHeroInfo heroInfo, int deckIndex)
	{
		this.eventTarget = eventTarget;
		this.deckIndex = deckIndex;

		heroCard.gameObject.SetActive(heroInfo != null);
		heroCard.Alarm = true;
		if (heroInfo != null) {
			heroCard.SetData(heroInfo, heroInfo.Level, heroInfo.AwakenGrade, false);
		} else {
			heroCard.ClearData();
		}
		arrow.SetActive(false);
	}

	public void EnableJoinButton(bool enable)
	{
		arrow.gameObject.SetActive(enable);
		if (enable) {
			UITweener tweener = arrow.GetComponentInChildren<UITweener>();
			if (tweener != null) {
				tweener.ResetToBeginning();
				tweener.PlayForward();
			}
		}
	}

	public void OnClick()
	{
		if (arrow.activeSelf == false) {
			if (heroCard.HeroId != -1) {
				eventTarget.SendMessage("OnClickHeroCard",
				                        heroCard.HeroId);
			}
		}
		else
		{
			ChangeMyHeroDeck(deckIndex);
		}
	}

	public void ChangeDeck(int heroId)
	{
		// Picking the hero already in this slot skips the deck change and only dispatches the
		// event.
		if(heroCard.HeroId == heroId)
		{
			DispatchEvent();
			return;
		}

		Global.me.joinRequestHeroId = heroId;

		if(ChangeMyHeroDeck(deckIndex) == false)
		{
			DispatchEvent();
		}
	}

	void DispatchEvent()
	{
		CustomEvent e = new CustomEventObj(CUSTOM_EVENT.DRAG_START, null, null);
		e.arguments.Add("HeroId", 0);
		Global.Event.dispatchEvent(e);
	}

	bool ChangeMyHeroDeck(int slot)
	{
		return Global.me.ChangeDeck(slot, Global.me.joinRequestHeroId,
		                            eventTarget, false);
	}
}
