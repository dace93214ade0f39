/*
 * Shows a popup that lists the displayable server events, with a detail pane for the selected
 * event. ShowContants looks up the requested event, then UpdateUI rebuilds the filtered, sorted
 * list. UpdateUI keeps the current selection when its eventNo is still listed, otherwise picks the
 * first entry, and binds the reuse scroll view, whose rows call UpdateSelect when clicked. A
 * coroutine started in Start runs once a second: it drops finished events, rebuilds the list when
 * any were dropped, and refreshes the remaining-time label. A renew-data event also triggers a
 * rebuild.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class EventPopupInternal : PopupBase
{
	public UIReuseScrollView scrollview;
	public GameObject selectRoot;

	public UILabel title;
	public UILabel remainTime;
	public UILabel desc;

	public GameObject emptyRoot;
	public UIScrollView textScrollview;

	private ServerEvent selectEvent;
	List<ServerEvent> eventList = new List<ServerEvent>();

	public void Show(int eventID)
	{
		base.Show();
		ShowContants(eventID);
	}

	/// <summary>
	/// Stores the chosen event and fills the detail pane. Refreshing the scroll view makes each row
	/// re-evaluate its highlight against the new selectEvent.
	/// </summary>
	void UpdateSelect(ServerEvent selectEvent)
	{
		this.selectEvent = selectEvent;
		title.text = selectEvent.title;
		if ( selectEvent.state == EVENT_STATE.PROGRESS)
		{
			remainTime.text = selectEvent.remainString;
		}
		else if ( selectEvent.state == EVENT_STATE.READY)
		{
			remainTime.text = selectEvent.startRemainString;
		}
		else
		{
			remainTime.text = string.Empty;
		}
		desc.text = selectEvent.msg;
		scrollview.Refresh();
		textScrollview.ResetPosition(true);
	}

	void UpdateUI()
	{
		eventList.Clear();
		eventList.AddRange(Global.me.serverEventManager.GetAllServerList());
		eventList.RemoveAll((ServerEvent e) => { return e.isDisplayable == false; });

		if ( eventList.Count == 0)
		{
			emptyRoot.SetActive(true);
			selectRoot.SetActive(false);
		}
		else
		{
			{
				// Same state sorts by sTime; PROGRESS sorts above any other state, and
				// FINISHED goes after READY.
				eventList.Sort((ServerEvent l, ServerEvent r) => 
				{
					if ( l.state == r.state)
						return (int)(l.sTime - r.sTime);

					if ( r.state == EVENT_STATE.PROGRESS)
						return 1;

					if ( l.state == EVENT_STATE.PROGRESS)
						return -1;

					if ( l.state == EVENT_STATE.FINISHED && r.state == EVENT_STATE.READY)
						return 1;

					if ( l.state == EVENT_STATE.READY && r.state == EVENT_STATE.FINISHED)
						return -1;

					// Reached only when the two states differ and none of the pairings above
					// matched. Putting r before l sorts isNew events first, and ties then go by
					// the sooner start tick (READY) or end tick (other states).
					int compareRes = r.isNew.CompareTo(l.isNew);
					if ( compareRes == 0)
					{
						if ( l.state == EVENT_STATE.READY)
							compareRes = l.startTime.remainTick.CompareTo(r.startTime.remainTick);
						else
							compareRes = l.endTime.remainTick.CompareTo(r.endTime.remainTick);
					}
					return compareRes;
				});
			}

			emptyRoot.SetActive(false);
			selectRoot.SetActive(true);
			// Find returns null when the previous selection was filtered out or no longer exists,
			// and the code then falls through to the first sorted entry.
			if ( selectEvent != null)
			{
				selectEvent = eventList.Find((ServerEvent e) => {return e.eventNo == selectEvent.eventNo;});
			}
			if ( selectEvent == null)
				selectEvent = eventList[0];

			UpdateSelect(selectEvent);
		}

		scrollview.Init(eventList.Count, 
			(UIListItem item, int index) => 
			{
				if ( eventList.Valid(index))
				{
					EventScrollItem eventItem = item.GetContent<EventScrollItem>();
					// At this point selectEvent is an element taken from eventList itself, by Find
					// or by index 0, so reference equality highlights exactly one row.
					eventItem.SetData(eventList[index], UpdateSelect, System.Object.ReferenceEquals(eventList[index], selectEvent));
				}
			});
	}

	private void Start()
	{
		// UpdateRenewData is bound by its name as a string, so renaming that method silently
		// disconnects the listener.
		Global.Event.addEventListener(CUSTOM_EVENT.RENEW_DATA_UPDATED, gameObject, "UpdateRenewData", 9999999);

		InitUpdateSecond();
	}

	void UpdateRenewData(CustomEventObj obj)
	{
		UpdateUI();
	}

	void InitUpdateSecond()
	{
		// Stopping by name before starting keeps a single timer loop running, even if this method
		// is called again.
		StopCoroutine("UpdateSecond_Routine");
		StartCoroutine("UpdateSecond_Routine");
	}

	IEnumerator UpdateSecond_Routine()
	{
		WaitForSeconds w = new WaitForSeconds(1f);

		while (true)
		{
			int oldCount = eventList.Count;
			// Removing finished events from the cached list only detects that some have finished.
			// The count change then triggers a full rebuild from the manager.
			eventList.RemoveAll((ServerEvent e) => { return e.state == EVENT_STATE.FINISHED; });
			if ( eventList.Count != oldCount)
				UpdateUI();

			// Repeats the state-to-label choice in UpdateSelect so that the countdown text ticks
			// every second without rebinding the list.
			if ( selectEvent != null)
			{
				if ( selectEvent.state == EVENT_STATE.PROGRESS)
				{
					remainTime.text = selectEvent.remainString;
				}
				else if ( selectEvent.state == EVENT_STATE.READY)
				{
					remainTime.text = selectEvent.startRemainString;
				}
				else
				{
					remainTime.text = string.Empty;
				}
			}

			yield return w;
		}
	}

	public void ShowContants(int eventID)
	{
		// Find may return null, and UpdateUI then selects the first event in sorted order.
		selectEvent = Global.me.serverEventManager.Find(eventID);
		UpdateUI();
	}
}
