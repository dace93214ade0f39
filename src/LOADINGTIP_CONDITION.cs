/// <summary>
/// Loading-tip conditions: None is 0 and StageClear is 1.
/// </summary>
public enum LOADINGTIP_CONDITION
{
	None,
	StageClear
}
