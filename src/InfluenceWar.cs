/*
 * Tracks the player's place in a two-sided server event: the chosen side, rank, points, play
 * count, and each side's totals, user counts and rankings. Load walks a JSON object and hands each
 * known property to LoadPropery, which fills fields or forwards to the event manager. UpdateEvent
 * has to be called to notice when the active event number changes; it then clears state and
 * broadcasts an update. Values such as id, remaining time and whether a side can be chosen are
 * worked out on every read from the event manager's active event of this type. The ratio
 * properties turn per-side counts into shares and fall back to an even split when both sides are
 * zero.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 衝勢戰
/// </summary>
public class InfluenceWar
{
	/// <summary>
	/// 陣營
	/// </summary>
	public enum Camp { NONE = 0, YES = 1, NO = 2 }
	/// <summary>
	/// Written only by the setter, the "faction" JSON value and Reset; NONE means no side has been
	/// chosen yet, which is what enableSelect tests.
	/// </summary>
	private Camp camp_;
	public Camp camp { set { camp_ = value; } }
	// 自分の情報
	private int rank_;
	private int score_;
	private int playCnt_;
	private int id_;
	private int gainScore_;
	public int rank
	{
		get { return rank_; }
		set { rank_ = value; }
	}
	public int score
	{
		get { return score_; }
		set { score_ = value; }
	}
	/// <summary>
	/// 今回獲得したポイント
	/// </summary>
	public int gainScore
	{
		get { return gainScore_; }
	}
	/// <summary>
	/// 獲得したスコアをリセットする
	/// </summary>
	public void RestorePreScore()
	{
		gainScore_ = 0;
	}
	/// <summary>
	/// 参戦回数
	/// </summary>
	public int playCnt
	{
		get { return playCnt_; }
	}
	// 陣営情報
	InfluenceWarCampInfo yesCampInfo_ = new InfluenceWarCampInfo();
	InfluenceWarCampInfo noCampInfo_ = new InfluenceWarCampInfo();
	List<int> onceSelectEventIdList_ = new List<int>();
	/// <summary>
	/// 衝勢戦ID
	/// </summary>
	public int id
	{
		get
		{
			// A nonzero id set from outside wins. Otherwise the id comes from the active event's
			// eventValue, or is 1 when no event is active, so data always has some record to look
			// up.
			if (id_ != 0) return id_;
			var e = activeEvent;
			if (e == null) return 1;
			else return e.eventValue;
		}
		set { id_ = value; }
	}
	/// <summary>
	/// 施設データ
	/// </summary>
	public InfluenceWarData data { get { return Global.db.GetInfluenceWar(id); } }
	/// <summary>
	/// 残り時間
	/// </summary>
	public string remainTime
	{
		get
		{
			var e = activeEvent;
			return e == null ? string.Empty : e.remainString;
		}
	}
	/// <summary>
	/// 衝勢戦が開催されているか
	/// </summary>
	public bool active { get { return activeEvent != null; } }
	/// <summary>
	/// 派閥を選択できるか
	/// </summary>
	public bool enableSelect
	{
		get
		{
			var e = activeEvent;
			if (e == null) return false;
			return camp_ == Camp.NONE;
		}
	}
	/// <summary>
	/// 派閥を選択できるか （１度きり）
	/// </summary>
	public bool enableSelectOnce
	{
		get
		{
			// Reading this has a side effect: the first read that returns true records the event
			// number, so every later read for the same event returns false. With no active event,
			// enableSelect is false and nothing is recorded.
			if (onceSelectEventIdList_.Contains(eventId)) return false;
			if (!enableSelect) return false;
			onceSelectEventIdList_.Add(eventId);
			return true;
		}
	}
	
	/// <summary>
	/// 衝勢戦イベントID
	/// </summary>
	public int eventId
	{
		get
		{
			var e = activeEvent;
			return e == null ? 0 : e.eventNo;
		}
   	}
	ServerEventManager eventMgr { get { return Global.me.serverEventManager; } }
	/// <summary>
	/// 稼働中のイベント
	/// </summary>
	public ServerEvent activeEvent { get { return eventMgr.GetActive(EVENT_TYPE.EVENT_INFLUENCEWAR); } }
	/// <summary>
	/// 入場中のイベント
	/// </summary>
	public ServerEvent enterEvent { get { return eventMgr.GetEnterEvent(EVENT_TYPE.EVENT_INFLUENCEWAR); } }
	
	/// <summary>
	/// 参加する
	/// </summary>
	public bool Enter()
	{
		return eventMgr.SetEnterEvent(EVENT_TYPE.EVENT_INFLUENCEWAR);
	}
	
	/// <summary>
	/// アクティブのイベント情報を消す
	/// </summary>
	public void Expire()
	{
		// Local state is cleared only when the manager reports that it removed the entry for the
		// current eventId.
		if (eventMgr.Remove(eventId)) Reset();
	}
	/// <summary>
	/// 各種情報をリセットする
	/// </summary>
	public void Reset()
	{
		camp_ = Camp.NONE;
		rank_ = 0;
		score_ = 0;
		playCnt_ = 0;
		gainScore_ = 0;
		// Setting id_ to zero makes id fall back to the active event's value again.
		id_ = 0;
		yesCampInfo_.Clear();
		noCampInfo_.Clear();
		// LoadRankList replaces these lists outright, so Clear empties whichever list objects are
		// current at the time.
		yesCamprankList.Clear();
		noCamprankList.Clear();
	}
	int preEventId_;
	/// <summary>
	/// イベント情報の更新
	/// </summary>
	public void UpdateEvent()
	{
		// preEventId_ starts at 0, so the first event seen is only recorded and announced, with no
		// Reset. For example, 0→5 only dispatches, while 5→6 and 5→0 (the event ended) both Reset
		// and then dispatch.
		if (preEventId_ != eventId)
		{
			if (preEventId_ != 0)
			{
				Reset();
			}
			preEventId_ = eventId;
			Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.INFLUENCEWAR_UPDATED, null));
		}
	}
	/// <summary>
	/// Returns whether the property name was recognized; each case reads that property's value from
	/// the reader.
	/// </summary>
	bool LoadPropery(JsonReader reader, string property, bool notify)
	{
		switch (property)
		{
			case "facInfo":
				LoadInfo(reader);
				return true;
			case "facRankList":
				LoadRankList(reader);
				return true;
			case "facUserRankInfo":
				LoadMyInfo(reader, notify);
				return true;
			case "facEventList":
				Global.me.serverEventManager.LoadInfluenceWarEvent(reader, WWWUtil.recentNow);
				return true;
			case "facUserInfo":
				LoadMyCampInfo(reader);
				return true;
			case "facUserPt":
				score = JsonUtil.GetValueInt(reader);
				return true;
			case "facAddPt":
				// The gain is stored before the popup check, and LoadMyInfo checks this same
				// stored value again after it reads the player's rank info.
				gainScore_ = JsonUtil.GetValueInt(reader);
				if (notify && gainScore > 0) InfluenceWarNotify.Show(gainScore);
				return true;
			case "facRewardList":
				InfluenceWarResult.LoadJson(ref Global.me.influenceWarResultList, reader);
				return true;
		}
		
		return false;
	}
	public void Load(JsonReader reader, bool notify = true)
	{
		while (reader.Read())
		{
			// Reading stops at the closing brace of the object being read or at a null token.
			if (JsonUtil.IsObjectEndToken(reader)) break;
			if (JsonUtil.IsValueNull(reader)) break;
			
			if (JsonUtil.IsPropertyToken(reader))
			{
				var property = JsonUtil.GetPropertyName(reader);
				LoadPropery(reader, property, notify);
			}
		}
	}
	public void LoadInfo(JsonReader reader)
	{
		while (reader.Read())
		{
			if (JsonUtil.IsObjectEndToken(reader)) break;
			if (JsonUtil.IsValueNull(reader)) break;
			if (!JsonUtil.IsPropertyToken(reader)) continue;
			
			var property = JsonUtil.GetPropertyName(reader);
			switch (property)
			{
				// The keys "1" and "2" match the numeric values of Camp.YES and Camp.NO.
				case "1":
					yesCampInfo_.LoadJson(reader);
					break;
				case "2":
					noCampInfo_.LoadJson(reader);
					break;
			}
		}
	}
	// 陣営毎のランキング
	public List<RankData> yesCamprankList = new List<RankData>();
	public List<RankData> noCamprankList  = new List<RankData>();
	public void LoadRankList(JsonReader reader)
	{
		while (reader.Read())
		{
			if (JsonUtil.IsObjectEndToken(reader)) break;
			if (JsonUtil.IsValueNull(reader)) break;
			if (!JsonUtil.IsPropertyToken(reader)) continue;
			
			var property = JsonUtil.GetPropertyName(reader);
			switch (property)
			{
				case "1":
					// Each ranking is replaced with a newly parsed list rather than appended to.
					yesCamprankList = JsonParser.ParseArray<RankData>(reader);
					break;
				case "2":
					noCamprankList = JsonParser.ParseArray<RankData>(reader);
					break;
			}
		}
	}
	
	public void LoadMyInfo(JsonReader reader, bool notify)
	{
		while (reader.Read())
		{
			if (JsonUtil.IsObjectEndToken(reader)) break;
			if (JsonUtil.IsValueNull(reader)) break;
			if (!JsonUtil.IsPropertyToken(reader)) continue;
			
			var property = JsonUtil.GetPropertyName(reader);
			switch (property)
			{
				case "rank":
					rank_ = JsonUtil.GetValueInt(reader);
					break;
				case "point":
					score = JsonUtil.GetValueInt(reader);
					break;
				case "playCnt":
					playCnt_ = JsonUtil.GetValueInt(reader);
					break;
			}
		}
		// Nothing here sets gainScore_, so this shows whatever gain was stored earlier, for
		// example by facAddPt.
		if (notify && gainScore > 0) InfluenceWarNotify.Show(gainScore);
	}
	
	public void LoadMyCampInfo(JsonReader reader)
	{
		while (reader.Read())
		{
			if (JsonUtil.IsObjectEndToken(reader)) break;
			if (JsonUtil.IsValueNull(reader)) break;
			if (!JsonUtil.IsPropertyToken(reader)) continue;
			
			var property = JsonUtil.GetPropertyName(reader);
			switch (property)
			{
				case "faction":
					// The integer is cast straight to Camp with no range check.
					camp_ = (Camp)JsonUtil.GetValueInt(reader);
					break;
			}
		}
	}
	/// <summary>
	/// 陣営情報
	/// </summary>
	public bool lockYesCamp
	{
		get { return yesCampInfo_.isLock; }
		set { yesCampInfo_.isLock = value; }
	}
	public bool lockNoCamp
	{
		get { return noCampInfo_.isLock; }
		set { noCampInfo_.isLock = value; }
	}
	public bool isYesCamp { get { return camp_ == Camp.YES; } }
	/// <summary>
	/// Any camp other than YES, NONE included, maps to the NO side's info.
	/// </summary>
	public InfluenceWarCampInfo myCampInfo { get { return isYesCamp ? yesCampInfo_ : noCampInfo_; } }
	// 人数比
	public int yesCampUser { get { return yesCampInfo_.userCnt; } }
	public int noCampUser  { get { return noCampInfo_.userCnt; } }
	public float yesCampUserRate
	{
		get
		{
			var sum = yesCampUser + noCampUser;
			// Example: 30 users against 10 gives 30/40 = 0.75 here and 0.25 for noCampUserRate;
			// with both at zero each side gets 0.5.
			if (sum == 0) return 0.5f;
			return (float)yesCampUser / (float)sum;
		}
	}
	public float noCampUserRate  { get { return 1f - yesCampUserRate; } }
	public float myCampUserRate  { get { return isYesCamp ? yesCampUserRate : noCampUserRate; } }
	public float otherCampUserRate  { get { return isYesCamp ? noCampUserRate : yesCampUserRate; } }
	// 獲得ポイント比
	public long yesCampPoint { get { return yesCampInfo_.point; } set { yesCampInfo_.point = value; } }
	public long noCampPoint { get { return noCampInfo_.point; } set { noCampInfo_.point = value; } }
	public float yesCampPointRate
	{
		get
		{
			// Example: 600 points against 400 gives 0.6, so yesCampPointPercent is 60 and
			// noCampPointPercent is 40.
			var sum = yesCampPoint + noCampPoint;
			if (sum == 0) return 0.5f;
			return (float)yesCampPoint / (float)sum;
		}
	}
	public float noCampPointRate { get { return 1f - yesCampPointRate; } }
	public float yesCampPointPercent { get { return yesCampPointRate * 100f; } }
	public float noCampPointPercent { get { return noCampPointRate * 100f; } }
	public float myCampPointRate { get { return isYesCamp ? yesCampPointRate : noCampPointRate; } }
	public float otherCampPointRate { get { return isYesCamp ? noCampPointRate : yesCampPointRate; } }
	public long myCampPoint { get { return isYesCamp ? yesCampPoint : noCampPoint; } }
	public long otherCampPoint { get { return isYesCamp ? noCampPoint : yesCampPoint; } }
	public float pointUnfavorable
	{
		get
		{
			// Returns the table's pointRate only when the player's own side carries the isLockBuff
			// flag; otherwise 0.
			if (!isPointUnfavorable) return 0f;
			return data.pointRate;
		}
	}
	public bool isPointUnfavorable
	{
		get
		{
			return myCampInfo.isLockBuff;
		}
	}
	public float userUnfavorable
	{
		get
		{
			// Same pattern as pointUnfavorable, but keyed on the isUserCntBuff flag and returning
			// pointRate2.
			if (!isUserUnfavorable) return 0f;
			return data.pointRate2;
		}
	}
	public bool isUserUnfavorable
	{
		get
		{
			return myCampInfo.isUserCntBuff;
		}
	}
	/// <summary>
	/// デメリットを受けているか
	/// </summary>
	public bool IsUnfavorable
	{
		get
		{
			if (!active) return false;
			// Without this check, a player with no side would pick up the NO side's flags through
			// myCampInfo.
			if (camp_ == Camp.NONE) return false;
			return isPointUnfavorable || isUserUnfavorable;
		}
	}
}
