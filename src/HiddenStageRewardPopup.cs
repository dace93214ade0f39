/*
 * Opens the singleton hidden stage reward popup and fills its scroll view with one
 * HiddenStageRewardScrollItem per entry in the player's hidden stage reward list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class HiddenStageRewardPopup : AbstractPopupUI_NonDestroy<HiddenStageRewardPopup>
{
	public UIReuseScrollView scrollView;

	public static void Show()
	{
		instance.Show_();
	}

	void Show_()
	{
		OnShow(null, string.Empty);

		SetRewardList();
	}

	public void SetRewardList()
	{
		List<HiddenStageRewardData> stageList = Global.me.hiddenStage.HiddenStageList;
		// The popup is already shown at this point, so a null list leaves it open and empty with
		// only a log.
		if (stageList == null)
		{
			Debug.LogError("hiddenStageList is null", LogFilter.SYSTEM);
			return;
		}
		
		if (scrollView != null)
		{
			scrollView.Init(stageList.Count, delegate(UIListItem item, int index) {
				HiddenStageRewardScrollItem scrollItem = item.GetContent<HiddenStageRewardScrollItem>();
				scrollItem.SetData(stageList[index]);
			});
		} 
	}
}
