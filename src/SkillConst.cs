public enum SKILL_APPLY_TYPE
{
	REGACY,
	NOT_APPLY_ACTIVE_BUFF
}

public enum SKILL_ELEMENT
{
	None,
	Fire,
	Cold,
	Lighting,
	Poison,
	Mind
}

public enum SKILL_TYPE
{
	Combo,
	Active,
	Passive,
	/// <summary>
	/// An entry that is no hero skill (a UI window entry).
	/// </summary>
	None,
	/// <summary>
	/// The base attack is the combo skill (FreeMove counts it as the normal attack).
	/// </summary>
	BASE = Combo,
}

public enum SKILL_KIND
{
	Normal,
	LeaderSkill,
	UniformSkill,
	EquipSkill,
	ISO8SetSkill,
	ComicsCardSkill,
	ACTIVE = Normal,
	LEADER = LeaderSkill,
}

public enum SkillCoolTimeType
{
	/// <summary>
	/// Undefined is -1, so normal is 0 and default(SkillCoolTimeType) is normal, not Undefined.
	/// </summary>
	Undefined = -1,
	normal,
	ResetWhenTag,
	OnlyOnce
}

public enum SkillFrom
{
	SkillSignal,
	Passive,
	SkillAutoProjectile,
	CommonSkill
}

public enum SkillRotateType
{
	RotateAngleValueLegacy,
	RotateAngleValue,
	RotateTargetLeft,
	RotateTargetRight,
	/// <summary>
	/// Rotate is 0 and the angle value 1 (SkillRotateData).
	/// </summary>
	Rotate = RotateAngleValueLegacy,
}
