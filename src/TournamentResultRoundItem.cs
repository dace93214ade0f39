/*
 * List row for one tournament round that hands the winner's and the loser's alliance data to its
 * two child items.
 */
using UnityEngine;
public class TournamentResultRoundItem : cUIScrollListBase
{
    public TournamentAllianceItem winItem;
    public TournamentAllianceItem loseItem;

    public void SetData(TournamentAllianceData winData, TournamentAllianceData loseData)
    {
        winItem.SetData(winData);
        loseItem.SetData(loseData);
    }
}
