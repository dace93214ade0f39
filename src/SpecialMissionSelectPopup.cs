/*
 * Lists the stages of one special mission chapter in a reusable scroll view and starts the stage
 * the player picks. Show rebuilds the rows while keeping the previous scroll position, and each
 * row calls back into OnClickBattle. OnClickBattle sets the stage index, switches to the stage
 * ready scene and hides the popup. A tutorial hook points at the first row's button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class SpecialMissionSelectPopup : PopupBase
{
	public UILabel title;
	public UIReuseScrollView scrollView;
	public SpecialMissionScrollItem specialMissionChapter;
	private SpecialMissionData data;
	public void Show(int chapter)
	{
		this.data = Global.me.specialMission.Get(chapter);
		this.title.text = this.data.Name;
		this.specialMissionChapter.SetData(chapter);
		List<StageData> list = new List<StageData>();
		this.data.GetStageList(ref list);
		// The head index and offset are read before RemoveAll so that MoveByIndex can restore the
		// same view after the rebuild.
		float y = this.scrollView.LocalPosition.y;
		int headIndex = this.scrollView.HeadIndex;
		this.scrollView.RemoveAll();
		// The row callback captures list, so row index i shows the i-th stage of this chapter.
		this.scrollView.Init(list.Count, delegate(UIListItem item, int index)
		{
			SpecialMissionSelectScrollItem content = item.GetContent<SpecialMissionSelectScrollItem>();
			content.SetData(list[index], this.data, new SpecialMissionSelectScrollItem.OnClickBattleDelegate(this.OnClickBattle));
		}, null, false);
		this.scrollView.MoveByIndex(headIndex, y);
		base.Show();
	}
	private void OnClickBattle(SpecialMissionSelectScrollItem item)
	{
		LevelPlayData.StageIndex = item.stageData.stageId;
		Global.sceneMgr.SwitchScene(SCENE.StageReady, false);
		this.Hide();
	}
	private void OnCancel()
	{
		this.Hide();
	}
	/// <summary>
	/// Uses the first UIButton under the first row as the tutorial's click, arrow and cutout
	/// target. Nothing is set when the list is empty or the row has no button.
	/// </summary>
	public void OnTutorialStepSpecialMissionSelect(TutorialComponent evt)
	{
		List<UIListItem> mList = this.scrollView.mList;
		if (mList.Count > 0)
		{
			SpecialMissionSelectScrollItem content = mList[0].GetContent<SpecialMissionSelectScrollItem>();
			if (content != null)
			{
				UIButton battleButton = content.GetComponentInChildren<UIButton>();
				if (battleButton != null)
				{
					evt.onClickTarget = battleButton.gameObject;
					evt.arrowTarget = battleButton.transform;
					evt.cutoutTarget = battleButton.gameObject;
				}
			}
		}
	}
}
