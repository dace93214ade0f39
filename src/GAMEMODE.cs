public enum GAMEMODE
{
	Normal,
	Stage,
	Tutorial,
	PVP,
	Chaotic,
	SkillPreview,
}
