/// <summary>
/// Projectile settings: chase, collision, destination, destroy condition, effect, position,
/// straight mode, tag trigger, tier and origin, each declared as its own enum.
/// </summary>
public enum PROJECTILE_CHASE_TYPE
{
	None,
	Hitter,
	Target
}

public enum PROJECTILE_COLLISION
{
	Lagacy,
	AddNavRadius
}

public enum PROJECTILE_DESTPOSITION
{
	Middle,
	Top,
	Bottom,
	RandomPos,
	Fix
}

public enum PROJECTILE_DESTROY_CONDITION
{
	Normal,
	WaitForDestroyTime
}

public enum PROJECTILE_FXTYPE
{
	Normal,
	ChainFx
}

public enum PROJECTILE_POSITION
{
	Normal,
	Projectile
}

public enum PROJECTILE_STRAIGHT
{
	/// <summary>
	/// This enum starts at 1, so ByHitterPos is 2 and 0 names no member.
	/// </summary>
	ByProjPos = 1,
	ByHitterPos
}

public enum PROJECTILE_TAG_TRIGGER
{
	NotUse,
	TagFix,
	TagMove,
	ForceTagFix,
	ForceTagMove,
	AllFix,
	AllMove
}

public enum PROJECTILE_TIER
{
	Normal,
	Tier1,
	Tier2
}

public enum ProjectileFrom
{
	UseSkill,
	Projectile,
	AutoProjectile,
	CommonSkill
}
