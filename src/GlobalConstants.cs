/*
 * Holds the game's tunable numbers as instance fields whose initializers act as built-in defaults,
 * and overwrites them from data tables when Load runs. Load first uses reflection to index every
 * instance member tagged with a Constant attribute by its key, then reads two CSV files row by
 * row, and then drops the index. For each row, column 0 names the key and column 1 holds the
 * value; the value is parsed as a float or an int to match the member's type and written through
 * reflection. Gameplay code reads the fields directly or through getters that convert raw values
 * into booleans, milliseconds or scaled numbers.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Collections.Generic;

/// <summary>
/// Fields follow a few patterns that the loader depends on. A flag is stored as a tagged int and
/// exposed through a bool getter, because the loader only writes floats or ints. A tagged float
/// with a true second attribute argument is read from an integer cell as a permillage. Getters with
/// no attribute, and fields with no attribute such as BestConditionMaxLevel, are never touched by
/// Load.
/// </summary>
public class GlobalConstants
{
    /// <summary>
    /// Converts the seconds in ENERGY_COOLTIME to milliseconds at each read, so a CSV value loaded
    /// later still takes effect; the default 300 gives 300000. The product is computed in int
    /// before it widens to long, so the seconds value must stay below about 2.1 million.
    /// </summary>
    public long EnergyCooltimeMilliSec { get { return ENERGY_COOLTIME * 1000; } }
    [Constant("ENERGY_RECHARGE_VALUE")] public int EnergyRechargeValue = 1;				// 지금은 배터리 회복시간에 의해서만 회복되고 있지만, 고정 수치를 주면 동적 회복 가능할 듯

    // cool time 관련 컨스턴트
    [Constant("ENERGY_COOLTIME")] public int ENERGY_COOLTIME = 300;
    [Constant("NEWS_ID")] public int CurrentNewsId = 17;
    
    /// <summary>
    /// Both bounds are fixed getters with no config key, so no CSV row can change them.
    /// </summary>
    public long InfiniteEndTime { get { return 4100000000; } }
    public long InfiniteStartTime { get { return 978274800; } } // 2001/01/01 00:00(+09:00)

    /// <summary>
    /// MaxDeck and ClearTicketStageRank are hard-coded getters and stay at 5 and 3 whatever the
    /// tables contain.
    /// </summary>
    public int MaxDeck { get { return 5; } }
    public int ClearTicketStageRank { get { return 3; } }
    // 자동소탕 획득 배율
    [Constant("AUTO_RUN_CLEAR_TICKETS")] public int AutoRunClearTicketConsumtion = 1;

    /// <summary>
    /// Neither field carries a Constant attribute, so both stay 0 unless other code assigns them.
    /// </summary>
    public int BestConditionMaxLevel;
    public int BestConditionMaxCount;
    // 메인 로비 특정 시간 간격으로 이벤트 배너 광고 열리는 설정 n분 마다(n 나머지 0 되는 시간)    
    [Constant("EVENT_BANNER_TIME")] public int EventBannerInterval = 10;

    // 캐릭터 상세 보여줌
    [Constant("PROMOTION_CHARACTER_TIME")] public int PromotionInterval = 20; // n초(발동 몇초 부터)
	//-SkillPreview
    [Constant("SKILLPREVIEW_PROJECTILE_TIME")] public float SkillPreview_projectileMaxSecond = 3f;
    [Constant("SKILLPREVIEW_SKILLCOOLTIME")] public float SkillPreview_SkillCoolTimeSecond = 1f;
    /// <summary>
    /// With no initializer, OpenGateDelay reads 0 until a GAME_CONFIG row sets it.
    /// </summary>
    [Constant("OPEN_GATE_DELAY")] public int OpenGateDelay;

    [Constant("INFLUENCEWAR_RANK_CACHETIME")] public float InfluenceWarRankCacheTime = 7;

    #region ENEMY attr
    /// <summary>
    /// These private permillage fields are read only through GetSkillResetCooltime under the Enemy
    /// type. Slots 1 to 4 default to 0, while slot 5 starts at 0.05.
    /// </summary>
    [Constant("ENEMY_SKILL01_RESETCOOLTIME", true)] private float ENEMY_SKILL01_RESETCOOLTIME;
    [Constant("ENEMY_SKILL02_RESETCOOLTIME", true)] private float ENEMY_SKILL02_RESETCOOLTIME;
    [Constant("ENEMY_SKILL03_RESETCOOLTIME", true)] private float ENEMY_SKILL03_RESETCOOLTIME;
    [Constant("ENEMY_SKILL04_RESETCOOLTIME", true)] private float ENEMY_SKILL04_RESETCOOLTIME;
    [Constant("ENEMY_SKILL05_RESETCOOLTIME", true)]        private float ENEMY_SKILL05_RESETCOOLTIME = 0.05f;

    /// <summary>
    /// The tournament reset cooltimes have no initializers, so GetSkillResetCooltime returns 0 for
    /// TournamentPvp until the tables supply values.
    /// </summary>
    [Constant("TOURNAMENT_PVP_SKILL01_RESETCOOLTIME", true)] private float TOURNAMENT_PVP_SKILL01_RESETCOOLTIME;
    [Constant("TOURNAMENT_PVP_SKILL02_RESETCOOLTIME", true)] private float TOURNAMENT_PVP_SKILL02_RESETCOOLTIME;
    [Constant("TOURNAMENT_PVP_SKILL03_RESETCOOLTIME", true)] private float TOURNAMENT_PVP_SKILL03_RESETCOOLTIME;
    [Constant("TOURNAMENT_PVP_SKILL04_RESETCOOLTIME", true)] private float TOURNAMENT_PVP_SKILL04_RESETCOOLTIME;
    [Constant("TOURNAMENT_PVP_SKILL05_RESETCOOLTIME", true)] private float TOURNAMENT_PVP_SKILL05_RESETCOOLTIME;
    #endregion


    #region PLAYER attr
    [Constant("FRIEND_POINT_SEND")] public int FRIEND_POINT_SEND;
	/// <summary>
	/// TagRecoveryHPRate is a float without the permillage flag, so its cell is parsed as a decimal
	/// number. ChaoticTagRecoveryHPRate below has the flag, so its cell must be an integer.
	/// </summary>
	[Constant("TAG_HERO_RECOVERY_HP")] public float TagRecoveryHPRate;
	[Constant("CHAOTICMODE_TAG_HERO_RECOVERY_HP", true)] public float ChaoticTagRecoveryHPRate;
    #endregion


    #region PVP balance attr
    /// <summary>
    /// The three private ints are the stored form of the flags exposed by the getters below,
    /// because the loader cannot assign a bool.
    /// </summary>
    [Constant("TOURNAMENT_PVP_RANGE_CHECK")] private int tournamentPvpRangeCheck;
    [Constant("TOURNAMENT_PVP_REDUCE_CROWDCONTROL", true)] public float TournamentPvpReduceCrowdcontrol;
    [Constant("TOURNAMENT_PVP_BATTLE_AI")] private int tournamentPvpUseCommonAI;
    [Constant("TOURNAMENT_PVP_CAMERA_FIX")] private int TOURNAMENT_PVP_CAMERA_FIX_;

    /// <summary>
    /// Any nonzero value, including a negative one, reads as true; only 0 turns a flag off.
    /// </summary>
    public bool TournamentPvpRangeCheck { get { return tournamentPvpRangeCheck != 0; } }
    public bool TournamentPvpUseCommonAI { get { return tournamentPvpUseCommonAI != 0; } }
    public bool TOURNAMENT_PVP_CAMERA_FIX { get { return TOURNAMENT_PVP_CAMERA_FIX_ != 0; } }
    #endregion

    #region STAGE attr
    [Constant("STAGE_WEEKLY_REQUIRE_REWARD_COUNT")] public int DailyStageAttainmentMax = 6;
    [Constant("STAGE_WEEKLY_ENTRANCE_LIMIT")] public int STAGE_WEEKLY_ENTRANCE_LIMIT = 2;
    #endregion

    #region 유료그룹(미라지) 해금
    [Constant("UNLOCK_TEAM_GROUP_4")] public int UNLOCK_TEAM_GROUP_4 = 100;
    [Constant("UNLOCK_TEAM_GROUP_5")] public int UNLOCK_TEAM_GROUP_5 = 200;
    #endregion

    #region STORE
    [Constant("VIP_MISSION_PRICE")] public int VIP_MISSION_PRICE = 100;
    #endregion

    #region BILLING
    [Constant("CN_ADDICTION_WARN_SEC")] public float CN_ADDICTION_WARN_SEC = 5;
    #endregion

    #region HERO attr
    [Constant("HERO_DAILY_CHANGE_MAX")] public int HERO_DAILY_CHANGE_MAX = 5;
    [Constant("HERO_MAX_LV")] public int MaxLevel = 60;
    [Constant("HERO_MAX_GRADE")] public int MaxGrade = 6;
    [Constant("HERO_AWAKENING_MAX_STEP")] public int AwakenLevelMax = 6;
	[Constant("HERO_BEYOND_PLUS_LV")] public int HERO_BEYOND_PLUS_LV = 2;
	[Constant("HERO_BEYOND_AVAILABLE_GRADE")] public int HERO_BEYOND_AVAILABLE_GRADE;

	[Constant("TAG_SKILLCOOLTIME")]   public float TAG_SKILLCOOLTIME = 1.0f;
	/// <summary>
	/// The defaults grow with the slot number: 0.2 for skills 1 and 2, 0.4 for 3 and 4, and 0.5 for
	/// 5. The same pattern repeats for the EVENT_PVP and REAL_EVENT_PVP groups.
	/// </summary>
	[Constant("SKILL01_RESETCOOLTIME", true)] private float SKILL01_RESETCOOLTIME          = 0.2f;
    [Constant("SKILL02_RESETCOOLTIME", true)] private float SKILL02_RESETCOOLTIME          = 0.2f;
    [Constant("SKILL03_RESETCOOLTIME", true)] private float SKILL03_RESETCOOLTIME          = 0.4f;
    [Constant("SKILL04_RESETCOOLTIME", true)] private float SKILL04_RESETCOOLTIME          = 0.4f;
    [Constant("SKILL05_RESETCOOLTIME", true)] private float SKILL05_RESETCOOLTIME          = 0.5f;

    [Constant("EVENT_PVP_SKILL01_RESETCOOLTIME", true)] private float EVENT_PVP_SKILL01_RESETCOOLTIME      = 0.2f;
    [Constant("EVENT_PVP_SKILL02_RESETCOOLTIME", true)] private float EVENT_PVP_SKILL02_RESETCOOLTIME      = 0.2f;
    [Constant("EVENT_PVP_SKILL03_RESETCOOLTIME", true)] private float EVENT_PVP_SKILL03_RESETCOOLTIME      = 0.4f;
    [Constant("EVENT_PVP_SKILL04_RESETCOOLTIME", true)] private float EVENT_PVP_SKILL04_RESETCOOLTIME      = 0.4f;
    [Constant("EVENT_PVP_SKILL05_RESETCOOLTIME", true)] private float EVENT_PVP_SKILL05_RESETCOOLTIME      = 0.5f;

    [Constant("REAL_EVENT_PVP_SKILL01_RESETCOOLTIME", true)] private float REAL_EVENT_PVP_SKILL01_RESETCOOLTIME = 0.2f;
    [Constant("REAL_EVENT_PVP_SKILL02_RESETCOOLTIME", true)] private float REAL_EVENT_PVP_SKILL02_RESETCOOLTIME = 0.2f;
    [Constant("REAL_EVENT_PVP_SKILL03_RESETCOOLTIME", true)] private float REAL_EVENT_PVP_SKILL03_RESETCOOLTIME = 0.4f;
    [Constant("REAL_EVENT_PVP_SKILL04_RESETCOOLTIME", true)] private float REAL_EVENT_PVP_SKILL04_RESETCOOLTIME = 0.4f;
    [Constant("REAL_EVENT_PVP_SKILL05_RESETCOOLTIME", true)] private float REAL_EVENT_PVP_SKILL05_RESETCOOLTIME = 0.5f;

	[Constant("COMICS_CARD_MAX_GRADE")] public int ComicsCardMaxGrade = 6;

    /// <summary>
    /// Both factors are permillage keys, so their CSV cells hold integers that
    /// CommonUtil.GetNormalizedPermillage converts. A decimal cell such as 0.9 fails
    /// Convert.ToInt32, and the row is logged and skipped.
    /// </summary>
    [Constant("DAMAGE_MIN_FACTOR", true)] public float DamageMinFactor = 0.9f;
    [Constant("DAMAGE_MAX_FACTOR", true)] public float DamageMaxFactor = 1.1f;
    [Constant("DAMAGE_LIMIT_MIN_LEVEL")] public int DamageLimitMinLv = 2;
    [Constant("DAMAGE_LIMIT_MAX_LEVEL")] public int DamageLimitMaxLv = 6;
	[Constant("DAMAGE_LIMIT_PER_LEVEL")] public int DamageLimitPerLv = 1;
	[Constant("DAMAGE_LIMIT_PER_RATE", true)] public float DamageLimitPerRate = 0.04f;
    [Constant("DAMAGE_LIMIT_MAX_RATE", true)] public float DamageLimitMaxRate = 0.25f;
    [Constant("DODGE_LIMIT_MIN_LEVEL")] public int DodgeLimitMinLv = 2;
    [Constant("DODGE_LIMIT_MAX_LEVEL")] public int DodgeLimitMaxLv = 7;
	[Constant("DODGE_LIMIT_PER_LEVEL")] public int DodgeLimitPerLv = 1;
	[Constant("DODGE_LIMIT_PER_RATE", true)] public float DodgeLimitPerRate = 0.01f;
    [Constant("DODGE_LIMIT_MAX_RATE", true)] public float DodgeLimitMaxRate = 0.85f;
    [Constant("ELEMENT_RESIST_FACTOR", true)] public float ElementResistFactor = 1.25f;
    [Constant("CRITICAL_RATE_WEIGHT", true)] public float CriticalRateWeight = 1.0f;
    [Constant("CRITICAL_RATE_MIN", true)] public float CriticalRateMin = 0.01f;
    [Constant("DODGE_RATE_WEIGHT", true)] public float DodgeRateWeight = 1.0f;
    [Constant("DODGE_RATE_MIN", true)] public float DodgeRateMin = 0.01f;
    /// <summary>
    /// These two fields are the only ones tagged with the MAX_CC_COUNT keys; the untagged getters
    /// below just forward them.
    /// </summary>
    [Constant("MAX_CC_COUNT")] public int MaxCCCountForChaoticMulti = 5;
    [Constant("MAX_CC_COUNT_MIN_TIME", true)] public float MaxCCCountMinTimeForChaoticMulti = 1.0f;
    // The same MAX_CC_COUNT keys, as the immunity counter reads them.
    public int MaxCCCount { get { return MaxCCCountForChaoticMulti; } }
    public float MaxCCCountMinTime { get { return MaxCCCountMinTimeForChaoticMulti; } }

    /// <summary>
    /// This private value is never read directly. MAX_CROWD_CONTROL_TIME returns its complement.
    /// </summary>
    [Constant("MAX_CROWD_CONTROL_TIME", true)] private float _maxCrowdControlTime = 0.75f;
	[Constant("MAX_SKILL_COOLTIME", true)] public float MAX_SKILL_COOLTIME = 0.5f;
    [Constant("MAX_RESIST", true)] public float MAX_RESIST = 2.0f;
    [Constant("MAX_RECOVERY_RATE", true)] public float MAX_RECOVERY_RATE = 2.5f;
    [Constant("MAX_ARMOR_PENETRATE", true)] public float MAX_ARMOR_PENETRATE = 0.5f;
	[Constant("DAMAGE_HIT_MULTIPLY_COUNT")] public int MultiHitDmgRateMaxCount = 30;
	[Constant("USE_HIT_EFFECT_LIMIT")] public int IsUse_hiteffectLimit = 1;
    [Constant("DEBUFF_REDUCE_TIME_COUNT")] public int DebuffReduceTimeCount = 5;
    [Constant("DEBUFF_REDUCE_TIME_MIN_TIME", true)] public float DebuffReduceTimeMinTime = 1.0f;

	/// <summary>
	/// Picks one of five fields: the type chooses the group and skillIndex chooses the slot,
	/// counted from 1. For example, (EventPVP, 3) returns EVENT_PVP_SKILL03_RESETCOOLTIME, which is
	/// 0.4 by default. An index outside 1 to 5, or a type with no case, leaves the inner switch,
	/// reaches the break and falls through to the final return.
	/// </summary>
	public float GetSkillResetCooltime(BattleBalanceCoolTime.Type type, int skillIndex)
	{
		switch (type)
		{
			case BattleBalanceCoolTime.Type.Default:
			{
				switch (skillIndex)
				{
					case 1: return SKILL01_RESETCOOLTIME;
					case 2: return SKILL02_RESETCOOLTIME;
					case 3: return SKILL03_RESETCOOLTIME;
					case 4: return SKILL04_RESETCOOLTIME;
					case 5: return SKILL05_RESETCOOLTIME;
				}
			}
			break;
			case BattleBalanceCoolTime.Type.Enemy:
			{
				switch (skillIndex)
				{
					case 1: return ENEMY_SKILL01_RESETCOOLTIME;
					case 2: return ENEMY_SKILL02_RESETCOOLTIME;
					case 3: return ENEMY_SKILL03_RESETCOOLTIME;
					case 4: return ENEMY_SKILL04_RESETCOOLTIME;
					case 5: return ENEMY_SKILL05_RESETCOOLTIME;
				}
			}
			break;
			case BattleBalanceCoolTime.Type.EventPVP:
			{
				switch (skillIndex)
				{
					case 1: return EVENT_PVP_SKILL01_RESETCOOLTIME;
					case 2: return EVENT_PVP_SKILL02_RESETCOOLTIME;
					case 3: return EVENT_PVP_SKILL03_RESETCOOLTIME;
					case 4: return EVENT_PVP_SKILL04_RESETCOOLTIME;
					case 5: return EVENT_PVP_SKILL05_RESETCOOLTIME;
				}
			}
			break;
			case BattleBalanceCoolTime.Type.RealEventPVP:
			{
				switch (skillIndex)
				{
					case 1: return REAL_EVENT_PVP_SKILL01_RESETCOOLTIME;
					case 2: return REAL_EVENT_PVP_SKILL02_RESETCOOLTIME;
					case 3: return REAL_EVENT_PVP_SKILL03_RESETCOOLTIME;
					case 4: return REAL_EVENT_PVP_SKILL04_RESETCOOLTIME;
					case 5: return REAL_EVENT_PVP_SKILL05_RESETCOOLTIME;
				}
			}
			break;
			case BattleBalanceCoolTime.Type.TournamentPvp:
			{
				switch (skillIndex)
				{
				case 1: return TOURNAMENT_PVP_SKILL01_RESETCOOLTIME;
				case 2: return TOURNAMENT_PVP_SKILL02_RESETCOOLTIME;
				case 3: return TOURNAMENT_PVP_SKILL03_RESETCOOLTIME;
				case 4: return TOURNAMENT_PVP_SKILL04_RESETCOOLTIME;
				case 5: return TOURNAMENT_PVP_SKILL05_RESETCOOLTIME;
				}
			}
			break;
		}

		// -1 signals no match, which keeps it distinct from a legitimately configured 0 such as
		// the default tournament values.
		return -1;
	}

    /// <summary>
    /// Returns 1 minus the loaded value, so the default 0.75 yields 0.25, and a configured 0.6
    /// would yield 0.4.
    /// </summary>
    public float MAX_CROWD_CONTROL_TIME { get { return 1.0f - _maxCrowdControlTime; } }

	/// <summary>
	/// -1 is the not-yet-computed sentinel for the lazy getter below.
	/// </summary>
	private int _maxEquipmentRank = -1;
	public int MaxEquipmentRank
	{
		get
		{
			// The value is computed only while the cache still holds -1. If the equipment table is
			// empty, nothing is assigned and the next read tries again. Once a count is stored, it
			// is never refreshed, even if the table changes later.
			if (_maxEquipmentRank == -1)
			{
				// Only the first entry the enumeration yields is examined; the loop breaks right
				// after reading that entry's list length.
				foreach (KeyValuePair<int, List<EquipmentData>> pair in Global.db.equipmentTable)
				{
					_maxEquipmentRank = pair.Value.Count;
					break;
				}
			}
			return _maxEquipmentRank;
		}
	}

    public int MinSkillUpgradeLevel { get { return 2; } }

    [Constant("FRIEND_MAX")] public int FriendMax = 50;
	[Constant("FRIEND_POINT_MAX")] public int FriendshipPointMax = 2000;
	[Constant("FRIEND_POINT_DAILY_MAX")] public int FriendshipPointDailyMax = 1500;
	[Constant("FRIEND_DELETE_DAILY_MAX")] public int FRIEND_DELETE_DAILY_MAX = 10;
	/// <summary>
	/// The default is 24 * 3600 = 86400. A CSV value replaces the whole product, so it must be
	/// given in the same unit.
	/// </summary>
	[Constant("FRIEND_REUSE_TIME")] public int FRIEND_REUSE_TIME = 24 * 3600;
	[Constant("FRIEND_HERO_SUMMON_TIME")] public float FRIEND_HERO_SUMMON_TIME = 10.0f;
	[Constant("FRIEND_RECOMMAND_LIST_MAX")] public int FRIEND_RECOMMAND_LIST_MAX = 10;
	[Constant("FRIEND_RECEIVE_REQUEST_MAX")] public int FRIEND_RECEIVE_REQUEST_MAX = 30;

    // SpecialEquipmentGrade
    [Constant("MAX_SPECIAL_EQUIPMENT_GRADE")] public int EquipSpecialMaxEnhanceLevel = 6;
    [Constant("SPECIAL_ITEM_REMOVE_1")] public int EquipSpecialClearPrice0 = 100;
    [Constant("SPECIAL_ITEM_REMOVE_2")] public int EquipSpecialClearPrice1 = 200;
    [Constant("SPECIAL_ITEM_REMOVE_3")] public int EquipSpecialClearPrice2 = 300;
    [Constant("SPECIAL_ITEM_REMOVE_4")] public int EquipSpecialClearPrice3 = 400;
    [Constant("SPECIAL_ITEM_REMOVE_5")] public int EquipSpecialClearPrice4 = 500;
    [Constant("SPECIAL_ITEM_REMOVE_6")] public int EquipSpecialClearPrice5 = 600;

    // Option Change
    [Constant("EQUIPMENT_OPTION_CHANGE_COUNT")] public int EquipOptionConsecutiveChangeCount = 10;

    // EquipEnchantMaxRank
    [Constant("ACTIVE_ENCHANT_POINT_MIN_RANK")] public int ActiveEnchantPointMinRank = 16;
    [Constant("MAX_ENCHANT_EQUIPMENT_RANK")] public int MaxEnchantEquipmentRank = 20;

    [Constant("SPECIAL_ITEM_EQUIP_LEVEL")]
    public int SPECIAL_ITEM_EQUIP_LEVEL = 30;

    // 개인인벤토리 정리
    [Constant("ITEM_SELL_UNLOCK")] public int ItemSellUnlockStageId = 10101;

    // 황실 탈환전
    [Constant("INTRUSION_UNLOCK")] public int UnlockIntrusion = 10101;

    // 턴오브어베이스
    [Constant("ALLIANCE_UNLOCK")] public int UnlockAllianceStageId = 10202;

    // Timeline Battle 해금.
    [Constant("TIMELINE_BATTLE_UNLOCK")] public int UnlockPVPStageId = 10205;

    // 흑막습격 해금 조건
    [Constant("VILLAIN_SIEGE_UNLOCK")] public int UnlockVillainSiegeStageId = 10305;

    // 보급품 PART1 주간조건
    [Constant("WEEKLY_MISSION_UNLOCK")] public int UnlockWeeklyStageId = 10401;

    // 실드 실험실 조건
    [Constant("SHIELD_LAB_TERMS")] public int UnlockShieldLabStageId = 10202;

	// auto play 해금 조건
	[Constant("AUTO_PLAY_UNLOCK")] public int AutoPlayUnlockStageId = 10301;
	#endregion

	#region ISO8
	[Constant("ISO8_BIG_SUCCESS_FACTOR", true)] public float ISO8_BIG_SUCCESS_FACTOR = 1.5f;
	[Constant("ISO8_MAX_ENCHANT")] public int ISO8EnchantMax = 5;
	[Constant("ISO8_MAX_GRADE")] public int ISO8GradeMax = 12;
	[Constant("ENABLE_ISO8_AWAKEN_GRADE")] public int ISO8BeginAwakenGrade = 6;
	[Constant("ISO8_SALE_GRADE")] public int Iso8SaleGrade = 3;
	[Constant("ISO8_SALE_ENCHANT_LEVEL")] public int Iso8SaleEnchantLevel = 3;
	[Constant("ISO8_AUTO_CHANGE")] public int Iso8AutoChange = 20;
	[Constant("ISO8_AUTO_CHANGE_GOODS_CONDITION")] public int Iso8AutoChangeGoodsCondition = 20000;

    #region ISO8 강화해제 비용
    /// <summary>
    /// ISO8 강화 해제 비용 - 0번은 1성의 비용.
    /// </summary>
    public int GetISO8RemoveCost(int grade) {
        // Maps a 0-based grade to the 1-based key suffix. For example, grade 3 returns
        // ISO8_REMOVE_4, which is 125 by default. The defaults follow 50 + 25 * grade.
        switch (grade) {
            case 0: return ISO8_REMOVE_1;
            case 1: return ISO8_REMOVE_2;
            case 2: return ISO8_REMOVE_3;
            case 3: return ISO8_REMOVE_4;
            case 4: return ISO8_REMOVE_5;
            case 5: return ISO8_REMOVE_6;
            case 6: return ISO8_REMOVE_7;
            case 7: return ISO8_REMOVE_8;
            case 8: return ISO8_REMOVE_9;
            case 9: return ISO8_REMOVE_10;
            case 10: return ISO8_REMOVE_11;
            case 11: return ISO8_REMOVE_12;
            // Any grade outside 0 to 11, including negatives, costs 0.
            default: return 0;
        }
    }
    /// <summary>
    /// All twelve fields are public, but GetISO8RemoveCost is the grade-indexed way to read them.
    /// </summary>
    [Constant("ISO8_REMOVE_1")] public int ISO8_REMOVE_1 = 50;
    [Constant("ISO8_REMOVE_2")] public int ISO8_REMOVE_2 = 75;
    [Constant("ISO8_REMOVE_3")] public int ISO8_REMOVE_3 = 100;
    [Constant("ISO8_REMOVE_4")] public int ISO8_REMOVE_4 = 125;
    [Constant("ISO8_REMOVE_5")] public int ISO8_REMOVE_5 = 150;
    [Constant("ISO8_REMOVE_6")] public int ISO8_REMOVE_6 = 175;
    [Constant("ISO8_REMOVE_7")] public int ISO8_REMOVE_7 = 200;
    [Constant("ISO8_REMOVE_8")] public int ISO8_REMOVE_8 = 225;
    [Constant("ISO8_REMOVE_9")] public int ISO8_REMOVE_9 = 250;
    [Constant("ISO8_REMOVE_10")] public int ISO8_REMOVE_10 = 275;
    [Constant("ISO8_REMOVE_11")] public int ISO8_REMOVE_11 = 300;
    [Constant("ISO8_REMOVE_12")] public int ISO8_REMOVE_12 = 325;
    #endregion

    #region 유료그룹(미라지) ISO8 해금 설정
    [Constant("UNLOCK_ISO8_GROUP_2")] public int UNLOCK_ISO8_GROUP_2 = 100;
    [Constant("UNLOCK_ISO8_GROUP_3")] public int UNLOCK_ISO8_GROUP_3 = 200;
    #endregion

	#endregion

	#region BATTLE
	[Constant("TAG_HERO_COOLTIME")]
    public float TagCooltime = 10.0f;
	[Constant("TAG_HERO_INVINCIBLE_TIME")]
	public int TagHeroInvincibleTime = 1;
	[Constant("TAG_EXPLOSION_RANGE")]
    public float TagExplosionRange = 2.0f;
    [Constant("TAG_EXPLOSION_FORCE")]
    public float TagExplosionForce = 100.0f;

    // 히어로 경직 포인트에 대한 설정
    [Constant("HERO_GUARD_POINT")]
    public int DefaultGuardPoint = 10;                  // 기본 가드 포인트
    [Constant("HERO_GUARD_POINT_HIT")]
    public int HitGuardPoint = 5;                       // 피격시 가드 포인트
    [Constant("HERO_GUARD_CRUSH", true)]
    public float GuardCrushStunTime = 1f;               // 가드 포인트가 0이하가 되었을때 기절하는 시간

    [Constant("STRIKER_GLOBAL_COOLTIME")]
    public int StrikerGlobalCooltime = 2;               // 스트라이커 등장 공용 쿨타임

    // 보스에 대한 설정
    [Constant("BOSS_GUARD_POINT")]
    public int BossGuardPoint = 10;                     // 보스 피격시 가드 포인트

    // UI 노출 시간 간격
    [Constant("AUTO_BATTLE_UI_HIDE_TIME", true)]
    public float AutoBattleUiHideTime = 2f;             // 자동 전투인 경우 적이 사라진 후 승리에 대한 UI 가 보이는 시간 간격

    // 파티 AI 의 특정 이동에 대한 설정
    [Constant("PARTY_AI_DASHRANGE", true)]
    public float DashRangeForPartyMove = 7f;  // 특정 몬스터와의 거리가 이 값의 제곱보다 작으면 목표를 그대로 공격한다.
	#endregion

	#region 스테이지 재시작 관련
	[Constant("STAGE_REVIVE_FREE")]
    public int StageReviveFreeShieldLevel = 15;      // 쉴드 레벨이 이 레벨 이상이면 새로시작을 무료로 실행함.

    // 1픽 : 프로니(팀 버프형)이 없으면 억까로 판단하고 케어해주기
    [Constant("CARE_PICK")]
    public int FailCarePickId = 1;
    [Constant("CARE_LV")]
    public int FailCareHeroLevel = 1;

	[Constant("STAGE_REVIVE_INVINCIBLE_TIME")]
	public int STAGE_REVIVE_INVINCIBLE_TIME = 3;
	#endregion

    #region Gimmick
    [Constant("GIMMICK_TARGET_PENALY_DISTANCE")]
    public float GIMMICK_TARGET_PENALY_DISTANCE = 25.0f;
    #endregion

	#region Chaotic Mode
	// ChaoticMode에서의 스테이지 난이도 조정 계수
	[Constant("CHAOTICMODE_PHASE_TIME")]
	public float ChaoticmodePhaseTime = 120.0f;

	// ChaoticMode에서 태그 히어로 쿨타임 계수
	[Constant("CHAOTICMODE_TAG_HERO_COOLTIME")]
	public float ChaoticTagCooltime = 10.0f;
    #endregion

    #region 현상수배(hidden stage) constant
    [Constant("HIDDEN_STAGE_FRIEND_JOIN_MAX")]  public int HiddenStageFriendJoinMax = 5;
    [Constant("HIDDEN_STAGE_RESEARCH_COST")]    public int HiddenStageResearchCost = 100;
    [Constant("HIDDEN_STAGE_RESEARCH_ADD_COST")]    public int HiddenStageResearchAddCost = 100;
    [Constant("DIMENSION_RIFT_UNLOCK")]             public int DimensionRiftUnlock = 10209;
    #endregion

    /// <summary>
    /// Returns the grade threshold configured for four chat types; every field it reads defaults to
    /// 6.
    /// </summary>
    public int GetBroadCastHeroGrade(CHAT_TYPE type) {
        switch (type) {
            case CHAT_TYPE.SHOP:
                return ChatNoticeGotHeroShop;
            case CHAT_TYPE.GACHA:
                return ChatNoticeGotHeroGacha;
            case CHAT_TYPE.EVOLVE:
                return ChatNoticeRankUp;
            case CHAT_TYPE.AWAKEN:
                return ChatNoticeAwaken;
        }
        // Chat types with no case get 0.
        return 0;
    }

    #region Chaotic Multi
    [Constant("VILLAINSIEGE_TOKEN_LIMIT")] public int MaxChaoticStone = 60000;
    [Constant("VILLAINSIEGE_TODAY_MAX")] public int VillainSiegeTodayMax = 1;
	[Constant("CHAOTIC_CHAPTER_MAX")] public int ChaoticChapterMax = 3;
    #endregion

    #region PVP arena
    [Constant("DEFAULT_ARENA_KEY")] public int DEFAULT_ARENA_KEY = 10;
	[Constant("ARENA_KEY_COOLTIME_RECOVERY")] public int ARENA_KEY_COOLTIME_RECOVERY = 125;
	/// <summary>
	/// The milliseconds are derived from ARENA_KEY_COOLTIME at read time, so it does not matter
	/// that the field is declared below; the default 1800 gives 1800000.
	/// </summary>
	public int ARENA_KEY_COOLTIME_MILLISEC { get { return ARENA_KEY_COOLTIME * 1000; } }
	[Constant("ARENA_ROUND_TIME")] public int ARENA_ROUND_TIME = 300;
	[Constant("ARENA_KEY_COOLTIME")] public int ARENA_KEY_COOLTIME = 1800;
    [Constant("ARENA_TOKEN_LIMIT")] public int MaxArenaTrophy = 60000;
    [Constant("ARENA_TAG_HERO_COOLTIME")]
    public float PvPTagCooltime = 20.0f;
	[Constant("ARENA_COOLTIME_RATE", true)] public float ArenaCooltimeRate = 1.5f;
	[Constant("ARENA_BUFFTIME_RATE", true)] public float ArenaBufftimeRate = 1.5f;
	[Constant("PVP_START_COUNTDOWN")] public int PvpStartCountdown = 2;
	/// <summary>
	/// The five rate fields are plain ints without the permillage flag, so the CSV integer is
	/// stored unchanged.
	/// </summary>
	[Constant("ARENA_RATE_SKILL01")] public int ARENA_RATE_SKILL01 = 1000; // VS PVP 스킬 관제쿨타임 값
	[Constant("ARENA_RATE_SKILL02")] public int ARENA_RATE_SKILL02 = 1000;
	[Constant("ARENA_RATE_SKILL03")] public int ARENA_RATE_SKILL03 = 1000;
	[Constant("ARENA_RATE_SKILL04")] public int ARENA_RATE_SKILL04 = 1000;
	[Constant("ARENA_RATE_SKILL05")] public int ARENA_RATE_SKILL05 = 1000;
	[Constant("ARENA_ENEMY_ATK_FACTOR", true)] public float PVPEnemyAtkFactor = 1.05f; // PVP에서 상대의 Atk 능력치 조정 계수
	[Constant("ARENA_ENEMY_DEF_FACTOR", true)] public float PVPenemyDefFactor = 1.1f; // PVP에서 상대의 Def 능력치 조정 계수
	[Constant("ARENA_ENEMY_HP_FACTOR", true)] public float PVPEnemyHpFactor = 1.1f; // PVP에서 상대의 Hp 능력치 조정 계수
	[Constant("ARENA_REDUCE_CROWDCONTROL", true)] public float PVPEnemyCCFactor = 0.15f;
	#endregion

	#region MULTI PVP
	// Multi PVP의 상대 히어로 능력치 계수
	[Constant("MULTI_PVP_HP_FACTOR", true)] public float MultiPVPHPFactor = 2.0f;
	[Constant("MULTI_PVP_ATK_FACTOR", true)] public float MultiPVPAtkFactor = 1.0f;
	[Constant("MULTI_PVP_DEF_FACTOR", true)] public float MultiPVPDefFactor = 1.0f;
	[Constant("MULTI_PVP_DMG_FACTOR", true)] public float MultiPVPDamageFactor = 1.0f;
	// Multi PVP 의 제한시간
	[Constant("MULTI_PVP_TIME")] public int MultiPVPPlayTime = 300 * 1000;
    #endregion

	#region Tournament
	[Constant("TOURNAMENT_VOTE_COST1")] public int TournamentVoteCost1 = 100;
	[Constant("TOURNAMENT_VOTE_COST2")] public int TournamentVoteCost2 = 100;
	[Constant("TOURNAMENT_VOTE_COST3")] public int TournamentVoteCost3 = 100;
	[Constant("TOURNAMENT_VOTE_REFUND_MIN", true)] public float TournamentVoteRefundMin = 0.01f;
	[Constant("TOURNAMENT_VOTE_REFUND_MAX", true)] public float TournamentVoteRefundMax = 500f;
	[Constant("TOURNAMENT_PVP_ROUND_TIME")] public int TournamentPvpRoundTime = 55;
	[Constant("TOURNAMENT_PVP_START_COUNTDOWN")] public int TournamentPvpStartCountdown = 3;
    [Constant("TOURNAMENT_PVP_RATE_SKILL01")] public int TOURNAMENT_PVP_RATE_SKILL01 = 1000;
	[Constant("TOURNAMENT_PVP_RATE_SKILL02")] public int TOURNAMENT_PVP_RATE_SKILL02 = 1000;
	[Constant("TOURNAMENT_PVP_RATE_SKILL03")] public int TOURNAMENT_PVP_RATE_SKILL03 = 1000;
	[Constant("TOURNAMENT_PVP_RATE_SKILL04")] public int TOURNAMENT_PVP_RATE_SKILL04 = 1000;
	[Constant("TOURNAMENT_PVP_RATE_SKILL05")] public int TOURNAMENT_PVP_RATE_SKILL05 = 1000;
	[Constant("TOURNAMENT_PVP_BUFFTIME_RATE", true)] public float TournamentPvpBufftimeRate = 1f;
	[Constant("TOURNAMENT_PVP_COOLTIME_RATE", true)] public float TournamentPvpCooltimeRate = 1f;
	[Constant("TOURNAMENT_PVP_MAX_RECOVERY_RATE", true)] public float TournamentPvpMaxRecoveryRate = 1f;
	[Constant("TOURNAMENT_PVP_ATK_FACTOR", true)] public float TournamentPvpAtkFactor = 1f;
	[Constant("TOURNAMENT_PVP_DEF_FACTOR", true)] public float TournamentPvpDefFactor = 1f;
	[Constant("TOURNAMENT_PVP_HP_FACTOR", true)] public float TournamentPvpHpFactor = 1f;
	[Constant("TOURNAMENT_PVP_ESCAPE_RANGE")] public int TOURNAMENT_PVP_ESCAPE_RANGE = 5;
	[Constant("TOURNAMENT_PVP_STAGEID")] public int TOURNAMENT_PVP_STAGEID = 220101;
	[Constant("TOURNAMENT_PAKCET_CACHETIME")] public int TOURNAMENT_PAKCET_CACHETIME = 60;
    /// <summary>
    /// This int is the stored form of the bool getter on the next line, which treats any nonzero
    /// value as true.
    /// </summary>
    [Constant("TOURNAMENT_FIX_HPBAR_BUFFICONPIVOT_SCALE")] public int TOURNAMENT_FIX_HPBAR_BUFFICONPIVOT_SCALE_ = 1;
	public bool TOURNAMENT_FIX_HPBAR_BUFFICONPIVOT_SCALE { get { return TOURNAMENT_FIX_HPBAR_BUFFICONPIVOT_SCALE_ != 0; } }
	[Constant("TOURNAMENT_HPBAR_SCALE")] public float TOURNAMENT_HPBAR_SCALE = 0.5f;
	[Constant("TOURNAMENT_BUFFICONPIVOT_SCALE")] public float TOURNAMENT_BUFFICONPIVOT_SCALE = 0.5f;
    #endregion

    #region Multi play
    [Constant("MULTI_PARTY_AI_DASHRANGE", true)]
    public float MultiDashRangeForPartyMove = 40f;  // 싱글에서는 특정 몬스터와의 거리가 이 값의 제곱보다 작으면 목표를 그대로 공격한다.
                                                    // 여기에 해당값은 기획의도상 초당 이동속도쯤에 따라 하고 있음. 240908

    [Constant("MULTI_MIN_MEMBER_COUNT")] public int MultiMinMemberCount = 3;       // 멀티던전에서 최소 파티원
	[Constant("MULTI_MAX_MEMBER_COUNT")] public int MultiMaxMemberCount = 3;      // 멀티던전에서 최대 파티원 수

	[Constant("MULTI_REVIIVE_TIME")] public float MultiReviveTime = 8f;                // 멀티던전에서 멤버 부활 시간
	[Constant("MULTI_REVIIVE_TIME_ADD")] public float MultiReviveTimeAdd = 2f;          // 히어로가 죽을때마다 2초씩 추가.
    [Constant("MULTI_REVIIVE_TIME_MAX")] public float MultiReviveTimeMax = 30f;         // 히어로 사망 후 리스폰 제한시간(최대 30초)
    [Constant("MULTI_LIMIT_LEVEL")] public int MultiLimitLevel = 40;                    // 멀티플레이에서 데려갈 수 있는 최대 레벨
    [Constant("MULTI_LIMIT_GRADE_1")] public int MultiLimitGrade = 4;                   // 멀티플레이에서 데려갈 수 있는 최대 grade          
    [Constant("MULTI_BOSS_GUARD_POINT")] public int MultiBossGuardPoint = 30;           // 레이드의 마지막 보스는 몇방을 맞아야 그로기에 몰리나?    
    [Constant("MULTI_KICK_TIME")] public int MultiKickTime = 10;                       // 레이드에서 투표강퇴 시 대기해야하는 초
    [Constant("MULTI_GUARD_POINT_MULTIPLY")] public int MultiBossGuardPointMultiply = 3;// 레이드 스트라이커 경직 포인트 mutiply값
    [Constant("MULTI_VOTED_TIME")] public int MultiVotedTime = 15;                      // 레이드에서 플레이 의사 결정 시 기다려주는 시간
    [Constant("MULTI_INVITE_MSG_TIMELIMIT")] public int MultiInviteMsgTimeLimit = 10;  // 레이드에서 참가 가능 여부 기다려주는 시간
    [Constant("MULTI_BEST_REWARD_MAX")] public int MultiFeverMax = 120;                 // 레이드 투표가능시간(피버타임) max

    // 자동소탕
    [Constant("AUTO_RUN_MULTI")] public int MultiClearTicketCost = 1;                  // 멀티던전 소탕 티켓 갯수    
    #endregion

    #region Tutorial constants
    [Constant("TUTORIAL_ISO8_ID")] public int TutorialIso8ItemId = 20001001;
    [Constant("TUTORIAL_STAGE")] public int TutorialStage = 80101;
    [Constant("TUTORIAL_REWARD_STAGE")] public int TutorialRewardStage = 80102;
    [Constant("TUTORIAL_START_STAGE")] public int TutorialStoryStage = 10101;
    [Constant("TUTORIAL_FIND_HIDDENSTAGE")] public int TutorialFindHiddenStage = 10209;
    [Constant("TUTORIAL_OPEN_HIDDENSTAGE")] public int TutorialOpenHiddenStage = 80103;   // 튜토리얼이 끝난 후 연다.
    [Constant("TUTORIAL_OPEN_HIDDENGROUP")] public int TutorialOpenHiddenGroup = 9999;   // 튜토리얼이 끝난 후 연다.
    [Constant("TUTORIAL_REWARD_CASH")] public int TutorialRewardCash = 100;
    [Constant("TUTORIAL_REWARD_RANDOM_ITEM_ID")] public int TutorialRewardHeroSelect = 1038;
    [Constant("TUTORIAL_ISO8_ITEM")] public int TutorialIso8Item = 20003001;
    [Constant("TUTORIAL_MISSION")] public int TutorialMission = 30310;

    [Constant("TUTORIAL_HERO_ID")] public int TutorialOwnHeroId = 1000101;
    [Constant("TUTORIAL_ENCHAT_EQUIP_HERO_ID")] public int TutorialEnchantEquipHeroId = 1000101;
    /// <summary>
    /// 01 is an ordinary decimal literal in C#, so the default is simply 1.
    /// </summary>
    [Constant("TUTORIAL_HERO_GROUPID")] public int TutorialOwnGroupId = 01;
    [Constant("TUTORIAL_CHAPTER2_STAGEID")] public int TutorialChapter2StageId = 10201;         // switchto_3_1 튜토리얼에 필요함.
    [Constant("TUTORIAL_NEW_HERO_COUNT")] public int TutorialNewHeroCount = 4;
    
    [Constant("TUTORIAL_SPECIAL_MISSION_STAGE_ID")] public int TutorialSpecialMissionStageId = 10405;   // 스페셜 장비 튜토리얼 스테이지.
    [Constant("TUTORIAL_SPECIAL_EQUIP_HERO_LEVEL_LIMIT")] public int TutorialSpecialEquipHeroLevelLimit = 30;  // 스페셜 장비 레벨 제한 튜토리얼용 레벨 값.
    [Constant("TUTORIAL_SPECIAL_EQUIPMENT_REWARD_ID")] public int TutorialSpecialEquipRewardItem = 200010101;  // 스페셜 장비 레벨 제한 튜토리얼 보상 아이템. 방패 시안.

    // 차원변이 튜토리얼
    [Constant("TUTORIAL_DIMENSION_SHIFTING_MISSIONID")] public int TutorialDimensionShiftingMissionId = 10010001;
    [Constant("TUTORIAL_REWARD_MAIL_ITEM_ID")] public int TutorialRewardMailItemID = 10199001;  // 스토리3-5 메일 몬스터볼

    [Constant("TUTORIAL_CHAOTIC_MULTI_ID")] public int TutorialChaoticMultiHeroID = 1000104;    // 드니
    [Constant("TUTORIAL_EVOLUTION_ID")] public int TutorialEvolutionHeroID = 1000104;
    #endregion

    #region alliance contants
    [Constant("ALLIANCE_RECEIVE_MAX")]
    public int ALLIANCE_RECEIVE_MAX =    15;
	[Constant("ALLIANCE_SENIOR_MAX")]
	public int ALLIANCE_SENIOR_MAX =    3;
    [Constant("ALLIANCE_PRICE")]
    public int AllianceCreationCost = 500000;
    /// <summary>
    /// The default is 24 * 60 * 60 = 86400; a loaded value replaces it as a single number.
    /// </summary>
    [Constant("ALLIANCE_QUIT_PENALTY")]
    public int AlliancePenaltyTime = 24 * 60 * 60;
    [Constant("ALLIANCE_LEVEL_MAX")]
    public int AllianceMaxLevel = 30;
    [Constant("ALLIANCE_UNLOCK_POP_PROB")]
    public int AllianceUnlockPopProb = 3000;

    [Constant("ALLIANCE_BATTLE_KEY")]
	public int AllianceWarMaxTicket = 1;
	[Constant("ALLIANCE_BATTLE_TAG_COOLTIME")]
	public int AllianceWarTagCoolTime = 15;
	[Constant("ALLIANCE_BATTLE_SCORE")]
	public int AllianceWarDamageDiv = 5;
	[Constant("ALLIANCE_BATTLE_KILL_BONUS")]
	public int AllianceWarKillBonus = 5;
	[Constant("ALLIANCE_BATTLE_TIME")]
	public int AllianceWarTime = 1200;
	[Constant("ALLIANCE_BATTLE_SLOT_LENGTH")]
	public int AllianceWarSlotLength = 3;
	[Constant("ALLIANCE_BATTLE_NUMBER_PER_PAGE")]
	public int AllianceWarRankNumberPerPage = 20;
	/// <summary>
	/// This field has no access modifier, so it is private. Reflection still finds it because
	/// CreateMemberTable includes non-public members.
	/// </summary>
	[Constant("ALLIANCE_BATTLE_ACTIVE")]
	int _allianceWarActive = 1;
	/// <summary>
	/// Only a strictly positive value enables the feature, so 0 and negative values both read as
	/// false.
	/// </summary>
	public bool AllianceWarActive { get { return (_allianceWarActive > 0) ? true : false; } }

    /// <summary>
    /// A stage ID of 0 means no requirement. Otherwise, the answer depends on the player's clear
    /// record for that stage, checked at each read.
    /// </summary>
    public bool IsUnlockAlliance {
        get {
            int stageId = UnlockAllianceStageId;
            return (stageId == 0) || Global.me.stagePlayInfo.IsStageClear(stageId);
        }
    }
    #endregion

    #region EVENT ARENA constants
    [Constant("EVENT_ARENA_DECK_LENGTH")]
	public int EventArenaDeckLength = 5;
	[Constant("EVENT_ARENA_START_COUNTDOWN")]
	public int EventArenaStartCountdown = 3;

	[Constant("EVENT_PVP_ROUND_TIME")]
	public int EventPvpRoundTime = 300;

	// real time battle world
	[Constant("REAL_EVENT_PVP_MATCHING_TIME")]
	public int RealEventPvpMatchingTime = 10;
	[Constant("REAL_EVENT_PVP_MAX_RECOVERY_RATE", true)]
	public float RealEventPvpMaxRecovertyRate = 0.7f;
    [Constant("REAL_EVENT_PVP_HIGH_PING_TIME_OUT")]
	public float RealEventPvpHighPingTimeOut = 10f;
	[Constant("REAL_EVENT_PVP_HIGH_PING_THRESHOLD")]
	public int RealEventPvpHighPingThreshold = 1000;

	// balance
	[Constant("EVENT_PVP_REDUCE_CROWDCONTROL", true)]
	public float BattleWorldReduceCrowdcontrol = 0.15f;
	[Constant("REAL_EVENT_PVP_REDUCE_CROWDCONTROL", true)]
	public float RealBattleWorldReduceCrowdcontrol = 0.15f;
	[Constant("EVENT_PVP_ENEMY_ATK_FACTOR", true)]
	public float BattleWorldEnemyAtkFactor = 1.05f;
    [Constant("REAL_EVENT_PVP_ENEMY_ATK_FACTOR", true)]
	public float MultiBattleWorldAtkFactor = 1.05f;
	[Constant("EVENT_PVP_ENEMY_DEF_FACTOR", true)]
	public float BattleWorldEnemyDefFactor = 1.05f;
	[Constant("REAL_EVENT_PVP_ENEMY_DEF_FACTOR", true)]
	public float MultiBattleWorldDefFactor = 1.2f;
	[Constant("EVENT_PVP_ENEMY_HP_FACTOR", true)]
	public float BattleWorldEnemyHpFactor = 1.05f;
	[Constant("REAL_EVENT_PVP_ENEMY_HP_FACTOR", true)]
	public float MultiBattleWorldHpFactor = 1.2f;

	/// <summary>
	/// Both the EVENT and REAL_EVENT guard-point keys are loaded separately; the getter below
	/// chooses between them.
	/// </summary>
	[Constant("EVENT_PVP_HERO_GUARD_POINT")]
	private int _battleWorldHeroGuardPoint = 10;
	/// <summary>
	/// The choice is made at each read from the current PVP mode. A caller that reads this value
	/// once and caches it keeps the value from whichever mode was active at that moment.
	/// </summary>
	public int EventPvpHeroGuardPoint
	{
		get
		{
			if (LevelPlayData.pvpMode.IsRealtimeWeightApplied())
			{
				return _realBattleWorldHeroGuardPoint;
			}
			return _battleWorldHeroGuardPoint;
		}
	}
	[Constant("REAL_EVENT_PVP_HERO_GUARD_POINT")]
	private int _realBattleWorldHeroGuardPoint = 10;

	[Constant("EVENT_PVP_TAG_COOLTIME")]
	private float _battleWorldTagCooltime = 3f;
	/// <summary>
	/// Same per-read switch as EventPvpHeroGuardPoint, between the two tag cooltime fields.
	/// </summary>
	public float EventPvpTagCooltime
	{
		get
		{
			if (LevelPlayData.pvpMode.IsRealtimeWeightApplied())
			{
				return _realBattleWorldTagCooltime;
			}
			return _battleWorldTagCooltime;
		}
	}
	[Constant("REAL_EVENT_PVP_TAG_COOLTIME")]
	private float _realBattleWorldTagCooltime = 3f;

	[Constant("EVENT_PVP_DASHRANGE")]
	private float _battleWorldDashRange = 5f;
	/// <summary>
	/// Same per-read switch between the two dash-range fields.
	/// </summary>
	public float EventPvpDashrange
	{
		get
		{
			if (LevelPlayData.pvpMode.IsRealtimeWeightApplied())
			{
				return _realBattleWorldDashRange;
			}
			return _battleWorldDashRange;
		}
	}
	[Constant("REAL_EVENT_PVP_DASHRANGE")]
	private float _realBattleWorldDashRange = 5f;

	[Constant("FIND_OTHER_TARGET_TIME_FOR_EVENTPVP")]
	private int _findOtherTargetTimeForBattleWorld = 4;
	/// <summary>
	/// Same per-read switch between the two find-other-target times.
	/// </summary>
	public int FindOtherTargetTimeForEventpvp
	{
		get
		{
			if (LevelPlayData.pvpMode.IsRealtimeWeightApplied())
			{
				return _findOtherTargetTimeForRealBattleWorld;
			}
			return _findOtherTargetTimeForBattleWorld;
		}
	}
	[Constant("REAL_FIND_OTHER_TARGET_TIME_FOR_EVENTPVP")]
	private int _findOtherTargetTimeForRealBattleWorld = 4;

	[Constant("EVENT_ARENA_STAGE_INDEX")]
	public int EventArenaStageIndex = 201;

	// real time PVP
	[Constant("REAL_EVENT_ARENA_STAGE_INDEX")]
	public int RealEventArenaStageIndex = 200101;
    /// <summary>
    /// Fixed at 301 with no config key, unlike the two stage indexes above it.
    /// </summary>
    public int RealTimePVPStageIndex { get { return 301; } }

    // 귀족결투장 끝났을 때의 카메라 조절변수
    [Constant("BWCAM_H")]
	private float _battleWorldFinishCamTargetHeight = 135;
	/// <summary>
	/// The three camera values are stored in hundredths and scaled on read: 135 gives 1.35, 93
	/// gives 0.93, and 416 gives 4.16. They are not permillage keys, so the CSV cells are parsed as
	/// plain numbers before this scaling.
	/// </summary>
	public float BattleWorldFinishCamTargetHeight { get { return (float)_battleWorldFinishCamTargetHeight * 0.01f; } }
	[Constant("BWCAM_S")]
	private float _battleWorldFinishCamSide = 93;
	public float BattleWorldFinishCamSide { get { return (float)_battleWorldFinishCamSide * 0.01f; } }
	[Constant("BWCAM_L")]
	private float _battleWorldFinishCamLength = 416;
	public float BattleWorldFinishCamLength { get { return (float)_battleWorldFinishCamLength * 0.01f; } }
	#endregion

	#region RAID 정예소탕 컨스턴트
	[Constant("RAID_UNLOCK")]
	public int RaidUnlockHeroCount = 3;
	[Constant("RAID_TIME")]
	public int RaidPlayTime = 300;
	[Constant("RAID_STRIKER_LIMIT_INGAME")]
	public int RaidStrikerLimitInGame = 3;
	[Constant("RAID_UNION_SKILL_COOLTIME")]
	public int RaidUnionSkillTime = 30;
	[Constant("RAID_REGENPOINT_INDEX_START")]
	public int RaidUnionRegenPointStart = 1;
	[Constant("RAID_REGENPOINT_INDEX_END")]
	public int RaidUnionRegenPointEnd = 10;
	[Constant("RAID_JOIN_GRADE")]
	public int RaidJoinGrade = 6;

	[Constant("HIDDEN_RAID_TIME")]
	public int HiddenRaidPlayTime = 300;
	[Constant("HIDDEN_RAID_STRIKER_LIMIT_INGAME")]
	public int HiddenRaidStrikerLimitInGame = 3;
	[Constant("HIDDEN_RAID_UNLOCK")]
	public int hiddenRaidUnlockHeroCount = 3;
	[Constant("HIDDEN_RAID_UNION_SKILL_COOLTIME")]
	public int HiddenRaidUnionSkillTime = 30;
    #endregion

    #region 특가 상품
    [Constant("SALE_MAX")]
	public int SaleMax = 24;
    #endregion

    #region 상품 기간제
    [Constant("TERM_TONY")] public int TonyStarkGoodsID = 50001;
    [Constant("TERM_HEROMAP")] public int TermHeroMapGoodsId = 50024;
    [Constant("TERM_EXPIRYDATE")] public int TermAbilityCloseToExpiryDate = 3;

	#endregion

	#region Uniform first buy
	[Constant("FIRSTBUY_START")] public int UniformFirstBuyStageId = 10101;
    [Constant("FIRSTBUY_TIME")] public int UniformFirstBuyPeriod = 3600;
	#endregion

    #region GACHA
    [Constant("FREE_GACHA_GOODSID")] public int FREE_GACHA_GOODSID = 10020;
    [Constant("FREE_ENERGY_GOODSID")] public int FREE_ENERGY_GOODSID = 20001;

    // GUIDE
    [Constant("HERO_GUIDE_LV")] public int GuideQuestSheildLv = 10;      // 실드 레벨 10에서 HERO_GUIDE_PICK 등급의 히어로 가챠 UI 오픈
    [Constant("HERO_GUIDE_PICK")] public int GuideQuestRanomPick = 1070; // 랜덤 보너스
    [Constant("RETURN_GUIDE_HERO")] public int GuideQuestReturn = 10;
    #endregion

    #region 채팅 iOS 네이티브 플러그인
	[Constant("ALLIANCE_CHAT_USE_IOS_NATIVE_PLUGIN")]
	int _allianceChatUseIOSNativePlugin = 1;
	/// <summary>
	/// As with AllianceWarActive, only values above 0 enable the flag.
	/// </summary>
	public bool AllianceChatUseIOSNativePlugin { get { return (_allianceChatUseIOSNativePlugin > 0) ? true : false; } }
    #endregion

    #region 채팅 GameConfig에 넣어서 사용
    [Constant("CHAT_NOTICE_GOT_HERO_SHOP")] public int ChatNoticeGotHeroShop = 6;
	[Constant("CHAT_NOTICE_GOT_HERO_GACHA")] public int ChatNoticeGotHeroGacha = 6;
	[Constant("CHAT_NOTICE_RANKUP")] public int ChatNoticeRankUp = 6;
	[Constant("CHAT_NOTICE_AWAKEN")] public int ChatNoticeAwaken = 6;

	[Constant("MAX_CHAT_SAVE_LINE")] public int ChatMaxSaveLine = 100;

	[Constant("CHAT_NOTICE_HERO_TIER_UP")]
	public int ChatNoticeHeroTierUp = 1;

	#region new Chat Network
	/// <summary>
	/// The default is 2 * 60 = 120; a CSV value replaces the product directly.
	/// </summary>
	[Constant("CHAT_BLOCK_SEC")] public int ChatBlockSec = 2 * 60; // 1~9 스팸 차단 초
	[Constant("CHAT_CHECK_TIME")] public int ChatCheckTime = 10; // 1~9 스팸 차단 체크 시간
	[Constant("CHAT_BLOCK_COUNT")] public int ChatCheckCount = 5; // 1~9 스팸 차단  체크
	[Constant("CHAT_EQUAL_BLOCK_COUNT")] public int ChatEqualCheckCount = 2; // 같은 문구 체크
	#endregion

	#endregion

	#region 쉴드관련
	// stage process에 필요한 쉴드상수
	[Constant("SHIELD_MAX_LV")] public int ShieldLevelMax = 60;
    #endregion

    #region ShieldLab
    /// <summary>
    /// This private hero ID is read only by ShieldLabNPCPrefabName.
    /// </summary>
    [Constant("SHIELDLAB_HELP_HERO_ID")] int _shieldLabHeroId = 1030101;    // 1030101
    /// <summary>
    /// 3600 / 3 is exact integer division, giving 1200.
    /// </summary>
    [Constant("ANTIMATTER_SYNC_SEC")] public int ShieldLabInfoSyncCoolTimeSec = 3600 / 3;
    /// <summary>
    /// 100 * 100 gives 10000.
    /// </summary>
    [Constant("SHIELDLAB_STORE_RENEWAL")] public int DimensionShopRefreshTime = 100 * 100;  // 무료 갱신 쿨타임(초)

    /// <summary>
    /// Looks up the hero record on every read, with no caching. If the ID has no record, the result
    /// is an empty string rather than null.
    /// </summary>
    public string ShieldLabNPCPrefabName
    {
        get
        {
            HeroData heroData = Global.db.GetHeroData(_shieldLabHeroId);
            if (heroData != null)
            {
                return heroData.prefabName;
            }
            return string.Empty;
        }
    }
    #endregion

    #region auto play 관련
    // 지형 이동 실패 render 오브젝트 구분 상수
    [Constant("HIT_NAVMESH_CHECK_ONDISABLE")] public int Hit_navmesh_check_ondisable = 5; // 프레임 단위
    [Constant("HIT_NAVMESH_CHECK_ONDISABLE_RETRY")] public int Hit_navmesh_check_ondisable_retry = 20; // 프레임 단위

    // navMesh 실패 체크 박스 체크 length 거리
    [Constant("CHECK_NAVMESH_RANGE")] public int Check_navMesh_range = 20;
    #endregion

    #region Inventory
    [Constant("SPECIAL_ATTAINMENT")] public int SpecailMissionAttainmentMax = 1000;
    [Constant("SPECIAL_MISSION_COUNT")] public int SpecialMissionCount = 2;
	[Constant("MAX_ITEM")] public int MaxItemCount = 700;
	[Constant("INVENTORY_ADD")] public int InventoryAdd = 10;
	[Constant("INVENTORY_ADD_PRICE")] public int InventoryAddPrice = 100;
    #endregion

    #region Graphic
    [Constant("BLOOM_INTENSITY_LOBBY")]
    public float BLOOM_INTENSITY_LOBBY = 1.5f;
    [Constant("BLOOM_THRESHOLD_LOBBY")]
    public float BLOOM_THRESHOLD_LOBBY = 0.65f;
    [Constant("BLOOM_BLURSIZE_LOBBY")]
    public float BLOOM_BLURSIZE_LOBBY = 5.5f;

    [Constant("BLOOM_INTENSITY")]
    public float BLOOM_INTENSITY = 0.25f;
    /// <summary>
    /// BLOOM_THRESHOLD has no initializer, so it is 0 until GAME_CONFIG supplies a value.
    /// </summary>
    [Constant("BLOOM_THRESHOLD")]
    public float BLOOM_THRESHOLD;
    [Constant("BLOOM_BLURSIZE")]
    public float BLOOM_BLURSIZE = 5.5f;

    #endregion

    #region Notify
    // unlockNotifyContent에서 해금 알림을 띄우기 위해 unlockHeroPopup을 지난 스테이지에 따라 참조한다.
    [Constant("POPUP_GOODS_UNLOCK")] public int PopupGoodsUnlock = 10105;
    [Constant("POPUP_FACTION_UNLOCK")] public int PopupInfulenceUnlock = 10209;
    [Constant("POPUP_ACHIEVEMENT_UNLOCK")] public int PopupAchievementUnlock = 10105;
    #endregion

	[Constant("HIDDEN_STAGE_ATTAINMENT")] public int HiddenStageAttainment = 1000;
	[Constant("HIDDEN_STAGE_OPEN_DAILY")] public int HiddenStageOpenDaily = 1;


    /// <summary>
    /// Maps each Constant key to its member. It exists only during Load, which sets it to null when
    /// loading ends.
    /// </summary>
    private Dictionary<string, MemberInfoEx> memberTable = new Dictionary<string, MemberInfoEx>();

    /// <summary>
    /// Pairs a reflected member with its attribute, so the loader can check the permillage flag
    /// without reading the attribute again.
    /// </summary>
    private class MemberInfoEx
    {
        public MemberInfo info;
        public ConstantAttribute attr;
        public MemberInfoEx(MemberInfo info, ConstantAttribute attr)
        {
            this.info = info;
            this.attr = attr;
        }
    }

    /// <summary>
    /// The order matters: the table must be built before either file is read, and it is released
    /// only after both files are done. If a key appears in both files, the tournament file is read
    /// second, so its value wins.
    /// </summary>
    public void Load()
    {        
        CreateMemberTable();
        LoadCSV("text/data/GAME_CONFIG.csv");
        LoadCSV("text/data/TOURNAMENT_EVENT_BATTLE_CONFIG.csv");
        // After this line, CreateMemberTable, GetMember and LoadCSV all depend on a table that no
        // longer exists, so they only work when called from within Load.
        memberTable = null;
    }

    /// <summary>
    /// Rebuilds the key-to-member index from the attributes on this instance's own type.
    /// </summary>
    private void CreateMemberTable()
    {
        memberTable.Clear();
        // Public and non-public instance members are both scanned, so private fields such as the
        // reset cooltimes are found. Static members are not included.
        var members = this.GetType().GetMembers(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

        for (int i = 0, count = members.Length; i < count; ++i) {
            var member = members[i];
            // Inherited attributes are included. When a member has more than one attribute, only
            // the first is used.
            var attributes = member.GetCustomAttributes(typeof(ConstantAttribute), true);
            if (attributes != null && attributes.Length > 0) {
                var attr = attributes[0] as ConstantAttribute;
                // Dictionary.Add throws when a key repeats, so two members tagged with the same
                // key abort Load before any CSV is read.
                memberTable.Add(attr.key, new MemberInfoEx(member, attr));
            }
        }
    }


    /// <summary>
    /// Because of the Conditional attribute, calls to this method are removed unless
    /// VERIFY_CONSTANT is defined. When it runs, it logs a key already present in the table.
    /// </summary>
    [Conditional("VERIFY_CONSTANT")]
    private void VerifyDuplication(string key)
    {
        if (memberTable.ContainsKey(key))
            Debug.LogError(LogFilter.CSV, "GameConfig key({0}) duplicated!!", key);
    }

    /// <summary>
    /// Compiled calls exist only under VERIFY_CONSTANT. It reads back the value LoadCSV just wrote,
    /// parses the cell again the same way, and logs any difference.
    /// </summary>
    [Conditional("VERIFY_CONSTANT")]
    private void VerifyValue(MemberInfoEx infoEx, string v)
    {
        if (infoEx == null) return;

        // The current value comes from the member itself, so the comparison checks that the
        // reflection write actually took effect.
        var currValue = infoEx.info.GetMemberValue(this);
        if (Type.GetTypeCode(infoEx.info.GetMemberType()) == TypeCode.Single)
        {
            var currValueF = (float)currValue;
            var otherValueF = infoEx.attr.permillage
                ? CommonUtil.GetNormalizedPermillage(Convert.ToInt32(v))
                : Convert.ToSingle(v, System.Globalization.CultureInfo.InvariantCulture);

            // Floats are compared for exact equality; the same parsing path produces the same
            // bits, so any difference means the write did not land as parsed.
            if (currValueF != otherValueF)
                Debug.LogError(LogFilter.CSV, "GameConfig key({0}) value does not equil!! init:{1} comp:{2}", infoEx.info.Name, currValueF, otherValueF);
        }
        else
        {
            var currValueI = (int)currValue;
            var otherValueI = Convert.ToInt32(v);

            if (currValueI != otherValueI)
                Debug.LogError(LogFilter.CSV, "GameConfig key({0}) value does not equil!! init:{1} comp:{2}", infoEx.info.Name, currValueI, otherValueI);
        }
    }

    /// <summary>
    /// Returns null for keys that no member claims, which lets LoadCSV skip CSV rows that have no
    /// matching field.
    /// </summary>
    private MemberInfoEx GetMember(string key)
    {
        if (memberTable.ContainsKey(key))
        {
            return memberTable[key];
        }
        return null;
    }


    /// <summary>
    /// Walks every row of one table and writes each recognized key into its member. Rows with
    /// unknown keys are ignored. A row that throws is logged, and its member keeps whatever value
    /// it had before, either the initializer or the other file's value.
    /// </summary>
    private void LoadCSV(string path)
    {
        CSVReadValue csv = new CSVReadValue();
        CSVLoader loader = new CSVLoader();
        // If the file cannot be loaded, the method returns without logging anything, and every
        // field keeps its current value.
        if (loader.Load(ref csv, path) == false)
            return;

        while (csv.IsEOF() == false)
        {
            // The key is read outside the try block so that the catch block can include it in the
            // error log.
            string key = csv.GetValue(0, false);
            try
            {
                var infoEx = GetMember(key);

                if (infoEx != null)
                {
                    // The member's declared type chooses the parser: Single goes through the float
                    // path, and every other type goes through Convert.ToInt32.
                    if (Type.GetTypeCode(infoEx.info.GetMemberType()) == TypeCode.Single)
                    {
                        float value = 0;

                        // Permillage cells must hold integers. For example, a cell of 250 is
                        // passed as the int 250 to CommonUtil.GetNormalizedPermillage, whose
                        // result is stored.
                        if (infoEx.attr.permillage)
                        {
                            value = CommonUtil.GetNormalizedPermillage(Convert.ToInt32(csv.GetValue(1, false)));
                        }
                        else
                        {
                            // Invariant culture keeps a cell such as 1.5 parsing the same way on
                            // devices whose locale uses a comma as the decimal separator.
                            value = Convert.ToSingle(csv.GetValue(1, false), System.Globalization.CultureInfo.InvariantCulture);
                        }

                        infoEx.info.SetMemberValue(this, value);
                    }
                    else
                    {
                        // A non-integer cell such as 2.5 makes Convert.ToInt32 throw, so the row
                        // is logged and the field keeps its previous value.
                        infoEx.info.SetMemberValue(this, Convert.ToInt32(csv.GetValue(1, false)));
                    }

                    // When VERIFY_CONSTANT is undefined, this whole call, including the
                    // csv.GetValue argument, is removed.
                    VerifyValue(infoEx, csv.GetValue(1, false));
                }
            }
            catch (Exception e)
            {
                // The log includes the file path, the key and the exception message, so a bad row
                // can be found in its table.
                Debug.LogError(path + "\n" + key + "\n" + e.Message, LogFilter.SYSTEM);
            }
            // The cursor advances outside the try block, so a row that throws still moves the loop
            // forward instead of repeating the same row forever.
            csv.MoveNext();
        }
    }
}
