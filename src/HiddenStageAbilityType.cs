/// <summary>
/// Hidden-stage ability kinds; None is 0, the default value.
/// </summary>
public enum HiddenStageAbilityType
{
	None,
	AddItemEnhanceMaterial,
	ExpUp,
	AddItemComicsCard,
	GoldUp,
	AddItemHeroMap
}
