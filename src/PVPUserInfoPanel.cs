/*
 * Fills a panel describing another PVP player from a PVPUserInfo and a text payload. Show
 * activates the panel and sets the name, rank and point. It then has the info parse the text,
 * fills three hero cards, and picks a profile picture. The league symbols, trophy counts and stat
 * strings come last. Hide only deactivates the panel.
 */
using UnityEngine;


public class PVPUserInfoPanel : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel rankLabel;
	public UILabel pointLabel;

	public HeroCard[] heroCards;

	public UITexture profileTexture;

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

    public GameObject tier2;

    public void Show(string text, PVPUserInfo pvpUserInfo)
	{
		this.gameObject.SetActive(true);

		// 이름
		nameLabel.text = pvpUserInfo.enemyData.nick;

		// A rank of 0 is shown as "-".
		rankLabel.text = CommonUtil.RemoveEncodeChars(string.Format(Localization.Get("LB_PVP_RANK"), (pvpUserInfo.rank == 0 ? "-" : pvpUserInfo.rank.ToString())));
		pointLabel.text = CommonUtil.RemoveEncodeChars(string.Format(Localization.Get("LB_PVP_SCORE2"), pvpUserInfo.point));

		pvpUserInfo.LoadJson(text);

		// Exactly three cards are filled from the first three heroes, so heroCards needs at least
		// three entries.
		for (int i = 0; i < 3; ++i)
		{
			MyHeroInfo myHero = pvpUserInfo.enemyData.GetHeroAt(i);

			heroCards[i].SetData(myHero, myHero.Level, myHero.AwakenGrade);
		}

        // A real friend's profile picture is loaded by URL. Otherwise the hero icon is used, with
        // the tier2 marker following IsNewTier. Without hero data the texture is cleared. tier2 is
        // optional and is only touched when assigned.
        UserData pictureURL = Global.userMgr.FindUserData(pvpUserInfo.enemyData.userId);
        if (pictureURL != null && pictureURL.IsRealFriend)
        {
            ImageCacheLoader.Instance.LoadImage(pictureURL.friendData.pictureUrl, profileTexture, pvpUserInfo.enemyData.userId, null, string.Empty);
            if (tier2) tier2.SetActive(false);
        }
        else
        {
            HeroData hd = pvpUserInfo.HeroData;
            if (hd != null)
            {
                CommonUtil.SetExtendTexture(profileTexture, hd.Icon, hd.Alpha);
                if (tier2) tier2.SetActive(hd.IsNewTier);
            }
            else
            {
                profileTexture.mainTexture = null;
                if (tier2) tier2.SetActive(false);
            }
            
        }

        PVPLeagueData.SetLeagueIcon(oldLeagueSymbol, pvpUserInfo.bestLeague);
        PVPLeagueData.SetLeagueIcon(curLeagueSymbol, pvpUserInfo.curLeague);

		oldLeagueName.text = PVPLeagueData.GetLeagueName(pvpUserInfo.bestLeague);
		curLeagueName.text = PVPLeagueData.GetLeagueName(pvpUserInfo.curLeague);

		// 최고 트로피
		goldTrophyNum.text = pvpUserInfo.rank1Count.ToString();
		silverTrophyNum.text = pvpUserInfo.rank100Count.ToString();

		// 최고 점수
		bestPoint.text = pvpUserInfo.bestPointString;

		// 통산 승률
		accumulatedWinningRate.text = pvpUserInfo.totalWinRateString;

		// 최고 연승
		bestWinningStreak.text = pvpUserInfo.bestWinStreakString;

		// 금주 순위
		curRank.text = pvpUserInfo.curRankString;

		// 금주 점수
		curPoint.text = pvpUserInfo.curPointString;

		// 금주 승률
		curWinningRate.text = pvpUserInfo.curWinRateString;

		// 금주 연승
		curWinningStreak.text = pvpUserInfo.curWinStreakString;
	}

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
}
