/*
 * Each frame, chases the current target and attacks it. An inactive target is replaced by the
 * closest one, with a fall back to idle if none is found. A target in range gets the queued skill,
 * and one out of range is dashed toward. After each use the next skill is rolled from per-skill
 * percentages.
 */
using UnityEngine;

public class ChaseAttack : State
{
	/// <summary>
	/// Percent chances for skills 1 onward, read from the AI data; entry i-1 belongs to skill i.
	/// </summary>
	int[] skillUseRate;
	/// <summary>
	/// Skill queued for the next attack; it falls back to 0 after each use.
	/// </summary>
	int nextSkill = 0;

	public override STATETYPE StateType
	{
		get
		{
			return STATETYPE.CHASEATTACK;
		}
	}

	void OnEnable()
	{
		
		ai.PlayDefaultAni(true, false);
		skillUseRate = ai.data.skillUseRate;
		ai.OnTargeted();
	}

	void Update()
	{
		if (!ai.IsMovable())
		{
			return;
		}

		if (!ai.targetObject.IsActive())
		{
			// 무적이거나 은신이면 다른 타겟. 
			ai.SetTargetObject( ai.FindClosestTarget(0, -1) );

			if (ai.targetObject.IsNull())
			{
				ai.GotoIdleState(false);
			}
		}
		else if (!ai.skillManager.IsUsingSkill())
		{

			if(ai.buffManager.IsExist(ABILITY.Silence)){
				// Under Silence only skill 0 is queued.
				nextSkill = 0;
			}

			float skillRange = ai.GetSkillRangeWithCheckRandomCombo(nextSkill);

			if (ai.CheckTargetDistance(skillRange))
			{
				ai.StopNavMeshAgent();
				ai.UseSkill(nextSkill, false);
				nextSkill = 0;

				// Stops at the shorter of the skill list and the rate table; lower indices are
				// rolled first and the first success wins.
				for (int i = 1; i < ai.skillManager.SkillList.Length && i <= skillUseRate.Length; i++)
				{
					if (ai.skillManager.IsActiveSkill(i) && ai.skillManager.IsUseable(i) == true)
					{
						int useRate = skillUseRate[i-1];
						// Range(1, 101) yields 1 to 100, so a rate of 30 passes on 30 of the 100
						// values.
						if (useRate > 0 && UnityEngine.Random.Range(1, 101) <= useRate )
						{
							nextSkill = SkillSelector.ChangeSkillBySkillSelector(ai, i);
							break;
						}
					}
				}
			}
			else if( !ai.IsHitState())
			{
				// Out of range, the closest target is picked again before moving, so the chase can
				// switch targets.
				ai.SetTargetObject( ai.FindClosestTarget(0, -1) );

				if( !aniCtrl.IsPlaying("dash"))
					aniCtrl.Play("dash");
				ai.SetDest(ai.targetObject.Position, SPEED_TYPE.DASH_ADD); // 타겟에게 이동
			}
		}
	}
}
