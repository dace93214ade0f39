/*
 * Keeps a party member near the active hero. Regroup drives the movement: it acts only on arrival
 * or once a second, compares the distance to the hero with a radius built from both nav radii, and
 * picks either a point behind the hero or a side slot. DoSetDestination then checks and issues the
 * move, clears the target, and remembers a failed point so that exact point is not retried.
 * SummonMove calls Regroup whenever it has no target.
 */
using UnityEngine;
using System;

public class PartyMoveBase : State
{
	/// <summary>
	/// Seconds counted by IsRePathAtDestination; it goes back to zero each time it passes one
	/// second.
	/// </summary>
	protected float navRemainDistanceCheckTime;
	protected Vector3 navLastFailPosition = Vector3.zero;

	/// <summary>
	/// Multiplayer and single play read different constants; SummonMove uses this range to look for
	/// the mob closest to the hero.
	/// </summary>
	public float dashRange { get { return LevelPlayData.IsMulti() ? Global.constant.MultiDashRangeForPartyMove : Global.constant.DashRangeForPartyMove; } }

	protected bool DoSetDestination( Vector3 playerDest, bool backward )
	{
		// When a target exists and the member is 12 or more units from the hero, no move is
		// issued.
		if( ai.targetObject.IsExist() == true && CheckPlayerDistance( 12.0f ) == true )
		{
			return false;
		}

		// With backward true the point is used as given; with false it is offset through
		// GetRelativePosition, so Regroup's side slot gets shifted a second time.
		Vector3 newDest = backward ? playerDest : GetRelativePosition( playerDest );

		// This is an exact equality test, so only the very point that last failed is skipped.
		if( navLastFailPosition.Equals( newDest ) == true )
		{
			return false;
		}

		// SetDestination 을 한 다음에는 targetObject null 이어야 한다
		ai.targetObject.SetNull();

		// Dash 이를 조정한다
		bool bRet = ai.SetDest( newDest, GetWalkSpeed( playerDest, newDest ) * ai.status.MoveSpeed );

		if( bRet == true )
		{
			aniCtrl.Play("walk", false);
		}
		else
		{
			// Success does not clear this; only a later failure replaces it.
			navLastFailPosition = newDest;
		}

		return bRet;
	}

	protected bool SetDestination( Vector3 playerDest )
	{
		return DoSetDestination( playerDest, true );
	}

	protected void SetTargetObject( TargetObject targetObject )
	{
		ai.SetTargetObject( targetObject );

		// The IsNull check comes first so that targetObject.ai is never read on an empty target.
		if( targetObject.IsNull() == false && targetObject.ai.IsGimmick() )
		{
			// 기믹을 발견해도 추적하지 않는다
			ai.targetObject.SetNull();
		}
	}

	protected Vector3 GetRelativePosition( Vector3 dest )
	{
		GameObject activePlayer = LevelManager.Instance.GetActiveHeroObject();
		Vector3 dir = dest - activePlayer.transform.position;
		float angle = 45f;

		// Index 0 turns the other way, which puts two members on opposite sides.
		if( (int)ai.partyIndex == 0 )
		{
			angle = -angle;
		}

		// The result is dest minus a 2-unit step along the hero-to-dest direction, turned 45
		// degrees about the up axis.
		return dest - Quaternion.AngleAxis( angle, Vector3.up ) * dir.normalized * 2f;
	}

	/// <summary>
	/// Offset (1, 0, -1), with x set to -1 for index 0, turned by the hero's
	/// rotation and added to its position.
	/// </summary>
	protected Vector3 GetPlayerRelativePosition()
	{
		GameObject activePlayer = LevelManager.Instance.GetActiveHeroObject();
		Vector3 dstVector = new Vector3( 1f, 0f, -1f );

		if( (int)ai.partyIndex == 0 )
		{
			dstVector.x = -1;
		}

		dstVector = activePlayer.transform.rotation * dstVector;

		return dstVector + activePlayer.transform.position;
	}

	protected Vector3 GetPlayerPositionBackward()
	{
		GameObject activePlayer = LevelManager.Instance.GetActiveHeroObject();

		if( activePlayer != null )
		{
			// This is one unit behind the hero along its facing.
			return activePlayer.transform.forward * -1.0f + activePlayer.transform.position;
		}

		return Vector3.zero;
	}

	protected float GetWalkSpeed( Vector3 playerDest, Vector3 newDest )
	{
		GameObject activePlayer = LevelManager.Instance.GetActiveHeroObject();

		float playerDistance = (activePlayer.transform.position - playerDest).sqrMagnitude;
		float newDistance = (GetPosition() - newDest).sqrMagnitude;

		// Example with walkSpeed 5: if the member has farther to go than the hero, the result is
		// 4; otherwise it is 3.
		if( playerDistance < newDistance )
		{
			return ai.data.walkSpeed - 1.0f;
		}
		else
		{
			return ai.data.walkSpeed - 2.0f;
		}
	}

	protected float GetRadiusByActiveHero()
	{
		AI heroAI = LevelManager.Instance.GetActiveHeroAI();

		if( null != heroAI )
		{
			// Example: radii of 0.5 and 0.5 give 2, the same value as the fallback.
			return ai.NavRadius + heroAI.NavRadius + 1.0f;
		}

		return 2.0f;
	}

	/// <summary>
	/// With no target, the hero's position is checked again only on arrival or once the one-second
	/// timer fires. Beyond radius + 1 it heads to behind the hero; between radius and radius + 1 it
	/// moves to its side slot; within radius it stops.
	/// </summary>
	protected void Regroup()
	{
		// Because of short-circuiting, the one-second timer does not advance on arrival.
		if( IsReachedToDestination() == false && IsRePathAtDestination() == false )
		{
			navAgentUpdate = true;
			return;
		}

		bool isSuccess = false;
		float nav_radius = GetRadiusByActiveHero();
		float playerDistance = GetPlayerDistance();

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

	protected bool IsReachedToDestination()
	{
		// A pending or incomplete path counts as not arrived; arrival means within 0.2 units.
		if( navAgent == null )
		{
			return false;
		}
		else if( navAgent.pathPending == true )
		{
			return false;
		}
		else if( navAgent.pathStatus != UnityEngine.NavMeshPathStatus.PathComplete )
		{
			return false;
		}
		else if( navAgent.remainingDistance > 0.2f )
		{
			return false;
		}

		return true;
	}

	protected bool IsRePathAtDestination()
	{
		navRemainDistanceCheckTime += Time.deltaTime;

		if( navRemainDistanceCheckTime > 1.0f )
		{
			navRemainDistanceCheckTime = 0.0f;
			return true;
		}

		return false;
	}

	protected bool CheckPlayerDistance( float fDistance )
	{
		var dist = GetPlayerDistance();

		if( dist >= fDistance )
		{
			return true;
		}

		return false;
	}
	
	protected float GetPlayerDistance()
	{
		GameObject activePlayer = LevelManager.Instance.GetActiveHeroObject();

		if( activePlayer != null && ai != null )
		{
			Vector3 pos = ai.GetRootGameObjectTransform().position;
			Vector3 targetPos = activePlayer.transform.position;
			
			return Vector3.Distance( pos, targetPos );
		}
		
		return 0f;
	}

	protected void SetIdleAnimation()
	{
		// Success animations are left to finish; during a skill the default animation is queued
		// rather than forced.
		if( aniCtrl.IsPlayingOrQueue( "succ" ) == true || 
			aniCtrl.IsPlayingOrQueue( "succ_cam" ) == true )
		{
			return;
		}

		if( ai.skillManager.IsUsingSkill() == true )
		{
			ai.PlayDefaultAniQueued();
		}
		else
		{
			ai.PlayDefaultAni( true, false );
		}
	}
}
