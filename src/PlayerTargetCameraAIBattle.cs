/*
 * Moves the main camera in an AI battle each frame with a spring-damper that pulls it toward a
 * goal built from the player's object, its enemy and whether the game is over. GetZoomOutPosition
 * blends between mainPos and a top-view point by the distance between the two fighters. When the
 * line between the fighters turns too far from the view, it also orbits that point around the
 * vertical axis. Zoom, ZoomIn and ZoomOut start the UpdateDelta coroutine, which walks camDelta
 * toward a goal. LateUpdate turns camDelta into a zoomPosition offset and keeps the camera aimed
 * at the target while camDelta is non-zero. The top view comes from the setting only when Init
 * received a PlayerTargetCameraExtendSetting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerTargetCameraAIBattle : PlayerTargetCamera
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
			// The enemy's position is recorded only on the first non-null assignment, so later
			// reassignments keep the original initialEnemyPos, which game-over framing uses as
			// half of the reference midpoint.
			if(null == targetEnemy && value != null)
				initialEnemyPos = value.transform.position;
			targetEnemy = value;
		}
	}

	Vector3 initialEnemyPos;

	float zoomDeltaEx = 0f;
	float rotateDelta = 0f;
	/// <summary>
	/// Orbit state: 0 means not orbiting, while -1 or 1 is the side chosen when orbiting began;
	/// while it is non-zero, GetZoomOutPosition keeps rotating.
	/// </summary>
	int	isRotate = 0;
	Vector3 topViewPosForAIBattle_ = new Vector3(0.09000003f, 29.68f, -23.93f);

	Vector3 topViewPosForAIBattle
	{
		get 
		{ 
			if(extendSetting == null)
			{
				return topViewPosForAIBattle_;
			}
			else
			{
				return extendSetting.topView;
			}
		}
	}
	
	public bool IsTarget
	{
		get
		{
			return isTarget;
		}
		set
		{
			// Leaving target mode zeroes zoomDeltaEx, although GetZoomOutPosition sets it to 1 on
			// the next frame while isTarget is false.
			if(!value)
				zoomDeltaEx = 0f;
			isTarget = value;
		}
	}
	
	float camDelta = 0f;
	bool isZoomed = false;
	bool isTarget = false;
	PlayerTargetCameraExtendSetting extendSetting;
	
	public static new PlayerTargetCameraAIBattle Instance { get { return instance as PlayerTargetCameraAIBattle; } }
	
	public override void Init (PlayerTargetCameraSetting _setting, float farClip)
	{
		base.Init(_setting,farClip);
		// The as-cast yields null for a plain PlayerTargetCameraSetting, which makes
		// topViewPosForAIBattle fall back to its built-in vector.
		extendSetting = _setting as PlayerTargetCameraExtendSetting;
	}
	
	void Awake()
	{
		cameraType = GAMECAMERA_TYPE.AIBattle;
		base.Awake();
		// Assigned after base.Awake so that Instance resolves to this object as the AI battle
		// type.
		instance = this;
	}
	
	void OnDestory()
	{
		OnDestroy();
		instance = null;
	}
	
	[HideInInspector]
	public int currentTargetIndex = 0;
	
	void LateUpdate()
	{
		if(null == this.TargetObject)
			return;
		
		// Game-over framing starts only once the stage has ended and the result UI is showing.
		bool isGameOver = LevelManager.Instance.IsStageGameOver() && LevelUIManager.Instance.IsResultEnable();
		Vector3 zoomOutPosition=Vector3.zero, targetPosition=Vector3.zero;
		
		if(isGameOver)
		{
			zoomPosition = Vector3.zero;
			zoomOutPosition = GetGameOverPosition();
			// The goal is the offset in front of the winner, moved by how far the winner stands
			// from the fighters' starting midpoint.
			targetPosition = zoomOutPosition + GetWinnerPosition() - (initialTargetPos + initialEnemyPos) * 0.5f;
		}
		else
		{
			zoomOutPosition = GetZoomOutPosition ();
			if(isTarget)
			{
				Vector3 tempPos = GetTargetPosition();
				// Only the horizontal part of the target is added, so the height comes from
				// zoomOutPosition; for example, a target at (3,2,5) adds (3,0,5).
				tempPos = tempPos - new Vector3(0f, tempPos.y, 0f);
				targetPosition = zoomOutPosition + tempPos;
			}
			else 
			{
				targetPosition = zoomOutPosition;
			}
			// A positive camDelta pulls the offset toward subPos, and a negative one pushes it
			// toward subPos mirrored about zoomOutPosition. For example, camDelta 0.5 with zoomOut
			// (0,10,-20) and subPos (0,4,-8) gives zoomPosition (0,-3,6).
			if(camDelta>0f)
				zoomPosition = Vector3.Lerp(zoomOutPosition, subPos, camDelta) - zoomOutPosition;
			else if(camDelta<0f)
				zoomPosition = Vector3.Lerp(zoomOutPosition, zoomOutPosition*2f-subPos, -1f*camDelta) - zoomOutPosition;
		}
		
		Transform tCamera = setting.mainCamera.transform;
		// The frame time is capped at 0.1 s so that one long hitch cannot make the explicit spring
		// step overshoot wildly.
		float dt = Mathf.Min(Time.deltaTime, 0.1f);
		// The spring acts on the position with the zoom offset removed, so zoom changes appear at
		// once and only the follow motion is smoothed.
		Vector3 currentPosition = tCamera.position - zoomPosition;
		Vector3 deltaPosition = currentPosition - targetPosition; 
		// This is a damped spring, a = (-stiffness·Δ - damping·v) / mass. For example, stiffness
		// 6, damping 1, mass 1, Δ=(2,0,0) and v=0 give a=(-12,0,0), and with dt 0.02 the velocity
		// becomes (-0.24,0,0).
		Vector3 tempAcceleration = -(cameraPreset.stiffness * deltaPosition) - (cameraPreset.damping * velocity);
		Vector3 acceleration = tempAcceleration / cameraPreset.mass;
		
		// Velocity is updated first and the new velocity then moves the position, which keeps the
		// spring steadier than updating both from the old values.
		velocity += acceleration * dt;
		currentPosition += velocity * dt;
		
		tCamera.position = currentPosition + zoomPosition;
		Quaternion desiredRotation = Quaternion.identity;
		if(isGameOver)
		{
			if (LevelPlayData.levelResult == LEVEL_RESULT.Win )
			{
				// The camera looks at a point one unit to the winner's left in the winner's own
				// frame, raised by 1.5.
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
		else if(isTarget)
		{
			desiredRotation = QuaternionWrapper.LookRotation(GetTargetPosition() + new Vector3(0f, 1.5f ,0f)  - tCamera.position, Vector3.up);
		}
		else
		{
			// With no zoom and no target, the camera looks at a point 1.5 above the world origin.
			desiredRotation = QuaternionWrapper.LookRotation(new Vector3(0f, 1.5f ,0f)  - tCamera.position, Vector3.up);
		}
		tCamera.rotation = desiredRotation;
	}
	
	Vector3 GetTargetPosition () 
	{
		Vector3 pos = this.TargetObject.transform.position;
		// Any result other than -1 replaces the object's live position with that regen point.
		int number = LevelManager.Instance.GetSummoningPoint(false);
		
		if(number != -1)
			pos = LevelRoundData.Instance.GetRegenPoint(number).transform.position;
		
		// bounds packs x-min, x-max, z-min and z-max into x, y, z and w, so only the horizontal
		// axes are clamped.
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
		float distance = (tP - ePos).magnitude;
		if(isTarget)
		{
			// zoomDeltaEx moves toward (distance-5)/5 at 2 per second and is then clamped. A
			// distance of 5 or less gives 0 (mainPos), 10 or more gives 1 (top view), and 7.5
			// settles at 0.5.
			zoomDeltaEx = Mathf.MoveTowards(zoomDeltaEx, (distance-5f)/5f, Time.deltaTime*2f);
			zoomDeltaEx = Mathf.Clamp(zoomDeltaEx, 0f, 1f);
		}
		else
		{
			zoomDeltaEx = 1f;
		}
		
		Vector3 middlePos = Vector3.Lerp(mainPos, topViewPosForAIBattle, zoomDeltaEx);
		Vector3 pivot = tP-ePos;
		Vector3 target = ((tP + ePos) * 0.5f);
		Vector3 pos = Vector3.zero;

		if(isTarget)
			pos = middlePos; 
		else
			pos = middlePos + (tP-new Vector3(0, tP.y, 0));
		
		pos.y = target.y;
		Vector3 lookTarget = pos;
		// The angle is measured between the fighters' line and pos taken as a vector from the
		// world origin. Shifting it by 90 makes 0 mean perpendicular, so a signed angle of 110
		// becomes 20 and -70 becomes 20.
		float angle = CommonUtil.SignedAngle(pivot, lookTarget);
		angle = angle>0? angle-90 : angle+90;
		// Orbiting starts once the angle passes 20. After that it continues until the angle falls
		// under 5 while the target's AI is using a skill.
		if(Mathf.Abs(angle)>20 || (isRotate != 0 && !(Mathf.Abs(angle)<5f && targetAI.skillManager.IsUsingSkill())))
		{
			// An angle with the same sign as the stored side is shifted by 180, so the orbit keeps
			// its direction instead of reversing.
			if(isRotate != 0 && isRotate * angle > 0)
				angle += -180 * isRotate;
			
			// rotateDelta approaches -angle at 45 degrees per second, but it moves middlePos only
			// in target mode.
			rotateDelta = Mathf.MoveTowards(rotateDelta, -angle, 45f*Time.deltaTime);
			if(isTarget)
				middlePos = Quaternion.AngleAxis(rotateDelta, Vector3.up) * middlePos; 
			
			if(isRotate == 0)
				isRotate = angle > 0? -1 : 1;
		}
		else if(Mathf.Abs(angle)<5f && targetAI.skillManager.IsUsingSkill())
			isRotate = 0;
		
		pos.y = middlePos.y;
		// middlePos is the result; pos serves only to measure the angle.
		return middlePos;
	}
	
	Vector3 GetGameOverPosition () 
	{
		// A Loss frames the enemy; any other result frames the player's object.
		GameObject winner = LevelPlayData.levelResult == LEVEL_RESULT.Loss?  targetEnemy : targetObject;
		Vector3 posOffset = Vector3.zero;
		
		if (winner == null)
			return posOffset;
		
		// The offset is 6 forward and 1 left in the winner's facing. Its height is replaced by the
		// winner's height plus 1 rather than rotated.
		posOffset= winner.transform.rotation*(Vector3.forward*6f+ Vector3.left*1f);
		posOffset.y = winner.transform.position.y+1f;

		return posOffset;
	}

	public override bool ZoomIn()
	{
		// ZoomIn drives camDelta to 1 at speed 4. It sets isZoomed, which blocks Zoom and
		// InstantMove until a ZoomOut finishes.
		if(isZoomed)
			return false;
		
		zoomSpeed = 4f;
		SetTargetOffsetPosition(0f,0f,0f);
		// The string overload of StopCoroutine stops only coroutines that were started by name, as
		// every UpdateDelta here is, so a new goal replaces the running one.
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
		// Zoom is ignored while a ZoomIn hold is active. A speed of 0 means the default of 4. The
		// coroutine is started only when the object is active, because Unity cannot start one on
		// an inactive object.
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
	/// Steps camDelta by zoomSpeed·deltaTime each frame and then snaps it to exactly `to`. For
	/// example, going from 0 to 1 at speed 4 and 60 fps takes about 15 frames.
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
		
		// The hold is released only when a move ends at or below 0, which is what ZoomOut
		// requests.
		if(isZoomed && to <= 0f)
			isZoomed = false;
	}
	
	public override void InstantMove()
	{
		if(isZoomed)
			return;
		// Snaps t to the camDelta blend of the main and sub poses, shifted by how far the target
		// has moved from initialTargetPos.
		t.position = Vector3.Lerp(mainPos, subPos, camDelta) + (GetTargetPosition() - initialTargetPos); 
		t.rotation = Quaternion.Slerp(mainRot, subRot, camDelta);
	}
	
	void OnDisable()
	{
		// Disabling stops any pending zoom move, which leaves camDelta at its last value, and
		// restores the default speed.
		zoomSpeed = 4f;
		StopCoroutine("UpdateDelta");
	}
}
