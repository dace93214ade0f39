/*
 * Lists the missions of the quest event currently entered in the server event manager. Start waits
 * one frame so the scroll view's panel anchors can update, then builds the UI, and Show reuses the
 * same UpdateUI path once Start has run. UpdateUI fills the title, the sorted mission list and the
 * event item count, then restarts a one-second countdown. When the event stops being active, the
 * countdown shows a popup whose OK returns to the lobby. Mission shortcuts are ignored for half a
 * second after each Show.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class EventMissionListPanel : MonoBehaviour {

	public UIReuseScrollView scrollView;

	public GameObject eventRoot;
	public UILabel eventItemCount;
	public UITexture eventIconTexture;

	public UIButton eventShopBtn;

	public UILabel title;
	public UILabel remainTime;

	private List<MissionData> missionList = new List<MissionData>();

	private bool gotoShortCut;
	private bool isStart = false;
	/// <summary>
	/// Read from the manager on each access, so every method sees the event entered at that moment.
	/// </summary>
	private ServerEvent eventQuest
	{
		get
		{
			return Global.me.serverEventManager.EnterEventQuest;
		}
	}

	IEnumerator Start () {

		yield return null;
		scrollView.panel.UpdateAnchors();	

		UpdateUI();
		isStart = true;
	}

	public void Show()
	{
		gameObject.SetActive( true );
		// Shortcut taps are blocked until EnableGotoShortCut fires 0.5 s later; the pending Invoke
		// is cancelled first, so repeated Show calls restart the delay instead of stacking.
		gotoShortCut = false;
		CancelInvoke("EnableGotoShortCut");
		Invoke ("EnableGotoShortCut", 0.5f);

		if( isStart ) {
			UpdateUI();
		}
	}
	
	public void Hide()
	{
		gameObject.SetActive( false );
	}

	public void OnClickEventShop()
	{
		Global.sceneMgr.MoveToEventQuestShop();
	}

	void EnableGotoShortCut()
	{
		gotoShortCut = true;
	}    

	void OnBack()
	{

	}
	
	void UpdateUI()
	{
		title.text = eventQuest.title;
		UpdateList();
		UpdateItemCount();

		// Stopped before starting, so a repeated UpdateUI never leaves two countdown loops
		// running.
		StopCoroutine("UpdateRemaintTime");
		StartCoroutine("UpdateRemaintTime");
	}

	IEnumerator UpdateRemaintTime()
	{
		WaitForSeconds s = new WaitForSeconds( 1f );
		// When the loop ends, the end popup is shown once.
		while( eventQuest.isActive )
		{
			remainTime.text = eventQuest.remainString;
			yield return s;
		}

		Global.popup.ShowOk( Localization.Get("EVENTSTAGE_ENDEVENT"), delegate {

			Global.sceneMgr.SwitchToLobby();
			
		});

	}

	public void UpdateList()
	{
		missionList.Clear();
		Global.db.GetCategoryMissionList( ref missionList, MISSION_CATEGORY.EVENT_QUEST, eventQuest.groupId, false );

		// Order: higher MissionData.sortCom first, then higher MyMission.sortCom (1 when the
		// player has no record), then higher progress percentage, then ascending id. Example: with
		// equal sortCom values, a mission at 9 of 10 (90%) sorts before one at 30 of 60 (50%).
		missionList.Sort((MissionData lhs, MissionData rhs) => {
			if (lhs.sortCom != rhs.sortCom) {
				return rhs.sortCom.CompareTo(lhs.sortCom);
			}
			
			MyMission lhsMM = Global.me.FindMission(lhs.id);
			MyMission rhsMM = Global.me.FindMission(rhs.id);
			int lmStatus = (lhsMM == null) ? 1 : lhsMM.sortCom;
			int rmStatus = (rhsMM == null) ? 1 : rhsMM.sortCom;
			if (lmStatus != rmStatus) {
				return rmStatus.CompareTo(lmStatus);
			}
			// Integer percentage, truncated: 7 of 9 gives 77.
			int leftCountRate = (lhsMM == null) ? 0 : ((lhsMM.accumulationCount * 100) / lhs.total);
			int rightCountRate = (rhsMM == null) ? 0 : ((rhsMM.accumulationCount * 100) / rhs.total);
			if (leftCountRate != rightCountRate) {
				return rightCountRate.CompareTo(leftCountRate);
			}
			return lhs.id.CompareTo(rhs.id);
		});
		
		scrollView.Init (missionList.Count, delegate(UIListItem item, int index) {
			
			MissionScrollItem content = item.GetContent<MissionScrollItem>();
			// The bound check guards against rows requested after missionList has shrunk.
			if (content != null && index < missionList.Count) {
				content.SetData(
					missionList[index],
					Global.me.FindMission(missionList[index].id), 
					() => {
					UpdateList();
					UpdateItemCount();
				},
					() => {
					GoShortCut(missionList[index]);
				}
				);
			}
		}, null, false);
		
	}
	
	void UpdateItemCount()
	{
		int itemNo = 0;

		ServerEvent e = Global.me.serverEventManager.EnterEventQuest;
		
		// If extVal does not parse, itemNo stays 0, and both the item display and the shop button
		// are hidden.
		int.TryParse( e.extVal, out itemNo );
		
		eventRoot.SetActive(itemNo != 0);
		eventShopBtn.gameObject.SetActive(eventRoot.activeSelf);
		if (!eventRoot.activeSelf) 
			return;
		
		RewardData.SetTexture(eventIconTexture, REWARD_TYPE.ITEM, itemNo, false);
		
		eventItemCount.text = CommonUtil.GetNumFromLanguage(Global.me.GetItemCount(itemNo));
	}

	private void GoShortCut (MissionData data) {
		// Ignored until the delay armed in Show has passed.
		if (!gotoShortCut) {
			return;
		}
		switch (data.acheieveType) {
		// Types 1, 2 and 14 set the stage index and open the stage list only when the stage data
		// exists; types 3 and 4 open the PvP list; any other type does nothing.
		case 1:	{
			
			// Type 1 uses the player's last chapter for the stage type in value1; type 2 uses
			// value2 as the chapter.
			STAGE_TYPE stageType = (STAGE_TYPE)data.value1;
			int chapter = Global.me.stagePlayInfo.GetLastStageChapter(stageType);
			StageData sdata = Global.db.GetStageData(chapter, stageType);
			
			if (sdata != null) {
				LevelPlayData.StageIndex = sdata.stageId;
				Global.sceneMgr.SwitchScene(SCENE.StageList, false);
			}
		} break;
		case 2:	{
			
			STAGE_TYPE stageType = (STAGE_TYPE)data.value1;
			StageData sdata = Global.db.GetStageData(data.value2, stageType);
			
			if (sdata != null) {
				LevelPlayData.StageIndex = sdata.stageId;
				Global.sceneMgr.SwitchScene(SCENE.StageList, false);
			}
		} break;
		case 3:
		case 4: {
			Global.sceneMgr.SwitchScene(SCENE.PvPEnemyList, false);
		} break;
		case 14:
		{
			StageData sdata = Global.db.GetStageData(data.value1, false);
			if (sdata != null) {
				LevelPlayData.StageIndex = sdata.stageId;
				Global.sceneMgr.SwitchScene(SCENE.StageList, false);
			}
		}
			break;
		}
	}
}
