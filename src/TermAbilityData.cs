using System.Text;

/// <summary>
/// A time-limited ability the player holds (e.g. from a goods purchase): the ability, the goods it
/// came from, the random-pick table of its hero selection, and the time left.
/// </summary>
public class TermAbilityData
{
	public Ability ability = new Ability();
	public int goodsId;
	public int randomPickID;
	public TimerData timer = new TimerData();
	/// <summary>
	/// Counts down to the next daily reward of the ability.
	/// </summary>
	public TimerData rewardTimer = new TimerData();

	public string remainTime
	{
		get { return timer.RemainingTimeString; }
	}

	public string desc
	{
		get
		{
			StringBuilder sb = new StringBuilder();
			Ability.ComposeAbilityDesc(ability.Id, ability.Param, 0, ref sb);
			return sb.ToString();
		}
	}
}
