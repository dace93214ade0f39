/*
 * Attendance reward calendar popup. The static Show checks that the attendance group has enough
 * days, opens the prefab and stores the count, close delegate and type; ShowRewardData then lays
 * out one week of day slots (or the whole list for events), marks today's reward, fills the
 * last-day panel and, past day 28, shows today's reward in an ItemRewardPopup whose closing hides
 * this popup.
 */
using UnityEngine;

using System.Collections.Generic;

public class AttendRewardPopup : PopupBase
{
	public GameObject root;
	public GameObject dayPrefab;
	public GameObject[] pivotWeeks;
	public float slotSizeX;
	public float slotSizeY;
	public UITexture lastRewardIcon;
	public UILabel lastRewardName;
	public UILabel todayReward;
	public AttendRewardSlot day7slot;
	public UILabel title;

	int attendanceCount;
	public ATTENDANCE_TYPE type = ATTENDANCE_TYPE.byNormal;

	protected override void Awake()
	{
		base.Awake ();

		// Slots are cloned from dayPrefab in ShowRewardData and clones copy the prefab's layer, so
		// it is moved to this popup's layer first.
		if(dayPrefab != null)
		{
			NgObject.ChangeLayerWithChild(dayPrefab.gameObject, gameObject.layer);
		}
	}
	
	public static void Show(int _attendanceCount, int _attendanceGroupId, PopupBase.OnDelegate _onCloseDelegate = null, ATTENDANCE_TYPE _type = ATTENDANCE_TYPE.byNormal)
	{
		var monthListData = Global.db.GetAttendMonthList(_attendanceGroupId);
		int monthAttendCount = 0;
		if (monthListData.ContainsKey(_attendanceGroupId))
			monthAttendCount = monthListData[_attendanceGroupId].Count;

		// Needs at least one day and no fewer days than the attendance count, e.g. 28 days with a
		// count of 30 fails; the close delegate then runs at once, so the caller is still
		// notified.
		if (monthAttendCount > 0 && monthAttendCount >= _attendanceCount)
        {
			AttendRewardPopup popup = Global.GetPrefab<AttendRewardPopup>();
			popup.Show(monthListData[_attendanceGroupId], _attendanceCount, _attendanceGroupId, _onCloseDelegate, _type);
        }
        else
        {
			if(_onCloseDelegate != null)
			{
				_onCloseDelegate();
			}
        }
	}
	
	/// <summary>
	/// Unlike Show, this does not open the popup or compare the count with the list; it toggles
	/// root and returns whether any days exist, running the delegate when none do.
	/// </summary>
	public bool ShowContants(int _attendanceCount, int _attendanceGroupId, PopupBase.OnDelegate onCloseDelegate, ATTENDANCE_TYPE _type)
	{
		var monthListData = Global.db.GetAttendMonthList(_attendanceGroupId);
		if(monthListData.ContainsKey(_attendanceGroupId) && monthListData[_attendanceGroupId].Count > 0)
		{
			if(root != null)
				root.SetActive(true);
			ShowContants(monthListData[_attendanceGroupId], _attendanceCount, _attendanceGroupId, onCloseDelegate, _type);
			return true;
		}
		else
		{
			if(root != null)
				root.SetActive(false);
			if(onCloseDelegate != null)
			{
				onCloseDelegate();
			}
		}
		return false;
	}
	
	void Show(List<AttendData> attendList, int _attendanceCount, int _attendanceGroupId, PopupBase.OnDelegate _onCloseDelegate = null, ATTENDANCE_TYPE _type = ATTENDANCE_TYPE.byNormal)
	{
		base.Show();
		ShowContants(attendList, _attendanceCount, _attendanceGroupId, _onCloseDelegate, _type);
	}
	
	public override void Hide()
	{
		base.Hide();
		HideContants();
	}

	void SetTitle(string text)
	{
		if(title != null)
			title.text = text;
	}

	bool ShowRewardData(List<AttendData> attendList)
	{
		if(attendList == null)
			return false;

		List<AttendRewardSlot[]> weeks = new List<AttendRewardSlot[]>();
		for(int j = 0 ; j < pivotWeeks.Length; ++j)
		{
			AttendRewardSlot[] week = pivotWeeks[j].GetComponentsInChildren<AttendRewardSlot>();
			weeks.Add(week);
		}
		if(weeks.Count <= 0)
			return false;

		switch(type)
		{
		case ATTENDANCE_TYPE.byNormal:			SetTitle(Localization.Get("ATTEND_1"));	break;
		case ATTENDANCE_TYPE.byNewUser:			SetTitle(Localization.Get("ATTEND_REWARD_NEWUSER"));	break;
		case ATTENDANCE_TYPE.byReturnUser:		SetTitle(Localization.Get("ATTEND_REWARD_RETURNUSER"));	break;
		}
		
		AttendData todayAttendData = null;
		AttendData day7Data = null;
		
		float posx = 0.0f;
		float posy = 0.0f;
		
		int maxDayOfRow = 28;
		int lastDay = 28;
		int fromDay = 0;
		int totalCount = attendList.Count;
		int rowCount = 7;
		// Outside events only the current week is laid out, three slots per row. E.g. count 10
		// with 28 days: fromDay (10-1)/7*7 = 7, totalCount 14, lastDay 13, so indices 7 to 12 get
		// grid slots and index 13 goes to day7slot. Count 0 gives (0-1)/7 = 0 by integer
		// truncation, so fromDay is 0.
		if(type != ATTENDANCE_TYPE.byEvent)
		{
			fromDay = (Mathf.Min(lastDay, attendanceCount) - 1) / 7 * 7;
			totalCount = Mathf.Min(totalCount, fromDay + 7);
			maxDayOfRow = totalCount;
			lastDay = totalCount - 1;
			rowCount = 3;
		}

		if(totalCount > 0)
		{
			// The last entry shown becomes the big reward, e.g. index 13 for the week starting at
			// 7; for events it is index 27, or the last index if the list is shorter.
			int dayIdx = Mathf.Min(maxDayOfRow, totalCount)-1;
			if (attendList.Valid(dayIdx))
				day7Data = attendList[dayIdx];
		}

		for(int i = fromDay; i < totalCount; ++i)
		{
			int week = i / 7;
			int day = i % 7;
			int col = day % rowCount;
			int row = day / rowCount;
			// Weeks beyond the last pivot fall into the last pivot, e.g. with two pivots week 3
			// lands in pivot 1.
			int weekIdex = Mathf.Min(weeks.Count-1, week);
			// In the non-event layout lastDay is one short of totalCount, so the week's seventh
			// day gets no grid slot; day7slot shows it instead.
			if(i < lastDay)
			{
				AttendRewardSlot[] list = weeks[weekIdex];

				AttendRewardSlot slot = null;
				// This compares the day within the week against the slot count of that week's pivot.
				// Slots are created from the prefab only past that count.
				if(list != null && list.Length > day)
				{
					slot = list[day];

					// pivot이 아닌 경우 capacity를 넘어갔을 때 creation
				}
				else if(pivotWeeks.Valid(weekIdex))
				{
					// Created slots form a grid of rowCount columns: col = day % rowCount and row
					// = day / rowCount, so with 3 columns day 4 sits at column 1, row 1.
					GameObject dayObj = Instantiate(dayPrefab) as GameObject;
					slot = dayObj.GetComponent<AttendRewardSlot>();

					Transform xf = dayObj.transform;
					xf.parent = pivotWeeks[weekIdex].transform;
					xf.localPosition = new Vector3(posx + col * slotSizeX, posy - row * slotSizeY, 1.0f );
					xf.localScale = Vector3.one;
				}

				if(slot != null)
				{
					slot.SetData(attendList[i], attendanceCount, type);
				}
			}

			// Today's entry is matched by its count field, not its index, and the check also
			// covers the entry past lastDay.
			if (attendList[i].count == attendanceCount)
			{
				todayAttendData = attendList[i];
			}
		}

		// event에서는 특별보상이 없음.
		if(type != ATTENDANCE_TYPE.byEvent)
		{
			// Past day 28 the calendar cannot show today, so today's reward is taken by index and
			// shown in ItemRewardPopup. E.g. count 30 with 30 days gives fromDay 21, maxDayOfRow
			// 28, and index 29. Closing that popup hides this one through OnMessageClosePopup.
			if (maxDayOfRow < attendanceCount)
			{
				int dataIdx = attendanceCount-1;
				if (attendList.Valid(dataIdx))
				{
					todayAttendData = attendList[dataIdx];
					RewardData toDisplayReward = new RewardData((int)todayAttendData.rewardType, todayAttendData.rewardCount, todayAttendData.rewardValue, 0);
					ItemRewardPopup.Show(Localization.Get("MAIL_7"), toDisplayReward, string.Empty);
					ItemRewardPopup.instance.SetOnCloseDelegate( OnMessageClosePopup );
				}
			}

			if (day7slot != null && day7Data != null)
			{
				day7slot.SetData(day7Data, attendanceCount, type);
			}
		}
		
		if (todayReward != null)
		{
			if (todayAttendData != null)
			{
				todayReward.gameObject.SetActive(true);
				// Hero-map items use the ATTEND_5 text; every other reward uses ATTEND_3, filled
				// with the entry's name and count.
				if(todayAttendData.rewardType == REWARD_TYPE.ITEM)
				{
					ItemData itemData = Global.db.GetItemData(todayAttendData.rewardValue);
					if(itemData != null && itemData.IsHeroMap())
					{
						todayReward.text = string.Format(Localization.Get("ATTEND_5"), todayAttendData.Name,todayAttendData.rewardCount);
					}
					else
					{
						todayReward.text = string.Format(Localization.Get("ATTEND_3"), todayAttendData.Name,todayAttendData.rewardCount);
					}
				}
				else
				{
					todayReward.text = string.Format(Localization.Get("ATTEND_3"), todayAttendData.Name,todayAttendData.rewardCount);
				}
			}
			else
			{
				todayReward.gameObject.SetActive(false);
			}
		}
		
		if (lastRewardName != null)
		{
			if (day7Data != null)
			{
				// Item-table rewards take the item's own icon; other reward types use the texture
				// for their type.
				if (RewardData.IsItemTable(day7Data.rewardType))
				{
					ItemData itemData = Global.db.GetItemData(day7Data.rewardValue);
					if (itemData != null)
					{
						CommonUtil.SetExtendTexture(lastRewardIcon, itemData.Icon, itemData.Icon_Alpha);
					}
				}
				else
				{
					CommonUtil.SetRewardTexture(lastRewardIcon, day7Data.rewardType );
				}

				lastRewardName.text = RewardData.GetName(day7Data.rewardType, (int)day7Data.rewardValue);
			}
		}

		return true;
	}

	// 메시지 보여준 다음 다른 팝업 열지 않도록 수정
	public void OnMessageClosePopup()
	{
		Hide();
	}

	void ShowContants(List<AttendData> attendList, int _attendanceCount,int _attendanceGroupId, PopupBase.OnDelegate onCloseDelegate, ATTENDANCE_TYPE _type)
	{
		// attendanceCount and type are fields read by ShowRewardData, so both must be set before
		// it runs.
		attendanceCount = _attendanceCount;
		
		SetOnCloseDelegate(onCloseDelegate);
		
		type = _type;
		
		ShowRewardData(attendList);
	}
	
	public void HideContants()
	{
	}
}
