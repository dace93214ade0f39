/*
 * Builds the reward rows for every attendance that is switched on for the player, then hands the
 * count to the scroll view. The scroll view's callback fills each visible row from attendList by
 * index. Add filters each list of days and tags every row with its attendance type.
 */
using System.Collections.Generic;

/// <summary>
/// The rewards of every attendance the player is in (monthly, weekly, new or returning player),
/// day by day; with todayOnly, only today's reward of each.
/// </summary>
public class IntegrationAttendRewardPopup : PopupBase
{
	public UIReuseScrollView scrollView;

	readonly List<AllAttendData> attendList = new List<AllAttendData>();

	public void ShowPopup(bool todayOnly)
	{
		base.Show();

		// Without clearing, showing the popup again would repeat the earlier rows.
		attendList.Clear();
		MyAttendInfo attendance = Global.me.attendance;
		if (attendance.enableAttendMonth)
		{
			List<AttendData> month;
			if (Global.db.GetAttendMonthList(attendance.monthAttendGroupId).TryGetValue(attendance.monthAttendGroupId, out month))
				Add(month, ATTENDANCE_TYPE.byNormal, attendance.monthAttendCount, todayOnly);
		}
		if (attendance.enableAttendWeekly)
			Add(Global.db.GetAttendWeeklyUserList(attendance.weekEventValue), ATTENDANCE_TYPE.byWeekly, attendance.weekDayCount, todayOnly);
		if (attendance.enableAttendNewReturn)
		{
			// A player with both day counts above zero gets only the new-user days.
			if (attendance.newUserDayCount > 0)
				Add(Global.db.attendNewUserList, ATTENDANCE_TYPE.byNewUser, attendance.newUserDayCount, todayOnly);
			else if (attendance.returnUserDayCount > 0)
				Add(Global.db.attendReturnUserList, ATTENDANCE_TYPE.byReturnUser, attendance.returnUserDayCount, todayOnly);
		}

		scrollView.Init(attendList.Count, (item, index) =>
		{
			AttendRewardPreviewItem content = item.GetContent<AttendRewardPreviewItem>();
			if (content != null && attendList.Valid(index))
				content.SetData(attendList[index]);
		}, null, true);
	}

	void Add(List<AttendData> days, ATTENDANCE_TYPE type, int today, bool todayOnly)
	{
		if (days == null)
			return;
		foreach (AttendData day in days)
		{
			// With todayOnly, a weekDayCount of 3 keeps only the weekly day whose count is 3.
			if (todayOnly && day.count != today)
				continue;
			AllAttendData data = new AllAttendData();
			data.attendData = day;
			data.type = type;
			// Every row carries the player's current count alongside its own day's data.
			data.attendanceCount = today;
			attendList.Add(data);
		}
	}
}
