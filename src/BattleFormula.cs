/*
 * Computes battle damage for direct hits, reflected hits and damage-over-time ticks.
 * GetDamageByDot and GetDamageByReflect build a DamageOption and pass it to GetDamage. GetDamage
 * runs a staged pipeline: attack-type immunity, attack, penetrated defense, resistance, damage
 * reduction, a random roll, critical, hit multiplier, matchup and balance factors, multi-hit rate,
 * and a level-gap limit for heroes hitting monsters. When the editor test player has damage
 * logging on, a StringBuilder records each stage and returns it in DamageResult.log. GetDamage
 * changes the HitData through AddMultiHitDmgRate, so reusing one HitData can change later results.
 */
using UnityEngine;
using System.Text;

public class BattleFormula 
{		
	/// <summary>
	/// Scales the attack from the DoT ability by param1; for example, atk 200 with param1 0.05
	/// gives 10. Bleed returns that value directly, skipping resistance and the GetDamage pipeline.
	/// Other abilities pass the scaled attack and the element resistance into GetDamage as a Dot
	/// option.
	/// </summary>
	public static DamageResult GetDamageByDot ( BattleStatus hitter, BattleStatus target, HitData hitData, ABILITY abilityId, float param1 )
	{
		DamageResult ret = new DamageResult();
		
		// Repeats the immunity check from GetDamage so that the Bleed path, which never reaches
		// GetDamage, also honors it.
		if( target.ignoreAttackType != ATTACK_TYPE.None 
			&& target.ignoreAttackType == hitData.attackType )
		{
			ret.ignoredByAttackType = true;
			return ret;
		}
		
		int atk = hitter.GetAtkByDotAbility( abilityId );
		float dmg = atk * param1;
		if( abilityId == ABILITY.Bleed )
		{
			// Clamps to at least 1, then truncates, so 0.5 becomes 1 and 12.9 becomes 12.
			ret.damage = (int)(dmg < 1 ? 1 : dmg);
			
			return ret;
		}
		
		SKILL_ELEMENT element = Ability.GetSkillElementByAbilityId( abilityId );
		float resist = target.GetResist( hitter, element );
					
		DamageOption option = new DamageOption();
		option.SetupDot( dmg, resist );
		ret = GetDamage( hitter, target, hitData, option );
		
		// Floors GetDamage's result at 1, so a tick that is not ignored always deals at least 1.
		ret.damage = ret.damage < 1 ? 1 : ret.damage;
		
		// Editor test override; it runs after the floor and forces every non-Bleed tick to 1.
		if( Global.TestPlayer.IsTestPlayerForEditor
				&& Global.TestPlayer.IsTestDamageIs1 
				)
		{
			ret.damage = 1;
		}
		
		return ret;
	}
	/// <summary>
	/// Returns true when the first ability on the hit is one of the two HP-ratio abilities.
	/// GetDamage then uses the attack value as the damage and skips every later stage. A null
	/// hitData returns false.
	/// </summary>
	public static bool IsAtkOnlyUse( HitData hitData )
	{
		if( hitData != null )
		{
			ABILITY abilityId = hitData.GetAbilityId(0);
			if( abilityId == ABILITY.DamageRateByOtherMaxHP
				|| abilityId == ABILITY.DamageRateByOtherHP
			)
			{
				return true;	
			}
		}
	
		return false;	
	}
	
	public static DamageResult GetDamageByReflect( BattleStatus hitter, BattleStatus target, HitData hitData)
	{
		// The reflect flag makes GetDamage use a flat 0.5 reduction instead of the defense curve.
		return GetDamage( hitter, target, hitData, new DamageOption(DAMAGE_TYPE.ReflectDamage) );
	}
	
	/**
	* @param 		hitter			공격자
	* @param		target			피격자
	* @param		hitData			히트 데이타
	* @param		damageOption	데미지 옵션(마법, 반사, 순수데미지 유무 설정 등)
	*/
	public static DamageResult GetDamage ( BattleStatus hitter, BattleStatus target, HitData hitData, DamageOption damageOption )
	{
		DamageResult ret = new DamageResult();		

		// Stays null unless editor damage logging is on; every log step checks it, so normal play
		// builds no strings.
		StringBuilder builder = null;
		if( Global.TestPlayer.IsTestPlayerForEditor
				&& Global.TestPlayer.damageLogVisible 
				)
		{
			builder = new StringBuilder();
		}
		
		if( target.ignoreAttackType != ATTACK_TYPE.None 
			&& target.ignoreAttackType == hitData.attackType )
		{
			ret.ignoredByAttackType = true;
			return ret;
		}
		
		bool isDot = false;
		if( damageOption.IsType( DAMAGE_TYPE.Dot) )
		{
			isDot = true;
		}
		
		// A non-DoT hit with damageMul of zero or less deals fixed damage equal to the rounded
		// magnitude: -35 gives 35 and 0 gives 0. Defense, resistance and all factors are skipped.
		if( hitData.damageMul <= 0 && !isDot )
		{
			ret.damage = CommonUtil.RoundToInt(-1f*hitData.damageMul);
						
			if( builder != null )
			{
				builder.Append("Damage Multiply Applied : ").Append(hitData.damageMul).Append("\n");
				builder.Append("7.최종 데미지 = ");
				builder.Append(ret.damage).Append("\n");
				ret.log = builder.ToString();
			}
			return ret;
		}
			
		float atk = 0;
		if( isDot )
		{
			atk = damageOption.Attack;
			
			if( builder != null )
			{
				builder.Append("1.공격력\n");
				builder.Append("    atk = ").Append(atk).Append("\n");
			}
		}
		else
		{
			if( builder != null )
			{
				// The ref overload lets the attack calculation append its own lines to the log.
				atk = hitter.GetAtkWithHitData( target, hitData, ref builder );
			}
			else
			{
				atk = hitter.GetAtkWithHitData( target, hitData );
			}			
		}
		
		float dmg = 0;
		if( IsAtkOnlyUse(hitData) )
		{
			dmg = atk;
		}
		else
		{
			//방어 무시율
			float penetrateDamageRate = hitter.GetPenetrateDamageRate( target, hitData );
			
			int def = target.GetDefWithHitData( hitter, hitData );
			
			// The value is rounded to a whole number but kept as a float; for example, def 400
			// with rate 0.7 gives 280.
			float penetratedDef = CommonUtil.RoundToInt(def * penetrateDamageRate) ;
						
			if( builder != null )
			{
				builder.Append("2.방어력\n");
				builder.Append("    ").Append(penetratedDef).Append("  = 기본 방어력(").Append(def).Append(") * 방어 무시율(").Append(penetrateDamageRate).Append(")\n");
			}
			
			//Resist
			float resist = 0;
			if( isDot )
			{
				resist = damageOption.Resist;
				
				if( builder != null )
				{
					builder.Append("    도트 저항 = ").Append(resist).Append("\n");
				}
			}
			else
			{
				// Pure damage uses the resistance variant that ignores defense.
				if( damageOption.DamageType == DAMAGE_TYPE.PureDamage )
				{
					resist = target.GetResistIgnoredDefenceWithHitData( hitter, hitData );
				}
				else
				{
					resist = target.GetResistWithHitData( hitter, hitData );
				}

				if( builder != null )
				{
					builder.Append("    스킬 속성 가감율 : 속성타입 = ").Append(hitData.GetElement())
						.Append(", 저항치 최종 = ").Append(resist).Append("\n");
				}
			}			
			
			
			//반사 데미지 reduce
			float damageReduce = 1f;
			// Pure damage leaves damageReduce at 1, so it skips the defense curve, the reduction
			// ability and the clamp.
			if( damageOption.DamageType != DAMAGE_TYPE.PureDamage )
			{
				if( damageOption.IsType( DAMAGE_TYPE.ReflectDamage) )
				{
					damageReduce = 0.5f;
					
					if( builder != null )
					{
						builder.Append("    반사 데미지  : damageReduce = ").Append(damageReduce).Append("\n");
					}
				}
				else
				{
					// Defense curve example: with penetratedDef 280, DamageReduceFactor 2 and
					// hitter level 60, 280 / (280 + 120) = 0.7, so 0.3 of the damage remains.
					damageReduce = 1f-( (float)penetratedDef / (penetratedDef + target.statusData.DamageReduceFactor*hitter.level ) );
				}
				
				// Applies the target's reduction ability multiplicatively; a rate of 0.2 turns 0.3
				// into 0.24. The clamp keeps the result between 0 and 1.
				damageReduce = damageReduce * ( 1f - target.GetDamageReduceRateWithHitData( hitData ) );
				damageReduce = Mathf.Clamp(damageReduce, 0f, 1f);
			}
	
			float minDmg = atk * damageReduce * Global.constant.DamageMinFactor * resist;
			float maxDmg = atk * damageReduce * Global.constant.DamageMaxFactor * resist;
							
			// Example: atk 1000, damageReduce 0.24, factors 0.9 and 1.1, and resist 1 give a roll
			// between 216 and 264.
			dmg = Random.Range( minDmg, maxDmg );
						
			if( builder != null )
			{
				if( damageOption.DamageType == DAMAGE_TYPE.PureDamage )
				{
					builder.AppendFormat("3.피해 감소율\n    {0}\n", (damageReduce) ).Append("\n");
				}
				else
				{
					// These per-element resistance queries are for the log only and do not change
					// dmg.
					builder.Append("    화염(fire) Final = ").Append(target.GetResist( hitter, SKILL_ELEMENT.Fire))
						.Append(", statusBase=").Append(target.statusData.ResistOfFire).Append("\n");
					builder.Append("    냉기(cold) Final = ").Append(target.GetResist( hitter, SKILL_ELEMENT.Cold) )
						.Append(", statusBase=").Append(target.statusData.ResistOfCold).Append("\n");
					builder.Append("    전기(lightning) Final = ").Append(target.GetResist( hitter, SKILL_ELEMENT.Lighting) )
						.Append(", statusBase=").Append(target.statusData.ResistOfLightning).Append("\n");
					builder.Append("    독(poison) Final = ").Append(target.GetResist( hitter, SKILL_ELEMENT.Poison) )
						.Append(", statusBase=").Append(target.statusData.ResistOfPoison).Append("\n");
					builder.Append("    정신(mind) Final = ").Append(target.GetResist( hitter, SKILL_ELEMENT.Mind) )
						.Append(", statusBase=").Append(target.statusData.ResistOfMind).Append("\n");
					builder.Append("    없음(none) Final = ").Append(target.GetResist( hitter, SKILL_ELEMENT.None) )
						.Append("\n");
				
					builder.AppendFormat("3.피해 감소율\n    {0} = (1 - (방어자의 방어력({1}) / (방어자의 방어력({2}) + 방어자의 데미지 감소 가중치({3}) x 공격자 레벨({4})))) * (1f - 방어자의 피해량 감소 어빌리티({5}))\n", 
						new object[]{damageReduce, penetratedDef, penetratedDef, target.statusData.DamageReduceFactor, hitter.level, target.GetDamageReduceRateWithHitData(hitData)} ).Append("\n");
				}

				builder.AppendFormat( "4.최소 데미지\n     {0} = (공격자의 공격력({1}) * 방어자의 피해 감소율({2}) * 최소 배율({3}) * 속성 가감율({4})\n", 
					new object[]{minDmg, atk, damageReduce, Global.constant.DamageMinFactor, resist}).Append("\n");
				builder.AppendFormat( "5.최대 데미지\n     {0} = (공격자의 공격력({1}) * 방어자의 피해 감소율({2}) * 최대 배율({3}) * 속성 가감율({4})\n", 
					new object[]{maxDmg, atk, damageReduce, Global.constant.DamageMaxFactor, resist}).Append("\n");	
				builder.Append("6.데미지 랜덤\n");
				builder.Append("    ").Append(dmg).Append(" = random(").Append(minDmg).Append(" ~ ").Append(maxDmg).Append(")\n");
			}
			
			if( hitData.isCritical  )
			{
				// Example: a roll of 240 with a critical multiplier of 1.5 gives 360.
				float criticalDmg = dmg * hitter.GetCriticalDamage(target);
				
				if( builder != null )
				{
					builder.Append("    ").Append(criticalDmg).Append(" = dmg(")
						.Append(dmg).Append(") * hitter criticalDamage(")
						.Append(hitter.GetCriticalDamage(target)).Append(")\n");
				}
				dmg = criticalDmg;
			}	

			// DoT ticks do not apply damageMul.
			if( !isDot )
			{
				float multiDmg = dmg * hitData.damageMul;
				if( builder != null )
				{
					builder.Append("    ").Append(multiDmg).Append(" = dmg(")
						.Append(dmg).Append(") * hitData.damageMul(")
						.Append(hitData.damageMul).Append(")\n");
				}
				dmg = multiDmg;
			}
			
			//캐릭상성
			float counterFactor = Global.db.GetSynastryFactor( hitter.heroClass, hitter.level, target.heroClass );
			float synastryFactorByHitter = hitter.GetDamageRateBySynastryForHitter(target);
			float synastryFactorByTarget = target.GetDamageRateBySynastryForTarget(hitter);
			counterFactor += synastryFactorByHitter;
			counterFactor += synastryFactorByTarget;

			//피해량 패널티&보너스 어빌리티
			float ballanceFactorByHitter = hitter.GetBalanceFactorForHitter(target);
			float ballanceFactorByTarget = target.GetBalanceFactorForTarget(hitter);
			float ballanceFactorByCamps = hitter.GetBalanceFactorByCamps(target);			
			float ballanceFactor = ballanceFactorByHitter+ballanceFactorByTarget+ballanceFactorByCamps;
			
			float counterBallanceFactorByHitter = hitter.GetDamageRateByAbilityForHitter(target);
			float counterBallanceFactorByTarget = target.GetDamageRateByAbilityForTarget(hitter);
			float counterBallanceFactor = counterBallanceFactorByHitter+counterBallanceFactorByTarget;
			counterFactor += ballanceFactor+counterBallanceFactor;
			
			float baseDmg = dmg;
			// A non-positive total sets the damage to 1 instead of zero or a negative value;
			// otherwise the scaled value is floored at 1.
			if( counterFactor <= 0 )
			{
				dmg = 1;
			}
			else
			{
				dmg = Mathf.Max(1,baseDmg * counterFactor);
			}
										
			if( builder != null )
			{
				builder.AppendFormat("    ballancefactor({0}) = ballancefactor공격자({1}) + ballancefactor피격자({2})\n", 
					ballanceFactor, counterBallanceFactorByHitter, counterBallanceFactorByTarget);
				builder.AppendFormat("    counterBallancefactor({0}) = counterBallancefactor공격자({1}) + counterBallancefactor피격자({2})\n", 
					counterBallanceFactor, counterBallanceFactorByHitter, counterBallanceFactorByTarget);
				builder.AppendFormat("    캐릭상성Factor={0}, Synastry버프 공격자={1}, Synastry버프 피격자={2}, Camps버프={3}\n", 
					counterFactor, synastryFactorByHitter, synastryFactorByTarget, ballanceFactorByCamps);
				
				
				builder.AppendFormat("    {0} = dmg({1}) * counterFactor({2})\n", 
					(dmg), (baseDmg), counterFactor );
			}

			// The multi-hit rate is the HitData rate plus the bonus, floored at 0. It applies
			// after the minimum-of-1 step, so it can reduce damage to 0.
			float addMultiHitDmgRate = BattleStatus.GetAddMultiHitDmgRate( hitter, target );
			float multiHitDmgRate = Mathf.Max( 0f, hitData.multiHitDmgRate + addMultiHitDmgRate );
			baseDmg = dmg;
            dmg *= multiHitDmgRate;

			if( builder != null )
			{
				builder.Append("    ").Append(dmg).Append(" = damage(").Append(baseDmg)
					.Append(") * (multiHitDmgRate(").Append(hitData.multiHitDmgRate);
				builder.Append(") + addMultiHitDmgRate(").Append(addMultiHitDmgRate);
                builder.Append("))\n");
			}

			// Advances the HitData's multi-hit state after its rate is used, so the next GetDamage
			// call with the same HitData sees the updated rate.
			hitData.AddMultiHitDmgRate();

			//DamageLimit
            if (hitter.GetCharacterType() == CHARACTER_TYPE.Hero && target.GetCharacterType() == CHARACTER_TYPE.Monster)
			{
				// gab is the target's level minus the hero's, capped at DamageLimitMaxLv. It is
				// negative when the hero has the higher level.
				int gab = Mathf.Min(target.level - hitter.level, Global.constant.DamageLimitMaxLv);

				// The limit applies only when gab lies between DamageLimitMinLv and
				// DamageLimitMaxLv.
				if (Global.constant.DamageLimitMinLv <= gab && Global.constant.DamageLimitMaxLv >= gab)
				{
					// The rate grows in steps of DamageLimitPerLv and stays between
					// DamageLimitPerRate and DamageLimitMaxRate. With PerRate 0.05 and PerLv 5, a
					// gab of 10 gives 0.1, which removes 10% of the damage.
					float disDmgRate = Mathf.Max(Global.constant.DamageLimitPerRate, Global.constant.DamageLimitPerRate * (gab / Global.constant.DamageLimitPerLv));
					disDmgRate = Mathf.Min(Global.constant.DamageLimitMaxRate, disDmgRate);
					baseDmg = dmg;
					dmg -= dmg * disDmgRate;
					if (builder != null)
					{
						builder.Append("disDmgRate(").Append(disDmgRate).Append(")");
						builder.Append(" = DamageLimitPerRate(").Append(Global.constant.DamageLimitPerRate).Append(")");
						builder.Append(" * (gab(").Append(gab).Append(")").Append("/ DamageLimitPerLv(").Append(Global.constant.DamageLimitPerLv).Append("))\n");
						builder.Append("    Range : DamageLimitPerRate(").Append(Global.constant.DamageLimitPerRate).Append(") ~ ");
						builder.Append("DamageLimitMaxRate(").Append(Global.constant.DamageLimitMaxRate).Append(")\n");
						builder.Append("    ").Append(dmg).Append(" -= damage(").Append(baseDmg).Append(") * disDmgRate(").Append(disDmgRate).Append(")").Append("\n");
					}
				}
			}
		}
			
		// Every path except the early returns ends here, rounding the float damage to an int.
		ret.damage = CommonUtil.RoundToInt( dmg );
		
		if( builder != null )
		{
			builder.Append("\n7.최종 데미지 = ");
			builder.Append(ret.damage).Append("\n");
			
			builder.Append("\n8.HitData Info");			
			// Appends the HitData details so the log shows which hit produced these numbers.
			builder.Append(Global.TestPlayer.BuildHitDataLog( hitData));
			ret.log = builder.ToString();
		}
		
		return ret;		
	}
	
}
