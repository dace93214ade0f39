public enum GAMEMODE
{
	Normal,
	/// <summary>
	/// Stage shares 0 with Normal, so the two compare equal and Tutorial stays 1.
	/// </summary>
	Stage = Normal,
	Tutorial,
	PVP,
	Chaotic,
	SkillPreview,
}
