/// <summary>
/// What a phase condition measures: HP percent, distance, an ability on the unit, or a switch bit.
/// </summary>
public enum AI_PHASECONDITION
{
	HP,
	Distance,
	HasAbility,
	HPandAbility,
	HPandDistance,
	Switch
}
