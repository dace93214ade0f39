/// <summary>
/// Lab sections lie between NONE at 0 and MAX at 5.
/// </summary>
public enum SHIELD_LAB
{
	NONE,
	ANTIMATTER_GENERATOR,
	DIMENSION_SHIFTING,
	CONVERTER,
	DIMENSION_SHOP,
	MAX
}
