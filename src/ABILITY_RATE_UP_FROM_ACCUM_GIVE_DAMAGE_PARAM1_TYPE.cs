/// <summary>
/// One decimal digit of Param1 of AbilityRateUpFromAccumGiveDamage; 0 ends the digit list.
/// </summary>
public enum ABILITY_RATE_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE
{
	AttackPowerRateUp = 1,
	CriticalRateUp,
	CriticalPowerRateUp,
	PhysicalAttackPowerRateUp,
	EnergyAttackPowerRateUp
}
