/*
 * Lists the stages of one hidden stage group and keeps a remaining-time label live. Show_ stores
 * the data, then UpdateTime reschedules itself once per second while data.isEnable holds and
 * disables every row's battle button once it does not. Choosing a row sets the stage index,
 * activates the group, switches to the stage-ready scene and closes the popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class HiddenStageSelectPopup : AbstractPopupUI_NonDestroy<HiddenStageSelectPopup>
{
	public UILabel title;
	public UILabel remainLabel;
	public UIReuseScrollView scrollView;
	MyHiddenStageData data;

	public static void Show(MyHiddenStageData data)
	{
		instance.Show_(data);
	}

	void Show_(MyHiddenStageData data)
	{
		OnShow(null, string.Empty);
		this.data = data;
		title.text = HiddenStageGroupData.Name(data.groupID);
		UpdateTime();
		
		List<HiddenStageGroupData> list = Global.me.hiddenStage.GetGroupList(data.groupID);		
		scrollView.Init(list.Count, delegate(UIListItem item, int index) {
			HiddenStageSelectScrollItem scrollItem = item.GetContent<HiddenStageSelectScrollItem>();
			scrollItem.SetData(data, list[index], OnClickBattle);
		});
	}

	void Unable()
	{
		// Only items the scroll view has created are disabled.
		List<UIListItem> list = scrollView.mList;
		for (int i = 0; i < list.Count; ++i)
		{
			HiddenStageSelectScrollItem scrollItem = list[i].GetContent<HiddenStageSelectScrollItem>();
			scrollItem.Unable();
		}
	}

	/// <summary>
	/// On resume the timer is refreshed at once, since the one-second Invoke does not account for
	/// time spent paused.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if (!pause && data != null)
		{
			UpdateTime();
		}
	}

	void UpdateTime()
	{
		// Tutorial data shows a placeholder and starts no timer.
		if (data != null && data.tutorial)
		{
			remainLabel.text = string.Format(Localization.Get("HIDDENSTAGE_05"), "-");
		}
		else
		{
			// Cleared first so repeated calls, such as from resume, never leave two timers
			// running.
			CancelInvoke("UpdateTime");

			if (data != null)
			{
				data.timer.Elapse();
				remainLabel.text = data.GetRemainTimeString();
			}

			if (data != null && data.isEnable)
			{
				Invoke("UpdateTime", 1.0f);
			}
			else
			{
				Unable();
			}
		}
	}

	void OnClickBattle(HiddenStageSelectScrollItem item)
	{
		LevelPlayData.StageIndex = item.groupData.stageId;
		Global.me.hiddenStage.On(data);
		Global.sceneMgr.SwitchScene(SCENE.StageReady, false);
		OnClose();
	}

	/// <summary>
	/// Points the tutorial arrow, click target and cutout at the first row's battle button; with no
	/// rows the tutorial targets are left unset.
	/// </summary>
	void OnTutorialHiddenStage(TutorialComponent evt)
	{
		List<UIListItem> list = scrollView.mList;
		if (list.Count == 0)
		{
			return;
		}
		
		HiddenStageSelectScrollItem item = list[0].GetContent<HiddenStageSelectScrollItem>();
		evt.arrowTarget = item.battleBtn.transform;
		evt.onClickTarget = item.battleBtn.gameObject;
		evt.cutoutTarget = item.gameObject;
	}
}
