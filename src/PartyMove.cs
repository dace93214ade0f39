using UnityEngine;

/// <summary>
/// A companion of the active hero, and the state a hero takes when this client plays it on for a
/// player who is gone: it takes the hero's target or the nearest foe and attacks it, else
/// regroups beside the hero. The hero's FreeMove sends it SetDestination and SetTargetObject.
/// </summary>
public class PartyMove : PartyMoveBase
{
	int nextSkill = -1;

	void OnEnable()
	{
		navAgentUpdate = false;
		nextSkill = -1;
		SetIdleAnimation();
	}

	void Update()
	{
		if( ai == null || ai.IsMovable() == false )
		{
			return;
		}

		if( LevelManager.Instance.isControlEnabled() == false )
		{
			ai.MoveStop();
			SetIdleAnimation();
			return;
		}

		// Nothing is decided while a skill runs.
		if( ai.skillManager.IsUsingSkill() == true )
		{
			return;
		}

		if( ai.targetObject.IsActive() == false || ai.targetObject.IsDead() == true )
		{
			FindTarget();
		}

		if( ai.targetObject.IsNull() == true )
		{
			Regroup();
			return;
		}

		// A targeted or auto play state of its own, when the unit has one, takes over the attack.
		if( ai.GotoTargetedState( ai.targetObject ) == true && enabled == false )
		{
			return;
		}

		Attack();
	}

	/// <summary>
	/// Outside PvP the hero's living mob target, else the mob nearest the hero within dash range;
	/// in PvP the foe nearest this unit.
	/// </summary>
	void FindTarget()
	{
		AI heroAI = LevelManager.Instance.GetActiveHeroAI();

		if( LevelPlayData.IsPvP() == true || heroAI == null || heroAI == ai )
		{
			SetTargetObject( ai.FindClosestTarget( 0.0f ) );
			return;
		}

		TargetObject heroTarget = heroAI.GetTargetObject();

		if( heroTarget.IsActive() == true && heroTarget.ai != null && heroTarget.ai.IsMob() == true && heroTarget.IsDead() == false )
		{
			SetTargetObject( heroTarget );
		}
		else
		{
			SetTargetObject( heroAI.FindClosestTarget( dashRange ) );
		}
	}

	/// <summary>
	/// Uses the skill told last (else the basic attack) once the target is in its range, and
	/// dashes to the target until then.
	/// </summary>
	void Attack()
	{
		int skillIndex = ( nextSkill < 0 || ai.skillManager.IsUseable( nextSkill, true ) == false ) ? 0 : nextSkill;

		if( ai.CheckTargetDistance( ai.GetSkillRangeWithCheckRandomCombo( skillIndex ) ) == true )
		{
			navAgentUpdate = false;
			ai.StopNavMeshAgent();
			ai.UseSkill( skillIndex, false );
			nextSkill = -1;
		}
		else
		{
			navAgentUpdate = true;
			aniCtrl.Play( "dash", false );
			ai.SetDest( ai.targetObject.Position, SPEED_TYPE.DASH );
		}
	}

	// A skill that was out of range (auto play) is carried out when the target is reached.
	void OnUseSkill( int skillIndex )
	{
		nextSkill = skillIndex;
	}
}
