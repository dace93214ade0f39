/// <summary>
/// Codes start at 1, so 0 names no member.
/// </summary>
public enum NetworkErorCode
{
	ERROR_UNKOWN_ERRORCODE = 1,
	ABORTED,
	CONNECTIONTIMEDOUT,
	TIMEDOUT,
	UNKOWN
}
