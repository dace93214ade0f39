/// <summary>
/// One decimal digit of Param1 of AbilityUpFromAccumGiveDamage; 0 ends the digit list.
/// </summary>
public enum ABILITY_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE
{
	AttackPowerUp = 1,
	CriticalUp,
	CriticalPowerUp,
	PhysicalAttackPowerUp,
	EnergyAttackPowerUp
}
