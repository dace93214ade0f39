/*
 * Holds the game's static data tables in one Unity component. Most tables load from CSV or text
 * assets under text/data the first time their property or lookup method is read. LoadDB instead
 * fills the status, hero, hero group, mob, skill, random option, ability group, step effect and
 * card quality tables up front and sets loaded. Lookup methods wrap these tables and return null,
 * 0, -1 or another stated default when a key is missing; several also log an error popup. Shop
 * data arrives as server JSON in two requests, default goods then rotation goods, which are merged
 * into shopTable on demand and announced through a one-shot delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using LitJson;

/// <summary>
/// Several methods here call Global.db for lookups instead of this, and many read Global.me,
/// Global.service or Global.constant while computing results.
/// </summary>
public class DBTable : MonoBehaviour
{
	/// <summary>
	/// Callback with no arguments, stored in updateShopTableDelegate and run at most once by
	/// OnShopDataUpdated when shop data is ready.
	/// </summary>
	public delegate void UpdateShopTableDelegate();

	public GlobalConstants constants = new GlobalConstants();
	/// <summary>
	/// Keyed by a long from StatusData.MakeKey of character type, status id, grade and level.
	/// Heroes and mobs share this table, and only LoadDB fills it, so status lookups made before
	/// LoadDB find nothing and log an error.
	/// </summary>
	public Dictionary<long, StatusData> statusTable = new Dictionary<long, StatusData>();
	/// <summary>
	/// Filled by LoadDB. Many hero searches below index its Values by position and scan linearly,
	/// so their result is the first or last match in that order, as each method states.
	/// </summary>
	public BetterDictionary<int, HeroData> heroTable = new BetterDictionary<int, HeroData>();
	/// <summary>
	/// Built by LoadDB from heroTable, so it can only be filled after the hero list has been read.
	/// </summary>
	public BetterDictionary<int, HeroGroupData> heroGroupTable = new BetterDictionary<int, HeroGroupData>();
	public BetterDictionary<int, MobData> mobTable = new BetterDictionary<int, MobData>();
	/// <summary>
	/// A row's prefabNameIdx is a position in this list; GetPrefabNameIndex maps a name back to
	/// that position for the prefab-name searches.
	/// </summary>
	public List<string> prefabNameList = new List<string>();

	private Dictionary<int, StageData> stageTable_ = new Dictionary<int, StageData>();
	private Dictionary<int, BonusStageData> bonusStageTable_ = new Dictionary<int, BonusStageData>();
	private Dictionary<int, StageChapterData> stageChapterTable_ = new Dictionary<int, StageChapterData>();
	private Dictionary<int, List<StageInfoData>> stageInfoTable_ = new Dictionary<int, List<StageInfoData>>();
	
	private Dictionary<int, List<SkillStrikerData>> skillStrikerTable_ = new Dictionary<int, List<SkillStrikerData>>();
	private Dictionary<int, SkillUnionData> skillUnionTable_ = new Dictionary<int, SkillUnionData>();
	private Dictionary<int, SkillData> skillTable_ = new Dictionary<int, SkillData>();
	/// <summary>
	/// Has no lazy loader: only LoadDB fills it. GetSkillData consults it only when asked for a mob
	/// skill.
	/// </summary>
	private Dictionary<int, SkillData> mobSkillTable_ = new Dictionary<int, SkillData>();
	
	private Dictionary<int, List<ArenaHeroBonus>> arenaHeroBonusTable_ = new Dictionary<int, List<ArenaHeroBonus>>();
	
	private Dictionary<int, ItemData> itemTable_ = new Dictionary<int, ItemData>();
	private Dictionary<int, EquipSpecialEnhanceData> equipSpecialEnhanceTable_ = new Dictionary<int, EquipSpecialEnhanceData>();

	/// <summary>
	/// Filled through Ability_ApplyOtherByTarget_AddData, which keeps the first entry per ability
	/// group id and rejects later ones.
	/// </summary>
	private Dictionary<int, ApplyOtherByTarget> abilityApplyOtherByTarget = new Dictionary<int, ApplyOtherByTarget>();
	/// <summary>
	/// Filled only by LoadDB; the abilityGroupTable property returns it as is, with no lazy load.
	/// </summary>
	private Dictionary<int, AbilityGroupData> abilityGroupTable_ = new Dictionary<int, AbilityGroupData>();
	private Dictionary<int, HeroBuffEffectData> heroBuffEffectTable_ = new Dictionary<int, HeroBuffEffectData>();

	private Dictionary<int, List<EquipmentData>> equipmentTable_ = new Dictionary<int, List<EquipmentData>>();

	private Dictionary<int, List<ISO8EnchantLevelData>> iso8EnchantLevelTable_ = new Dictionary<int, List<ISO8EnchantLevelData>>();
	private Dictionary<int, List<ISO8EnchantExpData>> iso8EnchantExpTable_ = new Dictionary<int, List<ISO8EnchantExpData>>();
	private Dictionary<int, List<ISO8EnchantAbilityData>> iso8EnchantAbilityTable_ = new Dictionary<int, List<ISO8EnchantAbilityData>>();
	
	/// <summary>
	/// Unlock levels by slot index. IsUnlockISO8 and GetUnlockISO8Slot stop early, so both expect
	/// these levels in rising order.
	/// </summary>
	private List<int> iso8UnlockList_ = new List<int>();
	
	private Dictionary<int, StageClearRewardData> stageClearRewardTable_ = new Dictionary<int, StageClearRewardData>();

	/// <summary>
	/// Outer key is the item type cast to int, inner key is the grade; GetItemMixData needs both
	/// levels to match.
	/// </summary>
	private Dictionary<int, Dictionary<int, ItemMixData>> itemMixTable_ = new Dictionary<int, Dictionary<int, ItemMixData>>();
	
	private Dictionary<int, List<HeroAwakeData>> heroAwakenTable_ = new Dictionary<int, List<HeroAwakeData>>();

	/// <summary>
	/// Has no property of its own; GetAvailableBeyondData loads HERO_BEYOND into it the first time
	/// it finds the table empty.
	/// </summary>
	private Dictionary<int, List<HeroBeyondData>> heroBeyondTable_ = new Dictionary<int, List<HeroBeyondData>>();
	
	private Dictionary<int, ShieldLevelData> shieldLevelTable_ = new Dictionary<int, ShieldLevelData>();

	private Dictionary<int, TeamSetBuff> teamSetBuffTable_ = new Dictionary<int, TeamSetBuff>();
	
	private Dictionary<int, ShieldSkillTreeData> shieldSkillTreeTable_ = new Dictionary<int, ShieldSkillTreeData>();
	private Dictionary<int, ShieldSkillData> shieldSkillTable_ = new Dictionary<int, ShieldSkillData>();
	
	private Dictionary<int, AbilityAttribute> abilityAttributeTable_ = new Dictionary<int, AbilityAttribute>();
	
	private Dictionary<int, MissionData> missionTable_ = new Dictionary<int, MissionData>();
	public Dictionary<int, GuideQuestTutoData> guideQuestTutoTable_ = new Dictionary<int, GuideQuestTutoData>();
	
	private Dictionary<string, LocationData> locationTable_ = new Dictionary<string, LocationData>();
	
	private List<NewsData> newsTable_ = new List<NewsData>();
	
	private List<EventArenaRewardData> eventArenaRewardTable_ = new List<EventArenaRewardData>();

	private List<AllianceWarRewardData> allianceWarRewardTable_ = new List<AllianceWarRewardData>();
	
	private List<SummonData> summonTable_ = new List<SummonData>();
	
	private Dictionary<int, UniformData> uniformTable_ = new Dictionary<int, UniformData>();
	private Dictionary<int, AllianceWarWeeklyConditionData> allianceWarWeeklyConditionTable_ = new Dictionary<int, AllianceWarWeeklyConditionData>();
	
	private Dictionary<int, TutorialData> tutorialTable_ = new Dictionary<int, TutorialData>();
	
	private List<GrowingGuideData> growingGuideList_ = new List<GrowingGuideData>();
	
	private List<TournamentRewardData> tournamentRewardTable_ = new List<TournamentRewardData>();
	private List<TournamentBuffData> tournamentBuffTable_ = new List<TournamentBuffData>();
	
	/// <summary>
	/// Length of the cached shop window that ResetGetGoodsList opens, added to WWWUtil.recentNow.
	/// </summary>
	public readonly long SHOP_TABLE_REFRESH_TIME = 30;
	/// <summary>
	/// Makes LoadLocalShop run its body once per instance, whether or not local data was actually
	/// usable.
	/// </summary>
	private bool loadLocalShop = false;
	/// <summary>
	/// Sent with every goods-list request and updated by ShopItemData when default goods are parsed
	/// from JSON or loaded from the local save.
	/// </summary>
	public string shopVersion = "0";
	/// <summary>
	/// Restarted after each completed refresh and after LoadJsonShopData; UpdateShopData asks it
	/// whether the cached shop can still be used.
	/// </summary>
	private TimerData shopRefreshTimer = new TimerData();
	public UpdateShopTableDelegate updateShopTableDelegate;
	/// <summary>
	/// Stored by ForceUpdateShopData so the popup path can send it later;
	/// ForceUpdateShopData_internal clears it right after sending.
	/// </summary>
	public bool enterShop = false;
	/// <summary>
	/// When set, the next shopTable read rebuilds the merged table and clears this flag.
	/// </summary>
	public bool updatedShop = false;
	/// <summary>
	/// Merged view of rotateShopTable_ and defaultShopTable_; only the shopTable getter writes it,
	/// and only while updatedShop is set.
	/// </summary>
	private BetterDictionary<int, ShopItemData> shopTable_ = new BetterDictionary<int, ShopItemData>();
	/// <summary>
	/// Default goods parsed from the goods-list JSON, from LoadJsonShopData, or from the local
	/// save.
	/// </summary>
	private Dictionary<int, ShopItemData> defaultShopTable_ = new Dictionary<int, ShopItemData>();
	/// <summary>
	/// Rotation goods; in the merge they are added first and so win over default goods with the
	/// same id.
	/// </summary>
	private Dictionary<int, ShopItemData> rotateShopTable_ = new Dictionary<int, ShopItemData>();
	private Dictionary<int, SynastryData> synastryTable_ = new Dictionary<int, SynastryData>();
	
	/// <summary>
	/// Null until GetItemGatherData first runs; being null-guarded, the OBTAIN table loads once
	/// even if it comes back empty.
	/// </summary>
	private Dictionary<int, ItemGatherData> itemGatherInfoTable;
	
	/// <summary>
	/// These four stay null until first read. A null check, not a count check, triggers their load,
	/// so each loads once even when its CSV yields no rows, and clearing one later does not reload
	/// it.
	/// </summary>
	private List<GimmickPhaseData> gimmickPhaseList_;
	private Dictionary<int, ChaoticRewardData> chaoticRewardTable_;
	private Dictionary<int, ChaoticRewardData> chaoticRecommandHeroRewardTable_;
	private Dictionary<int, StageClearRewardDataByShieldLevel> mStageClearRewardByShieldLevel;
	private List<MultiChaoticRewardData> multiChaoticRewardTable_ = new List<MultiChaoticRewardData>();

	private Dictionary<int, StageBuffItem> stageBuffItemTable_ = new Dictionary<int, StageBuffItem>();

	private List<DialogGroupData> dialogGroupList_ = new List<DialogGroupData>();
	private Dictionary<int, List<DialogData>> dialogTable_ = new Dictionary<int, List<DialogData>>();
	
	/// <summary>
	/// For each day, the step number of every chapter, stored in chapter order starting at chapter
	/// 1.
	/// </summary>
	private Dictionary<int, List<int>> chaoticMapOrderTable_ = new Dictionary<int, List<int>>();
	/// <summary>
	/// For each group id, exactly three totem skill indexes read from one CSV row.
	/// </summary>
	private Dictionary<int, int[]> chaoticTotemSkillTable_ = new Dictionary<int, int[]>();

	private List<LoadingTip> loadingTipList_ = new List<LoadingTip>();
	
	/// <summary>
	/// MultiMap from option group to its options; LoadDB fills it, or the randomOptionTable
	/// property on its first read.
	/// </summary>
	private MultiMap<int, RandomOptionData> randomOptionTable_ = new MultiMap<int, RandomOptionData>();

	private Dictionary<int, RandomPickData> randomPickTable_ = new Dictionary<int, RandomPickData>();

	/// <summary>
	/// Keyed by leaderboard index; the text column chosen depends on whether Global.service reports
	/// the global service.
	/// </summary>
	private Dictionary<int, string> leaderBoardTable_ = new Dictionary<int, string>();
	/// <summary>
	/// Quest id to description text, both taken from fixed CSV columns.
	/// </summary>
	private Dictionary<int, string> questTable_ = new Dictionary<int, string>();

	/// <summary>
	/// Tracks its own loaded state through isLoaded, which heroSubTypeData checks instead of a
	/// count.
	/// </summary>
	protected HeroSubTypeData subtypeData = new HeroSubTypeData();

	protected Dictionary<int, List<StageAbility>> stageAbilityTable_ = new Dictionary<int, List<StageAbility>>();

	private Dictionary<int, BattleWeightData> battleWeightTable_ = new Dictionary<int, BattleWeightData>();

	private Dictionary<int, ISO8Set> iso8SetTable_ = new Dictionary<int, ISO8Set>();
	private Dictionary<int, List<ISO8SetBuff>> iso8SetBuffTable_ = new Dictionary<int, List<ISO8SetBuff>>();

	/// <summary>
	/// Null until first read; the property passes the still-null field by ref to its loader.
	/// </summary>
	private List<AllianceLevelData> allianceLevelTable_ = null;
	private List<AllianceExpRewardData> allianceExpRewardTable_ = null;

	/// <summary>
	/// Left null until GetInventoryTabData loads it; that method checks for null again after the
	/// load before using it.
	/// </summary>
	private Dictionary<INVENTORY_TAB, List<ITEM_TYPE>> inventoryDataTable = null;
	
	private List<VIPData> vipList_ = null;
	private List<BestConditionData> bestConditionList_ = null;
	
	private Dictionary<int, PackageItemData> packageItemTable_ = new Dictionary<int, PackageItemData>();
	
	private Dictionary<int, List<UniformEquipmentData>> uniformEquipmentTable_ = null;
	
	/// <summary>
	/// Null until bundleEachTable is read; LoadBundleEachCSVWithText then replaces it with a new
	/// dictionary.
	/// </summary>
	private Dictionary<string, string> bundleEachTable_ = null;
	
	/// <summary>
	/// Per-goods sales counts parsed from the salesList property of the goods-list JSON.
	/// </summary>
	List<SalesGoods> salesList_ = new List<SalesGoods>();
	/// <summary>
	/// Per-goods sales counts parsed from the gpsl property; GetRefundSales and
	/// GetGroupBuyingSalesCount read these.
	/// </summary>
	List<SalesGoods> refundSalesList_ = new List<SalesGoods>();
	public List<GroupBuyingRefundData> groupBuyingRefundList_ = new List<GroupBuyingRefundData>();

	/// <summary>
	/// Keyed by popup id; each entry also carries the call type and popup type of the JSON block it
	/// came from.
	/// </summary>
	public Dictionary<int, ConditionShopData> conditionShop = new Dictionary<int, ConditionShopData>();
	public List<ShopBundleData> shopBundleList = new List<ShopBundleData>();
	public List<FreeGiftGoodsData> freeGiftList = new List<FreeGiftGoodsData>();
	private Dictionary<int, TransformData> transformTable = null;
	/// <summary>
	/// Stays null until LoadRelayGoodsList creates it, so GetRelayGoods returns null before any
	/// relay goods are parsed.
	/// </summary>
	public List<RelayGoods> relayGoodsList = null;

	//DIALOG_LIBRARY
	private Dictionary<int, List<DialogLibraryChapter>> dialogLibrary_ = new Dictionary<int, List<DialogLibraryChapter>>();

	//WORLDBOSS_RAID
	private Dictionary<int, RaidSetData> tableRaidSetData_ = new Dictionary<int, RaidSetData>();	//WORLD_BOSS_RAID_SET
	private Dictionary<int, List<RaidDifficultyData>> RaidDiffcult_ = new Dictionary<int, List<RaidDifficultyData>>();	//WORLD_BOSS_RAID_DIFFICULTY
	
	/// <summary>
	/// Filled as a side effect of loading the antimatter, warp, converter and item store tables;
	/// GetShieldLabMaxLevel triggers the matching load when an entry is missing.
	/// </summary>
	private Dictionary<SHIELD_LAB, int> shieldLabMaxLevel_ = new Dictionary<SHIELD_LAB, int>();
	private Dictionary<int, AntimatterGenerateData> antimatterGeneratorTable_ = new Dictionary<int, AntimatterGenerateData>();

	private Dictionary<int, DimensionShiftingData> dimensionShiftingTable_ = new Dictionary<int, DimensionShiftingData>();
	private Dictionary<int, DimensionShiftingMissionData> dimensionShiftingMissionTable_ = new Dictionary<int, DimensionShiftingMissionData>();
	private Dictionary<int, List<int>> dimensionShiftingMissionGroup_ = new Dictionary<int, List<int>>();
	
	/// <summary>
	/// Set together with the dimension shop table by DimensionShopData.LoadCSV; stays 0 until that
	/// table loads.
	/// </summary>
	private int dimensionShopMaxSlot_ = 0;
	private Dictionary<int, DimensionShopData> dimensionShopTable_ = new Dictionary<int, DimensionShopData>();
	private Dictionary<int, DimensionShopItemData> dimensionShopItemDataTable_ = new Dictionary<int, DimensionShopItemData>();

	public Dictionary<int, AIPrefabGroupData> aiPrefabGroupTable;
	
	private List<ShieldLabConvertData> shieldLabConvertTable_ = new List<ShieldLabConvertData>();
	
	private Dictionary<int, ShopIconData> shopIconTable_ = new Dictionary<int, ShopIconData>();
	
	/// <summary>
	/// Null until read; any assignment to stageVariationTable drops it so the next read reloads the
	/// file.
	/// </summary>
	private Dictionary<string, string> stageVariationTable_ = null;
	/// <summary>
	/// Filled only by LoadDB; stepEffectTable has no lazy load.
	/// </summary>
	private Dictionary<int, StepEffectHeroData> stepEffectTable_ = new Dictionary<int, StepEffectHeroData>();

	private List<RankUpComposeData> rankupComposeTable_;

	public Dictionary<int, StageData> stageTable
	{
		get
		{
			// A count check, so an empty load is retried on every read. Every table guarded this
			// way behaves the same, unlike the null-guarded tables, which load once.
			if(stageTable_.Count == 0)
			{
				// Keyed by stage id; the stage search and navigation methods below scan its
				// Values.
				StageData.LoadCSV("text/data/STAGE.csv", ref stageTable_);
			}
			return stageTable_;
		}
	}

	public Dictionary<int, BonusStageData> bonusStageTable
	{
		get
		{
			if( bonusStageTable_.Count == 0)
			{
				BonusStageData.LoadCSV("text/data/BONUS_STAGE.csv",ref bonusStageTable_);
			}
			return bonusStageTable_;
		}
	}

	public Dictionary<int, StageChapterData> stageChapterTable
	{
		get
		{
			if(stageChapterTable_.Count == 0)
			{
				StageChapterData.LoadCSV("text/data/STAGE_CHAPTER.csv",ref stageChapterTable_);
			}
			return stageChapterTable_;
		}
	}

	public Dictionary<int, List<StageInfoData>> stageInfoTable
	{
		get
		{
			if(stageInfoTable_.Count == 0)
			{
				StageInfoData.LoadCSV("text/data/STAGE_INFO.csv",ref stageInfoTable_);
			}
			
			return stageInfoTable_;
		}
	}

	public Dictionary<int, List<SkillStrikerData>> skillStrikerTable
	{
		get
		{
			if(skillStrikerTable_.Count == 0)
			{
				SkillStrikerData.LoadCSV("text/data/STRIKER.csv",ref skillStrikerTable_);
			}
			
			return skillStrikerTable_;
		}
	}

	public Dictionary<int, SkillUnionData> skillUnionTable
	{
		get
		{
			if(skillUnionTable_.Count == 0)
			{
				SkillUnionData.LoadCSV("text/data/UNION.csv",ref skillUnionTable_);
			}
			
			return skillUnionTable_;
		}
	}

	public Dictionary<int, SkillData> skillTable
	{
		get
		{
			// LoadDB may already have filled this table from the same file, in which case nothing
			// is loaded here.
			if (skillTable_.Count == 0)
			{
				SkillData.LoadHeroCSV("text/data/HERO_SKILL.csv", ref skillTable_);
			}
			return skillTable_;
		}
	}
	
	public Dictionary<int, SkillData> mobSkillTable
	{
		get
		{
			return mobSkillTable_;
		}
	}

	public Dictionary<int, List<ArenaHeroBonus>> arenaHeroBonusTable
	{
		get
		{
			if(arenaHeroBonusTable_.Count == 0)
			{
				ArenaHeroBonus.LoadCSV("text/data/ARENA_HERO_BONUS.csv",ref arenaHeroBonusTable_);
			}
			return arenaHeroBonusTable_;
		}
	}

	public Dictionary<int, ItemData> itemTable
	{
		get
		{
			if(itemTable_.Count == 0)
			{
				ItemData.LoadCSV("text/data/ITEM.csv",ref itemTable_);
			}
			return itemTable_;
		}
	}

	public Dictionary<int, EquipSpecialEnhanceData> EquipSpecialEnhanceTable
	{
		get
		{
			if(equipSpecialEnhanceTable_.Count == 0)
			{
				EquipSpecialEnhanceData.LoadCSV("text/data/ITEM_MIX_SPECIAL.csv",ref equipSpecialEnhanceTable_);
			}
			return equipSpecialEnhanceTable_;
		}
	}
	
	public Dictionary<int, AbilityGroupData> abilityGroupTable
	{
		get
		{
			return abilityGroupTable_;
		}
	}
	
	public Dictionary<int, HeroBuffEffectData> heroBuffEffectTable
	{
		get
		{
			if(heroBuffEffectTable_.Count == 0)
			{
				HeroBuffEffectData.LoadCSV("text/data/HERO_BUFF_EFFECT.csv",ref heroBuffEffectTable_);
			}
			return heroBuffEffectTable_;
		}
	}
	
	public Dictionary<int, List<EquipmentData>> equipmentTable
	{
		get
		{
			if(equipmentTable_.Count == 0)
			{
				EquipmentData.LoadCSV("text/data/HERO_EQUIPMENT.csv",ref equipmentTable_);
			}
			return equipmentTable_;
		}
	}
	
	public Dictionary<int, List<ISO8EnchantLevelData>> iso8EnchantLevelTable
	{
		get
		{
			if(iso8EnchantLevelTable_.Count == 0)
			{
				ISO8EnchantLevelData.LoadCSV("text/data/ISO8_ENCHANT_LEVEL.csv",ref iso8EnchantLevelTable_);
			}
			return iso8EnchantLevelTable_;
		}
	}

	public Dictionary<int, List<ISO8EnchantExpData>> iso8EnchantExpTable
	{
		get
		{
			if(iso8EnchantExpTable_.Count == 0)
			{
				ISO8EnchantExpData.LoadCSV("text/data/ISO8_ENCHANT_EXP.csv",ref iso8EnchantExpTable_);
			}
			return iso8EnchantExpTable_;
		}
	}
	
	public Dictionary<int, List<ISO8EnchantAbilityData>> iso8EnchantAbilityTable
	{
		get
		{
			if(iso8EnchantAbilityTable_.Count == 0)
			{
				ISO8EnchantAbilityData.LoadCSV("text/data/ISO8_ENCHANT_ABILITY.csv",ref iso8EnchantAbilityTable_);
			}
			return iso8EnchantAbilityTable_;
		}
	}

	public List<int> iso8UnlockList
	{
		get
		{
			if(iso8UnlockList_.Count == 0)
			{
				ISO8SlotUnlock.LoadCSV("text/data/ISO8_SLOT_UNLOCK.csv",ref iso8UnlockList_);
			}
			return iso8UnlockList_;
		}
	}


	public Dictionary<int, StageClearRewardData> stageClearRewardTable
	{
		get
		{
			if(stageClearRewardTable_.Count == 0)
			{
				StageClearRewardData.LoadCSV("text/data/STAGE_CLEAR_REWARD.csv",ref stageClearRewardTable_);
			}
			return stageClearRewardTable_;
		}
	}
	
	public Dictionary<int, Dictionary<int, ItemMixData>> itemMixTable
	{
		get
		{
			if(itemMixTable_.Count == 0)
			{
				ItemMixData.LoadCSV("text/data/ITEM_MIX.csv",ref itemMixTable_);
			}
			return itemMixTable_;
		}
	}
	
	public Dictionary<int, List<HeroAwakeData>> heroAwakenTable
	{
		get
		{
			if(heroAwakenTable_.Count == 0)
			{
				HeroAwakeData.LoadCSV("text/data/HERO_AWAKENING.csv",ref heroAwakenTable_);
			}
			return heroAwakenTable_;
		}
	}
	
	public Dictionary<int, ShieldLevelData> shieldLevelTable
	{
		get
		{
			if (shieldLevelTable_.Count == 0)
			{
				ShieldLevelData.LoadCSV("text/data/SHIELD_LEVEL.csv", ref shieldLevelTable_);
			}
			
			return shieldLevelTable_;
		}
	}

	public Dictionary<int, TeamSetBuff> teamSetBuffTable
	{
		get
		{
			if (teamSetBuffTable_.Count == 0)
			{
				TeamSetBuff.LoadCSV("text/data/TEAM_SET_BUFF.csv", ref teamSetBuffTable_);
			}
			
			return teamSetBuffTable_;
		}
	}

	public Dictionary<int, ShieldSkillTreeData> shieldSkillTreeTable
	{
		get
		{
			return shieldSkillTreeTable_;
		}
	}
	
	public Dictionary<int, ShieldSkillData> shieldSkillTable
	{
		get
		{
			if(shieldSkillTable_.Count == 0)
			{
				ShieldSkillData.LoadCSV("text/data/SHIELD_SKILL.csv",ref shieldSkillTable_);
			}
			return shieldSkillTable_;
		}
	}
	
	public Dictionary<int, AbilityAttribute> abilityAttributeTable
	{
		get
		{
			if(abilityAttributeTable_.Count == 0)
			{
				AbilityAttribute.LoadCSV("text/data/ABILITY_LIST.csv",ref abilityAttributeTable_);
			}
			
			return abilityAttributeTable_;
		}
	}

	public Dictionary<int, MissionData> missionTable
	{
		get
		{
			// ACHIEVEMENTS and ALLIANCE_ACHIEVEMENTS go into the same table, then guide quests are
			// added to it too, unless the guide table already holds entries.
			if(missionTable_.Count == 0)
			{
				MissionData.LoadCSV("text/data/ACHIEVEMENTS.csv",ref missionTable_);
				AllianceAchievements.LoadCSV("text/data/ALLIANCE_ACHIEVEMENTS.csv",ref missionTable_);
				if (guideQuestTutoTable_.Count == 0)
				{
					MissionData.LoadGuideCSV("text/data/GUIDE_QUEST.csv",ref missionTable_, ref guideQuestTutoTable_);
				}
			}
			return missionTable_;
		}
	}
	
	public Dictionary<int, GuideQuestTutoData> guideQuestTutoTable
	{
		get
		{
			// When the mission table is still empty, reading it loads ACHIEVEMENTS,
			// ALLIANCE_ACHIEVEMENTS and guide quests together, filling this table as well.
			if (guideQuestTutoTable_.Count == 0)
			{
				// Reading missionTable loads both achievement files and the guide quests in one
				// go.
				if (missionTable_.Count == 0)
				{
					Dictionary<int, MissionData> missions = missionTable;
				}
				else
				{
					// Mission rows are already present, so only the guide quest file is read,
					// adding its missions and filling this table.
					MissionData.LoadGuideCSV("text/data/GUIDE_QUEST.csv",ref missionTable_, ref guideQuestTutoTable_);
				}
			}
			
			return guideQuestTutoTable_;
		}
	}
	
	public Dictionary<string, LocationData> locationTable
	{
		get
		{
			if(locationTable_.Count == 0)
			{
				// Keyed by country code text; GetLocationData matches these keys loosely by
				// substring.
				LocationData.LoadCSV("localization/COUNTRY_LATLON.csv",ref locationTable_);
			}
			return locationTable_;
		}
	}
	
	public List<NewsData> newsTable
	{
		get
		{
			if(newsTable_.Count == 0)
			{
				NewsData.LoadCSV("text/data/NEWS.csv",ref newsTable_);
			}
			return newsTable_;
		}
	}
	
	public List<EventArenaRewardData> eventArenaRewardTable
	{
		get
		{
			if(eventArenaRewardTable_.Count == 0)
			{
				EventArenaRewardData.LoadCSV("text/data/EVENT_ARENA_REWARD.csv",ref eventArenaRewardTable_);
			}
			return eventArenaRewardTable_;
		}
	}

	public List<AllianceWarRewardData> allianceWarRewardTable
	{
		get
		{
			if(allianceWarRewardTable_.Count == 0)
			{
				AllianceWarRewardData.LoadCSV("text/data/ALLIANCE_BATTLE_RANK_REWARD.csv",ref allianceWarRewardTable_);
			}
			return allianceWarRewardTable_;
		}
	}
	
	public List<SummonData> summonTable
	{
		get
		{
			if(summonTable_.Count == 0)
			{
				SummonData.LoadCSV("text/data/SUMMON.CSV",ref summonTable_);
			}
			return summonTable_;
		}
	}
	
	public Dictionary<int, UniformData> uniformTable
	{
		get
		{
			if(uniformTable_.Count == 0)
			{
				UniformData.LoadCSV("text/data/UNIFORM.csv",ref uniformTable_);
			}
			
			return uniformTable_;
		}
	}
	
	Dictionary<int, AllianceWarWeeklyConditionData> allianceWarWeeklyConditionTable
	{
		get
		{
			if(allianceWarWeeklyConditionTable_.Count == 0)
			{
				AllianceWarWeeklyConditionData.LoadCSV("text/data/ALLIANCE_BATTLE.csv",ref allianceWarWeeklyConditionTable_);
			}
			
			return allianceWarWeeklyConditionTable_;
		}
	}
	
	public Dictionary<int, TutorialData> tutorialTable
	{
		get
		{
			if(tutorialTable_.Count == 0)
			{
				// Loaded from a text file, not a CSV; GetTutorialData treats keys as steps
				// starting at 0.
				TutorialData.LoadTxt("text/data/tutorialData.txt",ref tutorialTable_);
			}
			return tutorialTable_;
		}
	}
	
	public List<GrowingGuideData> growingGuideList
	{
		get
		{
			if(growingGuideList_.Count == 0)
			{
				GrowingGuideData.LoadCSV("text/data/GUIDE.csv",ref growingGuideList_);
			}
			
			return growingGuideList_;
		}
	}	
	
	public List<TournamentRewardData> tournamentRewardTable
	{
		get
		{
			if(tournamentRewardTable_.Count == 0)
			{
				TournamentRewardData.LoadCSV("text/data/TOURNAMENT_EVENT_REWARD.csv",ref tournamentRewardTable_);
			}
			return tournamentRewardTable_;
		}
	}
	
	public List<TournamentBuffData> tournamentBuffTable
	{
		get
		{
			if(tournamentBuffTable_.Count == 0)
			{
				TournamentBuffData.LoadCSV("text/data/TOURNAMENT_EVENT_BUFF.csv",ref tournamentBuffTable_);
			}
			return tournamentBuffTable_;
		}
	}
	
	
	
	public BetterDictionary<int, ShopItemData> shopTable
	{
		get
		{
			// updatedShop marks new shop data; the merge runs once per update and clears the flag
			// at the end.
			if (updatedShop) {
				// Cleared first so that only goods now in the two source tables remain after the
				// rebuild.
				shopTable_.Clear();				
				// Rotation goods go in first, so for an id present in both tables the rotation
				// entry is kept and the default one is logged and skipped.
				Dictionary<int, ShopItemData>.Enumerator it = rotateShopTable_.GetEnumerator();
				while(it.MoveNext())
				{
					if (shopTable_.ContainsKey(it.Current.Key)) {
						Debug.LogError("This item already exists on the shop table : " + it.Current.Key, LogFilter.SYSTEM);
						continue;
					}
					shopTable_.Add(it.Current.Key , it.Current.Value);
				}

				it = defaultShopTable_.GetEnumerator();
				while(it.MoveNext())
				{
					if (shopTable_.ContainsKey(it.Current.Key)) {
						Debug.LogError("This item already exists on the shop table : " + it.Current.Key, LogFilter.SYSTEM);
						continue;
					}
					shopTable_.Add(it.Current.Key , it.Current.Value);
				}
				updatedShop = false;
			}
			return shopTable_;
		}
	}

	public Dictionary<int, SynastryData> synastryTable
	{
		get
		{
			if(synastryTable_.Count == 0)
			{
				SynastryData.LoadCSV("text/data/COUNTER_BALANCE.csv", ref synastryTable_);
			}
			return synastryTable_;
		}
	}
	
	public ItemGatherData GetItemGatherData(int itemId)
	{
		// A null check, so the OBTAIN table loads on the first call only; unknown item ids then
		// return null.
		if(  null == itemGatherInfoTable )
		{
			itemGatherInfoTable = new Dictionary<int, ItemGatherData>() ;
			ItemGatherData.LoadCSV("text/data/OBTAIN.csv", ref itemGatherInfoTable);
		}
		
		if (itemGatherInfoTable.ContainsKey (itemId)) 
			return itemGatherInfoTable [itemId];
		
		return null;
	}
	
	public List<GimmickPhaseData> gimmickPhaseList
	{
		get
		{
			if( null == gimmickPhaseList_ )
			{
				gimmickPhaseList_= new List<GimmickPhaseData>();
				GimmickPhaseData.LoadCSV("text/data/GIMMICK_PHASE.csv", ref gimmickPhaseList_);
			}
			return gimmickPhaseList_;
		}
	}
	public Dictionary<int, ChaoticRewardData> chaoticRewardTable
	{
		get
		{
			if( null == chaoticRewardTable_ )
			{
				chaoticRewardTable_= new Dictionary<int, ChaoticRewardData>();
				ChaoticRewardData.LoadCSV("text/data/BOSS_REWARD.csv", ref chaoticRewardTable_);
			}
			return chaoticRewardTable_;
		}
	}
	
	public Dictionary<int, ChaoticRewardData> chaoticRecommandHeroRewardTable
	{
		get
		{
			if( null == chaoticRecommandHeroRewardTable_ )
			{
				chaoticRecommandHeroRewardTable_= new Dictionary<int, ChaoticRewardData>();
				ChaoticRewardData.LoadCSV("text/data/BOSS_REWARD_REC.csv", ref chaoticRecommandHeroRewardTable_);
			}
			return chaoticRecommandHeroRewardTable_;
		}
	}
	
	public StageClearRewardDataByShieldLevel GetStageClearRewardByShieldLevel(int stageId)
	{
		if (mStageClearRewardByShieldLevel == null)
		{
			mStageClearRewardByShieldLevel = new Dictionary<int, StageClearRewardDataByShieldLevel>();
			StageClearRewardDataByShieldLevel.LoadCSV("text/data/STAGE_USER_LEVEL_CLEAR_REWARD.csv", ref mStageClearRewardByShieldLevel);
		}
		if (mStageClearRewardByShieldLevel.ContainsKey(stageId))
		{
			StageClearRewardDataByShieldLevel data = mStageClearRewardByShieldLevel[stageId];
			// The row applies only while Global.me.ShieldLevel lies within its inclusive min..max.
			// For example, min 10 and max 20 match levels 10 through 20, and 21 gets null.
			if (data.shieldLevelMin <= Global.me.ShieldLevel && data.shieldLevelMax >= Global.me.ShieldLevel)
			{
				return data;
			}
		}
		return null;
	}
	
	public List<MultiChaoticRewardData> multiChaoticRewardTable
	{
		get
		{
			if( multiChaoticRewardTable_.Count == 0 )
			{
				MultiChaoticRewardData.LoadCSV("text/data/BOSS_REWARD_MULTI.csv", ref multiChaoticRewardTable_);
			}
			return multiChaoticRewardTable_;
		}
	}

	public Dictionary<int, StageBuffItem> stageBuffItemTable
	{
		get
		{
			if (stageBuffItemTable_.Count == 0)
			{
				StageBuffItem.LoadCSV("text/data/STAGE_BUFF.csv", ref stageBuffItemTable_);
			}
			return stageBuffItemTable_;
		}
	}

	public List<DialogGroupData> dialogGroupList
	{
		get
		{
			if (dialogGroupList_.Count == 0)
			{
				// LoadDialogCSV fills both dialogTable_ and dialogGroupList_, so reading either
				// property loads the pair.
				LoadDialogCSV();
			}
			return dialogGroupList_;
		}
	}
	
	public Dictionary<int, List<DialogData>> dialogTable
	{
		get
		{
			if (dialogTable_.Count == 0)
			{
				LoadDialogCSV();
			}
			return dialogTable_;
		}
	}
	
	public Dictionary<int, List<int>> chaoticMapOrderTable
	{
		get
		{
			if (chaoticMapOrderTable_.Count == 0)
			{
				LoadChaoticMapOrderCSV("text/data/CHAOTIC_MAP_ORDER.csv", ref chaoticMapOrderTable_);
			}
			return chaoticMapOrderTable_;
		}
	}

	public Dictionary<int, int[]> chaoticTotemSkillTable
	{
		get
		{
			if (chaoticTotemSkillTable_.Count == 0)
			{
				LoadChaoticTotemSkillCSV("text/data/CHAOTIC_TOTEM_SKILL.csv", ref chaoticTotemSkillTable_);
			}
			return chaoticTotemSkillTable_;
		}
	}

	public List<LoadingTip> loadingTipList
	{
		get
		{
			if (loadingTipList_.Count == 0)
			{
				// Tip rows are read first, then LOADING_TIP_LIST adds its display data into the
				// same list.
				LoadingTip.LoadCSV("text/data/LOADING_TIP.csv", ref loadingTipList_);
				LoadingTip.LoadDisplayCSV("text/data/LOADING_TIP_LIST.csv", ref loadingTipList_);
			}
			return loadingTipList_;
		}
	}

	
	public MultiMap<int, RandomOptionData> randomOptionTable
	{
		get
		{
			if (randomOptionTable_.Count == 0)
			{
				RandomOptionData.LoadCSV("text/data/RANDOM_OPTION.csv", ref randomOptionTable_);
			}
			return randomOptionTable_;
		}
	}
	
	public Dictionary<int, RandomPickData> randomPickTable
	{
		get
		{
			if (randomPickTable_.Count == 0)
			{
				RandomPickData.LoadCSV("text/data/RANDOM_PICK.csv", ref randomPickTable_);
			}
			return randomPickTable_;
		}
	}
	
	public Dictionary<int, string> leaderBoardTable
	{
		get
		{
			if (leaderBoardTable_.Count == 0)
			{
				LoadLeaderBoardCSV("text/data/LEADER_BOARD.csv", ref leaderBoardTable_);
			}
			
			return leaderBoardTable_;
		}
	}

	public Dictionary<int, string> questTable
	{
		get
		{
			if (questTable_.Count == 0)
			{
				LoadQuestCSV("text/data/ANDROID_QUEST.csv", ref questTable_);
			}
			
			return questTable_;
		}
	}
	
	public HeroSubTypeData heroSubTypeData
	{
		get
		{
			// Uses the object's own loaded flag rather than a count.
			if (subtypeData.isLoaded() == false)
			{
				subtypeData.LoadCSV();
			}
			return this.subtypeData;
		}
	}

	public Dictionary<int, List<StageAbility>> stageAbilityTable
	{
		get
		{
			if (stageAbilityTable_.Count == 0)
			{
				StageAbility.LoadCSV("text/data/STAGE_ABILITY.csv", ref stageAbilityTable_);
			}
			return stageAbilityTable_;
		}
	}

	public Dictionary<int, BattleWeightData> battleWeightTable
	{
		get
		{
			if (battleWeightTable_.Count == 0)
			{
				BattleWeightData.LoadCSV("text/data/BATTLE_WEIGHT.csv", ref battleWeightTable_);
			}
			return battleWeightTable_;
		}
	}

	public Dictionary<int, ISO8Set> iso8SetTable
	{
		get
		{
			if (iso8SetTable_.Count == 0)
			{
				ISO8Set.LoadCSV("text/data/ISO8_SET.csv", ref iso8SetTable_);
			}
			return iso8SetTable_;
		}
	}
	
	public Dictionary<int, List<ISO8SetBuff>> iso8SetBuffTable
	{
		get
		{
			if (iso8SetBuffTable_.Count == 0)
			{
				ISO8SetBuff.LoadCSV("text/data/ISO8_SET_BUFF.csv", ref iso8SetBuffTable_);
			}
			return iso8SetBuffTable_;
		}
	}

	public List<AllianceLevelData> allianceLevelTable
	{
		get
		{
			if (null == allianceLevelTable_ )
			{
				AllianceLevelData.LoadCSV("text/data/ALLIANCE_LEVEL.csv", ref allianceLevelTable_);
			}
			return allianceLevelTable_;
		}
	}

	public List<AllianceExpRewardData> allianceExpRewardTable
	{
		get
		{
			if (null == allianceExpRewardTable_ )
			{
				AllianceExpRewardData.LoadCSV("text/data/ALLIANCE_EXP_REWARD.csv", ref allianceExpRewardTable_);
			}
			return allianceExpRewardTable_;
		}
	}

	public List<ITEM_TYPE> GetInventoryTabData(INVENTORY_TAB tab)
	{
		if (null == inventoryDataTable) {
			InventoryData.LoadCSV("text/data/INVEN_TAB.csv", ref inventoryDataTable);
		}
		// Checks for null again because the loader received a null reference, and the table is
		// used only if it came back set; unknown tabs return null.
		if (null != inventoryDataTable && inventoryDataTable.ContainsKey(tab)) {
			return inventoryDataTable[tab];
		}
		return null;
	}
	
	public List<VIPData> vipList
	{
		get
		{
			if (null == vipList_)
			{
				vipList_ = new List<VIPData>();
				VIPData.LoadCSV("text/data/VIP.csv", ref vipList_);
			}
			return vipList_;
		}
	}
	
	public List<BestConditionData> bestConditionList
	{
		get
		{
			if (null == bestConditionList_ )
			{
				bestConditionList_ = new List<BestConditionData>();
				BestConditionData.LoadCSV("text/data/HERO_BEST_CONDITION.csv", ref bestConditionList_);
			}
			return bestConditionList_;
		}
	}
	
	public Dictionary<int, PackageItemData> packageItemTable
	{
		get
		{
			if( packageItemTable_.Count == 0 )
			{
				PackageItemData.LoadCSV("text/data/ITEM_PACKAGE.csv" ,ref packageItemTable_);
			}
			return packageItemTable_;
		}		
	}
	
	public Dictionary<int, List<UniformEquipmentData>> uniformEquipmentTable
	{
		get
		{
			if( null == uniformEquipmentTable_ )
			{
				UniformEquipmentData.LoadCSV("text/data/ITEM_UNIFORM_CONVERT.csv", ref uniformEquipmentTable_);
			}
			return uniformEquipmentTable_;
		}
	}
	
	public Dictionary<string, string> bundleEachTable
	{
		get
		{
			if(null == bundleEachTable_ )
			{
				LoadBundleEachCSV("text/data/BUNDLE_EACH.csv", ref bundleEachTable_);
			}
			return bundleEachTable_;
		}
	}

	public ConditionShopData GetConditionShopData(int popupId)
	{
		if (conditionShop.ContainsKey(popupId)) {
			return conditionShop[popupId];
		}
		return null;
	}

	public ConditionShopData GetConditionShopDataWithPriority(CALL_TYPE callType)
	{
		ConditionShopData data = null;
		Dictionary<int, ConditionShopData>.Enumerator eit = conditionShop.GetEnumerator();
		while(eit.MoveNext())
		{
			if (callType == eit.Current.Value.callType) {
				ConditionShopData curData = eit.Current.Value;
				// Among entries with the requested call type, the lowest popupType wins, and on a
				// tie the first one enumerated stays. For example, if types 1 and 0 both match,
				// the type 0 entry is returned.
				if (null == data || data.popupType > curData.popupType) {
					data = curData;
				}
			}
		}
		return data;
	}

	public TransformData GetTransformationData(int transformGroupId)
	{
		if (null == transformTable) {
			transformTable = new Dictionary<int, TransformData>();
			TransformData.LoadCSV("text/data/TRANSFORM.csv", ref transformTable);
		}
		if(transformTable.ContainsKey(transformGroupId))
		{
			return transformTable[transformGroupId];
		}
		return null;
	}	
	
	public void LoadRelayGoodsList(JsonReader reader)
	{
		if (null == relayGoodsList) {
			relayGoodsList = new List<RelayGoods>();
		}
		// Parses into the existing list, then saves relay goods to PlayerPrefs so LoadLocalShop
		// can restore them.
		RelayGoods.LoadJson(reader, ref relayGoodsList);
		RelayGoods.SavePlayerPrefs();
	}

	public RelayGoods GetRelayGoods(int goodsId)
	{
		if (null == relayGoodsList) {
			return null;
		}
		// Linear search: the first entry with that goods id, or null.
		return relayGoodsList.Find( (RelayGoods d) => {
			return d.goodsId == goodsId;
		});
	}

	
	//------------------------------------------DIALOG_LIBRARY-----------------------------------
	
	
	public Dictionary<int, List<DialogLibraryChapter>> dialogLibrary
	{
		get
		{
			if (dialogLibrary_.Count == 0)
			{
				DialogLibraryChapter.LoadCSV("text/data/LIBRARY.csv", ref dialogLibrary_);
			}
			return dialogLibrary_;
		}
	}

	
	
	//------------------------------------------WORLDBOSS_RAID-----------------------------------
	//WORLD_BOSS_RAID_SET
	public Dictionary<int, RaidSetData> RaidSet
	{
		get
		{
			if( tableRaidSetData_.Count == 0 )
			{
				RaidSetData.LoadCSV("text/data/WORLD_BOSS_RAID_SET.csv", ref tableRaidSetData_);
			}
			
			return tableRaidSetData_;
		}
	}

	//WORLD_BOSS_RAID_DIFFICULTY
	public Dictionary<int, List<RaidDifficultyData>> RaidDiffcult
	{
		get
		{
			if( RaidDiffcult_.Count == 0 )
			{
				RaidDifficultyData.LoadCSV("text/data/WORLD_BOSS_RAID_DIFFICULTY.csv", ref RaidDiffcult_);
			}
			return RaidDiffcult_;
		}
	}

	public int GetShieldLabMaxLevel(SHIELD_LAB labType)
	{
		// Max levels are recorded only when the matching lab table loads, so a missing entry
		// triggers that load; lab types without a case here load nothing.
		if (!shieldLabMaxLevel_.ContainsKey(labType))
		{
			switch(labType)
			{
			case SHIELD_LAB.ANTIMATTER_GENERATOR: LoadAntimatterGenerator(); break;
			case SHIELD_LAB.DIMENSION_SHIFTING: LoadDimensionShifting(); break;
			case SHIELD_LAB.CONVERTER: LoadShieldLabConverter(); break;
			case SHIELD_LAB.DIMENSION_SHOP: LoadDimensionShop(); break;
			}
		}
		if (shieldLabMaxLevel_.ContainsKey(labType))
		{
			return shieldLabMaxLevel_[labType];
		}
		// Defaults to 1 when the lab type has no loader here or its table gave no max level.
		return 1;
	}

	public Dictionary<int, AntimatterGenerateData> antimatterGeneratorTable
	{
		get
		{
			if (antimatterGeneratorTable_.Count == 0)
			{
				LoadAntimatterGenerator();
			}
			return antimatterGeneratorTable_;
		}
	}

	private void LoadAntimatterGenerator()
	{
		if (antimatterGeneratorTable_.Count == 0)
		{
			// Besides its own rows, this load records the antimatter lab's max level in
			// shieldLabMaxLevel_.
			AntimatterGenerateData.LoadCSV("text/data/MACHINE_ANTIMATTER.csv", ref antimatterGeneratorTable_, ref shieldLabMaxLevel_);
		}
	}

	public Dictionary<int, DimensionShiftingData> dimensionShiftingTable
	{
		get
		{
			if (dimensionShiftingTable_.Count == 0)
			{
				LoadDimensionShifting();
			}
			return dimensionShiftingTable_;
		}
	}

	private void LoadDimensionShifting()
	{
		if (dimensionShiftingTable_.Count == 0)
		{
			DimensionShiftingData.LoadCSV("text/data/MACHINE_WARP.csv", ref dimensionShiftingTable_, ref shieldLabMaxLevel_);
		}
	}

	public Dictionary<int, List<int>> dimensionShiftingMissionGroup
	{
		get
		{
			if (dimensionShiftingMissionGroup_.Count == 0)
			{
				LoadDimensionShiftingMissionData();
			}
			return dimensionShiftingMissionGroup_;
		}
	}
	
	public Dictionary<int, DimensionShiftingMissionData> dimensionShiftingMissionTable
	{
		get
		{
			if (dimensionShiftingMissionTable_.Count == 0)
			{
				LoadDimensionShiftingMissionData();
			}
			return dimensionShiftingMissionTable_;
		}
	}
	
	private void LoadDimensionShiftingMissionData()
	{
		// Not guarded itself; both callers call it only while their own table is empty. It fills
		// the mission table and its group index together.
		DimensionShiftingMissionData.LoadCSV("text/data/MACHINE_WARP_LIST.csv", ref dimensionShiftingMissionTable_, ref dimensionShiftingMissionGroup_);
	}
	
	public int dimensionShopMaxSlot { get{ return dimensionShopMaxSlot_; } }
	public Dictionary<int, DimensionShopData> dimensionShopTable
	{
		get
		{
			// Called on every read; LoadDimensionShop itself does nothing once the table has
			// entries.
			LoadDimensionShop();
			return dimensionShopTable_;
		}
	}

	private void LoadDimensionShop()
	{
		if (dimensionShopTable_.Count == 0)
		{
			// Also records the item store lab's max level and sets dimensionShopMaxSlot_.
			DimensionShopData.LoadCSV("text/data/MACHINE_ITEMSTORE.csv", ref dimensionShopTable_, ref shieldLabMaxLevel_, ref dimensionShopMaxSlot_);
		}
	}

	public Dictionary<int, DimensionShopItemData> dimensionShopItemDataTable
	{
		get
		{
			if (dimensionShopItemDataTable_.Count == 0)
			{
				DimensionShopItemData.LoadCSV("text/data/MACHINE_ITEMSTORE_LIST.csv", ref dimensionShopItemDataTable_);
			}
			return dimensionShopItemDataTable_;
		}
	}
	
	public DimensionShopItemData GetDimensionShopItemData(int goodsId)
	{
		// Reading dimensionShopItemDataTable loads the item list on first use; unknown goods ids
		// return null.
		if( dimensionShopItemDataTable.ContainsKey(goodsId) )
		{
			return dimensionShopItemDataTable[goodsId];
		}
		return null;
	}

	public List<ShieldLabConvertData> shieldLabConvertTable
	{
		get
		{
			if (shieldLabConvertTable_.Count == 0)
			{
				LoadShieldLabConverter();
			}
			return shieldLabConvertTable_;
		}
	}

	private void LoadShieldLabConverter()
	{
		if (shieldLabConvertTable_.Count == 0)
		{
			// Also records the converter lab's max level in shieldLabMaxLevel_.
			ShieldLabConvertData.LoadCSV("text/data/MACHINE_BIOMETRICS.csv", ref shieldLabConvertTable_, ref shieldLabMaxLevel_);
		}
	}
	
	public Dictionary<int, ShopIconData> shopIconTable
	{
		get
		{
			if( null == shopIconTable_ || 0 == shopIconTable_.Count )
			{
				ShopIconData.LoadCSV("text/data/SHOP_ICON.csv", ref shopIconTable_);
			}
			return shopIconTable_;
		}
	}

	public Dictionary<string, string> stageVariationTable
	{
		get 
		{
			if (null == stageVariationTable_) {
				stageVariationTable_ = new Dictionary<string, string>();
				StageVariationData.LoadCSV("text/data/STAGE_VARIATION.csv", ref stageVariationTable_);
			}
			return stageVariationTable_; 
		}
		set
		{
			// Ignores the assigned value: any assignment just clears the cache so the next read
			// reloads STAGE_VARIATION.
			stageVariationTable_ = null;
		}
	}

	public Dictionary<int, StepEffectHeroData> stepEffectTable
	{
		get
		{
			return stepEffectTable_;
		}
	}

	//교배
	public List<RankUpComposeData> rankupComposeTable
	{
		get
		{
			if( null == rankupComposeTable_ )
			{
				rankupComposeTable_= new List<RankUpComposeData>();
				RankUpComposeData.LoadCSV("text/data/RANKUP_COMPOSE.csv", ref rankupComposeTable_);
			}
			return rankupComposeTable_;
		}
	}

	//진화단계 레벨
	private Dictionary<int, HeroEvolutionTierData> heroEvolutionTierTable_;
	public Dictionary<int, HeroEvolutionTierData> heroEvolutionTierTable
	{
		get
		{
			if (heroEvolutionTierTable_ == null)
			{
				heroEvolutionTierTable_ = new Dictionary<int, HeroEvolutionTierData>();
				HeroEvolutionTierData.LoadCSV("text/data/HERO_TIER_UP.csv", ref heroEvolutionTierTable_);
			}
			return heroEvolutionTierTable_;
		}
	}
	
	public HeroEvolutionTierData GetEvolutionTierData(int heroGroupId)
	{
		if (heroEvolutionTierTable.ContainsKey(heroGroupId))
		{
			return heroEvolutionTierTable[heroGroupId];
		}
		return null;
	}

	private List<InfluenceWarData> influenceWarTable_ = null;
	public List<InfluenceWarData> influenceWarTable
	{
		get
		{
			if(influenceWarTable_ == null)
			{
				influenceWarTable_ = new List<InfluenceWarData>();
				InfluenceWarData.LoadCSV("text/data/FACTION_EVENT.csv", ref influenceWarTable_);
			}
			
			return influenceWarTable_;
		}
	}

	private List<InfluenceWarPointData> influenceWarPointTable_ = null;
	public List<InfluenceWarPointData> influenceWarPointTable
	{
		get
		{
			if(influenceWarPointTable_ == null) 
			{
				influenceWarPointTable_ = new List<InfluenceWarPointData>();
				InfluenceWarPointData.LoadCSV("text/data/FACTION_EVENT_STAGE.csv", ref influenceWarPointTable_);
			}
			
			return influenceWarPointTable_;
		}
	}

	private List<InfluenceWarRewardData> influenceWarRewardTable_ = null;
	public List<InfluenceWarRewardData> influenceWarRewardTable
	{
		get
		{
			if (influenceWarRewardTable_ == null)
			{
				influenceWarRewardTable_ = new List<InfluenceWarRewardData>();
				InfluenceWarRewardData.LoadCSV("text/data/FACTION_EVENT_REWARD.csv", ref influenceWarRewardTable_);
			}
			
			return influenceWarRewardTable_;
		}
	}

	//특별 보상
	private List<StageSpecialRewardData> stageSpecialRewardList_ = null;
	public List<StageSpecialRewardData> stageSpecialRewardList
	{
		get
		{
			if(stageSpecialRewardList_ == null)
			{
				stageSpecialRewardList_ = new List<StageSpecialRewardData>();
				StageSpecialRewardData.LoadCSV("text/data/STAGE_SPECIAL_REWARD.csv", ref stageSpecialRewardList_);
			}
			
			return stageSpecialRewardList_;
		}
	}

	private Dictionary<int, string> backgroundImageTable_ = null;
	//배경
	public Dictionary<int, string> backgroundImageTable
	{
		get
		{
			if(backgroundImageTable_ == null)
			{
				backgroundImageTable_ = new Dictionary<int, string>();
				BackgroundImageData.LoadCSV("text/data/BACKGROUND_IMAGE.csv", ref backgroundImageTable_);
			}
			return backgroundImageTable_;
		}
	}

	/// <summary>
	/// Set by LoadDB. It is excluded from Unity serialization and hidden in the Inspector, so
	/// LoadDB's body runs once per instance.
	/// </summary>
	[NonSerialized][HideInInspector] public bool loaded = false;

	public StatusData GetStatusData(CHARACTER_TYPE charType, int characterId, int grade, int level)
	{
		int statusId = 0;
		// Monster types take their status id from the mob row and all other types from the hero
		// row; the character id must exist in the matching table.
		if(CommonUtil.IsMonsterType(charType))
		{
			statusId = GetMobData(characterId).statusId;
		}
		else
		{
			statusId = GetHeroData(characterId).statusId;
		}
		long key = StatusData.MakeKey(charType, statusId, grade, level);

		return GetStatusData(key);
	}
	
	public StatusData GetStatusData(long key)
	{
		if(statusTable.ContainsKey(key))
		{
			return statusTable[key];
		}
		
		// Missing keys are logged to the system log and return null.
		Debug.LogError("[E] StatusData doesn't exist", LogFilter.SYSTEM);
		return null;
	}
	
	public StatusData CloneStatusData(long statusKey)
	{
		StatusData data = null;
		if (statusTable.TryGetValue(statusKey, out data))
		{
			// Callers get the result of Clone rather than the shared row; a missing key returns
			// null without logging.
			return data.Clone() as StatusData;
		}
		return null;
	}
	
	public AbilityGroupData GetAbilityGroupData(int abilityGroupId)
	{
		// Id 0 means no group and returns null silently; any other missing id raises an error
		// popup.
		if (abilityGroupId == 0)
		{
			return null;
		}
		if (abilityGroupTable.ContainsKey(abilityGroupId) == false)
		{
			Debug.LogErrorPopup("[E] abilityGroup data doesn't exist (abilityGroupId:" + abilityGroupId + ")");
			return null;			
		}
		return abilityGroupTable[abilityGroupId];
	}
	
	public bool HasAbilityGroupData(int abilityGroupId)
	{
		if (abilityGroupId == 0)
		{
			return false;
		}

		return abilityGroupTable.ContainsKey(abilityGroupId);
	}

	/// <summary>
	/// 해당 ability를 가지고 있는 ability그룹 데이터를 반환한다. (hero id, sp, skill change) 
	/// </summary>
	/// <returns>The ability group data from ability identifier.</returns>
	/// <param name="ability">Ability.</param>
	public AbilityGroupData GetAbilityGroupDataFromAbilityId(ABILITY ability)
	{
		// 개수가 많지 않은데 이 테이블을 순회하면서 제일 처음 찾은 ABILITY를 반환하면 됨
		var enumer = abilityGroupTable.Values.GetEnumerator();
		// Linear scan over the groups; if several share the ability, the first one enumerated is
		// returned.
		while(enumer.MoveNext())
		{
			if(enumer.Current.abilityId == ability)
			{
				return enumer.Current;
			}
		}
		return null;
	}	
	
	public HeroBuffEffectData GetHeroBuffEffectData(int abilityGroupId)
	{
		if (abilityGroupId == 0)
		{
			return null;
		}
		if (heroBuffEffectTable.ContainsKey(abilityGroupId))
		{
			return heroBuffEffectTable[abilityGroupId];
		}
		return null;
	}

	public StageData GetStageData(int stageId, bool ignoreError = false)
	{
		// Zero or negative ids return null silently; a missing positive id shows an error popup
		// unless ignoreError is set.
		if (stageId <= 0)
		{
			return null;
		}

		if (stageTable.ContainsKey(stageId) == false)
		{
			if (ignoreError == false)
			{
				Debug.LogErrorPopup("[E] stage data doesn't exist (stageId:" + stageId + ")");
			}
			return null;
		}
		return stageTable[stageId];
	}

	public void GetStageList(int chapter, STAGE_TYPE type,ref List<StageData> listStage, bool checkWithoutBonus = false)
	{
		// Appends matches to the caller's list without clearing it, in stageTable enumeration
		// order. The navigation methods that index the result by step rely on that order.
		var iter = stageTable.Values.GetEnumerator();

		while(iter.MoveNext())
		{
			StageData data = iter.Current;

			// checkWithoutBonus compares stageTypeWithOutBonus instead of stageType.
			STAGE_TYPE compareType = checkWithoutBonus ? data.stageTypeWithOutBonus : data.stageType;

			if (compareType != type) { continue; }
			
			if(data.chapter == chapter)
			{
				listStage.Add(data);
			}
		}
	}
	
	public void GetStageList(ref List<StageData> listStage)
	{
		var iter = stageTable.Values.GetEnumerator();
		
		while(iter.MoveNext())
		{
			StageData data = iter.Current;
			listStage.Add(data);
		}
	}
	
	public void GetStageList(STAGE_TYPE type,ref List<StageData> listStage, bool checkWithoutBonus = false)
	{
		var iter = stageTable.Values.GetEnumerator();
		
		while(iter.MoveNext())
		{
			StageData data = iter.Current;
			
			STAGE_TYPE compareType = checkWithoutBonus ? data.stageTypeWithOutBonus : data.stageType;
			
			if (compareType != type) { continue; }
			listStage.Add(data);
		}
	}
	
	public StageData GetStageData(int chapter, STAGE_TYPE type)
	{
		var iter = stageTable.Values.GetEnumerator();
		
		while(iter.MoveNext())
		{
			StageData data = iter.Current;
			
			if(data.stageType != type) { continue; }
			
			if(data.chapter == chapter)
			{
				return data;
			}
		}
		
		return null;
	}

	public StageData GetStageData(int chapter, STAGE_TYPE type, int step)
	{
		var iter = stageTable.Values.GetEnumerator();
		
		while(iter.MoveNext())
		{
			StageData data = iter.Current;
			
			if(data.stageType != type) { continue; }
			
			if(data.chapter != chapter) { continue; }
			
			// First stage of that chapter and type with the given step, or null.
			if(data.step == step)
			{
				return data;
			}
		}
		
		return null;
	}

	public StageData GetStageDataWithAct(int stageAct, STAGE_TYPE type)
	{
		var iter = stageTable.Values.GetEnumerator();
		
		while(iter.MoveNext())
		{
			StageData data = iter.Current;
			
			if(data.stageType != type) { continue; }
			
			if(data.stageAct == stageAct)
			{
				return data;
			}
		}

		return null;
	}

	public bool IsStageAtChapter(int chapter, STAGE_TYPE type)
	{
		var iter = stageTable.Values.GetEnumerator();
		
		while(iter.MoveNext())
		{
			StageData data = iter.Current;
			
			if(data.stageType != type) { continue; }
			
			if(data.chapter == chapter)
			{
				return true;
			}
		}

		return false;
	}

	public int GetNextStageIndex(int stageIndex)
	{
		StageData data = GetStageData(stageIndex);
		if (data == null)
		{
			return 0;
		}

		// Bonus stages move by position among all stages of their type.
		if (data.isBonus == true)
		{
			return GetNextStageIndexWithEqualStageType(stageIndex);
		}

		// Event and daily mission stages move by position within their own chapter.
		if (data.isEventStage == true || data.stageType == STAGE_TYPE.DailyMission)
		{
			return GetNextStageIndexWithEqualStageTypeAndChapter(stageIndex);
		}

		// Special missions try the next step in the same chapter; after the last step they fall
		// through to the requirement search.
		if (data.stageType == STAGE_TYPE.SpecialMission)	//히든미션
		{
			//step으로
			StageData nextStageData = GetStageData(data.chapter, data.stageType, data.step + 1);
			if (null != nextStageData)
			{
				return nextStageData.stageId;
			}
		}

		// Otherwise the next stage is the one of the same type that names this stage as its
		// requirement.
		return GetNextStageIndexWithRequireClearStageId(stageIndex, data.stageType);
	}

	public int GetNextStageIndexWithRequireClearStageId(int stageIndex, STAGE_TYPE type)
	{
		var iter = stageTable.Values.GetEnumerator();
		while (iter.MoveNext())
		{
			StageData data = iter.Current;

			// First stage of the same type whose requireClearStageId is this stage; 0 if none is
			// found.
			if(data.requireClearStageId == stageIndex && data.stageType == type)
			{
				return data.stageId;
			}
		}
		return 0;
	}

	public int GetNextStageIndexWithEqualStageType(int stageIndex)
	{
		StageData data = Global.db.GetStageData(stageIndex);
		if (null == data)
			return 0;
		
		//스테이지 타입에 따른 다음 스테이지를 찾음
		List<StageData> listData = new List<StageData>();
		Global.db.GetStageList(data.stageType, ref listData);
		
		// step is 1-based, so it is also the 0-based list index of the following stage. A stage
		// with step 3 sits at index 2, and index 3 holds the next one. Past the end, the result is
		// 0.
		int nextIdx = data.step; 
		if(nextIdx < listData.Count)
		{
			return listData[nextIdx].stageId;
		}
				
		return 0;
	}

	public int GetNextStageIndexWithEqualStageTypeAndChapter(int stageIndex)
	{
		StageData data = Global.db.GetStageData(stageIndex);
		if (null == data)
			return 0;
		
		//스테이지 타입에 따른 다음 스테이지를 찾음
		List<StageData> listData = new List<StageData>();
		Global.db.GetStageList(data.chapter, data.stageType, ref listData);
		
		// Same step-as-index rule, but the list holds only this chapter's stages of the same type.
		int nextIdx = data.step; 
		if(nextIdx < listData.Count)
		{
			return listData[nextIdx].stageId;
		}
				
		return 0;
	}

	public int GetPreStageIndex(int stageIndex)
	{
		StageData data = GetStageData(stageIndex);
		if (data == null)
		{
			return 0;
		}

		// Bonus stages step back two list positions among all stages of their type.
		if (data.isBonus == true)
		{
			return GetPreStageIndexWithEqualStageType2(stageIndex);
		}

		// Event and daily mission stages step back within their chapter.
		if (data.isEventStage == true || data.stageType == STAGE_TYPE.DailyMission)
		{
			return GetPreStageIndexWithEqualStageTypeAndChapter(stageIndex);
		}

		// Special missions try the previous step in the same chapter before falling through.
		if (data.stageType == STAGE_TYPE.SpecialMission)	//히든미션
		{
			//step으로
			StageData preStageData = GetStageData(data.chapter, data.stageType, data.step - 1);
			if (null != preStageData)
			{
				return preStageData.stageId;
			}
		}

		// Otherwise follows requireClearStageId, but only to a stage whose type matches this
		// stage's base type.
		return GetPreStageIndexWithEqualStageType(stageIndex);
	}

	//원정 미션외에 각 스테이지 타입까리는 서로 단일 참조 규칙을 따르고 있다.
	public int GetPreStageIndexWithRequireClearStageId(int stageIndex)
	{
		StageData data = GetStageData(stageIndex);
		if (null != data)
		{
			// Returns the stored requirement directly, without checking its stage type.
			return data.requireClearStageId;
		}
		return 0;
	}


	public int GetPreStageIndexWithEqualStageTypeForElite(int stageIndex)
	{
		StageData data = Global.db.GetStageData(stageIndex);
		if (null == data)
			return 0;

		List<StageData> listData = new List<StageData>();
		Global.db.GetStageList(data.stageType, ref listData);

		// preIdx ends at the position before the matching stage; a match at index 0 gives -1, so 0
		// is returned.
		int preIdx = 0;
		for(int i =0;i<listData.Count;i++)
		{
			if(listData[i].stageId == stageIndex)
			{
				preIdx = (i-1);
			}
		}

		if(preIdx >=0)
			return listData[preIdx].stageId;
		else
			return 0;
	}

	//일반 미션
	public int GetPreStageIndexWithEqualStageType(int stageIndex)
	{
		StageData data = Global.db.GetStageData(stageIndex);
		if (null == data)
		{
			return 0;
		}
		
		// The requirement counts as the previous stage only when its stageType equals this stage's
		// stageTypeWithOutBonus; otherwise the result is 0.
		StageData preData = Global.db.GetStageData(data.requireClearStageId);
		if (null == preData || data.stageTypeWithOutBonus != preData.stageType)
		{
			return 0;
		}

		return preData.stageId;
	}

	//이벤트 보너스 스테이지 
	public int GetPreStageIndexWithEqualStageTypeWithBonus(int stageIndex)
	{
		StageData data = Global.db.GetStageData(stageIndex);
		if (null == data)
			return 0;

		//스테이지 타입에 따른 다음 스테이지를 찾음
		List<StageData> listData = new List<StageData>();
		Global.db.GetStageList(data.chapter, data.stageTypeWithOutBonus, ref listData, true);

		// step is 1-based, so step - 2 is the previous stage's index: step 4 gives index 2, the
		// third stage. Step 1 instead crosses into the previous chapter.
		int nextIdx = data.step - 2; 
		if (nextIdx >= 0)
		{
			return listData[nextIdx].stageId;
		}

		//챕터간 이동
		listData.Clear();

		// Crossing chapters gives the last stage of chapter - 1 with the same base type, or 0 when
		// that chapter has none.
		Global.db.GetStageList(data.chapter-1, data.stageTypeWithOutBonus, ref listData, true);
		if (listData.Count > 0)
		{
			return listData[listData.Count-1].stageId;
		}
		
		return 0;
	}

	//던전 및 유니온 
	public int GetPreStageIndexWithEqualStageTypeAndChapter(int stageIndex)
	{
		StageData data = Global.db.GetStageData(stageIndex);
		if (null == data)
			return 0;
		
		//스테이지 타입에 따른 다음 스테이지를 찾음
		List<StageData> listData = new List<StageData>();
		Global.db.GetStageList(data.chapter, data.stageType, ref listData);
		
		// step - 2 is the previous stage's index; the first step, or a chapter with fewer than two
		// stages, yields 0.
		int nextIdx = data.step - 2; 
		if(nextIdx >= 0 && listData.Count >= 2)
		{
			return listData[nextIdx].stageId;
		}
		
		return 0;
	}

	//짝수 스테이지
	public int GetPreStageIndexWithEqualStageType2(int stageIndex)
	{
		StageData data = Global.db.GetStageData(stageIndex);
		if (null == data)
			return 0;
		
		//스테이지 타입에 따른 다음 스테이지를 찾음
		List<StageData> listData = new List<StageData>();
		Global.db.GetStageList(data.stageType, ref listData);
		
		// The same step - 2 rule applies across all stages of the type, with no chapter filter.
		int preIdx = data.step - 2; 
		if(preIdx >= 0)
		{
			return listData[preIdx].stageId;
		}
		               	
		return 0;
	}

	public int GetHeroCount()
 	{
		return heroTable.Count;
	}

	public ItemData GetItemData(int itemId)
	{
		if(itemTable.ContainsKey(itemId))
		{
			return itemTable[itemId];
		}
		return null;
	}

	public ItemData GetItemData(ITEM_TYPE itemType)
	{
		// The first item of that type in enumeration order, or null.
		var iter = itemTable.GetEnumerator();
		while(iter.MoveNext())
		{
			ItemData data = iter.Current.Value;
			
			if((int)itemType == (int)data.itemType)
			{
				return data;
			}
		}
		
		return null;
	}

	public ItemData GetItemData(ITEM_TYPE itemType, int grade)
	{
		var iter = itemTable.GetEnumerator();
		while(iter.MoveNext())
		{
			ItemData data = iter.Current.Value;
			
			// First item matching both type and grade, compared through int casts of the two
			// types.
			if((int)itemType == (int)data.itemType && grade == data.grade)
			{
				return data;
			}
		}
		
		return null;
	}
	
	public ItemData GetItemData(int itemGroup, int grade)
	{
		var iter = itemTable.GetEnumerator();
		while(iter.MoveNext())
		{
			ItemData data = iter.Current.Value;
			
			if(itemGroup == data.itemGroup && grade == data.grade)
			{
				return data;
			}
		}
		
		return null;
	}
	
	public string GetItemName(int itemId)
	{
		ItemData itemData = GetItemData(itemId);
		if (null != itemData) {
			return itemData.Name;
		}
		// Items missing from the table still get a name from the localization key ITEM_ followed
		// by the id.
		return Localization.Get("ITEM_" + itemId);
	}
	
	public void GetItemDataList(ref List<ItemData> list, ITEM_TYPE typeStart, ITEM_TYPE typeEnd=0)
	{
		// typeEnd 0 means a single type. Otherwise every item whose type lies in the inclusive
		// range typeStart..typeEnd is appended to the caller's list.
		if(typeEnd == 0)
		{
			typeEnd = typeStart;
		}

		var iter = itemTable.GetEnumerator();
		while(iter.MoveNext())
		{
			ItemData data = iter.Current.Value;
			
			if((int)typeStart <= (int)data.itemType && (int)typeEnd >= (int)data.itemType)
			{
				list.Add(data);
			}
		}
	}

	public EquipmentData GetEquipmentData(int itemId, bool ignoreError = false)
	{
		// The rank is derived from the item id itself, so this returns the row for exactly that
		// item's rank.
		EquipmentData data = GetEquipmentDataWithRank(itemId, EquipmentData.Rank(itemId));
		if( null == data )
		{
			if (!ignoreError)
			{
				Debug.LogErrorPopup("[E] equipment data doesn't exist (itemId:" + itemId + ")");
			}
		}
		return data;
	}
	
	//추가 랭크
	public EquipmentData GetNextRankEquipmentData(int itemId)
	{
		// One rank above the item's own; null past the last rank or for an unknown group.
		return GetEquipmentDataWithRank(itemId, EquipmentData.Rank(itemId) + 1);
	}
	
	public EquipmentData GetEquipmentDataWithRank(int itemId, int rank)
	{
		// Valid ranks run from 0 to MaxEquipmentRank - 1; anything outside returns null.
		if (rank >= Global.constant.MaxEquipmentRank || rank < 0)
		{
			return null;
		}

		int groupId = EquipmentData.GroupId(itemId);

		// Each equipment group's list is indexed by rank, and Valid guards against a list shorter
		// than the rank.
		if (equipmentTable.ContainsKey(groupId) && equipmentTable[groupId].Valid (rank))
		{
			return equipmentTable[groupId][rank];
		}
		
		return null;
	}
	
	//옵션의 인덱스로 해당 옵션(교배)과 동일한 장비 데이터로 데이터를 검색
	public EquipmentData FindEquipmentDataWithOptionIndex(int itemId, int optIdx)
	{
		// RAND_OPT_RANKS maps the option index to a rank, so optIdx must be inside that array.
		int rank = EquipmentData.RAND_OPT_RANKS[optIdx];
		
		return this.GetEquipmentDataWithRank(itemId, rank);
	}
	
	public EquipmentData FindEquipmentDataWithHeroGroup(int heroGroupId, int equipType, int equipLevel)
	{
		var enumer = equipmentTable.GetEnumerator();
		while( enumer.MoveNext())
		{
			List<EquipmentData> list = enumer.Current.Value;
			// Only the first row of each group's list is tested against hero group, equip type and
			// level.
			EquipmentData data = list[0];
			
			if(data.heroGroupId != heroGroupId)	{	continue;	}
			
			if(data.equipType != equipType)	{	continue;	}
			
			if(data.equipLevel == equipLevel)
			{
				return data;
			}
		}
		return null;
	}

	public EquipmentData FindEquipmentDataWithEquipRank(int heroGroupId, int equipType, int equipRank)
	{
		var enumer = equipmentTable.GetEnumerator();
		while( enumer.MoveNext())
		{
			List<EquipmentData> list = enumer.Current.Value;
			// Unlike the level search, every rank row of every group is tested here.
			for(int i=0; i<list.Count; i++)
			{
				EquipmentData data = list[i];
				
				if(data.heroGroupId != heroGroupId)	{	continue;	}
				
				if(data.equipType != equipType)	{	continue;	}
				
				if(data.equipRank == equipRank)
				{
					return data;
				}
			}
		}
		return null;
	}
	
	public ItemData GetNextRankItemData(int itemId)
	{
		EquipmentData equipData = GetNextRankEquipmentData(itemId);
		if (equipData != null)
		{
			// Null when the item is already at its last rank or has no equipment row.
			return GetItemData(equipData.equipItemId);
		}
		else
		{
			return null;
		}
	}

	public SkillData GetSkillData(int skillId, bool isMobSkill = false, bool ignoreError = false)
	{
		if (skillId <= 0) { return null;}

		// The mob table is checked only when isMobSkill is true; a miss there falls back to the
		// hero skill table before logging.
		if (isMobSkill && mobSkillTable_.ContainsKey(skillId))
		{
			return mobSkillTable_[skillId];
		}

		if(skillTable.ContainsKey(skillId))
		{
			return skillTable[skillId];
		}

		if (!ignoreError)
		{
			Debug.LogErrorPopup("[E] skill data doesn't exist (skillId:" + skillId + ")");
		}

		return null;
	}

	public SkillData GetMaxSkillData(int skillId, bool isMobSkill = false, bool ignoreError = false)
	{
		// Asks for this skill's id at level 60 and uses that row when it exists; otherwise the
		// given id is looked up with the caller's error setting.
		int maxSkillId = SkillData.GetSkillIdWithLevel(skillId, 60);
		SkillData maxSkillData = GetSkillData(maxSkillId, isMobSkill, true);
		if(null == maxSkillData)
		{
			return GetSkillData(skillId, isMobSkill, ignoreError);
		}
		return maxSkillData;
	}

	public StageChapterData GetStageChapterData(int chapterId)
	{
		StageChapterData chapterData;
		if(stageChapterTable.TryGetValue(chapterId,out chapterData))
		{
			return chapterData;
		}
		return null;
	}

	public StageChapterData GetStageChapterData(STAGE_TYPE type, int chapter)
	{
		var iter = stageChapterTable.Values.GetEnumerator();
		
		while(iter.MoveNext())
		{
			StageChapterData data = iter.Current;

			// First chapter row matching both type and chapter number, in enumeration order.
			if(data.type == type && data.chapter == chapter) 
			{ 
				return data; 
			}
		}
		
		return null;
	}

	public void GetStageChapterData(STAGE_TYPE type, ref List<StageChapterData> list)
	{
		var iter = stageChapterTable.Values.GetEnumerator();

		while(iter.MoveNext())
		{
			StageChapterData data = iter.Current;
			if(data.type == type) 
			{ 
				list.Add(data); 
			}
		}
	}

	public void GetStageChapterRange(STAGE_TYPE type, out int min, out int max)
	{
		min = int.MaxValue;
		max = int.MinValue;
		
		var iter = stageChapterTable.Values.GetEnumerator();
		while(iter.MoveNext())
		{
			StageChapterData data = iter.Current;
			
			if(data.type == type) 
			{
				if(data.chapter > max) { max = data.chapter; }
				if(data.chapter < min) { min = data.chapter; }
			}
		}
		
		// A type with no chapters reports -1 for both ends.
		if(min == int.MaxValue) { min = -1; }
		if(max == int.MinValue) { max = -1; }
	}

	public void GetStageChapterList(STAGE_TYPE type, int stageAct , ref List<int> list)
	{
		var iter = stageTable.GetEnumerator();
		
		while(iter.MoveNext())
		{
			StageData data = iter.Current.Value;

			if(null != data)
			{
				if(data.stageType == type && data.stageAct == stageAct)
				{
					// Each chapter is added once, in enumeration order, without sorting.
					if(list.Contains(data.chapter) == false)
						list.Add(data.chapter);
				}
			}
		}
	}

	public void GetStageActList(STAGE_TYPE type,ref List<int> stageActList)
	{
		var iter = stageTable.GetEnumerator();
		
		while(iter.MoveNext())
		{
			StageData data = iter.Current.Value;
			
			if(null != data)
			{
				// Acts of 0 or less are skipped, and each act is kept once.
				if(data.stageType == type && stageActList.Contains(data.stageAct) == false && data.stageAct > 0)
				{
					stageActList.Add(data.stageAct);
				}
			}
		}

		if(stageActList.Count > 0)
		{
			// The collected acts are sorted in ascending order.
			stageActList.Sort((int s1, int s2)=>{
				return (s1 - s2);
			});
		}
	}

	public List<StageInfoData> GetStageInfoData(int stageId)
	{
		if (stageInfoTable.ContainsKey(stageId))
		{
			return stageInfoTable[stageId];
		}
		// Missing stages show an error popup and return null.
		Debug.LogErrorPopup("[E] stageInfo data doesn't exist (stageId:" + stageId + ")");
		return null;
	}

	//인핸스 레벨 테이블
	private List<ISO8EnchantLevelData> GetISO8EnchantLevelData(int grade)
	{
		if (iso8EnchantLevelTable.ContainsKey(grade))
		{
			return iso8EnchantLevelTable[grade];
		}
		Debug.LogErrorPopup("[E] enchantLevel data doesn't exist (grade:" + grade + ")");
		return null;
	}
	
	public ISO8EnchantLevelData GetISO8EnchantLevelData(int grade, int enchantLv)
	{
		// Grade 0 or enchant level 0 means there is nothing to look up.
		if (grade == 0) return null;
		if (enchantLv == 0)	return null;
		
		List<ISO8EnchantLevelData> list = GetISO8EnchantLevelData(grade);
		// Linear search through the grade's list for the matching enchant level.
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].enchantLevel == enchantLv)
			{
				return list[i];
			}
		}
		
		return null;
	}
	
	private List<ISO8EnchantExpData> GetISO8EnchantExpData(int grade)
	{
		if (iso8EnchantExpTable.ContainsKey(grade))
		{
			return iso8EnchantExpTable[grade];
		}
		Debug.LogErrorPopup("[E] enchantExp data doesn't exist (grade:" + grade + ")");
		return null;
	}
	
	public ISO8EnchantExpData GetISO8EnchantExpData(int TargetGrade, int materialGrade)
	{
		List<ISO8EnchantExpData> list = GetISO8EnchantExpData(TargetGrade);
		for (int i = 0; i < list.Count; i++)
		{
			// First row of the target grade's list for this material grade, or null.
			if (list[i].materialGrade == materialGrade)
			{
				return list[i];
			}
		}
		return null;
	}

	public List<ISO8EnchantAbilityData> GetISO8EnchantAbilityData(int grade, int enchantLv)
	{
		// Grade and enchant level are combined into a single key by MakeKey.
		int key = ISO8EnchantAbilityData.MakeKey(grade, enchantLv);
		if (iso8EnchantAbilityTable.ContainsKey(key))
		{
			return iso8EnchantAbilityTable[key];
		}
		return null;
	}

	public ItemMixData GetItemMixData(ITEM_TYPE type, int grade)
	{
		var typeKey = (int)type;
		if(itemMixTable.ContainsKey(typeKey))
		{
			if(itemMixTable[typeKey].ContainsKey(grade))
			{
				// Both the type key and the grade must be present; otherwise null.
				return itemMixTable[typeKey][grade];
			}
		}
		return null;
	}
	
	public StageClearRewardData GetStageClearRewardData(int stageId, int rank)
	{
		// Stage id and rank are combined into one key by MakeKey.
		var key = StageClearRewardData.MakeKey(stageId, rank);
		if (stageClearRewardTable.ContainsKey(key))
		{
			return stageClearRewardTable[key];
		}
		return null;
	}

	//스트라이커
	public void GetSkillStrikerData(int heroGroupId, ref List<int> targetHeroes, ref StrikerSkillInfo skillInfo)
	{
		// For each nonzero partner hero, the pair key finds striker rows, which are all appended
		// to skillInfo.activeList, created on the first hit. Rows from several partners
		// accumulate, and the list is not cleared here.
		int targetCount = targetHeroes.Count;
		for(int i=0; i<targetCount;i++)
		{
			if(targetHeroes[i] == 0)
				continue;

			int key = SkillStrikerData.MakeKey(heroGroupId, targetHeroes[i]);
			if(skillStrikerTable.ContainsKey(key))
			{
				if(skillInfo.activeList == null)
					skillInfo.activeList = new List<SkillStrikerData>();

				skillInfo.activeList.AddRange(skillStrikerTable[key]);
			}
		}
	}

	//유니온
	public void GetSkillUnionData(CHARACTER_TYPE characterType, ref UnionSkillInfo info)
	{
		MyHeroInfo hero1 = Global.userMgr.GetHeroInfoAt(characterType, 0);
		MyHeroInfo hero2 = Global.userMgr.GetHeroInfoAt(characterType, 1);
		MyHeroInfo hero3 = Global.userMgr.GetHeroInfoAt(characterType, 2);
		
		// Empty team slots use group id 0.
		int[] groupIds = { (hero1 != null) ? hero1.HeroGroupId : 0, 
						   (hero2 != null) ? hero2.HeroGroupId : 0, 
						   (hero3 != null) ? hero3.HeroGroupId : 0 };
		
		int skillUnionKey = 0;

		const int MAX_COMBI = 4;
		// Tries the full trio first, then the pairs (0,1), (0,2) and (1,2) with 0 as the third
		// member. The first combination found in the union table wins and enables the skill.
		for (int i = 0; i < MAX_COMBI; ++i)
		{
			if (i == 0)		skillUnionKey = SkillUnionData.MakeKey(groupIds[0], groupIds[1], groupIds[2]);
			else if (i == 1)	skillUnionKey = SkillUnionData.MakeKey(groupIds[0], groupIds[1], 0);
			else if (i == 2)	skillUnionKey = SkillUnionData.MakeKey(groupIds[0], groupIds[2], 0);
			else if (i == 3)	skillUnionKey = SkillUnionData.MakeKey(groupIds[1], groupIds[2], 0);
			
			if (skillUnionTable.ContainsKey(skillUnionKey))
			{
				SkillUnionData unionData = skillUnionTable[skillUnionKey];
				info.CoolTime = unionData.cooltime;
				info.Icon = unionData.SkillIcon;
				info.data = unionData;

				info.SetEnable();
				
				break;
			}
		}

		if (LevelPlayData.IsRaid() == true)
		{
			// In raid play the info also receives the three heroes.
			info.InitRaid(hero1, hero2, hero3);
		}

		// Marked as initialized whether or not any union matched.
		info.SetInited();
	}

	// 한계 돌파: the step that lifts the hero's current level cap (steps run in file order), or null.
	public HeroBeyondData GetAvailableBeyondData(MyHeroInfo heroInfo)
	{
		if (heroBeyondTable_.Count == 0)
			HeroBeyondData.LoadCSV("text/data/HERO_BEYOND.csv", ref heroBeyondTable_);
		List<HeroBeyondData> steps;
		if (heroInfo == null || !heroBeyondTable_.TryGetValue(heroInfo.HeroGroupId, out steps))
			return null;
		// With steps at requireLevel 60, 70 and 80, a LevelMax of 70 returns the 70 step and a
		// LevelMax of 85 returns null.
		return steps.Find(d => d.requireLevel >= heroInfo.LevelMax);
	}

	public HeroAwakeData GetHeroAwakenData(int heroGroupId, int awakenLevel)
	{

		// Group id 0 or awaken level 0 returns null without logging.
		if (heroGroupId == 0)
		{
			return null;
		}
		if (awakenLevel == 0)
		{
			return null;
		}

		if (heroAwakenTable.ContainsKey(heroGroupId) == false)
		{
			Debug.LogErrorPopup("[E] GetHeroAwakeningData doesn't exist> heroGroupId:" + heroGroupId);
			return null;
		}		
		// awakenLevel is 1-based, so level 1 reads index 0; a level past the list logs and returns
		// null.
		int idx = awakenLevel - 1;
		if (heroAwakenTable[heroGroupId].Count <= idx)
		{
			Debug.LogErrorPopup("[E] GetHeroAwakeningData doesn't exist> heroGroupId:" + heroGroupId + " awakenLevel:" + awakenLevel );
			return null;
		}

		return heroAwakenTable[heroGroupId][idx];
	}

	public ArenaHeroBonus GetArenaHeroBonusData(int heroClass, int ownCount)
	{
		if (ownCount < 1)
		{
			return null;
		}

		if (arenaHeroBonusTable.ContainsKey(heroClass) == false)
		{
			Debug.LogErrorPopup("[E] GetArenaHeroBonusData doesn't exist> heroClass:" + heroClass);
			return null;
		}

		List<ArenaHeroBonus> list = this.arenaHeroBonusTable[heroClass];
		// ownCount is clamped to the list length and used 1-based. With 3 rows, counts 1, 2 and 3
		// give rows 0, 1 and 2, and any higher count stays on row 2.
		int maxLength = Mathf.Min(ownCount, list.Count);
		return list[maxLength - 1];
	}
	
	public ShieldLevelData GetShieldLevelData(int shieldLevel)
	{
		if (this.shieldLevelTable.ContainsKey(shieldLevel) == true)
		{
			return this.shieldLevelTable[shieldLevel];
		}
		
		return null;
	}

	//해금된 팀그룹의 갯수
	public int GetUnlockTeamGroupCount(int shieldLevel)
	{
		// Starts at one group and takes the last positive unlockTeamGroup among rows up to
		// shieldLevel; the break expects rows in rising shield level. For example, rows 5→2 and
		// 15→3 with level 10 give 2.
		int result = 1;
		var enumer = shieldLevelTable.GetEnumerator();
		while(enumer.MoveNext())
		{
			ShieldLevelData data = enumer.Current.Value;
			if(data.shieldLevel > shieldLevel){	break;	}
			if(data.unlockTeamGroup > 0)
			{
				result = data.unlockTeamGroup;
			}
		}
		return result;

	}

	//각 팀그룹의 해금 쉴드레벨
	public int GetUnlockTeamGroupLevel(int groupIndex)
	{
		var enumer = shieldLevelTable.GetEnumerator();
		while(enumer.MoveNext())
		{
			ShieldLevelData data = enumer.Current.Value;
			// The first row whose unlockTeamGroup equals the index gives its shield level; -1 when
			// no level unlocks it.
			if(data.unlockTeamGroup == groupIndex)
			{
				return data.shieldLevel;
			}
		}

		return -1;
	}
	
	public TeamSetBuff GetTeamSetBuffData(int key)
	{
		if (teamSetBuffTable.ContainsKey(key) == false)
		{
			return null;
		}
		return teamSetBuffTable[key];
	}
	
	public List<ShieldSkillTreeData> GetShieldSkillTreeDataList()
	{
		List<ShieldSkillTreeData> result = new List<ShieldSkillTreeData>();
		Dictionary<int, ShieldSkillTreeData>.Enumerator iter = shieldSkillTreeTable.GetEnumerator();
		while(iter.MoveNext())
		{
			// A new list each call, in enumeration order.
			result.Add(iter.Current.Value);
		}
		return result;
	}

	public ShieldSkillTreeData GetShieldSkillTreeDataByShieldLevel(int shieldLevel)
	{
		Dictionary<int, ShieldSkillTreeData>.Enumerator iter = shieldSkillTreeTable.GetEnumerator();
		while(iter.MoveNext())
		{
			ShieldSkillTreeData data = iter.Current.Value;
			if (data.shieldLevel == shieldLevel)
			{
				return data;
			}
		}
		return null;
	}
	
	public ShieldSkillTreeData GetShieldSkillTreeDataBySkillId(int skillId)
	{
		Dictionary<int, ShieldSkillTreeData>.Enumerator iter = shieldSkillTreeTable.GetEnumerator();
		while(iter.MoveNext())
		{
			ShieldSkillTreeData data = iter.Current.Value;
			// A tree node matches on either of its two skill slots.
			if (data.skillId1 == skillId || data.skillId2 == skillId)
			{
				return data;
			}
		}
		return null;
	}
	
	public ShieldSkillData GetShieldSkillData(int shieldSkillId)
	{
		if (shieldSkillTable.ContainsKey(shieldSkillId) == true)
		{
			return shieldSkillTable[shieldSkillId];
		}
		return null;
	}
	
	public AbilityAttribute GetAbilityAttribute(ABILITY abilityId)
	{
		// The ability enum's int value is the table key.
		int key = (int)abilityId;
		
		if (abilityAttributeTable.ContainsKey(key) == true)
		{
			return abilityAttributeTable[key];
		}
		return null;
	}

	public bool IsUnlockISO8( int level)
	{
		// Expects rising levels: true on an exact match, false as soon as a larger level appears.
		// With levels 1, 10 and 20, level 10 gives true and level 5 gives false.
		int count = iso8UnlockList.Count;
		for(int i =0; i<count;i++)
		{
			int lv = iso8UnlockList[i];
			if(lv == level)
			{
				return true;			
			}
			else if(lv > level)
			{
				return false;
			}			
		}
		return false;
	}

	public int GetLvUnlockISO8(int i)
	{
		// The unlock level of slot i, or 0 past the last slot.
		if(i < iso8UnlockList.Count)
			return iso8UnlockList[i];
		else
			return 0;
	}

	public int GetUnlockISO8Slot(int level)
	{
		int count = iso8UnlockList.Count;
		// Counts the slots open at this level as the index of the first unlock level above it.
		// With 1, 10 and 20, level 15 opens slots 0 and 1 and returns 2; any level from 20 up
		// returns the full count.
		for (int i = 0; i < count; i++)
		{
			if (iso8UnlockList[i] > level)
			{
				return i;
			}
		}
		return count;
	}

	public float GetSynastryFactor(HERO_CLASS attack, int attackerLevel, HERO_CLASS defense)
	{
		// The factor depends on attacker class, defender class and attacker level, then on the
		// current stage type; a missing combination yields the neutral 1.
		int key = SynastryData.MakeKey(attack, defense, attackerLevel);
		if( synastryTable.ContainsKey(key) )
		{
			return synastryTable[key].GetFactor(LevelPlayData.StageType);
		}
		return 1f;
	}

	public float GetMaxSynastryFactor()
	{
		// The maximum over every factor in every row; 0 when the table is empty.
		float maxFactor = 0f;
		Dictionary<int, SynastryData>.Enumerator iter = synastryTable.GetEnumerator();
		while(iter.MoveNext())
		{
			SynastryData data = iter.Current.Value;
			for(int j=0; j < data.factorList.Count; ++j)
			{
				maxFactor = Mathf.Max(maxFactor, data.factorList[j]);
			}
		}
		return maxFactor;
	}
	
	//---------------------------------------- 출석 테이블
	
	private int curAttendMonthGroupID = -1;
	private Dictionary<int, List<AttendData>> attendMonthList_;
	public Dictionary<int, List<AttendData>> GetAttendMonthList(int attendGroupId)
	{
		// Loads again whenever a different group id is asked for, reusing the same dictionary;
		// curAttendMonthGroupID remembers which group was loaded last.
		if(null == attendMonthList_ || curAttendMonthGroupID != attendGroupId)
		{
			if (null == attendMonthList_)
				attendMonthList_ = new Dictionary<int, List<AttendData>>();
			curAttendMonthGroupID = attendGroupId;
			AttendData.LoadCSV_Month("text/data/ATTEND_REWARD.csv", ref attendMonthList_, attendGroupId);
		}
		return attendMonthList_;
	}

	private List<AttendData> attendNewUserList_;	
	public List<AttendData> attendNewUserList
	{
		get
		{
			if(null == attendNewUserList_)
			{
				attendNewUserList_ = new List<AttendData>();
				AttendData.LoadCSV_NewUser("text/data/ATTEND_REWARD.csv", ref attendNewUserList_);
			}
			return attendNewUserList_;
		}
	}

	private List<AttendData> attendReturnUserList_;	
	public List<AttendData> attendReturnUserList
	{
		get
		{
			if(null == attendReturnUserList_)
			{
				attendReturnUserList_ = new List<AttendData>();
				AttendData.LoadCSV_ReturnUser("text/data/ATTEND_REWARD.csv", ref attendReturnUserList_);
			}
			return attendReturnUserList_;
		}
	}
	//---------------------------------------- 주간 출석 테이블
	
	private int curAttendWeeklyGroupID = -1;
	private List<AttendData> attendWeeklyUserList_;	
	public List<AttendData> GetAttendWeeklyUserList(int attendGroupId)
	{
		// Same reload-on-new-group rule as the monthly table, using curAttendWeeklyGroupID.
		if(null == attendWeeklyUserList_ || curAttendWeeklyGroupID != attendGroupId)
		{
			if (null == attendWeeklyUserList_)
				attendWeeklyUserList_ = new List<AttendData>();

			curAttendWeeklyGroupID = attendGroupId;
			AttendData.LoadCSV_Weekly("text/data/WEEKLY_ATTEND_REWARD.csv", ref attendWeeklyUserList_, attendGroupId);
		}
		return attendWeeklyUserList_;
	}

	public void LoadWeeklyAttendData(ref List<AttendData> table, int attendGroupId)
	{
		AttendData.LoadCSV_Weekly("text/data/WEEKLY_ATTEND_REWARD.csv", ref table, attendGroupId);
	}

	public void LoadWeeklyAttendData(ref Dictionary<int, List<WeeklyAttendData>> table, int eventNo)
	{
		WeeklyAttendData.LoadCSV("text/data/WEEKLY_ATTEND_REWARD.csv", ref table, eventNo);
	}

	public bool IsWeeklyAttendData(int eventNo, int count)
	{
		// Loads a fresh table on every call, so repeated calls reread the CSV.
		Dictionary<int, List<WeeklyAttendData>> data = new Dictionary<int, List<WeeklyAttendData>>();
		Global.db.LoadWeeklyAttendData(ref data, eventNo);
		
		if(data.ContainsKey(eventNo) == false) { return false; }
		
		for(int i=0; i<data[eventNo].Count; ++i)
		{
			WeeklyAttendData attendData = data[eventNo][i];
			if(attendData.count == count) { return true; }
		}
		
		return false;
	}


	//Chaotic기믹.
	public GimmickPhaseData GetStageGimmickData(int gimmickId)
	{
		// gimmickId is 1-based; ids outside 1..Count return null.
		int index = gimmickId - 1;
		
		if(index < 0 || index >=gimmickPhaseList.Count  )	
		{
			return null;
		}
		return gimmickPhaseList[index];
	}
	
	//보스전은 챕터별 보상이 다르다
	public void ClearChaoticRewardTable()
	{
		// The getter is null-guarded, so after this clear later reads see an empty table and do
		// not reload BOSS_REWARD.
		chaoticRewardTable.Clear();
	}
	
	public List<RewardData> GetChaoticRewardList(int chapter , bool clone = false)
	{
		if ( ! chaoticRewardTable.ContainsKey(chapter))
			return new List<RewardData>();

		// Without clone, the table's own list is returned, so changes to it affect later calls;
		// with clone, each reward goes through Clone into a new list.
		if (!clone) return chaoticRewardTable[chapter].rewards;

		List<RewardData> result = new List<RewardData>();

		foreach (RewardData data in chaoticRewardTable[chapter].rewards)
		{
			result.Add(data.Clone());
		}

		return result;
	}
	
	public List<RewardData> GetChaoticRecommandHeroRewardList(int chapter , bool clone = false)
	{
		// Unknown chapters get a new empty list; the clone rule is the same as for the plain
		// chaotic rewards.
		if ( ! chaoticRecommandHeroRewardTable.ContainsKey(chapter))
			return new List<RewardData>();

		if (!clone) return chaoticRecommandHeroRewardTable[chapter].rewards;

		List<RewardData> result = new List<RewardData>();

		foreach (RewardData data in chaoticRecommandHeroRewardTable[chapter].rewards)
		{
			result.Add(data.Clone());
		}

		return result;
	}
	
	//멀티보스전 보상
	public void ClearMultiChaoticRewardTable()
	{
		// This table is count-guarded, so after clearing, the next read loads BOSS_REWARD_MULTI
		// again.
		multiChaoticRewardTable.Clear();
	}
	
	//챕터, 피버, 등급에 맞는 보상들을 리턴한다
	public List<RewardData> GetMultiChaoticRewardList(int chapter, int fever, int rank)
	{
		// The first row with this chapter and rank supplies rewards through its random pick for
		// the given fever value; null when none matches.
		MultiChaoticRewardData mcRewardData = multiChaoticRewardTable.Find((MultiChaoticRewardData d) => {
			return (d.chapter == chapter && d.rank == rank);
		});
		
		if (null != mcRewardData)
		{
			return mcRewardData.GetRandomPickRewards(fever);
		}
		return null;
	}
	
	public int GetMultiChaoticFeverPoint(int chapter, int rank)
	{
		MultiChaoticRewardData mcRewardData = multiChaoticRewardTable.Find((MultiChaoticRewardData d) => {
			return (d.chapter == chapter && d.rank == rank);
		});
		
		if (null != mcRewardData)
		{
			return mcRewardData.feverPoint;
		}

		// 10 is the fever point returned when no row matches.
		return 10;
	}
	
	public List<DialogData> GetDialogDataList(int groupId)
	{
		if (dialogTable.ContainsKey(groupId))
		{
			return dialogTable[groupId];
		}
		return null;
	}
	
	//Load All Table Data
	public void LoadDB()
	{
		// Runs once; loaded blocks later calls.
		if(loaded) {	return;	}
		constants.Load();

		// Hero and mob statuses are loaded into the same statusTable.
		StatusData.LoadHeroCSV(	"text/data/HERO_STATUS.csv",ref statusTable);
		StatusData.LoadMobCSV(	"text/data/MOB_STATUS.csv",ref statusTable);
	
		HeroData.LoadCSV(	"text/data/HERO_LIST.csv",ref heroTable,false);
		// Groups are built from the hero rows just loaded, so this must follow HERO_LIST.
		HeroGroupData.LoadGroupData(ref heroTable, ref heroGroupTable);
		MobData.LoadCSV(	"text/data/MOB_LIST.csv",ref mobTable);
		
		// Skipped when skillTable was already read, since that property loads the same file.
		if(skillTable_.Count == 0)
		{
			SkillData.LoadHeroCSV("text/data/HERO_SKILL.csv", ref skillTable_);
		}
		SkillData.LoadMobCSV("text/data/MOB_SKILL.csv", ref mobSkillTable_);

		if(randomOptionTable_.Count == 0)
		{
			RandomOptionData.LoadCSV("text/data/RANDOM_OPTION.csv",ref randomOptionTable_);
		}

		AbilityGroupData.LoadCSV("text/data/ACTION_ABILITY.csv", ref abilityGroupTable_);
		StepEffectHeroData.LoadCSV("text/data/HERO_STEP_EFFECT.csv", ref stepEffectTable_);

		if (comicsCardQualityDataTable.Count == 0)
		{
			CardQualityData.LoadCSV("text/data/CARD_QUALITY.csv", ref comicsCardQualityDataTable);
		}
	
		// Reading these three properties loads missions, synastry and locations as a side effect;
		// loaded is set to true on both branches.
		if((null != missionTable && null != synastryTable
		    && null != locationTable))
		{
			loaded = true;
		}
		else
		{
			loaded = true;
		}
		
		// Global.me.UpdateTeamBuff runs after all the tables above exist.
		Global.me.UpdateTeamBuff();
	}

	//csv파일간 데이터 contraint 
	public int CheckDataValidation()
	{
		// Always returns 0.
		return 0;
	}
	
	public MissionData GetMissionData(int id)
	{
		if(missionTable.ContainsKey(id))
		{
			return missionTable[id];
		}
		return null;
	}
	
	public GuideQuestTutoData GetGuideQuestData(int id)
	{
		if(guideQuestTutoTable.ContainsKey(id))
		{
			return guideQuestTutoTable[id];
		}
		return null;
	}
	
	public LocationData GetLocationData(string countryCode)
	{
		// Matching is case-insensitive and by substring in either direction, so the first key that
		// contains the code, or is contained in it, wins; "us" matches a key "US".
		string lower = countryCode.ToLower();
		Dictionary<string, LocationData>.Enumerator iter = locationTable.GetEnumerator();
		while(iter.MoveNext())
		{
			string key = iter.Current.Key.ToLower();
			if (key.Contains(lower) || lower.Contains(key))
			{
				return iter.Current.Value;
			}
		}

		return null;
	}
	
	public List<NewsData> GetNewsDataList(int newsId)
	{
		List<NewsData> newsDataList = new List<NewsData>(newsTable.Count);
		for(int i=0,size=newsTable.Count;i<size;i++)
		{
			if( newsTable[i].newsId == newsId )
			{
				newsDataList.Add(newsTable[i]);
			}
		}
		// Matching rows are returned in ascending step order.
		return newsDataList.OrderBy(o=>o.step).ToList();
	}

	public void GetCategoryMissionList(ref List<MissionData> categoryMissionList, MISSION_CATEGORY category, int groupId = -1, bool ignoreRequestId = false)
	{
		Dictionary<int, MissionData>.ValueCollection list = missionTable.Values;
		Dictionary<int, MissionData>.ValueCollection.Enumerator iter = list.GetEnumerator();
		while(iter.MoveNext())
		{
			MissionData data = iter.Current;

			// Skips rows not marked apply, rows whose requestId mission
			// Global.me.IsCompletedMission reports incomplete unless ignoreRequestId is set, FB
			// missions outside the global service, and rows of another group when groupId isn't
			// -1.
			if(data.apply == false){ continue; }
			
			if (data.requestId != 0 && ! ignoreRequestId)
			{
				if (Global.me.IsCompletedMission(data.requestId) == false)
				{
					continue;
				}
			}
			
			if(data.isFBMission && !Global.service.IsGlobal())
			{
				continue;
			}
			
			if (-1 != groupId && data.groupId != groupId) {
				continue;
			}

			if(data.categoryId == category)
			{
				categoryMissionList.Add(data);
			}

		}
	}

	public ShopItemData GetShopItemData(int id)
	{
		// Reading shopTable may first rebuild the merged table; missing ids show an error popup.
		if (shopTable.ContainsKey(id))
		{
			return shopTable[id];
		}
		Debug.LogErrorPopup("not exist ShopItemData :" + id);
		return null;
	}
	public bool HasShopItemData(int id)
	{
		if (shopTable.ContainsKey(id))
		{
			return true;
		}
		return false;
	}


	public ShopItemData GetShopItemData(string itemCode)
	{
		var iter = shopTable.GetEnumerator();
		while(iter.MoveNext())
		{
			// itemCode must not be null; it is compared with each row's itemCode, and the first
			// match wins.
			if(itemCode.Equals(iter.Current.Value.itemCode))
			{
				return iter.Current.Value;
			}
		}
		return null;
	}

	public ShopItemData GetShopItemDataByStreak(int streak)
	{
		ShopItemData data;
		for( int i = 0, size = shopTable.Count; i < size; i++ )
		{
			// Values is indexed by position, and the first row with this streak wins.
			data = shopTable.Values[ i ];
			if( data.streak == streak )
				return data;
		}
		return null;
	}

	//------------------------------ 5챕터 보스전 테이블
	public static void LoadChaoticMapOrderCSV(string path, ref Dictionary<int, List<int>> table)
	{
		CSVReadValue read = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		bool retval = loader.Load(ref read, path);
		if( retval == false) { return; }

		// Cleared only after the file loads, so a failed load leaves the old rows in place.
		table.Clear();

		int maxChapter = Global.constant.ChaoticChapterMax;

		while(!read.IsEOF())
		{
			int colIndex = 0;
			// Each row is a day followed by ChaoticChapterMax step values, one per chapter in
			// order.
			int day = read.GetInt(colIndex++);

			List<int> playNumList = new List<int>();
			for(int i = 0; i < maxChapter; i++)
			{
				playNumList.Add (read.GetInt(colIndex++));
			}
			
			table.Add(day, playNumList);
			
			read.MoveNext();
		}
	}
	//----------------------------- 개편 보스전
	public int GetChaoticStep(int day, int chapter)
	{
		if (!chaoticMapOrderTable.ContainsKey(day))
		{
			return 1;
		}

		// chapter is 1-based; unknown days or chapters fall back to step 1.
		int idx = chapter-1;
		if (idx < 0 || chaoticMapOrderTable_[day].Count <= idx)
		{
			return 1;
		}
		return chaoticMapOrderTable_[day][chapter-1];
	}
	
	//----------------------------- 개편 보스전 토템스킬 
	public static void LoadChaoticTotemSkillCSV(string path, ref Dictionary<int, int[]> table)
	{
		CSVReadValue read = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		bool retval = loader.Load(ref read, path);
		if( retval == false) { return; }
		
		table.Clear();

		while(!read.IsEOF())
		{
			int colIndex = 0;
			int groupId = read.GetInt(colIndex++);
			// Each row is a group id followed by exactly three skill indexes.
			int[] skillIndex = new int[3]{ -1, -1, -1};
			for(int i = 0; i < 3; i++)
			{
				skillIndex[i] = read.GetInt(colIndex++);
			}
			
			table.Add(groupId, skillIndex);
			
			read.MoveNext();
		}
	}
	
	public int GetChaoticTotemSkillIndex(int stageIndex, int idx)
	{
		// -1 for an unknown stage or an index outside the three.
		if ( !chaoticTotemSkillTable.ContainsKey(stageIndex))
			return -1;

		if (idx < 0 || chaoticTotemSkillTable[stageIndex].Length <= idx)
			return -1;

		return chaoticTotemSkillTable[stageIndex][idx];
	}
	
	public void LoadDialogCSV()
	{
		DialogData.LoadCSV("text/data/DIALOG.csv", ref dialogTable_, ref dialogGroupList_);
	}
	
	private void LoadLeaderBoardCSV(string path, ref Dictionary<int, string> leaderBoardTable)
	{
		CSVReadValue read = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		bool retval = loader.Load(ref read, path);
		if( retval == false) { return; }
		
		while(!read.IsEOF())
		{
			int colIndex = 0;
			
			// After the id, the global service skips one column and others skip two, so the text
			// comes from column 2 or column 3.
			int idx = read.GetInt(colIndex++);
			
			if(Global.service.IsGlobal())
			{
				colIndex++;
			}
			else
			{
				colIndex+=2;
			}
			
			string localization = read.GetValue(colIndex++,false).Trim();
			
			// Duplicate ids keep the first row read.
			if(!leaderBoardTable.ContainsKey(idx))
			{
				leaderBoardTable.Add(idx, localization);
			}
			
			read.MoveNext();
			
		}
	}

	private void LoadQuestCSV(string path, ref Dictionary<int, string> questTable)
	{
		CSVReadValue read = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		bool retval = loader.Load(ref read, path);
		if( retval == false) { return; }
		
		while(!read.IsEOF())
		{
			// Id from column 0 and text from column 2; duplicate ids keep the first row.
			int questId = read.GetInt(0);
			string description = read.GetValue(2,false).Trim();
			
			if(!questTable.ContainsKey(questId))
			{
				questTable.Add(questId, description);
			}
			
			read.MoveNext();
			
		}
	}

	public List<StageAbility> GetStageAbilityList(int stageId)
	{
		if (stageAbilityTable.ContainsKey(stageId))
		{
			return stageAbilityTable[stageId];
		}

		return null;
	}
	
	public void GetStageAbilityList(int stageId, CHARACTER_TYPE charType, StageAbility.TARGET targetType, ref List<StageAbility> list)
	{
		if (!stageAbilityTable.ContainsKey(stageId))
			return;
		
		int size = stageAbilityTable[stageId].Count;
		for(int i = 0; i < size; i++)
		{
			StageAbility tempAbility = stageAbilityTable[stageId][i];
			
			// TARGET.All accepts every target; otherwise the ability's target type must match.
			if (targetType != StageAbility.TARGET.All && tempAbility.targetType != targetType)
			{
				continue;
			}
			
			// Players and friends skip monster-owned abilities and monsters skip player-owned
			// ones; other character types take all of them.
			switch(charType)
			{
			case CHARACTER_TYPE.Player:
			case CHARACTER_TYPE.Friend:
				if (tempAbility.ownerType == StageAbility.OWNER.Monster)
				{
					continue;
				}
				break;
			case CHARACTER_TYPE.Monster:
				if (tempAbility.ownerType == StageAbility.OWNER.Player)
				{
					continue;
				}
				break;
			}
			
			list.Add(tempAbility);
		}
	}

	public BattleWeightData FindBattleWeight(int level)
	{
		if (this.battleWeightTable.ContainsKey(level) == false)
		{
			// Missing levels show an error popup and return null.
			Debug.LogErrorPopup(string.Format("Error BattleWeight : Level({0}) not found", level));
			return null;
		}

		return this.battleWeightTable[level];
	}

	public LoadingTip GetLoadingTip(int group)
	{
		for( int i = 0, size = loadingTipList.Count; i < size; i++ )
		{
			// The first tip of the group in list order, or null.
			if( loadingTipList[ i ].group == group )
			{
				return loadingTipList[ i ];
			}
		}
		return null;
	}

	public PackageItemData GetPackageItemData(int id)
	{
		if (!packageItemTable.ContainsKey(id))
		{
			// Missing package ids show an error popup and return null.
			Debug.LogErrorPopup("not exist PackageItemData :" + id);
			return null;
		}
		return packageItemTable[id];
	}

	public ISO8Set GetISO8Set(int setId)
	{
		if (false == iso8SetTable.ContainsKey(setId))
		{
			return null;
		}
		
		return iso8SetTable[setId];
	}

	private int GetISO8SetBuffID(int setId)
	{
		if (false == iso8SetTable.ContainsKey(setId))
		{
			return -1;
		}
		return iso8SetTable[setId].buffGroupID;
	}
	
	public ISO8SetBuff GetISO8SetBuff(int setId)
	{
		// The set's buffGroupID selects the buff list; an unknown set gives -1 as the lookup key.
		int buffId = GetISO8SetBuffID(setId);
		if (false == iso8SetBuffTable.ContainsKey(buffId))
		{
			return null;
		}
		
		int size = iso8SetBuffTable[buffId].Count;
		if(1 > size) { return null; }
		
		// Without a grade sum, the last entry of the list is returned.
		return iso8SetBuffTable[buffId][size-1];
	}

	public ISO8SetBuff GetISO8SetBuff(int setId, int sumGrade)
	{
		int buffId = GetISO8SetBuffID(setId);
		if (false == iso8SetBuffTable.ContainsKey(buffId))
		{
			return null;
		}
		
		
		int size = iso8SetBuffTable[buffId].Count;
		for(int i = 0; i < size; ++i)
		{
			// The first buff whose inclusive gradeSumMin..gradeSumMax range holds sumGrade wins.
			// With ranges 0-9 and 10-19, a sum of 12 falls in the second.
			if (iso8SetBuffTable[buffId][i].gradeSumMin <= sumGrade &&
			    iso8SetBuffTable[buffId][i].gradeSumMax >= sumGrade)
			{
				return iso8SetBuffTable[buffId][i];
			}
		}
		
		return null;
	}
	
	public BestConditionData GetBestConditionData(int level)
	{
		// level is 1-based, so level 1 reads index 0; levels past the list return null.
		int idx = level - 1;
		if (bestConditionList.Count > idx)
		{
			return bestConditionList[idx];
		}
		return null;
	}

	private List<ShopPromotionData> _shopPromotionData = null;
	public List<ShopPromotionData> shopPromotionData
	{
		get
		{
			if (_shopPromotionData == null)
			{
				_shopPromotionData = new List<ShopPromotionData>();
				ShopPromotionData.LoadCSV("text/data/SHOP_PROMOTION.csv", ref _shopPromotionData);
			}
			return _shopPromotionData;
		}
	}

	public List<PVPLeagueData> pvpLeagueData;

	public PackageItemData GetPackageItemByIncludeItem(REWARD_TYPE type, int value)
	{
		Dictionary<int, PackageItemData>.Enumerator iter = packageItemTable.GetEnumerator();
		while (iter.MoveNext())
		{
			// The first package in enumeration order whose contents include the reward type and
			// value.
			if (iter.Current.Value.IsInclude(type, value) == true)
			{
				return iter.Current.Value;
			}
		}
		return null;
	}

	public void UpdateShopData(UpdateShopTableDelegate updateShopTableDelegate, bool enterShop = false)
	{
		this.updateShopTableDelegate = updateShopTableDelegate;
		
		// The cached shop is reused only when not entering the shop, CheckRemainTime returns false
		// and Global.me.rotationGoods has not expired; the callback then runs at once. Otherwise
		// the goods list is requested with the current version.
		if (false == enterShop && false == shopRefreshTimer.CheckRemainTime() && false == Global.me.rotationGoods.IsExpire())
		{
			OnShopDataUpdated();
		}
		else
		{
			Global.packetTransfer.GetGoodsList(this.gameObject, shopVersion, enterShop);	
		}
	}
	
	public void ForceUpdateShopData(UpdateShopTableDelegate updateShopTableDelegate, string errorCode, bool enterShop = false)
	{
		this.updateShopTableDelegate = updateShopTableDelegate;		
		this.enterShop = enterShop;

		// The popup gets this object and the name ForceUpdateShopData_internal as its OK target,
		// so the request is sent only after the player confirms.
		Global.popup.ShowOk(Localization.Get("ERR_"+errorCode), this.gameObject, "ForceUpdateShopData_internal", NGUIText.Alignment.Automatic);
	}
	
	public void ForceUpdateShopData(UpdateShopTableDelegate updateShopTableDelegate, bool enterShop = false)
	{
		this.updateShopTableDelegate = updateShopTableDelegate;
		this.enterShop = enterShop;

		ForceUpdateShopData_internal();
	}

	public void ForceUpdateShopData_internal()
	{
		Global.packetTransfer.GetGoodsList(this.gameObject, shopVersion, enterShop);
		// Cleared after sending so later requests don't carry it.
		enterShop = false;
	}
	
	public void OnShopDataUpdated()
	{
		if (updateShopTableDelegate != null)
		{
			// Cleared after the call so each stored callback runs once.
			updateShopTableDelegate();
			updateShopTableDelegate = null;
		}
	}
	
	private void OnGetGoodsListOk_(string text)
	{
		// Default goods and shopVersion come from the response, then the rotation list is
		// requested; OnGetRotationGoodsListOk_ finishes the refresh.
		ShopItemData.LoadJson(text, ref defaultShopTable_, ref shopVersion, true);

		Global.packetTransfer.GetRotationGoodsList(this.gameObject);

		//컨디션 샵 데이터를 갱신
		Global.db.ClearConditionShop(CALL_TYPE.ENTER_SHOP);

		// The ENTER_SHOP condition entries were cleared above, before this scan adds the new ones
		// found under popup.
		JsonReader reader = new JsonReader(text);
		// Scans every property name in the response; each known name hands the reader to its
		// loader, which consumes that value.
		while(reader.Read())
		{
			if (reader.Token != JsonToken.PropertyName) { continue; }
			
			string propName = JsonUtil.GetPropertyName(reader);

			if(propName.Equals("popup"))
			{
				LoadConditionShopData(reader, CALL_TYPE.ENTER_SHOP);
			}			
			else if (propName.Equals("salesList"))
			{
				LoadSalesGoodsList(reader);
			}
			else if (propName.Equals("gpsl"))
			{
				LoadGroupBuyingSalesGoodsList(reader);
			}
			else if (propName.Equals("refundList"))
			{
				LoadGroupBuyingRefundList(reader);
			}
			else if (propName.Equals("relayGoodsList"))
			{
				LoadRelayGoodsList(reader);
			}
			else if (propName.Equals("bundle"))
			{
				LoadShopBundleList(reader);
			}
			else if (propName.Equals("freeGiftList"))
			{
				LoadFreeGiftList(reader);
			}
			else if (propName.Equals("relayGroupList"))
			{
				Global.me.myShop.LoadRelayActivatedGroupList(reader);
			}
			else if (propName.Equals("popupList"))
			{
				Global.me.myShop.refreshGoodsManager.LoadRefreshGoodsList(reader);
			}
			else if (propName.Equals("trpg"))		//todayRefreshPopupGroupId
			{
				Global.me.myShop.refreshGoodsManager.LoadTodayRefreshPopupGroupId_normal(JsonUtil.GetValueInt(reader));
			}
			else if (propName.Equals("rpdg"))		//todayRefreshPopupGroupId
			{
				Global.me.myShop.refreshGoodsManager.LoadTodayRefreshPopupGroupId_lowerPrice(JsonUtil.GetValueInt(reader));
			}
		}
	}

	private void OnGetRotationGoodsListOk_(string text)
	{
		RotationGoodsData.LoadGoodsList(text, ref rotateShopTable_);

		// The refresh window restarts only after both halves have arrived, and only then does the
		// caller's callback run.
		ResetGetGoodsList();

		OnShopDataUpdated();
	}
	
	public void ResetGetGoodsList()
	{
		// Opens a window from WWWUtil.recentNow to SHOP_TABLE_REFRESH_TIME later on the shop
		// timer.
		shopRefreshTimer.Setup(WWWUtil.recentNow, WWWUtil.recentNow + SHOP_TABLE_REFRESH_TIME, false);
	}

	public void LoadJsonShopData(JsonReader reader)
	{
		ShopItemData.LoadJson(reader, ref defaultShopTable_);
		
		// Restarts the refresh window, as a completed server refresh does.
		ResetGetGoodsList();
	}

	public void LoadRotationShopData(JsonReader reader)
	{
		RotationGoodsData.LoadGoodsList(reader, ref rotateShopTable_);
	}

	public void LoadLocalShop()
	{
		if (false == loadLocalShop)
		{
			// Local data is read only when ShopItemData accepts the saved version; either way the
			// flag is set, so this is not retried.
			if (true == ShopItemData.EnableParseVersion())
			{
				ShopItemData.LoadLocalJson(ref defaultShopTable_, ref shopVersion);
				
				RelayGoods.LoadPlayerPrefs();

				GroupBuyingRefundData.LoadPlayerPrefs();

				ShopBundleData.LoadPlayerPrefs();

				Global.me.myShop.refreshGoodsManager.LoadFromLocal();

				FreeGiftGoodsData.LoadPlayerPrefs(ref freeGiftList);
			}		
			loadLocalShop = true;
		}
	}

	public void SaveLocalShop()
	{
		// Saves the default goods with their version for LoadLocalShop to read back.
		ShopItemData.SaveJson(defaultShopTable_, shopVersion);
	}

	public void ClearConditionShop(CALL_TYPE callType)
	{
		// Clears the first two POPUP_TYPE values, 0 and 1, for this call type.
		for (int i = 0; i < 2; i++)
		{
			ClearConditionShop(callType, (POPUP_TYPE)i);
		}
	}

	public void ClearConditionShop(CALL_TYPE callType, POPUP_TYPE popupType)
	{
		// Removes at most one entry, the first whose call type and popup type both match. If none
		// matches, removeIdx stays 0 and Remove is called with key 0.
		Dictionary<int, ConditionShopData>.Enumerator enuner = conditionShop.GetEnumerator();
		int removeIdx = 0;
		while(enuner.MoveNext())
		{
			if (enuner.Current.Value.callType == callType)
			{
				if (enuner.Current.Value.popupType == popupType)
				{
					removeIdx = enuner.Current.Key;
					break;
				}
			}
		}
		conditionShop.Remove(removeIdx);
	}
	public void LoadConditionShopData(JsonReader reader, CALL_TYPE callType, POPUP_TYPE popupType)
	{
		ConditionShopData data = new ConditionShopData();
		while(reader.Read())
		{
			// Reads properties until the object closes, then stores the entry under its parsed id;
			// Dictionary.Add throws if that id is already present.
			if (JsonUtil.IsObjectEndToken(reader))	{	break;	}
			if (!JsonUtil.IsPropertyToken(reader))	{	continue;}
			data.LoadJson(reader);
		}
		data.callType = callType;
		data.popupType = popupType;		
		conditionShop.Add(data.id, data);
	}

	public void LoadConditionShopData(JsonReader reader, CALL_TYPE callType)
	{
		while(reader.Read())
		{
			if (JsonUtil.IsObjectEndToken(reader))	{	break;	}
			if (!JsonUtil.IsPropertyToken(reader))	{	continue;}
			
			string propName = JsonUtil.GetPropertyName(reader);
			// npop holds the default popup and rpop holds the refresh popup.
			if(propName.Equals("npop"))
			{
				LoadConditionShopData(reader, callType, POPUP_TYPE.DEFAULT);
			}
			else if(propName.Equals("rpop"))
			{
				LoadConditionShopData(reader, callType, POPUP_TYPE.REFRESH);
			}
		}
	}

	//////////////////////////////////////////////////////////
	//							에그							//
	//////////////////////////////////////////////////////////
	public void ClearRandomPickTable()
	{
		// The table is count-guarded, so the next read after this clear reloads RANDOM_PICK.
		randomPickTable.Clear();
	}

	public List<RewardData> GetRandomPickList(int pickId)
	{
		if (randomPickTable.ContainsKey(pickId))
		{
			return randomPickTable[pickId].rewards;
		}
		return null;
	}

	//EggTable별 랜덤 뽑기
	public RewardData GetRandomPick(int pickId)
	{
		List<RewardData> rewards = GetRandomPickList(pickId);
		if (null != rewards && rewards.Count > 0)
		{
			// The index is the random int modulo the count, so with 4 rewards a value of 10 picks
			// index 2.
			int randomIndex = (CommonUtil.GetRandomInt()) % rewards.Count;
			return rewards[randomIndex];
		}
		return null;
	}

	//////////////////////////////////////////////////////////
	//							다이얼로그						//
	//////////////////////////////////////////////////////////
	public DialogGroupData GetDialogGroupData(int stageId, DIALOG_POINT point)
	{
		// An unknown stage id still searches, with chapter -1 and type None.
		StageData stageData = Global.db.GetStageData(stageId);
		int chapter = -1;
		STAGE_TYPE stageType = STAGE_TYPE.None;
		if (null != stageData)
		{
			chapter = stageData.chapter;
			stageType = stageData.stageType;
		}

		for(int i = 0; i < dialogGroupList.Count; ++i)
		{
			DialogGroupData data = dialogGroupList[i];
			// The first group for this dialog point whose IsContain accepts the stage wins.
			if(data.point != point)
			{
				continue;
			}

			if (data.IsContain(stageId, chapter, stageType))
			{
				return data;
			}
		}
		
		return null;
	}

	public DialogGroupData GetDialogGroupData(int groupId)
	{
		for(int i = 0; i < dialogGroupList.Count; ++i)
		{
			DialogGroupData data = dialogGroupList[i];
			// The first group in list order with that id, or null.
			if (data.groupId == groupId)
			{
				return data;
			}
		}
		return null;
	}

	public void GetDialogGroupList(int stageId, ref List<DialogGroupData> list)
	{
		StageData stageData = Global.db.GetStageData(stageId);
		int chapter = -1;
		STAGE_TYPE stageType = STAGE_TYPE.None;
		if (null != stageData)
		{
			chapter = stageData.chapter;
			stageType = stageData.stageType;
		}
		
		for(int i = 0; i < dialogGroupList.Count; ++i)
		{
			DialogGroupData data = dialogGroupList[i];

			if (data.IsContain(stageId, chapter, stageType))
			{
				list.Add(data);
			}
		}
	}

	public bool IsDialog(int stageId)
	{
		StageData stageData = Global.db.GetStageData(stageId);
		int chapter = -1;
		STAGE_TYPE stageType = STAGE_TYPE.None;
		if (null != stageData)
		{
			chapter = stageData.chapter;
			stageType = stageData.stageType;
		}
		
		for(int i = 0; i < dialogGroupList.Count; ++i)
		{
			DialogGroupData data = dialogGroupList[i];
			
			if (data.IsContain(stageId, chapter, stageType))
			{
				return true;
			}
		}
		return false;
	}

	//dimensionShopTable에서 slot 인덱스로 개방된 슬롯의 레벨 (예: Slot 2는 0~1 인덱스 노출설정 되므로 level 3)을 가져옴
	public int GetOpenLevelDimensionShopSlot(int slot)
	{
		Dictionary<int, DimensionShopData>.ValueCollection.Enumerator iter = dimensionShopTable.Values.GetEnumerator();
		while(iter.MoveNext())
		{
			// Rows are taken in enumeration order; the first level whose goodsCount exceeds the
			// slot index is the one that opens it, so slot index 2 needs goodsCount 3. Returns 0
			// if no level opens the slot.
			if( slot < iter.Current.goodsCount )
			{
				return iter.Current.level;
			}
		}
		return 0;
	}

	public void GetAbilityString(SHIELD_LAB type, int level, int index, out string abilType, out string abilValue)
	{
		abilType = string.Empty;
		abilValue = string.Empty;
		// Index 0 selects the first ability line and any other index the second. Warp and
		// converter have only a first line, and missing levels leave both strings empty.
		switch(type)
		{
		case SHIELD_LAB.ANTIMATTER_GENERATOR: if (Global.db.antimatterGeneratorTable.ContainsKey(level)) {
				if (index == 0) {
					abilType = Localization.Get("POPUP_MACHINE_ANTIMATTER_ABIL_1");
					abilValue = Global.db.antimatterGeneratorTable[level].productAmount.ToString();
				}else{
					abilType = Localization.Get("POPUP_MACHINE_ANTIMATTER_ABIL_2");
					abilValue = Global.db.antimatterGeneratorTable[level].maxAmount.ToString();
				}
			} break;
		case SHIELD_LAB.DIMENSION_SHIFTING: if (Global.db.dimensionShiftingTable.ContainsKey(level)) {
				if (index == 0) {
					abilType = Localization.Get("POPUP_MACHINE_WARP_ABIL_1");
					abilValue = DimensionShiftingData.GetEnableMissionCount(level).ToString();
				}
			} break;
		case SHIELD_LAB.CONVERTER: ShieldLabConvertData data = Global.db.GetShieldLabConvertData(SHIELDCONVERTER_TYPE.Biometrics, level);
			if (null != data && index == 0 ) {
				abilType = Localization.Get("POPUP_MACHINE_BIOMETRICS_ABIL_1");
				abilValue = data.convertCount.ToString();
			} break;
		case SHIELD_LAB.DIMENSION_SHOP: if (Global.db.dimensionShopTable.ContainsKey(level)) {
				if (index == 0) {
					abilType = Localization.Get("POPUP_MACHINE_ITEMSTORE_ABIL_1");
					abilValue = Global.db.dimensionShopTable[level].goodsCount.ToString();
				}else{
					abilType = Localization.Get("POPUP_MACHINE_ITEMSTORE_ABIL_2");
					abilValue = Global.db.dimensionShopTable[level].TimeString;
				}
			} break;
		}
	}

	public VIPData GetVIPDataHasAbility(ABILITY abil)
	{
		// The first VIP row whose benefits include the ability.
		foreach(VIPData data in vipList)
		{
			if (data.benefitTable.ContainsKey(abil) == true)
			{
				return data;
			}
		}
		
		return null;
	}

	public bool GetVipDataHasItemType(AbilityGroupData info, ITEM_TYPE item_type)
	{
		// param[0] of the ability group is used as a random pick id, and a single random reward is
		// drawn, so repeated calls can give different answers.
		RewardData rewardData = Global.db.GetRandomPick((int)info.param[0]);
		
		if(rewardData != null)
		{
			ItemData itemData = Global.db.GetItemData(rewardData.value);
			
			if (itemData != null && itemData.itemType == item_type)
			{
				return true;
			}
		}
		
		return false;
	}
	
	//사용한 돈기준으로 vip레벨을 리턴한다
	public int GetVipLevelByConsumption(int consumption)
	{
		int vipLevel = 0;
		
		// Keeps the level of the last row whose requirement is met. With requirements 0, 100 and
		// 500 for levels 0, 1 and 2 in that order, a consumption of 300 gives level 1.
		foreach (VIPData vipdata in vipList)
		{
			if (vipdata.requiredCashConsumption <= consumption)
			{
				vipLevel = vipdata.level;
			}
		}
		
		return vipLevel;
	}

	//VIP등급에 필요한 소비기준 
	public int GetVipRequiredConsumptionByLevel(int Level)
	{
		foreach (VIPData vipdata in vipList)
		{
			if (vipdata.level == Level)
			{
				return vipdata.requiredCashConsumption;
			}
		}
		
		// 0 when no row has that level.
		return 0;
	}

	
	//소환의 집.테이블 데이터 검색
	public void GetSummonDataWithSummonGroupId(int summonGroupId, ref Dictionary<int, List<SummonData>> dicSummonDataList)
	{
		for(int i=0; i < summonTable.Count; i++)
		{
			if(summonTable[i].groupId == summonGroupId)
			{
				// Creates the group's list on first use and appends to any list already in the
				// caller's dictionary.
				if(dicSummonDataList.ContainsKey(summonTable[i].groupId) == false)
				{
					dicSummonDataList[summonTable[i].groupId] = new List<SummonData>();
				}

				dicSummonDataList[summonTable[i].groupId].Add(summonTable[i]);
			}
		}
	}

	//수량 제한 상품
	public void LoadSalesGoodsList(JsonReader reader)
	{
		SalesGoods.LoadJson(reader, ref salesList_);
	}
	
	public void LoadGroupBuyingSalesGoodsList(JsonReader reader)
	{
		SalesGoods.LoadJson(reader, ref refundSalesList_);
	}
	
	public void LoadGroupBuyingRefundList(JsonReader reader)
	{
		// Parsed refund tiers are saved to PlayerPrefs so LoadLocalShop can restore them.
		GroupBuyingRefundData.LoadJson(reader, ref groupBuyingRefundList_);
		GroupBuyingRefundData.SavePlayerPrefs();
	}

	public void LoadShopBundleList(JsonReader reader)
	{
		// Saved to PlayerPrefs after parsing, for the same local restore.
		ShopBundleData.LoadJson(reader, ref shopBundleList);
		ShopBundleData.SavePlayerPrefs();
	}

	public void LoadFreeGiftList(JsonReader reader)
	{
		FreeGiftGoodsData.LoadJson(reader, ref freeGiftList);
	}
	
	public int GetSales(int goodsId)
	{
		SalesGoods data = salesList_.Find( (SalesGoods d) => {
			return d.goodsId == goodsId;
		});

		// 0 when the goods has no sales row.
		return (null == data) ? 0 : data.sales;
	}
	
	// 공동구매 판매 수: group-buying goods are the refund goods.
	public int GetGroupBuyingSalesCount(int goodsId)
	{
		return GetRefundSales(goodsId);
	}

	public int GetRefundSales(int goodsId)
	{
		SalesGoods data = refundSalesList_.Find( (SalesGoods d) => {
			return d.goodsId == goodsId;
		});
		
		return (null == data) ? 0 : data.sales;
	}
	
	//---------------- 함대 주간 정보 테이블
	public AllianceWarWeeklyConditionData GetAllianceWarWeeklyCondition(int dayOfWeek)
	{
		if (allianceWarWeeklyConditionTable.ContainsKey(dayOfWeek))
		{
			return allianceWarWeeklyConditionTable[dayOfWeek];
		}
		return null;
	}
	
	public StepEffectHeroData GetStepEffectHeroData(int groupId)
	{
		if( !stepEffectTable.ContainsKey( groupId ) )
		{
			return null;
		}
		
		return stepEffectTable[ groupId ];
	}
	
	public List<GroupBuyingRefundData> GetGroupBuyingRefundList(int goodsId)
	{
		List<GroupBuyingRefundData> ret = new List<GroupBuyingRefundData>();
		foreach(GroupBuyingRefundData data in groupBuyingRefundList_)
		{
			if(data.goodsId == goodsId)
			{
				ret.Add(data);
			}
		}
		return ret;
	}

	public bool IsGroupBuying(int goodsId)
	{
		return (null != groupBuyingRefundList_.Find( (GroupBuyingRefundData d) => {
			return d.goodsId == goodsId;
		}));
	}
	
	public GroupBuyingRefundData GetCurrentGroupBuyingRefund(int goodsId, int buyerNum)
	{
		// Scans from the end and returns the last listed tier whose buyerNum is at most the buyer
		// count. With tiers 10, 50 and 100 and 60 buyers, the 50 tier is returned.
		for (int i = groupBuyingRefundList_.Count - 1; i >= 0; --i)
		{
			if(groupBuyingRefundList_[i].goodsId != goodsId)
			{
				continue;
			}
			
			if(groupBuyingRefundList_[i].buyerNum <= buyerNum)
			{
				return groupBuyingRefundList_[i];
			}
		}
		return null;
	}

	public bool IsFreeGift(int goodsId)
	{
		return freeGiftList.Exists( (FreeGiftGoodsData d) => {
			return d.goodsId == goodsId;
		}) ;
	}

	public List<FreeGiftGoodsData> GetFreeGiftList(int goodsId)
	{
		return freeGiftList.FindAll( (FreeGiftGoodsData d) => {
			return d.goodsId == goodsId;
		});
	}

	public List<FreeGiftGoodsData> GetCurrentBuyFreeGiftList(int goodsId, int buyNum)
	{
		// Gifts for this goods whose buyerNum is at or below buyNum.
		return freeGiftList.FindAll( (FreeGiftGoodsData d) => {
			return d.goodsId == goodsId && d.buyerNum <= buyNum;
		});
	}

	//randomPickTable
	public List<RandomOptionData> GetRandomOptionDataWithOptionGroup( int optionGroup )
	{
		// MultiMap indexer; GetRandomOptionSkillId treats a null result as having no options.
		return randomOptionTable[ optionGroup ];
	}

	//optionGroupId로 체인스킬 
	public int GetRandomOptionSkillId( int optionGroup )
	{
		int skillId = 0;
		List<RandomOptionData> lstOption = GetRandomOptionDataWithOptionGroup( optionGroup );
		if( null == lstOption )
		{
			return skillId;
		}

		for ( int i = 0, size = lstOption.Count; i < size; ++i )
		{
			RandomOptionData opData = lstOption[ i ];
			if( null == opData )
			{
				continue;
			}
			
			// The first option of type 0 or 99999 supplies the skill id; 0 if none does.
			if( opData.type == 0 || opData.type == 99999 )
			{
				skillId = opData.skillId;
 				break;				
			}
		}

		return skillId;
	}
	
	public EquipSpecialEnhanceData GetEquipSpecialEnhanceData(ITEM_TYPE ItemType, int grade)
	{
		var enumerator = EquipSpecialEnhanceTable.Values.GetEnumerator();
		while(enumerator.MoveNext())
		{
			if( enumerator.Current.itemType == ItemType && enumerator.Current.grade == grade )
			{
				return enumerator.Current;
			}
		}
		
		return null;
	}
	
	//특수강화 무기 계산용 데이터. 강화단계 +1의 데이터를 리턴
	public EquipSpecialEnhanceData GetEquipSpecialNextEnhanceData(ITEM_TYPE ItemType, int grade)
	{
		// Null at the maximum enhance level. Grade 0 is treated as 1, so grades 0 and 1 both
		// return grade 2 data.
		if (grade == Global.constant.EquipSpecialMaxEnhanceLevel)
		{
			return null;
		}
		
		if( grade == 0 )
		{
			grade = 1;
		}

		var enumerator = EquipSpecialEnhanceTable.Values.GetEnumerator();
		while(enumerator.MoveNext())
		{
			if( enumerator.Current.itemType == ItemType && enumerator.Current.grade == grade + 1 )
			{
				return enumerator.Current;
			}
		}
		
		return null;
	}
	
	//RANKUP_COMPOSE

	//교배
	
	public RankUpComposeData GetRankupComposeDataWithItemID(int itemID)
	{
		for (int i = 0, max = rankupComposeTable.Count; i < max; ++i)
		{
			if (rankupComposeTable[i].itemID == itemID)
			{
				return rankupComposeTable[i];
			}
		}
		
		return null;
	}	

	public void Ability_ApplyOtherByTarget_AddData(int abilityGroupId, ApplyOtherByTarget data)
	{
		// The first registration wins; a second one for the same group is logged and dropped.
		if ( abilityApplyOtherByTarget.ContainsKey(abilityGroupId) == true)
		{
			Debug.LogError("ApplyOtherByTarget Data error!!, abilityGroupId = " + abilityGroupId, LogFilter.SYSTEM);
			return;
		}
		
		abilityApplyOtherByTarget.Add(abilityGroupId, data);
	}

	public ApplyOtherByTarget Ability_ApplyOtherByTarget_GetData(int abilityGroupId)
	{
		if ( abilityApplyOtherByTarget.ContainsKey(abilityGroupId) == true)
		{
			return abilityApplyOtherByTarget[abilityGroupId];
		}
		return null;
	}

	public ShopBundleData GetShopBundle(int id)
	{
		return shopBundleList.Find(d => d.bundleId == id);
	}

	public List<ShopItemData> GetGoodsDataListWithBundleId(int bundleId)
	{
		var iter = Global.db.shopTable.GetEnumerator();

		List<ShopItemData> result = new List<ShopItemData>();
		
		while(iter.MoveNext())
		{
			ShopItemData data = iter.Current.Value;

			// Skips goods of other bundles and goods that CheckDisable rejects; the bundle's
			// comparer orders the result only when it holds two or more goods.
			if(data.bundleID != bundleId) { continue; }
			if(data.CheckDisable()) { continue; }
			result.Add(data);
		}
		
		if(result.Count > 1)
		{
			ShopBundleData bundleData = GetShopBundle(bundleId);
			if(null != bundleData)
			{
				result.Sort(bundleData.SortCompare);
			}
		}
		
		return result;
	}

	//BUNDLE_EACH
	public static bool LoadBundleEachCSV(string path, ref Dictionary<string, string> table)
	{
		// Returns false and logs when the asset can't be loaded.
		TextAsset csv = AssetBundleLoader.Load<TextAsset>(path);

		if( null == csv )
		{
			Debug.LogError("LoadBundleEachCSV Fail filename(" + path + ")", LogFilter.SYSTEM);
			return false;
		}
		
		return LoadBundleEachCSVWithText(csv.text, ref table);
	}
	
	//csv
	public static bool LoadBundleEachCSVWithText(string text, ref Dictionary<string, string> table )
	{
		// Always replaces the table with a new dictionary; Add throws on a repeated file name.
		table = new Dictionary<string, string>();
		
		CSVReadValue csvReadValue = new CSVReadValue();
		CSVLoader csvLoader = new CSVLoader();
		csvLoader.LoadFromString(ref csvReadValue, text);

		while(!csvReadValue.IsEOF())
		{
			string fileName = csvReadValue.GetValue(0,false);
			string localKey = csvReadValue.GetValue(1,false);
			
			table.Add( fileName, localKey );
			csvReadValue.MoveNext();
		}
		
		return true;
	}

	public RaidSetData GetRaidSetData(int raidId)
	{
		if( RaidSet.ContainsKey(raidId) )
		{
			return RaidSet[raidId];
		}
		return null;
	}
	
	public void AppendRaidSetDataToList(ref List<RaidSetData> dataList )
	{
		Dictionary<int, RaidSetData>.Enumerator iter = RaidSet.GetEnumerator();
		while(iter.MoveNext())
		{
			dataList.Add(iter.Current.Value);
		}
	}

	public InfluenceWarData GetInfluenceWar(int id)
	{
		return influenceWarTable.Find(d => d.id == id);
	}
	
	public List<InfluenceWarRewardData> GetInfluenceWarRewards(int id, InfluenceWarRewardData.Type t)
	{
		List<InfluenceWarRewardData> retVal = new List<InfluenceWarRewardData>();
		
		foreach(InfluenceWarRewardData data in influenceWarRewardTable)
		{
			if(data.eventId != id) { continue; }
			if(data.type != t) { continue; }
			
			retVal.Add(data);
		}
		
		return retVal;
	}

	public RaidDifficultyData GetRaidDiffcultData(int raidId, int currentKillCount = 0)
	{
		if( RaidDiffcult.ContainsKey(raidId) )
		{
			RaidDifficultyData retData = null;
			List<RaidDifficultyData> dataList = RaidDiffcult[raidId];
			// Returns the first level whose killcount reaches the current count, or the last level
			// if none does. With killcounts 10, 20 and 30, a current count of 15 gives the 20 row
			// and 40 gives the 30 row.
			for(int i=0;i< dataList.Count;i++)
			{
				retData = dataList[i];
				
				if( retData.killcount >= currentKillCount )
				{
					break;
				}
			}
			return retData;
		}
		return null;
	}

	public int GetRaidId(int stageId)
	{
		var iter = RaidDiffcult.GetEnumerator();
		while(iter.MoveNext())
		{
			List<RaidDifficultyData> dataList = iter.Current.Value;
			for(int i=0;i<dataList.Count;i++)
			{
				// The raid whose difficulty list includes the stage; -1 otherwise.
				if( dataList[i].stageId == stageId )
				{
					return iter.Current.Key;
				}
			}
		}
		
		return -1;
	}
	
	public int GetInfluenceWarPoint(int influenceWarId, STAGE_TYPE stageType)
	{
		foreach(InfluenceWarPointData data in influenceWarPointTable)
		{
			if(data.eventId != influenceWarId) { continue; }
			if(data.stageType != stageType) { continue; }
			
			// The first point row for this event and stage type; 0 if none.
			return data.point;
		}
		
		return 0;
	}

	public TutorialData GetTutorialData(int step)
	{
		//튜토리얼은 각 스텝이 하나의 데이터이다. 미션과 달리 0번부터 시작함.
		if(tutorialTable.ContainsKey(step))
		{
			return tutorialTable[step];
		}
		
		return null;
	}
	
	public List<int> GetGrowingGuideGroupList()
	{
		List<int> groupIdList = new List<int>();
		
		foreach(GrowingGuideData data in growingGuideList)
		{
			// Group ids in first-seen order, each listed once.
			if(groupIdList.Contains(data.group) == false)
			{
				groupIdList.Add(data.group);
			}
		}
		
		return groupIdList;
	}
	
	public int GetGrowingGuideIdWithGroup(int group)
	{
		foreach(GrowingGuideData data in growingGuideList)
		{
			if(data.group == group)
			{
				return data.id;
			}
		}
		
		return 0;
	}
	
	public GrowingGuideData GetGrowingGuide(int id)
	{
		return growingGuideList.Find(d => d.id == id);
	}
	
	public List<GrowingGuideData> GetGrowingGuideWithGroup(int group)
	{
		return growingGuideList.FindAll(d => d.group == group);
	}

	public ShieldLabConvertData GetShieldLabConvertData(SHIELDCONVERTER_TYPE type, int level)
	{
		return shieldLabConvertTable.Find(d => d.converterType == type && d.level == level);
	}
	
	public List<TournamentBuffData> GetTournamentBuffList(int voteCount)
	{
		List<TournamentBuffData> retValue = new List<TournamentBuffData>();
		
		foreach(TournamentBuffData data in Global.db.tournamentBuffTable)
		{
			// Only rows of Global.tournament's current buff group count, and each one whose
			// voteCount has been reached is included.
			if(Global.tournament.buffGroupId != data.groupId) { continue; }
			
			if(voteCount >= data.voteCount)
			{
				retValue.Add(data);
			}
		}
		
		return retValue;
	}
	
	public List<TournamentRewardData> GetTournamentRewardList(TOURNAMENT_REWARD_RANK_TYPE type)
	{
		List<TournamentRewardData> retValue = new List<TournamentRewardData>();
		
		foreach(TournamentRewardData data in tournamentRewardTable)
		{
			// Only rows of Global.tournament's current reward group with the requested rank type
			// are returned.
			if(Global.tournament.rewardGourpId != data.groupId) { continue; }
			
			if(data.rankType == type)
			{
				retValue.Add(data);
			}
		}
		
		return retValue;
	}

	//-----------------------------
	//COMICS_CARD_CHANGE_2
	//-----------------------------
	List<CardQualityData> comicsCardQualityDataTable = new List<CardQualityData>();
	public List<CardQualityData> ComicsCardQualityDataTable
	{
		get
		{
			// LoadDB may already have filled this table.
			if (0 == comicsCardQualityDataTable.Count)
			{
				CardQualityData.LoadCSV("text/data/CARD_QUALITY.csv", ref comicsCardQualityDataTable);
			}
			
			return comicsCardQualityDataTable;
		}
	}

	List<ABILITY> comicsCardAvailableAbilityTable = new List<ABILITY>();
	public List<ABILITY> ComicsCardAvailableAbilityTable
	{
		get
		{
			if (0 == comicsCardAvailableAbilityTable.Count)
			{
				CardAvailableAbilityData.LoadCSV("text/data/CARD_AVAILABLE_ABILITY.csv", ref comicsCardAvailableAbilityTable);
			}

			return comicsCardAvailableAbilityTable;
		}
	}

	public List<CardQualityData> GetComicsCardOptionGroupIds(int qualityId)
	{
		return ComicsCardQualityDataTable.FindAll( (CardQualityData d) => {
			return d.id == qualityId;	});
	}
	
	public int GetComicsCardOptionGroupId(int qualityId, int quality, int grade)
	{
		CardQualityData data = ComicsCardQualityDataTable.Find( (CardQualityData d) => {
			return d.id == qualityId && d.quality == quality;});
		
		// grade is 1-based, so grade 1 reads optionGroupIds[0]; a missing row or an out-of-range
		// grade gives -1.
		if (null == data || false == data.optionGroupIds.Valid(grade-1))
		{
			return -1;
		}
		
		return data.optionGroupIds[grade-1];
	}
	
	//재료카드의 퀄리티 아이디와 옵션그룹id를 알고 grade를 찾는다.
	public int GetGradeFromCardQualityData(int qualityId, int randomOptionGroupId)
	{
		int result = -1;
		List<CardQualityData> list = ComicsCardQualityDataTable;
		// Inverse of GetComicsCardOptionGroupId: the option group's position plus 1. The inner
		// break ends only that row's scan, so when several rows share the quality id, the last
		// match found wins.
		for (int i = 0, max = list.Count; i < max; ++i)
		{
			CardQualityData data = list[i];
			if (null == data || data.id != qualityId) { continue; }
			
			for (int j = 0, j_max = data.optionGroupIds.Count; j < j_max; ++j)
			{
				if (data.optionGroupIds[j] == randomOptionGroupId)
				{
					result = j + 1;
					break; //for
				}
			}
		}
		
		return result;
	}
	//-----------------------------
	
	//-----------------------------
	//COMICS_CARD_PRICE
	//-----------------------------
	BetterDictionary<int, CardPriceData> comicsCardPriceDataTable = new BetterDictionary<int, CardPriceData>();
	public BetterDictionary<int, CardPriceData> ComicsCardPriceDataTable
	{
		get
		{
			if ( 0 == comicsCardPriceDataTable.Count)
			{
				CardPriceData.LoadCSV("text/data/CARD_PRICE.csv", ref comicsCardPriceDataTable);
			}
			
			return comicsCardPriceDataTable;
		}
	}

	public int GetComicsCardUpgradeGoldPrice(int grade)
	{
		BetterDictionary<int, CardPriceData> tableData = ComicsCardPriceDataTable;
		// -1 marks a grade missing from the price table; the other price getters below follow the
		// same rule.
		if (false == tableData.ContainsKey(grade))
		{
			return -1;
		}
		
		return tableData[grade].upgradeGoldPrice;
	}
	
	public int GetComicsCardConvertGoldPrice(int grade)
	{
		BetterDictionary<int, CardPriceData> tableData = ComicsCardPriceDataTable;
		if (false == tableData.ContainsKey(grade))
		{
			return -1;
		}
		
		return tableData[grade].convertGoldPrice;
	}

	public int GetComicsCardUnequipCashPrice(int grade)
	{
		BetterDictionary<int, CardPriceData> tableData = ComicsCardPriceDataTable;
		if (false == tableData.ContainsKey(grade))
		{
			return -1;
		}
		
		return tableData[grade].unequipCashPrice;
	}

	public int GetComicsCardUpgradeMaterialCount(int grade)
	{
		BetterDictionary<int, CardPriceData> tableData = ComicsCardPriceDataTable;
		if (false == tableData.ContainsKey(grade))
		{
			return -1;
		}
		
		return tableData[grade].upgradeMaterialCount;
	}
	//-----------------------------

	public GameObject GetCharacterObject(int characterId, CHARACTER_TYPE charType, Vector3 position, Quaternion rotation)
	{
		GameObject prefab = GetCharacterPrefab(characterId, charType);
		if (null == prefab){
			Debug.LogErrorPopup("prefab null characterId : " + characterId + ", charType : " + charType);
			return null;	}

		// A new instance of the loaded prefab at the given position and rotation.
		GameObject retObj = Instantiate(prefab, position, rotation) as GameObject;
		return retObj;
	}

	public GameObject GetCharacterPrefab(int characterId, CHARACTER_TYPE charType)
	{
		string prefabName = GetCharacterPrefabName(characterId, charType);
		return GetCharacterPrefab(prefabName);		
	}

	public GameObject GetCharacterPrefab(string prefabName)
	{
		if(string.IsNullOrEmpty(prefabName))
		{
			Debug.LogError("[E] GetCharacterPrefab : prefabName null!", LogFilter.SYSTEM);
			return null;
		}
		// Prefabs are loaded from the bundle path monster/ai/ followed by the name and .prefab.
		string prefabPath = "monster/ai/" + prefabName + ".prefab";
		GameObject prefab = AssetBundleLoader.Load<GameObject>(prefabPath);
			
		if(null == prefab){
			Debug.LogError("[E] GetCharacterPrefab : prefab doesn't exist ("+prefabPath+")", LogFilter.SYSTEM);
		}
		return prefab;
	}

	public string GetCharacterPrefabName(int characterId, CHARACTER_TYPE charType)
	{
		// Monster types read the mob table and all others the hero table; an unknown id logs and
		// yields an empty name, which GetCharacterPrefab then rejects.
		if(CommonUtil.IsMonsterType(charType))
		{
			MobData mobData = GetMobData(characterId);
			if (mobData == null) {
				Debug.LogError("characterId : " + characterId, LogFilter.SYSTEM);
				return string.Empty;
			}
			return mobData.prefabName;
		}
		else
		{
			HeroData heroData = GetHeroData(characterId);
			if (heroData == null) {
				Debug.LogError("characterId : " + characterId, LogFilter.SYSTEM);
				return string.Empty;
			}
			return heroData.prefabName;
		}
	}

	public string GetPrefabName(int characterId)
	{
		// Ids in the hero table are heroes; any other id is treated as a monster.
		if(heroTable.ContainsKey(characterId))
		{
			return GetHeroData(characterId).prefabName;
		}
		
		return	GetCharacterPrefabName(characterId, CHARACTER_TYPE.Monster);
	}

	public GameObject GetCharacterPrefab(int characterId)
	{
		string prefabName = GetPrefabName(characterId);

		return GetCharacterPrefab(prefabName);
	}

    //--------------------HERO_LIST, HERO_STATUS
	public BetterDictionary<int, HeroData>.ValueCollection GetAllHeroList()
	{
		return heroTable.Values;
	}

	public BetterDictionary<int, MobData>.ValueCollection GetAllMobList()
	{
		return mobTable.Values;
	}

	public bool HasHeroData(int heroId)
	{
		return heroTable.ContainsKey(heroId);
	}
	
	public int GetCharacterGrade(int characterId)
	{
		// The id must be in the hero table.
		HeroData heroData = GetHeroData(characterId);
		return heroData.grade;
	}	
	
	public HeroData GetHeroData(int heroId)
	{
		// Ids of 0 or below return null without a lookup.
		if(heroId <= 0) { return null; }
		if (heroTable.ContainsKey(heroId) == false)
		{
			return null;			
		}
		return heroTable[heroId];
	}
	
	public int HeroGroupIdFromHeroId(int heroId)
	{
		if (heroTable.ContainsKey(heroId))
		{
			return heroTable[heroId].HeroGroupId;
		}
		
		return 0;
	}
	
	public HeroGroupData GetHeroGroupData(int groupId)
	{
		if (heroGroupTable.ContainsKey(groupId))
		{
			return heroGroupTable[groupId];
		}
		return null;
	}
	
	public HeroData GetHeroDataByGroupId(int groupId)
	{
		for (int i = 0, size = heroTable.Count; i < size; i++)
		{
			// The first hero row of the group in Values order, whatever its grade or tier.
			if (heroTable.Values[i].groupId == groupId)
			{
				return heroTable.Values[i];
			}
		}
		return null;
	}

	public HeroData GetHeroDataByGroupIdAndCostumeId(int groupId, int costumeId = 0)
	{
		for (int i = 0, size = heroTable.Count; i < size; i++)
		{
			HeroData data = heroTable.Values[i];
			if (data.groupId == groupId && data.costumeId == costumeId)
			{
				return heroTable.Values[i];
			}
		}
		return null;
	}

	public HERO_CLASS GetHeroClass(int groupId)
	{
		for (int i=0, size=heroTable.Count; i < size; ++i)
		{
			if (heroTable.Values[i].groupId == groupId)
			{
				return heroTable.Values[i].classType;
			}
		}
		// HERO_CLASS.MAX stands for an unknown group.
		return HERO_CLASS.MAX;
	}
	
	//특정 스킬이 다음 단계 스킬인지 검색
	public bool IsNewTierSkill(int skillId)
	{
		for (int i = 0, size = heroTable.Count; i < size; i++)
		{
			HeroData stepData = heroTable.Values[i];
			if (stepData.tier2SkillId == skillId)
			{
				return true;
			}
		}
		return false;
	}

	//each group's first skill
	public void GetFirstSkillIds(int groupId, int costumeId, out int[] skillIds)
	{
		skillIds = null;

		// Starts from the group's grade 1 row with no tier and the given costume.
		HeroData firstData = FindHeroData(groupId, 1, costumeId, TIER.NONE);
		if( firstData == null ){ return; }

		int skillSize = firstData.skillIds.Length;
		skillIds = new int[skillSize];
		for(int i = 0; i < skillSize; ++i)
		{
			int skillId = firstData.skillIds[i];
			
			// Caps the walk at ten steps per skill slot, so 60 for six skills.
			int loop = skillSize * 10;		//skill = 6 -> 60
			// While the slot is empty, moves on to the next hero data until one fills it.
			// firstData keeps its new value for later slots, so the walk never goes back to an
			// earlier form.
			while(--loop > 0 && skillId == 0)
			{
				HeroData nextData = Global.db.NextHeroData(firstData.HeroGroupId, firstData.grade, firstData.costumeId, firstData.TierGrade);
				if(null != nextData)
				{
					firstData = nextData;
					skillId = firstData.skillIds[i];
				}
			}

			skillIds[i] = skillId;
		}
		return;
	}

	public HeroData FindHeroData(int groupId, int grade, int costumeId, TIER tier)
	{
		for (int i = 0, size = heroTable.Count; i < size; i++)
		{
			HeroData data = heroTable.Values[i];
			if (data.Compare(groupId, grade, costumeId, tier))
			{
				return data;
			}
		}
		return null;
	}

	//최초 단계
	//TIER에 관계없이 가장 고등급의 시작 데이터
	//0성에 해당하는 HeroTier테이블 뷰 기준으로 찾아야 함
	public HeroData FindHeroDataByStart(int groupId, int costumeId = -1)
	{
		HeroGroupData heroGroupData = GetHeroGroupData(groupId);
		// The start grade comes from Global.heroList and the start tier from the group row; the
		// group id must exist.
		int startGrade = Global.heroList.GetStartGrade(groupId);
		return FindHeroData(groupId, startGrade, costumeId, heroGroupData.startTier);
	}

	//TIER에 관계없이 가장 저등급의 종료 데이터
	//같은 0성에 해당하는 HeroTier테이블 뷰를 찾아야 함
	public HeroData FindHeroDataByEnd(int groupId, int costumeId = -1, TIER endTier = 0)
	{
		HeroGroupData heroGroupData = GetHeroGroupData(groupId);

		// endTier 0 means the group's own end tier.
		return FindHeroData(groupId, heroGroupData.maxGrade, costumeId, (endTier == 0) ? heroGroupData.endTier : endTier);
	}

	//기존 다음 TIER
	public HeroData NextHeroData(int groupId, int grade, int costumeId, TIER tier)
	{
		HeroGroupData heroGroupData = GetHeroGroupData(groupId);
		// Below the max grade, the next row is one grade up in the same tier; at the max grade it
		// follows nextTierHeroId, and 0 there ends the chain.
		if (heroGroupData.maxGrade != grade)
		{
			return FindHeroData(groupId, grade+1, costumeId, tier);
		}
		HeroData data = FindHeroData(groupId, grade, costumeId, tier);
		if (data.nextTierHeroId != 0)
		{
			return GetHeroData(data.nextTierHeroId);
		}
		
		return null;
	}

	//기존 이전 TIER
	public HeroData PreHeroData(int groupId, int grade, int costumeId, TIER tier)
	{
		HeroGroupData data = GetHeroGroupData(groupId);
		// Mirrors NextHeroData: below the max grade one grade down, at the max grade the same
		// grade one tier lower, and tier 0 ends the chain.
		if (data.maxGrade != grade)
		{
			return FindHeroData(groupId, grade-1, costumeId, tier);
		}
		tier = tier-1;
		if (tier == 0)
		{
			return null;
		}
		return FindHeroData(groupId, grade, costumeId, tier);
	}

	public List<HeroData> GetAllHeroDataListByGroupId(int groupId, int grade, TIER tier)
	{
		List<HeroData> retval = new List<HeroData>();
		for (int i = 0, size = heroTable.Count; i < size; i++)
		{
			HeroData stepData = heroTable.Values[i];
			if (stepData.Compare(groupId, grade, 0, tier))
			{
				retval.Add(heroTable.Values[i]);
			}
		}
		
		return retval;
	}
	
	public HeroData GetHeroDataByHeroId(int heroId)
	{		
		HeroData data = null;
		// There is no break, so with several matches the last one in Values order is returned.
		for (int i = 0, size = heroTable.Count; i < size; i++)
		{
			HeroData stepData = heroTable.Values[i];
			if (stepData.heroId == heroId)
			{
				data = heroTable.Values[i];
			}
		}
		return data;
	}
	
	public HeroData GetHeroDataByHeroMapId(int heroMapId, int grade = -1)
	{
		for (int i = 0, size = heroTable.Count; i < size; i++)
		{
			HeroData data = heroTable.Values[i];
			if (data.heroMapId == heroMapId)
			{
				if(grade == -1 || grade == data.grade)
				{
					return heroTable.Values[i];
				}
			}
		}
		return null;		
	}
	
	public void GetAllHeroListInSceneHeroList(ref List<HeroHaveData> list )
	{
		// Keeps only each group's final form at its max grade and end tier, without a costume,
		// when it is visible or Global.me.GetHeroByGroupId finds the group; Values is scanned from
		// the end.
		for (int i = heroTable.Count - 1; i >= 0; i--)
		{
			var data = heroTable.Values[i];
			var groupData = GetHeroGroupData(data.groupId);

			if(groupData.maxGrade != data.grade) { continue; }
			if(groupData.endTier != data.tier) { continue; }
			if (data.costumeId > 0) { continue; }

			MyHeroInfo myHero = Global.me.GetHeroByGroupId(data.groupId);

			if(data.isVisible || myHero != null)
			{
				HeroHaveData havedHero = new HeroHaveData();
				havedHero.have = (myHero != null);
				havedHero.heroGroupId = data.groupId;
				havedHero.heroClass = data.classType;
				havedHero.newHero = data.IsNew;
				havedHero.tier = data.tier;

				list.Add(havedHero);
			}
		}
	}

	//UI HeroListWindow에서만 사용함.. 전체 리스트 검색 성능 문제 있음
	public HeroData GetHeroDataByCostumeId(int costumeId)
	{
		for (int i = 0, size = heroTable.Count; i < size; i++)
		{
			HeroData heroData = heroTable.Values[i];
			if (heroData.costumeId == costumeId)
			{
				return heroTable.Values[i];
			}
		}
		return null;
	}

	public HeroData GetHeroDataByCostumeId(int costumeId, int heroGroupId, TIER tier = 0 , int heroGrade = 0)
	{
		for (int i = 0, size = heroTable.Count; i < size; i++)
		{
			HeroData heroData = heroTable.Values[i];
			if (heroData.costumeId == costumeId)
			{
				// A heroGroupId of 0 accepts any group, tier 0 accepts any tier, and a heroGrade
				// of 0 or less accepts any grade.
				if (heroGroupId != 0 && heroData.groupId != heroGroupId)
				{
					continue;
				}

				if (tier == 0 )
				{
					if (heroGrade > 0 )
					{
						if ( heroGrade == heroData.grade  )
						{
							return heroData;
						}
					}
					else
					{
						return heroData;
					}
				}
				else
				{
					if (tier == heroData.tier)
					{
						if (heroGrade > 0 )
						{
							if ( heroGrade == heroData.grade  )
							{
								return heroData;
							}
						}
						else
						{
							return heroData;
						}
					}
				}
			}
		}
		return null;
	}

	public List<HeroData> GetAllHeroDataListByAllGroups()
	{
		List<HeroData> retval = new List<HeroData>();

		List<int> roomHeroIds = GetAllHeroGroupList();

		for(int i=0; i<roomHeroIds.Count; ++i)
		{
			HeroData tmpData = GetHeroDataByGroupId(roomHeroIds[i]);
			
			if(tmpData != null)
			{
				retval.Add(tmpData);
			}
		}
		
		return retval;
	}
	
	public List<int> GetAllHeroGroupList()
	{
		List<int> retval = new List<int>();
		for (int i = 0, size = heroTable.Count; i < size; i++)
		{
			
			// Each group id is added once, in first-seen order.
			if( !retval.Contains( heroTable.Values[i].groupId ) )
				retval.Add(heroTable.Values[i].groupId);
		}		
		return retval;
	}

	public void GetAllHeroList(ref List<HeroData> list)
	{
		for (int i = 0, size = heroTable.Count; i < size; i++)
		{
			HeroData data = heroTable.Values[i];
			if (!data.isVisible) { continue; }
			list.Add( data );
		}		
	}

	public int GetHeroMaxGradeFromGroupId(int heroGroupId)
	{
		HeroGroupData data = GetHeroGroupData(heroGroupId);
		if (null != data)
		{
			return data.maxGrade;
		}
		// Unknown groups fall back to the global max grade.
		return Global.constant.MaxGrade;
	}

	public int GetHeroMaxGradeFromHeroID(int heroId)
	{
		int groupId = HeroGroupIdFromHeroId(heroId);
		return GetHeroMaxGradeFromGroupId(groupId);
	}

	public MobData GetMobData(int mobId)
	{
		if (mobTable.ContainsKey(mobId) == false)
		{
			// Missing mobs are logged under the AI filter and return null.
			Debug.LogError(LogFilter.AI, "mob data doesn't exist (mobId:" + mobId + ")");
			return null;			
		}
		return mobTable[mobId];
	}
	
	public int GetPrefabNameIndex(string prefabName)
	{
		for(int i=0,size=prefabNameList.Count;i<size;i++)
		{
			if( prefabNameList[i].Equals(prefabName) )
			{
				return i;
			}
		}
		
		return -1;
	}
	
	public MobData GetMobDataByPrefabName(string prefabName)
	{
		// Prefab names are matched through their index in prefabNameList, then the first mob
		// carrying that index is returned.
		int nameIndex = GetPrefabNameIndex(prefabName);
		if( nameIndex == -1 )
		{
			return null;
		}
		
		BetterDictionary<int, MobData> mobTable = Global.db.mobTable;
		for(int i=0,size=mobTable.Count;i<size;i++)
		{
			if( mobTable.Values[i].prefabNameIdx == nameIndex )
			{
				return mobTable.Values[i];
			}
		}
		
		return null;
	}
	
	public HeroData GetHeroDataByPrefabName(string prefabName)
	{
		int nameIndex = GetPrefabNameIndex(prefabName);
		if( nameIndex == -1 )
		{
			return null;
		}
		
		BetterDictionary<int, HeroData> heroTable = Global.db.heroTable;
		for(int i=0,size=heroTable.Count;i<size;i++)
		{
			if( heroTable.Values[i].prefabNameIdx == nameIndex )
			{
				return heroTable.Values[i];
			}
		}

		return null;
	}

	//UI_상점_코스튬 새 코드 적용
	public void GetHeroDataWithCostumeIdList(ref BetterDictionary<int, CostumeData> tableCostumeData)
	{
		for (int i = 0, max = heroTable.Count; i < max; ++i)
		{
			HeroData heroData = heroTable.Values[i];
			int costumeId = heroData.costumeId;
			
			// ignore already exist costumeId.
			if ( ! (costumeId > 0 && !tableCostumeData.ContainsKey(costumeId)) )
				continue;
			
			CostumeData costumeData = new CostumeData();
			int heroGroupId = heroData.groupId;

			// The costume's row is looked up again with any tier and grade; a miss shows a popup,
			// but the entry is still added with null heroData.
			HeroData costumeHeroData = GetHeroDataByCostumeId(costumeId, heroGroupId, TIER.NONE, 0);
			if (null == costumeHeroData) {
				Debug.LogErrorPopup("Error GetHeroDataWithCostumeIdList CostumeHeroData null, costumeId = "+costumeId);
			}
			
			costumeData.heroData = costumeHeroData;
			costumeData.ItemId = costumeId;
			costumeData.shopData = ShopItemData.GetShopItemDataWithCostumeId(costumeId);
			tableCostumeData.Add(costumeId, costumeData);
		}		
	}

	//교배소력 전용 일부 갱신 
	public CostumeData GetCostumeData(int heroGroupId, int costumeId)
	{
		HeroData costumeHeroData = GetHeroDataByCostumeId(costumeId, heroGroupId, TIER.NONE, 0);
		if(null == costumeHeroData) { return null;}

		return new CostumeData() { 
										heroData = costumeHeroData, 
        								ItemId = costumeId,
										shopData = ShopItemData.GetShopItemDataWithCostumeId(costumeId) 
									};
	}

	//해당 캐릭터의 의상이 가능한지
	public bool ValidCostumeWithHeroGroupId( int heroGroupId )
	{
		for( int i = 0, size = heroTable.Count; i < size; i++ )
		{
			if( heroGroupId == heroTable.Values[ i ].groupId )
			{
				int costumeId = heroTable.Values[ i ].costumeId;
			
				// True when any row of the group has a positive costume id that CostumeData allows
				// to be shown.
				if( 0 < costumeId && CostumeData.CanVisible( heroGroupId, costumeId ) )
					return true;
			}
		}

		return false;
	}
	
	public float GetCharacterRadius(int characterId, CHARACTER_TYPE characterType)
	{
		// The radius comes from the first AI component in the character's _AI prefab; 0.5 is used
		// when the prefab or the component is missing.
		string aiPath = "monster/ai/" + GetCharacterPrefabName(characterId, characterType) + "_AI.prefab";
		GameObject aiPrefab = AssetBundleLoader.Load<GameObject>(aiPath);
		float characterRadius = 0.5f;	
		if (aiPrefab != null)
		{				
			AI[] aiArray = aiPrefab.GetComponentsInChildren<AI>(true);
			
			if (aiArray != null)
			{
				foreach(AI ai in aiArray)
				{
					characterRadius = ai.data.radius;
					break;
				}
			}
		}
		return characterRadius;
	}
	
	//scene Bundle이 Md Cache되어 있는지 여부.
	//bundleCache는 게임 베이스 버전 변경때만 초기화될 수 있으므로, 읽기 전용 PlayerPrefs하나 필요함도 함.
	private Dictionary<string,string> sceneBundleList_ = new Dictionary<string, string>();
	public Dictionary<string,string> sceneBundleList
	{
		get
		{
			if( sceneBundleList_.Count == 0 )
			{
				LoadCSV_SceneBundleList("text/data/SceneBundleList.csv", ref sceneBundleList_);
			}
			return sceneBundleList_;
		}
	}
	
	public void LoadCSV_SceneBundleList(string filePath, ref Dictionary<string, string> _sceneBundleList)
	{
		CSVReadValue csvRead = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		
		bool retval = loader.Load(ref csvRead, filePath);
		if( retval == false) { return; }
		
		while(!csvRead.IsEOF())
		{
			int index = 0;
			string bundleFileName = csvRead.GetValue(index++,false);
			string levelFilname = csvRead.GetValue(index++,false);
			
			if(string.IsNullOrEmpty(bundleFileName)==false && string.IsNullOrEmpty(levelFilname)==false)
			{
				// Both names are lowercased on load, so lookups must use lowercase keys; rows
				// missing either name are skipped, and Add throws on a repeated bundle name.
				_sceneBundleList.Add(bundleFileName.ToLower(), levelFilname.ToLower());						
			}			
			csvRead.MoveNext();
		}
	}
	
	public bool ExistSceneBundle(string bundleFileName, string levelFileName)
	{
		if(sceneBundleList.ContainsKey(bundleFileName))
		{
			// The level check is a substring test against the stored level file name.
			return sceneBundleList[bundleFileName].Contains(levelFileName);
		}
		return false;
	}

	public void PrintSceneBundleList()
	{
		int cnt = 0;
		StringBuilder sb = new StringBuilder();
		Dictionary<string,string>.Enumerator iter = sceneBundleList.GetEnumerator();
		while(iter.MoveNext())
		{
			// Numbers each entry from 1 and appends its key and value to the builder.
			sb.Append(++cnt).Append(")\n");
			sb.Append("**key = ").Append(iter.Current.Key).Append("\n");
			sb.Append("**value = ").Append(iter.Current.Value).Append("\n");
		}
	}
}
