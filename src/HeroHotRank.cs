/*
 * Parses hot-rank usage statistics from a LitJson stream and keeps them sorted for display.
 * HeroHotRank.LoadJson clears its lists, then hands each top-level property to
 * HeroHotRankSingle.LoadJson or a raid loader. The section loaders read until their object ends
 * and then return, so the outer loop continues with the next property. An entry's usage percentage
 * is its score divided by its section's tsco total, capped at 100. After loading, Sort orders the
 * raid teams, the raid list, and the normal and PvP lists.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;


public class HeroHotRankTeam
{
	/// <summary>
	/// Every team holds this many group ids, and both the hgi parser and the comparator depend on
	/// it.
	/// </summary>
	public static readonly int DeckLength = 3;
	
	public List<Team> teamList = new List<Team>();
	
	public class Team
	{
		public int[] heroGroupId = new int[DeckLength];
		public float useRate;
		public int rank;
		public int score;
	}
	
	public List<Team> TeamList	{ get { return teamList; } }
	
	public void Sort()
	{
		if( teamList.Count <= 0 )
			return;
		
		// Orders by rank ascending, then by group ids slot by slot; identical teams compare equal.
		teamList.Sort( 
			delegate( Team l, Team r ) 
			{ 
				if( l.rank != r.rank )
				{
					if( l.rank > r.rank )
						return 1;
					return -1;
				}
				for( int i = 0; i < DeckLength; ++i )
				{
					if( l.heroGroupId[i] != r.heroGroupId[i] )
					{
						if( l.heroGroupId[i] > r.heroGroupId[i] )
							return 1;
						return -1;
					}
				}
				return 0;
			} 
		);
	}

	public static void LoadJson( JsonReader reader, ref List<Team> list )
	{
		string[] key = new string[]{ ":" };
		// Total score for the section. The ratios below divide by whatever tsco has been read so
		// far, so tsco must come before tbl to give real percentages.
		long t_sco = 0;
		
		while( reader.Read() )
		{
			if( reader.Token == JsonToken.ObjectEnd )
				break;
			if( reader.Token != JsonToken.PropertyName )
				continue;
			
			string propertyName = JsonUtil.GetPropertyName( reader );
			
			if( propertyName.Equals("tsco") )
			{
				t_sco = JsonUtil.GetValueLong( reader );
			}
			else if( propertyName.Equals("tbl") )
			{
				Team team = null;	
				while( reader.Read() )
				{
					if( JsonUtil.IsValueNull( reader ) )
						break;
					if( reader.Token == JsonToken.ArrayEnd )
						break;
					// Each object in the tbl array starts a new Team, which is added to the list
					// when that object ends.
					if( reader.Token == JsonToken.ObjectStart )
						team = new Team();
					else if( reader.Token == JsonToken.ObjectEnd )
						list.Add( team );
					else if( reader.Token == JsonToken.PropertyName )
					{
						string t_property = JsonUtil.GetPropertyName( reader );
						if( t_property.Equals("rank") )
						{
							// The stored rank is the read value plus one, so 0 in the stream
							// becomes rank 1.
							team.rank = JsonUtil.GetValueInt( reader ) + 1;
						}
						else if( t_property.Equals("hgi") )
						{
							string temp = JsonUtil.GetValue( reader, false );
							// hgi is a colon-separated string: 12:34:56 fills the three slots with
							// 12, 34 and 56. Extra parts are ignored, and missing parts leave 0.
							string[] splits = temp.Split(key, System.StringSplitOptions.None);
							for( int i = 0; i < splits.Length && i < team.heroGroupId.Length; ++i )
							{
								team.heroGroupId[i] = int.Parse( splits[i] );
							}
						}
						else if( t_property.Equals("sco") )
						{
							team.score = JsonUtil.GetValueInt( reader );
							double ratio = (double)team.score / (double)t_sco;
							// Example: score 250 with tsco 1000 gives 25, and scores above tsco
							// are capped at 100.
							team.useRate = Mathf.Min( 1.0f, (float)ratio ) * 100.0f;
						}
					}
				}
			}
		}
	}
}

public class HeroHotRankSingle
{
	public int heroGroupId;
	public float usePercent;
	public long score;	
	public int rank;

	
	public HeroHotRankSingle( int _heroGroupId, float _useRate, int _rank, long _score )
	{
		heroGroupId = _heroGroupId;
		usePercent = _useRate;
		rank = _rank;
		score = _score;
	}

	public static void LoadJson( JsonReader reader, ref List<HeroHotRankSingle> list )
	{
		// Unlike the team loader, this clears the target list first.
		list.Clear();
		long t_sco = 0;
		
		while( reader.Read() )
		{
			if( reader.Token == JsonToken.ObjectEnd )
				break;
			if( reader.Token != JsonToken.PropertyName )
				continue;
			
			string propertyName = JsonUtil.GetPropertyName( reader );
			if( propertyName.Equals("tsco") )
			{
				t_sco = JsonUtil.GetValueLong( reader );
			}
			else if( propertyName.Equals("tbl") )
			{
				HeroHotRankSingle team = null;
				while( reader.Read() )
				{
					if( JsonUtil.IsValueNull( reader ) )
						break;
					if( reader.Token == JsonToken.ArrayEnd )
						break;
					if( reader.Token == JsonToken.ObjectStart )
						team = new HeroHotRankSingle( 0, 0, 999, 0 );
					else if( reader.Token == JsonToken.ObjectEnd )
						list.Add( team );
					else if( reader.Token == JsonToken.PropertyName )
					{
						string t_property = JsonUtil.GetPropertyName( reader );
						if( t_property.Equals("rank") )
						{
							team.rank = JsonUtil.GetValueInt( reader ) + 1;
						}
						else if( t_property.Equals("hgi") )
						{
							// Here hgi is a single integer group id.
							team.heroGroupId = JsonUtil.GetValueInt( reader );
						}
						else if( t_property.Equals("sco") )
						{
							team.score = JsonUtil.GetValueLong( reader );
							double ratio = (double)team.score / (double)t_sco;
							team.usePercent = Mathf.Min( 1.0f, (float)ratio ) * 100.0f;
						}
					}
				}
			}
		}
	}
	public static void Sort( ref List<HeroHotRankSingle> list )
	{
		if( list.Count <= 0 )
			return;
		list.Sort( delegate( HeroHotRankSingle l, HeroHotRankSingle r ) { return CompareRankSingleList( l,r ); } );
	}

	/// <summary>
	/// Ascending by rank, then by heroGroupId; equal pairs return 0.
	/// </summary>
	private static int CompareRankSingleList( HeroHotRankSingle l, HeroHotRankSingle r )
	{
		// 랭크로 정렬
		if( l.rank != r.rank )
		{
			if( l.rank > r.rank )
				return 1;
			return -1;
		}

		// 랭크가 같으면, HeroGroupID 순서로 정렬
		if( l.heroGroupId != r.heroGroupId )
		{
			if( l.heroGroupId > r.heroGroupId )
				return 1;
			return -1;
		}			
		return 0;
	}
}

/// <summary>
/// 히어로 레이드 핫랭크
/// </summary>
public class HeroHotRank
{
	private List<HeroHotRankRaid> raidHotRankList = new List<HeroHotRankRaid>();
		
	private List<HeroHotRankSingle> rankNormalList = new List<HeroHotRankSingle>();
	private List<HeroHotRankSingle> rankPvpList = new List<HeroHotRankSingle>();

	private List<HeroHotRankSingle> rankSelectHeroList = new List<HeroHotRankSingle>();
	private List<HeroHotRankSingle> rankSelectHeroMapList = new List<HeroHotRankSingle>();

	public int RankRaidListCount { get{ return raidHotRankList.Count; } }
	public List<HeroHotRankSingle> RankNormalList	{ get { return rankNormalList; } }
	public List<HeroHotRankSingle> RankPvpList		{ get { return rankPvpList; } }
	public List<HeroHotRankRaid> RankRaidList		{ get { return raidHotRankList; } }
	public List<HeroHotRankSingle> RankSelectHeroList	{ get { return rankSelectHeroList; } }
	public List<HeroHotRankSingle> RankSelectHeroMapList	{ get { return rankSelectHeroMapList; } }

	/// <summary>
	/// Returns the first raid entry with that id, or null.
	/// </summary>
	public HeroHotRankRaid GetRankRaid( int raidId )
	{
		for(int i = 0, count=raidHotRankList.Count; i < count; ++i)
		{
			if( raidHotRankList[i].raidId == raidId)	
				return raidHotRankList[i];
		}
		return null;
	}

	/// <summary>
	/// The property name picks the list: stg for normal, pvp for PvP, wbd and wbh for raids, and
	/// sshm and ssh for the select lists. Any other name is passed over.
	/// </summary>
	public void LoadJson( JsonReader reader )
	{
		rankNormalList.Clear();
		rankPvpList.Clear();
		raidHotRankList.Clear();
		rankSelectHeroList.Clear();
		rankSelectHeroMapList.Clear();
		
		while( reader.Read() )
		{
			if( reader.Token != JsonToken.PropertyName )
				continue;

			string propertyName = JsonUtil.GetPropertyName( reader );
			if( propertyName.Equals("stg") )
			{
				HeroHotRankSingle.LoadJson( reader, ref rankNormalList );
			}
			else if( propertyName.Equals("pvp") )
			{
				HeroHotRankSingle.LoadJson( reader, ref rankPvpList );
			}
			else if( propertyName.Equals("wbd") )
			{
				HeroHotRankRaid.LoadJsonWbd( reader, ref raidHotRankList );
			}
			else if( propertyName.Equals("wbh") )
			{
				HeroHotRankRaid.LoadJsonWbh( reader, ref raidHotRankList );
			}
			else if( propertyName.Equals("sshm") )
			{
				HeroHotRankSingle.LoadJson( reader, ref rankSelectHeroMapList );
			}
			else if( propertyName.Equals("ssh") )
			{
				HeroHotRankSingle.LoadJson( reader, ref rankSelectHeroList );
			}
			else
				continue;
		}
		// Sorting runs only after every section has loaded, and the two select lists keep their
		// stream order.
		Sort();
	}

	/// <summary>
	/// Uses the group's heroIdMax when the group is known, and a plain group lookup otherwise.
	/// </summary>
	public static HeroData GetHeroData(int heroGroupId)
	{
		HeroGroupData heroGroupData = Global.db.GetHeroGroupData(heroGroupId);
		if( heroGroupData == null )
			return Global.db.GetHeroDataByGroupId( heroGroupId );
		
		return Global.db.GetHeroData( heroGroupData.heroIdMax );
	}

	public void Sort()
	{
		// Each raid's teams are sorted before the raids themselves are ordered by raidId
		// ascending.
		for(int i=0; i<raidHotRankList.Count; ++i)
			raidHotRankList[i].RankTeam.Sort();
		
		raidHotRankList.Sort( 
			delegate( HeroHotRankRaid l, HeroHotRankRaid r ) 
			{ 
				if( l.raidId != r.raidId )
				{
					if( l.raidId > r.raidId )
						return 1;
					return -1;
				}			
				return 0;
			} 
		);
		
		HeroHotRankSingle.Sort( ref rankNormalList );
		HeroHotRankSingle.Sort( ref rankPvpList );
	}

	/// <summary>
	/// Linear search by group id; returns 0 for a null list or a missing group.
	/// </summary>
	public static long GetHeroScore( List<HeroHotRankSingle> dataList, int heroGroupId )
	{
		if( dataList == null )
			return 0;
		
		for( int i = 0; i < dataList.Count; ++i )
		{
			if( dataList[i].heroGroupId == heroGroupId )
				return dataList[i].score;
		}
		return 0;
	}
}
