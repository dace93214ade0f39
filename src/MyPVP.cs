/*
 * Holds the player's PVP arena record from server JSON and turns it into localized display
 * strings. LoadJson scans the whole text: properties inside an "arenaInfo" or "arenaRank" object
 * go one by one to LoadProperty, which dispatches on the first letter and then the exact name,
 * while the top-level reset and charge times set up shared timers. Life and trophy setters
 * remember the value they replace, so the gain and loss properties report the change made by the
 * latest load. RestorePrevData sets both baselines to the current values, so gain and loss read
 * zero until the next assignment.
 */
using System;
using LitJson;
using UnityEngine;

public class MyPVP
{
	public int				topPoint;						// 1위 점수
	public int				prevWeekRank;					// 지난주 순위
	public int				prevWeekUserCount;				// 지난주 참여자 수
	public int				prevWeekPoint;					// 지난주 점수
	public int 				bestPoint;						// 사용자의 역대 최고 점수
	public int				rank1Count;						// 시즌 1위 횟수
	public int				rank100Count;					// 시즌 TOP PVP 1%
	public int				totalWin;						// 총 승리 수
	public int				totalLose;						// 총 패배 수
	public int				bestWinStreak;					// 최대 연승
	public int				thisWeekUserCount;				// 이번주 참여자 수
	public int				thisWeekWin;					// 이번주 승리 수
	public int				thisWeekLose;					// 이번주 패배 수
	public int				thisWeekDraw;					// 이번주 비김 수
	public int				thisWeekWinStreak;				// 이번주 연승 수
	public bool 			rewardYN;						// 주간 보상 여부
	
	public PVPLeague 	thisWeekLeague = PVPLeague.Bronze;	// 이번주 리그
	public PVPLeague 	maxLeague = PVPLeague.Bronze;		// 최고 리그

	public int thisWeeklyPlayCount;


	public PVPLeague 	prevWeekLeague = PVPLeague.Bronze;	// 지난주 리그
	/// <summary>
	/// -1 marks that no value has been assigned yet.
	/// </summary>
	int					_lifePrev = -1;
	int					_trophyPrev = -1;
	int _lifeMax;
	int _life;
	int _trophy;
	int _thisWeekPoint;
	int _rank;

	// trophy
	public int trophy
	{
		get { return _trophy; }
		set { 
			// The first assignment copies the value into the baseline, so gain reads zero; e.g.
			// setting 100 and then 130 gives trophyGain 30 and trophyLoss -30.
			if (_trophyPrev == -1) {
				_trophyPrev = value;
			} else {
				_trophyPrev = _trophy;
			}
			_trophy = value; 
		}
	}
	
	public int trophyGain {
		get { return _trophy - _trophyPrev; }
	}
	
	public int trophyLoss {
		get { return _trophyPrev - _trophy; }
	}
	
	public int thisWeekPoint {
		get { return _thisWeekPoint; }
		set { _thisWeekPoint = value; }
	}
	
	public int thisWeekRank {
		get { return _rank; }
		set { _rank = value; }
	}

	// 체력 최대치
	public int lifeMax
	{
		get { return _lifeMax; }
		set { _lifeMax = value; }
	}
	
	// 체력
	public int life
	{
		get { return _life; }
		set { 
			// Same baseline rule as trophy: setting 5 and then 3 gives lifeLoss 2.
			if (_lifePrev == -1) {
				_lifePrev = value;
			} else {
				_lifePrev = _life;
			}
			_life = value; 
		}
	}
	
	public int lifeLoss {
		get { return _lifePrev - _life; }
	}

	// 이번주 승패 전적
	public float thisWeekWinningRate {
		// A fraction from 0 to 1, not a percent: 3 wins and 1 loss give 0.75; with no wins and no
		// losses the float division gives NaN.
		get { return (float)thisWeekWin / (float)(thisWeekWin + thisWeekLose); }
	}

	public void RestorePrevData()
	{
		_trophyPrev = _trophy;
		_lifePrev = _life;
	}

	public void LoadJson( string text)
	{
		JsonReader		reader = new JsonReader( text);
		
		while( reader.Read())
		{
			// Tokens other than property names are skipped.
			if( reader.Token != JsonToken.PropertyName) continue;
			
			string		prop = JsonUtil.GetPropertyName( reader);
			if (prop.Equals("arenaInfo") || prop.Equals("arenaRank"))
			{
				// Reads up to the first ObjectEnd, handing each property name found on the way to
				// LoadProperty.
				while( reader.Read())
				{
					if( reader.Token == JsonToken.ObjectEnd) break;
					if( reader.Token == JsonToken.PropertyName)
						LoadProperty( reader);
				}
			} else if (prop.Equals("nextWeeklyResetTime")) {
				Global.timerManager.SetupWeeklyRankTimer(WWWUtil.recentNow, JsonUtil.GetValueLong(reader));
			} else if (prop.Equals("arenaChargeTime")) {
				Global.timerManager.SetupPVPChargeTimer(WWWUtil.recentNow, JsonUtil.GetValueLong(reader));
			}	
		}
	}
	
	public void LoadProperty( JsonReader reader)
	{
		string		prop = JsonUtil.GetPropertyName( reader);
		// Dispatch needs a non-empty name, since prop[0] throws on an empty one; unknown names are
		// ignored.
		switch( prop[0])
		{
		case 'a':
			if( prop.Equals("arenaPoint"))	thisWeekPoint = JsonUtil.GetValueInt( reader);
			else if (prop.Equals("arenaChargeTime"))	Global.timerManager.SetupPVPChargeTimer(WWWUtil.recentNow, JsonUtil.GetValueLong(reader));
			else if (prop.Equals("arenaMaxLife"))	lifeMax = JsonUtil.GetValueInt( reader);
			else if (prop.Equals("arenaLife"))	life = JsonUtil.GetValueInt( reader);
			else if (prop.Equals("arenaWinCnt"))	thisWeekWin = JsonUtil.GetValueInt( reader);
			else if (prop.Equals("arenaWinningStreak"))	thisWeekWinStreak = JsonUtil.GetValueInt( reader);
			else if (prop.Equals("arenaDrawCnt"))	thisWeekDraw = JsonUtil.GetValueInt( reader);
			else if (prop.Equals("arenaTrophy") )
			{
				// Through the trophy setter, so trophyGain and trophyLoss compare against the
				// previous value.
				trophy = JsonUtil.GetValueInt( reader);
			}
			break;
		case 'f':
			if( prop.Equals("firstCount"))	rank1Count = JsonUtil.GetValueInt( reader);
			break;
		case 'l':
			if (prop.Equals("leagueID")) thisWeekLeague = (PVPLeague)JsonUtil.GetValueInt(reader);
			break;
		case 'm':
			if( prop.Equals("maxLeagueID"))	maxLeague = (PVPLeague)JsonUtil.GetValueInt( reader);
			else if( prop.Equals("maxArenaPoint"))	bestPoint = JsonUtil.GetValueInt( reader);
			else if( prop.Equals("maxWinStreak"))	bestWinStreak = JsonUtil.GetValueInt( reader);
			break;
		case 'n':
			if( prop.Equals("nextWeeklyResetTime"))	{
				Global.timerManager.SetupWeeklyRankTimer(WWWUtil.recentNow, JsonUtil.GetValueLong( reader));
			}
			break;
		case 'p':
			if( prop.Equals("prevRank") )	prevWeekRank = JsonUtil.GetValueInt( reader);
			else if( prop.Equals("prevArenaPoint") )	prevWeekPoint = JsonUtil.GetValueInt( reader);
			else if( prop.Equals("prevUserCnt") )	prevWeekUserCount = JsonUtil.GetValueInt( reader);
			else if (prop.Equals("prevLeagudID")) prevWeekLeague = (PVPLeague)JsonUtil.GetValueInt(reader);
			break;
		case 'r':
			if( prop.Equals("rank") )	thisWeekRank = JsonUtil.GetValueInt( reader);
			break;
		case 't':
			if( prop.Equals("totalWinCount")) totalWin = JsonUtil.GetValueInt( reader);
			else if( prop.Equals("totalLoseCount")) totalLose = JsonUtil.GetValueInt( reader);
			else if( prop.Equals("topCount")) rank100Count = JsonUtil.GetValueInt( reader);
			break;
		case 'u':
			if( prop.Equals("userCnt")) thisWeekUserCount = JsonUtil.GetValueInt( reader);
			break;
		case 'w':
			if( prop.Equals("weeklyWinCount")) thisWeekWin = JsonUtil.GetValueInt( reader);
			else if( prop.Equals("weeklyLoseCount")) thisWeekLose = JsonUtil.GetValueInt( reader);
			else if( prop.Equals("weeklyPlayCount")) thisWeeklyPlayCount = JsonUtil.GetValueInt( reader);
			else if( prop.Equals("winStreak") )	thisWeekWinStreak = JsonUtil.GetValueInt( reader);
			break;
		}
	}

	/////////////////////////////////////////////////
	// UI UTIL
	/////////////////////////////////////////////////


	// 전체 최고 점수 스트링
	public string bestPointString {
		get {
			// A zero best score is shown as a "-" placeholder.
			if (bestPoint == 0) return string.Format(Localization.Get("PVP_LEAGUE_21"), "-");
			else return string.Format(Localization.Get("PVP_LEAGUE_21"), bestPoint);
		}
	}

	// 전체 승-패-승률 스트링
	public string totalWinRateString {
		get {
			// The rate is a percent: 3 wins and 1 loss give 75; the all-zero case shows three "-"
			// placeholders and avoids dividing by zero.
			if (totalWin == 0 && totalLose == 0) return string.Format(Localization.Get("PVP_LEAGUE_23"), "-", "-", "-");
			else return string.Format(Localization.Get("PVP_LEAGUE_23"), totalWin, totalLose, totalWin / (float)(totalWin + totalLose) * 100f);
		}
	}

	// 전체 최고 연승 스트령
	public string bestWinStreakString {
		get {
			if (bestWinStreak == 0) return string.Format(Localization.Get("PVP_LEAGUE_24"), "-");
			else return string.Format(Localization.Get("PVP_LEAGUE_24"), bestWinStreak);
		}
	}

	// 이번주 순위 스트링
	public string thisWeekRankString {
		get {
			// Rank as a percent of participants, e.g. rank 5 of 200 gives 2.5; zero participants
			// or zero rank show "-".
			if (thisWeekUserCount == 0 || thisWeekRank == 0) return string.Format(Localization.Get("PVP_LEAGUE_22"), "-", "-");
			else return string.Format(Localization.Get("PVP_LEAGUE_22"), thisWeekRank, thisWeekRank / (float)thisWeekUserCount * 100f);
		}
	}

	// 이번주 순위 스트링
	public string thisWeekRankStringIncludeTitle {
		get {
			if (thisWeekUserCount == 0 || thisWeekRank == 0) return string.Format(Localization.Get("LB_PVP_WEEKLY_RANK3"), "-", "-");
			else
			{
				var rate = thisWeekRank / (float)thisWeekUserCount * 100f;
				return string.Format(Localization.Get("LB_PVP_WEEKLY_RANK3"), thisWeekRank, rate);
			}
		}
	}

	public string thisWeekPointString {
		get {
			// Same value as thisWeekPointStringIncludeTitle, formatted with a different template.
			if (thisWeekPoint == 0) return string.Format(Localization.Get("PVP_LEAGUE_21"), "-");
			else return string.Format(Localization.Get("PVP_LEAGUE_21"), thisWeekPoint);
		}
	}

	public string thisWeekPointStringIncludeTitle {
		get {
			if (thisWeekPoint == 0) return string.Format(Localization.Get("PVP_LEAGUE_07"), "-");
			else return string.Format(Localization.Get("PVP_LEAGUE_07"), thisWeekPoint);
		}
	}

	// 이번주 승-패-승률 스트럴
	public string thisWeekWinRateString {
		get {
			// Same figures as thisWeekWinRateStringIncludeTitle, e.g. 7 wins and 3 losses give 70,
			// but formatted with a different template.
			if (thisWeekWin == 0 && thisWeekLose == 0) return string.Format(Localization.Get("PVP_LEAGUE_23"), "-", "-", "-");
			else return string.Format(Localization.Get("PVP_LEAGUE_23"), thisWeekWin, thisWeekLose, thisWeekWin / (float)(thisWeekWin + thisWeekLose) * 100f);
		}
	}

	// 이번주 승-패-승률 스트럴
	public string thisWeekWinRateStringIncludeTitle {
		get {
			if (thisWeekWin == 0 && thisWeekLose == 0) return string.Format(Localization.Get("PVP_LEAGUE_08"), "-", "-", "-");
			else return string.Format(Localization.Get("PVP_LEAGUE_08"), thisWeekWin, thisWeekLose, thisWeekWin / (float)(thisWeekWin + thisWeekLose) * 100f);
		}
	}
	
	// 이번주 연승 스트링
	public string thisWeekWinStreakString {
		get {
			if (thisWeekWinStreak == 0) return string.Format(Localization.Get("PVP_LEAGUE_24"), "-");
			else return string.Format(Localization.Get("PVP_LEAGUE_24"), thisWeekWinStreak);
		}
	}

	// 이번주 연승 스트링
	public string thisWeekWinStreakStringIncludeTitle {
		get {
			if (thisWeekWinStreak == 0) return string.Format(Localization.Get("PVP_LEAGUE_09"), "-");
			else return string.Format(Localization.Get("PVP_LEAGUE_09"), thisWeekWinStreak);
		}
	}

	// 지난주 점수
	public string prevWeekPointString {
		get {
			if (prevWeekPoint == 0) return string.Format(Localization.Get("LB_PVP_SCORE2"), "-");
			else return string.Format(Localization.Get("LB_PVP_SCORE2"), prevWeekPoint);
		}
	}

	// 지난주 리그
	public string prevWeekLeagueName {
		get {
			return PVPLeagueData.GetLeagueName(prevWeekLeague);
		}
	}

	public string prevWeekRankString {
		get {
			// Only a zero rank falls back to "-"; the participant count is not checked here.
			if (prevWeekRank == 0) return string.Format(Localization.Get("LB_PVP_WEEKLY_RANK2"), "-", "-");
			else {
				string rateString = string.Format(Localization.Get("LB_PVP_WEEKLY_RANK2"), prevWeekRank, (prevWeekRank * 100f / prevWeekUserCount));
				// The formatted text is passed by reference to
				// LocalizationModule.ReplaceDemicalPointSymbol, and its return value is used.
				rateString = LocalizationModule.ReplaceDemicalPointSymbol(ref rateString);
				return rateString;
			}
		}
	}
	
	public float prevWeekRankRate {
		get { 
			if (prevWeekRank == 0) return 0;
			else
			{
				// Percent of last week's participants, e.g. rank 10 of 1000 gives 1.
				return prevWeekRank * 100f / prevWeekUserCount;
			}
		}
	}
	
	
	// 리그 변경 여부 체크
	public void CheckLeagueChanged() {
		// When nothing is stored under "league", league 1 is assumed.
		PVPLeague 	prevLeague = (PVPLeague)PlayerPrefs.GetInt("league", 1);
		
		if (prevLeague != thisWeekLeague) {
			// The new league is saved before the popup opens, so one change shows the popup only
			// once.
			PlayerPrefs.SetInt("league", (int)thisWeekLeague);
			// The popup's new league is read from Global.me.myPVP, not from this instance.
			Global.GetPrefab<PVPLeagueChangePopup>().Show(prevLeague, Global.me.myPVP.thisWeekLeague);
		}
	}
}
