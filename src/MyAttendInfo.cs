using System.Collections.Generic;

/// <summary>
/// Tracks which attendance books can currently pay out and which day that was last worked out for.
/// </summary>
public class MyAttendInfo
{
  // 개편 전
	public List<RewardData>	monthRewards = new List<RewardData>();
	public List<RewardData>	weekRewards = new List<RewardData>();
	public bool				isNew = false;
	public int				monthAttendGroupId = 0;
	public int				monthAttendCount = 0;
	public int				weekDayCount = 0;
	public int				weekEventValue = 0;
	public bool				enableAttendMonth;
	public bool				enableAttendWeekly;

  // 개편 후 추가 출석 스트링
  public bool enableAttendNewReturn;
  /// <summary>
  /// -1 means the count has not been received; only values above zero count as an active new or
  /// returning check-in.
  /// </summary>
  public int newUserDayCount = -1;
  public int returnUserDayCount = -1;


  private int				setDataDay = 0;

  public bool Enable()
  {
    // 출석부에 데이터가 없으면 팝업에 뿌려줄 데이터가 없으므로 버튼에 마크 안달아준다.
    return enableAttendMonth || enableAttendWeekly || enableAttendNewReturn; // 월간, 주간, 신규 복귀 출석 중 하나라도 받을 수 있으면 true
  }

	public void RequestAttendInfo()
	{
		setDataDay	= Global.me.day;
	}

	/// <summary>
	/// Every flag is reset first, so anything that is not found again this call stays off.
	/// </summary>
	public void SetEnableAttendInfo(ServerEvent weeklyAttendanceEvent, List<int> updateEventNoList)
	{
		setDataDay = Global.me.day;
		enableAttendMonth = false;
		enableAttendWeekly = false;
    enableAttendNewReturn = false;
		weekEventValue = 0;

		// 출석부에 데이터가 있는지 체크
		Dictionary<int, List<AttendData>> monthList = Global.db.GetAttendMonthList(monthAttendGroupId);
		if (monthList != null && monthList.ContainsKey(monthAttendGroupId) && monthList[monthAttendGroupId].Count > 0) {
			enableAttendMonth = true;
		}

		List<AttendData> weekList = null;
		if (updateEventNoList != null && weeklyAttendanceEvent != null) {
			weekEventValue = weeklyAttendanceEvent.eventValue;
			for (int i = 0; i < updateEventNoList.Count; i++) {
				// The weekly book counts only when the server lists the weekly event as updated
				// and its reward list is not empty.
				if (updateEventNoList[i] == weeklyAttendanceEvent.eventNo) {
					weekList = Global.db.GetAttendWeeklyUserList(weeklyAttendanceEvent.eventValue);
					if (weekList != null && weekList.Count > 0) {
						enableAttendWeekly = true;
					}
				}
			}
		}

    // 신규 출석 출석, 복귀 출석에 대한 데이터 체크
    int newReturnCount = 0;
    // A new player count takes priority over a returning one; the two are never added together.
    if (Global.me.attendance.newUserDayCount > 0) {      // 신규 출석
      newReturnCount = Global.me.attendance.newUserDayCount;
    }
    else if (Global.me.attendance.returnUserDayCount > 0) {  // 복귀 출석
      newReturnCount = Global.me.attendance.returnUserDayCount;
    }

    // The book must hold at least as many days as have been attended. For example, day 5 needs at
    // least 5 entries.
    if ((Global.db.attendReturnUserList != null && newReturnCount <= Global.db.attendReturnUserList.Count) // 출석부의 데이터 개수가 현재 출석수보다 같거나 커야 한다.
       && newReturnCount > 0) { //현재 출석수를 받아와야 한다.
      enableAttendNewReturn = true; // 신규, 복귀 출석부엔 무조건 보상이 있으므로 출석부 계산 하지 않는다.
    }
  }

	public bool IsUpdateData()
	{
		// Compares day numbers, so data needs refreshing once the day changes and stays fresh for
		// the rest of that day.
		if (setDataDay == Global.me.day)
			return false;

		return true;
	}
}
