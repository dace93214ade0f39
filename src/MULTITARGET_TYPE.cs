/// <summary>
/// NONE is an alias of None, so both names hold 0.
/// </summary>
public enum MULTITARGET_TYPE
{
	None,
	Player,
	Target,
	SavedPosition,
	NoHit,
	NONE = None,
}
