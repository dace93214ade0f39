/*
 * Holds one opponent for PVE and PVE arena fights: its hero slots, two inventories, nickname,
 * score and class counts, answering the IPlayer queries from that state. Data arrives either from
 * a JSON object through LoadJson, which clears first and sends each property to LoadProperty, or
 * from a PvePlayer through SetData. The team buff list is built lazily from the first three slots
 * and cached, and Clear and SetData reset it to null so the next GetTeamBuffList rebuilds it.
 * Slots in heroes may hold null where JSON skipped a hero number.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;

// PVE, PVE 아레나 상대
public class EnemyData : IPlayer
{
	// OutGame
	public string		profileImageUrl;
	public string		nick;
	public List<TeamSetBuff>	teamBuffList;
	public long			userId;	
	public int 			score;
	public int			allianceLevel;
	public int			winStreak;
	
	/// <summary>
	/// Indexed by slot. AddEnemyJson pads with nulls, so JSON holding only "hero3" gives [null,
	/// null, hero].
	/// </summary>
	public List<MyHeroInfo> heroes = new List<MyHeroInfo>();
	private MyInventory		inventory = new MyInventory();
	private MyInventory		cardInventory = new MyInventory();
	/// <summary>
	/// Per-class hero counts indexed by (int)classType. LoadProperty and SetData replace the whole
	/// array, so its length follows the source.
	/// </summary>
	public int[] numOfHeroClass = new int[4];
	public long allianceId;

	public IPlayerType GetPlayerType()
	{
		return IPlayerType.Enemy;
	}

	/// <summary>
	/// Resets only the nickname, the slots and the buff cache. Score, ids, class counts and both
	/// inventories keep their values.
	/// </summary>
	public void Clear()
	{
		nick = string.Empty;
		heroes.Clear();
		teamBuffList = null;
	}

	public MyHeroInfo GetHeroAt(int slot)
	{
		// Returns null both for a slot that heroes.Valid rejects and for a padded null slot.
		if (heroes.Valid(slot))
			return heroes[slot];
		else
			return null;
	}

	public int NumHero()
	{
		return heroes.Count;
	}

	public MyHeroInfo GetCurrentDeckHero(int slot)
	{
		return GetHeroAt(slot);
	}

	public int GetCurrentDeckCount()
	{
		if (heroes == null) return 0;

		return heroes.Count;
	}

	public bool IsCurrentDeckHero(int heroId)
	{
		// Returns true for any id, so every hero id is treated as part of the deck.
		return true;
	}

	public bool IsCurrentDeckHeroGroup(int heroGroupId)
	{
		return true;
	}

	public MyInventory GetInvenotry()
	{
		return inventory;
	}

	/// <summary>
	/// Expects the reader at the start of the opponent object. Each property handler must consume
	/// its whole value, or a nested ObjectEnd would end this loop early.
	/// </summary>
	public void LoadJson(LitJson.JsonReader	reader)
	{
		Clear();
		while (reader.Read())
		{
			if (reader.Token == JsonToken.ObjectEnd) break;
			if (reader.Token == JsonToken.PropertyName)
			{
				LoadProperty(reader);
			}
		}
	}

	public void LoadProperty(LitJson.JsonReader reader)
	{
		string propertyName = JsonUtil.GetPropertyName(reader);

		// "hero1" to "hero7" map to slots 0 to 6. Both spellings of the user id and both arena
		// point keys are accepted. The nickname is Base64-decoded. Property names that match no
		// branch are skipped.
		if (propertyName.Equals("hero1")) AddEnemyJson(0, reader);
		else if (propertyName.Equals("hero2")) AddEnemyJson(1, reader);
		else if (propertyName.Equals("hero3")) AddEnemyJson(2, reader);
		else if (propertyName.Equals("hero4")) AddEnemyJson(3, reader);
		else if (propertyName.Equals("hero5")) AddEnemyJson(4, reader);
		else if (propertyName.Equals("hero6")) AddEnemyJson(5, reader);
		else if (propertyName.Equals("hero7")) AddEnemyJson(6, reader);
		else if (propertyName.Equals("uid") || propertyName.Equals("uID")) userId = JsonUtil.GetValueLong(reader);
		else if (propertyName.Equals("nick")) nick = CryptUtil.Base64Decode(JsonUtil.GetValue(reader, false));
		else if (propertyName.Equals("eventArenaPoint") || propertyName.Equals("arenaPoint")) score = JsonUtil.GetValueInt(reader);
		else if (propertyName.Equals("eventArenaWinStreak")) winStreak = JsonUtil.GetValueInt(reader);
		else if (propertyName.Equals("cardData")) cardInventory.LoadJson(reader);
		else if (propertyName.Equals("isoData"))
		{
			inventory.LoadJson(reader);
			// Runs after loading, so item types are set from the freshly read items.
			inventory.UpdateItemType();
		}
		else if (propertyName.Equals("arenaHeroBonus")) numOfHeroClass = CommonUtil.ParseStrToIntArray(",", JsonUtil.GetValue(reader, false));
		else if (propertyName.Equals("gLv")) allianceLevel = JsonUtil.GetValueInt(reader);
	}

	public MyItem GetItem(long isn)
	{		
		return inventory.GetItem(isn);
	}

	public List<TeamSetBuff> GetTeamBuffList()
	{
		// Builds the cache on first use, or after Clear or SetData nulled it.
		if (teamBuffList == null)
			UpdateTeamBuff();

		return teamBuffList;
	}

	public List<TournamentBuffData> GetTournamentBuffList()
	{		
		// Returns null when the tournament has no alliance data for allianceId.
		var allianceData = Global.tournament.GetAllianceData(allianceId);
		if (allianceData == null)
			return null;

		return allianceData.buffList;
	}

	public void UpdateTeamBuff()
	{
		teamBuffList = new List<TeamSetBuff>();		
		// Only slots 0 to 2 feed the team buff. An empty or missing slot is passed as null.
		TeamSetBuff.CollectTeamBuff(ref teamBuffList, GetHeroAt(0), GetHeroAt(1), GetHeroAt(2));
	}

	public MyHeroInfo GetLeader()
	{
		return GetHeroAt(0);
	}

	public int[] GetNumOfHeroClass()
	{
		return numOfHeroClass;
	}

	public int GetHeroIdAt(int slot)
	{
		// Returns 0 for an empty or out-of-range slot.
		MyHeroInfo info = GetHeroAt(slot);
		if (info == null)
			return 0;

		return info.HeroId;
	}

	public int GetAllianceLevel()
	{
		return allianceLevel;
	}

	public MyHeroInfo GetHero(int heroId)
	{
		int count = heroes.Count;
		// Linear scan that skips null slots and returns the first hero with a matching id.
		for (int i = 0; i < count; i++)
		{
			if (heroes[i] != null && heroes[i].HeroId == heroId)
				return heroes[i];
		}
		return null;
	}

	public void AddEnemyJson(int slot, LitJson.JsonReader reader)
	{
		MyHeroInfo info = new MyHeroInfo();
		while (reader.Read())
		{
			// A null hero value stops reading but still stores an empty MyHeroInfo in the slot. A
			// repeated hero key overwrites that slot.
			if (JsonUtil.IsValueNull(reader)) 
				break;
			else if (reader.Token == JsonToken.ObjectEnd) 
				break;
			else if (reader.Token == JsonToken.PropertyName)
				info.LoadPropertyJson(reader);
		}

		while (heroes.Count <= slot)
			heroes.Add(null);

		heroes[slot] = info;
	}

	public List<MyItem> GetEquipComicsCards()
	{
		return cardInventory.myItems;
	}

	public ISO8SetBuff GetISO8SetBuff(MyHeroInfo heroInfo)
	{
		return heroInfo.GetISO8SetBuff(inventory);
	}

	public int CountDeckHeroClassType(HERO_CLASS heroClass)
	{
		int count = 0;
		int numHero = NumHero();
		for (int i = 0; i < numHero; i++)
		{
			MyHeroInfo info = GetHeroAt(i);
			if (info != null && info.Data.classType == heroClass)
				count++;
		}

		return count;
	}

	/// <summary>
	/// Null input clears the opponent. Otherwise the hero list is compacted: deck [A, null, B]
	/// becomes [A, B], so slot numbers can shift compared with the PvePlayer deck.
	/// </summary>
	public void SetData(PvePlayer enemyData, string nick)
	{
		if (enemyData == null)
		{
			Clear();
			return;
		}

		this.nick = nick;
		teamBuffList = null;

		heroes.Clear();
		int deckCount = enemyData.GetCurrentDeckCount();
		for (int i = 0; i < deckCount; i++)
		{
			MyHeroInfo info = enemyData.GetCurrentDeckHero(i);
			if (info != null)
				heroes.Add(info);
		}

		// Takes the inventory object, card list and class counts that the PvePlayer returns,
		// rather than loading new ones.
		inventory = enemyData.GetInvenotry();
		cardInventory.myItems = enemyData.GetEquipComicsCards();

		numOfHeroClass = enemyData.GetNumOfHeroClass();

		userId = enemyData.userId;
	}

	public void UpdateNumOfHeroClass()
	{
		// Clears every class counter, then counts every hero slot.
		int length = numOfHeroClass.Length;
		for (int i = 0; i < length; i++)
			numOfHeroClass[i] = 0;

		int numHero = NumHero();
		for (int i = 0; i < numHero; i++)
		{
			MyHeroInfo enemy = GetHeroAt(i);
			if (enemy != null)
				numOfHeroClass[(int)enemy.Data.classType]++;
		}
	}

	public long GetAllianceId()
	{
		return allianceId;
	}
}
