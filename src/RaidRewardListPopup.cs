/*
 * Popup listing the raid term abilities the player holds, each with its description and remaining
 * time. ShowPopup fills the scroll view when any ability exists and hides it otherwise. A
 * coroutine started on enable calls OnUpdateTimeOneSecond once a second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class RaidRewardListPopup : PopupBase
{
	public UIReuseScrollView scrollView;

	//---------------------------------------------
	void OnEnable()
	{
		// Stopping by name before starting keeps repeated enables from stacking a second loop.
		StopCoroutine("UpdateUI_Routine");
		StartCoroutine("UpdateUI_Routine");
	}

	public virtual void ShowPopup()
	{
		base.Show();

		if (Global.me.termAbilityRaid.HasAbility())
		{
			scrollView.gameObject.SetActive(true);

			var data = Global.me.termAbilityRaid.DataList;

			scrollView.Init(data.Count, (item, index) =>
			{
				if (data.Valid(index))
				{
					var listItem = item.GetContent<RaidRewardPopupListItem>();
					if (listItem != null) listItem.SetData(data[index]);
				}
			});
		}
		else
		{
			scrollView.gameObject.SetActive(false);
		}
	}

	public void OnClickOk()
	{
		Close();
	}

	IEnumerator UpdateUI_Routine()
	{
		WaitForSeconds w = new WaitForSeconds(1.0f);

		while (true)
		{
			// The hook runs once immediately on enable, then after each one-second wait.
			OnUpdateTimeOneSecond();
			yield return w;
		}
	}

	void OnUpdateTimeOneSecond()
	{
	}
	//---------------------------------------------
}
