/*
 * Writes each league's promotion and demotion rates as whole percentages into the description
 * labels, then opens the popup.
 */
using UnityEngine;
using System.Text;

public class PVPLeaguePopup : PopupBase
{
	public UILabel[] desc;

	public override void Show()
	{
		int len = desc.Length;

		for (int i = 0; i < len; ++i)
		{
			// Label i belongs to league value i, and a league without data keeps its old text.
			// Rates are fractions that are floored after scaling, so 0.155 shows as 15.
			PVPLeagueData data = PVPLeagueData.GetData((PVPLeague)i);
			if (data == null)
				continue;

			StringBuilder sb = new StringBuilder();

			if (data.promotion > 0)
			{
				sb.Append(string.Format(Localization.Get("PVP_LEAGUE_PROMOTION"), Mathf.FloorToInt(data.promotion * 100)));
			}

			if (data.demotion > 0)
			{
				if (sb.Length > 0)
					sb.Append("\n");
				sb.Append(string.Format(Localization.Get("PVP_LEAGUE_DEMOTION"), Mathf.FloorToInt(data.demotion * 100)));
			}

			desc[i].text = sb.ToString();
		}

		base.Show();
	}
}
