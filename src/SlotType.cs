/// <summary>
/// ShieldLvUpPopup lists the slots in this order, up to Max.
/// </summary>
public enum SlotType
{
	Point,
	WeaponSlot,
	Skill,
	TeamSlot,
	Max,
}
