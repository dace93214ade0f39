/*
 * Holds one hero row from the hero table, plus static helpers that convert between hero ids, group
 * ids, tiers and grades. LoadCSV builds each HeroData column by column and registers visible
 * heroes in Global.heroList. The instance members then answer skill, ability, naming and tier
 * questions by looking through Global.db. Hero ids keep the grade in the last digit, add 20 for
 * tier two, and hold the group in the digits above the last two. ComputeHeroId builds them as
 * 1000000 + group*100 + tier offset + grade, and every id helper here splits or rebuilds that
 * layout.
 */
using System;
using UnityEngine;
using TORRALOR;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Hero DB Column
/// </summary>
public class HeroData
{
	#region Class,Enum,Struct

	public enum HERO_STATE
	{
		Normal	= 0,
		New		= 1,
	}

	public enum MAIN_ATK
	{
		Physic = 0,
		Energy = 1,
		All = 2,
	}
	#endregion
	public int heroId;
	public int groupId;//5자리 heroId로 영웅 6배치시 모든 영웅을 열수 있다.
	/// <summary>
	/// LoadCSV adds only visible rows to Global.heroList, and HeroGroupData counts only visible
	/// rows toward heroIdMax.
	/// </summary>
	public bool	isVisible = false;//GachaFirstNotify 에 사용된다.	
	public int grade;
	public HERO_CLASS classType;
	public int statusId = 0;//Status ID
	/// <summary>
	/// The five multiplier properties below keep their value in a TorraLorFloat and read and write
	/// it through its value member.
	/// </summary>
	private TorraLorFloat _physicalAttackFactor = new TorraLorFloat(0);
	public float physicalAttackFactor { get{return _physicalAttackFactor.value;} set{_physicalAttackFactor.value = value;} }//물리 공격력 배율
	private TorraLorFloat _physicalDefenseFactor = new TorraLorFloat(0);
	public float physicalDefenseFactor { get{return _physicalDefenseFactor.value;} set{_physicalDefenseFactor.value = value;} }//물리 방어 배율
	private TorraLorFloat _energyAttackFactor = new TorraLorFloat(0);
	public float energyAttackFactor { get{return _energyAttackFactor.value;} set{_energyAttackFactor.value = value;} } //에너지 공격력 배율
	private TorraLorFloat _energyDefenseFactor = new TorraLorFloat(0);
	public float energyDefenseFactor { get{return _energyDefenseFactor.value;} set{_energyDefenseFactor.value = value;} }//에너지 방어력 배율	
	private TorraLorFloat _hpFactor = new TorraLorFloat(0);
	public float hpFactor { get{return _hpFactor.value;} set{_hpFactor.value = value;} }//체력배율
	/// <summary>
	/// Index into the shared Global.db.prefabNameList, so heroes with the same prefab name share
	/// one entry. The getter indexes that list directly, so the index must have been set through
	/// prefabName before the name, Icon or Alpha is read.
	/// </summary>
	public int prefabNameIdx;
	/// <summary>
	/// The setter looks the name up first. When GetPrefabNameIndex gives -1, it appends the name
	/// and takes the new last index.
	/// </summary>
	public string prefabName { get{ return Global.db.prefabNameList[prefabNameIdx]; } set { prefabNameIdx = Global.db.GetPrefabNameIndex(value); if( prefabNameIdx == -1 ) { Global.db.prefabNameList.Add(value); prefabNameIdx = Global.db.prefabNameList.Count-1; } } }	//new를 위한 prefab file 이름	
	public int heroMapId;
	public int heroMapCount;//히어로맵 획득시 획득할수 있는 히어로맵 갯수
	public int heroMapRefundCount;//히어로맵 승진시 돌려줄 히어로맵 갯수

	public int evolvePrice;//진화하는데 필요한 차원의 조각
	/// <summary>
	/// LoadCSV fills every slot in order, and the last slot doubles as tier2SkillId when it is
	/// non-zero. The slot loops in IsSkillEnabled, IsSkillEnabledExceptLevel, GetSkillIndex and
	/// GetMaxSkillAbilityGroup stop before that last slot, while ContainSkillId scans it too.
	/// </summary>
	public int[] skillIds = new int[(int)SKILL_SLOT.COUNT];//DB에 Skill 의 연속적으로 들어가 있다. 배치 순서가 SkillId임

	public string Name 		{ get { return GetName(heroId); } }
	public string NameOfCostume	{ get { return GetNameOfCostume(heroId); } }
	/// <summary>
	/// With a costume (costumeId &gt; 0) the costume name follows the hero name inside a bracketed
	/// color tag closed by [-]. Without one, only the plain name is returned.
	/// </summary>
	public string NameWithCostume { get { if(costumeId > 0) { return string.Format("{0} [DAC5B0]{1}[-]", Name, NameOfCostume);} else return Name; } }
	public string NameWithCostume_NonColor { get { if(costumeId > 0) { return string.Format("{0} {1}", Name, NameOfCostume);} else return Name; } }
	public int tier2SkillId;
	public int leaderSkillId;	

	/// <summary>
	/// Both textures are loaded from ui/character/ by prefabName, so they depend on a valid
	/// prefabNameIdx.
	/// </summary>
	public Texture Icon		{ get { return AssetBundleLoader.Load<Texture>( "ui/character/" + prefabName + ".png" ); } }
	public Texture Alpha		{ get { return AssetBundleLoader.Load<Texture>( "ui/character/" + prefabName + "_alpha.png" ); } }
	
	public int limitLV;
	public float resistOfFire;		//화심 저항
	public float resistOfCold;		//냉기 저항
	public float resistOfLightning;	//번개 저항
	public float resistOfPoison;	//독 저항
	public float resistOfMind;		//정신 저항
	public float recoveryRate;	//재생 보너스
	public MAIN_ATK mainAtk = MAIN_ATK.Physic;	//지형 공격 타입.
	public int costumeId;
	public int uniformSkillId;	//유니폼 장착시 바뀌는 skillId
	/// <summary>
	/// Set only from the CSV column, and read only through IsNew.
	/// </summary>
	private HERO_STATE heroState = HERO_STATE.Normal;//new를 위한 변수

	public static readonly int SUBTYPE_ABILITY_COUNT = 3;
	public SUBTYPE_TYPE species;					// 종족 ( 인간, 엘프, 가이아, 이계인, 사이보그, 드래곤 등)
	public SUBTYPE_TYPE stGender = 0;		// 성별.
	public SUBTYPE_TYPE stCamps = SUBTYPE_TYPE.Camps_Min;				// 진영.
	public SUBTYPE_TYPE[] abilitys = new SUBTYPE_TYPE[SUBTYPE_ABILITY_COUNT];	// 기질.
	public SUBTYPE_TYPE ability_raid = 0; //레이드 전용 기질
	public string ClassTypeName { get { return GetClassTypeName( classType ); } }
	public string SynastrySpriteName { get { return GetSynastrySpriteName( classType ); } }
	public string SynastrySmallSpriteName { get { return GetSynastrySmallSpriteName( classType ); } }
	/// <summary>
	/// The localization key is HEROCLASS_ followed by the enum's numeric value.
	/// </summary>
	public static string GetClassTypeName( HERO_CLASS classType )
	{
		return Localization.Get( "HEROCLASS_" + (int)classType );
	}
	/// <summary>
	/// The four handled classes map to fixed sprite names, and any other class value gives an empty
	/// string. GetSynastrySmallSpriteName uses the same mapping for the small sprites.
	/// </summary>
	public static string GetSynastrySpriteName( HERO_CLASS classType )
	{
		switch( classType )
		{
		case HERO_CLASS.Universe:		return "synastry_uni01";
		case HERO_CLASS.Blast:			return "synastry_blast01";
		case HERO_CLASS.Combat:			return "synastry_combat01";
		case HERO_CLASS.Speed:			return "synastry_speed01";
		} 
		return string.Empty;
	}
	public static string GetSynastrySmallSpriteName( HERO_CLASS heroClass )
	{
		switch( heroClass )
		{
		case HERO_CLASS.Universe:		return "synastry_uni02";
		case HERO_CLASS.Blast:			return "synastry_blast02";
		case HERO_CLASS.Combat:			return "synastry_combat02";
		case HERO_CLASS.Speed:			return "synastry_speed02";
		} 
		return string.Empty;
	}
	/// <summary>
	/// The lookup passes TIER.NONE, so tier is not used as a filter, and the method then reports
	/// whether the hero found is tier two. No match gives false.
	/// </summary>
	public static bool HasNewTier(int heroGroupId, int costumeId = -1)
	{
		HeroData heroData = Global.db.FindHeroDataByEnd(heroGroupId, costumeId,TIER.NONE);
		if(heroData != null)
			return heroData.IsNewTier;
		return false;
	}
	public int HeroGroupId { get { return ComputeHeroGroupId(heroId); } }
	public bool IsNew { get{ return heroState == HERO_STATE.New; } }

	public TIER tier = TIER.ONE;
	
	/// <summary>
	/// Tier two counts as the new tier throughout: experience items, HasNewTier and the two
	/// properties below all key off it.
	/// </summary>
	public bool IsNewTier { get { return tier == TIER.TWO; } }
	
	public int heroTierExp = 0;
	/// <summary>
	/// These two split tier-two heroes by heroTierExp: zero or less counts as evolved, positive as
	/// native. Neither is true for any other tier.
	/// </summary>
	public bool IsEvolutedTier2	{ get{ return IsNewTier && heroTierExp <= 0; } }
	public bool IsNativelyTier2		{ get{ return IsNewTier && heroTierExp > 0;  } }
	
	
	
	/// <summary>
	/// Tier-two heroes take MaterialHeroMap items as their experience item, and all others take
	/// ConsumableExpPotion.
	/// </summary>
	public ITEM_TYPE expPotionType{ get {return IsNewTier?ITEM_TYPE.MaterialHeroMap:ITEM_TYPE.ConsumableExpPotion;}}
	
	
	
	public int nextTierHeroId;
	
	public TIER TierGrade {get { return this.tier; }}
	public TIER nextTier;

	public bool IsMaxGrade()
	{
		// True once grade reaches or passes the configured maximum. LoadCSV clamps grade to that
		// maximum, so rows it loads never exceed it.
		return Global.constant.MaxGrade <= grade;
	}

	/// <summary>
	/// HeroData 검사
	/// </summary>
	/// <param name="list">List.</param>
	public static int CheckDataValidation( BetterDictionary<int, HeroData> list )
	{
		return 0;
	}
	
	public static void LoadCSV( string path, ref BetterDictionary<int, HeroData> list, bool isEditor = false )
	{
		// Columns are read at fixed positions through iOffset, which is pre-incremented before
		// each read, so the statement order below is the column order. Adding or removing one read
		// shifts every later column. A failed load returns with the list untouched.
		CSVReadValue csvImport = new CSVReadValue();
		CSVLoader loader = new CSVLoader();		
		if( loader.Load( ref csvImport, path ) == false ) return;					
		// Holds the previous row, used only to inherit heroMapId below.
		HeroData data = null;
		int maxGrade = Global.constant.MaxGrade;
		while( csvImport.IsEOF() == false )
		{			
			HeroData heroData = new HeroData();
			
			int iOffset = 0;
			heroData.heroId = csvImport.GetInt( iOffset );			
			heroData.groupId = csvImport.GetInt( ++iOffset );//5자리 heroId로 영웅 6배치시 모든 영웅을 열수 있다.
			heroData.isVisible = csvImport.GetBool( ++iOffset );
			// Grades above Global.constant.MaxGrade are clamped, e.g. a column value of 9 with a
			// maximum of 6 stores 6.
			heroData.grade = Mathf.Min(maxGrade, csvImport.GetInt( ++iOffset ));
			heroData.classType = (HERO_CLASS)csvImport.GetInt( ++iOffset );
			heroData.statusId = csvImport.GetInt( ++iOffset );
			heroData.physicalAttackFactor = csvImport.GetNormalizedPermillage( ++iOffset );
			heroData.energyAttackFactor = csvImport.GetNormalizedPermillage( ++iOffset );
			heroData.physicalDefenseFactor = csvImport.GetNormalizedPermillage( ++iOffset );
			heroData.energyDefenseFactor = csvImport.GetNormalizedPermillage( ++iOffset );
			heroData.hpFactor = csvImport.GetNormalizedPermillage( ++iOffset );
			// Assigning through the property stores an index into Global.db.prefabNameList, not
			// the string itself.
			heroData.prefabName = csvImport.GetValue( ++iOffset );//new 에 사용한다.
			heroData.heroMapId = csvImport.GetInt( ++iOffset );
			// A row with heroMapId 0 takes the map id of the row before it, but only when both
			// share a groupId. The inheritance therefore only works when rows of one group are
			// consecutive.
			if( heroData.heroMapId == 0 && data != null && data.groupId == heroData.groupId )
				heroData.heroMapId = data.heroMapId;
			heroData.heroMapCount = csvImport.GetInt( ++iOffset );
			heroData.heroMapRefundCount = csvImport.GetInt( ++iOffset );
			heroData.evolvePrice = csvImport.GetInt( ++iOffset );
			
			for( int i = 0; i < (int)SKILL_SLOT.COUNT; ++i )
			{
				heroData.skillIds[i] = csvImport.GetInt( ++iOffset ); 
				// A zero in the last slot leaves tier2SkillId at its default.
				if(i == ((int)SKILL_SLOT.COUNT)-1 && heroData.skillIds[i] != 0)
					heroData.tier2SkillId = heroData.skillIds[i];
			}

			heroData.leaderSkillId = csvImport.GetInt( ++iOffset );
			// minimapId is not stored on the hero; it is only passed to Global.heroList below.
			int minimapId = csvImport.GetInt( ++iOffset );
			heroData.limitLV = csvImport.GetInt( ++iOffset );
			heroData.resistOfFire = csvImport.GetNormalizedPermillage( ++iOffset );		//화심 저항
			heroData.resistOfCold = csvImport.GetNormalizedPermillage( ++iOffset );		//냉기 저항
			heroData.resistOfLightning = csvImport.GetNormalizedPermillage( ++iOffset );	//번개 저항
			heroData.resistOfPoison = csvImport.GetNormalizedPermillage( ++iOffset );	//독 저항
			heroData.resistOfMind = csvImport.GetNormalizedPermillage( ++iOffset );		//정신 저항
			heroData.recoveryRate = csvImport.GetNormalizedPermillage( ++iOffset );	//재생 보너스
			heroData.mainAtk = (MAIN_ATK)csvImport.GetInt( ++iOffset );			
			heroData.costumeId = csvImport.GetInt( ++iOffset );
			// Skips one column this loader does not read, keeping the later offsets aligned.
			++iOffset;
			heroData.uniformSkillId = csvImport.GetInt( ++iOffset );
			heroData.heroState = (HERO_STATE)csvImport.GetInt( ++iOffset );
			heroData.stGender = (SUBTYPE_TYPE)csvImport.GetInt(++iOffset);
			heroData.stCamps = (SUBTYPE_TYPE)csvImport.GetInt(++iOffset);
			// Reads exactly SUBTYPE_ABILITY_COUNT consecutive columns, one per abilitys entry.
			for(int i=0; i<SUBTYPE_ABILITY_COUNT; ++i)
				heroData.abilitys[i] = (SUBTYPE_TYPE)csvImport.GetInt(++iOffset);
			heroData.species = (SUBTYPE_TYPE)csvImport.GetInt(++iOffset);
			heroData.ability_raid = (SUBTYPE_TYPE)csvImport.GetInt(++iOffset);
			heroData.tier = (TIER)csvImport.GetInt(++iOffset);
			heroData.heroTierExp = csvImport.GetInt(++iOffset);
			heroData.nextTier = (TIER)csvImport.GetInt(++iOffset);
			heroData.nextTierHeroId = csvImport.GetInt(++iOffset);

			list.Add(heroData.heroId, heroData);
			
			// Editor loads and hidden rows never reach Global.heroList. Entries are keyed by
			// groupId, with the minimap id as value.
			if(heroData.isVisible && isEditor == false)
				Global.heroList.Add( heroData.groupId, minimapId );
			
			data = heroData;

			csvImport.MoveNext();				
		}			
	}
	
	
	/// <summary>
	/// 히어로5자리 ID만 남기고 나머지를 0으로 만든다.
	/// </summary>
	/// <returns>The tier and grade.</returns>
	/// <param name="heroId">Hero identifier.</param>
	public static int RemoveTierAndGrade( int heroId )
	{		
		// Integer division drops the last two digits, which hold the tier offset and grade; e.g.
		// 1012323 becomes 1012300.
		return heroId / 100 * 100;
	}
	
	/// <summary>
	/// 등급에 해당 하는 heroId 를 리턴
	/// </summary>
	/// <returns>The grade.</returns>
	/// <param name="heroId">Hero identifier.</param>
	/// <param name="grade">Grade.</param>
	public static int ReplaceTierAndGrade( int heroId, TIER tier, int grade )
	{		
		// Example: 1012305 with TIER.TWO and grade 3 gives 1012300 + 20 + 3 = 1012323, and any
		// other tier gives 1012303.
		heroId = RemoveTierAndGrade( heroId );
		if(tier == TIER.TWO)
			heroId += 20;
		heroId += grade;
		return heroId;
	}	
	
	/// <summary>
	/// 등급값을 제거시킨 히어로의 이름이 존재하는지 확인
	/// </summary>
	/// <returns><c>true</c>, if name was existed, <c>false</c> otherwise.</returns>
	/// <param name="heroId">Hero identifier.</param>
	public static bool ExistsName( int heroId )
	{
		// The +1 maps every grade and tier to the same key, e.g. 1012325 checks HERO_1012301.
		heroId = RemoveTierAndGrade(heroId) + 1;
		return Localization.Exists( "HERO_" + heroId );
	}

	/// <summary>
	/// 영웅 이름
	/// </summary>
	/// <returns>The name.</returns>
	/// <param name="heroId">Hero identifier.</param>
	public static string GetName( int heroId )
	{
		heroId = RemoveTierAndGrade( heroId ) + 1;
		string s = Localization.Get( "HERO_" + heroId );
		// A null result falls back to the text Undefined, whereas GetNameOfCostume falls back to
		// an empty string.
		if(s == null)
			return "Undefined";
		
		return s;
	}

	public static string GetNameOfCostume( int heroId )
	{
		heroId = RemoveTierAndGrade( heroId ) + 1;
		string s = Localization.Get( "HERO_COSTUME_" + heroId );
		
		if(s == null)
			return string.Empty;
		
		return s;
	}
	
	public static int ComputeHeroGroupId(int heroId)
	{
		// Drops tier and grade, then keeps the four digits above them, which removes the leading
		// 1000000 added by ComputeHeroId: 1012323 gives 10123 % 10000 = 123.
		return ((heroId/100) % 10000);
	}
	
	/// <summary>
	/// 영웅ID를 찾는다
	/// </summary>
	/// <returns>The normal hero identifier.</returns>
	/// <param name="heroGroupId">Hero normal identifier.</param>
	/// <param name="grade">Grade.</param>
	public static int ComputeHeroId(int heroGroupId, int grade, int costumeId, TIER tier = TIER.ONE)
	{
		// Without a costume the id is built arithmetically: group 123, grade 3, tier one gives
		// 1000000 + 12300 + 3 = 1012303, and tier two adds 20 for 1012323. Costume heroes are
		// looked up in Global.db instead, and a miss logs an error and returns 0.
		if(costumeId <= 0)
		{
			if(tier == TIER.ONE)
				return 1000000 + (heroGroupId)*100 + grade;
			else
				return 1000000 + (heroGroupId)*100 + 20 + grade;
		}
		else
		{
			HeroData hd = Global.db.FindHeroData(heroGroupId, grade, costumeId, tier);
			if(hd == null)
			{
				Debug.LogError(string.Format("[E] heroData is null, {0}, {1}, {2}", heroGroupId, grade, costumeId), LogFilter.SYSTEM);
				return 0;
			}
			
			return hd.heroId;
		}
	}

	public static int GenerateHeroId( int heroId, int grade )
	{
		// Replaces only the grade part. Example: 1012303 with grade 5 gives 1012305 when the
		// group's maximum grade is at least 3.
		return heroId - ComputeHeroGrade(heroId) + grade;
	}

	/// <summary>
	/// heroId로 히어로를 맥스 등급을 가진 히어로 데이타를 리턴
	/// </summary>
	/// <returns>The max grade hero.</returns>
	/// <param name="heroId">Hero identifier.</param>
	public static HeroData GetMaxGradeHeroData( int heroId )
	{
		// Removes the current grade, adds the group's maximum grade taken from Global.db, and
		// looks that id up.
		heroId -= ComputeHeroGrade(heroId);
		heroId += Global.db.GetHeroMaxGradeFromHeroID(heroId);
		return Global.db.GetHeroData( heroId );
	}

	//히어로 그레이드 리턴
	public static int ComputeHeroGrade(int heroId)
	{
		//hero data 테이블에 1단계만 있을 경우를 대비해서 이처럼 처리한다.
		return Mathf.Min(heroId % 10, Global.db.GetHeroMaxGradeFromHeroID(heroId));
	}

	/// <summary>
	/// 히어로아이디 2개를 비교하여, Grade를 제거한 히어로 아이디 끼리 동일한 지를 비교한다.ex) 5input: 200101, 200102 
	/// </summary>
	/// <returns><c>true</c>, if egual with removed grade was ised, <c>false</c> otherwise.</returns>
	/// <param name="heroId1">Hero identifier1.</param>
	/// <param name="heroId2">Hero identifier2.</param>
	public static bool IsEqualWithRemovedGrade( int heroId1, int heroId2 )
	{
		// Both ids are normalised to grade 1 before the compare, so only grade differences are
		// ignored. The tier digit stays, so the tier-one and tier-two ids of one group compare
		// unequal.
		int a = GenerateHeroId( heroId1, 1 );
		int b = GenerateHeroId( heroId2, 1 );
		return a == b;
	}

	public int GetExpMax( int level )
	{
		// Falls back to 1000 when no status row exists for this hero, grade and level.
		StatusData statusData = Global.db.GetStatusData( CHARACTER_TYPE.Player, heroId, grade, level );
		if( statusData != null )
			return statusData.Exp;
		else
			return 1000;
	}

	public bool IsSkillEnabled( int skillId )
	{
		// Checks only the slots before the last one.
		for( int i = 0; i < (int)SKILL_SLOT.COUNT - 1; ++i )
		{
			if( skillIds[i] == skillId )
				return true;
		}
		return false;
	}

	public bool IsSkillEnabledExceptLevel( int skillId )
	{
		int id = 0;
		for( int i = 0; i < (int)SKILL_SLOT.COUNT - 1; ++i )
		{
			// Compares level-stripped ids, so any level of the stored skill matches. The skillId
			// argument itself is not stripped here, unlike in GetSkillIndex.
			id = SkillData.SkillIdExceptLevel( skillIds[i] );
			if( id == skillId )
				return true;
		}
		return false;
	}

	public int GetSkillIndex( int skillId )
	{
		int id = 0;
		// Both sides are stripped of level, so any level of the skill gives the same slot index;
		// -1 means no slot matches.
		int replaceId = SkillData.SkillIdExceptLevel( skillId );
		for( int i = 0; i < (int)SKILL_SLOT.COUNT - 1; ++i )
		{
			id = SkillData.SkillIdExceptLevel( skillIds[i] );
			if( id == replaceId )
				return i;
		}
		return -1;
	}

	public AbilityGroupData GetMaxSkillAbilityGroup( ABILITY ability, int paramIdx )
	{
		// Picks, across the regular slots and then the uniform skill, the ability group with the
		// largest param[paramIdx]. On a tie the earlier group is kept, because replacement needs a
		// strictly larger value. Returns null when no skill yields a group.
		AbilityGroupData maxAbilityGroup = null;
		for( int i = 0; i < (int)SKILL_SLOT.COUNT - 1; ++i )
		{
			SkillData skillData = Global.db.GetMaxSkillData( skillIds[i], false, true );
			if( skillData != null )
			{
				AbilityGroupData ag = skillData.GetMaxAbilityGroup( ability, paramIdx );
				if( ag != null )
				{
					if( maxAbilityGroup != null )
					{
						if( maxAbilityGroup.param[paramIdx] < ag.param[paramIdx] )
							maxAbilityGroup = ag;
					}
					else
						maxAbilityGroup = ag;
				}
			}
		}

		// The uniform skill competes under the same rule, but it is fetched with GetSkillData
		// rather than GetMaxSkillData.
		SkillData uniformSkillData = Global.db.GetSkillData( uniformSkillId, false, true );
		if( uniformSkillData != null )
		{
			AbilityGroupData ag = uniformSkillData.GetMaxAbilityGroup( ability, paramIdx );
			if( ag != null )
			{
				if( maxAbilityGroup != null )
				{
					if( maxAbilityGroup.param[paramIdx] < ag.param[paramIdx] )
						maxAbilityGroup = ag;
				}
				else
					maxAbilityGroup = ag;
			}
		}
		return maxAbilityGroup;
	}

	public AbilityGroupData GetMaxUniformSkillAbilityGroup( ABILITY ability, int paramIdx )
	{
		// Looks only at the uniform skill, and returns null when it has no skill data.
		SkillData data = Global.db.GetSkillData( uniformSkillId, false, false );
		if( data != null )
		{
			return data.GetMaxAbilityGroup( ability, paramIdx );
		}
		return null;
	}

	public string ClassTypeColor
	{
		get	{
			// Returns a bracketed color tag for the four handled classes and an empty string for
			// any other class value.
			switch( classType )
			{
			case HERO_CLASS.Universe:		return "[C700E5]";
			case HERO_CLASS.Blast:			return "[02A7F6]";
			case HERO_CLASS.Combat:			return "[F51028]";
			case HERO_CLASS.Speed:			return "[00F300]";
			} 
			return string.Empty;
		}
	}
	public static bool CanUseFalloffColor(int heroId)
	{
		// Non-positive ids and ids with no hero row are allowed. Only a known hero whose group
		// fails CanUseFalloffColorWithHeroGroupId is refused.
		if(heroId > 0)
		{
			HeroData heroData = Global.db.GetHeroData(heroId);
			if(heroData != null && CanUseFalloffColorWithHeroGroupId(heroData.HeroGroupId) == false)
				return false;
		}
		return true;
	}
	public static bool CanUseFalloffColorWithHeroGroupId(int heroGroupId)	
	{
		if(		heroGroupId == 54 /*코타로*/ )
			return false;
		return true;
	}
	public static TIER GetTier(int heroId)
	{
		// Unknown heroes are reported as TIER.ONE.
		HeroData heroData = Global.db.GetHeroData(heroId);
		if(heroData != null)
		{
			return heroData.TierGrade;
		}
		return TIER.ONE;
	}

	public bool ContainSkillId(int skillId)
	{
		// Unlike the slot loops above, this scans every slot including the last, skips entries of
		// zero or less, and matches on the level-stripped id.
		int replaceSkillId = SkillData.SkillIdExceptLevel( skillId );
		for(int i=0; i<skillIds.Length; ++i)
		{
			if(skillIds[i] <= 0)
				continue;
			
			if(SkillData.SkillIdExceptLevel(skillIds[i]) == replaceSkillId)
				return true;			
		}
		return false;
	}

	#region Ability	

	/// <summary>
	/// 영웅의 성별이 해당 성별인지 반환한다.
	/// </summary>
	public bool IsSubTypeGender(SUBTYPE_TYPE subType)
	{
		return(stGender == subType);
	}

	/// <summary>
	/// 영웅의 진영이 해당 진영인지 반환한다.
	/// </summary>
	public bool IsSubTypeCamps(SUBTYPE_TYPE subType)
	{
		return(stCamps == subType);
	}

	public HeroSubTypeData.Skills GetSubTypeSkills(int index)
	{
		// Returns null when index fails the abilitys.Valid check; otherwise it maps the stored
		// subtype to its skills.
		if (abilitys.Valid(index))
		{
			SUBTYPE_TYPE eType = abilitys[index];
			return HeroSubTypeData.GetSkills(eType);
		}
		return null;
	}
	#endregion
	/// <summary>
	/// Each argument filters only when meaningful: a negative groupId or grade, a costumeId of 0 or
	/// less, or TIER.NONE matches anything. E.g. Compare(-1, 3, 0, TIER.NONE) accepts any hero of
	/// grade 3.
	/// </summary>
	public bool Compare(int groupId, int grade, int costumeId, TIER tier)
	{
		if( groupId >= 0 && this.groupId != groupId )
			return false;
		if( grade >= 0 && this.grade != grade )
			return false;
		if( costumeId > 0 && this.costumeId != costumeId )
			return false;
		if( tier != TIER.NONE && this.tier != tier )
			return false;
		return true;
	}
}
