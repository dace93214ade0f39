/// <summary>
/// Apply-target values with a meaning for passive skills; a passive with no target is skipped.
/// </summary>
public static class PASSIVE_APPLY_TARGET
{
	public const SkillData.ApplyTarget Invalid = SkillData.ApplyTarget.None;
}
