/*
 * Loads three CSV tables about hero subtypes into lists and a dictionary on first demand, then
 * answers lookups used by tooltips, icons and ability checks. LoadCSV runs once per instance. The
 * two list properties call it lazily, while the static helpers read the skill dictionary of the
 * shared Global.db.heroSubTypeData instance and never load it themselves. Static validators check
 * loaded rows against ability group data and report errors through the log and an editor popup.
 * Nested classes each hold one CSV row, plus a per-unit subtype set built from hero or mob data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

// 특성 군, 진영, 물/불 속성 
// 언데드 속성 이런거
// 히어로 그룹 아이디로
// 특정 어빌리티 그룹의 능력치 가지고 있는 정보 가져오는 테이블

public class HeroSubTypeData
{
	/// <summary>
	/// Shared alpha mask texture for every icon that SetIcon fills; it is loaded on first need and
	/// then kept for the whole run.
	/// </summary>
	public static Texture alpha;

	/// <summary>
	/// LoadCSV sets this after all three loaders return, even when a file failed to load, so a
	/// failed table stays empty and is not retried.
	/// </summary>
	protected bool bLoaded = false;

    /// <summary>
    /// Marker value for heroGroupId, written by SubType.SetNotUse.
    /// </summary>
    public static readonly int NotUseHeroGroupId = -1;

    // 공개 프로퍼티
    public List<SubTypeToSubType> SubTypeToSubTypeList
    {
        // Reading through this property loads all tables on first use; reading the public field
        // directly does not.
        get
        {
            if (!isLoaded())
            {
                LoadCSV();
            }
            return subTypeToSubTypeList;
        }
    }

    public List<AbilityToSubType> AbilityToSubTypeList
    {
        get
        {
            if (!isLoaded())
            {
                LoadCSV();
            }
            return abilityToSubTypeList;
        }
    }

    // 공개 함수

    public void GetAbilityToSubTypeList(int abilityGroupId, ref List<AbilityToSubType> list)
    {
        // Appends matches to the caller's list without clearing it, so repeated calls with the
        // same list accumulate rows; an unknown id adds nothing.
        list.AddRange(AbilityToSubTypeList.FindAll(delegate(AbilityToSubType d) { return d.abilityGroupId == abilityGroupId; }));
    }

    public static string GetStringWithSubTypeId(SUBTYPE_TYPE subTypeId)
	{
		// The key uses the enum's integer value, e.g. subtype 12 gives "HERO_SUBTYPE_12".
		string localizeId = string.Format("HERO_SUBTYPE_{0}", (int)subTypeId);
		return Localization.Get(localizeId);
	}

	public List<SubTypeToSubType> subTypeToSubTypeList = new List<SubTypeToSubType>()
	{
	};

	public List<AbilityToSubType> abilityToSubTypeList = new List<AbilityToSubType>()
	{
	};

	/// <summary>
	/// Keyed by subtype and filled only by LoadCSV_Skills; the static helpers read it through
	/// Global.db rather than through this instance.
	/// </summary>
	public Dictionary<SUBTYPE_TYPE, Skills> skillData = new Dictionary<SUBTYPE_TYPE, Skills>();

	public bool isLoaded()
	{
		return bLoaded;
	}

	public void LoadCSV()
	{
		// Each loader writes only its own container, so the three calls do not depend on one
		// another's results.
		if (bLoaded == false)
		{
			LoadCSV_SubTypeToSubType("text/data/HERO_SUBTYPE_TO_SUBTYPE.csv");
			LoadCSV_AbilityToSubType("text/data/HERO_ABILITY_TO_SUBTYPE.csv");
			LoadCSV_Skills("text/data/HERO_SUBTYPE_SKILL.csv");

			bLoaded = true;
		}
	}

	protected void LoadCSV_Skills(string path)
	{
		CSVReadValue csvData = new CSVReadValue();
		CSVLoader loader = new CSVLoader();

		if (loader.Load(ref csvData, path) == false)
			return;

		if (csvData.GetContainCount() <= 0)
			return;

		// The dictionary is cleared only after the file loaded with at least one row, so a missing
		// or empty file leaves earlier entries in place.
		skillData.Clear();

		while (!csvData.IsEOF())
		{
			int idx = 0;

			Skills skillData = new Skills();
			// Row layout: column 0 is the subtype, 1 to 3 the normal skill ids, 4 to 6 the raid
			// skill ids and 7 the raid ability kind. The pre-increment moves idx one column before
			// each read, which relies on both arrays having length 3.
			SUBTYPE_TYPE subType = (SUBTYPE_TYPE)csvData.GetInt(idx);
			for (int i = 0; i < skillData.skillIds.Length; ++i) skillData.skillIds[i] = csvData.GetInt(++idx);
			for (int i = 0; i < skillData.skillIds_raid.Length; ++i) skillData.skillIds_raid[i] = csvData.GetInt(++idx);
			skillData.raid_ability_type = (ABILITY_KIND)csvData.GetInt(++idx);
			
			// Dictionary.Add throws on a duplicate key, so each subtype may appear in only one
			// row.
			this.skillData.Add(subType, skillData);

			csvData.MoveNext();
		}
	}

	protected void LoadCSV_SubTypeToSubType(string path)
	{
		CSVReadValue csvData = new CSVReadValue();
		CSVLoader loader = new CSVLoader();

		if (loader.Load(ref csvData, path) == false)
			return;

		if (csvData.GetContainCount() <= 0)
			return;

		while (!csvData.IsEOF())
		{
			// Row layout: 0 heroGroupId, 1 subTypeId, 2 condition, 3 raw text handed to
			// autoAbilityParam.Set, 4 rate, 5 cooltime, 6 abilityGroupId. The ability id and its
			// params are not read here; SetAbilityGroupData fills them later from the group id.
			int idx = 0;

			SubTypeToSubType subTypeToSubType = new SubTypeToSubType();
			subTypeToSubType.heroGroupId = csvData.GetInt(idx);

            subTypeToSubType.subTypeId = (SUBTYPE_TYPE)csvData.GetInt(++idx);				// 12	subTypeId
			subTypeToSubType.autoAbilityCondition = (AUTOABILITY_CONDITION)csvData.GetInt(++idx);				// 3	autoAbilityCondition
			subTypeToSubType.autoAbilityParam.Set(csvData.GetValue(++idx, false));		// 3		autoAbilityParam
			subTypeToSubType.autoAbilityRate = csvData.GetFloat(++idx);				// 5	autoAbilityRate
			subTypeToSubType.cooltime = csvData.GetFloat(++idx);				// 1.5	cooltime
			subTypeToSubType.abilityGroupId = csvData.GetInt(++idx);				// 7	abilityGroupId

			// Rows are appended, not replaced; the bLoaded guard in LoadCSV keeps this from
			// running twice on one instance.
			subTypeToSubTypeList.Add(subTypeToSubType);
			csvData.MoveNext();
		}
	}



    protected void LoadCSV_AbilityToSubType(string path)
    {
        CSVReadValue csvData = new CSVReadValue();
        CSVLoader loader = new CSVLoader();

        if (loader.Load(ref csvData, path) == false)
            return;

        // There is no row-count check here; an empty table simply ends the loop at once through
        // IsEOF.
        while (!csvData.IsEOF())
        {
            int idx = 0;
            AbilityToSubType abilityToSubType = new AbilityToSubType();
            // The post-increment reads column 0 and then column 1, and subTypeId comes from column
            // 2 without advancing idx further.
            abilityToSubType.groupId = csvData.GetInt(idx++);
            abilityToSubType.abilityGroupId = csvData.GetInt(idx++);
            abilityToSubType.subTypeId = (SUBTYPE_TYPE)csvData.GetInt(idx);// 12	subTypeId

            abilityToSubTypeList.Add(abilityToSubType);
            csvData.MoveNext();
        }
    }

    /// <summary>
    /// Returns the number of faulty rows and logs them all as one block. A row is faulty when its
    /// condition is 0 or one of the rejected conditions below, or when its ability group id has no
    /// AbilityGroupData.
    /// </summary>
    public static int CheckDataValidation(List<SubTypeToSubType> st2stList)
    {
		StringBuilder sbTotalErrors = new StringBuilder();
		sbTotalErrors.Append("[CSV CHECK] ").Append(" SubTypeToSubType Data Errors = [").Append("\n");
		
		StringBuilder sbErrors = new StringBuilder();
        int errorCount = 0;

        int count = st2stList.Count;
        for (int i = 0; i < count; ++i)
        {
			// The per-row buffer is emptied so that each row's block lists only its own errors.
			sbErrors.Remove(0, sbErrors.Length);
            bool bError = false;

            SubTypeToSubType data = st2stList[i];

            // 컨디션 체크
            if (data.autoAbilityCondition == 0 ||
                data.autoAbilityCondition == AUTOABILITY_CONDITION.HpUp ||
                data.autoAbilityCondition == AUTOABILITY_CONDITION.HpDown ||
                data.autoAbilityCondition == AUTOABILITY_CONDITION.HasDebuff ||
                data.autoAbilityCondition == AUTOABILITY_CONDITION.HasBuff ||
                data.autoAbilityCondition == AUTOABILITY_CONDITION.HasDot ||
                data.autoAbilityCondition == AUTOABILITY_CONDITION.IsBuff ||
                data.autoAbilityCondition == AUTOABILITY_CONDITION.InRange ||
                data.autoAbilityCondition == AUTOABILITY_CONDITION.OutRange ||
                data.autoAbilityCondition == AUTOABILITY_CONDITION.HpDown2)
            {
                bError = true;
				sbErrors.Append("    Error condition, Can't use condition = ").Append(data.autoAbilityCondition).Append("\n");
            }

            AbilityGroupData agd = Global.db.GetAbilityGroupData(data.abilityGroupId);
            if (agd == null)
            {
                bError = true;
				sbErrors.Append("    Error abilityGroupData is null, abilityGroupId = ").Append(data.abilityGroupId).Append("\n");
            }

            if (bError == true)
            {
                sbTotalErrors.Append(++errorCount).Append(" : ").Append("heroGroupId=").Append(data.heroGroupId);
                sbTotalErrors.Append(", subTypeId=").Append(data.subTypeId).Append("\n");
				sbTotalErrors.Append("errors = [").Append("\n");
				sbTotalErrors.Append(sbErrors.ToString()).Append("]\n");

                // The scan stops right after the 301st faulty row, so the returned count is at
                // most 301.
                if(errorCount > 300)
                {
                    Debug.LogError("SubTypeData 에러가 너무 많아서 에러검사를 중단하였습니다. 상세한 내용은 에러 콘솔로그를 확인하세요", LogFilter.SYSTEM);
                    break;
                }
            }
        }

		sbTotalErrors.Append("] errorCount = ").Append(errorCount).Append("\n");
		if(errorCount > 0)
		{
            Debug.LogError(sbTotalErrors.ToString(), LogFilter.SYSTEM);
			// In the editor test player the popup adds only a summary line; the full list goes to
			// the error log above.
			if(Global.TestPlayer.IsTestPlayerForEditor)
			{
				Global.TestPlayer.AddPopupCsvCheckErrorResult("SubTypeData subtype to subtype ErrorCount = " + errorCount);
			}
        }
		
		return errorCount;
	}
	
    /// <summary>
    /// Uses the same reporting scheme as the overload above, but only checks that each row's
    /// ability group id resolves to AbilityGroupData.
    /// </summary>
    public static int CheckDataValidation(List<AbilityToSubType> ab2stList)
    {
		StringBuilder sbTotalErrors = new StringBuilder();
		sbTotalErrors.Append("[CSV CHECK] ").Append(", AbilityToSubType Data Errors = [").Append("\n");
		
		StringBuilder sbErrors = new StringBuilder();
        int errorCount = 0;

        int count = ab2stList.Count;
        for (int i = 0; i < count; ++i)
        {
			sbErrors.Remove(0, sbErrors.Length);
            bool bError = false;

            AbilityGroupData agd = Global.db.GetAbilityGroupData(ab2stList[i].abilityGroupId);
            if (agd == null)
            {
                bError = true;
				sbErrors.Append("    Error abilityGroupData is null, abilityGroupId = ").Append( ab2stList[i].abilityGroupId ).Append("\n");
            }
            
            if (bError == true)
            {
				sbTotalErrors.Append(++errorCount).Append(" : ").Append("subtypeId="+ab2stList[i].subTypeId);
                sbTotalErrors.Append(", abilityGroupId=" + ab2stList[i].abilityGroupId).Append("\n");
				sbTotalErrors.Append("errors = [").Append("\n");
				sbTotalErrors.Append(sbErrors.ToString()).Append("]\n");
				
                if(errorCount > 300)
                {
                    Debug.LogError("AbilityToSubTypeData 에러가 너무 많아서 에러검사를 중단하였습니다. 상세한 내용은 에러 콘솔로그를 확인하세요", LogFilter.SYSTEM);
                    break;
                }
            }
        }

		sbTotalErrors.Append("] errorCount = ").Append(errorCount).Append("\n");
		if(errorCount > 0)
		{
			Debug.LogError(sbTotalErrors.ToString(), LogFilter.SYSTEM);
			if (Global.TestPlayer.IsTestPlayerForEditor)
			{
				Global.TestPlayer.AddPopupCsvCheckErrorResult("SubTypeData ability to subtype ErrorCount = " + errorCount);
			}
        }

		return errorCount;
	}



	public static bool SetIcon(UITexture destTexture, SUBTYPE_TYPE subType)
	{
		StringBuilder sb = new StringBuilder();
		// The icon path is built from the subtype's integer value, e.g. subtype 12 gives
		// ui/subtype/SUBTYPE_12.png.
		sb.AppendFormat("ui/subtype/SUBTYPE_{0}.png", (int)subType);
		return HeroSubTypeData.SetIcon(destTexture, sb.ToString());
	}

	private static bool SetIcon(UITexture destTexture, string iconPath)
	{
		if (destTexture == null)
		{
			Debug.LogError("Ability SetIcon, destTexture is null, iconPath=" + iconPath, LogFilter.SYSTEM);
			return false;
		}

		// A missing asset returns false without logging, unlike a null target texture.
		Texture destIcon = AssetBundleLoader.Load<Texture>(iconPath);
		if (destIcon == null)
		{
			return false;
		}

		if (alpha == null)
		{
			alpha = AssetBundleLoader.Load<Texture>("ui/buff/alpha.png");
		}

		Shader shader = Shader.Find("Extend/UI");

		// The material is replaced only when it is absent or uses another shader, so an existing
		// Extend/UI material is reused and only its textures change.
		if (destTexture.material == null || shader != destTexture.material.shader)
		{
			destTexture.material = new Material(shader);
		}

		destTexture.mainTexture = destIcon;
		destTexture.material.SetTexture("_AlphaTex", alpha);

		return true;
	}

	//--------------------------
	// get skills
	//--------------------------

	public static Skills GetSkills(SUBTYPE_TYPE subType)
	{
		// Reads the shared Global.db instance. It returns null for a subtype with no row,
		// including when the skill table was never loaded.
		if (Global.db.heroSubTypeData.skillData.ContainsKey(subType))
		{
			return Global.db.heroSubTypeData.skillData[subType];
		}
		return null;
	}

	public static AbilityGroupData GetMainAbility(SUBTYPE_TYPE subType)
	{
		// The main ability is the first ability group of the first raid skill. A first raid skill
		// id of zero or less, an unknown skill, or a skill with no ability groups yields null.
		if (subType == SUBTYPE_TYPE.None) return null;

		if (Global.db.heroSubTypeData.skillData.ContainsKey(subType))
		{
			Skills skills = Global.db.heroSubTypeData.skillData[subType];
			if (skills != null && skills.skillIds_raid.Length > 0)
			{
				int mainSkillId = skills.skillIds_raid[0];
				if (mainSkillId > 0)
				{
					SkillData skillData = Global.db.GetSkillData(mainSkillId, false, false);
					if (skillData != null && skillData.abilityGroupId.Length > 0)
					{
						// 메인 스킬은 하나의 에빌리티만 포함한다
						return Global.db.GetAbilityGroupData(skillData.abilityGroupId[0]);
					}
				}
			}
		}

		return null;
	}

	public static bool ContainAbilityKind_ByRaidSkill(HeroData heroData, ABILITY_KIND abilityKind)
	{
		if (heroData != null)
		{
			Skills skills = HeroSubTypeData.GetSkills(heroData.ability_raid);
			if (skills != null)
			{
				// Compares only the kind stored in the skill table for the hero's raid subtype; a
				// subtype without a row gives false.
				return (skills.raid_ability_type == abilityKind);
			}
		}
		return false;
	}

	public static void GetSkillsDesc(SUBTYPE_TYPE subType, bool isRaid, ref StringBuilder sb)
	{		
		Skills skills = HeroSubTypeData.GetSkills(subType);
		if (skills != null)
		{
			// Both branches append to the caller's builder, so calls made in a loop join their
			// descriptions with newlines.
			if (isRaid == false) skills.AppendDesc(ref sb);
			else skills.AppendDescRaid(ref sb);
		}
	}

	public static void GetSkillsDesc(HeroData heroData, bool isRaid, ref StringBuilder sb)
	{
		if (heroData == null) return;
		
		// Raid mode describes only the single raid subtype; normal mode describes each entry of
		// heroData.abilitys in array order.
		if (isRaid)
		{
			HeroSubTypeData.GetSkillsDesc(heroData.ability_raid, isRaid, ref sb);
		}
		else
		{
			for (int i = 0; i < heroData.abilitys.Length; ++i)
			{
				HeroSubTypeData.GetSkillsDesc(heroData.abilitys[i], isRaid, ref sb);
			}
		}
	}

	//--------------------------
	// SubType
	//--------------------------

	public class SubType
	{
	    /// <summary>
	    /// Per-unit set of subtypes gathered from hero or mob data; ContainSubType matches against
	    /// gender, species and the ability slots, but not camps.
	    /// </summary>
	    public int      heroGroupId;            // 히어로 그룹 아이디
		public SUBTYPE_TYPE gender;				// 성별
		public SUBTYPE_TYPE species;			// 종족
		public SUBTYPE_TYPE[] abilitys = new SUBTYPE_TYPE[HeroData.SUBTYPE_ABILITY_COUNT];		// 에빌리티
		public SUBTYPE_TYPE camps;				// 진영

		public void SetNotUse()
	    {
	        // Resets the unit to the not-used marker; every subtype slot becomes None.
	        heroGroupId = HeroSubTypeData.NotUseHeroGroupId;
	        gender = SUBTYPE_TYPE.None;
            species = SUBTYPE_TYPE.None;
            gender = SUBTYPE_TYPE.None;
	        for (int i = 0; i < HeroData.SUBTYPE_ABILITY_COUNT; ++i)
	        {
	            abilitys[i] = SUBTYPE_TYPE.None;
	        }
            camps = SUBTYPE_TYPE.None;
	    }

		public bool ContainSubType(SUBTYPE_TYPE subTypeId)
		{
			// camps is not compared, so a camp subtype never matches here.
			if (this.gender == subTypeId || this.species == subTypeId)
			{
				return true;
			}

			for (int i = 0; i < HeroData.SUBTYPE_ABILITY_COUNT; ++i)
			{
				if (this.abilitys[i] == subTypeId)
				{
					return true;
				}
			}

			return false;
		}

		public void SetDataFromHeroData(HeroData heroData)
		{
			if (heroData != null)
			{
				heroGroupId = heroData.HeroGroupId;
				gender = heroData.stGender;
				camps = heroData.stCamps;
				for (int i = 0; i < HeroData.SUBTYPE_ABILITY_COUNT; ++i)
				{
					this.abilitys[i] = heroData.abilitys[i];
				}
				this.species = heroData.species;
				
			}
		}

		public void SetDataFromMobData(MobData mobData, HeroData heroData)
		{
			if (heroData != null)
			{
				// Hero data is copied first so that the mob's gender, species and camps override
				// it, while the hero's ability slots stay.
				SetDataFromHeroData(heroData);
			}

			if (mobData != null)
			{
				gender = mobData.stGender;
				species = mobData.stSpecies;
				camps = mobData.stCamps;
				// ability1 goes into slot 0 only when none of slots 0 to 2 already holds it,
				// overwriting the hero value there; the fixed indices need at least three slots.
				// Example: hero slots {5,7,9} stay as they are with ability1 = 7, and become
				// {4,7,9} with ability1 = 4.
				if (this.abilitys[0] != mobData.ability1 && this.abilitys[1] != mobData.ability1 && this.abilitys[2] != mobData.ability1)
				{
					this.abilitys[0] = mobData.ability1;
				}
			}
		}
	}

	public class SubTypeToSubType
	{
		public int heroGroupId;                                         // 히어로 그룹 아이디, HERO_GROUP 테이블 빌드 필요, 0이면 타입으로 체크하지 않음
        public SUBTYPE_TYPE subTypeId;									// 12	subTypeId
		public AUTOABILITY_CONDITION autoAbilityCondition;				// 3	autoAbilityCondition
		public AutoAbilityParam autoAbilityParam;						// 3	autoAbilityParam
		public float autoAbilityRate;									// 5	autoAbilityRate
		public float cooltime;											// 1.5	cooltime
		public int abilityGroupId;										// 7	abilityGroupId

		// 적용값	
		public ABILITY abilityId;										// 14	abilityId
		/// <summary>
		/// abilityId and the three params are not read from the CSV; SetAbilityGroupData copies
		/// them from the ability group.
		/// </summary>
		public float abilityParam1;										// 4	abilityParam1
		public float abilityParam2;										// 7	abilityParam2
		public float abilityParam3;										// 8	abilityParam3

		public bool IsOverProbability()
		{
			// Rates of 1 or more always pass. Otherwise Random.Range(1, 101) gives an int from 1
			// to 100, which passes when it is at most the truncated percent. Example: rate 0.05
			// gives 5, so draws 1 to 5 pass, about 5%; a rate of 0 or below never passes.
			return (this.autoAbilityRate >= 1f) || !(UnityEngine.Random.Range(1, 101) > (int)(this.autoAbilityRate * 100));
		}

		// 어빌리티 그룹을 이용해서 데이터값 설정
		public bool SetAbilityGroupData(int abilityGroupId)
		{
			// Returns false and leaves the applied values unchanged when the group id is unknown;
			// agd.param must hold at least three entries.
			AbilityGroupData agd = Global.db.GetAbilityGroupData(abilityGroupId);
			if (agd != null)
			{
				this.abilityId = agd.abilityId;
				this.abilityParam1 = agd.param[0];
				this.abilityParam2 = agd.param[1];
				this.abilityParam3 = agd.param[2];
				return true;
			}
			return false;
		}
	}

	//
	// defence-devil 여려게의 ability를 가지고 있다면, ability로 SubType를 찾을 수 있기
	// 위한 CSV Data를 사용하기 위한 class
	//
	public class AbilityToSubType
	{
		/// <summary>
		/// One row of the ability-to-subtype table; its columns are groupId, abilityGroupId and
		/// subTypeId, in that order.
		/// </summary>
		public int groupId;
		public int abilityGroupId;
		public SUBTYPE_TYPE subTypeId;								// 12	subTypeId
	}

	//
	// 히어로 에빌리티 타입 => 3가지 종류
	//
	public class Skills
	{
		/// <summary>
		/// Three normal and three raid skill ids per subtype; a value of 0 or less marks an empty
		/// slot, which the describe methods skip.
		/// </summary>
		public int[] skillIds = new int[3];
		public int[] skillIds_raid = new int[3];
		/// <summary>
		/// Stays Max until LoadCSV_Skills sets the kind from column 7.
		/// </summary>
		public ABILITY_KIND raid_ability_type = ABILITY_KIND.Max;

		public void AppendDesc(ref StringBuilder sbTooltip)
		{
			for (int i = 0; i < skillIds.Length; ++i)
			{
				int skillId = skillIds[i];
				if (skillId > 0)
				{
					SkillData skillData = Global.db.GetSkillData(skillId, false, false);
					if (skillData != null)
					{
						// A newline is added only when the builder already has text, so there is
						// no leading blank line, yet descriptions from earlier calls stay
						// separated.
						if (sbTooltip.Length > 0) sbTooltip.Append("\n");
						sbTooltip.Append(skillData.GetDesc(SKILL_KIND.Normal, true, true, true));
					}
				}
			}
		}

		/// <summary>
		/// Works like AppendDesc but over the raid ids, and passes false as the second GetDesc
		/// argument.
		/// </summary>
		public void AppendDescRaid(ref StringBuilder sbTooltip)
		{
			for (int i = 0; i < skillIds_raid.Length; ++i)
			{
				int skillId = skillIds_raid[i];
				if (skillId > 0)
				{
					SkillData skillData = Global.db.GetSkillData(skillId, false, false);
					if (skillData != null)
					{
						if (sbTooltip.Length > 0) sbTooltip.Append("\n");
						sbTooltip.Append(skillData.GetDesc(SKILL_KIND.Normal, false, true, true));
					}
				}
			}
		}

		/// <summary>
		/// Debug text listing each raid skill by its 1-based slot, followed by each of its ability
		/// groups with the ability id, its numeric value and its ability kind.
		/// </summary>
		public string ToTestString()
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < skillIds_raid.Length; ++i)
			{
				int skillId = skillIds_raid[i];
				if (skillId > 0)
				{
					SkillData skillData = Global.db.GetSkillData(skillId, false, false);
					sb.AppendFormat("index={0}, skillId={1}\n", i + 1, skillData.skillId);
					for (int j = 0; j < skillData.abilityGroupId.Length; ++j)
					{
						sb.AppendFormat(" * ability index={0}, abilityGroupId={1}\n", j + 1, skillData.abilityGroupId[j]);
						AbilityGroupData agd = Global.db.GetAbilityGroupData(skillData.abilityGroupId[j]);
						if (agd != null)
						{
							sb.AppendFormat("  - {0} ( {1} ), abilityKind = {2}", agd.abilityId, (int)agd.abilityId, agd.AttributeData.abilityKind);
						}
						sb.Append("\n");
					}
				}
			}

			return sb.ToString();			
		}
	}
}
