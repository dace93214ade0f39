/*
 * Holds the local player's account state as a Unity component and keeps it in step with server
 * JSON responses. ParseInfo fills most fields from the login payload. Handlers such as
 * UpdateInfoJson, OnBuyGoodsOk, UpgradeHeroTierOK and OnAwakenOk then stream later responses
 * through a JsonReader into myHeroes, inventory, deck, myMissions and the other sub-objects.
 * Balance properties like Energy, Cash and Coin keep the value from before their last set so Gain
 * and Loss can be shown, and the RestorePrev methods reset that baseline. ParseInfo ends by
 * starting a once-per-second UpdateSecond loop, while renew and alliance-war requests are
 * throttled by TimerData windows and finish through stored OnUpdatedDelegate callbacks.
 */
using LitJson;
using static PluginsFenretoS;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MyData : MonoBehaviour, IPlayer
{
	/// <summary>
	/// Callback type used for the renew and alliance-war refreshes; one instance is stored per
	/// refresh kind and called when that refresh finishes, fails, or is skipped.
	/// </summary>
	public delegate void OnUpdatedDelegate();

	/// <summary>
	/// One term ability from a purchase response. OnBuyGoodsOk fills one instance from top-level
	/// newAbility* properties and further instances from the newTermService array, then passes all
	/// of them to termAbilityList; the top-level one is kept only when its ID is not ABILITY.NONE.
	/// </summary>
	public class NewTermService
	{
		public ABILITY newAbilityID;

		public int newAbilityParam;

		public long newAbilityExpireTime;

		public long newAbilityRewardTime;
	}

	public string nick;

	public string imgUrl;

	public string sessionId;

	/// <summary>
	/// Read from the bstate property at login.
	/// </summary>
	public int blocked;

	public bool isMessageBlocked;

	public bool isConnected;

	public bool showReviewPopup;

	public long userId;

	public int allianceLevel;

	public int allianceContributionAccum;

	public int numDecksPurchased;

	public bool bShowShieldLevelPopup;

	/// <summary>
	/// Set from the arc property by ParseInfo and ParseAttendanceInfo; while it is null,
	/// IsShowReturnUserRewardPopup reports false.
	/// </summary>
	public TimerData showReturnUserRewardTimer;

	/// <summary>
	/// Replaced as a whole by ParseClaimedNoticeList and searched item by item by IsNoticeClaimed.
	/// </summary>
	public List<long> claimedNoticeList = new List<long>();

	/// <summary>
	/// Added to the current time by SetRenewTimer to set the end of the renew window that
	/// UpdateRenewData checks before it sends a renew request.
	/// </summary>
	private readonly long RENEW_UPDATE_TIME = 1800L;

	/// <summary>
	/// Added to the current time after each alliance-war info response; UpdateAllianceWarInfo
	/// reuses the cached info while this window and the alliance ID allow it.
	/// </summary>
	private readonly long ALLINANCEWAR_INFO_TIMER = 120L;

	public List<MyHeroInfo> myHeroes = new List<MyHeroInfo>();

	public MyInventory inventory = new MyInventory();

	public StagePlayInfo stagePlayInfo = new StagePlayInfo();

	public ServerEventManager serverEventManager = new ServerEventManager();

	public List<TeamSetBuff> teamBuffList = new List<TeamSetBuff>();

	public List<MyMission> myMissions = new List<MyMission>();

	public TermAbiliyList termAbilityList = new TermAbiliyList();

	public TermAbilityByGroupIdList termAbilityRaid = new TermAbilityByGroupIdList("TermAbil_RaidReward");

	public HiddenStage hiddenStage = new HiddenStage();

	public SpecialMission specialMission = new SpecialMission();

	public ShopEvent shopEvent = new ShopEvent();

	public VIPSystem vipSystem = new VIPSystem();

	public MyCostumeInfo myCostume = new MyCostumeInfo();

	public ComicsCardSystem myComicsCard = new ComicsCardSystem();

	public InGameNoticeInfo inGameNoticeInfo = new InGameNoticeInfo();

	public MyMailInfo myMail = new MyMailInfo();

	public MyShop myShop = new MyShop();

	public MyAlliance myAlliance = new MyAlliance();

	public StageIntrusionInfo intrusionInfo = new StageIntrusionInfo();

	public EventArena eventArena = new EventArena();

	public Deck deck = new Deck();

	public AutoStartStage autoStartStage = new AutoStartStage();

	public MultiVillain multiVillain = new MultiVillain();

	public RaidData raidData = new RaidData();

	public RaidDataHelper raidDataHelper = new RaidDataHelper();

	public GuideQuest guideQuest = new GuideQuest();

	public HeroHotRank heroHotRank = new HeroHotRank();

	/// <summary>
	/// Delay before the next hidden-stage list request. SendHiddenStageList arms it with a positive
	/// delay, and UpdateSecond polls it only while in the lobby.
	/// </summary>
	public TimerData hiddenStageTimer = new TimerData();

	public bool isOpenGuideQuestPopup = true;

	/// <summary>
	/// Weekday number written only through the dayOfWeek property, which turns the special value 8
	/// into today's weekday.
	/// </summary>
	private int dayOfWeek_ = 1;

	public int day = 1;

	public MyAttendInfo attendance = new MyAttendInfo();

	public int currentLoadingTip = -1;

	/// <summary>
	/// The energy, currency and shield fields start at -1. In each prev field, -1 means no value
	/// has arrived yet, so the first set copies the new value into prev and Gain and Loss read 0
	/// instead of the full amount.
	/// </summary>
	private int energy = -1;

	private int prevEnergy = -1;

	private int prevCash = -1;

	private int prevCoin = -1;

	private int prevShieldLevel = -1;

	private int prevChaoticStone = -1;

	/// <summary>
	/// Last score seen at each leaderboard position from ParseStats; entry i is reported as
	/// leaderboard i + 1.
	/// </summary>
	private List<int> leaderboard_values = new List<int>();

	private int energyMax = -1;

	/// <summary>
	/// 0 means no representative hero is set, and mainHeroId then falls back to the hero in deck
	/// slot 0.
	/// </summary>
	private int _mainHeroId;

	public FriendData friendData = new FriendData();

	private int prevFriendPoint = -1;

	public MyPVP myPVP = new MyPVP();
	// 복수전 상대: arena opponents the player may take revenge on, as the arena info lists them.
	public List<BattleInfo> revengeBattleList = new List<BattleInfo>();

	private TimerData renewTimer = new TimerData();

	public bool renewEnable = true;

	public static readonly float HIDDEN_LIST_REFRESH_TIME = 120f;

	/// <summary>
	/// Mission IDs waiting for the achievement dialog. UpdateMission adds them without duplicates,
	/// SetMission removes completed ones, and CheckMissionNotice hands over and clears the whole
	/// list.
	/// </summary>
	private List<int> noticeMissionList = new List<int>();

	public RotationGoods rotationGoods = new RotationGoods();

	public MyShieldLabInfo shieldLabInfo = new MyShieldLabInfo();

	/// <summary>
	/// -1 until a feverPoint value arrives at login.
	/// </summary>
	private int villainSiegeFeverPoint = -1;

	public bool IsPlayFriendTutorial;

	/// <summary>
	/// State used by CheckFirstBuyUniform; it starts as the default enum value and moves to
	/// DISABLE, ENABLE, ENABLE_CONFIRMED or ENABLE_NEEDCONFIRM there.
	/// </summary>
	private FIRSTBUY_UNIFORM firstBuyUniform;

	public bool isShowTermEventPopup;

	/// <summary>
	/// True only while the last value given to dayOfWeek was 8.
	/// </summary>
	private bool isDailyMissionEvent_;

	public string temp;

	public int mainHeroChangeRemainCount;

	public bool FirstFailRewardYN = true;

	public bool FirstFail;

	public int FirstFailRewardPickID;

	/// <summary>
	/// Inventory limit used until the maxis property arrives at login or in a purchase response.
	/// </summary>
	private int maxItemCount = 400;

	/// <summary>
	/// Day number that the next day change jumps to; 0 means the day counter simply increments.
	/// OnDayChanged uses it once and then resets it to 0.
	/// </summary>
	public int nextday;

	/// <summary>
	/// Count from buddyCnt at login, used by BuddyCount only when the user manager reports no game
	/// friends.
	/// </summary>
	private int buddyCount;

	public int todayBuddyPoint;

	public int deleteBuddyCount;

	public int reqBuddy;

	/// <summary>
	/// Refilled with a new four-entry array on each GetNumOfHeroClass call.
	/// </summary>
	private int[] myClassCount;

	private int cash;

	private int coin;

	private int shieldLevel;

	private int shieldExp;

	/// <summary>
	/// Written through ShieldExpGain and copied from shieldExp by RestorePrevShieldExp;
	/// PrevShieldExp also reads this field.
	/// </summary>
	private int shieldExpGain;

	private long targetItemISN;

	private int chaoticStone;

	/// <summary>
	/// Cache for ShieldMaxExp; 0 means not yet looked up. The ShieldLevel setter resets it to 0
	/// whenever the level changes, so the next read fetches the new level's value.
	/// </summary>
	private int shieldExpMax;

	private TimerData allianceWarInfoTimer = new TimerData();

	/// <summary>
	/// Bit mask of TUTORIAL_MAINSTEP flags; IsClearTutorial tests it against a step's bits.
	/// </summary>
	private long tutorialStep;

	/// <summary>
	/// Alliance ID that the cached alliance-war info was loaded for. If the player's alliance
	/// changes, UpdateAllianceWarInfo sends a new request even when the timer would allow the
	/// cache.
	/// </summary>
	private long preAllianceWarInfoId;

	/// <summary>
	/// Callback stored by UpdateAllianceWarInfo and called by OnAllianceWarInfoed.
	/// </summary>
	private OnUpdatedDelegate onAllianceWarInfoDelegate;

	public int joinRequestHeroId;

	public int joinRequestHeroSlot;

	public int VillainSiegeRank;

	private int friendPoint;

	private int dailyStageAttainment;

	/// <summary>
	/// Only one callback is kept: each UpdateRenewData call overwrites it, and OnRenewed clears it
	/// after the call.
	/// </summary>
	private OnUpdatedDelegate onRenewDelegate;

	public bool isFirstLogin;

	public InfluenceWar influenceWar = new InfluenceWar();

	public List<InfluenceWarResult> influenceWarResultList = new List<InfluenceWarResult>();

	/// <summary>
	/// Maps each temporary hero that AddDummyHero put into myHeroes (the key) to the owned hero of
	/// the same group that it displaced (the value). The value is null when the group was not
	/// owned. RevertDummyHero uses the map to undo the swap.
	/// </summary>
	public Dictionary<MyHeroInfo, MyHeroInfo> dummyHeros = new Dictionary<MyHeroInfo, MyHeroInfo>();

	/// <summary>
	/// The getter falls back to the current deck's slot 0 hero ID while no representative hero is
	/// set. The setter fires MAINHERO_CHANGED only when the ID actually changes, so loading the
	/// same repHeroId twice raises one event.
	/// </summary>
	public int mainHeroId
	{
		get
		{
			if (_mainHeroId == 0)
			{
				return GetCurrentDeckHeroId(0);
			}
			return _mainHeroId;
		}
		set
		{
			if (_mainHeroId != value)
			{
				_mainHeroId = value;
				Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.MAINHERO_CHANGED));
			}
			else
			{
				_mainHeroId = value;
			}
		}
	}

	/// <summary>
	/// True only while the return-user timer exists, both newUserDayCount and returnUserDayCount
	/// are below 7, and the timer is not over. For example, a newUserDayCount of 7 hides the popup
	/// even if the timer is still running.
	/// </summary>
	public bool IsShowReturnUserRewardPopup
	{
		get
		{
			if (showReturnUserRewardTimer != null)
			{
				if (attendance.newUserDayCount >= 7)
				{
					return false;
				}
				if (attendance.returnUserDayCount >= 7)
				{
					return false;
				}
				return !showReturnUserRewardTimer.IsOver();
			}
			return false;
		}
	}

	/// <summary>
	/// Only positive values are stored. A zero or negative value is logged and the old maximum, -1
	/// before the first valid set, is kept.
	/// </summary>
	public int EnergyMax
	{
		get
		{
			return energyMax;
		}
		set
		{
			if (value > 0)
			{
				energyMax = value;
			}
			else
			{
				Debug.LogError("Energy Max Value(" + value + ") isn't valid", LogFilter.SYSTEM);
			}
		}
	}

	/// <summary>
	/// Clamped at 0. With prevEnergy 20 and energy 35 this gives 15, and EnergyLoss gives 0.
	/// </summary>
	public int EnergyGain
	{
		get
		{
			return Mathf.Max(energy - prevEnergy, 0);
		}
	}

	/// <summary>
	/// Each set moves the old value into prevEnergy, so Gain and Loss cover only the last step and
	/// not a running total. For example, after a restore at 50, setting 40 and then 30 leaves
	/// prevEnergy at 40 and EnergyLoss at 10.
	/// </summary>
	public int Energy
	{
		get
		{
			return energy;
		}
		set
		{
			if (prevEnergy == -1)
			{
				prevEnergy = value;
			}
			else
			{
				prevEnergy = energy;
			}
			energy = value;
		}
	}

	public int EnergyLoss
	{
		get
		{
			return Mathf.Max(prevEnergy - energy, 0);
		}
	}

	/// <summary>
	/// Filled from acquiredEnergy in a purchase response and reset to 0 by RestorePrevEnergy.
	/// </summary>
	public int EnergyBought
	{
		get;
		set;
	}

	/// <summary>
	/// Makes EnergyGain and EnergyLoss read 0 until the next set.
	/// </summary>
	public void RestorePrevEnergy()
	{
		prevEnergy = energy;
		EnergyBought = 0;
	}

	/// <summary>
	/// Same prev-tracking rule as Energy: the first set makes prev equal to the value, and later
	/// sets keep only the last step.
	/// </summary>
	public int Cash
	{
		get
		{
			return cash;
		}
		set
		{
			if (prevCash == -1)
			{
				prevCash = value;
			}
			else
			{
				prevCash = cash;
			}
			cash = value;
		}
	}

	public int CashGain
	{
		get
		{
			return Mathf.Max(cash - prevCash, 0);
		}
	}

	public int CashLoss
	{
		get
		{
			return Mathf.Max(prevCash - cash, 0);
		}
	}

	public void RestorePrevCash()
	{
		prevCash = cash;
	}

	/// <summary>
	/// prevCoin moves to the current coin even when the new value is equal, which resets Gain and
	/// Loss to 0. GOLD_CHANGED is dispatched only when the amount really changes.
	/// </summary>
	public int Coin
	{
		get
		{
			return coin;
		}
		set
		{
			if (prevCoin == -1)
			{
				prevCoin = value;
			}
			else
			{
				prevCoin = coin;
			}
			if (value != coin)
			{
				coin = value;
				Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.GOLD_CHANGED));
			}
		}
	}

	public int CoinGain
	{
		get
		{
			return Mathf.Max(coin - prevCoin, 0);
		}
	}

	public int CoinLoss
	{
		get
		{
			return Mathf.Max(prevCoin - coin, 0);
		}
	}

	public void RestorePrevCoin()
	{
		prevCoin = coin;
	}

	/// <summary>
	/// The getter still returns the old level until the last line, so both comparisons are made
	/// against the previous level. The level-up popup flag and the new AntimatterMax are set only
	/// on a rise from a nonzero level; the first value loaded at login, coming from 0, does not
	/// count as a level-up.
	/// </summary>
	public int ShieldLevel
	{
		get
		{
			return shieldLevel;
		}
		set
		{
			if (prevShieldLevel == -1)
			{
				prevShieldLevel = value;
			}
			else
			{
				prevShieldLevel = shieldLevel;
			}
			if (ShieldLevel != 0 && value > ShieldLevel)
			{
				bShowShieldLevelPopup = true;
				ShieldLevelData shieldLevelData = Global.db.GetShieldLevelData(value);
				if (shieldLevelData != null)
				{
					shieldLabInfo.AntimatterMax = shieldLevelData.antimatterMax;
				}
			}
			if (ShieldLevel != value)
			{
				shieldExpMax = 0;
			}
			shieldLevel = value;
		}
	}

	/// <summary>
	/// Unlike the other Gain properties this is not clamped, so a lower level gives a negative
	/// value. Right after the first set it is 0.
	/// </summary>
	public int ShieldLevelGain
	{
		get
		{
			return shieldLevel - prevShieldLevel;
		}
	}

	public int PrevShieldLevel
	{
		get
		{
			return prevShieldLevel;
		}
	}

	public void RestorePrevShieldLevel()
	{
		prevShieldLevel = shieldLevel;
	}

	public int ShieldExp
	{
		get
		{
			return shieldExp;
		}
		set
		{
			shieldExp = value;
		}
	}

	public int ShieldExpGain
	{
		get
		{
			return shieldExpGain;
		}
		set
		{
			shieldExpGain = value;
		}
	}

	public int PrevShieldExp
	{
		get
		{
			return shieldExpGain;
		}
	}

	public void RestorePrevShieldExp()
	{
		shieldExpGain = shieldExp;
	}

	/// <summary>
	/// Looked up once for Global.me.ShieldLevel and then cached. If the database has no entry, the
	/// cache stays 0, so each read queries again and returns 0.
	/// </summary>
	public int ShieldMaxExp
	{
		get
		{
			if (shieldExpMax != 0)
			{
				return shieldExpMax;
			}
			ShieldLevelData shieldLevelData = Global.db.GetShieldLevelData(Global.me.ShieldLevel);
			if (shieldLevelData != null)
			{
				shieldExpMax = shieldLevelData.exp;
			}
			return shieldExpMax;
		}
	}

	/// <summary>
	/// Same prev-tracking rule as Energy and Cash.
	/// </summary>
	public int ChaoticStone
	{
		get
		{
			return chaoticStone;
		}
		set
		{
			if (prevChaoticStone == -1)
			{
				prevChaoticStone = value;
			}
			else
			{
				prevChaoticStone = chaoticStone;
			}
			chaoticStone = value;
		}
	}

	public int ChaoticStoneGain
	{
		get
		{
			return Mathf.Max(chaoticStone - prevChaoticStone, 0);
		}
	}

	public int ChaoticStoneLoss
	{
		get
		{
			return Mathf.Max(prevChaoticStone - chaoticStone, 0);
		}
	}

	public void RestorePrevChaoticStone()
	{
		prevChaoticStone = chaoticStone;
	}

	public long TargetItemISN
	{
		get
		{
			return targetItemISN;
		}
		set
		{
			targetItemISN = value;
		}
	}

	/// <summary>
	/// Uses the user manager's live game-friend count when it is nonzero. For example, a live count
	/// of 0 with a login buddyCnt of 12 returns 12.
	/// </summary>
	public int BuddyCount
	{
		get
		{
			int gameFriendCount = Global.userMgr.GetGameFriendCount();
			if (gameFriendCount == 0)
			{
				return buddyCount;
			}
			return gameFriendCount;
		}
	}

	public long TutorialMainStep
	{
		get
		{
			return tutorialStep;
		}
		set
		{
			tutorialStep = value;
		}
	}

	public long TutorialPlayStep
	{
		get;
		set;
	}

	/// <summary>
	/// Also true when energy is above the maximum. Before any server values arrive, both fields are
	/// -1, so this reads true.
	/// </summary>
	public bool isEnergyMax
	{
		get
		{
			return EnergyMax <= Energy;
		}
	}

	/// <summary>
	/// Same prev-tracking rule as the other balances.
	/// </summary>
	public int FriendshipPoint
	{
		get
		{
			return friendPoint;
		}
		set
		{
			if (prevFriendPoint == -1)
			{
				prevFriendPoint = value;
			}
			else
			{
				prevFriendPoint = friendPoint;
			}
			friendPoint = value;
		}
	}

	public int FriendshipPointGain
	{
		get
		{
			return Mathf.Max(friendPoint - prevFriendPoint, 0);
		}
	}

	public int FriendshipPointLoss
	{
		get
		{
			return Mathf.Max(prevFriendPoint - friendPoint, 0);
		}
	}

	public void RestorePrevFriendshipPoint()
	{
		prevFriendPoint = friendPoint;
	}

	public int VillainSiegeFeverPoint
	{
		get
		{
			return villainSiegeFeverPoint;
		}
		set
		{
			villainSiegeFeverPoint = value;
		}
	}

	/// <summary>
	/// Forwards to deck.currentNo, which is the deck that the current-deck methods read from.
	/// </summary>
	public int currentDeckNo
	{
		get
		{
			return deck.currentNo;
		}
		set
		{
			deck.currentNo = value;
		}
	}

	public int MaxItemCount
	{
		get
		{
			return maxItemCount;
		}
		set
		{
			maxItemCount = value;
		}
	}

	public int DailyStageAttainment
	{
		get
		{
			return dailyStageAttainment;
		}
		set
		{
			dailyStageAttainment = value;
		}
	}

	/// <summary>
	/// True once the daily count reaches the constant maximum or goes past it.
	/// </summary>
	public bool FullDailyStageAttainment
	{
		get
		{
			return DailyStageAttainment >= Global.constant.DailyStageAttainmentMax;
		}
	}

	/// <summary>
	/// Counts the inventory entry of the ConsumableClearTicket type; 0 when no such item exists.
	/// </summary>
	public int clearTicketCount
	{
		get
		{
			MyItem item = inventory.GetItem(ITEM_TYPE.ConsumableClearTicket);
			return (item == null) ? 0 : item.itemCount;
		}
	}

	public long clearTicketIsn
	{
		get
		{
			MyItem item = inventory.GetItem(ITEM_TYPE.ConsumableClearTicket);
			return (item != null) ? item.isn : 0;
		}
	}

	public bool isDailyMissionEvent
	{
		get
		{
			return isDailyMissionEvent_;
		}
	}

	/// <summary>
	/// The server sends 8 to mark a daily-mission event. In that case the stored weekday comes from
	/// the local date, with Sunday as 1 through Saturday as 7, because DayOfWeek counts from 0. For
	/// example, a Wednesday stores 4.
	/// </summary>
	public int dayOfWeek
	{
		get
		{
			return dayOfWeek_;
		}
		set
		{
			isDailyMissionEvent_ = (value == 8);
			if (isDailyMissionEvent_)
			{
				dayOfWeek_ = (int)(DateTime.Today.DayOfWeek + 1);
			}
			else
			{
				dayOfWeek_ = value;
			}
		}
	}

	public IPlayerType GetPlayerType()
	{
		return IPlayerType.Me;
	}

	/// <summary>
	/// Resets only the mailbox notice lists, the heroes and the friend data; currencies, inventory
	/// and deck keep their values.
	/// </summary>
	public void Clear()
	{
		myMail.mailboxNoticeList.Clear();
		myMail.hiddenEventNoticeList.Clear();
		myHeroes.Clear();
		friendData.Clear();
	}

	/// <summary>
	/// Rebases every tracked balance, including PVP, antimatter and influence-war score, so all
	/// Gain and Loss values read 0 afterwards.
	/// </summary>
	public void RestoreAllPrevData()
	{
		myPVP.RestorePrevData();
		RestorePrevCash();
		RestorePrevChaoticStone();
		RestorePrevCoin();
		RestorePrevEnergy();
		RestorePrevFriendshipPoint();
		RestorePrevShieldExp();
		RestorePrevShieldLevel();
		shieldLabInfo.RestorePrevAntimatter();
		influenceWar.RestorePreScore();
	}

	/// <summary>
	/// Reads until the enclosing object ends and takes only Int or Long tokens from the readNotice
	/// array. The list is cleared first, so a response without readNotice leaves it empty.
	/// </summary>
	public void ParseClaimedNoticeList(JsonReader reader)
	{
		claimedNoticeList.Clear();
		while (reader.Read())
		{
			if (JsonUtil.IsObjectEndToken(reader))
			{
				break;
			}
			if (JsonUtil.IsPropertyName(reader, "readNotice"))
			{
				while (reader.Read())
				{
					if (JsonUtil.IsArrayEndToken(reader))
					{
						break;
					}
					if (reader.Token == JsonToken.Int || reader.Token == JsonToken.Long)
					{
						long noticeMailNo = JsonUtil.GetValueLong(reader);
						claimedNoticeList.Add(noticeMailNo);
					}
				}
			}
		}
	}

	public bool IsNoticeClaimed(long noticeMailNo)
	{
		foreach (long claimedNotice in claimedNoticeList)
		{
			if (claimedNotice == noticeMailNo)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Counts the heroes at or above the maximum grade. For example, with a RaidUnlockHeroCount of
	/// 3, owning two such heroes returns false.
	/// </summary>
	public bool GetPossibleHeroForRaid()
	{
		int maxGrade = Global.constant.MaxGrade;
		int count = myHeroes.Count;
		int maxGradeHeroCount = 0;
		for (int i = 0; i < count; i++)
		{
			if (myHeroes[i].Grade >= maxGrade)
			{
				maxGradeHeroCount++;
			}
		}
		if (maxGradeHeroCount >= Global.constant.RaidUnlockHeroCount)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Counts heroes that meet both the multi level limit and the multi grade limit. Unlike the
	/// next method, it ignores whether the hero's group was already used in chaotic multi play.
	/// </summary>
	public int GetTotalHeroCountForVillainSiegeMulti()
	{
		int multiLimitLevel = Global.constant.MultiLimitLevel;
		int multiLimitGrade = Global.constant.MultiLimitGrade;
		int count = myHeroes.Count;
		int heroCount = 0;
		for (int i = 0; i < count; i++)
		{
			if (myHeroes[i].Level >= multiLimitLevel && myHeroes[i].Grade >= multiLimitGrade)
			{
				heroCount++;
			}
		}
		return heroCount;
	}

	/// <summary>
	/// Same filter as GetTotalHeroCountForVillainSiegeMulti, but it also skips heroes whose group
	/// IsChaoticMultiUsedHero reports as used.
	/// </summary>
	public int GetAvailableHeroCountForVillainSiegeMulti()
	{
		int multiLimitLevel = Global.constant.MultiLimitLevel;
		int multiLimitGrade = Global.constant.MultiLimitGrade;
		int count = myHeroes.Count;
		int availableCount = 0;
		for (int i = 0; i < count; i++)
		{
			if (myHeroes[i].Level >= multiLimitLevel && myHeroes[i].Grade >= multiLimitGrade && !IsChaoticMultiUsedHero(myHeroes[i].HeroGroupId))
			{
				availableCount++;
			}
		}
		return availableCount;
	}

	/// <summary>
	/// Returns the first qualifying hero in myHeroes order, so the result depends on the last
	/// SortMyHeroes call; null when no hero qualifies.
	/// </summary>
	public MyHeroInfo GetFirstAvailableHeroInfoForVillainSiegeMulti()
	{
		int multiLimitLevel = Global.constant.MultiLimitLevel;
		int multiLimitGrade = Global.constant.MultiLimitGrade;
		int count = myHeroes.Count;
		for (int i = 0; i < count; i++)
		{
			if (myHeroes[i].Level >= multiLimitLevel && myHeroes[i].Grade >= multiLimitGrade && !IsChaoticMultiUsedHero(myHeroes[i].HeroGroupId))
			{
				return myHeroes[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first entry of the group. AddHero keeps one entry per group, but AddTutorialHero
	/// and AddTestHero append without that check.
	/// </summary>
	public MyHeroInfo GetHeroByGroupId(int heroGroupId)
	{
		int i = 0;
		for (int count = myHeroes.Count; i < count; i++)
		{
			if (myHeroes[i].HeroGroupId == heroGroupId)
			{
				return myHeroes[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Skips new-tier heroes. Without the flag only heroes of exactly grade evo match; with it
	/// every grade up to evo matches. For example, evo 3 with the flag returns grades 1, 2 and 3.
	/// </summary>
	public List<MyHeroInfo> GetHeroesWithEvolution(int evo, bool bEvolveAllAwakenGrade = false)
	{
		List<MyHeroInfo> list = new List<MyHeroInfo>();
		foreach (MyHeroInfo myHero in myHeroes)
		{
			if (myHero.IsNewTier)
			{
				continue;
			}
			if (bEvolveAllAwakenGrade)
			{
				if (myHero.Grade <= evo)
				{
					list.Add(myHero);
				}
			}
			else if (myHero.Grade == evo)
			{
				list.Add(myHero);
			}
		}
		return list;
	}

	/// <summary>
	/// Skips new-tier heroes and always needs at least minEvo grade. The awaken grade must equal
	/// awaken, or be at most awaken when the flag is set.
	/// </summary>
	public List<MyHeroInfo> GetHeroesWithAwaken(int awaken, int minEvo, bool bEvolveAllAwakenGrade = false)
	{
		List<MyHeroInfo> list = new List<MyHeroInfo>();
		foreach (MyHeroInfo myHero in myHeroes)
		{
			if (myHero.IsNewTier)
			{
				continue;
			}
			if (bEvolveAllAwakenGrade)
			{
				if (myHero.Grade >= minEvo && myHero.AwakenGrade <= awaken)
				{
					list.Add(myHero);
				}
			}
			else if (myHero.Grade >= minEvo && myHero.AwakenGrade == awaken)
			{
				list.Add(myHero);
			}
		}
		return list;
	}

	/// <summary>
	/// A hero always needs tier evolution enabled and its grade at the tier-one maximum. Unless
	/// ignoreConditionExceptGrade is set, it also needs maximum awaken grade, maximum level and
	/// maximum equipment level.
	/// </summary>
	public List<MyHeroInfo> GetHeroesWithTierEvolution(bool ignoreConditionExceptGrade = false)
	{
		List<MyHeroInfo> list = new List<MyHeroInfo>();
		if (myHeroes == null)
		{
			return list;
		}
		int i = 0;
		for (int count = myHeroes.Count; i < count; i++)
		{
			MyHeroInfo myHeroInfo = myHeroes[i];
			if (myHeroInfo == null)
			{
				continue;
			}
			if (!myHeroInfo.EnableTierEvolution() || !myHeroInfo.IsGradeMaxByTier1)
			{
				continue;
			}
			if (!ignoreConditionExceptGrade && (!myHeroInfo.IsAwakenGradeMax || !myHeroInfo.IsLevelMax || !myHeroInfo.IsMaxLevelEquipment()))
			{
				continue;
			}
			list.Add(myHeroInfo);
		}
		return list;
	}

	public bool HasHeroByGroupId(int heroGroupId)
	{
		MyHeroInfo heroByGroupId = GetHeroByGroupId(heroGroupId);
		return !(heroByGroupId == null);
	}

	/// <summary>
	/// Matches the exact HeroId, so an evolved hero with a new ID is not found under its old ID;
	/// GetHeroByGroupId matches across evolutions.
	/// </summary>
	public MyHeroInfo GetHero(int heroId)
	{
		int i = 0;
		for (int count = myHeroes.Count; i < count; i++)
		{
			if (myHeroes[i].HeroId == heroId)
			{
				return myHeroes[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns null for an index at or past the end of the list.
	/// </summary>
	public MyHeroInfo GetHeroAt(int index)
	{
		if (index < myHeroes.Count)
		{
			return myHeroes[index];
		}
		return null;
	}

	public int HeroCount()
	{
		if (myHeroes == null)
		{
			return 0;
		}
		return myHeroes.Count;
	}

	public int HeroCountFromMoreThanGrade(int grade)
	{
		int heroCount = 0;
		foreach (MyHeroInfo myHero in myHeroes)
		{
			if (myHero.Grade >= grade)
			{
				heroCount++;
			}
		}
		return heroCount;
	}

	/// <summary>
	/// Replaces the entry of the same group in place, so an evolved hero with a new HeroId
	/// overwrites its older form instead of being added twice. The group is marked as owned in both
	/// cases. The list is not re-sorted here.
	/// </summary>
	public void AddHero(MyHeroInfo hero)
	{
		if (hero == null)
		{
			return;
		}
		int i = 0;
		for (int count = myHeroes.Count; i < count; i++)
		{
			if (myHeroes[i].HeroGroupId == hero.HeroGroupId)
			{
				myHeroes[i] = hero;
				Global.heroList.AddOwn(hero.HeroGroupId);
				return;
			}
		}
		myHeroes.Add(hero);
		Global.heroList.AddOwn(hero.HeroGroupId);
	}

	/// <summary>
	/// Returns -1 when no current-deck slot holds the hero. Empty slots are skipped.
	/// </summary>
	public int GetCurrentDeckHeroSlot(int heroId)
	{
		int i = 0;
		for (int slotLength = deck.slotLength; i < slotLength; i++)
		{
			MyHeroInfo currentDeckHero = GetCurrentDeckHero(i);
			if (currentDeckHero == null)
			{
				continue;
			}
			if (currentDeckHero.HeroId == heroId)
			{
				return i;
			}
		}
		return -1;
	}

	public int GetDeckHeroId(int deckNo, int slot)
	{
		return deck.GetHeroId(deckNo, slot);
	}

	/// <summary>
	/// A slot ID of 0 means an empty slot. While dummy heroes are active, an ID that belongs to a
	/// displaced original hero resolves to that original, which myHeroes no longer contains; other
	/// IDs are looked up in myHeroes.
	/// </summary>
	public MyHeroInfo GetCurrentDeckHero(int slot = 0)
	{
		int currentHeroId = deck.GetCurrentHeroId(slot);
		if (currentHeroId == 0)
		{
			return null;
		}
		MyHeroInfo originHero = GetOriginHero(currentHeroId);
		if (originHero != null)
		{
			return originHero;
		}
		return GetHero(currentHeroId);
	}

	public int GetCurrentDeckCount()
	{
		if (deck == null)
		{
			return 0;
		}
		return deck.slotLength;
	}

	/// <summary>
	/// Empty slots are skipped, so the list can be shorter than slotLength and its positions need
	/// not match slot numbers.
	/// </summary>
	public List<PkHeroInfo> GetCurrentDeckPkHeroList()
	{
		List<PkHeroInfo> list = new List<PkHeroInfo>();
		int i = 0;
		for (int slotLength = deck.slotLength; i < slotLength; i++)
		{
			MyHeroInfo currentDeckHero = GetCurrentDeckHero(i);
			if (currentDeckHero != null)
			{
				list.Add(currentDeckHero.CreatePkHeroInfo());
			}
		}
		return list;
	}

	public List<BattleInfo> GetRevengeBattleList()
	{
		return revengeBattleList;
	}

	public bool IsEmptyCurrentDeck()
	{
		return deck.IsEmptyCurrent();
	}

	public bool IsFullCurrentDeck()
	{
		return deck.IsFullCurrent();
	}

	public void SetDeckHeroId(int deckNo, int slot, int heroId)
	{
		deck.SetHeroId(deckNo, slot, heroId);
	}

	/// <summary>
	/// Same as SetDeckHeroId.
	/// </summary>
	public void SetDeckHero(int deckNo, int slot, int heroId)
	{
		SetDeckHeroId(deckNo, slot, heroId);
	}

	public void SetCurrentDeckHeroId(int slot, int heroId)
	{
		deck.SetCurrentHeroId(slot, heroId);
	}

	public void LeaveDeckHero(int heroId)
	{
		deck.LeaveHero(heroId);
	}

	public List<MyHeroInfo> GetCurrentDeckList()
	{
		List<MyHeroInfo> list = new List<MyHeroInfo>();
		int i = 0;
		for (int slotLength = deck.slotLength; i < slotLength; i++)
		{
			MyHeroInfo currentDeckHero = GetCurrentDeckHero(i);
			if (currentDeckHero != null)
			{
				list.Add(currentDeckHero);
			}
		}
		return list;
	}

	/// <summary>
	/// The deck's current state decides which deck SetCurrentDeckHeroId writes to, so the state is
	/// switched to the target, every slot is zeroed, and the previous state is restored. A raid
	/// clear also empties the raid assist deck.
	/// </summary>
	public void ClearDeckWithState(Deck.STATE clearDeck)
	{
		Deck.STATE deckState = Global.me.GetDeckState();
		if (clearDeck != deckState)
		{
			Global.me.SetDeckState(clearDeck);
		}
		for (int i = 0; i < Global.me.deck.slotLength; i++)
		{
			Global.me.SetCurrentDeckHeroId(i, 0);
		}
		if (clearDeck != deckState)
		{
			Global.me.SetDeckState(deckState);
		}
		if (clearDeck == Deck.STATE.RAID)
		{
			deck.RaidAssist.ClearDeck();
		}
	}

	/// <summary>
	/// Records the coin balance before parsing. After the upgrade, the difference is logged as the
	/// cost; for example, 50,000 before and 38,000 after logs 12,000. Inventory changes from the
	/// item array, the parsed hero and a new representative hero are all applied before
	/// UpgradeHeroTier runs. Any exception is logged and the remaining steps are skipped.
	/// </summary>
	public void UpgradeHeroTierOK(string text)
	{
		int coin = Global.me.Coin;
		try
		{
			MyHeroInfo myHeroInfo = new MyHeroInfo();
			List<MyItem> list = new List<MyItem>();
			JsonReader jsonReader = new JsonReader(text);
			while (jsonReader.Read())
			{
				if (jsonReader.Token != JsonToken.PropertyName)
				{
					continue;
				}
				string propertyName = JsonUtil.GetPropertyName(jsonReader);
				if (propertyName.Equals("item"))
				{
					long isn = 0L;
					int qty = 0;
					while (jsonReader.Read())
					{
						if (JsonUtil.IsArrayEndToken(jsonReader))
						{
							break;
						}
						// isn and qty are reset at the start of each item object, so a field that
						// is missing in one object cannot carry over from the one before it.
						if (jsonReader.Token == JsonToken.ObjectStart)
						{
							isn = 0L;
							qty = 0;
						}
						else if (jsonReader.Token == JsonToken.ObjectEnd)
						{
							// An object is applied only when it carried a positive isn; the
							// resulting items are collected for the tier-up log.
							if (isn > 0)
							{
								MyItem newData = null;
								Global.me.inventory.UpdateItemCount(isn, qty, out newData);
								if (newData != null)
								{
									list.Add(newData);
								}
							}
						}
						else if (jsonReader.Token == JsonToken.PropertyName)
						{
							if (JsonUtil.IsPropertyName(jsonReader, "isn"))
							{
								isn = JsonUtil.GetValueLong(jsonReader);
							}
							else if (JsonUtil.IsPropertyName(jsonReader, "qty"))
							{
								qty = JsonUtil.GetValueInt(jsonReader);
							}
						}
					}
				}
				else if (propertyName.Equals("hero"))
				{
					// Stops at a null hero value or at the hero object's end, while
					// LoadPropertyJson reads each property in between.
					while (jsonReader.Read())
					{
						if (JsonUtil.IsValueNull(jsonReader))
						{
							break;
						}
						if (jsonReader.Token == JsonToken.ObjectEnd)
						{
							break;
						}
						if (jsonReader.Token == JsonToken.PropertyName)
						{
							myHeroInfo.LoadPropertyJson(jsonReader);
						}
					}
				}
				else if (propertyName.Equals("repHeroId"))
				{
					Global.me.mainHeroId = JsonUtil.GetValueInt(jsonReader);
				}
			}
			HeroData oldHero = null;
			HeroData newHero = null;
			MyHeroInfo upgradedHero = Global.me.UpgradeHeroTier(myHeroInfo, out oldHero, out newHero);
			if (upgradedHero != null)
			{
				if (Global.constant.ChatNoticeHeroTierUp == 1)
				{
					ChatSystem.SendHeroLinkChat(CHAT_TYPE.HERO_TIER_UP, upgradedHero.HeroId, 0, 0, CHAT_SERVER_TYPE.LOBBY);
				}
				int cost = coin - Global.me.Coin;
				Global.nmlog.CharacterTierUp(oldHero, newHero, list, cost);
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("[E] BeyondOk exception:" + ex.ToString(), LogFilter.NETWORK);
			Debug.LogException(ex);
		}
	}

	/// <summary>
	/// The response is flat. Every property other than itemQty, isn and repHeroId is passed by name
	/// to the new hero's loader. The consumed item is updated with the single isn and qty pair,
	/// TierEvolution copies the result onto the owned hero, and the tier-up log records a coin cost
	/// of 0.
	/// </summary>
	public void OnTicketTierEvolutionOk(string text, out MyHeroInfo newHeroInfo)
	{
		newHeroInfo = new MyHeroInfo();
		try
		{
			List<MyItem> list = new List<MyItem>();
			long isn = 0L;
			int qty = 0;
			JsonReader jsonReader = new JsonReader(text);
			while (jsonReader.Read())
			{
				if (jsonReader.Token != JsonToken.PropertyName)
				{
					continue;
				}
				string propertyName = JsonUtil.GetPropertyName(jsonReader);
				if (propertyName.Equals("itemQty"))
				{
					qty = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("isn"))
				{
					isn = JsonUtil.GetValueLong(jsonReader);
				}
				else if (propertyName.Equals("repHeroId"))
				{
					Global.me.mainHeroId = JsonUtil.GetValueInt(jsonReader);
				}
				else
				{
					newHeroInfo.LoadPropertyJson(jsonReader, propertyName);
				}
			}
			MyItem newData = null;
			Global.me.inventory.UpdateItemCount(isn, qty, out newData);
			if (newData != null)
			{
				list.Add(newData);
			}
			HeroData oldHero = null;
			HeroData newHero = null;
			Global.me.TierEvolution(newHeroInfo, out oldHero, out newHero);
			Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED, "isn", newData.isn, "itemtype", newData.itemType));
			if (Global.constant.ChatNoticeHeroTierUp == 1)
			{
				ChatSystem.SendHeroLinkChat(CHAT_TYPE.HERO_TIER_UP, newHeroInfo.HeroId, 0, 0, CHAT_SERVER_TYPE.LOBBY);
			}
			Global.nmlog.CharacterTierUp(oldHero, newHero, list, 0);
		}
		catch (Exception ex)
		{
			Debug.LogError("[E] OnTierEvolutionOk exception:" + ex.ToString(), LogFilter.NETWORK);
			Debug.LogException(ex);
		}
	}

	/// <summary>
	/// Collects the evolution fields first. Evolution then updates the owned hero before the
	/// material item count changes. The chat broadcast and the log run only when the hero was
	/// found, and the broadcast only when its new grade reaches the EVOLVE threshold.
	/// </summary>
	public void OnEvolutionOk(string text, out MyHeroInfo newHeroInfo)
	{
		newHeroInfo = null;
		try
		{
			long isn = 0L;
			int qty = 0;
			int maxLevel = 0;
			int heroId = 0;
			string mySkills = string.Empty;
			JsonReader jsonReader = new JsonReader(text);
			while (jsonReader.Read())
			{
				if (jsonReader.Token != JsonToken.PropertyName)
				{
					continue;
				}
				string propertyName = JsonUtil.GetPropertyName(jsonReader);
				if (propertyName.Equals("isn"))
				{
					isn = JsonUtil.GetValueLong(jsonReader);
				}
				else if (propertyName.Equals("qty"))
				{
					qty = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("id"))
				{
					heroId = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("mLv"))
				{
					maxLevel = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("skill"))
				{
					mySkills = JsonUtil.GetValue(jsonReader);
				}
			}
			HeroData oldHero = null;
			HeroData newHero = null;
			newHeroInfo = Global.me.Evolution(heroId, maxLevel, mySkills, out oldHero, out newHero);
			MyItem newData = null;
			Global.me.inventory.UpdateItemCount(isn, qty, out newData);
			Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED, "isn", isn, "itemtype", newData.itemType));
			if (newHeroInfo != null)
			{
				if (newHeroInfo.Grade >= Global.constant.GetBroadCastHeroGrade(CHAT_TYPE.EVOLVE))
				{
					ChatSystem.SendHeroLinkChat(CHAT_TYPE.EVOLVE, newHeroInfo.HeroId, 0, 0, CHAT_SERVER_TYPE.LOBBY);
				}
				Global.nmlog.CharacterEvo(oldHero, newHero, newData);
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("[E] BeyondOk exception:" + ex.ToString(), LogFilter.NETWORK);
			Debug.LogException(ex);
		}
	}

	/// <summary>
	/// Finds the owned hero through the group of the new ID, because the owned entry still has its
	/// pre-evolution HeroId. The old HeroData is captured before the change so decks holding the
	/// old ID can be moved to the new one, and team buffs are recomputed only if that group is in
	/// the current deck. Logs an error and returns null when the hero is not owned.
	/// </summary>
	public MyHeroInfo Evolution(int evoluteHeroId, int maxLevel, string mySkills, out HeroData oldHero, out HeroData newHero)
	{
		oldHero = null;
		newHero = null;
		MyHeroInfo myHeroInfo = GetHeroByGroupId(HeroData.ComputeHeroGroupId(evoluteHeroId));
		if (myHeroInfo == null)
		{
			UnityEngine.Debug.LogError("[E] Evolution evoluteHero doesn't exist > evoluteHeroId:" + evoluteHeroId);
			return null;
		}
		oldHero = myHeroInfo.Data;
		myHeroInfo.Evolution(evoluteHeroId);
		newHero = myHeroInfo.Data;
		myHeroInfo.LevelMax = maxLevel;
		myHeroInfo.LoadSkillString(mySkills);
		ChangeHeroDeck(oldHero.heroId, myHeroInfo.HeroId);
		LobbyPreviewManager.PreviewHeroId = myHeroInfo.HeroId;
		if (IsCurrentDeckHeroGroup(myHeroInfo.HeroGroupId))
		{
			UpdateTeamBuff();
		}
		return myHeroInfo;
	}

	/// <summary>
	/// Works like Evolution, but the level cap and skill list come from the hero parsed from the
	/// response instead of separate fields.
	/// </summary>
	public MyHeroInfo UpgradeHeroTier(MyHeroInfo newHeroInfo, out HeroData oldHero, out HeroData newHero)
	{
		oldHero = null;
		newHero = null;
		int heroId = newHeroInfo.HeroId;
		MyHeroInfo myHeroInfo = GetHeroByGroupId(HeroData.ComputeHeroGroupId(heroId));
		if (myHeroInfo == null)
		{
			UnityEngine.Debug.LogError("[E] Evolution evoluteHero doesn't exist > evoluteHeroId:" + heroId);
			return null;
		}
		oldHero = myHeroInfo.Data;
		myHeroInfo.Evolution(heroId);
		newHero = myHeroInfo.Data;
		myHeroInfo.LevelMax = newHeroInfo.LevelMax;
		myHeroInfo.SetSkillList(newHeroInfo.mySkillList_);
		ChangeHeroDeck(oldHero.heroId, myHeroInfo.HeroId);
		LobbyPreviewManager.PreviewHeroId = myHeroInfo.HeroId;
		if (IsCurrentDeckHeroGroup(myHeroInfo.HeroGroupId))
		{
			UpdateTeamBuff();
		}
		return myHeroInfo;
	}

	/// <summary>
	/// Copies the parsed hero's level, awaken grade, experience, level cap, skills and
	/// best-condition state onto the owned entry. Equipment slots are then walked from 0 until
	/// GetItemTypeForWearWithEquipSlot returns None. A slot that has no equipment in the response
	/// keeps the owned hero's current equipment.
	/// </summary>
	public void TierEvolution(MyHeroInfo newHeroInfo, out HeroData oldHero, out HeroData newHero)
	{
		oldHero = null;
		newHero = null;
		int heroId = newHeroInfo.HeroId;
		MyHeroInfo myHeroInfo = GetHeroByGroupId(HeroData.ComputeHeroGroupId(heroId));
		if (myHeroInfo == null)
		{
			UnityEngine.Debug.LogError("[E] Evolution evoluteHero doesn't exist > evoluteHeroId:" + heroId);
			return;
		}
		oldHero = myHeroInfo.Data;
		myHeroInfo.Evolution(heroId);
		newHero = myHeroInfo.Data;
		myHeroInfo.Level = newHeroInfo.Level;
		myHeroInfo.AwakenGrade = newHeroInfo.AwakenGrade;
		myHeroInfo.Exp = newHeroInfo.Exp;
		myHeroInfo.LevelMax = newHeroInfo.LevelMax;
		myHeroInfo.SetSkillList(newHeroInfo.mySkillList_);
		newHeroInfo.bestConditionTimer.CopyTo(ref myHeroInfo.bestConditionTimer);
		myHeroInfo.bestConditionUseCount = newHeroInfo.bestConditionUseCount;
		int i = 0;
		while (true)
		{
			ITEM_TYPE itemTypeForWearWithEquipSlot = newHeroInfo.GetItemTypeForWearWithEquipSlot(i);
			if (itemTypeForWearWithEquipSlot == ITEM_TYPE.None)
			{
				break;
			}
			EquipmentInfo equipmentForWearWithEquipSlot = newHeroInfo.GetEquipmentForWearWithEquipSlot(i);
			if (equipmentForWearWithEquipSlot != null)
			{
				myHeroInfo.SetEquipmentInfo(i, equipmentForWearWithEquipSlot);
			}
			i++;
		}
		ChangeHeroDeck(oldHero.heroId, myHeroInfo.HeroId);
		LobbyPreviewManager.PreviewHeroId = myHeroInfo.HeroId;
		if (IsCurrentDeckHeroGroup(myHeroInfo.HeroGroupId))
		{
			UpdateTeamBuff();
		}
	}

	/// <summary>
	/// The main material is read under either mISN/isn and mQty/qty, and a second material under
	/// aISN/aQty. Each material updates the inventory only when its isn is positive. The previous
	/// awaken grade is kept before it is overwritten so the log can show the change.
	/// </summary>
	public void OnAwakenOk(string text, out MyHeroInfo newHeroInfo)
	{
		newHeroInfo = null;
		try
		{
			int heroId = 0;
			long isn = 0L;
			long secondIsn = 0L;
			int qty = 0;
			int secondQty = 0;
			int awakenGrade = 0;
			JsonReader jsonReader = new JsonReader(text);
			while (jsonReader.Read())
			{
				if (jsonReader.Token != JsonToken.PropertyName)
				{
					continue;
				}
				string propertyName = JsonUtil.GetPropertyName(jsonReader);
				if (propertyName.Equals("id"))
				{
					heroId = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("mISN") || propertyName.Equals("isn"))
				{
					isn = JsonUtil.GetValueLong(jsonReader);
				}
				else if (propertyName.Equals("mQty") || propertyName.Equals("qty"))
				{
					qty = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("aISN"))
				{
					secondIsn = JsonUtil.GetValueLong(jsonReader);
				}
				else if (propertyName.Equals("aQty"))
				{
					secondQty = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("aLv"))
				{
					awakenGrade = JsonUtil.GetValueInt(jsonReader);
				}
			}
			List<MyItem> list = new List<MyItem>();
			MyItem newData = null;
			MyItem newData2 = null;
			if (isn > 0)
			{
				Global.me.inventory.UpdateItemCount(isn, qty, out newData);
				Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED, "isn", isn, "itemtype", newData.itemType));
			}
			if (secondIsn > 0)
			{
				Global.me.inventory.UpdateItemCount(secondIsn, secondQty, out newData2);
				Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED, "isn", secondIsn, "itemtype", newData2.itemType));
			}
			if (newData != null)
			{
				list.Add(newData);
			}
			if (newData2 != null)
			{
				list.Add(newData2);
			}
			newHeroInfo = Global.me.GetHero(heroId);
			int prevAwakenGrade = 0;
			if (newHeroInfo != null)
			{
				prevAwakenGrade = newHeroInfo.AwakenGrade;
				newHeroInfo.AwakenGrade = awakenGrade;
			}
			if (newHeroInfo.AwakenGrade >= Global.constant.GetBroadCastHeroGrade(CHAT_TYPE.AWAKEN))
			{
				ChatSystem.SendHeroLinkChat(CHAT_TYPE.AWAKEN, heroId, 0, 0, CHAT_SERVER_TYPE.LOBBY);
			}
			Global.nmlog.CharacterAwake(newHeroInfo.Data, prevAwakenGrade, awakenGrade, list);
		}
		catch (Exception ex)
		{
			Debug.LogError("[E] BeyondOk exception:" + ex.ToString(), LogFilter.NETWORK);
			Debug.LogException(ex);
		}
	}

	/// <summary>
	/// Convenience overload that discards the before and after lists.
	/// </summary>
	public void UpdateInfoJson(JsonReader reader)
	{
		List<MyHeroInfo> before = null;
		List<MyHeroInfo> after = null;
		UpdateInfoJson(reader, ref before, ref after);
	}

	/// <summary>
	/// Reads an array of hero objects. For each owned hero, a snapshot pair is added when addAll is
	/// set, when the level-play data marks the hero as changed while in game, or when level or
	/// experience differ outside the game. The lists are created only on the first pair, so they
	/// stay null when nothing changed. Every parsed hero, owned or new, is then stored through
	/// AddHero.
	/// </summary>
	public void UpdateInfoJson(JsonReader reader, ref List<MyHeroInfo> before, ref List<MyHeroInfo> after, bool addAll = false)
	{
		MyHeroInfo myHeroInfo = null;
		while (reader.Read())
		{
			if (JsonUtil.IsValueNull(reader))
			{
				break;
			}
			if (reader.Token == JsonToken.ArrayEnd)
			{
				break;
			}
			if (reader.Token == JsonToken.ObjectStart)
			{
				myHeroInfo = new MyHeroInfo();
			}
			else if (reader.Token == JsonToken.ObjectEnd)
			{
				MyHeroInfo hero = GetHero(myHeroInfo.HeroId);
				if (hero != null)
				{
					bool addToLists = addAll;
					if (!addToLists)
					{
						if (CommonUtil.IsInGame())
						{
							if (LevelPlayData.IsHeroModified(myHeroInfo))
							{
								addToLists = true;
								// In game, the owned hero first takes its level and experience
								// from the level-play record, so the before snapshot shows
								// progress made in the stage rather than the older stored values.
								LevelHero levelHero = LevelPlayData.GetLevelHero(myHeroInfo.HeroId);
								if (levelHero != null)
								{
									hero.Level = levelHero.Level;
									hero.Exp = levelHero.Exp;
								}
							}
						}
						else
						{
							addToLists = (hero.Exp != myHeroInfo.Exp || hero.Level != myHeroInfo.Level);
						}
					}
					if (addToLists)
					{
						if (before == null)
						{
							before = new List<MyHeroInfo>();
						}
						if (after == null)
						{
							after = new List<MyHeroInfo>();
						}
						before.Add(hero.Copy(true, true, false));
						after.Add(myHeroInfo.Copy(true, true, false));
					}
				}
				AddHero(myHeroInfo);
			}
			else if (reader.Token == JsonToken.PropertyName)
			{
				myHeroInfo.LoadPropertyJson(reader);
			}
		}
	}

	/// <summary>
	/// Parses a single hero object from a JSON string.
	/// </summary>
	public int AddNewHeroJson(string text)
	{
		JsonReader reader = new JsonReader(text);
		return AddNewHeroJson(reader);
	}

	/// <summary>
	/// Same as the two-argument overload, but the parsed hero ID is not returned through an out
	/// value.
	/// </summary>
	public int AddNewHeroJson(JsonReader reader)
	{
		int heroId = 0;
		return AddNewHeroJson(reader, out heroId);
	}

	/// <summary>
	/// Counts object depth so reading ends when the object it entered closes. A hero whose HeroId
	/// is still 0 after parsing is not added, and 0 is returned; otherwise the hero is stored
	/// through AddHero and the list is re-sorted.
	/// </summary>
	public int AddNewHeroJson(JsonReader reader, out int heroId)
	{
		MyHeroInfo myHeroInfo = new MyHeroInfo();
		int depth = 0;
		heroId = 0;
		while (reader.Read())
		{
			if (JsonUtil.IsObjectStartToken(reader))
			{
				depth++;
			}
			else if (JsonUtil.IsObjectEndToken(reader))
			{
				depth--;
				if (depth == 0)
				{
					break;
				}
			}
			else if (reader.Token != JsonToken.PropertyName)
			{
				continue;
			}
			myHeroInfo.LoadPropertyJson(reader);
		}
		if (myHeroInfo.HeroId != 0)
		{
			AddHero(myHeroInfo);
			SortMyHeroes();
		}
		return myHeroInfo.HeroId;
	}

	/// <summary>
	/// Reads an array of hero objects and stops at the closing bracket at depth 0. Objects without
	/// a HeroId are skipped. The list is sorted once at the end, and the returned list holds only
	/// the heroes that were added. GetPrevHeroList walks the same shape.
	/// </summary>
	public List<MyHeroInfo> AddNewHeroListJson(JsonReader reader)
	{
		List<MyHeroInfo> list = new List<MyHeroInfo>();
		MyHeroInfo myHeroInfo = null;
		int depth = 0;
		while (reader.Read())
		{
			if (JsonUtil.IsArrayEndToken(reader) && depth == 0)
			{
				break;
			}
			if (JsonUtil.IsObjectEndToken(reader))
			{
				depth--;
				if (myHeroInfo.HeroId != 0)
				{
					AddHero(myHeroInfo);
					list.Add(myHeroInfo);
				}
			}
			else if (JsonUtil.IsObjectStartToken(reader))
			{
				depth++;
				myHeroInfo = new MyHeroInfo();
			}
			else if (JsonUtil.IsPropertyToken(reader))
			{
				myHeroInfo.LoadPropertyJson(reader);
			}
		}
		SortMyHeroes();
		return list;
	}

	/// <summary>
	/// Appends without the group check that AddHero does, and places the hero directly in the given
	/// slot of the current deck.
	/// </summary>
	public void AddTutorialHero(int slot, int heroId, int level, int awaken = 0)
	{
		MyHeroInfo item = MyHeroInfo.Create(heroId, level, awaken);
		myHeroes.Add(item);
		deck.SetCurrentHeroId(slot, heroId);
	}

	/// <summary>
	/// Returns null when no HeroData matches the group, grade, costume and tier. clearDeck wipes
	/// all heroes and decks first. The hero goes into the main deck or into the raid assist slot,
	/// and a positive costumeId is both granted and equipped.
	/// </summary>
	public MyHeroInfo AddTestHero(int slot, int heroGroupId, int grade, int level, int awaken = 0, TIER tier = TIER.ONE, int costumeId = 0, bool clearDeck = false, Deck.DeckGroup deckGroup = Deck.DeckGroup.MainDeck)
	{
		HeroData heroData = Global.db.FindHeroData(heroGroupId, grade, costumeId, tier);
		if (heroData == null)
		{
			return null;
		}
		MyHeroInfo myHeroInfo = MyHeroInfo.Create(heroData.heroId, level, awaken);
		if (clearDeck)
		{
			myHeroes.Clear();
			deck.Clear();
		}
		myHeroes.Add(myHeroInfo);
		switch (deckGroup)
		{
		case Deck.DeckGroup.MainDeck:
			deck.Add(heroData.heroId);
			break;
		case Deck.DeckGroup.Assist:
			deck.RaidAssist.SetHero(slot, heroData.heroId);
			break;
		}
		if (0 < costumeId)
		{
			Global.me.myCostume.AddCostumeId(heroData.HeroGroupId, costumeId);
			Global.me.myCostume.TestEquip(heroData.HeroGroupId, costumeId);
		}
		return myHeroInfo;
	}

	/// <summary>
	/// Searches the displaced originals, the dictionary values, skipping the null values recorded
	/// for groups that were not owned.
	/// </summary>
	public MyHeroInfo GetOriginHero(int heroId)
	{
		using (Dictionary<MyHeroInfo, MyHeroInfo>.Enumerator enumerator = dummyHeros.GetEnumerator())
		{
			MyHeroInfo originHero;
			while (enumerator.MoveNext())
			{
				originHero = enumerator.Current.Value;
				if (originHero != null && originHero.HeroId == heroId)
				{
					return originHero;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Searches the dummy heroes themselves, the dictionary keys.
	/// </summary>
	public MyHeroInfo GetDummyHero(int heroId)
	{
		using (Dictionary<MyHeroInfo, MyHeroInfo>.Enumerator enumerator = dummyHeros.GetEnumerator())
		{
			MyHeroInfo dummyHero;
			while (enumerator.MoveNext())
			{
				dummyHero = enumerator.Current.Key;
				if (dummyHero.HeroId == heroId)
				{
					return dummyHero;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the existing dummy for the same heroId, so repeated calls insert only one. An owned
	/// hero of the same group is taken out of myHeroes and remembered; if the group was not owned,
	/// it is marked as owned for now. RevertDummyHero undoes both.
	/// </summary>
	public MyHeroInfo AddDummyHero(int heroId, int awaken, int level)
	{
		MyHeroInfo dummyHero = GetDummyHero(heroId);
		if (dummyHero != null)
		{
			return dummyHero;
		}
		dummyHero = MyHeroInfo.Create(heroId, level, awaken);
		dummyHero.InitEquip(dummyHero.HeroGroupId);
		MyHeroInfo heroByGroupId = GetHeroByGroupId(dummyHero.HeroGroupId);
		if (heroByGroupId != null)
		{
			myHeroes.Remove(heroByGroupId);
		}
		else
		{
			Global.heroList.UpdateOwn(dummyHero.HeroGroupId, true);
		}
		myHeroes.Add(dummyHero);
		dummyHeros.Add(dummyHero, heroByGroupId);
		return dummyHero;
	}

	/// <summary>
	/// Each dummy is removed. Its original is re-added at the end of myHeroes, or, when there was
	/// none, its group is marked as not owned again. The list is not re-sorted, so originals can
	/// change position.
	/// </summary>
	public void RevertDummyHero()
	{
		if (dummyHeros.Count == 0)
		{
			return;
		}
		using (Dictionary<MyHeroInfo, MyHeroInfo>.Enumerator enumerator = dummyHeros.GetEnumerator())
		{
			MyHeroInfo dummyHero;
			MyHeroInfo originHero;
			while (enumerator.MoveNext())
			{
				dummyHero = enumerator.Current.Key;
				originHero = enumerator.Current.Value;
				myHeroes.Remove(dummyHero);
				if (originHero != null)
				{
					myHeroes.Add(originHero);
				}
				else
				{
					Global.heroList.UpdateOwn(dummyHero.HeroGroupId, false);
				}
			}
		}
		dummyHeros.Clear();
	}

	public void ClearTestHeroes()
	{
		myHeroes.Clear();
		deck.Clear();
	}

	public void ClearDeck(int deckNo)
	{
		deck.Clear(deckNo);
	}

	public Deck.STATE GetDeckState()
	{
		return deck.State;
	}

	public void SetDeckState(Deck.STATE state, bool isClear = false)
	{
		deck.SetState(state, isClear);
	}

	/// <summary>
	/// Uses each hero's classType value as an index into four counters. Heroes without HeroData are
	/// skipped.
	/// </summary>
	public void CountingHeroClass(out int[] classCount)
	{
		classCount = new int[4];
		int i = 0;
		for (int count = myHeroes.Count; i < count; i++)
		{
			if (myHeroes[i].Data != null)
			{
				classCount[(int)myHeroes[i].Data.classType]++;
			}
		}
	}

	/// <summary>
	/// Applies an item update and discards the returned details.
	/// </summary>
	public void UpdateItemJson(string text)
	{
		long itemISN;
		ITEM_TYPE itemType;
		int itemId;
		int itemQty;
		UpdateItemJson(text, out itemISN, out itemType, out itemId, out itemQty);
	}

	/// <summary>
	/// Accepts either itemISN or isn as the key, and itemQty as the new count. The out quantity is
	/// the old count minus the new one; for example, 10 before and 7 after gives 3. If the item is
	/// not in the inventory, the ID and type keep their defaults but the count update still runs.
	/// ITEM_CHANGED is dispatched in every case.
	/// </summary>
	public void UpdateItemJson(string text, out long itemISN, out ITEM_TYPE itemType, out int itemId, out int itemQty)
	{
		itemId = 0;
		itemISN = 0L;
		itemQty = 0;
		int newCount = 0;
		JsonReader jsonReader = new JsonReader(text);
		while (jsonReader.Read())
		{
			if (jsonReader.Token != JsonToken.PropertyName)
			{
				continue;
			}
			string propertyName = JsonUtil.GetPropertyName(jsonReader);
			if (propertyName.Equals("itemISN"))
			{
				itemISN = JsonUtil.GetValueLong(jsonReader);
			}
			else if (propertyName.Equals("isn"))
			{
				itemISN = JsonUtil.GetValueLong(jsonReader);
			}
			else if (propertyName.Equals("itemQty"))
			{
				newCount = JsonUtil.GetValueInt(jsonReader);
			}
		}
		itemType = ITEM_TYPE.None;
		if (itemISN != 0)
		{
			MyItem item = Global.me.inventory.GetItem(itemISN);
			if (item != null)
			{
				itemId = item.itemId;
				itemType = item.itemType;
				itemQty = item.itemCount - newCount;
			}
			Global.me.inventory.UpdateItemCount(itemISN, newCount);
		}
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED, "isn", itemISN, "itemtype", itemType));
	}

	public void UpdateItemListJson(string text)
	{
		List<MyItem> changedItemList = new List<MyItem>();
		UpdateItemListJson(text, ref changedItemList);
	}

	/// <summary>
	/// Handles two response shapes: an item array, where each object is appended at its end, or
	/// item fields placed at the top level. myItem is set to null at the end of the array so that
	/// later properties are not merged into the last item and the final check does not append it
	/// again. Every collected item is then applied through inventory.UpdateItem.
	/// </summary>
	public void UpdateItemListJson(string text, ref List<MyItem> changedItemList)
	{
		MyItem myItem = new MyItem();
		JsonReader jsonReader = new JsonReader(text);
		while (jsonReader.Read())
		{
			if (jsonReader.Token != JsonToken.PropertyName)
			{
				continue;
			}
			string propertyName = JsonUtil.GetPropertyName(jsonReader);
			if (propertyName.Equals("item"))
			{
				while (jsonReader.Read())
				{
					if (JsonUtil.IsArrayEndToken(jsonReader))
					{
						myItem = null;
						break;
					}
					if (JsonUtil.IsObjectStartToken(jsonReader))
					{
						myItem = new MyItem();
					}
					else if (JsonUtil.IsObjectEndToken(jsonReader))
					{
						changedItemList.Add(myItem);
					}
					else if (JsonUtil.IsPropertyToken(jsonReader))
					{
						myItem.LoadJson(jsonReader);
					}
				}
			}
			else if (myItem != null)
			{
				myItem.LoadJson(jsonReader);
			}
		}
		if (myItem != null && myItem.isn != 0)
		{
			changedItemList.Add(myItem);
		}
		int i = 0;
		for (int count = changedItemList.Count; i < count; i++)
		{
			MyItem mItemInfo = changedItemList[i];
			Global.me.inventory.UpdateItem(ref mItemInfo);
		}
	}

	/// <summary>
	/// Every property in the response is loaded into the caller's item. The inventory entry is
	/// removed and ITEM_CHANGED is dispatched only when an isn was present.
	/// </summary>
	public void RemoveItemListJson(string text, ref MyItem removedItem)
	{
		JsonReader jsonReader = new JsonReader(text);
		while (jsonReader.Read())
		{
			if (jsonReader.Token == JsonToken.PropertyName)
			{
				removedItem.LoadJson(jsonReader);
			}
		}
		if (removedItem.isn != 0)
		{
			Global.me.inventory.RemoveItem(removedItem.isn);
			Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED, "isn", removedItem.isn, "itemtype", removedItem.itemType));
		}
	}

	/// <summary>
	/// Team buffs depend on the deck contents, so they are recomputed after every deck reload.
	/// </summary>
	public void LoadDeckList(JsonReader reader)
	{
		deck.LoadList(reader);
		UpdateTeamBuff();
	}

	/// <summary>
	/// Skipped until the database is loaded. Only the first three current-deck slots count toward
	/// set buffs.
	/// </summary>
	public void UpdateTeamBuff()
	{
		if (Global.db.loaded)
		{
			TeamSetBuff.CollectTeamBuff(ref teamBuffList, GetCurrentDeckHero(0), GetCurrentDeckHero(1), GetCurrentDeckHero(2));
		}
	}

	public int GetCurrentDeckHeroId(int slot)
	{
		return deck.GetCurrentHeroId(slot);
	}

	/// <summary>
	/// Returns 0 for an empty slot or an ID that myHeroes does not contain. It looks only in
	/// myHeroes, not in the displaced originals that GetCurrentDeckHero also checks.
	/// </summary>
	public int GetCurrentDeckHeroGroupId(int slot)
	{
		int currentDeckHeroId = GetCurrentDeckHeroId(slot);
		if (currentDeckHeroId <= 0)
		{
			return 0;
		}
		MyHeroInfo hero = GetHero(currentDeckHeroId);
		if (hero == null)
		{
			return 0;
		}
		return hero.HeroGroupId;
	}

	public bool IsCurrentDeckHero(int heroId)
	{
		return deck.IsCurrentHero(heroId);
	}

	public bool IsCurrentDeckHeroGroup(int heroGroupId)
	{
		return deck.IsCurrentHeroGroup(heroGroupId);
	}

	/// <summary>
	/// The Conditional attribute removes calls to Test from builds that do not define UNITY_EDITOR.
	/// It seeds three level 1 to 29 heroes of groups 1 to 3, because Random.Range excludes the int
	/// upper bound.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void Test()
	{
		Global.db.LoadDB();
		AddTestHero(0, 1, 1, UnityEngine.Random.Range(1, 30));
		AddTestHero(1, 2, 1, UnityEngine.Random.Range(1, 30));
		AddTestHero(2, 3, 1, UnityEngine.Random.Range(1, 30));
		if (inventory.myItems.Count == 0)
		{
			// Only when the inventory is empty, two copies of each Iso item are added. The isn
			// values run upward from 1, and enchant levels cycle from 1 to MaxEquipmentRank; with
			// a rank of 5 they go 1, 2, 3, 4, 5, 1 and so on.
			long lastIsn = 0L;
			int itemDataCount = 0;
			int enchantLevel = 0;
			List<ItemData> list = new List<ItemData>();
			Global.db.GetItemDataList(ref list, ITEM_TYPE.IsoStart, ITEM_TYPE.IsoEnd);
			for (int i = 0; i < list.Count; i++)
			{
				for (int j = 0; j < 2; j++)
				{
					MyItem myItem = new MyItem(string.Empty);
					myItem.itemCount = 1;
					myItem.itemId = list[i].itemID;
					myItem.itemType = list[i].itemType;
					myItem.isn = lastIsn + 1;
					lastIsn++;
					myItem.equipped = false;
					myItem.EnchantLv = enchantLevel + 1;
					enchantLevel = enchantLevel + 1;
					if (enchantLevel == Global.constant.MaxEquipmentRank)
					{
						enchantLevel = 0;
					}
					inventory.AddItem(myItem);
				}
				itemDataCount++;
			}
		}
		int i2 = 0;
		// Equips deck heroes that have no equipment and stops at the first empty slot.
		for (int slotLength = deck.slotLength; i2 < slotLength; i2++)
		{
			MyHeroInfo currentDeckHero = GetCurrentDeckHero(i2);
			if (currentDeckHero == null)
			{
				break;
			}
			if (currentDeckHero.equipments.Count == 0)
			{
				int equipCostumeId = myCostume.GetEquipCostumeId(currentDeckHero.HeroGroupId);
				currentDeckHero.SetEquip(currentDeckHero.HeroGroupId, equipCostumeId);
			}
		}
	}

	public void LoadMission(JsonReader reader)
	{
		MyMission.LoadJson(reader, ref myMissions);
	}

	public MyMission FindMission(int id)
	{
		return myMissions.Find((MyMission mission) => mission.id == id);
	}

	public MyMission FindMissionWithCategoryId(MISSION_CATEGORY cate)
	{
		return myMissions.Find((MyMission mission) => mission.categoryId == cate);
	}

	/// <summary>
	/// The index advances only when nothing was removed, so neighbouring entries of the same
	/// category are not skipped after a RemoveAt.
	/// </summary>
	public void RemoveMission(MISSION_CATEGORY cate)
	{
		int i = 0;
		while (myMissions.Count > i)
		{
			if (myMissions[i].categoryId == cate)
			{
				myMissions.RemoveAt(i);
			}
			else
			{
				i++;
			}
		}
	}

	public bool IsCompletedMission(int id)
	{
		MyMission myMission = FindMission(id);
		if (myMission == null)
		{
			return false;
		}
		return myMission.status == MISSION_STATUS.COMPLETE;
	}

	/// <summary>
	/// Completing a mission also takes it out of the pending notice list, so no dialog is shown for
	/// it later.
	/// </summary>
	public void SetMission(int id, MISSION_STATUS status)
	{
		MyMission myMission = FindMission(id);
		if (myMission != null)
		{
			myMission.status = status;
			if (status == MISSION_STATUS.COMPLETE)
			{
				RemoveNoticeMissionList(myMission.id);
			}
		}
	}

	/// <summary>
	/// Alliance missions are matched by category, others by ID, and the old entry is removed even
	/// when the new data has no table entry. Progress is reported only when the count changed, as
	/// round(count × 100 / total), so 1 of 3 reports 33. Returns true only when the mission newly
	/// reaches ACHIEVE.
	/// </summary>
	public bool UpdateMission(MyMission newData)
	{
		MyMission myMission = (!newData.IsAllianceMission()) ? FindMission(newData.id) : FindMissionWithCategoryId(newData.categoryId);
		if (myMission != null)
		{
			myMissions.Remove(myMission);
		}
		if (newData.data == null)
		{
			Debug.LogErrorPopup("No Mission Id: " + newData.id);
			return false;
		}
		myMissions.Add(newData);
		if (!string.IsNullOrEmpty(newData.data.gc_id) && (myMission == null || myMission.accumulationCount != newData.accumulationCount))
		{
			Plugins.GameCenter.ReportAchievement(newData.data.gc_id, Mathf.RoundToInt((float)(newData.accumulationCount * 100) / (float)newData.data.total));
		}
		if (newData.status == MISSION_STATUS.ACHIEVE && (myMission == null || myMission.status != newData.status))
		{
			// Missions flagged for notice wait for the dialog once the unlock stage is cleared;
			// all others show the alarm UI at once.
			if (newData.data.notice && Global.me.stagePlayInfo.IsStageClear(Global.constant.PopupAchievementUnlock))
			{
				AddNoticeMissionList(newData.id);
			}
			else
			{
				MissionAlarmUI.Show(newData.id);
			}
			return true;
		}
		return false;
	}

	public void AddNoticeMissionList(int missionId)
	{
		if (!noticeMissionList.Contains(missionId))
		{
			noticeMissionList.Add(missionId);
		}
	}

	public void RemoveNoticeMissionList(int missionId)
	{
		if (noticeMissionList.Contains(missionId))
		{
			noticeMissionList.Remove(missionId);
		}
	}

	/// <summary>
	/// MyMission.data is looked up from the ID, so an ID missing from the table is logged and
	/// nothing changes.
	/// </summary>
	public void TestClearMission(int missionId)
	{
		MyMission myMission = new MyMission();
		myMission.id = missionId;
		if (myMission.data == null)
		{
			Debug.LogError("This mission ID doesn't exist on the mission table : " + missionId, LogFilter.SYSTEM);
			return;
		}
		myMission.status = MISSION_STATUS.ACHIEVE;
		myMission.accumulationCount = myMission.data.total;
		UpdateMission(myMission);
	}

	/// <summary>
	/// Reads an array of mission objects and dispatches NEW_MARK_CHANGED once if at least one
	/// mission newly reached ACHIEVE.
	/// </summary>
	public void UpdateMission(JsonReader reader)
	{
		MyMission myMission = null;
		bool anyUpdated = false;
		while (reader.Read())
		{
			if (JsonUtil.IsValueNull(reader))
			{
				break;
			}
			if (reader.Token == JsonToken.ArrayEnd)
			{
				break;
			}
			if (reader.Token == JsonToken.ObjectStart)
			{
				myMission = new MyMission();
			}
			else if (reader.Token == JsonToken.ObjectEnd)
			{
				if (UpdateMission(myMission))
				{
					anyUpdated = true;
				}
			}
			else if (reader.Token == JsonToken.PropertyName)
			{
				myMission.LoadJson(reader);
			}
		}
		if (anyUpdated)
		{
			Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.NEW_MARK_CHANGED));
		}
	}

	/// <summary>
	/// -1 means all non-alliance missions; otherwise only the given category is checked. Event
	/// quests and guide quests never count here; IsExistAchiveEventQuest covers event quests.
	/// </summary>
	public bool IsExistAchiveMission(int categoryId = -1)
	{
		int i = 0;
		for (int count = myMissions.Count; i < count; i++)
		{
			MyMission myMission = myMissions[i];
			if (categoryId == -1 && myMission.IsAllianceMission())
			{
				continue;
			}
			if (categoryId != -1 && categoryId != (int)myMission.categoryId)
			{
				continue;
			}
			if (myMission.categoryId == MISSION_CATEGORY.EVENT_QUEST)
			{
				continue;
			}
			if (myMission.isGuideQuest)
			{
				continue;
			}
			if (myMission.status == MISSION_STATUS.ACHIEVE)
			{
				return true;
			}
		}
		return false;
	}

	public bool IsExistAchiveEventQuest()
	{
		int i = 0;
		for (int count = myMissions.Count; i < count; i++)
		{
			MyMission myMission = myMissions[i];
			if (myMission.categoryId == MISSION_CATEGORY.EVENT_QUEST && myMission.status == MISSION_STATUS.ACHIEVE)
			{
				return true;
			}
		}
		return false;
	}

	public bool IsMissionState(int id, MISSION_STATUS status)
	{
		MyMission myMission = FindMission(id);
		if (myMission != null)
		{
			return myMission.status == status;
		}
		return false;
	}

	/// <summary>
	/// Sends all progress in one batch. Missions with zero progress or no gc_id are left out.
	/// </summary>
	public void ReportAchievements()
	{
		List<string> achievementIds = new List<string>();
		List<int> percents = new List<int>();
		int i = 0;
		for (int count = myMissions.Count; i < count; i++)
		{
			MissionData missionData = myMissions[i].data;
			if (missionData != null && !string.IsNullOrEmpty(missionData.gc_id) && myMissions[i].accumulationCount != 0)
			{
				achievementIds.Add(missionData.gc_id);
				percents.Add(Mathf.RoundToInt((float)(myMissions[i].accumulationCount * 100) / (float)missionData.total));
			}
		}
		Plugins.GameCenter.ReportAchievements(achievementIds.ToArray(), percents.ToArray());
	}

	/// <summary>
	/// Sets the renew window from the current time to RENEW_UPDATE_TIME later.
	/// </summary>
	private void SetRenewTimer(long currentTime)
	{
		renewTimer.Setup(currentTime, currentTime + RENEW_UPDATE_TIME);
	}

	/// <summary>
	/// Login clears the LOGIN condition-shop data before the new popup list may reload it. Property
	/// names are dispatched on their first character so each name is compared only against its own
	/// group, and names that no case matches are ignored.
	/// </summary>
	public void ParseInfo(string result)
	{
		Global.db.ClearConditionShop(CALL_TYPE.LOGIN);
		Global.sceneMgr.IsEnterTitle = true;
		guideQuest.showAlarm = true;
		JsonReader jsonReader = new JsonReader(result);
		// The goods list is saved locally only after the parse finishes. The vipGainExp* locals collect the
		// VIP exp values, which are applied together at the end.
		bool goodsListLoaded = false;
		int vipGainExpCount = 0;
		int vipGainExpMaxCount = 0;
		int vipGainExpRate = 0;
		while (jsonReader.Read())
		{
			if (jsonReader.Token != JsonToken.PropertyName)
			{
				continue;
			}
			string propertyName = JsonUtil.GetPropertyName(jsonReader);
			// Setters used here such as ShieldLevel, ChaoticStone, FriendshipPoint and dayOfWeek
			// run their normal side effects, so the first value sets the prev baseline and a
			// dayOfWeek of 8 switches on the daily-mission event.
			switch (propertyName[0])
			{
			case 'a':
				if (propertyName.Equals("achievementList"))
				{
					LoadMission(jsonReader);
				}
				else if (propertyName.Equals("attendanceNew"))
				{
					attendance.isNew = JsonUtil.GetValueBoolean(jsonReader);
				}
				else if (propertyName.Equals("arenaTrophy"))
				{
					myPVP.trophy = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("attendanceCount"))
				{
					attendance.monthAttendCount = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("attendanceRewardGroupID"))
				{
					attendance.monthAttendGroupId = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("antimatter"))
				{
					Global.me.shieldLabInfo.Antimatter = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("availableStageUserLevelClearRewards"))
				{
					stagePlayInfo.LoadBonusClearRewardByShieldLevelJson(jsonReader);
				}
				else if (propertyName.Equals("arc"))
				{
					// The same end-time parser is used again by ParseAttendanceInfo.
					showReturnUserRewardTimer = NewReturnUserRewardPopup.ParseEndTime(jsonReader);
				}
				else if (propertyName.Equals("atOperate"))
				{
					Global.tournament.LoadJson(jsonReader);
				}
				break;
			case 'b':
				if (propertyName.Equals("bstate"))
				{
					blocked = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("bMsg"))
				{
					isMessageBlocked = JsonUtil.GetValueBoolean(jsonReader);
				}
				else if (propertyName.Equals("buddyCnt"))
				{
					buddyCount = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("bundle"))
				{
					Global.db.LoadShopBundleList(jsonReader);
				}
				else if (propertyName.Equals("bgImgs"))
				{
					Global.BackgroundImage.versionId = JsonUtil.GetValueInt(jsonReader);
				}
				break;
			case 'c':
				if (propertyName.Equals("curDeckNo"))
				{
					currentDeckNo = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("chaoticStone"))
				{
					ChaoticStone = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("costumeInfo"))
				{
					myCostume.LoadCostumeInfo(jsonReader);
				}
				else if (propertyName.Equals("curPCnt"))
				{
					Global.me.eventArena.playTicket_ = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("curPCntReal"))
				{
					Global.me.eventArena.playTicketReal_ = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("comicsCardList"))
				{
					Global.me.myComicsCard.LoadJson_EquipCard(jsonReader);
				}
				else if (propertyName.Equals("cngq"))
				{
					Global.me.guideQuest.complete = JsonUtil.GetValueBoolean(jsonReader);
				}
				else if (propertyName.Equals("curVIPGainEXPCnt"))
				{
					// Only collected here; SetGainExpInfo receives the three VIP values after the
					// loop, with 0 for any that did not arrive.
					vipGainExpCount = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("crhsg"))
				{
					Global.me.hiddenStage.searchCount = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("cheerGID"))
				{
					Global.tournament.voteAllianceId = JsonUtil.GetValueLong(jsonReader);
				}
				break;
			case 'd':
				if (propertyName.Equals("dayOfWeek"))
				{
					// Goes through the property so that the value 8 is turned into the local
					// weekday.
					dayOfWeek = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("day"))
				{
					day = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("dpc"))
				{
					Global.me.myShop.LoadPurchaseDailyLimitList(jsonReader);
				}
				else if (propertyName.Equals("deleteBuddyCount"))
				{
					deleteBuddyCount = JsonUtil.GetValueInt(jsonReader);
				}
				break;
			case 'e':
				if (propertyName.Equals("events"))
				{
					serverEventManager.LoadJson(jsonReader, WWWUtil.recentNow);
				}
				else if (propertyName.Equals("earningBuddyPoint"))
				{
					todayBuddyPoint = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("eventArenaList"))
				{
					eventArena.Load(jsonReader);
				}
				else if (propertyName.Equals("eventReward"))
				{
					eventArena.AddRangeRankReward(JsonParser.ParseArray<EventArenaRankRewardData>(jsonReader));
				}
				break;
			case 'f':
				if (propertyName.Equals("friendshipPoint"))
				{
					FriendshipPoint = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("fpi"))
				{
					shopEvent.freeShop.LoadFreeShopItemList(jsonReader, WWWUtil.recentNow);
				}
				else if (propertyName.Equals("firstFailRewardYN"))
				{
					FirstFailRewardYN = JsonUtil.GetValueBoolean(jsonReader);
				}
				else if (propertyName.Equals("facAllInfo"))
				{
					influenceWar.Load(jsonReader, false);
				}
				else if (propertyName.Equals("freeGiftList"))
				{
					Global.db.LoadFreeGiftList(jsonReader);
				}
				else if (propertyName.Equals("feverPoint"))
				{
					VillainSiegeFeverPoint = JsonUtil.GetValueInt(jsonReader);
				}
				break;
			case 'g':
				if (propertyName.Equals("goodsList"))
				{
					Global.db.LoadJsonShopData(jsonReader);
					goodsListLoaded = true;
				}
				else if (propertyName.Equals("guID"))
				{
					Global.me.myAlliance.myAllianceId = JsonUtil.GetValueLong(jsonReader);
				}
				else if (propertyName.Equals("guPenalty"))
				{
					Global.me.myAlliance.SetPenaltyTime(JsonUtil.GetValueLong(jsonReader));
				}
				else if (propertyName.Equals("gLv"))
				{
					allianceLevel = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("gpsl"))
				{
					Global.db.LoadGroupBuyingSalesGoodsList(jsonReader);
				}
				break;
			case 'h':
				if (propertyName.Equals("heroList"))
				{
					MyHeroInfo.LoadJson(jsonReader, ref myHeroes);
				}
				else if (propertyName.Equals("heroID"))
				{
					// The deck and team buffs are loaded when this key is reached, so the buffs
					// use whatever heroes myHeroes already holds at that point in the stream.
					LoadDeckList(jsonReader);
				}
				else if (propertyName.Equals("hiddenStages"))
				{
					hiddenStage.stageCount = JsonUtil.GetValueInt(jsonReader);
				}
				break;
			case 'i':
				if (propertyName.Equals("imgURL"))
				{
					imgUrl = JsonUtil.GetValue(jsonReader);
				}
				else if (propertyName.Equals("inventory"))
				{
					inventory.LoadJson(jsonReader);
				}
				else if (propertyName.Equals("isfl"))
				{
					isFirstLogin = JsonUtil.GetValueBoolean(jsonReader);
				}
				break;
			case 'l':
				if (propertyName.Equals("leftHiddenEncounters"))
				{
					Global.me.hiddenStage.remainOpenChanceCount = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("lastReqJoinGuID"))
				{
					Global.me.myAlliance.allianceIdToJoin = JsonUtil.GetValueLong(jsonReader);
				}
				else if (propertyName.Equals("leagueID"))
				{
					Global.me.myPVP.thisWeekLeague = (PVPLeague)JsonUtil.GetValueInt(jsonReader);
				}
				break;
			case 'm':
				if (propertyName.Equals("maxPCnt"))
				{
					Global.me.eventArena.maxTicket_ = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("maxPCntReal"))
				{
					Global.me.eventArena.maxTicketReal_ = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("maxis"))
				{
					MaxItemCount = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("mulvil_dailyplaycount"))
				{
					multiVillain.DailyPlayCount = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("mulvil_limitcount"))
				{
					Global.me.multiVillain.DailyPlayCountLimit = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("maxVIPGainEXPCnt"))
				{
					vipGainExpMaxCount = JsonUtil.GetValueInt(jsonReader);
				}
				break;
			case 'n':
				if (propertyName.Equals("nick"))
				{
					// The nickname arrives Base64-encoded and is then converted to its client
					// form.
					nick = JsonUtil.GetValueBase64(jsonReader);
					nick = CommonUtil.ServerNickToClientNick(nick);
				}
				else if (propertyName.Equals("nextMidnight"))
				{
					// The midnight timer is set up first, and then the refresh-goods expiry is
					// computed.
					long epochTime = JsonUtil.GetValueLong(jsonReader);
					Global.timerManager.SetupNextMidnight(WWWUtil.recentNow, epochTime);
					myShop.refreshGoodsManager.SetExpiredTime();
				}
				else if (propertyName.Equals("nextDay"))
				{
					nextday = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("nextWeeklyResetTime"))
				{
					long weeklyResetTime = JsonUtil.GetValueLong(jsonReader);
					Global.timerManager.SetupWeeklyRankTimer(WWWUtil.recentNow, weeklyResetTime);
				}
				else if (propertyName.Equals("numDecksPurchased"))
				{
					numDecksPurchased = JsonUtil.GetValueInt(jsonReader);
				}
				break;
			case 'p':
				if (propertyName.Equals("pll"))
				{
					myShop.LoadPurchaseLimitList(jsonReader);
				}
				else if (propertyName.Equals("popup"))
				{
					Global.db.LoadConditionShopData(jsonReader, CALL_TYPE.LOGIN);
				}
				else if (propertyName.Equals("peList"))
				{
					shopEvent.LoadFirstPurchaseEventList(jsonReader);
				}
				else if (propertyName.Equals("popupList"))
				{
					Global.me.myShop.refreshGoodsManager.LoadRefreshGoodsList(jsonReader);
				}
				break;
			case 'r':
				if (propertyName.Equals("reqBuddy"))
				{
					reqBuddy = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("rotationGoodsList"))
				{
					Global.db.LoadRotationShopData(jsonReader);
				}
				else if (propertyName.Equals("rgl"))
				{
					myShop.LoadPurchasedRelayGoods(jsonReader);
				}
				else if (propertyName.Equals("relayGoodsList"))
				{
					Global.db.LoadRelayGoodsList(jsonReader);
				}
				else if (propertyName.Equals("rankList"))
				{
					eventArena.LoadMyRankList(jsonReader);
				}
				else if (propertyName.Equals("rpstep"))
				{
					Global.me.myShop.refreshGoodsManager.LoadLastPurchasedRefreshGoods(jsonReader);
				}
				else if (propertyName.Equals("rpdg"))
				{
					Global.me.myShop.refreshGoodsManager.LoadTodayRefreshPopupGroupId_lowerPrice(JsonUtil.GetValueInt(jsonReader));
				}
				else if (propertyName.Equals("refundList"))
				{
					Global.db.LoadGroupBuyingRefundList(jsonReader);
				}
				else if (propertyName.Equals("raidInfo"))
				{
					Global.me.raidData.LoadJsonStageInfo(jsonReader);
				}
				else if (propertyName.Equals("raidBuffList"))
				{
					Global.me.termAbilityRaid.LoadJson(jsonReader, WWWUtil.now);
				}
				else if (propertyName.Equals("repHeroId"))
				{
					Global.me.mainHeroId = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("rhdcc"))
				{
					Global.me.mainHeroChangeRemainCount = JsonUtil.GetValueInt(jsonReader);
				}
				break;
			case 's':
				if (propertyName.Equals("sLv"))
				{
					// At login shieldLevel is still 0, so this set neither shows the level-up
					// popup nor counts as a gain.
					ShieldLevel = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("sExp"))
				{
					ShieldExp = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("stagePlayInfo"))
				{
					stagePlayInfo.LoadJson(jsonReader);
				}
				else if (propertyName.Equals("stats"))
				{
					// isLogin true only fills the score cache; no leaderboard scores are reported
					// at login.
					ParseStats(jsonReader, true);
				}
				else if (propertyName.Equals("shopVersion"))
				{
					Global.db.shopVersion = JsonUtil.GetValue(jsonReader);
				}
				else if (propertyName.Equals("specialMissionsInfo"))
				{
					specialMission.LoadJson(jsonReader, WWWUtil.recentNow);
				}
				else if (propertyName.Equals("shieldLab"))
				{
					shieldLabInfo.LoadJsonAtLogin(jsonReader, WWWUtil.recentNow);
				}
				else if (propertyName.Equals("salesList"))
				{
					Global.db.LoadSalesGoodsList(jsonReader);
				}
				break;
			case 't':
				if (propertyName.Equals("termServiceList"))
				{
					Global.me.termAbilityList.AddJson(jsonReader, WWWUtil.recentNow);
				}
				else if (propertyName.Equals("tutorialInfo"))
				{
					TutorialMainStep = JsonUtil.GetValueLong(jsonReader);
				}
				else if (propertyName.Equals("totalGuildExp"))
				{
					allianceContributionAccum = JsonUtil.GetValueInt(jsonReader);
				}
				else if (propertyName.Equals("trpg"))
				{
					Global.me.myShop.refreshGoodsManager.LoadTodayRefreshPopupGroupId_normal(JsonUtil.GetValueInt(jsonReader));
				}
				break;
			case 'u':
				if (propertyName.Equals("unreadMailCount"))
				{
					myMail.UnreadMailCount = JsonUtil.GetValueInt(jsonReader);
				}
				break;
			case 'v':
				if (propertyName.Equals("vip"))
				{
					Global.me.vipSystem.LoadJson(jsonReader, true);
				}
				else if (propertyName.Equals("vipGainEXPRate"))
				{
					vipGainExpRate = JsonUtil.GetValueInt(jsonReader);
				}
				break;
			case 'w':
				if (propertyName.Equals("wdag"))
				{
					DailyStageAttainment = JsonUtil.GetValueInt(jsonReader);
				}
				break;
			}
		}
		// Applied after the loop because the three VIP values can arrive in any order.
		Global.me.vipSystem.SetGainExpInfo(vipGainExpCount, vipGainExpMaxCount, vipGainExpRate);
		SetRenewTimer(WWWUtil.recentNow);
		ResetTimeSchedule();
		if (goodsListLoaded)
		{
			Global.db.SaveLocalShop();
		}
		// Heroes are sorted once after loading, which sets the order that the first-match lookups
		// see.
		SortMyHeroes();
		if (attendance.isNew)
		{
			shieldLabInfo.SetRenewData();
		}
		if (!myAlliance.Has)
		{
			ChatClientAlliance.ClearPlayerPrefs();
		}
	}

	/// <summary>
	/// Runs UpdateSecond once at once, then cancels any earlier repeat so that calls from both
	/// login and resume never leave two one-second loops running.
	/// </summary>
	private void ResetTimeSchedule()
	{
		UpdateSecond();
		CancelInvoke("UpdateSecond");
		InvokeRepeating("UpdateSecond", 0f, 1f);
	}

	/// <summary>
	/// Drops the channel's data from both the friend data and the user manager.
	/// </summary>
	public void ClearChannelData(Channel channel)
	{
		friendData.RemoveChannelData(channel);
		Global.userMgr.ClearChannelData(channel);
	}

	public bool IsChaoticUsedHero(int groupId)
	{
		return stagePlayInfo.IsChaoticUsed(groupId);
	}

	public bool IsChaoticMultiUsedHero(int groupId)
	{
		return stagePlayInfo.IsChaoticMultiUsed(groupId);
	}

	public bool IsRaidUsedHero(int groupId)
	{
		if (stagePlayInfo.RaidUsedHeroList.IsUsedHero(groupId))
		{
			return true;
		}
		return false;
	}

	public void ClearRaidUsedHero()
	{
		stagePlayInfo.RaidUsedHeroList.ClearUsedHero();
	}

	public void AddRaidUsedHero(int heroGroupId)
	{
		stagePlayInfo.RaidUsedHeroList.AddUsedHero(heroGroupId);
	}

	public bool ContainRaidDeck(int heroId)
	{
		if (deck.ContainHeroId(Deck.STATE.RAID, heroId))
		{
			return true;
		}
		return false;
	}

	public void PrintChaoticModeUsedHeorList()
	{
		if (stagePlayInfo != null)
		{
			stagePlayInfo.PrintChaoticModeUsedHeorList();
		}
	}

	/// <summary>
	/// True if any filled current-deck slot holds a hero whose group was already used in chaotic
	/// mode.
	/// </summary>
	public bool IsChaoticUsedHero()
	{
		int i = 0;
		for (int slotLength = deck.slotLength; i < slotLength; i++)
		{
			MyHeroInfo currentDeckHero = GetCurrentDeckHero(i);
			if (currentDeckHero != null && IsChaoticUsedHero(currentDeckHero.HeroGroupId))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Marks the group of every filled current-deck slot as used in chaotic mode.
	/// </summary>
	public void UseChoticHero()
	{
		int i = 0;
		for (int slotLength = deck.slotLength; i < slotLength; i++)
		{
			MyHeroInfo currentDeckHero = GetCurrentDeckHero(i);
			if (currentDeckHero != null)
			{
				stagePlayInfo.UseChotic(currentDeckHero.HeroGroupId);
			}
		}
	}

	/// <summary>
	/// Reading stops at desc; if desc is missing, an empty RenewData is dispatched. The renew
	/// window restarts, and OnRenewed runs after the try block, so the waiting callback fires even
	/// if parsing throws.
	/// </summary>
	public void OnRenewDataOk(string text)
	{
		try
		{
			RenewData renewData = new RenewData();
			JsonReader jsonReader = new JsonReader(text);
			while (jsonReader.Read())
			{
				if (JsonUtil.IsPropertyName(jsonReader, "desc"))
				{
					renewData.LoadJson(jsonReader);
					break;
				}
			}
			CustomEventObj customEventObj = new CustomEventObj(CUSTOM_EVENT.RENEW_DATA_UPDATED);
			customEventObj.arguments["data"] = renewData;
			Global.Event.dispatchEvent(customEventObj);
			SetRenewTimer(WWWUtil.recentNow);
			shieldLabInfo.RefreshDimensionShopLocalTimer();
		}
		catch (Exception ex)
		{
			UnityEngine.Debug.LogError(ex.ToString());
		}
		OnRenewed();
	}

	/// <summary>
	/// A failed renew also finishes the pending callback, so callers waiting on it are not left
	/// waiting.
	/// </summary>
	public void OnRenewDataFail(string text)
	{
		OnRenewed();
	}

	/// <summary>
	/// The callback is stored before any check. When renewEnable is false the method returns
	/// without calling it, so it stays pending until a later OnRenewed. When the timer check fails
	/// and the update is not forced, or when offline, the callback runs at once instead of sending
	/// a request.
	/// </summary>
	public void UpdateRenewData(OnUpdatedDelegate onRenewDelegate = null, bool forceUpdate = false, bool IsActiveTimerCallInfo = true)
	{
		this.onRenewDelegate = onRenewDelegate;
		if (!renewEnable)
		{
			return;
		}
		if (!renewTimer.CheckRemainTime() && !forceUpdate)
		{
			OnRenewed();
			return;
		}
		if (Global.me.isConnected)
		{
			Global.packetTransfer.RenewData(base.gameObject, IsActiveTimerCallInfo);
			if (Global.service.IsMSDK() && ServerInfo.content.MSDK_REFRESH_TOKEN)
			{
				Global.packetTransfer.UpdateMPayInfoCN();
			}
		}
		else
		{
			OnRenewed();
		}
	}

	/// <summary>
	/// Clears the delegate after calling it, so each stored callback runs once.
	/// </summary>
	public void OnRenewed()
	{
		if (onRenewDelegate != null)
		{
			onRenewDelegate();
		}
		onRenewDelegate = null;
	}

	/// <summary>
	/// A delay of 0 or less sends the request now and clears any pending timer. A positive delay
	/// only arms the timer, which UpdateSecond polls in the lobby.
	/// </summary>
	public void SendHiddenStageList(float delay = 0f, bool islock = false)
	{
		if (delay <= 0f)
		{
			hiddenStageTimer.Clear();
			if (Global.me.isConnected)
			{
				Global.packetTransfer.ListHiddenStage(base.gameObject, islock);
			}
		}
		else
		{
			hiddenStageTimer.Setup(delay);
		}
	}

	private void SendHiddenStageList_Internal()
	{
		if (Global.me.isConnected)
		{
			Global.packetTransfer.ListHiddenStage(base.gameObject, false);
		}
	}

	/// <summary>
	/// Each successful list re-arms the timer for HIDDEN_LIST_REFRESH_TIME, which keeps the list
	/// refreshing while the player stays in the lobby.
	/// </summary>
	public void ListHiddenStageSuccess(string text)
	{
		hiddenStage.LoadJson(text);
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.HIDDENSTAGELIST_UPDATED));
		SendHiddenStageList(HIDDEN_LIST_REFRESH_TIME);
	}

	/// <summary>
	/// Puts heroIdToJoin into the slot. If that hero was already in another slot, the displaced
	/// hero moves there. With deck [10, 20, 30], joining 30 into slot 0 gives [30, 20, 10]. Joining
	/// an unlisted 40 into slot 1 gives [10, 40, 30], and 20 leaves the deck. Only slots 0 to 2 are
	/// handled.
	/// </summary>
	public bool ChangeDeck(int slot, int heroIdToJoin, GameObject eventTarget, bool send = true)
	{
		int currentDeckHeroId = GetCurrentDeckHeroId(0);
		int currentDeckHeroId2 = GetCurrentDeckHeroId(1);
		int currentDeckHeroId3 = GetCurrentDeckHeroId(2);
		int prevSlot = -1;
		if (currentDeckHeroId == heroIdToJoin)
		{
			prevSlot = 0;
		}
		else if (currentDeckHeroId2 == heroIdToJoin)
		{
			prevSlot = 1;
		}
		else if (currentDeckHeroId3 == heroIdToJoin)
		{
			prevSlot = 2;
		}
		MyHeroInfo currentDeckHero = GetCurrentDeckHero(slot);
		int replacedHeroId = 0;
		if (currentDeckHero != null)
		{
			replacedHeroId = currentDeckHero.HeroId;
		}
		switch (slot)
		{
		case 0:
			currentDeckHeroId = heroIdToJoin;
			break;
		case 1:
			currentDeckHeroId2 = heroIdToJoin;
			break;
		case 2:
			currentDeckHeroId3 = heroIdToJoin;
			break;
		}
		// When the target slot was empty and the hero came from another slot, replacedHeroId is 0,
		// so that other slot becomes empty and the hero is moved rather than copied.
		if (replacedHeroId > 0 || prevSlot != -1)
		{
			switch (prevSlot)
			{
			case 0:
				currentDeckHeroId = replacedHeroId;
				break;
			case 1:
				currentDeckHeroId2 = replacedHeroId;
				break;
			case 2:
				currentDeckHeroId3 = replacedHeroId;
				break;
			}
		}
		return ChangeDeck(currentDeckHeroId, currentDeckHeroId2, currentDeckHeroId3, eventTarget, send);
	}

	/// <summary>
	/// When deck.Change rejects the change, neither TEAM_CHANGED nor a packet goes out. send false
	/// keeps the change local.
	/// </summary>
	public bool ChangeDeck(int heroId1, int heroId2, int heroId3, GameObject eventTarget, bool send = true)
	{
		if (!deck.Change(heroId1, heroId2, heroId3))
		{
			return false;
		}
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.TEAM_CHANGED));
		if (send)
		{
			Global.packetTransfer.ChangeDeck(eventTarget, currentDeckNo);
		}
		return true;
	}

	/// <summary>
	/// step is the number of days that passed. The weekday wraps within 1 to 7, so weekday 6 plus 3
	/// days gives 2; it is left alone during the daily-mission event. Daily counters, PVP lives,
	/// the hero change count and each hero's best-condition uses are reset.
	/// </summary>
	public void OnDayChanged(int step)
	{
		renewTimer.remainSecond = 0f;
		myPVP.life = myPVP.lifeMax;
		if (!Global.me.isDailyMissionEvent)
		{
			int newDayOfWeek = dayOfWeek + step;
			while (newDayOfWeek > 7)
			{
				newDayOfWeek -= 7;
			}
			dayOfWeek = newDayOfWeek;
		}
		// Only the first passing day can jump to the server's nextday, because nextday is cleared
		// after each step. With nextday 15 and step 2, day becomes 15 and then 16.
		for (int i = 0; i < step; i++)
		{
			if (nextday == 0)
			{
				day++;
			}
			else
			{
				day = nextday;
			}
			nextday = 0;
		}
		todayBuddyPoint = 0;
		specialMission.DailyPlayCount = 0;
		mainHeroChangeRemainCount = Global.constant.HERO_DAILY_CHANGE_MAX;
		stagePlayInfo.OnDayChanged();
		myShop.OnDayChanged();
		shieldLabInfo.OnDayChanged();
		myAlliance.OnDayChanged();
		hiddenStage.OnDayChanged();
		int i2 = 0;
		for (int count = myHeroes.Count; i2 < count; i2++)
		{
			myHeroes[i2].bestConditionUseCount = 0;
		}
	}

	private void ChangeHeroDeck(int oldHero, int newHero)
	{
		deck.ChangeHero(oldHero, newHero);
	}

	/// <summary>
	/// Called every second once ResetTimeSchedule has run. The best-condition cooldowns and the
	/// hidden-stage timer advance only in the lobby. Mail, server events and influence war update
	/// everywhere, and an unread URL request goes to the current scene only when EnableNotice
	/// allows it.
	/// </summary>
	private void UpdateSecond()
	{
		Global.timerManager.ElapseNextMidnightRemain();
		if (CommonUtil.IsInLobby())
		{
			UpdateBestConditionCooltime();
			if (hiddenStageTimer.Elapse())
			{
				SendHiddenStageList_Internal();
			}
		}
		myMail.UpdateRemain();
		serverEventManager.UpdateEvent();
		UrlRequestData unReadRequest = UrlRequestDataManager.GetUnReadRequest();
		if (unReadRequest != null && EnableNotice(true))
		{
			Global.sceneMgr.GetCurrentScene(delegate(GameObject scene)
			{
				scene.SendMessage("OnAddUrlRequestData", unReadRequest);
			});
		}
		influenceWar.UpdateEvent();
	}

	private void UpdateBestConditionCooltime()
	{
		int i = 0;
		for (int count = myHeroes.Count; i < count; i++)
		{
			MyHeroInfo myHeroInfo = myHeroes[i];
			if (myHeroInfo != null)
			{
				myHeroInfo.UpdateBestCondition();
			}
		}
	}

	/// <summary>
	/// Reads a flat array of scores, one per leaderboard position. New positions start at 0 in the
	/// cache. A score is reported to leaderboard position + 1 only when it differs from the cached
	/// value and this is not the login parse. For example, cache [100] and input [100, 50] reports
	/// only 50 to leaderboard 2.
	/// </summary>
	public void ParseStats(JsonReader reader, bool isLogin = false)
	{
		int position = 0;
		while (reader.Read())
		{
			if (JsonUtil.IsArrayEndToken(reader))
			{
				break;
			}
			if (!JsonUtil.IsArrayStartToken(reader))
			{
				int storedValue = 0;
				int score = JsonUtil.GetValueInt(reader);
				if (leaderboard_values.Count <= position)
				{
					leaderboard_values.Add(0);
				}
				else
				{
					storedValue = leaderboard_values[position];
				}
				if (storedValue != score)
				{
					if (!isLogin)
					{
						Plugins.GameCenter.ReportScore(position + 1, score);
					}
					leaderboard_values[position] = score;
				}
				position++;
			}
		}
	}

	/// <summary>
	/// Reports every cached nonzero score, for example after the player signs in to the score
	/// service.
	/// </summary>
	public void ReportLeaderboards()
	{
		int i = 0;
		for (int count = leaderboard_values.Count; i < count; i++)
		{
			int score = leaderboard_values[i];
			if (score != 0)
			{
				Plugins.GameCenter.ReportScore(i + 1, score);
			}
		}
	}

	/// <summary>
	/// Each hero is snapshotted only the first time it appears. A level rise is recorded with the
	/// old level, and later duplicates are still applied through AddHero. Heroes not already owned
	/// are not added. The representative hero can also change here.
	/// </summary>
	public void UpdateExpJson(string text, out List<MyHeroInfo> before, out List<MyHeroInfo> after, out ExpPotionResult result)
	{
		before = new List<MyHeroInfo>();
		after = new List<MyHeroInfo>();
		result = new ExpPotionResult();
		JsonReader jsonReader = new JsonReader(text);
		while (jsonReader.Read())
		{
			if (jsonReader.Token != JsonToken.PropertyName)
			{
				continue;
			}
			string propertyName = JsonUtil.GetPropertyName(jsonReader);
			if (propertyName.Equals("hero"))
			{
				MyHeroInfo myHeroInfo = null;
				bool isBestCondition = false;
				while (jsonReader.Read())
				{
					if (jsonReader.Token == JsonToken.ArrayEnd)
					{
						break;
					}
					if (jsonReader.Token == JsonToken.ObjectStart)
					{
						myHeroInfo = new MyHeroInfo();
					}
					else if (jsonReader.Token == JsonToken.ObjectEnd)
					{
						MyHeroInfo oldHero = Global.me.GetHero(myHeroInfo.HeroId);
						if (oldHero != null)
						{
							if (before.Find((MyHeroInfo h) => h.HeroId == oldHero.HeroId) == null)
							{
								before.Add(oldHero.Copy(true, true, true));
								after.Add(myHeroInfo.Copy(true, true, true));
								if (oldHero.Level < myHeroInfo.Level)
								{
									result.levelUpHeroList.Add(new HeroLevelUpInfo(myHeroInfo, oldHero.Level));
								}
							}
							Global.me.AddHero(myHeroInfo);
						}
						// The best-condition bonus is recorded for the parsed hero's group whether
						// or not that hero was owned.
						if (isBestCondition)
						{
							result.bestConditionBonusHero.Add(myHeroInfo.HeroGroupId);
						}
					}
					else if (jsonReader.Token == JsonToken.PropertyName && myHeroInfo != null)
					{
						if (JsonUtil.IsPropertyName(jsonReader, "isBestCond"))
						{
							isBestCondition = JsonUtil.GetValueBoolean(jsonReader);
						}
						else
						{
							myHeroInfo.LoadPropertyJson(jsonReader);
						}
					}
				}
			}
			else if (propertyName.Equals("repHeroId"))
			{
				Global.me.mainHeroId = JsonUtil.GetValueInt(jsonReader);
			}
		}
	}

	/// <summary>
	/// True only when every bit of the step's mask is set. With mask 0b0110, a step value of 0b0111
	/// passes and 0b0100 does not.
	/// </summary>
	public bool IsClearTutorial(TUTORIAL_MAINSTEP mainStep)
	{
		long mask = (long)mainStep;
		return (TutorialMainStep & mask) == mask;
	}

	/// <summary>
	/// Unity calls this on pause and resume. On resume while connected, renew data is requested
	/// again without the timer-triggered flag and the one-second loop restarts. While connected,
	/// the notification manager is told about both pause and resume, and on the CN_MSDK service
	/// LoginWithLocalInfo is called as well.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (!pause && Global.me.isConnected)
		{
			Global.packetTransfer.RenewData(base.gameObject, false);
			ResetTimeSchedule();
		}
		if (isConnected)
		{
			LocalNotificationManager.OnApplicationPause(pause);
			if (Global.service.GetType() == Service.TYPE.CN_MSDK)
			{
				Plugins.FenretoS.LoginWithLocalInfo();
			}
		}
	}

	/// <summary>
	/// Only a connected session passes the quit to the notification manager.
	/// </summary>
	private void OnApplicationQuit()
	{
		if (isConnected)
		{
			LocalNotificationManager.OnApplicationQuit();
		}
	}

	/// <summary>
	/// The deck swap runs before HeroId is overwritten, because ChangeHeroDeck needs the old ID to
	/// find the hero in each deck. TEAM_CHANGED fires only when the new deck list differs. Nothing
	/// happens when the group is not owned.
	/// </summary>
	public void SetHeroInfo(int heroGroupId, int heroId, List<int> skillList, List<int> deckList, int costumeId)
	{
		MyHeroInfo heroByGroupId = GetHeroByGroupId(heroGroupId);
		if (heroByGroupId != null)
		{
			ChangeHeroDeck(heroByGroupId.HeroId, heroId);
			heroByGroupId.HeroId = heroId;
			heroByGroupId.SetSkillList(skillList.ToArray());
			if (deck.ChangeList(deckList))
			{
				Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.TEAM_CHANGED));
			}
			heroByGroupId.SetEquipCostume(costumeId);
		}
	}

	/// <summary>
	/// Snapshots the VIP level and consumption, and pre-scans the response for owned heroes whose
	/// groups the purchase will replace. It then applies the response and picks one popup path:
	/// mail, term abilities, drawn rewards or plain goods. Each popup is registered on the executor
	/// under BUY_GOODS and advances the queue when closed, and Exec at the end starts the queue.
	/// </summary>
	public void OnBuyGoodsOk(BuyGoodsResult result, ShopItemData data_)
	{
		int boughtGoodsId = 0;
		bool bonusGoods = false;
		// Read before the response can fill data_, so this is false whenever the caller passed no
		// shop data.
		bool freeBuyYN = (data_ != null) ? data_.isFreeNow : false;
		List<RandomPickResult> pickResults = new List<RandomPickResult>();
		RandomPickResult randomPickResult = null;
		int level = Global.me.vipSystem.Level;
		int prevConsumption = Global.me.vipSystem.currentConsumption;
		int executorIndex = 0;
		bool isSendMail = false;
		int curVIPGainEXPCnt = 0;
		int maxVIPGainEXPCnt = 0;
		int vipGainEXPRate = 0;
		List<NewTermService> termServices = new List<NewTermService>();
		NewTermService newTermService = new NewTermService();
		List<MyItem> updatedItems = new List<MyItem>();
		List<int> prevHeroList = null;
		// Must run before newHeroList is applied below, because AddNewHeroListJson replaces the
		// owned entries whose IDs this scan records.
		CheckPrevHeroList(result.json, out prevHeroList);
		try
		{
			JsonReader jsonReader = new JsonReader(result.json);
			while (jsonReader.Read())
			{
				if (!JsonUtil.IsPropertyToken(jsonReader))
				{
					continue;
				}
				string propertyName = JsonUtil.GetPropertyName(jsonReader);
				switch (propertyName[0])
				{
				case 'a':
					if (propertyName.Equals("attachList"))
					{
						List<RewardData> retList = null;
						RewardData.LoadJson(jsonReader, out retList);
						foreach (RewardData item in retList)
						{
							randomPickResult = new RandomPickResult();
							randomPickResult.shopData = data_;
							randomPickResult.reward = item;
							pickResults.Add(randomPickResult);
						}
					}
					else if (propertyName.Equals("arenaTrophy"))
					{
						Global.me.myPVP.trophy = JsonUtil.GetValueInt(jsonReader);
					}
					else if (propertyName.Equals("acquiredEnergy"))
					{
						Global.me.EnergyBought = JsonUtil.GetValueInt(jsonReader);
					}
					break;
				case 'b':
					if (propertyName.Equals("boughtGoodsID"))
					{
						boughtGoodsId = JsonUtil.GetValueInt(jsonReader);
						// When the caller passed no shop data, it is looked up from the bought
						// goods ID.
						if (data_ == null)
						{
							data_ = Global.db.GetShopItemData(boughtGoodsId);
						}
					}
					else if (propertyName.Equals("bonusGoodsYN"))
					{
						bonusGoods = JsonUtil.GetValueBoolean(jsonReader);
					}
					break;
				case 'c':
					if (propertyName.Equals("chaoticStone"))
					{
						Global.me.ChaoticStone = JsonUtil.GetValueInt(jsonReader);
					}
					else if (propertyName.Equals("curVIPGainEXPCnt"))
					{
						curVIPGainEXPCnt = JsonUtil.GetValueInt(jsonReader);
					}
					break;
				case 'd':
					if (propertyName.Equals("dpc"))
					{
						Global.me.myShop.LoadPurchaseDailyLimitList(jsonReader);
					}
					break;
				case 'f':
					if (propertyName.Equals("friendshipPoint"))
					{
						Global.me.FriendshipPoint = JsonUtil.GetValueInt(jsonReader);
					}
					else if (propertyName.Equals("fpi"))
					{
						Global.me.shopEvent.freeShop.LoadFreeShopItemList(jsonReader, WWWUtil.recentNow);
					}
					break;
				case 'g':
					if (propertyName.Equals("gpsl"))
					{
						Global.db.LoadGroupBuyingSalesGoodsList(jsonReader);
					}
					break;
				case 'i':
					if (propertyName.Equals("isSendMail"))
					{
						// Any nonzero value means the goods went to the mailbox.
						isSendMail = ((JsonUtil.GetValueInt(jsonReader) != 0) ? true : false);
					}
					break;
				case 'm':
					if (propertyName.Equals("maxis"))
					{
						Global.me.MaxItemCount = JsonUtil.GetValueInt(jsonReader);
					}
					else if (propertyName.Equals("maxVIPGainEXPCnt"))
					{
						maxVIPGainEXPCnt = JsonUtil.GetValueInt(jsonReader);
					}
					break;
				case 'n':
					if (propertyName.Equals("newAbilityExpireTime"))
					{
						newTermService.newAbilityExpireTime = JsonUtil.GetValueLong(jsonReader);
					}
					else if (propertyName.Equals("newAbilityID"))
					{
						newTermService.newAbilityID = (ABILITY)JsonUtil.GetValueInt(jsonReader);
					}
					else if (propertyName.Equals("newAbilityValue"))
					{
						newTermService.newAbilityParam = JsonUtil.GetValueInt(jsonReader);
					}
					else if (propertyName.Equals("newAbilityRewardTime"))
					{
						newTermService.newAbilityRewardTime = JsonUtil.GetValueInt(jsonReader);
					}
					else if (propertyName.Equals("newHeroList"))
					{
						Global.me.AddNewHeroListJson(jsonReader);
					}
					else if (propertyName.Equals("newTermService"))
					{
						// Each object in the newTermService array becomes one NewTermService,
						// added when its object closes.
						NewTermService listedTermService = null;
						while (jsonReader.Read())
						{
							if (JsonUtil.IsArrayEndToken(jsonReader))
							{
								break;
							}
							if (JsonUtil.IsObjectStartToken(jsonReader))
							{
								listedTermService = new NewTermService();
							}
							else if (JsonUtil.IsObjectEndToken(jsonReader))
							{
								if (listedTermService != null)
								{
									termServices.Add(listedTermService);
								}
								listedTermService = null;
							}
							else
							{
								if (!JsonUtil.IsPropertyToken(jsonReader))
								{
									continue;
								}
								if (JsonUtil.IsPropertyName(jsonReader, "newAbilityExpireTime"))
								{
									listedTermService.newAbilityExpireTime = JsonUtil.GetValueLong(jsonReader);
								}
								else if (JsonUtil.IsPropertyName(jsonReader, "newAbilityID"))
								{
									listedTermService.newAbilityID = (ABILITY)JsonUtil.GetValueInt(jsonReader);
								}
								else if (JsonUtil.IsPropertyName(jsonReader, "newAbilityValue"))
								{
									listedTermService.newAbilityParam = JsonUtil.GetValueInt(jsonReader);
								}
								else if (JsonUtil.IsPropertyName(jsonReader, "newAbilityRewardTime"))
								{
									listedTermService.newAbilityRewardTime = JsonUtil.GetValueLong(jsonReader);
								}
							}
						}
					}
					else if (propertyName.Equals("newCostume"))
					{
						Global.me.myCostume.LoadByBuyCostume(jsonReader);
					}
					break;
				case 'p':
					if (propertyName.Equals("pll"))
					{
						myShop.LoadPurchaseLimitList(jsonReader);
					}
					else if (propertyName.Equals("peList"))
					{
						Global.me.shopEvent.LoadFirstPurchaseEventList(jsonReader);
					}
					break;
				case 'r':
					if (propertyName.Equals("rotationBuyCount"))
					{
						rotationGoods.LoadBuyCount(jsonReader);
					}
					else if (propertyName.Equals("rotationGoodsList"))
					{
						Global.db.LoadRotationShopData(jsonReader);
					}
					else if (propertyName.Equals("rgl"))
					{
						myShop.LoadPurchasedRelayGoods(jsonReader);
					}
					else if (propertyName.Equals("rpstep"))
					{
						Global.me.myShop.refreshGoodsManager.LoadLastPurchasedRefreshGoods(jsonReader);
					}
					break;
				case 's':
					if (propertyName.Equals("salesList"))
					{
						Global.db.LoadSalesGoodsList(jsonReader);
					}
					break;
				case 'u':
					if (propertyName.Equals("unreadMailCount"))
					{
						myMail.UnreadMailCount = JsonUtil.GetValueInt(jsonReader);
					}
					else if (propertyName.Equals("updateItemList"))
					{
						Global.me.inventory.AddJson(jsonReader, ref updatedItems);
					}
					break;
				case 'v':
					if (propertyName.Equals("vip"))
					{
						Global.me.vipSystem.LoadJson(jsonReader, false);
					}
					else if (propertyName.Equals("vipGainEXPRate"))
					{
						vipGainEXPRate = JsonUtil.GetValueInt(jsonReader);
					}
					break;
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("[E] BuyGoodsOk exception:" + ex.ToString(), LogFilter.SYSTEM);
		}
		// Only a response that carried a nonzero maximum count updates the VIP gain info.
		if (maxVIPGainEXPCnt > 0)
		{
			Global.me.vipSystem.SetGainExpInfo(curVIPGainEXPCnt, maxVIPGainEXPCnt, vipGainEXPRate);
		}
		// The first matching case wins: bonus goods, group buying, free gift, a package with no
		// rewards, then any reward sent to mail.
		string desc = string.Empty;
		if (bonusGoods)
		{
			desc = Localization.Get("SHOP_BONUS_MAILBOX");
		}
		else if (data_.isGroupBuying)
		{
			desc = Localization.Get("SHOP_JOINT_BUYING_GETINFO");
		}
		else if (data_.isFreeGift)
		{
			desc = Localization.Get("SHOP_FREEGIFT_03");
		}
		else if (data_.isPackage && pickResults.Count == 0)
		{
			desc = Localization.Get("MISSION_MAILBOX2");
		}
		else if (pickResults.Exists((RandomPickResult d) => d.reward.toMail))
		{
			desc = Localization.Get("MISSION_MAILBOX4");
		}
		// The top-level ability counts only when it has a real ID; abilities listed in the array
		// are always kept.
		if (newTermService.newAbilityID != ABILITY.NONE)
		{
			termServices.Add(newTermService);
		}
		if (isSendMail)
		{
			Global.executor.Register(delegate
			{
				Global.popup.ShowOk(string.Format(Localization.Get("SELECT_TICKET_CANCEL"), data_.name), delegate
				{
					Global.executor.Next(EXECUTOR_TIME.BUY_GOODS);
				});
			}, EXECUTOR_TIME.BUY_GOODS, ++executorIndex, EXECUTOR_TYPE.SEQ);
			Global.nmlog.ShopBuy(data_, CommonUtil.ExtractUsedItemList(updatedItems), null, 0, freeBuyYN);
		}
		else if (termServices.Count > 0)
		{
			Global.executor.Register(delegate
			{
				ItemRewardPopup.Show(data_, Localization.Get("LB_BUY"), data_.name, string.Empty);
				ItemRewardPopup.instance.SetOnCloseDelegate(delegate
				{
					Global.executor.Next(EXECUTOR_TIME.BUY_GOODS);
				});
			}, EXECUTOR_TIME.BUY_GOODS, ++executorIndex, EXECUTOR_TYPE.SEQ);
			foreach (NewTermService termService in termServices)
			{
				Global.me.termAbilityList.Add(termService.newAbilityID, termService.newAbilityExpireTime, WWWUtil.recentNow, termService.newAbilityParam, termService.newAbilityRewardTime);
			}
			Global.me.termAbilityList.Sort();
			Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.TERM_ABILITY_CHANGED));
			Global.nmlog.ShopBuy(data_, CommonUtil.ExtractUsedItemList(updatedItems), null, (int)termServices[0].newAbilityID, freeBuyYN);
		}
		else if (pickResults.Count > 0)
		{
			// A single reward on non-refund goods shows the hero result scene when the pick allows
			// it, otherwise the item reward popup.
			if (pickResults.Count == 1 && !data_.isRefund)
			{
				randomPickResult = pickResults[0];
				if (randomPickResult.isEnableShowHero)
				{
					if (randomPickResult.reward.type == REWARD_TYPE.HERO)
					{
						int heroId = randomPickResult.reward.value;
						LobbyPreviewManager.PreviewHeroId = heroId;
						Global.sceneMgr.SwitchScene(SCENE.HeroResult, false);
						SceneHeroResultArg arg = new SceneHeroResultArg();
						arg.resultType = SceneHeroResult.RESULT.Gacha;
						arg.heroMapCount = 0;
						arg.shopItemData = randomPickResult.shopData;
						HeroData heroData = Global.db.GetHeroData(heroId);
						if (heroData != null)
						{
							if (heroData.grade >= Global.constant.GetBroadCastHeroGrade(CHAT_TYPE.SHOP))
							{
								ChatSystem.SendHeroLinkChatWithShopData(CHAT_TYPE.SHOP, heroId, arg.shopItemData, CHAT_SERVER_TYPE.LOBBY);
							}
							// The loop body does not use i, so arg.curHeroId becomes the drawn ID
							// whenever prevHeroList has at least one entry and stays unset
							// otherwise.
							if (prevHeroList != null)
							{
								for (int i = 0; i < prevHeroList.Count; i++)
								{
									arg.curHeroId = heroId;
								}
							}
						}
						Global.executor.Register(delegate
						{
							Global.sceneMgr.GetCurrentScene(delegate(GameObject scene)
							{
								scene.SendMessage("Show", arg);
							});
						}, EXECUTOR_TIME.BUY_GOODS, ++executorIndex, EXECUTOR_TYPE.SEQ);
					}
					else if (randomPickResult.reward.type == REWARD_TYPE.SELECT_HERO_ITEM)
					{
						LobbyPreviewManager.PreviewHeroId = randomPickResult.heroId;
						Global.sceneMgr.SwitchScene(SCENE.HeroResult, false);
						SceneHeroResultArg arg = new SceneHeroResultArg();
						arg.resultType = SceneHeroResult.RESULT.Gacha;
						arg.shopItemData = randomPickResult.shopData;
						RewardData randomPick = Global.db.GetRandomPick(randomPickResult.reward.value);
						if (randomPick != null)
						{
							arg.heroMapCount = randomPick.qty;
						}
						ItemData itemData = Global.db.GetItemData(randomPickResult.reward.value);
						if (itemData != null)
						{
							arg.heroMapName = itemData.Name;
						}
						Global.executor.Register(delegate
						{
							Global.sceneMgr.GetCurrentScene(delegate(GameObject scene)
							{
								scene.SendMessage("Show", arg);
							});
						}, EXECUTOR_TIME.BUY_GOODS, ++executorIndex, EXECUTOR_TYPE.SEQ);
					}
					else
					{
						LobbyPreviewManager.PreviewHeroId = randomPickResult.heroId;
						Global.sceneMgr.SwitchScene(SCENE.HeroResult, false);
						SceneHeroResultArg arg = new SceneHeroResultArg();
						arg.resultType = SceneHeroResult.RESULT.Gacha;
						arg.shopItemData = randomPickResult.shopData;
						arg.heroMapCount = randomPickResult.reward.qty;
						Global.executor.Register(delegate
						{
							Global.sceneMgr.GetCurrentScene(delegate(GameObject scene)
							{
								scene.SendMessage("Show", arg);
							});
						}, EXECUTOR_TIME.BUY_GOODS, ++executorIndex, EXECUTOR_TYPE.SEQ);
					}
				}
				else
				{
					Global.executor.Register(delegate
					{
						ItemRewardPopup.ShowBuyResult(Localization.Get("LB_BUY"), randomPickResult.reward, desc, null, data_, freeBuyYN);
						ItemRewardPopup.instance.SetOnCloseDelegate(delegate
						{
							Global.executor.Next(EXECUTOR_TIME.BUY_GOODS);
						});
					}, EXECUTOR_TIME.BUY_GOODS, ++executorIndex, EXECUTOR_TYPE.SEQ);
				}
			}
			else if (data_.goods.isPackage || data_.isRefund)
			{
				List<RewardData> rewards = new List<RewardData>();
				foreach (RandomPickResult pickResult in pickResults)
				{
					rewards.Add(pickResult.reward);
				}
				Global.executor.Register(delegate
				{
					PackageItemRewardPopup.Show(rewards, desc, data_);
					PackageItemRewardPopup.instance.SetOnCloseDelegate(delegate
					{
						Global.executor.Next(EXECUTOR_TIME.BUY_GOODS);
					});
				}, EXECUTOR_TIME.BUY_GOODS, ++executorIndex, EXECUTOR_TYPE.SEQ);
			}
			else
			{
				// The multi-draw popup gets OnBuyGoodsOk as its purchase callback, so buying again
				// from the popup runs back through this method.
				Global.executor.Register(delegate
				{
					MultiGachaItemPopup.Show(data_, delegate(BuyGoodsResult r, ShopItemData tempData)
					{
						OnBuyGoodsOk(r, tempData);
					}, pickResults, delegate
					{
						Global.executor.Next(EXECUTOR_TIME.BUY_GOODS);
					}, prevHeroList);
					Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.MULTI_GACHA_DRAW_RESP));
				}, EXECUTOR_TIME.BUY_GOODS, ++executorIndex, EXECUTOR_TYPE.SEQ);
			}
			// For each drawn hero, a previously owned hero of the same group has its ID replaced
			// in the decks by the drawn ID. TEAM_CHANGED fires when any owned heroes were
			// recorded.
			if (prevHeroList != null)
			{
				HeroData drawnHeroData = null;
				HeroData ownedHeroData = null;
				for (int j = 0; j < pickResults.Count; j++)
				{
					if (pickResults[j].reward.type != REWARD_TYPE.HERO)
					{
						continue;
					}
					drawnHeroData = Global.db.GetHeroData(pickResults[j].reward.value);
					if (drawnHeroData == null)
					{
						continue;
					}
					for (int k = 0; k < prevHeroList.Count; k++)
					{
						ownedHeroData = Global.db.GetHeroData(prevHeroList[k]);
						if (ownedHeroData != null && ownedHeroData.groupId == drawnHeroData.groupId)
						{
							ChangeHeroDeck(ownedHeroData.heroId, drawnHeroData.heroId);
						}
					}
				}
				if (prevHeroList.Count > 0)
				{
					Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.TEAM_CHANGED));
				}
			}
			Global.nmlog.ShopBuy(data_, CommonUtil.ExtractUsedItemList(updatedItems), pickResults, 0, freeBuyYN);
		}
		else
		{
			// Without drawn rewards, the shown reward is a copy of the goods definition. Cash and
			// gold show the amounts from the result, and a full-charge energy item shows
			// EnergyMax.
			RewardData reward = data_.goods.Clone();
			if (data_.goods.isPackage)
			{
				Global.executor.Register(delegate
				{
					PackageItemPopup.Show(data_, Localization.Get("PACKAGE_02"), PACKAGE_SHOW_TYPE.MESSAGE, SCENE.None, desc);
					PackageItemPopup.instance.SetOnCloseDelegate(delegate
					{
						Global.executor.Next(EXECUTOR_TIME.BUY_GOODS);
					});
				}, EXECUTOR_TIME.BUY_GOODS, ++executorIndex, EXECUTOR_TYPE.SEQ);
			}
			else
			{
				switch (reward.type)
				{
				case REWARD_TYPE.CASH:
					reward.qty = result.addCash;
					break;
				case REWARD_TYPE.GOLD:
					reward.qty = result.addCoin;
					break;
				case REWARD_TYPE.ENERGY:
					if (data_.isFullCharge)
					{
						reward.qty = Global.me.EnergyMax;
					}
					break;
				}
				// Buying a nickname-change item queues the nickname input popup in place of the
				// reward popup. Cancelling that input shows a notice.
				bool nicknamePopupQueued = false;
				if (reward.type == REWARD_TYPE.ITEM)
				{
					ItemData rewardItemData = Global.db.GetItemData(reward.value);
					if (rewardItemData != null && rewardItemData.itemType == ITEM_TYPE.ConsumableNicknameChange)
					{
						MyItem item = Global.me.inventory.GetItem(ITEM_TYPE.ConsumableNicknameChange);
						if (item != null)
						{
							Global.executor.Register(delegate
							{
								Global.GetPrefab<NickNameInputPopup>().Show(null, delegate
								{
									Global.popup.ShowOk(Localization.Get("POPUP_NICK_CHANGE_CANCEL"), null, string.Empty, NGUIText.Alignment.Automatic);
								}, item.isn);
							}, EXECUTOR_TIME.BUY_GOODS, ++executorIndex, EXECUTOR_TYPE.SEQ);
							nicknamePopupQueued = true;
						}
					}
				}
				if (!nicknamePopupQueued)
				{
					Global.executor.Register(delegate
					{
						ItemRewardPopup.ShowBuyResult(Localization.Get("LB_BUY"), reward, desc, null, data_);
						if (Global.me.vipSystem.currentConsumption > prevConsumption)
						{
							ItemRewardPopup.SetVipInfo(prevConsumption, Global.me.vipSystem.currentConsumption);
						}
						ItemRewardPopup.instance.SetOnCloseDelegate(delegate
						{
							Global.executor.Next(EXECUTOR_TIME.BUY_GOODS);
						});
					}, EXECUTOR_TIME.BUY_GOODS, ++executorIndex, EXECUTOR_TYPE.SEQ);
				}
			}
			// In this branch IAP purchases are not logged by ShopBuy.
			if (data_.priceType != PRICE_TYPE.IAP)
			{
				Global.nmlog.ShopBuy(data_, CommonUtil.ExtractUsedItemList(updatedItems), null, 0, freeBuyYN);
			}
		}
		// A VIP level-up is queued after the purchase popups so it shows last.
		if (level < Global.me.vipSystem.Level)
		{
			Global.executor.Register(delegate
			{
				Global.GetPrefab<VIPLevelUpPopup>().Show();
				Global.GetPrefab<VIPLevelUpPopup>().SetOnCloseDelegate(delegate
				{
					Global.executor.Next(EXECUTOR_TIME.BUY_GOODS);
				});
			}, EXECUTOR_TIME.BUY_GOODS, ++executorIndex, EXECUTOR_TYPE.SEQ);
		}
		Global.executor.Exec(EXECUTOR_TIME.BUY_GOODS);
		myShop.refreshGoodsManager.OnBuyedRefreshGoods(data_.id);
	}

	/// <summary>
	/// Pre-scans only the newHeroList property. prevHeroList stays null when that key is missing or
	/// parsing fails, and becomes an empty list when new heroes come in but none replaces an owned
	/// one.
	/// </summary>
	private void CheckPrevHeroList(string text, out List<int> prevHeroList)
	{
		prevHeroList = null;
		try
		{
			JsonReader jsonReader = new JsonReader(text);
			while (jsonReader.Read())
			{
				if (!JsonUtil.IsPropertyToken(jsonReader))
				{
					continue;
				}
				string propertyName = JsonUtil.GetPropertyName(jsonReader);
				switch (propertyName[0])
				{
				case 'n':
					if (propertyName.Equals("newHeroList"))
					{
						GetPrevHeroList(jsonReader, out prevHeroList);
					}
					break;
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("[E] BuyGoodsOk exception:" + ex.ToString(), LogFilter.SYSTEM);
		}
	}

	/// <summary>
	/// Walks the same array shape as AddNewHeroListJson but changes nothing. One MyHeroInfo is
	/// reused across objects, and for each closed object with a nonzero HeroId, the currently owned
	/// hero of that group, first match, adds its HeroId.
	/// </summary>
	private void GetPrevHeroList(JsonReader reader, out List<int> prevHeroList)
	{
		prevHeroList = new List<int>();
		MyHeroInfo myHeroInfo = new MyHeroInfo();
		int depth = 0;
		while (reader.Read())
		{
			if (JsonUtil.IsArrayEndToken(reader) && depth == 0)
			{
				break;
			}
			if (JsonUtil.IsObjectEndToken(reader))
			{
				depth--;
				if (myHeroInfo.HeroId == 0)
				{
					continue;
				}
				int i = 0;
				for (int count = myHeroes.Count; i < count; i++)
				{
					if (myHeroes[i].HeroGroupId == myHeroInfo.HeroGroupId)
					{
						prevHeroList.Add(myHeroes[i].HeroId);
						break;
					}
				}
			}
			else if (JsonUtil.IsObjectStartToken(reader))
			{
				depth++;
			}
			else if (JsonUtil.IsPropertyToken(reader))
			{
				myHeroInfo.LoadPropertyJson(reader);
			}
		}
	}

	/// <summary>
	/// Called by name through Invoke in OnMissionNoticeCheckDelay, so renaming it breaks the
	/// delayed check.
	/// </summary>
	public void OnMissionNoticeCheck()
	{
		CheckMissionNotice(null);
	}

	public void OnMissionNoticeCheckDelay(float delay = 0f)
	{
		Invoke("OnMissionNoticeCheck", delay);
	}

	/// <summary>
	/// When notices are allowed, every queued mission ID goes to one dialog and the queue is
	/// emptied. Otherwise the callback runs at once and the queue waits for a later check.
	/// </summary>
	public void CheckMissionNotice(DialogPopup.CallbackOnEndDialog callback, bool checkexcutor = true)
	{
		if (EnableMissionNotice(checkexcutor))
		{
			Global.dialog.AchiveMission(noticeMissionList.ToArray(), callback);
			noticeMissionList.Clear();
		}
		else if (callback != null)
		{
			callback();
		}
	}

	public bool EnableMissionNotice(bool checkexcutor)
	{
		if (!HasMissionNotice())
		{
			return false;
		}
		return EnableNotice(checkexcutor);
	}

	/// <summary>
	/// Notices need a connected session, no running tutorial, the lobby, a current scene that is
	/// neither HeroResult nor None, no UI collision entries, and, when checkexcutor is set, an idle
	/// executor. Any failed gate returns false.
	/// </summary>
	public bool EnableNotice(bool checkexcutor)
	{
		if (!isConnected)
		{
			return false;
		}
		if (Global.Tutorial.IsPlaying())
		{
			return false;
		}
		if (!CommonUtil.IsInLobby())
		{
			return false;
		}
		if (Global.sceneMgr.CurScene == SCENE.HeroResult)
		{
			return false;
		}
		if (Global.sceneMgr.CurScene == SCENE.None)
		{
			return false;
		}
		if (!Global.UiCollisionManager.IsEmpty)
		{
			return false;
		}
		if (checkexcutor && Global.executor.IsPlaying)
		{
			return false;
		}
		return true;
	}

	public bool HasMissionNotice()
	{
		return noticeMissionList.Count > 0;
	}

	/// <summary>
	/// The sort uses ConfigUI's tier, level and grade settings. The resulting order is what the
	/// first-match lookups such as GetFirstAvailableHeroInfoForVillainSiegeMulti return.
	/// </summary>
	public void SortMyHeroes()
	{
		Global.me.myHeroes.Sort((MyHeroInfo lhs, MyHeroInfo rhs) => lhs.Compare(rhs, ConfigUI.HeroTierSort, ConfigUI.HeroLevelSortEnable, ConfigUI.HeroLevelSort, ConfigUI.HeroGradeSort));
	}

	public MyInventory GetInvenotry()
	{
		return inventory;
	}

	public MyItem GetItem(long isn)
	{
		return inventory.GetItem(isn);
	}

	public List<TeamSetBuff> GetTeamBuffList()
	{
		return teamBuffList;
	}

	/// <summary>
	/// Recounts on every call and returns the new array, which is also stored in myClassCount.
	/// </summary>
	public int[] GetNumOfHeroClass()
	{
		CountingHeroClass(out myClassCount);
		return myClassCount;
	}

	public MyHeroInfo GetLeader()
	{
		return Global.me.GetCurrentDeckHero(0);
	}

	/// <summary>
	/// The type argument is not used; the count comes from the item ID alone.
	/// </summary>
	public int GetItemCount(ITEM_TYPE type, int itemId)
	{
		return inventory.GetItemCount(itemId);
	}

	public int GetItemCount(int itemId)
	{
		return inventory.GetItemCount(itemId);
	}

	public int GetAllianceLevel()
	{
		return allianceLevel;
	}

	/// <summary>
	/// Stores the final step mask and logs the tutorial end.
	/// </summary>
	public void SetTutorialEnd(long tutorialMainStep)
	{
		Global.me.TutorialMainStep = tutorialMainStep;
		Global.nmlog.TutorialEnd();
	}

	/// <summary>
	/// Checks whether the player can pay cost and can show a popup naming the missing resource. The
	/// key is the prefix plus a suffix, such as SYS_NOTENOUGH_GOLD. For ITEM, cost.value is the
	/// item ID. A gold cost of 500 against a Coin of 300 returns false, and reward types without a
	/// case return true.
	/// </summary>
	public bool Has(RewardData cost, bool popup = false, string popupMsgKeyPrefix = "SYS")
	{
		switch (cost.type)
		{
		case REWARD_TYPE.ENERGY:
			if (cost.qty > Global.me.Energy)
			{
				if (popup)
				{
					Global.popup.ShowOkCancel(Localization.Get(popupMsgKeyPrefix + "_NOTENOUGH_ENERGY"), Global.Root, "MoveToEnergyShop");
				}
				return false;
			}
			break;
		case REWARD_TYPE.CASH:
			if (cost.qty > Global.me.Cash)
			{
				if (popup)
				{
					Global.popup.ShowOkCancel(Localization.Get(popupMsgKeyPrefix + "_NOTENOUGH_CASH"), Global.Root, "MoveToCashShop");
				}
				return false;
			}
			break;
		case REWARD_TYPE.GOLD:
			if (cost.qty > Global.me.Coin)
			{
				if (popup)
				{
					Global.popup.ShowOkCancel(Localization.Get(popupMsgKeyPrefix + "_NOTENOUGH_GOLD"), Global.Root, "MoveToGoldShop");
				}
				return false;
			}
			break;
		case REWARD_TYPE.FRIENDSHIPPOINT:
			if (cost.qty > Global.me.FriendshipPoint)
			{
				if (popup)
				{
					Global.popup.ShowOk(Localization.Get(popupMsgKeyPrefix + "_NOTENOUGH_FRIENDPOINT"));
				}
				return false;
			}
			break;
		case REWARD_TYPE.TROPHY:
			if (cost.qty > Global.me.myPVP.trophy)
			{
				if (popup)
				{
					Global.popup.ShowOk(Localization.Get(popupMsgKeyPrefix + "_NOTENOUGH_TROPHY"));
				}
				return false;
			}
			break;
		case REWARD_TYPE.CHAOTIC:
			if (cost.qty > Global.me.ChaoticStone)
			{
				if (popup)
				{
					Global.popup.ShowOk(Localization.Get(popupMsgKeyPrefix + "_NOTENOUGH_CHAOTICSTONE"));
				}
				return false;
			}
			break;
		case REWARD_TYPE.ITEM:
			if (cost.qty > inventory.GetItemCount(cost.value))
			{
				ItemData itemData = Global.db.GetItemData(cost.value);
				if (popup)
				{
					Global.popup.ShowOk(string.Format(Localization.Get(popupMsgKeyPrefix + "_NOTENOUGH_ITEM"), itemData.Name, cost.qty));
				}
				return false;
			}
			break;
		}
		return true;
	}

	/// <summary>
	/// Available only while FirstFailRewardYN is false. It then needs at least one hero in the
	/// FailCarePickId pick list whose group the player does not own.
	/// </summary>
	public bool IsEnableFailCareStart()
	{
		if (FirstFailRewardYN)
		{
			return false;
		}
		List<RewardData> randomPickList = Global.db.GetRandomPickList(Global.constant.FailCarePickId);
		if (randomPickList != null)
		{
			for (int i = 0; i < randomPickList.Count; i++)
			{
				int heroId = randomPickList[i].value;
				HeroData heroData = Global.db.GetHeroData(heroId);
				if (heroData == null)
				{
					continue;
				}
				int heroGroupId = heroData.HeroGroupId;
				if (Global.me.GetHeroByGroupId(heroGroupId) == null)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// The cached info is reused, with the callback run at once, when the timer check fails, the
	/// update is not forced and the alliance ID matches the cached one. Otherwise a request is sent
	/// when connected; when offline the callback runs with the cached data.
	/// </summary>
	public void UpdateAllianceWarInfo(OnUpdatedDelegate onUpdatedDelegate, bool forceUpdate = false)
	{
		onAllianceWarInfoDelegate = onUpdatedDelegate;
		if (!allianceWarInfoTimer.CheckRemainTime() && !forceUpdate && preAllianceWarInfoId == myAlliance.myAllianceId)
		{
			OnAllianceWarInfoed();
		}
		else if (Global.me.isConnected)
		{
			Global.packetTransfer.EnterGuildPveLobby(base.gameObject);
		}
		else
		{
			OnAllianceWarInfoed();
		}
	}

	/// <summary>
	/// Unlike OnRenewed, this does not clear the stored delegate, so it stays set until the next
	/// UpdateAllianceWarInfo.
	/// </summary>
	private void OnAllianceWarInfoed()
	{
		onAllianceWarInfoDelegate();
	}

	/// <summary>
	/// Parses the alliance-war lobby response into a fresh AllianceInfo and rank list. After the
	/// loop, the rank list and alliance are replaced together, the alliance ID is remembered for
	/// the cache check, the ALLINANCEWAR_INFO_TIMER window starts, and the stored callback runs.
	/// </summary>
	private void EnterGuildPveLobbyOk_(string text)
	{
		List<AllianceInfo> firstRankList = new List<AllianceInfo>();
		AllianceInfo allianceInfo = new AllianceInfo();
		JsonReader jsonReader = new JsonReader(text);
		while (jsonReader.Read())
		{
			if (jsonReader.Token != JsonToken.PropertyName)
			{
				continue;
			}
			string propertyName = JsonUtil.GetPropertyName(jsonReader);
			if (propertyName.Equals("pgld"))
			{
				allianceInfo.LoadJson(jsonReader);
			}
			else if (propertyName.Equals("pvePlayCnt"))
			{
				Global.me.myAlliance.warPlayTicket = JsonUtil.GetValueInt(jsonReader);
			}
			else if (propertyName.Equals("pgmb"))
			{
				// The member list of this response is loaded into the alliance's awaiter list.
				allianceInfo.LoadMemberListJson(jsonReader, ref allianceInfo.awaiterList);
			}
			else if (propertyName.Equals("cnfBatKey"))
			{
				Global.me.myAlliance.warMaxTicket = JsonUtil.GetValueInt(jsonReader);
			}
			else if (propertyName.Equals("cnfBatRetry"))
			{
				Global.me.myAlliance.warRetryCount = JsonUtil.GetValueInt(jsonReader);
			}
			else if (propertyName.Equals("gwJoinCnt"))
			{
				Global.me.myAlliance.warJoinGuildCount = JsonUtil.GetValueInt(jsonReader);
			}
			else if (propertyName.Equals("gwRank"))
			{
				// Each ranking object is read whole by LoadJson as soon as it opens, so
				// rankedAlliance is already null when the array ends.
				AllianceInfo rankedAlliance = null;
				while (jsonReader.Read())
				{
					if (jsonReader.Token == JsonToken.ObjectStart)
					{
						rankedAlliance = new AllianceInfo();
						rankedAlliance.LoadJson(jsonReader);
						firstRankList.Add(rankedAlliance);
						rankedAlliance = null;
					}
					else if (jsonReader.Token == JsonToken.ArrayEnd)
					{
						if (rankedAlliance != null)
						{
							firstRankList.Add(rankedAlliance);
						}
						break;
					}
				}
			}
			else if (propertyName.Equals("nextResetTime"))
			{
				long epochTime = JsonUtil.GetValueLong(jsonReader);
				Global.timerManager.SetupAllianceWarWeeklyRankTimer(WWWUtil.recentNow, epochTime);
			}
			else if (propertyName.Equals("allianceBattle"))
			{
				myAlliance.warCondition = JsonParser.Parse<AllianceWarWeeklyConditionData>(jsonReader);
			}
		}
		myAlliance.warFirstRankList = firstRankList;
		myAlliance.SetMyAlliance(allianceInfo);
		preAllianceWarInfoId = myAlliance.myAllianceId;
		allianceWarInfoTimer.Setup(WWWUtil.recentNow, WWWUtil.recentNow + ALLINANCEWAR_INFO_TIMER);
		OnAllianceWarInfoed();
	}

	public void ResetAllianceWarInfoTimer()
	{
		allianceWarInfoTimer.Clear();
	}

	public bool IsMaxArenaTrophy()
	{
		return Global.me.myPVP.trophy >= Global.constant.MaxArenaTrophy;
	}

	public bool IsMaxChaoticStone()
	{
		return Global.me.ChaoticStone >= Global.constant.MaxChaoticStone;
	}

	public List<MyItem> GetEquipComicsCards()
	{
		return Global.me.myComicsCard.GetEquipCards();
	}

	public ISO8SetBuff GetISO8SetBuff(MyHeroInfo heroInfo)
	{
		return heroInfo.GetISO8SetBuff(GetInvenotry());
	}

	/// <summary>
	/// Leaves the deck state unchanged when the stage index has no data.
	/// </summary>
	public void SetupDeckForStartStageWithStageIndex(int stageIndex)
	{
		StageData stageData = Global.db.GetStageData(stageIndex);
		if (stageData != null)
		{
			SetupDeckForStartStage(Deck.GetStateWithStageType(stageData.stageType));
		}
	}

	public void SetupDeckForStartStage(Deck.STATE deckState = Deck.STATE.DEFAULT)
	{
		Global.me.SetDeckState(deckState);
	}

	public int CountDeckHeroClassType(HERO_CLASS heroClass)
	{
		return Global.userMgr.CountDeckHeroClassType(heroClass);
	}

	/// <summary>
	/// True only when deck slots 0 and 1 are both filled; later slots are not checked.
	/// </summary>
	public bool EnableTutorialHeroReplace()
	{
		int i = 0;
		for (int slotLength = deck.slotLength; i < slotLength; i++)
		{
			MyHeroInfo currentDeckHero = GetCurrentDeckHero(i);
			if (i < 2 && currentDeckHero == null)
			{
				return false;
			}
		}
		return true;
	}

	public FIRSTBUY_UNIFORM FirstBuyUniform
	{
		get
		{
			return firstBuyUniform;
		}
		set
		{
			firstBuyUniform = value;
		}
	}

	/// <summary>
	/// True for ENABLE and for every state declared after it in FIRSTBUY_UNIFORM.
	/// </summary>
	public bool IsFirstBuyUniform()
	{
		return FirstBuyUniform >= FIRSTBUY_UNIFORM.ENABLE;
	}

	/// <summary>
	/// An unset state becomes DISABLE if any costume is owned, else ENABLE. Once the unlock stage
	/// is cleared, an enabled state is compared with the fbu timestamp. If the period has passed it
	/// needs confirmation, otherwise it is confirmed. A missing timestamp reads as 0, so the
	/// elapsed time is the whole Unix time. With a period of 86400 and a stamp 1000 seconds old,
	/// the state becomes ENABLE_CONFIRMED.
	/// </summary>
	public void CheckFirstBuyUniform()
	{
		if (firstBuyUniform == FIRSTBUY_UNIFORM.NONE)
		{
			bool flag = Global.me.myCostume.HasCostume();
			if (flag)
			{
				firstBuyUniform = FIRSTBUY_UNIFORM.DISABLE;
			}
			else
			{
				firstBuyUniform = FIRSTBUY_UNIFORM.ENABLE;
			}
		}
		if (firstBuyUniform == FIRSTBUY_UNIFORM.ENABLE)
		{
			if (Global.me.stagePlayInfo.IsStageClear(Global.constant.UniformFirstBuyStageId))
			{
				int @int = PlayerPrefs.GetInt("fbu", 0);
				int num = CommonUtil.GetUnixTime() - @int;
				if (num >= Global.constant.UniformFirstBuyPeriod)
				{
					firstBuyUniform = FIRSTBUY_UNIFORM.ENABLE_NEEDCONFIRM;
				}
				else
				{
					firstBuyUniform = FIRSTBUY_UNIFORM.ENABLE_CONFIRMED;
				}
			}
		}
		else if (firstBuyUniform == FIRSTBUY_UNIFORM.ENABLE_CONFIRMED)
		{
			int int2 = PlayerPrefs.GetInt("fbu", 0);
			int num2 = CommonUtil.GetUnixTime() - int2;
			if (num2 >= Global.constant.UniformFirstBuyPeriod)
			{
				firstBuyUniform = FIRSTBUY_UNIFORM.ENABLE_NEEDCONFIRM;
			}
		}
	}

	/// <summary>
	/// The raid helper's own checks come first. The main raid deck must then exist and be full, and
	/// a popup explains the refusal when requested.
	/// </summary>
	public bool CanRaidStageStart(bool isShowPopup, PopupUI.PopupDelegate failOkDelegate = null)
	{
		if (!Global.me.raidDataHelper.CanRaid(isShowPopup, failOkDelegate))
		{
			return false;
		}
		DeckHeroList deck = Global.me.raidDataHelper.GetDeck(Deck.DeckGroup.MainDeck);
		if (deck == null || !deck.IsFull())
		{
			if (isShowPopup)
			{
				Global.popup.ShowOk(Localization.Get("RAID_TEAM_DEPLOYHERO"));
			}
			return false;
		}
		return true;
	}

	public bool enableGuideQuest()
	{
		return guideQuest.type != GUIDE_QUEST_TYPE.NONE;
	}

	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so every index is valid; 0 is
	/// returned when no heroes are owned.
	/// </summary>
	public int RandomHero()
	{
		if (myHeroes == null || myHeroes.Count == 0)
		{
			return 0;
		}
		int index = UnityEngine.Random.Range(0, myHeroes.Count);
		MyHeroInfo myHeroInfo = myHeroes[index];
		return myHeroInfo.HeroId;
	}

	/// <summary>
	/// Counts the heroes whose grade passes CommonUtil.Compare with func against grade; null
	/// entries are skipped.
	/// </summary>
	public int GetHeroCountWithGrade(int grade, COMPARE_FUNC func)
	{
		int heroCount = 0;
		List<MyHeroInfo> heroes = Global.me.myHeroes;
		for (int i = 0; i < heroes.Count; i++)
		{
			MyHeroInfo myHeroInfo = heroes[i];
			if (myHeroInfo != null && CommonUtil.Compare(func, myHeroInfo.Grade, grade))
			{
				heroCount++;
			}
		}
		return heroCount;
	}

	/// <summary>
	/// The reward lists and day counts are reset before parsing, so a response without them leaves
	/// them empty or 0. At the end, SetEnableAttendInfo receives the last weekly-attendance event
	/// found, or null when none was found, together with the updated event numbers.
	/// </summary>
	public void ParseAttendanceInfo(string text)
	{
		Global.me.attendance.monthRewards.Clear();
		Global.me.attendance.weekRewards.Clear();
		Global.me.attendance.newUserDayCount = 0;
		Global.me.attendance.returnUserDayCount = 0;
		ServerEvent serverEvent = null;
		List<int> updateEventNoList = new List<int>();
		JsonReader jsonReader = new JsonReader(text);
		while (jsonReader.Read())
		{
			if (!JsonUtil.IsPropertyToken(jsonReader))
			{
				continue;
			}
			string propertyName = JsonUtil.GetPropertyName(jsonReader);
			if (propertyName.Equals("attendanceCount"))
			{
				Global.me.attendance.monthAttendCount = JsonUtil.GetValueInt(jsonReader);
			}
			else if (propertyName.Equals("attendanceRewardGroupID"))
			{
				Global.me.attendance.monthAttendGroupId = JsonUtil.GetValueInt(jsonReader);
			}
			else if (propertyName.Equals("nuac"))
			{
				Global.me.attendance.newUserDayCount = JsonUtil.GetValueInt(jsonReader);
			}
			else if (propertyName.Equals("ruac"))
			{
				Global.me.attendance.returnUserDayCount = JsonUtil.GetValueInt(jsonReader);
			}
			else if (propertyName.Equals("unreadMailCount"))
			{
				Global.me.myMail.UnreadMailCount = JsonUtil.GetValueInt(jsonReader);
			}
			else if (propertyName.Equals("arc"))
			{
				Global.me.showReturnUserRewardTimer = NewReturnUserRewardPopup.ParseEndTime(jsonReader);
			}
			else if (propertyName.Equals("eventAttendance"))
			{
				// For each eventAttendance object, eventNo and dayCount carry over from the previous
				// object when a field is missing. The weekly count is kept only when the event is
				// a weekly attendance event.
				int eventNo = 0;
				int dayCount = 0;
				while (jsonReader.Read())
				{
					if (JsonUtil.IsArrayEndToken(jsonReader))
					{
						break;
					}
					if (JsonUtil.IsObjectEndToken(jsonReader))
					{
						ServerEvent attendanceEvent = Global.me.serverEventManager.Find(eventNo);
						if (attendanceEvent != null && attendanceEvent.eventType == EVENT_TYPE.WEEKLY_ATTENDANCE_REWARD)
						{
							serverEvent = attendanceEvent;
							Global.me.attendance.weekDayCount = dayCount;
							continue;
						}
					}
					if (JsonUtil.IsPropertyName(jsonReader, "eventNo"))
					{
						eventNo = JsonUtil.GetValueInt(jsonReader);
					}
					else if (JsonUtil.IsPropertyName(jsonReader, "count"))
					{
						dayCount = JsonUtil.GetValueInt(jsonReader);
					}
				}
			}
			else if (propertyName.Equals("updateEventNoList"))
			{
				// Reads a flat array of event numbers up to its closing bracket.
				while (jsonReader.Read())
				{
					if (JsonUtil.IsArrayStartToken(jsonReader))
					{
						continue;
					}
					if (JsonUtil.IsArrayEndToken(jsonReader))
					{
						break;
					}
					updateEventNoList.Add(JsonUtil.GetValueInt(jsonReader));
				}
			}
			else if (propertyName.Equals("ar"))
			{
				// Each monthly reward object is built from its properties and added when it
				// closes.
				RewardData monthReward = null;
				while (jsonReader.Read())
				{
					if (jsonReader.Token == JsonToken.ArrayEnd)
					{
						break;
					}
					switch (jsonReader.Token)
					{
					case JsonToken.ObjectStart:
						monthReward = new RewardData();
						break;
					case JsonToken.ObjectEnd:
						if (monthReward != null)
						{
							Global.me.attendance.monthRewards.Add(monthReward);
						}
						break;
					case JsonToken.PropertyName:
						if (monthReward != null)
						{
							monthReward.LoadJson(jsonReader);
						}
						break;
					}
				}
			}
			else if (propertyName.Equals("ear"))
			{
				// Weekly rewards are read in the same way as the monthly list and go into
				// weekRewards.
				RewardData weekReward = null;
				while (jsonReader.Read())
				{
					if (jsonReader.Token == JsonToken.ArrayEnd)
					{
						break;
					}
					switch (jsonReader.Token)
					{
					case JsonToken.ObjectStart:
						weekReward = new RewardData();
						break;
					case JsonToken.ObjectEnd:
						if (weekReward != null)
						{
							Global.me.attendance.weekRewards.Add(weekReward);
						}
						break;
					case JsonToken.PropertyName:
						if (weekReward != null)
						{
							weekReward.LoadJson(jsonReader);
						}
						break;
					}
				}
			}
			else if (propertyName.Equals("updateItemList"))
			{
				// Items are added to the inventory; the changed-item list is not used afterwards.
				List<MyItem> changedItemList = null;
				Global.me.inventory.AddJson(jsonReader, ref changedItemList);
			}
		}
		Global.me.attendance.SetEnableAttendInfo(serverEvent, updateEventNoList);
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ATTENDANCE_DATA_REFRESH));
	}

	/// <summary>
	/// Returns null when the tournament has no alliance for the player.
	/// </summary>
	public List<TournamentBuffData> GetTournamentBuffList()
	{
		TournamentAllianceData myAlliance = Global.tournament.myAlliance;
		if (myAlliance == null)
		{
			return null;
		}
		return myAlliance.buffList;
	}

	/// <summary>
	/// Returns the tournament's alliance ID, which can differ from myAlliance.myAllianceId.
	/// </summary>
	public long GetAllianceId()
	{
		return Global.tournament.myAllianceId;
	}
}
