/// <summary>
/// Stacking rule of an ability; the table column holds 0, 1 or 2.
/// </summary>
public enum ABILITY_STACKWAY
{
	No,
	Yes,
	YesWithParam1_MultiIcon
}
