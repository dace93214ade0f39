#if UNITY_EDITOR
using UnityEditor;
#endif
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class AbilityAttribute
{
	public enum MASK
	{
		Debuff  				= 1,
		HitMotionSkip  			= 2,
		Dot 					= 4,
		Movable					= 8,
		ForceHitMotionSkip 		= 16,
		DebuffCountForImmune	= 32,
	}
	
	public string commonEffect;
	public string commonEndEffect;
	public int mask;
	public ABILITY_STACKWAY stackWay;
	public Color color;
	public int priority;
	public ABILITY_KIND abilityKind;
	public PARAM_TYPE[] paramType = new PARAM_TYPE[3];
	public ABILITY_PARAMFORMAT[] paramFormat = new ABILITY_PARAMFORMAT[3];

	public enum PARAM_TYPE
	{
		NotUse,		// 사용하지 않음
		Value,		// 일반 값
		Permillage,	// 퍼밀라
	}

	public static void LoadCSV(string path, ref Dictionary<int, AbilityAttribute> table)
	{
		CSVReadValue	reader = new CSVReadValue();
		CSVLoader		loader = new CSVLoader();
		if ( !loader.Load(ref reader, path) )
			return;

		AbilityCachedData.ClearAll();
		
		int stackway = 0;

		while ( !reader.IsEOF())
		{
			AbilityAttribute abilityAttr = new AbilityAttribute();
			int index = 0;

			ABILITY	ability		=	(ABILITY)reader.GetInt(index);

			abilityAttr.paramType[0] = (PARAM_TYPE)reader.GetInt(++index);
			abilityAttr.commonEffect = reader.GetValue(++index, false);
			string strColor = reader.GetValue(++index, false);
			abilityAttr.color = strColor == string.Empty ? Color.white : NGUIText.ParseColor(strColor);
			if (reader.GetBool(++index) == true) abilityAttr.mask |= (int)AbilityAttribute.MASK.Debuff;

			stackway = reader.GetInt(++index);
			if(stackway == 1)
				abilityAttr.mask |= (int)AbilityAttribute.MASK.HitMotionSkip;
			else if(stackway == 2)
				abilityAttr.mask |= (int)AbilityAttribute.MASK.ForceHitMotionSkip;

			if (reader.GetBool(++index) == true) abilityAttr.mask |= (int)AbilityAttribute.MASK.Dot;
			if (reader.GetBool(++index) == true) abilityAttr.mask |= (int)AbilityAttribute.MASK.Movable;

			switch (reader.GetInt(++index))
			{
			case 1:
				abilityAttr.stackWay = ABILITY_STACKWAY.Yes;
				break;
			case 2:
				abilityAttr.stackWay = ABILITY_STACKWAY.YesWithParam1_MultiIcon;
				break;
			default:
				abilityAttr.stackWay = ABILITY_STACKWAY.No;
				break;
			}

			abilityAttr.paramFormat[0] = (ABILITY_PARAMFORMAT)reader.GetInt(++index);
			for (int i = 1; i < 3; ++i)
			{
				abilityAttr.paramType[i] = (PARAM_TYPE)reader.GetInt(++index);
				abilityAttr.paramFormat[i] = (ABILITY_PARAMFORMAT)reader.GetInt(++index);
			}
			abilityAttr.commonEndEffect = reader.GetValue(++index, false);
			abilityAttr.priority = reader.GetInt(++index);
			if( reader.GetBool(++index) == true ) abilityAttr.mask |= (int)AbilityAttribute.MASK.DebuffCountForImmune;
			abilityAttr.abilityKind = (ABILITY_KIND)reader.GetInt(++index);

			table.Add((int)ability, abilityAttr);

			if( abilityAttr.IsDot() ) 	AbilityCachedData.AddDot(ability);
			if( abilityAttr.IsDebuff()) AbilityCachedData.AddDeBuff(ability);
			if( abilityAttr.IsCC(ability))	AbilityCachedData.AddCC(ability);

			reader.MoveNext();
		}
	}

	public bool IsPercent(int idx)
	{
		return paramType[idx] == PARAM_TYPE.Permillage;
	}

	public bool IsMovable()
	{
		int bit = (int)MASK.Movable;
		return (mask & bit) == bit;
	}

	public bool IsDebuff()
	{
		int bit = (int)AbilityAttribute.MASK.Debuff;
		return (mask & bit) == bit;
	}

	public bool IsBuff()
	{
		int bit = (int)AbilityAttribute.MASK.Debuff;
		return !((mask & bit) == bit);
	}

	public bool IsHitMotionSkip()
	{
		int bit = (int)MASK.HitMotionSkip;
		return (mask & bit) == bit;
	}

	public bool IsDebuffCountForImmune()
	{
		int bit = (int)MASK.DebuffCountForImmune;
		return (mask & bit) == bit;
	}

	public bool IsDot()
	{
		int bit = (int)AbilityAttribute.MASK.Dot;

		return (mask & bit) == bit;
	}

	public bool IsMultipleIconUsed()
	{
		return stackWay == ABILITY_STACKWAY.YesWithParam1_MultiIcon;
	}

	public bool IsStackable()
	{
		return !(stackWay == ABILITY_STACKWAY.No);
	}

	public bool IsStackableWithEqualParam1()
	{
		return stackWay == ABILITY_STACKWAY.YesWithParam1_MultiIcon;
	}

	public bool IsForceHitMotionSkip()
	{
		int bit = (int)MASK.ForceHitMotionSkip;
		return (mask & bit) == bit;
	}

	public ABILITY_PARAMFORMAT GetFormat(int idx)
	{
		return paramFormat[idx];
	}

	public int GetPeriority()
	{
		return priority;
	}

	public bool IsCC(ABILITY abilityId)
	{
		if( abilityId == ABILITY.Stun ||
			abilityId == ABILITY.Fright ||
			abilityId == ABILITY.Freeze ||
			abilityId == ABILITY.Snare ||
			abilityId == ABILITY.Web ||
			abilityId == ABILITY.Holic ||
			abilityId == ABILITY.Polymorph ||
			abilityId == ABILITY.MindControl ||
			abilityId == ABILITY.Bind ||
			abilityId == ABILITY.Paralysis )
		{
			return true;
		}

		return false;
	}
}

// unity에서 ABILITY를 key로 dictionary를 사용하려면 comparer를 지정해줘야한다.
public struct ABILITYComparer : IEqualityComparer<ABILITY> 
{
	public bool Equals(ABILITY x, ABILITY y)
	{
		return x == y;
	}
	public int GetHashCode(ABILITY obj) 
	{
	    return (int)obj;
	}
}
