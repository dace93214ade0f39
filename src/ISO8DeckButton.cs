/*
 * Shows one ISO8 deck slot: a plus sign when locked, the number otherwise, and a highlight when
 * selected.
 */
using UnityEngine;

public class ISO8DeckButton : MonoBehaviour {
	public GameObject selected;
	public GameObject plus;
	public GameObject num;
	ISO8DeckState state;

	public ISO8DeckState State{
		get{ return state;}
	}

	public void SetData(ISO8DeckState state)
	{
		this.state = state; 
		plus.SetActive(state == ISO8DeckState.LOCK);
		num.SetActive(!plus.activeSelf);
		selected.SetActive(state == ISO8DeckState.SELECTED);
	}
}
