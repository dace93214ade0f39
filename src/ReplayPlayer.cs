using System.Collections.Generic;
using Monster;

[CustomBuffContract]
public class ReplayPlayer : PvePlayer
{
	// 레리플레이에서는 memberId같은 경우는 반드시 할당해주여애 한다.. (CustomBuff일 경우, memberId를 알 수 없기 때문) 
	[CustomBuffMember(100)] public int memberId;

	public ReplayPlayer()
	{
	}

	/// <summary>
	/// Copies the source player's current deck so the replay can rebuild the same team without the
	/// original player.
	/// </summary>
	public ReplayPlayer (IPlayer player, int memberId) {
		int deckCount = player.GetCurrentDeckCount();
		for (int i=0; i<deckCount; i++) {
			MyHeroInfo heroInfo = player.GetCurrentDeckHero(i);
			if (heroInfo != null) {
				this.heroes.Add(heroInfo);

				// iso8 정보를 inventory에 추가해 둔다.
				for (int s = 0; s < ISO8Deck.SLOT_LENGTH; ++s) {
					long iso8Id = heroInfo.GetISO8(s);
					if (iso8Id == 0) continue;

					MyItem item = player.GetInvenotry().GetItem(iso8Id);
					if (item == null) continue;

					this.inventory.AddItem(item);
				}
			}
			// Added for every slot, 0 for an empty one, so deck slot indexes stay aligned with the source deck.
			deckHeroIdList.Add(heroInfo != null ? heroInfo.HeroId : 0);
		}

		List<MyItem> comicsCards = player.GetEquipComicsCards();
		for (int i=0, count=comicsCards.Count; i<count; ++i) {
			if (comicsCards[i] == null) continue;
			this.equipComicsCards.Add(comicsCards[i]);
		}

		// memberId has to be set here because it cannot be recovered when the object is restored
		// as a CustomBuff.
		this.memberId = memberId;
		this.numOfHeroClass = player.GetNumOfHeroClass();
	}

	public override MyHeroInfo GetLeader ()
	{
		return GetCurrentDeckHero (0);
	}

	public override MyHeroInfo GetHeroInfoWithMemeberId (int memberId)
	{
		// The member id is used directly as a deck slot index.
		return GetCurrentDeckHero(memberId);	
	}
}
