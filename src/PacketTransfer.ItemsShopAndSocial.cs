using LitJson;
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using jsonObj = System.Collections.Generic.IDictionary<string, System.Object>;
using integerInArr = System.Collections.Generic.List<int>;

public partial class PacketTransfer : MonoBehaviour
{
	/// <summary>
	/// 특별 장비 재련
	/// </summary>
	public void EquipSpecialChangeOption(GameObject scene, List<long> listMaterialIsn, int heroGroupId, long isn)
	{
		// The source item goes first; equipYN is derived from heroGroupId rather than passed in,
		// so a group id of 0 always means the item is sent as not equipped.
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append("ChangeSpecialEquipmentOption?");
		stringBuilder.Append("sourceISN=").Append(isn);
		stringBuilder.Append("&heroGroupID=").Append(heroGroupId);
		stringBuilder.Append("&equipYN=").Append((heroGroupId == 0) ? "0" : "1");
		
		// Materials are comma-joined by hand, the separator going before every element but the
		// first: ISNs 11 and 12 give "11,12". An empty list gives an empty string, which is still
		// Base64-encoded and sent.
		StringBuilder m = new StringBuilder();
		for (int i = 0; i < listMaterialIsn.Count; i++)
		{
			if (i > 0)
				m.Append(",");
			m.Append(listMaterialIsn[i]);
		}

		stringBuilder.Append("&materialISN=").Append(CryptUtil.Base64Encode(m.ToString()));
				
		// An empty failure name means no failure method of this class is named for this request.
		Global.www.Get(stringBuilder.ToString(), scene, "EquipSpecialChangeOptionOk", string.Empty);		
	}

	/// <summary>
	/// The scene receives the raw reply text and reads the new options from it itself; no local
	/// state is touched here.
	/// </summary>
	public void EquipSpecialChangeOptionOk(WWWResult result)
	{
		NotifyResult(result.scene, "EquipSpecialChangeOptionOk", result.text);
	}

	/// <summary>
	/// 특수 장비 강화
	/// </summary>
	public void EquipSpecialEnhance(GameObject scene, ref List<long> listMaterialIsn, int heroGroupId, long isn, long gemIsn)
	{
		// Same parameter layout as EquipSpecialChangeOption, with CommonUtil.Join building the
		// material list and the gem's ISN appended last.
		StringBuilder m = new StringBuilder();
		m.Append("EquipSpecialEnhance?sourceISN=").Append(isn);
		m.Append("&heroGroupID=").Append(heroGroupId);
		m.Append("&equipYN=").Append((heroGroupId == 0) ? "0" : "1");
		m.Append("&materialISN=").Append(CryptUtil.Base64Encode(CommonUtil.Join(",", listMaterialIsn)));
		m.Append("&gemISN=").Append(gemIsn);
		Global.www.Get(m.ToString(), scene, "EquipSpecialEnhanceOk", "EquipSpecialEnhanceFail");
	}

	public void ChangeSpecialEquipment(GameObject scene, long isn, int heroGroupId)
	{
		// The pre-process log is sent before the request, using the hero's HeroId looked up from
		// the group id; when no owned hero matches, the log is skipped and the request still goes
		// out.
		MyHeroInfo hero = Global.me.GetHeroByGroupId(heroGroupId);
		if (hero != null)
			Global.nmlog.Proprocess_SpecialEquip(hero.HeroId);

		StringBuilder m = new StringBuilder();
		m.Append("ChangeSpecialEquipment?isn=").Append(isn);
		m.Append("&heroGroupID=").Append(heroGroupId);
		// The ISN is stored on the request so the success handler can find the item again after
		// the reply has rewritten the inventory.
		WWWData data = Global.www.Get(m.ToString(), scene, "ChangeSpecialEquipmentOk", "OnEquipFail");
		data.AddHash("isn", isn);
	}

	/// <summary>
	/// "Hero" holds the hero with its new equipment, "updateItemList" the items put on and taken off.
	/// </summary>
	public void ChangeSpecialEquipmentOk(WWWResult result)
	{
		// The reply is applied first, so the inventory lookup below sees the item in its state
		// after the change; an ISN that no longer resolves only skips the log, and the scene is
		// still notified.
		ParseHeroAndItems(result.text);
		MyItem item = Global.me.inventory.GetItem(result.data.hashtable.GetValueLong("isn"));
		if (item != null)
			Global.nmlog.SpecialEquip(item.isn, item.itemId);
		NotifyResult(result.scene, "OnEquipOk", result.text);
	}

	public void ClearSpecialEquipment(GameObject scene, int heroGroupId)
	{
		StringBuilder m = new StringBuilder();
		m.Append("ClearSpecialEquipment?heroGroupID=").Append(heroGroupId);
		// Only the hero group is sent; the server decides which special equipment comes off.
		Global.www.Get(m.ToString(), scene, "ClearSpecialEquipmentOK", string.Empty);
	}

	/// <summary>
	/// items: isn to count; sent as comma-joined "isn-count".
	/// </summary>
	public void SellSeveralItems(GameObject scene, BetterDictionary<long, int> items)
	{
		// Pairs are joined as "isn-count" with commas: {101: 3, 205: 1} gives "101-3,205-1", in
		// the dictionary's enumeration order, then the whole string is Base64-encoded as one
		// parameter.
		StringBuilder list = new StringBuilder();
		BetterDictionary<long, int>.Enumerator e = items.GetEnumerator();
		while (e.MoveNext())
		{
			if (list.Length > 0)
				list.Append(",");
			list.Append(e.Current.Key).Append("-").Append(e.Current.Value);
		}

		StringBuilder m = new StringBuilder();
		m.Append("SellSeveralItems?items=").Append(CryptUtil.Base64Encode(list.ToString()));
		Global.www.Get(m.ToString(), scene, "SellSeveralItemsOk", string.Empty);
	}

	public void SellSeveralItemsOk(WWWResult result)
	{
		// The items sold out leave the lists that show them (SceneIso8.OnEventItemChanged).
		List<MyItem> dels = ParseHeroAndItems(result.text).FindAll(item => Global.me.inventory.GetItem(item.isn) == null);
		// ParseHeroAndItems has already dispatched a plain ITEM_CHANGED; this second event carries
		// the removal type and the removed items for listeners that need them.
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED, "eventtype", "remove", "dels", dels));
		NotifyResult(result.scene, "SellSeveralItemsOk", result.text);
	}

	public void ExpandInventory(GameObject scene)
	{
		Global.www.Get("ExpandInventory", scene, "ExpandInventoryOk", string.Empty);
	}

	public void ExpandInventoryOk(WWWResult result)
	{
		// The old capacity is read before the reply is applied so the log gets both values.
		int before = Global.me.MaxItemCount;
		int max = JsonUtil.GetValueInt(result.text, "maxis");
		// A missing or non-positive "maxis" leaves the capacity unchanged, and the log then shows
		// equal before and after values.
		if (max > 0)
			Global.me.MaxItemCount = max;
		Global.nmlog.ExpandInventory(before, Global.me.MaxItemCount);
		NotifyResult(result.scene, "ExpandInventoryOk", null);
	}

	public void StartGuideQuest(GameObject scene, int heroid, GUIDE_QUEST_TYPE type)
	{
		StringBuilder m = new StringBuilder();
		m.Append("StartGuideQuest?");

		// The GROW type sends only ty=1 with no hero id; every other type sends the chosen hero id
		// and ty=0.
		if(type == GUIDE_QUEST_TYPE.GROW)
		{
			m.Append("&ty").Append("=").Append(1);	// 1: 가이드퀘스트
		} else
		{
			m.Append("hi").Append("=").Append(heroid);
			m.Append("&ty").Append("=").Append(0);	// 0: 실전
		}
			
		Global.www.Get(m.ToString(), scene, "StartGuideQuestSuccess", "StartGuideQuestFail");
	}

	public void StartGuideQuestSuccess(WWWResult result)
	{
		try
		{
			// The reply is read as new hero data by AddNewHeroJson; the log only runs when a guide
			// quest object exists afterwards.
			Global.me.AddNewHeroJson(new JsonReader(result.text));
			GuideQuest guidequest = Global.me.guideQuest;
			if (guidequest != null)
			{
				Global.nmlog.GuideMissionStart(guidequest.curQuestId, guidequest.selectHeroId);
			}
		}
		catch (Exception e)
		{
			Debug.LogError("[E] StartGuideQuestSuccess exception:" + e.ToString(), LogFilter.NETWORK);
			Debug.LogException(e);
			// On any exception the text is replaced with the marker "invalid-response", so the
			// scene gets that marker rather than a reply that was only partly applied.
			result.text = "invalid-response";
		}

		NotifyResult(result.scene, "StartGuideQuestSuccess", result.text);
	}

	public void StartGuideQuestFail(WWWResult result)
	{
		// The scene is told first, and the error popup is shown afterwards, attached to this
		// object.
		NotifyResult(result.scene, "StartGuideQuestFail", result.text);

		PacketErrorcode.Show(result.text, gameObject);
	}

	public void ConfirmMovingSceneGuideQuest(GameObject scene, int questId)
	{
		StringBuilder m = new StringBuilder();
		m.Append("ConfirmMovingScene?");

		// Only the guide quest id is sent; the success reply goes straight to the scene without
		// touching local state.
		m.Append("gqri").Append("=").Append(questId);

		Global.www.Get(m.ToString(), scene, "ConfirmMovingSceneGuideQuestsSuccess", string.Empty);
	}

	public void ConfirmMovingSceneGuideQuestsSuccess(WWWResult result)
	{		
		NotifyResult(result.scene, "ConfirmMovingSceneGuideQuestsSuccess", result.text);
	}

	public void ClaimGuideQuestRewards(GameObject scene, int questId)
	{
		StringBuilder m = new StringBuilder();
		m.Append("ClaimGuideQuestRewards?");
		
		m.Append("gqri").Append("=").Append(questId);

		Global.www.Get(m.ToString(), scene, "ClaimGuideQuestRewardsSuccess", string.Empty);	
	}

	public void ClaimGuideQuestRewardsSuccess(WWWResult result)
	{
		List<RewardData> rewardList = new List<RewardData>();
		List<MyItem> addItemList = new List<MyItem>();
		// Both ids are taken before the reply is parsed; the mission removal and the completion
		// log below use these captured values.
		int oldQuestId = Global.me.guideQuest.oldQuestId;
		int heroId = Global.me.guideQuest.selectHeroId;

		try
		{
			JsonReader reader = new JsonReader(result.text);
		
			// Each property is dispatched on its exact name; unknown keys fall through, and the
			// reader moves on to the next token.
			while (reader.Read())
			{
				if (reader.Token != JsonToken.PropertyName)
					continue;
				string key = JsonUtil.GetPropertyName(reader);
				if (key.Equals("unreadMailCount"))
				{
					Global.me.myMail.UnreadMailCount = JsonUtil.GetValueInt(reader);
				}
				else if (key.Equals("updateItemList"))
				{
					// addItemList collects the inventory changes; its count later decides whether
					// the reward popup adds the inventory notice.
					Global.me.inventory.AddJson(reader, ref addItemList);
				}
				else if (key.Equals("attachedItemList"))
				{
					// The reward list is replaced by the one parsed here; if the reply has no
					// attachedItemList it stays the empty list made above.
					RewardData.LoadJson(reader, out rewardList);
				}
				else if (key.Equals("friendshipPoint"))
				{
					Global.me.FriendshipPoint = JsonUtil.GetValueInt(reader);
				}
				else if (key.Equals("arenaTrophy"))
				{
					Global.me.myPVP.trophy = JsonUtil.GetValueInt(reader);
				}
				else if (key.Equals("chaoticStone"))
				{
					Global.me.ChaoticStone = JsonUtil.GetValueInt(reader);
				}
				else if (key.Equals("newHeroList"))
				{
					Global.me.AddNewHeroListJson(reader);
				}
				else if (key.Equals("newCostume"))
				{
					Global.me.myCostume.LoadCostumeInfo(reader);
				} else if(key.Equals("earningBuddyPoint"))
				{
					Global.me.todayBuddyPoint = JsonUtil.GetValueInt(reader);
				}
			}

			// Runs only when parsing finished without an exception, so a failed parse neither
			// removes the notice mission nor logs completion.
			Global.me.RemoveNoticeMissionList(oldQuestId);

			Global.nmlog.GuideMissionComplete(oldQuestId, heroId, rewardList);
		} catch(Exception e)
		{
			Debug.LogError("[E] ClaimGuideQuestRewardsSuccess exception:" + e.ToString(), LogFilter.NETWORK);
			Debug.LogException(e);
			result.text = "invalid-response";
		}
		
		// Only the first reward is shown in the popup; its closing callback shows the GUIDE_FINISH
		// tutorial only when the current quest id equals the value tested there and that tutorial
		// is not yet cleared. With no parsed rewards, including a parse that failed before
		// attachedItemList, a plain notice is shown instead.
		if (rewardList.Count > 0)
			ItemRewardPopup.Show(Localization.Get("MAIL_7"), rewardList[0], addItemList.Count > 0 ? Localization.Get("POPUP_GUIDE_REWARD_INVEN") : string.Empty, 
				()=>{ if (Global.me.guideQuest.curQuestId == 9999999 && !Global.me.IsClearTutorial(TUTORIAL_MAINSTEP.GUIDE_FINISH) ) Global.Tutorial.Show(Global.Tutorial.GetTutorialInternaltStep(TUTORIAL_MAINSTEP.GUIDE_FINISH), TUTORIAL_MAINSTEP.GUIDE_FINISH); } );					
		else
			Global.popup.ShowOk(Localization.Get("POPUP_GUIDE_REWARD"));

		// The scene gets the reward list, not the reply text, and the item event is dispatched
		// even when parsing failed.
		NotifyResult(result.scene, "ClaimGuideQuestRewardsSuccess", rewardList);
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED, null, null));
	}

	/// <summary>
	/// 도감 영웅 사용율 가져오기
	/// </summary>
	public void GetHeroHotRank(GameObject scene, CacheCmd cmd = 0)
	{
		// The command has no parameters, so the same string is the cache key for both removal and
		// fetch.
		StringBuilder m = new StringBuilder();
		m.Append("StatisticsHeroUsage");

		// Removal is checked before sending, so when both flags are set the cached entry is
		// dropped first and the get below has to reach the server.
		if (CacheCmd_IsRemoveCache(cmd))
			Global.www.RemoveCache(m.ToString());
		if (CacheCmd_IsSend(cmd))
			Global.www.CachedGet(m.ToString(), scene, "GetHeroHotRankOk", "GetHeroHotRankFail", 1200f);		// 20분
	}

	void GetHeroHotRankOk(WWWResult result)
	{
		try
		{
			// Only the "desc" property is loaded into heroHotRank; the rest of the reply is
			// skipped.
			JsonReader reader = new JsonReader(result.text);
			while (reader.Read())
			{
				if (JsonUtil.IsPropertyName(reader, "desc"))
					Global.me.heroHotRank.LoadJson(reader);
			}

			// The notify sits inside the try, so a parse exception is only logged and the scene
			// receives nothing for this request.
			NotifyResult(result.scene, "GetHeroHotRankOk", result.text);
		}
		catch (Exception e)
		{
			Debug.LogError("[E] StartGameRaidOk exception:" + e.ToString(), LogFilter.NETWORK);
			Debug.LogException(e);
		}
	}

	void GetHeroHotRankFail(WWWResult result)
	{
		NotifyResult(result.scene, "GetHeroHotRankFail", result.text);
	}

	public void InfluenceWarChoice(GameObject scene, int eventId, int camp)
	{
		StringBuilder m = new StringBuilder();
		// The faction choice is sent as the event id and the chosen camp number; both replies are
		// passed to the scene unchanged.
		m.Append("FactionChoice?");
		m.Append("eventID").Append("=").Append(eventId);
		m.Append("&faction").Append("=").Append(camp);

		Global.www.Get(m.ToString(), scene, "InfluenceWarChoiceOk", "InfluenceWarChoiceFail");
	}

	void InfluenceWarChoiceOk(WWWResult result)
	{
		NotifyResult(result.scene, "InfluenceWarChoiceOk", result.text);
	}

	void InfluenceWarChoiceFail(WWWResult result)
	{
		NotifyResult(result.scene, "InfluenceWarChoiceFail", result.text);
	}

	public void InfluenceWarRank(GameObject scene, int eventId)
	{
		StringBuilder m = new StringBuilder();
		m.Append("GetFactionUserInfo?");
		m.Append("eventID").Append("=").Append(eventId);

		Global.www.Get(m.ToString(), scene, "InfluenceWarRankOk", "InfluenceWarRankFail");
	}

	void InfluenceWarRankOk(WWWResult result)
	{
		// Only "facAllInfo" is read, into Global.me.influenceWar; the scene gets the raw text as
		// well.
		JsonReader reader = new JsonReader(result.text);

		while (reader.Read())
		{
			if (!JsonUtil.IsPropertyToken(reader))
				continue;
			string key = JsonUtil.GetPropertyName(reader);

			if (key.Equals("facAllInfo"))
			{
				Global.me.influenceWar.Load(reader);
			}
		}

		NotifyResult(result.scene, "InfluenceWarRankOk", result.text);
	}

	void InfluenceWarRankFail(WWWResult result)
	{
		NotifyResult(result.scene, "InfluenceWarRankFail", result.text);
	}

	/// <summary>
	/// 본영웅 변경
	/// </summary>
	public void ChangeMainHero(GameObject scene, int heroId)
	{
		StringBuilder m = new StringBuilder();
		m.Append("SetRepHero?hi=").Append(heroId);

		Global.www.Get(m.ToString(), scene, "ChangeMainHeroOk", "ChangeMainHeroFail");
	}

	void ChangeMainHeroOk(WWWResult result)
	{
		// Either key may be absent; each present one overwrites the matching field of Global.me,
		// so the scene, notified with null, reads the new values from there.
		JsonReader reader = new JsonReader(result.text);

		while (reader.Read())
		{
			if (reader.Token != JsonToken.PropertyName)
				continue;
			string key = JsonUtil.GetPropertyName(reader);

			if (key.Equals("repHeroId"))
			{
				Global.me.mainHeroId = JsonUtil.GetValueInt(reader);
			}
			else if (key.Equals("rhdcc"))
			{
				Global.me.mainHeroChangeRemainCount = JsonUtil.GetValueInt(reader);
			}
		}

		NotifyResult(result.scene, "ChangeMainHeroOk", null);

		Global.nmlog.ChangeMainHeroId();
	}

	void ChangeMainHeroFail(WWWResult result)
	{
		// Only this error code gets a message; other failures show nothing here and the scene is
		// not notified.
		if(result.GetErrorCode() == 40023)
		{
			// 변경횟수 모두 사용
			Global.popup.ShowOk(Localization.Get("ERR_MAINHEROCHANGECOUNT"));
		}
	}

	/// <summary>
	/// 주간 미션 보상 받기
	/// </summary>
	public void GetWeeklyStageReward(GameObject scene)
	{
		Global.www.Get("GetWeeklyStageReward", scene, "GetWeeklyStageRewardOk", string.Empty);
	}

	void GetWeeklyStageRewardOk(WWWResult result)
	{
		JsonReader reader = new JsonReader(result.text);
		MyData me = Global.me;
		List<RewardData> attachedItemList = new List<RewardData>();

		while (reader.Read())
		{
			if (reader.Token != JsonToken.PropertyName)
				continue;

			string key = JsonUtil.GetPropertyName(reader);

			// Switching on the first character narrows each key to one or two full comparisons.
			switch (key[0])
			{
				case 'a':
					if (key.Equals("attachedItemList"))
						RewardData.LoadJson(reader, out attachedItemList);
					break;
				case 'H':
					if (key.Equals("Hero"))
						me.UpdateInfoJson(reader);
					break;
				case 'u':
					if (key.Equals("updateItemList"))
						me.inventory.AddJson(reader);
					else if (key.Equals("unreadMailCount"))
						me.myMail.UnreadMailCount = JsonUtil.GetValueInt(reader);
					break;
				case 'w':
					// Only the exact key is applied; other keys starting with the same letter are
					// ignored.
					if (key.Equals("wdag"))		// weeklyDailyAttainment
						me.DailyStageAttainment = JsonUtil.GetValueInt(reader);
					break;
			}
		}
		// attachedItemList starts as an empty list, so the log and the scene get an empty list
		// rather than null when the reply carries no rewards.
		Global.nmlog.GetWeeklyStageReward(attachedItemList);
		NotifyResult(result.scene, "GetWeeklyStageRewardOk", attachedItemList);
	}

	/// <summary>
	/// Json 파싱
	/// </summary>
	public void ParseDefault(JsonReader reader) 
	{
		// Reads the common top-level blocks: achievements, guide quest and the "ugi" object of
		// currencies and energy, from wherever the reader currently is.
		while (reader.Read())
		{
			if (!JsonUtil.IsPropertyToken(reader))
				continue;

			string key = JsonUtil.GetPropertyName(reader);

			switch (key[0])
			{
				case 'a':
					if (key.Equals("achievement"))
						Global.me.UpdateMission(reader);
					break;
				case 'g':
					if (key.Equals("gq")) {
						Global.me.guideQuest.UpdateGuideQuestJson(reader);
					}
					break;
				case 'u':
					if (key.Equals("ugi"))
					{
						// This inner loop walks the members of the "ugi" object and leaves it at
						// its end token, so the outer loop resumes after that object.
						while (reader.Read())
						{
							if (JsonUtil.IsObjectEndToken(reader))
								break;

							if (!JsonUtil.IsPropertyToken(reader))
								continue;

							key = JsonUtil.GetPropertyName(reader);
							if (key.Equals("gcoin"))
							{
								Global.me.Coin = JsonUtil.GetValueInt(reader);
							}
							else if (key.Equals("ge"))
							{
								// 레이드 스테이지의 경우, 플레이 후 남은 체력으로 보상 allRankList를 계산하므로 감소후의 체력을 저장하고
								StageData raidstages = Global.db.GetStageData(LevelPlayData.StageIndex, false);
								if (raidstages != null)
								{
									LevelPlayData.prevEnergy = Global.me.Energy - raidstages.requireEnergyCount;
								}
								Global.me.Energy = JsonUtil.GetValueInt(reader);
							}
							else if (key.Equals("gmaxE"))
							{
								Global.me.EnergyMax = JsonUtil.GetValueInt(reader);
							}
							else if (key.Equals("geCTime"))
							{
								// The charge timer is started from WWWUtil.recentNow and the
								// reply's long value.
								Global.timerManager.SetupEnergyChargeTimer(WWWUtil.recentNow, JsonUtil.GetValueLong(reader));
							}
							else if (key.Equals("gcash"))
							{
								Global.me.Cash = JsonUtil.GetValueInt(reader);
								// The cash-changed event fires only when the cash gain or loss
								// counters are not both zero after Cash is set.
								if (Global.me.CashGain != 0 || Global.me.CashLoss != 0)
									Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.CASH_CHANGED, null, null));
							}
						}
					}
					break;
			}
		}
	}

	/// <summary>
	/// Applies what item and hero answers carry: "Hero" (whole hero records, replacing the owned
	/// ones) and "updateItemList" (stacks with their new count, 0 removes). Returns the item
	/// changes, counts as differences.
	/// </summary>
	List<MyItem> ParseHeroAndItems(string text, ref List<MyHeroInfo> before, ref List<MyHeroInfo> after)
	{
		// Heroes are written to Global.me through UpdateInfoJson, which fills before and after
		// when the caller passes lists; item changes are collected into changedList by the
		// inventory.
		List<MyItem> changedList = new List<MyItem>();
		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "Hero"))
				Global.me.UpdateInfoJson(reader, ref before, ref after, true);
			else if (JsonUtil.IsPropertyName(reader, "updateItemList"))
				Global.me.inventory.AddJson(reader, ref changedList);
		}

		// The event fires on every call, even when the reply held neither key.
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED, null, null));
		return changedList;
	}

	List<MyItem> ParseHeroAndItems(string text)
	{
		// Callers that do not need the hero snapshots pass null lists through this overload.
		List<MyHeroInfo> before = null, after = null;
		return ParseHeroAndItems(text, ref before, ref after);
	}

	public void XiaomiUpdateRID(string regId)
	{
		StringBuilder m = new StringBuilder();
		m.Append("XiaomiUpdateRID");
		// Sent with no scene and no callback names, so nothing is notified when the reply arrives;
		// the id is appended as given, without encoding.
		m.Append("?xiaomiRID=").Append(regId);

		Global.www.Get(m.ToString(), null, string.Empty, string.Empty);
	}

	#region Shop/Billing
	public void GetGoodsList(GameObject scene, string shopVersion, bool enterShop)
	{
		StringBuilder m = new StringBuilder();
		m.Append("GetGoodsList?shopVersion=").Append(shopVersion);
		// The flag is sent as 1 or 0.
		m.Append("&enterShop=").Append(enterShop ? 1 : 0);
		Global.www.Get(m.ToString(), scene, "OnGetGoodsListOk_", string.Empty);
	}

	public void GetRotationGoodsList(GameObject scene)
	{
		Global.www.Get("GetRotationGoodsList", scene, "OnGetRotationGoodsListOk_", string.Empty);
	}

	/// <summary>
	/// option: the choice of goods that offer one, -1 for none.
	/// </summary>
	public void BuyGoods(GameObject scene, int goodsId, bool isFree = false, int option = -1)
	{
		StringBuilder m = new StringBuilder();
		m.Append("BuyGoods?goodsID=").Append(goodsId);
		m.Append("&isFree=").Append(isFree ? 1 : 0);
		// The option parameter is left out entirely for any negative value, so -1 and other
		// negatives send no option.
		if (option >= 0)
			m.Append("&option=").Append(option);
		Global.www.Get(m.ToString(), scene, "BuyGoodsOk", "BuyGoodsFail");
	}

	/// <summary>
	/// The buyer applies the reply (MyData.OnBuyGoodsOk); BuyGoodsResult takes the gains its "ugi"
	/// made.
	/// </summary>
	public void BuyGoodsOk(WWWResult result)
	{
		// BuyGoodsResult is built from the raw reply text, and the scene receives that object
		// instead of the text.
		NotifyResult(result.scene, "BuyGoodsOk", new BuyGoodsResult(result.text));
	}

	/// <summary>
	/// Asks the game server to open a purchase of itemCode (PluginFenretoIAP builds the request).
	/// Nothing is paid here: StartBillingOk hands the server's answer to the store, and only a
	/// store purchase that the server then verifies (VerifyBilling) pays anything.
	/// </summary>
	public void StartBilling(GameObject scene, string itemCode)
	{
		// Unlike the other requests, nothing here goes through Global.www; the plugin sends the
		// request itself.
		Plugins.FenretosIAP.StartBilling(scene, itemCode);
	}

	public void StartBillingOk(WWWResult result)
	{
		// The flag is set together with showing the progress indicator, so HidePurchaseProgress
		// hides it once for this purchase.
		isPurchaseProgress = true;
		Global.progress.Show();
		// The server's reply text is handed to the store unchanged.
		Plugins.FenretosIAP.Purchase(result.text);
	}

	/// <summary>
	/// The store has answered (PluginsCallback.OnPurchase / OnPurchaseFailed).
	/// </summary>
	public void HidePurchaseProgress()
	{
		// Returns at once when no purchase is in progress, so repeated store callbacks hide the
		// indicator at most once per purchase.
		if (!isPurchaseProgress)
			return;
		isPurchaseProgress = false;
		Global.progress.Hide();
	}

	public void VerifyBillingOk(WWWResult result)
	{
		// The four billing handlers below only pass the reply text to the scene under their own
		// names; no local state changes here.
		NotifyResult(result.scene, "OnVerifyBillingOk", result.text);
	}

	public void VerifyBillingFail(WWWResult result)
	{
		NotifyResult(result.scene, "OnVerifyBillingFail", result.text);
	}

	public void ConsumeBillingOk(WWWResult result)
	{
		NotifyResult(result.scene, "OnConsumeBillingOk", result.text);
	}

	public void ConsumeBillingFail(WWWResult result)
	{
		NotifyResult(result.scene, "OnConsumeBillingFail", result.text);
	}
	#endregion Shop/Billing

	/// <summary>
	/// 연맹 정보 열람 
	/// </summary>	
	public void ShowAlliance(GameObject scene, long allianceId)
	{
		StringBuilder m = new StringBuilder();
		m.Append("ViewGuildInfo?guID=").Append(allianceId);

		// Only a success method is named for this request.
		Global.www.Get(m.ToString(), scene, "ShowAllianceOk", string.Empty);
	}

	void ShowAllianceOk(WWWResult result)
	{
		AllianceInfo alliance = null;

		JsonReader reader = new JsonReader(result.text);
		// Stops at the first "pgld" property; alliance stays null if the reply has none.
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "pgld"))
			{
				alliance = new AllianceInfo();
				alliance.LoadJson(reader);
				break;
			}
		}

		// Without a requesting scene, the current scene is told only when an alliance was actually
		// read; with a scene, it is notified even with null.
		if (result.scene != null)
			NotifyResult(result.scene, "ShowAllianceInfo", alliance);
		else if (alliance != null)
			Global.sceneMgr.SendMessageToCurrentScene("ShowAllianceInfo", alliance);
	}

	/// <summary>
	/// 연맹원 가입 요청
	///  - 검색을 통한
	///  - 추천이지만 자동 가입이 안되는 연맹에 대한
	/// </summary>
	/// <param name="allianceId"></param>
	public void JoinAlliance(GameObject scene, long allianceId)
	{
		StringBuilder m = new StringBuilder();
		m.Append("JoinGuild?guID=").Append(allianceId);

		Global.www.Get(m.ToString(), scene, "JoinAllianceOk", string.Empty);
	}

	void JoinAllianceOk(WWWResult result)
	{
		// The alliance object is made up front so its name can be used in the popup even if the
		// reply lacks "pgld".
		AllianceInfo alliance = new AllianceInfo();
		JsonReader reader = new JsonReader(result.text);
		while (reader.Read())
		{
			if (reader.Token != JsonToken.PropertyName)
				continue;
			string key = JsonUtil.GetPropertyName(reader);

			if (key.Equals("pgld"))
			{
				alliance.LoadJson(reader);
			}
			else if(key.Equals("guID"))
			{
				Global.me.myAlliance.myAllianceId = JsonUtil.GetValueLong(reader);
			}
			else if (key.Equals("guPenalty"))
			{
				Global.me.myAlliance.SetPenaltyTime(JsonUtil.GetValueLong(reader));
			}
			else if (key.Equals("lastReqJoinGuID"))
			{
				Global.me.myAlliance.allianceIdToJoin = JsonUtil.GetValueLong(reader);
			}
		}

		MyAlliance myAlliance = Global.me.myAlliance;
		// Success is read from the state after the reply: an alliance id set with no pending
		// request means the player joined at once. For example, myAllianceId 7 with
		// allianceIdToJoin 0 is a join; myAllianceId 0 with allianceIdToJoin 7 is a request sent.
		if (myAlliance.myAllianceId != 0 && myAlliance.allianceIdToJoin == 0)
		{
			// 연맹 가입 성공
			Global.me.myAlliance.SetMyAlliance(alliance);
			Global.chatClientAlliance.SetStoredData(CHAT_TYPE.ALLIANCE_JOIN_ACCEPT, Global.me.nick);
			// The scene is notified only when the player closes the popup, so listeners run after
			// the message has been seen.
			Global.popup.ShowOk(string.Format(Localization.Get("ALLIANCE_SYS_28"), alliance.name),
				()=>{
					NotifyResult(result.scene, "JoinAllianceOk", alliance);
					Global.sceneMgr.SendMessageToCurrentScene("ReShow", null);
				});
		}
		else
		{
			// 연맹 가입 요청 보냄
			Global.popup.ShowOk(string.Format(Localization.Get("ALLIANCE_SYS_26"), alliance.name),
				()=>{
					NotifyResult(result.scene, "JoinAllianceOk", alliance);
					Global.sceneMgr.SendMessageToCurrentScene("JoinAllianceOk", null);
				});
		}

		// The log takes both ids as they stand after the reply has been applied.
		Global.nmlog.AllianceJoinRequest(Global.me.myAlliance.allianceIdToJoin, Global.me.myAlliance.myAllianceId);
	}

	/// <summary>
	/// 연맹 가입 요청 취소
	/// </summary>
	/// <param name="allianceId"></param>
	public void CancelJoinAlliance(GameObject scene, long allianceId)
	{
		StringBuilder m = new StringBuilder();
		m.Append("CancelGuildJoin?guID=").Append(allianceId);

		Global.www.Get(m.ToString(), scene, "CancelJoinAllianceOk", string.Empty);
	}

	public void CancelJoinAllianceOk(WWWResult result)
	{
		// The pending id is read before the reply is applied, because "lastReqJoinGuID" overwrites
		// it; the log reports the alliance the request was cancelled for.
		long allianceId = Global.me.myAlliance.allianceIdToJoin;
		JsonReader reader = new JsonReader(result.text);
		while (reader.Read())
		{
			if (reader.Token != JsonToken.PropertyName)
				continue;
			string key = JsonUtil.GetPropertyName(reader);

			if (key.Equals("guPenalty"))
			{
				Global.me.myAlliance.SetPenaltyTime(JsonUtil.GetValueLong(reader));
			}
			else if (key.Equals("lastReqJoinGuID"))
			{
				Global.me.myAlliance.allianceIdToJoin = JsonUtil.GetValueLong(reader);
			}
		}
		NotifyResult(result.scene, "CancelJoinAllianceOk", null);
		Global.nmlog.AllianceCancelRequest(allianceId);
	}

	/// <summary>
	/// 연맹 추천 리스트 가져오기
	/// </summary>
	public void GetRecommendAllianceList(GameObject scene, string countryCode)
	{
		StringBuilder m = new StringBuilder();
		m.Append("GetSuggestionGuildList?");
		m.Append("lang=");
		// "all" sends lang with an empty value; any other code is sent in lower case.
		if (!countryCode.Equals("all"))
			m.Append(countryCode.ToLower());

		WWWData data = Global.www.Get(m.ToString(), scene, "GetRecommendAllianceListOk", string.Empty, true);
		// The original code is stored on the request because the reply handler chooses which list
		// to read from it.
		data.AddHash("country", countryCode);
	}

	void GetRecommendAllianceListOk(WWWResult result)
	{
		RefreshAllianceListResult res = new RefreshAllianceListResult();
		AllianceInfo alliance = null;
		// A missing, empty or "all" code reads the "sgs" list; any other code reads "sgl".
		string countryCode = result.data.hashtable.GetValue("country");

		string nodeName = "sgs";
		if (!string.IsNullOrEmpty(countryCode) && !countryCode.Equals("all"))
			nodeName = "sgl";

		JsonReader reader = new JsonReader(result.text);
		while (reader.Read())
		{
			if (reader.Token != JsonToken.PropertyName)
				continue;
			if (JsonUtil.IsPropertyName(reader, nodeName))
			{
				// Each object in the list becomes one AllianceInfo; the inner loop ends at the
				// array end token.
				while (reader.Read())
				{
					if (reader.Token == JsonToken.ObjectStart)
					{
						alliance = new AllianceInfo();
						alliance.LoadJson(reader);
						// The list is made lazily, so res.list stays null when the chosen list is
						// absent or empty.
						if (res.list == null)
							res.list = new List<AllianceInfo>();
						// Entries with an id already in the list are dropped, keeping the first
						// one read.
						if (res.list.Find(d => d.id == alliance.id) == null)
							res.list.Add(alliance);
					}
					else if (reader.Token == JsonToken.ArrayEnd)
						break;
				}
			}
		}

		NotifyResult(result.scene, "GetRecommendAllianceListOk", res);
	}

	/// <summary>
	/// 내가 가입한 연맹 정보 가져오기
	/// </summary>
	/// <param name="allianceId"></param>
	/// <param name="allianceIdToJoin"></param>
	public void GetMyAllianceInfo(GameObject scene, long allianceId, long allianceIdToJoin = 0)
	{
		StringBuilder m = new StringBuilder();
		m.Append("GetMyGuildInfo?guID=").Append(allianceId);
		// The pending join id defaults to 0 when the caller has none.
		m.Append("&lastReqID=").Append(allianceIdToJoin);

		Global.www.Get(m.ToString(), scene, "GetMyAllianceInfoOk", "GetMyAllianceInfoFail");
	}

	void GetMyAllianceInfoOk(WWWResult result)
	{
		AllianceMyInfoResult res = new AllianceMyInfoResult();
		JsonReader reader = new JsonReader(result.text);
		// Every field of the result is set only when its key appears; missing keys leave the
		// result's defaults.
		while (reader.Read())
		{
			if (reader.Token != JsonToken.PropertyName)
				continue;
			string key = JsonUtil.GetPropertyName(reader);
			if (key.Equals("pgld"))
			{
				res.alliance = new AllianceInfo();
				res.alliance.LoadJson(reader);
			}
			else if (key.Equals("pgAccept"))
			{
				res.acceptJoin = JsonUtil.GetValueBoolean(reader);
			}
			else if (key.Equals("pgExile"))
			{
				res.banished = JsonUtil.GetValueBoolean(reader);
			}
			else if (key.Equals("guPenalty"))
			{
				res.penaltyTime = JsonUtil.GetValueLong(reader);
			}
			else if(key.Equals("lastReqJoinGuID"))
			{
				res.allianceIdToJoin = JsonUtil.GetValueLong(reader);
			}
			else if(key.Equals("guID"))
			{
				res.allianceId = JsonUtil.GetValueLong(reader);
			}
		}

		NotifyResult(result.scene, "GetMyAllianceInfoOk", res);
	}

	void GetMyAllianceInfoFail(WWWResult result)
	{
		NotifyResult(result.scene, "GetMyAllianceInfoFail", null);
	}

	/// <summary>
	/// 연맹 해체
	/// </summary>
	/// <param name="allianceId"></param>
	public void DisbandAlliance(GameObject scene, long allianceId)
	{
		StringBuilder m = new StringBuilder();
		m.Append("DisbandGuild?guID=").Append(allianceId);

		// Only a success method is named; the pre-process log below is sent without waiting for
		// the reply.
		Global.www.Get(m.ToString(), scene, "DisbandAllianceOk", string.Empty);
		
		// 채팅 서버의 채팅 정보가 해체후에는 알수 없으므로, 노드매니저의 정보를 미리 전송
		Global.nmlog.Preprocess_AllianceDisband(allianceId);
	}

	void DisbandAllianceOk(WWWResult result)
	{
		// The local alliance is cleared once the server confirms.
		Global.me.myAlliance.SetMyAlliance(null);
		NotifyResult(result.scene, "DisbandAllianceOk", null);

		Global.nmlog.AllianceDisband();
	}

	/// <summary>
	/// 연맹 가입 대기자 리스트 가져오기
	/// </summary>
	/// <param name="allianceId"></param>
	public void GetAllianceAwaiterList(GameObject scene, long allianceId)
	{
		StringBuilder m = new StringBuilder();
		m.Append("GetGuildJoinReqList?guID=").Append(allianceId);

		Global.www.Get(m.ToString(), scene, "GetAllianceAwaiterListOk", string.Empty);
	}

	void GetAllianceAwaiterListOk(WWWResult result)
	{
		AllianceInfo info = Global.me.myAlliance.myInfo;
		// The list is cleared before parsing so a reply without "reqUserList" leaves no list from
		// an earlier request.
		info.awaiterList = null;

		JsonReader reader = new JsonReader(result.text);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "reqUserList"))
				info.LoadMemberListJson(reader, ref info.awaiterList);
		}

		NotifyResult(result.scene, "GetAllianceAwaiterListOk", null);
	}

	/// <summary>
	/// 연맹 생성
	/// </summary>
	public void CreateAlliance(GameObject scene, string name, string countryCode)
	{
		StringBuilder m = new StringBuilder();
		m.Append("CreateGuild?");
		// The country is lowered and the name Base64-encoded before sending.
		m.Append("country=").Append(countryCode.ToLower());
		m.Append("&guildName=").Append(CryptUtil.Base64Encode(name));

		Global.www.Get(m.ToString(), scene, "CreateAllianceOk", string.Empty);
	}

	void CreateAllianceOk(WWWResult result)
	{
		AllianceInfo alliance = new AllianceInfo();
		JsonReader reader = new JsonReader(result.text);
		while (reader.Read())
		{
			if (reader.Token != JsonToken.PropertyName)
				continue;
			string key = JsonUtil.GetPropertyName(reader);

			if (key.Equals("pgld"))
			{
				alliance.LoadJson(reader);
			}
		}

		// The result goes to the current scene rather than the requesting one, and the local
		// alliance state is not set here.
		Global.sceneMgr.SendMessageToCurrentScene("CreateAllianceOk", alliance);
		Global.nmlog.AllianceCreate(alliance.id);
	}

	/// <summary>
	/// 연맹 검색
	/// </summary>
	/// <param name="name"></param>
	public void SearchAlliance(GameObject scene, string name)
	{
		StringBuilder m = new StringBuilder();
		m.Append("SearchGuild?guildName=").Append(CryptUtil.Base64Encode(name));
		Global.www.Get(m.ToString(), scene, "SearchAllianceOk", string.Empty);
	}

	void SearchAllianceOk(WWWResult result)
	{
		AllianceResult res = new AllianceResult();

		JsonReader reader = new JsonReader(result.text);
		while (reader.Read())
		{
			// Stops at the first "pgld"; res.alliance stays null when nothing matched.
			if (JsonUtil.IsPropertyName(reader, "pgld"))
			{
				if(res.alliance == null)
					res.alliance = new AllianceInfo();
				res.alliance.LoadJson(reader);
				break;
			}
		}

		NotifyResult(result.scene, "SearchAllianceOk", res);
	}

	/// <summary>
	/// 연맹원 등급 변경
	/// </summary>
	/// <param name="targetId"></param>
	/// <param name="grade">1: 맹주, 3: 부맹주, 4: 장교, 5: 정예, 6: 일반, -10: 추방 -20: 임기없이 부맹주</param>
	public void ChangeAllianceMemberGrade(GameObject scene, long allianceId, long targetId, int grade)
	{
		StringBuilder m = new StringBuilder();
		m.Append("ChangeGuildMemberClass?guID=").Append(allianceId);
		m.Append("&targetID=").Append(targetId);
		m.Append("&grade=").Append(grade);

		// Target and grade are stored on the request because the chat step in the reply handler
		// needs both.
		WWWData data = Global.www.Get(m.ToString(), scene, "ChangeAllianceMemberGradeOk", string.Empty);
		data.AddHash("targetID", targetId);
		data.AddHash("grade", grade);

		// The nick is taken from the local member list before the request, because the kick path
		// reads it from these stored values rather than from the alliance in the reply.
		UserData target = Global.me.myAlliance.GetMember(targetId);
		if (target != null)
			data.AddHash("nick", target.nick);

		// 맹주 양도의 경우 권한이 바뀌어 채팅서버의 연맹방 정보를 변경할수 없으므로, 위임조건자신의 정보를 미리 보냄
		Global.nmlog.Preprocess_AllianceMemberClass(allianceId, targetId, grade);
	}

	void ChangeAllianceMemberGradeOk(WWWResult result)
	{
		AllianceInfo alliance = null;
		JsonReader reader = new JsonReader(result.text);

		while (reader.Read())
		{
			if (reader.Token != JsonToken.PropertyName)
				continue;

			if (JsonUtil.IsPropertyName(reader, "pgld"))
			{
				if (alliance == null)
					alliance = new AllianceInfo();
				alliance.LoadJson(reader);
			}
		}

		// 채팅 메시지 전송

		if (Global.chatClientAlliance.EnableChat && result.data != null && result.data.hashtable != null)
		{
			long targetId = result.data.hashtable.GetValueLong("targetID");
			int grade = result.data.hashtable.GetValueInt("grade");
			if (targetId != long.MaxValue && grade != int.MaxValue)
			{
				// -10 kicks the user from the alliance chat using the nick stored at request time;
				// any other grade announces the target's new grade from the reply's alliance.
				if (grade == -10)
				{
					string targetNick = result.data.hashtable.GetValue("nick");
					if (targetNick != null)
						Global.chatClientAlliance.KickUser(targetId, targetNick);
				}
				else
				{
					UserData target = alliance.GetMemeber(targetId);
					if (target != null)
						Global.chatClientAlliance.SendChat(CHAT_TYPE.ALLIANCE_DELEGATE, string.Format("{0}#[:token;]#{1}", target.nick, (int)target.allianceGrade));												
				}
			}
		}

		// The requesting scene gets null, while the current scene gets the alliance parsed from
		// the reply.
		NotifyResult(result.scene, "ChangeAllianceMemberGradeOk", null);
		Global.sceneMgr.SendMessageToCurrentScene("ChangeAllianceMemberGradeOk", alliance);
		Global.nmlog.AllianceMemberClass();
	}

	/// <summary>
	/// 연맹 가입 승인/거부
	/// </summary>
	public void DecideAllianceJoin(GameObject scene, long allianceId, long masterId, long awaiterId, bool accept)
	{
		StringBuilder m = new StringBuilder();
		m.Append("DecideGuildJoinReq?guID=").Append(allianceId);
		// The request carries the deciding member's id, the applicant and 1 to accept or 0 to
		// refuse.
		m.Append("&id=").Append(masterId);
		m.Append("&targetID=").Append(awaiterId);
		m.Append("&decide=").Append((accept) ? 1 : 0);

		WWWData data = Global.www.Get(m.ToString(), scene, "DecideAllianceJoinOk", "DecideAllianceJoinFail");
		// Only an accepted request stores the applicant's id, so the chat message in the reply
		// handler can only name a member for an accepted join.
		if (accept)
			data.AddHash("targetID", awaiterId);

		// The pre-process log is sent at request time, whatever the decision.
		Global.nmlog.Preprocess_AcceptRequest(allianceId, awaiterId, accept);
	}

	void DecideAllianceJoinOk(WWWResult result)
	{
		AllianceInfo info = Global.me.myAlliance.myInfo;
		JsonReader reader = new JsonReader(result.text);
		while (reader.Read())
		{
			if (reader.Token != JsonToken.PropertyName)
				continue;

			// The reply's alliance data is loaded into the existing myInfo object in place, so the
			// member lookup below sees the new member.
			if (JsonUtil.IsPropertyName(reader, "pgld"))
				info.LoadJson(reader);
		}

		NotifyResult(result.scene, "DecideAllianceJoinOk", null);

		// 채팅 메시지 보내기

		if (Global.chatClientAlliance.EnableChat && result.data != null && result.data.hashtable != null)
		{
			long targetId = result.data.hashtable.GetValueLong("targetID");
			if (targetId != long.MaxValue)
			{
				UserData allianceMember = info.GetMemeber(targetId);
				if (allianceMember != null)
					Global.chatClientAlliance.SendChat(CHAT_TYPE.ALLIANCE_JOIN_ACCEPT, allianceMember.nick);
			}
		}
		
		Global.nmlog.AllianceJoinAccept();
	}

	void DecideAllianceJoinFail(WWWResult result)
	{
		// Only this error code is passed to the scene and shown; other failures produce no
		// notification here.
		if (result.GetErrorCode() == 190028)
		{
			// 이미 연맹에 가입 됨
			NotifyResult(result.scene, "DecideAllianceJoinFail", null);
			Global.popup.ShowOk(Localization.Get("ALLIANCE_E190028"));
		}
	}

	/// <summary>
	/// 연맹 설정 변경
	/// </summary>
	public void ChangeAllianceSetting(GameObject scene, long allianceId, string notice, string countryCode, bool autoJoin)
	{
		StringBuilder m = new StringBuilder();
		m.Append("ChangeGuildSetting?guID=").Append(allianceId);
		m.Append("&autoJoinYN=").Append((autoJoin) ? 1 : 0);
		// The notice is Base64-encoded for the request, while the pre-process log below gets the
		// raw notice and country code.
		m.Append("&notice=").Append(CryptUtil.Base64Encode(notice));
		m.Append("&country=").Append(countryCode.ToLower());
		Global.www.Get(m.ToString(), scene, "ChangeAllianceSettingOk", string.Empty);
		Global.nmlog.Preprocess_AllianceSettings(allianceId, notice, countryCode, autoJoin);
	}

	/// <summary>
	/// 연맹 미션 보상 받기
	/// </summary>
	public void GetAchievementReward(GameObject scene, int missionId)
	{
		StringBuilder m = new StringBuilder();
		m.Append("GetAchievementReward?missionID=").Append(missionId);
		// The mission id is kept on the request so the reply handler can mark that mission
		// complete without reading it from the reply.
		WWWData data = Global.www.Get(m.ToString(), scene, "GetAchievementRewardOk", "GetAchievementRewardFail");
		data.AddHash("missionID", missionId);
	}

	void GetAchievementRewardOk(WWWResult result)
	{
		AchievementRewardResult reward = new AchievementRewardResult();
		// An empty list is set first so reward.rewards is not null when the reply has no
		// "attachedItemList".
		reward.rewards = new List<RewardData>();
		JsonReader reader = new JsonReader(result.text);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "attachedItemList"))
				RewardData.LoadJson(reader, out reward.rewards);
			else if (JsonUtil.IsPropertyName(reader, "unreadMailCount"))
				Global.me.myMail.UnreadMailCount = JsonUtil.GetValueInt(reader);
		}
		// The reply is read a second time here, for heroes and item changes, after the rewards and
		// mail count were taken in the first pass.
		ParseHeroAndItems(result.text);

		int missionId = result.data.hashtable.GetValueInt("missionID");
		Global.me.SetMission(missionId, MISSION_STATUS.COMPLETE);
		Global.nmlog.Mission(missionId, reward.rewards);
		NotifyResult(result.scene, "GetAchievementRewardOk", reward);
	}

	#region Buddy
	public void ListBuddy(GameObject scene)
	{
		Global.www.Get("ListBuddy", scene, "ParseListBuddy", string.Empty);
	}

	public void ListReqBuddy(GameObject scene)
	{
		Global.www.Get("ListReqBuddy", scene, "ParseListReqBuddy", string.Empty);
	}

	/// <summary>
	/// Game accounts of the player's SNS friends; playerIds is the Base64 of comma-joined ids.
	/// </summary>
	public void ListSNSBuddy(GameObject scene, string playerIds, int page)
	{
		StringBuilder m = new StringBuilder();
		// playerIds is appended as the caller gives it; no encoding is done here.
		m.Append("ListSNSBuddy?cIDList=").Append(playerIds);
		m.Append("&page=").Append(page);
		Global.www.Get(m.ToString(), scene, "ParseListSNSBuddy", string.Empty);
	}

	public void ViewBuddyInfo(GameObject scene, long userId)
	{
		StringBuilder m = new StringBuilder();
		m.Append("ViewBuddyInfo?buddyUID=").Append(userId);
		Global.www.Get(m.ToString(), scene, "ViewBuddyInfoOK", string.Empty);
	}

	public void SearchUID(GameObject scene, string nick)
	{
		StringBuilder m = new StringBuilder();
		// The nick is Base64-encoded before sending, as other free text in this class is.
		m.Append("SearchUID?nick=").Append(CryptUtil.Base64Encode(nick));
		Global.www.Get(m.ToString(), scene, "SearchUIDOk", "SearchUIDFail");
	}

	public void ReqBuddy(GameObject scene, long userId)
	{
		StringBuilder m = new StringBuilder();
		m.Append("ReqBuddy?buddyUID=").Append(userId);
		Global.www.Get(m.ToString(), scene, "ReqBuddyOk", "ReqBuddyFail");
	}

	/// <summary>
	/// deny: 0 accepts the request, 1 refuses it.
	/// </summary>
	public void AcceptBuddy(GameObject scene, long userId, int deny)
	{
		StringBuilder m = new StringBuilder();
		m.Append("AcceptBuddy?buddyUID=").Append(userId);
		m.Append("&deny=").Append(deny);
		Global.www.Get(m.ToString(), scene, "AcceptBuddyOk", "AcceptBuddyFail");
	}

	public void DeleteBuddy(GameObject scene, long userId)
	{
		StringBuilder m = new StringBuilder();
		m.Append("DeleteBuddy?buddyUID=").Append(userId);
		Global.www.Get(m.ToString(), scene, "DeleteBuddyOk", "DeleteBuddyFail");
	}

	void DeleteBuddyOk(WWWResult result)
	{
		// The delete count is stored in Global.me, and the scene receives only the removed buddy's
		// id read from "buddy".
		Global.me.deleteBuddyCount = JsonUtil.GetValueInt(result.text, "deleteBuddyCount");
		NotifyResult(result.scene, "DeleteBuddyOk", JsonUtil.GetValueLong(result.text, "buddy"));
	}

	/// <summary>
	/// userId -1 gives to every friend who can receive.
	/// </summary>
	public void GiveBuddyPoint(GameObject scene, long userId)
	{
		StringBuilder m = new StringBuilder();
		m.Append("GiveBuddyPoint?buddyUID=").Append(userId);
		Global.www.Get(m.ToString(), scene, "GiveBuddyPointOk", "GiveBuddyPointFail");
	}

	/// <summary>
	/// userIds: comma-joined user ids of SNS friends.
	/// </summary>
	public void GiveSNSBuddyPoint(GameObject scene, string userIds)
	{
		StringBuilder m = new StringBuilder();
		m.Append("GiveSNSBuddyPoint?buddyUIDList=").Append(CryptUtil.Base64Encode(userIds));
		// Shares the success and failure names with GiveBuddyPoint, so a scene handles both
		// replies the same way.
		Global.www.Get(m.ToString(), scene, "GiveBuddyPointOk", "GiveBuddyPointFail");
	}
	#endregion Buddy

	#region ISO8
	public void UseItemISO8(GameObject scene, long isn, ITEM_TYPE itemType, int heroId, int isoDeckNo, int slotIndex)
	{
		// The pre-process log is sent before the request with the hero and deck numbers.
		Global.nmlog.Preprocess_IsoEquip(heroId, isoDeckNo);

		StringBuilder m = new StringBuilder();
		m.Append("UseItemISO8?isn=").Append(isn);
		m.Append("&itemType=").Append((int)itemType);
		m.Append("&heroID=").Append(heroId);
		m.Append("&isoDeckNo=").Append(isoDeckNo);
		m.Append("&slot=").Append(slotIndex);
		Global.www.Get(m.ToString(), scene, "OnUseItemOk", string.Empty);
	}

	/// <summary>
	/// An unequipped target sends 0 and -1 for deck, slot and hero.
	/// </summary>
	public void AwakenISO8(GameObject scene, long isn, List<long> listMaterialIsn, int isoDeckNo, int slotIndex, int heroId, int heroGroupId)
	{
		StringBuilder m = new StringBuilder();
		// The materials are comma-joined and Base64-encoded into one parameter, as in the special
		// equipment requests.
		m.Append("AwakenISO8?isn=").Append(isn);
		m.Append("&materialISN=").Append(CryptUtil.Base64Encode(CommonUtil.Join(",", listMaterialIsn)));
		m.Append("&isoDeckNo=").Append(isoDeckNo);
		m.Append("&slot=").Append(slotIndex);
		m.Append("&heroID=").Append(heroId);
		m.Append("&heroGroupID=").Append(heroGroupId);
		Global.www.Get(m.ToString(), scene, "OnAwakenISO8", string.Empty);
	}

	public void ChangeISODeck(GameObject scene, int heroGroupId, int isoDeckNo)
	{
		StringBuilder m = new StringBuilder();
		m.Append("ChangeISODeck?heroGroupID=").Append(heroGroupId);
		m.Append("&curIsoDeckNo=").Append(isoDeckNo);
		Global.www.Get(m.ToString(), scene, "ChangeISODeckOK", "ChangeISODeckFail", false);
	}

	/// <summary>
	/// Draws a new ISO set for the hero's deck; auto 1 keeps drawing until targetCount pieces match.
	/// </summary>
	public void ChangeISOSet(GameObject scene, int heroId, int heroGroupId, int isoDeckNo, int auto, int targetCount)
	{
		StringBuilder m = new StringBuilder();
		m.Append("ChangeISOSet?heroID=").Append(heroId);
		m.Append("&heroGroupID=").Append(heroGroupId);
		m.Append("&isoDeckNo=").Append(isoDeckNo);
		m.Append("&auto=").Append(auto);
		m.Append("&targetCount=").Append(targetCount);
		// The group id is stored so the reply handler can find the hero without reading it from
		// the reply.
		WWWData data = Global.www.Get(m.ToString(), scene, "ChangeISOSetOk", string.Empty);
		data.AddHash("heroGroupID", heroGroupId);
	}

	void ChangeISOSetOk(WWWResult result)
	{
		// The set id is only applied and logged when it is positive and the hero is still found;
		// otherwise the hero is unchanged and only the scene is told.
		int setId = JsonUtil.GetValueInt(result.text, "isoSetID");
		MyHeroInfo hero = Global.me.GetHeroByGroupId(result.data.hashtable.GetValueInt("heroGroupID"));
		if (hero != null && setId > 0)
		{
			hero.ISOSetId = setId;
			Global.nmlog.IsoChangeSet(hero.HeroId, hero.HeroGroupId, setId, hero.iso8DeckCurrentNo);
		}
		NotifyResult(result.scene, "OnChangeISOSetOk", result.text);
	}

	public void UnlockIsoDeck(GameObject scene, int heroId, int heroGroupId)
	{
		StringBuilder m = new StringBuilder();
		m.Append("UnlockIsoDeck?heroID=").Append(heroId);
		m.Append("&heroGroupID=").Append(heroGroupId);
		Global.www.Get(m.ToString(), scene, "UnlockIsoDeckOK", string.Empty);
	}
	#endregion ISO8

	#region ShieldLab
	public void EnterShieldLab(GameObject scene)
	{
		Global.www.Get("EnterShieldLab", scene, "EnterShieldLabOk", string.Empty);
	}

	void EnterShieldLabOk(WWWResult result)
	{
		// Shared with ChangeShieldGoodsListOk, so both replies refresh the same lab state before
		// logging.
		LoadShieldLab(result.text);
		Global.nmlog.ShieldLabEnter();
		NotifyResult(result.scene, "EnterShieldLabOk", result.text);
	}

	/// <summary>
	/// "shieldLab" is the lab as at login (machines, dispatches, dimension shop), "antimatter" the
	/// amount held.
	/// </summary>
	void LoadShieldLab(string text)
	{
		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "shieldLab"))
				Global.me.shieldLabInfo.LoadJsonAtRefresh(reader, WWWUtil.recentNow);
			else if (JsonUtil.IsPropertyName(reader, "antimatter"))
				Global.me.shieldLabInfo.Antimatter = JsonUtil.GetValueInt(reader);
		}
	}

	/// <summary>
	/// Renews the dimension shop's goods for cash before its timer runs out.
	/// </summary>
	public void ChangeShieldGoodsList(GameObject scene)
	{
		Global.www.Get("ChangeShieldGoodsList", scene, "ChangeShieldGoodsListOk", string.Empty);
	}

	void ChangeShieldGoodsListOk(WWWResult result)
	{
		LoadShieldLab(result.text);
		Global.nmlog.ShopListRenew();
		NotifyResult(result.scene, "ChangeShieldGoodsListOk", result.text);
	}

	public void BuyShieldGoods(GameObject scene, int goodsId)
	{
		StringBuilder m = new StringBuilder();
		m.Append("BuyShieldGoods?goodsID=").Append(goodsId);
		Global.www.Get(m.ToString(), scene, "BuyShieldGoodsOk", "BuyShieldGoodsFail");
	}

	/// <summary>
	/// type: SHIELD_LAB; itemIsnList: one stack of each required material.
	/// </summary>
	public void UpgradeShieldMachine(GameObject scene, int type, List<string> itemIsnList)
	{
		StringBuilder m = new StringBuilder();
		m.Append("UpgradeShieldMachine?type=").Append(type);
		// The ISN strings are comma-joined and Base64-encoded as one parameter.
		m.Append("&isn=").Append(CryptUtil.Base64Encode(string.Join(",", itemIsnList.ToArray())));
		WWWData data = Global.www.Get(m.ToString(), scene, "UpgradeShieldMachineOk", string.Empty);
		// The machine type is stored so the reply handler can cast it back to SHIELD_LAB.
		data.AddHash("type", type);
	}

	void UpgradeShieldMachineOk(WWWResult result)
	{
		SHIELD_LAB type = (SHIELD_LAB)result.data.hashtable.GetValueInt("type");
		int level = JsonUtil.GetValueInt(result.text, "machineLv");
		// The changed items returned here are the materials the upgrade used, and they go to the
		// log; the level is set after the items are applied.
		List<MyItem> usedItems = ParseHeroAndItems(result.text);
		Global.me.shieldLabInfo.UpgradeMachineLevel(type, level);
		Global.nmlog.ShieldMachineUpgrade((int)type, level, usedItems);
		NotifyResult(result.scene, "UpgradeShieldMachineOk", result.text);
	}

	public void CollectAntimatter(GameObject scene)
	{
		Global.www.Get("CollectAntimatter", scene, "CollectAntimatterOk", string.Empty);
	}

	void CollectAntimatterOk(WWWResult result)
	{
		MyShieldLabInfo lab = Global.me.shieldLabInfo;
		JsonReader reader = new JsonReader(result.text);
		while (reader.Read())
		{
			// Each key is optional; only the values present in the reply are updated.
			if (JsonUtil.IsPropertyName(reader, "antimatter"))
				lab.Antimatter = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "pa"))
				lab.AntimatterProductAmount = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "napt"))
				Global.timerManager.SetupAntimatterGenerateTimer(WWWUtil.recentNow, JsonUtil.GetValueLong(reader));
		}

		// Records when this reply was handled, as seconds since startup in string form.
		lab.lastPacket_AntimatterHash = Time.realtimeSinceStartup.ToString();
		Global.nmlog.AntimatterCollect();
		NotifyResult(result.scene, "CollectAntimatterOk", result.text);
	}

	/// <summary>
	/// pickId: today's random pick of the converter; items: comma-joined "isn-count".
	/// </summary>
	public void ConvertMachine(GameObject scene, int pickId, List<string> items, int convertType)
	{
		StringBuilder m = new StringBuilder();
		m.Append("ConvertMachine?pickID=").Append(pickId);
		// The items are comma-joined and Base64-encoded as one parameter, with the pick id and
		// conversion type sent in plain form.
		m.Append("&items=").Append(CryptUtil.Base64Encode(string.Join(",", items.ToArray())));
		m.Append("&convertType=").Append(convertType);
		Global.www.Get(m.ToString(), scene, "ConvertMachineOk", "ConvertMachineFail");
	}

	public void DispatchHero(GameObject scene, int missionId, List<string> heroGroupIds)
	{
		StringBuilder m = new StringBuilder();
		m.Append("DispatchHero?missionID=").Append(missionId);
		// The hero group ids are comma-joined and Base64-encoded as one parameter.
		m.Append("&heroGroupIDList=").Append(CryptUtil.Base64Encode(string.Join(",", heroGroupIds.ToArray())));
		Global.www.Get(m.ToString(), scene, "DispatchHeroOk", string.Empty);
	}

	void DispatchHeroOk(WWWResult result)
	{
		// The raw reply is kept on the lab info before the same text is applied to it.
		Global.me.shieldLabInfo.lastPacket_DispatchHeroOk = result.text;
		Global.me.shieldLabInfo.DispatchHeroOk(result.text);
		NotifyResult(result.scene, "DispatchHeroOk", result.text);
	}

	/// <summary>
	/// missionId -1 collects every finished mission; useCash ends the mission early.
	/// </summary>
	public void GetDispatchReward(GameObject scene, int missionId, bool useCash)
	{
		StringBuilder m = new StringBuilder();
		m.Append("GetDispatchReward?missionID=").Append(missionId);
		// useCash is sent as 1 or 0.
		m.Append("&useCash=").Append(useCash ? 1 : 0);
		Global.www.Get(m.ToString(), scene, "GetDispatchRewardOk", string.Empty);
	}
	#endregion ShieldLab
}
