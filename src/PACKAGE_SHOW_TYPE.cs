/// <summary>
/// Five package display modes, numbered 0 to 4 with PREVIEW first.
/// </summary>
public enum PACKAGE_SHOW_TYPE
{
	PREVIEW,
	PREVIEW_AND_BUY,
	MESSAGE,
	GAIN,
	GROUPBUYING
}
