/// <summary>
/// Special equipment results and work kinds; SUCCESS and Equip are both 0.
/// </summary>
public enum SPECIAL_EQUIP_RESULT
{
	SUCCESS,
	SUCCESS_UPGRADE,
	FAIL
}

public enum SPECIALEQUIP_WORK
{
	Equip,
	Enhance,
	ChangeOption
}
