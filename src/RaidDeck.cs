/// <summary>
/// Holds two hero id lists, one for raid player slots and one for assist slots, sized by Init from
/// the Deck constants. ChangeHero replaces every occurrence of one hero id with another in both
/// lists.
/// </summary>
public class RaidDeck {

    public DeckHeroList raidPlayer_ = new DeckHeroList();
    public DeckHeroList raidAssist_ = new DeckHeroList();

    public RaidDeck()
    {
    }

    public void Init()
    {
        raidPlayer_.Init(Deck.RAID_PLAYER_CNT);
        raidAssist_.Init(Deck.RAID_ASSIST_CNT);
    }

    public void ChangeHero(int oldHero, int newHero)
    {
        for (int i=0; i<raidPlayer_.HeroIdList.Count; ++i)
        {
            if (raidPlayer_.HeroIdList[i] == oldHero)
            {
                raidPlayer_.HeroIdList[i] = newHero;
            }
        }
        for (int i=0; i<raidAssist_.HeroIdList.Count; ++i)
        {
            if (raidAssist_.HeroIdList[i] == oldHero)
            {
                raidAssist_.HeroIdList[i] = newHero;
            }
        }
    }
}
