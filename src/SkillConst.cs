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
	Passive
}

public enum SKILL_KIND
{
	Normal,
	LeaderSkill,
	UniformSkill,
	EquipSkill,
	ISO8SetSkill,
	ComicsCardSkill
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
	RotateTargetRight
}
