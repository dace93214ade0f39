/*
 * Caches costume entries and answers shop and hero-list queries from that cache. ComposeData must
 * run first: it creates or clears the table and fills it from Global.db. Until it has run, GetList
 * and GetListHasCostumeHero return false and GetCostumeData returns null. Each query walks the
 * table's Values by index and combines per-costume checks from CostumeData, such as ownership,
 * selling state and visibility. GetCostumeDataWithHeroGroupId builds one hero group's costume list
 * for display, adding a synthesized entry with costume id 0 for the base look.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CostumeDataHelper
{
	/// <summary>
	/// Keyed by costume id, which is the key GetCostumeData looks up; null until the first
	/// ComposeData.
	/// </summary>
	private BetterDictionary<int,CostumeData> tableCostumeData = null;

	public CostumeDataHelper()
	{
	}
	
	/// <summary>
	/// Empties the table but keeps the instance, so later queries see no costumes instead of
	/// returning false.
	/// </summary>
	public void ClearData()
	{
		if( tableCostumeData != null )
		{
			tableCostumeData.Clear();
		}
	}
	
	public void ComposeData()
	{
		if( tableCostumeData == null )
		{
			tableCostumeData = new BetterDictionary<int,CostumeData>();
		}
		
		// Clearing before the fill stops entries from an earlier compose from lingering when the
		// table already existed.
		tableCostumeData.Clear();
		
		Global.db.GetHeroDataWithCostumeIdList( ref tableCostumeData );
	}
	
	/// <summary>
	/// The four lists are appended to, never cleared, so callers pass empty lists. Returns false
	/// only when ComposeData has never run.
	/// </summary>
	public bool GetList( ref List<int> listAll, ref List<int> listNew, ref List<int> listSale, ref List<int> listHas )
	{
		if( tableCostumeData == null )
		{
			return false;
		}
		
		CostumeData costumeData;
		int heroId;
		int i = 0;
		int n = tableCostumeData.Count;
		for( ; i < n; ++i )
		{
			costumeData = tableCostumeData.Values[i];
			heroId = costumeData.HeroId;
			
			// Entries without a hero (HeroId 0) are skipped entirely.
			if( heroId > 0 )
			{
				if( costumeData.HasCostume() == false )
				{
					// An unowned costume on sale goes to listAll, and also to listNew or listSale
					// per its flags. An unowned costume not on sale is listed only if UniformData
					// marks it visible or its sales period is over; otherwise it appears in no
					// list.
					if ( costumeData.IsSelling() == true  ) //It is on sale
					{
						if(costumeData.IsNew)
						{
							listNew.Add(heroId);
						}
						
						if(costumeData.IsOnSale)
						{
							listSale.Add(heroId);
						}
						
						listAll.Add(heroId);
					}
					else if ( UniformData.IsVisible( costumeData.CostumeId ) == true || costumeData.IsSalePeriodOver() == true )
					{
						listAll.Add(heroId);
					}
				}
				else
				{
					// Owned costumes go to listHas and listAll whatever their shop state.
					listHas.Add(heroId);
					listAll.Add(heroId);
				}
			}
		}
		
		return true;
	}

	/// <summary>
	/// Returns the first package, in table order of the group's costumes, that includes one of
	/// those costumes' shop goods, is not disabled and still holds a costume the player lacks; null
	/// when none qualifies.
	/// </summary>
	public PackageItemData GetPackageData(int heroGroupId)
	{
		List<CostumeData> lstCD = new List<CostumeData>();
		bool item = GetListCostumeData(ref lstCD, heroGroupId);
		if (item)
		{
			for (int i = 0; i < lstCD.Count; ++i)
			{
				if (lstCD[i].shopData != null)
				{
					PackageItemData pciData = Global.db.GetPackageItemByIncludeItem(
						lstCD[i].shopData.goods.type, lstCD[i].shopData.goods.value);

					if (pciData != null
					    && !pciData.IsDisableShopItem()
					    && !pciData.HasAllCostume())
					{
						return pciData;
					}
				}
			}
		}
		return null;
	}
	
	public bool GetListCostumeData( ref List<CostumeData> list, int heroGroupId  )
	{
		// If ComposeData has not run, reading the table's Count throws; the exception is logged
		// and false is returned with nothing added.
		try
		{
			int i = 0;
			int n = 0;
			for( i = 0, n = tableCostumeData.Count; i < n; ++i )
			{
				if ( tableCostumeData.Values[i].HeroGroupId == heroGroupId)
				{
					list.Add(tableCostumeData.Values[i]);
				}
			}
		}
		catch( Exception e )
		{
			Debug.LogError( "[E] GetListHasCostumeHero exception:" + e.ToString(), LogFilter.SYSTEM );
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Builds one hero per group, owned groups first and then by group id. For Available and Sale
	/// any visible costume of the group may qualify; otherwise the first visible costume met per
	/// group decides the filter, so which costume that is depends on table order.
	/// </summary>
	public bool GetListHasCostumeHero( ref List<HeroData> listHasCostume, HeroCostumeSortList sortType, bool orderByDesc )
	{
		if( tableCostumeData == null )
		{
			return false;
		}
		
		try
		{
			// Hero groups already settled; any later costume of a group in this list is skipped.
			List<int> doneList = new List<int>();
			
			int i = 0;
			int n = 0;
			
			// copy costume data list
			List<CostumeData> list = new List<CostumeData>( tableCostumeData.Count );
			for( i = 0, n = tableCostumeData.Count; i < n; ++i )
			{
				list.Add( tableCostumeData.Values[i] );
			}
			
			// sort list
			list.Sort( delegate(CostumeData lhs, CostumeData rhs) {				
				// Owned hero groups sort ahead of unowned ones; ties fall back to ascending group
				// id.
				bool hasLHS = Global.me.HasHeroByGroupId( lhs.HeroGroupId );
				bool hasRHS = Global.me.HasHeroByGroupId( rhs.HeroGroupId );
				
				if( hasLHS != hasRHS )
				{
					return hasLHS ? -1 : 1;
				}
				
				return lhs.HeroGroupId.CompareTo( rhs.HeroGroupId );
			});
			
			listHasCostume.Clear();
			
			CostumeData costumeData;
			i = 0;
			n = list.Count;
			for( ; i < n; ++i )
			{
				costumeData = list[i];
				
				if( doneList.Contains( costumeData.HeroGroupId ) == false && costumeData.CanVisible() == true )
				{					
					MyHeroInfo myHero = Global.me.GetHeroByGroupId( costumeData.HeroGroupId );
					// Uses the owned hero's data when there is one, otherwise the group's hero
					// data with costume id 0, so the entry shows the hero rather than this
					// costume.
					HeroData herodata = myHero != null ? myHero.Data : Global.db.GetHeroDataByGroupIdAndCostumeId( costumeData.HeroGroupId, 0 );
					
					if( herodata != null )
					{
						// For All and UnAvailable the first visible costume settles the group even
						// when it fails the filter, so UnAvailable drops a group whose first
						// visible costume is owned.
						if( sortType != HeroCostumeSortList.Available && sortType != HeroCostumeSortList.Sale )
						{
							doneList.Add( costumeData.HeroGroupId );
						}
						
						switch( sortType )
						{
						case HeroCostumeSortList.All:
							listHasCostume.Add( herodata );
							break;
						case HeroCostumeSortList.Available:
							if( costumeData.HasCostume() == true )
							{
								doneList.Add( costumeData.HeroGroupId );
								listHasCostume.Add( herodata );
							}
							break;
						case HeroCostumeSortList.UnAvailable:
							if( costumeData.HasCostume() == false )
							{
								listHasCostume.Add( herodata );
							}
							break;
						case HeroCostumeSortList.Sale:
							if( costumeData.IsOnSale == true )
							{
								doneList.Add( costumeData.HeroGroupId );
								listHasCostume.Add( herodata );
							}
							break;
						}
					}
				}
			}
		}
		catch( Exception e )
		{
			Debug.LogError( "[E] GetListHasCostumeHero exception:" + e.ToString(), LogFilter.SYSTEM );
		}
		
		return true;
	}
	
	public void GetCostumeDataWithHeroGroupId( int heroGroupId, ref List<CostumeData> listCostumeData, ref int equippedIndex, int findHeroId )
	{
		try
		{
			// Both outputs are reset first, so nothing from an earlier call leaks into the result.
			equippedIndex = 0;

			listCostumeData.Clear();
			
			// Both findHeroId and each candidate's HeroId pass through RemoveTierAndGrade, so the
			// match is made on those reduced ids.
			if( findHeroId > 0 )
			{
				findHeroId = HeroData.RemoveTierAndGrade( findHeroId );
			}
			
			List<int> costumeIdList = new List<int>();
			
			HeroGroupData heroGroupData = Global.db.GetHeroGroupData(heroGroupId);
			 
			List<HeroData> heroDataList = Global.db.GetAllHeroDataListByGroupId( heroGroupId, heroGroupData.maxGrade, heroGroupData.startTier );
			
			int i = 0;
			int n = heroDataList.Count;

						
			for( ; i < n; ++i )
			{
				HeroData heroData = heroDataList[i];
				// Several hero entries can share one costume id; once a costume is added, its
				// later repeats are skipped.
				if( costumeIdList.Contains( heroData.costumeId ) == false )
				{
					CostumeData costumeData = null;
					
					// Costume id 0 has no table entry, so a CostumeData holding only this hero
					// data is built; its ItemId stays 0, so its CostumeId is 0.
					if( heroData.costumeId == 0 )
					{	
						costumeData = new CostumeData();
						costumeData.SetDataForBaseHeroData( heroData );
					}
					else
					{
						costumeData = GetCostumeData( heroData.costumeId );
					}
					
					if( costumeData != null )
					{
						// With a findHeroId the match picks the index, otherwise the equipped
						// costume does. The index is the list count when found, that is, the
						// position this costume takes if the check below adds it.
						if( findHeroId > 0 )
						{
							int tmp = HeroData.RemoveTierAndGrade( costumeData.HeroId );
							if( tmp == findHeroId )
							{
								equippedIndex = listCostumeData.Count;
							}
						}
						else if( costumeData.IsEquip() == true )
						{
							equippedIndex = listCostumeData.Count;
						}
						
						// The base look is always listed; other costumes only when CanVisible
						// allows.
						if( costumeData.CostumeId == 0 || costumeData.CanVisible() == true )
						{
							listCostumeData.Add(costumeData);
							costumeIdList.Add(heroData.costumeId);
						}
					}
				}
			}
			
		}
		catch( Exception e)
		{
			Debug.LogError( "[E] GetCostumeDataWithHeroGroupId exception:\n" + e.ToString(), LogFilter.SYSTEM );
		}
	}
	
	public CostumeData GetCostumeData( int costumeId )
	{
		// Non-positive ids have no entry; the base look (0) is never in the table.
		if( costumeId <= 0 )
		{
			return null;
		}
		
		// check null member
		if( tableCostumeData == null )
		{
			return null;
		}
		
		// check same member
		if( tableCostumeData.ContainsKey(costumeId) == true )
		{
			return tableCostumeData[costumeId];
		}
		
		return null;
	}
}
