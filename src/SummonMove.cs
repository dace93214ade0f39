using UnityEngine;

// 소환된 유닛의 경우만
// Summon, 호랑이 또는 힐러류에게만 사용하기로 했다.
public class SummonMove : PartyMoveBase
{
	public override State.STATETYPE StateType 
	{
		get
		{
			return State.STATETYPE.SUMMONMOVE;
		}
	}

	private void OnEnable()
	{
		navAgentUpdate = false;
		SetIdleAnimation();
	}

	/// <summary>
	/// Order: take a target first, then regroup only if none was found, otherwise hand off to the
	/// targeted state.
	/// </summary>
	void Update()
	{
		if( ai == null || ( ai.IsMovable() == false ) )
		{
			return;
		}

		if( LevelManager.Instance.isControlEnabled() == false )
		{
			ai.MoveStop();
			SetIdleAnimation();
			return;
		}
		
		// Targets are not swapped while a skill is running.
		if( ai.targetObject.IsNull() && ai.skillManager != null && ai.skillManager.IsUsingSkill() == false )
		{
            AI heroAI = LevelManager.Instance.GetActiveHeroAI();

            if( heroAI != null )
			{
				TargetObject playerTarget = heroAI.GetTargetObject();

				if( playerTarget.IsActive() == true && playerTarget.ai.IsMob() == true && playerTarget.IsDead() == false )
				{
					// 살아있는 몬스터만 타겟삼자
					ai.SetTargetObject( playerTarget );
				}
				else
				{
					// MeleeFighter, 플레이어에 가장 가까운 몬스터를 현재 목표로 삼는다
					if(LevelPlayData.IsPvP() == true)
					{
						//PvP에서 SummonMove는 무조건 몬스터와 우호 관계(가까운 적을 찾는다)
						ai.SetTargetObject(ai.FindClosestTarget(0.0f));
					}
					else
					{
						ai.SetTargetObject( LevelManager.Instance.GetActiveHeroAI().FindClosestTarget( dashRange ) );
					}
				}
			}
		}

		bool bSearchPlayer = false;

		// With no target, the hero's position is checked again only on arrival or once the
		// one-second timer fires.
		if( ai.targetObject.IsNull() == true )
		{
			if (IsReachedToDestination() || IsRePathAtDestination())
			{
				bSearchPlayer = true;
			}
			else
			{
				navAgentUpdate = true;
			}
		}

		if( bSearchPlayer == true )
		{
			bool isSuccess = false;
			float nav_radius = GetRadiusByActiveHero();
			float playerDistance = GetPlayerDistance();

			// Beyond radius + 1 it heads to behind the hero; between radius and radius + 1 it
			// moves to its side slot; within radius it stops.
			if( playerDistance > nav_radius + 1.0f )
			{
				// player를 향해서 곡선 형태로 다가간다
				isSuccess = DoSetDestination( GetPlayerPositionBackward(), true );
			}
			else if( playerDistance > nav_radius )
			{
				isSuccess = DoSetDestination( GetPlayerRelativePosition(), false );
			}
			
			if( isSuccess == false )
			{
				ai.MoveStop( allowSmallStop : true );
				navAgentUpdate = false;
				SetIdleAnimation();
			}
			else 
			{
				navAgentUpdate = true;
			}
		}
		else if( ai.targetObject.IsNull() == false && ai.skillManager.IsUsingSkill() == false )
		{
			ai.GotoTargetedState( ai.targetObject );
		}
	}
}
