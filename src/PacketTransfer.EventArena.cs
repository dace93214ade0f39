/*
 * Runs an event arena round: reading its info, matching an opponent, starting the match and
 * reporting its end, each sent with Global.me.eventArena.enterEventId. Matching and starting send
 * the hero ids of occupied deck slots. They may also attach the isn of an inventory item that pays
 * the rematch or entrance cost. Their replies return that item's isn and quantity, which go to the
 * inventory and the log. The start reply sets LevelPlayData.GameKey and StageIndex;
 * FinishEventArena sends GameKey back with the result, clear time and battle log. The finish reply
 * is gathered into an EventArenaResult for the scene, while player-wide counters go straight into
 * Global.me.
 */
using System.Text;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public partial class PacketTransfer : MonoBehaviour
{
	/// <summary>
	/// 패킷 요청.
	/// </summary>
	public void GetEventArenaInfo(GameObject scene)
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("GetEventArenaInfo?eventID=").Append(Global.me.eventArena.enterEventId);

		// Uses CachedGet with a failure handler as well; both outcomes pass the raw text to the
		// scene under their own message names.
		Global.www.CachedGet(sb.ToString(),
			scene,
			"GetEventArenaInfoOk",
			"GetEventArenaInfoFail",
			180.0f);
	}

	void GetEventArenaInfoOk(WWWResult result)
	{
		NotifyResult(result.scene, "GetEventArenaInfoOk", result.text);
	}

	void GetEventArenaInfoFail(WWWResult result)
	{
		NotifyResult(result.scene, "GetEventArenaInfoFail", result.text);
	}



	
	/// <summary>
	/// 패킷 요청.
	/// </summary>
	public void MatchingEventArena(GameObject scene, bool isFree)
	{
		List<string> heroIdList = new List<string>();
		// Sends HeroId, not the hero group id used by StartGuildPve, for each occupied slot; the
		// ids are comma-joined and Base64-encoded.
		for (int i = 0; i < Global.me.deck.slotLength; ++i)
		{
			MyHeroInfo hero = Global.me.GetCurrentDeckHero(i);
			if (null == hero)
				continue;
			heroIdList.Add(hero.HeroId.ToString());
		}

		StringBuilder sb = new StringBuilder();
		sb.Append("MatchingEventArena?heroList=").Append(CryptUtil.Base64Encode(string.Join(",", heroIdList.ToArray())));
		sb.Append("&eventID=").Append(Global.me.eventArena.enterEventId);
		// isn stays 0 for a free match, when the rematch cost is not an item, or when GetItem
		// finds no item for the cost's value and quantity; otherwise it is that item's isn.
		long isn = 0;
		if (isFree == false)
		{
			RewardData rd = Global.me.eventArena.rematchCost_;

			if (rd.type == REWARD_TYPE.ITEM )
			{
				MyItem item = Global.me.GetInvenotry().GetItem(rd.value, rd.qty);
				if (item != null)
				{
					isn = item.isn;
				}
			}
		}
		sb.Append("&isn=").Append(isn);
		// The flag is sent as 1 or 0.
		sb.Append("&isFree=").Append(isFree == true ? 1 : 0);

		Global.www.Get(sb.ToString(),
						scene,
						"MatchingEventArenaOk",
						"MatchingEventArenaFail");
	}

	void MatchingEventArenaFail(WWWResult result)
	{
		NotifyResult(result.scene, "MatchingEventArenaFail", result.text);
	}

	void MatchingEventArenaOk(WWWResult result)
	{
		try
		{
			// StageIndex is preset to the configured event arena stage and is overwritten only if
			// the reply carries stageID.
			LevelPlayData.StageIndex = Global.constant.EventArenaStageIndex;

			long isn = 0;
			int qty = 0;

			JsonReader reader = new JsonReader(result.text);
			while (reader.Read())
			{
				if (reader.Token != JsonToken.PropertyName)
					continue;

				string propertyName = JsonUtil.GetPropertyName(reader);
				if ("friendshipPoint" == propertyName)
				{
					Global.me.FriendshipPoint = JsonUtil.GetValueInt(reader);
				}
				else if ("arenaTrophy" == propertyName)
				{
					Global.me.myPVP.trophy = JsonUtil.GetValueInt(reader);
				}
				else if ("chaoticStone" == propertyName)
				{
					Global.me.ChaoticStone = JsonUtil.GetValueInt(reader);
				}
				else if ("isn" == propertyName)
				{
					isn = JsonUtil.GetValueLong(reader);
				}
				else if ("qty" == propertyName)
				{
					qty = JsonUtil.GetValueInt(reader);
				}
				else if ("stageID" == propertyName)
				{
					LevelPlayData.StageIndex = JsonUtil.GetValueInt(reader);
				}
				else if ("oppositeData" == propertyName)
				{
					// The opponent is loaded into the enemyData object already held by
					// Global.userMgr, not into a new instance.
					EnemyData enemyData = Global.userMgr.enemyData;
					enemyData.LoadJson(reader);

				}
				else if ("rematchCnt" == propertyName)
				{
					Global.me.eventArena.rematchCount_ = JsonUtil.GetValueInt(reader);
				}
				else if ("rematchMaxCnt" == propertyName)
				{
					Global.me.eventArena.rematchMaxCount_ = JsonUtil.GetValueInt(reader);
				}
				else if ("winPoint" == propertyName)
				{
					Global.me.eventArena.winPoint_ = JsonUtil.GetValueInt(reader);
				}
				else if ("losePoint" == propertyName)
				{
					Global.me.eventArena.losePoint_ = JsonUtil.GetValueInt(reader);
				}
				else if ("drawPoint" == propertyName)
				{
					Global.me.eventArena.drawPoint_ = JsonUtil.GetValueInt(reader);
				}
			}

			List<MyItem> itemList = new List<MyItem>();
			MyItem updateItem = null;
			// An isn of 0 means the reply named no cost item, so the inventory is left alone;
			// otherwise the reply's qty is passed with it.
			if (0 != isn)
			{
				Global.me.inventory.UpdateItemCount(isn, qty, out updateItem);
			}

			// ITEM_CHANGED carries the isn and item type and is sent only when an item was
			// actually updated; the list is logged even when empty.
			if (null != updateItem)
			{
				Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED, "isn", isn, "itemtype", updateItem.itemType));
				itemList.Add(updateItem);
			}

			Global.nmlog.EventArenaMatch(itemList, 1);
		}
		catch (System.Exception ex)
		{
			Debug.LogError("[E] MatchingEventArenaOk exception:" + ex.ToString(), LogFilter.NETWORK);
			Debug.LogException(ex);
			Global.popup.ShowError4(ex.GetType().ToString());
		}

		// The scene is notified with the raw text even after an exception, which has already shown
		// an error popup.
		NotifyResult(result.scene, "MatchingEventArenaOk", result.text);
	}

	/// <summary>
	/// 패킷 요청.
	/// </summary>
	public void StartEventArena(GameObject scene)
	{
		List<string> heroIdList = new List<string>();
		for (int i = 0; i < Global.me.deck.slotLength; ++i)
		{
			MyHeroInfo hero = Global.me.GetCurrentDeckHero(i);
			if (null == hero)
				continue;
			heroIdList.Add(hero.HeroId.ToString());
		}

		StringBuilder sb = new StringBuilder();
		sb.Append("RenewalStartEventArena?heroList=").Append(CryptUtil.Base64Encode(string.Join(",", heroIdList.ToArray())));
		sb.Append("&eventID=").Append(Global.me.eventArena.enterEventId);
		// Unlike matching, the entrance cost is looked up on every start; isn stays 0 when the
		// cost is not an item or no such item is held.
		long isn = 0;
		
		{
			RewardData rd = Global.me.eventArena.entranceCost_;

			if (rd.type == REWARD_TYPE.ITEM)
			{
				MyItem item = Global.me.GetInvenotry().GetItem(rd.value, rd.qty);
				if (item != null)
				{
					isn = item.isn;
				}
			}
		}
		
		// Requests go to RenewalStartEventArena, but the reply is handled as StartEventArenaOk.
		sb.Append("&isn=").Append(isn);
		

		Global.www.Get(sb.ToString(),
						scene,
						"StartEventArenaOk",
						"StartEventArenaFail");
	}

	void StartEventArenaOk(WWWResult result)
	{
		try
		{
			long isn = 0;
			int qty = 0;

			JsonReader reader = new JsonReader(result.text);
			while (reader.Read())
			{
				if (reader.Token != JsonToken.PropertyName)
					continue;

				string propertyName = JsonUtil.GetPropertyName(reader);
				if ("friendshipPoint" == propertyName)
				{
					Global.me.FriendshipPoint = JsonUtil.GetValueInt(reader);
				}
				else if ("arenaTrophy" == propertyName)
				{
					Global.me.myPVP.trophy = JsonUtil.GetValueInt(reader);
				}
				else if ("chaoticStone" == propertyName)
				{
					Global.me.ChaoticStone = JsonUtil.GetValueInt(reader);
				}
				else if ("gameKey" == propertyName)
				{
					// The gameKey set here is sent back by FinishEventArena.
					LevelPlayData.GameKey = JsonUtil.GetValueInt(reader);
				}
				else if ("isn" == propertyName)
				{
					isn = JsonUtil.GetValueLong(reader);
				}
				else if ("qty" == propertyName)
				{
					qty = JsonUtil.GetValueInt(reader);
				}
				else if ("stageID" == propertyName)
				{
					LevelPlayData.StageIndex = JsonUtil.GetValueInt(reader);
				}
			}

			List<MyItem> itemList = new List<MyItem>();
			MyItem updateItem = null;
			if (0 != isn)
			{
				Global.me.inventory.UpdateItemCount(isn, qty, out updateItem);
			}

			if (null != updateItem)
			{
				// Unlike MatchingEventArenaOk, no ITEM_CHANGED event is dispatched here.
				itemList.Add(updateItem);
			}

			Global.nmlog.GameStart(itemList, 1);
		}
		catch (System.Exception ex)
		{
			Debug.LogError("[E] OnRenewalStartEventArena exception:" + ex.ToString(), LogFilter.NETWORK);
			Debug.LogException(ex);
			Global.popup.ShowError4(ex.GetType().ToString());
		}

		NotifyResult(result.scene, "StartEventArenaOk", result.text);
	}

	void StartEventArenaFail(WWWResult result)
	{
		NotifyResult(result.scene, "StartEventArenaFail", result.text);
	}


	/// <summary>
	/// 패킷 요청.
	/// </summary>
	public void FinishEventArena(GameObject scene, int gameRet)
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("FinishEventArena?eventID=").Append(Global.me.eventArena.enterEventId);
		// gameKey comes from StartEventArenaOk and gameRet from the caller; the battle log is
		// Base64-encoded.
		sb.Append("&gameKey=").Append(LevelPlayData.GameKey);
		sb.Append("&gameRet=").Append(gameRet);
		sb.Append("&clearTime=").Append(LevelPlayData.ClearTime);
		sb.Append("&battleLog=").Append(CryptUtil.Base64Encode(BattleLogCollector.Instance.ToString()));
		
		Global.www.Get(sb.ToString(),
						scene,
						"FinishEventArenaOk",
						"FinishEventArenaFail");
	}

	/// <summary>
	/// 패킷 요청.
	/// </summary>
	public void RealtimeEventArenaAbusingReport(GameObject scene)
	{
		StringBuilder sb = new StringBuilder();
		// Sends only the event id, yet routes its reply to the same FinishEventArenaOk and
		// FinishEventArenaFail handlers as a normal finish.
		sb.Append("RealtimeEventArenaAbusingReport?eventID=").Append(Global.me.eventArena.enterEventId);
		
		Global.www.Get(sb.ToString(),
			scene,
			"FinishEventArenaOk",
			"FinishEventArenaFail");
	}


	void FinishEventArenaOk(WWWResult result)
	{
		// Created before the try, so the scene always receives an EventArenaResult, filled with
		// whatever was parsed before any exception.
		EventArenaResult er = new EventArenaResult();

		try
		{
			long isn = 0;
			int qty = 0;

			JsonReader reader = new JsonReader(result.text);
			while (reader.Read())
			{
				if (reader.Token != JsonToken.PropertyName)
					continue;

				string propertyName = JsonUtil.GetPropertyName(reader);

				if ("dayOfWeek" == propertyName)
				{
					Global.me.dayOfWeek = JsonUtil.GetValueInt(reader);
				}
				else if ("stats" == propertyName)
				{
					Global.me.ParseStats(reader);
				}
				else if ("unreadMailCount" == propertyName)
				{
					Global.me.myMail.UnreadMailCount = JsonUtil.GetValueInt(reader);
				}
				else if ("gameRet" == propertyName)
				{ 
					er.gameRet = JsonUtil.GetValueInt(reader);
				}
				else if ("prevEventArenaPoint" == propertyName)
				{
					er.prevEventArenaPoint = JsonUtil.GetValueInt(reader);
				}
				else if ("addEventArenaPoint" == propertyName)
				{
					er.addEventArenaPoint = JsonUtil.GetValueInt(reader);
				}
				else if ("currentEventArenaPoint" == propertyName)
				{
					er.currentEventArenaPoint = JsonUtil.GetValueInt(reader);
					// The new point total is also copied into the player's own rank entry.
					Global.me.eventArena.myRank_.eventArenaPoint = er.currentEventArenaPoint;
				}
				else if ("winStreak" == propertyName)
				{
					er.winStreak = JsonUtil.GetValueInt(reader);
				}
				else if ("winStreakBonusPoint" == propertyName)
				{
					er.winStreakBonusPoint = JsonUtil.GetValueInt(reader);
				}
				else if ("nextWin" == propertyName)
				{
					er.nextWin = JsonUtil.GetValueInt(reader);
				}
				else if ("win" == propertyName)
				{
					er.win = JsonUtil.GetValueInt(reader);
				}
				else if ("getReward" == propertyName || "nextReward" == propertyName)
				{
					// getReward and nextReward share one parser, with rdList pointing at the
					// matching list in er. Each object start makes a new RewardData, which rType,
					// rValue and rQTY fill, and the object end appends it. Nulls are skipped and
					// the array end stops the walk; e.g. [{"rType":1,"rValue":7,"rQTY":3}] appends
					// one entry with value 7 and qty 3.
					RewardData rd = null;
					List<RewardData> rdList = er.getReward;
					if("nextReward" == propertyName)
					{
						rdList = er.nextReward;
					}
					while (reader.Read())
					{
						if (JsonUtil.IsArrayEndToken(reader))
							break;

						if (JsonUtil.IsValueNull(reader))
							continue;

						if (JsonUtil.IsObjectStartToken(reader))
						{
							rd = new RewardData();
							continue;
						}
						if (JsonUtil.IsObjectEndToken(reader))
						{
							rdList.Add(rd);
							continue;
						}
						if (JsonUtil.IsPropertyToken(reader))
						{
							if (JsonUtil.IsPropertyName(reader, "rType"))
							{
								rd.type = (REWARD_TYPE)JsonUtil.GetValueInt(reader);
							}
							else if (JsonUtil.IsPropertyName(reader, "rValue"))
							{
								rd.value = JsonUtil.GetValueInt(reader);
							}
							else if (JsonUtil.IsPropertyName(reader, "rQTY"))
							{
								rd.qty = JsonUtil.GetValueInt(reader);
							}
						}
					}
				}
				else if ("maxPCnt" == propertyName)
				{
					Global.me.eventArena.maxTicket_ = JsonUtil.GetValueInt(reader); 
				}
				else if ("maxPCntReal" == propertyName)
				{
					Global.me.eventArena.maxTicketReal_ = JsonUtil.GetValueInt(reader);
				}
				else if ("curPCnt" == propertyName)
				{
					Global.me.eventArena.playTicket_ = JsonUtil.GetValueInt(reader);
				}
				else if ("curPCntReal" == propertyName)
				{
					Global.me.eventArena.playTicketReal_ = JsonUtil.GetValueInt(reader);
				}
				else if ("rankList" == propertyName)
				{
					// The rank list is loaded straight into the arena state, not into er.
					Global.me.eventArena.LoadMyRankList(reader);
				}
				else if ("facAllInfo" == propertyName)
				{
					Global.me.influenceWar.Load(reader,true);
				}
				else if ("friendshipPoint" == propertyName)
				{
					Global.me.FriendshipPoint = JsonUtil.GetValueInt(reader);
				}
				else if ("arenaTrophy" == propertyName)
				{
					Global.me.myPVP.trophy = JsonUtil.GetValueInt(reader);
				}
				else if ("chaoticStone" == propertyName)
				{
					Global.me.ChaoticStone = JsonUtil.GetValueInt(reader);
				}
				else if ("isn" == propertyName)
				{
					isn = JsonUtil.GetValueLong(reader);
				}
				else if ("qty" == propertyName)
				{
					qty = JsonUtil.GetValueInt(reader);
				}
			}


			MyItem updateItem = null;
			// itemList stays null, not empty, when no item was updated, and GameOver receives it
			// that way.
			List<MyItem> itemList = null;
			if (0 != isn)
			{
				Global.me.inventory.UpdateItemCount(isn, qty, out updateItem);
				if (null != updateItem)
				{
					itemList = new List<MyItem>();
					itemList.Add(updateItem);
				}
			}
			
			Global.nmlog.GameOver(null, 0, itemList);
			Global.nmlog.MultiGameInfo();
			ConfigUI.SaveOptionsOnServer();

			// The battle log is cleared only after a reply parses without error, so a failed parse
			// leaves it in place.
			BattleLogCollector.Instance.Reset();
		}
		catch (System.Exception ex)
		{
			Debug.LogError("[E] exception:" + ex.ToString(), LogFilter.NETWORK);
			Debug.LogException(ex);
		}

		NotifyResult(result.scene, "FinishEventArenaOk", er);
	}

	void FinishEventArenaFail(WWWResult result)
	{
		// A failed finish or report passes the raw reply text instead of an EventArenaResult.
		NotifyResult(result.scene, "FinishEventArenaFail", result.text);
	}
}
