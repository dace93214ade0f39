/*
 * Evaluates one phase condition for an AI: its HP percentage, distance to a target, a present
 * buff, or a switch-flag bit, compared with value by compareFunc. Combined types test HP against
 * value and the second check against value2.
 */
using UnityEngine;

[System.Serializable]
public class AICondition
{
	public AI_PHASECONDITION condition;
	public AI_COMPARE_FUNC compareFunc;
	public float value;
	public float value2;
	public AI_OPERATOR opearator;

	public bool CheckCondition(AI ai)
	{
		switch (condition)
		{
			case AI_PHASECONDITION.HP:
				return CheckHPCondition(value, ai);
			case AI_PHASECONDITION.Distance:
				return CheckDistance(value, ai);
			case AI_PHASECONDITION.HasAbility:
				return CheckAbility(value, ai);
			case AI_PHASECONDITION.HPandAbility:
				return CheckHPCondition(value, ai) && CheckAbility(value2, ai);
			case AI_PHASECONDITION.HPandDistance:
				return CheckHPCondition(value, ai) && CheckDistance(value2, ai);
			case AI_PHASECONDITION.Switch:
				return CheckSwitch(Mathf.RoundToInt(value), ai);
			default:
				return false;
		}
	}

	private bool CheckDistance(float v, AI ai)
	{
		// Mobs summoned by a skill measure to their own closest target within v; with none the
		// distance becomes v + 1, beyond range. Other AIs measure to the active hero and fail
		// without one.
		if (ai.IsSummonMobBySkill())
		{
			TargetObject target = ai.FindClosestTarget(v, -1, false, false);
			float distance = 0f;
			if (target.IsExist())
				distance = Dist(target.ai, ai);
			else
				distance = v + 1f;
			return CompareValue(distance, v);
		}

		AI heroAI = LevelManager.Instance.GetActiveHeroAI();
		if (heroAI == null)
			return false;
		return CompareValue(Dist(heroAI, ai), v);
	}

	public static float Dist(AI heroAI, AI ai)
	{
		return (heroAI.GetPosition() - ai.GetPosition()).magnitude;
	}

	/// <summary>
	/// HP as a rounded percentage, e.g. 350 of 1000 gives 35.
	/// </summary>
	public static float Hp(AI ai)
	{
		return CommonUtil.RoundToInt((float)ai.GetHP() / (float)ai.status.MaxHp * 100f);
	}

	private bool CheckHPCondition(float v, AI ai)
	{
		return CompareValue(Hp(ai), v);
	}

	private bool CheckAbility(float v, AI ai)
	{
		return ai.buffManager.IsExist((ABILITY)(int)v);
	}

	private bool CheckSwitch(int v, AI ai)
	{
		// Value picks a bit, e.g. 3 gives mask 8; with On the check passes when that bit of
		// SwitchFlag is set, with Off when it is clear.
		int mask = 1 << v;
		return CompareValue(ai.SwitchFlag, mask);
	}

	private bool CompareValue(float lhs, float rhs)
	{
		switch (compareFunc)
		{
			case AI_COMPARE_FUNC.Equal:
				return lhs == rhs;
			case AI_COMPARE_FUNC.Greater:
				return lhs > rhs;
			case AI_COMPARE_FUNC.GreaterOrEqual:
				return lhs >= rhs;
			case AI_COMPARE_FUNC.Less:
				return lhs < rhs;
			case AI_COMPARE_FUNC.LessOrEqaul:
				return lhs <= rhs;
			// Both sides are rounded to ints and every mask bit must be set: flags 13 (1101) with
			// mask 4 pass.
			case AI_COMPARE_FUNC.On:
			{
				int flags = Mathf.RoundToInt(lhs);
				int mask = Mathf.RoundToInt(rhs);
				return (flags & mask) == mask;
			}
			case AI_COMPARE_FUNC.Off:
			{
				int flags = Mathf.RoundToInt(lhs);
				int mask = Mathf.RoundToInt(rhs);
				return (flags & mask) == 0;
			}
			default:
				return false;
		}
	}
}
