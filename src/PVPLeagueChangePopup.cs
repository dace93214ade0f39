/*
 * Shows the league reached after a league change: its name and icon, plus a localized promotion or
 * demotion message that includes the name.
 */
using UnityEngine;

public class PVPLeagueChangePopup : PopupBase
{
	public UILabel leagueName;
	public UILabel leagueChange;
	public UITexture leagueIcon;

	public void Show(PVPLeague oldLeague, PVPLeague curLeague)
	{
		string currentLeagueName = PVPLeagueData.GetLeagueName(curLeague);
		leagueName.text = currentLeagueName;

		PVPLeagueData.SetLeagueIcon(leagueIcon, curLeague);

        // Leagues compare by enum order. Any change that is not upward, including no change, uses
        // the demotion text.
        if(oldLeague < curLeague)
        {
            leagueChange.text = string.Format(Localization.Get("PVP_LEAGUE_GUIDE_PROMOTION"), currentLeagueName);
        }
        else
        {
            leagueChange.text = string.Format(Localization.Get("PVP_LEAGUE_GUIDE_DEMOTION"), currentLeagueName);
        }

		base.Show();
	}
}
