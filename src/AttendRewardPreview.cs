/*
 * Builds today's attendance-reward preview, with at most one entry for each enabled attendance
 * kind: monthly, weekly, and new or returning user. Each entry is the first table row whose count
 * equals the player's current day count for that kind. The entries are added in that fixed order
 * and handed to a reusable scroll view, whose callback fills one AttendRewardPreviewItem per
 * index.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pairs one attendance table row with the attendance kind it came from, so a row can label itself.
/// </summary>
public class AllAttendData
{
	public AttendData attendData = null;
	public ATTENDANCE_TYPE type;
	public int attendanceCount = 0;
}

public class AttendRewardPreview : PopupBase
{
	public UIReuseScrollView attendRewardScrollView = null;

	public void ShowPopup()
	{
		base.Show();
		SetAttendRewardList();
	}

	void SetAttendRewardList()
	{
		List<AllAttendData> attendList = new List<AllAttendData>();

		List<AttendData> attendDataList = null;

		if(Global.me.attendance.enableAttendMonth == true)
		{
			int monthAttendGroupId = Global.me.attendance.monthAttendGroupId;
			var attendMonthAttendDataList = Global.db.GetAttendMonthList(monthAttendGroupId);
			// Both checks are needed: the dictionary may lack the group, or the group may hold no
			// rows.
			if(attendMonthAttendDataList.ContainsKey(monthAttendGroupId) == true && attendMonthAttendDataList[monthAttendGroupId].Count > 0)
			{
				attendDataList = attendMonthAttendDataList[monthAttendGroupId];
				
				if(attendDataList != null)
				{
					for(int i = 0; i < attendDataList.Count; i++)
					{
						// Only the row for today's count is kept; the break stops at the first
						// match, so duplicate counts show once.
						if(attendDataList[i].count == Global.me.attendance.monthAttendCount)
						{
							AllAttendData attendData = new AllAttendData();
							attendData.attendData = attendDataList[i];
							attendData.type = ATTENDANCE_TYPE.byNormal;
							attendList.Add(attendData);
							break;
						}
					}					
				}
			}
		}

		if(Global.me.attendance.enableAttendWeekly == true)
		{
			attendDataList = Global.db.GetAttendWeeklyUserList(Global.me.attendance.weekEventValue);
			
			if(attendDataList != null)
			{
				for(int i = 0; i < attendDataList.Count; i++)
				{
					if(attendDataList[i].count == Global.me.attendance.weekDayCount)
					{
						AllAttendData attendData = new AllAttendData();
						attendData.attendData = attendDataList[i];
						attendData.type = ATTENDANCE_TYPE.byWeekly;
						attendList.Add(attendData);
						break;
					}
				}
			}
		}

		if(Global.me.attendance.enableAttendNewReturn == true)
		{
			ATTENDANCE_TYPE type = ATTENDANCE_TYPE.None;

			int continueCount = 0;
			
			// A positive new-user day count takes precedence, so a player counted as both new and
			// returning sees only the new-user reward.
			if(Global.me.attendance.newUserDayCount > 0)
			{
				continueCount = Global.me.attendance.newUserDayCount;
				type = ATTENDANCE_TYPE.byNewUser;
				
				attendDataList = Global.db.attendNewUserList;				
			}
			else if(Global.me.attendance.returnUserDayCount > 0)
			{
				continueCount = Global.me.attendance.returnUserDayCount;
				type = ATTENDANCE_TYPE.byReturnUser;
				
				attendDataList = Global.db.attendReturnUserList;				
			}

			if(attendDataList != null)
			{
				for(int i = 0; i < attendDataList.Count; i++)
				{
					if(attendDataList[i].count == continueCount)
					{
						AllAttendData attendData = new AllAttendData();
						attendData.attendData = attendDataList[i];
						attendData.type = type;
						attendList.Add(attendData);
						break;
					}
				}
			}
		}

		// The callback captures the local attendList, so each scroll item reads the list built by
		// this call.
		attendRewardScrollView.Init(attendList.Count, (item, index) => {

			if(attendList.Valid(index))
			{
				AttendRewardPreviewItem content = item.GetContent<AttendRewardPreviewItem>();
				if(content != null)
				{
					content.SetData(attendList[index]);
				}
			}
		});
	}
	
	public void OnClickAllReward()
	{
		Global.GetPrefab<IntegrationAttendRewardPopup>().ShowPopup(false);
	}
}
