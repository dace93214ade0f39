/// <summary>
/// An animation event carries the type in its int parameter modulo 100, so values stay below 100.
/// </summary>
public enum SIGNAL_TYPE
{
	Effect = 0,
	EffectLoop = 1,
	Skill = 2,
	Sound = 3,
	Camera = 4,
	Shader = 5,
	TargetOff = 6,
	Avoid = 7,
	SaveTargetPos = 8,
	AniSpeed = 9,
	SkillEnd = 10,
	AppearanceEnd = 11,
	NoHitMotion = 12,
	CC_Immune = 13,
	SkillLineRopeFx = 14,
	SkillLineRopeFxHide = 15,
	AccumDamage = 16,
	DieAnimationOff = 17,
	Appearance_NextState = 18,
	DurationEffect = 19,
	OrderToAI = 20,
}
