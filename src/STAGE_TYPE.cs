public enum STAGE_TYPE
{
	None = 0,
	Normal = 1,
	Elite_NotUsed = 2,
	// StageData.ChapterName: "STAGE_TYPE_3"
	DailyMission = 3,
	PVP1vs1 = 4,
	PVP3vs3 = 5,
	Tutorial = 6,
	// StageData.ChapterName: "STAGE_TYPE_7"
	DimensionRift = 7,
	Raid = 8,
	VillainSiege = 9,
	EventStage = 10,
	// StageData.stageTypeWithOutBonus: a bonus type is its base type + 10
	NormalBonus_NotUsed = 11,
	EliteBonus_NotUsed = 12,
	// StageData.ChapterName: "STAGE_TYPE_13"
	SpecialMission = 13,
	Alliance = 14,
	BattleWorld = 15,
	RealTimeBattleWorld = 16,
	TournamentPvp = 17,
	RealtimePVP1vs1 = 18,
	VillainSiege_Multi = 19,
	MultipleAIBattle = 20,
	SkillPreview = 21,
	Survival = 22,
}
