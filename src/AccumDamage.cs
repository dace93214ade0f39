/// <summary>
/// Damage one attacker has dealt to a unit so far; the ACCUM_DAMAGE target rule picks the heaviest
/// hitter first.
/// </summary>
public class AccumDamage
{
	public AI ai;
	public int Damage { get; private set; }

	public AccumDamage(AI ai, int damage)
	{
		this.ai = ai;
		Damage = damage;
	}

	public void AddDamage(int damage)
	{
		Damage += damage;
	}
}
