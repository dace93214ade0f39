/*
 * A pooled projectile that flies, hits and recycles itself. Init resets the instance, jitters its
 * motion values from ProjectileData, resolves a target and destination point, spawns its flight,
 * hit and destroy effects and works out a lifetime. Each frame Update counts that lifetime down
 * and dispatches on STATE: MOVING runs UpdatePosition, which moves by one of several modes and
 * calls OnHit when a range or distance check passes. HIT runs UpdateHit, which sends the hit and
 * then returns to MOVING or heads for destruction, and DESTROY waits remainTime before
 * RecycleObject hands everything back to Global.ObjectPool. These methods share the timers, speeds
 * and target_ fields, so Init must run before Update, and with followForOwner the owner's AI is
 * carried along and put back on the NavMesh at destroy.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Projectile : MonoBehaviour
{
	/// <summary>
	/// Read by UpdateHit to choose between going back to MOVING and ending the flight; OnHit
	/// rewrites it for piercing, max hit count, chaining and self-hit cases.
	/// </summary>
	private bool hitDestroy = true;
	/// <summary>
	/// AIs already returned by GetAIByInRange when isMultiHit is false, so each of them is hit once
	/// per flight; cleared in Reset.
	/// </summary>
	List<AI> checkList = new List<AI>();
	/// <summary>
	/// Reused buffer that LevelManager.GetTargetAIList refills on every range or retarget search.
	/// </summary>
	List<AI> targetAIList = new List<AI>();

	private HitData hitData = null;
	private ProjectileData data = null;
	private UseSkillDataByProjectile useSkillDataByProj = null;

	GameObject parent = null;
	TargetObject hitter = null;
	TargetObject target_ = null;
	/// <summary>
	/// Set by OnHit for a bounce or chain; UpdateHit moves it into target_ only after the current
	/// hit has been sent.
	/// </summary>
	TargetObject nextTarget = null;
	public ProjectileData Data { get { return data; } }
	public HitData HitData { get { return hitData; } }

	private GameObject projObj = null;
	private GameObject hitObj = null;
	private GameObject destroyObj = null;

	private AudioSource audioSource = null;

	private Vector3 targetPosition;

	public enum STATE
	{
		MOVING,
		HIT,
		DESTROY,
		RECYCLED,
		WAIT_FOR_DESTROY
	}
	public float DestroyTime { get { return destroyTime; } set { destroyTime = value; } }

	private STATE state = STATE.MOVING;
	/// <summary>
	/// Delay counted down by UpdateHit and UpdateDestroy; set to 3 seconds when a hit or destroy
	/// effect has to play out before the next step.
	/// </summary>
	private float remainTime = 0.0f;
	/// <summary>
	/// Seconds of flight since launch or since the last bounce; drives the arc in GetFinalPosition
	/// and the Guided and Snake steering, and is advanced both there and in those branches.
	/// </summary>
	private float pastTime = 0.0f;
	/// <summary>
	/// Lifetime countdown computed in Init; reaching zero in Update forces DESTROY.
	/// </summary>
	private float destroyTime = 0.0f;
	/// <summary>
	/// Cooldown before the next hit is allowed; starts at data.hitDelay and grows after each hit in
	/// UpdateHit.
	/// </summary>
	private float hitIntervalTime = 0.0f;
	/// <summary>
	/// Window in which hits count; every hit check requires it to be still at or above zero.
	/// </summary>
	private float hitMaintainTime = 0.0f;
	private float stayTime = 0.0f;
	/// <summary>
	/// Scratch value that GetFinalPosition recomputes for both the vertical arc and the sideways
	/// curve.
	/// </summary>
	private float gravity = 0.0f;
	private float speed = 0.0f;
	private float accel = 0.0f;
	private float jerk = 0.0f;
	private float maxAccel = 0.0f;
	private float maxSpeed = 0.0f;
	private float hitStayTime = 0.0f;
	/// <summary>
	/// Height above the target's base that the arc aims for, chosen in Init from targetDestPos.
	/// </summary>
	private float addY = 0.0f;
	private float xVelocity = 0.0f;
	private float yVelocity = 0.0f;
	private float targetHeight = 0.0f;
	/// <summary>
	/// Launch height, held as the flight height for Fix destinations without yVelocity.
	/// </summary>
	private float fixedY = 0.0f;

	bool selfHitDestroy = false;

	int hitCount = 0;

	/// <summary>
	/// Path position before GetFinalPosition adds the arc and sideways offset; in the straight and
	/// default modes it advances on its own, so the displayed offsets never feed into the next
	/// step.
	/// </summary>
	private Vector3 realPosition;
	private Vector3 initialPosition;
	/// <summary>
	/// Launch right vector, fixed for the flight, along which xVelocity pushes the projectile
	/// sideways.
	/// </summary>
	private Vector3 initialRightVector;
	private bool bStraight = false;
	private float angle = 0.0f;
	private float timeline = 0.0f;
	private Transform transform_ = null;
	
	/// <summary>
	/// Index of the data.posPath waypoint currently being approached.
	/// </summary>
	private int pathIdx = 0;

	/// <summary>
	/// Called from Init so a pooled instance starts each flight in MOVING with zeroed timers and
	/// motion; it also stops and drops any chain lightning effect left from the last flight.
	/// </summary>
	private void Reset()
	{
		SetState(STATE.MOVING);
		remainTime = 0.0f;
		pastTime = 0.0f;
		destroyTime = 0.0f;
		hitMaintainTime = 0.0f;
		hitIntervalTime = 0.0f;
		stayTime = 0.0f;
		gravity = 0.0f;
		speed = 0.0f;
		accel = 0.0f;
		jerk = 0.0f;
		maxAccel = 0.0f;
		maxSpeed = 0.0f;
		hitStayTime = 0.0f;
		addY = 0.0f;
		xVelocity = 0.0f;
		yVelocity = 0.0f;
		targetHeight = 0.0f;
		fixedY = 0.0f;
		hitDestroy = true;
		hitCount = 0;
		bStraight = false;
		angle = 0.0f;
		isHit = false;
		checkList.Clear();
		pathIdx = 0;

		if (chainLightningFx != null)
		{
			chainLightningFx.Stop();
			chainLightningFx = null;
		}
	}
	/// <summary>
	/// The flight effect is spawned only when none is held (RecycleObject clears it), then parented
	/// under transform_ at zero offset with the prefab's rotation and scale and restarted.
	/// </summary>
	private void CreateProjectObject(ProjectileData data)
	{
		if (null == data.Prefab) return;

		if (projObj == null)
		{
			projObj = Global.ObjectPool.SpawnEffect(data.Prefab);
		}

		if (projObj != null)
		{
			projObj.SetTransform(transform_, Vector3.zero, data.Prefab.transform.rotation, data.Prefab.transform.localScale);

			projObj.ResetNcEffectBehaviour();
		}

		// Kept so Init, OnHit, Reset and RecycleObject can drive the chain effect.
		if (data.fxType == PROJECTILE_FXTYPE.ChainFx)
		{
			chainLightningFx = projObj.GetComponent<ChainLightningFx>();
		}
	}
	/// <summary>
	/// Skipped at low quality; a critical hit prefers CriHitPrefab and falls back to HitPrefab. The
	/// effect is spawned inactive, and UpdateHit places and restarts it.
	/// </summary>
	private void CreateHitObject(ProjectileData data)
	{
		if (ConfigUI.IsLowQuality)
			return;

		GameObject prefab = null;
		if (hitData.isCritical)
			prefab = data.CriHitPrefab;

		if (prefab == null)
			prefab = data.HitPrefab;

		hitObj = null;

		if (prefab != null)
		{
			hitObj = Global.ObjectPool.SpawnEffect(prefab, true);
			if (hitObj != null)
			{
				// Ground hits are detached from the projectile so the effect stays where it lands;
				// otherwise it rides along under transform_.
				if (data.hitGround)
					hitObj.SetTransform(null, Vector3.zero, Quaternion.identity, Vector3.one);
				else
					hitObj.SetTransform(transform_, Vector3.zero, prefab.transform.rotation, prefab.transform.localScale);

				hitObj.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Same pattern for the destroy effect, which Update shows when the lifetime runs out.
	/// </summary>
	private void CreateDestroyObject(ProjectileData data)
	{
		if (ConfigUI.IsLowQuality)
			return;

		GameObject prefab = null;
		prefab = data.DestroyPrefab;

		destroyObj = null;

		if (prefab != null)
		{
			destroyObj = Global.ObjectPool.SpawnEffect(prefab, true);
			if (destroyObj != null)
			{
				if (data.hitGround)
					destroyObj.SetTransform(null, Vector3.zero, Quaternion.identity, Vector3.one);
				else
					destroyObj.SetTransform(transform_, Vector3.zero, prefab.transform.rotation, prefab.transform.localScale);

				destroyObj.SetActive(false);
			}
		}
	}

	public Vector3 GetRandomPos(ProjectileData data)
	{
		// Each axis is uniform in plus or minus its rPos value; rPos (1, 0, 2) gives x in [-1, 1],
		// y = 0 and z in [-2, 2].
		return new Vector3(UnityEngine.Random.Range(-1.0f * data.rPos.x, data.rPos.x),
						   UnityEngine.Random.Range(-1.0f * data.rPos.y, data.rPos.y),
						   UnityEngine.Random.Range(-1.0f * data.rPos.z, data.rPos.z));
	}
	public Vector3 GetRandomDestPos(ProjectileData data)
	{
		// Destination jitter built the same way from rDestPos, added to destPos in Init.
		return new Vector3(UnityEngine.Random.Range(-1.0f * data.rDestPos.x, data.rDestPos.x),
							UnityEngine.Random.Range(-1.0f * data.rDestPos.y, data.rDestPos.y),
							UnityEngine.Random.Range(-1.0f * data.rDestPos.z, data.rDestPos.z));
	}

	public void Init(GameObject parent, ProjectileData data, HitData hitData, TargetObject hitter, TargetObject _target, UseSkillDataByProjectile useSkillData)
	{
		// Any missing argument or a hitter without AI returns before Reset, leaving the instance
		// as it was.
		if (parent == null || data == null || hitData == null || hitter.IsNull())
			return;

		AI ai = hitter.ai;
		if (ai == null)
			return;

		Reset();

		this.parent = parent;
		this.transform_ = this.transform;
		this.data = data;
		this.hitData = hitData;
		this.hitter = hitter;
		this.target_ = _target;
		this.useSkillDataByProj = useSkillData;

		timeline = 0.0f;

		stayTime = data.stayTime;
		// Each motion value is jittered once per launch by plus or minus its r-value; speed 10
		// with rSpeed 2 gives a speed between 8 and 12.
		speed = data.speed + UnityEngine.Random.Range(-data.rSpeed, data.rSpeed);
		accel = data.acceleration + UnityEngine.Random.Range(-data.rAccel, data.rAccel);
		jerk = data.jerk + UnityEngine.Random.Range(-data.rJerk, data.rJerk);
		xVelocity = data.xVelocity + UnityEngine.Random.Range(-data.rXVelocity, data.rXVelocity);
		yVelocity = data.yVelocity + UnityEngine.Random.Range(-data.rYVelocity, data.rYVelocity);

		hitDestroy = data.hitDestroy;
		selfHitDestroy = data.selfHitDestroy;

		maxAccel = data.maxAccel;
		maxSpeed = data.maxSpeed;
		bStraight = data.straight;
		angle = data.angle;

		if (data.targetPosition && data.speed == 0.0f)
		{
			// Writes into the ProjectileData object itself, so the new range stays on that object
			// after this flight.
			data.range = hitData.radius;
		}

		if (data.targetType == TARGETTYPE.Player)
		{
			// Player-type projectiles aim at their own hitter.
			target_ = hitter;
		}

		if (target_.IsExist())
		{
			targetHeight = target_.ai.GetHeight();
			targetPosition = target_.transform.position;
		}

		if (data.SetDestByMyPos)
		{
			// The destination is an offset rotated by the hitter's facing. With savedPosition it
			// is the skill manager's fixed point plus an offset turned toward the target, and
			// otherwise it is the target's position read above.
			targetPosition = (Vector3)(hitter.transform.position + hitter.transform.rotation * (data.destPos + GetRandomDestPos(data)));
		}
		else if (data.savedPosition)
		{
			// 스킬 사용시의 내 포지션 기준 스킬게임 오브젝트의 회전값으로 처리 됐기 때문에
			// 여기서는 그냥 처리 안해줌
			if (ai.skillManager != null)
				targetPosition = ai.skillManager.fixedTargetPos;

			if (target_.IsExist())
				targetPosition += (Vector3)(QuaternionWrapper.LookRotation(target_.transform.position - hitter.transform.position) * (data.destPos + GetRandomDestPos(data)));
		}

		// The resolved destination travels with the hit data to whoever receives the hit.
		hitData.fixedTargetPos = targetPosition;
		hitData.dodgeIgnore = data.dodgeIgnore;

		CreateProjectObject(data);
		CreateHitObject(data);
		CreateDestroyObject(data);

		if (!string.IsNullOrEmpty(data.hitSoundName))
		{
			if (audioSource == null)
				audioSource = gameObject.AddComponent<AudioSource>();

			audioSource.minDistance = AudioManager.DEFAULT_MIN_DISTANCE;
		}

		// Both path positions start at the spawn point; the arc and the sideways offset are
		// measured from here.
		realPosition = initialPosition = transform_.position;
		fixedY = initialPosition.y;
		initialRightVector = transform_.right.normalized;

		// Only moving or straight projectiles are turned, and y is flattened so only the yaw
		// changes. ByHitterPos aims from the owner's root, the other case aims from the spawn
		// point, and with no target the projectile takes the owner's facing.
		if (bStraight || speed > 0)
		{
			if (ai.isNoTarget || !target_.IsExist())
				transform_.rotation = ai.GetRootGameObjectTransform().rotation;
			else if (data.straightType == PROJECTILE_STRAIGHT.ByHitterPos)
			{
				Vector3 pos = targetPosition - ai.GetRootGameObjectTransform().position;
				pos.y = 0.0f;
				transform_.rotation = QuaternionWrapper.LookRotation(pos.normalized);
			}
			else
			{
				Vector3 pos = targetPosition - initialPosition;
				pos.y = 0.0f;
				transform_.rotation = QuaternionWrapper.LookRotation(pos.normalized);
			}
		}

		// angle is an extra yaw in degrees added after aiming.
		if (angle != 0.0f)
			transform_.eulerAngles = new Vector3(transform_.eulerAngles.x, transform_.eulerAngles.y + angle, transform_.eulerAngles.z);

		remainTime = 0.0f;
		pastTime = 0.0f;
		hitIntervalTime = data.hitDelay;
		// maintainHit of 0 or less means no end to the hit window. Both timers start together, so
		// hitDelay is added: hitDelay 0.2 with maintainHit 1 allows hits from 0.2 to 1.2 seconds
		// after launch.
		hitMaintainTime = (data.maintainHit > 0 ? data.maintainHit : float.MaxValue) + data.hitDelay;

		if (data.posPath.Length != 0)
		{
			// A path with no time set gets 1000 seconds, since UpdatePosition recycles it when the
			// last waypoint is passed.
			if (data.time == 0)
			{
				destroyTime = 1000.0f;
			}
			else
			{
				destroyTime = data.time;
			}
		}
		else if (data.time == 0)
		{
			// With no time set, the lifetime is estimated from the longer of skill range and
			// distance to the destination, at twice the travel time. With range 8, speed 10 and
			// maxSpeed 12 it is 8/10*2 = 1.6 s, plus max(10,12)/4 = 3 s with accel 4. A maxSpeed
			// of 0 makes the minimum 0 or less, so the flat 10 seconds applies.
			float skillRange = ai.skillManager != null ? ai.skillManager.GetSkillRange(hitData.GetCurrentSkillInfo()) : 0f;
			if ((initialPosition - targetPosition).magnitude > skillRange)
				skillRange = (initialPosition - targetPosition).magnitude;

			float speed = Mathf.Min(this.speed, maxSpeed);

			if (speed <= 0.0f)
				destroyTime = 10.0f;
			else
				destroyTime = skillRange / speed * 2f;

			if (accel != 0.0f)
				destroyTime += Mathf.Abs(Mathf.Max(this.speed, maxSpeed) / accel);

			if (data.jerk != 0.0f)
				destroyTime += Mathf.Abs(Mathf.Max(this.accel, maxAccel) / data.jerk);
		}
		else
		{
			destroyTime = data.time;
		}

		if (data.targetDestPos == PROJECTILE_DESTPOSITION.Middle)
		{
			// Middle aims at half the target's height, Top at its full height and RandomPos
			// anywhere between; other values keep the 0 set by Reset before the rTargetY jitter.
			addY = targetHeight * 0.5f;
		}
		else if (data.targetDestPos == PROJECTILE_DESTPOSITION.Bottom)
		{
			addY = 0;
		}
		else if (data.targetDestPos == PROJECTILE_DESTPOSITION.Top)
		{
			addY = targetHeight;
		}
		else if (data.targetDestPos == PROJECTILE_DESTPOSITION.RandomPos)
		{
			addY = UnityEngine.Random.Range(0.0f, targetHeight);
		}

		addY += UnityEngine.Random.Range(-data.rTargetY, data.rTargetY);

		if (chainLightningFx != null)
		{
			chainLightningFx.Init(hitter, initialPosition);
		}

		// 스킬 프리뷰 시 PROJECTILE 스킬 유지시간 강제 종료
		if (LevelPlayData.IsSkillPreview()) destroyTime = Mathf.Min(Global.constant.SkillPreview_projectileMaxSecond, destroyTime);

		// projectile에 타고 이동하는 경우
		if (IsFollowForOwner())
		{
			// Marks the owner as riding; UpdateFollowForOwner then moves it with the projectile,
			// and SetState(DESTROY) puts it down again.
			hitter.ai.RideOnProjectile = true;
			if (hitter.ai.IsFollowCameraByRideOnProjectile(true))
			{
				PlayerTargetCamera.Instance.TargetObject = this.gameObject;
			}
		}
		// Zero lets Guided steering start on the first frame.
		guidedRetargetDelaytime = 0;
	}
	public bool IsState(STATE _state)
	{
		return state == _state;
	}
	/// <summary>
	/// Only DESTROY has side effects here. It fires a WhenDestroy follow-up skill, which
	/// UseAutoProjectile then clears so it fires once, and ends a ride: the camera goes back to the
	/// owner, the owner is warped onto the NavMesh and the follow-end animation plays or the skill
	/// resets.
	/// </summary>
	public void SetState(STATE _state)
	{
		state = _state;

		if (state == STATE.DESTROY)
		{
			// projectile이 destroy 될때 use 스킬 날림
			if (HasUseSkillDataByProj() &&
				useSkillDataByProj.condition == UseSkillDataByProjectile.Condition.WhenDestroy)
			{
				UseAutoProjectile(ref useSkillDataByProj);
			}

			// projectile에 타고 가서 폭발하는 경우
			if (IsFollowForOwner())
			{
				if (hitter.ai != null && hitter.ai.RideOnProjectile)
				{
					if (hitter.ai.IsFollowCameraByRideOnProjectile(true))
					{
						PlayerTargetCamera.Instance.TargetObject = hitter.ai.GetRootGameObject();
					}

					if (hitter.ai.navAgent != null)
					{
						Vector3 position = this.transform_.position;
						position.y = 0;

						NavMeshHit navMeshHit;
						// Samples within 0.5 units of the projectile's ground point; if that
						// fails, the owner is warped to its own root position.
						if (NavMesh.SamplePosition(position, out navMeshHit, 0.5f, 1))
						{
							position = navMeshHit.position;
							position.y = 0;
						}
						else
						{
							position = hitter.ai.GetRootGameObjectTransform().position;
						}

						hitter.ai.navAgent.enabled = true;

						// navMesh에서 몬스터에 껴서 뛸 수도 있기 때문에 Warp로 안전한 위치로 이동 시켜 준다
						hitter.ai.navAgent.Warp(position);
					}
					hitter.ai.RideOnProjectile = false;

					if (hitter.ai.skillManager != null)
					{
						if (!string.IsNullOrEmpty(data.followEndAni))
							hitter.ai.skillManager.UseSkillWithAniName(data.followEndAni);
						else
							hitter.ai.skillManager.ResetSkill();
					}
				}
			}
		}
	}

	/// <summary>
	/// True only while following is enabled and the hitter is alive with an active root object.
	/// </summary>
	private bool IsFollowForOwner()
	{
		if (data.followForOwner && !hitter.IsDead() && hitter.ai.GetRootGameObject().activeSelf) return true;

		return false;
	}

	void Update()
	{
		// Returning here freezes every timer while time scale is zero.
		if (LevelManager.IsTimeScaleZero())
			return;

		timeline += Time.deltaTime;

		// useSkillAni 체크
		UpdateUseSkillDataByProj();

		// The lifetime countdown pauses only while a hit that will end the flight is being
		// processed (state HIT, isHit and hitDestroy all true).
		if (state != STATE.HIT || !isHit || !hitDestroy)
		{
			if (destroyTime > 0)
			{
				destroyTime -= Time.deltaTime;
				if (destroyTime <= 0)
				{
					SetState(STATE.DESTROY);

					// When a destroy effect exists and the flight effect is still visible, they
					// are swapped and given 3 seconds before UpdateDestroy recycles; otherwise
					// remainTime keeps whatever value it already had.
					if (destroyObj != null && projObj.activeSelf)
					{
						Global.audioMgr.PlaySFX(audioSource, data.hitSoundName);

						projObj.SetActive(false);
						destroyObj.SetActive(true);

						// Ground destroy effects sit at the projectile root, are snapped to the
						// ground and face horizontally away from the hitter.
						if (data.hitGround)
						{
							destroyObj.transform.position = projObj.transform.parent.transform.position;

							destroyObj.transform.localRotation = projObj.transform.parent.transform.localRotation;
							destroyObj.transform.position = LevelManager.Instance.GetGroundPosition(destroyObj.transform.position);

							if (hitter.HasAI())
							{
								Vector3 gap = destroyObj.transform.position - hitter.ai.GetPosition();
								gap.y = 0;

								destroyObj.transform.localRotation = QuaternionWrapper.LookRotation(gap);
							}
						}

						destroyObj.ResetNcEffectBehaviour();

						remainTime = 3.0f;
					}
				}
			}
		}



		// RECYCLED and WAIT_FOR_DESTROY have no case; a waiting projectile stays put until the
		// lifetime countdown above moves it to DESTROY.
		switch (state)
		{
			case STATE.MOVING:
				UpdatePosition();
				break;
			case STATE.HIT:
				UpdateHit();
				break;
			case STATE.DESTROY:
				UpdateDestroy();
				break;
		}
	}

	/// <summary>
	/// While the owner rides, its animation is stopped and its nav agent disabled, and it is placed
	/// on the NavMesh under the projectile when a sample is found within 0.5 units and the level
	/// allows the spot. If the owner died, went inactive or stopped riding, the projectile is
	/// destroyed.
	/// </summary>
	void UpdateFollowForOwner()
	{
		if (data.followForOwner)
		{
			if (state == STATE.MOVING || state == STATE.HIT)
			{
				if (IsFollowForOwner() && hitter.ai.RideOnProjectile)
				{
					Vector3 position = this.transform_.position;
					if (hitter.ai.aniCtrl.IsPlaying())
					{
						hitter.ai.aniCtrl.Stop();
					}
					if (hitter.ai.navAgent != null)
					{
						position.y = 0;

						hitter.ai.navAgent.enabled = false;
						NavMeshHit navMeshHit;
						if (NavMesh.SamplePosition(position, out navMeshHit, 0.5f, 1)
							&& LevelManager.Instance.CanMoveWithDestPos(position))
						{
							NavMeshHit edgeHit;
							if (NavMesh.FindClosestEdge(position, out edgeHit, 1))
							{
								// Within 0.01 of a NavMesh edge the owner is not moved this frame
								// and keeps its last position.
								if (edgeHit.distance < 0.01f)
									return;
							}

							position = navMeshHit.position;
							position.y = 0;

							// NavAgent가 꺼져 있는 상태에서 SetPosition해 줌
							hitter.ai.SetPosition(position);
						}
					}
				}
				else
				{
					SetState(STATE.DESTROY);
				}
			}
		}
	}

	void SetPosition(Vector3 pos)
	{
		transform_.position = pos;
	}

	bool CheckHit(Vector3 targetPosition, Vector3 projectilePosition, float targetRadius, bool changeTarget = false)
	{
		// Hit Delay
		if (hitIntervalTime <= 0 && hitMaintainTime >= 0)
		{
			if (data.selfHitCheck)
			{
				// 모든 방향에 Hit 체크 (자력기같은 경우 rotation 세팅때문에 y축이 높게 설정되면 값이 이상하게 나와 y값 제외함)
				AI ai = GetAIByInRange(data.range, true);
				if (ai != null)
				{
					if (changeTarget)
						target_.Init(ai);

					return true;
				}
			}

			Vector3 pos = projectilePosition;
			Vector3 targetPos = targetPosition;
			targetPos.y = pos.y;

			float sqrMagnitude = (targetPos - pos).sqrMagnitude;

			// Squared horizontal distance is compared with 0.1 plus an unsquared radius; radius
			// 0.5 hits below a squared distance of 0.6, about 0.77 units.
			if (sqrMagnitude < 0.1f + targetRadius)
			{
				return true;
			}
		}

		return false;
	}

	float guidedRetargetDelaytime = 0;

	/// <summary>
	/// Guided steering waits for the time to cover 1.5 ranges plus 0.02 s; range 2 at speed 10
	/// gives 0.32 s, a range of 0 or less counts as 1, and a stopped projectile waits 1 s.
	/// </summary>
	void SetGuidedRetargetDelayTime()
	{
		// 0.02f는 현재 업데이트 계산의 맹점 보완 수치
		float range = data.range > 0 ? data.range : 1f;

		if (speed > 0)
		{
			guidedRetargetDelaytime = (range * 1.5f / speed) + 0.02f;
		}
		else
		{
			guidedRetargetDelaytime = 1f;
		}
	}

	/// <summary>
	/// Timers tick first. stayTime and then hitStayTime can hold the projectile in place while
	/// still allowing hits, and after that jerk feeds accel and accel feeds speed. Exactly one
	/// movement mode then runs, chosen in this order: stationary, straight, path, Guided, Snake,
	/// default homing.
	/// </summary>
	void UpdatePosition()
	{
		//Hit Delay
		if (hitIntervalTime > 0)
		{
			hitIntervalTime -= Time.deltaTime;
		}

		// Remove Hit Check
		if (hitMaintainTime > 0)
		{
			hitMaintainTime -= Time.deltaTime;
		}

		// Stop Time Process
		if (stayTime > 0)
		{
			stayTime -= Time.deltaTime;

			if (data.stayHit && hitIntervalTime <= 0 && hitMaintainTime >= 0 && IsInRange(data.range))
			{
				OnHit();
			}

			return;
		}

		// HitStop Time Process
		if (hitStayTime > 0)
		{
			hitStayTime -= Time.deltaTime;

			if (hitIntervalTime <= 0 && hitMaintainTime >= 0 && IsInRange(data.range))
			{
				OnHit();
			}

			return;
		}

		// Acceleration Process
		if (jerk != 0)
		{
			accel += jerk * Time.deltaTime;

			if (maxAccel != 0)
			{
				// The cap direction follows the sign of data.jerk, so with negative jerk maxAccel
				// is a floor; a maxAccel of 0 means no cap.
				if (data.jerk > 0 && accel > maxAccel)
				{
					accel = maxAccel;
				}
				else if (data.jerk < 0 && accel < maxAccel)
				{
					accel = maxAccel;
				}
			}
		}

		// Speed Process
		if (accel != 0)
		{
			speed += accel * Time.deltaTime;

			// maxSpeed caps only when positive, acting as a floor while decelerating.
			if (maxSpeed > 0)
			{
				if (accel > 0 && speed > maxSpeed)
				{
					speed = maxSpeed;
				}
				else if (accel < 0 && speed < maxSpeed)
				{
					speed = maxSpeed;
				}
			}
		}

		// Move Position
		float frameRate = Mathf.Min(0.1f, Time.deltaTime);

		// data.speed of 0 means a stationary area: the position is not changed, and anything in
		// range is hit.
		if (data.speed == 0)
		{
			UpdateFollowForOwner();

			if (hitIntervalTime <= 0 && hitMaintainTime >= 0 && IsInRange(data.range))
			{
				OnHit();
			}
		}
		else if (bStraight)
		{
			// realPosition advances along the current facing; when multihitWhenStraight is false,
			// checkList limits each AI to one hit.
			Vector3 source = realPosition;
			Vector3 target = realPosition + transform_.forward;
			realPosition = Vector3.MoveTowards(source, target, speed * frameRate);

			Vector3 finalPosition = GetFinalPosition(realPosition);
			SetPosition(finalPosition);
			UpdateFollowForOwner();

			if (hitIntervalTime <= 0 && hitMaintainTime >= 0 && IsInRange(data.range, data.multihitWhenStraight))
			{
				OnHit();
			}
		}
		else if (data.posPath.Length != 0)
		{
			// After the last waypoint the projectile recycles at once, with no destroy effect.
			if (data.posPath.Length == pathIdx)
			{
				RecycleObject();
				return;
			}

			Vector3 source = transform.position;
			Vector3 target = data.posPath[pathIdx];
			Vector3 finalPosition = Vector3.MoveTowards(source, target, speed * frameRate);
			SetPosition(finalPosition);
			UpdateFollowForOwner();

			float distance = Vector3.Distance(source, target);
			// The index advances once the pre-move position is within 1 unit of the waypoint.
			if (distance < 1.0f) pathIdx++;

			if (IsInRange(data.range) && hitIntervalTime <= 0 && hitMaintainTime >= 0)
			{
				OnHit();
			}
		}
		else if (data.moveType == MOVE_TYPE.Guided)
		{
			// On the first frame before any hit, xVelocity adds a starting yaw of
			// xVelocity/speed*90 degrees; 5 at speed 10 turns 45 degrees.
			float velocity = speed * frameRate;

			if (pastTime <= 0.0f)
			{
				if (hitCount <= 0.0f)
				{
					if (xVelocity != 0)
					{
						float temp2 = xVelocity / speed * 90;
						transform_.rotation *= Quaternion.AngleAxis(temp2, Vector3.up);
					}
				}
			}

			guidedRetargetDelaytime -= Time.deltaTime;

			// Steering only runs once the retarget delay has elapsed and the target is active;
			// otherwise the projectile flies straight on.
			if (guidedRetargetDelaytime <= 0 && target_.IsActive())
			{
				Vector3 targetPos = target_.Position;
				targetPos.y = 0;

				Vector3 projectilePos = transform_.position;
				projectilePos.y = 0;

				float distance = Vector3.Distance(targetPos, projectilePos);
				float followRate = 0f;

				// When the target is within one step, the step shrinks to the remaining distance.
				// After 1 s of flight the move direction blends toward the new heading over 4 s;
				// at pastTime 3 followRate is (3-1)/4 = 0.5.
				if (distance < velocity)
				{
					float followTime = 1f;
					float followTimeOffset = 4f;

					if (pastTime > followTime)
					{
						followRate = Mathf.Min(1f, (pastTime - followTime) / followTimeOffset);
					}

					velocity = distance;
				}

				// The turn allowance grows with flight time: the degrees (moveTypeParam +
				// pastTime*360) are scaled by the frame time, converted to radians and capped at
				// MathConst.PI_2.
				float moveTypeParam = Mathf.Min(MathConst.PI_2, 0.017453292f * (data.moveTypeParam + pastTime * 360) * frameRate);

				Vector3 targetDir = targetPos - projectilePos;

				Vector3 projectileDir = transform_.forward;
				projectileDir.y = 0;

				Vector3 finalDir = Vector3.RotateTowards(projectileDir, targetDir, moveTypeParam, velocity);
				finalDir.y = 0;

				transform_.rotation = Quaternion.LookRotation(finalDir);

				if (followRate > 0)
					projectileDir = Vector3.Lerp(projectileDir, finalDir.normalized, followRate);

				// The rotation has already turned, but the step uses the previous flat forward
				// (blended when followRate is set), so movement lags the heading.
				realPosition = transform_.position + projectileDir * velocity;
			}
			else
			{
				Vector3 targetDir = transform_.forward;
				targetDir.y = 0;

				realPosition = transform_.position + transform_.forward * velocity;
			}

			pastTime += Time.deltaTime;

			realPosition = GetFinalPosition(realPosition);
			SetPosition(realPosition);
			UpdateFollowForOwner();

			if (guidedRetargetDelaytime <= 0 && CheckHit(target_.Position, realPosition, target_.NavRadius, true))
			{
				OnHit();
			}
		}
		else if (data.moveType == MOVE_TYPE.Snake)
		{
			// The weight on the current facing starts at speed*0.1 and drops by 3 per second while
			// a target is active. At speed 20 the target direction gets no weight at first, an
			// even share after 0.5 s and all of it after about 0.67 s; without a target the
			// projectile keeps its facing.
			float velocity = speed * frameRate;

			float applyTargetDirPower = 1;

			if (pastTime <= 0.0f)
			{
				if (hitCount <= 0.0f)
				{
					if (xVelocity != 0)
					{
						float temp2 = xVelocity / speed * 90;
						transform_.rotation *= Quaternion.AngleAxis(temp2, Vector3.up);
					}
				}
			}

			Vector3 forward = transform_.forward;
			forward.y = 0;
			Vector3 toPlayerDir = Vector3.Normalize(forward);

			Vector3 toTargetDir = toPlayerDir;

			if (target_.IsActive())
			{
				pastTime += Time.deltaTime;

				applyTargetDirPower = Mathf.Max(speed * 0.1f - pastTime * 3, 0);

				toTargetDir = Vector3.Normalize(target_.Position - transform_.position);
			}
			else
			{
				applyTargetDirPower = 1;
			}

			toPlayerDir.y = 0;
			toTargetDir.y = 0;

			Vector3 calPlayerDir = toPlayerDir * Mathf.Max(0, applyTargetDirPower);
			Vector3 calTargetDir = toTargetDir * Mathf.Max(0, 1 - applyTargetDirPower);

			Vector3 calDir = calPlayerDir + calTargetDir;

			transform_.rotation = QuaternionWrapper.LookRotation(Vector3.Normalize(calDir));

			calPlayerDir += transform_.position;
			calDir += transform_.position;

			// realPosition steps up to velocity toward a point one blended direction ahead of the
			// current transform.
			realPosition = Vector3.MoveTowards(realPosition, calDir, velocity);

			realPosition = GetFinalPosition(realPosition);

			SetPosition(realPosition);
			UpdateFollowForOwner();

			if (CheckHit(target_.Position, realPosition, target_.NavRadius, true))
			{
				OnHit();
			}
		}
		else
		{
			// Default homing moves along the flat plane at the projectile's height toward the
			// target, or toward the saved point; a missing target recycles at once.
			if (target_.IsActive())
			{
				Vector3 source = realPosition;
				Vector3 target = target_.Position;
				Vector3 projectilePosition = transform_.position;

				if (data.savedPosition)
				{
					target = targetPosition;
				}

				target.y = source.y;

				realPosition = Vector3.MoveTowards(source, target, speed * Time.deltaTime);
				Vector3 finalPosition = GetFinalPosition(realPosition);

				SetPosition(finalPosition);
				UpdateFollowForOwner();

				// The hit test uses the position before this step, with zero radius; when there is
				// no hit the projectile faces its movement.
				if (CheckHit(target, source, 0f))
				{
					OnHit();
				}
				else
				{
					Vector3 direction = finalPosition - projectilePosition;

					if (Vector3.zero != direction)
					{
						transform_.rotation = QuaternionWrapper.LookRotation(direction);
					}
				}
			}
			else
			{
				RecycleObject();
			}
		}
	}

	/**
	 * 주어진 실제 위치에 최종 반영값 그중 Y값이 y velocity 값에 따라서 움직이도록 처리
	 */
	Vector3 GetFinalPosition(Vector3 p)
	{
		// The ground path is kept, and y and the sideways offset are derived from it. duration is
		// the horizontal launch-to-target distance divided by speed.
		float py;

		Vector3 initialPositionClone = initialPosition;
		Vector3 targetPos;

		if (target_.IsActive())
		{
			targetPos = target_.Position;
		}
		else
		{
			targetPos = p;
		}

		if (data.savedPosition)
		{
			targetPos = targetPosition;
		}


		float height = targetPos.y + addY;
		initialPositionClone.y = targetPos.y = 0.0f;

		float duration = (targetPos - initialPositionClone).magnitude / speed;

		// pastTime advances on every call, so the arc clock moves whenever a branch asks for a
		// final position.
		pastTime += Time.deltaTime;

		if (data.yVelocity <= 0)
		{
			if (data.targetDestPos == PROJECTILE_DESTPOSITION.Fix)
			{
				py = fixedY;
			}
			else if (duration <= 0)
			{
				py = height;
			}
			else
			{
				// With no yVelocity, height is a linear blend by horizontal progress: launching at
				// y 1 toward height 3, halfway along gives y 2.
				Vector3 tempP = p;
				tempP.y = 0;
				float rate = 1.0f - ((tempP - targetPos).magnitude / (initialPositionClone - targetPos).magnitude);
				py = Mathf.Lerp(initialPosition.y, height, rate);
			}
		}
		else
		{
			float initialHeight = initialPosition.y;

			// gravity is chosen so that y0 + v*t - g*t*t reaches the destination height exactly at
			// t = duration. v 5, duration 1 and equal heights give g 5, peaking 1.25 above the
			// start at t 0.5.
			this.gravity = (yVelocity * duration - (height - initialHeight)) / (duration * duration);

			if (data.targetDestPos == PROJECTILE_DESTPOSITION.Fix)
			{
				py = initialPosition.y;
			}
			else
			{
				py = initialPosition.y + (yVelocity * pastTime - gravity * pastTime * pastTime);
			}
		}

		p.y = py;

		//xVelocity에 대한 최종 위치 계산
		// xVelocity는 따라가기/마지막에 트렌드 변환하면 안됨
		if (!IsSkip_XVelocityFinalRoutine())
		{
			// After the first hit the sideways curve stops. The offset x*t - g*t*t, with g =
			// x/duration, starts and ends at 0 and peaks at x*duration/4: xVelocity 4 with
			// duration 2 is 2 units at t 1. Past the end it is held at 0 instead of swinging back.
			if (!Mathf.Approximately(xVelocity, 0) && hitCount <= 0)
			{
				this.gravity = xVelocity / duration;

				float distance = xVelocity * pastTime - gravity * pastTime * pastTime;

				if (distance * xVelocity < 0) distance = 0;

				Vector3 temp2 = this.initialRightVector * distance;
				p += temp2;
			}
		}
		return p;
	}

	bool IsSkip_XVelocityFinalRoutine()
	{
		// These modes steer their own heading, so the sideways curve would fight them.
		if (data.moveType == MOVE_TYPE.Snake ||
			data.moveType == MOVE_TYPE.Guided)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Set by the first OnHit; Update reads it together with state and hitDestroy.
	/// </summary>
	bool isHit = false;

	void OnHit()
	{
		// isNoHit turns off every hit, including piercing, bounce and chain handling.
		if (data.isNoHit) return;

		// Piercing never ends on a hit. With maxHitCount 3, hits 1 and 2 keep hitDestroy as
		// configured, hit 3 takes its value from maxHitDestroy, and hit 4 and later return before
		// entering HIT.
		if (data.targetType == TARGETTYPE.StraightPiercing)
		{
			hitDestroy = false;
		}
		else if (hitData.maxHitCount != 0)
		{
			if (hitData.maxHitCount <= ++hitCount)
			{
				if (data.maxHitDestroy) hitDestroy = true;
				else hitDestroy = false;

				if (hitData.maxHitCount < hitCount) return;
			}
		}

		if (data.targetType == TARGETTYPE.EnemyToPlayer || data.targetType == TARGETTYPE.EnemyPiercing)
		{
			// On reaching a target other than the hitter, the projectile restarts its arc from
			// here and pauses for hitStayTime, then heads back to the hitter. Piercing negates
			// every motion value so it flies backward, while the other type mirrors its sideways
			// curve.
			if (!target_.Equals(hitter))
			{
				initialPosition = transform_.position;

				nextTarget = hitter;

				targetHeight = target_.ai.GetHeight();

				hitStayTime = data.hitStayTime;

				if (data.targetType == TARGETTYPE.EnemyPiercing)
				{
					accel *= -1.0f;
					speed *= -1.0f;
					jerk *= -1.0f;
					maxAccel *= -1.0f;
					maxSpeed *= -1.0f;
					pastTime = 0.0f;
				}
				else
				{
					xVelocity *= -1.0f;
					pastTime = 0.0f;
				}

				selfHitDestroy = data.selfHitDestroy;
			}
		}
		else if (data.targetType == TARGETTYPE.EnemyToEnemy)
		{
			// Chaining jumps to another target within retargetRange; with none available, this hit
			// ends the flight.
			TargetObject next = GetReTarget(data.retargetRange);

			if (next.IsActive())
			{
				initialPosition = transform_.position;
				hitStayTime = data.hitStayTime;
				nextTarget = next;
				targetHeight = next.ai.GetHeight();
				pastTime = 0.0f;
			}
			else
			{
				hitDestroy = true;
			}
		}

		SetState(STATE.HIT);

		// On the way back, the flight ends within about 0.32 units of the hitter (a squared
		// horizontal distance of 0.1).
		if (selfHitDestroy && target_.Equals(hitter))
		{
			Vector3 pos = transform_.position;
			Vector3 pos2 = target_.Position;
			pos.y = pos2.y = 0.0f;

			if ((pos - pos2).sqrMagnitude < 0.1f)
			{
				hitDestroy = true;
			}
		}

		if (!isHit)
		{
			isHit = true;
		}

		// Adds each hit target to the chain lightning effect.
		if (chainLightningFx != null && target_.IsActive())
		{
			chainLightningFx.AddTarget(target_);
		}
	}

	void UpdateHit()
	{
		// remainTime is usually 0 on a hit, so the hit is handled on the next frame unless an
		// earlier hit set 3 seconds.
		remainTime -= Time.deltaTime;

		if (remainTime <= 0)
		{
			if (data == null) return;
			if (projObj == null) return;
			if (hitData == null) return;


			if (!hitDestroy)
			{
				SetState(STATE.MOVING);
			}
			else
			{
				if (data.destroyCondition == PROJECTILE_DESTROY_CONDITION.WaitForDestroyTime)
				{
					SetState(STATE.WAIT_FOR_DESTROY);
				}
				else
				{
					projObj.SetActive(false);
					SetState(STATE.DESTROY);
				}
			}

			// hitInterval is divided by 30, so 15 adds half a second of cooldown.
			if (hitData.hitInterval > 0)
				hitIntervalTime += hitData.hitInterval / 30f;

			if (hitter.IsNull()) return;
			AI ai = hitter.ai;

			if (ai != null)
			{
				TargetObject target;
				target = new TargetObject();
				// The default target is the projectile's own object, so area hits are centred
				// where the projectile is.
				target.Init(this.gameObject, false, false);

				hitData.SetCollisionCenter(transform_);

				// selfHitCheck and stationary areas with a radius send an area hit. Otherwise an
				// active target is hit directly, unless it is the hitter and self-hits are off,
				// and the radius case is the fallback.
				if (data.selfHitCheck)
				{
					ai.SendHitMessage(hitData, target);
				}
				else if (data.speed == 0 && hitData.radius > 0)
				{
					ai.SendHitMessage(hitData, target);
				}
				else if (target_.IsActive() && (hitData.CanHitSelf() || !target_.Equals(hitter)))
				{
					target.Init(target_.ai);
					ai.SendHitMessage(hitData, target);
				}
				else if (hitData.radius > 0)
				{
					ai.SendHitMessage(hitData, target);
				}

				if (hitData.isCritical && hitter.IsActive())
				{
					ai.aniCtrl.SendEffectSignal("atk_critical", EFFECTSIGNAL_OPTION.None, false, 0);
					ai.aniCtrl.SendSoundSignal("atk_critical");
				}
			}

			if (hitObj != null)
			{
				if (data.hitGround && ai != null)
				{
					hitObj.transform.position = projObj.transform.parent.transform.position;

					hitObj.transform.localRotation = projObj.transform.parent.transform.localRotation;
					hitObj.transform.position = LevelManager.Instance.GetGroundPosition(hitObj.transform.position);

					Vector3 gap = hitObj.transform.position - ai.GetPosition();
					gap.y = 0;

					hitObj.transform.localRotation = QuaternionWrapper.LookRotation(gap);
				}

				hitObj.ResetNcEffectBehaviour();

				// Gives the hit effect 3 seconds to play before UpdateDestroy recycles, except for
				// straight projectiles.
				if (hitDestroy && !bStraight)
					remainTime = 3.0f;
			}

			// The next target takes over only after this hit was sent to the old one.
			if (nextTarget.IsExist())
				target_ = nextTarget;

			Global.audioMgr.PlaySFX(audioSource, data.hitSoundName);
		}
	}

	/// <summary>
	/// Recycles once the remaining effect time has run out.
	/// </summary>
	void UpdateDestroy()
	{
		remainTime -= Time.deltaTime;

		if (remainTime <= 0)
		{
			RecycleObject();
		}
	}

	/// <summary>
	/// Returns the projectile root under its prefab name and each held effect to the pool. It then
	/// clears every reference so the next Init spawns fresh effects.
	/// </summary>
	public void RecycleObject()
	{
		SetState(STATE.RECYCLED);

		Global.ObjectPool.RecycleProjectile(data.Prefab.name, parent);

		if (hitObj != null)
		{
			hitObj.SetActive(false);
			Global.ObjectPool.RecycleEffect(hitObj);
		}

		if (projObj != null)
		{
			Global.ObjectPool.RecycleEffect(projObj);
		}

		if (destroyObj != null)
		{
			destroyObj.SetActive(false);
			Global.ObjectPool.RecycleEffect(destroyObj);
		}

		if (chainLightningFx != null)
		{
			chainLightningFx.Stop();
		}


		chainLightningFx = null;

		hitObj = null;
		projObj = null;
		destroyObj = null;
	}

	/// <summary>
	/// True when GetAIByInRange finds any AI, with the same side effects on target_ and checkList.
	/// </summary>
	public bool IsInRange(float range, bool isMultiHit = true)
	{
		AI ai = GetAIByInRange(range, isMultiHit);
		return (ai != null);
	}

	/// <summary>
	/// Checks live, active targets in list order and returns the first within horizontal range, not
	/// the nearest.
	/// </summary>
	public AI GetAIByInRange(float range, bool isMultiHit = true)
	{
		if (hitter.IsNull()) return null;

		AI ai = hitter.ai;
		if (null == ai) return null;

		LevelManager.Instance.GetTargetAIList(ai, hitData.targetHitType, ref targetAIList);

		for (int i = 0, size = targetAIList.Count; i < size; ++i)
		{
			AI targetAI = targetAIList[i];

			if (targetAI == null) continue;
			if (targetAI.GetRootGameObject().activeSelf == false) continue;
			if (targetAI.IsDead() == true) continue;

			Vector3 gap = GetPosition() - targetAI.GetPosition();

			gap.y = 0;

			float sqrMagnitude = gap.sqrMagnitude;

			PROJECTILE_COLLISION collisionType = targetAI.GetProjectileCollisionType();

			if (collisionType == PROJECTILE_COLLISION.AddNavRadius)
			{
				// The NavRadius is subtracted from the squared distance: a 2.2 gap gives 4.84,
				// less 1 is 3.84, which passes for range 2 (4).
				sqrMagnitude -= targetAI.NavRadius;
			}

			if (sqrMagnitude <= range * range)
			{
				// With no hit radius, each in-range AI examined becomes target_, before the
				// checkList test.
				if (hitData.radius <= 0f) 
					target_.Init(targetAI);

				if (!isMultiHit)
				{
					if (checkList.Contains(targetAI)) continue;
					checkList.Add(targetAI);
					return targetAI;
				}
				else
				{
					return targetAI;
				}
			}
		}

		return null;
	}

	bool IsReTargetIncludeCurrentTarget()
	{
		// Guided projectiles may pick their current target again.
		if (data != null)
		{
			return data.moveType == MOVE_TYPE.Guided;
		}

		return false;
	}

	/// <summary>
	/// Returns an empty TargetObject when nothing qualifies; otherwise it picks a random target in
	/// range or the nearest, skipping gimmicks and, unless Guided, the current target.
	/// </summary>
	TargetObject GetReTarget(float range)
	{
		TargetObject result;
		result = new TargetObject();

		if (hitter.IsNull()) return result;

		AI ai = hitter.ai;
		if (null == ai) return result;

		LevelManager.Instance.GetTargetAIList(ai, hitData.targetHitType, ref targetAIList);

		float maxRelateValue = float.PositiveInfinity;

		if (data.randomReTarget)
		{
			List<int> indecies = new List<int>();

			for (int i = 0, size = targetAIList.Count; i < size; ++i)
			{
				AI targetAI = targetAIList[i];

				if (targetAI == null) continue;
				if (targetAI.CanBeTarget(true, false) == false) continue;
				if (targetAI.IsGimmick() == true) continue;
				if (!IsReTargetIncludeCurrentTarget() && targetAI.GetRootGameObject() == target_.obj) continue;

				float sqrMagnitude = (GetPosition() - targetAI.GetPosition()).sqrMagnitude;

				if (sqrMagnitude <= range * range)
					indecies.Add(i);
			}

			if (indecies.Count > 0)
				result.Init(targetAIList[indecies[UnityEngine.Random.Range(0, indecies.Count)]]);
		}
		else
		{
			for (int i = 0, size = targetAIList.Count; i < size; ++i)
			{
				AI targetAI = targetAIList[i];

				if (targetAI == null) continue;
				if (targetAI.CanBeTarget(true, false) == false) continue;
				if (targetAI.IsGimmick() == true) continue;
				if (!IsReTargetIncludeCurrentTarget() && targetAI.GetRootGameObject() == target_.obj) continue;
				if (targetAI.IsDead() == true) continue;

				float sqrMagnitude = (GetPosition() - targetAI.GetPosition()).sqrMagnitude;

				if (sqrMagnitude <= range * range && maxRelateValue > sqrMagnitude)
				{
					result.Init(targetAI);
					maxRelateValue = sqrMagnitude;
				}
			}
		}

		// Re-picking the same Guided target starts the retarget delay.
		if (data.moveType == MOVE_TYPE.Guided && result.obj == target_.obj)
		{
			// 보다 부드러운 유도를 만들기 위해 
			SetGuidedRetargetDelayTime();
		}

		return result;
	}

	Vector3 GetPosition()
	{
		return base.transform.position;
	}

	/// <summary>
	/// Restarts the effect and sets every trail's time to 0, including inactive children.
	/// </summary>
	void ResetEffect(GameObject gameObj)
	{
		if (gameObj == null) return;

		gameObj.ResetNcEffectBehaviour();

		TrailRenderer[] trails = gameObj.GetComponentsInChildren<TrailRenderer>(true);
		if (trails != null && trails.Length > 0)
		{
			for (int i = 0; i < trails.Length; ++i)
			{
				trails[i].time = 0;
			}
		}
	}

	ChainLightningFx chainLightningFx = null;

	/// <summary>
	/// Editor-only: draws the range and a target marker for the main camera, coloured by whether
	/// the owner is the local player.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	void OnDrawGizmos()
	{
		if (Camera.current.tag != "MainCamera")
			return;

		if (hitData != null && hitData.ai != null && !hitData.ai.IsDead())
		{
			Color skillColor = Color.yellow;
			Color hitColor = new Color(0, 0, 1f, 0.35f);

			//플레이어
			if (hitData.ai.IsMyPlayer())
			{
				skillColor = new Color(1f, 1f, 0, 0.35f);
				hitColor = new Color(0, 0, 1f, 0.35f);
			}
			//몬스터
			else
			{
				skillColor = new Color(0, 1f, 1, 0.35f);
				hitColor = new Color(1f, 0f, 0, 0.35f);
			}

			if (data.range > 0)
			{
				Gizmos.color = skillColor;
				Gizmos.DrawSphere(transform.position, data.range);
			}

			Gizmos.color = hitColor;
			Gizmos.DrawSphere(target_.Position, 0.25f);
		}
	}

	bool HasUseSkillDataByProj()
	{
		if (useSkillDataByProj == null)
			return false;

		return true;
	}

	void UpdateUseSkillDataByProj()
	{
		if (!HasUseSkillDataByProj()) return;
		if (hitter.IsNull()) return;

		// WhenTime fires once timeline, the seconds since Init, reaches conditionParam.
		if (useSkillDataByProj.condition == UseSkillDataByProjectile.Condition.WhenTime &&
			useSkillDataByProj.conditionParam <= timeline)
		{
			UseAutoProjectile(ref useSkillDataByProj);
		}
	}

	/// <summary>
	/// Spawns a follow-up projectile from this transform through the owner's skill manager, with
	/// the skill level when requested and optionally the last target. Nulling the ref clears the
	/// stored data, so it fires once per flight.
	/// </summary>
	void UseAutoProjectile(ref UseSkillDataByProjectile useSkillData)
	{
		if (hitter.IsNull()) return;
		if (hitter.ai.skillManager == null) return;

		int skillLevel = 0;

		if (useSkillData.applySkillLevel && hitData != null)
		{
			skillLevel = SkillData.GetSkillLevel(hitData.skillID);
		}

		hitter.ai.skillManager.CreateProjectileWithAniName(
			useSkillData.useSkillAniName, 
			ProjectileFrom.Projectile, 
			this.transform_, 
			SkillFrom.SkillAutoProjectile, 
			useSkillData.targetType == UseSkillDataByProjectile.Target.LastTarget ? target_.ai : null, 
			skillLevel);

		useSkillData = null;
	}
}
