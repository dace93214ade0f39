using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds the arena event the player has entered plus the server's event list; most per-event
/// getters read enterEventData_ and return a fallback (false, -1, 0 or empty) while none is
/// entered.
/// </summary>
public class EventArena
{
	public enum PERIOD_STATE
	{
		PREVIOUS,                //이전
		PROGRESS,                //이벤트 기간
		FINISHED,                //마감
	}

	/// <summary>
	/// Ticket counts are kept twice, one pair for realtime events and one for the rest; IsRealtime
	/// of the entered event picks the pair.
	/// </summary>
	public int maxTicket_ = 0;
	public int maxTicketReal_ = 0;
	public int playTicket_ = 0;
	public int playTicketReal_ = 0;

	public int rematchCount_ = 0;
	public int rematchMaxCount_ = 0;

	public int winPoint_;
	public int losePoint_;
	public int drawPoint_;
	public int topPoint;

#region EVENT_DATA
	public bool IsRematchInfinity { get { if (enterEventData_ != null) return enterEventData_.IsRematchInfinity(); return false; } }
	/// <summary>
	/// Clamped at zero so an over-used count never shows a negative; e.g. max 3, used 5 gives 0.
	/// </summary>
	public int RemainRematchCount { get { return Mathf.Max(0, rematchMaxCount_ - rematchCount_); } }
	/// <summary>
	/// Infinite rematch wins even when the counted remainder is 0.
	/// </summary>
	public bool IsRemainRematch { get { return IsRematchInfinity || (RemainRematchCount > 0); } }
	public string RematchCountString { get { return string.Format("{0}/{1}", RemainRematchCount, rematchMaxCount_); } }

	public RewardData rematchCost_ = new RewardData();
	public RewardData entranceCost_ = new RewardData();

	/// <summary>
	/// A max ticket of 0 means unlimited, not "no tickets".
	/// </summary>
	public bool isInfinity { get { if (enterEventData_ == null) return false; return IsInfinity(enterEventData_.IsRealtime()); } }
	public int maxTicket { get { if (enterEventData_ == null) return -1; return GetMaxTicket(enterEventData_.IsRealtime()); } }
	public int playTicket
	{
		get { if (enterEventData_ == null) return -1; return GetPlayTicket(enterEventData_.IsRealtime()); }
		// Writes go to the realtime or normal counter by the entered event; with no entered event
		// the value is dropped.
		set
		{
			if (enterEventData_ == null) {
				return;
			}
			if (enterEventData_.IsRealtime()) {
				this.playTicketReal_ = value;
			}
			else {
				this.playTicket_ = value;
			}
		}
	}
	public int remainTicket { get { if (enterEventData_ == null) return -1; return GetRemainTicket(enterEventData_.IsRealtime()); } }
	public string remainTicketString { get { if (enterEventData_ == null) return string.Empty; return GetRemainTicketString(enterEventData_.IsRealtime()); } }

	/// <summary>
	/// Unlike its neighbours this has no null check, so it needs an entered event; the condition
	/// getters and Enable/IsRequired helpers below depend on it too.
	/// </summary>
	public JoinCondition joinCondition { get { return this.enterEventData_.joinCondition; } }
	public int enterEventId { get { if (enterEventData_ == null) return 0; return enterEventData_.eventNo; } }
	public EventArenaRankData myRank_ = new EventArenaRankData();

	/// <summary>
	/// 랭킹 보상은 이벤트 별로 랭킹 보상의 유무에 차이가 있으므로
	/// 보상 리스트 비교를 통해 유무를 체크
	/// </summary>
	public List<EventArenaRankRewardData> rankRewardList_ = new List<EventArenaRankRewardData>();

	/// <summary>
	/// 해당 랭킹정보는 서버에 등록된 이벤트별 정보
	/// </summary>
	private List<EventArenaData> eventArenaList_ = new List<EventArenaData>();

	/// <summary>
	/// 이벤트 가이드 보여주었는지 보여주지 않은지 유무 체크용
	/// </summary>
	private List<int>	showDialog_ = new List<int>();

	private List<MyEventArenaRankData> myRankList_ = new List<MyEventArenaRankData>();
#endregion

#region Preference Var
	private TimerData startTime { get { if (enterEventData_ == null) return null; return enterEventData_.startTime_; } }
	private TimerData endTime { get { if (enterEventData_ == null) return null; return enterEventData_.endTime_; } }

	private string showDialogKey { get { return string.Format("EVENT_GUIDE_{0}", enterEventId); } }
	/// <summary>
	/// Reading this has a side effect: it returns true only the first time per event id, then marks
	/// it both in memory and in PlayerPrefs so later reads, even after restart, return false.
	/// </summary>
	public bool showDialog
	{
		get
		{
			int eventGuideCheck = PlayerPrefs.GetInt(showDialogKey, 0);
			if (eventGuideCheck == 0 && !showDialog_.Contains(enterEventId))
			{
				showDialog_.Add(enterEventId);
				PlayerPrefs.SetInt(showDialogKey, 1);
				return true;
			}
			return false;
		}
	}
#endregion

	// 현재 이벤트 정보
	public int rewardGroupId { get { if (enterEventData_ == null) return 1; return enterEventData_.rgi; } }
	public int eventNo { get { if (enterEventData_ == null) return 0; return enterEventData_.eventNo; } }

	public int endRemainSecond
	{
		get
		{
			if (endTime == null) return 0;
			// Elapse is called before reading so the remaining seconds reflect the current moment.
			endTime.Elapse();
			return (int)endTime.remainSecond;
		}
	}

	private PERIOD_STATE periodState_ = PERIOD_STATE.PREVIOUS;
	/// <summary>
	/// Each read recomputes the state and may fire the update event if it changed.
	/// </summary>
	public PERIOD_STATE periodState { get { UpdatePeriodState(); return periodState_; } }

	/// <summary>
	/// 이벤트 진행 중
	/// </summary>
	public bool isOpen
	{
		get
		{
			if (enterEventData_ == null) return false;
			return periodState == PERIOD_STATE.PROGRESS;
		}
	}
	private int totalPlayCount_ = 0;
	public int totalPlayCount
	{
		get { return totalPlayCount_; }
	}

	private EventArenaData enterEventData_;
	/// <summary>
	/// Condition
	/// </summary>
	
	public List<HeroCondition> heroConditionList { get { return joinCondition.heroConditionList; } }
	public List<EventArenaData> eventArenaList { get { return this.eventArenaList_; } }

	public bool IsRealtime
	{
		get
		{
			if (enterEventData_ == null) {
				return false;
			}
			return enterEventData_.IsRealtime();
		}
	}

	/// <summary>
	/// The end time is tested first, so an event past its end is FINISHED regardless of the start
	/// check; a state change dispatches EVENT_ARENA_UPDATED exactly once.
	/// </summary>
	public void UpdatePeriodState()
	{
		if (startTime == null || endTime == null) {
			return;
		}
		
		PERIOD_STATE state;
		if (endTime.CheckRemainTime())
		{
			state = PERIOD_STATE.FINISHED;
		}
		else if (!startTime.CheckRemainTime())
		{
			state = PERIOD_STATE.PREVIOUS;
		}
		else
		{
			state = PERIOD_STATE.PROGRESS;
		}
		
		if (periodState_ != state)
		{
			periodState_ = state;
			OnUpdated();
		}
	}

	// [AOS] 이벤트 아레나는 랭킹전이 진행 중일 때 시간별로 티켓이 충전되기 때문에, 수시로 정보를 업데이트한다.
	public void OnUpdated()
	{
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.EVENT_ARENA_UPDATED, null, null));
	}

	public bool HasEnteranceCost()
	{
		// Always allows the shortage popup, unlike the rematch check where the caller chooses.
		return Global.me.Has(entranceCost_, true, "SYS");
	}
	public bool HasRematchCost(bool showPopup = false)
	{
		return Global.me.Has(rematchCost_, showPopup, "SYS");
	}

	public bool EnableHero(MyHeroInfo info) { return joinCondition.EnableHero(info); }
	public bool EnableDeck(List<MyHeroInfo> deckInfo) { return joinCondition.EnableDeck(deckInfo); }
	public bool IsRequiredHero(MyHeroInfo info) { return joinCondition.IsRequiredHero(info); }
	public bool IsRequiredDeck(List<MyHeroInfo> deckInfo) { return joinCondition.IsRequiredDeck(deckInfo); }

	public bool IsRankReward()
	{
		return rankRewardList_.Count > 0;
	}
	/// <summary>
	/// 로비에서 랭킹전을 제외해야 되서 정의
	/// </summary>
	public void RemoveEnterEvent()
	{
		if (enterEventData_ != null) {
			eventArenaList_.Remove(enterEventData_);
		}
	}

	#region Load Methods
	public void Load(LitJson.JsonReader reader)
	{
		/*"i"			: Unsigned Int	:	이벤트 아레나 번호
		"ms"		: String		:	이벤트 제목
		"txt"		: String		:	이벤트 내용(2줄~3줄)
		"sT"		: Unsigned Int	:	이벤트 시작 시간
		"eT"		: Unsigned Int	:	이벤트 종료 시간
		"mhc"		: Unsigned Int	:	멤버 최대 보유 한도(0은 무제한)
		"tT"		: Unsigned Int	:	아레나 입장 비용 타입
		"tV"		: Int			:	아레나 입장 비용 고유 번호 (ex 캐쉬)
		"tQ"		: Unsigned Int	:	입장 비용 양
		"rT"		: Unsigned Int	:	아레나 재도전 비용 타입
		"rV"		: Int			:	아레나 재도전 비용 고유 번호
		"rQ"		: Unsigned Int	:	재도전 비용 양
		"rUnlimit"	: Unsigned Int	:	재도전 무제한 여부(0이면 제한, 1이면 무제한)
		"rgi"	    : Unsigned Int  :   보상 그룹 번호 */
		UpdateList(JsonParser.ParseArray<EventArenaData>(reader));
	}
	/// <summary>
	/// Clears both this list and the server event manager's arena list before refilling, so the two
	/// stay in step; a null list leaves both empty.
	/// </summary>
	public void UpdateList(IEnumerable<EventArenaData> list)
	{
		eventArenaList_.Clear();
		Global.me.serverEventManager.arenaEventList.Clear();
		if (list != null)
		{
			foreach (EventArenaData d in list)
			{
				// Title and message arrive Base64 encoded and are decoded in place here, so
				// calling this twice on the same objects would decode twice.
				d.title = CryptUtil.Base64Decode(d.title);
				d.msg = CryptUtil.Base64Decode(d.msg);
				eventArenaList_.Add(d);
				Global.me.serverEventManager.arenaEventList.Add(d.CreateServerEvent(WWWUtil.recentNow));
				// Timers are set up from the same server time used for the ServerEvent so both
				// agree on open/closed.
				d.Init(WWWUtil.recentNow);
			}
		}
		// Sorted by event number so GetOpenEvent returns the lowest-numbered open event.
		eventArenaList_.Sort((EventArenaData lhs, EventArenaData rhs) => { return lhs.eventNo.CompareTo(rhs.eventNo); });
	}

	/// <summary>
	/// 이벤트 유지중인가?
	/// </summary>
	/// <returns><c>true</c>, if open event was ised, <c>false</c> otherwise.</returns>
	public bool IsOpenEvent()
	{
		return GetOpenEvent() != null;
	}
	public bool IsOpenEvent(bool isRealtime)
	{
		bool isOpen = false;
		if (eventArenaList_ == null) {
			return isOpen;
		}

		for (int i = 0, imax = eventArenaList_.Count; i < imax; ++i) {
			EventArenaData EventInfo = eventArenaList_[i];
			if (EventInfo == null) {
				continue;
			}
			if (EventInfo.IsOpen() && EventInfo.IsRealtime() == isRealtime) {
				isOpen = true;
				break;
			}
		}

		return isOpen;
	}

	// 이벤트중 진행중인게 하나라도 있다면 오픈으로 판단
	public EventArenaData GetOpenEvent()
	{
		foreach (EventArenaData d in eventArenaList_)
		{
			if (d.IsOpen()) return d;
		}
		return null;
	}
	public int GetOpenCount()
	{
		int cnt = 0;
		foreach (EventArenaData d in eventArenaList_)
		{
			if (d.IsOpen()) ++cnt;
		}
		return cnt;
	}

	public bool Enter()
	{
		// 진행중인 이벤트들 체크
		EventArenaData result = GetOpenEvent();
		foreach (EventArenaData d in eventArenaList_)
		{
			if (d.IsOpen()) { result = d; break; }
		}
		return Enter(result);
	}

	/// <summary>
	/// A closed or null event clears the entered event, so every per-event getter falls back
	/// afterwards.
	/// </summary>
	public bool Enter(EventArenaData currentData)
	{
		if (currentData == null || !currentData.IsOpen()) {
			enterEventData_ = null;
			return false;
		}

		SetData(currentData);
		return true;
	}

	/// <summary>
	/// Copies entry and rematch costs into the shared RewardData objects; callers holding those
	/// objects see the new values.
	/// </summary>
	public void SetData(EventArenaData currentEvent)
	{
		enterEventData_ = currentEvent;

		// 입장 코스트
		entranceCost_.type = (REWARD_TYPE)enterEventData_.tType;
		entranceCost_.value = enterEventData_.tValue;
		entranceCost_.qty = enterEventData_.tQTY;
		// 재도전 코스트
		rematchCost_.type = (REWARD_TYPE)enterEventData_.rType;
		rematchCost_.value = enterEventData_.rValue;
		rematchCost_.qty = enterEventData_.rQTY;
	}

	public void LoadInfo(LitJson.JsonReader reader)
	{
		while (reader.Read())
		{
			if (JsonUtil.IsObjectEndToken(reader))
			{
				break;
			}
			else if (!JsonUtil.IsPropertyToken(reader))
			{
				continue;
			}

			if (JsonUtil.IsPropertyName(reader, "eventArenaPoint"))
			{
				myRank_.eventArenaPoint = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "totalPCnt"))
			{
				totalPlayCount_ = JsonUtil.GetValueInt(reader);
			}
			else if( JsonUtil.IsPropertyName(reader, "heroList"))
			{
				// Hero list parsing is delegated and keyed by the entered event number, so an
				// event must be entered first.
				Global.me.deck.LoadEventList(reader, eventNo);
			}
		}
	}

	/// <summary>
	/// Local nick and the first deck hero fill the player's own row before the server's rank and
	/// point are read.
	/// </summary>
	public void LoadRank(LitJson.JsonReader reader)
	{
		// 내 정보 세팅
		myRank_.nick = Global.me.nick;
		MyHeroInfo firstHero = Global.me.GetCurrentDeckHero(0);
		if( firstHero != null )
		{
			myRank_.leaderHeroID = firstHero.HeroId;
			myRank_.leaderHeroLv = firstHero.Level;
			myRank_.aLv = firstHero.AwakenGrade;
		}

		while (reader.Read())
		{
			if (JsonUtil.IsObjectEndToken(reader))
			{
				break;
			}

			if (JsonUtil.IsPropertyName(reader, "rank"))
			{
				myRank_.rank = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "eventArenaPoint"))
			{
				myRank_.eventArenaPoint = JsonUtil.GetValueInt(reader);
			}
		}
	}

	public void AddRangeRankReward(IEnumerable<EventArenaRankRewardData> list)
	{
		if (list == null)
		{
			return;
		}
		foreach(EventArenaRankRewardData d in list)
		{
			// Decoded in place; entries are appended, never cleared, so repeated calls accumulate.
			d.eventTitle = CryptUtil.Base64Decode(d.eventTitle);
			rankRewardList_.Add(d);
		}
	}

	public void LoadMyRankList(LitJson.JsonReader reader)
	{
		SetMyRankList(JsonParser.ParseArray<MyEventArenaRankData>(reader));
	}
	public void SetMyRankList(List<MyEventArenaRankData> list)
	{
		this.myRankList_ = list;
	}
	public MyEventArenaRankData GetMyRank(int eventId)
	{
		return myRankList_.Find((MyEventArenaRankData d) => { return (d.eventID == eventId); });
	}

	public int GetEnterUserCnt()
	{
		MyEventArenaRankData d = GetMyRank(enterEventId);
		if (d == null) return 0;
		return d.userCnt;
	}

	public bool IsEnableTicket()
	{
		if (enterEventData_ == null)
		{
			return false;
		}
		else if (maxTicket == 0)
		{
			// 무제한이면 true;
			return true;
		}
		return remainTicket > 0;
	}

	#endregion Load Methods

	public MyEventArenaRankData GetEnterRankData()
	{
		return GetMyRank(enterEventId);
	}

	public bool IsInfinity(bool isRealtime)
	{
		int count = (isRealtime)? maxTicketReal_ : maxTicket_;
		return count == 0;
	}
	public int GetPlayTicket(bool isRealtime)
	{
		return (isRealtime)? playTicketReal_ : playTicket_;
	}
	public int GetMaxTicket(bool isRealtime)
	{
		return (isRealtime)? maxTicketReal_ : maxTicket_;
	}
	public int GetRemainTicket(bool isRealtime)
	{
		return GetMaxTicket(isRealtime) - GetPlayTicket(isRealtime);
	}
	public string GetRemainTicketString(bool isRealtime)
	{
		return string.Format("{0}/{1}", GetRemainTicket(isRealtime), GetMaxTicket(isRealtime));
	}
}
/// <summary>
/// Server row for one arena event; field comments name the JSON keys.
/// </summary>
public class EventArenaData
{
	public int eventNo = 0; // i	Unsigned Int	이벤트 아레나 번호
	public string title;    // ms	String	이벤트 제목
	public string msg;      // txt	String	이벤트 내용(2줄~3줄)
	public long sTime;      // sT	Unsigned Int	이벤트 시작 시간
	public long eTime;      // eT	Unsigned Int	이벤트 종료 시간
	public int mhc;         // mhc	Unsigned Int	멤버 최대 보유 한도(0은 무제한)
	public int tType;       // tT	Unsigned Int	아레나 입장 비용 타입
	public int tValue;      // tV	Int	아레나 입장 비용 고유 번호 (ex 캐쉬)
	public int tQTY;        // tQ	Unsigned Int	입장 비용 양
	public int rType;       // rT	Unsigned Int	아레나 재도전 비용 타입
	public int rValue;      // rV	Int	아레나 재도전 비용 고유 번호
	public int rQTY;	    // rQ	Unsigned Int	재도전 비용 양
	public int rUnlimit;    // rUnlimit	Unsigned Int	재도전 무제한 여부(0이면 제한, 1이면 무제한)
	public int rgi;         // reward group id
	public string fg;       // fg, from grade 
	public string tg;       // tg, to grade 
	public string cha;      // cha, character
	public string cht;      // cht, character 
	public string chs;      // chs, character 
	public string cmph;      // cmph, character 
	public int isRealtime = 0;

	public int chti = 0; //character tier

	public TimerData startTime_ = new TimerData();
	public TimerData endTime_ = new TimerData();
	private JoinCondition joinCondition_;

	public void Init(long now)
	{
		startTime_.Setup(now, sTime, false);
		endTime_.Setup(now, eTime, false);
	}

	public bool IsOpen()
	{
		// Open means the start has passed and the end has not.
		return startTime_.CheckRemainTime() && !endTime_.CheckRemainTime();
	}

	public bool IsRematchInfinity() { return this.rUnlimit == 1; }
	public bool IsRealtime() { return this.isRealtime == 1;  }

	public ServerEvent CreateServerEvent(long nowTimeFromServer)
	{
		ServerEvent se = new ServerEvent();
		se.eventType = EVENT_TYPE.EVENT_ARENA;
		se.eventNo = eventNo;
		se.title = title;
		se.msg = msg;
		se.sTime = sTime;
		se.eTime = eTime;
		se.Init(nowTimeFromServer);
		return se;
	}

	/// <summary>
	/// Built lazily on first access from the grade, tier, class, character, gender and group
	/// fields, then cached; later field changes are not reflected.
	/// </summary>
	public JoinCondition joinCondition
	{
		get
		{
			if (joinCondition_ == null) {
				joinCondition_ = new JoinCondition(Global.constant.EventArenaDeckLength);
				joinCondition.Clear();
				joinCondition.AddGroupId(this.cmph);
				joinCondition.AddGrade(this.fg, this.tg);
				joinCondition.AddTier(this.chti);
				joinCondition.AddClass(this.cha);
				joinCondition.AddCharacter(this.cht);
				joinCondition.AddGender(this.chs);
			}
			return joinCondition_;
		}
	}
}
public class EventArenaRankData
{
	public string nick ;    //nick	String	유저닉네임
	public int eventArenaPoint;    //point	Unsigned Int	이벤트 아레나 포인트
	public int leaderHeroID;
	public int leaderHeroLv;
	public int aLv;
	public int rank;		//rank	Unsigned Int	이벤트 아레나 랭킹(1 부터 랭킹)
	public string isDummy;//isMe	Unsigned Int	나인지체크(0은 상대, 1은 나) 
	public bool isMe
	{
		get
		{
			if (string.IsNullOrEmpty(nick))
			{
				return false;
			}
			return Global.me.nick.Equals(nick);
		}
	}
	
	/// <summary>
	/// Returns -1 for no rank or no users so callers show "-"; e.g. rank 5 of 200 users gives 2.5,
	/// clamped to 0..100.
	/// </summary>
	public static float GetRankPercent(int rank, int userCnt)
	{
		if (rank <= 0) return -1f;
		if (userCnt == 0) return -1f;
		float percent = (rank * 100);
		return Mathf.Clamp(percent / userCnt, 0f, 100f);
	}

	public static string GetRankString(bool ispercent, int rank, int userCnt)
	{
		string displayRanking = (rank <= 0) ? "-" : rank.ToString();
		if (ispercent)
		{
			float percent = GetRankPercent(rank, userCnt);
			string displayprecent = "-";
			if (percent >= 0f)
			{
				displayprecent = string.Format("{0:0.00}", percent);
			}
			return string.Format(Localization.Get("EVENTARENA_MYRANK_2"), displayRanking, displayprecent);
		}
		return string.Format(Localization.Get("EVENTARENA_POPUP_REWARD_END_RANK"), displayRanking);
	}

	public static string GetPointString(int eventArenaPoint)
	{
		// Zero points are shown as "-".
		if (eventArenaPoint == 0)
		{
			return string.Format(Localization.Get("EVENTARENA_POPUP_REWARD_END_POINT"), "-");
		}
		return string.Format(Localization.Get("EVENTARENA_POPUP_REWARD_END_POINT"), CommonUtil.GetNumFromLanguage(eventArenaPoint));
	}
	public string GetRankString(bool ispercent, int usercnt)
	{
		return GetRankString(ispercent, rank, usercnt);
	}
	public string GetPointString()
	{
		return GetPointString(eventArenaPoint);
	}
}

[JsonContractAttribute]
public class MyEventArenaRankData
{
	[JsonMemberAttribute("eventID")]
	public int eventID;

	[JsonMemberAttribute("rank")]
	public int rank;

	[JsonMemberAttribute("userCnt")]
	public int userCnt;

	[JsonMemberAttribute("eventArenaPoint")]
	public int eventArenaPoint;

	public string GetRankString(bool myInfoSlot)
	{
		return EventArenaRankData.GetRankString(myInfoSlot, rank, userCnt);
	}

	public string GetPointString()
	{
		return EventArenaRankData.GetPointString(eventArenaPoint);
	}

	public string GetRankPercent()
	{
		float percent = EventArenaRankData.GetRankPercent(rank, userCnt);
		string displayPercentString = "-";
		if (percent >= 0f)
		{
			displayPercentString = string.Format("{0:0.00}", percent);

		}
		return displayPercentString;
	}
}


/// <summary>
/// 이벤트 아레나 보상 데이터
/// </summary>
public class EventArenaRewardData
{
	public int groupId;				// ID	이벤트 그룹 id
	public int id;					// 순번
	public EVENTARENA_REWARD_RANK_TYPE rankType;	// 랭킹 산정 타입
	public int rankMin;				// 랭킹 정보 하한
	public int rankMax;				// 랭킹 정보 상한
	public List<RewardData> rewards = new List<RewardData>();

	public string name
	{
		get
		{
			if (rankType == EVENTARENA_REWARD_RANK_TYPE.Rank)
			{
				if (rankMin == rankMax)
				{
					return string.Format(Localization.Get("EVENTARENA_POPUP_REWARD_RANK_1"), rankMin);
				}
				else
				{
					return string.Format(Localization.Get("EVENTARENA_POPUP_REWARD_RANK_2"), rankMin, rankMax);
				}
			}
			else if (rankType == EVENTARENA_REWARD_RANK_TYPE.Rate)
			{
				if (rankMin == rankMax)
				{
					// Rate bounds are stored in hundredths of a percent; integer division gives
					// 1250 as 12%.
					return string.Format("{0}%", (rankMin / 100));
				}
				else
				{
					return string.Format("{0}% ~ {1}%", (rankMin / 100), (rankMax / 100));
				}
			}
			return string.Empty;
		}
	}

	

	#region INIT_FOR_OTHER_TABLE

	// 이벤트 리워드 리스트 테이블 로드
	public static void LoadCSV(string path, ref List<EventArenaRewardData> list)
	{
		CSVReadValue readValue = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		if (!loader.Load(ref readValue, path)) { return; }

		while (!readValue.IsEOF()) {
			EventArenaRewardData data = new EventArenaRewardData();
			int column = 0;
			data.groupId = readValue.GetInt(column);
			data.id = readValue.GetInt(++column);
			data.rankType = (EVENTARENA_REWARD_RANK_TYPE)readValue.GetInt(++column);
			data.rankMin = readValue.GetInt(++column);
			data.rankMax = readValue.GetInt(++column);

			// Each row has five reward slots of type, value and qty; a type of 0 skips that slot's
			// two remaining columns to keep the column index aligned.
			for (int rwd = 0; rwd < 5; ++rwd)
			{
				int type = readValue.GetInt(++column);
				if (type == 0)
				{
					column += 2;
					continue;
				}

				RewardData reward = new RewardData();
				reward.type = (REWARD_TYPE)type;
				reward.value = readValue.GetInt(++column);
				reward.qty = readValue.GetInt(++column);

				data.rewards.Add(reward);
			}
			list.Add(data);
			readValue.MoveNext();
		}
	}

	#endregion
}

public class EventArenaRankRewardData
{
	public string	eventTitle;		//featuredEvent	String	직전까지 진행되었던 이벤트 명
	public int		score;			//score	Unsigned Int	이벤트 아레나 포인트
	public int		rank;			//rank	Unsigned Int	이벤트 아레나 랭킹(1 부터 랭킹)
	public Reward[]	getReward;		//r1Type	Unsigned Int	instance아이템 수령시 받게 되는 보상 타입

	public class Reward
	{
		public int rType;			//rType	Unsigned Int	instance아이템 수령시 받게 되는 보상 타입
		public int rValue;			//rValue	Int	instance 아이템 루팅 값
		public int rQTY;			//rQTY	Unsigned Int	instance 아이템 수량
	}
}

/// <summary>
/// 포메이션 변겅
/// </summary>
public class Formation
{
	public static void LoadCSV(string path, ref Dictionary<int, Formation> list)
	{

	}
}
