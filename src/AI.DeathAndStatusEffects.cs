/*
 * Handles a character's death, revival and several status effects for this partial AI class.
 * GotoDie is the entry point: it asks the auto-ability check whether death becomes a revival, then
 * GotoDie_internal zeroes HP, enters the die state and notifies the handler for the current game
 * mode, and the result is broadcast. DestroyCharacter later tears the character down, while
 * SetRevival restores it. The rest covers scale transitions, polymorph model swaps, random
 * basic-attack combos, whether the character can be targeted, and buff-trigger tracking. It relies
 * on per-character state kept across calls: the cached expToAdd, randomComboIndex and
 * randomComboTurn, switchFlag, autoTargetInterval and buffTriggerList.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public partial class AI : MonoBehaviour
{
	/// <summary>
	/// Returns false when there is no buff manager or when a Polymorph or Web buff is active;
	/// otherwise the answer comes from IsMovable.
	/// </summary>
	public bool IsSkillUseable()
	{
		if (buffManager == null)
		{
			return false;
		}
		if (buffManager.IsExist(ABILITY.Polymorph) || buffManager.IsExist(ABILITY.Web))
		{
			return false;
		}
		return IsMovable();
	}

	/// <summary>
	/// Caches the height on first use, with 0 meaning "not yet known". A positive data.height wins;
	/// otherwise the nav agent's height is used. If neither is available the result stays 0 and the
	/// lookup is tried again on the next call.
	/// </summary>
	public float GetHeight()
	{
		if (height == 0f)
		{
			if (data.height > 0f)
			{
				height = data.height;
			}
			else if (navAgent != null)
			{
				height = navAgent.height;
			}
		}
		return height;
	}

	/// <summary>
	/// Tears the character down after death. In alliance mode, players and skill summons also
	/// unload their bundle. Exactly one disposal path runs: characters flagged removeInDieTag hide
	/// their tagged parts and disable this component, ordinary mobs and gimmicks are handed to
	/// DestroyMob, and everything else deactivates its root. Buffs and skill preloads are cleared
	/// afterwards in every case.
	/// </summary>
	public void DestroyCharacter()
	{
		if (LevelPlayData.IsAlliance() && (IsPlayer() || IsSummonMobBySkill()))
		{
			LevelLoader.Instance.UnLoadBundle(CharacterId);
		}
		if (null != dieState)
		{
			dieState.enabled = false;
		}
		if (data.removeInDieTag)
		{
			RemoveInDie();
			// The root object stays active so the body remains visible, but turning this component
			// off stops its own updates and triggers OnDisable.
			base.enabled = false;
		}
		else if ((IsMob() && !IsSummonMobBySkill()) || IsGimmick())
		{
			LevelRoundData.Instance.DestroyMob(this);
		}
		else
		{
			GetRootGameObject().SetActive(false);
		}
		if (buffManager != null)
		{
			buffManager.ClearAllBuff();
		}
		if (skillManager != null)
		{
			skillManager.DestroyPreLoad();
		}
	}

	/// <summary>
	/// Only the direct children of the first Animation found under the root are checked, so deeper
	/// descendants with the tag stay visible. Nothing happens if there is no Animation.
	/// </summary>
	public void RemoveInDie()
	{
		Animation animation = GetRootGameObject().GetComponentInChildren<Animation>();
		if (animation == null)
		{
			return;
		}
		Transform transform = animation.transform;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.CompareTag(Tag.RemoveInDie))
			{
				child.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Rewards are given only when the character is not flagged no-reward, is not a Gimmick and is
	/// not a skill summon. The coin drop is shown on the HUD and recorded as picked up. Experience
	/// is recorded only in modes where IsExp is true.
	/// </summary>
	public void AddScore()
	{
		if (!isNoReward && characterType != CHARACTER_TYPE.Gimmick && !IsSummonMobBySkill())
		{
			if (dropInfoList != null)
			{
				DropInfo dropCoin = DropInfo.GetDropCoin(dropInfoList);
				if (dropCoin != null && dropCoin.itemCount > 0)
				{
					hudText.AddCoin(dropCoin.itemCount);
					LevelPlayData.ItemDrop.Pick(characterId, dropCoin);
				}
			}
			if (LevelPlayData.IsExp())
			{
				LevelPlayData.KillMob(characterId, GetExp());
			}
		}
	}

	/// <summary>
	/// Returns 0 while the character is alive. For a mob, -1 in expToAdd means "not computed": the
	/// first call sets it to 0, then reads Exp from the status data at the mob's level, and the
	/// value is reused afterwards. For non-mobs the stored value is returned unchanged.
	/// </summary>
	private int GetExp()
	{
		if (!IsDead())
		{
			return 0;
		}
		if (expToAdd == -1 && IsMob())
		{
			expToAdd = 0;
			MobData mobData = Global.db.GetMobData(characterId);
			if (mobData != null)
			{
				StatusData statusData = Global.db.GetStatusData(characterType, characterId, 0, mobData.level);
				if (statusData != null)
				{
					expToAdd = statusData.Exp;
				}
			}
		}
		return expToAdd;
	}

	/// <summary>
	/// HP is set to 0 first so every later check in this method already sees the character as dead.
	/// isNoReward is also forced on for regen summons. The reward hooks further down test bNoReward
	/// rather than isNoReward, so they still run for those summons. The revival flag decides
	/// between two paths: keeping the player waiting without control, or running the normal death
	/// handling for the current mode.
	/// </summary>
	private void GotoDie_internal(bool bNoReward, bool revival, AI hitterAI, bool showHitEffect = true)
	{
		SetHP(0);
		isNoReward = bNoReward || (data.regenData != null && data.regenData.isSummon);
		isStriker = false;
		isUnion = false;
		RideOnProjectile = false;
		isDieAndRevival = revival;
		showHitEffectWhenDie = showHitEffect;
		if (LevelPlayData.IsPvP() && IsEnemy())
		{
			LevelPlayData.pvpMode.OnDieEnemy(hitterAI);
		}
		ShowHPBar(false);
		if (null != profileImage)
		{
			profileImage.Die();
		}
		SetState(dieState);
		if (subHitFx != null)
		{
			subHitFx.OnDie();
		}
		if (!bNoReward)
		{
			if (LevelPlayData.IsAlliance())
			{
				LevelPlayData.AllianceMode.OnDieMob(this, hitterAI);
			}
			else if (EnableScore() && (bool)ChainKill.Instance && !IsEqualMobType(MOB_TYPE.SummonByPlayer))
			{
				ChainKill.Instance.OnDie();
			}
		}
		if (revival)
		{
			// During a pending revival, the local player loses its monster target and control. The
			// 3-vs-3 PvP mode is excluded.
			if (IsPlayingPlayer(false) && !LevelPlayData.IsPvp3vs3())
			{
				LevelUIManager.Instance.SetMonsterTarget(TargetObject.NULL);
				LevelManager.Instance.SetControlEnabled(false);
			}
		}
		else if (LevelPlayData.IsPVPBattleWorld())
		{
			if (!IsPvPPlayer())
			{
				RemoteCancelSkill(true);
				SetTargetObject(TargetObject.NULL);
			}
			LevelManager.Instance.OnAIDead(this);
		}
		else if (LevelPlayData.IsPvP())
		{
			// While a replay is playing, a PvP death neither calls OnAIDead nor cancels skills or
			// targets.
			if (!Global.replay.IsPlay)
			{
				if (IsPvPPlayer())
				{
					LevelManager.Instance.OnAIDead(this);
				}
				else
				{
					RemoteCancelSkill(true);
					SetTargetObject(TargetObject.NULL);
				}
			}
		}
		else if (!LevelPlayData.IsMulti())
		{
			LevelManager.Instance.OnAIDead(this);
		}
		LevelUIManager.Instance.OnAIDead(this);
		// A mob that dies before its caution was ever played still fires the EnemyDetected summon
		// condition, so its regen group reacts as though it had been spotted.
		if (!cautionPlayed && data.regenData != null)
		{
			data.regenData.CheckSummonCondition(MobRegenData.SUMMON_CONDITION.EnemyDetected, null);
		}
	}

	/// <summary>
	/// Remote players are ignored, and calls made while the character is already in the die state
	/// do nothing, so duplicate death calls are harmless. A true result from the Die auto-ability
	/// check turns the death into a revival, which is broadcast as a fake death.
	/// </summary>
	public void GotoDie(AI hitterAI, bool bNoReward = false, bool showHitEffect = true)
	{
		if (!isRemotePlayer && !IsDieState())
		{
			bool revival = CheckAutoAbiliby(AUTOABILITY_CONDITION.Die, null, null, false, 0);
			GotoDie_internal(bNoReward, revival, hitterAI, showHitEffect);
			if (revival)
			{
				BroadcastFakeDie();
			}
			else
			{
				BroadcastDie();
			}
		}
	}

	public void GotoRevive(int hp, float waitTime)
	{
		// Acts only when the die state is of type DIE and is actually a Die component; otherwise
		// the revive request is dropped.
		if (dieState != null && dieState.StateType == State.STATETYPE.DIE)
		{
			Die die = dieState as Die;
			if (die != null)
			{
				die.Revive(hp, waitTime);
			}
		}
	}

	public MOB_DEATH_EFFECT GetDeathEffect()
	{
		if (IsMob())
		{
			MobData mobData = Global.db.GetMobData(characterId);
			if (mobData != null)
			{
				return mobData.deathEffect;
			}
		}
		// Non-mobs, and mobs without mob data, fall back to FadeOut.
		return MOB_DEATH_EFFECT.FadeOut;
	}

	/// <summary>
	/// Switches the character controller and nav agent together and, unless told otherwise, sets
	/// IsTargetOff to the opposite. When turning collision off, every living enemy-side AI whose
	/// current target is this character gets an OnTargetDead message. targetAIList is refilled
	/// through ref each time, so its earlier contents are not kept.
	/// </summary>
	public void EnableCollision(bool on, bool withTargetOff = true)
	{
		CharacterController characterController = GetRootGameObject().GetComponent<CharacterController>();
		if (null != characterController)
		{
			characterController.enabled = on;
		}
		if (null != navAgent)
		{
			navAgent.enabled = on;
		}
		if (withTargetOff)
		{
			IsTargetOff = !on;
		}
		if (!on)
		{
			LevelManager.Instance.GetTargetAIList(this, TARGET_HITTYPE.Enemy, ref targetAIList);
			int count = targetAIList.Count;
			for (int i = 0; i < count; i++)
			{
				AI ai = targetAIList[i];
				if (!(ai == null) && !ai.IsDead() && ai.targetObject.ai == this)
				{
					ai.SendMessage("OnTargetDead", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	public void PlaySuccessAnim()
	{
		buffManager.RemoveDots();
		// Prefers the camera variant "succ_cam" when the model has it, otherwise uses "succ".
		// Damage-over-time buffs are removed beforehand so they do not tick during the
		// celebration.
		string aniName = ((!aniCtrl.IsExist("succ_cam")) ? "succ" : "succ_cam");
		if (aniCtrl.PlayWithCheckLoop(aniName, false, false, true, true))
		{
			aniCtrl.StopAllEffects();
			PlayDefaultAniQueued();
		}
	}

	/// <summary>
	/// Unlike PlaySuccessAnim, a successful play here does not queue the default animation
	/// afterwards.
	/// </summary>
	public void PlaySuccessAnimWithAniName(string aniName)
	{
		buffManager.RemoveDots();
		if (aniCtrl.PlayWithCheckLoop(aniName, false, false, true, true))
		{
			aniCtrl.StopAllEffects();
		}
	}

	public void ReverseSummoning()
	{
		PartyIndex.TYPE eType = partyIndex;
		if (!PartyIndex.IsSummoner(partyIndex))
		{
			// When partyIndex is not a summoner slot, the end-summon type is taken from the
			// striker flag: Striker if IsStriker is set, Union otherwise.
			eType = (!IsStriker) ? PartyIndex.TYPE.Union : PartyIndex.TYPE.Striker;
		}
		LevelManager.Instance.summoners.EndSummon(IsEnemy(), eType, characterId, true);
	}

	public void SendMessageToCurrentState(string method)
	{
		if (curState != null)
		{
			curState.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// True only in stage mode, for a player with no target. With bCheckGoToDoor false, AutoPlayOn
	/// must also be on. With it true, auto-play is not required. Example: bCheckGoToDoor false and
	/// AutoPlayOn false gives false.
	/// </summary>
	public bool isGotoNextAutoPoint(bool bCheckGoToDoor = false)
	{
		return LevelPlayData.IsStageGameMode() && IsPlayer() && ((LevelPlayData.AutoPlayOn && !bCheckGoToDoor) || bCheckGoToDoor) && targetObject.IsNull();
	}

	public void StopNavMeshAgent()
	{
		// The enabled and active checks run before Warp. MoveStop is called only when Warp reports
		// success.
		if ((null != navAgent) && navAgent.enabled && navAgent.gameObject.activeSelf && navAgent.Warp(GetPosition()))
		{
			MoveStop();
		}
	}

	public void GotoFright()
	{
		// Runs only when the character is alive and has no immobilising effect other than Fright
		// itself.
		if (!IsDead() && !buffManager.HasUnmovableWithExclude(ABILITY.Fright))
		{
			if (!aniCtrl.IsPlaying("walk"))
			{
				aniCtrl.Play("walk", false);
			}
			// Picks a point on the horizontal plane at a random yaw, data.walkSpeed units from the
			// current position. Example: walkSpeed 3 sends the character toward a point 3 units
			// away in a random direction.
			Vector3 targetPos = GetRootGameObjectTransform().position + Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f) * Vector3.right * data.walkSpeed;
			SetDest(targetPos, SPEED_TYPE.WALK);
		}
	}

	public void StartPolymorph()
	{
		if (IsDead())
		{
			return;
		}
		List<HitBuffInfo> buffList = buffManager.GetBuffList(ABILITY.Polymorph, false, false);
		if (buffList != null)
		{
			// The replacement model is taken from Param1 of the first Polymorph buff in the list.
			string characterPrefabName = Ability.GetCharacterPrefabName(buffList[0].Param1);
			aniCtrl.ChangeModel(characterPrefabName, false, data.effectScale);
		}
	}

	public void StartWebPolymorph()
	{
		if (IsDead())
		{
			return;
		}
		List<HitBuffInfo> buffList = buffManager.GetBuffList(ABILITY.Web, false, false);
		if (buffList != null)
		{
			// Same as StartPolymorph, but reads the model from the first Web buff. EndPolymorph
			// restores the original model in either case.
			string characterPrefabName = Ability.GetCharacterPrefabName(buffList[0].Param1);
			aniCtrl.ChangeModel(characterPrefabName, false, data.effectScale);
		}
	}

	public void EndPolymorph()
	{
		aniCtrl.RestoreModel();
	}

	/// <summary>
	/// All four scale setters record the current local scale as the start point and set the target
	/// to data.scale × ScaleRate on every axis. Example: scale 1.2 and ScaleRate 1.5 give (1.8,
	/// 1.8, 1.8). The Set variants start scaleTimer at 0 and the Reset variants at -1.
	/// </summary>
	public void SetScaleUp(float upScaleRate = 0f)
	{
		scaleTimer = 0f;
		scaleUpRate = upScaleRate;
		fromScale = GetRootGameObjectTransform().localScale;
		toScale = new Vector3(data.scale * ScaleRate, data.scale * ScaleRate, data.scale * ScaleRate);
	}

	public void SetScaleDown(float downScaleRate = 0f)
	{
		scaleTimer = 0f;
		scaleDownRate = downScaleRate;
		fromScale = GetRootGameObjectTransform().localScale;
		toScale = new Vector3(data.scale * ScaleRate, data.scale * ScaleRate, data.scale * ScaleRate);
	}

	public void ResetScaleUp(float upScaleRate = 0f)
	{
		scaleTimer = -1f;
		scaleUpRate = upScaleRate;
		fromScale = GetRootGameObjectTransform().localScale;
		toScale = new Vector3(data.scale * ScaleRate, data.scale * ScaleRate, data.scale * ScaleRate);
	}

	public void ResetScaleDown(float downScaleRate = 0f)
	{
		scaleTimer = -1f;
		scaleDownRate = downScaleRate;
		fromScale = GetRootGameObjectTransform().localScale;
		toScale = new Vector3(data.scale * ScaleRate, data.scale * ScaleRate, data.scale * ScaleRate);
	}

	/// <summary>
	/// Recomputes the nav speed as base speed × status MoveSpeed for the animation that is playing.
	/// Dash is checked before walk. If neither is playing, the speed is left unchanged.
	/// </summary>
	public void ResetSpeed()
	{
		if (aniCtrl.IsPlaying("dash"))
		{
			navAgentSpeed = data.dashSpeed * status_.MoveSpeed;
		}
		else if (aniCtrl.IsPlaying("walk"))
		{
			navAgentSpeed = data.walkSpeed * status_.MoveSpeed;
		}
	}

	public ABILITY isImmuneWithAbilityId(ABILITY buffType)
	{
		if (buffManager != null)
		{
			return buffManager.IsImmuneAgainstAbility(buffType);
		}
		// Without a buff manager no immunity is reported.
		return ABILITY.None;
	}

	public bool IsStatic()
	{
		return data.isStatic;
	}

	/// <summary>
	/// An hp of 0 means full MaxHp. The steps run in order: flags are cleared, collision is
	/// restored (which also clears IsTargetOff), HP is set, the target is dropped, the die state is
	/// disabled, and the character returns to idle. Only an active hero gets the HUD, camera,
	/// effects and temporary invincibility. TransformationBehaviour is notified in every case.
	/// </summary>
	public void SetRevival(bool isActiveHero, int hp = 0, bool resetCooltime = true)
	{
		if (hp == 0)
		{
			hp = status_.MaxHp;
		}
		IsStriker = false;
		IsUnion = false;
		EnableCollision(true);
		UpdateHP(hp, false);
		targetObject.SetNull();
		if (dieState != null)
		{
			dieState.enabled = false;
		}
		GotoIdleState(false);
		isDieAndRevival = false;
		if (resetCooltime)
		{
			skillManager.ResetCooltime();
		}
		if (isActiveHero)
		{
			if (HUDManager.instance != null && (LevelPlayData.IsPvP() || IsPlayingPlayer(false)))
			{
				HUDManager.instance.PlayerRemoveBuffAllIcons();
			}
			if (LevelPlayData.IsPvp3vs3())
			{
				if (HUDManager.instance != null)
				{
					HUDManager.instance.SetClickTagAbleColor(characterId, IsEnemy());
				}
			}
			else if (IsPlayingPlayer(false))
			{
				PlayerTargetCamera.Instance.TargetObject = GetRootGameObject();
				LevelManager.Instance.SetUpdateEnabled(true);
				LevelManager.Instance.SetControlEnabled(true);
			}
			// Re-snaps the nav agent to the character's current position before it moves again.
			navAgent.Warp(GetPosition());
			LevelUIManager.Instance.ShowDustEffect(GetRootGameObjectTransform().position);
			Global.audioMgr.PlaySFX("summon_friend", 0f, false);
			ApplyBattleAbility();
			// Grants invincibility for STAGE_REVIVE_INVINCIBLE_TIME right after revival.
			Ability.Apply(this, ABILITY.Invincible, 0f, 0f, 0f, Global.constant.STAGE_REVIVE_INVINCIBLE_TIME, false, true, true, SKILL_KIND.Normal);
			ShowHPBar(true);
			ShowSkillIconOnPortrait();
		}
		TransformationBehaviour.OnRevival(this);
	}

	public bool IsNoHitMotion(HitData hitData = null)
	{
		// Any one of four sources suppresses the hit reaction: the character's data, the instance
		// flag, riding a projectile, or a buff that matches this hit.
		if (data != null && data.isNoHitMotion)
		{
			return true;
		}
		if (isNoHitMotion)
		{
			return true;
		}
		if (RideOnProjectile)
		{
			return true;
		}
		if (buffManager != null && buffManager.HasHitMotionSkip(hitData))
		{
			return true;
		}
		return false;
	}

	public bool IsForceHitMotionSkip()
	{
		if (buffManager != null && buffManager.HasForceHitMotionSkip())
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Because of Conditional, calls to this method are compiled in only when UNITY_EDITOR is
	/// defined.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	private void LogActivationTime()
	{
		if (!IsDead() && IsMyPlayer() && LevelPlayData.IsTimeRecording())
		{
			Global.test.AddPlayerTestStat_ActivationTime(characterId, Time.deltaTime, GetHP(), status.MaxHp);
		}
	}

	[Conditional("UNITY_EDITOR")]
	private void OnDrawGizmos()
	{
		// Draws only for the main camera and only while a skill is in use. Your own player gets
		// yellow areas with blue hits; everyone else gets cyan areas with red hits.
		if (Camera.current.tag != "MainCamera")
		{
			return;
		}
		SkillInfo usingSkill = skillManager.GetUsingSkill();
		if (usingSkill == null || IsDead())
		{
			return;
		}
		Color areaColor = Color.yellow;
		Color hitColor = Color.cyan;
		Color lineColor = Color.red;
		if (IsMyPlayer())
		{
			areaColor = new Color(1f, 1f, 0f, 0.35f);
			lineColor = new Color(1f, 1f, 0f, 1f);
			hitColor = new Color(0f, 0f, 1f, 0.35f);
		}
		else
		{
			areaColor = new Color(0f, 1f, 1f, 0.35f);
			lineColor = new Color(0f, 1f, 1f, 1f);
			hitColor = new Color(1f, 0f, 0f, 0.35f);
		}
		if (!usingSkill.projectile)
		{
			Vector3 center = GetRootGameObjectTransform().position;
			if (usingSkill.multiTargetType == MULTITARGET_TYPE.Target)
			{
				if (targetObject.obj != null)
				{
					center = targetObject.obj.transform.position;
				}
			}
			else if (usingSkill.multiTargetType == MULTITARGET_TYPE.SavedPosition)
			{
				center = skillManager.fixedTargetPos;
			}
			Gizmos.color = areaColor;
			if (Mathf.Approximately(usingSkill.width, 0f))
			{
				// An angle of 0 or less, or 360 or more, is treated as a full circle and drawn as
				// a sphere shifted by the collision pivot.
				if (usingSkill.angle <= 0f || usingSkill.angle >= 360f)
				{
					center += GetRootGameObjectTransform().rotation * SimpleCollision.GetPivot(usingSkill.collisionPivotZ);
					Gizmos.DrawSphere(center, usingSkill.radius);
				}
				else
				{
					Vector3 pivot = Vector3.zero;
					pivot += SimpleCollision.GetPivot(usingSkill.collisionPivotZ);
					Gizmos.matrix = GetRootGameObjectTransform().localToWorldMatrix;
					Gizmos.color = Color.yellow;
				}
			}
			else
			{
				// A box is drawn when the skill has a width. Its depth is the skill radius, its
				// height is NavRadius, and its centre sits half the radius ahead in local space.
				// Example: radius 4 puts the centre at z = 2, so the box spans z 0 to 4 before the
				// pivot offset.
				float boxHeight = NavRadius;
				Gizmos.matrix = GetRootGameObjectTransform().localToWorldMatrix;
				Vector3 boxCenter = new Vector3(0f, 0f, usingSkill.radius * 0.5f);
				boxCenter += SimpleCollision.GetPivot(usingSkill.collisionPivotZ);
				Gizmos.DrawCube(boxCenter, new Vector3(usingSkill.width, boxHeight, usingSkill.radius));
			}
		}
		Gizmos.color = hitColor;
		List<AI> hittedAIList = GetHittedAIListWithSkillId(SkillFrom.SkillSignal);
		if (hittedAIList != null)
		{
			int count = hittedAIList.Count;
			for (int i = 0; i < count; i++)
			{
				AI hittedAI = hittedAIList[i];
				if (!(hittedAI == null))
				{
					float navRadius = hittedAI.NavRadius;
					// The matrix is reset because the area drawing above may have left it set to
					// the character's local matrix.
					Gizmos.matrix = Matrix4x4.identity;
					Gizmos.DrawSphere(hittedAI.GetRootGameObjectTransform().position, navRadius);
				}
			}
		}
		Gizmos.color = lineColor;
		// A zero fixedTargetPos is treated as "no saved position", so no line is drawn.
		if (skillManager.fixedTargetPos != Vector3.zero)
		{
			if (IsMyPlayer())
			{
				Gizmos.color = new Color(1f, 1f, 0f, 1f);
			}
			else
			{
				Gizmos.color = new Color(0f, 1f, 1f, 1f);
			}
			Gizmos.matrix = Matrix4x4.identity;
			Gizmos.DrawLine(GetRootGameObjectTransform().position, skillManager.fixedTargetPos);
		}
	}

	private void SetRandomCombo()
	{
		// Characters that are neither players nor skill summons lose randomCombo entirely, so
		// GetRandomComboSkillIndex just returns the requested index for them. For everyone else,
		// nextAni is cleared on BASE skills and each combo's skill indices are rebuilt from its
		// comma-separated animation names, in order.
		if (skillManager == null || data.randomCombo == null)
		{
			return;
		}
		if (!IsPlayer() && !IsSummonMobBySkill())
		{
			data.randomCombo = null;
			return;
		}
		int skillCount = skillManager.SkillList.Length;
		for (int i = 0; i < skillCount; i++)
		{
			SkillInfo skillInfo = skillManager.SkillList[i];
			if (skillInfo.Data != null && skillInfo.Data.skillType == SKILL_TYPE.BASE)
			{
				skillInfo.nextAni = string.Empty;
			}
		}
		int comboCount = data.randomCombo.Length;
		for (int j = 0; j < comboCount; j++)
		{
			RandomCombo randomCombo = data.randomCombo[j];
			string[] aniNames = randomCombo.skillAniNames.Split(',');
			if (aniNames != null)
			{
				randomCombo.skillIndexList.Clear();
				int aniCount = aniNames.Length;
				for (int k = 0; k < aniCount; k++)
				{
					int skillIndexFromAniName = skillManager.GetSkillIndexFromAniName(aniNames[k], false);
					randomCombo.skillIndexList.Add(skillIndexFromAniName);
				}
			}
		}
	}

	/// <summary>
	/// A request for a non-BASE skill resets the combo state and returns the requested index. For
	/// BASE skills, an active combo continues to its next turn while its condition holds. When it
	/// cannot continue, a new combo is chosen, always starting at turn 0, and its first skill is
	/// returned. If nothing is valid, the input index is returned.
	/// </summary>
	public int GetRandomComboSkillIndex(int skillIndex, bool applyCoolTime = true)
	{
		if (data.randomCombo != null)
		{
			int comboCount = data.randomCombo.Length;
			if (comboCount != 0 && Extensions.Valid(skillManager.SkillList, skillIndex))
			{
				if (skillManager.SkillList[skillIndex].Data.skillType != SKILL_TYPE.BASE)
				{
					randomComboIndex = -1;
					data.ResetLastComboTurn();
				}
				else
				{
					int nextIndex = 0;
					int nextTurn = 0;
					float conditionValue = 0f;
					bool found = false;
					if (randomComboIndex != -1 && Extensions.Valid(data.randomCombo, randomComboIndex))
					{
						RandomCombo currentCombo = data.randomCombo[randomComboIndex];
						if (currentCombo == null)
						{
							return skillIndex;
						}
						// When the current combo's condition type is INVALID_ABILITY, the first
						// other combo whose condition passes takes over immediately, and the
						// random roll is skipped.
						if (currentCombo.conditon == RandomCombo.CONDITIONTYPE.INVALID_ABILITY)
						{
							for (int i = 0; i < comboCount; i++)
							{
								RandomCombo combo = data.randomCombo[i];
								if (combo != null && combo.conditon != RandomCombo.CONDITIONTYPE.INVALID_ABILITY && combo.CheckConditon(this, ref conditionValue, true))
								{
									nextIndex = i;
									found = true;
									break;
								}
							}
						}
						if (!found && currentCombo.CheckConditon(this, ref conditionValue, false))
						{
							// The pre-increment changes randomComboTurn even when the bound check
							// fails. In that case the code falls through to reselection, which
							// overwrites the turn.
							if (currentCombo.skillIndexList.Count > ++randomComboTurn && Extensions.Valid(currentCombo.skillIndexList, randomComboTurn))
							{
								if (applyCoolTime)
								{
									currentCombo.SetCoolTime(this);
									currentCombo.SetLastComboData(randomComboTurn);
								}
								return currentCombo.skillIndexList[randomComboTurn];
							}
						}
					}
					if (!found)
					{
						// Each combo whose condition passes subtracts its percent from a roll of 0
						// to 99, and the first one to bring the roll to 0 or below is chosen.
						// Example: roll 70 with combos at 50 and 30 gives 20, then -10, so index 1
						// is chosen. If none reaches 0, index 0 is kept.
						int roll = UnityEngine.Random.Range(0, 100);
						for (int j = 0; j < comboCount; j++)
						{
							RandomCombo combo = data.randomCombo[j];
							if (combo != null && combo.CheckConditon(this, ref conditionValue, true))
							{
								roll -= combo.percent;
								if (roll <= 0)
								{
									nextIndex = j;
									break;
								}
							}
						}
					}
					if (data.IsValidRandomCombo(nextIndex, nextTurn))
					{
						randomComboIndex = nextIndex;
						randomComboTurn = nextTurn;
					}
					else
					{
						// An invalid pick falls back to combo 0, turn 0.
						randomComboIndex = 0;
						randomComboTurn = 0;
					}
					if (data.IsValidRandomCombo(randomComboIndex, randomComboTurn))
					{
						if (applyCoolTime)
						{
							data.ResetLastComboTurn();
							data.randomCombo[randomComboIndex].SetCoolTime(this);
							data.randomCombo[randomComboIndex].SetLastComboData(randomComboTurn);
						}
						return data.randomCombo[randomComboIndex].skillIndexList[randomComboTurn];
					}
				}
			}
		}
		return skillIndex;
	}

	public void GoToTarget()
	{
		if ((null != navAgent) && navAgent.enabled)
		{
			TargetObject targetObject = this.targetObject;
			// An active provoke overrides the normal target.
			if (IsProvokeAI(null))
			{
				targetObject = provokeTargetObject;
			}
			SetDest(targetObject.Position, SPEED_TYPE.DASH_ADD);
		}
	}

	public void RotateToTarget()
	{
		TargetObject targetObject = this.targetObject;
		if (IsProvokeAI(null))
		{
			targetObject = provokeTargetObject;
		}
		Vector3 direction = targetObject.Position - GetPosition();
		// The vertical component is zeroed so the character turns only around the vertical axis.
		direction.y = 0f;
		GetRootGameObjectTransform().rotation = QuaternionWrapper.LookRotation(direction.normalized);
	}

	public bool IsEqualTargetAi(AI ai)
	{
		if (targetObject.IsExist())
		{
			return targetObject.ai == ai;
		}
		return false;
	}

	public void StopAni()
	{
		if ((bool)aniCtrl)
		{
			aniCtrl.Stop();
		}
	}

	public bool ExistAni(string ani)
	{
		if ((bool)aniCtrl)
		{
			return aniCtrl.IsExist(ani);
		}
		return false;
	}

	/// <summary>
	/// Resets skills, cooldowns for the tag, buffs and effects, then deactivates the parent object
	/// rather than this component's own object.
	/// </summary>
	public void SetInActiveForPlay()
	{
		IsStriker = false;
		IsUnion = false;
		if (null != skillManager)
		{
			skillManager.ResetSkill();
			skillManager.ResetCooltimeForTag();
		}
		if (null != buffManager)
		{
			buffManager.ClearAllBuff();
		}
		if (null != aniCtrl)
		{
			aniCtrl.StopAllEffects();
		}
		if (base.transform != null && base.transform.parent != null)
		{
			base.transform.parent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Sets or clears bit v of switchFlag. Example: v = 3 gives mask 8, and clearing it from 13
	/// (binary 1101) leaves 5. Clearing a bit that is already 0 does nothing. C# uses only the low
	/// five bits of the shift count, so v = 32 acts like v = 0.
	/// </summary>
	public void SetSwitch(int v, bool on)
	{
		int mask = 1 << v;
		if (on)
		{
			switchFlag |= mask;
			return;
		}
		int masked = switchFlag & mask;
		if (masked == mask)
		{
			switchFlag ^= mask;
		}
	}

	public bool CanBeTarget(bool skipInactiveTarget = true, bool skipTargetOff = false)
	{
		// Checks run in this order: the target-off flag (unless skipped), the two target-off flags
		// in the data, striker or union status in raids, a missing root, an inactive root, and
		// finally death.
		if (!skipTargetOff && isTargetOff)
		{
			return false;
		}
		if (data != null && data.isTargetOffMob)
		{
			return false;
		}
		if (data != null && data.isTargetOffMobLv2)
		{
			return false;
		}
		if (LevelPlayData.IsRaid() && (IsStriker || IsUnion))
		{
			return false;
		}
		GameObject rootGameObject = GetRootGameObject();
		if (rootGameObject == null)
		{
			return false;
		}
		if (!rootGameObject.activeSelf)
		{
			// An inactive root is rejected outright when skipInactiveTarget is true; otherwise
			// TransformationBehaviour decides.
			if (skipInactiveTarget)
			{
				return false;
			}
			if (!TransformationBehaviour.CanBeTarget(this))
			{
				return false;
			}
		}
		if (IsDead())
		{
			return false;
		}
		return true;
	}

	public void ResetAutoTargetInterval()
	{
		autoTargetInterval = 0f;
	}

	/// <summary>
	/// Adds frame time and returns true once the total passes one second, then restarts from 0 and
	/// discards the excess. Example: 0.95 + 0.1 = 1.05, which returns true and resets the total to
	/// 0.
	/// </summary>
	public bool ElapseAutoTargetInterval()
	{
		autoTargetInterval += Time.deltaTime;
		if (autoTargetInterval > 1f)
		{
			autoTargetInterval = 0f;
			return true;
		}
		return false;
	}

	public void OnTargeted()
	{
		// Only characters spawned from regen data react. A trigMaster of -1 means there is no
		// trigger to fire.
		if (data.regenData == null)
		{
			return;
		}
		if (data.trigMaster != -1)
		{
			LevelRoundData.Instance.RegenTrigger(data.trigMaster);
		}
		if (BossHPBar.IsUseAutoChangeNextBossWhenDead())
		{
			// In auto-change mode, this boss takes over the HP bar when no living boss holds it.
			// Otherwise it takes over only if it sorts first among the boss observers; the
			// previous boss then gets its own HP bar and buff icons back.
			if (IsBoss())
			{
				AI linkedAI = LevelUIManager.Instance.bossHPBar.LinkedAI;
				if (linkedAI == null || linkedAI.IsDead())
				{
					LevelUIManager.Instance.ShowBossHPBar(this);
				}
				else if (linkedAI != this)
				{
					List<MobRegenObserver> bossMobRegenObserverList = LevelRoundData.Instance.GetBossMobRegenObserverList(true);
					MobRegenObserver.SortForNextBossHpBar(ref bossMobRegenObserverList, true);
					if (bossMobRegenObserverList.Count > 0 && bossMobRegenObserverList[0].AI_ == this)
					{
						linkedAI.ShowBuffIcon(true);
						linkedAI.AttachHpBar(true, HPBar.Type.MonsterHPBar, true, null);
						LevelUIManager.Instance.ShowBossHPBar(this);
					}
				}
			}
		}
		else if (data.IsUseBossHp && !data.hideHP)
		{
			LevelUIManager.Instance.ShowBossHPBar(this);
		}
	}

	public void OnTargetedCaution()
	{
		// Plays at most once per character because cautionPlayed stays set, and never for players.
		// Gimmicks and bosses skip the visual signal but still fire both summon conditions.
		if (data.displayCautionMark && !cautionPlayed && !IsPlayer())
		{
			cautionPlayed = true;
			if (!IsGimmick() && !IsBoss())
			{
				aniCtrl.SendEffectSignal("caution", EFFECTSIGNAL_OPTION.None, false, 0);
			}
			if (data.regenData != null)
			{
				data.regenData.CheckSummonCondition(MobRegenData.SUMMON_CONDITION.EnemyDetected, null);
				data.regenData.CheckSummonCondition(MobRegenData.SUMMON_CONDITION.EnemyDetectedAndSummonerActive, this);
			}
		}
	}

	public void BuffTriggerEnter(BuffTrigger buffTrigger)
	{
		buffTriggerList.Add(buffTrigger);
	}

	public void BuffTriggerExit(BuffTrigger buffTrigger)
	{
		buffTriggerList.Remove(buffTrigger);
	}

	/// <summary>
	/// Each pass reads element 0, so different triggers are reached only if Exit takes its entry
	/// out of the list. Anything still listed after count passes is reported with an error popup.
	/// </summary>
	private void ClearBuffTrigger()
	{
		int count = buffTriggerList.Count;
		for (int i = 0; i < count; i++)
		{
			buffTriggerList[0].Exit(this);
		}
		if (buffTriggerList.Count > 0)
		{
			Debug.LogErrorPopup("ClearBuffTrigger, buffTriggerList:" + buffTriggerList.Count, base.gameObject);
		}
	}

	/// <summary>
	/// Makes sure any triggers the character is still inside are exited when the component is
	/// disabled, as happens in DestroyCharacter's removeInDie path.
	/// </summary>
	private void OnDisable()
	{
		if (buffTriggerList.Count > 0)
		{
			ClearBuffTrigger();
		}
	}

	/// <summary>
	/// Does nothing when the status data has no battle ability list.
	/// </summary>
	private void CheckStageAbility(AI ai, AUTOABILITY_CONDITION cond)
	{
		if (status_.statusData.battleAbilityList != null)
		{
			status_.statusData.battleAbilityList.ApplyStageAbility(ai, cond);
		}
	}

	/// <summary>
	/// Passes hitData by ref so the stage abilities applied here can change the hit itself.
	/// </summary>
	private void CheckStageAbility(ref HitData hitData, AI ai, StageAbility.TARGET targetType, AUTOABILITY_CONDITION cond)
	{
		if (status_.statusData.battleAbilityList != null)
		{
			status_.statusData.battleAbilityList.ApplyStageAbility(ref hitData, ai, targetType, cond);
		}
	}
}
