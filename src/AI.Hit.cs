/*
 * Handles everything that happens when this AI is struck, from choosing a retaliation target to
 * applying damage, debuffs and the hit reaction. GotoHitState is the entry point and runs in a
 * fixed order: avoidance (invincibility or dodge), hit effects, barrier, damage (immunity,
 * shields, reflection), hit buffs, the hit state, and finally the hitter's BroadcastGiveDamage.
 * When the hitter is remote, only the auto abilities and effects run, and the rest is skipped. The
 * hit data that was applied is kept in myHitData and the source in myHitterObject, and several
 * steps trigger auto abilities on both the victim and the attacker through CheckAutoAbiliby.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public partial class AI : MonoBehaviour
{
    /// <summary>
    /// Picks a target once this AI has been hit while it has none. Non-player AIs simply switch to
    /// the closest target. Players retarget the hitter only under several conditions: the
    /// auto-attack config must be 0, no virtual pad may be in use, CheckInput must return false,
    /// and the hitter must be active and targetable.
    /// </summary>
    void SetTargetOnHit(TargetObject hitterObject)
    {
        if (IsPlayer())
        {
            // Every one of these conditions must hold, so a player who has any of them set keeps
            // their current target when hit.
            if (ConfigUI.AutoAttackWhenHitted == 0 && !ConfigUI.IsVPad && !InControlDevice.CheckInput())
            {
                if (hitterObject.IsActive())
                {
                    if (hitterObject.ai != null && hitterObject.ai.CanBeTarget() == true)
                    {
						GotoTargetedState(hitterObject);
						if( IsMyPlayer() )
						{
							LevelUIManager.Instance.SetMonsterTarget( targetObject );
						}
                    }
                }
            }
        }
        else{
            // FindClosestTarget(0) may return nothing usable, and the result goes to
            // GotoTargetedState unchecked.
            GotoTargetedState(FindClosestTarget(0));
        }
    }

	public void SetTargetObject()
	{
		SetTargetObject(TargetObject.NULL);
	}

	/// <summary>
	/// In PvP battle worlds, the controlled hero of a party that is not a mob ignores the argument
	/// and takes the level manager's target enemy. Every other unit stores the argument as given.
	/// UI targets are updated only outside PvP.
	/// </summary>
	public void SetTargetObject(TargetObject newTargetObject)
	{
		if( LevelPlayData.IsPVPBattleWorld() )
		{
		    if ( PartyIndex.IsControlHero( partyIndex) == true && IsMob() == false ) 
		    {
		        // The `as` cast yields null if the level manager is not a LevelManagerEvent, and
		        // the next line dereferences it.
		        LevelManagerEvent lm = LevelManager.Instance as LevelManagerEvent;
		        targetObject = lm.GetTargetEnemy();
		    }
		    else 
		    {
		        targetObject = newTargetObject;
		    }
		}
		else 
		{
		    targetObject = newTargetObject;

		    if( IsMyPlayer() )
		    {
		        LevelUIManager.Instance.SetMonsterTarget( targetObject );
		    }
		    else if(LevelPlayData.IsMulti() && IsBoss())
		    {
		        LevelUIManager.Instance.SetTargetToPlayerImages( targetObject );
		    }
		}

		// This checks the argument, not the stored target. A PvP control hero therefore clears
		// autoAttackAfterSkillUse when called with NULL, even though its target came from the
		// level manager.
		if( newTargetObject.IsNull() )
		{
			autoAttackAfterSkillUse = false;
		}
	}

	public void GotoHitState()
	{
		if( hitState != null )
		{
			SetState(hitState);
		}
	}

	/// <summary>
	/// Produces a stagger with no attacker and no damage. It builds a synthetic HitData and stores
	/// it in myHitData before the guard and no-motion checks, so the hit state reads this data even
	/// though no real hit occurred.
	/// </summary>
	public void GotoShock()
	{
		myHitterObject.SetNull();

		HitData hitData = new HitData();

		hitData.damageMul = 0.0f;
		hitData.hitType = HITTYPE.Normal;
		hitData.hitSound = null;
		hitData.isCritical = false;
		hitData.projectile = false;
		hitData.skillIndex = 0;
		hitData.force = 0;
		hitData.multiTargetType = MULTITARGET_TYPE.Target;
		hitData.radius = 0;
		// This guard damage of 10 is the only part of the synthetic hit that does anything. It is
		// fed to ComputeGuardPoint below, and when that returns true the shock is absorbed and the
		// hit state is not entered.
		hitData.guardDmgPoint = 10;

		myHitData = hitData;

		// When IsNoHitMotion(null) is true, the unit keeps its current state and only myHitData
		// and myHitterObject have been changed.
		if( IsNoHitMotion( null ) ) return;

		if(ComputeGuardPoint(hitData.guardDmgPoint, true) == true) return;

		// Disabling the state first and then calling SetState follows the same order HItState uses
		// to enter hitState.
		if( hitState != null )
		{
			hitState.enabled = false;
			SetState( hitState );
		}
	}

	/// <summary>
	/// Returns true when the hit is fully avoided, either through invincibility or through a
	/// successful dodge that the attacker did not cancel. It returns false right away when there is
	/// no hitter AI, so hits with no AI source can never be avoided here.
	/// </summary>
	bool AvoidHit( float dodgeRate, HitData hitData, TargetObject hitterObject, AI hitterAI, bool hasInvincible )
	{
		if( hitterAI == null ) return false;
		// The victim still picks a target even if the hit is then avoided.
		if( targetObject.IsNull() ) SetTargetOnHit(hitterObject);

		// Invincibility always avoids the hit, but buffs of type Cancel carried by the hit are
		// still applied to this unit. All other hit buffs are dropped.
		if (hasInvincible == true)
		{
			if (hitData.hitBuffList != null)
			{
				for (int i = hitData.hitBuffList.Count, j = 0; j < i; j++)
				{
					HitBuffInfo hitBuff = hitData.hitBuffList[j];
					if (hitBuff != null)
					{
						if (hitBuff.Type == ABILITY.Cancel)
						{
							buffManager.AddBuff(hitBuff);
						}
					}
				}
			}
        	return true;
		}

		if( dodgeRate > 0.0f )
		{
			// Random.Range over ints excludes the upper bound, so the roll is 1 to 100. A
			// dodgeRate of 0.25 succeeds on rolls 1 to 25, which is 25 of 100 values, and a rate
			// of 1.0 or more always succeeds.
			bool isDodgeSuccess = Random.Range(1, 101) <= (dodgeRate*100.0f);
			if( isDodgeSuccess && hitterObject.ai != null)
			{
				// check dodge cancel

				float dodgeCancelRate = hitterObject.ai.buffManager.GetBuffParam(ABILITY.DodgeCancelRate, 1);
				// The attacker's DodgeCancelRate buff param is rolled the same way. A cancelled
				// dodge is recorded on hitData and then falls through to return false, so the hit
				// lands as normal.
				hitData.dodgeCancel = Random.Range(1, 101) <= (dodgeCancelRate*100.0f);

				if( hitData.dodgeCancel == true )
				{
					if(hudText != null && hitterObject.ai != null) hudText.DodgeCancel(hitterObject.ai.IsMyOrPvPPlayer());
				}
				else 
				{
					if(hudText != null)
					{
						hudText.Dodge(IsMyOrPvPPlayer());

						if(isNetworkMine == true) BroadcastHudText(HUD_TYPE.Dodge);
					}

					// The IsDodge auto ability fires only for a dodge that was not cancelled. The
					// HUD broadcast goes out only from the network owner.
					CheckAutoAbiliby( AUTOABILITY_CONDITION.IsDodge, hitterAI, null, false, 0);

					return true;
				}
			}
		}

		return false;
	}
    /// <summary>
    /// 防御系のバフを持っているか
    /// </summary>
	bool CheckBarrier( TargetObject hitterObject, HitData hitData )
	{
		// Returns true when at least one barrier buff blocks this hit. Param1 is the number of
		// hits a barrier can block and TempParam1 counts the hits already blocked. Hits that
		// ignore immunity, or that penetrate Barrier, are never blocked, and in those cases no
		// barrier charge is spent.
		if( hitData != null && hitData.IsImmuneIgnored( this, hitterObject ) ) return false;
		if(buffManager == null) return false;
		List<HitBuffInfo> buffs = buffManager.GetBuffList(ABILITY.Barrier);
		if( buffs == null ) return false;

		if( hitData != null && hitData.IsPenetrated(ABILITY.Barrier) ) return false;

		if( targetObject.IsNull() ) SetTargetOnHit(hitterObject);

		bool isBarrier = false;
		// The loop does not stop at the first barrier, so one hit spends a charge on every barrier
		// that still has charges left.
		for( int i = 0; i < buffs.Count; i++ )
		{
			HitBuffInfo hitBuffInfo = buffs[i];
			if (hitBuffInfo == null) { continue; }
			if( hitBuffInfo.Param1 <= hitBuffInfo.TempParam1 )
			{
				continue;
			}

			isBarrier = true;

			if( hudText != null ) hudText.Barrier(IsMyOrPvPPlayer());

			hitBuffInfo.TempParam1++;
			UpdateBuffIcon(hitBuffInfo, true);

			// With Param1 = 3, the third blocked hit raises TempParam1 to 3 and the buff is
			// removed. The loop then continues from the index that RemoveBuffAt returns.
			if( hitBuffInfo.Param1 <= hitBuffInfo.TempParam1 )
			{
				i = buffManager.RemoveBuffAt( ref buffs, i );
			}
		}

		return isBarrier;
	}

	// 返すのはダメージシールドで肩代わりされた値
	int UseShield( ref int damage, HitData hitData)
	{
		// Damage is passed by ref and reduced in place. Shield breaks are checked first, then the
		// shield matching the attack type (energy or physical), and then the generic Shield buffs,
		// which take only what is left over. The return value adds up what each stage reports.
		int useShield = 0;
		useShield += buffManager.CheckShieldBreak(hitData.attackType, ref damage, true); // 必ず当たる
		// Penetrating Shield makes the method return 0 even if CheckShieldBreak already changed
		// damage and reported an absorbed amount.
		if( hitData != null && hitData.IsPenetrated(ABILITY.Shield) ) return 0;
		if( hitData != null) useShield += (hitData.IsAtkTypeEnergy()) ? UseShieldWithShieldType( ref damage, ABILITY.ShieldEnergy, hitData ) : UseShieldWithShieldType( ref damage, ABILITY.ShieldPhysic, hitData );
		if( damage > 0 ) useShield += UseShieldWithShieldType( ref damage, ABILITY.Shield, null );

		return useShield;
	}

	/// <summary>
	/// Each shield buff can absorb up to Param1 × MaxHp in total, and TempParam1 accumulates what
	/// it has absorbed so far. Buffs that are already full are skipped. A buff that still has room
	/// takes the whole remaining damage, so later buffs are only reached through overflow.
	/// </summary>
	int UseShieldWithShieldType( ref int damage, ABILITY shieldType, HitData hitData )
	{
		int useShield = 0;
		List<HitBuffInfo> buffs = buffManager.GetBuffList(shieldType);
		if( buffs != null )
		{
			if( hitData != null && hitData.IsPenetrated(shieldType) ) return 0;
			for( int i = 0; i < buffs.Count; i++)
			{
				HitBuffInfo hitBuffInfo = buffs[i];
				if( (hitBuffInfo.Param1 * (float)this.status_.MaxHp) > hitBuffInfo.TempParam1) 
				{
        			hitBuffInfo.TempParam1 += damage;

					// Overflow example: with MaxHp 1000 and Param1 0.2, the capacity is 200. If
					// 150 has already been absorbed and the hit is 80, TempParam1 becomes 230,
					// damage becomes 30 to pass on, and the buff is removed.
					if( (hitBuffInfo.Param1 * (float)this.status_.MaxHp) <= hitBuffInfo.TempParam1) 
					{
						int shield = (int)(hitBuffInfo.Param1 * (float)this.status_.MaxHp);
						useShield += shield;
						damage = (int)(hitBuffInfo.TempParam1 - shield);

						i = buffManager.RemoveBuffAt( ref buffs, i );
						
					}
					else
					{
						// When the buff can absorb the whole hit, damage drops to 0 and the loop
						// ends, so no further shields are touched.
						useShield += damage;

						hudText.Shield(IsMyOrPvPPlayer());
						damage = 0;
						break;
					}
				}
			}
		}

		return useShield;
	}

	/// <summary>
	/// Returns the total HP to be taken back from the hitter. It combines the chance-based
	/// ReflectByRate buffs with the buffs that GetBuffListForReflect selects for this hit, and
	/// those are always applied. Both lists share a single reflect damage computed from the two
	/// statuses and a single attack limit. The damage argument is not used in the calculation.
	/// </summary>
	int UseReflection( TargetObject hitterObject, HitData hitData, int damage )
	{
		// ダメージ反射
		ABILITY reflectType = ABILITY.None;
		int reflectHpTotal = 0;
		int reflectAtkLimit = 0;
		// 一度だけ計算のはず つまり計算結果が同じのため
		int getReflectDamageCache = -1;
		
		List<HitBuffInfo> buffs = buffManager.GetBuffList(ABILITY.ReflectByRate);
		if ( buffs != null )
		{
			if (reflectAtkLimit <= 0){
				reflectAtkLimit = status.GetAtkLimitByReflectDamage(hitterObject.ai.status, hitData);
			}
			for (int i = 0; i < buffs.Count; i++)
			{
				HitBuffInfo hitBuffInfo = buffs[i];
				if (hitBuffInfo == null) { continue; }
				// Range(0, 101) gives 0 to 100. A Param2 of 0.3 succeeds on rolls 0 to 30, which
				// is 31 of 101 values.
				if (Random.Range(0, 101) <= (int)(hitBuffInfo.Param2 * 100.0f))
				{
					// 一度だけ取得
					if (getReflectDamageCache < 0) { 
						DamageResult dr = BattleFormula.GetDamageByReflect( hitterObject.ai.status, this.status, hitData);
						getReflectDamageCache = dr.damage;
					}
					reflectHpTotal += hitBuffInfo.GetReflectDamage(getReflectDamageCache, reflectAtkLimit);
					reflectType = ABILITY.ReflectByRate;
				}
			}
		}

		buffs = buffManager.GetBuffListForReflect(hitData);
		if( buffs != null )
		{
			// The limit is fetched again only if the first block did not run or produced a value
			// of 0 or less.
			if (reflectAtkLimit <= 0){
				reflectAtkLimit = status.GetAtkLimitByReflectDamage(hitterObject.ai.status, hitData);
			}
			for (int i = 0; i < buffs.Count; i++)
			{
				HitBuffInfo hitBuffInfo = buffs[i];
				if (hitBuffInfo == null) { continue; }
				// 一度だけ取得
				if (getReflectDamageCache < 0) {
					DamageResult dr = BattleFormula.GetDamageByReflect( hitterObject.ai.status, this.status, hitData);
					getReflectDamageCache = dr.damage;
				}
				reflectHpTotal += hitBuffInfo.GetReflectDamage(
						getReflectDamageCache
						, reflectAtkLimit
						);
				// The HUD shows the first reflect type found, and ReflectByRate takes priority
				// because it is checked first.
				if (reflectType == ABILITY.None)
				{
					reflectType = hitBuffInfo.Type;
				}
			}
		}

		if ( reflectHpTotal > 0 && hudText != null) hudText.Reflection(IsMyOrPvPPlayer(), reflectType);

		return reflectHpTotal;
	}
	/// <summary>
	/// Returns the immunity that cancels this hit, or None. The checks run in order: elemental
	/// immunity, ImmuneByRate (unless the hit penetrates it), and then energy or physical immunity
	/// depending on the attack type. A hit that ignores immunity always gets None.
	/// </summary>
	private ABILITY CheckAndUse_ImmuneWithHitData( TargetObject hitterObject, HitData hitData)
	{
		if( hitData != null && buffManager != null )
		{
			if( hitData.IsImmuneIgnored( this, hitterObject ) ) return ABILITY.None;

			ABILITY element = buffManager.GetImmuneType(hitData.GetElement());
			if( buffManager.IsImmuned(element) )
			{
				return element;
			}

			if( hitData == null || !hitData.IsPenetrated(ABILITY.ImmuneByRate) )
			{
				if( buffManager.IsImmuned(ABILITY.ImmuneByRate, hitData) ) 
				{
					return ABILITY.ImmuneByRate;
				}
				if( hitData.IsAtkTypeEnergy() )
				{
					if( buffManager.IsImmuned(ABILITY.ImmuneEnergyDamage, hitData) )
					{
						return ABILITY.ImmuneEnergyDamage;
					}
				}
				else 
				{
					if( buffManager.IsImmuned(ABILITY.ImmunePhysicalDamage, hitData) )
					{
						return ABILITY.ImmunePhysicalDamage;
					}
				}
			}
		}
		return ABILITY.None;
	}

	/// <summary>
	/// Computes the damage dealt after immunity and shields. A barrier leaves it at 0. A hit with
	/// no hitter AI uses a fresh default BattleStatus as the attacker.
	/// </summary>
	int GetDamage(TargetObject hitterObject, HitData hitData, bool isBarrier, out int useShield, ref ABILITY usedImmuneId)
	{
		int damage = 0;
		useShield = 0;

		if( hitData == null ) return damage;
		if( isBarrier ) 
		{
		}
		else 
		{
	        
			DamageResult dr;
			if( hitterObject.ai != null )
			{
				dr = BattleFormula.GetDamage(hitterObject.ai.status_, this.status_, hitData, new DamageOption(DAMAGE_TYPE.Normal));
				if( Global.TestPlayer.IsTestPlayerForEditor ) Global.TestPlayer.LogDamageReport( hitterObject.ai, this, hitData, dr );

			}
			else {
				BattleStatus status = new BattleStatus(false);
				dr = BattleFormula.GetDamage(status, this.status_, hitData, new DamageOption(DAMAGE_TYPE.Normal));
			}

			// Attack-type immunity and elemental or buff immunity both clear hitBuffList, so
			// ProcessHitBuff applies nothing afterwards.
			if( dr.ignoredByAttackType )
			{
				damage = 0;
				hitData.hitBuffList = null;
				if( hudText != null && status_ != null ) hudText.IgnoreDamageByAttackType(IsMyOrPvPPlayer(), status_.ignoreAttackType);
			} else {
				  damage = dr.damage;

				// ダメージをシールド及びその他の防御性能で軽減
				// このダメージで使うと、以後の各種効果が判定に使う各数値（デバフ量）が異なる値になるので注意
				usedImmuneId = this.CheckAndUse_ImmuneWithHitData(hitterObject,hitData);
				if( usedImmuneId != ABILITY.None)
				{
					damage = 0;
					hitData.hitBuffList = null;
					// The immune text is shown only for the first time this hitData is recorded as
					// HitDamage on this unit, so multi-hit skills show it once.
					if( hudText != null && !SkillHitInfoManager.Instance.IsHitted( hitData, this, SkillHitInfo.InfoType.HitDamage, ABILITY.None) ) hudText.Immune(IsMyOrPvPPlayer(), usedImmuneId);
				}
				else {
					useShield = UseShield(ref damage, hitData);
				}
			} 
		}

		// In the editor test player these early returns skip the PvP scaling below.
		if( damage > 0 && Global.TestPlayer.IsTestPlayerForEditor )
		{
			if( Global.TestPlayer.IsTestDamageIs1 )
			{
				return 1;
			}
			else if( Global.TestPlayer.testDamage != -1 && hitterObject.IsPlayer() ) 
			{
				return Global.TestPlayer.testDamage;
			}
		}

		if( LevelPlayData.IsPvP() && LevelPlayData.pvpMode != null && LevelPlayData.pvpMode.IsRealtimeWeightApplied() )
		{
			// In realtime weighted PvP, the damage is scaled and then rounded. For example, 1234
			// with a factor of 0.5 gives 617.
			damage = Mathf.RoundToInt( damage * Global.constant.MultiPVPDamageFactor );
		}

		return damage;
	}

	/// <summary>
	/// Works out the damage, then the reflection, and applies both. Both values are returned, along
	/// with the shield amount through out parameters, so GotoHitState can broadcast them.
	/// </summary>
	int HitDamage(TargetObject hitterObject, HitData hitData, bool isBarrier, bool isPassive, out int useShield, out int useReflection, ref ABILITY usedImmuneId)
	{
		int damage = GetDamage( hitterObject, hitData, isBarrier, out useShield, ref usedImmuneId );

		useReflection = UseReflection(hitterObject, hitData, damage);


		HitDamage_Internal(damage, hitterObject, hitData, isPassive, useReflection);

		return damage;
	}

	/// <summary>
	/// Applies a computed hit. HP drops before the attacker's StrikeTarget runs, and reflection HP
	/// is taken from the hitter only when damage is above 0. The hit is recorded with
	/// SkillHitInfoManager even when damage is 0, so later IsHitted checks for this hitData see it.
	/// </summary>
	void HitDamage_Internal(int damage, TargetObject hitterObject, HitData hitData, bool isPassive, int reflectHPTotal)
	{
		SkillHitInfoManager.Instance.AddHitInfo( hitData, this, SkillHitInfo.InfoType.HitDamage, ABILITY.None );
		if( damage != 0 ) 
		{
			BattleLogCollector.Instance.CollectHitDamage(damage, hitData, this);

			UpdateHP( GetHP() - damage );
		}

		if( hitterObject.ai != null ) hitterObject.ai.StrikeTarget(damage, hitData, this);

		if( hitData.isCritical )
		{
			CheckAutoAbiliby( AUTOABILITY_CONDITION.HitCriticalDamage, hitterObject.ai, hitData, false, 0);
		}
		else 
		{
			CheckAutoAbiliby( AUTOABILITY_CONDITION.HitDamage, hitterObject.ai, hitData, false, 0);
		}

		// ダメージ処理
		if( damage > 0 && hitterObject.ai != null ) 
		{
			if( reflectHPTotal > 0 && hitterObject.ai.CanBeTarget() )
			{
				// Reflected HP is removed as an absolute HP change. If that kills the hitter, it
				// is sent to GotoDie with this unit as the killer.
				hitterObject.ai.AddAbsoluteHp( -1 * reflectHPTotal, true, hitterObject.ai );
			}
			if( !isPassive )
			{
				CheckAutoAbiliby( AUTOABILITY_CONDITION.IsDamageReflecton, hitterObject.ai, null, false, 0);
			}

			if( hitterObject.ai.IsDead() )
			{
				hitterObject.ai.GotoDie(this, false, true);
			} 
		}

		if( LevelPlayData.IsSkillPreview() == false )
		{
			// pvpバトル終了時のダメージ量検索用
			if( LevelPlayData.IsPVPBattleWorld() )
			{
				// PvP keeps one AccumDamage entry per hitter AI and adds to it on repeated hits.
				// Hits with a null hitter AI share a single entry.
				AccumDamage ad = accumDamageList.Find( (AccumDamage a) => { return a.ai == hitterObject.ai; } );
				if( ad == null ) accumDamageList.Add( new AccumDamage(hitterObject.ai, damage) );
				else ad.AddDamage( damage );

				if( hitterObject.ai != null )hitterObject.ai.RefreshTimeSchedule( this );
			}

	        UpdateAccumDamage( hitData != null ? hitData.attackType : ATTACKTYPE.None, damage );
	        if( hitterObject.ai != null ) hitterObject.ai.UpdateAccumGiveDamageWithAbility( damage );
		}
		if( LevelPlayData.IsSkillPreview() == false ) 
		{
			ShowDamage( damage, hitData, hitterObject );
		}

		// Only hits with a positive damageMul alert the group. Shocks and damage-free hits do not.
		if( hitData.damageMul > 0.0f ) SetGroupTarget(hitterObject);
	}

	/// <summary>
	/// Floating damage text is shown only for non-zero damage. Outside PvP it is limited to victims
	/// that are players or team mobs, hitters that are players or skill summons, and hits from the
	/// active hero. The synastry factor comes from the attacker's class and level against this
	/// unit's class.
	/// </summary>
	void ShowDamage( int damage, HitData hitData, TargetObject hitterObject )
	{
		if (damage != 0 && hudText != null && hitData != null)
		{
			float synastryFactor = 1.0f;
			if( hitData.ai != null ) // 先天性相性補正 attacker, defender
			{
				synastryFactor = Global.db.GetSynastryFactor(hitData.ai.status_.heroClass, hitData.ai.status_.level, status_.heroClass);
			}

			if( LevelPlayData.GameMode != GAMEMODE.PVP ) 
			{
				// シュミ式分散砲のとき、ダメージが表示されていなかったので許可する。
				bool summonMobBySkill = false;
				if (hitterObject.ai != null)
				{
					summonMobBySkill = hitterObject.ai.IsPlayer() || hitterObject.ai.IsSummonMobBySkill();
				}
				if (IsPlayer() || IsMobPlayerTeam() || summonMobBySkill || IsTargetObject(hitterObject))
				{
					hudText.Damage( (IsPlayer() || IsMobPlayerTeam()) , hitData.isCritical, damage, synastryFactor);
				}
			}
			else
			{
				hudText.Damage( (IsPvPPlayer() || IsMobPlayerTeam()), hitData.isCritical, damage, synastryFactor);
			}
		}
	}
	/// <summary>
	/// Applies one hit buff unless this hitData already gave the same buff type to this unit.
	/// Replaceable types are swapped by Ability.ReplaceByHitBuff and applied again through
	/// recursion. Reflectable types may bounce to the hitter instead. Otherwise the buff lands
	/// unless the unit is immune to it.
	/// </summary>
	void ApplyHitBuff( HitBuffInfo hitBuffInfo, HitData hitData, AI hitterAI, int stackCount)
	{
		if( hitBuffInfo.IsHitBuff(hitData) || Ability.IsOrderAbility(hitBuffInfo.Type) ) 
		{
			if( SkillHitInfoManager.Instance.IsHitted( hitData, this, SkillHitInfo.InfoType.Debuff, hitBuffInfo.Type ) ) return;
			hitBuffInfo.stackCount = stackCount;

			if( Ability.IsReplaceHitBuff(hitBuffInfo.Type) )
			{
				HitBuffInfo replaceHitBuffInfo = Ability.ReplaceByHitBuff( hitBuffInfo, hitData, hitterAI, this, stackCount );
				if( replaceHitBuffInfo != null ) ApplyHitBuff(replaceHitBuffInfo, hitData, hitterAI, stackCount);
				return;
			}
    		bool isReflected = false;
			if( Ability.IsReflectableBuff(hitBuffInfo.Type) )
			{
		    	List<HitBuffInfo> buffs = buffManager.GetBuffList(ABILITY.Reflection);
				if( buffs != null && buffs.Count > 0 )
				{
					for (int i = 0, iCount = buffs.Count; i < iCount; i++)
					{
						HitBuffInfo reflectionBuffInfo = buffs[i];
						// The roll is 0 to 100 against Param2 × 100. Each Reflection buff rolls in
						// turn, and the first success sends the buff to hitterAI and ends the
						// loop.
						int r = UnityEngine.Random.Range(0, 101);	// 0 - 100
						if (hitterAI != null && r <= (int)(reflectionBuffInfo.Param2 * 100.0f))
						{
							hudText.Reflection(IsMyOrPvPPlayer(), ABILITY.Reflection);
							hitterAI.buffManager.AddBuff(hitBuffInfo);
                    		CheckAutoAbiliby( AUTOABILITY_CONDITION.IsBuffReflection, hitterAI, null, false, 0);
							isReflected = true;
							break;
						}
					}
				}
			}

			if (!isReflected)
			{
				ABILITY immuneType = this.isImmuneWithAbilityId(hitBuffInfo.Type);

				if(immuneType == ABILITY.None)
				{
					// DoT damage is calculated once here from the current statuses and stored in
					// TempParam1, so later stat changes do not alter the ticks.
					if( hitBuffInfo.IsDot() )
					{
						DamageResult dr = BattleFormula.GetDamageByDot(hitterAI.status_, this.status_, hitData, hitBuffInfo.Type, hitBuffInfo.Param1);

						if( dr.ignoredByAttackType )
						{
							hudText.IgnoreDamageByAttackType(IsMyOrPvPPlayer(), status.ignoreAttackType);
							return;
						} else 
							hitBuffInfo.TempParam1 = dr.damage; // ダメージは計算時のステータスで固定
					}

					// The hit is recorded before AddBuff, so the IsHitted check at the top blocks
					// the same buff type from this hitData on later calls.
					SkillHitInfoManager.Instance.AddHitInfo( hitData, this, SkillHitInfo.InfoType.Debuff, hitBuffInfo.Type );
					buffManager.AddBuff(hitBuffInfo);
					if( hitBuffInfo.IsDebuff() )
					{
						CheckAutoAbiliby( AUTOABILITY_CONDITION.HitDebuffDamage, hitterAI, null, false, 0 );
					}
				} 
				else 
				{
					hudText.Immune(IsMyOrPvPPlayer(), immuneType);
				}
			}
		}
	}

	/// <summary>
	/// Sends each entry of hitBuffList through ApplyHitBuff by index. ApplyAbilityDebuffType
	/// decides the order and the stack counts for the skill's debuff type, and ApplyAbilityWithAll
	/// runs only when it returns false.
	/// </summary>
	void ProcessHitBuff(HitData hitData, AI hitterAI)
	{
		if( hitData.hitBuffList == null ) return;
		SkillInfo currentSkillInfo = hitData.GetCurrentSkillInfo();
		if( currentSkillInfo == null ) return;
		int count = hitData.hitBuffList.Count;
		
		AI.ApplyAbilibyDelegate action = (int index, int stackCount) => {
			ApplyHitBuff(hitData.hitBuffList[index], hitData, hitterAI, stackCount);
		};
		
		if( ApplyAbilityDebuffType(hitData, currentSkillInfo, count, action) ) return;
		ApplyAbilityWithAll(count, action);
	}

	/// <summary>
	/// Returns true when the hit is avoided. A combo skill that hits a unit with
	/// isWeakHitForComboSkill is forced to Weak hit type before any other check. Hits that ignore
	/// avoidance or immunity can never be avoided.
	/// </summary>
	bool IsHitAvoid(TargetObject hitterObject, HitData hitData)
	{
		if( hitData == null ) return false;
		if( status_ == null ) return false;
		
		if( hitData.isComboSkill && data.isWeakHitForComboSkill ) hitData.hitType = HITTYPE.Weak;
		if( hitData.IgnoreHitAvoid() ) return false;
		if( hitData.IsImmuneIgnored( this, hitterObject ) ) return false;

		// 回避率
		float dodgeRate = 0.0f;
		if( false == hitData.IsDodgeRateIgnored( this, hitterObject ) )
		{
			BattleStatus hitterStatus = null;
			if( hitterObject.IsExist() && hitterObject.ai != null )
			{
				hitterStatus = hitterObject.ai.status_;
			}
			// The dodge rate is computed against the hitter's status, or against null when the
			// hitter is missing or has no AI.
			dodgeRate = status_.CompensateDodgeRate( hitterStatus, status_.GetDodgeRate(hitterStatus) );
		}

		if( Global.TestPlayer.IsTestPlayerForEditor ) Global.TestPlayer.LogHitReport( hitterObject.ai, this, hitData );

		bool hasInvincible = buffManager.IsExist(ABILITY.Invincible);	// 無敵
		// Invincibility counts only when the hit does not penetrate it.
		if( hasInvincible ) hasInvincible = !hitData.IsPenetrated(ABILITY.Invincible);
		if( hasInvincible || dodgeRate > 0.0f )
		{
			if( AvoidHit( dodgeRate, hitData, hitterObject, hitterObject.ai, hasInvincible ) )
			{
		        return true;
		    }
		}

		return false;
	}

	/// <summary>
	/// Plays the hit sound and the visual effects. The sound plays even for gimmicks, but the
	/// effects do not. Effects need a hitter AI that is not an ally, and projectiles with their own
	/// hit prefab skip the victim-side effect. A hit effect in hitData takes precedence over the
	/// generic hit animation.
	/// </summary>
	void HitEffect(TargetObject hitterObject, HitData hitData)
	{
		if( null != hitData.hitSound ) Global.audioMgr.PlaySFX(this.audioSource, hitData.hitSound);

		if ( IsGimmick() ) return;

		bool effect = false;
		if ( hitterObject.ai != null )
		{
			hitterObject.ai.OnHitEffect( this, hitData );

			if (hitData.projectile)
			{
				if (hitData.projData == null || hitData.projData.HitPrefab == null)
				{
					if (!this.IsAllyAi(hitterObject.ai))
					{
						effect = true;
					}
				}
			}
			else if (!this.IsAllyAi(hitterObject.ai))
			{
				effect = true;
			}
			
		}
		
		if ( effect )
		{
			if( hitData.hitEffect != null && hitData.hitEffect.Prefab != null )
			{
				aniCtrl.SendEffectSignalWithHitData(hitData);
			}
			else
			{
				bool hit = true;
				if (hitData.hitType == HITTYPE.Miss && LevelPlayData.IsPvP()) { hit = false; }

				// Guard damage from AddGuardDamage is added here only as a preview, with
				// ComputeGuardPoint's second argument false. HItState applies it for real.
				int gp = hitData.guardDmgPoint;
				// 追撃値調整状態異常の付与
				gp += AddGuardDamage.Get(hitterObject.ai);
				if( ComputeGuardPoint(gp, false) && !hitData.ignoreGuardPoint ) hit = false;
				
				// A blocked or missed hit still shows the hit effect unless the unit has no hit
				// motion.
				if (!hit) hit = !IsNoHitMotion(null);

				if ( hit && LevelManager.Instance.EffectLimiter.IsShowHitEffect( hitterObject.ai, this, hitData.HitInfoSequenceId ) )
				{
					// The critical and non-critical signal names must match the effect names set
					// up on the animation controller.
					if (!hitData.isCritical)
					{ 
						aniCtrl.SendEffectSignal("hit", EFFECTSIGNAL_OPTION.None); 
					} 
					else 
					{ 
						aniCtrl.SendEffectSignal("hit_critical", EFFECTSIGNAL_OPTION.None); 
					}
				}
			}

			aniCtrl.SendShaderSignal(ShaderController.ShaderType.Hit, 0.0f, false);
		}
	}

	/// <summary>
	/// Applies the reaction part of a hit. A dead unit goes straight to GotoDie. Otherwise the
	/// method updates the hit count, the target and myHitterObject, then enters hitState unless the
	/// hit is a miss, the unit has no hit motion, or its guard absorbs the hit. Units without a
	/// hitState just play the "hit01" clip.
	/// </summary>
	void HItState(TargetObject hitterObject, HitData hitData, TargetObject projObject)
	{   
		myHitData = hitData;

		if( IsDead() )
		{
			GotoDie(hitterObject.ai, hitterObject.isRemote, true);
		}
		else 
		{
			if(InGameHitCount.IsUse() && InGameHitCount.Instance != null)
			{
			    if (hitData.IsShowHitCount() && hitterObject.IsExist() && hitterObject.ai.IsPlayingPlayer())
			    {
				    // ヒットカウントを増やす
				    InGameHitCount.Instance.IncreaseHitCount();
			    }
			}
			if((targetObject.IsNull()) && hitData.damageMul > 0.0f ) SetTargetOnHit(hitterObject);
            
            //発射型ダメージの場合、発射物をmyHitterObjectにセットする。
            if( !projObject.IsNull() && (hitData.forcedSource == FORCED_SOURCE.Projectile || hitData.forcedSource == FORCED_SOURCE.ProjectileDirection))
            {
                // With a projectile-forced source, the projectile replaces the attacker as the hit
                // source stored for the hit state.
                myHitterObject = projObject;
            }
			else 
			{
				myHitterObject = hitterObject;
			}

			if (hitState == null )
			{
				aniCtrl.Stop();
				aniCtrl.Play("hit01", false);
			}
			else 
			{
				if( hitData.hitType == HITTYPE.Miss ) return;

				if( IsNoHitMotion( hitData ) ) return;

				// AddGuardDamage.Apply can change hitData, which is passed by ref, before the
				// guard check.
				AddGuardDamage.Apply(ref hitData, hitterObject.ai);

				if(ComputeGuardPoint(hitData.guardDmgPoint, true) == true && !hitData.ignoreGuardPoint) return;


				if( hitterObject.ai != null )
				{
					// This is the victim's HP as a whole percentage. For example, 250 of 1000
					// gives 25. The Below ability is checked only when the Above ability did not
					// trigger.
					int hp = (int)((float)GetHP()/(float)(status.MaxHp) * 100.0f);

					if( !hitterObject.ai.CheckAutoAbiliby( AUTOABILITY_CONDITION.StrikeEnemyHpAbove, this, null, false, hp ) )
					{
						hitterObject.ai.CheckAutoAbiliby( AUTOABILITY_CONDITION.StrikeEnemyHpBelow, this, null, false, hp );
					}
				}

				hitState.enabled = false;
				SetState(hitState);
			}
		}
	}

	/// <summary>
	/// Runs the Hit auto abilities on the victim and the Strike auto abilities on the attacker.
	/// Debuff hits from allies are skipped entirely.
	/// </summary>
	void OnAutoAbilityWhenHit( AI hitterAI, HitData hitData )
	{
		if( hitData.HasDebuff() && IsAllyAi( hitterAI ) ) return;

		CheckAutoAbiliby( AUTOABILITY_CONDITION.Hit, hitterAI, hitData, false, 0 );
		CheckAutoAbiliby( AUTOABILITY_CONDITION.HitDamageWithSubType, hitterAI, hitData, false, 0 );

		if( hitterAI != null ) 
		{
			hitterAI.CheckAutoAbiliby( AUTOABILITY_CONDITION.StrikeAttempt, this, hitData, false, 0 );
			hitterAI.CheckAutoAbiliby( AUTOABILITY_CONDITION.StrikeDamageWithSubType, this, hitData, false, 0 );
		}
	}

	/// <summary>
	/// Entry point for a hit. Strikers, unions, summon casters, units without a buff manager and
	/// inactive root objects ignore it. Remote hits only run the auto abilities and effects and
	/// then return before any damage. Skill preview skips avoidance. Gimmicks delegate to
	/// GimmickPhaseData and return early.
	/// </summary>
	public void GotoHitState(TargetObject hitterObject, HitData hitData, TargetObject projObject = null, bool isPassive = false)
	{
		if( isStriker ) return;
		if( isUnion ) return;
		if( isSummonCaster ) return;

		if( buffManager == null ) return;

		if( GetRootGameObject().activeSelf == false ) return;
		if( null != hpBar && this.IsPlayer() == false && !LevelPlayData.IsSkillPreview() )
		{
			if( !( LevelPlayData.GameMode == GAMEMODE.Chaotic && IsBoss() ) ) hpBar.ShowHpSliderBar(true);
		}
		if ( hitData != null ) hitData.SetHitTarget( this );

		if( hitterObject.isRemote )
		{
			OnAutoAbilityWhenHit( hitterObject.ai, hitData );

			HitEffect(hitterObject, hitData);

			return;
		}

		// Both accumulations run before avoidance, so they also count hits that are dodged
		// afterwards.
		if( false == UpdateAccumeDamageWithPureAbility( hitterObject, hitData ) && Global.TestPlayer.IsTestPlayerForEditor  ) Global.TestPlayer.accumDamageLogs = null;
		if (hitterObject.ai != null)
		{
			hitterObject.ai.UpdateAccumGiveDamageWithPureAbility(hitterObject, hitData);
		}


		if( !LevelPlayData.IsSkillPreview() )
		{
			// 回避ならここで規程処理		
			if( IsHitAvoid( hitterObject, hitData ) ) return;
		}

		// 受けた事があるか
		OnAutoAbilityWhenHit( hitterObject.ai, hitData );

		HitEffect(hitterObject, hitData);

		if( IsGimmick() )
		{
			// 今のところNONE以外は何も効果がないのでそのまま送り返している
			int gimmickResultStatus = GimmickPhaseData.ProcessHit( this, hitterObject.ai, hitData );
			if( hitterObject.IsNull() ) {
				Monster.MonsterNetwork.LogError( "hitter is null. : " + this.name );
				return;
			}
			hitterObject.ai.BroadcastGiveDamageGimmick( this, hitData, gimmickResultStatus );
			return;
		}
		
		// Charges are spent here even when the hitter turns out to have no AI and no damage is
		// applied.
		bool isBarrier = CheckBarrier( hitterObject, hitData );

		// ダメージ
		int damage = 0;
		int useShield = 0;
		int useReflection = 0;
		ABILITY usedImmuneId = ABILITY.None;

		if (hitterObject.IsExist() && hitterObject.ai != null )
		{
			// The hitter's pre-hit buffs are applied before damage is computed, and only when the
			// hitter still exists and has an AI.
			hitterObject.ai.skillManager.ApplyBuffBeforeHitDamage( hitData );
			damage = HitDamage( hitterObject, hitData, isBarrier, isPassive, out useShield, out useReflection, ref usedImmuneId );
		}

		// デバフ
		if( hitData.hitBuffList != null) ProcessHitBuff(hitData, hitterObject.ai);

		// Hit buffs are applied before the hit state, so a debuff given by this hit is already
		// present when HItState checks IsNoHitMotion and the guard.
		HItState(hitterObject, hitData, projObject ?? TargetObject.NULL);
		
		if( hitterObject.IsNull() )
		{
			Monster.MonsterNetwork.LogError( "hitter is null. : " + this.name );
			return;
		}

		hitterObject.ai.BroadcastGiveDamage( this, hitData, damage, isBarrier, useShield, useReflection, isPassive, usedImmuneId );
	}

	/**
	 * ダメージを受けた対象とターゲットが等しいかのチェック
	 */
	private bool IsTargetObject(TargetObject hitterObject)
	{
		// This is true when the hitter's object is the level's active hero. ShowDamage uses it to
		// show damage dealt by the active hero.
		return LevelManager.Instance.GetActiveHeroObject() == hitterObject.obj;
	}

	//ダメージを与えた（＝ヒットさせた）場合はダメージを与えた人から呼ばれる。
	public void StrikeTarget(int damage, HitData hitData, AI targetAI)
	{
	    //doll ワルプルギス戦でエラー発生
		if( aniCtrl == null || skillManager == null || buffManager == null || hitData == null) return;
		// 吸収
		if( false == IsDead() && targetAI.isImmuneWithAbilityId(ABILITY.Vampire) == ABILITY.None )
		{
			// The attacker heals by the amount Vampire returns for this damage, unless the target
			// is immune to Vampire.
			int absorb = (int)buffManager.Vampire(damage);
			if( absorb > 0 )
			{
				AddHpByHealWithValue( absorb );
			}
		}

		// Camera shake happens only when the damage concerns the local side: the player's own PvP
		// unit, a playing player in multiplayer, this player in solo play, or a boss hitting one
		// of those.
		bool myTeamDamage = damage > 0;
		if( myTeamDamage ) 
		{
			if( LevelPlayData.IsPvP() )
			{
				myTeamDamage = IsPvPPlayer();
			}
			else if( LevelPlayData.IsMulti() )
			{
				myTeamDamage = IsPlayingPlayer() || ( IsBoss() && targetAI.IsPlayingPlayer() );
			}
			else
			{
				myTeamDamage = IsMyPlayer() || ( IsBoss() && LevelManager.Instance.GetActiveHeroAI() == targetAI );
			}
		}

		if( myTeamDamage )
		{
			if( hitData.isComboSkill )
			{
				aniCtrl.ShakeCamera(hitData.isCritical);
			}
			else if( hitData.shakedWhenHit )
			{
				aniCtrl.ShakeCamera( hitData.shakeAmplification );
			}
		}


		CheckAutoAbiliby(AUTOABILITY_CONDITION.StrikeDamage, targetAI, hitData, false, 0);
        
		if( hitData.isCritical )
		{
			CheckAutoAbiliby(AUTOABILITY_CONDITION.IsCritical, targetAI, hitData, false, 0);
		}
  
		{
			// TargetBuff is checked on every strike, whether or not it dealt damage.
			CheckAutoAbiliby(AUTOABILITY_CONDITION.TargetBuff, targetAI, hitData, false, 0);
		}
    }
	
    //増加量によってＨＰ増減
    public void AddHpByHealWithValue(float addHpValue){AddAbsoluteHp( (int)(addHpValue), true, null);}

    // A heal pickup: a fixed amount of HP, with or without the party.
    public void AddHP(float addHpValue, bool bParty){AddAbsoluteHp( (int)(addHpValue), bParty, null);}

    // 인간 폭탄 (survivor drop): each blast pushes back the enemies around this hero, like a tag explosion.
    public void ExplodeHumanBomb()
    {
        // Dead heroes do not explode. IsEnemy() tells TagExplosion which side this hero is on.
        if (!IsDead())
            LevelManager.Instance.TagExplosion(this, IsEnemy());
    }

    // 물기둥 기믹: the hero caught by the eruption is stunned for a second, like a guard crush.
    public void HitWaterSpout(Waterspout waterspout)
    {
        // The stun is applied only to a hero that is still alive.
        if (!IsDead())
            Ability.Apply(this, ABILITY.Stun, 0, 0, 0, 1.0f, false, true);
    }
}
