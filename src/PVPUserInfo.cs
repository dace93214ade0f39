/*
 * Parses an arena player's JSON record, the player's own or an opponent's, into league, rank and
 * win-loss fields, and formats them for display. LoadJson walks every token of a text and
 * LoadOpponentProperty walks one object. Both pass each property name to LoadProperty, which fills
 * local fields or forwards hero, card, nickname and similar properties to enemyData. The
 * opponentRank object goes to LoadRankProperty. The string properties turn the stored numbers into
 * localized lines and show dashes when the counts are zero.
 */
using LitJson;

public class PVPUserInfo
{
	/// <summary>
	/// Used by HeroData when no leaderHeroID property has been loaded.
	/// </summary>
	private int leaderHeroID = 1000101;

	public int leaderHeroLv = 1;

	public int gamekey;

	public int result;

	public int awakenLv;

	public int shieldLv;

	public int winPoint;

	public int losePoint;

	public RewardData nextRematchCost;

	public int matchCnt;

	public string allianceEmblem;

	public string allianceName;

	public int point;

	public int rank;

	public int rank1Count;

	public int rank100Count;

	public PVPLeague bestLeague;

	public PVPLeague curLeague;

	public int bestPoint;

	public int bestWinStreak;

	public int win;

	public int lose;

	public int winStreak;

	public int totalWin;

	public int totalLose;

	public int weeklyUserCount;

	public EnemyData enemyData = new EnemyData();

	/// <summary>
	/// When the record belongs to the current player, their main hero is returned instead of the
	/// stored leader hero.
	/// </summary>
	public HeroData HeroData
	{
		get
		{
			if (enemyData.userId == Global.me.userId)
			{
				return Global.db.GetHeroData(Global.me.mainHeroId);
			}
			return Global.db.GetHeroData(leaderHeroID);
		}
	}

	/// <summary>
	/// Every PropertyName token the reader meets is dispatched, including names inside nested
	/// objects that no handler consumed.
	/// </summary>
	public void LoadJson(string text)
	{
		JsonReader jsonReader = new JsonReader(text);
		while (jsonReader.Read())
		{
			if (jsonReader.Token == JsonToken.PropertyName)
			{
				LoadProperty(jsonReader);
			}
		}
	}

	/// <summary>
	/// Reads the opponentRank object up to its ObjectEnd; arenaPoint here also sets
	/// enemyData.score, as it does at top level.
	/// </summary>
	private void LoadRankProperty(JsonReader reader)
	{
		while (reader.Read())
		{
			if (reader.Token == JsonToken.ObjectEnd)
			{
				break;
			}
			if (reader.Token == JsonToken.PropertyName)
			{
				switch (JsonUtil.GetPropertyName(reader))
				{
				case "rank":
					rank = JsonUtil.GetValueInt(reader);
					break;
				case "userCnt":
					weeklyUserCount = JsonUtil.GetValueInt(reader);
					break;
				case "arenaPoint":
					point = JsonUtil.GetValueInt(reader);
					enemyData.score = point;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Stops at the first ObjectEnd, so the reader must be positioned inside a single opponent
	/// object.
	/// </summary>
	public void LoadOpponentProperty(JsonReader reader)
	{
		while (reader.Read())
		{
			if (reader.Token == JsonToken.ObjectEnd)
			{
				break;
			}
			if (reader.Token == JsonToken.PropertyName)
			{
				LoadProperty(reader);
			}
		}
	}

	public void LoadProperty(JsonReader reader)
	{
		// Switching on the first character limits the exact-name comparisons. Every name starting
		// with 'h' goes to enemyData without a name check, and the values of unmatched names are
		// left unread.
		string propertyName = JsonUtil.GetPropertyName(reader);
		switch (propertyName[0])
		{
		case 'a':
			if (propertyName.Equals("arenaPoint"))
			{
				point = JsonUtil.GetValueInt(reader);
				enemyData.score = point;
			}
			else if (propertyName.Equals("aLv"))
			{
				awakenLv = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("arenaHeroBonus"))
			{
				enemyData.LoadProperty(reader);
			}
			break;
		case 'g':
			if (propertyName.Equals("gameKey"))
			{
				gamekey = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("gEmblem"))
			{
				allianceEmblem = JsonUtil.GetValue(reader);
			}
			else if (propertyName.Equals("gName"))
			{
				allianceName = JsonUtil.GetValue(reader);
			}
			else if (propertyName.Equals("gLv"))
			{
				enemyData.LoadProperty(reader);
			}
			break;
		case 'c':
			if (propertyName.Equals("cardData"))
			{
				enemyData.LoadProperty(reader);
			}
			break;
		case 'i':
			if (propertyName.Equals("isoData"))
			{
				enemyData.LoadProperty(reader);
			}
			break;
		case 'h':
			enemyData.LoadProperty(reader);
			break;
		case 'n':
			if (propertyName.Equals("nick"))
			{
				enemyData.LoadProperty(reader);
			}
			break;
		case 'l':
			if (propertyName.Equals("leaderHeroID"))
			{
				leaderHeroID = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("leaderHeroLv"))
			{
				leaderHeroLv = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("leagueID"))
			{
				curLeague = (PVPLeague)JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("losePoint"))
			{
				losePoint = JsonUtil.GetValueInt(reader);
			}
			break;
		case 'm':
			if (propertyName.Equals("maxLeagueID"))
			{
				bestLeague = (PVPLeague)JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("maxArenaPoint"))
			{
				bestPoint = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("maxWinStreak"))
			{
				bestWinStreak = JsonUtil.GetValueInt(reader);
			}
			break;
		case 'o':
			if (propertyName.Equals("opponentRank"))
			{
				LoadRankProperty(reader);
			}
			break;
		case 's':
			if (propertyName.Equals("shieldLevel"))
			{
				shieldLv = JsonUtil.GetValueInt(reader);
			}
			break;
		case 'u':
			if (propertyName.Equals("uid") || propertyName.Equals("uID"))
			{
				enemyData.userId = JsonUtil.GetValueLong(reader);
			}
			break;
		case 'r':
			if (propertyName.Equals("result"))
			{
				result = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("rank"))
			{
				rank = JsonUtil.GetValueInt(reader);
			}
			break;
		case 'f':
			if (propertyName.Equals("firstCount"))
			{
				rank1Count = JsonUtil.GetValueInt(reader);
			}
			break;
		case 't':
			if (propertyName.Equals("totalWinCount"))
			{
				totalWin = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("totalLoseCount"))
			{
				totalLose = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("topCount"))
			{
				rank100Count = JsonUtil.GetValueInt(reader);
			}
			break;
		case 'w':
			if (propertyName.Equals("weeklyWinCount"))
			{
				win = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("weeklyLoseCount"))
			{
				lose = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("winPoint"))
			{
				winPoint = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("winStreak"))
			{
				winStreak = JsonUtil.GetValueInt(reader);
			}
			break;
		}
	}

	/// <summary>
	/// Orders by rank ascending, then by point ascending when ranks tie.
	/// </summary>
	public int CompareTo(PVPUserInfo rhs)
	{
		if (rank != rhs.rank)
		{
			return rank.CompareTo(rhs.rank);
		}
		return point.CompareTo(rhs.point);
	}

	public string bestPointString
	{
		get
		{
			if (bestPoint == 0)
			{
				return string.Format(Localization.Get("PVP_LEAGUE_21"), "-");
			}
			return string.Format(Localization.Get("PVP_LEAGUE_21"), bestPoint);
		}
	}

	/// <summary>
	/// With zero wins and zero losses the rate would divide by zero, so dashes are shown; otherwise
	/// 3 wins and 1 loss give a rate of 75.
	/// </summary>
	public string totalWinRateString
	{
		get
		{
			if (totalWin == 0 && totalLose == 0)
			{
				return string.Format(Localization.Get("PVP_LEAGUE_23"), "-", "-", "-");
			}
			return string.Format(Localization.Get("PVP_LEAGUE_23"), totalWin, totalLose, (float)totalWin / (float)(totalWin + totalLose) * 100f);
		}
	}

	public string bestWinStreakString
	{
		get
		{
			if (bestWinStreak == 0)
			{
				return string.Format(Localization.Get("PVP_LEAGUE_24"), "-");
			}
			return string.Format(Localization.Get("PVP_LEAGUE_24"), bestWinStreak);
		}
	}

	/// <summary>
	/// The second value is the rank as a percentage of the weekly user count: rank 5 of 200 gives
	/// 2.5.
	/// </summary>
	public string curRankString
	{
		get
		{
			if (weeklyUserCount == 0 || rank == 0)
			{
				return string.Format(Localization.Get("PVP_LEAGUE_22"), "-", "-");
			}
			return string.Format(Localization.Get("PVP_LEAGUE_22"), rank, (float)rank / (float)weeklyUserCount * 100f);
		}
	}

	/// <summary>
	/// A point total of 0 displays as a dash, as a best of 0 does in bestPointString.
	/// </summary>
	public string curPointString
	{
		get
		{
			if (point == 0)
			{
				return string.Format(Localization.Get("PVP_LEAGUE_21"), "-");
			}
			return string.Format(Localization.Get("PVP_LEAGUE_21"), point);
		}
	}

	/// <summary>
	/// Weekly counterpart of totalWinRateString, built from win and lose.
	/// </summary>
	public string curWinRateString
	{
		get
		{
			if (win == 0 && lose == 0)
			{
				return string.Format(Localization.Get("PVP_LEAGUE_23"), "-", "-", "-");
			}
			return string.Format(Localization.Get("PVP_LEAGUE_23"), win, lose, (float)win / (float)(win + lose) * 100f);
		}
	}

	public string curWinStreakString
	{
		get
		{
			if (winStreak == 0)
			{
				return string.Format(Localization.Get("PVP_LEAGUE_24"), "-");
			}
			return string.Format(Localization.Get("PVP_LEAGUE_24"), winStreak);
		}
	}
}
