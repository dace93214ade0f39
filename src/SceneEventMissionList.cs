/*
 * Shows the mission list scene with one of two panels: the guide quest panel for the two guide
 * categories and the event mission panel for every other category. The category comes from the
 * scene option on a forward Show and is kept when going back, and renewal data updates refresh
 * whichever panel matches it.
 */
using System.Collections;
using UnityEngine;

public class SceneEventMissionList : SceneBase<SceneEventMissionList> 
{	
	public EventMissionListPanel	eventMissionListPanel;

	public GuideQuestListPanel		guideQuestListPanel;

	/// <summary>
	/// Starts at event quests; only a forward Show with a non-null option replaces it.
	/// </summary>
	MISSION_CATEGORY				curMissionCategory	= MISSION_CATEGORY.EVENT_QUEST;

	void Awake()
	{
		AddScene(SCENE.EventMissionList);
	}

	IEnumerator Start()
	{
		Global.Event.addEventListener( CUSTOM_EVENT.RENEW_DATA_UPDATED, gameObject, "UpdateRenewData", 9999999);

		yield return null;
	}
	
	public override void Show(bool isBack, object opt) 
	{
		base.Show(isBack, opt);

		// Going back keeps the category that was shown last.
		if(!isBack && opt != null)
			curMissionCategory = (MISSION_CATEGORY)opt;

		if( curMissionCategory == MISSION_CATEGORY.GUIDE_GROW_QUEST || 
			curMissionCategory == MISSION_CATEGORY.GUIDE_HERO_QUEST )
		{
			guideQuestListPanel.Show();
			eventMissionListPanel.Hide();
		}
		else
		{
			eventMissionListPanel.Show();
			guideQuestListPanel.Hide();
		}
	}


	public override string GetSceneNameAppend()
	{
		switch( curMissionCategory )
		{
		case MISSION_CATEGORY.GUIDE_HERO_QUEST:
		case MISSION_CATEGORY.GUIDE_GROW_QUEST:
			return "1";
		default:
			return null;
		}
	}

	private void UpdateRenewData(CustomEventObj obj)
	{
		if( curMissionCategory == MISSION_CATEGORY.GUIDE_GROW_QUEST || 
			curMissionCategory == MISSION_CATEGORY.GUIDE_HERO_QUEST )
		{
			guideQuestListPanel.UpdateList();
		}
		else
		{
			eventMissionListPanel.UpdateList();
		}
	}
}
