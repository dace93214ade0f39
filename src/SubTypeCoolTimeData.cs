/// <summary>
/// Time left before a hero subtype's ability may fire again.
/// </summary>
public class SubTypeCoolTimeData
{
	public int SubTypeId;
	public float RemainTime;
}
