/*
 * Holds one owned hero's state: ids, level, awakening, exp, equipment entries, skill ids, ISO8
 * decks and a best-condition timer. It also builds that state from LitJson token streams. The
 * static loaders walk an array of objects, create one instance per object and pass each property
 * name to LoadPropertyJson, which routes by first character to setters or to nested loaders for
 * equipments, skills and deck lists. Derived values such as Grade, tier, exp cap and names are
 * computed on demand from Global.db lookups, with the HeroData lookup cached in a field. When
 * parentHeroInfo is set, HeroId, HeroGroupId and learned-skill lookup defer to the parent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;


using System.Linq;

[CustomBuffContractAttribute]
public class MyHeroInfo
{
	/// <summary>
	/// The getter returns a new array on each call, and the setter refills the existing list in
	/// place, so code holding a reference to equipments keeps seeing the current contents.
	/// </summary>
	[CustomBuffMemberAttribute(1)]	
	public EquipmentInfo[] equipments_
	{
		get { return equipments.ToArray(); }
		set { equipments.Clear(); equipments.AddRange(value); }
	}
	public List<EquipmentInfo> equipments = new List<EquipmentInfo>();

	// ISO
	[CustomBuffMemberAttribute(2)]	
	public ISO8Deck[] iso8DeckList_
	{
		get { return iso8DeckList.ToArray(); }
		set { iso8DeckList.Clear(); iso8DeckList.AddRange(value); }
	}
	public List<ISO8Deck> iso8DeckList = new List<ISO8Deck>();

	/// <summary>
	/// Private but serialized as member 6; iso8DeckOpenCount adds one, so with no extra decks added
	/// the open count is 1.
	/// </summary>
	[CustomBuffMemberAttribute(6)]
	int iso8DeckAddCount = 0;
	public int iso8DeckOpenCount
	{
		get { return iso8DeckAddCount + 1; }
	}

	/// <summary>
	/// Deck numbers start at 1 by default. Reading iso8DeckCurrent goes through GetISO8Deck, which
	/// creates and appends the deck when it is missing, so even a read can grow iso8DeckList.
	/// </summary>
	[CustomBuffMemberAttribute(5)]
	public int iso8DeckCurrentNo = 1;
	public ISO8Deck iso8DeckCurrent
	{
		get { return GetISO8Deck(iso8DeckCurrentNo); }
	}
	/// <summary>
	/// Reads and writes SetID on the current deck, so the value lands on whichever deck
	/// iso8DeckCurrentNo names at the time of the call.
	/// </summary>
	public int ISOSetId {
		get { return iso8DeckCurrent.SetID; }
		set { iso8DeckCurrent.SetID = value; }
	}

	[CustomBuffMemberAttribute(3)]	
	public int[] mySkillList_
	{
		get { return mySkillList.ToArray(); }
		set { mySkillList.Clear(); mySkillList.AddRange(value); }
	}
	public List<int> mySkillList = new List<int>();

	[CustomBuffMemberAttribute(4)]
	public TimerData bestConditionTimer = new TimerData();
	public int bestConditionUseCount = 0;

	/// <summary>
	/// When non-null, HeroId, HeroGroupId and GetLearnSkillId resolve through this parent, and
	/// SetSkillList takes skill levels from the parent's list.
	/// </summary>
	public MyHeroInfo parentHeroInfo = null;

	int level = 0;
	int levelMax = 0;
	int awakenLevel = 0;
	int heroId = 0;
	int heroGroupId = 0;
	int exp = 0;

	/// <summary>
	/// Cache for Data; it is reloaded whenever its heroId no longer matches ModelId.
	/// </summary>
	HeroData data = null;


	#region Public Property

	[CustomBuffMemberAttribute(7)]
	public int Level
	{
		get { return level; }
		// While Level is still 0, any value is accepted. After that, values above LevelMax are
		// silently dropped: with LevelMax 50 and Level 10, setting 60 leaves 10. This is why
		// callers assign LevelMax before Level.
		set { if (Level == 0 || value <= LevelMax) level = value; }
	}

	[CustomBuffMemberAttribute(8)]
	public int LevelMax
	{
		get { return levelMax; }
		set { levelMax = value; }
	}

	[CustomBuffMemberAttribute(9)]
	public int AwakenGrade
	{
		get { return awakenLevel; }
		set { awakenLevel = value; }
	}

	[CustomBuffMemberAttribute(10)]
	public int HeroId
	{
		// The parent's id wins, recursively up the chain. The setter only writes the local field,
		// so on a child the new value is invisible through this getter, though ModelId and Grade
		// still use it.
		get {
			if(parentHeroInfo != null) {
				return parentHeroInfo.HeroId;
			}
			return heroId; 
		}
		set { heroId = value; }
	}

	[CustomBuffMemberAttribute(11)]
	public int HeroGroupId
	{
		get {
			if(parentHeroInfo != null) {
				return parentHeroInfo.HeroGroupId;
			}
			return heroGroupId; 
		}
		set { heroGroupId = value; }
	}

	// 큰 이미지 등의 리소스 로드 용도로 사용됨.
	// 전직/변신후라도 이전 이미지가 필요할때에 사용.
	public int ModelId
	{
		// Returns the local field and bypasses the parent, so Data, Grade and the cache check
		// follow this instance's own id.
		get { return heroId; }
	}

	public int Grade
	{
		// The last decimal digit of the local id is the grade, capped by the group's maximum. For
		// example, id 10235 gives 5, and with a group max of 4 the result is 4.
		get { return Mathf.Min(heroId % 10, Global.db.GetHeroMaxGradeFromGroupId(HeroGroupId)); }
	}

	// 현재 단계
	public TIER TierGrade
	{
		get { return Data == null ? TIER.ONE : Data.tier; }
	}

	[CustomBuffMemberAttribute(12)]
	public int Exp
	{
		get { return exp; }
		set
		{
			exp = value;
		}
	}

	public string Name
	{
		get { return HeroData.GetName(HeroId); }
	}

	public string NameOfCostume
	{
		get { return HeroData.GetNameOfCostume(HeroId); }
	}

	public Texture Icon
	{
		get { return Global.db.GetHeroData(HeroId).Icon; }
	}
	
	public HeroData Data
	{
		get
		{
			// A failed lookup leaves data null, so every access retries the database until an
			// entry exists.
			if (data == null || data.heroId != ModelId)
			{
				data = Global.db.GetHeroData(ModelId);
			}
			return data;
		}
	}
	public int ExpMax
	{
		get {
			// Falls back to a cap of 1000 when no HeroData exists for ModelId.
			return Data != null ? Data.GetExpMax(Level) : 1000;
		}
	}

	public int UnlockISO8
	{
		get { return Global.db.GetUnlockISO8Slot(Level); }
	}

	public bool InDeck
	{
		get { return Global.me.deck.IsIn(HeroId); }
	}
	public bool IsLevelMax { get { return Level >= LevelMax; } }
	public bool IsAwakenGradeMax { get { return AwakenGrade >= Global.constant.MaxGrade; } }
	/// <summary>
	/// Caps against the group's own max grade, whereas IsGradeMaxByTier1 compares with the global
	/// MaxGrade constant.
	/// </summary>
	public bool IsGradeMax { get { return Grade >= Global.db.GetHeroMaxGradeFromGroupId(HeroGroupId); } }
	public bool IsGradeMaxByTier1 { get { return Grade >= Global.constant.MaxGrade; } }
	public bool IsNewTier { get { return Data == null ? false : Data.IsNewTier; } }
	public bool IsNativelyTier2 { get { return IsNewTier && !Data.IsEvolutedTier2; } }
	/// <summary>
	/// True only for heroes that are natively new-tier (not evolved into tier 2) and are still
	/// below LevelMax.
	/// </summary>
	public bool EnableNewTierLevelup { get { return IsNewTier && !Data.IsEvolutedTier2 ? LevelMax > Level : false; } }
	public ITEM_TYPE expPotionType { get { return Data == null ? ITEM_TYPE.ConsumableExpPotion : Data.expPotionType; } }
	public HeroData nextGradeData { get { return Data == null ? null : Global.db.NextHeroData(HeroGroupId, Grade, Data.costumeId, TierGrade); } }
	public SUBTYPE_TYPE SubTypeRaid { get { return Data == null ? SUBTYPE_TYPE.None : Data.ability_raid; } }

	// 레이드 만을 위해 필요한 어빌리티
	ABILITY cache_raid_MainAbilityId = ABILITY.__MAX__;
	float cache_raid_MainAbilityParamValue = 0.0f;
	public ABILITY Raid_MainAbilityId
	{
		get { SetCache_RaidAbility(); return cache_raid_MainAbilityId; }
	}
	public float Raid_MainAbilityParamValue
	{
		get { SetCache_RaidAbility(); return cache_raid_MainAbilityParamValue; }
	}
	#endregion


	#region LoadPropertyJson
	// Json을 파싱해서 MyHeroInfo 객체의 인스턴스를 리스트에 추가.
	public static void LoadJson(JsonReader reader, ref List<MyHeroInfo> list)
	{
		MyHeroInfo info = null;

		while (reader.Read())
		{
			if (JsonUtil.IsValueNull(reader)) break;

			if (reader.Token == JsonToken.ArrayEnd) break;

			if (reader.Token == JsonToken.ObjectStart)
				info = new MyHeroInfo();
			else if (reader.Token == JsonToken.ObjectEnd)
			{
				list.Add(info);
				// Registers the group as owned, using HeroGroupId as set by a "gid" property, or 0
				// if none was read.
				Global.heroList.AddOwn(info.HeroGroupId);
			}
			else if (reader.Token == JsonToken.PropertyName)
				info.LoadPropertyJson(reader);
		}
	}

	/// <summary>
	/// Appends to the existing list without clearing it, and keeps only the first entry per
	/// itemType. If "cosID" was read earlier, its Uniform entry stays, and a Uniform entry from
	/// this array is dropped.
	/// </summary>
	protected void LoadEquipmentJson(JsonReader reader)
	{
		EquipmentInfo equip = null;
		while (reader.Read())
		{
			if (JsonUtil.IsValueNull(reader)) break;

			if (reader.Token == JsonToken.ArrayEnd) break;

			if (reader.Token == JsonToken.ObjectStart)
				equip = new EquipmentInfo();
			else if (reader.Token == JsonToken.ObjectEnd)
			{
				if(equipments.Find(d => d.itemType == equip.itemType) == null)
					equipments.Add(equip);
			}
			else if (reader.Token == JsonToken.PropertyName)
				equip.LoadJson(reader);
		}
	}

	/// <summary>
	/// Replaces the skill list with the Int tokens of the array; other token kinds are skipped.
	/// </summary>
	public void LoadSkillJson(JsonReader reader)
	{
		mySkillList.Clear();
		while (reader.Read())
		{
			if (JsonUtil.IsValueNull(reader)) break;

			if (reader.Token == JsonToken.ArrayEnd)
				break;
			else if (reader.Token == JsonToken.Int)
				mySkillList.Add(JsonUtil.GetValueInt(reader));
		}
	}

	/// <summary>
	/// A null argument leaves the list untouched, and input longer than NumTier1Skill is truncated.
	/// </summary>
	public void SetSkillList(int[] skills)
	{
		if (skills == null)
			return;

		mySkillList.Clear();

		int min = Mathf.Min(skills.Length, SkillData.NumTier1Skill());

		// With a parent, slot i is taken only where the parent's list is Valid at i. A positive
		// skill id is rebased onto the level of the parent's skill in the same slot when that
		// level is above 0.
		if(parentHeroInfo != null && parentHeroInfo.mySkillList != null)
		{
			for(int i = 0; i < min; ++i)
			{
				if(!parentHeroInfo.mySkillList.Valid(i) == true)
					continue;
				
				var skill = skills[i];
				if(skill > 0)
				{
					var skillLevel = SkillData.GetSkillLevel(parentHeroInfo.mySkillList[i]);
					if(skillLevel > 0)
						skill = SkillData.GetSkillIdWithLevel(skill, skillLevel);
				}
				mySkillList.Add(skill);
			}
		}
		else
		{
			for(int i = 0; i < min; ++i)
				mySkillList.Add(skills[i]);
		}
	}

	/// <summary>
	/// Expects plain comma-separated integers, e.g. "1011,2021" gives [1011, 2021]. int.Parse
	/// throws on any piece that isn't a number, including an empty piece from ",,".
	/// </summary>
	public void LoadSkillString(string skillWithComma)
	{
		mySkillList.Clear();
		string[] strs = skillWithComma.Split(',');
		int n = strs.Length;
		for(int i = 0; i < n; ++i)
		{
			mySkillList.Add(int.Parse(strs[i]));
		}
	}
	#endregion

	#region Semantic Method
	/// <summary>
	/// Equipment entries and ISO decks are cloned through their own Copy, and null entries are
	/// skipped. Skill ids are ints, so AddRange copies their values.
	/// </summary>
	public MyHeroInfo Copy(bool equipInfo = true, bool skillInfo = true, bool iso8 = true)
	{
		MyHeroInfo info = new MyHeroInfo();
		
		if(equipInfo == true)
		{
			int eN = equipments.Count;		
			for (int i = 0; i < eN; ++i)
			{
				if (equipments[i] != null)
					info.equipments.Add(equipments[i].Copy());
			}
		}

		if(skillInfo == true)
			info.mySkillList.AddRange(mySkillList);
		
		if(iso8 == true)
		{
			int isoN = iso8DeckList.Count;
			for (int i = 0; i < isoN; ++i)
			{
				if (iso8DeckList[i] != null)
					info.iso8DeckList.Add(iso8DeckList[i].Copy());
			}

			info.iso8DeckCurrentNo = iso8DeckCurrentNo;
			info.iso8DeckAddCount = iso8DeckAddCount;
		}

		// parentHeroInfo is not carried over. The resolved HeroId and HeroGroupId are written into
		// the copy's own fields instead, so the copy's ModelId becomes the parent's id. The copy's
		// Level is still 0 here, so the setter accepts any value.
		info.AwakenGrade	= AwakenGrade;
		info.LevelMax		= LevelMax;
		info.Level			= Level;
		info.HeroGroupId	= HeroGroupId;
		info.HeroId			= HeroId;
		info.Exp			= Exp;

		info.bestConditionUseCount = bestConditionUseCount;
		info.bestConditionTimer = bestConditionTimer;

		return info;
	}

	/// <summary>
	/// A maxlevel of -1 means the cap comes from the hero's limitLV, or from the global MaxLevel
	/// when there is no data. LevelMax is set before Level so the Level setter checks against the
	/// new cap.
	/// </summary>
	public void SetData(int heroId, int level, int awakenLevel, int maxlevel = -1)
	{
		HeroId = heroId;
		AwakenGrade = awakenLevel;
		if (maxlevel == -1)
		{
			var data = Global.db.GetHeroData(heroId);
			if (data != null)
			{
				LevelMax = data.limitLV;
			}
			else
			{
				LevelMax = Global.constant.MaxLevel;
			}
		}
		else
			LevelMax = maxlevel;

		Level = level;
		// Recomputed from the HeroId getter, so a parent's id decides the group when a parent is
		// set.
		HeroGroupId = HeroData.ComputeHeroGroupId(HeroId);
	}

	/// <summary>
	/// Does nothing when no matching HeroData exists. Otherwise it resets to level 1 with no
	/// awakening, takes the table's skill ids, and builds equipment only if none exists yet.
	/// </summary>
	public void SetDataForPreview(int heroGroupId, int grade, int costumeId, TIER tier)
	{
		HeroData heroData = Global.db.FindHeroData(heroGroupId, grade, costumeId, tier);
		if (heroData != null)
		{
			SetData(heroData.heroId, 1, 0, heroData.limitLV);
			mySkillList.Clear();
			foreach (var skill in heroData.skillIds)
				mySkillList.Add(skill);

			if (equipments.Count == 0) SetEquip(heroGroupId, costumeId);
		}
	}

	public void SetEquip(int heroGroupId, int costumeId)
	{
		InitEquip(heroGroupId);
		SetEquipCostume(costumeId);
	}

	/// <summary>
	/// Replaces all equipment with one placeholder for each ITEM_TYPE value from 1 to 7.
	/// SetEquipCostume can then add a Uniform entry.
	/// </summary>
	public void InitEquip(int heroGroupId)
	{
		equipments.Clear();
		for (int i = 1; i <= 7; i++)
		{
			EquipmentInfo emptyEquip = new EquipmentInfo();
			emptyEquip.SetWearEquipSetup(heroGroupId, (ITEM_TYPE)i);
			equipments.Add(emptyEquip);
		}
	}

	// 장비 셋업 미리보기에서 새로운 장비 리스트로 갱신하기 위함이다.
	public void ChangeEquip(List<EquipmentInfo> changedEquipList)
	{
		int n = changedEquipList.Count;
		for(int i = 0; i < n; ++i)
		{
			// An entry of the same itemType is replaced at its current index, keeping list order;
			// otherwise the new entry is appended.
			EquipmentInfo changedEquip = changedEquipList[i];
			EquipmentInfo prevEquip = equipments.Find(d => d.itemType == changedEquip.itemType);
			if(prevEquip != null)
				equipments[equipments.IndexOf(prevEquip)] = changedEquip;
			else
				equipments.Add(changedEquip);
		}
	}

	/// <summary>
	/// All Uniform entries are removed first, so at most one remains. A costumeId of 0 or less, or
	/// one without item data, leaves none, which makes this also an unequip.
	/// </summary>
	public void SetEquipCostume(int costumeId)
	{
		equipments.RemoveAll(info => info.itemType == ITEM_TYPE.Uniform);
		if (costumeId > 0)
		{
			var costume = Global.db.GetItemData(costumeId);
			if (costume != null)
			{
				var equipment = new EquipmentInfo();
				equipment.SetItem(ITEM_TYPE.Uniform, costumeId);
				equipments.Add(equipment);
			}
		}
	}

	public void UnEquipCostume()
	{
		equipments.RemoveAll(info => info.itemType == ITEM_TYPE.Uniform);
	}

	/// <summary>
	/// Switches to the hero variant for the given costume with the same group, grade and tier.
	/// Current skill levels carry over by slot index, and slots without a learned skill default to
	/// level 1.
	/// </summary>
	public void ChangeHeroIdForCostumePreviewStat(int costumeId)
	{
		HeroData origin = Data;
		HeroData target = Global.db.FindHeroData(HeroGroupId, Grade, costumeId, TierGrade);
		if (origin != null && target != null)
		{
			// LevelMax becomes the target's limit before Level is reassigned. If the current Level
			// is above that limit, the setter ignores the assignment and the old Level stays.
			SetData(target.heroId, Level, AwakenGrade, target.limitLV);
			SetEquipCostume(costumeId);

			int[] skillLevels = new int[target.skillIds.Length];
			for (var i = 0; i < target.skillIds.Length; i++)
			{
				skillLevels[i] = 1;
			}

			// Uses the old hero data to find each learned skill's slot. For example, a skill found
			// at index 2 with level 3 makes slot 2 of the target rebuild as its level-free id plus
			// 3.
			foreach (var skill in mySkillList)
			{
				var index = origin.GetSkillIndex(skill);
				if (index >= 0)
				{
					skillLevels[index] = SkillData.GetSkillLevel(skill);
				}
			}

			mySkillList.Clear();

			var skillIndex = 0;
			// Slots whose id is 0 or less add nothing, but skillIndex still advances so later
			// slots keep their positions.
			foreach (var skill in target.skillIds)
			{
				if (skill > 0)
				{
					var origSkill = SkillData.SkillIdExceptLevel(skill);
					mySkillList.Add(origSkill + skillLevels[skillIndex]);
				}
				skillIndex++;
			}
		}
	}

	/// <summary>
	/// Returns 0 without change for new-tier heroes or at LevelMax. Otherwise the returned value is
	/// the raw input, not the bonus-adjusted amount actually added.
	/// </summary>
	public int AddExp(int exp)
	{
		if (IsNewTier) return 0;
		if (Level == LevelMax) return 0;

		int expHasAdded = exp;
		Exp += BestConditionData.BonusMobKillExp(this, exp);

		// Levels up only while Exp strictly exceeds the cap. With Exp 900, ExpMax 1000 and 250
		// added without bonus, Exp becomes 1150, then 150 after one LevelUp. ExpMax is re-read for
		// each new level because LevelUp clears the cache.
		while (Exp > ExpMax)
		{
			Exp = Exp - ExpMax;
			LevelUp();
		}
		return expHasAdded;
	}

	/// <summary>
	/// Clearing data makes the next ExpMax or Data read reload. Reaching LevelMax clamps the level
	/// and zeroes Exp, which also ends AddExp's loop.
	/// </summary>
	public void LevelUp()
	{
		data = null;
		Level += 1;
		if (Level >= LevelMax)
		{
			Level = LevelMax;
			Exp = 0;
		}

		HeroList.Desc desc = Global.heroList.GetHeroDesc(HeroGroupId);
		// The shared hero description is flagged for the level-up, and for a newly unlocked ISO8
		// slot when this level unlocks one; nothing is flagged if the group has no description.
		if (Global.db.IsUnlockISO8(Level) == true && desc != null) desc.iso = true;
		if (desc != null) desc.levelUp = true;
	}

	/// <summary>
	/// An unknown id leaves the hero unchanged. HeroGroupId is not recomputed here.
	/// </summary>
	public void Evolution(int evoluteHeroId)
	{
		HeroData data = Global.db.GetHeroData(evoluteHeroId);
		if (data != null)
		{
			HeroId = data.heroId;
			this.data = data;
		}
	}

	/// <summary>
	/// Allowed only at the global tier-1 max grade, and only when the next grade's data exists and
	/// is new-tier.
	/// </summary>
	public bool EnableTierEvolution()
	{
		if (!IsGradeMaxByTier1)
		{
			return false;
		}
		else
		{
			HeroData nextData = nextGradeData;
			return nextData != null ? nextData.IsNewTier : false;
		}
	}

	/// <summary>
	/// Returns the learned id including its level, the tier-2 skill id itself, or the parent's
	/// answer. A result of 0 means not learned.
	/// </summary>
	public int GetLearnSkillId(int skillId)
	{
		int oriSkillId = SkillData.SkillIdExceptLevel(skillId);

		HeroData data = Data;
		if (data != null && data.ContainSkillId(skillId) && skillId == data.tier2SkillId)
		{
			return skillId;
		}

		for (int i = 0, n = mySkillList.Count; i < n; ++i)
		{
			// A learned skill matches when its level-free id equals the requested one, but only if
			// this hero's data lists the requested id at all.
			if ((data != null && data.ContainSkillId(skillId)) && SkillData.SkillIdExceptLevel(mySkillList[i]) == oriSkillId)
			{
				return mySkillList[i];
			}
		}

		if (parentHeroInfo != null) return parentHeroInfo.GetLearnSkillId(skillId);

		return 0;
	}

	public bool IsLearnSkill(int skillId)
	{
		int learnSkillId = this.GetLearnSkillId(skillId);
		return !(learnSkillId == 0);
	}

	/// <summary>
	/// The comparers multiply by -1 for descending order, so one ascending comparison serves both
	/// directions.
	/// </summary>
	public int CompareRaidSubTypeId(MyHeroInfo rhs, bool descOrder)
	{
		int value = descOrder != false ? -1 : 1;
		return this.SubTypeRaid.CompareTo(rhs.SubTypeRaid) * value;
	}

	/// <summary>
	/// Returns at the first non-zero key. Tier comes first only when its sort is Asc or Desc. A
	/// level sort then orders level, grade and awakening; otherwise grade, awakening and level.
	/// Awakening follows the grade direction. An UnUsed tier sort still applies tier descending
	/// afterwards. Then remaining count breaks ties once the database is loaded, and ascending
	/// group id is the final tie-break.
	/// </summary>
	public int Compare(MyHeroInfo rhs, HERO_SORT heroTierSort, bool isLevelSort, HERO_SORT levelSort, HERO_SORT gradeSort)
	{
		int result = 0;

		//tier 순 정렬
		if (heroTierSort == HERO_SORT.Desc)
		{
			result = this.CompareTier(rhs, true);
			if (result != 0) return result;
		}
		else if (heroTierSort == HERO_SORT.Asc)
		{
			result = this.CompareTier(rhs, false);
			if (result != 0) return result;
		}

		//등급
		//= 레벨순
		if (isLevelSort)
		{
			result = this.CompareLevel(rhs, levelSort == HERO_SORT.Desc);
			if (result != 0) return result;

			result = this.CompareGrade(rhs, gradeSort == HERO_SORT.Desc);
			if (result != 0) return result;

			result = this.CompareAwaken(rhs, gradeSort == HERO_SORT.Desc);
			if (result != 0) return result;
		}

		//= 등급순
		else
		{
			result = this.CompareGrade(rhs, gradeSort == HERO_SORT.Desc);
			if (result != 0) return result;

			result = this.CompareAwaken(rhs, gradeSort == HERO_SORT.Desc);
			if (result != 0) return result;

			result = this.CompareLevel(rhs, levelSort == HERO_SORT.Desc);
			if (result != 0) return result;
		}

		//tier 순 정렬
		if (heroTierSort == HERO_SORT.UnUsed)
		{
			result = this.CompareTier(rhs, true);
			if (result != 0) return result;
		}

		//남은수량순
		if (Global.db.loaded)
		{
			result = MyHeroInfo.CompareRemainCountForGet(this.Data, rhs.Data);
			if (result != 0) return result;
		}

		return this.CompareHeroGroupId(rhs, false);
	}

	public int CompareRaidAbility(MyHeroInfo rhs, bool descOrder)
	{
		int value = descOrder != false ? -1 : 1;

		int result = 0;
		result = this.Raid_MainAbilityId.CompareTo(rhs.Raid_MainAbilityId) * value;
		if (result != 0) return result;
		return this.Raid_MainAbilityParamValue.CompareTo(rhs.Raid_MainAbilityParamValue) * value;
	}

	public int CompareTier(MyHeroInfo rhs, bool descOrder)
	{
		int value = descOrder != false ? -1 : 1;
		return this.TierGrade.CompareTo(rhs.TierGrade) * value;
	}

	public int CompareGrade(MyHeroInfo rhs, bool descOrder)
	{
		int value = descOrder != false ? -1 : 1;
		return this.Grade.CompareTo(rhs.Grade) * value;
	}

	public int CompareAwaken(MyHeroInfo rhs, bool descOrder)
	{
		int value = descOrder != false ? -1 : 1;
		return this.AwakenGrade.CompareTo(rhs.AwakenGrade) * value;
	}

	public int CompareLevel(MyHeroInfo rhs, bool descOrder)
	{
		int value = descOrder != false ? -1 : 1;
		return this.Level.CompareTo(rhs.Level) * value;
	}

	public int CompareHeroGroupId(MyHeroInfo rhs, bool descOrder)
	{
		return MyHeroInfo.CompareHeroGroupId(this.HeroGroupId, rhs.HeroGroupId, descOrder);
	}

	public static int CompareHeroGroupId(int lhsHeroGroupId, int rhsHeroGroupId, bool descOrder)
	{
		int value = descOrder != false ? -1 : 1;
		return lhsHeroGroupId.CompareTo(rhsHeroGroupId) * value;
	}

	/// <summary>
	/// If both heroes are owned, the one with fewer left to collect sorts first. With map counts of
	/// 10 each and 7 vs 4 owned, the remaining 3 vs 6 gives -1. If only the owned counts differ,
	/// the larger count sorts first. A null side or any other case gives 0.
	/// </summary>
	public static int CompareRemainCountForGet(HeroData lhs, HeroData rhs)
	{
		if(lhs == null || rhs == null)
			return 0;

		int ownCountLHS = (lhs != null) ? Global.me.inventory.GetItemCount(lhs.heroMapId) : 0;
        int ownCountRHS = (rhs != null) ? Global.me.inventory.GetItemCount(rhs.heroMapId) : 0;

		if(ownCountLHS > 0 && ownCountRHS > 0)
		{
			int remainLHS = lhs.heroMapCount - ownCountLHS;
			int remainRHS = rhs.heroMapCount - ownCountRHS;
			if(remainLHS != remainRHS)
			{
				return (remainLHS < remainRHS) ? -1 : 1;
			}
		}
		else if(ownCountLHS != ownCountRHS)
		{
			return (ownCountLHS > ownCountRHS) ? -1 : 1;
		}

		return 0;
	}

	public void LoadPropertyJson(JsonReader reader)
	{
		if (reader.Token != JsonToken.PropertyName) return;

		string propertyName = JsonUtil.GetPropertyName(reader);
		LoadPropertyJson(reader, propertyName);
	}

	/// <summary>
	/// Names are matched by first character, then by exact name, except "aLv", "mLv" and "skill",
	/// which match any name containing them. Unknown names consume nothing here.
	/// </summary>
	public void LoadPropertyJson(JsonReader reader, string propertyName)
	{
		switch(propertyName[0])
		{
		case 'a':
			// The remaining cases read their value through JsonUtil helpers or hand the reader to
			// nested loaders for arrays.
			if(propertyName.Contains("aLv") == true)	AwakenGrade = JsonUtil.GetValueInt(reader);
			else if(propertyName.Equals("addIsoDeckCount") == true)
				iso8DeckAddCount = JsonUtil.GetValueInt(reader);
			break;
		case 'b':
			if(propertyName.Equals("bccnt") == true)
				bestConditionUseCount = JsonUtil.GetValueInt(reader);
			else if(propertyName.Equals("bcts") == true)
			{
				bestConditionTimer.Setup(WWWUtil.recentNow, JsonUtil.GetValueLong(reader), true);
				// 정밀도 문제로 다음 프레임에 갱신해야 할때가 있음.
				if (bestConditionTimer.remainSecond == 0.0f) bestConditionTimer.Off();
			}
			break;
		case 'e':
			if(propertyName.Equals("exp") == true)
				Exp = JsonUtil.GetValueInt(reader);
			else if(propertyName.Equals("equipments") == true)
				LoadEquipmentJson(reader);
			break;
		case 'c':
			// "isoSetID" writes to the current deck, so its effect depends on whether
			// "curIsoDeckNo" was read before it. Likewise, "lv" read after "mLv" must not exceed
			// the max level.
			if(propertyName.Equals("cosID") == true)
				SetEquipCostume(JsonUtil.GetValueInt(reader));
			else if(propertyName.Equals("curIsoDeckNo") == true)
				iso8DeckCurrentNo = JsonUtil.GetValueInt(reader);
			break;
		case 'g':
			if(propertyName.Equals("gid") == true)
				HeroGroupId = JsonUtil.GetValueInt(reader);
			break;
		case 'i':
			if(propertyName.Equals("id") == true)
				HeroId = JsonUtil.GetValueInt(reader);
			else if(propertyName.Equals("isoSetID") == true)
				ISOSetId = JsonUtil.GetValueInt(reader);
			else if(propertyName.Equals("isoDeckList") == true)
				LoadISO8DeckList(reader);
			break;
		case 'l':
			if(propertyName.Equals("lv") == true)
				Level = JsonUtil.GetValueInt(reader);
			break;
		case 'm':
			if(propertyName.Contains("mLv") == true)
				LevelMax = JsonUtil.GetValueInt(reader);
			break;
		case 's':
			if(propertyName.Contains("skill") == true)
				LoadSkillJson(reader);
			break;
		}
	}
	#endregion

	#region BestCondition
	/// <summary>
	/// Returns false until the database is loaded or when Level is above the configured cap. A
	/// LevelHero entry for this id overrides the timer. Otherwise the condition holds when the
	/// timer was started and has no time left.
	/// </summary>
	public bool IsBestCondition()
	{
		if (!Global.db.loaded) return false;
		int maxLevel = Global.constant.BestConditionMaxLevel;
		// The lookup result is discarded and maxLevel keeps its value of 0 for the rest of this
		// call, so any Level above 0 returns false here.
		if (maxLevel == 0) Global.db.GetBestConditionData(1);
		if (Level > maxLevel) return false;

		LevelHero levelHero = LevelPlayData.GetLevelHero(HeroId);
		if (levelHero != null) return levelHero.isBestConditionAppied;

		return bestConditionTimer.timeStampTick != 0 && bestConditionTimer.remainTick == 0;
	}

	/// <summary>
	/// The timer only advances when it has a timestamp and the hero is within the level cap.
	/// </summary>
	public void UpdateBestCondition()
	{
		int maxLevel = Global.constant.BestConditionMaxLevel;
		if (Level > maxLevel) return;

		if (bestConditionTimer.timeStampTick != 0) bestConditionTimer.Elapse();
	}
	#endregion

	/// <summary>
	/// Slots 0 to 4 map to equipment types; any other index yields None.
	/// </summary>
	public ITEM_TYPE GetItemTypeForWearWithEquipSlot(int slotIdx)
	{
		ITEM_TYPE resultItemType = ITEM_TYPE.None;
		switch(slotIdx)
		{
		case 0: resultItemType = ITEM_TYPE.EquipStart;	break;
		case 1: resultItemType = ITEM_TYPE.EquipHead;		break;
		case 2: resultItemType = ITEM_TYPE.EquipUpper;	break;
		case 3: resultItemType = ITEM_TYPE.EquipLower;	break;
		case 4: resultItemType = ITEM_TYPE.EquipSpecial;	break;
		default : break;
		}
		return resultItemType;
	}


	public EquipmentInfo GetEquipmentForWearWithEquipSlot(int slotIdx)
	{
		ITEM_TYPE resultItemType = GetItemTypeForWearWithEquipSlot(slotIdx);		
		if(resultItemType != ITEM_TYPE.None)
			return GetEquipmentWithItemType(resultItemType);			
		return null;
	}

	public EquipmentInfo GetUniformEquipmentInfo()
	{
		int eN = equipments.Count;
		for (int i = 0; i < eN; ++i)
		{
			if (equipments[i].itemType == ITEM_TYPE.Uniform) return equipments[i];
		}
		return null;
	}

	public EquipmentInfo GetEquipmentWithItemType(ITEM_TYPE findItemType)
	{
		foreach (EquipmentInfo info in equipments)
		{
			if (info.itemType == findItemType)
				return info;
		}

		return null;
	}

	/// <summary>
	/// Replaces only the first entry of the slot's type. Unlike ChangeEquip, nothing is added when
	/// no entry matches.
	/// </summary>
	public void SetEquipmentInfo(int slotIdx, EquipmentInfo newInfo)
	{
		ITEM_TYPE itemType = GetItemTypeForWearWithEquipSlot(slotIdx);		
		for (int i = 0; i < equipments.Count; ++i)
		{
			if (equipments[i].itemType == itemType)
			{
				equipments[i] = newInfo;
				break;
			}
		}
	}

	public void RemoveEequipmentInfo(int slotIdx)
	{
		ITEM_TYPE findItemType = GetItemTypeForWearWithEquipSlot(slotIdx);
		equipments.RemoveAll(info => info.itemType == findItemType);
	}

	public bool IsCostume()
	{
		return Data != null ? (Data.costumeId > 0) : false;
	}

	public bool HasUniformSkill()
	{
		return GetUniformSkill() > 0;
	}

	public bool HasTier2Skill()
	{
		return GetTier2Skill() > 0;
	}

	/// <summary>
	/// Uses the first Special entry this group can apply. The skill comes from the item's useValue,
	/// and an entry without item data is passed over.
	/// </summary>
	public SkillData GetEquipSkill()
	{
		int n = equipments.Count;
		for (int i = 0; i < n; ++i)
		{
			if (equipments[i].itemType == ITEM_TYPE.EquipSpecial && equipments[i].CanApplyEquipSpeciailSkill(HeroGroupId) == true)
			{
				ItemData item = Global.db.GetItemData(equipments[i].ItemId);
				if (item != null) return Global.db.GetSkillData(item.useValue);
			}
		}
		return null;
	}

	public RandomOption GetEquipSpecialRanomOption()
	{
		int n = equipments.Count;
		for (int i = 0; i < n; ++i)
		{
			if (equipments[i].itemType == ITEM_TYPE.EquipSpecial && equipments[i].CanApplyEquipSpeciailSkill(HeroGroupId) == true)
				return equipments[i].randomOption;
		}
		return null;
	}

	/// <summary>
	/// Null means either no applicable Special entry or an entry without a random option.
	/// </summary>
	public List<int> GetEqiupSpecialRandomSkillList()
	{
		int n = equipments.Count;
		for (int i = 0; i < n; ++i)
		{
			if (equipments[i].itemType == ITEM_TYPE.EquipSpecial && equipments[i].CanApplyEquipSpeciailSkill(HeroGroupId) == true)
				return equipments[i].randomOption != null ? equipments[i].randomOption.randomSkills : null;
		}
		return null;
	}

	public int GetUniformSkill()
	{
		return IsCostume() ? Data.uniformSkillId : 0;
	}

	public int GetTier2Skill()
	{
		return Data != null ? Data.tier2SkillId : 0;
	}

	/// <summary>
	/// The cap is the global MaxLevel, not the hero's own limit. Skills are copied from the hero's
	/// data, truncated to the tier-1 skill count.
	/// </summary>
	public static MyHeroInfo Create(int heroId, int heroLevel, int heroAwaken)
	{
		MyHeroInfo info = new MyHeroInfo();
		info.HeroId = heroId;
		info.HeroGroupId = HeroData.ComputeHeroGroupId(heroId);
		info.LevelMax = Global.constant.MaxLevel;
		info.Level = heroLevel;
		info.AwakenGrade = heroAwaken;

		HeroData data = Global.db.GetHeroData(heroId);
		if (data != null) info.SetSkillList(data.skillIds);
		return info;
	}

	/// <summary>
	/// Overwrites the first Special entry in place, including its itemType and setting randomOption
	/// even when option is null. Only when no such entry exists is a new one appended.
	/// </summary>
	public void AddSpecialEquipment(int itemId, ITEM_TYPE itemType, int itemEnPt, RandomOption option = null)
	{
		int n = equipments.Count;
		for (int i = 0; i < n; ++i)
		{
			EquipmentInfo info = equipments[i];
			if (info.itemType == ITEM_TYPE.EquipSpecial)
			{
				info.ItemId = itemId;
				info.itemType = itemType;
				info.randomOption = option;
				info.UpgradePoint = itemEnPt;
				return;
			}
		}

		EquipmentInfo newInfo = new EquipmentInfo();
		newInfo.ItemId = itemId;
		newInfo.itemType = itemType;
		newInfo.UpgradePoint = itemEnPt;
		if (option != null)
		{
			newInfo.randomOption = option;
		}
		equipments.Add(newInfo);
	}

	/// <summary>
	/// hero_id receives the group id, not HeroId.
	/// </summary>
	public PkHeroInfo CreatePkHeroInfo()
	{
		PkHeroInfo info = new PkHeroInfo();
		info.hero_grade	= Grade;
		info.hero_id	= HeroGroupId;
		info.hero_alevel	= AwakenGrade;
		info.hero_level	= Level;

		return info;
	}

	/// <summary>
	/// Only the Special slot is level-gated; every other slot index returns true.
	/// </summary>
	public bool CanEquipWithEquipIndex(int slotIdx)
	{
		ITEM_TYPE itemType = GetItemTypeForWearWithEquipSlot(slotIdx);
		return !(itemType == ITEM_TYPE.EquipSpecial && this.Level < Global.constant.SPECIAL_ITEM_EQUIP_LEVEL);
	}

	#region Private Method

	private void SetCache_RaidAbility()
	{
		if (cache_raid_MainAbilityId == ABILITY.__MAX__)
		{
			AbilityGroupData abilityGroupData = HeroSubTypeData.GetMainAbility(SubTypeRaid);
			if (abilityGroupData != null)
			{
				cache_raid_MainAbilityId = abilityGroupData.abilityId;
				cache_raid_MainAbilityParamValue = abilityGroupData.MainParamValue;
			}
			else
			{
				cache_raid_MainAbilityId = ABILITY.None;
				cache_raid_MainAbilityParamValue = 0.0f;
			}			
		}
	}
	#endregion


	/// <summary>
	/// Entries whose type is outside the range between None and ITEM_MAX, or that have no equipment
	/// data, are ignored, so an empty list counts as maxed.
	/// </summary>
	public bool IsMaxLevelEquipment()
	{
		for (int i = 0; i < equipments.Count; ++i)
		{
			EquipmentInfo item = equipments[i];
			if (item.itemType > ITEM_TYPE.None && item.itemType < ITEM_TYPE.ITEM_MAX)
			{
				if (item.GetEquipmentData() == null) continue;
				if (item.GetEquipmentData().equipRank < Global.constant.MaxEnchantEquipmentRank) return false;
			}
		}
		return true;
	}

	#region ISO8

	/// <summary>
	/// Finds a deck by number with a linear scan. A missing deck is created and appended, so
	/// lookups through this method, GetISO8 and EquipIso add decks as a side effect.
	/// </summary>
	public ISO8Deck GetISO8Deck(int deckNo)
	{
		ISO8Deck deck = null;

		int n = iso8DeckList.Count;
		for (int i = 0; i < n; ++i)
		{
			if (iso8DeckList[i] != null && iso8DeckList[i].no == deckNo) return iso8DeckList[i];
		}

		deck = new ISO8Deck();
		deck.no = deckNo;
		iso8DeckList.Add(deck);

		return deck;
	}

	public bool SetISO8(int deckNo, int slot, long isn)
	{
		return GetISO8Deck(deckNo).SetISO8(slot, isn);
	}

	public bool SetISO8(int slot, long isn)
	{
		return SetISO8(iso8DeckCurrentNo, slot, isn);
	}

	public long GetISO8(int deckNo, int slot)
	{
		return GetISO8Deck(deckNo).GetISO8(slot);
	}

	public long GetISO8(int slot)
	{
		return GetISO8(iso8DeckCurrentNo, slot);
	}

	public void EquipIso(int deckNo, int slotIndex, long isn, long removeIsn = 0)
	{
		GetISO8Deck(deckNo).Equip(slotIndex, isn, removeIsn);
	}

	public int GetEquippedSlotIndexISO8(long isn)
	{
		return iso8DeckCurrent.GetEquippedSlotIndex(isn);
	}

	public List<ISO8SetSlotData> GetISO8SetItemList(MyInventory inventory)
	{
		return iso8DeckCurrent.GetSetItemList(inventory);
	}

	public ISO8SetBuff GetISO8SetBuff(MyInventory inventory)
	{
		return iso8DeckCurrent.GetSetBuff(inventory, this.HeroGroupId);
	}

	public bool IsIsoSet(ITEM_TYPE type)
	{
		return iso8DeckCurrent.IsSet(type);
	}

	/// <summary>
	/// Puts dest in the slot that holds sour; nothing happens if sour isn't equipped in that deck.
	/// </summary>
	public void ReplaceIso(int deckNo, long sour, long dest)
	{
		ISO8Deck deck = GetISO8Deck(deckNo);
		int index = deck.GetEquippedSlotIndex(sour);
		if (index == -1) return;
		deck.Equip(index, dest, 0);
	}
	#endregion

	/// <summary>
	/// Each deck object is parsed and merged by number, so decks sent again update existing ones
	/// rather than duplicating them.
	/// </summary>
	public void LoadISO8DeckList(JsonReader reader)
	{
		while (reader.Read())
		{
			if (JsonUtil.IsValueNull(reader)) break;

			if (reader.Token == JsonToken.ArrayEnd) break;

			if (reader.Token == JsonToken.ObjectStart)
			{
				ISO8Deck deck = LoadISO8Deck(reader);
				AddISO8Deck(deck);
			}
		}
	}

	/// <summary>
	/// The caller has already consumed the ObjectStart, so this reads properties up to the matching
	/// ObjectEnd.
	/// </summary>
	public static ISO8Deck LoadISO8Deck(JsonReader reader)
	{
		ISO8Deck deck = new ISO8Deck();
		while (reader.Read())
		{
			if (reader.Token == JsonToken.PropertyName)
				deck.LoadPropertyJson(JsonUtil.GetPropertyName(reader), reader);
			else if (reader.Token == JsonToken.ObjectEnd)
				break;
		}
		return deck;
	}

	/// <summary>
	/// A deck with a new number is appended, while an existing number takes the new data via
	/// SetData. Any exception, such as from a null list entry, is logged and the deck is not
	/// merged.
	/// </summary>
	public void AddISO8Deck(ISO8Deck newDeck)
	{
		try 
		{
			ISO8Deck current = iso8DeckList.Find(d => d.no == newDeck.no);
			if (current == null)
			{
				iso8DeckList.Add(newDeck);
			}
			else
			{
				current.SetData(newDeck);
			}			
		} 
		catch (Exception e) 
		{
			Debug.LogException(e);
		}
	}
	
	/// <summary>
	/// The add count is stored before merging, so iso8DeckOpenCount reflects it even if the merge
	/// fails.
	/// </summary>
	public void AddISO8Deck(ISO8Deck newDeck, int iso8DeckAddCount)
	{
		this.iso8DeckAddCount = iso8DeckAddCount;
		this.AddISO8Deck(newDeck);
	}
	#region Array of Json

	/// <summary>
	/// Unlike LoadJson, each object is read in its own inner loop, and hero groups are not
	/// registered with Global.heroList.
	/// </summary>
	public static void LoadUserJson(JsonReader reader, ref List<MyHeroInfo> list)
	{
		MyHeroInfo info = null;
		while (reader.Read())
		{
			if (JsonUtil.IsValueNull(reader)) break;

			if (reader.Token == JsonToken.ArrayEnd) break;

			if (reader.Token == JsonToken.ObjectStart)
			{
				info = new MyHeroInfo();

				while (reader.Read())
				{
					if (reader.Token == JsonToken.ObjectEnd)
					{
						list.Add(info);
						break;
					}
					else if (reader.Token == JsonToken.PropertyName)
					{
						string propertyName = JsonUtil.GetPropertyName(reader); 
						info.LoadPropertyJson(reader, propertyName);
					}
				}
			}
		}
	}
	#endregion

}
