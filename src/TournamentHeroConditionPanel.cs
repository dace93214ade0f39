/*
 * Lists the tournament's hero join conditions in a reusable scroll view. Each row fills a
 * HeroConditionSlot and rechecks it. noHeroCondition is shown when the list is empty.
 */
using System;
using UnityEngine;

public class TournamentHeroConditionPanel : MonoBehaviour
{
	public UIReuseScrollView heroConditionScrollview;	
	public GameObject noHeroCondition;

	public void UpdateUI()
	{
		var conditionList = Global.tournament.joinCondition.heroConditionList;
		heroConditionScrollview.Init(conditionList.Count, delegate(UIListItem item, int index) {
			var slot = item.GetContent<HeroConditionSlot>();
			slot.SetData(conditionList[index]);
			slot.UpdateCheck();
		}, null, false);

		noHeroCondition.SetActive(conditionList.Count == 0);
	}
}
