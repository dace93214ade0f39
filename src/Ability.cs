#if UNITY_EDITOR
using UnityEditor;
#endif
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


[CustomBuffContract]
public class Ability
{
	public static Texture alpha;

	private ABILITY id;
	private float param;
	private int randOptionGroupId;
	
	public Ability()
	{

	}

	public Ability(ABILITY _id, float _param)
	{
		id = _id;
		param = _param;
	}

	[CustomBuffMember(1)]
	public ABILITY Id
	{
		set { id = value; }
		get { return id; }
	}

	[CustomBuffMember(2)]
	public float Param
	{
		set { param = value; }
		get { return param; }
	}

	public string	Name
	{
		get { return Ability.GetTypeName(id); }
	}

	public int RandOptionGroupId
	{
		set { randOptionGroupId = value; }
		get { return randOptionGroupId; }
	}
		
	public Ability	Copy()
	{
		Ability copy = new Ability();
		copy.Id = this.Id;
		copy.Param = this.Param;
		copy.RandOptionGroupId = this.RandOptionGroupId;

		return copy;
	}
	
	static public string	GetTypeName(ABILITY abilityId)
	{
		return Localization.Get(string.Concat("ABILITY_", (int)abilityId));
	}

	static public ABILITY toAbility(DEFENCE_PENETRATION dp)
	{
		switch(dp)
		{
		case DEFENCE_PENETRATION.Invincible:				return ABILITY.Invincible;
		case DEFENCE_PENETRATION.ImmuneByRate:				return ABILITY.ImmuneByRate;
		case DEFENCE_PENETRATION.Shield:					return ABILITY.Shield;
		case DEFENCE_PENETRATION.Barrier:					return ABILITY.Barrier;
		case DEFENCE_PENETRATION.ImmunePhysicalDamage:		return ABILITY.ImmunePhysicalDamage;
		case DEFENCE_PENETRATION.ImmuneEnergyDamage:		return ABILITY.ImmuneEnergyDamage;
		case DEFENCE_PENETRATION.ShieldPhysic:				return ABILITY.ShieldPhysic;
		case DEFENCE_PENETRATION.ShieldEnergy:				return ABILITY.ShieldEnergy;
		case DEFENCE_PENETRATION.SuperArmor:				return ABILITY.SuperArmor;
		default: return ABILITY.None;
		}
	}

	static public string toParamName(ABILITY_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE param1)
	{
		switch(param1)
		{
			case ABILITY_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE.AttackPowerUp:
				return Localization.Get("STAT_ALL_POWER");

			case ABILITY_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE.CriticalUp:
				return Localization.Get("STAT_CRITICAL_POWER");

			case ABILITY_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE.CriticalPowerUp:
				return Localization.Get("STAT_CRITICAL");

			case ABILITY_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE.PhysicalAttackPowerUp:
				return Localization.Get("STAT_PHYSICAL_POWER");

			case ABILITY_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE.EnergyAttackPowerUp:
				return Localization.Get("STAT_ENERGY_POWER");
		}

		return string.Empty;
	}

	static public string toParamName(ABILITY_RATE_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE param1)
	{
		switch(param1)
		{
			case ABILITY_RATE_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE.AttackPowerRateUp:
				return Localization.Get("STAT_ALL_POWER");

			case ABILITY_RATE_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE.CriticalRateUp:
				return Localization.Get("STAT_CRITICAL_POWER");

			case ABILITY_RATE_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE.CriticalPowerRateUp:
				return Localization.Get("STAT_CRITICAL");

			case ABILITY_RATE_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE.PhysicalAttackPowerRateUp:
				return Localization.Get("STAT_PHYSICAL_POWER");

			case ABILITY_RATE_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE.EnergyAttackPowerRateUp:
				return Localization.Get("STAT_ENERGY_POWER");
		}

		return string.Empty;
	}

	static public DEFENCE_PENETRATION toDefencePenetration(ABILITY ability)
	{
		switch(ability)
		{
		case ABILITY.Invincible:				return DEFENCE_PENETRATION.Invincible;
		case ABILITY.ImmuneByRate:				return DEFENCE_PENETRATION.ImmuneByRate;
		case ABILITY.Shield:					return DEFENCE_PENETRATION.Shield;
		case ABILITY.Barrier:					return DEFENCE_PENETRATION.Barrier;
		case ABILITY.ImmunePhysicalDamage:		return DEFENCE_PENETRATION.ImmunePhysicalDamage;
		case ABILITY.ImmuneEnergyDamage:		return DEFENCE_PENETRATION.ImmuneEnergyDamage;
		case ABILITY.ShieldPhysic:				return DEFENCE_PENETRATION.ShieldPhysic;
		case ABILITY.ShieldEnergy:				return DEFENCE_PENETRATION.ShieldEnergy;
		case ABILITY.SuperArmor:				return DEFENCE_PENETRATION.SuperArmor;
		default: return DEFENCE_PENETRATION.None;
		}
	}

	static public bool IsIconExist(ABILITY abilityId)
	{
		System.String path = "ui/buff/" + (int)abilityId + ".png";
		return null != AssetBundleLoader.Load<Texture>(path);
	}

	static public void SetIcon(UITexture destTexture, ABILITY abilityId, bool grey = false)
	{
		string path = "ui/buff/" + (int)abilityId + ".png";
		SetIcon(destTexture, path, grey);
	}

	static public void SetIcon(UITexture destTexture, string iconPath, bool grey = false)
	{
		if ( destTexture == null )
		{
			Debug.LogError("Ability SetIcon, destTexture is null, iconPath=" + iconPath, LogFilter.SYSTEM);
			return;
		}

		Texture iconTexture = AssetBundleLoader.Load<Texture>(iconPath);
		if (alpha == null)
		{
			alpha = AssetBundleLoader.Load<Texture>("ui/buff/alpha.png");
		}

		Shader shader = null;
		if (grey) 
		{
			shader = Shader.Find("Extend/UI Greyscale");
		}
		else
		{
			shader = Shader.Find("Extend/UI");
		}
		
		if (destTexture.material == null || shader != destTexture.material.shader)
		{
			destTexture.material = new Material(shader);
		}
		
		destTexture.mainTexture = iconTexture;
		destTexture.material.SetTexture("_AlphaTex", alpha);


	}

	static public string GetDesc(ref List<Ability> baseAbilities, ref List<Ability> addAbilities)
	{
		StringBuilder sbAbility = new StringBuilder();
		sbAbility.AppendFormat("{0}{1}[-]\n{2}{3}[-]", CommonColor.abilityBase, GetDesc(ref baseAbilities), CommonColor.abilityChange, GetDesc(ref addAbilities));

		return sbAbility.ToString();
	}

	private static float FindAbilityParam( List<Ability> list, ABILITY id)
	{
		int nCount = list.Count;
		for ( int i = 0; i < nCount; ++i )
		{
			if ( list[i].Id == id )
			{
				return list[i].Param;
			}
		}

		return float.MaxValue;
	}


	static public void GetChangedDesc(List<Ability> oldAbil, List<Ability> newAbil, ref StringBuilder abilName, ref StringBuilder abilValue)
	{
		int nSize = newAbil.Count;

		for (int i = 0; i < nSize; ++i)
		{
			Ability ability = newAbil[i];
			if ( ability.id == ABILITY.None )
				continue;

			if ( i > 0 )
			{
				abilName.Append("\n");
				abilValue.Append("\n");
			}

			abilName.Append(ability.Name);

			float oldValue = FindAbilityParam( oldAbil, ability.Id );
			if ( oldValue == float.MaxValue )
			{
				abilValue.Append(ability.GetParamText());
				continue;
			}

			abilValue.Append(ability.GetChangedParamText(oldValue));
		}
	}

	static public void GetDesc(List<Ability> baseAbil, ref StringBuilder abilName, ref StringBuilder abilValue)
	{
		int nSize = baseAbil.Count;

		for (int i = 0; i < nSize; ++i)
		{
			Ability ability = baseAbil[i];
			if ( ability.id == ABILITY.None )
				continue;

			if ( i > 0 )
			{
				abilName.Append("\n");
				abilValue.Append("\n");
			}

			abilName.Append(CommonColor.abilityBase);
			abilName.Append(ability.Name);
			abilName.Append("[-]");
			
			abilValue.Append(ability.GetParamText());
		}
	}

	static public void GetRandomDesc(List<Ability> baseAbil, List<Ability> randomAbil, ref StringBuilder abilName, ref StringBuilder abilValue)
	{
		GetDesc(baseAbil, ref abilName, ref abilValue);

		int nSize = randomAbil.Count;

		for (int i = 0; i < nSize; ++i)
		{
			Ability ability = randomAbil[i];
			if ( ability.id == ABILITY.None )
				continue;

			abilName.Append("\n");
			abilName.Append(CommonColor.abilityRandom);
			abilName.Append(ability.Name);
			abilName.Append("[-]");

			abilValue.Append("\n");
			abilValue.Append(ability.GetParamText());
		}
	}
	
	public static string GetDesc(ref List<Ability> abilities)
	{
		StringBuilder sb = new StringBuilder();
		
		GetDesc(ref abilities, ref sb);
		
		return sb.ToString();
	}
	
	public static void GetDesc(ref List<Ability> abilities, ref StringBuilder sb)
	{
		for(int i = 0; i < abilities.Count; i++)
		{
			Ability ability = abilities[i];
			ComposeAbilityDesc(ability.Id, ability.Param, 0, ref sb);
		}
	}

	public static void ComposeAbilityDesc(ABILITY abilityId, float param, int idx, ref StringBuilder sb)
	{
		if(abilityId > 0)
		{
			AbilityAttribute attr = GetAttribute(abilityId);
			
			if(sb.Length != 0)
				sb.Append("\n");
			sb.Append(Localization.Get("ABILITY_" + (int)abilityId));
			sb.Append(" ");
			sb.Append(GetParamText(param, idx, attr));
		}
	}
	
	public static void ComposeFormattedAbilityDesc(ABILITY abilityId, float[] param, ref StringBuilder sb)
	{
		if(abilityId > 0)
		{
			AbilityAttribute attr = GetAttribute(abilityId);
			
			string format = Localization.Get("ABILITY_" + (int)abilityId);
			int length = format.Length;
			for(int i = 0; i < length; i++)
			{
				if(format[i] == '$' && i + 2 < length)
				{
					if(format[i + 1] == 'P')		// 파라메터가 들어가는 곳
					{
						int s = format[i + 2] - '1';
						
						if(param.Length > s)
						{
							if(param[s] > 0)
								sb.Append(CommonColor.Increase);
							else
								sb.Append(CommonColor.Decrease);
							
							sb.Append(GetParamText(param[s], s, attr));
							sb.Append("[-]");
						}
						
						i += 2;
					}
					else
					{
						sb.Append(format[i]);
					}
				}
				else
				{
					sb.Append(format[i]);
				}
			}
		}
	}

	public static string GetParamText(float value, int idx, AbilityAttribute abilityAttr, bool forceN1 = false)
	{
		StringBuilder sb = new StringBuilder();

		ABILITY_PARAMFORMAT paramFormat = abilityAttr.GetFormat(idx);

		switch (paramFormat)
		{
		case ABILITY_PARAMFORMAT.Multiply:
			sb.Append("x");
			break;
		case ABILITY_PARAMFORMAT.ReversedSign:
			if (value > 0)
				sb.Append("-");
			else
				sb.Append("+");
			break;
		case ABILITY_PARAMFORMAT.Sign:
			if (value > 0)
				sb.Append("+");
			else
				sb.Append("-");
			break;
		case ABILITY_PARAMFORMAT.ConvertSeconds:
			sb.Append(TimerManager.GetRemainTimeString(CommonUtil.RoundToInt(value), true));
			return sb.ToString();
		case ABILITY_PARAMFORMAT.RandomPickCount:

			sb.Append( RandomPick.GetRandomPickCount((int)value) );
			return sb.ToString();

		default:
			// nothing todo
			break;
		}

		if (abilityAttr.IsPercent(idx) == true)
		{
			value *= 100.0f;
			sb.Append(value.ToStringPointN1(forceN1));
			sb.Append("%");
		}
		else
		{
			sb.Append(CommonUtil.RoundToInt(value));
		}

		return sb.ToString();
	}

	public string GetParamText()
	{
		AbilityAttribute abilityAttr = GetAttribute(id);
		
		return GetParamText(param, 0, abilityAttr);
	}
	
	public string GetChangedParamText(float oldValue)
	{
		StringBuilder sb = new StringBuilder();
		AbilityAttribute abilityAttr = GetAttribute(id);

		sb.Append(GetParamText(oldValue, 0, abilityAttr));
		sb.Append("  ");
		sb.Append(CommonColor.ChangeValue);
		sb.Append("  ");
		sb.Append(GetParamText(param, 0, abilityAttr));
		sb.Append("[-]");

		return sb.ToString();
	}

	public bool IsPercent()
	{
		return IsPercent(Id);
	}
		
	public static bool IsPercent(ABILITY abilityId, int idx = 0)
	{
		AbilityAttribute abilityAttr = Global.db.GetAbilityAttribute(abilityId);

		if (abilityAttr != null)
		{
			return abilityAttr.IsPercent(idx);
		}
		return false;
	}
		
	public static bool IsMovable(ABILITY abilityId)
	{
		AbilityAttribute abilityAttr = Global.db.GetAbilityAttribute(abilityId);

		if (abilityAttr != null)
		{
			return abilityAttr.IsMovable();
		}
		return true;
	}

	public static bool IsStackable(ABILITY abilityId)
	{
		AbilityAttribute abilityAttr = Global.db.GetAbilityAttribute(abilityId);

		if ( abilityAttr != null )
		{
			return abilityAttr.IsStackable();
		}
		return false;
	}

	public static bool IsMultipleIconUsed(ABILITY abilityId)
	{
		AbilityAttribute abilityAttr = Global.db.GetAbilityAttribute(abilityId);

		if ( abilityAttr != null )
		{
			return abilityAttr.IsMultipleIconUsed();
		}
		return false;
	}

	public static bool IsReflectableBuff(ABILITY abilityId)
	{
		return (abilityId != ABILITY.StackConditionDebuff && abilityId != ABILITY.StackConditionBuff);
	}
	public static bool IsStackCondition(ABILITY abilityId)
	{
		return (abilityId == ABILITY.StackConditionBuff || abilityId == ABILITY.StackConditionDebuff);
	}
		
	public static bool IsForceHitMotionSkip(ABILITY abilityId)
	{
		AbilityAttribute abilityAttr = Global.db.GetAbilityAttribute(abilityId);
		
		if (abilityAttr != null )
		{
			return abilityAttr.IsForceHitMotionSkip();
		}
		
		return false;
	}

	// 즉시 수행되어 buf 등록 및 효과 표시 없이 hit를 처리하는 어빌리티.
	public static bool IsImmediateEffect(ABILITY abilityId)
	{
		switch (abilityId)
		{
			case ABILITY.CooltimeReset:
			case ABILITY.Transform:
				return true;
		}

		return false;
	}

	// 중첩, 아이콘, 이펙트가 없는 버프
	public static bool NoEffectAndIcon(ABILITY abilityId)
	{
		switch (abilityId)
		{
			case ABILITY.TermExpUp:
			case ABILITY.TermGoldUp:
			case ABILITY.SummonerAbilityRateUp:
			case ABILITY.SummonerAbilityUp:
			case ABILITY.CooltimeReset:
				return true;
		}

		return false;
	}

	//cc기는 다른 기술로 취소되지 않는다
	public static bool IsImpossibleToCancelHit(ABILITY abilityId)
	{
		switch (abilityId)
		{
			case ABILITY.Stun:
			case ABILITY.Freeze:
			case ABILITY.Snare:
			case ABILITY.Holic:
			case ABILITY.Bind:
				return true;
		}

		return false;
	}

	public static void Apply(AI targetAI, ABILITY abilityId, float param1, float param2, float param3, float duration = 0.0f,
		bool keepWhenTagging = true, bool showIcon = false, bool showEffect = false, SKILL_KIND skillKind = SKILL_KIND.Normal)
	{
		if (null == targetAI)
		{
			return;
		}

		if (abilityId == ABILITY.None)
		{
			return;
		}

		BuffData buffData = new BuffData();
		
		AbilityGroupData abilityGroup = new AbilityGroupData();
		abilityGroup.groupId = 0;
		
		abilityGroup.abilityId = abilityId;
		abilityGroup.keepWhenTagging = keepWhenTagging;
		abilityGroup.param[0] = param1;
		abilityGroup.param[1] = param2;
		abilityGroup.param[2] = param3;
		abilityGroup.time = duration;
		abilityGroup.isEffectDisable = !showEffect;

		buffData.Data = abilityGroup;

		HitBuffInfo hitBuffInfo = HitBuffInfo.Alloc(buffData);
		hitBuffInfo.skillKind = skillKind;
		hitBuffInfo.caster = new TargetObject(targetAI);

		targetAI.buffManager.AddBuff(hitBuffInfo, showIcon, true);
		
		hitBuffInfo.Dealloc();

		// Renewal 이후 전투력/운영자 능력치 수치에 의해 최대 HP가 달라질 수도 있으므로 HP 리셋.
		if(abilityId != ABILITY.Stun)
			targetAI.ResetStatus(targetAI.status.level);
	}

	public static bool IsApplyBuffBeforeHitDamage(ATTACKTYPE attackType, float lifeTime)
	{
		return attackType != ATTACKTYPE.MELEE && lifeTime <= 0f;
	}

	public static bool IsConvertAbility(ABILITY abilityId)
	{
		return abilityId > ABILITY.ConvertAbilityBegin && abilityId < ABILITY.ConvertAbilityEnd;
	}

	public static float ConvertParamByAbilityWeight( ABILITY abilityId, float paramValue, BattleWeightData weightData )
	{
		if ( weightData != null )
		{
			return paramValue * weightData.GetWeight( abilityId );
		}
		return paramValue;
	}

	public static bool IsManualStackable(ABILITY abilityId)
	{
		switch ( abilityId )
		{
			case ABILITY.StackableAttackPowerDown:
			case ABILITY.StackableDefensePowerDown:
			case ABILITY.StackableAttackPowerRateDown:
			case ABILITY.StackableDefensePowerRateDown:
			case ABILITY.StackableSpeedRateDown:
				return true;
			default:
				return false;
		}
	}     

    // buff/debuff 에 대한 이펙트의 원소 타입을 반환.
    public static SKILL_ELEMENT GetSkillElementByAbilityId(ABILITY abilityId)
    {
        switch ( abilityId )
        {
			case ABILITY.Burn:
                return SKILL_ELEMENT.Fire;

			case ABILITY.Chill:
			{
				return SKILL_ELEMENT.Cold;
			}

            case ABILITY.Poison:
            {
                return SKILL_ELEMENT.Poison;
            }

			case ABILITY.Shock:	return SKILL_ELEMENT.Lighting;
			case ABILITY.Curse:	return SKILL_ELEMENT.Mind;

			default:
					return SKILL_ELEMENT.None;
        }
    }

	public static bool IsProportionDamage( ABILITY abilityId )
	{
		switch( abilityId )
		{
			case ABILITY.PhysicalDamageRate:		
			case ABILITY.PhysicalDefenseDamageRate:	
			case ABILITY.HPDamageRate:				
			case ABILITY.EnergyDamageRate:
			case ABILITY.EnergyDefenseDamageRate:
			case ABILITY.DamageRateByOtherMaxHP:
			case ABILITY.DamageRateByOtherHP:

			case ABILITY.AccumDamagedRateAddDamagePhysical:
			case ABILITY.AccumDamagedRateAddDamageEnergy:
			
				return true;
		}
		
		return false;
	}

	public static bool IsAccumDamage( ABILITY abilityId )
	{
		switch ( abilityId )
		{
			case ABILITY.AccumDamagedRateAddDamagePhysical:
			case ABILITY.AccumDamagedRateAddDamageEnergy:
				return true;
		}
		
		return false;
	}

	// 하위 버프의 duration을 상위 버프와 공유하는 특성이 없는 버프 및 propotion damage 계열
	public static bool CanPersistTime( ABILITY abilityId )
	{
		if( IsProportionDamage(abilityId) || 
			IsConvertAbility(abilityId) ||
			abilityId == ABILITY.RecoveryHPRate ||
			abilityId == ABILITY.ApplyOtherByTarget)
		{
			return false;
		}

		return true;
	}
	
	public static bool CanUseWhenDead( ABILITY abilityId )
	{
		// 부활 버프일 경우
		if( abilityId == ABILITY.Revival )
			return true;
		// 사망 관련 버프일 경우
		if( IsProportionDamage( abilityId ) )
			return true;
		return false;
	}
	
	public static AbilityAttribute GetAttribute( ABILITY ability )
	{
		return Global.db.GetAbilityAttribute( ability );
	}
	
	public static string GetCharacterPrefabName(float param)
	{
		return Global.db.GetCharacterPrefabName( Convert.ToInt32(param), CHARACTER_TYPE.Monster );
	}

	[Obsolete("Deprecated, please use AbilityCachedData.IsDot")]
	public static bool IsDot(ABILITY abilityId)
	{
		return AbilityCachedData.IsDot(abilityId);
	}
	[Obsolete("Deprecated, please use AbilityCachedData.IsDebuff")]
	public static bool IsDebuff(ABILITY abilityId)
	{
		return AbilityCachedData.IsDebuff(abilityId);
	}
	[Obsolete("Deprecated, please use AbilityCachedData.IsBuff")]
	public static bool IsBuff(ABILITY abilityId)
	{
		return AbilityCachedData.IsBuff(abilityId);
	}

	static public bool IsReplaceHitBuff(ABILITY abilityId)
	{
		return ABILITY.ApplyOtherByTarget == abilityId;
	}

	public static bool IsOrderAbility(ABILITY abilityId)
	{
		return (abilityId == ABILITY.OrderToAI_PhaseIndex || 
				abilityId == ABILITY.OrderToAI_SkillIndex);
	}

	public static HitBuffInfo ReplaceByHitBuff(HitBuffInfo originHitBuffInfo, HitData hitData, AI hitterAI, AI targetAI, int stackCount)
	{
		if(hitData == null || targetAI == null || originHitBuffInfo == null)
			return null;

		if(originHitBuffInfo.Type == ABILITY.ApplyOtherByTarget)
		{
			SkillInfo skillInfo = hitData.GetCurrentSkillInfo();
			
			if(skillInfo != null && hitterAI != null && hitterAI.skillManager != null)
			{
				int newAbilityGroupId = ApplyOtherByTarget.GetAbilityGroupId(originHitBuffInfo.GroupId, hitterAI, targetAI);
				if(newAbilityGroupId > 0)
				{
					BuffData replaceBuffData = new BuffData(newAbilityGroupId);
					
					return hitterAI.skillManager.MakeHitBuffInfo(hitterAI, replaceBuffData, skillInfo.skillId, targetAI, stackCount);
				}
			}
		}

		return null;
	}

}
