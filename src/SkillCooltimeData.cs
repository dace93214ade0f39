/// <summary>
/// A skill's cooldown: RemainTime counts down from EndTime, the full length.
/// </summary>
public class SkillCooltimeData
{
	public float RemainTime;
	float endTime;

	/// <summary>
	/// The full length, never shorter than the time left, so RemainTime / EndTime stays within 1.
	/// </summary>
	public float EndTime
	{
		get { return endTime < RemainTime ? RemainTime : endTime; }
		set { endTime = value; }
	}

	/// <summary>
	/// The full length as last set.
	/// </summary>
	public float EndTimeNoErrorCheck
	{
		get { return endTime; }
	}
}
