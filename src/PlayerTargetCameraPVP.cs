/*
 * Follows both PVP fighters with the same spring-damper camera used in AI battle. The goal moves
 * with the fighters' midpoint relative to where they started, and the zoom-out point blends toward
 * the full camera as they spread apart. The whole view orbits around the vertical axis when the
 * line between them swings too far. Zoom requests move camDelta through the UpdateDelta coroutine,
 * and at the end of each frame UpdateTargetEnemy may swap the framed enemy in 3-vs-3 matches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerTargetCameraPVP : PlayerTargetCamera
{
	GameObject targetEnemy = null;
	public GameObject TargetEnemy
	{
		get
		{
			return targetEnemy;
		}
		set 
		{
			if(null == targetEnemy && value != null)
				initialEnemyPos = value.transform.position;
			targetEnemy = value;
		}
	}
	
	Vector3 initialEnemyPos;
	
	float zoomDeltaEx = 0f;
	float rotateDelta = 0f;
	int	isRotate = 0;

	float camDelta = 0f;
	bool isZoomed = false;
	
	/// <summary>
	/// Reads the shared instance field, which Awake sets to this object.
	/// </summary>
	public static new PlayerTargetCameraPVP InstancePVP { get { return instance as PlayerTargetCameraPVP; } }
	
	void Awake()
	{
		cameraType = GAMECAMERA_TYPE.PVP;
		base.Awake();
		instance = this;
	}
	
	void OnDestory()
	{
		OnDestroy();
		instance = null;
	}
	
	void LateUpdate()
	{
		if(null == this.TargetObject)
			return;
		
		bool isGameOver = LevelManager.Instance.IsStageGameOver() && LevelUIManager.Instance.IsResultEnable();
		Vector3 zoomOutPosition=Vector3.zero, targetPosition=Vector3.zero;
		
		if(isGameOver)
		{
			zoomPosition = Vector3.zero;
			zoomOutPosition = GetGameOverPosition();
			// At game over the goal is the offset in front of the winner, moved by the winner's
			// displacement from the starting midpoint.
			targetPosition = zoomOutPosition + GetWinnerPosition() - (initialTargetPos + initialEnemyPos) * 0.5f;
		}
		else
		{
			zoomOutPosition = GetZoomOutPosition ();
			// The goal follows the fighters' current midpoint relative to their starting midpoint.
			// If both fighters shift by (2,0,0), the goal shifts by (2,0,0).
			targetPosition = zoomOutPosition + (GetTargetPosition() + GetEnemyPosition()) * 0.5f - (initialTargetPos + initialEnemyPos) * 0.5f;
			if(camDelta>0f)
				zoomPosition = Vector3.Lerp(zoomOutPosition, subPos, camDelta) - zoomOutPosition;
			else if(camDelta<0f)
				zoomPosition = Vector3.Lerp(zoomOutPosition, zoomOutPosition*2f-subPos, -1f*camDelta) - zoomOutPosition;
		}
		
		Transform tCamera = setting.mainCamera.transform;
		// The 0.1 s cap limits how far one slow frame can push the explicit spring step.
		float dt = Mathf.Min(Time.deltaTime, 0.1f);
		Vector3 currentPosition = tCamera.position - zoomPosition;
		Vector3 deltaPosition = currentPosition - targetPosition; 
		// This is the same damped spring as in AI battle, applied with the zoom offset removed so
		// that zoom changes are not smoothed.
		Vector3 tempAcceleration = -(cameraPreset.stiffness * deltaPosition) - (cameraPreset.damping * velocity);
		Vector3 acceleration = tempAcceleration / cameraPreset.mass;
		
		velocity += acceleration * dt;
		currentPosition += velocity * dt;
		
		tCamera.position = currentPosition + zoomPosition;
		Quaternion desiredRotation = Quaternion.identity;
		if(isGameOver)
		{
			if (LevelPlayData.levelResult == LEVEL_RESULT.Win )
			{
				desiredRotation = QuaternionWrapper.LookRotation(GetTargetPosition() + targetObject.transform.rotation * Vector3.left * 1f + new Vector3(0f, 1.5f ,0f)  - tCamera.position, Vector3.up);
			}
			else 
			{
				desiredRotation = QuaternionWrapper.LookRotation(GetEnemyPosition() + targetEnemy.transform.rotation * Vector3.left * 1f + new Vector3(0f, 1.5f ,0f)  - tCamera.position, Vector3.up);
			}
		}
		else if(camDelta != 0f)
		{
			desiredRotation = QuaternionWrapper.LookRotation(GetTargetPosition() + new Vector3(0f, 1.5f ,0f)  - tCamera.position, Vector3.up);
		}
		else
		{
			// Outside zoom and game over, the camera aims 1.5 above the midpoint of the two
			// fighters.
			desiredRotation = QuaternionWrapper.LookRotation((GetTargetPosition() + GetEnemyPosition())/2f + new Vector3(0f, 1.5f ,0f)  - tCamera.position, Vector3.up);
		}
		tCamera.rotation = desiredRotation;

		// This runs after the camera has moved, so a new enemy is framed from the next frame on.
		UpdateTargetEnemy();
	}

	void UpdateTargetEnemy()
	{
		if(LevelPlayData.IsPvp3vs3())
		{
			if(targetAI == null)
				return;
			if(!targetAI.targetObject.IsExist())
				return;
			// The field is written directly, bypassing TargetEnemy's setter, so initialEnemyPos
			// keeps the first enemy's position.
			targetEnemy = targetAI.targetObject.obj;
		}
	}

	Vector3 GetTargetPosition () 
	{
		Vector3 pos = this.TargetObject.transform.position;
		// A summoning point, when there is one, replaces the live position, and only x and z are
		// then clamped to bounds.
		int number = LevelManager.Instance.GetSummoningPoint(false);
		
		if(number != -1)
			pos = LevelRoundData.Instance.GetRegenPoint(number).transform.position;
		
		if (isBoundsExist)
		{
			pos.x = Mathf.Clamp(pos.x, bounds.x, bounds.y);
			pos.z = Mathf.Clamp(pos.z, bounds.z, bounds.w);
		}

		return pos;
	}
	
	public Quaternion GetMainCameraRotation () 
	{
		Vector3 direction = setting.mainCamera.transform.rotation * Vector3.forward;
		direction.y=0f;
		return QuaternionWrapper.LookRotation(direction);
	}

	Vector3 GetEnemyPosition () 
	{
		Vector3 pos;
		int number = LevelManager.Instance.GetSummoningPoint(true);
		// Fallback order: the enemy summoning point, then the live enemy, then regen point 0.
		if( number != -1)
			pos = LevelRoundData.Instance.GetRegenPoint(number).transform.position;
		else if(TargetEnemy != null)
			pos = TargetEnemy.transform.position;
		else
			pos = LevelRoundData.Instance.GetRegenPoint(0).transform.position;
		
		if (isBoundsExist)
		{
			pos.x = Mathf.Clamp(pos.x, bounds.x, bounds.y);
			pos.z = Mathf.Clamp(pos.z, bounds.z, bounds.w);
		}
		
		return pos;
	}
	
	Vector3 GetWinnerPosition () 
	{
		if(LevelPlayData.levelResult == LEVEL_RESULT.Loss)
			return targetEnemy.transform.position;
		
		return targetObject.transform.position;
	}
	
	Vector3 GetZoomOutPosition () 
	{
		if(setting == null)
			return mainPos;
		if(setting.fullCamera == null)
			return mainPos;
		
		Vector3 tP = GetTargetPosition();
		Vector3 ePos = GetEnemyPosition();
		
		// The blend factor follows the fighters' distance with no target-mode switch: 5 or less
		// gives mainPos, 10 or more gives the full camera, and it moves at most 2 per second.
		zoomDeltaEx = Mathf.MoveTowards(zoomDeltaEx, ((tP - ePos).magnitude - 5f)/5f, Time.deltaTime*2f);
		zoomDeltaEx = Mathf.Clamp(zoomDeltaEx, 0f, 1f);
		
		Vector3 middlePos = Vector3.Lerp(mainPos, setting.fullCamera.transform.position, zoomDeltaEx);
		Vector3 pivot = tP-ePos;
		Vector3 target = ((tP + ePos) * 0.5f);
		// pos is the midpoint-shifted camera point, used only to measure the orbit angle.
		Vector3 pos = middlePos + (target) - (initialTargetPos + initialEnemyPos) * 0.5f;
		
		pos.y = target.y;
		Vector3 lookTarget = pos - target;
		// lookTarget runs from the fighters' midpoint to pos at the midpoint's height. The shifted
		// angle is 0 when the fighters' line is perpendicular to it.
		float angle = CommonUtil.SignedAngle(pivot, lookTarget);
		angle = angle>0? angle-90 : angle+90;
		// Orbiting starts past 20 degrees and continues until the angle is under 5 while the
		// target's AI is using a skill.
		if(Mathf.Abs(angle)>20 || (isRotate != 0 && !(Mathf.Abs(angle)<5f && targetAI.skillManager.IsUsingSkill())))
		{
			if(isRotate != 0 && isRotate * angle > 0)
				angle += -180 * isRotate;
			
			rotateDelta = Mathf.MoveTowards(rotateDelta, -angle, 45f*Time.deltaTime);
			// Unlike AI battle, the rotation is always applied to middlePos once orbiting is
			// active.
			middlePos = Quaternion.AngleAxis(rotateDelta, Vector3.up) * middlePos;
			
			if(isRotate == 0)
				isRotate = angle > 0? -1 : 1;
		}
		else if(Mathf.Abs(angle)<5f && targetAI.skillManager.IsUsingSkill())
			isRotate = 0;
		
		pos.y = middlePos.y;
		return middlePos;
	}
	
	Vector3 GetGameOverPosition () 
	{
		// The enemy is framed only on a Loss.
		GameObject winner = LevelPlayData.levelResult == LEVEL_RESULT.Loss?  targetEnemy : targetObject;
		Vector3 posOffset = Vector3.zero;
		
		if (winner == null)
			return posOffset;
		
		posOffset= winner.transform.rotation*(Vector3.forward*6f+ Vector3.left*1f);
		posOffset.y = winner.transform.position.y+1f;
		
		return posOffset;
	}
	
	public override bool ZoomIn()
	{	
		// ZoomIn sets isZoomed, which blocks Zoom and InstantMove until ZoomOut's move reaches 0.
		if(isZoomed)
			return false;
		
		zoomSpeed = 4f;
		SetTargetOffsetPosition(0f,0f,0f);
		StopCoroutine("UpdateDelta");
		StartCoroutine("UpdateDelta",1f);
		isZoomed = true;
		return true;
	}
	
	public override bool ZoomOut()
	{
		if(!isZoomed)
			return false;
		
		zoomSpeed = 4f;
		SetTargetOffsetPosition(0f,0f,0f);
		StopCoroutine("UpdateDelta");
		StartCoroutine("UpdateDelta",0f);
		return true;
	}
	
	public override void Zoom (float rate = 0, float speed = 0, int zoomType = 0 )
	{
		// Zoom is ignored while a ZoomIn hold is active, and it stops any earlier named
		// UpdateDelta before starting a new one.
		if(isZoomed)
			return;

		StopCoroutine("UpdateDelta");
		if(gameObject.activeSelf)
		{
			if(zoomType == 1)
				signalZoomType = SignalZoomType.MoreZoom;
			else 
				signalZoomType = SignalZoomType.Normal;
			zoomRate = rate;
			if(speed == 0)
				zoomSpeed = 4f;
			else
				zoomSpeed = speed;
			StartCoroutine("UpdateDelta",zoomRate);
		}
	}
	
	/// <summary>
	/// Moves camDelta toward `to` by zoomSpeed per second and then snaps it to `to`. At speed 4,
	/// going from 1 to 0 takes about a quarter second.
	/// </summary>
	IEnumerator UpdateDelta (float to) {
		if(to>camDelta)
		{
			while(to>camDelta)
			{
				camDelta += Time.deltaTime * zoomSpeed;
				if(camDelta>to)
					break;
				yield return 0;
			}
		}
		else
		{
			while(to<camDelta)
			{
				camDelta -= Time.deltaTime * zoomSpeed;
				if(camDelta<to)
					break;
				yield return 0;
			}
		}
		camDelta = to;
		
		if(isZoomed && to <= 0f)
			isZoomed = false;
	}
	
	public override void InstantMove()
	{
		if(isZoomed)
			return;
		// Snaps t to the camDelta blend of the main and sub poses plus the target's displacement
		// from initialTargetPos.
		t.position = Vector3.Lerp(mainPos, subPos, camDelta) + (GetTargetPosition() - initialTargetPos); 
		t.rotation = Quaternion.Slerp(mainRot, subRot, camDelta);
	}
	
	void OnDisable()
	{
		// Stops the running zoom move and resets the speed when the component is disabled.
		zoomSpeed = 4f;
		StopCoroutine("UpdateDelta");
	}
}
