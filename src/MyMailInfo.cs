/*
 * Keeps the player's mailbox in memory, split into lists by mail category, along with server
 * notices split by kind. LoadMailListJson rebuilds the reward-mail lists from a mail list
 * response, and ParseNoticeList rebuilds the three notice lists and then reapplies read state
 * saved in PlayerPrefs. ParseReward applies the result of claiming mail: it updates player totals
 * held on Global.me and removes each claimed mail through GetMail and RemoveMail. Mail timers are
 * advanced by UpdateRemain and by the sort comparer, and the notice lookups can mark what they
 * return as read, saving after each change.
 */
using System;
using System.Collections.Generic;

//! 우편정보
public class MyMailInfo
{
	/// <summary>
	/// Server-supplied unread count for ordinary mail; UnreadMailCount adds unclaimed mailbox
	/// notices on top of it.
	/// </summary>
	private Int32 unreadMailCount;
	/// <summary>
	/// Mails whose attachment type is friendship points; LoadMailListJson fills this list and the
	/// next two, and Clear empties only those three.
	/// </summary>
	public List<MailData> friendshipPointMailList = new List<MailData>();
	public List<MailData> randomPickMailList = new List<MailData>();
	public List<MailData> defaultMailList = new List<MailData>();
	/// <summary>
	/// Notices shown in the mailbox, filled by ParseNoticeList; their read state is restored from
	/// and saved to PlayerPrefs.
	/// </summary>
	public List<MailData> mailboxNoticeList = new List<MailData>();
	public List<MailData> hiddenEventNoticeList = new List<MailData>();
	/// <summary>
	/// Notices flagged as under maintenance, searched by FindUnderMaintenanceNoticeMail.
	/// </summary>
	public List<MailData> underMaintananceList = new List<MailData>();

	public  MyMailInfo()
	{}

	/// <summary>
	/// Counts mailbox notices that carry a reward not yet claimed; e.g. three notices where two
	/// have rewards and one of those is claimed gives 1.
	/// </summary>
	public Int32 UnreadMailNoticeCount {
		get {
			int count = 0;
			foreach (MailData mailData in mailboxNoticeList) {
				if (mailData.HasReward && !mailData.IsRewarded) {
					count++;
				}
			}
			return count;
		}
	}

	public Int32 UnreadMailCount {
		// Reads as server count plus unclaimed notices, so setting 5 with 2 unclaimed notices
		// reads back 7; the setter stores only the server part.
		get { return unreadMailCount + UnreadMailNoticeCount; }
		set { 
				if(unreadMailCount != value) 
				{ 
					unreadMailCount = value; 
				} 
			}
	}

	public bool HasAnyUnclaimedMailBoxNotice() {
		return UnreadMailNoticeCount > 0;
	}

	/// <summary>
	/// Expects a JSON object with a mailList array of mail objects; fields inside each object may
	/// come in any order, and the mail is filed into a list only when its object closes.
	/// </summary>
	public void LoadMailListJson(string text)
	{
		// Empties the three reward-mail lists first so a reload replaces rather than appends; the
		// notice lists are kept.
		Clear();

		MailData mailData = null;
		// Attachment fields are gathered in locals across the object's properties, because the
		// reward can only be added once type, id and quantity have all been seen.
		REWARD_TYPE rewardType = REWARD_TYPE.NONE;
		Int32 heroId = 0;
		Int32 attachedGoodsCount = 0;

		LitJson.JsonReader reader = new LitJson.JsonReader(text);

		while (reader.Read()) {
			if (!JsonUtil.IsPropertyToken(reader)) {
				continue;
			}

			string propertyName = JsonUtil.GetPropertyName(reader);
			// Every other top-level property is skipped; only mailList is parsed.
			if (!propertyName.Equals("mailList")) {
				continue;
			}

			while (reader.Read ()) {
				// A null mailList ends its parsing, leaving the lists empty.
				if (JsonUtil.IsValueNull (reader)) {
					break;
				}

				if (reader.Token == LitJson.JsonToken.ArrayEnd) {
					break;
				} else if (reader.Token == LitJson.JsonToken.ObjectStart) {
					mailData = new MailData ();
					// Resets the gathered attachment values so one mail's reward never carries
					// into the next.
					rewardType = REWARD_TYPE.NONE;
					heroId = 0;
					attachedGoodsCount = 0;
				} else if (reader.Token == LitJson.JsonToken.ObjectEnd) {
					// The attachment type overrides the category: friendship point rewards go to
					// the friendship list and gacha rewards to the random-pick list; other types
					// keep whatever category the MailData already holds.
					if (rewardType == REWARD_TYPE.FRIENDSHIPPOINT) {
						mailData.category = MAIL_CATEGORY.FRIENDSHIPPOINT;
					} else if (rewardType == REWARD_TYPE.GACHA) {
						mailData.category = MAIL_CATEGORY.RANDOMPICK;
					}

					if (rewardType != REWARD_TYPE.NONE) {
						mailData.AddAttachedReward (rewardType , heroId , attachedGoodsCount) ;
					}

					// Any category other than these two lands in defaultMailList.
					switch(mailData.category)
					{
					case MAIL_CATEGORY.FRIENDSHIPPOINT:
						friendshipPointMailList.Add(mailData);
						break;
					case MAIL_CATEGORY.RANDOMPICK:
						randomPickMailList.Add(mailData);
						break;
					default:
						defaultMailList.Add(mailData);
						break;
					}
				} else if (reader.Token == LitJson.JsonToken.PropertyName) {
					propertyName = JsonUtil.GetPropertyName(reader);
					if (propertyName.Equals("no")) {
						mailData.mailNo = JsonUtil.GetValueLong(reader);
					} else if (propertyName.Equals("aQty")) {
						attachedGoodsCount = JsonUtil.GetValueInt(reader);
					} else if (propertyName.Equals("sType")) {
						mailData.sendType = (MAIL_SEND_TYPE)JsonUtil.GetValueInt(reader);
					} else if (propertyName.Equals("aType")) {
						rewardType = (REWARD_TYPE)JsonUtil.GetValueInt (reader);
					} else if (propertyName.Equals("aID")) {
						heroId = JsonUtil.GetValueInt (reader);
					} else if (propertyName.Equals("kt")) {
						// A keep time at or beyond the configured infinite end time marks the mail
						// as kept without limit and switches its timer off; otherwise the timer
						// counts from the latest server time to that keep time.
						var keepTime = JsonUtil.GetValueLong (reader);
 
						mailData.unlimitedStorage = keepTime >= Global.constant.InfiniteEndTime;
						if (!mailData.unlimitedStorage) {
							mailData.timer.Setup (WWWUtil.recentNow, keepTime, true);
						} else {
							mailData.timer.Off ();
						}
					} else if (propertyName.Equals("nm")) {
	                    // The sender name arrives Base64-encoded and is decoded here.
	                    mailData.sender = JsonUtil.GetValueBase64(reader, false);
	                }
	                else if (propertyName.Equals("sNo"))
	                {
	                    mailData.senderId = JsonUtil.GetValueLong(reader);
	                }
	                else if (propertyName.Equals("earningBuddyPoint"))
	                {
	                    // This field updates the player's daily buddy point total, not the mail.
	                    Global.me.todayBuddyPoint = JsonUtil.GetValueInt(reader);
					}
					else if (propertyName.Equals ("ptId")) {
						mailData.heroId = JsonUtil.GetValueInt (reader);
					}
				}
			}
		}
	}

	/// <summary>
	/// Applies a claim response: refreshes player totals, moves claimed mails from their lists into
	/// delList, and builds rewardList from attachList, passing merge through to
	/// RewardData.LoadJson. Both out lists start empty, so a response without those fields returns
	/// empty lists.
	/// </summary>
	public void ParseReward(string result, out List<RewardData> rewardList, out List<MailData> delList, bool merge = false)
	{
		rewardList = new List<RewardData>();
		delList = new List<MailData>();

		LitJson.JsonReader reader = new LitJson.JsonReader(result);

		while (reader.Read())
		{
			if (!JsonUtil.IsPropertyToken(reader))
			{
				continue;
			}

			string propertyName = JsonUtil.GetPropertyName(reader);

			if (propertyName.Equals("unreadMailCount"))
			{
				this.UnreadMailCount = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("friendshipPoint"))
			{
				Global.me.FriendshipPoint = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("arenaTrophy"))
			{
				Global.me.myPVP.trophy = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("chaoticStone"))
			{
				Global.me.ChaoticStone = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("no"))
			{
				// A single claimed mail number; a number not found in the three reward lists adds
				// nothing, and RemoveMail ignores the null.
				MailData mailData = GetMail(JsonUtil.GetValueLong(reader));
				if (mailData != null)
				{
					delList.Add(mailData);
				}
				RemoveMail(mailData);
			}
            else if (propertyName.Equals("earningBuddyPoint"))
            {
                Global.me.todayBuddyPoint = JsonUtil.GetValueInt(reader);
            }
            else if (propertyName.Equals("mailNoList"))
			{
				// Walks the mailNoList array, skipping its opening token and treating every other
				// token as a mail number until the array ends.
				while (reader.Read())
				{
					if (reader.Token == LitJson.JsonToken.ArrayEnd)
					{
						break;
					}
					else if (reader.Token == LitJson.JsonToken.ArrayStart)
					{
						continue;
					}

					MailData mailData = GetMail(JsonUtil.GetValueLong(reader));
					if (mailData != null)
					{
						delList.Add(mailData);
					}
					RemoveMail(mailData);
				}
            }
            else if (propertyName.Equals("updateItemList"))
            {
                // The inventory is handed the reader at this property to read the item list
                // itself.
                Global.me.inventory.AddJson(reader);
            }
            else if (propertyName.Equals("newHeroList"))
            {
                Global.me.AddNewHeroListJson(reader);
            } else if (propertyName.Equals("attachList"))
			{
				// Replaces rewardList with the list loaded from attachList.
				RewardData.LoadJson(reader, out rewardList, merge);
			}
			else if(propertyName.Equals("newCostume"))
			{
				Global.me.myCostume.LoadCostumeInfo(reader);
			}
		}
	}
	/// <summary>
	/// Looks up a mail by number in the default, friendship and random-pick lists in that order and
	/// returns the first match or null; the notice lists are not searched.
	/// </summary>
	public MailData GetMail(long mailNo)
	{
		Int32 count = this.defaultMailList.Count;
		
		for( int i = 0; i < count; ++i )
		{
			if(this.defaultMailList[i].mailNo == mailNo )
			{
				return this.defaultMailList[i];
			}
		}

		count = this.friendshipPointMailList.Count;
		
		for( int i = 0; i < count; ++i )
		{
			if(this.friendshipPointMailList[i].mailNo == mailNo )
			{
				return this.friendshipPointMailList[i];
			}
		}

		count = this.randomPickMailList.Count;
		
		for( int i = 0; i < count; ++i )
		{
			if(this.randomPickMailList[i].mailNo == mailNo )
			{
				return this.randomPickMailList[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Removes the mail from the list matching its category; null is ignored, and any other
	/// category removes nothing.
	/// </summary>
	public void RemoveMail(MailData mailData)
	{
		if (mailData == null) {
			return;
		}
		switch(mailData.category)
		{
		case MAIL_CATEGORY.FRIENDSHIPPOINT:
			this.friendshipPointMailList.Remove(mailData);
			break;
		case MAIL_CATEGORY.RANDOMPICK:
			this.randomPickMailList.Remove(mailData);
			break;
		case MAIL_CATEGORY.NOTICE:
			this.mailboxNoticeList.Remove(mailData);
			break;
		case MAIL_CATEGORY.NORMAL:
			this.defaultMailList.Remove(mailData);
			break;
		}
	}
	
	public void Clear()
	{
		this.defaultMailList.Clear();
		this.friendshipPointMailList.Clear();
		this.randomPickMailList.Clear();
	}
	
	/// <summary>
	/// Advances the countdown of each limited-time mail in the three reward lists; notice timers
	/// are not touched here.
	/// </summary>
	public void UpdateRemain()
	{
		this.Elapse(this.friendshipPointMailList);
		this.Elapse(this.randomPickMailList);
		this.Elapse(this.defaultMailList);
	}
	
	public bool HasFriendShipMail()
	{
		return this.friendshipPointMailList.Count > 0;
	}
	
	public bool HasPresentMail()
	{
		return this.defaultMailList.Count > 0;
	}
	
	public bool HasRandomPickMail()
	{
		return this.randomPickMailList.Count > 0;
	}
	
	/// <summary>
	/// Stops at the first null entry, so mails after it are not advanced; mails kept without limit
	/// are skipped.
	/// </summary>
	private void Elapse(List<MailData> list)
	{
		Int32 count = list.Count;
		
		for( int i = 0; i < count; ++i )
		{
			MailData mailData = list[i];
			
			if (mailData == null) 
			{
				break;
			}

			if(mailData.unlimitedStorage)
				continue;

			mailData.timer.Elapse();
		}
	}


	public void SortAllByExpireDate()
	{
		// Comparer shared by all four lists: nulls last, tutorial rewards first, then limited-time
		// before unlimited, then more remaining minutes first, then higher mail number first.
		Comparison<MailData> sortKey  = delegate(MailData mail1, MailData mail2) 
		{	
			if (mail1 == null)
				return 1;
			if (mail2 == null)
				return -1;

			// If both mails are tutorial rewards they are ordered by the remaining rules.
			if (mail1.sendType == MAIL_SEND_TYPE.TUTORIAL_REWARD && mail2.sendType != MAIL_SEND_TYPE.TUTORIAL_REWARD)
				return -1;
			if (mail2.sendType == MAIL_SEND_TYPE.TUTORIAL_REWARD && mail1.sendType != MAIL_SEND_TYPE.TUTORIAL_REWARD)
				return 1;
			
			if (mail1.unlimitedStorage != mail2.unlimitedStorage)
			{
				if (mail1.unlimitedStorage) {
					return 1; }
				if (mail2.unlimitedStorage) {
					return -1; }
			}
			
			// Timers are advanced inside the comparison so remainMin reflects the current time;
			// e.g. with 30 and 90 minutes left, the 90-minute mail sorts first.
			mail1.timer.Elapse();
			mail2.timer.Elapse();
			
			if (mail1.timer.remainMin < mail2.timer.remainMin)
				return 1;
			if (mail1.timer.remainMin > mail2.timer.remainMin)
				return -1;
			
			if (mail1.mailNo < mail2.mailNo)
				return 1;
			if (mail1.mailNo > mail2.mailNo)
				return -1;
			
			return 0;
		};

		friendshipPointMailList.Sort(sortKey);
		randomPickMailList.Sort(sortKey);
		defaultMailList.Sort(sortKey);
		mailboxNoticeList.Sort(sortKey);
	}

    /** 보상중 하나라도 조건이 맞는 우편이 있으면 true 없으면 false */
    public bool HasPresentMailPossibleToReceiveAll()
    {
        // Checks only the first attached reward type of each default mail; a mail of one of these
        // types that is not a goods tip makes the result true, other mails are ignored, and an
        // empty list gives false.
        Int32 count = defaultMailList.Count;
        for (int i = 0; i < count; ++i)
        {            
            switch (defaultMailList[i].FirstAttachedRewardType)
            {
                case REWARD_TYPE.FRIENDSHIPPOINT:
                case REWARD_TYPE.ENERGY:
                case REWARD_TYPE.GOLD:
                case REWARD_TYPE.CASH:
                case REWARD_TYPE.TROPHY:
                case REWARD_TYPE.ITEM:
                    if (defaultMailList[i].sendType != MAIL_SEND_TYPE.GOODS_TIP)
                        return true;

                    break;
            }
        }
        return false;
    }

    /// <summary>
    /// Rebuilds the three notice lists from the notice array and restarts the refresh timer; e.g.
    /// now 1000 sets it to run out at 1300 with the 300 interval.
    /// </summary>
    public void ParseNoticeList(LitJson.JsonReader reader, long now) {
		mailboxNoticeList.Clear ();
		hiddenEventNoticeList.Clear ();
		underMaintananceList.Clear ();

		noticeUpdateTimer.Setup (now, now + NOTICE_UPDATE_INTERVAL, false);
		
		while (reader.Read ()) {
			if (JsonUtil.IsPropertyName (reader, "notice")) {
				MailData mailData= null ;
				while (reader.Read ()) {
					if (JsonUtil.IsArrayEndToken (reader)) {
						break;
					} else if (JsonUtil.IsObjectEndToken (reader)) {
						continue;
					} else if (JsonUtil.IsObjectStartToken (reader)) {
						mailData = new MailData ();
						
						// Each notice object is read by MailData itself; it is kept only if
						// loading succeeds, and goes to the first matching list among mailbox,
						// under-maintenance and hidden event, or to none.
						if (mailData.LoadNoticePropertyJson(reader, now)) {
							if (mailData.IsMailBoxNotice) {
								mailboxNoticeList.Add (mailData);
							} else if( mailData.isUnderMaintenanceNotice ) {
								underMaintananceList.Add( mailData );
							} else if (mailData.IsHiddenEventNotice)
							{
								hiddenEventNoticeList.Add (mailData);
							}
						}
					}
				}
			}
		}

		// Runs after the lists are rebuilt so saved read flags are applied to the fresh notice
		// objects.
		LoadReadNoticeList ();
	}

	/// <summary>
	/// Calls to this method remain only where UNITY_EDITOR is defined; it fills the notice lists
	/// with fixed sample data.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	private void TestAddNoticeList() {
		MailData mailData= null ;

		mailData = new MailData();
		mailData.mailNo = 999999;
		mailData.timer.Setup (1, 600, false);
		mailData.category = MAIL_CATEGORY.NOTICE;
		mailData.notice = new NoticeData ();
		mailData.notice.notiType = NOTICE_TYPE.URGENT;
		mailData.notice.title = "Sample Notice #1";
		mailData.notice.msg = "We are trying to make this game better for you, but " +
			"to do that we will have to shut it down for a while so that we can do the " +
				"maintenance and upgrades.\n\n" +
				"We are trying to make this game better for you, but to do that we will " +
				"have to shut it down for a while so that we can do the maintenance and upgrades.\n\n" +
				"We are trying to make this game better for you, but to do that we will have to " +
				"shut it down for a while so that we can do the maintenance and upgrades.\n\n" +
				"We are trying to make this game better for you, but to do that we will have to " +
				"shut it down for a while so that we can do the maintenance and upgrades.\n\n" +
				"We are trying to make this game better for you, but to do that we will have to " +
				"shut it down for a while so that we can do the maintenance and upgrades.\n\n";
		mailData.notice.imgURL = "https://www.google.co.kr/images/srpr/logo11w.png";
		mailData.AddAttachedReward (REWARD_TYPE.CASH, 0, 10);
		mailData.AddAttachedReward (REWARD_TYPE.GOLD, 0, 1000);
		mailData.AddAttachedReward (REWARD_TYPE.HERO, 1000101, 1);
		mailData.AddAttachedReward (REWARD_TYPE.HERO, 1000301, 1);
		mailboxNoticeList.Add (mailData);
		
		mailData = new MailData();
		mailData.mailNo = 999998;
		mailData.timer.Setup (1, 500, false);
		mailData.category = MAIL_CATEGORY.NOTICE;
		mailData.notice = new NoticeData ();
		mailData.notice.notiType = NOTICE_TYPE.URGENT;
		mailData.notice.title = "Sample Notice #2";
		mailData.notice.msg = "We are trying to make this game better for you, but " +
			"to do that we will have to shut it down for a while so that we can do the " +
				"maintenance and upgrades.\n\n" +
				"We are trying to make this game better for you, but to do that we will " +
				"have to shut it down for a while so that we can do the maintenance and upgrades.\n\n" +
				"We are trying to make this game better for you, but to do that we will have to " +
				"shut it down for a while so that we can do the maintenance and upgrades.\n\n" +
				"We are trying to make this game better for you, but to do that we will have to " +
				"shut it down for a while so that we can do the maintenance and upgrades.\n\n" +
				"We are trying to make this game better for you, but to do that we will have to " +
				"shut it down for a while so that we can do the maintenance and upgrades.\n\n";
		mailData.notice.imgURL = "https://www.google.co.kr/images/srpr/logo11w.png";
		mailData.AddAttachedReward (REWARD_TYPE.CASH, 0, 10);
		mailData.AddAttachedReward (REWARD_TYPE.GOLD, 0, 1000);
		mailData.AddAttachedReward (REWARD_TYPE.HERO, 1000101, 1);
		mailData.AddAttachedReward (REWARD_TYPE.HERO, 1000301, 1);
		mailboxNoticeList.Add (mailData);
		
		mailData = new MailData();
		mailData.mailNo = 999997;
		mailData.category = MAIL_CATEGORY.NOTICE;
		mailData.notice.notiType = NOTICE_TYPE.EVENT_DRAW_HERO;
		hiddenEventNoticeList.Add (mailData);
	}

	public void LoadReadNoticeList () {
		try {
			// With no saved key the empty JSON array is parsed, giving no read entries.
			string lastDisplay = "[]";
			if (UnityEngine.PlayerPrefs.HasKey ("READ_NOTICE_LIST")) {
				lastDisplay = UnityEngine.PlayerPrefs.GetString ("READ_NOTICE_LIST");
			}
			MailReadInfoList lastReadNoticeList = MailReadInfoList.Parse (lastDisplay);
			if (lastReadNoticeList != null) {
				// Copies saved read state onto matching mailbox notices; if parsing yields null,
				// the current state is saved instead, overwriting the stored value.
				lastReadNoticeList.Write (ref mailboxNoticeList);
			} else {
				SaveReadNoticeList ();
			}
		} catch (Exception e) {
			// Any failure is logged and swallowed, leaving the notices as loaded.
			Debug.LogError ("[E] LoadDisplayedNoticeList exception:" + e.ToString (), LogFilter.SYSTEM);
		}
	}

	/// <summary>
	/// Snapshots the read state of the mailbox notices into PlayerPrefs under the same key
	/// LoadReadNoticeList reads.
	/// </summary>
	void SaveReadNoticeList () {
		MailReadInfoList readNoticeList = new MailReadInfoList ();
		readNoticeList.Read (mailboxNoticeList);

		UnityEngine.PlayerPrefs.SetString ("READ_NOTICE_LIST", readNoticeList.ToJson ());
	}

	/// <summary>
	/// True only when a mailbox notice with this number exists and reports read for the given
	/// interval; unknown numbers give false.
	/// </summary>
	public bool IsReadNotice(long mailNo, int interval = 0)
	{
		foreach (MailData noticeData in mailboxNoticeList) {
			if (mailNo == noticeData.mailNo) {
				if (noticeData.IsRead (interval)) {
					return true;
				}
				break;
			}
		}
		return false;
	}

	/// <summary>
	/// Marks the first mailbox notice with this number and saves at once; an unknown number saves
	/// nothing.
	/// </summary>
	public void SetNoticeAsRead(long mailNo)
	{
		foreach (MailData noticeData in mailboxNoticeList) {
			if (mailNo == noticeData.mailNo) {
				noticeData.SetAsRead ();
				SaveReadNoticeList ();
				break;
			}
		}
	}

	/// <summary>
	/// Refresh timer for notices, restarted by each ParseNoticeList; NeedsToUpdateNoticeList
	/// advances it before checking it.
	/// </summary>
	private TimerData noticeUpdateTimer = new TimerData();
	private readonly long NOTICE_UPDATE_INTERVAL = 5 * 60; // 5 minutes

	public bool NeedsToUpdateNoticeList() {
		noticeUpdateTimer.Elapse ();
		return noticeUpdateTimer.CheckRemainTime ();
	}

	public MailData FindUnderMaintenanceNoticeMail() {
		foreach (MailData mailData in this.underMaintananceList) {
			if (mailData.isUnderMaintenanceNotice) {
				return mailData;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first maintenance notice whether or not it was read before, by default marking
	/// it read and saving.
	/// </summary>
	public MailData FindMaintenanceNoticeMail(bool setAsDisplayed = true) {
		foreach (MailData noticeData in mailboxNoticeList) {
			if (noticeData.IsMaintenanceNotice) {
				if (setAsDisplayed) {
					SetNoticeAsRead (noticeData.mailNo);
				}
				return noticeData;
			}
		}
		return null;
	}

	/// <summary>
	/// Unlike the single lookup, this skips notices already read; by default each one collected is
	/// marked read and saved.
	/// </summary>
	public List<MailData> FindAllMaintenanceNoticeMailList(bool setAsDisplayed = true) {
		List<MailData> noticeList = new List<MailData>();
		foreach (MailData noticeData in mailboxNoticeList) {
			if (noticeData.IsMaintenanceNotice && !IsReadNotice (noticeData.mailNo)) {
				if (setAsDisplayed) {
					SetNoticeAsRead (noticeData.mailNo);
				}
				noticeList.Add (noticeData);
			}
		}
		return noticeList;
	}

	/// <summary>
	/// First urgent notice not yet read, marked read and saved by default.
	/// </summary>
	public MailData FindUrgentNoticeMail(bool setAsDisplayed = true) {
		foreach (MailData noticeData in mailboxNoticeList) {
			if (noticeData.IsUrgentNotice && !IsReadNotice (noticeData.mailNo)) {
				if (setAsDisplayed) {
					SetNoticeAsRead (noticeData.mailNo);
				}
				return noticeData;
			}
		}
		return null;
	}

	public List<MailData> FindAllUrgentNoticeMailList(bool setAsDisplayed = true) {
		List<MailData> noticeList = new List<MailData>();
		foreach (MailData noticeData in mailboxNoticeList) {
			if (noticeData.IsUrgentNotice && !IsReadNotice (noticeData.mailNo)) {
				if (setAsDisplayed) {
					SetNoticeAsRead (noticeData.mailNo);
				}
				noticeList.Add (noticeData);
			}
		}
		return noticeList;
	}

	/// <summary>
	/// Returns the first hidden draw-hero event whose own event timer check passes.
	/// </summary>
	public MailData FindEventDrawHeroMail() {
		foreach (MailData noticeData in hiddenEventNoticeList) {
			if (noticeData.IsDrawHeroEvent && noticeData.CheckNextEventTimer()) {
				return noticeData;
			}
		}
		return null;
	}

	public List<MailData> FindAllEventDrawHeroMailList()
	{
		List<MailData> noticeList = new List<MailData>();
		foreach (MailData noticeData in hiddenEventNoticeList) {
			if (noticeData.IsDrawHeroEvent && noticeData.CheckNextEventTimer()) {
				noticeList.Add (noticeData);
			}
		}
		return noticeList;
	}

	/// <summary>
	/// Searches mailbox notices, then hidden event notices, removing the first match; breaking
	/// right after Remove stops enumerating the list it just changed. Returns whether a notice was
	/// removed.
	/// </summary>
	public bool RemoveNotice(long mailNo) {
		bool found = false;
		
		if (!found) {
			foreach (MailData mailData in this.mailboxNoticeList) {
				if (mailData.mailNo == mailNo) {
					this.mailboxNoticeList.Remove (mailData);
					found = true;
					break;
				}
			}
		}

		if (!found) {
			foreach (MailData mailData in this.hiddenEventNoticeList) {
				if (mailData.mailNo == mailNo) {
					this.hiddenEventNoticeList.Remove (mailData);
					found = true;
					break;
				}
			}
		}

		return found;
	}

	/// <summary>
	/// True when every default mail's first attached reward is of the given type; an empty list
	/// gives true.
	/// </summary>
	public bool EqualAllTypeFromDefaultList(REWARD_TYPE type)
	{
		Int32 count = this.defaultMailList.Count;
		for( int i = 0 ; i < count; ++i )
		{
			if(this.defaultMailList[i].FirstAttachedRewardType != type)
			{
				return false;
			}
		}

		return true;
	}
}
