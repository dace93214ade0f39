/*
 * Holds the deck heroes, their equipped ISO8 items and the equipped comics cards that a player
 * brings into a networked session. It is marked with CustomBuff attributes so each peer's copy can
 * be read back from network player properties. CreateMy fills a snapshot from Global.me, and the
 * numbered CustomBuffMember properties expose the internal lists as arrays for that serialization.
 * Leader, team-buff, class-count and radius lookups do not use this object's own heroes; they
 * fetch each room member's published PvePlayer from MonsterNetwork by member index and take that
 * peer's first deck hero.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Monster;
using System;
using System.Text;

[CustomBuffContract]
public class PvePlayer : IPlayer
{
    // local values

    [CustomBuffMember(1)]
    protected int[] deckHeroIdList_
    {
        // The getter returns an array copy; the setter clears and refills the list, so an incoming
        // value replaces the contents rather than appending to them.
        get
        {
            return deckHeroIdList.ToArray();
        }
        set
        {
            deckHeroIdList.Clear();
            deckHeroIdList.AddRange(value);
        }
    }

    [CustomBuffMember(2)]
    protected MyHeroInfo[] heroes_
    {
        get
        {
            return heroes.ToArray();
        }
        set
        {
            heroes.Clear();
            heroes.AddRange(value);
        }
    }

    [CustomBuffMember(3)]
    protected MyInventory inventory = new MyInventory();

    [CustomBuffMember(4)]
    protected MyItem[] equipComicsCards_
    {
        get
        {
            return equipComicsCards.ToArray();
        }
        set
        {
            equipComicsCards.Clear();
            equipComicsCards.AddRange(value);
        }
    }

    /// <summary>
    /// The four-slot default is replaced by Global.me's array in CreateMy.
    /// </summary>
    [CustomBuffMember(5)]
    protected int[] numOfHeroClass = new int[4];

    // network values
    [CustomBuffMember(6)]
    public long userId;


    // member values
    protected List<MyHeroInfo> heroes = new List<MyHeroInfo>();

    /// <summary>
    /// May hold ids with no matching entry in heroes, because CreateMy adds the id for every deck
    /// slot even when the hero lookup returned null.
    /// </summary>
    protected List<int> deckHeroIdList = new List<int>();
    protected List<MyItem> equipComicsCards = new List<MyItem>();

    /// <summary>
    /// A null value marks the buffs as stale; ClearTeamBuff sets it, and the next GetTeamBuffList
    /// rebuilds it.
    /// </summary>
    protected List<TeamSetBuff> teamBuffList;

    public PvePlayer()
    {
    }

    public IPlayerType GetPlayerType()
    {
        return IPlayerType.Pve;
    }

    public MyHeroInfo GetHero(int heroId)
    {
        return heroes.Find(h => h.HeroId == heroId);
    }

    public MyHeroInfo GetCurrentDeckHero(int slot)
    {
        // An out-of-range slot throws; an id that is absent from heroes returns null.
        return GetHero(deckHeroIdList[slot]);
    }

    public int GetCurrentDeckCount()
    {
        if (deckHeroIdList == null)
            return 0;
        return deckHeroIdList.Count;
    }

    public int GetHeroSlot(int heroId)
    {
        for(int i = 0; i < heroes.Count; ++i)
        {
            if(heroes[i].HeroId == heroId)
            {
                return i;
            }
        }
        // Returns -1 when the hero is not found. The index is into heroes, which can differ from
        // the deck slot when some deck heroes were skipped.
        return -1;
    }

    public bool IsCurrentDeckHero(int heroId)
    {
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

    public MyItem GetItem(long isn)
    {
        return inventory.GetItem(isn);
    }

    public void ClearTeamBuff()
    {
        teamBuffList = null;
    }

    public List<TeamSetBuff> GetTeamBuffList()
    {
        if (teamBuffList == null)
        {
            teamBuffList = new List<TeamSetBuff>();
            // Built from the three room members' heroes, not from this object's own deck.
            UpdateTeamBuff();
        }

        return teamBuffList;
    }

    public List<TournamentBuffData> GetTournamentBuffList()
    {
        return null;
    }

    public virtual MyHeroInfo GetLeader()
    {
        if (!MonsterNetwork.isInRoom)
        {
            return null;
        }            

        int memberIdx = MonsterNetwork.player.memberIdx;
        // In PvP the local member's own hero is used; otherwise the room's leader player decides,
        // and a missing leader yields null.
        if (!LevelPlayData.IsPvP())
        {
            var leaderPlayer = MonsterNetwork.netPeer.LeaderPlayer;
            if (leaderPlayer == null)
                return null;
            memberIdx = leaderPlayer.memberIdx;
        }
        return GetHeroInfoWithMemeberId(memberIdx);
    }

    public virtual MyHeroInfo GetHeroInfoWithMemeberId(int memberId)
    {
        var netPlayer = MonsterNetwork.netPeer.FindNetPlayerWithMemberIdx(memberId);
        if (netPlayer == null)
            return null;

        // Each peer publishes its own PvePlayer under MY_PLAYER_SS, and the result is that peer's
        // slot-0 deck hero.
        PvePlayer pve = netPlayer.properties_0.GetValueProtoBuf<PvePlayer>(CustomProperty.MY_PLAYER_SS);
        if (pve == null)
            return null;

        return pve.GetCurrentDeckHero(0);
    }

    public int GetAllianceLevel()
    {
        return Global.me.allianceLevel;
    }

    public int[] GetNumOfHeroClass()
    {
        return numOfHeroClass;
    }

    public void UpdateTeamBuff()
    {
        // Returns early until the game database has loaded, leaving teamBuffList unchanged.
        if (!Global.db.loaded)
            return;

        var heroInfo = new MyHeroInfo[3];
        // Member indexes 0 to 2 are queried, and absent members are passed to CollectTeamBuff as
        // null.
        for (int i = 0; i < 3; i++)
        {
            heroInfo[i] = GetHeroInfoWithMemeberId(i);
        }

        if (teamBuffList == null)
        {
            teamBuffList = new List<TeamSetBuff>();
        }

        TeamSetBuff.CollectTeamBuff(ref teamBuffList, heroInfo[0], heroInfo[1], heroInfo[2]);
    }

    public int CountDeckHeroClassType(HERO_CLASS heroClass)
    {
        int ret = 0;

        // For example, with members 0 and 2 present and only member 2's lead hero in heroClass,
        // the result is 1.
        for (int i = 0; i < 3; i++)
        {
            MyHeroInfo heroInfo = GetHeroInfoWithMemeberId(i);
            if (heroInfo == null)
                continue;

            if (heroInfo.Data.classType == heroClass)
            {
                ret++;
            }

        }
        return ret;
    }

    public static PvePlayer CreateMy()
    {
        PvePlayer pve = new PvePlayer();
        MyData me = Global.me;

        for (int i = 0; i < me.GetCurrentDeckCount(); ++i)
        {
            MyHeroInfo heroInfo = me.GetCurrentDeckHero(i);
            if(heroInfo != null)
            {
                pve.heroes.Add(heroInfo);
                for (int isoIndex = 0; isoIndex < ISO8Deck.SLOT_LENGTH; ++isoIndex)
                {
                    long isoIsn = heroInfo.GetISO8(isoIndex);
                    // A stored value of 0 marks an empty ISO8 slot; only items found in
                    // Global.me's inventory are copied into this snapshot's inventory.
                    if (isoIsn == 0)
                        continue;

                    MyItem isoItem = me.inventory.GetItem(isoIsn);
                    if (isoItem == null)
                        continue;

                    pve.inventory.AddItem(isoItem);
                }
            }
            pve.deckHeroIdList.Add(me.GetCurrentDeckHeroId(i));
        }

        // comics card

        var myComicsCards = me.myComicsCard.GetEquipCards();
        int comicsCardCount = myComicsCards.Count;
        // Null slots are skipped, so the list is compact and its indexes need not match card slot
        // numbers.
        for (int slotNo = 0; slotNo < comicsCardCount; ++slotNo)
        {
            if (myComicsCards[slotNo] == null)
                continue;

            pve.equipComicsCards.Add(myComicsCards[slotNo]);
        }

        pve.userId = Global.me.userId;
        pve.numOfHeroClass = me.GetNumOfHeroClass();
        return pve;
    }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(@"     herosize = ").Append(heroes.Count).Append("\n");

        return sb.ToString();
    }

    public List<MyItem> GetEquipComicsCards()
    {
        return equipComicsCards;
    }

    public ISO8SetBuff GetISO8SetBuff(MyHeroInfo heroInfo)
    {
        return heroInfo.GetISO8SetBuff(GetInvenotry());
    }

    public float GetRadiusWithMemberId(int slot)
    {
        MyHeroInfo heroInfo = GetHeroInfoWithMemeberId(slot);
        // Falls back to a radius of 0.5 when no hero is known for that member.
        float r = 0.5f;
        if (heroInfo != null)
        {
            r = Global.db.GetCharacterRadius(heroInfo.HeroId, CHARACTER_TYPE.Player);
        }
        return r;
    }

    public long GetAllianceId()
    {
        return 0;
    }
}
