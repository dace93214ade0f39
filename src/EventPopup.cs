/*
 * Tabbed popup with Event, AttendReward and News panels. Each tab is an Info subclass tagged with
 * its POPUP_TYPE. ChangeTab passes the chosen type to all three, so only the matching one becomes
 * active. Show opens on the Event tab, and Hide closes all three.
 */
using System;
using UnityEngine;

public class EventPopup : PopupBase
{
    public EventInfo eventInfo;
    public AttendRewardInfo attendRewardInfo;
    public NewsInfo newsInfo;
	
	public enum POPUP_TYPE
	{
		Event,
		AttendReward,
		News
	}

	[System.Serializable]
	public abstract class Info
	{
		public UIToggle tab;
		public GameObject panelRoot;

		protected POPUP_TYPE popupType;
		/// <summary>
		/// Tracks whether OnActive last took effect, so that OnActive runs only on a real change.
		/// </summary>
		bool isShowed;
		
		public void SetActive(POPUP_TYPE popupType) { SetActive(this.popupType == popupType); }
		public void SetActive(bool active)
		{
			tab.value				= active;
			panelRoot.SetActive(active);

			// If OnActive fails, isShowed is reverted. The tab and panel stay on, but the next
			// SetActive(true) calls OnActive again, for example after AttendReward's ShowContants
			// returns false.
			if (active != isShowed)
			{
				isShowed			= active;
				if (!OnActive(active))
				{
					isShowed		= !active;
				}
			}
		}

		/// <summary>
		/// Calls OnActive(false) only while the tab is on, then resets isShowed so the next Show
		/// calls OnActive(true) again.
		/// </summary>
		public void					Close() { if (tab.value) OnActive(false); isShowed = false; }

		protected abstract bool		OnActive(bool active);

		public POPUP_TYPE					GetPopupType() { return popupType; }
	}

	[System.Serializable]
	public class EventInfo : Info
	{
		public EventPopupInternal eventPopup;

		public EventInfo()
		{
			popupType = POPUP_TYPE.Event;	
		}

		protected override bool OnActive(bool active)
		{
			// Event and News do something only on activation. Deactivation just returns true.
			if (active)
				eventPopup.ShowContants(-1);
			return true;
		}
	}

	[System.Serializable]
	public class AttendRewardInfo : Info
	{
		public AttendRewardPopup attendRewardPopup;

		public AttendRewardInfo()
		{
			popupType = POPUP_TYPE.AttendReward;
		}

		protected override bool OnActive(bool active)
		{
			if (active)
			{
				if (!attendRewardPopup.ShowContants(Global.me.attendance.monthAttendCount, Global.me.attendance.monthAttendGroupId, null, ATTENDANCE_TYPE.byEvent))
				{
					return false;
				}
			}
			else
			{
				// AttendReward is the one tab with a hide step.
				attendRewardPopup.HideContants();
			}
			return true;
		}
	}
	
	[System.Serializable]
	public class NewsInfo : Info
	{
		public NewsPopup newsPopup;

		public NewsInfo()
		{
			popupType = POPUP_TYPE.News;	
		}

		protected override bool OnActive(bool active)
		{
			if (active)
				newsPopup.ShowContants();
			return true;
		}
	}

	protected override void Awake()
	{
		base.Awake();
	}

	public override void Show()
	{
		base.Show();
		ChangeTab(POPUP_TYPE.Event);
	}
	
	public override void Hide()
	{
		base.Hide();

		eventInfo.Close();
		attendRewardInfo.Close();
		newsInfo.Close();
	}
	
	public void OnClickTabEvent()
	{
		ChangeTab(POPUP_TYPE.Event);
	}

	public void OnClickTabAttendReward()
	{
		ChangeTab(POPUP_TYPE.AttendReward);
	}

	public void OnClickNews()
	{
		ChangeTab(POPUP_TYPE.News);
	}
	
	void ChangeTab(POPUP_TYPE type)
	{
		eventInfo.SetActive(type);
		attendRewardInfo.SetActive(type);
		newsInfo.SetActive(type);
	}
}
