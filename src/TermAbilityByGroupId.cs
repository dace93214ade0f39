/// <summary>
/// A time-limited ability group granted to the player (raid rewards); the timer runs to its expiry.
/// </summary>
public class TermAbilityByGroupId
{
	public int groupId;
	public long expireTime;
	public bool isNew;
	public TimerData timer = new TimerData();

	public string Desc
	{
		get
		{
			AbilityGroupData data = Global.db.GetAbilityGroupData(groupId);
			return data != null ? data.GetDesc() : string.Empty;
		}
	}

	public string RemainTimeString
	{
		get { return timer.RemainingTimeString; }
	}
}
