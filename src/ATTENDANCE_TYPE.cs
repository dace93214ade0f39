/// <summary>
/// Attendance kinds numbered from None (0) to byReturnUser (5) in declared order.
/// </summary>
public enum ATTENDANCE_TYPE
{
	None,
	byNormal,
	byEvent,
	byWeekly,
	byNewUser,
	byReturnUser,
}
