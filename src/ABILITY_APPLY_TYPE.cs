/// <summary>
/// How a skill's ability groups are applied. A debuff type is its buff type plus 100; 2, 3 and 5
/// match the ABILITY_APPLY_TYPE_ text keys.
/// </summary>
public enum ABILITY_APPLY_TYPE
{
	None = 0,
	BUFF_ABILITY_REPLACE = 1,
	BUFF_SERIAL_ORDER = 2,
	BUFF_RANDOM_ORDER = 3,
	BUFF_REPLACE_SHARE_STACKCOUNT = 4,
	BUFF_CAMP_ORDER = 5,
	DEBUFF_ABILITY_REPLACE = 101,
	DEBUFF_SERIAL_ORDER = 102,
	DEBUFF_RANDOM_ORDER = 103,
	DEBUFF_REPLACE_SHARE_STACKCOUNT = 104,
	DEBUFF_CAMP_ORDER = 105
}
