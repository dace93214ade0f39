/// <summary>
/// Inventory tab values; None is 0, the default value.
/// </summary>
public enum INVENTORY_TAB
{
	None,
	ConsumedItem,
	SpecialEquipment,
	ISO8,
	ComicsCard,
	Material,
	Biometrics
}
