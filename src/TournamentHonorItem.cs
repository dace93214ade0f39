/*
 * One selectable honor list row: it shows the order number in a localized title and, on click,
 * reports its index to the onSelect callback.
 */
using UnityEngine;

public class TournamentHonorItem : cUIScrollListBase
{
	public UILabel title;
	public GameObject select;

	int index;

	public delegate void OnSelect(int index);
	OnSelect onSelect;

	public void SetData(TournamentHonorData data, int index, bool select, OnSelect onSelect)
	{
		this.index = index;
		this.onSelect = onSelect;

		this.select.SetActive(select);
		title.text = string.Format(Localization.Get("TOURNAMENT127"), data.orderNo);
	}

	public void OnClick()
	{
		onSelect(index);
	}
}
