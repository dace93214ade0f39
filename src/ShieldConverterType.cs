/// <summary>
/// Shield break ways come in three groups of three, and the converter types end with MAX at 3.
/// </summary>
public enum SHIELDBREAK_WAY
{
	None,
	Physical,
	Energy,
	None_Hp,
	Physical_Hp,
	Energy_Hp,
	None_RemainHp,
	Physical_RemainHp,
	Energy_RemainHp
}

public enum SHIELDCONVERTER_TYPE
{
	None,
	Biometrics,
	Nornstone,
	MAX
}
