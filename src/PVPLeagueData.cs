/*
 * Holds one arena league row and loads the league table once on demand, indexed by league number.
 */
using System.Collections.Generic;
using UnityEngine;

public class PVPLeagueData
{
	public int league;

	public string icon;

	public float promotion;

	public float demotion;

	public int promotionLeague;

	public int demotionLeague;

	public static void LoadCSV(string path, ref List<PVPLeagueData> list)
	{
		CSVReadValue rv = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		if (!loader.Load(ref rv, path))
		{
			return;
		}
		while (!rv.IsEOF())
		{
			int col = 0;
			PVPLeagueData pVPLeagueData = new PVPLeagueData();
			pVPLeagueData.league = rv.GetInt(col);
			pVPLeagueData.icon = rv.GetValue(++col);
			pVPLeagueData.promotion = rv.GetNormalizedPermillage(++col);
			pVPLeagueData.demotion = rv.GetNormalizedPermillage(++col);
			pVPLeagueData.promotionLeague = rv.GetInt(++col);
			pVPLeagueData.demotionLeague = rv.GetInt(++col);
			list.Add(pVPLeagueData);
			rv.MoveNext();
		}
	}

	/// <summary>
	/// The table is read from CSV on the first call and cached in Global.db. Rows are indexed by
	/// position, so row N must describe league N. A failed load still caches the empty list, and an
	/// index that Valid rejects gives null.
	/// </summary>
	public static PVPLeagueData GetData(PVPLeague league)
	{
		List<PVPLeagueData> list = Global.db.pvpLeagueData;
		if (list == null)
		{
			list = new List<PVPLeagueData>();
			LoadCSV("text/data/ARENA_LEAGUE.csv", ref list);
			Global.db.pvpLeagueData = list;
		}
		if (list.Valid((int)league))
		{
			return list[(int)league];
		}
		return null;
	}

	public static string GetLeagueName(PVPLeague league)
	{
		// Pads to two digits: league 3 gives PVP_LEAGUE_NAME_03.
		return Localization.Get(string.Format("PVP_LEAGUE_NAME_{0:00}", (int)league));
	}

	public static void SetLeagueIcon(UITexture tex, PVPLeague league, bool small = false)
	{
		// The small icon adds an s suffix: league_3s instead of league_3.
		if (small)
		{
			CommonUtil.SetTexture(tex, string.Format("ui/etc/league_{0}s", (int)league));
		}
		else
		{
			CommonUtil.SetTexture(tex, string.Format("ui/etc/league_{0}", (int)league));
		}
	}
}
