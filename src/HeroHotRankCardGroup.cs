/*
 * A row of ranking cards: it fills every card from one single-hero entry, or each card from one
 * hero of a team entry. It also links each card's drag events to this object's drag view.
 */
using UnityEngine;


public class HeroHotRankCardGroup : cUIScrollListBase {
	public HeroHotRankCard[] heroCards;
	public UILabel lbRank;

	public void SetDataBySingle(HeroHotRankSingle data, bool showUseRate = true){
		for(int i = 0 ; i < heroCards.Length ; ++i) {
			heroCards[i].SetData(data.heroGroupId, data.usePercent, data.rank, showUseRate);
		}
	}

	public void SetDataByTeam(HeroHotRankTeam.Team data, bool showUseRate = true){
		// Stops at the shorter of the cards and the team's hero ids, so any extra cards keep their
		// earlier data.
		for(int i = 0 ; i < heroCards.Length && i < data.heroGroupId.Length; ++i ){
			heroCards[i].SetData(data.heroGroupId[i], data.useRate, data.rank, showUseRate);
		}

		if(lbRank != null) {
			lbRank.text =  data.rank.ToString( "n0" );
		}
	}

	public void SetDragScrollView() {
		UIDragScrollView myDragEvent = gameObject.GetComponent<UIDragScrollView>();
		for( int i = 0; i < heroCards.Length; ++i ){
			heroCards[i].SetDragScrollView(myDragEvent);
		}
	}
}
