/*
 * Holds one row of skill table data and builds the player-facing text for it. Three static loaders
 * fill a shared dictionary keyed by skillId, and the first entry stored for an id wins.
 * LoadHeroCSV and LoadMobCSV read CSV columns in a fixed order, and LoadFromRandomOptionData
 * builds passive skills from random option data. CheckDataValidation walks a loaded dictionary,
 * cross-checks each skill against the ability group and auto ability tables, and logs the errors
 * in batches. GetDesc joins the auto ability condition, up to three ability groups, localized
 * descriptions and the cooldown; the static id helpers treat the last two decimal digits of a
 * skill id as its level.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class SkillData 
{
	/// <summary>
	/// Integer values come straight from the applyTarget column of the hero CSV.
	/// ComposeLeaderSkillAbilityDesc builds the key "ABILITY_TARGET_" + value from them, and it
	/// numbers each ability line when the value lies in the range CombatCount to UniversalCount (7
	/// to 10).
	/// </summary>
	public enum ApplyTarget
	{
		None = 0,
		Self = 1,
		Ally = 2,
		Combat = 3,
		Blast = 4,
		Speed = 5,
		Universal = 6,
		CombatCount = 7,
		BlastCount = 8,
		SpeedCount = 9,
		UniversalCount = 10,
		HeroCamp = 11,
		VillainCamp = 12,
		NeutralCamp = 13
	}
	
	public int skillId;						// 234567aabbcc의 구조(aa-개인스킬번호, bb-공통레벨 )   //  1 skilled = tag_id
	public int skillGroupId;				// 스킬 그룹 아이디(색상, 캐릭터, 공용 등의 구분)   //  2 스킬그룹=class_type
	public int skillLevel;					// 스킬 레벨
	public SKILL_TYPE skillType;	// 스킬 타입
	public ATTACKTYPE attackType = ATTACKTYPE.None;	// 공격시 타입
	public SKILL_ELEMENT skillElement = SKILL_ELEMENT.None; // 스킬속성(캐싱된 integer가 노드에 저장됨)
	public string skillIcon;				// 스킬아이콘 파일명
	public int buffIconPosition;			// 버프 아이콘 위치
	public string buffIcon;					// 버프 아이콘 파일명
	public int cooltime;					// 스킬 쿨타임
	public float criticalRate;  		    // 스킬 치명타 확률
	public int guardPoint;				    // 스킬 보호막 에너지
	public int autoAbilityId;	            // 스킬 자동발생 능력 ID(조건등)
	public AutoAbilityParam  autoAbilityParam = new AutoAbilityParam();  // 능력 발동 조건의 파라메터.(조건에 따라 키값,백분율,단순소자,등로 쓰인다.)
	public float autoAblityRate;			// 스킬 능력 발동확율
	public int[] abilityGroupId = new int[3];   // 스킬 어빌리티 그룹 ID(AbilityGroup 테이블 키값)
	/// <summary>
	/// Only LoadHeroCSV reads this from data. Mob and random option skills keep None, so
	/// ComposeNormalSkillAbilityDesc labels their buffs as self-targeted.
	/// </summary>
	public SkillData.ApplyTarget applyTarget = ApplyTarget.None;   // 스킬 적용 대상
	public int heroGroupId;       			// 히어로 그룹 아이디(속성별 canoid타입, 히어로별 canoid 타입)
	public ABILITY_APPLY_TYPE abilityApplyType = ABILITY_APPLY_TYPE.None;	// 어빌리티 적용방식( 시리얼 타입 등...)
	private int raidUnionFlag; // 0 : 일반, 1 : 레이드유니온 스킬
	/// <summary>
	/// Stays 0 for hero and mob skills. Only LoadFromRandomOptionData sets it, to the option group
	/// of the source data.
	/// </summary>
	private int randomOptionGroupId;
	
	// EquipSkillParent
	public bool levelUpEnable; // 스킬 레벨업 가능 여부
	public int levelUpGold;	// 스킬 레벨업에 필요한 돈
	public int levelUpRequiredLevel; // 영웅 레벨이 n 이상 되면 강화가능
	public int guardDmgPoint;	// 가디언의 가드 데미지값(캐릭터 스킬적용한 가디언 가드포인트에 곱해퍼짐), GUARD_CONDITION 관련
	public float multiHitDmgRate;	// 멀티히트 데미지 계산시 이값이 있으면 곱하기 횟수로 사용됨.

	// MobSkill = 몬스터스킬, Leader = 영웅스킬, EquipSkill = 장착아이템스킬	
	public SKILL_APPLY_TYPE applyType; // 스킬가능 유형. 몬스터,영웅,장착형 가능 플래그
	
	/// <summary>
	/// Starts at 6 and is only ever raised, by LoadHeroCSV when a row has a higher skillLevel. A
	/// value above 6 therefore persists for the rest of the process.
	/// </summary>
	public static int MAX_LEVEL = 6; // 영웅스킬의 최대 레벨수 : 자동으로 계산됨.

	/// 히어로 스킬과 몬스터 스킬중에 쿨타임을 구분한다. 몬스터만 넉백,다운처럼 처리하기 때문임.
	SkillCoolTimeType _cooltimeType = SkillCoolTimeType.Undefined;
	/// <summary>
	/// The getter decides the type lazily on first read and caches it. A cooltime of -1 gives
	/// ResetWhenTag, and any other value gives normal. A later change to cooltime does not change
	/// the cached type.
	/// </summary>
	public SkillCoolTimeType cooltimeType { 
		get { 
			if (_cooltimeType == SkillCoolTimeType.Undefined) 
			{
				if (cooltime == -1)
					_cooltimeType = SkillCoolTimeType.ResetWhenTag;
				else
					_cooltimeType = SkillCoolTimeType.normal;
			}
			return _cooltimeType; 
		} 
	}

	public int RandomOptionGroupId
	{
		get { return randomOptionGroupId; }
	}

	// [MissionAni] 아이템창에서 1티어 스킬 개수를 가져옴
	public static int NumTier1Skill()
	{
		return 6;	
	}

	// only for development
	// return error count
	public static int CheckDataValidation( Dictionary< int,SkillData > list, bool fromMobSkill )
	{
		// The header is written once here and written again after each flush of 50 errors, so
		// every logged batch starts with it.
		System.Text.StringBuilder result = new System.Text.StringBuilder();
		result.Append("[CSV CHECK] " ).Append(" HeroSkill Data Errors = [" ).Append( "\n");
		int errorCount = 0;
		System.Text.StringBuilder errorReason = new System.Text.StringBuilder();

		Dictionary< int,SkillData >.Enumerator e = list.GetEnumerator();

		// Collects ability ids whose duration settings fail the persist-time checks. Because it is
		// a set, each ability is reported once in the summary log however many skills use it.
		HashSet<ABILITY> hs	= new HashSet<ABILITY>();

		while ( e.MoveNext() )
		{
			int removeLen = errorReason.Length; if ( removeLen > 0 ) errorReason.Remove(0, removeLen); // 메모리 재할당이 없는 string builder clear
			
			bool breakByError = false;
			SkillData data = e.Current.Value;

			// 히어로 스킬 체크
			if ( data.skillType != SKILL_TYPE.None &&  // not UIWindow
				 data.skillId < 200000000  &&  // not uniform, equip skill
			     !fromMobSkill )
			{
				if ( ExistNameAndDescString( data.skillId ) )
				{
					string keyName = GetNameStringKey( data.skillId );
					if ( !Localization.Exists( keyName) && data.skillType != SKILL_TYPE.Passive )
					{
						breakByError = true;
						errorReason.Append("    Error skill name text 없음, skill_id=").Append( data.skillId );
						errorReason.Append(", 스킬Name key =").Append(keyName).Append("\n");
					}
				}
			}
			
			// 자동발동조건
			AUTOABILITY_CONDITION autoAbilityKey = (AUTOABILITY_CONDITION) data.autoAbilityId;
			// Every skill is checked, including skills whose condition is NONE, so autoAbilityId
			// must always map to a known condition.
			if ( !AutoAbilityChecker.IsValidAutoAbilityId( autoAbilityKey) )
			{
				breakByError = true;
				errorReason.Append("    Error condition, 정의되지 않은 어빌리티ID autoAbilityId = ").Append(autoAbilityKey).Append("\n");
			}

			// 리얼 타임 기반
			if ( !AutoAbilityChecker.CantCoolTimeZero( autoAbilityKey ) && data.cooltime == 0 )
			{
				breakByError = true;
				errorReason.Append("    Error 쿨타임0, 리얼타임으로 걸리는 어빌리티 스킬중에 쿨타임 없으면 않됨. autoAbilityId = ").Append(autoAbilityKey).Append("\n");
			}

          
			// Builds the condition description once as a probe, using heroGroupId 1. An empty
			// result counts as an error. An exception is logged and recorded, so the loop goes on
			// to the remaining skills.
			if (autoAbilityKey != AUTOABILITY_CONDITION.NONE)
			{
				try
				{
					string autoAbilityStr = AutoAbility.GetDesc(autoAbilityKey, data.autoAbilityParam, data.autoAblityRate, 1);
					if (string.IsNullOrEmpty(autoAbilityStr))
					{
						breakByError = true;
						errorReason.Append("    Error 자동발동정보 설명이 누락됨. autoAbilityId = ").Append(autoAbilityKey).Append("\n");
					}
				}
				catch (System.Exception expt) 
				{
					Debug.LogException(expt);

					breakByError = true;
					errorReason.Append("    Error 스킬설명중, 자동발동형 정보 설명에 오류가 있음. autoAbilityId = ").Append(autoAbilityKey).Append("\n");
				}				
			}

			// Counts only slots holding a positive id. The replace apply types below require this
			// count to be exactly 3.
			int abilityGroupCount = 0;
			bool useDebuffCondition = AutoAbilityChecker.IsUsableDebuff( autoAbilityKey );
			for ( int i = 0; i < 3; i++ )
			{
				if ( data.abilityGroupId[i] <= 0 ) continue;

				abilityGroupCount++;
				AbilityGroupData abilityGroupData = Global.db.GetAbilityGroupData(data.abilityGroupId[i]);
				if ( abilityGroupData == null )
				{
					breakByError = true;
					errorReason.Append("    Error abilityGroupData is null, abilityGroupId = ").Append(data.abilityGroupId[i]).Append("\n");
				}
				else if( abilityGroupData.AttributeData == null )
				{
					breakByError = true;
					errorReason.Append("    Error ABILITY.csv is null, abilityGroupId = ").Append(data.abilityGroupId[i]).Append("\n");
				}
				else
				{
					// A proportional damage ability may only sit in slot 0. Finding it in slot 1
					// or 2 is an error.
					if ( Ability.IsProportionDamage( abilityGroupData.abilityId) )
					{
						if ( i != 0 ) 
						{
							breakByError = true;
							errorReason.Append("    Error 비례데미지는 0번 인덱스에 넣기로 되어 있음. abilityGroupId = ").Append(data.abilityGroupId[i]).Append("\n");
						}
					}

					if ( abilityGroupData.AttributeData.IsDot() )
					{
						// A damage-over-time group needs non-negative time and tick, with tick no
						// longer than time. For example, time 3 with tick 5 fails.
						if ( abilityGroupData.time < 0 || abilityGroupData.tick < 0 || abilityGroupData.time < abilityGroupData.tick )
						{
							breakByError = true;
							errorReason.Append("    Error 도트 데미지, 시간설정에 문제있음(time, tick), abilityGroupId = ").Append(data.abilityGroupId[i]).Append("\n");							
						}
					}

					if ( abilityGroupData.abilityId == ABILITY.Curse )
					{
						// Curse reads param[1] and param[2], and both must be positive.
						if ( abilityGroupData.param[1] <= 0 || 
						     abilityGroupData.param[2] <= 0 )
						{
							breakByError = true;
							errorReason.Append("    Error 저주 어빌리티 파라메터2(흡혈), 3(최대흡혈) 설정 필요함, abilityGroupId = ").Append(data.abilityGroupId[i]).Append("\n");
						}
					}

					if ( abilityGroupData.abilityId == ABILITY.RecoveryHPAdd || 
						 abilityGroupData.abilityId == ABILITY.RecoveryHPRate	)
					{
						if ( abilityGroupData.keepWhenTagging == true )
						{
							breakByError = true;
							errorReason.Append("    Error keepWhenTagging (RecoveryHPAdd, RecoveryHPRate) = ").Append(data.abilityGroupId[i]).Append("\n");
						}
					}

					// When the condition does not allow debuffs, any debuff group in the skill is
					// an error.
					if( !useDebuffCondition )
					{
						// 자동 발동형 조건이 디버프를 쓰지 못하면 디버프는 넣으면 않됨.
						if ( abilityGroupData.AttributeData.IsDebuff( ) )
						{
							breakByError = true;
							errorReason.Append("    Error Condition(").Append(data.autoAbilityId);
							errorReason.Append(") 디버프 않되는 자동발동조건에서 디버프를 설정하였음, abilityGroupId = ").Append(data.abilityGroupId[i]).Append("\n");
						}
					}

					// Applies only to abilities that can last over time. A passive skill with no
					// condition must not set a positive time. An active skill must set a positive
					// time. Every failure also adds the ability id to hs.
					if ( Ability.CanPersistTime( abilityGroupData.abilityId) )
					{
						if ( data.skillType == SKILL_TYPE.Passive )
						{
							if ( abilityGroupData.time > 0 && autoAbilityKey == AUTOABILITY_CONDITION.NONE )
							{						
								breakByError = true;
								errorReason.Append("    PassiveSkill, 항시 발동이 아닌데, 시간 0 으로 설정함, abilityGroupId=").Append(data.abilityGroupId[i]);
								errorReason.Append(", AbilityId=").Append(abilityGroupData.abilityId).Append(", time=").Append(abilityGroupData.time).Append(", AutoAbilityId=").Append(autoAbilityKey).Append("\n");
								hs.Add(abilityGroupData.abilityId);

							}
						}
						else
						{
							if ( abilityGroupData.time <= 0 )
							{
								breakByError = true;
								errorReason.Append("    ActiveSkill, 시간값 설정이 필요함, abilityGroupId=").Append(data.abilityGroupId[i]);
								errorReason.Append(", AbilityId=").Append(abilityGroupData.abilityId).Append(", time=").Append(abilityGroupData.time).Append(", AutoAbilityId=").Append(autoAbilityKey).Append("\n");
								hs.Add(abilityGroupData.abilityId);
							}
						}
					}
				}
			}

			// 공용 스킬어빌리티는 상수개수가 채워지지 않는다. 어빌리티에서 제3자형,자신형이 나뉘므로 상수별로 검사하면 된다.
			if ( 
				(data.abilityApplyType == ABILITY_APPLY_TYPE.DEBUFF_ABILITY_REPLACE ||
				 data.abilityApplyType == ABILITY_APPLY_TYPE.BUFF_ABILITY_REPLACE ||
				 data.abilityApplyType == ABILITY_APPLY_TYPE.BUFF_REPLACE_SHARE_STACKCOUNT ||
				 data.abilityApplyType == ABILITY_APPLY_TYPE.DEBUFF_REPLACE_SHARE_STACKCOUNT
				)
			)
			{
				// The replace types need all three slots filled. The group in slot 1 must be the
				// StackCondition ability that matches its kind: StackConditionBuff for a buff,
				// StackConditionDebuff for a debuff.
				if ( abilityGroupCount == 3 )
				{
					AbilityGroupData param_data = Global.db.GetAbilityGroupData(data.abilityGroupId[1]);
					if ( param_data != null )
					{
						if( param_data.AttributeData.IsBuff() )   
						{
							if(param_data.abilityId != ABILITY.StackConditionBuff) // 버프
							{
								breakByError = true;
								errorReason.Append("    ABILITY_ID2는 StackCondition(291)타입 이어야함.");
							}
						}
						else if(param_data.AttributeData.IsDebuff())    
						{
							if(param_data.abilityId != ABILITY.StackConditionDebuff) // 디버프
							{
								breakByError = true;
								errorReason.Append("    ABILITY_ID2는 StackCondition(292)타입 이어야함.");
							}
						}
					}
				}
				else
				{
					breakByError = true;
					errorReason.Append("    3개의 어빌리티가 필요함.");
				}
			}

			if ( breakByError )
			{
				// A skill is reported once, with all its reasons, however many checks it failed.
				// errorCount is raised here before it is written.
				result.Append( ++errorCount).Append( " : " ).Append( "skillId =" ).Append( data.skillId ).Append(", skill_type=");
				result.Append( data.skillType ).Append( ", skillLevel =" ).Append( data.skillLevel ).Append( ", name=" ).Append( data.Name ).Append( "\n" );
				result.Append( "errors = [" ).Append( "\n" );      
				result.Append( errorReason.ToString() ).Append( "]\n" );
				// Flushes the accumulated report every 50 skills in error, so no single log entry
				// grows without bound.
				if ( errorCount % 50 == 0 )
				{
					Debug.LogError(result.ToString(), LogFilter.SYSTEM );
					result.Remove(0, result.Length );
					result.Append("[CSV CHECK] ").Append( ", HeroSkill Data Errors = [" ).Append( "\n");
				}
				// Stops scanning once the 301st faulty skill is recorded. The returned count is
				// then 301, not the true total.
				if ( errorCount > 300 )
				{
					Debug.LogError("SkillData 에러가 너무 많아서 에러검사를 중단하였습니다. 상세한 내용은 에러 콘솔로그를 확인하세요", LogFilter.SYSTEM );
					break;
				}
			}
		}

		result.Append( "] errorCount = " ).Append( errorCount ).Append( "\n" );  

		// Logs whatever remains after the last 50-error flush, and shows a popup only for the
		// editor test player.
		if ( errorCount > 0 )
		{    
			Debug.LogError( result.ToString(), LogFilter.SYSTEM );
			if (Global.TestPlayer.IsTestPlayerForEditor)
			{
				Global.TestPlayer.AddPopupCsvCheckErrorResult("HeroSkill Data ErrorCount = " + errorCount );	
			}
		}

		// Prints the set of abilities with time errors as a separate log entry after the per-skill
		// report.
		if (hs.Count > 0)
		{
			int errorCt = 0;
			System.Text.StringBuilder errorReasonAbility = new System.Text.StringBuilder();
			foreach (ABILITY ability in hs)
			{
				errorReasonAbility.Append( ++errorCt).Append( " : " ).Append( "Time error Ability = " ).Append( ability).Append( "\n" );     
			}
			Debug.LogError(errorReasonAbility.ToString(), LogFilter.SYSTEM );
			if (Global.TestPlayer.IsTestPlayerForEditor)
			{
				Global.TestPlayer.AddPopupCsvCheckErrorResult("HeroSkill Time ErrorCount = " + errorCount );	
			}
	

		}
		return errorCount;
	}

	/// <summary>
	/// Reads rows until EOF, with columns in the exact order of the idx increments below. Adding or
	/// moving a column means shifting every later read. If the file fails to load, the list is left
	/// untouched.
	/// </summary>
	public static void LoadHeroCSV( string path, ref Dictionary<int, SkillData> list )
	{				
		CSVReadValue loader = new CSVReadValue();
		CSVLoader csvLoader = new CSVLoader();
		if (!csvLoader.Load(ref loader, path)) return;

		while ( !loader.IsEOF() )
		{
			SkillData data = new SkillData();

			int idx = 0; 
			data.skillId = loader.GetInt(idx);
			data.skillGroupId = loader.GetInt(++idx);
			data.skillLevel = loader.GetInt(++idx); 
			data.skillType = (SKILL_TYPE) loader.GetInt(++idx);
			data.attackType = (ATTACKTYPE) loader.GetInt(++idx); 
			data.skillElement = (SKILL_ELEMENT) loader.GetInt(++idx); 
			data.skillIcon = loader.GetValue(++idx, false); 
			data.buffIconPosition = loader.GetInt(++idx); 
			data.buffIcon = loader.GetValue(++idx, false); 
			data.cooltime = loader.GetInt(++idx); 
			// The permillage columns go through GetNormalizedPermillage, not GetInt, so these
			// fields hold converted floats, not the raw integers.
			data.criticalRate = loader.GetNormalizedPermillage(++idx); 
			data.guardPoint = loader.GetInt(++idx); 
			data.autoAbilityId = loader.GetInt(++idx); 
			data.autoAbilityParam.Set(loader.GetValue(++idx, false)); 
			data.autoAblityRate = loader.GetNormalizedPermillage(++idx);
			
			for(int i = 0; i < 3; i++)
				data.abilityGroupId[i] = loader.GetInt(++idx);

			data.levelUpGold = loader.GetInt(++idx);
			data.levelUpRequiredLevel = loader.GetInt(++idx);
			data.heroGroupId = loader.GetInt(++idx);
			data.levelUpEnable = loader.GetBool(++idx);
			data.guardDmgPoint = loader.GetInt(++idx);
			data.multiHitDmgRate = loader.GetNormalizedPermillage(++idx);
			data.applyTarget = (SkillData.ApplyTarget) loader.GetInt(++idx);
			data.abilityApplyType = (ABILITY_APPLY_TYPE) loader.GetInt(++idx);
			data.raidUnionFlag = loader.GetInt(++idx);
			data.randomOptionGroupId = 0; // 히어로스킬은 랜덤옵션과 상관이 없다.
            data.applyType = (SKILL_APPLY_TYPE)loader.GetInt(++idx);
			
			// Raises the static MAX_LEVEL while loading, so it reflects the highest hero skill
			// level seen.
			if ( SkillData.MAX_LEVEL < data.skillLevel ) SkillData.MAX_LEVEL = data.skillLevel;

			// The first row with a given id is kept. Later duplicates are only logged, with the
			// file path.
			if ( !list.ContainsKey( data.skillId ) )
				list.Add(data.skillId, data);
			else
				Debug.LogError("스킬데이터에 스킬ID가 중복되어 있다.'" + data.skillId + "' to the SkillData dictionary.\n" + path, LogFilter.SYSTEM );	

			loader.MoveNext();
		}
	}

	// csv에서 로딩. 몬스터스킬.
	public static void LoadMobCSV( string path, ref Dictionary<int, SkillData> list )
	{
		CSVReadValue loader = new CSVReadValue();
		CSVLoader csvLoader = new CSVLoader();
		if (!csvLoader.Load(ref loader, path)) return;

		while ( !loader.IsEOF() )
		{
			SkillData data = new SkillData();

			int idx = 0; 
			data.skillId = loader.GetInt(idx);          
			data.skillType = (SKILL_TYPE) loader.GetInt(++idx);
			data.attackType = (ATTACKTYPE) loader.GetInt(++idx); 
			data.skillElement = (SKILL_ELEMENT) loader.GetInt(++idx); 
			data.buffIconPosition = loader.GetInt(++idx); 
			data.buffIcon = loader.GetValue(++idx, false); 
			data.cooltime = loader.GetInt(++idx); 
			data.criticalRate = loader.GetNormalizedPermillage(++idx); 
			data.guardPoint = loader.GetInt(++idx); 
			data.autoAbilityId = loader.GetInt(++idx); 
			data.autoAbilityParam.Set(loader.GetValue(++idx, false)); 
			data.autoAblityRate = loader.GetNormalizedPermillage(++idx);

			for(int i = 0; i < 3; i++)
				data.abilityGroupId[i] = loader.GetInt(++idx);

			data.guardDmgPoint = loader.GetInt(++idx);
			data.multiHitDmgRate = loader.GetNormalizedPermillage(++idx);
			data.abilityApplyType = (ABILITY_APPLY_TYPE) loader.GetInt(++idx);
			data.raidUnionFlag = 0; // 몬스터스킬은 0
			data.randomOptionGroupId = 0; // 몬스터스킬은 아예 없다.

			if ( !list.ContainsKey( data.skillId ) )
				list.Add(data.skillId, data);
			else
				Debug.LogError("Unable to add '" + data.skillId + "' to the SkillData dictionary.", LogFilter.SYSTEM );	

			loader.MoveNext();
		}		
	}

	/// <summary>
	/// Builds a passive skill for a random option. It does nothing when the data is null or the id
	/// is already in the list, so an entry loaded earlier from CSV takes precedence.
	/// </summary>
	public static void LoadFromRandomOptionData( RandomOptionData randomOptionData, ref Dictionary<int, SkillData> list)
	{
		if (randomOptionData == null)
			return;

		if (list.ContainsKey(randomOptionData.skillId))
			return;

		SkillData data = new SkillData();
		data.skillId = randomOptionData.skillId;
		data.skillType = SKILL_TYPE.Passive;	
		data.attackType = ATTACKTYPE.None; 
		data.skillElement = SKILL_ELEMENT.None; 
		data.buffIconPosition = 0; 
		data.buffIcon = string.Empty; 
		data.cooltime = randomOptionData.cooltime; 
		data.criticalRate = 0; 
		data.guardPoint = 0; 
		data.autoAbilityId = (int)randomOptionData.autoAbilityCondition; 
		// Passes the fixed string "0" as the condition parameter, because the option data carries
		// no parameter column.
		data.autoAbilityParam.Set("0"); 
		data.autoAblityRate = randomOptionData.autoAbilityRate;
		// Only slot 0 is filled. The description and validation loops stop or skip at the zero
		// slots.
		data.abilityGroupId[0] = randomOptionData.actionAbilityGroupId;
		data.abilityGroupId[1] = 0;
		data.abilityGroupId[2] = 0;

		data.guardDmgPoint = 0;
		data.multiHitDmgRate = 0;
		data.abilityApplyType = ABILITY_APPLY_TYPE.None;
		data.raidUnionFlag = 0; // 이 스킬은 0

		data.randomOptionGroupId = randomOptionData.optionGroup;
		list.Add(data.skillId, data);
	}



	//
	// ------------------------------------------------------------------------------------
	// 스킬 이름,설명 관련.
	// ------------------------------------------------------------------------------------
	//
	// skill id에서 레벨은 [마지막2자리]으로 인덱스화 되어 있으며, 하나의 이름,설명은 
	// 같은 키단위 인덱스는 같은 값을 여러개로 사용한다. 인덱스 단위로 쓰는 함수를 사용.
	//

	// 히어로 스킬의 이름,설명은  ~~[첫3자리+00]의 구조로 되어 있으므로 여기서 사용하는 이름은 무시하자
	public static bool ExistNameAndDescString(int _skillId)
	{
		// Takes the two digits just above the level digits. For 1230203, 1230203 % 10000 = 203 and
		// 203 / 100 = 2, so the result is true. For 1234503 the index is 45, so the result is
		// false. Only 0 to 5 and 20 pass.
		int index = (_skillId % 10000) / 100;
		if ( index >= 0 && index <= 5 )
			return true;
	
		if ( index == 20 )
			return true;

		return false;
	}

	// skillId에서 레벨부분만 잘라내고 인덱스화 한 후 여기에 프리픽스를 붙인다.
	public static string GetNameStringKey( int _skillId )
	{
		// Drops the two level digits and appends "01", so every level of a skill shares one name.
		// For 1230203, 1230203 / 100 = 12302, which gives "SKILL_1230201".
		return string.Format( "SKILL_{0}01", Mathf.Floor( (int)(_skillId / 100) ) );
	}

	// 위를 설명 용으로 본따서 만듬.
	public static string GetDescStringKey( int _skillId )
	{
		return string.Format( "SKILL_DESC_{0}01", Mathf.Floor( (int)(_skillId / 100) ) );
	}

	public static string GetNextAniSkillAbilityKey( int _skillId )
	{
		// Same level stripping as the name key, but ends in "00". For 1230203 the key is
		// "SKILL_ABIL_1230200".
		return string.Format( "SKILL_ABIL_{0}00", Mathf.Floor( (int)(_skillId / 100) ) );
	}
	
	// 스킬id 만으로 스킬이름 가져오기.
	public static string GetName( int _skillId )
	{
		string key = SkillData.GetNameStringKey(_skillId);
		// Returns the raw key when no localized text exists, so a missing translation shows the
		// key, not an empty name.
		if ( !Localization.Exists( key ) )
			return key;

		return Localization.Get(key);
	}

	public string Name 
	{
		get
		{			
			return GetName(skillId);
		}
	}

	private string desc = null;

	string AppendNextAniSkillAbility( string txt, int skillLevel )
	{
		// Expects comma-separated entries of the form abilityGroupId or
		// abilityGroupId:skillGroupId. Any entry whose first part is not a number is skipped
		// silently.
		string[] words = txt.Split(',');	
		if ( words == null ) 
			return string.Empty;
		
		System.Text.StringBuilder result = new System.Text.StringBuilder();
		for ( int i = 0, cnt = words.Length; i < cnt; i++ )
		{
			string[] ids = words[i].Split(':');

			SkillData linkSkillData = null;
			if ( ids.Length == 2 )
			{
				int groupid = 0;
				if ( int.TryParse( ids[1], out groupid ) )
				{
					// The optional second part names a linked skill, looked up at the same level
					// as this skill. It is handed to the ability text so that text can refer to
					// it.
					linkSkillData = Global.db.GetSkillData( GetSkillIdWithLevel(groupid, skillLevel) , false, false );
				}
			}

			int ability_group_id = 0;
			if ( int.TryParse( ids[0], out ability_group_id ) )
			{
				// Adjusts the table's ability group id to the level of the skill being described
				// before the lookup. A group that cannot be found adds no text.
				ability_group_id = AbilityGroupData.GetAbilityGroupIdWithSkillLevel(ability_group_id, skillLevel);
				AbilityGroupData ag = Global.db.GetAbilityGroupData( ability_group_id );
				if ( ag != null )
					result.Append( ag.GetDesc( false, linkSkillData ) ).Append("\n");
			}
		}
		

		return result.ToString();			
	}

	// 스킬타입에 따라 적절한 설명을 결과버퍼에 붙인다. 
	void AppendSkillDesc( SKILL_KIND skillKind, int skillId, ref StringBuilder sb )
	{
		switch( skillKind )
		{
		// Normal and leader skills use the level-stripped description key, so all levels share one
		// text. They then add the per-level ability lines from the SKILL_ABIL key.
		case SKILL_KIND.Normal:
		case SKILL_KIND.LeaderSkill:
		{
			string skillKey = SkillData.GetDescStringKey( skillId );
			if ( Localization.Exists(skillKey) ) 
			{
				string desc = Localization.Get(skillKey);
				// The text is wrapped in a colour tag, and "[-]" closes it.
				sb.Append("\n\n[CE712A]");	// 스킬설명은 색깔을 다르게 해서 보여준다.
				sb.Append( desc );
				sb.Append("[-]");
			}

			skillKey = SkillData.GetNextAniSkillAbilityKey( skillId );
			if ( Localization.Exists(skillKey) ) 
			{
				sb.Append("\n");
				sb.Append( AppendNextAniSkillAbility( Localization.Get(skillKey), GetSkillLevel(skillId) ) );
			}
		}
		break;

		case SKILL_KIND.UniformSkill:
		case SKILL_KIND.EquipSkill:
		{
			// Uniform and equip skills key the description by the full skill id, level included. A
			// newline is added only when earlier text exists.
			string skillKey = string.Format( "SKILL_DESC_{0}", skillId );
			if ( Localization.Exists(skillKey) ) 
			{
				if ( sb.Length>0 ) sb.Append( "\n" );

				sb.Append( Localization.Get(skillKey) );
			}
		}
		break;
		}
	}

	// 스킬 어빌리티에 설명을 이 자동발동 조건 설명과 결합한다.
	void ComposeAutoAbilityDesc( ref StringBuilder sb )
	{ 
		// Adds nothing when autoAbilityId is 0 or negative. Otherwise it passes this skill's
		// heroGroupId, while the validation probe passes 1.
		if ( autoAbilityId > 0 ) 
		{
			sb.Append( AutoAbility.GetDesc( (AUTOABILITY_CONDITION)autoAbilityId, autoAbilityParam, autoAblityRate, heroGroupId ) );
			sb.Append("\n");
		}
	}

	//스킬설명 가져오기
	//appendTargetType : 타겟유형 넣을까말까
	//appendCooltime : 쿨타임 넣을까 말까
	public string GetDesc( SKILL_KIND skillKind = SKILL_KIND.Normal, bool appendTargetType=true, bool appendCooltime=true, bool coolTimeEnter=true)
	{
		System.Text.StringBuilder results = new System.Text.StringBuilder();
		
		switch( skillKind ) 
		{
		case SKILL_KIND.Normal:
			ComposeNormalSkillAbilityDesc(ref results, appendTargetType);
			break;
		case SKILL_KIND.LeaderSkill:
			ComposeLeaderSkillAbilityDesc(ref results);
			break;
		case SKILL_KIND.UniformSkill:
		case SKILL_KIND.EquipSkill:
			ComposeNormalSkillAbilityDesc(ref results, appendTargetType);
			break;
		}

		// 스킬타입에 따라 '설명'과 '쿨타임'을 붙인다.
		AppendSkillDesc( skillKind, skillId, ref results );

		if ( appendCooltime  && cooltime > 0 ) 
		{	
			if ( coolTimeEnter )
			   results.Append( "\n" );
			results.Append("\n[90FE00]");
			// SKILLINFO_1 is used as a format string, with the cooldown inserted as argument {0}.
			results.Append(string.Format(Localization.Get("SKILLINFO_1"), cooltime) );
			results.Append("[-]");
		}

		return results.ToString();
	}

	/// <summary>
	/// Caches the Normal description on first read. An empty result is not cached, so it is rebuilt
	/// on every read until it is non-empty.
	/// </summary>
	public string Desc
	{
		get
		{
			if(string.IsNullOrEmpty(desc))
				desc = GetDesc(SKILL_KIND.Normal, true,true,true);

			return desc;
		}
	}

	// 스킬 아이콘 가져오기.
	public Texture SkillIcon
	{
		get
		{
			// Loads the asset on every access. Nothing is cached here, so callers that read this
			// each frame repeat the load call.
			return AssetBundleLoader.Load<Texture>("ui/skillIcons/" + skillIcon + ".png");
		}
	}

	static public Texture SkillIcon_Alpha
	{
		get
		{
			return AssetBundleLoader.Load<Texture>("ui/skillIcons/alpha.png");
		}
	}

	// 리더스킬 아이콘 가져오기
	static public Texture LeaderSkillIcon
	{
		get
		{
			return AssetBundleLoader.Load<Texture>("ui/skillIcons/together_skill_01.png");
		}
	}

	// 스킬 버프 아이콘 가져오기.
	public Texture BuffIcon
	{
		get
		{
			return AssetBundleLoader.Load<Texture>("ui/buffIcons/" + buffIcon + ".png");
		}
	}


	// 스킬타입 텍스트 가져오기.
	public string SkillTypeText
	{
		get
		{
			return Localization.Get( "SKILL_TYPE_" + (int)skillType );
		}
	}

	// 스킬ID = skillid(000)+level(00)
	public static int SkillIdExceptLevel( int skillId )
	{
		// Clears the two level digits. For 1230203, the mod is 3 and the result is 1230200.
		int mod = skillId % 100;
		return skillId - mod;
	}

	/// 스킬아이디에서 레벨만 뽑아내기.
	public static int GetSkillLevel(int skillId)
	{
		return skillId % 100;
	}

	/// 스킬레벨 아이디와 레벨에 해당하는 스킬ID 가져오기.
	public static int GetSkillIdWithLevel(int skillId, int level)
	{
		// For example, GetSkillIdWithLevel(1230203, 5) gives 1230200 + 5 = 1230205. A level above
		// 99 would spill into the digits above.
		return SkillIdExceptLevel(skillId) + level;
	}

	public int GetAbilityGroupId(int index)
	{
		// Any index outside 0 to 2 returns 0, the same value as an empty slot.
		if(index >= 0 && index < 3)
			return abilityGroupId[index];

		return 0;
	}	

	/// <summary>
	/// A multi-line dump for logs and tests that always lists all three ability slots.
	/// </summary>
	public string ToTestString()
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		builder.AppendFormat("  skillId={0}, groupId={1}, element={2} level={3}\n", 
							skillId, skillGroupId, skillElement, skillLevel); 
		builder.AppendFormat("  skillType={0}, attackType={1}, coolTime={2}\n", 
							skillType, attackType, cooltime); 
		builder.AppendFormat("  autoAbilityId={0}, param={1}, rate={2}\n", 
							(AUTOABILITY_CONDITION)autoAbilityId, autoAbilityParam.ToTestString(), autoAblityRate); 
		builder.Append("  abilitys={\n");
		builder.Append("   1)" ).Append( ToTestString_Ability(0) ).Append(",\n" );
		builder.Append("   2)" ).Append( ToTestString_Ability(1) ).Append(",\n" );
		builder.Append("   3)" ).Append( ToTestString_Ability(2) ).Append(",\n" );
		builder.Append("  }\n");							
		return builder.ToString();
	}

	public string ToTestString_Ability(int idx)
	{
		int abilityId = GetAbilityGroupId(idx);
		// Slots with an id of 0 or less print as "empty", and no table lookup is made for them.
		if ( abilityId <= 0 ) return "empty";

		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		builder.Append( abilityId );
		AbilityGroupData abilityGroup = Global.db.GetAbilityGroupData( abilityId );
		if ( abilityGroup != null ) 
		{
			builder.Append(" (").Append( abilityGroup.abilityId ).Append(" ,");			
			if ( abilityGroup.isTeamBuff) builder.Append("Team-");
			if ( abilityGroup.IsDebuff() ) builder.Append("Debuff");
			else builder.Append("Buff");
			builder.Append(", keepWhenTagging=").Append( abilityGroup.keepWhenTagging );
			builder.Append(", time=").Append( abilityGroup.time );
			builder.Append(", tick=").Append( abilityGroup.tick );
			builder.Append(", params={");
			for (int paramcnt = 0; paramcnt < abilityGroup.param.Length; paramcnt++)
			{
				if (paramcnt > 0)
					builder.Append(", ");
				builder.Append( abilityGroup.param[paramcnt] );
			}
			builder.Append("}");
			builder.Append(", paramString=").Append( abilityGroup.paramString );

			// For ApplyOtherByTarget, it also looks up the linked data by the group id and nests
			// its dump inside this one.
			if (abilityGroup.abilityId == ABILITY.ApplyOtherByTarget)
			{
				ApplyOtherByTarget applyData = Global.db.Ability_ApplyOtherByTarget_GetData(abilityGroup.groupId);
				if ( applyData != null )
					builder.Append("\n             => ApplyOtherByTarget={").Append(applyData.ToTestString()).Append("}");
			}
			builder.Append(")");
		}
		return builder.ToString();
	}

	// ------------------------------------------------------------------------------
	// 리더스킬, 일반스킬 설명 합치기.
	// ------------------------------------------------------------------------------

	// 리더스킬+대륙 스킬 설명 합치기.
	void ComposeLeaderSkillAbilityDesc( ref StringBuilder sb )
	{
		// The target line always comes first, even when its localized key is missing.
		int target_skillAplly = (int)this.applyTarget;
		sb.Append( Localization.Get( "ABILITY_TARGET_"+target_skillAplly) );
		sb.Append("\n");

		ComposeAutoAbilityDesc( ref sb );

		for ( int i = 0; i < 3; i++ )
		{
			// Stops at the first empty slot, so a group placed after a zero slot is never
			// described. A group that cannot be found is skipped, but a later slot is still read.
			if(abilityGroupId[i] == 0)
				break;
			AbilityGroupData abilityData = Global.db.GetAbilityGroupData(abilityGroupId[i]); 
			if ( abilityData != null )
			{
				if (i > 0) sb.Append("\n");

				// 개수 대상인 경우에는 번호를 붙인다.
				if((int)this.applyTarget >= (int)SkillData.ApplyTarget.CombatCount
					&& (int)this.applyTarget <= (int)SkillData.ApplyTarget.UniversalCount )
				{
					sb.Append( string.Format(Localization.Get("ABILITY_TARGET_NO"), (i+1), abilityData.GetDesc( false, this ) ) );
				}
				else
				{
					sb.Append( abilityData.GetDesc( false, this ) );
				}
			}
		}
	}

	/// <summary>
	/// Unlike the description builders, this skips empty slots instead of stopping at them. Groups
	/// without attribute data are skipped too. It returns true on the first match.
	/// </summary>
	public bool ContainAbilityKind( ABILITY_KIND ak )
	{
		for ( int i = 0; i < 3; i++ )
		{
			if ( abilityGroupId[i] == 0 )
				continue;

			AbilityGroupData agd = Global.db.GetAbilityGroupData( abilityGroupId[i] ) ;
			if ( agd == null || agd.AttributeData == null ) 
				continue;

			if ( agd.AttributeData.abilityKind == ak )
				return true;
		}

		return false;
	}

	/// <summary>
	/// Private labels for the target group of each ability line. They are used only to decide when
	/// ComposeNormalSkillAbilityDesc prints a new target header.
	/// </summary>
	enum TARGET_TYPE
	{
		TARGET_TYPE_NONE = 0,
		TARGET_TYPE_SELF,
		TARGET_TYPE_ALLY,
		TARGET_TYPE_ENEMY
	};

	// 일반 스킬 어빌리티는 버프/디버프 인지에 따라 나뉜다.
	void ComposeNormalSkillAbilityDesc( ref StringBuilder sb, bool appendTargetType=true )
	{
		ComposeAutoAbilityDesc( ref sb );
	
		List<AbilityGroupData> sortAbilityGroupData = new List<AbilityGroupData>();
		for ( int i=0 ; i < 3 ; i++ )
		{
			// Stops at the first empty slot. A missing group is skipped and not added.
			if ( abilityGroupId[i] == 0 ) break;
			AbilityGroupData abilityData = Global.db.GetAbilityGroupData(abilityGroupId[i]); 
			if ( abilityData != null )
				sortAbilityGroupData.Add(abilityData);
		}

		//버프/디버프 구분해서 정렬한다.
		System.Comparison<AbilityGroupData> comparison = delegate(AbilityGroupData lhs, AbilityGroupData rhs) 
		{
			bool lhsDebuff = lhs.IsDebuff();
			bool rhsDebuff = rhs.IsDebuff();
			if(lhsDebuff != rhsDebuff) return lhsDebuff ? -1 : 1; //두개의 디버프 상태가 다를경우
			return 0;
		};		
		sortAbilityGroupData.Sort(comparison);

		string skillApplyTypeKey = string.Empty;
		// Serial and random apply orders add one leading line of explanation. Other apply types
		// add none here.
		if( this.abilityApplyType == ABILITY_APPLY_TYPE.BUFF_SERIAL_ORDER )
			skillApplyTypeKey = "ABILITY_APPLY_TYPE_2"; // 처음부터 순서대로 발동
		else if( this.abilityApplyType == ABILITY_APPLY_TYPE.BUFF_RANDOM_ORDER )
			skillApplyTypeKey = "ABILITY_APPLY_TYPE_3"; // 랜덤으로 발동

		if( !string.IsNullOrEmpty(skillApplyTypeKey) && Localization.Exists(skillApplyTypeKey))
		{
			sb.Append( Localization.Get(skillApplyTypeKey) );
			sb.Append("\n");
		}

		TARGET_TYPE targetType = TARGET_TYPE.TARGET_TYPE_NONE, oldTargetType = TARGET_TYPE.TARGET_TYPE_NONE;
		for ( var idx = 0 ; idx < sortAbilityGroupData.Count ; idx++ ) 
		{
			AbilityGroupData abilityData = sortAbilityGroupData[ idx ];

			// Proportional damage gets no target header. Other buffs target allies when
			// applyTarget is Ally and otherwise target self. Debuffs target enemies.
			if ( Ability.IsProportionDamage(abilityData.abilityId) )
			{
				targetType = TARGET_TYPE.TARGET_TYPE_NONE;
			}
			else if ( !abilityData.IsDebuff() )
			{
				if ( applyTarget == ApplyTarget.Ally )
					targetType = TARGET_TYPE.TARGET_TYPE_ALLY;
				else
					targetType = TARGET_TYPE.TARGET_TYPE_SELF;
			}
			else
			{
				targetType = TARGET_TYPE.TARGET_TYPE_ENEMY;
			}

			if ( idx > 0 ) sb.Append("\n");
			// A header is printed only when the target type differs from the previous line's. For
			// [debuff, buff, buff] on a non-Ally skill, this gives an enemy header and then a
			// single self header.
			if ( appendTargetType && oldTargetType != targetType )
			{
				skillApplyTypeKey = string.Empty;
				switch(targetType)
				{
				case TARGET_TYPE.TARGET_TYPE_SELF:
					skillApplyTypeKey = "TARGET_TYPE_SELF";
					break;
				case TARGET_TYPE.TARGET_TYPE_ALLY:
					skillApplyTypeKey = "TARGET_TYPE_ALLY";
					break;
				case TARGET_TYPE.TARGET_TYPE_ENEMY:
					skillApplyTypeKey = "TARGET_TYPE_ENEMY";
					break;
				}

				if( !string.IsNullOrEmpty(skillApplyTypeKey) && Localization.Exists(skillApplyTypeKey))
				{
					sb.Append( Localization.Get(skillApplyTypeKey) );
					sb.Append("\n");
				}
			}

			// Camp-order skills get a per-position label keyed by the 1-based sorted index, such
			// as "ABILITY_APPLY_TYPE_5_1" for the first line.
			if(this.abilityApplyType == ABILITY_APPLY_TYPE.BUFF_CAMP_ORDER)
			{
				skillApplyTypeKey = "ABILITY_APPLY_TYPE_5_" + (idx + 1);
				if( Localization.Exists(skillApplyTypeKey))
				{
					sb.Append( Localization.Get(skillApplyTypeKey) ).Append("\n");
				}
			}
			sb.Append( sortAbilityGroupData[ idx ].GetDesc( false, this ) );
			
			oldTargetType = targetType;
		}
	}

	/// <summary>
	/// Returns the group with the largest param[paramIdx] among slots whose ability matches. A tie
	/// keeps the earlier slot, because the comparison is strict. It returns null when no slot
	/// matches. paramIdx must be within the bounds of param.
	/// </summary>
	public AbilityGroupData GetMaxAbilityGroup(ABILITY ability, int paramIdx)
	{
		AbilityGroupData agd = null;
		for(int i = 0; i < 3; i++)
		{
			AbilityGroupData tmp = Global.db.GetAbilityGroupData(abilityGroupId[i]);
			if(tmp != null && tmp.abilityId == ability)
			{
				if(agd != null)
				{
					if(agd.param[paramIdx] < tmp.param[paramIdx])
						agd = tmp;
				}
				else
					agd = tmp;
			}
		}
		return agd;
	}

	public bool IsRaidUnionSkill()
	{
		// Any non-zero flag counts. Only LoadHeroCSV reads the flag from data, and the other
		// loaders set it to 0.
		return 0 != raidUnionFlag;
	}
}
