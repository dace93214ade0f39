/*
 * Fills the player's own PVP summary from Global.me.myPVP and then activates the panel; Hide
 * deactivates it. The best league ever reached goes in the old-league symbol and name, and this
 * week's league in the current ones. The remaining labels receive trophy counts plus overall and
 * weekly stat strings.
 */
using UnityEngine;

public class PVPMyInfoPanel : MonoBehaviour
{
	public UITexture oldLeagueSymbol;
	public UITexture curLeagueSymbol;

	public UILabel oldLeagueName;
	public UILabel curLeagueName;

	public UILabel goldTrophyNum;
	public UILabel silverTrophyNum;
	public UILabel bestPoint;
	public UILabel accumulatedWinningRate;
	public UILabel bestWinningStreak;

	public UILabel curRank;
	public UILabel curPoint;
	public UILabel curWinningRate;
	public UILabel curWinningStreak;

	public void Show()
	{
		MyPVP myPVP = Global.me.myPVP;

		PVPLeagueData.SetLeagueIcon(oldLeagueSymbol, myPVP.maxLeague);
		PVPLeagueData.SetLeagueIcon(curLeagueSymbol, myPVP.thisWeekLeague);

		oldLeagueName.text = PVPLeagueData.GetLeagueName(myPVP.maxLeague);
		curLeagueName.text = PVPLeagueData.GetLeagueName(myPVP.thisWeekLeague);

		// 최고 트로피
		goldTrophyNum.text = myPVP.rank1Count.ToString();
		// The gold trophy label shows rank1Count and the silver one rank100Count.
		silverTrophyNum.text = myPVP.rank100Count.ToString();

		// 최고 점수
		bestPoint.text = myPVP.bestPointString;

		// 통산 승률
		accumulatedWinningRate.text = myPVP.totalWinRateString;

		// 최고 연승
		bestWinningStreak.text = myPVP.bestWinStreakString;

		// 금주 순위
		curRank.text = myPVP.thisWeekRankString;

		// 금주 점수
		curPoint.text = myPVP.thisWeekPointString;

		// 금주 승률
		curWinningRate.text = myPVP.thisWeekWinRateString;

		// 금주 연승
		curWinningStreak.text = myPVP.thisWeekWinStreakString;

        gameObject.SetActive(true);
	}

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
