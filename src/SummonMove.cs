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

		if( ai.targetObject.IsNull() == true )
		{
			Regroup();
		}
		else if( ai.targetObject.IsNull() == false && ai.skillManager.IsUsingSkill() == false )
		{
			ai.GotoTargetedState( ai.targetObject );
		}
	}
}
