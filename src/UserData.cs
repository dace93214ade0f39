/*
 * Holds another user's profile as sent by the server, with properties that derive friendship,
 * dummy status, hero data, alliance labels and timer states. LoadJson reads one JSON property per
 * call into the matching field and returns the property's name. The timers are set up from server
 * values together with the caller's "now". IsTaken and LoginTime read the timers back later.
 */
using UnityEngine;
using System;
using LitJson;

[System.Serializable]
public class UserData
{


	public USER_STATE state;
	public long userId;
	public FriendData friendData = new FriendData();
	[HideInInspector]
	public string nick;
	//* data     
	int shieldLevel;
	int awakenLevel;										// System, Friend, Ally
	public int VipLevel;									// System, Friend, Ally
	int heroId;
	//* request         
	[HideInInspector]
	public TimerData loginTimer = new TimerData();			// System, Friend, Ally
	public ALLIANCE_GRADE allianceGrade = ALLIANCE_GRADE.Guest;
	public int allianceContributionDaily;
	public int allianceContributionWeekly_NotUsed;
	public int allianceContributionTotal;
	public int allianceContributionRank;
	public long allianceWarScore;
	[HideInInspector]
	public TimerData nextGivenTimer = new TimerData();

	[HideInInspector]
	public TimerData nextTakenTimer = new TimerData();

	public UserData()
	{

	}

	/// <summary>
	/// Stays 1 until an "lv" property is read.
	/// </summary>
	int heroLevel = 1;
	public int ShieldLevel		{		get { return shieldLevel;		}		set { shieldLevel = value;		}	}

	public int HeroLevel			{		get { return heroLevel;			}		set { heroLevel = value;		}	}
	/// <summary>
	/// Recomputed from HeroId on every read.
	/// </summary>
	public int Grade { get { return HeroData.ComputeHeroGrade( HeroId ); } }

	public int AwakenLevel		{		get { return awakenLevel;		}		set { awakenLevel = value;		}	}
	/// <summary>
	/// IsFriend is true when the user is either a real friend, with non-empty friendData, or a game
	/// friend, in the FRIEND state.
	/// </summary>
	public bool IsRealFriend	{		get { return !friendData.IsEmpty();		}								}
	public bool IsGameFriend	{		get { return state == USER_STATE.FRIEND;	}							}
	public bool IsFriend		{		get { return IsRealFriend || IsGameFriend;	}							}
	/// <summary>
	/// For example, a userId of 69 is treated as a dummy, because it is below 10000.
	/// </summary>
	public bool IsDummy			{		get { return userId < 10000L;	}						}
	public int HeroId
	{
		get { return heroId; }
		// The zero replacement also applies to values read from the "hID" property, because
		// LoadJson assigns them through this setter.
		set
		{
			// NOTE : heroId 값이 0인 경우 발생.
			// 정상적인 데이터에서는 heroId가 0인 경우가 없으나, 프로젝트초기, 서버데이터 미정리로 인해 발생하였음-
			// 서버에 데이터가 없는 상황이므로 여기서 체크해주는것으로 임시방편조치함.
			if ( value == 0 )
				value = 1000101;				

			heroId = value;
		}
	}

	public HeroData HeroData
	{
		get 
		{ 
			// For the local user this returns the data of the main hero, Global.me.mainHeroId, and
			// not of heroId. The lowercase heroData property always uses HeroId.
			if( userId == Global.me.userId )
			{
				var data = Global.db.GetHeroData( Global.me.mainHeroId );
				return data;
			}

			var heroData = Global.db.GetHeroData( heroId );

			return heroData;
		}
	}

	/// <summary>
	/// Adds the ticks elapsed since the timer's stamp to its remaining ticks and divides by 1000.
	/// For example, remainTick 5000 with 3000 ticks elapsed gives 8.
	/// </summary>
	public long LoginTime { get { return ( loginTimer.remainTick + ( TimeUtil.realtimeSinceStartupTick - loginTimer.timeStampTick ) ) / 1000L; } }

	// NOTE : 검색에서는 요청시도하면서 이 변수를 셋팅해도 결과가 없으면 이 값과는 상관없이 다시 검색이 되야한다.
	public bool IsTaken
	{
		get
		{
			// False while a request is pending in either direction. Otherwise the nextTakenTimer
			// decides.
			if ( state == USER_STATE.REQUEST || state == USER_STATE.REQUESTED )
				return false;

			return nextTakenTimer.CheckRemainTime();
		}
	}

	/// <summary>
	/// True only when HeroId resolves to entries in Global.db.
	/// </summary>
	public bool valideData { get { return !( heroData == null ); } }

	public HeroData heroData { get { return Global.db.GetHeroData( HeroId ); } }
	public string heroName { get { if ( heroData != null ) { return heroData.Name; } else { return "null"; } } }

	public string AllianceGradeString
	{
		get
		{
			return GetAllianceGradeString( allianceGrade );
		}
	}
	/// <summary>
	/// Master and FirstGrade have their own labels. Every other grade, Guest included, gets the
	/// ALLIANCE_16 text.
	/// </summary>
	public static string GetAllianceGradeString( ALLIANCE_GRADE grade )
	{
		switch ( grade )
		{
			case ALLIANCE_GRADE.Master:
				return Localization.Get("ALLIANCE_14");// MEMBER_60 아탈족장

			case ALLIANCE_GRADE.FirstGrade:
				return Localization.Get("ALLIANCE_15");// MEMBER_59 차기족장
		}

		return Localization.Get("ALLIANCE_16"); // MEMBER_61 일반족원
	}

	public void SetIcon( UITexture icon )
	{
		var heroData = Global.db.GetHeroData( HeroId );
		if ( heroData != null )
			CommonUtil.SetExtendTexture( icon, heroData.Icon , heroData.Alpha);

	}


	/// <summary>
	/// Matches the current property name and fills one field. Unknown names are left alone and only
	/// returned. "llTime" passes the server value as the first Setup argument and now as the
	/// second, while "ngTime" and "ntTime" pass now first. "nick" is read as Base64.
	/// </summary>
	public string LoadJson( JsonReader reader , long now )
	{
		string attr_name = JsonUtil.GetPropertyName( reader );

		/*
			{"nick":"ddd"},
			{"uID":69},
			{"llTime":1},
			{"sLv":3},
			{"aLv":3},
			{"ngTime":1},
			{"ntTime":1},
			{"lv":0},
			{"hID":0},
			{"dExp":0},
			{"wExp":0},
			{"tExp":0},
			{"vl":10}
		 */
		if ( attr_name.Equals( "nick" ) )
			nick = JsonUtil.GetValueBase64( reader , false ); // nick을 엔코딩해서 보내니깐 클라는 디코딩해서 사용해야한다.
		else if ( attr_name.Equals( "uID" ) )
			userId = JsonUtil.GetValueLong( reader );
		else if ( attr_name.Equals( "llTime" ) )
			loginTimer.Setup( JsonUtil.GetValueLong( reader ) , now , false );
		else if ( attr_name.Equals( "sLv" ) )
			ShieldLevel = JsonUtil.GetValueInt( reader );
		else if ( attr_name.Equals( "aLv" ) )
			AwakenLevel = JsonUtil.GetValueInt( reader );
		else if ( attr_name.Equals( "ngTime" ) )
			nextGivenTimer.Setup( now , JsonUtil.GetValueLong( reader ) , false );
		else if ( attr_name.Equals( "ntTime" ) )
			nextTakenTimer.Setup( now , JsonUtil.GetValueLong( reader ) , false );
		else if ( attr_name.Equals( "lv" ) )
			HeroLevel = JsonUtil.GetValueInt( reader );
		else if ( attr_name.Equals( "hID" ) )
			HeroId = JsonUtil.GetValueInt( reader );
		else if ( attr_name.Equals( "dExp" ) )
			allianceContributionDaily = JsonUtil.GetValueInt( reader );
		else if ( attr_name.Equals( "wExp" ) )
			allianceContributionWeekly_NotUsed = JsonUtil.GetValueInt( reader );
		else if ( attr_name.Equals( "tExp" ) )
			allianceContributionTotal = JsonUtil.GetValueInt( reader );
		else if ( attr_name.Equals( "vl" ) )
			VipLevel = JsonUtil.GetValueInt( reader );

		// Returned whether or not the name matched, so the caller can handle properties this
		// method ignores.
		return attr_name;
	}



	/// <summary>
	/// Resets nextTakenTimer using FRIEND_REUSE_TIME, so IsTaken follows that timer from then on
	/// unless a request state is active.
	/// </summary>
	public void OnTakenError()
	{
		// 보상받기,친구콤보표시,파티,친구살펴보기에 사용..
		// 보상받기는 일단 사용금지시켜놓음-.
		nextTakenTimer.Setup( 1 , Global.constant.FRIEND_REUSE_TIME , false );
	}
}
