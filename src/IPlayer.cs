/*
 * Player view that looks up heroes by id or deck slot, items by long isn, and reports deck, class
 * counts, alliance and buff data; UpdateTeamBuff is the one member that returns nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IPlayer
{
	MyHeroInfo GetHero(int heroId);

	MyHeroInfo GetCurrentDeckHero(int slot);

	int GetCurrentDeckCount();

	MyHeroInfo GetLeader();

	bool IsCurrentDeckHero(int heroId);

	bool IsCurrentDeckHeroGroup(int heroGroupId);

	List<TeamSetBuff> GetTeamBuffList();

	int[] GetNumOfHeroClass();

	/// <summary>
	/// Items are keyed by a long isn, while heroes use an int id.
	/// </summary>
	MyItem GetItem(long isn);

	MyInventory GetInvenotry();

	int GetAllianceLevel();

	List<MyItem> GetEquipComicsCards();

	ISO8SetBuff GetISO8SetBuff(MyHeroInfo heroInfo);

	void UpdateTeamBuff();

	int CountDeckHeroClassType(HERO_CLASS heroClass);

	IPlayerType GetPlayerType();

	List<TournamentBuffData> GetTournamentBuffList();

	long GetAllianceId();
}
