/*
 * Models one mail: sender fields, attached rewards, an expiry timer and, for notices, a NoticeData
 * whose notiType drives the notice checks. LoadNoticePropertyJson fills a notice from JSON, passes
 * the reward strings to ParseRewardStrings and rejects the notice by start time, platform or
 * expiry. readTimestamp carries read state to and from MailReadInfoList.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class MailData
{
	public long mailNo = 0;
	public MAIL_CATEGORY category = MAIL_CATEGORY.NORMAL;
	public MAIL_SEND_TYPE sendType = MAIL_SEND_TYPE.ADMIN;
	public string sender;
	public long senderId;
	public int heroId;
	public TimerData timer = new TimerData();
	public bool unlimitedStorage = false;

	/// <summary>
	/// Filled only by AddAttachedReward and ParseRewardStrings; AttachedRewards hands out this same
	/// list, so changes made by callers show here.
	/// </summary>
	private List<RewardData> attachedRewards = new List<RewardData>();

	public UnityEngine.GameObject gridItem;
	public NoticeData notice;
	public int readTimestamp;

	// ----------------------------------------------------- //
	// attached rewards
	public List<RewardData> AttachedRewards
	{
		get { return this.attachedRewards; }
	}

	/// <summary>
	/// Null when the list is empty; the three properties below then fall back to NONE or 0.
	/// </summary>
	public RewardData FirstAttachedReward
	{
		get
		{
			if (this.attachedRewards.Count > 0)
				return this.attachedRewards[0];
			return null;
		}
	}

	public REWARD_TYPE FirstAttachedRewardType
	{
		get
		{
			RewardData reward = this.FirstAttachedReward;
			if (reward != null)
				return reward.type;
			return REWARD_TYPE.NONE;
		}
	}

	public int FirstAttachedRewardItemId
	{
		get
		{
			RewardData reward = this.FirstAttachedReward;
			if (reward != null)
				return reward.value;
			return 0;
		}
	}

	public int FirstAttachedRewardQty
	{
		get
		{
			RewardData reward = this.FirstAttachedReward;
			if (reward != null)
				return reward.qty;
			return 0;
		}
	}

	public bool HasReward
	{
		get
		{
			if (this.attachedRewards != null)
				return (this.attachedRewards.Count > 0);
			return false;
		}
	}

	public bool IsRewarded
	{
		get
		{
			// Only notice mails can report claimed; every other category gives false.
			if (this.category == MAIL_CATEGORY.NOTICE)
				return Global.me.IsNoticeClaimed(this.mailNo);
			else
				return false;
		}
	}

	public void AddAttachedReward(REWARD_TYPE type, int id, int qty)
	{
		RewardData reward = new RewardData();
		reward.type = type;
		reward.value = id;
		reward.qty = qty;
		this.attachedRewards.Add(reward);
	}

	public void ClearAttachedRewards()
	{
		this.attachedRewards.Clear();
	}
	// ----------------------------------------------------- //

	public bool IsExpired
	{
		get
		{
			// Each read advances the timer before testing it, so this getter changes timer state.
			this.timer.Elapse();
			return this.timer.CheckRemainTime();
		}
	}

	public bool IsMaintenanceNotice
	{
		get
		{
			if(this.notice != null)
				return this.notice.notiType == NOTICE_TYPE.MAINTENANCE;
			return false;
		}
	}

	public bool isUnderMaintenanceNotice
	{        
		get
		{
			if (this.notice != null)
				return this.notice.notiType == NOTICE_TYPE.UNDER_MAINTENANCE;
			return false;
		}
	}

	public bool IsUrgentNotice
	{
		get
		{
			if (this.notice != null)
				return this.notice.notiType == NOTICE_TYPE.URGENT;
			return false;
		}
	}

	public bool IsMailBoxNotice
	{
		get
		{
			// Inclusive range over the enum's integer values, so any NOTICE_TYPE declared between
			// BASIC and EVENT also counts.
			if (this.notice != null && (int)(this.notice.notiType) >= (int)NOTICE_TYPE.BASIC && (int)(this.notice.notiType) <= (int)NOTICE_TYPE.EVENT)
				return true;
			return false;
		}
	}

	public bool IsHiddenEventNotice
	{
		get
		{
			if (this.notice != null && (int)(this.notice.notiType) >= (int)NOTICE_TYPE.EVENT_MOB_HUNT && (int)(this.notice.notiType) <= (int)NOTICE_TYPE.EVENT_LAST)
				return true;
			return false;
		}
	}

	public bool IsDrawHeroEvent
	{
		get
		{
			if (this.notice != null)
				return this.notice.notiType == NOTICE_TYPE.EVENT_DRAW_HERO;
			return false;
		}
	}

	public void SetupEventTimer(long now, long nextTime)
	{
		if (this.notice != null)
			this.notice.eventTimer.Setup(now, nextTime, false);
	}

	public bool CheckNextEventTimer()
	{
		if (this.IsDrawHeroEvent)
		{
			this.notice.eventTimer.Elapse();
			return this.notice.eventTimer.CheckRemainTime();
		}
		return false;
	}

	/// <summary>
	/// Swaps the receiver: with lhs at 10 s and rhs at 5 s, rhs.CompareTo(lhs) returns 1, so a sort
	/// places rhs first; the unlimitedStorage test applies to rhs here.
	/// </summary>
	public static int CompareRemainingTimeDesc(MailData lhs, MailData rhs)
	{
		return rhs.CompareTo(lhs);
	}

	/// <summary>
	/// Returns -1 when this mail has more seconds left, so 300 against 100 gives -1 and sorts
	/// first. Equal times, or unlimitedStorage on the receiver, give 0.
	/// </summary>
	public int CompareTo(MailData rhs)
	{
		if (!this.unlimitedStorage)
		{
			if (this.timer.remainSecond > rhs.timer.remainSecond)
				return -1;
			else if (this.timer.remainSecond < rhs.timer.remainSecond)
				return 1;
		}
		return 0;
	}

	/// <summary>
	/// Reads properties until the object's end token. Returns false when st is still ahead of now,
	/// the reward strings fail, the platform is neither ANDROID nor IOS, or et has passed, yet the
	/// fields already read stay on this object.
	/// </summary>
	public bool LoadNoticePropertyJson(JsonReader reader, long now)
	{
		int platform = 0;
		string rewardIds = null;
		string rewardTypes = null;
		string rewardQtys = null;
		// st and et stay 0 when absent, so a missing st passes the start check for any
		// non-negative now.
		long st = 0, et = 0;

		this.category = MAIL_CATEGORY.NOTICE;
		this.sendType = MAIL_SEND_TYPE.NOTICE_REWARD;

		if (this.notice == null)
			this.notice = new NoticeData();

		while (reader.Read())
		{
			if (JsonUtil.IsObjectEndToken(reader))
				break;

			if (JsonUtil.IsPropertyName(reader, "no"))
			{
				this.mailNo = JsonUtil.GetValueLong(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "notiType"))
			{
				this.notice.notiType = (NOTICE_TYPE)JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "msg"))
			{
				// Title and message arrive Base64 encoded; image, link and locale are kept as
				// sent.
				this.notice.msg = CryptUtil.Base64Decode(JsonUtil.GetValue(reader));
			}
			else if (JsonUtil.IsPropertyName(reader, "title"))
			{
				this.notice.title = CryptUtil.Base64Decode(JsonUtil.GetValue(reader));
			}
			else if (JsonUtil.IsPropertyName(reader, "img"))
			{
				this.notice.imgURL = JsonUtil.GetValue(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "link"))
			{
				this.notice.linkURL = JsonUtil.GetValue(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "locale"))
			{
				this.notice.locale = JsonUtil.GetValue(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "platform"))
			{
				platform = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "et"))
			{
				et = JsonUtil.GetValueLong(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "st"))
			{
				st = JsonUtil.GetValueLong(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "id"))
			{
				// Reward fields stay raw strings until the loop ends, because ParseRewardStrings
				// needs all three and they may arrive in any order.
				rewardIds = JsonUtil.GetValue(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "type"))
			{
				rewardTypes = JsonUtil.GetValue(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "qty"))
			{
				rewardQtys = JsonUtil.GetValue(reader);
			}
		} // while (reader.Read())

		// check notice is now
		if (now < st)
			return false;

		// parse reward string
		if (!ParseRewardStrings(rewardTypes, rewardIds, rewardQtys))
			return false;

		// check platform (android or ios)
		if (platform != (int)PLATFORM_TYPE.ANDROID && platform != (int)PLATFORM_TYPE.IOS)
			return false;

		// check expire time
		this.timer.Setup(now, et);
		// Checks run in the order start, rewards, platform, expiry, so attachedRewards is already
		// replaced when a later check rejects the notice.
		if (this.IsExpired)
			return false;

		return true;
	}

	/// <summary>
	/// Clears existing rewards first; a null or empty argument leaves none and still returns true.
	/// Example: types "1,2", ids "100,200", qtys "5,10" add (1,100,5) and (2,200,10).
	/// </summary>
	public bool ParseRewardStrings(string types, string ids, string qtys)
	{
		this.attachedRewards.Clear();

		if (string.IsNullOrEmpty(types) ||
			string.IsNullOrEmpty(ids) ||
			string.IsNullOrEmpty(qtys))
			return true;

		char[] delimiters = new char[] { ',', ' ', '\t' };
		string[] sTypes = types.Split(delimiters);
		string[] sIds = ids.Split(delimiters);
		string[] sQtys = qtys.Split(delimiters);

		// Every delimiter splits, so "1, 2" yields three tokens with an empty one between, which
		// can make the counts differ.
		if (sTypes.Length != sIds.Length || sIds.Length != sQtys.Length)
		{
			Debug.LogError("[E] Invalid reward texts. Failed to parse reward texts.", LogFilter.SYSTEM);
			return false;
		}

		// If a parse throws midway, rewards added for earlier tokens remain even though false is
		// returned.
		try
		{
			for (int i = 0; i < sTypes.Length; ++i)
			{
				REWARD_TYPE type = (REWARD_TYPE)CommonUtil.GetNumberFromString(sTypes[i]);
				int id = CommonUtil.GetNumberFromString(sIds[i]);
				int qty = CommonUtil.GetNumberFromString(sQtys[i]);
				this.AddAttachedReward(type, id, qty);
			}
		}
		catch (Exception e)
		{
			Debug.LogError(e.ToString(), LogFilter.SYSTEM);
			return false;
		}

		return true;
	}

	public void SetAsRead()
	{
		this.readTimestamp = CommonUtil.GetUnixTime();
	}

	/// <summary>
	/// interval 0 accepts any read; otherwise the read must be no more than interval seconds old.
	/// Example: read at 1000, interval 60: true at 1050, false at 1061.
	/// </summary>
	public bool IsRead(int interval = 0)
	{
		if (this.readTimestamp != 0)
		{
			if (interval == 0)
				return true;

			int elapsed = CommonUtil.GetUnixTime() - this.readTimestamp;
			if (elapsed <= interval)
				return true;
		}
		return false;
	}
}
