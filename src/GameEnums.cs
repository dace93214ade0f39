/// <summary>
/// Game-wide enums for slot sizes, step effects, targeting, tournaments, tutorials, test modes, URL
/// requests, friend states and skill-use results, each a plain int enum with no behaviour of its
/// own. Many members carry explicit, non-sequential values, so code that stores, compares or casts
/// them depends on those numbers and not on the order in which they are declared.
/// </summary>
public enum SlotSize
{
	BIG = 0,
	SMALL = 1,
	MANUAL = 2,
}

/// <summary>
/// The first three members are 1 to 3, and the AccumDamage members sit at 100 to 102, so a value of
/// 100 or more selects exactly the accumulated-damage conditions.
/// </summary>
public enum StepEffectCondition
{
	TempParam1 = 1,
	TempParam2 = 2,
	StackCount = 3,
	AccumDamage = 100,
	AccumDamagePhysic = 101,
	AccumDamageEnergy = 102,
}

public enum StepEffectValueType
{
	Default = 0,
	Rate = 1,
}

public enum SubHitFxType
{
	None = 0,
	LineRopeChainFxGroup = 1,
}

/// <summary>
/// From HighHPRate onward, each High member has an even value and its Low partner the next odd
/// value. For example, HighAtk is 8 and LowAtk is 9, so value ^ 1 swaps a High member with its Low
/// partner.
/// </summary>
public enum TARGETING_TYPE
{
	None = 0,
	Closest = 1,
	HighHPRate = 2,
	LowHPRate = 3,
	HighHP = 4,
	LowHP = 5,
	HighMaxHP = 6,
	LowMaxHP = 7,
	HighAtk = 8,
	LowAtk = 9,
	HighDef = 10,
	LowDef = 11,
}

public enum TARGETTYPE
{
	Enemy = 0,
	Player = 1,
	EnemyToPlayer = 2,
	EnemyPiercing = 3,
	EnemyToEnemy = 4,
	StraightPiercing = 5,
}

public enum TARGET_HITTYPE
{
	Enemy = 0,
	Ally = 1,
	All = 2,
	AllExceptForMe = 3,
	/// <summary>
	/// Only the user's team, never the hitter itself.
	/// </summary>
	UserTeamOnly = 4,
}

public enum TEAMSETBUFF_TYPE
{
	HeroGroupId = 1,
	HeroGradeCount = 2,
}

public enum TEST_PVP_PLAY
{
	NONE = 0,
	REPEAT_STAGE = 1,
}

public enum TEST_STAGE_PLAY
{
	NONE = 0,
	REPEAT_STAGE = 1,
	NEXT_STAGE = 2,
}

public enum TIER
{
	NONE = 0,
	ONE = 1,
	TWO = 2,
}

public enum TIME_TYPE
{
	UNITY = 0,
	CPU = 1,
	UNITY_UNSCALE = 2,
	NATIVE = 3,
}

/// <summary>
/// Master, FirstGrade and Member rise as 0, 10 and 20, while only Kick and WiithDraw are negative,
/// so a test for value &lt; 0 picks out exactly those two.
/// </summary>
public enum TOURNAMENT_ALLIANCE_GRADE
{
	Master = 0,
	FirstGrade = 10,
	Member = 20,
	Kick = -10,
	WiithDraw = -9,
}

public enum TOURNAMENT_MATCH_STATE
{
	NONE = 0,
	WIN = 1,
	LOSE = 2,
	DRAW = 3,
	RELEASE = 4,
}

/// <summary>
/// Periods run 0 to 12 in declaration order, and each round's _DELAY member is that round plus 1,
/// for example ROUND_8 is 4 and ROUND_8_DELAY is 5, so &gt;= and &lt; comparisons follow this
/// order.
/// </summary>
public enum TOURNAMENT_PERIOD
{
	PREVIOUS = 0,
	VOTE = 1,
	ROUND_16 = 2,
	ROUND_16_DELAY = 3,
	ROUND_8 = 4,
	ROUND_8_DELAY = 5,
	ROUND_4 = 6,
	ROUND_4_DELAY = 7,
	ROUND_CONSOLATION_FINAL = 8,
	ROUND_CONSOLATION_FINAL_DELAY = 9,
	ROUND_FINAL = 10,
	ROUND_FINAL_DELAY = 11,
	END = 12,
}

public enum TOURNAMENT_REWARD_RANK_TYPE
{
	Win = 1,
	Mvp = 2,
	Vote = 3,
}

/// <summary>
/// Casting to int gives 16, 8, 4, 2 and 1 in declaration order, so comparing or sorting by value
/// sees these rounds in descending order.
/// </summary>
public enum TOURNAMENT_ROUND
{
	ROUND_NONE = 0,
	ROUND_16 = 16,
	ROUND_8 = 8,
	ROUND_4 = 4,
	ROUND_CONSOLATION_FINAL = 2,
	ROUND_FINAL = 1,
}

public enum TUTORIAL_BUTTON_TYPE
{
	None = 0,
	JoyStick = 1,
	Tag = 2,
	Attack = 3,
	Union = 4,
}

public enum TUTORIAL_DRAGEVENT
{
	HeroManage = 0,
	DragHeroCard = 1,
}

public enum TUTORIAL_GUIDE
{
	TUTORIAL_GUIDE_LEFT = 0,
	TUTORIAL_GUIDE_RIGHT = 1,
	TUTORIAL_GUIDE_CENTER = 2,
}

/// <summary>
/// Values are explicit and not ascending in declaration order; for example HeroReplaceInfoStart is
/// 1100 while the next member, HeroReplaceLobbyStart, is 1006. Code should match on exact values
/// rather than on ranges.
/// </summary>
public enum TUTORIAL_INTERNALSTEP
{
	GuideEnchantSkillStart = 100,
	GuideEvolveHeroStart = 200,
	GuideEvolveSetHero = 202,
	EnchantItemStart = 500,
	MackNickNameStart = 801,
	ClearStage2Start = 901,
	TeamSettingStart = 1001,
	HeroReplaceInfoStart = 1100,
	HeroReplaceLobbyStart = 1006,
	HeroReplaceStart = 1007,
	RandomItemStart = 1201,
	HeroSelectMail = 1250,
	HiddenStageStart = 1302,
	WeekStageStart = 1403,
	ISO8Start = 1600,
	SpecialEquipStart = 1702,
	ShieldMakeStart = 1799,
	ShieldCollectStart = 181999,
	ShieldCollectStart2 = 1820,
	ShieldDimensionMake = 183999,
	ShieldDimensionMake2 = 1840,
	ShieldDimensionUse = 185999,
	ShieldDimensionUse2 = 1860,
	ShieldConverterStart = 1900,
	ShieldDimensionShop = 1920,
	NewHeroStart = 1950,
	NewHeroEnd2 = 1955,
	StartStageNormalStart = 2004,
	HeroAwakenStart = 2510,
	HeroAwakenSetHero = 2501,
	SpecialMission = 2598,
	ChaoticStart = 2700,
	AllianceStart = 2800,
	GuideQuestStart = 3900,
	RewardMailStart = 4000,
	HeroExpPosionStart = 4105,
	MissionStart = 4200,
	HeroExchangeStart = 4300,
	TeamBuffStart = 4410,
	HeroRankStart = 4500,
	NewHiddenStageStart = 4600,
	NewHiddenStageOpen = 4603,
	NewHiddenStageBattle = 4605,
	AllianceBattleStart = 4700,
	HeroGrowGuide = 4800,
	FriendList = 4900,
	HeroBookStart = 5000,
	ClearTicketStart = 5100,
	UniformStart = 5200,
	ChaoticMulti = 5300,
	NormalStageStart = 5400,
	FriendStart = 5500,
	PvpStart = 5600,
	LevelUpStart = 5700,
	GuideFinishStart = 5800,
	StageNormalClear = 5900,
}

public enum TUTURIAL_ACTION
{
	NONE = 0,
	WAIT = 1,
	TUTO_END = 2,
	TUTO_END_WITH_SEND_FINISH_SKIP = 3,
	SEND_FINISH_LAST = 4,
	SEND_FINISH_SKIP = 5,
	SEND_FINISH_SKIP_BUTTON = 6,
}

public enum TestMode
{
	None = 0,
	SkillTest = 1,
}

public enum URL_REQUEST_TYPE
{
	VILLAIN_SIEGE_MULTI_INVITE = 1,
	GOTO_SHOP = 2,
}

public enum USER_STATE
{
	RECOMMANDED = 0,
	REQUEST = 1,
	REQUESTED = 2,
	FRIEND = 3,
}

public enum USE_SKILL_RESULT
{
	SUCCESS = 0,
	FAIL = 1,
	FAIL_RANGE = 2,
}
