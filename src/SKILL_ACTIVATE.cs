/// <summary>
/// Ability groups a skill can carry (SkillData.abilityGroupId has this many entries).
/// </summary>
public enum SKILL_ACTIVATE
{
	Count = 3
}
