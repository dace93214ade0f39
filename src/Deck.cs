/*
 * Holds the player's hero line-ups for each game mode and answers slot queries against the line-up
 * the current state selects. Each mode keeps its own flat list of hero ids, deck after deck with
 * slotLength ids each, where 0 is an empty slot; raid line-ups live in RaidDeck objects keyed by
 * an int. SetState or SetStateWithStageType picks the mode, sets slotLength and the deck count,
 * and pads or rebuilds that mode's list. Every slot method then indexes heroIdList, which resolves
 * to the state's list on each access. DeckHeroList is the slot list that raid decks expose.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.Text;
using System;

public class Deck
{
	/// <summary>
	/// Selects which list heroIdList returns; DEFAULT is the only state whose deck count comes from
	/// Global.constant.MaxDeck instead of 1.
	/// </summary>
	public enum STATE
	{
		DEFAULT = 0,
		
		CHAOTIC = 1,
		EVENT_ARENA = 2,
		ALLIANCE = 3,
		RAID = 4,
		TOURNAMENT = 5,

		// A multi room's deck before its mode sets one: the default deck.
		READY = DEFAULT,
	};
	
	/// <summary>
	/// Fixed at 10; SetState never changes it, unlike slotLength.
	/// </summary>
	public int aiBattleSlotLength { get { return aiBattleSlotLength_; } }
	public int slotLength
	{
		get
		{
			return slotLength_;
		}
	}
	public int MaxDeck { get { return deckLength_; } }
	public STATE State { get { return state_; } }
	
	
	/// <summary>
	/// Reads clamp to MaxDeck, so a deck number chosen in the default state lands on deck 1 of a
	/// single-deck mode: currentNo_ 4 with MaxDeck 1 reads as 1. The raw value is kept and applies
	/// again once the state allows more decks.
	/// </summary>
	public int currentNo
	{
		get
		{
			return Mathf.Min( currentNo_, MaxDeck );
		}
		set
		{
			currentNo_ = value;
		}
	}
	
	public static readonly int RAID_PLAYER_CNT = 3;
	public static readonly int RAID_ASSIST_CNT = 5;
	/// <summary>
	/// Key of the raid deck last selected through SetRaidDeck; RaidPlayer, RaidAssist and the RAID
	/// deck list all read it.
	/// </summary>
	int raidDeckKey = 0;

	public DeckHeroList RaidPlayer
	{
		get
		{
			// Going through SetRaidDeck creates and stores a new deck for the key when none
			// exists, so this getter always has a deck to read.
			RaidDeck raidDeck = SetRaidDeck( raidDeckKey );		
			return raidDeck.raidPlayer_;
		}
	}

	public DeckHeroList RaidAssist
	{
		get
		{
			RaidDeck raidDeck = SetRaidDeck( raidDeckKey );		
			return raidDeck.raidAssist_;
		}
	}

	/// <summary>
	/// Every switch also clears the user manager's player list. isClear affects only CHAOTIC; the
	/// other lists keep their ids and are padded with zeros up to slotLength.
	/// </summary>
	public void SetState( STATE state, bool isClear )
	{
		state_ = state;
		
		Global.userMgr.ClearMyPlayerList();
		
		switch( state )
		{
		case STATE.CHAOTIC:
			{
				if (isClear)
					chaoticHeroIdList_.Clear();
				// Its three slots, empty until heroes are picked (as the other modes' decks are padded).
				while (chaoticHeroIdList_.Count < 3)
					chaoticHeroIdList_.Add(0);
				slotLength_ = 3;
				deckLength_ = 1;
			}
			break;
			
		case STATE.EVENT_ARENA:
			{
				slotLength_ = Global.constant.EventArenaDeckLength;
				deckLength_ = 1;
				
				// Pads with empty slots up to slotLength; a longer list is left as is, because
				// remainSize is then negative and the loop does not run.
				int remainSize = slotLength_-eventArenaHeroIdList_.Count;
				
				for( int i = 0; i < remainSize; ++i )
				{
					eventArenaHeroIdList_.Add(0);
				}
			}
			break;
		
		case STATE.ALLIANCE:
			{
				slotLength_ = Global.constant.AllianceWarSlotLength;
				deckLength_ = 1;
				
				int remainSize = slotLength_-allianceHeroIdList_.Count;
				
				for( int i = 0; i < remainSize; ++i )
				{
					allianceHeroIdList_.Add(0);
				}
			}
			break;
		case STATE.RAID:
			{
				// Raid slots live in the keyed RaidDeck, so no list is padded here.
				slotLength_ = RAID_PLAYER_CNT;
				deckLength_ = 1;
			}
			break;
		
		case STATE.TOURNAMENT:
			{
				slotLength_ = 3;
				deckLength_ = 1;
				
				// Test mode fills fixed groups 1, 3 and 7 only when the list is empty, that is,
				// when all three slots are missing; otherwise the existing ids stay.
				if ( Global.tournament.isTest == true )
				{
					int remainSize = slotLength_ - tournamentHeroIdList_.Count;
					int[] tournamentGroupIds = { 1, 3, 7 };
					MyHeroInfo hero = null;
					if ( remainSize == tournamentGroupIds.Length )
					{
						for( int i = 0; i < remainSize; ++i )
						{
							hero = Global.me.GetHeroByGroupId( tournamentGroupIds[ i ] );
							if ( hero == null )
							{
								tournamentHeroIdList_.Add(0);
							}
							else
							{
								tournamentHeroIdList_.Add( hero.HeroId );
							}
						}
					}
				}
				else
				{
					// Outside test mode the list is rebuilt on every call from the tournament's
					// group for each slot, using the player's hero of that group or 0 when none is
					// owned.
					tournamentHeroIdList_.Clear();
					
					MyHeroInfo hero = null;
					for( int i = 0; i < slotLength_; ++i )
					{
						hero = Global.me.GetHeroByGroupId( Global.tournament.GetHeroGroupId(i) );
						if ( hero == null )
						{
							tournamentHeroIdList_.Add(0);
						}
						else
						{
							tournamentHeroIdList_.Add( hero.HeroId );
						}
					}
				}
			}
			break;
			
		default:
			{
				slotLength_ = 3;
				deckLength_ = Global.constant.MaxDeck;
			}
			break;
		}
	}
	
	public static STATE GetStateWithStageType( STAGE_TYPE stageType )
	{
		switch( stageType )
		{
		case STAGE_TYPE.VillainSiege:
		case STAGE_TYPE.VillainSiege_Multi:
			return STATE.CHAOTIC;

		case STAGE_TYPE.BattleWorld:
		case STAGE_TYPE.RealTimeBattleWorld:
			return STATE.EVENT_ARENA;
		
		case STAGE_TYPE.Alliance:
			return STATE.ALLIANCE;
		
		case STAGE_TYPE.Raid:
			return STATE.RAID;
		
		case STAGE_TYPE.TournamentPvp:
			return STATE.TOURNAMENT;
		}
		
		return STATE.DEFAULT;
	}
	
	public void SetStateWithStageType( STAGE_TYPE stageType )
	{
		STATE deckState = GetStateWithStageType(stageType);
		// Only a real change resets the state, and it goes through SetState with isClear false so
		// the chaotic list survives. The change is logged on the error channel.
		if( deckState != state_ )
		{
			Debug.LogError(LogFilter.DECK, "SetStateWithStageType {0} -> {1}", state_, deckState );
			SetState( deckState, false );
		}
	}
	
	public int GetHeroId( int deckNo, int slot )
	{
		// Flat index: deck 2, slot 1 with slotLength 3 gives (2-1)*3+1 = 4. An index outside the
		// list reads as empty (0).
		int index = ( deckNo - 1 ) * slotLength + slot;
		
		if( index >= 0 && index < heroIdList.Count )
		{
			return heroIdList[index];
		}
		
		return 0;
	}
	
	public int GetCurrentHeroId( int slot )
	{
		return GetHeroId(currentNo, slot);
	}
	
	public bool IsEmptyCurrent()
	{
		for (int i = 0; i < slotLength; i++)
		{
			if (GetCurrentHeroId(i) != 0)
				return false;
		}
		return true;
	}

	public bool IsFullCurrent()
	{
		// A slot past the end of the list reads as 0, so a short list never counts as full.
		for (int i = 0; i < slotLength; i++)
		{
			if (GetCurrentHeroId(i) == 0)
				return false;
		}
		return true;
	}

	public void SetHeroId( int deckNo, int slot, int heroId )
	{
		int index = ( deckNo - 1 ) * slotLength + slot;
		
		// Writes past the end are ignored; the list is not grown.
		if( index >= heroIdList.Count )
		{
			return;
		}
		
		heroIdList[index] = heroId;
	}
	
	/// <summary>
	/// Compiled in only when DEBUG_MSG is defined; otherwise calls to it are dropped.
	/// </summary>
	[ System.Diagnostics.Conditional("DEBUG_MSG")]
	public void Log( string title )
	{
		int hero0 = GetCurrentHeroId(0);
		int hero1 = GetCurrentHeroId(1);
		int hero2 = GetCurrentHeroId(2);

		HeroData h0 = Global.db.GetHeroData(hero0);
		HeroData h1 = Global.db.GetHeroData(hero1);
		HeroData h2 = Global.db.GetHeroData(hero2);

	}
	
	public void SetCurrentHeroId( int slot, int heroId )
	{
		SetHeroId( currentNo, slot, heroId );
	}
	
	public void LeaveHero( int heroId )
	{
		int i;
		
		// Clears only the first matching slot of the current deck; the same id in other decks
		// stays.
		int offset = (currentNo - 1) * slotLength;
		for ( i = offset; i < offset + slotLength; ++i )
		{
			if (heroId == heroIdList[i])
			{
				heroIdList[i] = 0;
				break;
			}
		}
	}
	
	public bool Change( int heroId1, int heroId2, int heroId3 )
	{
		// Refuses an empty first slot in the default state. Otherwise it writes exactly three
		// consecutive slots, starting at the current deck's offset.
		if (heroId1 == 0 && state_ == Deck.STATE.DEFAULT)
			return false;

		int i = (currentNo - 1) * slotLength;
		heroIdList[i] = heroId1;
		heroIdList[++i] = heroId2;
		heroIdList[++i] = heroId3;
		
		return true;
	}

	public void Clear (int deckNo)
	{
		int count = heroIdList.Count;
		int offset = (deckNo - 1) * slotLength;
		
		// Besides zeroing the slots of deckNo, each slot hero that Global.me finds is removed from
		// Global.me.myHeroes. The count check stops the loop at the end of the list.
		for (int i = offset; (i < slotLength + offset) && (i < count); ++i)
		{
			int heroId = heroIdList[i];
			
			MyHeroInfo hero = Global.me.GetHero(heroId);
			if (hero != null)
			{
				Global.me.myHeroes.Remove(hero);
			}
			
			heroIdList[i] = 0;
		}
	}
	
	public	enum DeckGroup
	{
		MainDeck = 0,
		Assist,
	};
	
	/// <summary>
	/// Resolves on each access, so after SetState every method works on the new mode's list; under
	/// RAID this also goes through SetRaidDeck.
	/// </summary>
	List<int> heroIdList
	{
		get
		{
			return GetDeckList( state_ );
		}
	}
	/// <summary>
	/// Filled by LoadList; the other mode lists are filled by SetState, LoadEventList or slot
	/// edits.
	/// </summary>
	List<int> defaultHeroIdList_ = new List<int>();
	List<int> chaoticHeroIdList_ = new List<int>();
	List<int> eventArenaHeroIdList_ = new List<int>();
	List<int> allianceHeroIdList_ = new List<int>();
	List<int> tournamentHeroIdList_ = new List<int>();

	Dictionary<int, RaidDeck> dicRaidDeck = new Dictionary<int, RaidDeck>();

	int aiBattleSlotLength_ = 10;
	int slotLength_ = 3;
	int deckLength_ = 5;
	
	int currentNo_ = 1;
	STATE state_;
	/// <summary>
	/// Event whose deck eventArenaHeroIdList_ holds; LoadEventList rebuilds that list only when
	/// this changes.
	/// </summary>
	int eventNo_;

	public void LoadList(JsonReader reader)
	{
		defaultHeroIdList_.Clear();

		// Array start tokens are skipped and reading ends at the first array end token. Null
		// entries are dropped instead of kept as 0, which moves later ids into earlier slots.
		while( reader.Read() == true )
		{
			if( JsonUtil.IsArrayEndToken( reader ) == true )
			{
				break;
			}
			else if( JsonUtil.IsArrayStartToken( reader ) == true )
			{
				continue;
			}
			
			if( JsonUtil.IsValueNull( reader ) == true )
			{
				continue;
			}
			
			int val = JsonUtil.GetValueInt( reader );
			defaultHeroIdList_.Add( val );
		}
	}
	
	public void LoadEventList(JsonReader reader, int eventNo)
	{
		List<int> newList = new List<int>();

		while( reader.Read() == true )
		{
			if( JsonUtil.IsArrayEndToken( reader ) == true )
			{
				break;
			}
			else if( JsonUtil.IsArrayStartToken( reader ) == true )
			{
				continue;
			}
			
			if( JsonUtil.IsValueNull( reader ) == true )
			{
				continue;
			}
			
			int val = JsonUtil.GetValueInt( reader );
			newList.Add( val );
		}
		
		// 이벤트별 덱 데이터 관리
		if (eventNo_ != eventNo)
		{
			eventNo_ = eventNo;
			eventArenaHeroIdList_.Clear();

			foreach(int groupId in newList)
			{
				MyHeroInfo heroInfo = Global.me.GetHeroByGroupId(groupId);
				if (heroInfo != null)
				{
					eventArenaHeroIdList_.Add(heroInfo.HeroId);
				}
			}
		}
	}
	
	public bool IsCurrentHero(int heroId)
	{
		for (int i = 0; i < slotLength; ++i)
		{
			if (GetCurrentHeroId(i) == heroId)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the index in the whole flat list, not a slot within one deck: deck 2, slot 0 with
	/// slotLength 3 returns 3. Returns -1 when absent.
	/// </summary>
	public int GetSlotFromHeroId(int heroId)
	{
		int count = heroIdList.Count;

		for (int i = 0; i < count; ++i)
		{
			if (heroIdList[i] == heroId)
				return i;
		}
		
		return -1;
	}
	
	public bool IsIn(int heroId)
	{
		return GetSlotFromHeroId(heroId) != -1;
	}
	
	public bool IsCurrentHeroGroup( int heroGroupId )
	{
		for (int i = 0; i < slotLength; ++i)
		{
			int id = GetCurrentHeroId(i);
			// Empty slots are skipped before any group id is computed.
			if( id == 0 )
			{
				continue;
			}
			
			if( HeroData.ComputeHeroGroupId(id) == heroGroupId )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Replaces every occurrence in every mode's list and in each raid deck, not only in the active
	/// list.
	/// </summary>
	public void ChangeHero (int oldHero, int newHero)
	{
		ChangeHero(ref chaoticHeroIdList_, oldHero, newHero);
		ChangeHero(ref defaultHeroIdList_, oldHero, newHero);
		ChangeHero(ref eventArenaHeroIdList_, oldHero, newHero);
		ChangeHero(ref allianceHeroIdList_, oldHero, newHero);
		ChangeHero(ref tournamentHeroIdList_, oldHero, newHero);

		Dictionary<int, RaidDeck>.Enumerator iter = dicRaidDeck.GetEnumerator();
		while ( iter.MoveNext() )	{		iter.Current.Value.ChangeHero( oldHero, newHero );	}
	}
	public void ChangeHero (ref List<int> heroIdList, int oldHero, int newHero)
	{
		for (int i = 0; i < heroIdList.Count; ++i)
		{
			if (heroIdList[i] == oldHero)
				heroIdList[i] = newHero;
		}
	}
	
	public bool ChangeList( List<int> deckList )
	{
		bool changed = false;
		
		// Replaces the list only when the lengths match and some slot differs; a list of another
		// length is ignored and false is returned.
		if( deckList.Count == heroIdList.Count )
		{
			for( int i = 0; i < deckList.Count; ++i )
			{
				if( deckList[i] != heroIdList[i] )
				{
					changed = true;
				}
			}
		}
		
		if( changed == true )
		{
			heroIdList.Clear();
			heroIdList.AddRange( deckList );
		}
		
		return changed;
	}

	public void Clear()
	{
		// Empties the active list itself; its slots then read as 0 until ids are added back.
		heroIdList.Clear();
	}
	
	public void Add( int heroId )
	{
		heroIdList.Add(heroId);
	}
	
	public int Count()
	{
		return heroIdList.Count;
	}
	
	public int Get(int index)
	{
		return heroIdList[index];
	}
	
	public int GetEventArenaLeader()
	{
		// Uses the event arena's first slot when it is set, otherwise slot 0 of the active list's
		// current deck.
		if (eventArenaHeroIdList_.Count > 0 && eventArenaHeroIdList_[0] != 0)
		{
			return eventArenaHeroIdList_[0];
		}

		return GetCurrentHeroId(0);
	}

	public int GetChatHeroId()
	{
		int hero = GetCurrentHeroId (0);
		
		if (hero != 0)
		{
			return hero;
		}
		
		// Falls back to the default list using the raw currentNo_, not the clamped currentNo,
		// whatever the state.
		int index = (currentNo_ - 1) * slotLength;
		
		if( index >= 0 && index < defaultHeroIdList_.Count )
		{
			return defaultHeroIdList_[index];
		}
		
		return 0;
	}
	
	// for Team Tab
	public void UpdateTeamTabUI( GameObject[] lockSprite )
	{
		// Tabs 0 to 2 unlock by shield level. Tab i from 3 on unlocks once more than i-3 extra
		// decks have been bought, so tab 3 needs one purchase. A tab's label is the first UILabel
		// under the lock sprite's parent, inactive ones included, and it is shown only when the
		// tab is unlocked.
		int maxUnlockTeam = Global.db.GetUnlockTeamGroupCount( Global.me.ShieldLevel );
		
		for( int i = 0, cnt = lockSprite.Length; i < cnt; ++i )
		{
			UILabel[] uilabels = lockSprite[i].transform.parent.GetComponentsInChildren<UILabel>( true );
			UILabel uilabel = null;

			if( uilabels != null && uilabels.Length > 0 )
			{
				uilabel = uilabels[0];
			}

			bool unlock = false;
			
			if (i < 3)
			{
				unlock = i < maxUnlockTeam;
			}
			else
			{
				unlock = (i - 3) < Global.me.numDecksPurchased;
			}
			
			if( unlock == true )
			{
				lockSprite[i].SetActive( false );

				if( uilabel != null )
				{
					uilabel.gameObject.SetActive( true );
				}
			}
			else
			{
				lockSprite[i].SetActive( true );
				if( uilabel != null )
				{
					uilabel.gameObject.SetActive( false );
				}
			}
		}
	}
	
	public void SelectTeamTabUI( GameObject[] selectSprite, int index, bool uiOnly )
	{
		// index is the zero-based tab; with uiOnly true only the highlight moves.
		for( int i = 0, cnt = selectSprite.Length; i < cnt; ++i )
		{			
			selectSprite[i].SetActive( i == index );
		}

		if (uiOnly)
		{
			return;
		}
		
		int deckNo = ++index;

		if (deckNo == Global.me.currentDeckNo)
			return;

		if( Global.me.currentDeckNo != deckNo )
		{
			int heroId0 = Global.me.GetDeckHeroId(deckNo, 0);
			
			// A target deck with an empty first slot is seeded with the three heroes of the deck
			// being left, before the switch and the TEAM_CHANGED event.
			if( heroId0 == 0 )
			{
				for (int i = 0; i < 3; i++)
				{
					int heroId = Global.me.GetDeckHeroId(Global.me.currentDeckNo, i);
					Global.me.SetDeckHeroId (deckNo, i, heroId);
				}
			}
			
			Global.me.currentDeckNo = deckNo;
			Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.TEAM_CHANGED, null, null));
		}
	}
	
	public void ShowTeamTabUnlockCondition( int teamNo, GameObject gameObject )
	{
		if( teamNo > 3 )
		{
			// Any tab past 3 offers the team after the purchased ones: with one deck bought the
			// popup is for team 5 and uses UNLOCK_TEAM_GROUP_5.
			teamNo = Global.me.numDecksPurchased + 4; // Next team
			Global.GetPrefab<CashPopup>().Show(
				Localization.Get( "LB_POPUP" ), 
				string.Format( Localization.Get( "MSG_UNLOCK_TEAM_GROUP" ), teamNo ), 
				Localization.Get("BTN_OK"), 
				PRICE_TYPE.CASH, 
				teamNo == 4 ? Global.constant.UNLOCK_TEAM_GROUP_4 : Global.constant.UNLOCK_TEAM_GROUP_5,
				gameObject, 
				"OnClickUnlockTeamGroup" );
		}
		else
		{
			int unlockValue = Global.db.GetUnlockTeamGroupLevel( teamNo );
			string tabName = Localization.Get( string.Format( "LB_TEAM{0}", teamNo ) );
			string msg = string.Format( Localization.Get( "SYS_TEAMGROUP_CONDITION" ), unlockValue, tabName );						
			Global.popup.ShowOk( msg, null, string.Empty, NGUIText.Alignment.Automatic);
		}
	}

	public void Sort()
	{
		// 비어있는 곳이 있다면 앞쪽으로 채운다
		List<int> list = new List<int>();
		// Moves filled slots of the current deck to the front and keeps their order: [0, 5, 7]
		// becomes [5, 7, 0].
		for (int i = 0; i < slotLength; ++i)
		{
			if (GetCurrentHeroId(i) != 0)
				list.Add(GetCurrentHeroId(i));
		}
		for (int i = 0; i < slotLength; ++i)
		{
			SetCurrentHeroId(i, i < list.Count ? list[i] : 0);
		}
	}

	public string ToTestString()
	{
		StringBuilder sb = new StringBuilder();
		
		sb.Append(" Deck State = ").Append( State.ToString() ).Append("\n");

		for( int i = 0; i < slotLength; ++i )
		{
			MyHeroInfo hero = Global.me.GetCurrentDeckHero( i );
			if( hero != null)
			{
				sb.Append( hero.HeroId ).Append( "\n" );
			}
		}
	
		return sb.ToString();
	}

	public bool ContainHeroId( STATE _deckState, int heroId )
	{
		List<int> list = GetDeckList( _deckState );
		if( list != null )
		{
			return list.Contains( heroId );
		}
		
		return false;
	}
	
	public List<int> GetDeckList( STATE _state )
	{
		// Any state not listed here, DEFAULT and READY included, maps to the default list. RAID
		// goes through RaidPlayer, which can create a deck.
		switch( _state )
		{
		case STATE.CHAOTIC:
			return this.chaoticHeroIdList_;
		case STATE.EVENT_ARENA:
			return this.eventArenaHeroIdList_;
		case STATE.ALLIANCE:
			return this.allianceHeroIdList_;
		case STATE.RAID:
			return this.RaidPlayer.HeroIdList;
		case STATE.TOURNAMENT:
			return this.tournamentHeroIdList_;
		}
		
		return defaultHeroIdList_;
	}

	/// <summary>
	/// Gets or creates the deck for deckKey and also makes it the selected deck, so later
	/// RaidPlayer and RaidAssist reads follow this key.
	/// </summary>
	public RaidDeck SetRaidDeck( int deckKey )
	{
		RaidDeck raidDeck = null;
		
		if ( dicRaidDeck.TryGetValue( deckKey, out raidDeck ) == false )
		{
			raidDeck = new RaidDeck();
			raidDeck.Init();
			dicRaidDeck.Add( deckKey, raidDeck );
		}
		
		raidDeckKey = deckKey;
		return raidDeck;
	}
	
	public void RemoveRaidDeck( int deckKey )
	{
		// Removing the selected deck resets the selection to key 0; the next raid read creates a
		// fresh deck there if needed.
		if( raidDeckKey == deckKey )
		{
			raidDeckKey = 0;
		}
		dicRaidDeck.Remove( deckKey );
	}
}

/// <summary>
/// A single slot list of hero ids in which 0 marks an empty slot; its length is set by Init.
/// </summary>
public class DeckHeroList
{
	List<int> heroIdList_ = new List<int>();
	public List<int> HeroIdList
	{
		get { return heroIdList_; }
		set { heroIdList_ = value; }
	}
	
	public int SlotLength
	{
		get { return heroIdList_.Count; }
	}
	
	public void Init( int slotLength )
	{
		if( heroIdList_ == null )
		{
			heroIdList_ = new List<int>();
		}
		// Resets to slotLength zeros only when the length differs; a list already that long keeps
		// its heroes.
		if( heroIdList_.Count != slotLength )
		{
			heroIdList_.Clear();
			for ( int i = 0; i < slotLength; ++i)
			{
				heroIdList_.Add(0);
			}
		}
	}
	
	public void SetHero( int slot, int heroId )
	{
		if ( heroIdList_.Valid( slot ) == true )
		{
			heroIdList_[slot] = heroId;
		}
	}
	
	public void SetHeroList( string assistant )
	{
		// Splits on '-' and assigns token i to slot i: "12-x-34" sets slots 0 and 2 and leaves
		// slot 1 as it was. Extra tokens go to SetHero, which writes only slots that Valid
		// accepts.
		string[] tokens = assistant.Split('-');
		for(int i =0; i < tokens.Length; i++)
		{
			int value = 0;
			if(int.TryParse(tokens[i], out value))
				SetHero(i, value);
		}
	}

	public void LeaveDeck( int heroId )
	{
		// Clears only the first slot holding heroId.
		for( int i = 0; i < heroIdList_.Count; ++i )
		{
			if ( heroId == heroIdList_[i] )
			{
				heroIdList_[i] = 0;
				break;
			}
		}
	}
	
	public void ClearDeck()
	{
		for( int i = 0; i < heroIdList_.Count; ++i )
		{
			heroIdList_[i] = 0;
		}
	}
	
	public int GetHeroId( int slot )
	{
		if( heroIdList_.Valid( slot ) == true )
		{
			return heroIdList_[ slot ];
		}
		
		return 0;
	}
	
	public bool ContainHero( int heroId )
	{
		return heroIdList_.Contains( heroId );
	}
	
	public MyHeroInfo GetMyHeroInfo( int slot )
	{
		int heroId = GetHeroId( slot );
		
		if ( heroId == 0 ) return null;
		
		return Global.me.GetHero( heroId );
	}
	
	public MyHeroInfo GetMyHeroInfoWithHeroId( int heroId )
	{
		if ( heroId == 0 ) return null;
		return Global.me.GetHero( heroId );
	}

	public bool IsFull()
	{
		// An empty list counts as full.
		for( int slot = 0; slot < heroIdList_.Count; ++slot )
		{
			if( heroIdList_[ slot ] == 0 )
			{
				return false;
			}
		}
		
		return true;
	}
	
	public bool ContainHeroIdWithHeroGroupId( int heroGroupId )
	{
		for( int i = 0; i < heroIdList_.Count; ++i )
		{
			if( heroIdList_[ i ] != 0 )
			{
				// Slot ids that Global.db does not resolve are skipped.
				HeroData heroData = Global.db.GetHeroData(heroIdList_[i]);
				if( heroData != null && heroData.HeroGroupId == heroGroupId )
				{
					return true;
				}
			}
		}
		
		return false;
	}
}
