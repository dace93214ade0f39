/// <summary>
/// Server info kinds: PVE is 0, PVP is 1 and EVENT_ARENA is 2.
/// </summary>
public enum MULTI_SERVER_INFO_TYPE
{
	PVE,
	PVP,
	EVENT_ARENA
}
