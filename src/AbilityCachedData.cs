/*
 * Keeps static sets of dot, debuff and crowd-control ability ids, which AbilityAttribute.LoadCSV
 * empties with ClearAll and then refills row by row, so these lookups answer without the attribute
 * table. AbilityPriority compares a hit buff's priority with the first buff of each list in a
 * BuffManager's table.
 */
using System.Collections.Generic;

public class AbilityCachedData
{
	private static HashSet<ABILITY> cached_AbilityId_Dot = new HashSet<ABILITY>();
	public static bool IsDot(ABILITY abilityId)
	{
		return cached_AbilityId_Dot.Contains( abilityId );	
	}

	private static HashSet<ABILITY> cached_AbilityId_Debuff = new HashSet<ABILITY>();
	public static bool IsDebuff(ABILITY abilityId)
	{
		return cached_AbilityId_Debuff.Contains( abilityId );
	}

	/// <summary>
	/// Any id missing from the debuff set counts as a buff, including ids that were never loaded.
	/// </summary>
	public static bool IsBuff( ABILITY abilityId )
	{
		return !IsDebuff( abilityId );
	}

	private static HashSet<ABILITY> cached_AbilityId_CC = new HashSet<ABILITY>();

	public static bool IsCC( ABILITY abilityId )
	{
		return cached_AbilityId_CC.Contains( abilityId );
	}

	/// <summary>
	/// Empties the caller's list first, then copies the set, so the order follows HashSet
	/// enumeration rather than load order.
	/// </summary>
	public static void SetCCList( ref List<ABILITY> abilityList )
	{
		abilityList.Clear();
		foreach( ABILITY abilityId in cached_AbilityId_CC )
			abilityList.Add(abilityId);
	}

	public static void ClearAll()
	{
		cached_AbilityId_Dot.Clear();
		cached_AbilityId_Debuff.Clear();
		cached_AbilityId_CC.Clear();
	}

	public static void AddDot(ABILITY abilityId)
	{
		cached_AbilityId_Dot.Add(abilityId);
	}

	public static void AddDeBuff(ABILITY abilityId)
	{
		cached_AbilityId_Debuff.Add(abilityId);
	}

	public static void AddCC(ABILITY abilityId)
	{
		cached_AbilityId_CC.Add(abilityId);
	}
}


public class AbilityPriority
{
	/// <summary>
	/// Returns true at the first list whose head buff has a strictly higher priority; empty lists
	/// are skipped, and a null manager or table gives false.
	/// </summary>
	public static bool HasGreaterPeriority( BuffManager buffMgr , HitBuffInfo hitBufInfo )
	{
		if ( buffMgr != null  &&  buffMgr.BuffTable != null )
		{
			int current    = hitBufInfo.GetPeriority();
			{
				Dictionary<ABILITY, List<HitBuffInfo>>.Enumerator it = buffMgr.BuffTable.GetEnumerator();
				
				while( it.MoveNext() )
				{
						List<HitBuffInfo> buffs = it.Current.Value; 

						if( buffs.Count > 0 )
						{
							HitBuffInfo buff = buffs[0];
							if( buff.GetPeriority() > current )
							{
									return true;
							}
						}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Same walk, but a head priority equal or lower matches; with current 3, a head at 3 returns
	/// true.
	/// </summary>
	public static bool HasEqualOrLessPeriority( BuffManager buffMgr, HitBuffInfo hitBufInfo )
	{
		if ( buffMgr != null  &&  buffMgr.BuffTable != null )
		{
			int current = hitBufInfo.GetPeriority();
			{
				Dictionary<ABILITY, List<HitBuffInfo>>.Enumerator it = buffMgr.BuffTable.GetEnumerator();

				while( it.MoveNext() )
				{
					List<HitBuffInfo> buffs = it.Current.Value; 

					if( buffs.Count > 0 )
					{
						HitBuffInfo buff = buffs[0];
						if( buff.GetPeriority() <= current )
						{
							return true;
						}
					}
				}
			}
		}
		
		return false;
	}
}
