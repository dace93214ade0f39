using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;

public partial class PacketTransfer : MonoBehaviour
{
	/// <summary>
	/// Sets progress to FinishReq before anything is sent, so the state shows a finish in flight
	/// until FinishStageOk moves it to FinishOk. isCleared goes out unchanged as the "finished"
	/// value.
	/// </summary>
	public void FinishStage(GameObject scene, int isCleared = 0)
	{
		LevelPlayData.Progress = STAGE_PROGRESS.FinishReq;

		StringBuilder sb = new StringBuilder();
		sb.Append("FinishStages?");
		sb.Append("stageID=" + LevelPlayData.StageIndex);
		sb.Append("&gameKey=" + LevelPlayData.GameKey);
		sb.Append("&finished=" + isCleared);
		sb.Append("&clearTime=" + LevelPlayData.ClearTime);
		// Buddy parameters are added only when a friend was summoned and TakenUserId is positive.
		// If FindUserData returns null, neither isBuddy nor buddyUID is sent.
		if (LevelPlayData.summonFriend && LevelPlayData.TakenUserId > 0)
		{
			var userData = Global.userMgr.FindUserData(LevelPlayData.TakenUserId);
			if (userData != null)
			{
				// IsRealFriend is checked first, so a user flagged both ways sends 2. A user who
				// is only IsFriend sends 1, and any other user sends 0.
				var isBuddy = 0;
				if (userData.IsRealFriend)
				{
					isBuddy = 2;
				}
				else if (userData.IsFriend)
				{
					isBuddy = 1;
				}

				sb.Append("&isBuddy=" + isBuddy);
				sb.Append("&buddyUID=" + userData.userId);
			}
		}
		// The "data" value is a small JSON object built by hand in sbTemp and Base64-encoded
		// before it is appended.
		sb.Append("&data=");

		StringBuilder sbTemp = new StringBuilder();

		// The summed "exp" covers the three hero slots and is counted only when
		// LevelPlayData.IsExp() is true. The per-slot exp1 to exp3 are sent either way. For
		// example, gains of 10, 20 and 0 with IsExp true give exp 30; with IsExp false they give
		// exp 0 but still send 10, 20 and 0.
		int exp = 0;
		if (LevelPlayData.IsExp())
		{
			for (int index = 0; index < 3; index++)
				exp += LevelPlayData.GetLevelHeroGainExp(index);
		}
		sbTemp.Append("{\"exp\":" + exp);
		sbTemp.Append(",\"exp1\":" + LevelPlayData.GetLevelHeroGainExp(0));
		sbTemp.Append(",\"exp2\":" + LevelPlayData.GetLevelHeroGainExp(1));
		sbTemp.Append(",\"exp3\":" + LevelPlayData.GetLevelHeroGainExp(2));

		// "mob" flattens killExpMobTable into key-count pairs joined by "-", and "cntMob" is the
		// total kill count. For example, {101: 2, 205: 1} gives "101-2-205-1" and cntMob 3. A
		// separator is written before an entry only once the running total is above zero.
		int killCnt = 0;
		sbTemp.Append(",\"mob\":\"");
		foreach (var item in LevelPlayData.killExpMobTable)
		{
			if (killCnt > 0)
			{
				sbTemp.Append("-");
			}
			killCnt += item.Value;
			sbTemp.Append(item.Key + "-" + item.Value);
		}
		sbTemp.Append("\"");
		sbTemp.Append(",\"cntMob\":" + killCnt + "}");

		// Only the JSON text is Base64-encoded; the other query values are appended as plain text.
		sb.Append(CryptUtil.Base64Encode(sbTemp.ToString()));

		sb.Append("&idx=" + LevelPlayData.ItemDrop.GetPickItemInfo());

		// A rank of zero or less leaves the parameter out entirely.
		if (LevelPlayData.ResultRank > 0)
		{
			sb.Append("&rank=" + LevelPlayData.ResultRank);
		}

		// While a hidden stage is active, its owner, group and event ids go with the request.
		// StartGameRaid and FinishRaid send the same three parameters.
		if (Global.me.hiddenStage.IsActive)
		{
			sb.Append("&ownerUID=" + Global.me.hiddenStage.ActiveUserId);
			sb.Append("&hsg=" + Global.me.hiddenStage.ActiveGroupId);
			sb.Append("&ei=" + Global.me.hiddenStage.ActiveEventId);
		}

		// The battle log is sent as collected; FinishStageOk_internal resets the collector only
		// after the answer has been applied.
		sb.Append("&battleLog=" + CryptUtil.Base64Encode(BattleLogCollector.Instance.ToString()));

		// No failure method name is given, so the only callback named here is FinishStageOk.
		Global.www.Get(sb.ToString(), scene, "FinishStageOk", string.Empty, true, 0, false, 20f, true);
	}

	/// <summary>
	/// Handles the FinishStage answer. The extra-value fields fill a FinishStageResult, and account
	/// state is written straight into Global.me and its parts. A successful parse continues in
	/// FinishStageOk_internal; a failure reports the partly filled result instead.
	/// </summary>
	public void FinishStageOk(WWWResult result)
	{
		// The CLEAR_STAGE condition shop is cleared before parsing, so a "popup" key in this
		// answer loads into an empty set.
		Global.db.ClearConditionShop(CALL_TYPE.CLEAR_STAGE);

		var finishStageResult = new FinishStageResult();
		finishStageResult.rewardItemList = new List<MyItem>();

		// Progress becomes FinishOk before the text is parsed, so it stays FinishOk even when the
		// parse below throws.
		LevelPlayData.Progress = STAGE_PROGRESS.FinishOk;

		// Filled through the out argument of SetClearTicketLeft when "clearTicketsLeft" is
		// present; otherwise 0 is passed on to logging.
		int usedClearTickets = 0;

		try
		{
			JsonReader reader = new JsonReader(result.text);

			MyData me = Global.me;

			// Runs before any key is read, so the "drAtt" and "cntDrAtt" values parsed later are
			// written after this update.
			Global.me.hiddenStage.OnRecvPacket_FinishStage();

			while (reader.Read())
			{
				if (reader.Token != JsonToken.PropertyName)
					continue;

				string propertyName = JsonUtil.GetPropertyName(reader);

				// Keys are dispatched on their first character and then matched exactly. Unknown
				// keys, or keys whose first letter has no case, are skipped. An empty property
				// name makes propertyName[0] throw, which ends in the catch below.
				switch (propertyName[0])
				{
					case 'a':
						if (propertyName.Equals("addShieldExp"))
						{
							// The chained assignment stores the same shield exp gain both on the
							// account and in the result shown to the player.
							me.ShieldExpGain = finishStageResult.addShieldExp = JsonUtil.GetValueInt(reader);
						}
						else if (propertyName.Equals("attendanceNew"))
						{
							me.attendance.isNew = JsonUtil.GetValueBoolean(reader);
						}
						else if (propertyName.Equals("addGExp"))
						{
							finishStageResult.allianceExp = JsonUtil.GetValueInt(reader);
						}
						else if (propertyName.Equals("availableStageUserLevelClearRewards"))
						{
							// 쉴드 레벨에 따른 진형 클리어 보상 정보 기본 정보 갱신한다.
							me.stagePlayInfo.LoadBonusClearRewardByShieldLevelJson(reader);
						}
						break;
					case 'b':
						if (propertyName.Equals("bcBonus"))
						{
							finishStageResult.addCoinBonus = JsonUtil.GetValueInt(reader);
						}
						else if (propertyName.Equals("buddy"))
						{
							Global.userMgr.UseTakenFriend(reader);
						}
						break;
					case 'c':
						if (propertyName.Equals("clearReward"))
						{
							finishStageResult.addCoinReward = JsonUtil.GetValueInt(reader);
						}
						else if (propertyName.Equals("curPCnt")) // 패배로 인해 소모된 게임 횟수
						{
							me.eventArena.playTicket_ = JsonUtil.GetValueInt(reader);
						}
						else if (propertyName.Equals("curPCntReal")) // 승리로 인해 소모된 게임 횟수
						{
							me.eventArena.playTicketReal_ = JsonUtil.GetValueInt(reader);
						}
						else if (propertyName.Equals("clearTicketsLeft")) // 남은 소탕권
						{
							// SetClearTicketLeft also reports, through usedClearTickets, how many
							// tickets this run used; GameOver logging receives that count.
							me.autoStartStage.SetClearTicketLeft(JsonUtil.GetValueInt(reader), out usedClearTickets);
						}
						else if (propertyName.Equals("cntDrAtt"))
						{
							Global.me.hiddenStage.attainmentCount = JsonUtil.GetValueInt(reader);
						}
						break;
					case 'd':
						if (propertyName.Equals("dayOfWeek"))
						{
							me.dayOfWeek = JsonUtil.GetValueInt(reader);
						}
						else if (propertyName.Equals("drExtraItem")) // 삼차원의 틈새 등급 보상
						{
							finishStageResult.LoaddimensionRiftExtraRewards(reader);
						}
						else if (propertyName.Equals("drAtt")) // 삼차원의 틈새 숨발 본진 성취 포인트
						{
							var attainment = JsonUtil.GetValueInt(reader);
							// The attainment is stored only when a hidden stage is active;
							// otherwise the parsed value is dropped.
							var myActiveHiddenStageData = Global.me.hiddenStage.GetActive();
							if (myActiveHiddenStageData != null)
							{
								myActiveHiddenStageData.attainment = attainment;
							}
						}
						break;
					case 'e':
						if (propertyName.Equals("events"))
						{
							me.serverEventManager.LoadJson(reader, WWWUtil.recentNow);
						}
						else if (propertyName.Equals("eventArenaList"))
						{
							me.eventArena.Load(reader);
						}
						else if (propertyName.Equals("eventReward"))
						{
							var ranks = JsonParser.ParseArray<EventArenaRankRewardData>(reader);
							me.eventArena.AddRangeRankReward(ranks);
						}
						break;
					case 'f':
						if (propertyName.Equals("firstClearReward"))
						{
							finishStageResult.LoadFirstReward(reader);
						}
						else if (propertyName.Equals("firstFail"))
						{
							me.FirstFail = JsonUtil.GetValueBoolean(reader);
						}
						else if (propertyName.Equals("firstFailRewardPickID"))
						{
							me.FirstFailRewardPickID = JsonUtil.GetValueInt(reader);
						}
						else if (propertyName.Equals("facAllInfo"))
						{
							me.influenceWar.Load(reader);
						}
						break;
					case 'H':
						if (propertyName.Equals("Hero"))
						{
							// before and after are filled by reference so FinishStageOk_internal
							// can log hero level-ups.
							me.UpdateInfoJson(reader, ref finishStageResult.before, ref finishStageResult.after);
						}
						break;
					case 'k':
						if (propertyName.Equals("killMob"))
						{
							finishStageResult.addCoinMob = JsonUtil.GetValueInt(reader);
						}
						break;
					case 'm':
						if (propertyName.Equals("maxPCnt")) // 게임 최대 횟수
						{
							me.eventArena.maxTicket_ = JsonUtil.GetValueInt(reader);
						}
						else if (propertyName.Equals("maxPCntReal")) // 게임 최대 횟수
						{
							me.eventArena.maxTicketReal_ = JsonUtil.GetValueInt(reader);
						}
						break;
					case 'p':
						if (propertyName.Equals("popup"))
						{
							Global.db.LoadConditionShopData(reader, CALL_TYPE.CLEAR_STAGE);
						}
						break;
					case 'r':
						if (propertyName.Equals("rankList"))
						{
							me.eventArena.LoadMyRankList(reader);
						}
						else if (propertyName.Equals("raidInfo"))
						{
							Global.me.raidData.LoadJsonStageInfo(reader);
						}
						else if (propertyName.Equals("raidBuffList"))
						{
							Global.me.termAbilityRaid.LoadJson(reader, WWWUtil.recentNow);
						}
						break;
					case 's':
						if (propertyName.Equals("sLv"))
						{
							me.ShieldLevel = JsonUtil.GetValueInt(reader);
						}
						else if (propertyName.Equals("sExp"))
						{
							me.ShieldExp = JsonUtil.GetValueInt(reader);
						}
						else if (propertyName.Equals("stats"))
						{
							me.ParseStats(reader);
						}
						else if (propertyName.Equals("stageUserLevelClearReward"))
						{
							finishStageResult.LoadClearReward(reader);
						}
						else if (propertyName.Equals("specialMissionsInfo"))
						{
							Global.me.specialMission.LoadJson(reader, WWWUtil.recentNow);
						}
						else if (propertyName.Equals("salesList"))
						{
							Global.db.LoadSalesGoodsList(reader);
						}
						break;
					case 't':
						if (propertyName.Equals("todayStagePlayCount"))
						{
							// The play count is stored against the current
							// LevelPlayData.StageIndex, which the start answer set.
							me.stagePlayInfo.SetTodayStagePlayCount(LevelPlayData.StageIndex, JsonUtil.GetValueInt(reader));
						}
						else if (propertyName.Equals("todayRemainHeroMapCount"))
						{
							me.stagePlayInfo.SetTodayStageRemainHeroMapCount(reader);
						}
						else if (propertyName.Equals("totalGuildExp"))
						{
							Global.me.allianceContributionAccum = JsonUtil.GetValueInt(reader);
						}
						break;
					case 'u':
						if (propertyName.Equals("updateItemList"))
						{
							// Items added to the inventory are also collected into rewardItemList
							// for the result panel and for logging.
							me.inventory.AddJson(reader, ref finishStageResult.rewardItemList);
						}
						else if (propertyName.Equals("unreadMailCount"))
						{
							me.myMail.UnreadMailCount = JsonUtil.GetValueInt(reader);
						}
						break;
					case 'w':
						if (propertyName.Equals("weeklyDungeonTicketCount"))
						{
							me.stagePlayInfo.WeeklyDungeonTicketCount = JsonUtil.GetValueInt(reader);
						}
						else if (propertyName.Equals("wdag"))
						{
							me.DailyStageAttainment = JsonUtil.GetValueInt(reader);
						}
						break;
				}
			}

			// ITEM_CHANGED is dispatched once, after every key has been applied.
			Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED));
			// Reached only when the whole answer parsed without an exception.
			FinishStageOk_internal(finishStageResult, usedClearTickets, result.scene);
		}
		catch (Exception e)
		{
			// On a parse error the scene still receives OnMessageFinishStage with whatever was
			// filled so far. Logging, saving options and the battle log reset in
			// FinishStageOk_internal are skipped.
			result.text = "invalid-response";
			Debug.LogException(e);
			NotifyResult(result.scene, "OnMessageFinishStage", finishStageResult);
		}
	}

	/// <summary>
	/// Logs the game result and hero level-ups, saves options, and resets the battle log before
	/// notifying the scene. The marketing report is sent only when the story tutorial stage is the
	/// first story stage and its clear count is still 0.
	/// </summary>
	private void FinishStageOk_internal(FinishStageResult finishStageResult, int usedClearTickets, GameObject scene)
	{
		Global.nmlog.GameOver(finishStageResult.rewardItemList, usedClearTickets);
		Global.nmlog.MultiGameInfo();
		Global.nmlog.LevelUpHero(finishStageResult.before, finishStageResult.after);
		Global.nmlog.DimensionRiftGradeReward(finishStageResult.dimensionRiftExtraRewardList);

		ConfigUI.SaveOptionsOnServer();

		BattleLogCollector.Instance.Reset();

		NotifyResult(scene, "OnMessageFinishStage", finishStageResult);

		if ((Global.Tutorial.IsStoryStage1()) && (Global.me.stagePlayInfo.GetStageClearCount(Global.constant.TutorialStoryStage) == 0))
		{
			Plugins.thirdparty.ReportMarketingEvent();
		}
	}

	/// <summary>
	/// Without GPS coordinates nothing is sent; the scene gets the fail message with
	/// "response-no-server" at once.
	/// </summary>
	public void GetVillainSiegeMultiServerList(GameObject scene)
	{
		if (!Plugins.common.hasGpsCoord)
		{
			NotifyResult(scene, "OnGetVillainSiegeMultiServerListFail", "response-no-server");
			return;
		}
		var sb = new StringBuilder();
		// The request carries the cached PVE server-info version, the coordinates, 1 or 0 for a
		// virtual position, and a fixed random=0.
		sb.Append("GetVillainSiegeMultiServerlist?version=").Append(ServerInfo.GetMultiServerInfoVersion(MULTI_SERVER_INFO_TYPE.PVE));
		sb.Append("&x=").Append(Plugins.common.gpsCoord.x);
		sb.Append("&y=").Append(Plugins.common.gpsCoord.y);
		sb.Append("&virtual=").Append(Plugins.common.hasVirtualGpsCoord ? 1 : 0);
		sb.Append("&random=").Append("0");
		Global.www.Get(sb.ToString(), scene, "GetVillainSiegeMultiServerListOk", "GetVillainSiegeMultiServerListFail");
	}

	public void GetVillainSiegeMultiServerListOk(WWWResult result)
	{
		// The answer is stored under the PVE type, and the scene also receives the raw text.
		ServerInfo.LoadMultiServerInfo(MULTI_SERVER_INFO_TYPE.PVE, result.text);
		NotifyResult(result.scene, "OnGetVillainSiegeMultiServerListOk", result.text);
	}

	public void GetVillainSiegeMultiServerListFail(WWWResult result)
	{
		NotifyResult(result.scene, "OnGetVillainSiegeMultiServerListFail", result.text);
	}

	/// <summary>
	/// Sends the "userId:heroGroupId" pair of every player in the room: the local player first,
	/// then each other player in index order. Null players are skipped. For example, two players
	/// give "11:3,12:7", which is Base64-encoded.
	/// </summary>
	public void StartVillainSiegeMulti(GameObject scene)
	{
		StringBuilder sb = new StringBuilder();

		List<string> uIDnHeroGroupIDList = new List<string>();

		if (Monster.MonsterNetwork.player != null)
		{
			string uIDnHeroGroupID = Monster.MonsterNetwork.player.userId + ":" + Monster.MonsterNetwork.player.userHeroGroupId;
			uIDnHeroGroupIDList.Add(uIDnHeroGroupID);
		}

		for (int i = 0; i < Monster.MonsterNetwork.netPeer.GetNumOfOtherNetPlayers(); ++i)
		{
			Monster.NetworkPlayer otherNetPlayer = Monster.MonsterNetwork.netPeer.GetOtherNetPlayerAtIndex(i);

			if (otherNetPlayer != null)
			{
				string uIDnHeroGroupID = otherNetPlayer.userId + ":" + otherNetPlayer.userHeroGroupId;
				uIDnHeroGroupIDList.Add(uIDnHeroGroupID);
			}
		}

		sb.Append("StartVillainSiegeMulti?uIDnHeroGroupIDList=").Append(CryptUtil.Base64Encode(string.Join(",", uIDnHeroGroupIDList.ToArray())));
		sb.Append("&chapter=" + Global.me.stagePlayInfo.VillainSiegeMultiChapter);

		Global.www.Get(sb.ToString(), scene, "StartVillainSiegeMultiOk", "StartVillainSiegeMultiFail");
	}

	/// <summary>
	/// Only stageID, gameKey and stats are read, so the later FinishVillainSiegeMulti uses this
	/// GameKey. A parse exception turns into the same OnStartVillainSiegeMultiFail message that
	/// StartVillainSiegeMultiFail sends.
	/// </summary>
	public void StartVillainSiegeMultiOk(WWWResult result)
	{
		try
		{
			JsonReader reader = new JsonReader(result.text);

			while (reader.Read())
			{
				if (reader.Token != JsonToken.PropertyName)
					continue;

				string propertyName = JsonUtil.GetPropertyName(reader);

				if (propertyName.Equals("stageID"))
				{
					LevelPlayData.StageIndex = JsonUtil.GetValueInt(reader);
				}
				else if (propertyName.Equals("gameKey"))
				{
					LevelPlayData.GameKey = JsonUtil.GetValueInt(reader);
				}
				else if (propertyName.Equals("stats"))
				{
					Global.me.ParseStats(reader);
				}
			}

			NotifyResult(result.scene, "OnStartVillainSiegeMultiOk", result.text);
		}
		catch (Exception e)
		{
			Debug.LogError("[E] StartVillainSiegeMultiOk exception:" + e.ToString(), LogFilter.NETWORK);

			Debug.LogException(e);
			result.text = "invalid-response";
			NotifyResult(result.scene, "OnStartVillainSiegeMultiFail", result.text);
		}
	}

	public void StartVillainSiegeMultiFail(WWWResult result)
	{
		NotifyResult(result.scene, "OnStartVillainSiegeMultiFail", result.text);
	}

	/// <summary>
	/// Unlike the other finish requests, this one does not change LevelPlayData.Progress. The rank
	/// comes from PveGamePlayStat.
	/// </summary>
	public void FinishVillainSiegeMulti(GameObject scene, int isCleared)
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("FinishVillainSiegeMulti?");
		sb.Append("finishType=" + isCleared);
		sb.Append("&gameKey=" + LevelPlayData.GameKey);
		sb.Append("&clearTime=" + LevelPlayData.ClearTime);
		sb.Append("&rank=" + PveGamePlayStat.GetMyRank());
		sb.Append("&battleLog=" + CryptUtil.Base64Encode(BattleLogCollector.Instance.ToString()));

		// During auto-run, RunCount is incremented before it is sent. A count of 0 sends 1 and
		// stores 1, so each auto finish numbers the next run.
		if (Global.me.autoStartStage.On)
		{
			sb.Append("&autoRunClearTicketISN=" + Global.me.clearTicketIsn);
			sb.Append("&autoRunCount=" + (++Global.me.autoStartStage.RunCount));
		}

		Global.www.Get(sb.ToString(), scene, "FinishVillainSiegeMultiOk", string.Empty, true, 0, false, 20f, true);
	}

	/// <summary>
	/// Parses without a try block, so an exception leaves this method before NotifyResult, the
	/// logging and the battle log reset. The scene receives the raw text and reads its own fields
	/// from it.
	/// </summary>
	public void FinishVillainSiegeMultiOk(WWWResult result)
	{
		List<MyItem> rewardItemList = new List<MyItem>();

		JsonReader reader = new JsonReader(result.text);

		int usedClearTickets = 0;

		while (reader.Read())
		{
			if (reader.Token != JsonToken.PropertyName)
				continue;

			string propertyName = JsonUtil.GetPropertyName(reader);

			if (propertyName.Equals("dayOfWeek"))
			{
				Global.me.dayOfWeek = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("unreadMailCount"))
			{
				Global.me.myMail.UnreadMailCount = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("attendanceNew"))
			{
				Global.me.attendance.isNew = JsonUtil.GetValueBoolean(reader);
			}
			else if (propertyName.Equals("shieldExp"))
			{
				Global.me.ShieldExp = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("shieldLevel"))
			{
				Global.me.ShieldLevel = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("friendshipPoint"))
			{
				Global.me.FriendshipPoint = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("chaoticStone"))
			{
				Global.me.ChaoticStone = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("arenaTrophy"))
			{
				Global.me.myPVP.trophy = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("updateItemList"))
			{
				Global.me.inventory.AddJson(reader, ref rewardItemList);
			}
			else if (propertyName.Equals("newHeroInfo"))
			{
				Global.me.AddNewHeroJson(reader);
			}
			else if (propertyName.Equals("feverPoint"))
			{
				Global.me.VillainSiegeFeverPoint = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("villainSiegeMultiUsedHeroList"))
			{
				// The true argument marks this as the multiplayer used-hero list; the solo siege
				// loads its list with false.
				Global.me.stagePlayInfo.LoadChaoticModeUsedHeroListJson(reader, true);
			}
			else if (propertyName.Equals("newCostume"))
			{
				Global.me.myCostume.LoadCostumeInfo(reader);
			}
			else if (propertyName.Equals("eventReward"))
			{
				var ranks = JsonParser.ParseArray<EventArenaRankRewardData>(reader);
				Global.me.eventArena.AddRangeRankReward(ranks);
			}
			else if (propertyName.Equals("mulvil_dailyplaycount"))
			{
				Global.me.multiVillain.DailyPlayCount = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("mulvil_limitcount"))
			{
				Global.me.multiVillain.DailyPlayCountLimit = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("rank"))
			{
				Global.me.VillainSiegeRank = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("facAllInfo"))
			{
				Global.me.influenceWar.Load(reader);
			}
			else if (propertyName.Equals("clearTicketsLeft"))
			{
				Global.me.autoStartStage.SetClearTicketLeft(JsonUtil.GetValueInt(reader), out usedClearTickets);
			}
		}

		NotifyResult(result.scene, "OnFinishVillainSiegeMultiOk", result.text);

		// Logging runs after the scene has been notified, and it uses the rewards and the ticket
		// count gathered during parsing.
		Global.nmlog.GameOver(rewardItemList, usedClearTickets);
		Global.nmlog.MultiGameInfo();

		BattleLogCollector.Instance.Reset();
	}

	/// <summary>
	/// Starts the villain siege of LevelPlayData.StageIndex with the current team; retry restarts
	/// it inside the running level with a new team, so no scene is loaded.
	/// </summary>
	public void StartVillainSiege(GameObject scene, bool retry = false)
	{
		// Only filled deck slots are sent. Their HeroGroupId values are joined with commas and
		// Base64-encoded, for example "4,9,12".
		List<string> heroGroupIds = new List<string>();
		for (int i = 0; i < Global.me.deck.slotLength; ++i)
		{
			MyHeroInfo hero = Global.me.GetCurrentDeckHero(i);
			if (hero != null)
				heroGroupIds.Add(hero.HeroGroupId.ToString());
		}

		StringBuilder sb = new StringBuilder();
		sb.Append("StartVillainSiege?stageID=").Append(LevelPlayData.StageIndex);
		sb.Append("&chapter=").Append(Global.me.stagePlayInfo.VillainSiegeCurrentChapter);
		sb.Append("&heroGroupIDList=").Append(CryptUtil.Base64Encode(string.Join(",", heroGroupIds.ToArray())));
		sb.Append("&retry=").Append(retry ? 1 : 0);

		// The retry flag is attached to the returned request data, so StartVillainSiegeOk can read
		// it back from result.data.
		WWWData data = Global.www.Get(sb.ToString(), scene, "StartVillainSiegeOk", "StartVillainSiegeFail");
		data.AddHash("retry", retry);
	}

	/// <summary>
	/// Handles both the first start and a retry. Only the first start saves hero data, sets up the
	/// deck, locks mission alerts, logs the game start and loads sceneLevel; a retry only updates
	/// the stage state and notifies the scene.
	/// </summary>
	public void StartVillainSiegeOk(WWWResult result)
	{
		bool retry = result.data.GetHashBool("retry");
		try
		{
			// Hero data is saved only on the first start, so a retry keeps the snapshot taken
			// then.
			if (!retry)
				LevelPlayData.SaveHeroData();
			LevelPlayData.Progress = STAGE_PROGRESS.StartOk;

			JsonReader reader = new JsonReader(result.text);
			while (reader.Read())
			{
				if (reader.Token != JsonToken.PropertyName)
					continue;

				string propertyName = JsonUtil.GetPropertyName(reader);
				if (propertyName.Equals("stageID"))
					LevelPlayData.StageIndex = JsonUtil.GetValueInt(reader);
				else if (propertyName.Equals("gameKey"))
					LevelPlayData.GameKey = JsonUtil.GetValueInt(reader);
				else if (propertyName.Equals("stats"))
					Global.me.ParseStats(reader, false);
			}

			// The team is used up for today's siege of this chapter.
			Global.me.UseChoticHero();
			// A retry already runs inside the level, so deck setup and the scene load apply only
			// to the first start.
			if (!retry)
			{
				Global.me.SetupDeckForStartStageWithStageIndex(LevelPlayData.StageIndex);
				MissionAlarmUI.Lock();
				Global.nmlog.GameStart(null, Global.me.currentDeckNo);
				SceneLoading.LoadLevel("sceneLevel", SCENE.None);
			}
			// This notification name has no "On" prefix, unlike most others in this file.
			NotifyResult(result.scene, "StartVillainSiegeOk", result.text);
		}
		catch (Exception e)
		{
			// On an exception the scene gets no notification; an error popup shows the exception's
			// type name instead.
			Debug.LogError("[E] StartVillainSiegeOk exception:" + e.ToString(), LogFilter.NETWORK);
			Debug.LogException(e);
			Global.popup.ShowError4(e.GetType().ToString());
		}
	}

	public void FinishVillainSiege(GameObject scene, int isCleared)
	{
		LevelPlayData.Progress = STAGE_PROGRESS.FinishReq;

		StringBuilder sb = new StringBuilder();
		sb.Append("FinishVillainSiege?stageID=").Append(LevelPlayData.StageIndex);
		sb.Append("&gameKey=").Append(LevelPlayData.GameKey);
		sb.Append("&finishType=").Append(isCleared);
		sb.Append("&clearTime=").Append(LevelPlayData.ClearTime);
		// Both the boss's remaining HP and its percentage are sent, as StageIndex's stagePlayInfo
		// reports them.
		sb.Append("&bossHp=").Append(Global.me.stagePlayInfo.GetVillainSiegeBossHp());
		sb.Append("&bossHpPercent=").Append(Global.me.stagePlayInfo.GetVillainSiegeBossHpPrecent());
		sb.Append("&battleLog=").Append(CryptUtil.Base64Encode(BattleLogCollector.Instance.ToString()));

		Global.www.Get(sb.ToString(), scene, "FinishVillainSiegeOk", string.Empty, true, 0, false, 20f, true);
	}

	/// <summary>
	/// Applies the rewards to Global.me; the result panel reads the rest from the text.
	/// </summary>
	public void FinishVillainSiegeOk(WWWResult result)
	{
		// Progress becomes FinishOk before parsing, as in FinishStageOk.
		LevelPlayData.Progress = STAGE_PROGRESS.FinishOk;
		List<MyItem> rewardItemList = new List<MyItem>();
		try
		{
			JsonReader reader = new JsonReader(result.text);
			while (reader.Read())
			{
				if (reader.Token != JsonToken.PropertyName)
					continue;

				string propertyName = JsonUtil.GetPropertyName(reader);
				if (propertyName.Equals("dayOfWeek"))
					Global.me.dayOfWeek = JsonUtil.GetValueInt(reader);
				else if (propertyName.Equals("unreadMailCount"))
					Global.me.myMail.UnreadMailCount = JsonUtil.GetValueInt(reader);
				else if (propertyName.Equals("attendanceNew"))
					Global.me.attendance.isNew = JsonUtil.GetValueBoolean(reader);
				else if (propertyName.Equals("shieldExp"))
					Global.me.ShieldExp = JsonUtil.GetValueInt(reader);
				else if (propertyName.Equals("shieldLevel"))
					Global.me.ShieldLevel = JsonUtil.GetValueInt(reader);
				else if (propertyName.Equals("chaoticStone"))
					Global.me.ChaoticStone = JsonUtil.GetValueInt(reader);
				else if (propertyName.Equals("updateItemList"))
					Global.me.inventory.AddJson(reader, ref rewardItemList);
				else if (propertyName.Equals("newHeroInfo"))
					Global.me.AddNewHeroJson(reader);
				else if (propertyName.Equals("newCostume"))
					Global.me.myCostume.LoadCostumeInfo(reader);
				else if (propertyName.Equals("villainSiegeUsedHeroList"))
					Global.me.stagePlayInfo.LoadChaoticModeUsedHeroListJson(reader, false);
				else if (propertyName.Equals("stats"))
					Global.me.ParseStats(reader, false);
			}

			// The item event, GameOver log and battle log reset run only when the whole answer
			// parsed.
			Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED, null, null));
			Global.nmlog.GameOver(rewardItemList, 0, null);
			BattleLogCollector.Instance.Reset();
		}
		catch (Exception e)
		{
			Debug.LogError("[E] FinishVillainSiegeOk exception:" + e.ToString(), LogFilter.NETWORK);
			Debug.LogException(e);
		}

		// Outside the try, so the scene is notified after both success and an exception, with the
		// unchanged answer text.
		NotifyResult(result.scene, "OnFinishVillainSiegeOk", result.text);
	}

	/// <summary>
	/// A reset ticket frees the given heroes (comma-joined hero group ids) for today's siege.
	/// </summary>
	public void UseVillainSiegeHeroReset(GameObject scene, string heroGroupIds, long isn)
	{
		// The log preprocessing runs before the request, with the same id list that is sent.
		Global.nmlog.Preprocess_VillainSiegeHeroReset(heroGroupIds);

		StringBuilder sb = new StringBuilder();
		// The ids arrive already comma-joined and are only Base64-encoded here; isn is sent as
		// given.
		sb.Append("UseVillainSiegeHeroReset?heroGroupIDList=").Append(CryptUtil.Base64Encode(heroGroupIds));
		sb.Append("&isn=").Append(isn);
		Global.www.Get(sb.ToString(), scene, "UseVillainSiegeHeroResetOk", string.Empty);
	}

	public void UseVillainSiegeHeroResetOk(WWWResult result)
	{
		JsonReader reader = new JsonReader(result.text);
		while (reader.Read())
		{
			// Only the used-hero list is read here; the whole text is parsed again by
			// ParseHeroAndItems for logging.
			if (JsonUtil.IsPropertyName(reader, "villainSiegeUsedHeroList"))
				Global.me.stagePlayInfo.LoadChaoticModeUsedHeroListJson(reader, false);
		}

		Global.nmlog.VillainSiegeHeroReset(ParseHeroAndItems(result.text));
		// The scene gets no payload and reads the new state from Global.me.
		NotifyResult(result.scene, "OnVillainSiegeHeroReset", null);
	}

	/// <summary>
	/// The raid state: daily play counts, "raidInfo" stages, used heroes and raid buffs.
	/// </summary>
	public void GetBossRaidInfo(GameObject scene, CacheCmd cmd)
	{
		// The bare command string is the cache key, so RemoveCache uses the same string that
		// CachedGet sends.
		StringBuilder sb = new StringBuilder();
		sb.Append("GetBossRaidInfo");

		// The two checks are independent. RemoveCache_And_Send drops the cached answer and then
		// sends a new request, while RemoveCache_And_DontSend only drops it.
		if (CacheCmd_IsRemoveCache(cmd))
			Global.www.RemoveCache(sb.ToString());
		if (CacheCmd_IsSend(cmd))
			Global.www.CachedGet(sb.ToString(), scene, "GetBossRaidInfoOk", "GetBossRaidInfoFail");
	}

	public void GetBossRaidInfoOk(WWWResult result)
	{
		// RaidData.LoadJson reads the answer's top level until the first object closes.
		Global.me.raidData.LoadJson(new JsonReader(result.text));
		// Also notifies without the "On" prefix and passes the raw text.
		NotifyResult(result.scene, "GetBossRaidInfoOk", result.text);
	}

	/// <summary>
	/// Starts the raid of LevelPlayData.StageIndex with the raid team and its assists; the scene
	/// loads the level when the answer came.
	/// </summary>
	public void StartGameRaid(GameObject scene, int eventId)
	{
		// The hero and assist lists come from the raid helper's MainDeck and Assist decks. Each is
		// comma-joined and Base64-encoded separately.
		StringBuilder sb = new StringBuilder();
		sb.Append("StartGameRaid?stageID=").Append(LevelPlayData.StageIndex);
		sb.Append("&eventID=").Append(eventId);
		sb.Append("&heroList=").Append(CryptUtil.Base64Encode(CommonUtil.Join(",", Global.me.raidDataHelper.GetDeck(Deck.DeckGroup.MainDeck).HeroIdList)));
		sb.Append("&assistList=").Append(CryptUtil.Base64Encode(CommonUtil.Join(",", Global.me.raidDataHelper.GetDeck(Deck.DeckGroup.Assist).HeroIdList)));
		// Sends the same hidden-stage triple as FinishStage and FinishRaid, so the raid is tied to
		// the active hidden stage.
		if (Global.me.hiddenStage.IsActive)
		{
			sb.Append("&ownerUID=").Append(Global.me.hiddenStage.ActiveUserId);
			sb.Append("&hsg=").Append(Global.me.hiddenStage.ActiveGroupId);
			sb.Append("&ei=").Append(Global.me.hiddenStage.ActiveEventId);
		}
		Global.www.Get(sb.ToString(), scene, "StartGameRaidOk", "OnStartGameRaidFail");
	}

	/// <summary>
	/// Saves hero data and sets StartOk before parsing. After stageID, gameKey, item drops, revive
	/// rules and stats are read, the deck is set up for that stage index. Here the scene, not this
	/// method, loads the level.
	/// </summary>
	public void StartGameRaidOk(WWWResult result)
	{
		try
		{
			// Runs before the answer is read, so the snapshot is taken even if parsing later
			// fails.
			LevelPlayData.SaveHeroData();
			LevelPlayData.Progress = STAGE_PROGRESS.StartOk;

			JsonReader reader = new JsonReader(result.text);
			while (reader.Read())
			{
				if (reader.Token != JsonToken.PropertyName)
					continue;

				string propertyName = JsonUtil.GetPropertyName(reader);
				if (propertyName.Equals("stageID"))
					LevelPlayData.StageIndex = JsonUtil.GetValueInt(reader);
				else if (propertyName.Equals("gameKey"))
					LevelPlayData.GameKey = JsonUtil.GetValueInt(reader);
				else if (propertyName.Equals("item"))
					LevelPlayData.ItemDrop.LoadItemJson(reader);
				else if (propertyName.Equals("revive"))
					LoadReviveInfo(reader);
				else if (propertyName.Equals("stats"))
					Global.me.ParseStats(reader, false);
			}

			Global.me.SetupDeckForStartStageWithStageIndex(LevelPlayData.StageIndex);
			MissionAlarmUI.Lock();
			Global.nmlog.GameStart(null, Global.me.currentDeckNo);
			NotifyResult(result.scene, "OnStartRaidOk", result.text);
		}
		catch (Exception e)
		{
			// As in StartVillainSiegeOk, an exception gives a popup and no scene notification.
			Debug.LogError("[E] StartGameRaidOk exception:" + e.ToString(), LogFilter.NETWORK);
			Debug.LogException(e);
			Global.popup.ShowError4(e.GetType().ToString());
		}
	}

	/// <summary>
	/// "revive": {"enable", "maxCnt", "cash", "useCnt", "vipDiscount", "raidCash"}, what a revive
	/// in the raid may cost (LevelPlayData.CanRevive).
	/// </summary>
	static void LoadReviveInfo(JsonReader reader)
	{
		// Keys missing from the object stay false or 0 and are passed to SetupReviveInfo like
		// that. Reading stops at the first ObjectEnd, which closes the "revive" object as long as
		// its values are flat.
		bool enable = false;
		int maxCount = 0, cash = 0, useCount = 0, vipDiscount = 0, raidCash = 0;
		while (reader.Read() && reader.Token != JsonToken.ObjectEnd)
		{
			if (reader.Token != JsonToken.PropertyName)
				continue;

			string name = JsonUtil.GetPropertyName(reader);
			if (name.Equals("enable")) enable = JsonUtil.GetValueBoolean(reader);
			else if (name.Equals("maxCnt")) maxCount = JsonUtil.GetValueInt(reader);
			else if (name.Equals("cash")) cash = JsonUtil.GetValueInt(reader);
			else if (name.Equals("useCnt")) useCount = JsonUtil.GetValueInt(reader);
			else if (name.Equals("vipDiscount")) vipDiscount = JsonUtil.GetValueInt(reader);
			else if (name.Equals("raidCash")) raidCash = JsonUtil.GetValueInt(reader);
		}
		// Called from both StartGameRaidOk and ContinueBossRaidOk, so every revive answer replaces
		// the previous revive settings.
		LevelPlayData.SetupReviveInfo(enable, maxCount, cash, useCount, vipDiscount, raidCash);
	}

	/// <summary>
	/// Continues the failed raid for cash; the cost comes off through the reply's "ugi".
	/// </summary>
	public void ContinueBossRaid(GameObject scene)
	{
		// The continue request names the running raid by the same StageIndex and GameKey pair that
		// the finish request sends.
		StringBuilder sb = new StringBuilder();
		sb.Append("ContinueBossRaid?stageID=").Append(LevelPlayData.StageIndex);
		sb.Append("&gameKey=").Append(LevelPlayData.GameKey);
		Global.www.Get(sb.ToString(), scene, "ContinueBossRaidOk", "OnContinueBossRaidFail");
	}

	public void ContinueBossRaidOk(WWWResult result)
	{
		// Only "revive" is read here; other keys in the answer are not used by this method.
		JsonReader reader = new JsonReader(result.text);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "revive"))
				LoadReviveInfo(reader);
		}

		// The value logged is Global.me.CashLoss as it stands after this answer.
		Global.nmlog.RaidContinue(Global.me.CashLoss);
		NotifyResult(result.scene, "OnContinueBossRaidOk", null);
	}

	/// <summary>
	/// Ends the raid; isCleared 0 when given up from the pause menu.
	/// </summary>
	public void FinishRaid(GameObject scene, int isCleared = 0)
	{
		// Sets progress to FinishReq before sending; FinishRaidOk moves it to FinishOk.
		LevelPlayData.Progress = STAGE_PROGRESS.FinishReq;

		StringBuilder sb = new StringBuilder();
		sb.Append("FinishRaid?stageID=").Append(LevelPlayData.StageIndex);
		sb.Append("&gameKey=").Append(LevelPlayData.GameKey);
		sb.Append("&finished=").Append(isCleared);
		sb.Append("&clearTime=").Append(LevelPlayData.ClearTime);
		// Sends the picked item drops as in FinishStage; StartGameRaidOk loaded them from "item".
		sb.Append("&idx=").Append(LevelPlayData.ItemDrop.GetPickItemInfo());
		if (Global.me.hiddenStage.IsActive)
		{
			sb.Append("&ownerUID=").Append(Global.me.hiddenStage.ActiveUserId);
			sb.Append("&hsg=").Append(Global.me.hiddenStage.ActiveGroupId);
			sb.Append("&ei=").Append(Global.me.hiddenStage.ActiveEventId);
		}
		sb.Append("&battleLog=").Append(CryptUtil.Base64Encode(BattleLogCollector.Instance.ToString()));

		Global.www.Get(sb.ToString(), scene, "FinishRaidOk", "FinishRaidFail", true, 0, false, 20f, true);
	}

	public void FinishRaidOk(WWWResult result)
	{
		// The result object is created before the try, so the scene receives it even when parsing
		// throws partway.
		FinishRaidResult raidResult = new FinishRaidResult();
		raidResult.rewardItemList = new List<MyItem>();
		LevelPlayData.Progress = STAGE_PROGRESS.FinishOk;
		try
		{
			JsonReader reader = new JsonReader(result.text);
			while (reader.Read())
			{
				if (reader.Token != JsonToken.PropertyName)
					continue;

				string propertyName = JsonUtil.GetPropertyName(reader);
				// Unlike FinishStageOk, hero info is updated here without before and after copies,
				// so no level-up log is built.
				if (propertyName.Equals("Hero"))
					Global.me.UpdateInfoJson(reader);
				else if (propertyName.Equals("updateItemList"))
					Global.me.inventory.AddJson(reader, ref raidResult.rewardItemList);
				else if (propertyName.Equals("rewardList"))
					raidResult.LoadRewardDataWithJson(reader);
				else if (propertyName.Equals("raidInfo"))
					Global.me.raidData.LoadJsonStageInfo(reader);
				else if (propertyName.Equals("raidBuffList"))
					Global.me.termAbilityRaid.LoadJson(reader, WWWUtil.recentNow);
				else if (propertyName.Equals("sLv"))
					Global.me.ShieldLevel = JsonUtil.GetValueInt(reader);
				else if (propertyName.Equals("sExp"))
					Global.me.ShieldExp = JsonUtil.GetValueInt(reader);
				else if (propertyName.Equals("unreadMailCount"))
					Global.me.myMail.UnreadMailCount = JsonUtil.GetValueInt(reader);
				else if (propertyName.Equals("stats"))
					Global.me.ParseStats(reader, false);
			}

			Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED, null, null));
			Global.nmlog.GameOver(raidResult.rewardItemList, 0, null);
			BattleLogCollector.Instance.Reset();
		}
		catch (Exception e)
		{
			Debug.LogError("[E] FinishRaidOk exception:" + e.ToString(), LogFilter.NETWORK);
			Debug.LogException(e);
			// Only the text is replaced; the scene still receives raidResult with whatever loaded
			// before the error.
			result.text = "invalid-response";
		}

		NotifyResult(result.scene, "OnFinishRaid", raidResult);
	}

	public void GetRealtimePVPServerList(GameObject scene)
	{
		// Without GPS coordinates the request is skipped and the fail message carries
		// "response-no-server".
		if (!Plugins.common.hasGpsCoord)
		{
			NotifyResult(scene, "OnGetRealtimePVPServerListFail", "response-no-server");
			return;
		}

		StringBuilder sb = new StringBuilder();
		// Same query shape as the PVE list, but it uses the PVP version and different Get options.
		sb.Append("RealtimeArenaServerList?version=").Append(ServerInfo.GetMultiServerInfoVersion(MULTI_SERVER_INFO_TYPE.PVP));
		sb.Append("&x=").Append(Plugins.common.gpsCoord.x);
		sb.Append("&y=").Append(Plugins.common.gpsCoord.y);
		sb.Append("&virtual=").Append(Plugins.common.hasVirtualGpsCoord ? 1 : 0);
		sb.Append("&random=").Append("0");

		Global.www.Get(sb.ToString(), scene, "GetRealtimePVPServerListOk", "GetRealtimePVPServerListFail", false, 0, false, 20f, true);
	}

	public void GetRealtimePVPServerListOk(WWWResult result)
	{
		// The scene gets null, so it reads the loaded PVP servers from ServerInfo.
		ServerInfo.LoadMultiServerInfo(MULTI_SERVER_INFO_TYPE.PVP, result.text);

		NotifyResult(result.scene, "OnGetRealtimePVPServerListOk", null);
	}

	public void GetRealtimePVPServerListFail(WWWResult result)
	{
		NotifyResult(result.scene, "OnGetRealtimePVPServerListFail", result.text);
	}

	public void StartRealtimeArena(GameObject scene)
	{
		// 요청을 보낼때 방장이 요청을 보낸다고 가정
		StringBuilder sb = new StringBuilder();
		// Only the local player's uid and the opponent in slot 0 of otherPlayerList are sent.
		sb.Append("RealtimeArenaStart?");
		sb.Append("uid=").Append(Monster.MonsterNetwork.player.userId);

		if (Monster.MonsterNetwork.netPeer.otherPlayerList.Valid(0))    // when opponent of room is exist
		{
			sb.Append("&opponentUID=").Append(Monster.MonsterNetwork.netPeer.otherPlayerList[0].userId);
		}
		else
		{
			Debug.LogErrorPopup("opponent user invalid!");
		}

		Global.www.Get(sb.ToString(), scene, "StartRealtimeArenaOk", "StartRealtimeArenaFail");
	}

	/// <summary>
	/// Collects the start values of both arena players in one StartRealtimeArenaResult.
	/// </summary>
	public void StartRealtimeArenaOk(WWWResult result)
	{
		try
		{
			var finishStageResult = new StartRealtimeArenaResult();

			JsonReader reader = new JsonReader(result.text);

			while (reader.Read())
			{
				if (reader.Token != JsonToken.PropertyName)
					continue;

				string propertyName = JsonUtil.GetPropertyName(reader);

				if (propertyName.Equals("gameKey"))
				{
					LevelPlayData.GameKey = JsonUtil.GetValueInt(reader);
				}
				else if (propertyName.Equals("opponentArenaPoint"))
				{
					// The answer repeats each key once per player. While a user1 field still holds
					// -1, the value goes to user1; after that it goes to user2. For example, "uID"
					// 500 then 600 gives user1UID 500 and user2UID 600, if the fields start at -1.
					if (finishStageResult.user1EnemyArenaPoint == -1)
					{
						finishStageResult.user1EnemyArenaPoint = JsonUtil.GetValueInt(reader);
					}
					else
					{
						finishStageResult.user2EnemyArenaPoint = JsonUtil.GetValueInt(reader);
					}
				}
				else if (propertyName.Equals("winPoint"))
				{
					if (finishStageResult.user1WinPoint == -1)
					{
						finishStageResult.user1WinPoint = JsonUtil.GetValueInt(reader);
					}
					else
					{
						finishStageResult.user2WinPoint = JsonUtil.GetValueInt(reader);
					}
				}
				else if (propertyName.Equals("losePoint"))
				{
					if (finishStageResult.user1LosePoint == -1)
					{
						finishStageResult.user1LosePoint = JsonUtil.GetValueInt(reader);
					}
					else
					{
						finishStageResult.user2LosePoint = JsonUtil.GetValueInt(reader);
					}
				}
				else if (propertyName.Equals("uID"))
				{
					if (finishStageResult.user1UID == -1)
					{
						finishStageResult.user1UID = JsonUtil.GetValueLong(reader);
					}
					else
					{
						finishStageResult.user2UID = JsonUtil.GetValueLong(reader);
					}
				}
			}

			NotifyResult(result.scene, "OnStartRealtimeArenaOk", finishStageResult);
		}
		catch (Exception e)
		{
			// A parse error is reported as OnStartRealtimeArenaFail, the same message the fail
			// callback sends.
			Debug.LogError("[E] StartRealtimeArenaOk exception:" + e.ToString(), LogFilter.NETWORK);

			Debug.LogException(e);
			result.text = "invalid-response";
			NotifyResult(result.scene, "OnStartRealtimeArenaFail", result.text);
		}
	}

	public void StartRealtimeArenaFail(WWWResult result)
	{
		NotifyResult(result.scene, "OnStartRealtimeArenaFail", result.text);
	}

	public void RealtimeEventArenaServerList(GameObject scene)
	{
		// Unlike the PVE and PVP lists, no GPS check is done and no coordinates are sent; the
		// event id chooses the list.
		StringBuilder sb = new StringBuilder();
		sb.Append("RealtimeEventArenaServerList?version=").Append(ServerInfo.GetMultiServerInfoVersion(MULTI_SERVER_INFO_TYPE.EVENT_ARENA));
		sb.Append("&eventID=").Append(Global.me.eventArena.enterEventId);

		Global.www.Get(sb.ToString(), scene, "RealtimeEventArenaServerListOk", "RealtimeEventArenaServerListFail", false, 0, false, 20f, true, true);
	}

	public void RealtimeEventArenaServerListOk(WWWResult result)
	{
		ServerInfo.LoadMultiServerInfo(MULTI_SERVER_INFO_TYPE.EVENT_ARENA, result.text);

		NotifyResult(result.scene, "OnRealtimeEventArenaServerListOk", null);
	}

	public void RealtimeEventArenaServerListFail(WWWResult result)
	{
		NotifyResult(result.scene, "OnRealtimeEventArenaServerListFail", result.text);
	}

	public void RealtimeEventArenaStart(GameObject scene)
	{
		// 요청을 보낼때 방장이 요청을 보낸다고 가정

		if (!Monster.MonsterNetwork.netPeer.otherPlayerList.Valid(0))
		{
			Debug.LogErrorPopup("opponent user invalid!");
			NotifyResult(scene, "OnRealtimeEventArenaStartFail", "response-no-server");
			return;
		}

		Monster.NetworkPlayer enemyNetworkPlayer = Monster.MonsterNetwork.netPeer.otherPlayerList[0];
		if (enemyNetworkPlayer == null)
		{
			Debug.LogErrorPopup("enemyNetworkPlayer invalid!");
			NotifyResult(scene, "OnRealtimeEventArenaStartFail", "response-no-server");
			return;
		}

		// The opponent's inventory comes from the player's MY_PLAYER_SS custom property. The
		// entry-ticket lookup below needs it.
		PvePlayer enemyPvePlayer = enemyNetworkPlayer.properties_0.GetValueProtoBuf<PvePlayer>(Monster.CustomProperty.MY_PLAYER_SS);
		if (enemyPvePlayer == null)
		{
			Debug.LogErrorPopup("enemyPvePlayer invalid!");
			NotifyResult(scene, "OnRealtimeEventArenaStartFail", "response-no-server");
			return;
		}

		ulong opponentUID = enemyNetworkPlayer.userId;
		List<string> opponentHeroList = new List<string>();
		// The opponent's heroes are counted with enemyData's GetCurrentDeckCount, while the local
		// heroes use deck.slotLength. Both lists send HeroId, not the group id used by the siege
		// calls.
		int count = Global.userMgr.enemyData.GetCurrentDeckCount();
		for (int i = 0; i < count; i++)
		{
			MyHeroInfo info = Global.userMgr.enemyData.GetCurrentDeckHero(i);
			if (info != null)
			{
				opponentHeroList.Add(info.HeroId.ToString());
			}
		}

		List<string> myHeroList = new List<string>();
		count = Global.me.deck.slotLength;
		for (int i = 0; i < count; i++)
		{
			MyHeroInfo info = Global.me.GetCurrentDeckHero(i);
			if (info != null)
			{
				myHeroList.Add(info.HeroId.ToString());
			}
		}

		long myTicketISN = 0;
		long opponentTicketISN = 0;
		// When the entrance cost is an item, both players' tickets are looked up by item value and
		// quantity. A missing ticket leaves its isn at 0, and both isns are sent only for item
		// costs.
		RewardData reward = Global.me.eventArena.entranceCost_;
		if (reward.type == REWARD_TYPE.ITEM)
		{
			MyItem ticket = Global.me.GetInvenotry().GetItem(reward.value, reward.qty);
			if (ticket != null)
			{
				myTicketISN = ticket.isn;
			}

			ticket = enemyPvePlayer.GetInvenotry().GetItem(reward.value, reward.qty);
			if (ticket != null)
			{
				opponentTicketISN = ticket.isn;
			}
		}

		StringBuilder sb = new StringBuilder();
		sb.Append("RealtimeEventArenaStart?");
		sb.Append("eventID=").Append(Global.me.eventArena.enterEventId);
		sb.Append("&opponentUID=").Append(opponentUID);

		sb.Append("&myHeroList=").Append(CryptUtil.Base64Encode(string.Join(",", myHeroList.ToArray())));
		sb.Append("&opponentHeroList=").Append(CryptUtil.Base64Encode(string.Join(",", opponentHeroList.ToArray())));

		if (reward.type == REWARD_TYPE.ITEM)
		{
			sb.Append("&myTicketISN=").Append(myTicketISN);
			sb.Append("&opponentTicketISN=").Append(opponentTicketISN);
		}

		Global.www.Get(sb.ToString(), scene, "RealtimeEventArenaStartOk", "RealtimeEventArenaStartFail");
	}

	/// <summary>
	/// Slot 0 holds the local player's info and slot 1 the opponent's. A key missing from the
	/// answer leaves its slot null.
	/// </summary>
	public void RealtimeEventArenaStartOk(WWWResult result)
	{
		EventArenaGameInfo[] gameInfo = new EventArenaGameInfo[2];

		try
		{
			JsonReader reader = new JsonReader(result.text);

			while (reader.Read())
			{
				if (reader.Token != JsonToken.PropertyName)
					continue;

				string propertyName = JsonUtil.GetPropertyName(reader);

				if (propertyName.Equals("myGameInfo"))
				{
					gameInfo[0] = new EventArenaGameInfo();
					gameInfo[0].LoadJson(reader);
				}
				else if (propertyName.Equals("opponentGameInfo"))
				{
					gameInfo[1] = new EventArenaGameInfo();
					gameInfo[1].LoadJson(reader);
				}
			}
		}
		catch (Exception e)
		{
			Debug.LogError("[E] RealtimeEventArenaStartOk exception:" + e.ToString(), LogFilter.NETWORK);

			Debug.LogException(e);
			result.text = "invalid-response";
		}

		// Reached after both success and a parse error, so the scene can receive an array that is
		// partly or wholly null.
		NotifyResult(result.scene, "OnRealtimeEventArenaStartOk", gameInfo);
	}

	public void RealtimeEventArenaStartFail(WWWResult result)
	{
		NotifyResult(result.scene, "OnRealtimeEventArenaStartFail", result.text);
	}

	/// <summary>
	/// Starts the event arena for the local player alone. It sends this player's hero ids and, for
	/// an item entrance cost, the isn of the matching ticket, or 0 if none is found.
	/// </summary>
	public void RealtimeEventArenaAbnormalStart(GameObject scene)
	{
		List<string> myHeroList = new List<string>();
		int count = Global.me.deck.slotLength;
		for (int i = 0; i < count; i++)
		{
			MyHeroInfo info = Global.me.GetCurrentDeckHero(i);
			if (info != null)
			{
				myHeroList.Add(info.HeroId.ToString());
			}
		}

		long isn = 0;
		RewardData reward = Global.me.eventArena.entranceCost_;
		if (reward.type == REWARD_TYPE.ITEM)
		{
			MyItem ticket = Global.me.GetInvenotry().GetItem(reward.value, reward.qty);
			if (ticket != null)
			{
				isn = ticket.isn;
			}
		}

		StringBuilder sb = new StringBuilder();
		sb.Append("RealtimeEventArenaAbnormalStart?");
		sb.Append("eventID=").Append(Global.me.eventArena.enterEventId);
		sb.Append("&heroList=").Append(CryptUtil.Base64Encode(string.Join(",", myHeroList.ToArray())));
		if (reward.type == REWARD_TYPE.ITEM)
		{
			sb.Append("&isn=").Append(isn);
		}

		Global.www.Get(sb.ToString(), scene, "RealtimeEventArenaAbnormalStartOk", "RealtimeEventArenaAbnormalStartFail");
	}

	public void RealtimeEventArenaAbnormalStartOk(WWWResult result)
	{
		try
		{
			JsonReader reader = new JsonReader(result.text);

			while (reader.Read())
			{
				if (reader.Token != JsonToken.PropertyName)
					continue;

				string propertyName = JsonUtil.GetPropertyName(reader);

				// This chain reads the game key and the opponent's data into userMgr.enemyData.
				if (propertyName.Equals("gameKey"))
				{
					LevelPlayData.GameKey = JsonUtil.GetValueInt(reader);
				}
				else if (propertyName.Equals("oppositeData"))
				{
					var enemyData = Global.userMgr.enemyData;
					enemyData.LoadJson(reader);
				}

				// This second chain begins with a new if, so each name is also tested here. No key
				// appears in both chains, so each key still has one handler.
				if (propertyName.Equals("friendshipPoint"))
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
				else if (propertyName.Equals("winPoint"))
				{
					Global.me.eventArena.winPoint_ = JsonUtil.GetValueInt(reader);
				}
				else if (propertyName.Equals("losePoint"))
				{
					Global.me.eventArena.losePoint_ = JsonUtil.GetValueInt(reader);
				}
				else if (propertyName.Equals("drawPoint"))
				{
					Global.me.eventArena.drawPoint_ = JsonUtil.GetValueInt(reader);
				}
			}

			// Logs a game start with deck number 1, not Global.me.currentDeckNo as the other
			// starts use.
			Global.nmlog.GameStart(null, 1);
		}
		catch (Exception e)
		{
			Debug.LogError("[E] RealtimeEventArenaAbnormalStartOk exception:" + e.ToString(), LogFilter.NETWORK);

			Debug.LogException(e);
			result.text = "invalid-response";
		}

		// The scene is notified with null after both success and a parse error.
		NotifyResult(result.scene, "OnRealtimeEventArenaAbnormalStartOk", null);
	}

	public void RealtimeEventArenaAbnormalStartFail(WWWResult result)
	{
		NotifyResult(result.scene, "OnRealtimeEventArenaAbnormalStartFail", result.text);
	}

	/// <summary>
	/// True only for the two RemoveCache values; every other CacheCmd, including a send-only one,
	/// returns false.
	/// </summary>
	public static bool CacheCmd_IsRemoveCache(PacketTransfer.CacheCmd cmd)
	{
		if (cmd == PacketTransfer.CacheCmd.RemoveCache_And_DontSend || cmd == PacketTransfer.CacheCmd.RemoveCache_And_Send)
		{
			return true;
		}

		return false;
	}
}
