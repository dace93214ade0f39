/*
 * Singleton popup that fills a fixed set of reward slots from a list. Slots beyond the list's
 * length are hidden. Entries beyond the slot count are not shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfluenceWarRewardPopup : AbstractPopupUI<InfluenceWarRewardPopup>
{
	public RankRewardSlot[] slotList;

	public static void Show(List<RankRewardData> list, OnCloseDelegate d) {
		instance.Show_(list);
		instance.SetOnCloseDelegate(d);
	}

	void Show_(List<RankRewardData> list) {
		OnShow();

		// Example: with 5 slots and 3 rewards, slots 0 to 2 are shown and filled, and slots 3 and
		// 4 are hidden.
		for(int i=0; i<slotList.Length; ++i) {
			if(i < list.Count) {
				slotList[i].gameObject.SetActive(true);
				slotList[i].SetData(list[i].name, list[i].rewards);
			} else {
				slotList[i].gameObject.SetActive(false);
			}
		}
	}
}
