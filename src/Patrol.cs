using UnityEngine;

/// <summary>
/// The idle of a hero that fights on computer play in the battle world: it stands ready and, as
/// soon as a foe is within its sight (anywhere when the sight is 0), takes the nearest one and
/// hands off to its attack state.
/// </summary>
public class Patrol : State
{
	void OnEnable()
	{
		navAgentUpdate = false;
		ai.StopNavMeshAgent();
		ai.PlayDefaultAni( true, false );
	}

	void Update()
	{
		if( ai.IsMovable() == false || LevelManager.Instance.isControlEnabled() == false || ai.skillManager.IsUsingSkill() == true )
		{
			return;
		}

		TargetObject target = ( ai.targetObject.IsActive() == true && ai.targetObject.IsDead() == false )
			? ai.targetObject
			: ai.FindClosestTarget( ai.data.sight );

		if( target.IsExist() == true )
		{
			ai.GotoTargetedState( target );
		}
	}
}
