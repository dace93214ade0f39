/// <summary>
/// Skill columns of a hero row; the last one holds the tier-2 skill.
/// </summary>
public enum SKILL_SLOT
{
	COUNT = 6
}
