/*
 * Builds analytics records for player actions and sends each one through Plugins.FenretoS.SendLog
 * with a category id, a detail id and the user sequence string from GetPcSeq. Most event methods
 * follow the same path: return early when EnableLog is false, chain NMLogBuilder calls that add a
 * timestamp, the channel type and event-specific fields, store the built string in mCachedLog,
 * then send it, with exceptions caught and passed to Debug.LogException. Some events need values
 * that are known only before a server call, so a Preprocess_ method clears the shared property bag
 * and stores them, and the matching event method later reads them back with GetProperty. Patch
 * counts, a first-shop-open flag, a game-settings hash and a community-open timestamp persist
 * across sessions in PlayerPrefs. Several methods end by calling UserLevelUp, so a shield-level
 * change is sent as its own record after the main one.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using Monster;

/// <summary>
/// One instance carries all shared state: the last built record, the patch timing pair and the
/// property bag. The bag is shared by every Preprocess_ and event pair, so a second Preprocess_
/// call before the first event is logged wipes the first one's values, because each Preprocess_
/// begins with ClearProperties.
/// </summary>
public class NMLog
{
	/// <summary>
	/// Passed to Event and written through AddEventType. Both attendance kinds are sent under the
	/// same detail id, LOG_ID_MONTH_WEEK_ATTENDANCE, so this value is what tells them apart in the
	/// record. NONE is 0, and the two members after it take 1 and 2.
	/// </summary>
	public enum EVENT_TYPE
	{
		NONE = 0,
		MONTH_ATTENDANCE,
		WEEK_ATTENDANCE,
	}

	/// <summary>
	/// Holds the string of the most recent record built by any method. It is assigned before
	/// SendLog is called, so it still holds the new record if sending then throws.
	/// </summary>
	protected string mCachedLog;

	/// <summary>
	/// Read-only access to the last built record. It is replaced on every successful Build,
	/// whatever event produced it.
	/// </summary>
	public string CachedLog { get { return mCachedLog; } }

	/// <summary>
	/// Set by PatchStart and cleared by PatchEnd. PatchEnd sends only while this is true, so an end
	/// with no earlier start, or a second end after one start, sends nothing.
	/// </summary>
	protected bool mPatchStarted;
	/// <summary>
	/// Environment.TickCount in milliseconds at the moment PatchStart ran.
	/// </summary>
	protected int mPatchStartTick;
	/// <summary>
	/// Environment.TickCount at the moment PatchEnd ran. It stays 0 until the first PatchEnd.
	/// </summary>
	protected int mPatchEndTick;
    /// <summary>
    /// Elapsed patch time in milliseconds, found by subtracting the start tick from the end tick.
    /// For example, start 120000 and end 125500 give 5500. The subtraction is int arithmetic, so it
    /// still gives the right gap if TickCount wrapped between the two calls, as long as the gap
    /// itself fits in an int.
    /// </summary>
    public int PatchTime { get { return mPatchEndTick - mPatchStartTick; } }

	/// <summary>
	/// Checked at the top of most event methods, which return before building anything when it is
	/// false. GuideMissionStart, GuideMissionComplete, HeroMapCHargeCount, MultiGameInfo,
	/// ChangeMainHeroId and TournamentCheer do not read it, and the Preprocess_ methods fill the
	/// property bag whatever its value.
	/// </summary>
	public bool EnableLog = true;

	/// <summary>
	/// Property bag that carries values from a Preprocess_ call to the event method that logs them
	/// later. Keys are plain strings, so the writer and the reader must spell them the same way,
	/// for example heroId in Preprocess_IsoEquip and IsoEquip.
	/// </summary>
	Dictionary<string, System.Object> mProperties = new Dictionary<string, System.Object>();

	/// <summary>
	/// First write wins: a key that already exists keeps its old value and the new one is silently
	/// dropped. This is why every Preprocess_ method calls ClearProperties before storing anything.
	/// </summary>
	public void SetProperty(string key, System.Object val)
	{
		if (mProperties.ContainsKey(key) == false) mProperties.Add(key, val);
	}

	/// <summary>
	/// Returns the stored value for key, or defaultValue converted to T when the key is missing.
	/// </summary>
	public T GetProperty<T>(string key, System.Object defaultValue)
	{
		object result;
		// A stored value is unboxed or cast directly. Unboxing needs the exact stored type, so a
		// value stored as int must be read as int. A mismatch throws out of this method to the
		// caller, and every caller shown wraps the call in its own try block, which drops that
		// record.
		if (mProperties.TryGetValue(key, out result)) return (T)result;
		else
		{
			// When the key is missing, defaultValue goes through the same cast, and a failure is
			// caught and logged. For example, GetProperty<long>("allianceId", 0) with no stored
			// key passes a boxed int, which cannot be unboxed as long, so the catch runs and the
			// method still ends up returning 0.
			try { return (T)defaultValue; }
			catch (Exception e) { Debug.LogError(e, LogFilter.SYSTEM); }
		}
		// Reached only after the default-value cast failed and was logged.
		return default(T);
	}

	public void ClearProperties()
	{
		// Empties the bag, so earlier Preprocess_ values cannot leak into the next event.
		mProperties.Clear();
	}

	private static string GetIP()
	{
		// Reads the address straight from Plugins.common with no formatting.
		return Plugins.common.ipAddress;
	}

	/// <summary>
	/// Local time formatted as a four-digit year, then two-digit month and day separated by dashes,
	/// a space, and two-digit hour, minute and second separated by colons.
	/// </summary>
	private static string Now()
	{
		DateTime now = DateTime.Now;
        // The 00 and 0000 custom formats pad each part with zeros, so every result has the same
        // width, and the hour is the 0 to 23 value of DateTime.Hour.
        return string.Format("{0:0000}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}", now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
    }

	/// <summary>
	/// Builds the third argument of every SendLog call, which identifies the user.
	/// </summary>
	private static string GetPcSeq()
	{
		// Used when there is no current user object, for example before login completes; records
		// sent then carry this fixed marker instead of a user id.
		if (Global.me == null) return "0000-error";

		// Formats userId with no padding or prefix.
		return string.Format("{0}", Global.me.userId);
	}

	/// <summary>
	/// Builds one record that uses almost every builder field, with fixed sample arguments, and
	/// returns the string without sending it or touching mCachedLog.
	/// </summary>
	public string ExtractAllKeyValues()
	{
		// Two sample rewards: the first is logged alone through AddReward, and the pair is logged
		// as the arrItemCnt list.
		var itemCntList = new List<RewardData>();
		itemCntList.Add(new RewardData(1, 2, 3, 4));
		itemCntList.Add(new RewardData(5, 6, 7, 8));

		var builder = new NMLogBuilder();
		// The chain still reads live state for the fields that take no argument, such as the user
		// level and currency totals, and looks up stage 10306 through Global.db, so those objects
		// must exist for this call to return.
		return builder.AddNow()
			.AddChannelType()
            .AddHashed_ChannelUserId()

			.AddUserLevel()
			.AddMyCoin()
			.AddMySocialPoint()
			.AddMyTrophy()
			.AddMyChaotic()
			.AddMyEnergy()
			.AddMyCash()

            .AddGetCoin(1)
            .AddGetSocialPoint(2)
            .AddGetChaotic(3)
            .AddGetEnergy(4)
            .AddGetTrophy(5)
            .AddGetCash(6)

            .AddUseCoin(1)
            .AddUseSocialPoint(2)
            .AddUseChaotic(3)
            .AddUseEnergy(4)
            .AddUseCash(6)

            .AddPatchCount(9)

			.AddCharacterId(9999)
			.AddCharacterLevel(99)
			.AddDeckHero_Id_Level_Equip_Stat(0)

			.AddMarket()
			.AddPayAmount(999)

			.AddReward(itemCntList[0])
			.AddRewardList(itemCntList, "arrItemCnt")

			.AddReceiverUserID("sample_user_id")
			.AddHashed_ReceiveUserID("sample_user_id")
			.AddTID("tid")
			.AddMarketTID("mtid")

			.AddStageType(Global.db.GetStageData(10306))
			.AddPlayKey(800007134)
            .AddPlayTime(40)
			.AddScore(42167)
            .AddStage(44)
			.AddResult(LEVEL_RESULT.Clear)

			.AddEventCount(7)
            .AddInviteCount(1)
            .AddMissionIdx(10001)
            .AddDeckRaidAssist_Id_Level()
			.Build();
	}

	/// <summary>
	/// Sends a record made of only the timestamp, channel type and hashed channel user id.
	/// </summary>
	public void Join()
	{
		if (EnableLog == false) return;
		try
		{
			// The new record is stored in mCachedLog before sending, as in every event method
			// here.
			mCachedLog = new NMLogBuilder()
				.AddNow()
				.AddChannelType()
				.AddHashed_ChannelUserId()
				.Build();
			// LOG_ID values pick the category and the nested enum values pick the detail id, both
			// cast to int for the plugin call.
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_DEFAULT, (int)LOG_ID_DEFAULT.LOG_ID_JOIN, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

	/// <summary>
	/// Sends a snapshot of the account at login: level, every currency total, device ids, user
	/// type, material counts, PVP league and country code.
	/// </summary>
	public void Login()
	{
		if (EnableLog == false) return;
		try
		{
			// The country code comes from the plugin.
			string countryCode = Plugins.FenretoS.GetCountryCode();
			// Null or empty codes are replaced with "xx", so the CountryCode field always holds a
			// non-empty value.
			if (string.IsNullOrEmpty(countryCode)) countryCode = "xx";
			mCachedLog = new NMLogBuilder()
				.AddNow()
				.AddChannelType()
				.AddUserLevel()
				.AddMyCash()
				.AddMyCoin()
				.AddMySocialPoint()
				.AddMyTrophy()
				.AddMyChaotic()
				.AddMyEnergy()
                .AddDeviceId()
                .AddDeviceId2()
				.AddUserType()
				.AddTierMaterial()
				.AddEquipEnhanceMaterial()
                .AddPVPLeague()
				.AddString("CountryCode", countryCode)
				.Build();
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_DEFAULT, (int)LOG_ID_DEFAULT.LOG_ID_LOGIN, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

	/// <summary>
	/// Sends a level-up record only when the shield level changed. It is private and is called at
	/// the end of GameOver, HeroDispatchComplete, Mission and GetWeeklyStageReward, after their own
	/// try blocks, so it runs even when their main record failed.
	/// </summary>
	private void UserLevelUp()
	{
		if (EnableLog == false) return;
		if (Global.me == null) return;
		// This class never writes PrevShieldLevel or ShieldLevel; it only compares them, and equal
		// values mean there is nothing to log.
		if (Global.me.PrevShieldLevel == Global.me.ShieldLevel) return;

		try
		{
			// Before and after levels come from the two compared fields, followed by the current
			// energy total.
			NMLogBuilder builder = new NMLogBuilder()
				.AddNow()
				.AddChannelType()
				.AddBeforeLevel(Global.me.PrevShieldLevel)
				.AddAfterLevel(Global.me.ShieldLevel)
                .AddMyEnergy();
            // Energy gained with the level is logged as a separate get field, taken from
            // EnergyGain.
            builder.AddGetEnergy(Global.me.EnergyGain);
			mCachedLog = builder.Build();
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_DEFAULT, (int)LOG_ID_DEFAULT.LOG_ID_LEVELUP, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

    /// <summary>
    /// Starts patch timing and counts how many patch starts have happened in a row for the current
    /// bundle version.
    /// </summary>
    public void PatchStart()
	{
        if (EnableLog == false) return;
        try
		{
			// The flag and start tick are set first, so PatchEnd can time the patch even if
			// building or sending this record fails later in the try block.
			mPatchStarted = true;
			mPatchStartTick = Environment.TickCount;

			// The stored version defaults to "0.0.0" and the stored count to 0, so on a first run
			// the count becomes 1.
			string patchVersion = PlayerPrefs.GetString("PATCH_VERSION", "0.0.0");
			int patchCount = PlayerPrefs.GetInt("PATCH_COUNT", 0) + 1;

			// A version change restarts the count. For example, a stored version equal to
			// bundleVersion with count 2 gives 3, while any other stored version gives 1.
			if (patchVersion != Plugins.common.bundleVersion)
			{
				patchCount = 1;
			}

			// Both values are saved before the record is sent, so PatchEnd reads back the same
			// count.
			PlayerPrefs.SetString("PATCH_VERSION", Plugins.common.bundleVersion);
			PlayerPrefs.SetInt("PATCH_COUNT", patchCount);

			// Logs the bundle version and the updated count.
			mCachedLog = new NMLogBuilder()
				.AddNow()
				.AddChannelType()
                .AddBundleVersion()
				.AddPatchCount(patchCount)
				.Build();
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_DEFAULT, (int)LOG_ID_DEFAULT.LOG_ID_PATCH_START, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

	/// <summary>
	/// Sends the end-of-patch record with the elapsed time, only when a PatchStart is still
	/// pending.
	/// </summary>
	public void PatchEnd()
	{
		if (EnableLog == false) return;
		try
		{
			// Clearing the flag here makes each PatchStart produce at most one end record.
			if (mPatchStarted)
			{
				mPatchStarted = false;
				// The end tick is taken before building, so PatchTime does not include the time
				// spent on this record.
				mPatchEndTick = Environment.TickCount;

	            // Reads the count saved by PatchStart without changing it.
	            int patchCount = PlayerPrefs.GetInt("PATCH_COUNT", 0);
	            mCachedLog = new NMLogBuilder()
	                .AddNow()
	                .AddChannelType()
                    .AddBundleVersion()
                    .AddPatchCount(patchCount)
	                .AddPatchTime(this.PatchTime)
	                .Build();
	            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_DEFAULT, (int)LOG_ID_DEFAULT.LOG_ID_PATCH_END, GetPcSeq(), mCachedLog);
			}
		}
		catch (Exception e) { Debug.LogException(e); }
    }

	/// <summary>
	/// Minimal record with only the timestamp and channel type.
	/// </summary>
	public void AppStart()
	{
		if (EnableLog == false) return;
		try
		{
			mCachedLog = new NMLogBuilder()
				.AddNow()
				.AddChannelType()
				.Build();
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_DEFAULT, (int)LOG_ID_DEFAULT.LOG_ID_APP_START, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

	/// <summary>
	/// Same minimal record as AppStart, under the loading-end detail id.
	/// </summary>
	public void LoadingEnd()
	{
		if (EnableLog == false) return;
		try
		{
			mCachedLog = new NMLogBuilder()
				.AddNow()
				.AddChannelType()
				.Build();
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_DEFAULT, (int)LOG_ID_DEFAULT.LOG_ID_LOADING_END, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

	/// <summary>
	/// Logs a team-slot purchase. The Slot field is numDecksPurchased read at call time, and cash
	/// spent comes from Global.me.CashLoss.
	/// </summary>
	public void UnlockTeamSlot()
	{
		if (EnableLog == false) return;
		try
		{
			// Global.me is read without a null check here; if it is null, the exception is caught
			// and nothing is sent.
			NMLogBuilder builder = new NMLogBuilder()
				.AddNow()
				.AddChannelType()
				.AddUserLevel()
				.AddInt("Slot", Global.me.numDecksPurchased)
				;
			builder.AddUseCash(Global.me.CashLoss);
			builder.AddMyCash();
			mCachedLog = builder.Build();
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_DEFAULT, (int)LOG_ID_DEFAULT.LOG_ID_UNLOCK_TEAM_SLOT, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

	/// <summary>
	/// First half of a two-step purchase log. It stores the shop item so that BuyCash, called later
	/// with the transaction ids, can read the price and quantity.
	/// </summary>
	public void Preprocess_BuyCash(ShopItemData shopItemData)
	{
		ClearProperties();
		SetProperty("shopItemData", shopItemData);
	}

	/// <summary>
	/// Logs a completed cash purchase using the item stored by Preprocess_BuyCash together with the
	/// transaction ids passed in.
	/// </summary>
	public void BuyCash(string tid, string marketTid, bool bonus)
	{
		if (EnableLog == false) return;
		try
		{
			// Bonus purchases return before anything is read or sent, and the stored item stays in
			// the bag until the next ClearProperties.
			if (bonus) return;

			// A null default casts to the class type without error, so a missing
			// Preprocess_BuyCash gives null and the method returns without sending.
			ShopItemData data = GetProperty<ShopItemData>("shopItemData", null);
			if (data == null) return;

			// Cash gained is the item's goodsQty, the money paid is curPrice, and commuterID is
			// logged as the ability value.
			int cashAmount = data.goodsQty;
			int payAmount = data.curPrice;
			int ability = data.commuterID;

			var builder = new NMLogBuilder()
				.AddNow()
				.AddChannelType()
				.AddUserLevel()
				.AddMarket()
				.AddVipLevel()
				.AddItemCode(data.itemCode)
				.AddItem(data.id, 0, 0)
				.AddPayAmount(payAmount)
				.AddGetCash(cashAmount)
				.AddMyCash()
				.AddTID(tid)
				.AddMarketTID(marketTid);
            // AddAbility is called after the chain but before Build, so it still lands in the same
            // record.
            builder.AddAbility(ability);
			mCachedLog = builder.Build();
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_SHOP, (int)LOG_ID_SHOP.LOG_ID_BUY, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

	/// <summary>
	/// Shared body for ShopBuy and DimensionShopBuy. Exactly one of shopItem and dimensionShopItem is expected:
	/// shopItem is checked first, and dimensionShopItem is used only when shopItem is null. If both are null,
	/// priceReward stays null, and the reward branches below throw unless ability is positive or
	/// there are random picks; that exception is caught and nothing is sent.
	/// </summary>
	private void ShopBuy_Internal(int logId, int logDetailId, ShopItemData shopItem, List<MyItem> usedItemList, DimensionShopItemData dimensionShopItem, List<RandomPickResult> randomPickList, int ability, bool freeNowYN)
	{
		// ShopBuy and DimensionShopBuy do not check EnableLog themselves; this check covers both
		// of them.
		if (EnableLog == false) return;
		try
		{
            // These defaults stand when neither item is given: NONE matches no case of the
            // spending switch below, so no spending is recorded.
            PRICE_TYPE priceType = PRICE_TYPE.NONE;
            int priceAmount = 0;
            int goodsId = 0;
            RewardData priceReward = null;

            // Only the price type, price amount, goods id and goods reward are taken from the
            // item; the rest of the record is built from the other arguments and from live account
            // state.
            if (shopItem != null)
            {
                priceType = shopItem.priceType;
                priceAmount = shopItem.curPrice;
                goodsId = shopItem.id;
                priceReward = shopItem.goods;
            }
            else if (dimensionShopItem != null)
            {
                priceType = dimensionShopItem.priceType;
                priceAmount = dimensionShopItem.priceValue;
                goodsId = dimensionShopItem.goodsId;
                priceReward = dimensionShopItem.goods;
            }

			var builder = new NMLogBuilder()
				.AddNow()
				.AddChannelType()
				.AddUserLevel()
                .AddItemId(goodsId, "ItemId");

            int useCash = 0;
            int useCoin = 0;
            int useSocialPoint = 0;
            int useTrophy = 0;
            int useChaotic = 0;
            int useAntimatter = 0;

            int getSocialPoint = 0;
            int getCash = 0;
            int getCoin = 0;
            int getEnergy = 0;
            int getTrophy = 0;
            int getChaotic = 0;
            int getAntimatter = 0;

            // Free purchases skip the switch, so every spending counter stays 0 even when the item
            // has a nonzero price.
            if (freeNowYN == false)
            {
                // Each price type fills exactly one spending counter with the full price. Types
                // with no case leave all counters at 0.
                switch (priceType)
                {
                    case PRICE_TYPE.CASH: useCash = priceAmount; break;
                    case PRICE_TYPE.GOLD: useCoin = priceAmount; break;
                    case PRICE_TYPE.FRIENDSHIPPOINT: useSocialPoint = priceAmount; break;
                    case PRICE_TYPE.TROPHY: useTrophy = priceAmount; break;
                    case PRICE_TYPE.CHAOTIC: useChaotic = priceAmount; break;
                    case PRICE_TYPE.ANTIMATTER: useAntimatter = priceAmount; break;
                }
            }

            // Collects rewards that are not one of the tracked currencies; it is logged below as
            // the arrItemCnt list.
            List<RewardData> gainedRewards = new List<RewardData>();
            // A positive ability takes this empty branch: no gain counters change and
            // gainedRewards stays empty, so the purchase is described by the ability field alone.
            if (ability > 0)
            {
            }
            else if (randomPickList != null && randomPickList.Count > 0)
			{
				// Random picks replace the item's own reward. For example, picks of energy qty 5
				// with value 0 and gold qty 100 with value 3 give getEnergy 5 and getCoin 100, and
				// only the gold pick goes into the list.
				for (int i = 0; i < randomPickList.Count; i++)
				{
					RandomPickResult item = randomPickList[i];
					// Whether a pick goes into the list depends on its value, not on its type, so
					// a currency pick with a positive value is both summed and listed.
					if (item.reward.value > 0)
						gainedRewards.Add(item.reward);
					// Only energy and gold are summed from picks; picks of other currencies show
					// up only in the list, and only when their value is positive.
					if (item.reward.type == REWARD_TYPE.ENERGY)
						getEnergy += item.reward.qty;
					else if (item.reward.type == REWARD_TYPE.GOLD)
						getCoin += item.reward.qty;
				}
			}
            else if (priceReward.type == REWARD_TYPE.FRIENDSHIPPOINT)
            {
                // From here on a single reward is matched by its type, and the first match wins.
                getSocialPoint += priceReward.qty;
            }
            else if (priceReward.type == REWARD_TYPE.ENERGY && Global.me.EnergyBought > 0)
            {
                // Energy uses EnergyBought rather than the reward quantity. When EnergyBought is
                // 0, an energy reward fails this test, matches none of the later types and ends up
                // in gainedRewards through the final else.
                getEnergy += Global.me.EnergyBought;
            }
            else if (priceReward.type == REWARD_TYPE.GOLD)
            {
                getCoin += priceReward.qty;
            }
			else if (priceReward.type == REWARD_TYPE.CASH)
			{
                getCash += priceReward.qty;
            }
            else if (priceReward.type == REWARD_TYPE.TROPHY)
            {
                getTrophy += priceReward.qty;
            }
            else if (priceReward.type == REWARD_TYPE.CHAOTIC)
            {
                getChaotic += priceReward.qty;
            }
            else if (priceReward.type == REWARD_TYPE.ANTIMATTER)
            {
                getAntimatter += priceReward.qty;
            }
            else
            {
                // Any reward type without a counter of its own, such as items, is logged only
                // through the list.
                gainedRewards.Add(priceReward);
            }

            // Each currency writes its gain, then its current total, then its spending. Energy has
            // no spending field here, because no price type maps to energy.
            builder.AddGetSocialPoint(getSocialPoint);
            builder.AddMySocialPoint();
            builder.AddUseSocialPoint(useSocialPoint);

            builder.AddGetEnergy(getEnergy);
            builder.AddMyEnergy();

            builder.AddGetCoin(getCoin);
            builder.AddMyCoin();
            builder.AddUseCoin(useCoin);

            builder.AddGetCash(getCash);
            builder.AddMyCash();
            builder.AddUseCash(useCash);

            builder.AddGetTrophy(getTrophy);
            builder.AddMyTrophy();
            builder.AddUseTrophy(useTrophy);

            builder.AddGetChaotic(getChaotic);
            builder.AddMyChaotic();
            builder.AddUseChaotic(useChaotic);

            // Written even when 0, so every shop record carries the field.
            builder.AddAbility(ability);

            // An empty list is passed in when nothing was collected; the output in that case
            // depends on AddRewardList.
            builder.AddRewardList(gainedRewards, "arrItemCnt");

            // Antimatter is written after the reward list, with the same gain, total and spending
            // order as the other currencies.
            builder.AddGetAntimatter(getAntimatter);
			builder.AddMyAntimatter();
			builder.AddUseAntimatter(useAntimatter);

			mCachedLog = builder.Build();
			// The two ids come from the caller, which is how one body serves several detail ids.
			Plugins.FenretoS.SendLog(logId, logDetailId, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

	/// <summary>
	/// Chooses the detail id from the shop screen currently open, then hands everything to
	/// ShopBuy_Internal with no dimension-shop item.
	/// </summary>
	public void ShopBuy(ShopItemData data, List<MyItem> usedItemList, List<RandomPickResult> randomPickList, int ability, bool freeNowYN)
	{
        // Starts false, so a missing Shop scene or a scene without a SceneShop component falls
        // back to the ordinary shop detail id.
        bool blockYN = false;
        var shopScene = Global.sceneMgr.GetScene(SCENE.Shop);
        if (shopScene != null)
        {
            SceneShop uiShop = shopScene.GetComponent<SceneShop>();
            if (uiShop != null)
            {
                // Only the event-stage and event-quest shop types switch the record to the event
                // detail id; every other type keeps the normal one.
                switch (uiShop.currentShopType)
                {
                    case SHOP_TYPE.EVENT_STAGE:
                    case SHOP_TYPE.EVENT_QUEST:
                        blockYN = true;
                        break;
                }
            }
        }

        // The category stays LOG_ID_SHOP in both branches; only the detail id changes, coming from
        // LOG_ID_EVENT or from LOG_ID_SHOP.
        if (blockYN) ShopBuy_Internal((int)LOG_ID.LOG_ID_SHOP, (int)LOG_ID_EVENT.LOG_ID_SHOPBUY, data, usedItemList, null, randomPickList, ability, freeNowYN);
		else ShopBuy_Internal((int)LOG_ID.LOG_ID_SHOP, (int)LOG_ID_SHOP.LOG_ID_SHOPBUY, data, usedItemList, null, randomPickList, ability, freeNowYN);
	}

	/// <summary>
	/// Passes null for the shop item, so ShopBuy_Internal takes its price and goods from the
	/// dimension-shop item. The defaults mean no random picks, no ability and a paid purchase.
	/// </summary>
	public void DimensionShopBuy(DimensionShopItemData data, List<RandomPickResult> randomPickList = null, int ability = 0, bool freeNowYN = false)
	{
		ShopBuy_Internal((int)LOG_ID.LOG_ID_SHOP, (int)LOG_ID_SHOP.LOG_ID_DIMENSIONSHOPBUY, null, null, data, randomPickList, ability, freeNowYN);
	}

	/// <summary>
	/// True until SetFirstShopOpen has stored 1, across sessions, since the flag lives in
	/// PlayerPrefs.
	/// </summary>
	public bool IsFirstShopOpen()
	{
		return PlayerPrefs.GetInt("FIRST_SHOP_OPEN", 0) == 0 ? true : false;
	}

	/// <summary>
	/// Stores the flag that makes IsFirstShopOpen return false from then on.
	/// </summary>
	public void SetFirstShopOpen()
	{
		PlayerPrefs.SetInt("FIRST_SHOP_OPEN", 1);
	}

	/// <summary>
	/// Sends the record without checking the flag itself, so a caller has to pair it with
	/// IsFirstShopOpen and SetFirstShopOpen to send it only once.
	/// </summary>
	public void FirstShopOpen()
	{
		if (EnableLog == false) return;
		try
		{
			mCachedLog = new NMLogBuilder()
				.AddNow()
				.AddChannelType()
				.Build();
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_SHOP, (int)LOG_ID_SHOP.LOG_ID_FIRSTSHOPOPEN, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

	/// <summary>
	/// Logs a paid refresh of the shop list, taking the cash spent from Global.me.CashLoss.
	/// </summary>
	public void ShopListRenew()
	{
		if (EnableLog == false) return;
		try
		{
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddUseCash(Global.me.CashLoss)
                .AddMyCash();

			mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_SHOP, (int)LOG_ID_SHOP.LOG_ID_LISTRENEW, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

	/// <summary>
	/// Logs granted rewards under arrItemCnt and the changed inventory entries under arrInvenCnt.
	/// </summary>
	public void GetTermServiceReward(List<RewardData> rewardList, List<MyItem> changedList)
	{
        if (EnableLog == false) return;
		try
		{
			mCachedLog = new NMLogBuilder()
				.AddNow()
				.AddChannelType()
				.AddRewardList(rewardList, "arrItemCnt")
				.AddInvenCount(changedList, "arrInvenCnt")
				.Build();
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_SHOP, (int)LOG_ID_SHOP.LOG_ID_GET_SERVICE_REWARD, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

	/// <summary>
	/// Compares the MD5 string of the current controls, graphics and performance settings with the
	/// hash stored by SetGameSettingsHash; any difference counts as a change.
	/// </summary>
	public bool IsGameSettingsChanged()
	{
		// Only the hash is compared, so the settings text itself is never written to PlayerPrefs.
		string hashString = NMLogBuilder.GetMd5String(ConfigUI.GetString_Controls_Graphics_Performance());
		// The empty-string default is used when no hash has been stored yet.
		string prefString = PlayerPrefs.GetString("GAME_SETTINGS_HASH", string.Empty);
		if (hashString != prefString)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Stores the hash of the current settings, so a later IsGameSettingsChanged returns false
	/// until the settings change again.
	/// </summary>
	public void SetGameSettingsHash()
	{
		string hashString = NMLogBuilder.GetMd5String(ConfigUI.GetString_Controls_Graphics_Performance());
		PlayerPrefs.SetString("GAME_SETTINGS_HASH", hashString);
	}

	/// <summary>
	/// Logs the current graphics, performance and controls values; it does not check
	/// IsGameSettingsChanged itself.
	/// </summary>
	public void GameSettingChanged()
	{
        if (EnableLog == false) return;
		try
		{
			mCachedLog = new NMLogBuilder()
				.AddNow()
				.AddChannelType()
				.AddGraphics()
				.AddPerformance()
				.AddControls()
				.Build();
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_CUSTOM, (int)LOG_ID_CUSTOM.LOG_ID_GAMESETTING, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

	/// <summary>
	/// Sends at most one community-open record per window, using a timestamp stored in PlayerPrefs.
	/// </summary>
	public void CommunityOpen()
	{
        if (EnableLog == false) return;
		try
		{
			// The stored time defaults to 0, so the first call sends as long as now is at least
			// 86400.
			int lastSubmitTime = PlayerPrefs.GetInt("GAME_COMMUNITY_OPEN_TIME", 0);
            int now = CommonUtil.GetUnixTime();
			int limit = 86400;
			// For example, a stored 1000 and a now of 50000 give 50000 < 87400, so nothing is
			// sent; a now of 90000 sends and becomes the new stored time.
			if (now < lastSubmitTime + limit) return;

			// The time is saved before building and sending, so a failure during the send still
			// starts a new window.
			PlayerPrefs.SetInt("GAME_COMMUNITY_OPEN_TIME", now);
			mCachedLog = new NMLogBuilder()
				.AddNow()
				.AddChannelType()
                .AddUserLevel()
				.Build();
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_CUSTOM, (int)LOG_ID_CUSTOM.LOG_ID_COMMUNITYOPEN, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

    /// <summary>
    /// Logs the connected server as addr:port, the measured latency, and the distance between the
    /// server coordinate and the device coordinate.
    /// </summary>
    public void ServerInfo(string addr, ushort port, Vector2 serverCoord, Vector2 gpsCoord, bool virtualCoord, int latency)
    {
        if (EnableLog == false) return;
		try
		{
            // DistanceKm comes from MonsterExtensions.GetGpsDistanceKm applied to the two
            // coordinates, and VirtualYN is "Y" or "N" depending on virtualCoord.
            mCachedLog = new NMLogBuilder()
				.AddNow()
				.AddChannelType()
                .AddUserLevel()
                .AddString("ServerAddrPort", string.Format("{0}:{1}", addr, port))
                .AddInt("LatencyMs", latency)
                .AddFloat("DistanceKm", MonsterExtensions.GetGpsDistanceKm(serverCoord, gpsCoord))
                .AddString("VirtualYN", virtualCoord ? "Y" : "N")
				.Build();
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_CUSTOM, (int)LOG_ID_CUSTOM.LOG_ID_SERVERINFORMATION, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs entry into an event-arena match: the stage, the arena event id, each currency's
    /// spending and total, and the items used.
    /// </summary>
    public void EventArenaMatch(List<MyItem> useItemList = null, int deckNo = 1)
    {
        if (EnableLog == false) return;
        if (Global.me == null) return;

        try
        {
            // Stage type and stage index both come from LevelPlayData.StageIndex, so that must
            // already point at the arena stage when this is called.
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddStageType(Global.db.GetStageData(LevelPlayData.StageIndex))
                .AddStage(LevelPlayData.StageIndex);

			// The event id is the one stored on entering the arena, not an argument.
			builder.AddInt("EventId", Global.me.eventArena.enterEventId);

            builder.AddUseCash(Global.me.CashLoss);
			builder.AddMyCash();
            builder.AddUseCoin(Global.me.CoinLoss);
			builder.AddMyCoin();
            builder.AddUseEnergy(Global.me.EnergyLoss);
			builder.AddMyEnergy();
            builder.AddUseSocialPoint(Global.me.FriendshipPointLoss);
			builder.AddMySocialPoint();
            builder.AddUseTrophy(Global.me.myPVP.trophyLoss);
			builder.AddMyTrophy();
            builder.AddUseChaotic(Global.me.ChaoticStoneLoss);
            builder.AddMyChaotic();

			builder.AddMyItemList(useItemList, "arrUseItemCnt");

            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_GAME, (int)LOG_ID_MATCH.LOG_ID_EVENT_ARENA_MATCH, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs the start of a stage with the deck, team buff, multiplayer flag, play key, currency
    /// spending, arena life, buddy and, depending on stage type, event or raid ids.
    /// </summary>
    public void GameStart(List<MyItem> useItemList = null, int deckNo = 1)
	{
        if (EnableLog == false) return;
		if (Global.me == null) return;
		try
		{
			// deckNo counts from 1 while AddDeckHero_Id_Level_Equip_Stat gets deckNo - 1, so the
			// default deckNo of 1 passes index 0.
			NMLogBuilder builder = new NMLogBuilder()
				.AddNow()
				.AddChannelType()
				.AddUserLevel()
				.AddStage(LevelPlayData.StageIndex)
				.AddStageType(Global.db.GetStageData(LevelPlayData.StageIndex))
                .AddDeckHero_Id_Level_Equip_Stat(deckNo - 1)
                .AddTeamBuff()
				.AddMultiPlay(LevelPlayData.IsMulti())
                .AddGrade(Global.me.hiddenStage.ActiveGrade);

			// The play key links this start record to the GameContinue, RaidContinue and GameOver
			// records of the same run, which log the same LevelPlayData.GameKey.
			builder.AddPlayKey(LevelPlayData.GameKey);

			builder.AddUseEnergy(Global.me.EnergyLoss);
			builder.AddMyEnergy();
            builder.AddUseCash(Global.me.CashLoss);
			builder.AddMyCash();
            builder.AddUseCoin(Global.me.CoinLoss);
			builder.AddMyCoin();
            builder.AddUseEnergy(Global.me.EnergyLoss);
			builder.AddMyEnergy();
            builder.AddUseSocialPoint(Global.me.FriendshipPointLoss);
			builder.AddMySocialPoint();
            builder.AddUseTrophy(Global.me.myPVP.trophyLoss);
			builder.AddMyTrophy();
            builder.AddUseChaotic(Global.me.ChaoticStoneLoss);
            builder.AddMyChaotic();

			// Items used before the start go under arrUseItemCnt; a null list is passed on
			// unchanged to the builder.
			builder.AddMyItemList(useItemList, "arrUseItemCnt");

            // Arena
            builder.AddUseArenaLife(Global.me.myPVP.lifeLoss);
            builder.AddMyArenaLife();

            // PvE Co-Battle Friend.
            builder.AddBuddy(LevelPlayData.TakenUserId);

            // An else-if chain, so at most one branch adds ids: arena worlds add the arena event
            // id, DimensionRift adds the hidden-stage event id, raids add raid data, and
            // tournament PVP adds the season and opponent. Any other stage adds none of these.
            if (LevelPlayData.StageType == STAGE_TYPE.BattleWorld || 
				LevelPlayData.StageType == STAGE_TYPE.RealTimeBattleWorld)
            {
                builder.AddInt("EventId", Global.me.eventArena.enterEventId);
            }
            else if (LevelPlayData.StageType == STAGE_TYPE.DimensionRift)
            {
                builder.AddInt("EventId", Global.me.hiddenStage.ActiveEventId);
            }
            else if (LevelPlayData.IsRaid())
            {
                // The raid id and assist deck are added for every raid; the event id is added only
                // for a raid hidden stage whose data lookup returns non-null.
                int currentRaidId = Global.me.raidDataHelper.GetCurrentRaidId();
                builder.AddInt("RaidId", currentRaidId);
                builder.AddDeckRaidAssist_Id_Level();
                if (LevelPlayData.IsRaidHiddenStage())
                {
                    var currentHiddenStageData = Global.me.raidDataHelper.CurrentHiddenStageData();
                    if (currentHiddenStageData != null)
                    {
                        builder.AddInt("EventId", currentHiddenStageData.eventId);
                    }
                }
            }
            else if (LevelPlayData.IsTournamentPvp())
            {
                // In the tournament branch the season id is written under the EventId key, and the
                // opponent's user id is written as a long.
                builder.AddInt("EventId", Global.tournament.seasonId);
                builder.AddLong("OpponentId", Global.tournament.enemyUserId);
            }

            mCachedLog = builder.Build();
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_GAME, (int)LOG_ID_GAME.LOG_ID_GAMESTART, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

    /// <summary>
    /// Logs the end of a stage and then calls UserLevelUp.
    /// </summary>
    public bool GameOver(List<MyItem> gainItemList = null, int useClearTicket = 0, List<MyItem> usedItemList = null)
	{
        // The only path that returns false; once past this check the method returns true even if
        // building or sending threw.
        if (EnableLog == false) return false;
		try
		{
			// Unlike GameStart, the deck index comes from Global.me.currentDeckNo - 1 rather than
			// from an argument.
			NMLogBuilder builder = new NMLogBuilder()
				.AddNow()
				.AddChannelType()
                .AddStage(LevelPlayData.StageIndex)
                .AddStageType(Global.db.GetStageData(LevelPlayData.StageIndex))
                .AddBeforeLevel(Global.me.PrevShieldLevel)
                .AddAfterLevel(Global.me.ShieldLevel)
                .AddGetExp(Global.me.ShieldExpGain)
                .AddMyExp()
                .AddDeckHero_Id_Level_Equip_Stat(Global.me.currentDeckNo - 1)
                .AddTeamBuff()
                .AddPlayTime(LevelPlayData.ClearTime)
                .AddResult(LevelPlayData.levelResult)
				.AddMyItemList(gainItemList, "arrItemCnt")
                .AddIntrusionAllyYN(Global.me.intrusionInfo.HasAlly())
				.AddIntrusionEnemyYN(Global.me.intrusionInfo.HasEnemy())
				.AddMultiPlay(LevelPlayData.IsMulti())
                .AddGrade(Global.me.hiddenStage.ActiveGrade);

			builder.AddUseCash(Global.me.CashLoss);
			builder.AddGetCash(Global.me.CashGain);
			builder.AddMyCash();
			builder.AddUseEnergy(Global.me.EnergyLoss);
			builder.AddMyEnergy();
			builder.AddUseCoin(Global.me.CoinLoss);
			builder.AddGetCoin(Global.me.CoinGain);
			builder.AddMyCoin();
			builder.AddUseClearTicket(useClearTicket);
			builder.AddMyClearTicket();
			builder.AddUseChaotic(Global.me.ChaoticStoneLoss);
			builder.AddGetChaotic(Global.me.ChaoticStoneGain);
            builder.AddMyChaotic();
            builder.AddUseSocialPoint(Global.me.FriendshipPointLoss);
			builder.AddMySocialPoint();
            builder.AddUseTrophy(Global.me.myPVP.trophyLoss);
			builder.AddMyTrophy();
			builder.AddGetTrophy(Global.me.myPVP.trophyGain);

			// Items gained go under arrItemCnt in the chain above, and items used go under
			// arrUseItemCnt here.
			builder.AddMyItemList(usedItemList, "arrUseItemCnt");

            // Influence-war points gained this run are read from Global.me.influenceWar.gainScore.
            int getScore = Global.me.influenceWar.gainScore;
            builder.AddGetInfuenceWarPoint(getScore);
            builder.AddMyInfluenceWarPoint();

            builder.AddPlayKey(LevelPlayData.GameKey);
            builder.AddRank(LevelPlayData.ResultRank);

			// PvE Co-Battle.
			builder.AddBuddy(LevelPlayData.TakenUserId);
            builder.AddBuddyUseYN(LevelPlayData.summonFriend);

            // These stage types all log the hidden-stage group found during the run. DimensionRift
            // adds where the rift came from and its event id, and SpecialMission adds whether it
            // came from hot time.
            if (LevelPlayData.StageType == STAGE_TYPE.Normal ||
                LevelPlayData.StageType == STAGE_TYPE.DailyMission ||
                LevelPlayData.StageType == STAGE_TYPE.Tutorial ||
                LevelPlayData.StageType == STAGE_TYPE.NormalBonus_NotUsed ||
                LevelPlayData.StageType == STAGE_TYPE.DimensionRift ||
                LevelPlayData.StageType == STAGE_TYPE.SpecialMission)
            {
                builder.AddHiddenStage(Global.me.hiddenStage.FindGroupId);
                if (LevelPlayData.StageType == STAGE_TYPE.DimensionRift)
                {
                    builder.AddInt("StageFrom", (int)Global.me.hiddenStage.ActiveFrom);
                    builder.AddInt("EventId", Global.me.hiddenStage.ActiveEventId);
                }
                else if (LevelPlayData.StageType == STAGE_TYPE.SpecialMission)
                {
                    builder.AddBool("HotTime", Global.me.specialMission.FromHotTime);
                }
            }
            else if (LevelPlayData.StageType == STAGE_TYPE.BattleWorld ||
					 LevelPlayData.StageType == STAGE_TYPE.RealTimeBattleWorld)
            {
                // Arena worlds log the arena event id, the same way GameStart does.
                builder.AddInt("EventId", Global.me.eventArena.enterEventId);
            }
            else if (LevelPlayData.StageType == STAGE_TYPE.Alliance)
            {
                // Alliance battles log the score of this run, the player's total war score and the
                // kill count.
                builder.AddInt("GetAllyBattleScore", LevelPlayData.AllianceMode.Score);
                builder.AddLong("MyAllyBattleScore", Global.me.myAlliance.MyTotalWarScore);
                builder.AddLong("AllyBattleKillCount", LevelPlayData.MobScore.GetKillMobCount());
            }
            else if (LevelPlayData.IsRaidHiddenStage())
            {
                var currentHiddenStageData = Global.me.raidDataHelper.CurrentHiddenStageData();
                if (currentHiddenStageData != null)
                {
                    builder.AddInt("EventId", currentHiddenStageData.eventId);
                }
            }
            else if (LevelPlayData.IsTournamentPvp())
            {
                builder.AddInt("EventId", Global.tournament.seasonId);
                builder.AddLong("OpponentId", Global.tournament.enemyUserId);
            }
            // Written for every stage type, after the branches, from the BattleLogCollector
            // singleton.
            builder.AddInt("MaxDamage", BattleLogCollector.Instance.MaxDamage);
            builder.AddInt("MaxDamageSkillId", BattleLogCollector.Instance.SkillId);

            mCachedLog = builder.Build();
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_GAME, (int)LOG_ID_GAME.LOG_ID_GAMEOVER, GetPcSeq(), mCachedLog);
		}
        catch (Exception e) { Debug.LogException(e); }

        // Outside the try block, so a level change is still logged when the game-over record
        // failed.
        UserLevelUp();
        // True means logging was enabled; it does not mean the record was sent.
        return true;
	}

	/// <summary>
	/// Logs the current tutorial step and the steps cleared so far.
	/// </summary>
	public void TutorialBegin()
	{
        if (EnableLog == false) return;
		try
		{
			// Steps outside 1 to MAX - 1 send nothing. For example, PlayStepBitShift 0 or a value
			// equal to MAX returns early.
			if (Global.Tutorial.PlayStepBitShift <= 0 || Global.Tutorial.PlayStepBitShift >= (int)TUTORIAL_MAINSTEP.MAX) 
				return;

            TUTORIAL_MAINSTEP stepIndex = (TUTORIAL_MAINSTEP)Global.Tutorial.PlayStep;
			mCachedLog = new NMLogBuilder()
				.AddNow()
				.AddChannelType()
				.AddTutorial(Global.Tutorial.PlayStepBitShift)
				.AddTutorialClear(Global.Tutorial.ClearStepString)
				.Build();
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_GAME, (int)LOG_ID_GAME.LOG_ID_TUTORIAL_BEGIN, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

	/// <summary>
	/// Convenience overload that logs the tutorial end with an empty reward list.
	/// </summary>
	public void TutorialEnd()
    {
        TutorialEnd(new List<RewardData>());
    }

    /// <summary>
    /// Same step range check as TutorialBegin, plus the rewards granted for finishing the step.
    /// </summary>
    public void TutorialEnd(List<RewardData> rewardList)
    {
        if (EnableLog == false) return;
        if (Global.me == null) return;
        try
        {
            // An out-of-range step returns inside the try block, so nothing is built or sent.
            if (Global.Tutorial.PlayStepBitShift <= 0 || Global.Tutorial.PlayStepBitShift >= (int)TUTORIAL_MAINSTEP.MAX)
                return;

            TUTORIAL_MAINSTEP stepIndex = (TUTORIAL_MAINSTEP)Global.Tutorial.PlayStep;
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddTutorial(Global.Tutorial.PlayStepBitShift)
                .AddTutorialClear(Global.Tutorial.ClearStepString)
                .AddRewardList(rewardList, "arrItemCnt")
                ;
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_GAME, (int)LOG_ID_GAME.LOG_ID_TUTORIAL_END, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs a cash-paid continue, with cash spent from Global.me.CashLoss and the play key of the
    /// current run.
    /// </summary>
    public void GameContinue()
    {
        if (EnableLog == false) return;
        try
        {
            mCachedLog = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddMyCash()
                .AddUseCash(Global.me.CashLoss)
                .AddStage(LevelPlayData.StageIndex)
                .AddStageType(Global.db.GetStageData(LevelPlayData.StageIndex))
                .AddPlayKey(LevelPlayData.GameKey)
                .Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_GAME, (int)LOG_ID_GAME.LOG_ID_GAME_CONTINUE, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Raid version of GameContinue: the cash spent comes from the argument and no cash total is
    /// written.
    /// </summary>
    public void RaidContinue(int cashLoss)
    {
        if (EnableLog == false) return;
        try
        {
            mCachedLog = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddUseCash(cashLoss)
                .AddStage(LevelPlayData.StageIndex)
                .AddStageType(Global.db.GetStageData(LevelPlayData.StageIndex))
                .AddPlayKey(LevelPlayData.GameKey)
                .Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_GAME, (int)LOG_ID_GAME.LOG_ID_RAID_CONTINUE, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

	/// <summary>
	/// Logs the hero id granted as the first-fail reward.
	/// </summary>
	public void FirstFailReward(int newHeroId)
	{
        if (EnableLog == false) return;
		try
		{
			mCachedLog = new NMLogBuilder()
				.AddNow()
				.AddChannelType()
				.AddUserLevel()
				.AddInt("NewHero", newHeroId)
				.Build();
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_GAME, (int)LOG_ID_GAME.LOG_ID_FIRSTFAILREWARD, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

    /// <summary>
    /// Logs items sold together with Seq and the coin received from Global.me.CoinGain.
    /// </summary>
    public void ItemSell_internal(List<MyItem> delItemList, int seq)
    {
        if (EnableLog == false) return;
        try
        {
            // Null or empty lists return inside the try block, so nothing is sent when there was
            // nothing to sell.
            if (delItemList == null) return;
            if (delItemList.Count == 0) return;
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddMyItemList(delItemList, "arrUseItemCnt")
                .AddInt("Seq", seq);
            builder.AddGetCoin(Global.me.CoinGain);
            builder.AddMyCoin();
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_INVENTORY.LOG_ID_ITEMSELL, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

	/// <summary>
	/// Logs an equipment upgrade as before and after id and rank, the materials used, coin, cash
	/// and antimatter spending, and the EP values.
	/// </summary>
	public void EquipUpgrade(EquipmentData beforeEquip, EquipmentData afterEquip, List<MyItem> materialList, int addEp, int myEp, int successType)
	{
        if (EnableLog == false) return;
		if (beforeEquip == null || afterEquip == null) return;
		if (Global.me == null) return;
		try
		{
			NMLogBuilder builder = new NMLogBuilder()
				.AddNow()
				.AddChannelType()
                .AddUserLevel()
                .AddBeforeId(beforeEquip.id)
				.AddBeforeLevel(beforeEquip.equipRank)
				.AddAfterId(afterEquip.id)
				.AddAfterLevel(afterEquip.equipRank)
				.AddMyItemList(materialList, "arrItemCnt")
				;
			builder.AddUseCoin(Global.me.CoinLoss);
			builder.AddMyCoin();
			builder.AddUseCash(Global.me.CashLoss);
			builder.AddMyCash();
			builder.AddUseAntimatter(Global.me.shieldLabInfo.AntimatterLoss);
			builder.AddMyAntimatter();
            builder.AddInt("AddEP", addEp);
            builder.AddInt("MyEP", myEp);
            // successType is written through AddGrade, so the outcome lands in the grade field of
            // the record.
            builder.AddGrade(successType);
			mCachedLog = builder.Build();
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_EQUIP.LOG_ID_EQUIPUPGRADE, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

    /// <summary>
    /// Logs an option change on equipment, storing the before and after option strings exactly as
    /// passed in.
    /// </summary>
    public void EquipChangeOption(EquipmentData equipData, string beforeOption, string afterOption)
    {
        if (EnableLog == false) return;
        if (equipData == null) return;
        if (Global.me == null) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddItemId(equipData.equipItemId, "ItemId")
                .AddBeforeOption(beforeOption)
                .AddAfterOption(afterOption);
            builder.AddUseCoin(Global.me.CoinLoss);
            builder.AddMyCoin();
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_EQUIP.LOG_ID_EQUIPCHANGEOPTION, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs an item upgrade with the item's isn and id, enchant level and experience before and
    /// after, and the items used up.
    /// </summary>
    public void IsoUpgrade(MyItem beforeItem, MyItem afterItem, List<MyItem> useItemList)
    {
        if (EnableLog == false) return;
        if (beforeItem == null || afterItem == null) return;
        if (Global.me == null) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddItemISN(beforeItem.isn, "ItemIsn")
                .AddItemId(beforeItem.itemId, "ItemId")
                .AddBeforeLevel(beforeItem.EnchantLv)
                .AddBeforeExp(beforeItem.enchantExp)
				.AddAfterLevel(afterItem.EnchantLv)
				.AddAfterExp(afterItem.enchantExp)
				;
			builder.AddUseCoin(Global.me.CoinLoss);
			builder.AddMyCoin();
			builder.AddMyItemList(useItemList, "arrItemCnt");
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_ISO.LOG_ID_ISOUPGRADE, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs a set change for a hero's item deck.
    /// </summary>
    public void IsoChangeSet(int heroId, int heroGroupId, int newSetId, int deckId)
    {
        if (EnableLog == false) return;
        if (Global.me == null) return;
        try
        {
            // A heroId of 0 means only the group id is known, so the hero is looked up by group.
            // If the lookup returns null, the id stays 0.
            if (heroId == 0)
            {
                var hero = Global.me.GetHeroByGroupId(heroGroupId);
                if (hero != null) heroId = hero.HeroId;
            }

            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddCharacterId(heroId)
                .AddInt("NewSetId", newSetId)
                .AddDeckId(deckId,"DeckId")
                ;
			builder.AddUseCoin(Global.me.CoinLoss);
			builder.AddMyCoin();
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_ISO.LOG_ID_ISOCHANGESET, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

	/// <summary>
	/// Logs the use of a hero map item: the item id and quantity, the target character, and coin
	/// spending.
	/// </summary>
	public void HeroMapUse(int itemId, int itemQty, int characterId)
	{
		if (EnableLog == false) return;
		if (Global.me == null) return;
		try
		{
			NMLogBuilder builder = new NMLogBuilder()
				.AddNow()
				.AddChannelType()
				.AddUserLevel()
				.AddItem(itemId, 0, itemQty)
				.AddCharacterId(characterId)
				;
			builder.AddUseCoin(Global.me.CoinLoss);
			builder.AddMyCoin();
			mCachedLog = builder.Build();
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_ISO.LOG_ID_HEROMAPUSE, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

    /// <summary>
    /// Stores the hero id and deck id that IsoEquip reads; both are boxed ints, so IsoEquip must
    /// read them as int.
    /// </summary>
    public void Preprocess_IsoEquip(int heroId, int deckId)
    {
        ClearProperties();
        SetProperty("heroId", heroId);
        SetProperty("deckId", deckId);
    }

    /// <summary>
    /// Logs an item equip using the hero and deck stored by Preprocess_IsoEquip and the equipped
    /// item looked up by its isn.
    /// </summary>
    public void IsoEquip(long itemISN)
    {
        if (EnableLog == false) return;
        try
        {
            // Missing keys yield 0.
            int heroId = GetProperty<int>("heroId", 0);
            int deckId = GetProperty<int>("deckId", 0);

            // The hero is looked up by id here, while IsoUnequip looks it up by group id. An
            // unknown hero or item returns without sending.
            MyHeroInfo hero = Global.me.GetHero(heroId);
            if (hero == null) return;

            MyItem item = Global.me.inventory.GetItem(itemISN);
            if (item == null) return;

			NMLogBuilder builder = new NMLogBuilder()
				.AddNow()
				.AddChannelType()
				.AddUserLevel()
				.AddItemId(item.itemId, "ItemId")
				.AddItemLevel(item.EnchantLv, "ItemLevel")
				.AddItemISN(itemISN, "ItemIsn")
				.AddDeckId(deckId, "DeckId")
				;
			// The hero's full item list is added after the equip, through AddMyIsoList.
			builder.AddCharacterId(hero.HeroId);
			builder.AddCharacterLevel(hero.Level);
			builder.AddMyIsoList(hero);
			mCachedLog = builder.Build();

            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_ISO.LOG_ID_ISOEQUIP, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Stores the hero id read by SpecialEquip under the same key, heroId, that Preprocess_IsoEquip
    /// uses.
    /// </summary>
    public void Proprocess_SpecialEquip(int heroId)
    {
        ClearProperties();
        SetProperty("heroId", heroId);
    }
    
    /// <summary>
    /// Logs a special-equipment equip for the hero stored by Proprocess_SpecialEquip.
    /// </summary>
    public void SpecialEquip(long itemISN, int itemId)
    {
        if (EnableLog == false) return;
        try
        {
            // The value is read under the key heroId and passed to GetHero.
            int heroGroupId = GetProperty<int>("heroId", 0);

            MyHeroInfo hero = Global.me.GetHero(heroGroupId);
            if (hero == null) return;

            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddItemId(itemId, "ItemId")
                .AddItemISN(itemISN, "ItemIsn")
                ;
            int characterId = 0;
            int characterLevel = 0;

            // A null hero already returned above, so at this point the character fields always
            // take the hero's id and level.
            if (hero != null)
            {
                characterId = hero.HeroId;
                characterLevel = hero.Level;
            }

            builder.AddCharacterId(characterId);
            builder.AddCharacterLevel(characterLevel);
            mCachedLog = builder.Build();

            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO,
                (int)LOG_ID_ISO.LOG_ID_SPECIALEQUIP, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs an inventory expansion with the old and new sizes and the cash spent.
    /// </summary>
    public void ExpandInventory(int beforeSize, int afterSize)
    {
        if (EnableLog == false) return;
        try
        {
			// Equal sizes mean nothing changed, so nothing is sent.
			if (beforeSize == afterSize) return;

            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddInt("BeforeSize", beforeSize)
                .AddInt("AfterSize", afterSize)
                ;
			builder.AddUseCash(Global.me.CashLoss);
			builder.AddMyCash();

            mCachedLog = builder.Build();

            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_ISO.LOG_ID_INVENTORY_EXTEND, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Stores the hero group id and deck id read by IsoUnequip, under keys different from those of
    /// Preprocess_IsoEquip.
    /// </summary>
    public void Preprocess_IsoUnequip(int heroGroupId, int deckId)
    {
        ClearProperties();
        SetProperty("heroGroupId", heroGroupId);
        SetProperty("deckId", deckId);
    }

    /// <summary>
    /// Logs an item unequip using the values stored by Preprocess_IsoUnequip.
    /// </summary>
    public void IsoUnequip(long itemISN)
    {
        if (EnableLog == false) return;
        try
        {
            int heroGroupId = GetProperty<int>("heroGroupId", 0);
            int deckId = GetProperty<int>("deckId", 0);

            // Looked up by group id. An unknown hero or item returns before anything is built.
            MyHeroInfo hero = Global.me.GetHeroByGroupId(heroGroupId);
            if (hero == null) return;

            MyItem item = Global.me.inventory.GetItem(itemISN);
            if (item == null) return;

            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddItemId(item.itemId, "ItemId")
                .AddItemLevel(item.EnchantLv, "ItemLevel")
                .AddItemISN(itemISN, "ItemIsn")
                .AddDeckId(deckId, "DeckId")
                ;
            // Always true here because of the earlier return, so the character fields and item
            // list are always written.
            if (hero != null)
            {
                builder.AddCharacterId(hero.HeroId);
                builder.AddCharacterLevel(hero.Level);
                builder.AddMyIsoList(hero);
            }

			builder.AddUseCash(Global.me.CashLoss);
			builder.AddMyCash();
            mCachedLog = builder.Build();

            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_ISO.LOG_ID_ISOUNEQUIP, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs a mix that produces a new item from several used items.
    /// </summary>
    public void IsoMix(long itemISN, int itemId, int itemLevel, List<MyItem> delItems)
    {
        if (EnableLog == false) return;
        try
        {
			var builder = new NMLogBuilder()
				.AddNow()
				.AddChannelType()
				.AddUserLevel()
				.AddItemISN(itemISN, "NewItemIsn")
				.AddItemLevel(itemLevel, "NewItemLevel")
				.AddItemId(itemId, "NewItemId");

            // A null list adds no used-item keys; the record is still sent with the new item and
            // the coin fields.
            if (delItems != null)
            {
                for (int i = 0; i < delItems.Count; i++)
                {
					// Each used item adds three keys numbered from 1. For example, two used items
					// give UseItemIsn_1, UseItemId_1 and UseItemLevel_1, then the same three keys
					// ending in _2.
					builder.AddItemISN(delItems[i].isn, string.Format("UseItemIsn_{0}", i + 1));
					builder.AddItemId(delItems[i].itemId, string.Format("UseItemId_{0}", i + 1));
					builder.AddItemId(delItems[i].EnchantLv, string.Format("UseItemLevel_{0}", i + 1));
                }
            }

			builder.AddUseCoin(Global.me.CoinLoss);
			builder.AddMyCoin();

			mCachedLog = builder.Build();
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_ISO.LOG_ID_ISOMIX, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs an awaken with the item's isn, level and id, the items used under arrUseItemCnt, and
    /// coin spending.
    /// </summary>
    public void IsoAwaken(long itemISN, int itemId, int itemLevel, List<MyItem> useItems)
    {
        if (EnableLog == false) return;
        try
        {
            var builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddItemISN(itemISN, "ItemIsn")
                .AddItemLevel(itemLevel, "ItemLevel")
                .AddItemId(itemId, "ItemId")
                ;
            builder.AddMyItemList(useItems, "arrUseItemCnt");

			builder.AddUseCoin(Global.me.CoinLoss);
			builder.AddMyCoin();

            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_ISO.LOG_ID_ISOAWAKE, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs an item-deck expansion for a hero and the cash it cost.
    /// </summary>
    public void IsoDeckExtend(int hero, int addDeckCount)
    {
        if (EnableLog == false) return;
        try
        {
            // Here hero is an id passed to GetHero; an unknown id returns without sending.
            MyHeroInfo heroInfo = Global.me.GetHero(hero);
            if (heroInfo == null) return;

            var builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddInt("AddIsoDeckCount", addDeckCount)
                .AddCharacterId(hero)
                .AddCharacterLevel(heroInfo.Level)
                ;
            builder.AddUseCash(Global.me.CashLoss);
            builder.AddMyCash();
            mCachedLog = builder.Build();

            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_ISO.LOG_ID_ISODECKEXTEND, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }

    }

    /// <summary>
    /// Logs a material mix: one consumed item and the list of items produced.
    /// </summary>
    public void MaterialMix(List<MyItem> getItems, MyItem useItems)
    {
        if (EnableLog == false) return;
        try
        {
            var builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                ;
            // The single used item goes through AddMyItem under the same arrUseItemCnt key that
            // other methods fill with a list.
            builder.AddMyItem(useItems, "arrUseItemCnt");
            builder.AddMyItemList(getItems, "arrGetItemCnt");
			builder.AddUseCoin(Global.me.CoinLoss);
			builder.AddMyCoin();

            mCachedLog = builder.Build();
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_ISO.LOG_ID_MATERIALMIX, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

	/// <summary>
	/// Logs a costume change as a before and an after hero id.
	/// </summary>
	public void CostumeEquip(int beforeHeroId, int afterHeroId)
	{
        if (EnableLog == false) return;
		try
		{
			NMLogBuilder builder = new NMLogBuilder()
				.AddNow()
				.AddChannelType()
				.AddUserLevel()
				.AddBeforeId(beforeHeroId)
				.AddAfterId(afterHeroId)
				;
			mCachedLog = builder.Build();
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_ISO.LOG_ID_COSTUMEEQUIP, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

    /// <summary>
    /// Logs entry into the shield lab with only the user level.
    /// </summary>
    public void ShieldLabEnter()
    {
        if (EnableLog == false) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
				;
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_SHIELDLAB.LOG_ID_SHIELD_LAB_ENTER, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs a machine upgrade with the machine id and level, the items used, and antimatter and
    /// coin spending.
    /// </summary>
    public void ShieldMachineUpgrade(int machineId, int machineLv, List<MyItem> useItemList)
    {
        if (EnableLog == false) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddMachine(machineId, machineLv)
                .AddMyItemList(useItemList, "arrItemCnt")
				;
            builder.AddUseAntimatter(Global.me.shieldLabInfo.AntimatterLoss);
			builder.AddMyAntimatter();
			builder.AddUseCoin(Global.me.CoinLoss);
			builder.AddMyCoin();

			mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_SHIELDLAB.LOG_ID_SHIELDMACHINE_UPGRADE, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }
        
    /// <summary>
    /// Logs antimatter collected, taken from shieldLabInfo.AntimatterGain, and the new total.
    /// </summary>
    public void AntimatterCollect()
    {
        if (EnableLog == false) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                ;
            builder.AddGetAntimatter(Global.me.shieldLabInfo.AntimatterGain);
            builder.AddMyAntimatter();

            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_SHIELDLAB.LOG_ID_SHIELDLAB_ANTIMATTER_COLLECT, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs the start of a hero dispatch: the mission id, the hero group id string exactly as
    /// passed in, and the antimatter spent.
    /// </summary>
    public void HeroDispatch(int missionId, string heroGroupIDList)
    {
        if (EnableLog == false) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddMissionIdx(missionId)
                .AddHeroGroupList(heroGroupIDList)
                ;
            builder.AddUseAntimatter(Global.me.shieldLabInfo.AntimatterLoss);
            builder.AddMyAntimatter();

            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_SHIELDLAB.LOG_ID_HERO_DISPATCH_START, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs the end of a dispatch with hero snapshots before and after, the result letter, rewards,
    /// and experience, coin and cash changes, then calls UserLevelUp.
    /// </summary>
    public void HeroDispatchComplete(int missionId, bool success, bool hugeSuccess, List<MyHeroInfo> before, List<MyHeroInfo> after, List<RewardData> rewards)
    {
        if (EnableLog == false) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddMissionIdx(missionId)
                .AddCharacterList("arrCharacterCntBefore", before)
                .AddCharacterList("arrCharacterCntAfter", after)
                ;

            // Huge success takes precedence: hugeSuccess gives "H" whatever success is, success
            // alone gives "S", and neither gives "F".
            string myResult = "F";
            if (hugeSuccess)
            {
                myResult = "H";
            }
            else if (success)
            {
                myResult = "S";
            }
            builder.AddString("Result", myResult);
            builder.AddRewardList(rewards, "arrItemCnt");

            builder.AddGetExp(Global.me.ShieldExpGain);
            builder.AddMyExp();

            builder.AddGetCoin(Global.me.CoinGain);
            builder.AddMyCoin();

            builder.AddUseCash(Global.me.CashLoss);
            builder.AddMyCash();

            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_SHIELDLAB.LOG_ID_HERO_DISPATCH_COMPLETE, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }

        // Outside the try block, so a level change from dispatch experience is logged even if this
        // record failed.
        UserLevelUp();
    }

    /// <summary>
    /// Logs a hero map conversion: the items used and the items received.
    /// </summary>
    public void HeroMapConvert(List<MyItem> useItemList, List<RewardData> getItemList)
    {
        if (EnableLog == false) return;
        try
        {
            // Received rewards are converted to MyItem entries by CommonUtil so they can go
            // through AddMyItemList like the used items.
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddMyItemList(useItemList, "arrUseItemCnt")
                .AddMyItemList(CommonUtil.ConvertRewardListToMyItemList(getItemList), "arrGetItemCnt")
                ;
            builder.AddUseAntimatter(Global.me.shieldLabInfo.AntimatterLoss);
            builder.AddMyAntimatter();

            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_SHIELDLAB.LOG_ID_HERO_MAP_CONVERT, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs a card equip. The after fields come from afterItem; the before fields are written only
    /// when a card was replaced.
    /// </summary>
    public void ComicsCardEquip(MyItem beforeItem, MyItem afterItem)
    {
        if (EnableLog == false) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
				.AddAfterIsn(afterItem.isn)
				.AddAfterId(afterItem.itemId)
				.AddAfterLevel(afterItem.Quality)
				.AddAfterOption(afterItem.initOption.GetOptionAsString());
            // A null beforeItem adds no before fields at all, instead of zero values.
            if (beforeItem != null)
                builder.AddBeforeIsn(beforeItem.isn)
					.AddBeforeId(beforeItem.itemId)
					.AddBeforeLevel(beforeItem.Quality)
					.AddBeforeOption(beforeItem.initOption.GetOptionAsString());
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_EQUIP.LOG_ID_COMICSCARDEQUIP, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

	/// <summary>
	/// Logs a card unequip with the card's isn, id, quality and option string, and the cash spent.
	/// </summary>
	public void ComicsCardUnequip(MyItem item)
	{
		if (EnableLog == false) return;
		try
		{
			NMLogBuilder builder = new NMLogBuilder()
				.AddNow()
				.AddChannelType()
				.AddItemISN(item.isn, "ItemIsn")
				.AddItemId(item.itemId, "ItemId")
				.AddItemLevel(item.Quality, "ItemLevel")
				.AddRandomOption(item.initOption.GetOptionAsString(), "RandomOption")
				.AddUseCash(Global.me.CashLoss)
				.AddMyCash();
			mCachedLog = builder.Build();
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_EQUIP.LOG_ID_COMICSCARDUNEQUIP, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

    /// <summary>
    /// Logs a card upgrade: the after item's isn, before and after id, quality and options, the
    /// materials, and coin spending.
    /// </summary>
    public void ComicsCardUpgrade(MyItem beforeItem, MyItem afterItem, List<MyItem> materialItems)
    {
        if (EnableLog == false) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddItemISN(afterItem.isn, "ItemIsn")
				.AddBeforeId(beforeItem.itemId)
				.AddBeforeLevel(beforeItem.Quality)
				.AddBeforeOption(beforeItem.initOption.GetOptionAsString())
				.AddAfterId(afterItem.itemId)
				.AddAfterLevel(afterItem.Quality)
				.AddAfterOption(afterItem.initOption.GetOptionAsString())
				.AddMyItemList(materialItems, "arrUseItemCnt")
				.AddUseCoin(Global.me.CoinLoss)
				.AddMyCoin();
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_EQUIP.LOG_ID_COMICSCARDUPGRADE, GetPcSeq(), mCachedLog);
        }
		catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs a quality conversion. The id is taken from the after item alone, since only quality and
    /// options are compared.
    /// </summary>
    public void ComicsCardConvertQuality(MyItem beforeItem, MyItem afterItem, List<MyItem> materialItems)
	{
        if (EnableLog == false) return;
		try
		{
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddItemISN(afterItem.isn, "ItemIsn")
                .AddItemId(afterItem.itemId, "ItemId")
                .AddBeforeLevel(beforeItem.Quality)
                .AddBeforeOption(beforeItem.initOption.GetOptionAsString())
                .AddAfterLevel(afterItem.Quality)
                .AddAfterOption(afterItem.initOption.GetOptionAsString())
                .AddMyItemList(materialItems, "arrUseItemCnt")
                .AddUseCoin(Global.me.CoinLoss)
                .AddMyCoin()
                ;
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_EQUIP.LOG_ID_COMICSCARDCONVERTQUALITY, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

    /// <summary>
    /// Logs a clear-ticket run of a stage: level change, hero snapshots, the ticket and items
    /// gained, coin, energy and influence-war points.
    /// </summary>
    public void ClearTicketUse(MyItem useClearTicketItem, int stage, List<MyHeroInfo> before, List<MyHeroInfo> after, List<MyItem> gainItemList)
    {
        if (EnableLog == false) return;
        if (Global.me == null) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddBeforeLevel(Global.me.PrevShieldLevel)
                .AddAfterLevel(Global.me.ShieldLevel)
                .AddItem(0, (int)ITEM_TYPE.Consumable_ClearTicket, 0)
                .AddStage(stage)
                .AddCharacterList("arrCharacterCntBefore", before)
                .AddCharacterList("arrCharacterCntAfter", after)
                .AddStageType(Global.db.GetStageData(stage))
                .AddMyItem(useClearTicketItem, "arrUseItemCnt")
				.AddMyItemList(gainItemList, "arrGetItemCnt");
			builder.AddGetCoin(Global.me.CoinGain);
			builder.AddMyCoin();
			// The ticket spending is the count held by the passed ticket item; a null ticket
			// throws here, and the catch drops the record.
			builder.AddUseClearTicket(useClearTicketItem.itemCount);
			builder.AddMyClearTicket();
            builder.AddUseEnergy(Global.me.EnergyLoss);
            builder.AddMyEnergy();
            int getScore = Global.me.influenceWar.gainScore;
            builder.AddGetInfuenceWarPoint(getScore);
            builder.AddMyInfluenceWarPoint();
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_GAME.LOG_ID_CLEARTICKETUSE, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

	/// <summary>
	/// Logs an experience-chip use with hero snapshots before and after; the item type goes into
	/// AddItem with id and quantity 0.
	/// </summary>
	public void ExpChipUse(List<MyHeroInfo> before, List<MyHeroInfo> after, List<MyItem> useItemList, ITEM_TYPE itemType)
	{
        if (EnableLog == false) return;
		try
		{
			NMLogBuilder builder = new NMLogBuilder()
				.AddNow()
				.AddChannelType()
				.AddUserLevel()
				.AddItem(0, (int)itemType, 0)
				.AddCharacterList("arrCharacterCntBefore", before)
				.AddCharacterList("arrCharacterCntAfter", after)
                .AddMyItemList(useItemList, "arrUseItemCnt");
			mCachedLog = builder.Build();
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_HERO.LOG_ID_EXPCHIPUSE, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

    /// <summary>
    /// Same record shape as ExpChipUse, under the tier experience detail id.
    /// </summary>
    public void TierExpUpUse(List<MyHeroInfo> before, List<MyHeroInfo> after, List<MyItem> useItemList, ITEM_TYPE itemType)
    {
        if (EnableLog == false) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddItem(0, (int)itemType, 0)
                .AddCharacterList("arrCharacterCntBefore", before)
                .AddCharacterList("arrCharacterCntAfter", after)
                .AddMyItemList(useItemList, "arrUseItemCnt");
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_HERO.LOG_ID_TIER_EXPUP_USE, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

	/// <summary>
	/// Logs only the heroes whose level rose. It returns true when a record was sent and false
	/// otherwise.
	/// </summary>
	public bool LevelUpHero(List<MyHeroInfo> before, List<MyHeroInfo> after)
	{
        if (EnableLog == false) return false;
		try
		{
            // The two lists are paired by index, so they must be non-null, of equal length and
            // non-empty; otherwise nothing is sent.
            if (before == null || after == null || before.Count != after.Count || before.Count == 0) return false;

            List<MyHeroInfo> levelUpBefore = null;
			List<MyHeroInfo> levelUpAfter = null;
			// For example, levels before [3, 5] and after [4, 5] keep only the first pair.
			for (int i = 0; i < before.Count; i++)
			{
                if (before[i].Level < after[i].Level)
				{
					if (levelUpBefore == null)
					{
						levelUpBefore = new List<MyHeroInfo>();
						levelUpAfter = new List<MyHeroInfo>();
					}
					levelUpBefore.Add(before[i]);
					levelUpAfter.Add(after[i]);
				}
			}

			// When no level rose, both filtered lists stay null, and a record is still built from
			// them and sent.
			NMLogBuilder builder = new NMLogBuilder()
				.AddNow()
				.AddChannelType()
                .AddCharacterList("arrCharacterCntBefore", levelUpBefore)
                .AddCharacterList("arrCharacterCntAfter", levelUpAfter)
                .AddHeroSkillList("arrSkillListBefore", levelUpBefore)
                .AddHeroSkillList("arrSkillListAfter", levelUpAfter)
                .AddHeroEquipmentList("arrEquipListBefore", levelUpBefore)
                .AddHeroEquipmentList("arrEquipListAfter", levelUpAfter);

			mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_HERO, (int)LOG_ID_SHIELD.LOG_ID_LEVELUPHERO, GetPcSeq(), mCachedLog);
            // Reached only after SendLog returned without throwing.
            return true;
        }
        catch (Exception e) { Debug.LogException(e); }

        return false;
	}

    /// <summary>
    /// Logs a nickname change item use, with the old and new nicknames as plain strings.
    /// </summary>
    public void NicknameChangeUse(long isn, int itemId, string oldNick, string newNick)
    {
        if (EnableLog == false) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddItemISN(isn, "ItemIsn")
                .AddItemId(itemId, "ItemId")
                .AddString("oldNick", oldNick)
                .AddString("newNick", newNick);
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_ISO.LOG_ID_NICKNAMECHANGEUSE, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Stores the hero group string that VillainSiegeHeroReset logs.
    /// </summary>
    public void Preprocess_VillainSiegeHeroReset(string heroGroupList)
    {
        ClearProperties();
        SetProperty("heroGroupList", heroGroupList);
    }

    /// <summary>
    /// Logs a hero reset, counting the reset tickets spent from the list of items used.
    /// </summary>
    public void VillainSiegeHeroReset(List<MyItem> useItemList)
    {
        if (EnableLog == false) return;
        try
        {
            int useResetTicket = 0;
            // A null list throws here and is caught, so nothing is sent.
            for (int i = 0; i < useItemList.Count; i++)
            {
                var item = useItemList[i];
                if (item.itemType == ITEM_TYPE.ConsumableVillainSiegeHeroResetTicket)
                {
                    // Math.Abs makes the spent count positive whatever the sign of itemCount. For
                    // example, counts of -1 and -2 give 3.
                    useResetTicket += Mathf.Abs(item.itemCount);
                }
            }
            // A missing key yields an empty string, so the hero group field is empty when
            // Preprocess_VillainSiegeHeroReset was not called.
            string heroGroupList = GetProperty<string>("heroGroupList", string.Empty);
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddHeroGroupList(heroGroupList)
                .AddUseVsResetTicket(useResetTicket)
                .AddMyVsResetTicket();
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_ISO.LOG_ID_VILLAINSIEGE_HEROIDAYRESET, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs a tier-up as before and after hero id and grade, the items used, and coin spending.
    /// </summary>
    public void CharacterTierUp(HeroData beforeHeroData, HeroData afterHeroData, List<MyItem> itemList, int useCoin = 0)
    {
        if (EnableLog == false) return;
        if (beforeHeroData == null || afterHeroData == null) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddBeforeId(beforeHeroData.heroId)
                .AddAfterId(afterHeroData.heroId)
                .AddBeforeLevel(beforeHeroData.grade)
                .AddAfterLevel(afterHeroData.grade);
            builder.AddMyItemList(itemList, "arrItemCnt");
            // Coin spending comes from the argument, defaulting to 0, not from Global.me.CoinLoss
            // as in most methods.
            builder.AddUseCoin(useCoin);
            builder.AddMyCoin();
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_HERO, (int)LOG_ID_HERO.LOG_ID_CHARACTER_TIERUP, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

	/// <summary>
	/// Logs an evolution with one consumed item and coin from Global.me.CoinLoss.
	/// </summary>
	public void CharacterEvo(HeroData beforeHeroData, HeroData afterHeroData, MyItem item)
	{
        if (EnableLog == false) return;
        if (beforeHeroData == null || afterHeroData == null) return;
		try
		{
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddBeforeId(beforeHeroData.heroId)
                .AddAfterId(afterHeroData.heroId)
                .AddBeforeLevel(beforeHeroData.grade)
                .AddAfterLevel(afterHeroData.grade);
			builder.AddMyItem(item, "arrItemCnt");
			builder.AddUseCoin(Global.me.CoinLoss);
			builder.AddMyCoin();
			mCachedLog = builder.Build();
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_HERO, (int)LOG_ID_HERO.LOG_ID_CHARACTER_EVO, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

	/// <summary>
	/// Logs a raise of a hero's maximum level, given as before and after values.
	/// </summary>
	public void CharacterBeyond(int heroId, int beforeMaxLv, int afterMaxLv, List<MyItem> useItemList)
    {
        if (EnableLog == false) return;
		try
		{
			NMLogBuilder builder = new NMLogBuilder()
				.AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddCharacterId(heroId)
                .AddBeforeLevel(beforeMaxLv)
                .AddAfterLevel(afterMaxLv)
                ;
            builder.AddMyItemList(useItemList, "arrItemCnt");
            builder.AddUseCoin(Global.me.CoinLoss);
            builder.AddMyCoin();
			mCachedLog = builder.Build();
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_HERO, (int)LOG_ID_HERO.LOG_ID_CHARACTER_BEYOND, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
    }

	/// <summary>
	/// Logs an awaken, with the awaken levels before and after given by the caller.
	/// </summary>
	public void CharacterAwake(HeroData heroData, int beforeAwakenLevel, int afterAwakenLevel, List<MyItem> useItemList)
	{
        if (EnableLog == false) return;
        if (heroData == null) return;
		try
		{
			NMLogBuilder builder = new NMLogBuilder()
				.AddNow()
				.AddChannelType()
				.AddUserLevel()
				.AddCharacterId(heroData.heroId)
				.AddBeforeLevel(beforeAwakenLevel)
				.AddAfterLevel(afterAwakenLevel)
				;
			builder.AddMyItemList(useItemList, "arrItemCnt");

			builder.AddUseCoin(Global.me.CoinLoss);
			builder.AddMyCoin();

			mCachedLog = builder.Build();
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_HERO, (int)LOG_ID_HERO.LOG_ID_CHARACTER_AWAKEN, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

	/// <summary>
	/// Logs skill ids before and after as two lists.
	/// </summary>
	public void SkillUpgrade(List<int> beforeSkill, List<int> afterSkill)
	{
        if (EnableLog == false) return;
		try
		{
			NMLogBuilder builder = new NMLogBuilder();
			builder
				.AddNow()
				.AddChannelType()
				.AddUserLevel()
				.AddBeforeIdList("arrBeforeIdCnt", beforeSkill)
				.AddAfterIdList("arrAfterIdCnt", afterSkill);
			builder.AddUseCoin(Global.me.CoinLoss);
			builder.AddMyCoin();

			mCachedLog = builder.Build();
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_HERO, (int)LOG_ID_HERO.LOG_ID_SKILL, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

	/// <summary>
	/// Logs a ticket sent to another user, with the friendship points gained from
	/// Global.me.FriendshipPointGain.
	/// </summary>
	public void TicketSend(string receiveUserID)
	{
        if (EnableLog == false) return;
		try
		{
			NMLogBuilder builder = new NMLogBuilder()
				.AddNow()
				.AddChannelType()
				.AddUserLevel()
				.AddReceiverUserID(receiveUserID)
				;
			builder.AddGetSocialPoint(Global.me.FriendshipPointGain);
			builder.AddMySocialPoint();
			mCachedLog = builder.Build();
			Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_FRIEND, (int)LOG_ID_FRIEND.LOG_ID_TICKETSEND, GetPcSeq(), mCachedLog);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

    /// <summary>
    /// Logs a friend request with the sending user's id.
    /// </summary>
    public void FriendRequest(long sendUserID)
    {
        if (EnableLog == false) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddSendUserID(sendUserID)
                ;
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_FRIEND, (int)LOG_ID_FRIEND.LOG_ID_FRIENDREQUEST, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs the answer to a friend request, with acceptYN written through AddAcceptYN.
    /// </summary>
    public void AcceptRequest(long sendUserID, bool acceptYN)
    {
        if (EnableLog == false) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddSendUserID(sendUserID)
                .AddAcceptYN(acceptYN)
                ;
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_FRIEND, (int)LOG_ID_FRIEND.LOG_ID_ACCEPTREQUEST, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs one mail. Rewards the server granted beyond the mail's attachments are attached as
    /// extras, with Seq 1.
    /// </summary>
    public void MailBoxReward(MailData mail, List<RewardData> serverRewardList)
    {
        // Extras are the server rewards minus the mail's attached rewards, as computed by
        // CommonUtil.SubtractRewardList.
        List<RewardData> extraItemList = CommonUtil.SubtractRewardList(serverRewardList, mail.AttachedRewards);
        MailBoxReward_internal(mail, extraItemList, 1);
    }

    /// <summary>
    /// Logs a batch of mails as one record per mail, numbered by Seq from 1.
    /// </summary>
    public void MailBoxRewardLoop(List<MailData> mailList, List<RewardData> serverRewardList)
    {
        if (EnableLog == false) return;
        if (Global.me == null) return;
        try
        {
            // All attachments are gathered first, so the extras are computed once for the whole
            // batch.
            List<RewardData> directRewardList = new List<RewardData>();
            for (int i = 0; i < mailList.Count; i++)
            {
                MailData mail = mailList[i];
                directRewardList.AddRange(mail.AttachedRewards);
            }
            // For example, if the server returned everything attached to the mails plus one extra
            // reward, that single reward is the extra list.
            List<RewardData> extraItemList = CommonUtil.SubtractRewardList(serverRewardList, directRewardList);
            // Each mail is sent with its 1-based position, so the extras appear only on the first
            // mail's record.
            for (int i = 0; i < mailList.Count; i++)
            {
                MailBoxReward_internal(mailList[i], extraItemList, i + 1);
            }
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Builds and sends one mail record with its attachments, sender id, send type and Seq.
    /// </summary>
    private void MailBoxReward_internal(MailData mail, List<RewardData> extraItemList, int seq)
    {
        if (EnableLog == false) return;
        if (Global.me == null) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddRewardList(mail.AttachedRewards, "arrItemCnt")
                .AddSendUserID(mail.senderId)
                .AddSendType((int)mail.sendType)
                .AddInt("Seq", seq)
                ;
            // Only the Seq 1 record carries the extra rewards, so they are counted once per batch.
            if (seq == 1)
            {
                builder.AddRewardList(extraItemList, "arrExtraItemCnt");
            }
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_MAILBOX, (int)LOG_ID_MAILBOX.LOG_ID_REWARD, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }
    
    /// <summary>
    /// Logs a new shield skill with its coin and cash costs.
    /// </summary>
    public void ShieldSkillAdd(int skillId)
    {
        if (EnableLog == false) return;
        if (Global.me == null) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddSkillId(skillId)
                ;
            builder.AddUseCoin(Global.me.CoinLoss);
            builder.AddMyCoin();
            builder.AddUseCash(Global.me.CashLoss);
            builder.AddMyCash();
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_SHIELD.LOG_ID_SHIELDSKILLADD, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs a completed mission and its rewards, then calls UserLevelUp.
    /// </summary>
    public void Mission(int missionId, List<RewardData> rewards)
    {
        if (EnableLog == false) return;
        if (Global.me == null) return;
        // Mission id 0 returns before the try block and before UserLevelUp, so no level-up record
        // is sent for it either.
        if (missionId == 0) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddMissionIdx(missionId)
                .AddRewardList(rewards, "arrItemCnt")
                ;
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_MISSION, (int)LOG_ID_MISSION.LOG_ID_MISSION_COMPLETE, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }

        // Runs after the mission record, outside its try block.
        UserLevelUp();
    }

    /// <summary>
    /// Logs the number of friends invited; a count of 0 or less sends nothing.
    /// </summary>
    public void FriendInvite(int friendCount)
    {
        if (EnableLog == false) return;
        if (friendCount <= 0) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddFriendCount(friendCount)
                ;
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_INVITE, (int)LOG_ID_INVITE.LOG_ID_FRIEND_INVITE, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs a share to an SNS app, with the app type written as its int value.
    /// </summary>
    public void SnsShowOff(SNS_APP_TYPE appType)
    {
        if (EnableLog == false) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddInt("AppType", (int)appType)
                ;
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_INVITE, (int)LOG_ID_INVITE.LOG_ID_SNS_SHOWOFF, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs a game invite with the app type and the URL request type, both as ints.
    /// </summary>
    public void GameInvite(SNS_APP_TYPE appType, URL_REQUEST_TYPE reqType)
    {
        if (EnableLog == false) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddInt("AppType", (int)appType)
                .AddInt("UrlRequestType", (int)reqType)
                ;
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_INVITE, (int)LOG_ID_INVITE.LOG_ID_GAME_INVITE, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs an attendance reward. The detail id is fixed, so eventType separates the month and week
    /// kinds.
    /// </summary>
    public void Event(EVENT_TYPE eventType, int eventCount, int eventGroupId, List<RewardData> rewardList)
    {
        if (EnableLog == false) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddEventType(eventType)
                .AddEventCount(eventCount)
                .AddEventId(eventGroupId)
                .AddRewardList(rewardList, "arrItemCnt")
                ;
            mCachedLog = builder.Build();
            // Every EVENT_TYPE, NONE included, is sent under this single detail id.
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_EVENT, (int)LOG_ID_EVENT.LOG_ID_MONTH_WEEK_ATTENDANCE, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs an alliance join request, with both alliance ids written as longs.
    /// </summary>
    public void AllianceJoinRequest(long reqAllianceId, long myAllianceId)
    {
        if (EnableLog == false) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddLong("ReqAllianceId", reqAllianceId)
                .AddLong("MyAllianceId", myAllianceId);
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_FRIEND, (int)LOG_ID_FRIEND.LOG_ID_ALLIANCE_JOIN_REQUEST, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs the cancellation of a join request to the given alliance.
    /// </summary>
    public void AllianceCancelRequest(long allianceId)
    {
        if (EnableLog == false) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddAllianceId(allianceId);
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_FRIEND, (int)LOG_ID_FRIEND.LOG_ID_ALLIANCE_CANCEL_REQUEST, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Stores the alliance id as a boxed long, which AllianceDisband reads back as long.
    /// </summary>
    public void Preprocess_AllianceDisband(long allianceId)
    {
        ClearProperties();
        SetProperty("allianceId", allianceId);
    }

    /// <summary>
    /// Logs a disband using the alliance id stored by Preprocess_AllianceDisband.
    /// </summary>
    public void AllianceDisband()
    {
        if (EnableLog == false) return;
        try
        {
            // When the key exists the boxed long unboxes cleanly. When it is missing, the int
            // default fails to unbox as long inside GetProperty and 0 is returned after an error
            // is logged.
            long allianceId = GetProperty<long>("allianceId", 0);
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddAllianceId(allianceId);
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_FRIEND, (int)LOG_ID_FRIEND.LOG_ID_ALLIANCE_DISBAND, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs alliance creation and its coin cost.
    /// </summary>
    public void AllianceCreate(long allianceId)
    {
        if (EnableLog == false) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddAllianceId(allianceId);
            builder.AddUseCoin(Global.me.CoinLoss);
            builder.AddMyCoin();
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_FRIEND, (int)LOG_ID_FRIEND.LOG_ID_ALLIANCE_CREATE, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs leaving the given alliance.
    /// </summary>
    public void AllianceLeave(long allianceId)
    {
        if (EnableLog == false) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddAllianceId(allianceId);
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_FRIEND, (int)LOG_ID_FRIEND.LOG_ID_ALLIANCE_LEAVE, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Stores the alliance id, target user and accept flag that AllianceJoinAccept reads.
    /// </summary>
    public void Preprocess_AcceptRequest(long allianceId, long targetUserId, bool acceptYN)
    {
        ClearProperties();
        SetProperty("allianceId", allianceId);
        SetProperty("targetUserId", targetUserId);
        SetProperty("acceptYN", acceptYN);
    }

    /// <summary>
    /// Logs an accept or reject decision on a join request, using the stored values.
    /// </summary>
    public void AllianceJoinAccept()
    {
        if (EnableLog == false) return;
        try
        {
            long allianceId = GetProperty<long>("allianceId", 0);
            long targetUserId = GetProperty<long>("targetUserId", 0);
            bool acceptYN = GetProperty<bool>("acceptYN", false);
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddAllianceId(allianceId)
                .AddTargetUserId(targetUserId)
                .AddAcceptYN(acceptYN);
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_FRIEND, (int)LOG_ID_FRIEND.LOG_ID_ALLIANCE_JOIN_ACCEPT, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Stores the alliance id, target user and new grade that AllianceMemberClass reads; the grade
    /// is a boxed int.
    /// </summary>
    public void Preprocess_AllianceMemberClass(long allianceId, long targetUserId, int grade)
    {
        ClearProperties();
        SetProperty("allianceId", allianceId);
        SetProperty("targetUserId", targetUserId);
        SetProperty("grade", grade);
    }

    /// <summary>
    /// Logs a member class change, with the grade written through AddGrade.
    /// </summary>
    public void AllianceMemberClass()
    {
        if (EnableLog == false) return;
        try
        {
            long allianceId = GetProperty<long>("allianceId", 0);
            long targetUserId = GetProperty<long>("targetUserId", 0);
            int grade = GetProperty<int>("grade", 0);
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddAllianceId(allianceId)
                .AddTargetUserId(targetUserId)
                .AddGrade(grade);
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_FRIEND, (int)LOG_ID_FRIEND.LOG_ID_ALLIANCE_MEMBER_CLASS, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Stores the alliance settings that AllianceSettings logs.
    /// </summary>
    public void Preprocess_AllianceSettings(long allianceId, string notice, string country, bool autoJoin)
    {
        ClearProperties();
        SetProperty("allianceId", allianceId);
        // The notice is reduced to its MD5 sum before being stored, so the record carries only a
        // hash of the notice text.
        SetProperty("notice", CommonUtil.MD5Sum(notice));
        SetProperty("country", country);
        SetProperty("autoJoin", autoJoin);
    }

    /// <summary>
    /// Logs the alliance settings using the stored values; the hashed notice goes under NoticeHash.
    /// </summary>
    public void AllianceSettings()
    {
        if (EnableLog == false) return;
        try
        {
            long allianceId = GetProperty<long>("allianceId", 0);
            string notice = GetProperty<string>("notice", string.Empty);
            string country = GetProperty<string>("country", string.Empty);
            bool autoJoin = GetProperty<bool>("autoJoin", false);
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddAllianceId(allianceId)
                .AddString("NoticeHash", notice)
                .AddString("Country", country)
                .AddAutoJoinYN(autoJoin);
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_FRIEND, (int)LOG_ID_FRIEND.LOG_ID_ALLIANCE_SETTINGS, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs an arena rematch with the times count and every currency's spending and total, all
    /// taken from Global.me.
    /// </summary>
    public void RematchArena(RewardData cost, int times)
    {
        if (EnableLog == false) return;

        try
        {
            NMLogBuilder builder = new NMLogBuilder();
            builder.AddNow()
                .AddChannelType()
                .AddInt("Times", times);
            builder.AddUseCash(Global.me.CashLoss);
            builder.AddMyCash();
            builder.AddUseSocialPoint(Global.me.FriendshipPointLoss);
            builder.AddMySocialPoint();
            builder.AddUseCoin(Global.me.CoinLoss);
            builder.AddMyCoin();
            builder.AddUseTrophy(Global.me.myPVP.trophyLoss);
            builder.AddMyTrophy();
            builder.AddUseChaotic(Global.me.ChaoticStoneLoss);
            builder.AddMyChaotic();
            builder.AddUseEnergy(Global.me.EnergyLoss);
            builder.AddMyEnergy();
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_GAME, (int)LOG_ID_GAME.LOG_ID_REMATCH, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs a weekly stage reward with the items received and energy, coin and cash gains, then
    /// calls UserLevelUp.
    /// </summary>
    public void GetWeeklyStageReward(List<RewardData> rewards)
    {
        if (EnableLog == false) return;

        try
        {
            NMLogBuilder builder = new NMLogBuilder();
            // This record has a timestamp but no channel type.
            builder.AddNow()
                .AddMyItemList(rewards, "arrGetItemCnt");
            builder.AddGetEnergy(Global.me.EnergyGain);
            builder.AddMyEnergy();
            builder.AddGetCoin(Global.me.CoinGain);
            builder.AddMyCoin();
            builder.AddGetCash(Global.me.CashGain);
            builder.AddMyCash();
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_GAME, (int)LOG_ID_GAME.LOG_ID_WEEKLY_STAGE, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
        // Outside the try block, so a level change is logged even when this record failed.
        UserLevelUp();
    }

    /// <summary>
    /// Logs a rift search with the search count, group id, grade and coin spending.
    /// </summary>
    public void DimensionRiftSearch(MyHiddenStageData data)
    {
        if (EnableLog == false) return;

        // A null argument is logged as an error and replaced with a new empty MyHiddenStageData,
        // so the record is still sent with that object's default fields.
        if (data == null)
        {
            Debug.LogError("data is null", LogFilter.SYSTEM);
            data = new MyHiddenStageData();
        }
        try
        {
            var builder = new NMLogBuilder();
            builder.AddNow()
                .AddChannelType()
                .AddInt("SearchCount", Global.me.hiddenStage.searchCount)
                .AddInt("GroupId", data.groupID)
                .AddGrade(Global.me.hiddenStage.GetAbilitiyGrade(data.vipLevel))
                .AddUseCoin(Global.me.CoinLoss)
                .AddMyCoin();
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_GAME, (int)LOG_ID_GAME.LOG_ID_DEMENSIONRIFT_SEARCH, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Dimesion Rift 소환.
    /// </summary>
    public void DimensionRiftOpen(MyHiddenStageData data, int searchCount)
    {
        // Same null handling as DimensionRiftSearch follows, and the search count here comes from
        // the argument, not from hiddenStage.
        if (EnableLog == false) return;

        if (data == null)
        {
            Debug.LogError("data is null", LogFilter.SYSTEM);
            data = new MyHiddenStageData();
        }
        try
        {
            var builder = new NMLogBuilder();
            // Adds the remaining open chances from hiddenStage after the grade.
            builder.AddNow()
                .AddChannelType()
                .AddInt("SearchCount", searchCount)
                .AddInt("GroupId", data.groupID)
                .AddGrade(Global.me.hiddenStage.GetAbilitiyGrade(data.vipLevel))
                .AddInt("RemainOpenCount", Global.me.hiddenStage.remainOpenChanceCount);
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_GAME, (int)LOG_ID_GAME.LOG_ID_DEMENSIONRIFT_DETAIL, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Dimension Rift 보상 갱신.
    /// </summary>
    public void DimensionRiftGradeReward(List<RewardData> additionalReward)
    {
        // Logs the additional rewards given for the active rift grade.
        if (EnableLog == false) return;

        // Only sent while the current stage type is DimensionRift; any other stage returns without
        // logging.
        if (LevelPlayData.StageType != STAGE_TYPE.DimensionRift)
        {
            return;
        }

        try
        {
            var builder = new NMLogBuilder();
            builder.AddNow()
                .AddChannelType()
                .AddGrade(Global.me.hiddenStage.ActiveGrade)
                .AddMyItemList(additionalReward, "arrItemCnt");
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_GAME, (int)LOG_ID_GAME.LOG_ID_DEMENSIONRIFT_GRADE, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs the removal of special equipment from a character, with its cash cost.
    /// </summary>
    public void ClearSpecialEquip(long isn, int itemId, int characterId, int characterLevel)
    {
        if (EnableLog == false) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddUserLevel()
                .AddItemISN(isn, "ItemIsn")
                .AddItemId(itemId, "ItemId")
                .AddCharacterId(characterId)
                .AddCharacterLevel(characterLevel)
                .AddUseCash(Global.me.CashLoss)
                .AddMyCash();
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_ISO.LOG_ID_CLEARSPECIALEQUIP, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs a special-equipment enhancement done on an inventory item.
    /// </summary>
    public void EnhanceSpecialEquip(bool success, MyItem prevItem, MyItem afterItem, string materialItems)
    {
        if (EnableLog == false) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
            .AddNow()
            .AddChannelType();

            string myResult = "F";
            if (success)
            {
                myResult = "S";
            }
            // A failed enhancement writes zeroed after fields and an empty option, and no other
            // fields; the Result key is written only in the success branch.
            if (!success)
            {
                builder.AddAfterId(0);
                builder.AddAfterGrade(0);
                builder.AddAfterEnchantPoint(0);
                builder.AddAfterOption(string.Empty);

            }
            else
            {
                // The success branch logs both items in full, ItemEquiped 0, coin spending, the
                // material string and hero id 0.
                builder.AddString("Result", myResult);
                builder.AddAfterIsn(afterItem.isn);
                builder.AddAfterId(afterItem.itemId);
                builder.AddAfterGrade(afterItem.Data.grade);
                builder.AddAfterEnchantPoint(afterItem.enchantExp);
                builder.AddAfterOption(afterItem.Data.GetAllOptionAsString(afterItem));

                builder.AddBeforeIsn(prevItem.isn);
                builder.AddBeforeId(prevItem.itemId);
                builder.AddBeforeGrade(prevItem.Data.grade);
                builder.AddBeforeEnchantPoint(prevItem.enchantExp);
                builder.AddBeforeOption(prevItem.Data.GetAllOptionAsString(prevItem));
                builder.AddItemEquiped(0);

                builder.AddUseCoin(Global.me.CoinLoss);
                builder.AddMyCoin();
                builder.AddMaterialItems(materialItems);
                builder.AddHeroId(0);
            }

            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_ISO.LOG_ID_ENHANCESPECIALEQUIP, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }


    /// <summary>
    /// Logs an enhancement of equipment already worn by a hero, using EquipmentInfo instead of an
    /// inventory item.
    /// </summary>
    public void EnhanceSpecialEquip(bool success, int heorId, EquipmentInfo prevEquipInfo, EquipmentInfo afterEquipInfo, string materialItems, MyItem heroStone = null)
    {
        if (EnableLog == false) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType();

            string myResult = "F";
            if (success)
            {
                myResult = "S";
            }

            // Here Result is written in both cases, as "S" or "F".
            builder.AddString("Result", myResult);

            // Worn equipment is logged with isn 0 for both the after and the before side.
            builder.AddAfterIsn(0);
            if (!success)
            {
                builder.AddAfterId(0);
                builder.AddAfterGrade(0);
                builder.AddAfterEnchantPoint(0);
                builder.AddAfterOption(string.Empty);

            }
            else
            {
                builder.AddAfterId(afterEquipInfo.ItemId);
                builder.AddAfterGrade(afterEquipInfo.Data.grade);
                builder.AddAfterEnchantPoint(afterEquipInfo.UpgradePoint);
                builder.AddAfterOption(afterEquipInfo.Data.GetAllOptionAsString(null, afterEquipInfo));
            }

            builder.AddBeforeIsn(0);
            builder.AddBeforeId(prevEquipInfo.ItemId);
            builder.AddBeforeGrade(prevEquipInfo.Data.grade);
            builder.AddBeforeEnchantPoint(prevEquipInfo.UpgradePoint);
            builder.AddBeforeOption(prevEquipInfo.Data.GetAllOptionAsString(null, prevEquipInfo));
            // Marks the record as equipped gear, where the inventory-item overload writes 0.
            builder.AddItemEquiped(1);

            builder.AddUseCoin(Global.me.CoinLoss);
            builder.AddMyCoin();
            builder.AddMaterialItems(materialItems);
            builder.AddHeroId(heorId);

            // Hero stone fields are added only when a stone was used.
            if (heroStone != null)
            {
                builder.AddHeroStoneISN(heroStone.isn, "HeroStoneIsn");
                builder.AddHeroStoneId(heroStone.itemId, "HeroStoneId");

                int remainCount = 0;
                int useCount = 0;

                // The stone is looked up in the inventory by its isn; when it is not found, both
                // counts stay 0.
                MyItem item = Global.me.inventory.GetItem(heroStone.isn);
                if (item != null)
                {
                    // For example, an inventory count of 10 and a heroStone count of 7 log
                    // UseHeroStone 3 and MyHeroStone 7.
                    useCount = item.itemCount - heroStone.itemCount;
                    remainCount = heroStone.itemCount;
                }
                    
                builder.AddUseHeroStone(useCount, "UseHeroStone");
                builder.AddMyHeroStone(remainCount, "MyHeroStone");
            }

            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_ISO.LOG_ID_ENHANCESPECIALEQUIP, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs an option change on special equipment, whether it is an inventory item or gear worn by
    /// a hero.
    /// </summary>
    public void ChangeSpecialEquipOption(List<long> materialList, EquipmentInfo oldEquip, EquipmentInfo newEquip, MyItem oldItem, MyItem newItem, int heroGroupId = 0)
    {
        if (EnableLog == false) return;
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
            .AddNow()
            .AddChannelType();

            builder.AddHeroId(heroGroupId);
            // ItemEquiped is 1 whenever an EquipmentInfo is given for the old state.
            builder.AddItemEquiped(oldEquip != null ? 1 : 0);

            // The item path needs both oldItem and newItem; newItem is used without its own null
            // check.
            if (oldItem != null)
            {
                builder.AddBeforeIsn(oldItem.isn);
                builder.AddAfterIsn(newItem.isn);
                builder.AddBeforeOption(oldItem.Data.GetAllOptionAsString(oldItem));
                builder.AddAfterOption(newItem.Data.GetAllOptionAsString(newItem));
            }
            else
            {
                // The worn-gear path logs isn 0 and reads the options from the EquipmentInfo pair,
                // which must then both be non-null.
                builder.AddBeforeIsn(0);
                builder.AddAfterIsn(0);
                builder.AddBeforeOption(oldEquip.Data.GetAllOptionAsString(null, oldEquip));
                builder.AddAfterOption(newEquip.Data.GetAllOptionAsString(null, newEquip));
            }

            builder.AddUseCoin(Global.me.CoinLoss);
            builder.AddMyCoin();
            // Material isns are joined with commas and no spaces. For example, [11, 22] gives
            // "11,22", and an empty list gives an empty string.
            StringBuilder materialIsns = new StringBuilder();
            for (int __count = materialList.Count, __index = 0; __index < __count; __index++)
            {
                if (__index > 0) materialIsns.Append(",");
                materialIsns.Append(materialList[__index]);
            }
            builder.AddMaterialItems(materialIsns.ToString());

            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_ISO.LOG_ID_CHANGEOPTIONSPECIALEQUIP, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs the start of a guide mission with the quest and hero ids; EnableLog is not checked.
    /// </summary>
    public void GuideMissionStart(int questID, int heroID)
    {
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType();
            builder.AddMissionIdx(questID);
            builder.AddHeroId(heroID);
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_MISSION, (int)LOG_ID_MISSION.LOG_ID_MISSION_START, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs completion of a guide mission with the shield level, shield experience gained and
    /// total, and the rewards.
    /// </summary>
    public void GuideMissionComplete(int questID, int heroID, List<RewardData> rewards )
    {
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddLevel(Global.me.ShieldLevel)
                .AddMissionIdx(questID)
                .AddHeroId(heroID)
                .AddShieldExp(Global.me.ShieldExpGain)
                .AddMyShieldExp()
                .AddRewardList(rewards, "arrItemCnt");
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_MISSION, (int)LOG_ID_MISSION.LOG_ID_GUIDE_MISSION_COMPLETE, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs a paid refill of hero map charges with the stage, VIP level and cash spent.
    /// </summary>
    public void HeroMapCHargeCount(int stageId, int heroMapChargeCount)
    {
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddStage(stageId)
                .AddVipLevel()
                .AddHeroMapChargeCount(heroMapChargeCount)
                .AddMyCash()
                .AddUseCash(Global.me.CashLoss);
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_ISO, (int)LOG_ID_ISO.LOG_ID_HEROMAP_CHARGE_COUNT, GetPcSeq(), mCachedLog);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Logs network statistics for a multiplayer run, then resets them so the next record starts
    /// from zero.
    /// </summary>
    public void MultiGameInfo()
    {
        // Single-player runs return at once.
        if (!LevelPlayData.IsMulti()) return;

        // Any missing network object returns before the try block, so neither a record nor a
        // statistics reset happens.
        var network = MonsterNetwork.netPeer;
        if (network == null) return; 
        var stat = network.networkingStat;
        if (stat == null) return; 
        var localPlayer = network.localPlayer;
        if (localPlayer == null) return;
        var otherPlayerList = network.otherPlayerList;
        if (otherPlayerList == null) return;

        // Coordinates are stored as integer thousandths of a degree. For example, 37500 becomes
        // 37.5.
        Vector2 gpsCoord = new Vector2(localPlayer.info.lat_x1000 * 0.001f, localPlayer.info.lon_x1000 * 0.001f);

        StringBuilder sb = new StringBuilder();
        // The peer string starts with the server entry as uid-distance-ping. The server distance
        // is cast to int, which truncates, for example 12.8 km to 12.
        sb.Append(NetworkingStat.SERVER_UID)
            .Append("-").Append((int)MonsterExtensions.GetGpsDistanceKm(gpsCoord, MonsterNetwork.serverCoord))
            .Append("-").Append(stat.GetAvgPingMs(NetworkingStat.SERVER_UID));

        // Each other player adds ",userId-distance-ping", with the distance kept as a float.
        for (int i = 0, __count = otherPlayerList.Count; i < __count; ++i )
        {
            var player = otherPlayerList[i];
            // Null entries are skipped without adding a separator.
            if (player == null) continue;

            Vector2 target = new Vector2(player.info.lat_x1000 * 0.001f, player.info.lon_x1000 * 0.001f);
            sb.Append(",").Append(player.userId)
                .Append("-").Append(MonsterExtensions.GetGpsDistanceKm(gpsCoord, target))
                .Append("-").Append(stat.GetAvgPingMs(player.userId));
        }

        try
        {
            // Byte totals and rates are cast to int when added to the record.
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddStageType(Global.db.GetStageData(LevelPlayData.StageIndex))
                .AddString("ServerAddrPort", string.Format("{0}:{1}", MonsterNetwork.serverAddr, MonsterNetwork.serverPort))
                .AddString("arrPeerInfo", sb.ToString())
                .AddInt("TotalSentBytes", (int)stat.totalSentBytes)
                .AddInt("AvgSentBPS", (int)stat.avgSentBPS)
                .AddInt("TotalRecvBytes", (int)stat.totalRecvBytes)
                .AddInt("AvgRecvBPS", (int)stat.avgRecvBPS);
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_CUSTOM, (int)LOG_ID_CUSTOM.LOG_ID_NETWORK_STAT, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }

        // Runs whether sending succeeded or not, so every record covers the traffic since the
        // previous reset.
        stat.Reset();
    }

    /// <summary>
    /// Logs the current main hero id from Global.me.
    /// </summary>
    public void ChangeMainHeroId()
    {
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddHeroId(Global.me.mainHeroId);
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_DEFAULT, (int)LOG_ID_DEFAULT.LOG_ID_CHANGE_MAIN_HERO, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Logs the alliance the player cheered for in the tournament, from
    /// Global.tournament.voteAllianceId.
    /// </summary>
    public void TournamentCheer()
    {
        try
        {
            NMLogBuilder builder = new NMLogBuilder()
                .AddNow()
                .AddChannelType()
                .AddAllianceId(Global.tournament.voteAllianceId);
            mCachedLog = builder.Build();
            Plugins.FenretoS.SendLog((int)LOG_ID.LOG_ID_FRIEND, (int)LOG_ID_FRIEND.LOG_ID_TOURNAMENT_CHEER, GetPcSeq(), mCachedLog);
        }
        catch (Exception e) { Debug.LogException(e); }
    }
}
