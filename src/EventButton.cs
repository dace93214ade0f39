/*
 * Shows a lobby button for one server event type. A polling coroutine and two global update events
 * all call Refresh, which toggles the button's active object and alarm badge from the manager's
 * active event. Refresh reloads the icon only when the event number or icon id differs from the
 * cached pair. A click tries to enter the event and opens that event's list scene on success, or
 * shows a popup and refreshes on failure.
 */
using UnityEngine;
using System.Collections;

public class EventButton : MonoBehaviour {

	public EVENT_TYPE eventType = EVENT_TYPE.EVENT_STAGE;
	public GameObject activeObject;
	public UITexture icon;
	public GameObject alarm;
	
	/// <summary>
	/// Cached from the last shown event; -1 makes the first active event count as changed.
	/// </summary>
	private int eventNo = -1;
	private int eventIconId = -1;
	/// <summary>
	/// OnEnable runs before Start on the first enable, so this flag keeps the first enable from
	/// starting a second polling coroutine.
	/// </summary>
	private bool isStart = false;

	// Use this for initialization
	void Start () {
		Global.Event.addEventListener(CUSTOM_EVENT.EVENT_STAGE_UPDATED, gameObject, "Refresh", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.RENEW_DATA_UPDATED, gameObject, "Refresh", 9999999);
		isStart = true;
		StartCoroutine("UpdateRefresh");
	}

	private IEnumerator UpdateRefresh()
	{
		WaitForSeconds w = new WaitForSeconds( 1f );
		// Polls once per second while the object is enabled; Unity stops coroutines when the
		// object is disabled, which is why OnEnable starts it again.
		while( true ) {
			Refresh();
			yield return w;
		}
	}

	private void OnEnable() 
	{
		if( isStart ) {
			StartCoroutine("UpdateRefresh");
		}
	}

	bool IsEventChanged(ServerEvent e)
	{
		if (e == null) 
			return false;
	
		if (eventNo != e.eventNo)
			return true;
		
		if (eventIconId != e.IconId)
			return true;

		return false;
	}

	void Refresh()
	{

		ServerEvent e = Global.me.serverEventManager.GetActive(eventType, null);
		    
		bool isEventActive = (e != null);

		bool isUpdated = false;
		
		// isUpdated marks a fresh activation, so the icon is reloaded even when eventNo and IconId
		// match the cache.
		if (activeObject.activeSelf != isEventActive) {
			activeObject.SetActive(isEventActive);
			isUpdated = true;
		}

		if (alarm != null) {

			if( isEventActive ) {
				switch( eventType )
				{
				case EVENT_TYPE.EVENT_QUEST:
					alarm.SetActive( Global.me.IsExistAchiveEventQuest() );
					break;
				case EVENT_TYPE.EVENT_STAGE:
					alarm.SetActive( Global.me.stagePlayInfo.IsEventStagePlayerable());
					break;
				default:
					alarm.SetActive( false );
					break;
				}
			} else {
				alarm.SetActive( false );
			}
		}


		if (isEventActive == false)
			return;
		
		
		// Example: cached eventNo 5 and icon 2, server now reports eventNo 5 and icon 3, so the
		// chapter3 texture is loaded, falling back to the default texture if that load fails.
		if (isUpdated || IsEventChanged(e)) {
			
			eventNo = e.eventNo;
			eventIconId = e.IconId;
			
			if (eventType == EVENT_TYPE.EVENT_STAGE) {

				if (CommonUtil.SetTexture(icon, string.Format("ui/eventmission/chapter{0}", eventIconId)) == false)
				{
					CommonUtil.SetTexture(icon, "ui/eventmission/default");
				}

			}
			else
			{
				CommonUtil.SetTexture(icon, "ui/eventmission/group1");
			}
			
		}
	}

	public void OnClickEventStage()
	{
		// On failure Refresh runs at once, so the button can hide if the event is no longer
		// active.
		if (Global.me.serverEventManager.SetEnterEvent( eventType ) == false) {
			Global.popup.ShowOk( Localization.Get("LB_E0080039"), (GameObject)null, string.Empty, NGUIText.Alignment.Automatic );
			Refresh();
		}
		else
		{
			if (eventType == EVENT_TYPE.EVENT_QUEST) {
				Global.sceneMgr.SwitchSceneWithOption( SCENE.EventMissionList, MISSION_CATEGORY.EVENT_QUEST, false );
			} else {
				Global.sceneMgr.SwitchScene( SCENE.EventStageList, false );
			}
		}
	}


}
