using UnityEngine;

/// <summary>
/// A hero summoned beside the active hero for one skill (a striker, a union member): it stands by;
/// a skill told to it while its target is out of range is used once it has dashed there. With no
/// foe left to use it on, the hero leaves as it would after the skill.
/// </summary>
public class Striker : State
{
	int nextSkill = -1;
	bool isUnionSkill;

	void OnEnable()
	{
		navAgentUpdate = false;
		nextSkill = -1;
		ai.PlayDefaultAni( true, false );
	}

	void Update()
	{
		if( nextSkill < 0 || ai.IsMovable() == false || ai.skillManager.IsUsingSkill() == true )
		{
			return;
		}

		if( ai.targetObject.IsActive() == false || ai.targetObject.IsDead() == true )
		{
			ai.SetTargetObject( ai.FindClosestTarget( 0.0f, -1, false, false ) );
		}

		if( ai.targetObject.IsNull() == true )
		{
			nextSkill = -1;
			ai.StopNavMeshAgent();
			ai.ReverseSummoning();
			return;
		}

		if( ai.CheckTargetDistance( ai.skillManager.GetSkillRange( nextSkill ) ) == true )
		{
			int skillIndex = nextSkill;
			nextSkill = -1;
			navAgentUpdate = false;
			ai.StopNavMeshAgent();

			if( isUnionSkill == true )
			{
				ai.UseUnionSkill( skillIndex, ai.skillManager.unionData.afterDelay );
			}
			else
			{
				ai.UseStrikerSkill( skillIndex, ai.skillManager.GetSkillInfo( skillIndex ).AfterDelay );
			}
		}
		else
		{
			navAgentUpdate = true;
			aniCtrl.Play( "dash", false );
			ai.SetDest( ai.targetObject.Position, SPEED_TYPE.DASH );
		}
	}

	// The striker skill tells the state before its range check: only a skill out of range is kept.
	void OnUseSkill( int skillIndex )
	{
		if( ai.CheckTargetDistance( ai.skillManager.GetSkillRange( skillIndex ) ) == false )
		{
			nextSkill = skillIndex;
			isUnionSkill = false;
		}
	}

	// The union skill tells the state only when the target is out of range.
	void OnUseUnionSkill( int skillIndex )
	{
		nextSkill = skillIndex;
		isUnionSkill = true;
	}
}
