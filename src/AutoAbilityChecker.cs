using UnityEngine;

/// <summary>
/// Trigger conditions of auto abilities (passive skills, set items, subtypes, stage abilities):
/// which conditions are checked every frame, and whether a condition holds for an event or now.
/// </summary>
public static class AutoAbilityChecker
{
	/// <summary>
	/// Conditions about the unit's own state, checked every frame rather than raised by an event.
	/// </summary>
	public static bool IsRealtimeCheckCondition(AUTOABILITY_CONDITION condition)
	{
		switch (condition)
		{
			case AUTOABILITY_CONDITION.HpUp:
			case AUTOABILITY_CONDITION.HpDown:
			case AUTOABILITY_CONDITION.HpDown2:
			case AUTOABILITY_CONDITION.HasDebuff:
			case AUTOABILITY_CONDITION.HasBuff:
			case AUTOABILITY_CONDITION.HasDot:
			case AUTOABILITY_CONDITION.IsBuff:
			case AUTOABILITY_CONDITION.InRange:
			case AUTOABILITY_CONDITION.OutRange:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// Whether a skill with this condition may have no cooldown: only event conditions may, a
	/// real-time one would fire every frame.
	/// </summary>
	public static bool CantCoolTimeZero(AUTOABILITY_CONDITION condition)
	{
		return !IsRealtimeCheckCondition(condition);
	}

	public static bool IsValidAutoAbilityId(AUTOABILITY_CONDITION condition)
	{
		return condition == AUTOABILITY_CONDITION.None
			|| (condition >= AUTOABILITY_CONDITION.HpUp && condition < AUTOABILITY_CONDITION.Max);
	}

	/// <summary>
	/// Conditions raised against an opponent, so a skill with them may carry debuffs for it.
	/// </summary>
	public static bool IsUsableDebuff(AUTOABILITY_CONDITION condition)
	{
		switch (condition)
		{
			case AUTOABILITY_CONDITION.StrikeDamage:
			case AUTOABILITY_CONDITION.HitDamage:
			case AUTOABILITY_CONDITION.IsCritical:
			case AUTOABILITY_CONDITION.HitCriticalDamage:
			case AUTOABILITY_CONDITION.HitDebuffDamage:
			case AUTOABILITY_CONDITION.IsDodge:
			case AUTOABILITY_CONDITION.IsBuffReflection:
			case AUTOABILITY_CONDITION.IsDamageReflecton:
			case AUTOABILITY_CONDITION.TargetBuff:
			case AUTOABILITY_CONDITION.UseSkill:
			case AUTOABILITY_CONDITION.UseSkillOnSignal:
			case AUTOABILITY_CONDITION.StrikeDamageWithSubType:
			case AUTOABILITY_CONDITION.HitDamageWithSubType:
			case AUTOABILITY_CONDITION.Hit:
			case AUTOABILITY_CONDITION.StrikeAttempt:
			case AUTOABILITY_CONDITION.HitGuardBreak:
			case AUTOABILITY_CONDITION.StrikeEnemyHpAbove:
			case AUTOABILITY_CONDITION.StrikeEnemyHpBelow:
			case AUTOABILITY_CONDITION.InRange:
			case AUTOABILITY_CONDITION.OutRange:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// An event happened (conditionValue carries its number: the skill index used, the ability
	/// gained, the target's HP percent); the condition's parameter decides whether it counts.
	/// </summary>
	public static bool IsValidConditionWhenEvent(AI self, AI other, AUTOABILITY_CONDITION condition, AutoAbilityParam param, int conditionValue = 0)
	{
		if (self == null)
			return false;
		switch (condition)
		{
			case AUTOABILITY_CONDITION.None:
				return false;
			case AUTOABILITY_CONDITION.UseSkill:
			case AUTOABILITY_CONDITION.UseSkillOnSignal:
				return IsSkillMatched(param.GetInt(), conditionValue);
			case AUTOABILITY_CONDITION.StrikeDamageWithSubType:
			case AUTOABILITY_CONDITION.HitDamageWithSubType:
				return HasSubType(other, (SUBTYPE_TYPE)param.GetInt());
			case AUTOABILITY_CONDITION.HitAbility:
				return param.GetInt() == 0 || param.GetInt() == conditionValue;
			case AUTOABILITY_CONDITION.StrikeEnemyHpAbove:
				return conditionValue >= param.GetInt();
			case AUTOABILITY_CONDITION.StrikeEnemyHpBelow:
				return conditionValue <= param.GetInt();
			case AUTOABILITY_CONDITION.TargetBuff:
				return other != null && other.buffManager != null
					&& (other.buffManager.IsExist(ABILITY.Shield) || other.buffManager.IsExist(ABILITY.ShieldPhysic)
						|| other.buffManager.IsExist(ABILITY.ShieldEnergy) || other.buffManager.IsExist(ABILITY.Barrier));
			case AUTOABILITY_CONDITION.WhenTag:
				return param.GetInt() == 0 || param.GetInt() == HeroData.ComputeHeroGroupId(self.characterId);
			default:
				if (IsRealtimeCheckCondition(condition))
					return IsValidConditionWhenRealTime(self, condition, param);
				return true;
		}
	}

	/// <summary>
	/// The unit's state now. HP thresholds are in hundredths of a percent (5000 is 50%), ranges in
	/// metres, IsBuff names an ability.
	/// </summary>
	public static bool IsValidConditionWhenRealTime(AI ai, AUTOABILITY_CONDITION condition, AutoAbilityParam param)
	{
		if (ai == null || ai.status == null || ai.buffManager == null)
			return false;
		float hpRate = ai.status.MaxHp > 0 ? (float)ai.GetHP() / ai.status.MaxHp : 0f;
		switch (condition)
		{
			case AUTOABILITY_CONDITION.HpUp:
				return hpRate >= param.GetFloat() * 0.0001f;
			case AUTOABILITY_CONDITION.HpDown:
			case AUTOABILITY_CONDITION.HpDown2:
				return hpRate <= param.GetFloat() * 0.0001f;
			case AUTOABILITY_CONDITION.HasDebuff:
				return ai.buffManager.HasDebuff();
			case AUTOABILITY_CONDITION.HasBuff:
				return ai.buffManager.HasBuff();
			case AUTOABILITY_CONDITION.HasDot:
				return ai.buffManager.HasDot();
			case AUTOABILITY_CONDITION.IsBuff:
				return ai.buffManager.IsExist((ABILITY)param.GetInt());
			case AUTOABILITY_CONDITION.InRange:
			case AUTOABILITY_CONDITION.OutRange:
			{
				TargetObject target = ai.targetObject;
				if (!target.IsExist() || target.IsDead())
					return false;
				float range = param.GetFloat();
				bool inRange = (target.Position - ai.GetPosition()).sqrMagnitude <= range * range;
				return condition == AUTOABILITY_CONDITION.InRange ? inRange : !inRange;
			}
			default:
				return false;
		}
	}

	/// <summary>
	/// 0 is the basic attack (skill 0); otherwise each decimal digit d is skill d - 1, so 31 means
	/// skill 0 or skill 2. Other values must equal the skill used.
	/// </summary>
	static bool IsSkillMatched(int param, int skillIndex)
	{
		if (param == 0)
			return skillIndex == 0;
		if (param < 0 || param > 1000)
			return param == skillIndex;
		for (; param > 0; param /= 10)
		{
			if (param % 10 - 1 == skillIndex)
				return true;
		}
		return false;
	}

	static bool HasSubType(AI other, SUBTYPE_TYPE subType)
	{
		if (other == null || other.StatusSubType == null || !other.StatusSubType.hasSubType())
			return false;
		HeroSubTypeData.SubType st = other.StatusSubType.SubType;
		return st.ContainSubType(subType) || st.camps == subType;
	}
}
