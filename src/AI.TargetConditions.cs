/*
 * Picks combat targets for an AI: a nearest-target scan for auto play, and a PvP chooser that
 * falls back from provoke to priority conditions to a default search. It also holds a stat ranker
 * in which SetTargetRefValue seeds a running best that CheckTargetCondition tightens candidate by
 * candidate, so both must use the same targetingType. The auto-play and PvP finders return
 * TargetObject.NULL when enableUpdateTarget is off, and call ResetAutoTargetInterval whenever they
 * return a target.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class AI : MonoBehaviour
{
	public enum FindTargetCondition
	{
		Closest,
		Longest,
		Random,
	}

	/// <summary>
	/// Keeps the nearest regular unit and the nearest gimmick separately by squared distance, then
	/// returns one of them. A sight of 0 means no range limit; any other value caps both searches
	/// at sight squared.
	/// </summary>
	public TargetObject FindClosestTargetForAutoPlay(float sight = 0f, bool skipInactiveTarget = true)
	{
		if (!enableUpdateTarget)
			return TargetObject.NULL;

		// In PvP an enemy-side AI targets the hero slots and any other AI targets the enemy slots;
		// outside PvP only monsters are candidates.
		List<AI> candidates = null;
		if (LevelPlayData.IsPvP())
			candidates = IsEnemy() ? LevelManager.Instance.GetHeroSlotAIList() : LevelManager.Instance.GetEnemySlotAIList();
		else
			candidates = LevelManager.Instance.GetMonsterAIList();

		if (candidates == null)
			return TargetObject.NULL;

		AI closest = null;
		AI closestGimmick = null;
		float closestSqrDist = float.PositiveInfinity;
		float gimmickSqrDist = float.PositiveInfinity;
		if (sight != 0f)
			closestSqrDist = sight * sight;

		// Outside gimmick auto play, gimmicks must also lie within NavRadius + 2, e.g. NavRadius 1
		// gives a squared limit of 9, a radius of 3.
		if (LevelPlayData.AutoPlay == AUTOPLAY.SkillAndGimmick)
			gimmickSqrDist = closestSqrDist;
		else
			gimmickSqrDist = Mathf.Min(Mathf.Pow(NavRadius + 2f, 2f), closestSqrDist);

		for (int count = candidates.Count, i = 0; i < count; i++)
		{
			AI candidate = candidates[i];
			if (candidate == null)
				continue;
			if (!candidate.CanBeTarget(skipInactiveTarget, false))
				continue;

			// A provoking candidate ends the scan at once, before any distance test, and the
			// target is built from provokeTargetObject, not from the candidate.
			if (IsProvokeAI(candidate))
			{
				ResetAutoTargetInterval();
				return new TargetObject(provokeTargetObject.ai);
			}

			float sqrDist = (GetPosition() - candidate.GetPosition()).sqrMagnitude;
			if (candidate.IsGimmick())
			{
				if (sqrDist < gimmickSqrDist)
				{
					gimmickSqrDist = sqrDist;
					closestGimmick = candidate;
				}
			}
			else if (sqrDist < closestSqrDist)
			{
				closest = candidate;
				closestSqrDist = sqrDist;
			}
		}

		if (closest != null || closestGimmick != null)
		{
			ResetAutoTargetInterval();
			// The penalty is added to the gimmick's squared distance and ties go to the regular
			// unit: regular 16, gimmick 10 and a penalty of 10 give 16 <= 20, so the regular unit
			// wins.
			if (closest != null && closestGimmick != null)
			{
				gimmickSqrDist += Global.constant.GIMMICK_TARGET_PENALY_DISTANCE;
				if (closestSqrDist <= gimmickSqrDist)
					return new TargetObject(closest);
				return new TargetObject(closestGimmick);
			}
			if (closest != null)
				return new TargetObject(closest);
			return new TargetObject(closestGimmick);
		}
		return TargetObject.NULL;
	}

	public TargetObject FindTargetForPvP()
	{
		if (!enableUpdateTarget)
			return TargetObject.NULL;

		TargetObject target;
		if (IsRetargetingByProvoke())
		{
			target = provokeTargetObject;
		}
		else if (LevelPlayData.IsPVPBattleWorld())
		{
			target = FindTargetPriority(new AI_INSTRUCTION_CONDITION[]
			{
				AI_INSTRUCTION_CONDITION.HPDOWN_10P,
				AI_INSTRUCTION_CONDITION.SYNASTRY,
				AI_INSTRUCTION_CONDITION.HPDOWN,
				AI_INSTRUCTION_CONDITION.ACCUM_DAMAGE
			});
		}
		else
		{
			target = FindTarget(AI_INSTRUCTION_CONDITION.DEFAULT);
		}

		if (target.IsExist())
			ResetAutoTargetInterval();
		return target;
	}

	/// <summary>
	/// Per condition, refills targetAIList with enemies and skill-summoned mobs and sorts it. The
	/// first entry is kept only if it can be targeted, and the loop stops once SortTargetList
	/// reports the choice decided. Otherwise the last valid first entry is returned, or
	/// TargetObject.NULL.
	/// </summary>
	private TargetObject FindTargetPriority(AI_INSTRUCTION_CONDITION[] conditionList)
	{
		TargetObject target = TargetObject.NULL;
		if (conditionList != null)
		{
			for (int i = 0; i < conditionList.Length; i++)
			{
				GetEnemyTargetList(ref targetAIList);
				LevelManager.Instance.AddTargetSkillSummonMob(ref targetAIList);
				bool decided = SortTargetList(conditionList[i], ref targetAIList);
				if (targetAIList.Count > 0 && targetAIList[0].CanBeTarget(true, false))
					target = new TargetObject(targetAIList[0]);
				if (decided)
					return target;
			}
		}
		return target;
	}

	/// <summary>
	/// When ai is strictly better than targetingValue for the current type, stores its value and
	/// returns true, so ties keep the earlier candidate. Closest compares squared distance, the
	/// HPRate types compare HP over max HP, and other types return false.
	/// </summary>
	public bool CheckTargetCondition(AI ai, ref float targetingValue)
	{
		switch (targetingType)
		{
			case TARGETING_TYPE.Closest:
			{
				float sqrDist = (GetPosition() - ai.GetPosition()).sqrMagnitude;
				if (sqrDist < targetingValue)
				{
					targetingValue = sqrDist;
					return true;
				}
				return false;
			}
			case TARGETING_TYPE.HighAtk:
			{
				float atk = ai.status_.GetAtk(status_);
				if (atk > targetingValue)
				{
					targetingValue = atk;
					return true;
				}
				return false;
			}
			case TARGETING_TYPE.HighDef:
			{
				float def = ai.status_.GetDef(status_);
				if (def > targetingValue)
				{
					targetingValue = def;
					return true;
				}
				return false;
			}
			case TARGETING_TYPE.HighHP:
			{
				float hp = ai.GetHP();
				if (hp > targetingValue)
				{
					targetingValue = hp;
					return true;
				}
				return false;
			}
			case TARGETING_TYPE.HighHPRate:
			{
				float hpRate = (float)ai.GetHP() / (float)ai.status_.MaxHp;
				if (hpRate > targetingValue)
				{
					targetingValue = hpRate;
					return true;
				}
				return false;
			}
			case TARGETING_TYPE.HighMaxHP:
			{
				float maxHp = ai.status_.MaxHp;
				if (maxHp > targetingValue)
				{
					targetingValue = maxHp;
					return true;
				}
				return false;
			}
			case TARGETING_TYPE.LowAtk:
			{
				float atk = ai.status_.GetAtk(status_);
				if (atk < targetingValue)
				{
					targetingValue = atk;
					return true;
				}
				return false;
			}
			case TARGETING_TYPE.LowDef:
			{
				float def = ai.status_.GetDef(status_);
				if (def < targetingValue)
				{
					targetingValue = def;
					return true;
				}
				return false;
			}
			case TARGETING_TYPE.LowHP:
			{
				float hp = ai.GetHP();
				if (hp < targetingValue)
				{
					targetingValue = hp;
					return true;
				}
				return false;
			}
			case TARGETING_TYPE.LowHPRate:
			{
				float hpRate = (float)ai.GetHP() / (float)ai.status_.MaxHp;
				if (hpRate < targetingValue)
				{
					targetingValue = hpRate;
					return true;
				}
				return false;
			}
			case TARGETING_TYPE.LowMaxHP:
			{
				float maxHp = ai.status_.MaxHp;
				if (maxHp < targetingValue)
				{
					targetingValue = maxHp;
					return true;
				}
				return false;
			}
			default:
				return false;
		}
	}

	/// <summary>
	/// Closest and the Low types start at positive infinity so the first candidate wins; the High
	/// types start at 0, so a candidate needs a value above zero.
	/// </summary>
	public void SetTargetRefValue(out float targetingValue)
	{
		switch (targetingType)
		{
			case TARGETING_TYPE.Closest:
			case TARGETING_TYPE.LowHPRate:
			case TARGETING_TYPE.LowHP:
			case TARGETING_TYPE.LowMaxHP:
			case TARGETING_TYPE.LowAtk:
			case TARGETING_TYPE.LowDef:
				targetingValue = float.PositiveInfinity;
				return;
			default:
				targetingValue = 0f;
				return;
		}
	}

	public void SetTargetingType()
	{
		staticTargetingType = TARGETING_TYPE.HighDef;
		// Unity's integer Random.Range excludes its upper bound, so this casts one of the values 1
		// to 5 to TARGETING_TYPE.
		dynamicTargetingType = (TARGETING_TYPE)Random.Range(1, 6);
	}
}
