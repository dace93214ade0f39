/// <summary>
/// NONE is 0, GRADE1_2 through GRADE6_3 take 1 to 12, and ATK_2 through SUPPORT_3 take 13 to 20.
/// </summary>
public enum PARTY_BUFF
{
	NONE,
	GRADE1_2,
	GRADE1_3,
	GRADE2_2,
	GRADE2_3,
	GRADE3_2,
	GRADE3_3,
	GRADE4_2,
	GRADE4_3,
	GRADE5_2,
	GRADE5_3,
	GRADE6_2,
	GRADE6_3,
	ATK_2,
	ATK_3,
	DEF_2,
	DEF_3,
	COMPLEX_2,
	COMPLEX_3,
	SUPPORT_2,
	SUPPORT_3
}
