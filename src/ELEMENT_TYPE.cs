/// <summary>
/// The code compares SkillData.skillElement, a SKILL_ELEMENT, with ELEMENT_TYPE.None, so its
/// members are SKILL_ELEMENT values.
/// </summary>
public static class ELEMENT_TYPE
{
	public const SKILL_ELEMENT None = SKILL_ELEMENT.None;
}
