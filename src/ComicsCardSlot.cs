/*
 * Wraps a ComicsCard in a slot that has three visual states: card, empty or locked. Awake creates
 * and attaches the card, and every setter returns early if the card is missing, leaving the state
 * unchanged. Clicks are routed by state: a card slot forwards to the card's own callback, an empty
 * slot calls its own callback with a null item, and locked or unset slots do nothing.
 */
using UnityEngine;

public class ComicsCardSlot : MonoBehaviour
{
	public GameObject empty;
	public GameObject emptyDesc;
	public UILabel labelEmptyDesc;
	public GameObject locked;
	public TweenPosition arrow;

	private ComicsCard card;
	private int index = -1;
	private ComicsCard.OnComicsCardClicked onEmptySlotClicked;
	/// <summary>
	/// Starts as NONE until a setter runs; before then MyItem returns null and OnClick does
	/// nothing.
	/// </summary>
	private STATE state;
	public enum STATE
	{
		NONE,
		CARD,
		EMPTY,
		LOCKED,
	}

	public bool IsCard => state == STATE.CARD;
	public bool IsEmpty => state == STATE.EMPTY;
	public bool IsLocked => state == STATE.LOCKED;

	public MyItem MyItem
	{
		get
		{
			if (state != STATE.CARD) return null;
			if (card == null) return null;

			return card.MyItem;
		}
	}

	private void Awake()
	{
		if (card == null)
			card = Global.me.myComicsCard.CreateAndAttachCard(gameObject);
	}

	public void SetCard(int index, MyItem myItem, ComicsCard.OnComicsCardClicked onComicsCardClicked, bool showIconEffect = true)
	{
		if (card == null)
			return;

		state = STATE.CARD;

		card.gameObject.SetActive(true);
		empty.SetActive(false);
		emptyDesc.SetActive(false);
		if (locked != null)
			locked.SetActive(false);

		this.index = index;
		card.SetData(index, myItem, onComicsCardClicked, showIconEffect);
	}

	public void SetEmpty(int index = -1, ComicsCard.OnComicsCardClicked func = null, string msg = null)
	{
		if (card == null)
			return;

		state = STATE.EMPTY;

		card.gameObject.SetActive(false);
		empty.SetActive(true);
		emptyDesc.SetActive(false);
		if (locked != null)
			locked.SetActive(false);
		// Clears the hidden card's stored item, index and callback so nothing from the previous
		// card lingers on it.
		card.SetData(-1, null, null, false);

		this.index = index;
		this.onEmptySlotClicked = func;
		// A null or empty msg keeps the description hidden.
		if (!string.IsNullOrEmpty(msg))
		{
			emptyDesc.SetActive(true);
			labelEmptyDesc.text = msg;
		}
		else
			emptyDesc.SetActive(false);
	}

	public void SetLocked()
	{
		if (card == null)
			return;

		state = STATE.LOCKED;

		card.gameObject.SetActive(false);
		empty.SetActive(false);
		emptyDesc.SetActive(false);
		if (locked != null)
			locked.SetActive(true);
		card.SetData(-1, null, null, false);
	}

	/// <summary>
	/// Each call with show true restarts the tween, so the arrow replays from its start position.
	/// </summary>
	public void ShowArrow(bool show)
	{
		arrow.gameObject.SetActive(show);
		if (show)
		{
			arrow.ResetToBeginning();
			arrow.PlayForward();
		}
	}

	public void OnClick()
	{
		if (state == STATE.CARD)
		{
			if (card == null)
				return;

			card.OnClick();
		}
		else if (state == STATE.EMPTY)
		{
			if (onEmptySlotClicked != null)
				onEmptySlotClicked(index, null);
		}
	}
}
