/*
 * Fills one alliance row of the tournament honor ranking with its rank, name, score, national flag
 * and win count.
 */
using UnityEngine;

public class TournamentHonorRankItem : cUIScrollListBase
{
	public UILabel rankLabel_;
	public UISprite rankSprite_;
	public UILabel allianceName_;
	public UILabel scoreLabel_;
	public UISprite nationalFlag_;
	public GameObject winRoot_;
	public UILabel winLabel_;

	public void SetData(TournamentHonorAllianceData data, int winCount)
	{
		rankLabel_.gameObject.SetActive(false);
		rankSprite_.gameObject.SetActive(false);
		// Ranks up to 3 use the sprites ranking_1 to ranking_3, rank 4 uses the TOURNAMENT032
		// text, and higher ranks use TOURNAMENT033. A rank of 0 or below also takes the sprite
		// branch.
		if (data.tournamentRank <= 3)
		{
			rankSprite_.gameObject.SetActive(true);
			rankSprite_.spriteName = string.Format("ranking_{0}", data.tournamentRank);
		}
		else if (data.tournamentRank <= 4)
		{
			rankLabel_.gameObject.SetActive(true);
			rankLabel_.text = string.Format(Localization.Get("TOURNAMENT032"), data.tournamentRank);
		}
		else
		{
			rankLabel_.gameObject.SetActive(true);
			rankLabel_.text = string.Format(Localization.Get("TOURNAMENT033"), data.tournamentRank);
		}

		allianceName_.text = data.allianceName;
		scoreLabel_.text = string.Format(Localization.Get("TOURNAMENT075"), data.totalUserPoint);
		nationalFlag_.spriteName = AllianceInfo.GetNationalFlagSprite(data.country);

		// The win badge shows only for a positive count, but its label text is set either way.
		winRoot_.SetActive(winCount > 0);
		winLabel_.text = winCount.ToString();
	}
}
