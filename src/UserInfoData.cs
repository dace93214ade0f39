/*
 * Holds a user's info parsed from one JSON text: shield level and exp, deck hero ids, owned
 * heroes, inventory, alliance and country. Parse walks every property token and sends known names
 * to field setters or nested loaders, then rebuilds the team buffs from the three heroes in the
 * current deck. Deck ids are stored flat, three per deck, with a 1-based curDeckNo, and are looked
 * up against the heroes list. Implements IPlayer with a fixed player type and an alliance id of 0.
 */
using System.Collections.Generic;
using LitJson;

public class UserInfoData : IPlayer
{
	public int curDeckNo = 0;
	public string allianceName = string.Empty;
	public string countryCode = string.Empty;

	// NOTE 9208 : 캐릭터 외형, 대표 카드 지정에 대한 것을 추가 하는 것들이 엄청!? 많은 변화를 가져와 UserInfo/UserData로 분리 함.
    // 문제가 될 것으로 보이지 않음.
	public UserData user;

	public int ShieldLevel;
	public int ShieldExp;
	/// <summary>
	/// Looks up the level table on every read, for the current ShieldLevel.
	/// </summary>
	public int ShieldMaxExp
	{
		get
		{
			ShieldLevelData data = Global.db.GetShieldLevelData( ShieldLevel );
			return data.exp;
		}
	}
	
	public int allianceLevel;
	public int mainHeroId;

	public List<int> deckHeroIdList = new List<int>();
	public MyInventory inventory = new MyInventory();
	public List<MyHeroInfo> heroes = new List<MyHeroInfo>();
	public List<TeamSetBuff> teamBuffList = new List<TeamSetBuff>();
	public MyInventory cardInvenotry = new MyInventory();

	public UserInfoData()
	{
	}

	/// <summary>
	/// user is assigned before Parse, so it is already set while parsing runs.
	/// </summary>
	public UserInfoData( UserData user , string text )
	{
		this.user = user;

		Parse( text );
	}

	#region IPlayer implement
	public IPlayerType GetPlayerType()
	{
		return IPlayerType.User;
	}

	public long GetAllianceId()
	{
		return 0;
	}

	#endregion
	#region PARSING
	public void Parse( string text )
	{
		var reader = new JsonReader( text );

		// Non-property tokens are skipped. The loop runs until the reader has no more tokens.
		while ( reader.Read() )
		{
			if ( !JsonUtil.IsPropertyToken( reader ) )
				continue;

			string attr_name = JsonUtil.GetPropertyName( reader );
			if ( attr_name.Equals( "sExp" ) )
				ShieldExp = JsonUtil.GetValueInt( reader );

			else if ( attr_name.Equals( "sLv" ) )
				ShieldLevel = JsonUtil.GetValueInt( reader );

			else if ( attr_name.Equals( "heroID" ) )
				LoadDeckList( reader );
			else if ( attr_name.Equals( "curDeckNo" ) )
				curDeckNo = JsonUtil.GetValueInt( reader );
			else if ( attr_name.Equals( "heroList" ) )
				MyHeroInfo.LoadUserJson( reader, ref heroes );
			else if ( attr_name.Equals( "inventory" ) )
				inventory.LoadJson( reader );
			else if ( attr_name.Equals( "allv" ) )
				allianceLevel = JsonUtil.GetValueInt( reader );
			else if ( attr_name.Equals( "an" ) )
				allianceName = JsonUtil.GetValueBase64( reader, false );
			else if ( attr_name.Equals( "countryCode" ) )
				countryCode = JsonUtil.GetValue( reader, false ).ToLower();
			else if ( attr_name.Equals( "repHeroId" ) )
				mainHeroId = JsonUtil.GetValueInt( reader );

		}

		// NOTE : 이 함수는 패킷이 끈긴 이후에 호출해야한다. 안그러면 팀버프 데이타 결과가 틀릴 수 있다.
		UpdateTeamBuff();
	}

	/// <summary>
	/// Reads int values until the array ends and skips the start token and nulls. Values are
	/// appended without clearing the list, so a second parse adds to the ids already stored. With
	/// [1,null,2], only 1 and 2 are added, so a null moves the later ids into earlier slots.
	/// </summary>
	public void LoadDeckList( JsonReader reader )
	{
		while ( reader.Read() )
		{
			if ( JsonUtil.IsArrayEndToken( reader ) )
				break;

			if ( JsonUtil.IsArrayStartToken( reader ) || JsonUtil.IsValueNull( reader ) )
				continue;

			int heroId = JsonUtil.GetValueInt( reader );
			deckHeroIdList.Add( heroId );
		}
	}

	public int[] GetNumOfHeroClass()
	{
		return null;
	}

	// 주의: 덱에는 downloaded 상태가 아닌 영웅도 있으므로, 리스트로부터 얻어오지 않는다!

	#endregion

	#region UTIL
	/// <summary>
    /// 주의: 슬롯에는 downloaded 상태가 아닌 영웅도 있으므로, 리스트로부터 얻어오지 않는다!
    /// </summary>
	public MyHeroInfo GetCurrentDeckHero( int slot )
	{        
        // For example, curDeckNo 2 and slot 1 give index 4. The index is read inside the Find
        // predicate, so with an empty heroes list it is never used. The method returns null when
        // no owned hero has that id.
        int index = (curDeckNo - 1) * 3 + slot;

		var retvalue = heroes.Find( h => h.HeroId == deckHeroIdList[ index ]);

		return retvalue;
	}

	public int GetCurrentDeckCount()
	{
		return 3;
	}

	public MyHeroInfo GetHero( int heroId )
	{
		return heroes.Find( h => h.HeroId == heroId );
	}

	public bool IsCurrentDeckHeroGroup( int heroGroupId )
	{
        // Checks the three slots of the current deck and skips slots whose hero is not in the
        // heroes list.
        for (int i = 0; i < 3; i++)
		{
			var heroInfo = GetCurrentDeckHero(i);
			if(heroInfo != null && heroInfo.HeroGroupId == heroGroupId)
				return true;
		}

		return false;
	}

	public bool IsCurrentDeckHero( int heroId )
	{
		// Only the first occurrence of the id counts. Its deck number is i/3+1, so index 4 belongs
		// to deck 2.
		for (int i = 0, iend = deckHeroIdList.Count; i < iend; i++)
		{
			if (deckHeroIdList[i] == heroId)
			{
				if ((i / 3) + 1 == curDeckNo)
					return true;
				else
					return false;
			}
		}

		return false;
	}

	public MyInventory GetInvenotry()	{	return inventory;	}
	public MyItem GetItem( long isn )	{	return inventory.GetItem( isn );	}

	public List<TeamSetBuff> GetTeamBuffList() { return teamBuffList;}

	public MyHeroInfo GetLeader()
	{
		// Reads the deck of Global.me, not of this instance.
		return Global.me.GetCurrentDeckHero(0);
	}

	// NOTE 2013.10.31 Global.me의 팀버프 데이타가 달라 모두 통합하여 처리하는 형태로 변경
	public void UpdateTeamBuff()
	{
		// Until Global.db is loaded, teamBuffList keeps its earlier contents.
		if ( !Global.db.loaded )
			return;

		// Slots with no matching hero are passed as null.
		TeamSetBuff.CollectTeamBuff( ref teamBuffList , GetCurrentDeckHero(0), GetCurrentDeckHero(1), GetCurrentDeckHero(2) );
	}
	#endregion

	#region Arena로부터 복사해놓음.
	public int GetAllianceLevel() { return allianceLevel; }
	#endregion

	#region CARD MANAGE
    public List<MyItem> GetEquipComicsCards()
    {
        // Returns the list held by cardInvenotry, which is separate from inventory.
        return cardInvenotry.myItems;
    }

	//IPlayer.ISO 8 세트 버프정보를 얻어옴
	public ISO8SetBuff GetISO8SetBuff(MyHeroInfo heroInfo)
	{
		// Uses the main inventory, not cardInvenotry.
		return heroInfo.GetISO8SetBuff(GetInvenotry());
	}
    #endregion

    public List<TournamentBuffData> GetTournamentBuffList()
    {
        return null;
    }

	/// <summary>
	/// 현재 덱 3명에서 타입이 매칭 하는 숫자를 얻어옴
	/// </summary>
	/// <param name="heroClass"></param>
	/// <returns></returns>
	public int CountDeckHeroClassType(HERO_CLASS heroClass)
	{
		int ret = 0;
		// Counts across the three current-deck slots and skips empty ones.
		for (int i = 0, n = GetCurrentDeckCount(); i < n; i++)
		{
			MyHeroInfo heroInfo = GetCurrentDeckHero (i);
			if (heroInfo == null)
				continue;

			if (heroInfo.Data.classType == heroClass)
				++ret;			
		}

		return ret;
	}
}
