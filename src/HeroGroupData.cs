/*
 * Summarises the hero table per group. LoadGroupData rebuilds the group table in one pass,
 * tracking for each groupId the highest visible heroId, the highest grade and the lowest and
 * highest tier. GetHeroDataByHeroIdMax uses that summary to pick a representative hero.
 */
using UnityEngine;

public class HeroGroupData
{
	public int maxGrade;
	public int heroIdMax;
	
	public TIER startTier;
	public TIER endTier;

	public static void LoadGroupData( ref BetterDictionary<int, HeroData> heroTable, ref BetterDictionary<int, HeroGroupData> heroGroupTable )
	{
		heroGroupTable.Clear();
		
		for( int i = 0, count = heroTable.Count; i < count; ++i )
		{
			HeroData data = heroTable.Values[i];
			
			if( heroGroupTable.ContainsKey( data.groupId ) )
			{
				HeroGroupData heroGroupData = heroGroupTable[data.groupId];
				if( data.isVisible && heroGroupData.heroIdMax < data.heroId )
					heroGroupData.heroIdMax = data.heroId;
				if( heroGroupData.maxGrade < data.grade )
					heroGroupData.maxGrade = data.grade;
				if( heroGroupData.endTier < data.tier)
					heroGroupData.endTier = data.tier;
				if( heroGroupData.startTier > data.tier)
					heroGroupData.startTier = data.tier;
			}
			else
			{
				HeroGroupData heroGroupData = new HeroGroupData();
				// heroIdMax stays 0 until a visible row is seen, and maxGrade never starts below
				// Global.constant.MaxGrade.
				heroGroupData.heroIdMax = (data.isVisible ? data.heroId : 0);
				heroGroupData.maxGrade = Mathf.Max( Global.constant.MaxGrade, data.grade );
				heroGroupData.endTier = data.tier;
				heroGroupData.startTier = data.tier;
				heroGroupTable.Add( data.groupId, heroGroupData );
			}
		}
	}

	public static HeroData GetHeroDataByHeroIdMax( int heroGroupId )
	{
		HeroData heroData = null;
		HeroGroupData heroGroupData = Global.db.GetHeroGroupData( heroGroupId );
		if( heroGroupData != null )
		{
			heroData = Global.db.GetHeroData( heroGroupData.heroIdMax );
		}
		
		// Falls back to a plain group lookup when the group is unknown or its heroIdMax, such as
		// 0, matches no hero.
		if( heroData == null )
			heroData = Global.db.GetHeroDataByGroupId( heroGroupId );
		return heroData;
	}
}
