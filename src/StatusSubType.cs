using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A unit's subtypes (gender, species, camp, traits) and the subtype-to-subtype table rows that
/// concern it: abilities a hero gets against units of a given subtype, either inside the damage
/// formula or as a buff when an event against such a unit happens.
/// </summary>
public class StatusSubType
{
	public HeroSubTypeData.SubType SubType { get; private set; }

	List<HeroSubTypeData.SubTypeToSubType> rows;

	public void initSubType(CHARACTER_TYPE characterType, int characterId)
	{
		SubType = new HeroSubTypeData.SubType();
		SubType.SetNotUse();
		if (CommonUtil.IsMobType(characterType) || characterType == CHARACTER_TYPE.Gimmick)
		{
			MobData mob = Global.db.GetMobData(characterId);
			if (mob != null)
				SubType.SetDataFromMobData(mob, Global.db.GetHeroDataByPrefabName(mob.prefabName));
		}
		else
		{
			SubType.SetDataFromHeroData(Global.db.GetHeroData(characterId));
		}
		rows = null;
	}

	public bool hasSubType()
	{
		return SubType != null && SubType.heroGroupId != HeroSubTypeData.NotUseHeroGroupId;
	}

	/// <summary>
	/// Table rows for this unit's hero group (0 in the table means every unit), with their
	/// abilities read from the ability group.
	/// </summary>
	List<HeroSubTypeData.SubTypeToSubType> Rows
	{
		get
		{
			if (rows != null)
				return rows;
			rows = new List<HeroSubTypeData.SubTypeToSubType>();
			if (!hasSubType())
				return rows;
			List<HeroSubTypeData.SubTypeToSubType> all = Global.db.heroSubTypeData.SubTypeToSubTypeList;
			for (int i = 0; i < all.Count; i++)
			{
				HeroSubTypeData.SubTypeToSubType row = all[i];
				if (row.heroGroupId != 0 && row.heroGroupId != SubType.heroGroupId)
					continue;
				if (row.abilityId == ABILITY.None)
					row.SetAbilityGroupData(row.abilityGroupId);
				rows.Add(row);
			}
			return rows;
		}
	}

	public bool IsSubtype2SubtypeDataExist()
	{
		return Rows.Count > 0;
	}

	static bool Matches(HeroSubTypeData.SubTypeToSubType row, StatusSubType other)
	{
		if (row.subTypeId == SUBTYPE_TYPE.None)
			return true;
		if (other == null || !other.hasSubType())
			return false;
		return other.SubType.ContainSubType(row.subTypeId) || other.SubType.camps == row.subTypeId;
	}

	static float GetParam(HeroSubTypeData.SubTypeToSubType row, int param)
	{
		switch (param)
		{
			case 1: return row.abilityParam1;
			case 2: return row.abilityParam2;
			case 3: return row.abilityParam3;
			default: return 0f;
		}
	}

	/// <summary>
	/// Sum of parameter param of this unit's rows with the ability, against the other fighter's
	/// subtypes; with conditionParam above 0 that parameter must equal conditionValue.
	/// </summary>
	public float GetBuffParamInBattleFormula(ABILITY abilityId, int param, BattleStatus other, BattleStatus self, int conditionParam, float conditionValue)
	{
		float value = 0f;
		List<HeroSubTypeData.SubTypeToSubType> list = Rows;
		for (int i = 0; i < list.Count; i++)
		{
			HeroSubTypeData.SubTypeToSubType row = list[i];
			if (row.abilityId != abilityId || !Matches(row, other != null ? other.StatusSubType : null))
				continue;
			if (conditionParam > 0 && GetParam(row, conditionParam) != conditionValue)
				continue;
			value += GetParam(row, param);
		}
		return value;
	}

	/// <summary>
	/// Buffs of this ability group do not stick to units of the subtypes the table ties the group
	/// to.
	/// </summary>
	public bool IsImmune(int abilityGroupId)
	{
		if (!hasSubType())
			return false;
		List<HeroSubTypeData.AbilityToSubType> list = new List<HeroSubTypeData.AbilityToSubType>();
		Global.db.heroSubTypeData.GetAbilityToSubTypeList(abilityGroupId, ref list);
		for (int i = 0; i < list.Count; i++)
		{
			if (SubType.ContainSubType(list[i].subTypeId) || SubType.camps == list[i].subTypeId)
				return true;
		}
		return false;
	}

	/// <summary>
	/// An event happened to self against other: each of self's rows with that condition, against
	/// other's subtypes, rolls its chance and, off cooldown, gives self its ability group.
	/// </summary>
	public static void CheckConditionAndApply(AUTOABILITY_CONDITION condition, AI self, AI other)
	{
		if (self == null || self.StatusSubType == null || LevelManager.Instance == null)
			return;
		List<HeroSubTypeData.SubTypeToSubType> list = self.StatusSubType.Rows;
		for (int i = 0; i < list.Count; i++)
		{
			HeroSubTypeData.SubTypeToSubType row = list[i];
			if (row.autoAbilityCondition != condition || !Matches(row, other != null ? other.StatusSubType : null))
				continue;
			if (!AutoAbilityChecker.IsValidConditionWhenEvent(self, other, condition, row.autoAbilityParam))
				continue;
			if (!row.IsOverProbability())
				continue;
			CooltimeManager cooltime = LevelManager.Instance.Cooltime;
			if (!cooltime.IsOverSubTypeCooltime(self.AiSequenceId, row.subTypeId))
				continue;
			if (row.cooltime > 0f)
			{
				SubTypeCoolTimeData data = new SubTypeCoolTimeData();
				data.SubTypeId = (int)row.subTypeId;
				data.RemainTime = row.cooltime;
				cooltime.SetSubTypeCooltime(self.AiSequenceId, data);
			}
			BuffManager.AddBuffWithAbilityGroupId(self, row.abilityGroupId, true);
		}
	}
}
