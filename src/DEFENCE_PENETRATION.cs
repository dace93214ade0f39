/// <summary>
/// Defences a Penetration buff can pierce. Each decimal digit d of the buff's Param1 sets bit d, so
/// the flags are 1 &lt;&lt; 1 to 1 &lt;&lt; 9.
/// </summary>
[System.Flags]
public enum DEFENCE_PENETRATION
{
	None = 0,
	DEFENCE_PENETRATION_NONE = None,
	Invincible = 1 << 1,
	ImmuneByRate = 1 << 2,
	Shield = 1 << 3,
	Barrier = 1 << 4,
	ImmunePhysicalDamage = 1 << 5,
	ImmuneEnergyDamage = 1 << 6,
	ShieldPhysic = 1 << 7,
	ShieldEnergy = 1 << 8,
	SuperArmor = 1 << 9
}
