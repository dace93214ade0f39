/// <summary>
/// MAX is 2 and follows the two named popup types.
/// </summary>
public enum POPUP_TYPE
{
	DEFAULT,
	REFRESH,
	MAX
}
