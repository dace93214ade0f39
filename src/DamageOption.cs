/// <summary>
/// How BattleFormula.GetDamage treats one hit: its damage type, and for a damage-over-time tick the
/// attack and resist already worked out by the caller.
/// </summary>
public class DamageOption
{
	public DAMAGE_TYPE DamageType { get; private set; }
	public float Attack { get; private set; }
	public float Resist { get; private set; }

	public DamageOption() : this(DAMAGE_TYPE.Normal)
	{
	}

	public DamageOption(DAMAGE_TYPE type)
	{
		DamageType = type;
		Resist = 1f;
	}

	public bool IsType(DAMAGE_TYPE type)
	{
		return DamageType == type;
	}

	/// <summary>
	/// Makes this a dot tick of the given attack and resist factor.
	/// </summary>
	public void SetupDot(float attack, float resist)
	{
		DamageType = DAMAGE_TYPE.Dot;
		Attack = attack;
		Resist = resist;
	}
}
