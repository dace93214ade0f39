/*
 * Shows one growing-guide chapter in a scroll list, building the title, chapter text and texture
 * paths from the two-digit group (group 3 gives GUIDE_CHAPTER_TITLE_03 and ui/etc/growingguide03);
 * clicking opens the GrowingGuide scene at that group's guide id.
 */
using UnityEngine;
using System;

public class GrowingGuideMenuItem : cUIScrollListBase
{

	public UILabel title;
	public UILabel chapter;
	public UITexture tex;

	public int group;

	bool isStart;

	void Start()
	{
		isStart = true;
		UpdateUI();
	}

	void UpdateUI()
	{
		title.text = Localization.Get(String.Format("GUIDE_CHAPTER_TITLE_{0:00}", group));
		chapter.text = Localization.Get(String.Format("GUIDE_CHAPTER_{0:00}", group));
		CommonUtil.SetTexture(tex, String.Format("ui/etc/growingguide{0:00}", group));
	}

	public void SetData(int group)
	{
		this.group = group;

		// Before Start the group is only stored; Start then renders it.
		if(isStart)
		{
			UpdateUI();
		}
	}

	public void OnClick()
	{
		Global.audioMgr.PlaySFX("ui_click");

		int id = Global.db.GetGrowingGuideIdWithGroup(group);
		Global.sceneMgr.SwitchSceneWithOption(SCENE.GrowingGuide, id);
	}
}
