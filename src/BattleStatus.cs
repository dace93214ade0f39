/*
 * Holds one combatant's stored combat stats and works out the effective battle values by layering
 * active buffs on top of them. The stored values sit in wrapped int and float fields that the
 * properties read and write through .value. Most derived getters first add flat bonuses, then
 * multiply by a rate that starts at 1, and finally clamp against Global.constant or statusData
 * limits. Buff values come through GetBuffParam, which reads the AI's buff manager and, when an
 * opponent is passed, the sub-type formula buffs. init must run before most getters, because they
 * reach the AI and the sub-type through it. Hit damage flows through GetFinalAtkWithHitData, which
 * picks the attack source from the hit's proportion-damage ability.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
//===============================================
public class BattleStatus
{
	//초기 레벨
	public int level;
	//초기 능력치
	public StatusData statusData = null;
	//초기 서브타입
	protected StatusSubType statusSubType = null;
	//공격딜레이 증가배율
	public float attackDelay;
	//무시할 속성
	public ATTACKTYPE ignoreAttackType;
	/// <summary>
	/// Tier is cast to int and multiplied with level in CompensateCritical and CompensateDodgeRate,
	/// so the enum's numeric values directly shape hit and dodge odds.
	/// </summary>
	public TIER tier = TIER.ONE;

	/// <summary>
	/// Stored stat values; the getters layer buffs over these without changing them, and only the
	/// setters and SetSummonMobWithOwner write them.
	/// </summary>
	TORRALOR.TorraLorInt hp;
	TORRALOR.TorraLorInt atkPhysic;
	TORRALOR.TorraLorInt atkEnergy;
	TORRALOR.TorraLorInt defPhysic;
	TORRALOR.TorraLorInt defEnergy;
	TORRALOR.TorraLorInt maxhp;
	TORRALOR.TorraLorFloat attackSpeed;
	TORRALOR.TorraLorFloat moveSpeed;
	TORRALOR.TorraLorFloat critical;
	TORRALOR.TorraLorFloat criticalDamage;
	TORRALOR.TorraLorFloat dodge;
	/// <summary>
	/// Bound by init; buff lookups, accumulated damage and character type all go through it.
	/// </summary>
	private AI ai = null;

	/// <summary>
	/// Read by the opposing side in GetDamageRateBySynastryForHitter/Target as the condition value
	/// matched against a buff's param 1.
	/// </summary>
	public HERO_CLASS heroClass = HERO_CLASS.Universe;

	//==============================================
	public BattleStatus(bool nmssUsed)
	{
		// Every wrapper receives the same nmssUsed flag. Attack and move speed start at 1.0 rather
		// than 0, so the speed getters, which multiply (stored + flat) by a rate, give a usable
		// speed before stats are loaded.
		hp = new TORRALOR.TorraLorInt(0, nmssUsed);
		atkPhysic = new TORRALOR.TorraLorInt(0, nmssUsed);
		atkEnergy = new TORRALOR.TorraLorInt(0, nmssUsed);
		defPhysic = new TORRALOR.TorraLorInt(0, nmssUsed);
		defEnergy = new TORRALOR.TorraLorInt(0, nmssUsed);
		maxhp = new TORRALOR.TorraLorInt(0, nmssUsed);
		attackSpeed = new TORRALOR.TorraLorFloat(1.0f, nmssUsed);
		moveSpeed = new TORRALOR.TorraLorFloat(1.0f, nmssUsed);
		critical = new TORRALOR.TorraLorFloat(0.0f, nmssUsed);
		criticalDamage = new TORRALOR.TorraLorFloat(0.0f, nmssUsed);
		dodge = new TORRALOR.TorraLorFloat(0.0f, nmssUsed);
	}
	//===============================================
	//캐릭터의 외형정보 Subtype은 config_hero_subtype의 정보를 사용한다.
	//캐릭터의 서브타입을 구하는 함수
	public StatusSubType StatusSubType
	{
		// Null until init creates the sub-type.
		get { return this.statusSubType; }
	}
	public int AtkPhysic
	{
		// Raw stored value with no buffs; the buffed figure comes from GetAtkPhysic.
		get { return this.atkPhysic.value; }
		set { this.atkPhysic.value = value; }
	}
	public int AtkEnergy
	{
		get { return this.atkEnergy.value; }
		set { this.atkEnergy.value = value; }
	}
	public int DefPhysic
	{
		get { return this.defPhysic.value; }
		set { this.defPhysic.value = value; }
	}
	public int DefEnergy
	{
		get { return this.defEnergy.value; }
		set { this.defEnergy.value = value; }
	}
	public float Critical
	{
		// Stored base only; GetCritical adds buffs and applies the MaxCritical cap.
		get { return this.critical.value; }
		set { this.critical.value = value; }
	}
	public float CriticalDamage
	{
		get { return this.criticalDamage.value; }
		set { this.criticalDamage.value = value; }
	}
	public float Dodge
	{
		get { return this.dodge.value; }
		set { this.dodge.value = value; }
	}
	//===============================================
	public float DamageRatePhysic
	{
		get
		{
			// With no matching buff GetBuffParam yields 0, so the result floors at 0.1; a buff
			// total of 0.05 still returns 0.1, while 1.3 passes through unchanged.
			return Mathf.Max(0.1f, GetBuffParam(ABILITY.PhysicalDamageRate));
		}
	}

	public float DamageRateEnergy
	{
		get
		{
			return Mathf.Max(0.1f, GetBuffParam(ABILITY.EnergyDamageRate));
		}
	}

	public float DefenseDamageRatePhysic
	{
		get
		{
			return Mathf.Max(0.1f, GetBuffParam(ABILITY.PhysicalDefenseDamageRate));
		}
	}

	public float DefenseDamageRateEnergy
	{
		get
		{
			return Mathf.Max(0.1f, GetBuffParam(ABILITY.EnergyDefenseDamageRate));
		}
	}

	public float DamageRateHP
	{
		get
		{
			return Mathf.Max(0.1f, GetBuffParam(ABILITY.HPDamageRate));
		}
	}

	public float DamageRateByOtherMaxHP
	{
		get
		{
			// The floor here is 0.01 rather than 0.1, so ratios based on the target's HP can be
			// much smaller than the other rates.
			return Mathf.Max(0.01f, GetBuffParam(ABILITY.DamageRateByOtherMaxHP));
		}
	}

	public float DamageRateByOtherHP
	{
		get
		{
			return Mathf.Max(0.01f, GetBuffParam(ABILITY.DamageRateByOtherHP));
		}
	}

	public float DamageReduceRatePhysic
	{
		get
		{
			// Unlike the rate properties above, the reduce rates have no floor and are 0 when no
			// buff applies.
			return GetBuffParam(ABILITY.DamageReduceRatePhysic);
		}
	}

	public float DamageReduceRateEnergy
	{
		get
		{
			return GetBuffParam(ABILITY.DamageReduceRateEnergy);
		}
	}

	public int Hp
	{
		get { return this.hp.value; }
		set { this.hp.value = value; }
	}

	public float CooltimeRate
	{
		get
		{
			float buffValue = 0.0f;
			if (IsBuffExist())
			{
				buffValue += GetBuffParam(ABILITY.CoolTimeUp);		// 쿨타임 증가
				buffValue -= GetBuffParam(ABILITY.CoolTimeDown);	// 쿨타임 감소
				buffValue -= GetBuffParam(ABILITY.ConvertCoolTimeDown);	// 측정치 변경으로 받은 쿨타임 감소
			}
			// MAX_SKILL_COOLTIME works as the lower bound through Mathf.Max. E.g. base 1.0,
			// CoolTimeUp 0.2 and CoolTimeDown 0.5 give 0.7 before that floor. statusData must be
			// set.
			return Mathf.Max(Global.constant.MAX_SKILL_COOLTIME, statusData.CoolTimeRate + buffValue);
		}
	}

	public float UnionCooltimeRate
	{
		get
		{
			// 쿨타임이 빨라지는 값임
			// 1보다 작으면 쿨타임이 빨라지는것, 1보다 크면 쿨타임이 느려지는 것이다.
			float buffValue = 1.0f;
			if (IsBuffExist())
			{
				buffValue += GetBuffParam(ABILITY.UnionCoolTimeUp);		// 통솔 쿨타임 증가
				buffValue -= GetBuffParam(ABILITY.UnionCoolTimeDown);	// 통솔 쿨타임 감소
			}

			// Starts from a neutral 1.0 with no stored base, so with no buffs it returns 1.0
			// unless the MAX_SKILL_COOLTIME floor is higher.
			return Mathf.Max(Global.constant.MAX_SKILL_COOLTIME, buffValue);
		}
	}

	public float RecoveryRate
	{
		get
		{
			float buffValue = 0.0f;
			if (IsBuffExist())
			{
				// Only the second parameter of Bleed buffs counts toward the recovery penalty.
				buffValue -= GetBuffParam(ABILITY.Bleed, 2);			// 출혈은 회복량을 감소시킨다.
				buffValue += GetBuffParam(ABILITY.HealRateUp);			// 회복률 증가
				buffValue -= GetBuffParam(ABILITY.HealRateDown);        // 회복률 감소
				buffValue += GetBuffParam(ABILITY.ConvertRecoveryRateValue);        // 측정치 변경에 의한 회복률 증가
			}
			// Capped above by MAX_RECOVERY_RATE but with no lower bound, so strong bleed plus
			// heal-down can drive the rate below zero.
			return Mathf.Min(statusData.FinalRecoveryRate + buffValue, Global.constant.MAX_RECOVERY_RATE);
		}
	}

	public float AttackSpeed
	{
		get
		{
			// Flat bonuses add to the stored speed, and every rate modifier is summed into one
			// multiplier that starts at 1. E.g. stored 1.0, AttackSpeedUp 0.2, AttackSpeedRateUp
			// 0.3 and Chill param 2 of 0.1 give (1.0 + 0.2) × 1.2 = 1.44, which is then capped by
			// MaxAttackSpeed when statusData exists.
			float addAttackSpeed = 0.0f;
			float attackSpeedRate = 1.0f;
			if (IsBuffExist())
			{
				addAttackSpeed += GetBuffParam(ABILITY.AttackSpeedUp) - GetBuffParam(ABILITY.AttackSpeedDown);
				addAttackSpeed += GetBuffParam(ABILITY.ConvertAttackSpeedValue);        // 측정치 변경에 의한 공격속도 증가

				attackSpeedRate += GetBuffParam(ABILITY.AttackSpeedRateUp) + GetBuffParam(ABILITY.ScaleUp, 2) + GetBuffParam(ABILITY.SpeedUp) + GetBuffParam(ABILITY.SpeedUpStackable);
				attackSpeedRate -= GetBuffParam(ABILITY.AttackSpeedRateDown) + GetBuffParam(ABILITY.ScaleDown, 2);
				attackSpeedRate -= GetBuffParam(ABILITY.Chill, 2);
				attackSpeedRate -= GetBuffParam(ABILITY.SpeedDown);
				attackSpeedRate += GetBuffParam(ABILITY.Berserker, 2);
				attackSpeedRate += GetBuffParam(ABILITY.BuffAll, 3);		// 모든 능력치 증가
				attackSpeedRate -= GetBuffParam(ABILITY.StackableSpeedRateDown);
			}

			float value = 1.0f;
			if (statusData != null)
				value = Mathf.Min((attackSpeed.value + addAttackSpeed) * attackSpeedRate, statusData.MaxAttackSpeed);
			else
				value = (attackSpeed.value + addAttackSpeed) * attackSpeedRate;

			// The 0.01 floor keeps attack speed positive even when down-rates push the multiplier
			// to zero or below.
			return Mathf.Max(value, 0.01f);
		}

		// The setter writes the stored base only, so the getter returns something different
		// whenever buffs are active.
		set { this.attackSpeed.value = value; }
	}

	public float MoveSpeed
	{
		get
		{
			// Same layering as AttackSpeed but with no lower floor, so move speed can reach zero
			// or go negative when down-rates exceed up-rates.
			float addMoveSpeed = 0.0f;
			float moveSpeedRate = 1.0f;
			if (IsBuffExist())
			{
				addMoveSpeed += GetBuffParam(ABILITY.MoveSpeedUp) - GetBuffParam(ABILITY.MoveSpeedDown);
				addMoveSpeed += GetBuffParam(ABILITY.ConvertMoveSpeedValue);        // 측정치 변경에 의한 이동속도 증가

				moveSpeedRate += GetBuffParam(ABILITY.MoveSpeedRateUp) + GetBuffParam(ABILITY.ScaleUp, 2) + GetBuffParam(ABILITY.SpeedUp) + GetBuffParam(ABILITY.SpeedUpStackable);
				moveSpeedRate -= GetBuffParam(ABILITY.MoveSpeedRateDown) + GetBuffParam(ABILITY.ScaleDown, 2);
				moveSpeedRate -= GetBuffParam(ABILITY.Chill, 2);
				moveSpeedRate -= GetBuffParam(ABILITY.SpeedDown);
				moveSpeedRate += GetBuffParam(ABILITY.Berserker, 2);
				moveSpeedRate += GetBuffParam(ABILITY.BuffAll, 3);		// 모든 능력치 증가
				moveSpeedRate -= GetBuffParam(ABILITY.StackableSpeedRateDown);
				// The halving applies to the already summed multiplier, e.g. 1.2 becomes 0.6, and
				// only runs inside the buff-exists block.
				if (IsBuffExist(ABILITY.Fright))		// 공포 중일때는 이동속도도 줄어든다.
					moveSpeedRate *= 0.5f;	// 50% 로 줄여줌
			}
			if (statusData != null)
				return Mathf.Min((moveSpeed.value + addMoveSpeed) * moveSpeedRate, statusData.MaxMoveSpeed);
			else
				return (moveSpeed.value + addMoveSpeed) * moveSpeedRate;
		}

		set { this.moveSpeed.value = value; }
	}

	public float BaseMoveSpeed
	{
		// Unbuffed stored speed, for callers that need the value without buff layers or the
		// MaxMoveSpeed cap.
		get { return this.moveSpeed.value; }
	}

	public int MaxHp
	{
		get
		{
			// E.g. stored 1000, HPUp 200 and HPRateUp 0.1 give (1000 + 200) × 1.1 = 1320. Because
			// the setter stores the base only, reading right after a set returns the buffed
			// figure.
			float addHp = 0.0f;
			float hpRate = 1.0f;
			if (IsBuffExist())
			{
				addHp += GetBuffParam(ABILITY.HPUp);			// HP 증가    
				addHp -= GetBuffParam(ABILITY.HPDown);			// HP 감소    
				hpRate += GetBuffParam(ABILITY.HPRateUp) - GetBuffParam(ABILITY.HPRateDown);
			}
			return CommonUtil.RoundToInt((maxhp.value + addHp) * hpRate);
		}
		set { this.maxhp.value = value; }
	}

	public float CrowdControlTimeWeight
	{
		get
		{
			// statusData must be set. The MAX_CROWD_CONTROL_TIME floor is applied before the
			// global ReduceCrowdControlRate scale, so a weight of 1.0 with a reduce rate of 0.3
			// returns 0.7.
			float value = statusData.CrowdControlTimeWeight;
			if (IsBuffExist())
			{
				value += GetBuffParam(ABILITY.CrowdControlTimeResistDown);		// 군중제어기 지속시간 증가
				value -= GetBuffParam(ABILITY.CrowdControlTimeResistUp);		// 군중제어기 지속시간 감소 
				value -= GetBuffParam(ABILITY.ConvertCrowdControlTimeResistUp); // 측정치 변경에 의한 군중제어기 지속시간 감소
			}
			value = Mathf.Max(Global.constant.MAX_CROWD_CONTROL_TIME, value);
			return value * (1 - BattleBalanceData.ReduceCrowdControlRate);	// 신규 컨텐츠용 CC통제 감소
		}
	}


	//서브타입 있는지 체크 (헤로유닛 및 넌플레이어에게 들어간 서브타입)
	public bool HasSubType
	{
		get
		{
			// False before init, since statusSubType is only created there.
			if (statusSubType == null)
				return false;
			return statusSubType.hasSubType();
		}
	}

	public float Range(float range)
	{
		float ret = 0.0f;
		float rate = 1.0f;

		// Ranges of 2 or less are returned unchanged with no buffs applied.
		if (range <= 2.0f)
			return range;

		if (IsBuffExist())
		{
			ret += GetBuffParam(ABILITY.RangeUp);	// 사거리 증가
			ret -= GetBuffParam(ABILITY.RangeDown);	// 사거리 감소

			rate += GetBuffParam(ABILITY.RangeRateUp) - GetBuffParam(ABILITY.RangeRateDown);
		}

		// Longer ranges never drop below 2 after buffs. E.g. range 5, RangeUp 1 and RangeRateDown
		// 0.5 give (5 + 1) × 0.5 = 3.
		return Mathf.Max((range + ret) * rate, 2.0f);
	}
	
	/// <summary>
	/// Must run before any buff-dependent getter. IsBuffExist dereferences ai, and GetAtkAddFactor,
	/// GetDefAddFactor and GetBuffParam with an opponent use the sub-type created here.
	/// </summary>
	public void init(AI ai, CHARACTER_TYPE characterType, int characterId)
	{
		setAI(ai);
		this.statusSubType = new StatusSubType();
		this.statusSubType.initSubType(characterType, characterId);
	}

	//===============================================

	private void setAI(AI ai)
	{
		this.ai = ai;
	}

	public AI GetAI()
	{
		return ai;
	}
	/// <summary>
	/// The single lookup behind every buffed stat. With an opponent it first adds sub-type formula
	/// buffs that depend on both sides. It then sums this ability's buffs on the own buff manager
	/// for the chosen param, filtered by the condition arguments. Convert abilities are rescaled by
	/// statusData.BattleWeight, and manually stackable ones are capped at the first buff's Param2.
	/// Returns 0 when nothing matches.
	/// </summary>
	private float GetBuffParam(ABILITY abilityId, int param = 1, BattleStatus other = null, int conditionParam = 0,
		float conditionValue = 0, BuffManager.CONDITION_COMPARE_TYPE conditionCompareType = BuffManager.CONDITION_COMPARE_TYPE.Equal)
	{
		float buffValue = 0.0f;
		if (other != null)
			buffValue += this.statusSubType.GetBuffParamInBattleFormula(abilityId, param, other, this, conditionParam,
				conditionValue);
		if (ai && ai.buffManager != null)
		{
			List<HitBuffInfo> buffList = ai.buffManager.GetBuffList(abilityId, false, false);
			// With no buff list only the sub-type part is returned, so convert scaling and the
			// stack cap are skipped.
			if (buffList == null)
				return buffValue;
			float tmp = ai.buffManager.GetBuffParam(buffList, param, conditionParam, conditionValue, conditionCompareType);
			if (Ability.IsConvertAbility(abilityId))
			{
				tmp = Ability.ConvertParamByAbilityWeight(abilityId, tmp, statusData.BattleWeight);
			}
			else if (Ability.IsManualStackable(abilityId))
			{
				// E.g. stacks summing to 0.45 with a first-buff Param2 of 0.3 yield 0.3.
				tmp = Mathf.Min(buffList[0].Param2, tmp);
			}
			buffValue += tmp;
		}
		return buffValue;
	}

	private bool IsBuffExist(ABILITY buffType = ABILITY.None)
	{
		// Called with no argument, it passes ABILITY.None to the buff manager; callers use this
		// answer to skip every buff lookup in a getter at once. ai must already be bound.
		if (ai.buffManager != null)
			return ai.buffManager.IsExist(buffType);
		return false;
	}

	// 능력치에 의한 공격력 보정
	private void CorrectDamageRate(ref float damageRate, ref float damageRateParam2)
	{
		// Scales both the multiplier and the flat add by (1 + the buff's param). E.g. rate 1.2
		// with param 1 of 0.25 becomes 1.5, and flat 40 with param 2 of 0.5 becomes 60.
		if (!IsBuffExist(ABILITY.CorrectDamageRate))
			return;

		// param1 : damageRate 보정
		damageRate = damageRate * (1 + GetBuffParam(ABILITY.CorrectDamageRate));		
		// param2 : damageRateParam2 보정
		damageRateParam2 = damageRateParam2 * (1 + GetBuffParam(ABILITY.CorrectDamageRate, param: 2));	
	}

	/// <summary>
	/// When ignoreDamageRate is true the incoming ref values are kept (the public callers pass 1.0
	/// and 0.0), so the result is just the rounded source. Otherwise the hit's params replace them
	/// and may be corrected. abilityId only chooses the fallback for a rate of zero or below.
	/// </summary>
	private int ApplyDamageRate(ABILITY abilityId, BattleStatus other, int atk, float _damageRate, float _damageAdd,
		bool applyCorrectDamageRate, bool ignoreDamageRate, ref float damageRate, ref float damageRateParam2)
	{
		int atkWithHitData = 0;
		if (!ignoreDamageRate)
		{
			damageRate = _damageRate;
			damageRateParam2 = _damageAdd;
			if (applyCorrectDamageRate)
				CorrectDamageRate(ref damageRate, ref damageRateParam2);
		}
		// 스킬 공식에 따라 대미지를 입혀준다.
        if (damageRate > 0)
        {
            atkWithHitData = CommonUtil.RoundToInt(atk * damageRate);
        }
        else
        {
            // E.g. a target max HP of 8000 with no positive rate yields 800.
            if (abilityId == ABILITY.DamageRateByOtherMaxHP || abilityId == ABILITY.DamageRateByOtherHP)
                atkWithHitData = CommonUtil.RoundToInt(atk * 0.1f);    // 타격비례데미지 배율이 없을 경우 무조건 *0.1의 대미지를 가하게
            else
                atkWithHitData = atk;  // 배율이 없으면 그냥 공격력만 부여.
        }
		// The flat add is truncated after the multiply: atk 1000, rate 1.5 and add 50.7 give 1500
		// + 50 = 1550.
		atkWithHitData += (int) damageRateParam2; // 고정 대미지를 더해준다.
		return atkWithHitData;
	}

	/// <summary>
	/// Chooses the attack source from the hit's proportion-damage ability and its three params. It
	/// writes that source back through atk, and the applied rate and flat add through the refs, for
	/// logging. It then scales by the multi-hit buff. applyActiveBuff controls both whether the
	/// accumulated-damage bonus joins the attack stat and whether CorrectDamageRate runs.
	/// </summary>
	private int GetFinalAtkWithHitData(BattleStatus other, HitData hitData, ref int atk, ref float damageRate,
		ref float damageAddParam2, bool ignoreDamageRate)
	{
		int atkWithHitData = 0;
		bool applyActiveBuff = hitData.applyActiveBuff;
		float param1 = 0.0f;
		float param2 = 0.0f;
		float param3 = 0.0f;
		ABILITY id = hitData.GetProportionDamage(ref param1, ref param2, ref param3);
		switch (id)
		{
			case ABILITY.PhysicalDamageRate: //	물리 공격력 배율 피해	타격 스킬과 같이 사용
				atk = GetAtkPhysic(other, applyActiveBuff);
				atkWithHitData = ApplyDamageRate(id, other, atk, param1, param2, applyActiveBuff, ignoreDamageRate,
					ref damageRate, ref damageAddParam2);
				break;
			case ABILITY.PhysicalDefenseDamageRate: //	물리 방어력 배율 회복	타격 스킬과 같이 사용
				// Defense-based cases use the defense stat as the source; GetDefPhysic takes no
				// applyActiveBuff flag.
				atk = GetDefPhysic(other);
				atkWithHitData = ApplyDamageRate(id, other, atk, param1, param2, applyActiveBuff, ignoreDamageRate,
					ref damageRate, ref damageAddParam2);
				break;
			case ABILITY.EnergyDamageRate: //	마법 공격력 배율 피해	타격 스킬과 같이 사용
				atk = GetAtkEnergy(other, applyActiveBuff);
				atkWithHitData = ApplyDamageRate(id, other, atk, param1, param2, applyActiveBuff, ignoreDamageRate,
					ref damageRate, ref damageAddParam2);
				break;
			case ABILITY.EnergyDefenseDamageRate: //	마법 방어력 배율 회복	타격 스킬과 같이 사용
				atk = GetDefEnergy(other);
				atkWithHitData = ApplyDamageRate(id, other, atk, param1, param2, applyActiveBuff, ignoreDamageRate,
					ref damageRate, ref damageAddParam2);
				break;
			case ABILITY.HPDamageRate: //	체력 배율 회복
				//param1 사용
				atk = GetAtkHp(other);
				atkWithHitData = ApplyDamageRate(id, other, atk, param1, param2, applyActiveBuff, ignoreDamageRate,
					ref damageRate, ref damageAddParam2);
				break;
			case ABILITY.DamageRateByOtherMaxHP: // 타겟 체력 비례 (param2는 고정수치 값이다)
				{
					// The target's max HP is the source, then the result is capped at the higher
					// of own attacks times param3. E.g. max HP 10000 with param1 0.05 gives 500;
					// greater attack 800 with param3 0.5 caps it at 400. Without a target the
					// source is 1.
					int factorAtk = GetGreaterAtk(other, applyActiveBuff);
					float tmpParam3 = param3;
					factorAtk = (int) (factorAtk*tmpParam3);
					atk = other != null ? other.MaxHp : 1;
					atkWithHitData = ApplyDamageRate(id, other, atk, param1, param2, applyActiveBuff, ignoreDamageRate,
						ref damageRate, ref damageAddParam2);
					if (factorAtk < atkWithHitData)
						atkWithHitData = factorAtk;
				}
				break;
			case ABILITY.DamageRateByOtherHP: // 타겟 체력 비례 (param2는 고정수치 값이다)
				{
					// Same cap as the max-HP case, but the source is the target's current HP.
					int factorAtk = GetGreaterAtk(other, applyActiveBuff);
					float tmpParam3 = param3;
					factorAtk = (int) (factorAtk*tmpParam3);
					atk = other != null ? other.Hp : 1;
					atkWithHitData = ApplyDamageRate(id, other, atk, param1, param2, applyActiveBuff, ignoreDamageRate,
						ref damageRate, ref damageAddParam2);
					if (factorAtk < atkWithHitData)
						atkWithHitData = factorAtk;
				}
				break;
			case ABILITY.AccumDamagedRateAddDamagePhysical: // 최근에 입은 피격대미지 비례 추가 대미지를 공격력에 비례하여 높혀준다. param1 : damageRate, param2 : 쌓여있던 대미지 비례, param3 : 추가대미지 비례
			case ABILITY.AccumDamagedRateAddDamageEnergy:		// (param2 : damageRateParam2, param3 : AccumDamageRateAddDamage 로 표현)
				// 공격력을 구한다.
				if (hitData.IsAtkTypeEnergy())
					atk = GetAtkEnergy(other, applyActiveBuff);
				else
					atk = GetAtkPhysic(other, applyActiveBuff);
				// 피격받은 대미지를 구한다.
				int accumDmg = GetAccumDamage(hitData.attackType);
				// 공격력 비례 대미지 추가
				damageRate = param1;
				damageAddParam2 = param2;
				atkWithHitData = CommonUtil.RoundToInt(atk * damageRate) + CommonUtil.RoundToInt(accumDmg * damageAddParam2);
				break;
			default: //그외의 경우
				// 거리체크는 해당 스킬에서 한다.
				if (hitData.IsAtkTypeEnergy())
					atk = atkWithHitData = GetAtkEnergy(other, applyActiveBuff);
				else
					atk = atkWithHitData = GetAtkPhysic(other, applyActiveBuff);
				break;
		}

		// 다단히트시 데미지 보정
		float multiAtkRate = 1.0f;
		// Reads the buff manager directly rather than through GetBuffParam, so no convert scaling,
		// stack cap or sub-type formula applies. E.g. param 2 of 0.25 turns 1400 into 1750.
		if(applyActiveBuff)
			multiAtkRate += ai.buffManager.GetBuffParam(ABILITY.AttackRateUpTimesLimit, 2);

		return CommonUtil.RoundToInt(atkWithHitData * multiAtkRate);
	}

	public int GetAtkWithHitData(BattleStatus other, HitData hitData, ref StringBuilder sb)
	{
		int atk = 0;
		float damageRate = 1.0f;
		float damageAddParam2 = 0.0f;

		// Same result as the overload without a builder. When sb is given, it also appends a
		// readable breakdown built from the source and rates that GetFinalAtkWithHitData wrote
		// back, and it queries the accumulated damage again for that text.
		int atkWithHitData = GetFinalAtkWithHitData(other, hitData, ref atk, ref damageRate, ref damageAddParam2, false);
		if (sb != null)
		{
			ABILITY id = hitData.GetAbilityId(0);
			sb.Append("1.공격력\n");
			sb.Append("    attack abilityIds=[").Append(hitData.GetAbilityId(0));
			sb.Append(", ").Append(hitData.GetAbilityId(1));
			sb.Append(", ").Append(hitData.GetAbilityId(2)).Append("]\n");
			sb.Append("    ").Append(atkWithHitData).Append(" = atk(").Append(atk).Append(") * damageRate(").Append(
				damageRate);
			sb.Append(") + damageRateParam2(").Append(damageAddParam2);
			if (Ability.IsAccumDamage(id))
			{
				sb.Append(") * accumDmg(").Append(GetAccumDamage(hitData.attackType));
			}
			sb.Append(")\n");
		}
		return atkWithHitData;
	}

	public int GetAtkWithHitData(BattleStatus other, HitData hitData)
	{
		int atk = 0;
		float damageRate = 1.0f;
		float damageAddParam2 = 0.0f;

		int atkWithHitData = GetFinalAtkWithHitData(other, hitData, ref atk, ref damageRate, ref damageAddParam2, false);
		return atkWithHitData;
	}
	
	public int GetAtkLimitByReflectDamage(BattleStatus other, HitData hitData)
	{
		int atk = 0;
		float damageRate = 1.0f;
		float damageAddParam2 = 0.0f;

		// ignoreDamageRate true keeps the multiplier at 1.0 and the flat add at 0 for rate-based
		// abilities. The result is the raw source stat, still capped for HP-ratio hits and scaled
		// by multi-hit; the accumulated-damage cases ignore this flag.
		int atkWithHitData = GetFinalAtkWithHitData(other, hitData, ref atk, ref damageRate, ref damageAddParam2, true);
		return atkWithHitData;
	}

	// 지정한 타격의 공격 타입(물리/마법)에 맞는 현재 방어력을 반환한다.
	public int GetDefWithHitData(BattleStatus other, HitData hitData)
	{
		if (hitData.IsAtkTypeEnergy())
			return GetDefEnergy(other);
		else
			return GetDefPhysic(other);
	}

	// 특정 원소 타입에 대한 공격자의 추가 대미지 비율을 구한다.
	public float GetElementDamageFactorByHitter(BattleStatus other, SKILL_ELEMENT skillElement)
	{
		// Elements outside the five listed cases give 0.
		float damageFactor = 0.0f;

		switch (skillElement)
		{
			case SKILL_ELEMENT.Fire: // 화염
				damageFactor += GetBuffParam(ABILITY.FireDamageUp, 1, other);
				break;
			case SKILL_ELEMENT.Cold: // 냉기
				damageFactor += GetBuffParam(ABILITY.ColdDamageUp, 1, other);
				break;
			case SKILL_ELEMENT.Lighting: // 번개
				damageFactor += GetBuffParam(ABILITY.LightningDamageUp, 1, other);
				break;
			case SKILL_ELEMENT.Poison: // 독
				damageFactor += GetBuffParam(ABILITY.PoisonDamageUp, 1, other);
				break;
			case SKILL_ELEMENT.Mind: // 정신
				damageFactor += GetBuffParam(ABILITY.MindDamageUp, 1, other);
				break;
		}

		return damageFactor;
	}

	// 특정 원소 타입에 대한 최종 저항력을 구한다.
	public float GetResist(BattleStatus other, SKILL_ELEMENT skillElement)
	{
		// Resistance starts negative by the attacker's bonus for this element, then adds own base,
		// up, down and convert values and the all-element buffs. The total is capped at MAX_RESIST
		// and subtracted from ElementResistFactor, which turns it into a damage multiplier floored
		// at 0. E.g. factor 1.0, base 0.3 and attacker bonus 0.1 give 0.8; a resist of -0.2 gives
		// 1.2.
		float resist = 0.0f;
		if (other != null)
		{
			// 상대방의 스킬의 원소 타입에 대한 데미지 버프량을 구해서 방어힘을 무효화 시킨다.
			resist -= other.GetElementDamageFactorByHitter(this, skillElement);
		}

		switch (skillElement)
		{
			case SKILL_ELEMENT.Fire:	// 화염
				resist += statusData.ResistOfFire;
				resist += GetBuffParam(ABILITY.FireResistUp, 1, other);
				resist -= GetBuffParam(ABILITY.FireResistDown, 1, other);
				resist += GetBuffParam(ABILITY.ConvertResistOfFireValue, 1, other);	// 측정치 변경
				break;
			case SKILL_ELEMENT.Cold:	// 냉기
				resist += statusData.ResistOfCold;
				resist += GetBuffParam(ABILITY.ColdResistUp, 1, other);
				resist -= GetBuffParam(ABILITY.ColdResistDown, 1, other);
				resist += GetBuffParam(ABILITY.ConvertResistOfColdValue, 1, other); // 측정치 변경
				break;
			case SKILL_ELEMENT.Lighting:	// 번개
				resist += statusData.ResistOfLightning;
				resist += GetBuffParam(ABILITY.LightningResistUp, 1, other);
				resist -= GetBuffParam(ABILITY.LightningResistDown, 1, other);
				resist += GetBuffParam(ABILITY.ConvertResistOfLightningValue, 1, other); // 측정치 변경
				break;
			case SKILL_ELEMENT.Poison:	// 독
				resist += statusData.ResistOfPoison;
				resist += GetBuffParam(ABILITY.PoisonResistUp, 1, other);
				resist -= GetBuffParam(ABILITY.PoisonResistDown, 1, other);
				resist += GetBuffParam(ABILITY.ConvertResistOfPoisionValue, 1, other); // 측정치 변경
				break;
			case SKILL_ELEMENT.Mind:	// 정신
				resist += statusData.ResistOfMind;
				resist += GetBuffParam(ABILITY.MindResistUp, 1, other);
				resist -= GetBuffParam(ABILITY.MindResistDown, 1, other);
				resist += GetBuffParam(ABILITY.ConvertResistOfMindValue, 1, other); // 측정치 변경
				break;
		}

		resist += GetBuffParam(ABILITY.AllResistUp, 1, other);
		resist -= GetBuffParam(ABILITY.AllResistDown, 1, other);

		float damageRate = Global.constant.ElementResistFactor - Mathf.Min(Global.constant.MAX_RESIST, resist);	// 저항력을 데미지 비율로 치환
		return Mathf.Max(0.0f, damageRate);	// 저항력이 -를 가지면 데미지가 더 들어가야 겠지
	}

	// 지정한 타격에 대한 저항력을 구한다.
	public float GetResistWithHitData(BattleStatus other, HitData hitData)
	{
		SKILL_ELEMENT skillElement = hitData.GetElement();

		// Hits without an element take the full 1.0 and skip resistance entirely.
		if (skillElement == SKILL_ELEMENT.None)
			return 1.0f;

		return GetResist(other, skillElement);
	}

	// 자신의 저항력을 무시하고 상대의 원소 대미지 버프만 반영한 저항력을 구한다.
	public float GetResistIgnoredDefence(BattleStatus other, SKILL_ELEMENT skillElement)
	{
		// Only the attacker's element bonus counts, so below the MAX_RESIST cap the result is
		// ElementResistFactor plus that bonus.
		float resist = 0.0f;
		if (other != null)
		{
			resist -= other.GetElementDamageFactorByHitter(this, skillElement);
		}

		float damageRate = Global.constant.ElementResistFactor - Mathf.Min(Global.constant.MAX_RESIST, resist);	// 저항력을 데미지 비율로 치환
		return Mathf.Max(0.0f, damageRate);	// 저항력이 -를 가지면 데미지가 더 들어가야 겠지
	}

	// 지정한 타격에 대한 저항력을 구한다.
	public float GetResistIgnoredDefenceWithHitData(BattleStatus other, HitData hitData)
	{
		SKILL_ELEMENT skillElement = hitData.GetElement();

		if (skillElement == SKILL_ELEMENT.None)
			return 1.0f;

		return GetResistIgnoredDefence(other, skillElement);
	}
	
	public float GetDamageRateWithHitData(HitData hitData)
	{
		// Picks the energy or physical outgoing rate by the hit's attack type; both are floored at
		// 0.1.
		if (hitData.IsAtkTypeEnergy())
			return DamageRateEnergy;
		else
			return DamageRatePhysic;
	}

	public float GetDefenseDamageRateWithHitData(HitData hitData)
	{
		if (hitData.IsAtkTypeEnergy())
			return DefenseDamageRateEnergy;
		else
			return DefenseDamageRatePhysic;
	}

	public float GetDamageReduceRateWithHitData(HitData hitData)
	{
		if (hitData.IsAtkTypeEnergy())
			return DamageReduceRateEnergy;
		else
			return DamageReduceRatePhysic;
	}

	//방어무시율
	public float GetPenetrateDamageRate(BattleStatus other, HitData hitData)
	{
		// Returns the share of defense that still counts: 1 minus stored penetration and buffs,
		// floored at MAX_ARMOR_PENETRATE. E.g. stored 0.2 and a buff of 0.1 give 0.7.
		float value = 1.0f - statusData.PenetrateDamageRate;
		value -= GetBuffParam(ABILITY.PenetrateDamageRate, 1, other);
		value -= GetBuffParam(ABILITY.ConvertPenetrateDamageRate, 1, other);	// 측정치 변경
		return Mathf.Max(Global.constant.MAX_ARMOR_PENETRATE, value);
	}

	private float GetAtkAddValue(BattleStatus other)
	{
		// Flat attack shared by physical, energy and HP-based attack; the type-specific getters
		// add their own flat terms on top.
		float add = 0.0f;
		add += GetBuffParam(ABILITY.AttackPowerUp, 1, other);	// 공격력 증가
		add += GetBuffParamInAbilityUpFromAccumGiveDamage(ABILITY_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE.AttackPowerUp, other);
																// 들어온 대미지에 비례하여 공격력 증가
		add -= GetBuffParam(ABILITY.AttackPowerDown, 1, other);	// 공격력 감소
		add -= GetBuffParam(ABILITY.StackableAttackPowerDown, 1, other);	// 공격력 감소 (중첩)
		return add;
	}

	private float GetAtkAddFactor(BattleStatus other)
	{
		float factor = 1.0f;
		// Also runs when only sub-type data exists, so target-dependent formula buffs can apply to
		// a unit with no active buffs. Berserker and BerserkerDot are looked up without the
		// opponent, so only own buffs count for them.
		if (IsBuffExist() || statusSubType.IsSubtype2SubtypeDataExist())
		{
			factor += GetBuffParam(ABILITY.AttackPowerRateUp, 1, other) + GetBuffParam(ABILITY.ScaleUp, 2, other);	// 공격력 비율 증가
			factor += GetBuffParamInAbilityRateUpFromAccumGiveDamage(ABILITY_RATE_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE.AttackPowerRateUp, other);
																														// 들어온 대미지에 비례하여 공격력 비율 증가
			factor -= GetBuffParam(ABILITY.AttackPowerRateDown, 1, other) + GetBuffParam(ABILITY.StackableAttackPowerRateDown, 1, other)
				+ GetBuffParam(ABILITY.ScaleDown, 2, other);	// 공격력 비율 감소
			factor += GetBuffParam(ABILITY.Berserker);	// 전투 숙련군
			factor += GetBuffParam(ABILITY.BerserkerDot, -1);	// 전투 숙련군(도트)
			factor += GetBuffParam(ABILITY.ScaleUp02, 2, other) + GetBuffParam(ABILITY.ScaleDownBuff, 2, other);
			factor -= GetBuffParam(ABILITY.ScaleDown02, 2, other);
			factor += GetBuffParam(ABILITY.BuffAll, 1, other);	// 모든 능력치 증가
		}
		return factor;
	}

	private float GetDefAddValue(BattleStatus other)
	{
		float add = 0.0f;
		add += GetBuffParam(ABILITY.DefensePowerUp, 1, other);	// 방어력 증가
		add -= GetBuffParam(ABILITY.DefensePowerDown, 1, other); // 방어력 감소
		add -= GetBuffParam(ABILITY.StackableDefensePowerDown, 1, other); // 방어력 감소 (중첩)
		return add;
	}

	private float GetDefAddFactor(BattleStatus other)
	{
		float factor = 1.0f;
		// Same gate as the attack factor. Burn's param 2 lowers defense here, and SuperArmor
		// raises it.
		if (IsBuffExist() || statusSubType.IsSubtype2SubtypeDataExist())
		{
			factor += GetBuffParam(ABILITY.DefensePowerRateUp, 1, other);			// 방어력 비율 증가
			factor -= GetBuffParam(ABILITY.DefensePowerRateDown, 1, other);         // 방어력 비율 감소
			factor -= GetBuffParam(ABILITY.StackableDefensePowerRateDown, 1, other);    // 방어력 비율 감소(중첩)
			factor -= GetBuffParam(ABILITY.Burn, 2, other); // 화염상태는 방어력이 감소 한다.
			factor += GetBuffParam(ABILITY.SuperArmor, 1, other);					// 슈퍼아머 방어력 증가
			factor += GetBuffParam(ABILITY.Berserker);	// 전투 숙련군
			factor += GetBuffParam(ABILITY.BerserkerDot, -2);	// 전투 숙련군(도트)
			factor += GetBuffParam(ABILITY.ScaleUp02, 3, other) + GetBuffParam(ABILITY.ScaleDownBuff, 3, other);
			factor -= GetBuffParam(ABILITY.ScaleDown02, 3, other);
			factor += GetBuffParam(ABILITY.BuffAll, 2, other);						// 모든 비율 증가
		}
		return factor;
	}

	//==========================================================================================
	//공격력에 추가 대미지를 부여하는 함수
	private int GetAtkAddAccumDamage (int atk) {
		// Turns damage taken into extra attack: accumulated damage as a percentage of max HP,
		// times the buff's param 1, applied to the attack already computed. E.g. 200 taken of max
		// 1000 is 20; with param 0.01 the rate is 0.2, so attack 500 gains 100. Uses the larger of
		// physical and energy damage taken.
		if(!ai.buffManager.IsExist(ABILITY.AccumDamagedRateMaxHPAddAtk))
			return 0;
		
		int accumDmg = GetAccumDamage();
		if(accumDmg > 0) {
			float dmgRateByMaxHP = (float)accumDmg/(float)this.MaxHp*100.0f;
			float addAtkRate = dmgRateByMaxHP*GetBuffParam(ABILITY.AccumDamagedRateMaxHPAddAtk);
			return CommonUtil.RoundToInt(atk*addAtkRate);
		}
		return 0;
	}

	private float GetBuffParamInAbilityUpFromAccumGiveDamage(ABILITY_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE param1, BattleStatus other)
	{
		// Scales the given-damage ratio × 100 by param 2 of the buffs whose param 1 digits contain
		// the requested stat code. E.g. a ratio of 0.55 with param 0.01 gives 0.55.
		if (!ai.buffManager.IsExist(ABILITY.AbilityUpFromAccumGiveDamage)) return 0.0f;

		// 준 대미지에 따른 공격증가 능력치의 경우 (AbilityUpFromAccumGiveDamage) param1에 1이면 공격력 증가에, 2이면 기술력 증가에, 3이면 크리티컬 증가에 적용된다.
		float accumGiveDamageRate = GetAccumGiveDamageRate();
		if (accumGiveDamageRate > 0.0f)
		{
			return accumGiveDamageRate * 100.0f * GetBuffParam(ABILITY.AbilityUpFromAccumGiveDamage, 2, other, 1, (int)param1,
				BuffManager.CONDITION_COMPARE_TYPE.ContainDigit);
		}
		return 0.0f;
	}

	private float GetBuffParamInAbilityRateUpFromAccumGiveDamage(ABILITY_RATE_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE param1, BattleStatus other)
	{
		// Same as the flat version, but no opponent is passed to GetBuffParam, so sub-type formula
		// buffs never add to this rate.
		if (!ai.buffManager.IsExist(ABILITY.AbilityRateUpFromAccumGiveDamage)) return 0.0f;

		// 준 대미지에 따른 공격력 비율증가 능력치의 경우 (AbilityRateUpFromAccumGiveDamage) param1에 1이면 공격력 증가에, 2이면 기술력 증가에, 3이면 크리티컬 증가에 적용된다.
		float accumGiveDamageRate = GetAccumGiveDamageRate();
		if (accumGiveDamageRate > 0.0f)
		{
			return accumGiveDamageRate * 100.0f * GetBuffParam(ABILITY.AbilityRateUpFromAccumGiveDamage, 2, null, 1, (int)param1,
				BuffManager.CONDITION_COMPARE_TYPE.ContainDigit);
		}
		return 0.0f;
	}

	// 현재 레벨에 의해서 산출된 물리 공격력 리턴
	public int GetAtkPhysic(BattleStatus other = null, bool applyAccumDamage = true)
	{
		float add = GetAtkAddValue(other);
		add += GetBuffParam(ABILITY.PhysicalAttackPowerUp, 1, other);	// 물리 공격력 증가
		add += GetBuffParamInAbilityUpFromAccumGiveDamage(ABILITY_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE.PhysicalAttackPowerUp, other);
																		// 들어온 대미지에 비례하여 물리공격력 증가
		add -= GetBuffParam(ABILITY.PhysicalAttackPowerDown, 1, other);

		float factor = GetAtkAddFactor(other);
		factor += GetBuffParam(ABILITY.PhysicalAttackPowerRateUp, 1, other);			// 물리 공격력 비율 증가
		factor += GetBuffParamInAbilityRateUpFromAccumGiveDamage(ABILITY_RATE_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE.PhysicalAttackPowerRateUp, other);
																						// 들어온 대미지에 비례하여 물리 공격력 비율 증가
		factor -= GetBuffParam(ABILITY.PhysicalAttackPowerRateDown, 1, other);			// 물리 공격력 비율 감소

		// E.g. stored 1000, total flat 100 and factor 1.2 give 1320. When applyAccumDamage is
		// true, the accumulated-damage bonus is then computed from that rounded figure and added.
		int ret = CommonUtil.RoundToInt((atkPhysic.value + add) * factor);
		if (applyAccumDamage)
			ret += GetAtkAddAccumDamage(ret);
		return ret;
	}

	// 현재 레벨에 의해서 산출된 기력 공격력 리턴
	public int GetAtkEnergy(BattleStatus other = null, bool applyAccumDamage = true)
	{
		float add = GetAtkAddValue(other);
		add += GetBuffParam(ABILITY.EnergyAttackPowerUp, 1, other);	// 기력 공격력 증가
		add += GetBuffParamInAbilityUpFromAccumGiveDamage(ABILITY_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE.EnergyAttackPowerUp, other);
																	// 들어온 대미지에 비례하여 기력 공격력 증가
		add -= GetBuffParam(ABILITY.EnergyAttackPowerDown, 1, other);

		float factor = GetAtkAddFactor(other);
		factor += GetBuffParam(ABILITY.EnergyAttackPoweRaterUp, 1, other);				// 기력 공격력 비율 증가
		factor += GetBuffParamInAbilityRateUpFromAccumGiveDamage(ABILITY_RATE_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE.EnergyAttackPowerRateUp, other);
																						// 들어온 대미지에 비례하여 기력 공격력 비율 증가
		factor -= GetBuffParam(ABILITY.EnergyAttackPoweRaterDown, 1, other);			// 기력 공격력 비율 감소

		// Mirrors GetAtkPhysic with the energy-specific buffs and the stored energy attack.
		int ret = CommonUtil.RoundToInt((atkEnergy.value + add) * factor);
		if (applyAccumDamage)
			ret += GetAtkAddAccumDamage(ret);
		return ret;
	}

	public int GetGreaterAtk(BattleStatus other, bool applyActiveBuff)
	{
		// Compares fully buffed values; the flag also decides whether each includes the
		// accumulated-damage bonus. On a tie the energy value is returned.
		int recPhysic = GetAtkPhysic(other, applyActiveBuff);
		int recEnergy = GetAtkEnergy(other, applyActiveBuff);
		
		if(recPhysic > recEnergy)
			return recPhysic;

		return recEnergy;
	}

	public int GetAtkHp(BattleStatus other)
	{
		float add = GetAtkAddValue(other);
		float factor = GetAtkAddFactor(other);

		// Uses the buffed MaxHp as the base with the generic attack flat and factor only; no
		// type-specific buffs or accumulated-damage bonus apply.
		return CommonUtil.RoundToInt((MaxHp + add) * factor);
	}

	// 현재 레벨에 의해서 산출된 물리 방어력 리턴
	public int GetDefPhysic(BattleStatus other = null)
	{
		float add = GetDefAddValue(other);
		add += GetBuffParam(ABILITY.PhysicalDefencePowerUp, 1, other); // 물리 방어력 증가
		add -= GetBuffParam(ABILITY.PhysicalDefencePowerDown, 1, other); // 물리 방어력 감소

		float factor = GetDefAddFactor(other);
		factor += GetBuffParam(ABILITY.PhysicalDefencePoweRaterUp, 1, other); // 물리 방어력 비율 증가
		factor -= GetBuffParam(ABILITY.PhysicalDefencePoweRaterDown, 1, other); // 물리 방어력 비율 감소

		// Negative products clamp to 0 before rounding, so defense never goes negative, while
		// attack can.
		return CommonUtil.RoundToInt(Mathf.Max(0, (defPhysic.value + add) * factor));
	}

	// 현재 레벨에 의해서 산출된 기력 방어력 리턴
	public int GetDefEnergy(BattleStatus other = null)
	{
		float add = GetDefAddValue(other);
		add += GetBuffParam(ABILITY.EnergyDefencePowerUp, 1, other); // 기력 방어력 증가
		add -= GetBuffParam(ABILITY.EnergyDefencePowerDown, 1, other); // 기력 방어력 감소

		float factor = GetDefAddFactor(other);
		factor += GetBuffParam(ABILITY.EnergyDefencePowerRateUp, 1, other); // 기력 방어력 비율 증가
		factor -= GetBuffParam(ABILITY.EnergyDefencePowerRateDown, 1, other); // 기력 방어력 비율 감소

		return CommonUtil.RoundToInt(Mathf.Max(0, (defEnergy.value + add) * factor));
	}
	
	public float GetCritical(BattleStatus other = null) 
	{
		float addCritical = 0.0f;
		float critRate = 1.0f;

		// E.g. stored 0.1, CriticalUp 0.05 and CriticalRateUp 0.2 give 0.15 × 1.2 = 0.18, capped
		// at MaxCritical when statusData exists. Berserker param 3 is read without the opponent.
		addCritical += GetBuffParam(ABILITY.CriticalUp, 1, other) - GetBuffParam(ABILITY.CriticalDown, 1, other);
		addCritical += GetBuffParamInAbilityUpFromAccumGiveDamage(ABILITY_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE.CriticalUp, other);
		addCritical += GetBuffParam(ABILITY.ConvertCriticalValue, 1, other); // 버프를 상태이상 버프로 설정하여 측정치 변경을 통해 변경 (DebuffBuff 참조)
		addCritical += GetBuffParam(ABILITY.Berserker, 3);	// 혈기

		critRate += GetBuffParam(ABILITY.CriticalRateUp, 1, other) - GetBuffParam(ABILITY.CriticalRateDown, 1, other);
		critRate += GetBuffParamInAbilityRateUpFromAccumGiveDamage(ABILITY_RATE_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE.CriticalRateUp, other);

		if (statusData != null)
			return Mathf.Min((critical.value + addCritical) * critRate, statusData.MaxCritical);
		else
			return (critical.value + addCritical) * critRate;
	}

	// 공격자의 치명타가 방어자로 인해 보상된 치명확률을 가진다.

	public float CompensateCritical(BattleStatus defender, float hitterCritical)
	{
		int defenderLv = defender.level;
		int hitterLv = this.level;

        float weight = Global.constant.CriticalRateWeight;

        // Scales the hitter's critical by its share of the combined level × tier, times
        // CriticalRateWeight, floors it at CriticalRateMin, then caps it at the uncompensated
        // value. E.g. equal level × tier on both sides, weight 1.0 and critical 0.4 give 0.5 × 0.4
        // = 0.2.
        float criticalRate = Mathf.Max((float)hitterLv * (float)(int)tier * weight / ((hitterLv* (int)tier) + (defenderLv* (int)defender.tier)) * hitterCritical, Global.constant.CriticalRateMin);
		criticalRate = Mathf.Min(criticalRate, hitterCritical);

		// 치명보정 무시 (신규 특성)
		criticalRate += GetBuffParam(ABILITY.CompensateIgnoreCritical, 1, defender);
		// The ignore buff is added after the cap to the input, so it can lift the rate above the
		// hitter's own critical, up to 1.0.
		criticalRate = Mathf.Min(criticalRate, 1.0f);

		return criticalRate;
	}

	public float GetCriticalDamage(BattleStatus other = null) 
	{
		float addCriticalDamage = 0.0f;
		float critPowerRate = 1.0f;

		// Same flat-then-rate pattern as GetCritical, capped by MaxCriticalPower.
		addCriticalDamage += GetBuffParam(ABILITY.CriticalPowerUp, 1, other) - GetBuffParam(ABILITY.CriticalPowerDown, 1, other);
		addCriticalDamage += GetBuffParamInAbilityUpFromAccumGiveDamage(ABILITY_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE.CriticalPowerUp, other);
		addCriticalDamage += GetBuffParam(ABILITY.ConvertCriticalDamageValue, 1, other); // 버프를 상태이상 버프로 설정하여 측정치 변경을 통해 변경 (DebuffBuff 참조)

		critPowerRate += GetBuffParam(ABILITY.CriticalPowerRateUp, 1, other) - GetBuffParam(ABILITY.CriticalPowerRateDown, 1, other);
		critPowerRate += GetBuffParamInAbilityRateUpFromAccumGiveDamage(ABILITY_RATE_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE.CriticalPowerRateUp, other);
		
		if (statusData != null)
			return Mathf.Min((criticalDamage.value + addCriticalDamage) * critPowerRate, statusData.MaxCriticalPower);
		else
			return (criticalDamage.value + addCriticalDamage) * critPowerRate;
	}

	public float GetDodgeRate(BattleStatus other = null) 
	{
		float addDodgeRate = 0.0f;
		float dodgeRate = 1.0f;

		addDodgeRate += GetBuffParam(ABILITY.DodgeUp, 1, other) - GetBuffParam(ABILITY.DodgeDown, 1, other);
		addDodgeRate += GetBuffParam(ABILITY.ConvertDodgeValue, 1, other); // 버프를 상태이상 버프로 설정하여 측정치 변경을 통해 변경 (DebuffBuff 참조)

		// 투명상태이면 회피치가 증가한다.
 		float invisibility = GetBuffParam(ABILITY.Invisibility, 2, other);
		if (invisibility > 0)
		{	
			// Invisibility param 2 is rescaled with the ConvertDodgeValue weight before it is
			// added as flat dodge.
			addDodgeRate += Ability.ConvertParamByAbilityWeight(ABILITY.ConvertDodgeValue, invisibility, statusData.BattleWeight);
		}

		dodgeRate += GetBuffParam(ABILITY.DodgeRateUp, 1, other) - GetBuffParam(ABILITY.DodgeRateDown, 1, other);

		// Units for which ai.IsMob() is true skip the MaxDodge cap.
		if (statusData != null && !ai.IsMob())
			return Mathf.Min((dodge.value + addDodgeRate) * dodgeRate, statusData.MaxDodge);
		else
			return (dodge.value + addDodgeRate) * dodgeRate;
	}
	//상대의 회피확률로 보상된 회피확률을 반환한다.
	public float CompensateDodgeRate(BattleStatus hitter, float dodgeRate)
	{
		int defenderLv = level;
		int hitterLv = hitter.level;

		float weight = Global.constant.DodgeRateWeight;

		// Mirrors CompensateCritical from the defender's side, using DodgeRateWeight and
		// DodgeRateMin, and caps the result at the input rate.
		float compDodgeRate = ((float)defenderLv * (float)(int)tier * weight) / ((defenderLv * (int)tier) + (hitterLv * (int)hitter.tier)) * dodgeRate;
		compDodgeRate = Mathf.Max(compDodgeRate, Global.constant.DodgeRateMin);
		compDodgeRate = Mathf.Min(compDodgeRate, dodgeRate);

		// 몬스터는 타겟이 플레이어이면, 레벨에 따른 회피 보너스를 제공한다.
		if (hitter.GetCharacterType() == CHARACTER_TYPE.Player
			&& ai.characterType == CHARACTER_TYPE.Monster)
		{
			// The level gap is capped at DodgeLimitMaxLv, and a bonus is added only for gaps from
			// DodgeLimitMinLv up to that cap, scaled by DodgeLimitPerRate per DodgeLimitPerLv.
			int val = Mathf.Min(defenderLv - hitterLv, Global.constant.DodgeLimitMaxLv);
			if (val >= Global.constant.DodgeLimitMinLv && val <= Global.constant.DodgeLimitMaxLv)
			{
				compDodgeRate += Global.constant.DodgeLimitPerRate * (val / Global.constant.DodgeLimitPerLv);
			}
			// This cap applies to every monster-versus-player case, even when no level bonus was
			// added.
			compDodgeRate = Mathf.Min(Global.constant.DodgeLimitMaxRate, compDodgeRate);
		}

		// 회피치 보정 무시 (신규 특성)
		compDodgeRate += GetBuffParam(ABILITY.CompensateIgnoreDodgeUp);
		// The ignore buff is added after every cap, so it can lift dodge above them, up to 1.0.
		compDodgeRate = Mathf.Min(compDodgeRate, 1.0f);

		return compDodgeRate;
	}

	//캐릭터 타입별 공격력 산출 공식 DAMAGE s (target)에게 입히는 피해

	public int GetAtk(BattleStatus other)
	{
		// Both attacks include the accumulated-damage bonus by default; the larger is returned,
		// energy on ties.
		int atkPhysic = GetAtkPhysic(other);
		int atkEnergy = GetAtkEnergy(other);

		// 공격력 비교하여 큰 것을 보내줌.
		if (atkPhysic > atkEnergy)
			return atkPhysic;
		return atkEnergy;
	}

	// 캐릭터 타입별 방어력 산출 공식

	public int GetDef(BattleStatus other)
	{
		// Returns the larger buffed defense, energy on ties.
		int abilityPhysic = GetDefPhysic(other);
		int abilityEnergy = GetDefEnergy(other);

		//물리 방어력과 기력 방어력을 비교해 큰 값을 반환
		if (abilityPhysic > abilityEnergy)
			return abilityPhysic;
		return abilityEnergy;
	}

	public string BuildLogStatusNoBuff()
	{
		// Dumps stored stats and statusData factors with no buffs applied, and needs both ai and
		// statusData. The status-factor header appears only when BattleBalanceData reports a type
		// other than NONE.
		StringBuilder statusLog = new StringBuilder();
		
		float persistRate, atkFactor, defFactor;
		STATUS_FACTOR_TYPE statusType = BattleBalanceData.GetStatusFactor(ai, out persistRate, out atkFactor, out defFactor);
		if (statusType != STATUS_FACTOR_TYPE.NONE)
		{
			statusLog.Append("SATUS_FACTOR_TYPE:").Append(statusType.ToString()).Append("\n");
			statusLog.Append("      hpFactor=").Append(persistRate).Append("\n");
			statusLog.Append("      atkFactor=").Append(atkFactor).Append("\n");
			statusLog.Append("      defFactor=").Append(defFactor).Append("\n");
		}
		
		statusLog.Append("      base hp : ").Append(EditorText.GetLimeText(hp.value));
		statusLog.Append("      base maxHp : ").Append(EditorText.GetLimeText(maxhp.value)).Append("\n");
		statusLog.Append("      base atk_physic : ").Append(EditorText.GetLimeText(atkPhysic.value)).Append(", atk_physic_factor=")
			.Append(statusData.factor.physicalAttackPower).Append("\n");
		statusLog.Append("      base def_physic : ").Append(EditorText.GetLimeText(defPhysic.value)).Append(", def_physic_factor=")
			.Append(statusData.factor.physicalDefensePower).Append("\n");
		statusLog.Append("      base atk_energy : ").Append(EditorText.GetLimeText(atkEnergy.value)).Append(", energyAttackPower=")
			.Append(statusData.factor.energyAttackPower).Append("\n");
		statusLog.Append("      base def_energy : ").Append(EditorText.GetLimeText(defEnergy.value)).Append(", def_energy_factor=")
			.Append(statusData.factor.energyDefensePower).Append("\n");
		statusLog.Append("      base atk_speed : ").Append(EditorText.GetLimeText(attackSpeed.value)).Append(", atk_Speed_factor=")
			.Append(statusData.factor.attackSpeed).Append("\n");
		statusLog.Append("      base mov_speed : ").Append(EditorText.GetLimeText(moveSpeed.value)).Append(", move_Speed_factor=")
			.Append(statusData.factor.moveSpeed).Append("\n");
		statusLog.Append("      base dodge rate : ").Append(EditorText.GetLimeText(dodge.value)).Append("\n");
		statusLog.Append("      final dodge rate : ").Append(EditorText.GetLimeText(statusData.FinalDodge)).Append("\n");
		statusLog.Append("      base critical : ").Append(EditorText.GetLimeText(critical.value));
		statusLog.Append("      final critical : ").Append(EditorText.GetLimeText(statusData.FinalCritical));
		statusLog.Append("      base critical_damage : ").Append(EditorText.GetLimeText(criticalDamage.value)).Append("\n");
		statusLog.Append("      base penetrateDamageRate(방어무시) : ").Append(EditorText.GetLimeText(statusData.PenetrateDamageRate)).Append("\n");
		return statusLog.ToString();
	}

	public int GetAtkByDotAbility(ABILITY dotAbilityId)
	{
		// Returns stored, unbuffed attack: physical for Poison and Bleed, energy for every other
		// ability.
		switch (dotAbilityId)
		{
			case ABILITY.Burn:
			case ABILITY.Chill:
			case ABILITY.Shock:
			case ABILITY.Curse:
				return AtkEnergy;
			case ABILITY.Poison:
			case ABILITY.Bleed:
				return AtkPhysic;
			default:
				return AtkEnergy;
		}
	}

	//heroUnit, non-player Unit 의 CHARACTER TYPE을 반환
	public CHARACTER_TYPE GetCharacterType()
	{
		// Falls back to Player when no AI is bound.
		return ai != null ? ai.characterType : CHARACTER_TYPE.Player;
	}

	public float GetDamageRateBySynastryForHitter(BattleStatus other)
	{
		if (other == null) return 0.0f;

		float value = 0.0f;
		// Sums param 2 of own buffs whose param 1 equals the target's heroClass; the target-side
		// version below negates its match, and both return 0 without an opponent.
		value += GetBuffParam(ABILITY.DamageRateUpBySynastry, 2, other, 1, (int)other.heroClass);
		return value;
	}

	public float GetDamageRateBySynastryForTarget(BattleStatus other)
	{
		if (other == null) return 0.0f;

		float value = 0.0f;
		value -= GetBuffParam(ABILITY.DamageRateDownBySynastry, 2, other, 1, (int)other.heroClass);
		return value;
	}

	public float GetBalanceFactorByCamps(BattleStatus other)
	{
		float value = 0.0f;
		// Adds own attack buffs keyed on the target's camp and subtracts the target's defense
		// buffs keyed on this unit's camp. Each half needs the sub-type of the side whose camp is
		// read. Neither lookup passes an opponent, so formula buffs are left out.
		if (other != null && other.HasSubType)
		{
			value += GetBuffParam(ABILITY.DamageRateUpByCampsWhenAttack, 2, null, 1, (int)other.statusSubType.SubType.camps);
		}
		if (other != null && HasSubType)
		{
			value -= other.GetBuffParam(ABILITY.DamageRateDownByCampsWhenDefense, 2, null, 1, (int)statusSubType.SubType.camps);
		}
		return value;
	}

	public float GetDamageRateByAbilityForHitter(BattleStatus other)
	{
		float value = 0.0f;
		if (other != null && other.statusSubType != null && other.statusSubType.hasSubType())
		{
			// Checks each of the target's SUBTYPE_ABILITY_COUNT sub-type abilities in turn, so a
			// buff matching an ability listed twice is counted twice.
			for (int i = 0; i < HeroData.SUBTYPE_ABILITY_COUNT; ++i)
			{
				value += GetBuffParam(ABILITY.DamageRateUpByAbility, 2, other, 1,
					(int)other.statusSubType.SubType.abilitys[i]);
			}
		}
		return value;
	}

	public float GetDamageRateByAbilityForTarget(BattleStatus other)
	{
		float value = 0.0f;
		if (other != null && other.statusSubType != null && other.statusSubType.hasSubType())
		{
			for (int i = 0; i < HeroData.SUBTYPE_ABILITY_COUNT; ++i)
			{
				value -= GetBuffParam(ABILITY.DamageRateDownByAbility, 2, other, 1,
					(int)other.statusSubType.SubType.abilitys[i]);
			}
		}
		return value;
	}

	public float GetMultiHitDmgRateForHitter(BattleStatus other)
	{
		float value = 0.0f;
		// Attacker-side net multi-hit modifier; GetAddMultiHitDmgRate adds it to the target's
		// defensive counterpart.
		value += GetBuffParam(ABILITY.MultiHitDmgRateUpWhenAtk, 1, other);
		value -= GetBuffParam(ABILITY.MultiHitDmgRateDownWhenAtk, 1, other);
		return value;
	}

	public float GetMultiHitDmgRateForTarget(BattleStatus other)
	{
		float value = 0.0f;
		value += GetBuffParam(ABILITY.MultiHitDmgRateUpWhenDef, 1, other);
		value -= GetBuffParam(ABILITY.MultiHitDmgRateDownWhenDef, 1, other);
		return value;
	}

	public static float GetAddMultiHitDmgRate(BattleStatus hitter, BattleStatus target)
	{
		// Returns zero when either side is missing, so neither partial value is used.
		if (hitter == null || target == null)
			return 0.0f;

		float value = 0.0f;
		value += hitter.GetMultiHitDmgRateForHitter(target);
		value += target.GetMultiHitDmgRateForTarget(hitter);
		return value;
	}

	public float GetBalanceFactorForHitter(BattleStatus other)
	{
		float value = 0.0f;
		if (other != null &&
			other.statusSubType != null &&
			other.statusSubType.hasSubType())
		{
			// The target's gender enum, cast to int, is the condition value matched against param
			// 1.
			int gender = (int)other.statusSubType.SubType.gender;
			value += GetBuffParam(ABILITY.BalanceFactorUpGender, 2, other, 1, gender);
		}
		return value;
	}

	public float GetBalanceFactorForTarget(BattleStatus other)
	{
		float value = 0.0f;
		if (other != null &&
			other.statusSubType != null &&
			other.statusSubType.hasSubType())
		{
			int gender = (int)other.statusSubType.SubType.gender;
			value -= GetBuffParam(ABILITY.BalanceFactorDownGender, 2, other, 1, gender);
		}
		return value;
	}

	//방어력, 공격력 프로퍼티의 set을 이용하여 몹 스텟을 새로 바꾸준다.
	public void SetSummonMobWithOwner(float rate, float hpRate, AI owner)
	{
		// 주인 캐릭터 스탯 포인터
		StatusData player = owner.status.statusData;
		// The owner's stored base stats are the start. SummonerAbilityUp adds Param1 to the four
		// attack and defense bases and Param2 to HP, then SummonerAbilityRateUp multiplies by 1 +
		// its params. Only the owner's first buff of each is read. E.g. base attack 1000, +100,
		// ×1.2 gives 1320, and a rate of 0.5 stores 660.
		float baseHp = player.BaseHp;
		float baseAtkPhysic = player.BasePhysicalAttackPower;
		float baseAtkEnergy = player.BaseEnergyAttackPower;
		float baseDefPhysic = player.BasePhysicalDefensePower;
		float baseDefEnergy = player.BaseEnergyDefensePower;
		
		// 주인 AI의 버프만 참조
		HitBuffInfo atkStatus = owner.buffManager.GetFirstBuff(ABILITY.SummonerAbilityUp);
		HitBuffInfo atkStatusRate = owner.buffManager.GetFirstBuff(ABILITY.SummonerAbilityRateUp);
		
		if (atkStatus != null)
		{
			baseAtkPhysic += atkStatus.Param1;
			baseAtkEnergy += atkStatus.Param1;
			baseDefPhysic += atkStatus.Param1;
			baseDefEnergy += atkStatus.Param1;
			
			baseHp += atkStatus.Param2;
		}
		
		if (atkStatusRate != null)
		{
			baseAtkPhysic *= 1+atkStatusRate.Param1;
			baseAtkEnergy *= 1+atkStatusRate.Param1;
			baseDefPhysic *= 1+atkStatusRate.Param1;
			baseDefEnergy *= 1+atkStatusRate.Param1;
			
			baseHp *= 1+atkStatusRate.Param2;
		}
		
		// Each base is truncated to int after scaling; HP uses hpRate while attack and defense use
		// rate.
		statusData.BaseHp = (int)( baseHp * hpRate );
		// 공격력 계산을 위해 팩터를 세팅
		statusData.factor.hp = player.factor.hp;
		// 주인 스텟의 공식 그대로 받아옴
		statusData.BasePhysicalAttackPower = (int)( baseAtkPhysic  * rate );
		statusData.factor.physicalAttackPower = player.factor.physicalAttackPower;
		// Each Final value is read only after its base and factor have been written on this unit's
		// own statusData.
		AtkPhysic = statusData.FinalAtkPhysic;
		
		statusData.BaseEnergyAttackPower = (int)( baseAtkEnergy * rate );
		statusData.factor.energyAttackPower = player.factor.energyAttackPower;
		AtkEnergy = statusData.FinalAtkEnergy;

		statusData.BasePhysicalDefensePower = (int)( baseDefPhysic  * rate );
		statusData.factor.physicalDefensePower = player.factor.physicalDefensePower;
		DefPhysic = statusData.FinalDefPhysic;

		statusData.BaseEnergyDefensePower = (int)( baseDefEnergy * rate );
		statusData.factor.energyDefensePower = player.factor.energyDefensePower;
		DefEnergy = statusData.FinalDefEnergy;

		// 레벨을 주인과 똑같이 강제
		level = owner.status.level;
		
		// The MaxHp setter stores the base, while Hp reads the MaxHp getter, so HP buffs already
		// on the summon are included in its starting HP.
		MaxHp = statusData.FinalHp;
		Hp = MaxHp;
	}

	//==========================================================================================
	private int GetAccumDamage(ATTACKTYPE attackType = ATTACKTYPE.None)
	{
		// None takes the larger of physical and energy; any other attack type returns 0. A
		// positive AccumDamageMax caps the result, so 900 taken with a max of 600 returns 600,
		// while a max of 0 means no cap. Returns 0 without an AI or skill manager.
		int accumDmg = 0;
		if (ai != null && this.ai.skillManager != null)
		{
			switch (attackType)
			{
				case ATTACKTYPE.None:
					accumDmg = Mathf.Max(accumDmg, this.ai.skillManager.AccumDamagePhysic);
					accumDmg = Mathf.Max(accumDmg, this.ai.skillManager.AccumDamageEnergy);
					break;
				case ATTACKTYPE.Physical:
					accumDmg = Mathf.Max(accumDmg, this.ai.skillManager.AccumDamagePhysic);
					break;
				case ATTACKTYPE.Energy:
					accumDmg = Mathf.Max(accumDmg, this.ai.skillManager.AccumDamageEnergy);
					break;
			}

			int maxDmg = this.ai.skillManager.AccumDamageMax;
			if (maxDmg > 0 && accumDmg > maxDmg)
				accumDmg = maxDmg;
		}
		return accumDmg;
	}
	
	private float GetAccumGiveDamageRate()
	{
		if (this.ai == null || this.ai.skillManager == null) return 0;

		int accumGiveDmg = this.ai.skillManager.AccumGiveDamage;
		int accumGiveDmgMax = this.ai.skillManager.AccumGiveDamageMax;

		int accumGivePureDmg = this.ai.skillManager.AccumGivePureDamage;
		int accumGivePureDmgMax = this.ai.skillManager.AccumGivePureDamageMax;

		// Adds the given-damage ratio and the pure-damage ratio, each skipped when its amount is
		// not positive or its max is 0. E.g. 300/1000 plus 50/200 gives 0.55; the sum is not
		// capped at 1.
		float accumGiveDmgRate = 0.0f;

		if (accumGiveDmg > 0 && accumGiveDmgMax != 0)	// MaxAccumGiveDamage가 정의되어 있지 않으면 0때문에 에러뜨니 예외처리
		{
			accumGiveDmgRate += (float)accumGiveDmg / (float)accumGiveDmgMax;
		}

		if (accumGivePureDmg > 0 && accumGivePureDmgMax != 0)
		{
			accumGiveDmgRate += (float)accumGivePureDmg / (float)accumGivePureDmgMax;
		}

		return accumGiveDmgRate;
	}
	
	public float GetCoolTimeRate(bool union)
	{
		// Selects the union or the normal cooldown rate.
		return union? UnionCooltimeRate : CooltimeRate;
	}
}
