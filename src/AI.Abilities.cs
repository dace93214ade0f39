/*
 * Handles the AI's ability side: it routes auto-ability conditions to passive skills, status
 * subtypes, set buffs, striker skills and stage abilities, and keeps the guard point. It also
 * feeds the accumulated-damage counters on skillManager, tracks provoke targets and passes summon
 * commands through. It picks which of a skill's buffs to apply through an ApplyAbilibyDelegate
 * called with an index and a stack count. Most methods read or change the shared skillManager and
 * buffManager. Guard state lives in guardPoint and is reset by SetGuardPoint whenever
 * ComputeGuardPoint finds the guard broken. Provoke state lives in isProvoke and
 * provokeTargetObject, and the buff icon pivot is built lazily into buffIconPivot_.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


public partial class AI : MonoBehaviour {

	/// <summary>
	/// Returns true when a passive skill or a striker skill accepted the condition. The
	/// status-subtype, set-buff and stage-ability checks only cause side effects and never change
	/// the result.
	/// </summary>
	public bool CheckAutoAbiliby(AUTOABILITY_CONDITION cond, AI other = null, HitData hitData = null, bool passive = false, int conditionValue = 0)
	{
		bool bCollaborative = false;

		// UseSkill never reaches the passive skill check. Any other condition that a passive skill
		// accepts makes the result true.
		if(cond != AUTOABILITY_CONDITION.UseSkill)
		{
			//. 액티브 스킬이 Passive때문에 발동되는 것과 일반 Passive 가 StatusSubType을 쓸때 쓰러가는 것을 분리.
			if( skillManager.CheckPassiveSkill(cond, other, hitData, conditionValue) )
			{
				bCollaborative = true;
			}
		}

		// WhenTag skips both the status-subtype and set-buff checks. The passive flag suppresses
		// only the status-subtype one, so set buffs are still checked.
		if(cond != AUTOABILITY_CONDITION.WhenTag)
		{
			if (!passive)		global::StatusSubType.CheckConditionAndApply(cond, this, other);
			ISO8SetBuff.CheckConditionAndApply(cond, this, other);
		}
	
		// The two reflection conditions and HitDebuffDamage skip striker skills. They are also the
		// conditions whose stage abilities run on other below.
		if(cond != AUTOABILITY_CONDITION.IsDamageReflecton
			&& cond != AUTOABILITY_CONDITION.HitDebuffDamage 
			&& cond != AUTOABILITY_CONDITION.IsBuffReflection)
		{
			if(StrikerSkill.CheckCondition(skillManager, cond))
			{
				bCollaborative = true;
			}
		}

		// Conditions not listed here have no stage-ability step. The ref overloads share hitData,
		// so a hitData replaced by one call is the one the next call sees.
		switch(cond)
		{
			case AUTOABILITY_CONDITION.IsDodge:
				{
					// 나로 인해 발동 된것이 판단.

					CheckStageAbility(this, cond);
				}
				break;

			case AUTOABILITY_CONDITION.HitCriticalDamage:
				{
					CheckStageAbility( ref hitData, this, StageAbility.TARGET.None, cond );
				}
				break;

			case AUTOABILITY_CONDITION.HitDamage:
				{
					CheckStageAbility( ref hitData, this, StageAbility.TARGET.None, cond );
				}
				break;

			// These three run the stage abilities on other rather than on this, so other must be
			// non-null for them.
			case AUTOABILITY_CONDITION.IsDamageReflecton:
			case AUTOABILITY_CONDITION.IsBuffReflection:
			case AUTOABILITY_CONDITION.HitDebuffDamage:
				{
					other.CheckStageAbility( other, cond);
				}
				break;

			case AUTOABILITY_CONDITION.StrikeDamage:
				{
					// Checks the hit target's side first, then this AI's own abilities, with the
					// same hitData.
					CheckStageAbility( ref hitData, other, StageAbility.TARGET.HitTarget, cond );
					CheckStageAbility( ref hitData, this, StageAbility.TARGET.None, cond );
				}
				break;

			case AUTOABILITY_CONDITION.IsCritical:
				{
					CheckStageAbility(this, cond);
				}
				break;

			case AUTOABILITY_CONDITION.TargetBuff:
				{
					CheckStageAbility(this, cond);
				}
				break;

			case AUTOABILITY_CONDITION.WhenTag:
				{
					CheckStageAbility(this, cond);
				}
				break;
		}

		return bCollaborative;
	}


	public void ShowBubbleTextWithDelay(float _delay, string _text)
	{
		// The caller's delay is passed through alongside a fixed 2.0f argument.
		BubbleTextManager.Instance.ShowBubbleText(this, _text, 2.0f, _delay);
	}

	public TargetObject GetTargetObject()
	{
		return targetObject;
	}

	/// <summary>
	/// Stops skill coroutines and the move skill, cleans up the skill manager and clears all buffs.
	/// Each manager is skipped when absent.
	/// </summary>
	public void OnClearLevel()
	{
		if (skillManager != null)
		{
			skillManager.StopAllCoroutines();
			skillManager.SetMoveSkill(false);
			skillManager.CleanUp();
		}
		
		if(buffManager != null)
		{
			buffManager.ClearAllBuff();
		}

		if (IsPlayingPlayer(false))
		{
			// A playing player stops riding a projectile, and the camera goes back to its root
			// object.
			RideOnProjectile = false;
			
			PlayerTargetCamera.Instance.TargetObject = GetRootGameObject();
		}

		// Living non-mob AIs keep their current animation playing until it ends instead of being
		// cut off.
		if (!IsMob() && aniCtrl != null && !IsDead())
		{
			aniCtrl.KeepCurrentAnimationUntilEnd();
		}
	}

	/// <summary>
	/// -1 picks a default from context, in priority order: PvP battle world, player, multi-play
	/// boss, boss, and 0 for everything else. A PvP player therefore gets the event value, not the
	/// player default.
	/// </summary>
	public void SetGuardPoint(int point = -1)
	{
		if (point == -1)
		{
			if (LevelPlayData.IsPVPBattleWorld()) guardPoint = Global.constant.EventPvpHeroGuardPoint;
			else if (IsPlayer()) guardPoint = Global.constant.DefaultGuardPoint;
			else if (LevelPlayData.IsMulti() && IsBoss()) guardPoint = Global.constant.MultiBossGuardPoint;
			else if (IsBoss()) guardPoint = Global.constant.BossGuardPoint;
			else guardPoint = 0;
		}
		else
		{ 
			// An explicit point is scaled only for multi-play bosses. With a multiplier of 3, for
			// example, point 100 becomes 300.
			if(LevelPlayData.IsMulti() && IsBoss()) guardPoint = point * Global.constant.MultiBossGuardPointMultiply;
			else guardPoint = point;
		}
	}

	/// <summary>
	/// Returns true while the guard holds. With the guard-break immunity buff it returns true and
	/// changes nothing.
	/// </summary>
	public bool ComputeGuardPoint(int guardDmgPoint = 0 , bool isChangeGuardPoint = true)
	{

		if (buffManager != null && buffManager.HasImmuneGuardBreak())
		{
			return true;
		}

		// A guard point already below zero skips straight to the reset at the end and returns
		// false.
		if (guardPoint >=0 )
		{
			if (isChangeGuardPoint)
			{
				// The Shock buff's second parameter adds to each guard hit. For example,
				// guardPoint 10, damage 8 and Shock 3 give -1, which breaks the guard.
				guardPoint -= (guardDmgPoint + (int)buffManager.GetBuffParam(ABILITY.Shock, PARAM_INDEX._2));
				
				if (guardPoint >= 0) return true;
				
				// The crush display, effect, stun and HitGuardBreak trigger happen only when the
				// guard breaks during an active skill. Either way, control falls through to the
				// reset and false.
				if (skillManager.IsUsingActiveSkill())
				{
					hudText.Crush(IsMyOrPvPPlayer());
					
					aniCtrl.SendEffectSignal("Buff_Guardbreak", EFFECTSIGNAL_OPTION.None, false);
					
					Ability.Apply(this, ABILITY.Stun, 0, 0, 0, Global.constant.GuardCrushStunTime, false, true);
					
					CheckAutoAbiliby(AUTOABILITY_CONDITION.HitGuardBreak, this);
				}
			}
			else
			{
				// Preview mode tests the damage without subtracting it and ignores the Shock
				// bonus.
				return (guardPoint - guardDmgPoint) >= 0;
			}
		}
		
		// A broken guard is refilled to its default for the current context.
		SetGuardPoint();

		return false;
	}

	public void OnAnimationChanged(string endedAniName)
	{
		ResetByAnimationController(endedAniName);
	}

	/// <summary>
	/// Runs on every animation change. It stops the skill effect tied to the ended animation,
	/// clears the no-hit-motion flag and turns CC immunity off.
	/// </summary>
	public void ResetByAnimationController(string endedAniName)
	{
		if (skillManager != null)
		{
			skillManager.StopCurrentSkillEffect(endedAniName);
		}
		
		isNoHitMotion = false;
		
		if(buffManager != null)
		{
			buffManager.OnSignal_CCImmune(false);
		}
	}

	public bool IsFollowCameraByRideOnProjectile(bool checkDead = true)
	{
		// True only for a living playing player outside PvP with checkDead set. With checkDead
		// false the condition can't hold, so the result is false.
		if (this.IsPlayingPlayer(false) && checkDead && !this.IsDead() && (LevelPlayData.IsPvP() == false) )
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Used when characters are swapped. It ends projectile riding, re-enables the nav agent and
	/// makes the AI targetable again.
	/// </summary>
	public void OnTagPlayer(bool isActivePlayer)
	{
		RideOnProjectile = false;
		
		if (navAgent)
		{
			navAgent.enabled = true;
		}

		IsTargetOff = false;
		
		// Only the character being tagged out gets the animation controller's tag handling.
		if (!isActivePlayer && aniCtrl != null)
		{
			aniCtrl.OnTag();
		}

		// The network view is active only in multi-play, and only for the incoming active player.
		isActiveNetView = LevelPlayData.IsMulti() && isActivePlayer;
	}

	private void UpdateRandomComboCoolTime()
	{
		// Skips the update when there is no combo table, and skips null entries inside it.
		if (data.randomCombo == null)
		{
			return;
		}
		
		int count = data.randomCombo.Length; 
		for (int i = 0; i < count; ++i)
		{
			RandomCombo combo = data.randomCombo[i];
			if (combo != null) combo.UpdateCoolTime();
		}
	}

	public float GetDashRange()
	{
		// The PvP battle world adds a constant bonus to the dashRange from data.
		if (LevelPlayData.IsPVPBattleWorld())
			return this.data.dashRange +  Global.constant.EventPvpDashrange;
		
		return this.data.dashRange;
	}

	public void SetOwnerInfo(AI ownerAI)
	{
		// Creates the owner info on first use. A null owner is stored as the owner but leaves the
		// layer unchanged.
		if (ownerInfo == null)
		{
			ownerInfo = new AIOwnerInfo();
		}
		
		ownerInfo.ownerAI = ownerAI;
		
		//주인 layer과 동일하게 넣어준다.
		if (ownerAI != null)
		{
			GameObject ownerRootObject = ownerAI.GetRootGameObject();
			GameObject myRootObject = this.GetRootGameObject();
			if (ownerRootObject != null && myRootObject != null)
			{
				myRootObject.layer = ownerRootObject.layer;
			}
		}
	}

	private void UpdateAccumDamage(ATTACKTYPE attackType, int damage)
	{
		// Both steps add the same damage on their own, so one hit counts twice when a signal
		// window and an accumulate buff are both active.
		UpdateAccumDamageWithSignal(attackType, damage);
		
		//스킬 신호에 의한 누적뎀뿐 아니라 지속능력에 의한 누적뎀도 계산해야함
		UpdateAccumDamageWithAbility(attackType, damage);
	}

	private void UpdateAccumDamageWithSignal(ATTACKTYPE attackType, int damage)
	{
		if (skillManager == null)
		{
			return;
		}
		
		// Counts only while a skill signal has switched accumulation on.
		if (!skillManager.IsOnAccumDamage)
		{
			return;
		}
		
		// The None type adds every hit to both counters. Physical and Energy each add only hits of
		// the matching attack type, and other types add nothing.
		switch (skillManager.AccumDamageType)
		{
			case ATTACKTYPE.None:
			{
				skillManager.AccumDamagePhysic += damage;
				skillManager.AccumDamageEnergy += damage;
			}
			break;
				
			case ATTACKTYPE.Physical:
			{
				if (attackType == ATTACKTYPE.Physical)
				{
					skillManager.AccumDamagePhysic += damage;
				}
			}
			break;
				
			case ATTACKTYPE.Energy:
			{
				if (attackType == ATTACKTYPE.Energy)
				{
					skillManager.AccumDamageEnergy += damage;
				}
			}
			break;
		}
	}

	private void UpdateAccumDamageWithAbility(ATTACKTYPE attackType, int damage)
	{
		if (buffManager == null || skillManager == null)
		{
			return;
		}
		
		// Each accumulate buff adds on its own. The cap is MaxHp times the buff's first parameter
		// and is skipped when zero or less, so that buff has no cap. For example, MaxHp 1000 and
		// 0.5 give a cap of 500, and 480 + 50 becomes 500.
		if (buffManager.IsExist(ABILITY.AccumDamage))
		{
			skillManager.AccumDamagePhysic += damage;
			skillManager.AccumDamageEnergy += damage;
			
			float allMax = this.status.MaxHp * buffManager.GetBuffParam(ABILITY.AccumDamage, PARAM_INDEX._1);
			if (allMax > 0)
			{
				skillManager.AccumDamagePhysic = Mathf.Min(skillManager.AccumDamagePhysic, (int)allMax);
				skillManager.AccumDamageEnergy = Mathf.Min(skillManager.AccumDamageEnergy, (int)allMax);
			}
		}
		
		// Runs after the general buff's cap, so a smaller typed cap can lower the physical counter
		// again.
		if (buffManager.IsExist(ABILITY.AccumDamagePhysical) && attackType == ATTACKTYPE.Physical)
		{
			skillManager.AccumDamagePhysic += damage;
			
			float physicMax = this.status.MaxHp * buffManager.GetBuffParam(ABILITY.AccumDamagePhysical, PARAM_INDEX._1);
			if (physicMax > 0)
			{
				skillManager.AccumDamagePhysic = Mathf.Min(skillManager.AccumDamagePhysic, (int)physicMax);
			}
		}

		if (buffManager.IsExist(ABILITY.AccumDamageEnergy) && attackType == ATTACKTYPE.Energy)
		{
			skillManager.AccumDamageEnergy += damage;
			
			float energyMax = this.status.MaxHp * buffManager.GetBuffParam(ABILITY.AccumDamageEnergy, PARAM_INDEX._1);
			if (energyMax > 0)
			{
				skillManager.AccumDamageEnergy = Mathf.Min(skillManager.AccumDamageEnergy, (int)energyMax);
			}
		}
	}
	
	/// <summary>
	/// Returns false when a manager or the hitter's AI is missing, or when none of the three
	/// pure-damage buffs is present. Otherwise it returns true, even if the attack type matched no
	/// typed buff.
	/// </summary>
	private bool UpdateAccumeDamageWithPureAbility(TargetObject hitterObject, HitData hitData)
	{
		if (buffManager == null || skillManager == null)
		{
			return false;
		}
		
		if (!hitterObject.IsExist() || hitterObject.ai == null)
		{
			return false;
		}
		
		bool existAccumPureDamage = buffManager.IsExist(ABILITY.AccumPureDamage);
		bool existAccumPureDamagePhysical = buffManager.IsExist(ABILITY.AccumPureDamagePhysical);
		bool existAccumPureDamageEnergy = buffManager.IsExist(ABILITY.AccumPureDamageEnergy);
		if (!existAccumPureDamage && !existAccumPureDamagePhysical && !existAccumPureDamageEnergy)
		{
			return false;
		}
		
		ATTACKTYPE attackType = hitData.attackType;
		
		DamageOption option = new DamageOption(DAMAGE_TYPE.PureDamage);
		
		BattleStatus attacker = null;
		
		if (hitterObject.ai == null)
		{
			attacker = new BattleStatus(false);
		}
		else
		{
			attacker = hitterObject.ai.status_;
		}
		
		//피격자 계산전 누적뎀에 적용
		hitterObject.ai.skillManager.ApplyBuffBeforeHitDamage(hitData);
		
		//실제 대미지 구하기
		DamageResult result = BattleFormula.GetDamage(attacker, status_, hitData, option);
		
		StringBuilder sb = null;
		// The editor test player gets the formula log plus the counter states in
		// Global.TestPlayer.accumDamageLogs.
		if (Global.TestPlayer.IsTestPlayerForEditor)
		{
			sb = new StringBuilder(result.log);
		}
		
		if (existAccumPureDamage)
		{
			// The first parameter scales the damage and the second sets the cap as a share of
			// MaxHp. For example, 0.3 × 200 rounds to 60.
			int appliedDamage = Mathf.RoundToInt(buffManager.GetBuffParam(ABILITY.AccumPureDamage, PARAM_INDEX._1) * result.damage);
			skillManager.AccumDamagePhysic += appliedDamage;
			skillManager.AccumDamageEnergy += appliedDamage;
			
			float allMax = this.status.MaxHp * buffManager.GetBuffParam(ABILITY.AccumPureDamage, PARAM_INDEX._2);
			if (allMax > 0)
			{
				skillManager.AccumDamagePhysic = Mathf.Min(skillManager.AccumDamagePhysic, (int)allMax);
				skillManager.AccumDamageEnergy = Mathf.Min(skillManager.AccumDamageEnergy, (int)allMax);
			}
			
			if (sb != null)
			{
				sb.Append("100.누적 데미지:" + ABILITY.AccumPureDamage).Append("\n");
				sb.AppendFormat("AccumDamagePhysic:{0}/{1}", skillManager.AccumDamagePhysic, (int)allMax).Append("\n");
				sb.AppendFormat("AccumDamageEnergy:{0}/{1}", skillManager.AccumDamageEnergy, (int)allMax).Append("\n");
			}
		}
		
		if (existAccumPureDamagePhysical && attackType == ATTACKTYPE.Physical)
		{
			int appliedDamage = Mathf.RoundToInt(buffManager.GetBuffParam(ABILITY.AccumPureDamagePhysical, PARAM_INDEX._1) * result.damage);
			skillManager.AccumDamagePhysic += appliedDamage;
			
			float physicMax = this.status.MaxHp * buffManager.GetBuffParam(ABILITY.AccumPureDamagePhysical, PARAM_INDEX._2);
			if (physicMax > 0)
			{
				skillManager.AccumDamagePhysic = Mathf.Min(skillManager.AccumDamagePhysic, (int)physicMax);
			}
			
			if (sb != null)
			{
				sb.Append("101.누적 데미지:" + ABILITY.AccumPureDamagePhysical).Append("\n");
				sb.AppendFormat("AccumDamagePhysic:{0}/{1}", skillManager.AccumDamagePhysic, (int)physicMax).Append("\n");
			}
		}

		if (existAccumPureDamageEnergy && attackType == ATTACKTYPE.Energy)
		{
			int appliedDamage = Mathf.RoundToInt(buffManager.GetBuffParam(ABILITY.AccumPureDamageEnergy, PARAM_INDEX._1) * result.damage);
			skillManager.AccumDamageEnergy += appliedDamage;
			
			float energyMax = this.status.MaxHp * buffManager.GetBuffParam(ABILITY.AccumPureDamageEnergy, PARAM_INDEX._2);
			if (energyMax > 0)
			{
				skillManager.AccumDamageEnergy = Mathf.Min(skillManager.AccumDamageEnergy, (int)energyMax);
			}
			
			if (sb != null)
			{
				sb.Append("102.누적 데미지:" + ABILITY.AccumPureDamageEnergy).Append("\n");
				sb.AppendFormat("AccumDamageEnergy:{0}/{1}", skillManager.AccumDamageEnergy, (int)energyMax).Append("\n");
			}
		}
		
		if (sb != null)
		{
			Global.TestPlayer.accumDamageLogs = sb.ToString();
		}
		
		return true;
	}

	//1. 누적 가격 데미지
	private void UpdateAccumGiveDamageWithAbility(int damage)
	{
		// Adds damage × rate to AccumGiveDamage, clamps it to AccumGiveDamageMax and truncates the
		// result to int. For example, 90 + 50 × 0.4 = 110, which clamps to a max of 100.
		StringBuilder sb = null;
		try
		{
			if (buffManager == null || skillManager == null)
			{
				return;
			}
			
			bool existAccumGiveDamage = buffManager.IsExist(ABILITY.AccumGiveDamage);
			if (!existAccumGiveDamage)
			{
				return;
			}
			
			float damageRate = buffManager.GetBuffParam(ABILITY.AccumGiveDamage, PARAM_INDEX._1);
			if (Global.TestPlayer.IsTestPlayerForEditor)
			{
				sb = new StringBuilder();
			}
			
			if (existAccumGiveDamage)
			{
				skillManager.AccumGiveDamage = (int)Mathf.Min(skillManager.AccumGiveDamage + damage * damageRate, skillManager.AccumGiveDamageMax);
				if (sb != null)
				{
					sb.Append("104.누적 가격 데미지:" + ABILITY.AccumGiveDamage).Append("\n");
					sb.AppendFormat("AccumGiveDamage:{0}/{1}", skillManager.AccumGiveDamage, skillManager.AccumGiveDamageMax).Append("\n");
				}
			}
		}
		finally
		{
			// Runs on every exit, including early returns, so the log is reset to null whenever
			// nothing was recorded.
			Global.TestPlayer.accumGiveDamageLogs = sb != null ? sb.ToString() : null;
		}
	}

	//2. 취급으로 누적 가격 데미지
	private void UpdateAccumGiveDamageWithPureAbility(TargetObject hitterObject, HitData hitData)
	{
		// Works like the give-damage counter above, but the damage is first recomputed as pure
		// damage through BattleFormula. The clamp is AccumGivePureDamageMax.
		StringBuilder sb = null;
		try
		{
			if (buffManager == null || skillManager == null)
			{
				return;
			}
			
			if (!hitterObject.IsExist() || hitterObject.ai == null)
			{
				return;
			}
			
			bool existAccumGivePureDamage = buffManager.IsExist(ABILITY.AccumGivePureDamage);
			if (!existAccumGivePureDamage)
			{
				return;
			}
			
			ATTACKTYPE attackType = hitData.attackType;
			
			DamageOption damageOption = new DamageOption(DAMAGE_TYPE.PureDamage);
			
			BattleStatus attacker = null;
			
			if (hitterObject.ai == null)
			{
				attacker = new BattleStatus(false);
			}
			else
			{
				attacker = hitterObject.ai.status_;
			}
			
			//피격자 계산전 누적뎀에 적용
			hitterObject.ai.skillManager.ApplyBuffBeforeHitDamage(hitData);
			
			//실제 대미지 구하기
			DamageResult result = BattleFormula.GetDamage(attacker, status_, hitData, damageOption);
			
			if (Global.TestPlayer.IsTestPlayerForEditor)
			{
				sb = new StringBuilder(result.log);
			}
			
			float damageRate = buffManager.GetBuffParam(ABILITY.AccumGivePureDamage, PARAM_INDEX._1);
			if (existAccumGivePureDamage)
			{
				skillManager.AccumGivePureDamage = (int)Mathf.Min(skillManager.AccumGivePureDamage + result.damage * damageRate, skillManager.AccumGivePureDamageMax);
				if (sb != null)
				{
					sb.Append("103.누적 가격 순수 데미지:" + ABILITY.AccumGivePureDamage).Append("\n");
					sb.AppendFormat("AccumGivePureDamage:{0}/{1}", skillManager.AccumGivePureDamage, skillManager.AccumGivePureDamageMax).Append("\n");
				}
			}
		}
		finally
		{
			// Clears or sets the pure give-damage log on every exit path.
			Global.TestPlayer.accumGivePureDamageLogs = sb != null ? sb.ToString() : null;
		}
	}
	
	
	public bool IsSkipDefaultHitEffect()
	{
		//Temp.xml에서 HitSet의 HitEffect이 존재할 경우 기본 HitEffect 이펙트는 사용하지 않도록 한다.
		if (myHitData != null && myHitData.hitEffect != null && myHitData.hitEffect.Prefab != null)
		{
			return true;
		}
		
		return false;
	}

	public Transform GetBoneTransform(string boneName)
	{
		// Returns null when there is no animation controller or effect controller.
		if (aniCtrl != null)
		{
			EffectController effCtrl = aniCtrl.GetEffectController();
			if (effCtrl != null)
			{
				return effCtrl.GetParentTransform(boneName);
			}
		}
		
		return null;
	}

	public PROJECTILE_COLLISION GetProjectileCollisionType()
	{
		if (data != null)
		{
			return data.projCheckType;
		}
		
		// Without data, the legacy collision type is used.
		return PROJECTILE_COLLISION.Lagacy;
	}

	public void SetPosition(Vector3 pos)
	{
		// Moves the root object, not this component's own transform.
		Transform aiRootObjectTransform = this.GetRootGameObjectTransform();
		aiRootObjectTransform.position = pos;
	}
	
	public void SetRotation(Quaternion rot)
	{
		Transform aiRootObjectTransform = this.GetRootGameObjectTransform();
		aiRootObjectTransform.rotation = rot;
	}

	//소환 명령 mob을 소환.
	public AI SummonInstruction(int id, string aiPrefab, string appearAni, int mobGroup, Vector3 destPos, Quaternion destRot)
	{
		// Builds a normal-type regen entry with a fixed 50f and the caller's prefab and group. The
		// appear animation is set on it before the mob is spawned.
		MobRegenData regenData = MobRegenData.MakeMobRegenData(id, MOB_TYPE.Normal, 50f, aiPrefab, mobGroup);
		regenData.appearAni = appearAni;
		
		AI summonedAI = LevelRoundData.Instance.RegenInstanceMob(this, regenData, destPos, destRot);
		
		return summonedAI;
	}

	public void CommandToSummonAI(SkillSummon.Cmd cmdType)
	{
		if (skillManager != null)
		{
			skillManager.CommandToSummonAI(cmdType);
		}
	}

	public bool IsMyOwn(GameObject aiRootGameObject)
	{
		// True only when the object is among this AI's summoned mobs. Without a summon component
		// the result is false.
		if (skillManager != null && skillManager.skillSummon != null )
		{
			if (skillManager.skillSummon.ContainSummonMob(aiRootGameObject))
			{
				return true;
			}
		}
		
		return false;
	}

	public bool IsMyAI(AI target)
	{
		// Besides identity, transformed forms of the same AI count as equal.
		if (target == this) return true;
		return TransformationInfo.IsEqualAI(this, target);
	}

	public AI GetMyOriginAI()
	{
		return TransformationInfo.GetOrigin(this);
	}

	public SUBTYPE_TYPE camps
	{
		get
		{
			// None when there is no status or no subtype; otherwise the subtype's camp.
			if (status == null) return  SUBTYPE_TYPE.None;
			if (status.HasSubType == false) return  SUBTYPE_TYPE.None;
			return status.StatusSubType.SubType.camps;
		}
	}

	//표식도발용 함수
	public void ProvokeTarget(TargetObject target)
	{
		//이미 타겟의 끌림 상태이다. provoking단계로 승격시켜준다.
		if (targetObject.IsNull() == false)
		{
			// An AI that already has a target is flagged as provoked. The provoke target itself is
			// always replaced.
			isProvoke = true;	
		}
		provokeTargetObject = target;
	}
	
	/// <summary>
	/// Tells the caller whether to retarget because of a provoke.
	/// </summary>
	private bool IsRetargetingByProvoke()
	{
		if (buffManager == null)
		{
			return false;
		}
		
		//표식도발 중복 처리
		//retargeting을 호출하지 않으면 표식도발 대상이 활성화 되지 않는다.
		if (isProvoke && provokeTargetObject.IsExist() == false)
		{
			isProvoke = false;
			return true;
		}
		
		//도발이 유효하면 retarget해준다.
		if (provokeTargetObject.IsExist() && buffManager.IsExist(ABILITY.Provoke))
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Requires a provoke target that exists, is alive and active, and a Provoke buff. When ai is
	/// given, it also checks that ai is that target.
	/// </summary>
	public bool IsProvokeAI(AI ai = null)
	{
		if (buffManager == null)
		{
			return false;
		}
		
		if (provokeTargetObject.IsExist() && buffManager.IsExist(ABILITY.Provoke))
		{
			if (provokeTargetObject.IsDead() || provokeTargetObject.IsActive() == false)
			{
				return false;
			}
			
			if (ai != null)
			{
				return provokeTargetObject.Equals(ai);
			}
			
			return true;
		}
		
		return false;
	}

	public bool IsActive()
	{
		// Uses the root object's own activeSelf, so an active object under an inactive parent
		// still counts as active.
		return GetRootGameObject().activeSelf;
	}

	public bool HasAnimationWithSkillId(int skillId)
	{
		// False when the skill id is unknown or the animation controller lacks that skill's clip.
		SkillInfo skillInfo = skillManager.GetSkillInfoWithSkillId(skillId);
		if (skillInfo != null)
		{
			return aniCtrl.HasAnimationClip(skillInfo.aniName);
		}
		
		return false;
	}

	public void SummonMobWithBuffData(HitBuffInfo buffData)
	{
		if (skillManager != null && skillManager.skillSummon != null)
		{
			skillManager.skillSummon.SummonMobWithBuffData(this, buffData);
		}
	}

	public void EndSummonMob(int groupId = -1)
	{
		if (skillManager != null && skillManager.skillSummon != null)
		{
			skillManager.skillSummon.EndSummonMob(groupId);
		}
	}

	/// <summary>
	/// Runs the internal death path with fixed arguments.
	/// </summary>
	public void MultipleAIBattleDie()
	{
		GotoDie_internal(false, false, null, true);
	}

	/// <summary>
	/// Built on first access. It first looks for an existing child named BuffIconPivot, otherwise
	/// creates one under this object.
	/// </summary>
	private BuffIconPivot buffIconPivot
	{
		get
		{
			if (null == buffIconPivot_)
			{
				GameObject buffIconPivotObject = Extensions.FindGameObjectWithName(gameObject, "BuffIconPivot");
				if (buffIconPivotObject != null)
				{
					buffIconPivot_ = buffIconPivotObject.GetComponent<BuffIconPivot>();
					// Init runs here only when the found object already has the component. A found
					// object without one gets it added and initialized further down.
					if (buffIconPivot_ != null)
					{
						buffIconPivot_.Init(this);
					}
				}
				else
				{
					buffIconPivotObject = new GameObject("BuffIconPivot");
					buffIconPivotObject.transform.parent = gameObject.transform;
					
					// Placed at the HP bar's local position, raised by 0.2 when the nickname is
					// shown.
					if (null != hpBar)
					{
						buffIconPivotObject.transform.localPosition = hpBar.transform.localPosition;
						if(showNick) buffIconPivotObject.transform.SetLocalPositionY(hpBar.transform.localPosition.y + 0.2f);
					}
					else // HPBar 없는 경우에 사용하는 BuffIconPivot GameObject는 height + 0.35 정도 위치함.
					{
						buffIconPivotObject.transform.localPosition = new Vector3(0, GetHeight() + 0.35f, 0);
					}
					
					buffIconPivotObject.transform.localScale = Vector3.one;
				}
				
				if (buffIconPivot_ == null)
				{
					buffIconPivot_ = buffIconPivotObject.AddComponent<BuffIconPivot>();
					buffIconPivot_.Init(this);
				}
			}
			
			return buffIconPivot_;
		}
	}


	/// <summary>
	/// Handles the buff-family apply types and returns false for any other type, so the caller can
	/// take another path. Replace modes pass isDeBuff false to select the buff stack list.
	/// </summary>
	public bool ApplyAbilityBuffType(HitData hitData, SkillInfo curSkillInfo, int numBuff, AI.ApplyAbilibyDelegate applyAbilityDelegate)
	{
		if (curSkillInfo.AbilityApplyType == ABILITY_APPLY_TYPE.BUFF_ABILITY_REPLACE)
		{
			ApplyAbilityWithReplace(hitData, curSkillInfo, numBuff, false, applyAbilityDelegate);
			return true;
		}
		
		if (curSkillInfo.AbilityApplyType == ABILITY_APPLY_TYPE.BUFF_REPLACE_SHARE_STACKCOUNT)
		{
			ApplyAbilityWithReplaceShareStackCount(hitData, curSkillInfo, numBuff, false, applyAbilityDelegate);
			return true;
		}
		
		if (curSkillInfo.AbilityApplyType == ABILITY_APPLY_TYPE.BUFF_SERIAL_ORDER)
		{
			ApplyAbilityWithSerial(hitData, numBuff, applyAbilityDelegate);
			return true;
		}
		
		if (curSkillInfo.AbilityApplyType == ABILITY_APPLY_TYPE.BUFF_RANDOM_ORDER)
		{
			ApplyAbilityWithRandom(numBuff, applyAbilityDelegate);
			return true;
		}
		
		if (curSkillInfo.AbilityApplyType == ABILITY_APPLY_TYPE.BUFF_CAMP_ORDER)
		{
			ApplyAbilityWithCamp(numBuff, applyAbilityDelegate);
			return true;
		}
		return false;
	}

	
	/// <summary>
	/// The debuff counterpart of ApplyAbilityBuffType. Serial, random and camp modes behave the
	/// same as for buffs, and replace modes pass isDeBuff true to select the debuff stack list.
	/// </summary>
	public bool ApplyAbilityDebuffType(HitData hitData, SkillInfo curSkillInfo, int numBuff, AI.ApplyAbilibyDelegate applyAbilityDelegate)
	{
		if (curSkillInfo.AbilityApplyType == ABILITY_APPLY_TYPE.DEBUFF_ABILITY_REPLACE)
		{
			ApplyAbilityWithReplace(hitData, curSkillInfo, numBuff, true, applyAbilityDelegate);
			return true;
		}
		
		if (curSkillInfo.AbilityApplyType == ABILITY_APPLY_TYPE.DEBUFF_REPLACE_SHARE_STACKCOUNT)
		{
			ApplyAbilityWithReplaceShareStackCount(hitData, curSkillInfo, numBuff, true, applyAbilityDelegate);
			return true;
		}
		
		if (curSkillInfo.AbilityApplyType == ABILITY_APPLY_TYPE.DEBUFF_SERIAL_ORDER)
		{
			ApplyAbilityWithSerial(hitData, numBuff, applyAbilityDelegate);
			return true;
		}
		if (curSkillInfo.AbilityApplyType == ABILITY_APPLY_TYPE.DEBUFF_RANDOM_ORDER)
		{
			ApplyAbilityWithRandom(numBuff, applyAbilityDelegate);
			return true;
		}
		
		if (curSkillInfo.AbilityApplyType == ABILITY_APPLY_TYPE.DEBUFF_CAMP_ORDER)
		{
			ApplyAbilityWithCamp(numBuff, applyAbilityDelegate);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Needs exactly three entries. Index 1 starts the stack tracker, index 0 applies on each
	/// stacking hit, and index 2 applies when the stack reaches Param1. Any other count does
	/// nothing.
	/// </summary>
	public void ApplyAbilityWithReplace(HitData hitData, SkillInfo curSkillInfo, int numBuff, bool isDeBuff, ApplyAbilibyDelegate ApplyHitBuff)
	{
		if (numBuff != 3) return;
		
		int stackCount = 1;
		bool bReplace = false;
		
		// The tracker is the first stacking buff of this skill in the buff or debuff list.
		HitBuffInfo firstBuff = buffManager.GetFirstBuff(isDeBuff ? ABILITY.ApplyDebuffList_Replace_Stack : ABILITY.ApplyBuffList_Replace_Stack, curSkillInfo.skillId);
		if (firstBuff != null)
		{
			//리플레이스 조건 Param2가 0이면 신호 2개를 한프레임에 보낸 상황 예외처리
			if (firstBuff.Param2 == 0.0f)
			{
				if (hitData.SkillSignalCount == 1)
				{
					//한 프레임에 신호 2개 보낸 경우 같은 신호이면 스택을 추가하지 않는다
					firstBuff.stackCount++;
				}
			}
			else	 //Param2가 0이 아니면 신호갯수* 히트횟수에 따라 스택갯수가 정해짐
			{
				firstBuff.stackCount++;
			}
			
			// With Param1 3 and a tracker starting at 1, the third hit reaches 3. The tracker
			// resets to 0 and is removed, and index 2 then applies with stack 0.
			if (firstBuff.stackCount >= firstBuff.Param1)
			{
				bReplace = true;
				firstBuff.stackCount = 0;
				
				buffManager.RemoveBuff(firstBuff);
			}
			else
			{
				//총 지속시간을 갱신
				if (firstBuff.Param3 == 0.0f)
				{
					// With Param3 0, each stacking hit resets the duration from the second entry's
					// time, so the skill needs at least two entries.
					firstBuff.Time = curSkillInfo.buffList[1].Time;
				}
				
				bool noEffectAndIcon = Ability.NoEffectAndIcon(firstBuff.Type);
				if (firstBuff.IsIconDisplay && noEffectAndIcon == false)
				{
					ShowBuffIcon(firstBuff, true);
				}
			}
			
			stackCount = firstBuff.stackCount;
		}
		
		// On a first hit, index 1 is applied and then index 0 as well, because bReplace is still
		// false.
		if (firstBuff == null)
		{
			ApplyHitBuff(1, stackCount);
		}
		if (bReplace)
		{
			ApplyHitBuff(2, stackCount);
		}
		else
		{
			ApplyHitBuff(0, stackCount);
		}
	}
	
	public void ApplyAbilityWithSerial(HitData hitData, int numBuff, ApplyAbilibyDelegate ApplyHitBuff)
	{
		if (numBuff > 0)
		{
			// Cycles through the entries by signal count. For example, count 4 with 3 entries
			// applies index 1. The stack count is always 0.
			int nApplyIndex = (hitData.SkillSignalCount) % numBuff;
			ApplyHitBuff(nApplyIndex, 0);
		}
	}
	
	public void ApplyAbilityWithRandom(int numBuff, ApplyAbilibyDelegate ApplyHitBuff)
	{
		if (numBuff > 0)
		{
			int nApplyIndex = CommonUtil.GetRandomInt() % numBuff;
			ApplyHitBuff(nApplyIndex, 0);
		}
	}
	
	public void ApplyAbilityWithAll(int numBuff, ApplyAbilibyDelegate ApplyHitBuff)
	{
		// Applies every entry once, in index order, with stack 0.
		for (int i = 0; i < numBuff; ++i)
		{
			ApplyHitBuff(i, 0);
		}
	}
	/// <summary>
	/// Like ApplyAbilityWithReplace, but every stacking buff with the same apply type shares one
	/// stack. The tracker takes the highest stack among them before adding this hit.
	/// </summary>
	public void ApplyAbilityWithReplaceShareStackCount(HitData hitData, SkillInfo curSkillInfo, int numBuff, bool isDeBuff, ApplyAbilibyDelegate ApplyHitBuff)
	{
		if (numBuff != 3)
			return;
		
		int stackCount = 0;    //최신 스택
		bool bReplace = false;
		
		ABILITY abilityType = (isDeBuff ? ABILITY.ApplyDebuffList_Replace_Stack : ABILITY.ApplyBuffList_Replace_Stack);
		
		
		//1번째 배열이 스택 도는중인지 검사
		HitBuffInfo firstBuff = buffManager.GetFirstBuff(abilityType, curSkillInfo.skillId);
		// Starts the tracker with stack 0. If the tracker still can't be found afterwards, nothing
		// else is applied.
		if (firstBuff == null)
		{
			ApplyHitBuff(1, stackCount);
		}
		
		firstBuff = buffManager.GetFirstBuff(abilityType, curSkillInfo.skillId);
		if (firstBuff == null)
		{
			return;
		}
		
		//스택을 공유해야하는 타입 다 찾기
		List<HitBuffInfo> buffs = buffManager.GetBuffList(abilityType);
		List<HitBuffInfo> sameBuffs = new List<HitBuffInfo>();
		foreach (HitBuffInfo buffInfo in buffs)
		{
			if (buffInfo == null)
				continue;
			
			// Each stacking buff's skill is looked up to compare its apply type. Buffs with
			// unknown skill data are ignored.
			SkillData buffSkillData = Global.db.GetSkillData(buffInfo.skillId, curSkillInfo.GetOwnerIsMob());
			if (buffSkillData == null)
				continue;
			
			if (buffSkillData.abilityApplyType == curSkillInfo.AbilityApplyType)
			{
				sameBuffs.Add(buffInfo);
				stackCount = Mathf.Max(stackCount, buffInfo.stackCount);
			}
		}
		
		firstBuff.stackCount = stackCount;
		
		//리플레이스 조건 Param2가 0이면 신호 2개를 한프레임에 보낸 상황 예외처리
		if (firstBuff.Param2 == 0.0f)
		{
			if (hitData.SkillSignalCount == 1)
			{
				//한 프레임에 신호 2개 보낸 경우 같은 신호이면 스택을 추가하지 않는다
				firstBuff.stackCount++;
			}
		}
		else	 //Param2가 0이 아니면 신호갯수* 히트횟수에 따라 스택갯수가 정해짐
		{
			firstBuff.stackCount++;
		}
		
		if (firstBuff.stackCount >= firstBuff.Param1)
		{
			bReplace = true;
			// Reaching the threshold resets and removes every buff sharing the stack, not just the
			// tracker.
			foreach (HitBuffInfo sameBuff in sameBuffs)
			{
				sameBuff.stackCount = 0;
				buffManager.RemoveBuff(sameBuff);
			}
		}
		else
		{
			//총 지속시간을 갱신
			if (firstBuff.Param3 == 0.0f)
			{
				firstBuff.Time = curSkillInfo.buffList[1].Time;
			}
			
			bool noEffectAndIcon = Ability.NoEffectAndIcon(firstBuff.Type);
			if (firstBuff.IsIconDisplay && noEffectAndIcon == false)
			{
				ShowBuffIcon(firstBuff, true);
			}
		}
		
		stackCount = firstBuff.stackCount;
		if (bReplace)
		{
			ApplyHitBuff(2, stackCount);
		}
		else
		{
			ApplyHitBuff(0, stackCount);
		}
	}
	
	public void ApplyAbilityWithCamp(int numBuff, ApplyAbilibyDelegate ApplyHitBuff)
	{
		if (numBuff != 3) return;
		
        // Hero camps get index 0 and villain camps get index 1. Index 2 applies to every camp, so
        // an AI with no camp gets only index 2.
        if (camps == SUBTYPE_TYPE.Camps_Hero) ApplyHitBuff(0, 0);
		if (camps == SUBTYPE_TYPE.Camps_Villain) ApplyHitBuff(1, 0);

		ApplyHitBuff(2, 0);
	}
	
	/// <summary>
	/// Receives the index of the buff entry to apply and the stack count to apply it with. Modes
	/// without stacking pass 0.
	/// </summary>
	public delegate void ApplyAbilibyDelegate(int nItemIndex, int nBuffStackCount);

	
}
